using System;
using System.Reflection;

namespace  GarroTo.Windows.Api.Common.Utilities
{
    /// <summary>
    /// Provides Abbreviation Label for Enumeration attribute.
    /// </summary>
    public class LabelAttribute : Attribute 
    {
        /// <summary>
        /// Text returned for an enum member carrying this attribute.
        /// </summary>
        private string _label;

        /// <summary>
        /// Initializes the underlying label.
        /// </summary>
        /// <param name="label">The label.</param>
        public LabelAttribute( string label )
        {
            _label = label;
        }

        /// <summary>
        /// Provides formatted string representation of the label attribute.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _label;
        }

        /// <summary>
        /// This routine retrieves the text Label Attribute from a Enumeration.
        /// </summary>
        /// <param name="enumeration">The enum from which to read the labels.</param>
        /// <returns>The text in the label property or the string representation of the enum itself if no label attribute is defined.</returns>
        public static string GetEnumLabelValue(Enum enumeration)
        {
            // The enumeration argument must not be null; GetType would throw.
            Type enumType = enumeration.GetType();

            // Looks the member up by its name. A value with no named member, such as an undefined
            // or combined value, finds nothing and falls through.
            MemberInfo[] memberInfo = enumType.GetMember(enumeration.ToString());
            if (( memberInfo != null ) && ( memberInfo.Length > 0 ))
            {
                // Inherited attributes are not searched; only the first label is used.
                object[] attributes = memberInfo[0].GetCustomAttributes( typeof( LabelAttribute ), false );

                if (( attributes != null ) && ( attributes.Length > 0 ))
                    return ((LabelAttribute)attributes[0]).ToString();
            }
            // Fallback is the member name itself, e.g. "NNE".
            return enumeration.ToString();
        }

    }
}
