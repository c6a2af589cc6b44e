// Stands in for the Windows Runtime parts of Windows Phone 8 that the built code calls:
// Windows.Foundation (IAsyncOperation, TypedEventHandler) with .NET's AsTask/await bridges,
// Windows.Devices.Geolocation (the position comes from GARROTO_GPS), Windows.Phone.System.UserProfile
// (the lock screen: access from GARROTO_LOCKSCREEN_ACCESS, the image URI kept so it can be read
// back), and Windows.Storage / Windows.ApplicationModel (the app's installed files, i.e. the
// folder it runs from). See README for the environment settings.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Windows.Devices.Geolocation;
using Windows.Foundation;
using Windows.Phone.System.UserProfile;
using Windows.Storage;

namespace Windows.Foundation
{
    public interface IAsyncOperation<TResult>
    {
    }

    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    internal class AsyncOperation<TResult> : IAsyncOperation<TResult>
    {
        public AsyncOperation(Task<TResult> task)
        {
            Task = task;
        }

        public Task<TResult> Task { get; private set; }
    }
}

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> source)
        {
            return ((AsyncOperation<TResult>)source).Task;
        }

        public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> source, CancellationToken cancellationToken)
        {
            return source.AsTask().WaitAsync(cancellationToken);
        }

        public static TaskAwaiter<TResult> GetAwaiter<TResult>(this IAsyncOperation<TResult> source)
        {
            return source.AsTask().GetAwaiter();
        }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStorageExtensions
    {
        public static Task<Stream> OpenStreamForReadAsync(this IStorageFile windowsRuntimeFile)
        {
            return Task.FromResult<Stream>(File.OpenRead(windowsRuntimeFile.Path));
        }
    }
}

namespace Windows.Devices.Geolocation
{
    public enum PositionStatus
    {
        Ready,
        Initializing,
        NoData,
        Disabled,
        NotInitialized,
        NotAvailable
    }

    public class Geocoordinate
    {
        public double Latitude { get; internal set; }

        public double Longitude { get; internal set; }
    }

    public class Geoposition
    {
        public Geocoordinate Coordinate { get; internal set; }
    }

    public class StatusChangedEventArgs
    {
        public PositionStatus Status { get; internal set; }
    }

    public class PositionChangedEventArgs
    {
        public Geoposition Position { get; internal set; }
    }

    /// <summary>
    /// The phone's position is GARROTO_GPS ("latitude,longitude"); unset, location is off. The
    /// phone stays where it is during a run, so PositionChanged is never raised.
    /// </summary>
    public sealed class Geolocator
    {
        private PositionStatus _status = PositionStatus.NotInitialized;

        public double MovementThreshold { get; set; }

        public event TypedEventHandler<Geolocator, StatusChangedEventArgs> StatusChanged;

        public event TypedEventHandler<Geolocator, PositionChangedEventArgs> PositionChanged;

        public IAsyncOperation<Geoposition> GetGeopositionAsync()
        {
            return new AsyncOperation<Geoposition>(Task.Run(() =>
            {
                var gps = Environment.GetEnvironmentVariable("GARROTO_GPS");
                SetStatus(string.IsNullOrEmpty(gps) ? PositionStatus.Disabled : PositionStatus.Ready);
                if (string.IsNullOrEmpty(gps))
                {
                    throw new UnauthorizedAccessException("Access is denied: location is turned off on this phone.");
                }
                var parts = gps.Split(',');
                return new Geoposition
                {
                    Coordinate = new Geocoordinate
                    {
                        Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                        Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
                    }
                };
            }));
        }

        private void SetStatus(PositionStatus status)
        {
            if (status == _status)
            {
                return;
            }
            _status = status;
            if (StatusChanged != null)
            {
                StatusChanged(this, new StatusChangedEventArgs { Status = status });
            }
        }
    }
}

namespace Windows.Phone.System.UserProfile
{
    public enum LockScreenRequestResult
    {
        Denied,
        Granted
    }

    /// <summary>
    /// GARROTO_LOCKSCREEN_ACCESS: "Granted" when the user has made this app the lock screen's
    /// provider, "Allow" when the user grants it on request (it is then "Granted"); else the
    /// request is denied.
    /// </summary>
    public static class LockScreenManager
    {
        private const string Access = "GARROTO_LOCKSCREEN_ACCESS";

        public static bool IsProvidedByCurrentApplication
        {
            get { return Environment.GetEnvironmentVariable(Access) == "Granted"; }
        }

        public static IAsyncOperation<LockScreenRequestResult> RequestAccessAsync()
        {
            if (Environment.GetEnvironmentVariable(Access) == "Allow")
            {
                Environment.SetEnvironmentVariable(Access, "Granted");
            }
            return new AsyncOperation<LockScreenRequestResult>(Task.FromResult(IsProvidedByCurrentApplication ? LockScreenRequestResult.Granted : LockScreenRequestResult.Denied));
        }
    }

    /// <summary>The lock screen's image, kept here; ms-appdata:///local/ is the root of the app's isolated storage.</summary>
    public static class LockScreen
    {
        private static Uri _imageUri;

        public static void SetImageUri(Uri uri)
        {
            CheckAccess();
            _imageUri = uri;
        }

        public static Uri GetImageUri()
        {
            CheckAccess();
            return _imageUri;
        }

        private static void CheckAccess()
        {
            if (!LockScreenManager.IsProvidedByCurrentApplication)
            {
                throw new InvalidOperationException("Operation not permitted: this app is not the lock screen's provider.");
            }
        }
    }
}

namespace Windows.Storage
{
    public interface IStorageFile
    {
        string Path { get; }
    }

    public sealed class StorageFile : IStorageFile
    {
        internal StorageFile(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    public sealed class StorageFolder
    {
        internal StorageFolder(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        /// <summary>Takes a name relative to this folder, with either kind of slash.</summary>
        public IAsyncOperation<StorageFile> GetFileAsync(string name)
        {
            var path = global::System.IO.Path.Combine(Path, name.Replace('\\', '/'));
            return new AsyncOperation<StorageFile>(File.Exists(path)
                ? Task.FromResult(new StorageFile(path))
                : Task.FromException<StorageFile>(new FileNotFoundException("The system cannot find the file specified.", path)));
        }
    }
}

namespace Windows.ApplicationModel
{
    public sealed class Package
    {
        private static readonly Package CurrentPackage = new Package();

        public static Package Current
        {
            get { return CurrentPackage; }
        }

        /// <summary>The app's installed files: the folder it runs from.</summary>
        public StorageFolder InstalledLocation
        {
            get { return new StorageFolder(AppContext.BaseDirectory); }
        }
    }
}
