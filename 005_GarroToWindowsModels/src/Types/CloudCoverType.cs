/*
 * Cloud cover levels run from 0 to 2, and the default is Clear.
 */
namespace GarroTo.Windows.Models.Types
{
    public enum CloudCoverType
    {
        Clear,
        PartlyCloudy,
        Cloudy
    }
}
