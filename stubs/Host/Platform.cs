// Stand-in for the phone platform's part of Xamarin.Forms: the main thread, timers, device information and
// system resources.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    /// <summary>
    /// The main thread: runs posted actions one by one; awaits on it come back to it.
    /// </summary>
    public class MainLoop : SynchronizationContext
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly Thread thread;

        public MainLoop(Action afterEach)
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception exception)
                    {
                        // An exception from an action is printed and the loop goes on, where on a
                        // phone an unhandled exception on the main thread ends the app.
                        Console.WriteLine("ERROR " + exception);
                    }
                    afterEach();
                }
            }) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public void Invoke(Action action) => queue.Add(action);

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }

            var done = new ManualResetEventSlim();
            queue.Add(() => { try { d(state); } finally { done.Set(); } });
            done.Wait();
        }

        /// <summary>Runs the action on the main thread and waits for it.</summary>
        public void Run(Action action) => Send(_ => action(), null);
    }

    public class HostPlatformServices : IPlatformServices
    {
        private readonly MainLoop mainLoop;
        private static readonly HttpClient HttpClient = new HttpClient();

        public HostPlatformServices(MainLoop mainLoop, string runtimePlatform)
        {
            this.mainLoop = mainLoop;
            RuntimePlatform = runtimePlatform;
        }

        public bool IsInvokeRequired => !mainLoop.IsCurrent;

        public string RuntimePlatform { get; }

        /// <summary>
        /// Always Light here, where Xamarin.Forms platforms report the device's own theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => mainLoop.Invoke(action);

        public Ticker CreateTicker() => new HostTicker(mainLoop);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Fixed sizes for every platform and element type, with targetElementType and useOldSizes
        /// ignored, where each Xamarin.Forms platform picks its own.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                default: return 16;
            }
        }

        /// <summary>
        /// Every name gives Color.Default here, where platforms look up a system color by name.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            HttpClient.GetStreamAsync(uri);

        public IIsolatedStorageFile GetUserStoreForApplication() =>
            new HostStorage(Path.Combine(Path.GetTempPath(), "host-image-cache"));

        public void OpenUriAction(Uri uri) => Console.WriteLine("OPEN " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => mainLoop.Invoke(() =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    timer.Dispose();
                }
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => Environment.Exit(0);

        /// <summary>
        /// Every view measures as at most 100 by 40, whatever its content, where a platform
        /// renderer measures its native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 40)));
    }

    /// <summary>The application's own storage, over a folder.</summary>
    public class HostStorage : IIsolatedStorageFile
    {
        private readonly string root;

        public HostStorage(string root)
        {
            this.root = root;
            Directory.CreateDirectory(root);
        }

        private string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
            Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            Task.FromResult<Stream>(File.Open(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }

    public class HostTicker : Ticker
    {
        private readonly MainLoop mainLoop;
        private Timer timer;

        public HostTicker(MainLoop mainLoop)
        {
            this.mainLoop = mainLoop;
        }

        protected override void EnableTimer()
        {
            timer = new Timer(_ => mainLoop.Invoke(() => SendSignals(16)), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    /// <summary>
    /// The phone's network: while DEVICE_OFFLINE is set, every request of the app fails to connect.
    /// </summary>
    public class DeviceNetwork : System.Net.IWebProxy
    {
        private static readonly Uri Unreachable = new Uri("http://127.0.0.1:9");

        public System.Net.ICredentials Credentials { get; set; }

        private static bool Offline => !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DEVICE_OFFLINE"));

        public Uri GetProxy(Uri destination) => Offline ? Unreachable : destination;

        public bool IsBypassed(Uri host) => !Offline;
    }

    /// <summary>
    /// A fixed screen here, where Xamarin.Forms platforms read these values from the device.
    /// </summary>
    public class HostDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    public class HostSystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary, so Device.Styles keys such as BodyStyle find nothing, where the
        /// platforms fill these styles in.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
