namespace GarroTo.Windows.Phone.Views
{
	using System;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Device.Location;
	using System.Globalization;
	using System.Linq;
	using System.Windows;
	using System.Windows.Threading;

	using GarroTo.Windows.Models.Types;
	using GarroTo.Windows.Phone.ViewModels;

	using GalaSoft.MvvmLight.Ioc;

	using Microsoft.Phone.Controls;
	using Microsoft.Phone.Controls.Maps;
	using Microsoft.Phone.Shell;

	using CaltetoMapTileLayer = GarroTo.Windows.Models.MapTileLayer;
	using BingMapTileLayer = Microsoft.Phone.Controls.Maps.MapTileLayer;
	using BingTileSource = TileSourceWP7;

	/// <summary>
	/// The Maps page class.
	/// </summary>
	public partial class Maps : PhoneApplicationPage
	{
		/// <summary>
		/// The radar/layer-start index.
		/// </summary>
		private const int TileStartIndex = 1;

		/// <summary>
		/// The place holder for the MapsViewModel type per the MVVM Light framework naming convention.
		/// </summary>
		private MapsViewModel _viewModel;

		/// <summary>
		/// The tile layer of the radar or first animation frame.
		/// </summary>
		private int _firstTileLayerIndex;

		/// <summary>
		/// The and animation Flag.
		/// </summary>
		private bool _isAnimating;

		/// <summary>
		/// The animation frame selector.
		/// </summary>
		private int _animationIndex;

		/// <summary>
		/// The animation timer.
		/// </summary>
		private DispatcherTimer _animationTimer;

		/// <summary>
		/// Initializes a new instance of the <see cref="Maps"/> class.
		/// </summary>
		public Maps()
		{
			this.InitializeComponent();

			this.Loaded += this.OnLoaded;
		}

		/// <summary>
		/// Fires when the navigation to this page completes.
		/// </summary>
		/// <param name="e">The event navigation args object.</param>
		protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
		{
			base.OnNavigatedTo(e);

			// The DataContext comes from the Locator binding in the page XAML. Without a
			// MapsViewModel the page does no setup, and later handlers return early.
			this._viewModel = this.DataContext as MapsViewModel;
			if (this._viewModel == null)
			{
				return;
			}
			
			this._viewModel.Initialize();

			this._viewModel.Advertisement480X80.Section = "maps-detail";

			// These subscriptions and the timer are set up on every navigation to the page;
			// OnNavigatedFrom removes the subscriptions, so the progress bar catches up here.
			_viewModel.PropertyChanged += MainViewModelPropertyChangedCallback;
			_viewModel.TileLayers.CollectionChanged += OnTileLayersCollectionChanged;
			LoadingProgressBar.Visibility = this._viewModel.IsLoading ? Visibility.Visible : Visibility.Collapsed;

			this._isAnimating = false;

			// setup the timer
			_animationTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
			// One frame is shown per second while animating.
			_animationTimer.Tick += OnAnimationTick;
		}

		/// <summary>
		/// Fires when a navigation moves away from this page.
		/// </summary>
		/// <param name="e">The event navigation args object.</param>
		protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
		{
			// The timer is stopped and the icon is reset so that the page is in the stopped state
			// when it is shown again.
			if (this._isAnimating)
			{
				// reset the animation state
				var button = (ApplicationBarIconButton)ApplicationBar.Buttons[0];
				button.IconUri = new Uri("/Assets/AppBar/transport.play.png", UriKind.Relative);

				this._animationTimer.Stop();

				this._isAnimating = false;
			}

			// The view model outlives the page, so its handlers go; OnNavigatedTo adds them again
			// and OnLoaded rebuilds the layers.
			if (this._viewModel != null)
			{
				this._viewModel.PropertyChanged -= MainViewModelPropertyChangedCallback;
				this._viewModel.TileLayers.CollectionChanged -= OnTileLayersCollectionChanged;
			}

			base.OnNavigatedFrom(e);
		}

