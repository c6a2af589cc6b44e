/*
 * Draws a minute-by-minute forecast as a ring chart of equal slices, one per interval, with a dial
 * whose angle is kept in the shared MainViewModel. ApplyItemSource turns the bound intervals into
 * chart items and a matching palette, and OnLoaded binds the view model and shows the summary for
 * the first interval. Slice selection, the dial knob, taps, a timer tick and SetToDefaults work to
 * keep three things in step: the view model's angle, the dial position and the selected chart
 * piece. Angles run three degrees per slice, so a zero-based item n sits at angle n * 3 + 1 and at
 * one-based chart piece n + 1.
 */
using GarroTo.Data.Virtualization;
using GarroTo.Data.Virtualization.Charting;
using GarroTo.Windows.Phone.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GarroTo.Windows.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GarroTo.Windows.Phone.Controls
{
    public partial class MinuteCastCircleControl : UserControl
    {
        /// <summary>
        /// Changing ItemSource rebuilds this control's chart data and palette through
        /// ApplyItemSource.
        /// </summary>
        public static readonly DependencyProperty ItemSourceProperty =
        DependencyProperty.Register(
            "ItemSource",
            typeof(ObservableCollection<MinuteCastIntervalModel>),
            typeof(MinuteCastCircleControl),
            new PropertyMetadata(ItemSourceChanged)
        );

        public ObservableCollection<MinuteCastIntervalModel> ItemSource
        {
            get
            {
                return (ObservableCollection<MinuteCastIntervalModel>)GetValue(ItemSourceProperty);
            }
            set
            {
                SetValue(ItemSourceProperty, value);
            }
        }

        /// <summary>
        /// A null new value leaves the chart untouched, because ApplyItemSource returns at once.
        /// </summary>
        private static void ItemSourceChanged(DependencyObject source, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((MinuteCastCircleControl)source).ApplyItemSource((ObservableCollection<MinuteCastIntervalModel>)e.NewValue);
        }

        /// <summary>
        /// Property callbacks run only when the value changes, so the defaults here (0.75, and 100
        /// for width and height) are not pushed to the chart unless a different value is set.
        /// </summary>
        public static readonly DependencyProperty HoleSizeProperty =
        DependencyProperty.Register(
            "HoleSize",
            typeof(double),
            typeof(MinuteCastCircleControl),
            new PropertyMetadata(0.75d, (d, e) => ((MinuteCastCircleControl)d)._pieChart.HoleSize = (double)e.NewValue));

        public double HoleSize
        {
            get
            {
                return (double)GetValue(HoleSizeProperty);
            }
            set
            {
                // The property's callback passes the value on to the chart, however it is set.
                SetValue(HoleSizeProperty, value);
            }
        }

        public static readonly DependencyProperty ChartWidthProperty =
        DependencyProperty.Register(
            "ChartWidth",
            typeof(int),
            typeof(MinuteCastCircleControl),
            new PropertyMetadata(100, (d, e) => ((MinuteCastCircleControl)d)._pieChart.Width = (int)e.NewValue));

        public int ChartWidth
        {
            get
            {
                return (int)GetValue(ChartWidthProperty);
            }
            set
            {
                SetValue(ChartWidthProperty, value);
            }
        }

        public static readonly DependencyProperty ChartHeightProperty =
        DependencyProperty.Register(
            "ChartHeight",
            typeof(int),
            typeof(MinuteCastCircleControl),
            new PropertyMetadata(100, (d, e) => ((MinuteCastCircleControl)d)._pieChart.Height = (int)e.NewValue));

        public int ChartHeight
        {
            get
            {
                return (int)GetValue(ChartHeightProperty);
            }
            set
            {
                SetValue(ChartHeightProperty, value);
            }
        }

        #region Properties

        /// <summary>
        /// OnPlayCastTimerTick stops this timer once _currentPiece reaches 119.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer();
        private PieChart _pieChart;
        private MainViewModel _viewModel = null;
        /// <summary>
        /// Rebuilt on every ApplyItemSource; each item's Id equals its interval index.
        /// </summary>
        private DataItemCollection _dataItemCollection;
        /// <summary>
        /// Position in MinuteCastSummaries that FindNextPrecipInterval reads next; OnLoaded resets
        /// it to 0 and it wraps to 0 after the last summary.
        /// </summary>
        private int currentSummaryIndex;
        #endregion

        #region Constructors

        public MinuteCastCircleControl()
        {
            this.InitializeComponent();
            // The HoleSize, ChartWidth and ChartHeight callbacks reach the chart through
            // _pieChart, so it is set right after InitializeComponent has built the chart.
            _pieChart = Chart;
            Chart.ItemSelected += PieChartItemSelected;
            Chart.ItemUnselected += PieChartItemUnselected;
            // A press on the dial jumps ahead the same way as tapping the summary, through
            // AdvanceMinuteCastDial.
            MinuteCastDial.OnMouseLeftButtonDown += OnMinuteCastDialItemSelected;
            Loaded += OnLoaded;
            // The view model outlives the control, so the handler that OnLoaded adds is removed
            // when the control leaves the screen; OnLoaded adds it again when it comes back.
            Unloaded += (sender, e) => { if (_viewModel != null) _viewModel.PropertyChanged -= OnViewModelPropertyChanged; };
        }

        #endregion

        /// <summary>
        /// One-based chart piece reached by the timer; it starts at 0 and OnPlayCastTimerTick
        /// raises it before each use.
        /// </summary>
        private int _currentPiece = 0;
              
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _viewModel = DataContext as MainViewModel;

            // Without a MainViewModel in DataContext nothing is wired and the summary area is left
            // as it is.
            if (_viewModel == null)
                return;

            // Each load restarts the summary cycle at the first summary.
            currentSummaryIndex = 0;
            _viewModel.ActiveMinuteCastAngle = 3;

            _viewModel.PropertyChanged += OnViewModelPropertyChanged;

            // Two summary views share one spot: for the no-precipitation icon the image is hidden
            // and the first interval's short phrase is shown as text; any other icon is shown
            // through the view model's ActiveMinuteCastSummaryIcon. MinuteCastIntervals must hold
            // at least one item here.
            if (_viewModel.MinuteCastIntervals[0].Icon == "/Assets/MinuteCast/no_precipitation.png")
            {
                MinuteCastSummaryIconBorder.Visibility = System.Windows.Visibility.Collapsed;
                MinuteCastSummaryIconTextBorder.Visibility = System.Windows.Visibility.Visible;
                MinuteCastSummaryIconText.Text = _viewModel.MinuteCastIntervals[0].ShortPhrase;
            }
            else
            {
                MinuteCastSummaryIconTextBorder.Visibility = System.Windows.Visibility.Collapsed;
                MinuteCastSummaryIconBorder.Visibility = System.Windows.Visibility.Visible;
                _viewModel.ActiveMinuteCastSummaryIcon = _viewModel.MinuteCastIntervals[0].Icon;
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // New intervals refresh the summary from the first interval in the same way as
                // OnLoaded; other property changes are ignored.
                case "MinuteCastIntervals":

                    if (_viewModel.MinuteCastIntervals[0].Icon == "/Assets/MinuteCast/no_precipitation.png")
                    {
                        MinuteCastSummaryIconBorder.Visibility = System.Windows.Visibility.Collapsed;
                        MinuteCastSummaryIconTextBorder.Visibility = System.Windows.Visibility.Visible;
                        MinuteCastSummaryIconText.Text = _viewModel.MinuteCastIntervals[0].ShortPhrase;
                    }
                    else
                    {
                        MinuteCastSummaryIconTextBorder.Visibility = System.Windows.Visibility.Collapsed;
                        MinuteCastSummaryIconBorder.Visibility = System.Windows.Visibility.Visible;
                        _viewModel.ActiveMinuteCastSummaryIcon = _viewModel.MinuteCastIntervals[0].Icon;
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds one chart item and one palette entry per interval in the same order, so both
        /// lists line up by index. Every item gets Value 3, so all slices are equal and each
        /// interval takes 1 / intervals.Count of the ring; a null list leaves the chart as it is,
        /// and an empty one gives a chart with no slices.
        /// </summary>
        public void ApplyItemSource(ObservableCollection<MinuteCastIntervalModel> intervals)
        {
            if (intervals == null)
                return;

            _dataItemCollection = new DataItemCollection();
            var palettes = new PaletteCollection();

            var startPoint = new Point(0, 0.5);
            var endPoint = new Point(1, 0.5);

            for (int i = 0; i < intervals.Count; i++)
            {
                var dataItem = new DataItem();
                dataItem.Id = i;
                dataItem.Value = 3;
                dataItem.DisplayPhrase = intervals[i].ShortPhrase + " " + intervals[i].DisplayTime;
                dataItem.Icon = intervals[i].Icon;
                dataItem.IconPhrase = intervals[i].ShortPhrase;
                // AudioId cycles through 0 to 5, so item 7 gets "1".
                dataItem.AudioId = (i % 6).ToString(CultureInfo.InvariantCulture);
                _dataItemCollection.Add(dataItem);

                // A single gradient stop at offset 0.5 makes the brush a solid, fully opaque fill
                // of the interval's RGB colour.
                var brush = new LinearGradientBrush { StartPoint = startPoint, EndPoint = endPoint };
                brush.GradientStops.Add(new GradientStop());
                var color = Color.FromArgb(255, (byte)(intervals[i].Red), (byte)(intervals[i].Green), (byte)(intervals[i].Blue));
                brush.GradientStops[0].Color = color;
                brush.GradientStops[0].Offset = 0.5;

                var resources = new ResourceDictionary();
                // Each palette entry is a dictionary holding the brush under the key Background.
                resources.Add("Background", brush);

                palettes.Add(resources);
            }

            // The old palette is cleared before the new one is set, and ItemsSource is swapped the
            // same way; the palette goes first, so the colours are in place before the new items
            // are set.
            if (_pieChart.Palette != null && _pieChart.Palette.Count > 0)
            {
                _pieChart.Palette = null;
            }

            _pieChart.Palette = palettes;

            if (_pieChart.ItemsSource != null && _pieChart.ItemsSource.Count > 0)
            {
                _pieChart.ItemsSource = null;
            }

            _pieChart.ItemsSource = _dataItemCollection;
        }

        /// <summary>
        /// Runs when the chart reports a selection: the item's Id n becomes angle n * 3 + 1 (Id 5
        /// gives 16), the dial moves there and the summary text and icon follow the item, using the
        /// same two views as OnLoaded. The chart already holds the selection, so PieceSelected is
        /// not called here.
        /// </summary>
        private void PieChartItemSelected(object sender, DataItem e)
        {
            _viewModel.ActiveMinuteCastSummary = e.DisplayPhrase;
            _viewModel.ActiveMinuteCastAngle = e.Id * 3 + 1;
            MinuteCastDial.SetPosition(_viewModel.ActiveMinuteCastAngle);
            if (e.Icon == "/Assets/MinuteCast/no_precipitation.png")
            {
                MinuteCastSummaryIconBorder.Visibility = System.Windows.Visibility.Collapsed;
                MinuteCastSummaryIconTextBorder.Visibility = System.Windows.Visibility.Visible;
                MinuteCastSummaryIconText.Text = e.IconPhrase;
            }
            else
            {
                MinuteCastSummaryIconTextBorder.Visibility = System.Windows.Visibility.Collapsed;
                MinuteCastSummaryIconBorder.Visibility = System.Windows.Visibility.Visible;
                _viewModel.ActiveMinuteCastSummaryIcon = e.Icon;
            }
        }

        private void PieChartItemUnselected(object sender, DataItem e)
        {
        }

        private void OnMinuteCastDialItemSelected(object sender, EventArgs e)
        {
            AdvanceMinuteCastDial();
        }

        private void MinuteCastDialKnob_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void MinuteCastDialKnob_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var angle = MinuteCastDial.Value;
            // The angle stays in degrees, as everywhere else; the chart's piece is one past the
            // 3-degree slice, so a dial value of 16 gives 16 / 3 + 1, about 6.33, truncated to 6.
            _viewModel.ActiveMinuteCastAngle = angle;
            var p = (int)(angle / 3) + 1;

            Chart.plotter.PieceSelected(p);
        }

        private void MinuteCastValue_OnTap(object sender, GestureEventArgs e)
        {
        }

        private void MinuteCastSummaryIcon_OnTap(object sender, GestureEventArgs e)
        {
            AdvanceMinuteCastDial();
        }

        private void MinuteCastSummaryIconText_OnTap(object sender, GestureEventArgs e)
        {
            AdvanceMinuteCastDial();
        }

        /// <summary>
        /// Each tick steps one piece forward and moves angle, dial and chart selection to it; at
        /// 119 the timer is stopped, but that tick still applies piece 119.
        /// </summary>
        private void OnPlayCastTimerTick(object sender, EventArgs e)
        {
            _currentPiece++;

            if (_currentPiece == 119)
            {
                _timer.Stop();
            }

            _viewModel.ActiveMinuteCastAngle = _currentPiece * 3 + 1;
            MinuteCastDial.SetPosition(_viewModel.ActiveMinuteCastAngle);

            Chart.plotter.PieceSelected(_currentPiece);
        }

        #region Internal Methods

        /// <summary>
        /// Jumps to the piece FindNextPrecipInterval returns; a result whose angle would pass 360,
        /// such as 120 (120 * 3 + 1 = 361), wraps to 0. Angle and dial use the returned id and the
        /// chart gets id + 1, so id 21 gives angle 64 and piece 22.
        /// </summary>
        private void AdvanceMinuteCastDial()
        {
            int nextPieceId = FindNextPrecipInterval();

            if ((nextPieceId * 3 + 1) > 360)
                nextPieceId = 0;

            _viewModel.ActiveMinuteCastAngle = nextPieceId * 3 + 1;

            MinuteCastDial.SetPosition(_viewModel.ActiveMinuteCastAngle);

            Chart.plotter.PieceSelected(nextPieceId + 1);
        }

        private int FindNextPrecipInterval()
        {
            // Holds the one-based piece under the current angle, not a degree: angle 16 gives 6.
            int currentDegree = (int)(_viewModel.ActiveMinuteCastAngle / 3) + 1;
            int intervalDegree = 120;

            // Rounds the piece up to the next step of 15, staying at 120 from 105 on: piece 6
            // gives 15, and piece 15 gives 30.
            if (currentDegree < 15)
            {
                intervalDegree = 15;
            }
            else if (currentDegree < 30)
            {
                intervalDegree = 30;
            }
            else if (currentDegree < 45)
            {
                intervalDegree = 45;
            }
            else if (currentDegree < 60)
            {
                intervalDegree = 60;
            }
            else if (currentDegree < 75)
            {
                intervalDegree = 75;
            }
            else if (currentDegree < 90)
            {
                intervalDegree = 90;
            }
            else if (currentDegree < 105)
            {
                intervalDegree = 105;
            }

            #region If there is only one summary then we should be at the end of the minute cast dial.

            // With a single summary the jump goes to that step of 15.
            if (_viewModel.MinuteCastSummaries.Count == 1)
            {
                return intervalDegree;
            }
            #endregion

            // If the summaries are different each time we cycle around the pie chart then start looking for the next one.
            var nextPieceId = Convert.ToInt32(_viewModel.MinuteCastSummaries[currentSummaryIndex].EndMinute);
            // With more summaries the target is the piece after the current summary's EndMinute
            // (EndMinute 20 gives 21, returned below), and the index moves to the next summary,
            // wrapping after the last. MinuteCastSummaries must not be empty.
            currentSummaryIndex++;

            if (currentSummaryIndex == _viewModel.MinuteCastSummaries.Count)
            {
                currentSummaryIndex = 0;
            }

            return nextPieceId + 1;
        }

        #endregion

        /// <summary>
        /// Puts the control back at the first interval: summary text from interval 0, angle 1 and
        /// chart piece 1. It uses _viewModel, so it needs OnLoaded to have found one.
        /// </summary>
        public void SetToDefaults()
        {
            _viewModel.ActiveMinuteCastSummary = _viewModel.MinuteCastIntervals[0].ShortPhrase;
            _viewModel.ActiveMinuteCastAngle = 1.0;
            MinuteCastDial.SetPosition(_viewModel.ActiveMinuteCastAngle);

            Chart.plotter.PieceSelected(1);
        }

    }
}
