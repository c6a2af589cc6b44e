/*
 * Code-behind for a location search page that passes typed text and chosen results to the
 * LocationViewModel taken from its DataContext. Each text change asks the view model for
 * suggestions, and picking an entry in the results list hands that location back to it. The search
 * field gets focus on load, and an ad control is set up for the search section.
 */
using GarroTo.Windows.Phone.ViewModels;
using Microsoft.Phone.Controls;
using System.Windows.Controls;

namespace GarroTo.Windows.Phone.Views
{
   public partial class AddLocation : PhoneApplicationPage
   {
      #region Private Fields (1)

      private LocationViewModel _viewModel;

      #endregion Private Fields

      #region Constructors (1)

      public AddLocation()
      {
         InitializeComponent();

         Loaded += OnLoaded;
      }

      #endregion Constructors

      #region Private Methods (3)

      private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
      {
         // If the DataContext is not a LocationViewModel the field stays null, and text changes
         // then request no suggestions.
         _viewModel = DataContext as LocationViewModel;

         SearchField.Focus();
      }

      private async void SearchField_OnTextChanged(object sender, TextChangedEventArgs e)
      {
         // check for searching
         string searchString = SearchField.Text.TrimStart(' ');
         // Only leading spaces are removed, so "  Sta" becomes "Sta", while input made only of
         // spaces becomes empty and requests nothing.
         if (string.IsNullOrEmpty(searchString))
         {
            return;
         }

         // request suggestions for our search function
         if (_viewModel != null)
         {
             await _viewModel.SuggestionsRequested(searchString);
         }
      }

      private void SearchLocationResultsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         if (e.AddedItems == null)
         {
            return;
         }

         // Selection events can carry no added item, such as when the selection is cleared; then
         // nothing is chosen.
         if (e.AddedItems.Count == 0)
         {
            return;
         }

         // Only the first added item is used, and this direct cast throws if the list holds items
         // of another type.
         Models.LocationModel location = (Models.LocationModel)e.AddedItems[0];
         _viewModel.SuggestedResultChosen(location);
      }

      #endregion Private Methods

      private void SearchField_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
      {
          SearchField.Focus();
      }

      private void AdSpotControl_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
      {
          // Both parameters are set before RefreshAd so the new ad request carries them.
          AdSpotControl.SetParameter("section", "search");
          AdSpotControl.SetParameter("skymotion", "2");

          AdSpotControl.RefreshAd();
      }
   }
}
