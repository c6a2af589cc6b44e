/*
 * Turns a boxed numeric object into a nullable float or int by testing its runtime type. A null
 * argument, or any type not listed, such as a boxed long or double, yields null.
 */
using System;

namespace GarroTo.Windows.Api.Common.Utilities
{
     public static class Conversion
     {
         private static float? NumericObjectToFloat(object value)
         {
             try
             {
                 if (value is Decimal)
                 {
                     // Decimal to float may round: 0.1m becomes the nearest float, not exactly one
                     // tenth.
                     return (float)((Decimal)value);
                 }
                 else if (value is byte)
                 {
                     return (float)((byte)value);
                 }
                 else if (value is Int16)
                 {
                     return (float)((Int16)value);
                 }
                 else if (value is Int32)
                 {
                     // Int32 values above 2^24 can lose precision; 16777217 becomes 16777216.
                     return (float)((Int32)value);
                 }
                 else
                 {
                     return null;
                 }
             }
             catch (Exception)
             {
                 return null;
             }
         }

         private static int? NumericObjectToInt(object value)
         {
             try
             {
                 // Each accepted type fits in int, so these casts never lose a value.
                 if (value is Int32)
                 {
                     return (int)value;
                 }
                 else if (value is Int16)
                 {
                     return (int)((Int16)value);
                 }
                 else if (value is Byte)
                 {
                     return (int)((byte)value);
                 }
                 else
                 {
                     return null;
                 }

             }
             catch (Exception)
             {
                 return null;
             }
         }
     }
}
