/*
 * Pairs a co-branded flag with a DmaEntry reference; the two are set independently.
 */
using GarroTo.Windows.Models;

namespace GarroTo.Windows.Messages
{
    public class DmaCobrandedChangeMessage
    {
        public bool IsCoBranded { get; set; }
        public DmaEntry DmaEntry { get; set; }
    }
}
