// Stand-ins for the platform's DependencyService classes: each prints what the phone would show or do and reads
// the device's answers from the environment (DEVICE_GALLERY, DEVICE_LOCATION_OFF, DEVICE_ALERT_ANSWER).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Core.DeviceInfo;
using Core.Location;
using Core.Media;
using Core.Notification;
using Core.Toasts;
using Core.Util;
using EZCompress1.Plugin.Abstractions;
using Xamarin.Forms;

namespace Host
{
    public class HostAppLifecycle : IAppLifecycle
    {
        /// <summary>The app goes to the background, as the home button does.</summary>
        public void SuspendApplication()
        {
            Console.WriteLine("SUSPENDED");
            Application.Current.SendSleep();
        }
    }

    public class HostPhotoPicker : IPhotoPicker
    {
        /// <summary>The files listed in DEVICE_GALLERY (separated by ';'); none listed: the picker is cancelled.</summary>
        public Task<List<string>> PickPhotosFromGalleryAsync()
        {
            var files = (Environment.GetEnvironmentVariable("DEVICE_GALLERY") ?? "")
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            Console.WriteLine("GALLERY " + string.Join(";", files));
            return Task.FromResult(files.Count == 0 ? null : files);
        }
    }

    public class HostDeviceLocationSettings : IDeviceLocationSettings
    {
        public bool GetIsLocationEnabled() => string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DEVICE_LOCATION_OFF"));

        public void OpenLocationSettings() => Console.WriteLine("LOCATION SETTINGS opened");

        public void ForceLocationPermissionPrompt(Action performOnAuthorizationChange)
        {
            Console.WriteLine("LOCATION PERMISSION prompt");
            performOnAuthorizationChange();
        }

        public Task EnableLocation()
        {
            if (!GetIsLocationEnabled())
            {
                Console.WriteLine("LOCATION asked to turn on");
            }
            return Task.CompletedTask;
        }
    }

    public class HostAlertService : IAlertService
    {
        public Task<bool> DisplayAlert(string message, string title, string buttonTitle, Action okCallback)
        {
            Console.WriteLine($"ALERT {title}: {message} [{buttonTitle}]");
            okCallback?.Invoke();
            return Task.FromResult(true);
        }

        public void CancelAlert()
        {
        }
    }

    public class HostNativeCultureInfoProvider : INativeCultureInfoProvider
    {
        public CultureInfo GetCultureInfoFromDevice() =>
            string.IsNullOrEmpty(CultureInfo.CurrentUICulture.Name) ? new CultureInfo("en-US") : CultureInfo.CurrentUICulture;
    }

    public class HostToast : IToast
    {
        public void LongAlert(string message) => Console.WriteLine("TOAST " + message);

        public void ShortAlert(string message) => Console.WriteLine("TOAST " + message);
    }

    /// <summary>The platform's image compressor: hands the image on unchanged.</summary>
    public class HostImageCompressor : IEZCompress1
    {
        public Stream compressImage(Stream _image, int _compressAmount)
        {
            var copy = new MemoryStream();
            _image.CopyTo(copy);
            copy.Position = 0;
            return copy;
        }
    }
}
