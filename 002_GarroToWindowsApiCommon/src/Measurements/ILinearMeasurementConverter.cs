/*
 * Declares conversions from a nullable float to a LinearMeasurement, one per LinearType member;
 * ToFeet names its parameter cValue where the others use value.
 */
using GarroTo.Windows.Api.Common.Types;

namespace GarroTo.Windows.Api.Common.Measurements
{
    public interface ILinearMeasurementConverter
    {
        LinearMeasurement ToMeters(float? value);
        LinearMeasurement ToKilometers(float? value);
        LinearMeasurement ToCentimeters(float? value);
        LinearMeasurement ToMillimeters(float? value);
        LinearMeasurement ToInches(float? value);
        LinearMeasurement ToMiles(float? value);
        LinearMeasurement ToFeet(float? cValue);
        LinearMeasurement ToNauticalMiles(float? value);
    }
}