		/// <summary>
		/// Handles the maps animation timer event.
		/// </summary>
		/// <param name="sender">The event sender object.</param>
		/// <param name="e">The event arguments.</param>
		private void OnAnimationTick(object sender, EventArgs e)
		{

			// set the current radar tile opacity to 70%
			var currLayer = MapsControl.Children[_animationIndex];
			// _animationIndex is a child index of MapsControl, not a frame number.
			currLayer.Opacity = 0.7;

			// set the left previous tile opacity to 0.5%
			var prev = _animationIndex - 1;
			// Frames sit at child indexes 1..NumberOfFrames, after the pin layer at index 0, so
			// the child index is first turned into a zero-based frame number. Adding
			// NumberOfFrames - 1 before the modulo steps back one frame without going negative.
			// With 4 frames and _animationIndex 1: frame 0, previous frame (0 + 3) % 4 = 3, child
			// 4.
			prev = (prev + _viewModel.NumberOfFrames - 1) % _viewModel.NumberOfFrames;
			prev = TileStartIndex + prev;
			// The frame shown on the last tick is faded back to the same near-zero opacity that
			// new layers are created with.
			MapsControl.Children[prev].Opacity = 0.005;

			// determine next tile, check for wrapping
			var next = _animationIndex - 1;
			// Steps to the next frame and wraps after the last one. With 4 frames and
			// _animationIndex 4: frame 3, next (3 + 1) % 4 = 0, so child 1 is shown on the next
			// tick.
			next = (next + 1) % _viewModel.NumberOfFrames;

			// update the index
			_animationIndex = TileStartIndex +next;
		}

		#region Events

		/// <summary>
		/// Handles the loaded event.
		/// </summary>
		/// <param name="sender">The view.</param>
		/// <param name="e">The event args.</param>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// apply the push pin
			this.ApplyPushPins();

			// set the initial radar tile layers
			this.ApplyTileLayers();

			// set the default tile layer
			this.SetMostRecentTileLayer();

			// setup the app bar tool icons
			this.SetupAppBar();
		}

		/// <summary>
		/// Handles the play button tap event.
		/// </summary>
		/// <param name="sender">The event sender object.</param>
		/// <param name="e">The event arguments.</param>
		private void AppBarPlayButton_OnClick(object sender, EventArgs e)
		{
			// The play button toggles between play and pause. Its icon always matches the timer
			// state.
			if (this._isAnimating)
			{
				var button = (ApplicationBarIconButton)ApplicationBar.Buttons[0];
				button.IconUri = new Uri("/Assets/AppBar/transport.play.png", UriKind.Relative);

				this._animationTimer.Stop();

				this._isAnimating = false;
			}
			else
			{
				var button = (ApplicationBarIconButton)ApplicationBar.Buttons[0];
				button.IconUri = new Uri("/Assets/AppBar/transport.pause.png", UriKind.Relative);

				this._animationTimer.Start();

				this._isAnimating = true;
			}
		}

		/// <summary>
		/// Handles the radar tap event.
		/// </summary>
		/// <param name="sender">The event sender object.</param>
		/// <param name="e">The event arguments.</param>
		private void AppBarRadarButton_Click(object sender, EventArgs e)
		{
			if (this._viewModel == null)
			{
				return;
			}

			this._viewModel.SetRadarActive();

			// Only the button for the view that is not active stays enabled.
			var button = (ApplicationBarIconButton)ApplicationBar.Buttons[1];
			button.IsEnabled = false;

			button = (ApplicationBarIconButton)ApplicationBar.Buttons[2];
			button.IsEnabled = true;
		}

		/// <summary>
		/// Handles the satellite tap event.
		/// </summary>
		/// <param name="sender">The event sender object.</param>
		/// <param name="e">The event arguments.</param>
		private void AppBarSatelliteButton_Click(object sender, EventArgs e)
		{
			if (this._viewModel == null)
			{
				return;
			}

			this._viewModel.SetSatelliteActive();

			var button = (ApplicationBarIconButton)ApplicationBar.Buttons[1];
			// Without radar support the satellite button stays enabled, since the radar button is
			// disabled.
			button.IsEnabled = this._viewModel.HasRadarSupport;

			button = (ApplicationBarIconButton)ApplicationBar.Buttons[2];
			button.IsEnabled = !this._viewModel.HasRadarSupport;
		}

