/*
 * Ad slot sizes, where Size480X80 is an alias of W480X80 and both have the value 4.
 */
namespace GarroTo.Windows.Models.Types
{
    public enum AdvertisementSizesType
    {
        W300X600 = 0,
        W728X90 = 1,
        W160X600 = 2,
        W250X250 = 3,
        W480X80 = 4,
        Size480X80 = W480X80
    }
}
