/*
 * Represents a compass direction as a DirectionType, with an optional angle in degrees. The float
 * constructor maps the angle to a point number, then fills Name and Abbreviation from that type.
 * The DirectionType constructor does the same but leaves Data null, so DisplayValue stays empty.
 */
using System;
using GarroTo.Windows.Api.Common.Types;
using GarroTo.Windows.Api.Common.Utilities;
namespace GarroTo.Windows.Api.Common.Measurements
{
    public class Direction:IMeasurement 
    {
        public DirectionType DirectionType { get; set; }
        public float? Data { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        /// <summary>
        /// Format arguments are {0} the angle, {1} the degree symbol and {2} the direction name, so
        /// the default shows only the name.
        /// </summary>
        private string _displayFormat = "{2}";
        public string DisplayFormat { get { return _displayFormat; } set { _displayFormat = value; } }
        public string DisplayValue
        {
            get
            {
                if (this.Data.HasValue && _unit != null)
                {
                    return string.Format(this.DisplayFormat, this.Data.Value, this._unit.Symbol, this.DirectionType.ToString());
                   
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        private Unit _unit = new Unit("deg", "Degrees", "°");

        public Direction() { }

        public Direction(float angle)
        {
            this.DirectionType = GetDirectionFromAngle(angle);
            CreateDirectionFromType(this.DirectionType);
            this.Data = angle;
        }
        public Direction(DirectionType DType)
        {
            this.DirectionType = DType;
            CreateDirectionFromType(DType);
        }

        private void CreateDirectionFromType(DirectionType DType)
        {
            this.Name = LabelAttribute.GetEnumLabelValue(DType);
            this.Abbreviation = DType.ToString();
        }

        public static DirectionType GetDirectionFromAngle(float angle)
        {
            // Both 0 and 360 are accepted; any angle outside that range gives Unknown.
            if (angle > 360 || angle < 0)
                return DirectionType.Unknown;

            // Each point spans 22.5 degrees, and Math.Round rounds halves to even: 90 gives 4,
            // 33.75 gives 1.5 and rounds to 2, and 11.25 gives 0.5 and rounds to 0.
            double dirPoint = angle / 22.5;
            dirPoint = Math.Round(dirPoint, 0);

            // Angles near 360 round to 16, which wraps to N; for example, 350 gives 15.56, which
            // rounds to 16.
            if (dirPoint > 15)
                return DirectionType.N;

            return (DirectionType)Enum.ToObject(typeof(DirectionType), (int)dirPoint);
        }
        public override string ToString()
        {
            return DisplayValue;
        }
        public Unit GetUnitOfMeasure()
        {
            return this._unit;
        }
    }
}