		/// <summary>
		/// Handles the Ad Control laoded event.
		/// </summary>
		/// <param name="sender">The event sender object.</param>
		/// <param name="e">The event arguments.</param>
		private void AdSpotControl_OnLoaded(object sender, RoutedEventArgs e)
		{
			this.AdSpotControl.SetParameter("skymotion", "2");
			this.AdSpotControl.RefreshAd();
		}

		#endregion

		/// <summary>
		/// Sets up the app bar enabled states.
		/// </summary>
		private void SetupAppBar()
		{
			// setup the menu option
			if (this._viewModel == null)
			{
				return;
			}

			// Button indexes follow the XAML order: 0 play, 1 radar, 2 satellite.
			var playButton = (ApplicationBarIconButton)ApplicationBar.Buttons[0];
			playButton.IsEnabled = !this._isAnimating;

			// update the radar and satellite icons enabled states
			var radarButton = (ApplicationBarIconButton)ApplicationBar.Buttons[1];
			radarButton.IsEnabled = this._viewModel.HasRadarSupport;

			// loacalize the text items
			playButton.Text = Phone.Resources.AppResources.Animate;
			radarButton.Text = Phone.Resources.AppResources.radar;
			var satellieButton = (ApplicationBarIconButton)ApplicationBar.Buttons[2];
			satellieButton.Text = Phone.Resources.AppResources.satellite;

			// update the icon state
			if (this._viewModel.MapTileLayer == MapTileLayerType.Wind || this._viewModel.MapTileLayer == MapTileLayerType.PrecipitationType)
			{
				radarButton.IsEnabled = this._viewModel.HasRadarSupport;
				satellieButton.IsEnabled = false;
			}
			else
			{
				radarButton.IsEnabled = false;
				satellieButton.IsEnabled = true;
			}
		}

		#region View Model Property Change Callback

