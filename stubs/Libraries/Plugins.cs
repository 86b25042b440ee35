// Stand-ins for the device plugins Plugin.Geolocator, Plugin.Media, Plugin.Permissions and Plugin.Connectivity.
// They read the device's answers from the environment: DEVICE_POSITION ("latitude,longitude,accuracy"; unset: no
// position), DEVICE_DENY (comma-separated permission names that are refused), DEVICE_CAMERA (a JPEG the camera
// takes) and DEVICE_OFFLINE (set: not connected).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Geolocator
{
    using Plugin.Geolocator.Abstractions;

    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new EnvironmentGeolocator();
    }

    internal class EnvironmentGeolocator : IGeolocator
    {
        public double DesiredAccuracy { get; set; }

        /// <summary>
        /// Here DesiredAccuracy, the cancellation token and includeHeading are never read, while
        /// the plugin lets a pending request be cancelled through its token.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null,
            bool includeHeading = false)
        {
            var text = Environment.GetEnvironmentVariable("DEVICE_POSITION");
            if (string.IsNullOrWhiteSpace(text))
            {
                // No fix comes: the request runs into its timeout.
                return Task.Delay(timeout ?? TimeSpan.FromSeconds(8))
                    .ContinueWith<Position>(_ => throw new TaskCanceledException());
            }

            var parts = text.Split(',').Select(p => double.Parse(p.Trim(), CultureInfo.InvariantCulture)).ToArray();
            return Task.FromResult(new Position
            {
                Latitude = parts[0],
                Longitude = parts[1],
                Accuracy = parts.Length > 2 ? parts[2] : 10,
                Timestamp = DateTimeOffset.Now
            });
        }
    }
}

namespace Plugin.Geolocator.Abstractions
{
    using System;

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }

    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Accuracy { get; set; }
        public double Altitude { get; set; }
        public double AltitudeAccuracy { get; set; }
        public double Heading { get; set; }
        public double Speed { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }
}

namespace Plugin.Permissions
{
    using Plugin.Permissions.Abstractions;

    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new EnvironmentPermissions();
    }

    internal class EnvironmentPermissions : IPermissions
    {
        private static bool IsDenied(Permission permission)
        {
            var denied = (Environment.GetEnvironmentVariable("DEVICE_DENY") ?? "")
                .Split(',').Select(name => name.Trim());
            // The app asks by the plugin's names; DEVICE_DENY may also name the app's own (Location, Photos, Camera, ...).
            return denied.Any(name => string.Equals(name, permission.ToString(), StringComparison.OrdinalIgnoreCase)
                                      || (name.Equals("Location", StringComparison.OrdinalIgnoreCase)
                                          && permission.ToString().StartsWith("Location")));
        }

        /// <summary>
        /// This stub only ever answers Denied or Granted, from the DEVICE_DENY list, while the
        /// plugin reports the device's own state, which may also be Disabled, Restricted or
        /// Unknown.
        /// </summary>
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(IsDenied(permission) ? PermissionStatus.Denied : PermissionStatus.Granted);
        }

        /// <summary>
        /// No prompt is shown here: each distinct permission gets the answer a status check would
        /// give, while the plugin asks the user and returns what they chose.
        /// </summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            return Task.FromResult(permissions.Distinct().ToDictionary(p => p,
                p => IsDenied(p) ? PermissionStatus.Denied : PermissionStatus.Granted));
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown, Calendar, Camera, Contacts, Location, LocationAlways, LocationWhenInUse, MediaLibrary,
        Microphone, Phone, Photos, Reminders, Sensors, Sms, Storage, Speech
    }

    public enum PermissionStatus
    {
        Denied, Disabled, Granted, Restricted, Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Media
{
    using Plugin.Media.Abstractions;
    using Plugin.Permissions;
    using Plugin.Permissions.Abstractions;

    public static class CrossMedia
    {
        public static IMedia Current { get; } = new EnvironmentMedia();
    }

    internal class EnvironmentMedia : IMedia
    {
        private static string CameraPhoto => Environment.GetEnvironmentVariable("DEVICE_CAMERA");

        public bool IsCameraAvailable => !string.IsNullOrEmpty(CameraPhoto);
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        /// <summary>
        /// CompressionQuality, PhotoSize and SaveToAlbum are ignored here and a file is always
        /// returned, while the plugin applies those options and returns null when the user cancels
        /// the camera.
        /// </summary>
        public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            if (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera) != PermissionStatus.Granted)
            {
                throw new MediaPermissionException(Permission.Camera);
            }

            var directory = Path.Combine(Path.GetTempPath(), options.Directory ?? "");
            Directory.CreateDirectory(directory);
            var path = Path.Combine(directory, (options.Name ?? Guid.NewGuid().ToString()) + ".jpg");
            File.Copy(CameraPhoto, path, true);
            return new MediaFile(path);
        }
    }
}

namespace Plugin.Media.Abstractions
{
    using Plugin.Permissions.Abstractions;

    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }

    public enum PhotoSize { Small, Medium, Large, Full, Custom, MaxWidthHeight }

    public class StoreCameraMediaOptions
    {
        public int CompressionQuality { get; set; }
        public string Directory { get; set; }
        public string Name { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public bool SaveToAlbum { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class MediaPermissionException : Exception
    {
        public MediaPermissionException(params Permission[] permissions)
            : base(string.Join(", ", permissions) + " permission(s) are required.")
        {
        }
    }
}

namespace Plugin.Connectivity
{
    using Plugin.Connectivity.Abstractions;

    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new EnvironmentConnectivity();
    }

    /// <summary>DEVICE_OFFLINE set: not connected. A change of the variable raises ConnectivityTypeChanged when
    /// the host calls <see cref="EnvironmentConnectivity.Refresh"/>.</summary>
    public class EnvironmentConnectivity : IConnectivity
    {
        private bool lastConnected;

        public EnvironmentConnectivity()
        {
            lastConnected = IsConnected;
        }

        public bool IsConnected => string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DEVICE_OFFLINE"));

        public event ConnectivityTypeChangedEventHandler ConnectivityTypeChanged;

        public void Refresh()
        {
            var connected = IsConnected;
            if (connected == lastConnected)
            {
                return;
            }

            lastConnected = connected;
            ConnectivityTypeChanged?.Invoke(this, new ConnectivityTypeChangedEventArgs { IsConnected = connected });
        }
    }
}

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
        event ConnectivityTypeChangedEventHandler ConnectivityTypeChanged;
    }

    public delegate void ConnectivityTypeChangedEventHandler(object sender, ConnectivityTypeChangedEventArgs e);

    public enum ConnectionType { Cellular, WiFi, Desktop, Wimax, Other, Bluetooth }

    public class ConnectivityTypeChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
        /// <summary>
        /// ConnectionTypes always stays empty in this stub, while the plugin lists the connection
        /// types in use.
        /// </summary>
        public IEnumerable<ConnectionType> ConnectionTypes { get; set; } = new ConnectionType[0];
    }
}
