using System.Collections.Generic;
using System.Linq;
using GarroTo.Windows.Api.Common.Utilities;

namespace GarroTo.Windows.Api.Common.Measurements
{
    /// <summary>
    /// Units a linear measurement can be expressed in.
    /// </summary>
    public enum LinearType
    {
        Miles,
        NauticalMiles,
        Feet,
        Inches,
        Kilometer,
        Meter,
        Centimeter,
        Millimeter 
    }

    /// <summary>
    /// The list of supported Temperature Types.
    /// </summary>
    public enum TemperatureType
    {
        /// <summary>
        /// Unit of Temperature Measurement in Degrees Fahrenheit. 
        /// </summary>
        Fahrenheit,

        /// <summary>
        /// Unit of Temperature Measurement in Degrees Kelvin. 
        /// </summary>
        Kelvin,

        /// <summary>
        /// Unit of Temperature Measurement in Degrees Celsius. 
        /// </summary>
        Celsius,

        /// <summary>
        /// Unit of Temperature Measurement in Degrees Rankine. 
        /// </summary>
        Rankine,

        /// <summary>
        /// Unit of Temperature Measurement in Newtons. 
        /// </summary>
        Newton
    };

    /// <summary>
    /// The list of supported Pressure Types.
    /// </summary>
    public enum PressureType
    {
        /// <summary>
        /// Unit of Pressure Measurement in Kilo Pascals. 
        /// </summary>
        KiloPascals,

        /// <summary>
        /// Unit of Pressure Measurement in Hecto Pascals. 
        /// </summary>
        HectoPascals,

        /// <summary>
        /// Unit of Pressure Measurement in Millibars. 
        /// </summary>
        Millibars,

        /// <summary>
        /// Unit of Pressure Measurement in Inches of Mercury. 
        /// </summary>
        InchesOfMercury,

        /// <summary>
        /// Unit of Pressure Measurement in Millimeters of Mercury. 
        /// </summary>
        MillimetersOfMercury,

        /// <summary>
        /// Unit of Pressure Measurement in Pounds/Square Inch. 
        /// </summary>
        PoundsPerSquareInch
    };

    /// <summary>
    /// The list of supported Speed Types.
    /// </summary>
    public enum SpeedType
    {
        /// <summary>
        /// Unit of Speed Measurement in Miles per Hour. 
        /// </summary>
        MPH,

        /// <summary>
        /// Unit of Speed Measurement in Kilometers per Hour. 
        /// </summary>
        KPH,

        /// <summary>
        /// Unit of Speed Measurement in Meters per Second. 
        /// </summary>
        MPS,

        /// <summary>
        /// Unit of Speed Measurement in Knots. 
        /// </summary>
        KTS
    };

    /// <summary>
    /// List of possible directions. The string represents what comes back from the forcast feed,
    /// the enum is a nicer representation for programmatic use.
    /// </summary>
    public enum DirectionType
    {
        /// <summary>
        /// The member names are the feed codes. GetEnumLabelValue returns the label, some of which
        /// carry trailing spaces or differing case.
        /// </summary>
        [LabelAttribute("North")]
        N,

        [LabelAttribute("North Northeast")]
        NNE,

        [LabelAttribute("Northeast")]
        NE,

        [LabelAttribute("East Northeast")]
        ENE,

        [LabelAttribute("East ")]
        E,

        [LabelAttribute("East Southeast")]
        ESE,

        [LabelAttribute("SouthEast")]
        SE,

        [LabelAttribute("South Southeast")]
        SSE,

        [LabelAttribute("South ")]
        S,

        [LabelAttribute("South Southwest")]
        SSW,

        [LabelAttribute("Southwest")]
        SW,

        [LabelAttribute("West Southwest")]
        WSW,

        [LabelAttribute("West")]
        W,

        [LabelAttribute("West Northwest")]
        WNW,

        [LabelAttribute("Northwest")]
        NW,

        [LabelAttribute("North Northwest")]
        NNW,

        /// <summary>
        /// An empty label makes GetEnumLabelValue return an empty string, not "Unknown".
        /// </summary>
        [LabelAttribute("")]
        Unknown
    }
}
