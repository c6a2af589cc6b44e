/*
 * Carries one UnitsType value, which is the enum's zero value when left unset.
 */
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Messages
{
    public class UnitsTypeChangedMessage
    {
        public UnitsType UnitType { get; set; }
    }
}
