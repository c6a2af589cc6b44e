/*
 * Checks that LocalizedResources, indexed by resource key, returns the English texts of the
 * remove-location dialog.
 */
using GarroTo.Windows.Localization.Phone;
using Xunit;

namespace GarroTo.Tests
{
    public class LocalizationTests
    {
        /// <summary>DialogService's remove-location prompt reads its text and title through LocalizedResources.</summary>
        [Fact]
        public void LocalizedResourcesFindsTheDialogStrings()
        {
            // Built directly, with no app host.
            var resources = new LocalizedResources();

            Assert.Equal("Are you sure you want to remove this location?", resources["PhraseConfirmDeleteLocation"]);
            Assert.Equal("Remove location", resources["RemoveLocation"]);
        }
    }
}
