/*
 * Holds a device's manufacturer, model name and model number, all given together to the
 * constructor in that order and stored without checks, so a null passes straight through.
 */
namespace GarroTo.Windows.Models
{
    public class DeviceDetailModel
    {
        public string Manufacturer { get; set; }
        public string ModelName { get; set; }
        public string ModelNumber { get; set; }

        public DeviceDetailModel(string manufacturer, string modelName, string modelNumber)
        {
            Manufacturer = manufacturer;
            ModelName = modelName;
            ModelNumber = modelNumber;
        }
    }
}