		/// <summary>
		/// Handles the main view model property change calblack event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The property event args.</param>
		private void MainViewModelPropertyChangedCallback(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "IsLoading":
					var show = this._viewModel.IsLoading;
					// The progress bar follows the view model's IsLoading flag.
					LoadingProgressBar.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
					break;
				case "TileLayers":
					// A replaced TileLayers collection: its changes are followed from now on, and the
					// map's layers are rebuilt from it with the newest frame shown.
					this._viewModel.TileLayers.CollectionChanged -= OnTileLayersCollectionChanged;
					this._viewModel.TileLayers.CollectionChanged += OnTileLayersCollectionChanged;
					this.ApplyTileLayers();
					this.SetMostRecentTileLayer();
					break;
			}
		}

		#endregion

		/// <summary>
		/// Applies the push pins.
		/// </summary>
		private void ApplyPushPins()
		{
			var pushPins = new ObservableCollection<PushPinWP7>();

			if (this._viewModel == null)
			{
				return;
			}

			// If the values are text, the invariant culture means they are read with '.' as the
			// decimal mark, whatever the phone's locale.
			var activeLat = Convert.ToDouble(this._viewModel.ActiveLocation.Latitude, CultureInfo.InvariantCulture);
			var activeLon = Convert.ToDouble(this._viewModel.ActiveLocation.Longitude, CultureInfo.InvariantCulture);
			
			// start by adding the center location pushpin
			var activeLocation = new PushPinWP7 { Coordinate = new GeoCoordinate(activeLat, activeLon), DisplayName = this._viewModel.ActiveLocation.Nickname};
			pushPins.Add(activeLocation);

			// The pin is set as a new one-item collection each time the page loads.
			this.PushPinItemsControl.ItemsSource = pushPins;
		}

		/// <summary>
		/// Applies the tile layers.
		/// </summary>
		private void ApplyTileLayers()
		{
			if (this._viewModel == null)
			{
				return;
			}

			// Start again from the pin layer alone, as Loaded fires again when the page is
			// returned to.
			this.MapsControl.Children.Clear();
			this.MapsControl.Children.Add(this.PushPinItemsControl);

			// store the index of the first tile, (slider thumb, or radar tile)
			this._firstTileLayerIndex = MapsControl.Children.Count - 1;

			// turn the access tile layers into Bing map layers
			foreach (CaltetoMapTileLayer layer in this._viewModel.TileLayers)
			{
				// Setup the new bing layer
				BingTileSource tileSource = ConvertCaltetoTileToBingTile(layer);

				// Each layer is added almost transparent. Only the selected frame is raised to
				// 0.7.
				var newTile = new BingMapTileLayer
				{
					Opacity = 0.005,
					Visibility = Visibility.Visible
				};

				newTile.TileSources.Add(tileSource);

				// Save the layer and add it to the display
				MapsControl.Children.Add(newTile);
			}
		}

		/// <summary>
		/// Callback for the change of the collection of tile layers.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event args.</param>
		private void OnTileLayersCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// only deal with the case of adding items to the observable collection at the moment, it shouldn't ever
			//	remove items and use the clear method.
			if (e.NewItems != null)
			{
				// clean slate
				this.MapsControl.Children.Clear();

				// add the push pin layer, it is not nullable
				this.MapsControl.Children.Add(this.PushPinItemsControl);

				// recreate the items														
				// turn the access tile layers into Bing map layers
				foreach (CaltetoMapTileLayer layer in this._viewModel.TileLayers)
				{
					// Setup the new bing layer
					BingTileSource tileSource = ConvertCaltetoTileToBingTile(layer);
					var newTile = new BingMapTileLayer
						{
							Opacity = 0.005,
							Visibility = Visibility.Visible,
						};

					newTile.TileSources.Add(tileSource);

					// Save the layer and add it to the display
					this.MapsControl.Children.Add(newTile);
				}

				// After a rebuild the newest frame is shown and the previously selected child is
				// faded.
				this.SetMostRecentTileLayer(true);
			}

			// this allows the whole collection to get cleared
			if (e.OldItems != null)
			{
				// When items are removed, all tile layers are dropped and only the pin layer is
				// put back at index 0. This keeps frames starting at TileStartIndex.
				this.MapsControl.Children.Clear();
				this.MapsControl.Children.Add(this.PushPinItemsControl);
			}
		}

		/// <summary>
		/// Sets the most recent radar or latest animation frame to visible.
		/// </summary>
		/// <param name="hidePrevious">Optional flag for hide dothe previous frame if a new is to be shown.</param>
		private void SetMostRecentTileLayer(bool hidePrevious = false)
		{
			// The index can point past the end after the children have been cleared and rebuilt
			// with fewer layers, so it is only used while it is in range.
			if (hidePrevious && this._animationIndex < this.MapsControl.Children.Count)
			{
				this.MapsControl.Children[this._animationIndex].Opacity = 0.005;
			}

			// The last child is taken as the most recent frame, and animation goes on from there.
			// If there are no tile layers, the last child is the pin layer itself.
			this._animationIndex = this.MapsControl.Children.Count - 1;
			this.MapsControl.Children[this._animationIndex].Opacity = 0.7;
		}

		#region Static Helper Methods

		/// <summary>
		/// Converts the garroto tile layer to the Bing tile object.
		/// </summary>
		/// <param name="tileLayer">The garroto tile layer object that will be converted.</param>
		/// <returns>The resulting Bing layer object.</returns>
		private static BingTileSource ConvertCaltetoTileToBingTile(CaltetoMapTileLayer tileLayer)
		{
			var tileSource = new BingTileSource
			{
				UriFormat = tileLayer.TileSource
			};

			return tileSource;
		}

		#endregion
	}
}
