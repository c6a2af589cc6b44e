/*
 * Hosts an HTML ad in a scriptable Windows Phone WebBrowser and acts on commands the page sends
 * through ScriptNotify: "expand", "resize", "closeExpand" and "open", most followed by JSON that
 * DataContractJsonSerializer reads into Mraid_Size_Class or Mraid_Navigation_Class. getControl
 * builds the browser once; after a load the page is told its position, size and orientation, and
 * later orientation changes are forwarded to script. Expanding moves the browser out of its parent
 * Grid into a full-screen Popup and hooks the hardware back key; closing puts it back into the
 * remembered grid. A userTouched flag, set by a tap, lets AdManager's gesture setting block
 * script-driven expand, resize, open and HTTP navigation. Sizes sent to script are divided by
 * density.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Resources;
using Microsoft.Phone.Shell;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using System.Windows.Input;
using System.Security;
using System.Threading;
using System.ComponentModel;

/// <summary>
/// JSON payload of the expand and resize commands; mraid_resize reads only height and width, in
/// script units that it multiplies by density, and mraid_expand reads none of the fields.
/// </summary>
[DataContract]
public class Mraid_Size_Class
{
    private int _x = -1;
    [DataMember]
    public int x { get { return _x; } set { _x = value; } }
    private int _y = -1;
    [DataMember]
    public int y { get { return _y; } set { _y = value; } }
    private double _height;
    [DataMember]
    public double height { get { return _height; } set { _height = value; } }
    private double _width;
    [DataMember]
    public double width { get { return _width; } set { _width = value; } }

    private bool _useCustomClose;
    [DataMember]
    public bool useCustomClose { get { return _useCustomClose; } set { _useCustomClose = value; } }

    private bool _isModal;
    [DataMember]
    public bool isModal
    {
        get { return _isModal; }
        set { _isModal = value; }
    }

    private bool _useBackground;
    [DataMember]
    public bool useBackground
    {
        get { return _useBackground; }
        set { _useBackground = value; }
    }

    private object _backgroundColor;
    [DataMember]
    public object backgroundColor
    {
        get { return _backgroundColor; }
        set { _backgroundColor = value; }
    }

    private double _backgroundOpacity;
    [DataMember]
    public double backgroundOpacity
    {
        get { return _backgroundOpacity; }
        set { _backgroundOpacity = value; }
    }

}

/// <summary>
/// JSON payload of the open command; mraid_open reads only url, which must be an absolute URI
/// string or the Uri constructor throws.
/// </summary>
[DataContract]
public class Mraid_Navigation_Class
{
    private string _url;
    [DataMember]
    public string url { get { return _url; } set { _url = value; } }

    private bool _backButton;
    [DataMember]
    public bool backButton { get { return _backButton; } set { _backButton = value; } }

    private bool _forwardButton;
    [DataMember]
    public bool forwardButton { get { return _forwardButton; } set { _forwardButton = value; } }

    private bool _refreshButton;
    [DataMember]
    public bool refreshButton { get { return _refreshButton; } set { _refreshButton = value; } }

}
 
namespace Norvinex.AdSDK
{
    /// <summary>
    /// Ad adapter backed by a local HTML file; one WebBrowser instance, kept in control, moves
    /// between its host Grid and a Popup as the ad expands and closes.
    /// </summary>
    class NorvinexAdView : NorvinexAdapter
    {
        /// <summary>
        /// Lets mraid_close tell whether an expand has happened, so the layout is restored only
        /// once per expand.
        /// </summary>
        private enum ExpandState
        {
            EXPANDED,
            CLOSED
        }

        private const bool openInExternalBrowser = true;
        
        private Microsoft.Phone.Controls.WebBrowser control;
 
        private ExpandState m_expandState = ExpandState.CLOSED;
		/// <summary>
		/// When true, control_LoadCompleted hooks the browser's inner border so pans, double taps
		/// and holds are marked handled.
		/// </summary>
		private bool disableManipulation = true;
 
        /// <summary>
        /// Page coordinates of the browser's top-left corner, captured in injectOrmmaLoad and
        /// passed to script.
        /// </summary>
        double m_defaultX = 0;
        double m_defaultY = 0;
        /// <summary>
        /// Grid that held the browser before it was expanded or resized; mraid_close puts the
        /// browser back here.
        /// </summary>
        private Grid m_parentGrid = null;
        private Popup mPopup = null;
        private Grid m_popupGrid = null;
        /// <summary>
        /// Converts device pixels to script units by division and back by multiplication; e.g. a
        /// 480-pixel width is reported as 320.
        /// </summary>
        private double density = 1.5;
        
        internal Uri m_fileName = null;
 
		/// <summary>
		/// Gate for gesture-required actions: set on a tap, cleared when navigation goes into
		/// Parser.dir or a link is opened externally.
		/// </summary>
		private bool userTouched = false;
		
		/// <summary>
		/// The relative URI is only stored here; the browser resolves it when createControl assigns
		/// it as Source.
		/// </summary>
		public NorvinexAdView(string fileName)
        {
            m_fileName = new Uri(fileName, UriKind.Relative);
			AdManager.fireAdRecevied(palceholder,"ad received");
		}
		
		public override void getAd()
		{
		}
		
        /// <summary>
        /// Builds a fresh hidden browser and stores it in control, so later commands act on the
        /// newest instance. Script must be enabled for ScriptNotify and InvokeScript to work, and
        /// each call adds another OrientationChanged handler to the root frame.
        /// </summary>
        private Microsoft.Phone.Controls.WebBrowser createControl()
        {
            control = new Microsoft.Phone.Controls.WebBrowser();
            control.Name = "Norvinex";
            // Stays collapsed until injectOrmmaLoad makes it visible after a load.
            control.Visibility = Visibility.Collapsed;
            control.Margin = new Thickness(0);
            control.Padding = new Thickness(0);
            control.IsScriptEnabled = true;
            control.ScriptNotify += new EventHandler<NotifyEventArgs>(control_ScriptNotify);
            control.Navigating += m_control_Navigating;
            control.Source = m_fileName;
            // Two load handlers: control_LoadCompleted unhooks itself after the first load, while
            // injectOrmmaLoad runs on every load.
            control.LoadCompleted += control_LoadCompleted;
            control.LoadCompleted += injectOrmmaLoad;
 
            (Application.Current.RootVisual as PhoneApplicationFrame).OrientationChanged+=
                new EventHandler<Microsoft.Phone.Controls.OrientationChangedEventArgs>(NorvinexAdView_OrientationChanged);
				
			// Taps on the browser arm userTouched, which the gesture checks in expand, resize,
			// open and navigation read.
			control.MouseLeftButtonDown+=new System.Windows.Input.MouseButtonEventHandler(NorvinexAdView_MouseLeftButtonDown);
			
            return control;
        }
 
		void NorvinexAdView_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			userTouched = true;
		}

        /// <summary>
        /// Marks a finished gesture with any translation as handled, so handlers further up do not
        /// treat it as a pan.
        /// </summary>
        void NorvinexAdView_ManipulationCompleted(object sender, System.Windows.Input.ManipulationCompletedEventArgs e)
        {
            if ((e.TotalManipulation.Translation.Y != 0) ||
               (e.TotalManipulation.Translation.X != 0))
                e.Handled = true;
        }
 
        /// <summary>
        /// Same test per delta, so each step of a pan is marked handled as it happens.
        /// </summary>
        void NorvinexAdView_ManipulationDelta(object sender, System.Windows.Input.ManipulationDeltaEventArgs e)
        {
            if ((e.DeltaManipulation.Translation.Y != 0) ||
                (e.DeltaManipulation.Translation.X != 0))
                e.Handled = true;
        }
 
 
        void NorvinexAdView_ManipulationStarted(object sender, System.Windows.Input.ManipulationStartedEventArgs e)
        {
        }
 
        /// <summary>
        /// Runs once: it unhooks itself, then one second later searches the browser's visual tree
        /// for a Border named "border" and attaches handlers that swallow pans, double taps and
        /// holds. The search is marshalled to the UI dispatcher because the Timer callback runs on
        /// a thread-pool thread; if no border is found nothing is attached.
        /// </summary>
        void control_LoadCompleted(object sender, NavigationEventArgs e)
        {
            (sender as Microsoft.Phone.Controls.WebBrowser).LoadCompleted -= control_LoadCompleted;
 
			if (disableManipulation)
			{
				TimerCallback timerCallback = (object state) =>
				{
					Deployment.Current.Dispatcher.BeginInvoke(() =>
				{
							Border uiElement = RecursiveFindChildByName<Border>(sender as Microsoft.Phone.Controls.WebBrowser, "border");
					if (uiElement != null)
					{
						uiElement.ManipulationStarted += NorvinexAdView_ManipulationStarted;
						uiElement.ManipulationDelta += NorvinexAdView_ManipulationDelta;
						uiElement.ManipulationCompleted += NorvinexAdView_ManipulationCompleted;
						uiElement.DoubleTap += border_DoubleTap;
						uiElement.Hold += border_Hold;
					}
				});
			};

				Timer timer = new Timer(timerCallback);
				// Due in 1000 ms with a period of -1, so the callback fires a single time.
				timer.Change(1000, -1);
			}
        }
 
        /// <summary>
        /// Swallows holds on the inner border so the browser does not act on them.
        /// </summary>
        void border_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            e.Handled = true;
        }
 
        void border_DoubleTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            e.Handled = true;
        }
 
        /// <summary>
        /// Makes the browser visible and, for pages whose URI contains "r.htm", calls
        /// norvinex_pagedLoaded and then ORMMAReady. If the browser is not yet in a Grid on a page,
        /// the cast throws and the method returns without notifying the script.
        /// </summary>
        private void injectOrmmaLoad(object sender, NavigationEventArgs e)
        {
            (sender as Microsoft.Phone.Controls.WebBrowser).Visibility = Visibility.Visible;
 
            double windowHeight = 0;
            double windowWidth = 0;
            int h = 0;
            int w = 0;
            int orinetation = 0;
 
            try
            {
                windowHeight = (((sender as Microsoft.Phone.Controls.WebBrowser).Parent as Grid) as Grid).ActualHeight;
                windowWidth = (((sender as Microsoft.Phone.Controls.WebBrowser).Parent as Grid) as Grid).ActualWidth;
 
                // FindRootPage walks Parent links; if no page is found the cast yields null and
                // reading Content throws into the catch below.
                GeneralTransform childTransform = control.TransformToVisual(((PhoneApplicationPage)FindRootPage(control)).Content);
                orinetation = getDegreesOfCurrentOrinetation();
                Point topLeft = childTransform.Transform(new Point(0, 0));
                m_defaultX = topLeft.X;
                m_defaultY = topLeft.Y;
 
                Size size = screenSizeAccordingToOrientation();
                // Screen size in script units; e.g. a 480x800 portrait screen gives w = 320 and h
                // = 533.
                h = (int)(size.Height / density);
                w = (int)(size.Width / density);
            }
            catch
            {
                return;
            }
 
            //this is the Total screen window height / width (including 30px battery bar)
            Size appWindowSize = screenSizeAccordingToOrientation();
            PageOrientation screenOrinerenation = (Application.Current.RootVisual as PhoneApplicationFrame).Orientation;
 
            int batteryDockHeight = 0;
            try
            {
                //if the device battery bar is shown , subtract that from the total screen height
                batteryDockHeight = SystemTray.IsVisible ? 30 : 0;
                // In landscape the 30 tray pixels come off the width, otherwise off the height;
                // e.g. portrait 480x800 with the tray shown gives 480x770, reported as 320x513.
                if (screenOrinerenation.ToString().ToLower().Contains("land"))
                    appWindowSize.Width = appWindowSize.Width - batteryDockHeight;
                else
                    appWindowSize.Height = appWindowSize.Height - batteryDockHeight;
            }
            catch
            {
            }
 
            int screenLandHeight = (int)(appWindowSize.Height / density);
            int screenLandWidth = (int)(appWindowSize.Width / density);
 
            if (e.Uri.ToString().Contains("r.htm"))
            {
                try
                {
                    // Arguments in order: position x and y, container width and height in script
                    // units, screen w and h, usable screen width and height, and orientation in
                    // degrees, all as strings because InvokeScript takes string arguments.
                    object o = (sender as Microsoft.Phone.Controls.WebBrowser).InvokeScript("norvinex_pagedLoaded",
                        new string[] { m_defaultX.ToString(), m_defaultY.ToString(), (windowWidth / density).ToString(), 
                            (windowHeight / density).ToString(), w.ToString(), h.ToString(),
                            screenLandWidth.ToString(),screenLandHeight.ToString(), orinetation.ToString() });
                }
                catch { }
                // Called in its own try so a failure in norvinex_pagedLoaded does not stop
                // ORMMAReady.
                try
                {
                    object o = (sender as Microsoft.Phone.Controls.WebBrowser).InvokeScript("ORMMAReady");
                }
                catch { }
            }
 
        }
 
        /// <summary>
        /// IndexOf(...) == 0 is a prefix test; Replace strips the command word with its trailing
        /// space, e.g. "expand {\"width\":320,\"height\":50}" leaves the JSON object. Messages with
        /// no known prefix are only logged.
        /// </summary>
        void control_ScriptNotify(object sender, NotifyEventArgs e)
        {
            Debug.WriteLine("[Norvinex] Script Notify: " + e.Value);
 
            if (e.Value.IndexOf("expand") == 0)
            {
                string JSON = e.Value.Replace("expand ", "");
                mraid_expand(JSON);
            }
            else if (e.Value.IndexOf("resize") == 0)
            {
                string JSON = e.Value.Replace("resize ", "");
                mraid_resize(JSON);
            }
            else if (e.Value.IndexOf("closeExpand") == 0)
            {
                mraid_close();
            }
            else if (e.Value.IndexOf("open") == 0)
            {
                string JSON = e.Value.Replace("open ", "");
                mraid_open(JSON);
            }
        }
        /// <summary>
        /// With gestures required and no tap since the last reset the call is dropped; otherwise
        /// the url opens in the system browser through openExternal, which clears userTouched.
        /// </summary>
        private void mraid_open(string JSON)
        {
			if (AdManager.getGestureRequiredToOpenAds() && !userTouched)
			{
				Debug.WriteLine("[Norvinex] Mraid Open blocked!");
				return;
			}
        
            DataContractJsonSerializer s = new DataContractJsonSerializer(typeof(Mraid_Navigation_Class));
            MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(JSON));
            // ReadObject throws on malformed JSON, and nothing here catches it, so the exception
            // leaves the ScriptNotify handler.
            Mraid_Navigation_Class deserialize = s.ReadObject(memoryStream) as Mraid_Navigation_Class;
            memoryStream.Close();
            openExternal(new Uri(deserialize.url));
 
        }
 
        /// <summary>
        /// Reverses mraid_expand: unhooks the back key, detaches and empties the popup, re-adds the
        /// browser to m_parentGrid sized to that grid, then tells script the ad closed and scrolls
        /// it to the top.
        /// </summary>
        private void mraid_close()
        {
            // A second close is a no-op.
            if (m_expandState == ExpandState.CLOSED)
                return;
 
            m_expandState = ExpandState.CLOSED;
            if (Application.Current.RootVisual is PhoneApplicationFrame)
                (Application.Current.RootVisual as PhoneApplicationFrame).BackKeyPress -= NorvinexAdView_BackKeyPress;
 
            //if popup exists , remove it
            if (mPopup != null)
            {
                // show may have placed the popup in LayoutRoot; it is removed from there as well
                // as closed.
                if (mPopup.Parent != null)
                    (mPopup.Parent as Panel).Children.Remove(mPopup);
                mPopup.IsOpen = false;
                // A UIElement can have only one parent, so Child must be cleared before the
                // browser is added back to the grid.
                mPopup.Child = null;
                if (m_parentGrid != null)
                {
                    //set the control to default size of parent grid
                    control.Width = m_parentGrid.ActualWidth;
                    control.Height = m_parentGrid.ActualHeight;
                    // Add throws if the browser still has a parent; the error is logged and the
                    // close continues.
                    try
                    {
                        m_parentGrid.Children.Add(control);
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Debug.WriteLine("[Norvinex] " + e.Message);
                    }
                }
                // With mPopup null the next show builds a new popup.
                mPopup = null;
            }
            control.InvokeScript("norvinex_fireExpandedClosed");
            control.InvokeScript("norvinex_scrollToTop");
			overlayClosed();
        }

        /// <summary>
        /// Resizes the browser in place, without a popup, to the requested size times density,
        /// capped at the root visual's render size, and gives the enclosing placeholder the same
        /// size; e.g. width 320 and height 50 become 480x75 pixels.
        /// </summary>
        private void mraid_resize(string JSON)
        {
			if (AdManager.getGestureRequiredToOpenAds() && !userTouched)
			{
				System.Diagnostics.Debug.WriteLine("[Norvinex] Resize blocked!");
				return;
			}
        
            DataContractJsonSerializer s = new DataContractJsonSerializer(typeof(Mraid_Size_Class));
            MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(JSON));
            Mraid_Size_Class deserialize = s.ReadObject(memoryStream) as Mraid_Size_Class;
            memoryStream.Close();
            // Reuses a grid remembered from an earlier expand or resize, because while expanded
            // the browser's parent is the popup, not a grid.
            if (m_parentGrid == null)
                m_parentGrid = (control.Parent as Grid) as Grid;

            if (m_parentGrid != null)
            {
                double ResisedHeight = deserialize.height * density;
                double ResizedWidth = deserialize.width * density;
                Size phoneRes = Application.Current.RootVisual.RenderSize;

                // E.g. a requested height of 600 becomes 900 pixels and is cut to an 800-pixel
                // root height.
                if (ResisedHeight > phoneRes.Height)
                    ResisedHeight = phoneRes.Height;
                if (ResizedWidth > phoneRes.Width)
                    ResizedWidth = phoneRes.Width;

                control.Height = ResisedHeight;
                control.Width = ResizedWidth;

                // Assumes the parent grid sits directly in a NorvinexAdPlaceHolder. Otherwise p is
                // null and the next line throws.
                NorvinexAdPlaceHolder p = (m_parentGrid.Parent as NorvinexAdPlaceHolder);
                 p.Height = ResisedHeight;
                     p.Width = ResizedWidth;

            }
        }
 
        /// <summary>
        /// Returns early if a popup is already open; otherwise builds a new one, tries to place it
        /// in the Panel named LayoutRoot, sizes popup and browser to the screen, and reports that
        /// size to script in pixels rather than script units.
        /// </summary>
        public void show()
        {
            if (mPopup != null)
            {
                if (mPopup.IsOpen)
                    return;
            }
            mPopup = new Popup();
            // Create a popup--no popup content on startup.  
            // The content will be added when you have data.
            #region visualTreeCraziness
            if (Application.Current.RootVisual is PhoneApplicationFrame)
            {
                try
                {

                    // If no Panel named LayoutRoot is found the popup stays unparented, and
                    // setSizesAccordingToOrientation then offsets it by the tray height.
                    object layoutRoot = RecursiveFindChildByName<object>(Application.Current.RootVisual, "LayoutRoot");
                    if (layoutRoot is Panel)
                        (layoutRoot as Panel).Children.Add(mPopup);
                }
                catch { }
            }
            #endregion
            setSizesAccordingToOrientation((Application.Current.RootVisual as PhoneApplicationFrame).Orientation);
            // The browser must already be out of its grid, as mraid_expand arranges, before it can
            // become the popup's child.
            mPopup.Child = control;
            mPopup.IsOpen = true;
            control.InvokeScript("norvinex_fireExpanded", new string[] { mPopup.Width.ToString(), mPopup.Height.ToString() });
        }
 
        /// <summary>
        /// Fills the screen minus 30 pixels when the system tray shows. The root's RenderSize is
        /// treated as portrait-shaped, so in landscape its height becomes the width: a 480x800 root
        /// with the tray shown gives a 770x480 popup.
        /// </summary>
        private void setSizesAccordingToOrientation(PageOrientation orientation)
        {
            if (mPopup == null)
                return;
            int batteryDockHeight = 0;
            try
            {
                batteryDockHeight = SystemTray.IsVisible ? 30 : 0;
            }
            catch { }

            if (orientation.ToString().ToLower().Contains("land"))
            {
                // Only an unparented popup is shifted by the tray height.
                if (mPopup.Parent == null)
                    mPopup.HorizontalOffset = batteryDockHeight;
                control.Width = mPopup.Width = Application.Current.RootVisual.RenderSize.Height - batteryDockHeight;
                control.Height = mPopup.Height = Application.Current.RootVisual.RenderSize.Width;

            }
            else
            {
                if (mPopup.Parent == null)
                    mPopup.VerticalOffset = batteryDockHeight;
                control.Height = mPopup.Height = Application.Current.RootVisual.RenderSize.Height - batteryDockHeight;
                control.Width = mPopup.Width = Application.Current.RootVisual.RenderSize.Width;
            }
        }
 
        /// <summary>
        /// Returns the root render size with width and height swapped for any landscape
        /// orientation, so 480x800 becomes 800x480.
        /// </summary>
        private Size screenSizeAccordingToOrientation()
        {
            Size renderSize = (Size)Application.Current.RootVisual.RenderSize;
            PageOrientation orientation = (Application.Current.RootVisual as PhoneApplicationFrame).Orientation;
            if (orientation == PageOrientation.Landscape ||
                orientation == PageOrientation.LandscapeLeft
                || orientation == PageOrientation.LandscapeRight)
            {
                double d = renderSize.Width;
                renderSize.Width = renderSize.Height;
                renderSize.Height = d;
            }
            return renderSize;
        }
 
 
        /// <summary>
        /// Degrees for script: LandscapeLeft and Landscape give 90, LandscapeRight -90,
        /// PortraitDown 180, all others 0.
        /// </summary>
        private int getDegreesOfCurrentOrinetation()
        {
            int orinetation = 0;
            switch ((Application.Current.RootVisual as PhoneApplicationFrame).Orientation)
            {
                case PageOrientation.PortraitUp:
                    orinetation = 0;
 
                    break;
                case PageOrientation.LandscapeLeft:
                    orinetation = 90;
                    break;
                case PageOrientation.LandscapeRight:
                    orinetation = -90;
                    break;
                case PageOrientation.PortraitDown:
                    orinetation = 180;
                    break;
                case PageOrientation.Portrait:
                    orinetation = 0;
                    break;
                case PageOrientation.Landscape:
                    orinetation = 90;
                    break;
                default:
                    orinetation = 0;
                    break;
            }
 
            return orinetation;
 
        }
 
        /// <summary>
        /// Same LayoutRoot search as in show, for any popup; failures are swallowed and leave the
        /// popup unparented.
        /// </summary>
        private void addPopupToRootVisual(Popup popup)
        {
            #region visualTreeCraziness
            if (Application.Current.RootVisual is PhoneApplicationFrame)
            {
                try
                {

                    object layoutRoot = RecursiveFindChildByName<object>(Application.Current.RootVisual, "LayoutRoot");
                    if (layoutRoot is Panel)
                        (layoutRoot as Panel).Children.Add(popup);
                }
                catch { }
            }
            #endregion
        }
 
        /// <summary>
        /// Full-screen expand: the JSON is parsed but its sizes are not used, since show always
        /// fills the screen. Marks the state EXPANDED so a later close runs, hooks the back key to
        /// close, detaches the browser from its grid and shows it in the popup.
        /// </summary>
        void mraid_expand(string JSON)
        {
			if (AdManager.getGestureRequiredToOpenAds() && !userTouched)
			{
				Debug.WriteLine("[Norvinex] Expand blocked!");
				return;
			}
            if (mPopup != null && mPopup.IsOpen)
                return; // already expanded: control's parent is the popup, not the grid
        
            m_expandState = ExpandState.EXPANDED;
            DataContractJsonSerializer s = new DataContractJsonSerializer(typeof(Mraid_Size_Class));
            MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(JSON));
            Mraid_Size_Class deserialize = s.ReadObject(memoryStream) as Mraid_Size_Class;
            memoryStream.Close();
 
            if (Application.Current.RootVisual is PhoneApplicationFrame)
            {
                (Application.Current.RootVisual as PhoneApplicationFrame).BackKeyPress += new EventHandler<CancelEventArgs>(NorvinexAdView_BackKeyPress);
            }
 
            // Remembered so mraid_close and mraid_resize can return the browser to it; if the
            // browser is not directly in a Grid this is null and the next line throws.
            m_parentGrid = (control.Parent as Grid) as Grid;
            m_parentGrid.Children.Remove(control);
 
			show();
			overlayOpened();
        }

        /// <summary>
        /// Recomputes screen sizes for the new orientation, resizes any open popup, narrows the
        /// browser if it is wider than the usable width, then sends sizes and degrees to script,
        /// each call in its own try so one failing does not skip the other.
        /// </summary>
        void NorvinexAdView_OrientationChanged(object sender, Microsoft.Phone.Controls.OrientationChangedEventArgs e)
        {
            Size size = screenSizeAccordingToOrientation();
            int h = (int)(size.Height / density);
            int w = (int)(size.Width / density);

            // Same 30-pixel tray deduction as injectOrmmaLoad, but keyed on the orientation
            // carried by the event.
            Size appWindowSize = screenSizeAccordingToOrientation();
            int batteryDockHeight = 0;
            try
            {
                //if the device battery bar is shown , subtract that from the total screen height
                batteryDockHeight = SystemTray.IsVisible ? 30 : 0;
                if (e.Orientation.ToString().ToLower().Contains("land"))
                    appWindowSize.Width = appWindowSize.Width - batteryDockHeight;
                else
                    appWindowSize.Height = appWindowSize.Height - batteryDockHeight;
            }
            catch
            {
            }
            if (null != mPopup)
            {
                setSizesAccordingToOrientation(e.Orientation);
            }
            // E.g. an 800-pixel-wide browser turning to portrait with 480 usable pixels is cut to
            // 480.
            if (control.Width > appWindowSize.Width)
                control.Width = appWindowSize.Width;

            int screenLandHeight = (int)(appWindowSize.Height / density);
            int screenLandWidth = (int)(appWindowSize.Width / density);

            Debug.WriteLine("[Norvinex] Orineation Changed " + size);

            try
            {
                control.InvokeScript("norvinex_fireScreenSize",
                new string[] { w.ToString(), h.ToString(),screenLandWidth.ToString(),screenLandHeight.ToString()});
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("[Norvinex] harmless norvinex_fireScreenSize error.");
            }

            try
            {
                control.InvokeScript("norvinex_fireOrientationChanged",
                new string[] { getDegreesOfCurrentOrinetation().ToString() });
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("[Norvinex] harmless fireOrientationChanged error.");
            }
        }
 
        /// <summary>
        /// Cancels the back navigation so the key only collapses the ad, and unhooks itself first;
        /// mraid_close unhooks again, which does nothing when the handler is already gone.
        /// </summary>
        void NorvinexAdView_BackKeyPress(object sender, CancelEventArgs e)
        {
            //if the u press the back button while the ad is expanded 
            //the ad will close
            try
            {
                e.Cancel = true;
                (sender as PhoneApplicationFrame).BackKeyPress -= NorvinexAdView_BackKeyPress;
                mraid_close();
            }
            catch { }
        }
 
 
 
        /// <summary>
        /// Climbs Parent links until it reaches a PhoneApplicationPage; returns null if the chain
        /// ends or reaches a parent that is not a FrameworkElement.
        /// </summary>
        private static PhoneApplicationPage FindRootPage(FrameworkElement control)
        {
            if (control != null && !(control is PhoneApplicationPage))
            {
                control = FindRootPage(control.Parent as FrameworkElement);
            }
            return control as PhoneApplicationPage;
        }
 
        /// <summary>
        /// Builds a new browser through createControl, which also replaces control for this view.
        /// </summary>
        internal Microsoft.Phone.Controls.WebBrowser clone()
        {
            return createControl();
        }

        /// <summary>
        /// javascript: URIs and anything under Parser.dir load in place, the latter also clearing
        /// userTouched. Otherwise, with gestures required and no tap, the navigation is cancelled;
        /// http and https links are cancelled and opened in the system browser, and other schemes
        /// load normally.
        /// </summary>
        void m_control_Navigating(object sender, NavigatingEventArgs e)
        {
			#region handle requested navigation
			
			Debug.WriteLine("[Norvinex] WebBrowser Navigating to:"+e.Uri);
			
			//open all non mraid links  externally
			if (e.Uri.ToString().Contains("javascript:"))
              return;
         
			 if (e.Uri.ToString().StartsWith(Parser.dir))
			 {
				userTouched = false;
				return;
			 }
			 
			if (AdManager.getGestureRequiredToOpenAds() && !userTouched)
			{
				Debug.WriteLine("[Norvinex] URL blocked: " + e.Uri);
				e.Cancel = true;
				return;
			}
			else if (e.Uri.ToString().ToLower().StartsWith("http"))
			{
				e.Cancel = true;
				
					openExternal(e.Uri);
			}
			#endregion  
		}

		/// <summary>
		/// open link in external browser
		/// </summary>
		/// <param name="uri"></param>
		private void openExternal(Uri uri)
		{
			// Clearing userTouched means the next gated action needs a new tap; the leaving event
			// fires before Show, and any failure of the task is swallowed.
			userTouched = false;
            AdManager.fireLeavingApplication();
            try
            {
                WebBrowserTask task = new WebBrowserTask();
                task.Uri = uri;
                task.Show();
            }
            catch { }
		}
 
        void control_ManipulationCompleted(object sender, System.Windows.Input.ManipulationCompletedEventArgs e)
        {
            e.Handled = true;
        }
 
        void control_ManipulationStarted(object sender, System.Windows.Input.ManipulationStartedEventArgs e)
        {
            Debug.WriteLine(sender);
            e.Handled = true;
        }
 
        /// <summary>
        /// Creates the browser on the first call and returns the same instance afterwards.
        /// </summary>
        public override FrameworkElement getControl()
        {
            if (control != null)
                return control;
            else
                return createControl();
        }

        /// <summary>
        /// Depth-first, pre-order search for the first element of type T whose Name equals name,
        /// returning default(T) when none matches; Name is read by reflection so T can be object.
        /// </summary>
        internal static T RecursiveFindChildByName<T>(DependencyObject root, string name)
        {
            int count = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                if (child is T)
                {
                    //type specific part
                    object x = child.GetType().GetProperty("Name").GetValue(child, null);
                    if (x != null)
                        if (x.ToString() == name)
                            return (T)(object)child;
                }
                // Every child is searched below, including a T whose name did not match.
                T returnValue = RecursiveFindChildByName<T>(child, name);
                if (returnValue != null)
                    return returnValue;
            }
            return default(T); ;
        }
    }
}
