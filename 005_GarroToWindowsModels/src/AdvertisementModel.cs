/*
 * Carries the settings for one ad slot: a required size plus image and link addresses, server and
 * unit identifiers, pixel dimensions, targeting fields and current weather values. Only the size
 * is set at construction, and every other member stays null or zero until a caller fills it.
 */
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Models
{
    public class AdvertisementModel
    {
        public AdvertisementSizesType Size { get; set; }
        public string ImageAddress { get; set; }
        public string LinkAddress { get; set; }
        public string ServerUrl { get; set; }
        public string ApplicationID { get; set; }
        public string AdUnitID { get; set; }
        /// <summary>
        /// Width and Height are separate ints and are not derived from Size here.
        /// </summary>
        public int Width { get; set; }
        public int Height { get; set; }
        public string PartnerCode { get; set; }
        public string Language { get; set; }
        public string Section { get; set; }
        public string LocationType { get; set; }
        public string LocationLat { get; set; }
        public string LocationLon { get; set; }
        public LocationModel Location { get; set; }
        public string CurrentSkyCode { get; set; }
        public string CurrentTemperature { get; set; }
        public string CurrentHumidity { get; set; }
        public string ForecastDaySkyCode { get; set; }

        public AdvertisementModel(AdvertisementSizesType size)
        {
            this.Size = size;
        }
    }
}
