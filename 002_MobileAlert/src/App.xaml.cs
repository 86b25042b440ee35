/*
 * Hosts the Xamarin.Forms app: the constructor resolves the shared Redux store and a Bootstrapper
 * from the SimpleInjector container and starts the bootstrapper, and the start, sleep and resume
 * callbacks forward to that same bootstrapper.
 */
using MobileAlert.Common;
using MobileAlert.Config; 
using MobileAlert.Settings;
using Core.Redux;
using Core.Util;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileAlert.CategorySet;
using SimpleInjector;

namespace MobileAlert
{
    public partial class App : Application
    {
        /// <summary>
        /// Assigned in the App constructor, so it is null until an App has been constructed.
        /// </summary>
        public static IStore<IApplicationState> ApplicationStore { get; private set; } 
        public static ISettingsRepository SettingsRepository { get; private set; }
        public static ICategorySetMetadataActionCreator categorySetMetadataActionCreator { get; private set; }
        public static int DeviceHeight { get; set; }
        public static int DeviceWidth { get; set; }

        private Bootstrapper bootstraper;
        public App()
        {
            InitializeComponent();

            // Runs before the container lookups, so ThreadUtils already holds this thread's id
            // when the store and bootstrapper are created.
            ThreadUtils.Initialize(System.Environment.CurrentManagedThreadId);
            
            ApplicationStore = IOCContainer.Instance.container.GetInstance<IStore<IApplicationState>>();
            bootstraper = IOCContainer.Instance.container.GetInstance<Bootstrapper>();
            bootstraper.Start();
        }

        /// <summary>
        /// Because this is async void, the framework does not wait for AsyncStart to finish.
        /// </summary>
        protected override async void OnStart()
        {
            await bootstraper.AsyncStart();
        }

        protected override void OnSleep()
        {
            bootstraper.OnSleep();
        }

        protected override void OnResume()
        {
            bootstraper.OnResume();
        }
    }
}
