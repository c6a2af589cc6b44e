// Stands in for the Silverlight-for-Windows-Phone core that the built code calls: System.Windows
// (Application, Deployment, MessageBox), System.Windows.Threading (the UI thread's Dispatcher and
// DispatcherTimer), System.Windows.Navigation and the Frame of System.Windows.Controls.
// The UI thread is one background thread with its own synchronization context, as on the phone.
// A message box prints itself and answers from GARROTO_MESSAGEBOX (see README).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
            ApplicationLifetimeObjects = new List<object>();
            // The stub sets PhoneAccentColor to an opaque color with no other channel set, not the
            // accent the user chose, as on the phone.
            Resources = new ResourceDictionary { { "PhoneAccentColor", new Color { A = 255 } } };
            // The phone creates this folder of the app's local store at install.
            using (var store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.CreateDirectory("Shared/ShellContent");
            }
        }

        public static Application Current { get; private set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public UIElement RootVisual { get; set; }

        public SilverlightHost Host { get; private set; }

        public IList ApplicationLifetimeObjects { get; private set; }

        public ResourceDictionary Resources { get; private set; }

        /// <summary>Stand-in: true once Terminate was called.</summary>
        public bool IsTerminated { get; private set; }

        /// <summary>
        /// This only records the call, unlike the phone's Terminate, which ends the app at once;
        /// code after the call keeps running here.
        /// </summary>
        public void Terminate()
        {
            IsTerminated = true;
        }

        /// <summary>Reads a file of the app's package (the folder the app runs from); null when it is not there.</summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            var path = Path.Combine(AppContext.BaseDirectory, uriResource.OriginalString.TrimStart('/'));
            return File.Exists(path) ? new StreamResourceInfo(File.OpenRead(path)) : null;
        }

        internal static void OnUnhandledException(Exception exception)
        {
            var application = Current;
            if (application != null && application.UnhandledException != null)
            {
                application.UnhandledException(application, new ApplicationUnhandledExceptionEventArgs(exception));
            }
            // The event args have no Handled flag and the exception is only logged, so the UI
            // thread goes on to its next action; in Silverlight an exception that no handler marks
            // handled ends the app.
            Console.Error.WriteLine("Unhandled exception on the UI thread: " + exception);
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex)
        {
            ExceptionObject = ex;
        }

        public Exception ExceptionObject { get; set; }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public sealed class Deployment
    {
        private static readonly Deployment CurrentDeployment = new Deployment();

        private Deployment()
        {
            Dispatcher = new Dispatcher();
        }

        public static Deployment Current
        {
            get { return CurrentDeployment; }
        }

        public Dispatcher Dispatcher { get; private set; }
    }

    public class UIElement
    {
    }

    public class FrameworkElement : UIElement
    {
        public double Width { get; set; }

        public double Height { get; set; }
    }

    public struct Point
    {
    }

    public enum TextTrimming
    {
        None,
        WordEllipsis
    }

    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1
    }

    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        /// <summary>
        /// The user's answer: OK for a box with only OK, else GARROTO_MESSAGEBOX ("OK" or
        /// "Cancel"; Cancel when unset, as when the back key closes the box).
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            var result = MessageBoxResult.OK;
            if (button == MessageBoxButton.OKCancel)
            {
                result = Environment.GetEnvironmentVariable("GARROTO_MESSAGEBOX") == "OK" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
            }
            Console.WriteLine("[MessageBox] " + caption + ": " + messageBoxText + " -> " + result);
            return result;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public SilverlightHost()
        {
            Settings = new Settings();
            Content = new Content();
        }

        public Settings Settings { get; private set; }

        public Content Content { get; private set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class Content
    {
        /// <summary>A WVGA (480x800) phone.</summary>
        public int ScaleFactor
        {
            get { return 100; }
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }
}

namespace System.Windows.Threading
{
    /// <summary>The UI thread: runs what is posted to it, in order, one at a time.</summary>
    public class Dispatcher
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

        internal Dispatcher()
        {
            new Thread(Run) { IsBackground = true, Name = "UI thread" }.Start();
        }

        public void BeginInvoke(Action a)
        {
            _queue.Add(a);
        }

        private void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    Application.OnUnhandledException(exception);
                }
            }
        }

        private class DispatcherSynchronizationContext : SynchronizationContext
        {
            private readonly Dispatcher _dispatcher;

            public DispatcherSynchronizationContext(Dispatcher dispatcher)
            {
                _dispatcher = dispatcher;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _dispatcher.BeginInvoke(() => d(state));
            }
        }
    }

    public class DispatcherTimer
    {
        private Timer _timer;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            _timer = new Timer(_ => Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (Tick != null)
                {
                    Tick(this, EventArgs.Empty);
                }
            }), null, Interval, Interval);
        }

        public void Stop()
        {
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }
    }
}

namespace System.Windows.Navigation
{
    public enum NavigationMode
    {
        New,
        Back,
        Forward,
        Refresh,
        Reset
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri uri, NavigationMode navigationMode)
        {
            Uri = uri;
            NavigationMode = navigationMode;
        }

        public Uri Uri { get; private set; }

        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
    }

    public sealed class JournalEntry
    {
    }
}

namespace System.Windows.Controls
{
    /// <summary>Keeps the page URI it shows and the back stack; pages themselves are not built here.</summary>
    public class Frame : FrameworkElement
    {
        protected readonly Stack<Uri> BackStack = new Stack<Uri>();

        public Uri CurrentSource { get; private set; }

        public bool CanGoBack
        {
            get { return BackStack.Count > 0; }
        }

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool Navigate(Uri source)
        {
            if (CurrentSource != null)
            {
                BackStack.Push(CurrentSource);
            }
            // Navigated is raised before Navigate returns, with no Navigating step and never
            // NavigationFailed; on the phone the navigation finishes asynchronously.
            OnNavigated(source, NavigationMode.New);
            return true;
        }

        public void GoBack()
        {
            OnNavigated(BackStack.Pop(), NavigationMode.Back);
        }

        private void OnNavigated(Uri source, NavigationMode mode)
        {
            CurrentSource = source;
            if (Navigated != null)
            {
                Navigated(this, new NavigationEventArgs(source, mode));
            }
        }
    }
}
