/*
 * Bootstraps the app around a Redux-style store by turning device culture, connectivity,
 * permission, location, stored settings, countries, tokens and privacy acceptations into
 * dispatched actions, and by subscribing to state changes that navigate, start timers or fetch
 * data. Start reads the EULA and category set metadata settings, picks the first page and wires
 * navigation, while AsyncStart runs the remaining loads on a thread-pool thread. Category set
 * metadata is requested once location has succeeded with an accuracy below 100, and again on
 * resume or whenever tokens change. OnSleep detaches the connectivity handler, stops both timers
 * and disposes the location-permission subscription, and OnResume sets them up again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Core.Connectivity;
using Core.DeviceInfo;
using Core.Location;
using Core.Navigation;
using Core.Permission;
using Core.Redux;
using Core.Util;
using FFImageLoading;
using FFImageLoading.Forms.Args;
using FFImageLoading.Svg.Platform;
using FFImageLoading.Work;
using MobileAlert.CategorySet;
using MobileAlert.Common;
using MobileAlert.DeviceData;
using MobileAlert.Eula;
using MobileAlert.Navigation;
using MobileAlert.PrivateConfiguration;
using MobileAlert.PrivateConfiguration.Actions;
using MobileAlert.Settings;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms;
using MobileAlert.CategorySetPrivacyPolicy.Store;
using System.Linq;
using MobileAlert.CategorySetPrivacyPolicy.Actions;
using Core.Annotations;
using System.Timers;
using System.Threading;

namespace MobileAlert.Config
{
    [UsedImplicitly]
    public class Bootstrapper
    {
        private readonly ICheckPermissionActionCreator checkPermissionActionCreator;
        private readonly INavigationService navigationService;
        private readonly CountriesListActionCreator countriesListActionCreator;
        private readonly IStore<IApplicationState> applicationStore;
        private readonly ICategorySetMetadataActionCreator categorySetMetadataActionCreator;
        private readonly IGetDeviceLocationActionCreator getDeviceLocationActionCreator;
        private readonly ISettingsActionCreator settingsActionCreator;
        private readonly DeviceCultureInfoActionCreator deviceCultureInfoActionCreator;
        private readonly IConnectivityActionCreator connectivityActionCreator;
        /// <summary>
        /// Started by the GetLocation subscription once Location permission is Granted, and stopped
        /// in OnSleep.
        /// </summary>
        private readonly ITimer locationTimer;
        /// <summary>
        /// Compared with a strict less-than, so an accuracy of 99.5 allows a metadata fetch and an
        /// accuracy of exactly 100 does not.
        /// </summary>
        private readonly double categorySetMetadataMinLocationAccuracy = 100;
        private readonly ISettingsRepository settingsRepository;
        private readonly IDeviceLocationSettings deviceLocationSettings;
        private readonly INativeCultureInfoProvider nativeCultureInfoProvider;
        /// <summary>
        /// Used only on iOS, where it re-checks Location permission every 5 seconds until device
        /// location settings report enabled.
        /// </summary>
        private System.Timers.Timer permissionCheckTimer;
        /// <summary>
        /// Holds the subscription made by the latest GetLocation call so that OnSleep can dispose
        /// it.
        /// </summary>
        private IDisposable locationPermissionSubscription;

        public Bootstrapper(ICheckPermissionActionCreator checkPermissionActionCreator, 
                            INavigationService navigationService,
                            CountriesListActionCreator countriesListActionCreator,
                            IStore<IApplicationState> applicationStore,
                            IGetDeviceLocationActionCreator getDeviceLocationActionCreator,
                            ICategorySetMetadataActionCreator categorySetMetadataActionCreator,
                            ISettingsActionCreator settingsActionCreator,
                            DeviceCultureInfoActionCreator deviceCultureInfoActionCreator,
                            ITimer locationTimer,
                            IConnectivityActionCreator connectivityActionCreator,
                            ISettingsRepository settingsRepository,
                            IDeviceLocationSettings deviceLocationSettings,
                            INativeCultureInfoProvider nativeCultureInfoProvider)
        {
            this.settingsActionCreator = settingsActionCreator;
            this.checkPermissionActionCreator = checkPermissionActionCreator;
            this.navigationService = navigationService;
            this.countriesListActionCreator = countriesListActionCreator;
            this.applicationStore = applicationStore;
            this.getDeviceLocationActionCreator = getDeviceLocationActionCreator;
            this.categorySetMetadataActionCreator = categorySetMetadataActionCreator;
            this.deviceCultureInfoActionCreator = deviceCultureInfoActionCreator;
            this.locationTimer = locationTimer;
            this.connectivityActionCreator = connectivityActionCreator;
            // This is the one dependency checked for null, because SyncronizeTokens and
            // SynchronizeAcceptations call the repository directly instead of going through an
            // action creator.
            this.settingsRepository = settingsRepository ?? throw new ArgumentNullException(nameof(settingsRepository));
            this.deviceLocationSettings = deviceLocationSettings;
            this.nativeCultureInfoProvider = nativeCultureInfoProvider;

            // Created here but not started; CheckPermissions starts it on iOS. With no
            // synchronizing object, Elapsed fires on a thread-pool thread and keeps repeating
            // until Stop is called.
            permissionCheckTimer = new System.Timers.Timer();
            permissionCheckTimer.Elapsed += OnPermissionCheckTimer;
            permissionCheckTimer.Interval = 5000; // 5 seconds
        }

        public void Start()
        {
            // The device culture is applied before any action is dispatched from this thread.
            SetNativeCulture();
            // The handler only reports later changes, so the current connectivity state is
            // dispatched right after subscribing.
            CrossConnectivity.Current.ConnectivityTypeChanged += OnConnectivityTypeChanged;
            CheckInternetConnection();

            // DispatchFirstPageBasedOnIsEulaAccepted reads SettingsState.Eula, which is filled by
            // this read.
            applicationStore.Dispatch(settingsActionCreator.ReadSetting<EulaState>("Eula"));
            applicationStore.Dispatch(settingsActionCreator.ReadSetting<CategorySetMetadata>("CategorySetMetadata"));

            DispatchFirstPageBasedOnIsEulaAccepted();

            // Navigation is triggered only when the navigation stack changes, not on every state
            // change. It moves pages, so it runs on the main thread: at once there, else posted to it.
            applicationStore.DistinctUntilChanged(state => new { state.NavigationState.NavigationStack }).Subscribe(state =>
                ThreadUtils.BeginInvokeOnMainThreadAsync<object, object>(_ => { navigationService.Navigate(); return null; }, null));

            // refresh categories if it is the first start and dependencies are met
            applicationStore.DistinctUntilChanged(state => new { state.LocationState }).Subscribe(state =>
            {
                // This handler runs alongside the one in GetCategorySetMetedataFromRepository, and
                // like it fetches only for a location accurate enough.
                if (
                    state.LocationState.StatusName == StatusName.Success &&
                    state.CategoriesSetMetadata.StatusName == StatusName.Empty &&
                    state.LocationState.Value?.Accuracy < categorySetMetadataMinLocationAccuracy
                   )
                {
                    // Unlike the subscription in GetCategorySetMetedataFromRepository, this
                    // handler does not retry when the metadata status is Error.
                    applicationStore.Dispatch(categorySetMetadataActionCreator.GetMetadata());
                }
            });
        }

        /// <summary>
        /// The awaited task ends once every call has returned. SyncronizeTokens and
        /// SynchronizeAcceptations are async void and return at their first await, so their reads
        /// and subscriptions can complete after AsyncStart has finished.
        /// </summary>
        public async Task AsyncStart()
        {
            await Task.Run(() =>
            {
                CheckPermissions();
                GetCountriesListFromXml();
                GetLocation();
                CheckInternetConnection();
                GetCategorySetMetedataFromRepository();
                GetSettings();
                PreloadSvgImages();
                SyncronizeTokens();
                SynchronizeAcceptations();
            });
        }

        public void OnSleep()
        {
            CrossConnectivity.Current.ConnectivityTypeChanged -= OnConnectivityTypeChanged;

            // locationTimer is not null-checked in the constructor, hence the null-conditional
            // calls here.
            locationTimer?.Stop();
            permissionCheckTimer?.Stop();
            // GetLocation subscribes to the permission again on resume.
            locationPermissionSubscription?.Dispose();
        }

        public void OnResume()
        {
            CrossConnectivity.Current.ConnectivityTypeChanged += OnConnectivityTypeChanged;
            CheckInternetConnection();
            applicationStore.Dispatch(new ResumeAppAction());

            // GetLocation subscribes to the permission again, in place of the subscription
            // disposed on sleep.
            CheckPermissions();
            // TryFetchCategoriesOnResume runs after this and reads the permission state that
            // CheckPermissions has just dispatched.
            GetLocation();

            // try to muliple fetch categories if dependencies are met
            TryFetchCategoriesOnResume();
        }

        /// <summary>
        /// Loads four embedded SVG icons into the FFImageLoading cache, each keyed by its resource
        /// name, so that a view asking for the same key can be served from the cache. PreloadAsync
        /// is not awaited, so loading continues after this method returns.
        /// </summary>
        private void PreloadSvgImages()
        {
            ImageService.Instance.LoadEmbeddedResource("MobileAlert.Resources.hamburger.svg", GetType().Assembly)
                        .WithCustomDataResolver(new SvgDataResolver())
                        .CacheKey("MobileAlert.Resources.hamburger.svg")
                        .PreloadAsync();

            ImageService.Instance.LoadEmbeddedResource("MobileAlert.Resources.pickPhotosIcon.svg", GetType().Assembly)
                        .WithCustomDataResolver(new SvgDataResolver())
                        .CacheKey("MobileAlert.Resources.pickPhotosIcon.svg")
                        .PreloadAsync();

            ImageService.Instance.LoadEmbeddedResource("MobileAlert.Resources.takePhotoIcon.svg", GetType().Assembly)
                        .WithCustomDataResolver(new SvgDataResolver())
                        .CacheKey("MobileAlert.Resources.takePhotoIcon.svg")
                        .PreloadAsync();

            ImageService.Instance.LoadEmbeddedResource("MobileAlert.Resources.forwardArrow.svg", GetType().Assembly)
                        .WithCustomDataResolver(new SvgDataResolver())
                        .CacheKey("MobileAlert.Resources.forwardArrow.svg")
                        .PreloadAsync();
        }

        /// <summary>
        /// Anonymous types compare by property values, so the handler runs only when the Eula value
        /// changes. It expects Eula.Value to be set. Any mismatch sends the user to the EULA page:
        /// if both flags are accepted but the stored PrivacyPolicyVersion differs from
        /// Resx.Common.privacyPolicyVersion, EulaPage is still chosen.
        /// </summary>
        private void DispatchFirstPageBasedOnIsEulaAccepted()
        {
            applicationStore.DistinctUntilChanged(state => new { state.SettingsState.Eula })
                .Subscribe(state =>
                           {
                               if (state.SettingsState.Eula.Value.EulaVersion != Resx.Common.eulaVersion ||
                                   state.SettingsState.Eula.Value.PrivacyPolicyVersion != Resx.Common.privacyPolicyVersion ||
                                   !state.SettingsState.Eula.Value.IsEulaAccepted ||
                                   !state.SettingsState.Eula.Value.IsPrivacyPolicyAccepted)
                               {
                                   applicationStore.Dispatch(new GoToPageAction(PageName.EulaPage.ToString(), null));
                               }
                               else
                               {
                                   applicationStore.Dispatch(new GoToPageAction(PageName.MainPage.ToString(), null));
                               }
                           });
        }

        /// <summary>
        /// Dispatches the device culture info before subscribing to location changes.
        /// </summary>
        private void GetCategorySetMetedataFromRepository()
        {
            applicationStore.Dispatch(deviceCultureInfoActionCreator.GetCultureInfo());

            applicationStore.DistinctUntilChanged(state => new { state.LocationState })
                .Subscribe(state =>
                {
                    if (state.CategoriesSetMetadata.StatusName == StatusName.Empty || 
                        state.CategoriesSetMetadata.StatusName == StatusName.Error)
                    {
                        if (state.CategoriesSetMetadata.StatusName != StatusName.Success &&
                            state.LocationState.StatusName == StatusName.Success)
                        {
                            // The lifted comparison is false when Value or Accuracy is null, so a
                            // successful location with no accuracy never triggers a fetch. For
                            // example, with status Error and accuracy 50, GetMetadata is
                            // dispatched.
                            if (state.LocationState.Value?.Accuracy < categorySetMetadataMinLocationAccuracy)
                            {
                                applicationStore.Dispatch(categorySetMetadataActionCreator.GetMetadata());
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// Works from snapshots of the store state rather than a subscription. It is async void, so
        /// OnResume does not wait for it. Example: metadata status Error, permission Granted, and
        /// the awaited location request leaves Success with accuracy 30, so GetMetadata is
        /// dispatched. If accuracy were 150, the method would return without fetching.
        /// </summary>
        private async void TryFetchCategoriesOnResume()
        {
            var currentStatus = applicationStore.GetState().CategoriesSetMetadata.StatusName;

            var permissionStatus = applicationStore.GetState().PermissionState[RequiredPermission.Location].Value;
            
            if (currentStatus != StatusName.Success &&  permissionStatus == PermissionStatus.Granted)
            {
                // Awaiting the dispatch lets the LocationState read below reflect this request.
                await applicationStore.Dispatch(getDeviceLocationActionCreator.RequestDeviceLocation());

                var locationStatus = applicationStore.GetState().LocationState;

                var fetchCategorySetMetadata = false;

                if ( locationStatus.Value != null  )
                {
                    fetchCategorySetMetadata = locationStatus.StatusName == StatusName.Success &&
                        locationStatus.Value.Accuracy < categorySetMetadataMinLocationAccuracy;
                }

                if (!fetchCategorySetMetadata)
                {
                    return;
                }

                applicationStore.Dispatch(categorySetMetadataActionCreator.GetMetadata());
            }
        }

        private void CheckPermissions()
        {
            // The Enabled check keeps repeated calls from OnResume from starting the timer again
            // while it is already running.
            if (Device.RuntimePlatform == Device.iOS && !permissionCheckTimer.Enabled)
            {
                permissionCheckTimer.Start();
            }

            applicationStore.Dispatch(checkPermissionActionCreator.CheckPermission(RequiredPermission.Location));
        }

        /// <summary>
        /// Posts to the main thread because Elapsed arrives on a thread-pool thread. Once device
        /// location is enabled, polling stops; until then, each tick dispatches another permission
        /// check.
        /// </summary>
        private void OnPermissionCheckTimer(object source, ElapsedEventArgs elapsedEventArgs)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (deviceLocationSettings.GetIsLocationEnabled())
                {
                        permissionCheckTimer.Stop();
                        return;
                }

                applicationStore.Dispatch(checkPermissionActionCreator.CheckPermission(RequiredPermission.Location));
            });
        }

        private void GetCountriesListFromXml()
        {
            applicationStore.Dispatch(countriesListActionCreator.GetCountriesList());
        }

        private void GetSettings()
        {
            // The keys and generic types must match those used when each setting was written.
            // Seven values are read here, separate from the Eula and CategorySetMetadata reads in
            // Start.
            applicationStore.Dispatch(settingsActionCreator.ReadSetting<bool>("UseMapToLocate"));
            applicationStore.Dispatch(settingsActionCreator.ReadSetting<bool>("KeepMeInformed"));
            applicationStore.Dispatch(settingsActionCreator.ReadSetting<string>("Country"));
            applicationStore.Dispatch(settingsActionCreator.ReadSetting<string>("Email"));
            applicationStore.Dispatch(settingsActionCreator.ReadSetting<string>("PhoneNumber"));
            applicationStore.Dispatch(settingsActionCreator.ReadSetting<string>("PhoneCode"));
            applicationStore.Dispatch(settingsActionCreator.ReadSetting<int>("LocatePermissionCalledNumber"));
        }

        /// <summary>
        /// Called from AsyncStart and OnResume, and each call replaces the stored subscription with
        /// a new one.
        /// </summary>
        private void GetLocation()
        {
            // Wait for permission to be allowed before starting location
            locationPermissionSubscription = applicationStore.DistinctUntilChanged(state => new { state.PermissionState[RequiredPermission.Location].Value })
                .Subscribe(state =>
                           {
                               // The timer is started once, when permission first becomes Granted.
                               // The IsEnabled check prevents a second start after a repeated
                               // Granted value.
                               if (state.PermissionState[RequiredPermission.Location].Value == PermissionStatus.Granted &&
                                   !locationTimer.IsEnabled())
                               {
                                   locationTimer.Start();
                               }
                           });
        }

        /// <summary>
        /// Dispatches the live CrossConnectivity.IsConnected value rather than args.IsConnected.
        /// </summary>
        private async void OnConnectivityTypeChanged(object sender, ConnectivityTypeChangedEventArgs args)
        {
            if (!args.IsConnected)
            {
                // When a disconnect lists WiFi among the connection types, the handler polls every
                // 300 ms and dispatches only after connectivity returns, so that drop is reported
                // as connected once the link is back. Other disconnects are dispatched at once as
                // false.
                if (args.ConnectionTypes.Any(type => type == ConnectionType.WiFi))
                {
                    while (!CrossConnectivity.Current.IsConnected)
                    {
                        await Task.Delay(300);
                    }
                }
            }
            applicationStore.Dispatch(connectivityActionCreator.SetConnectivityStatus(CrossConnectivity.Current.IsConnected));
        }

        private void CheckInternetConnection()
        {
            applicationStore.Dispatch(connectivityActionCreator.SetConnectivityStatus(CrossConnectivity.Current.IsConnected));
        }

        private async void SynchronizeAcceptations()
        {
            // A missing or null "acceptations" setting becomes an empty sequence, so the
            // dispatched action never carries null.
            var acceptations = await settingsRepository.TryReadSettingAsync<IEnumerable<CategorySetPrivacyPolicyAcceptation>>("acceptations") ?? Enumerable.Empty<CategorySetPrivacyPolicyAcceptation>();

            applicationStore.Dispatch(new SetCategorySetPrivacyPolicyAction(acceptations));

            // DistinctUntilChanged also emits the current value, so the loaded acceptations are
            // written back once. After that, each change to Acceptations is persisted under the
            // same "acceptations" key it was read from.
            applicationStore.DistinctUntilChanged(state => new { state.CategorySetPrivacyPolicyStoreState.Acceptations }).Subscribe(
                async state =>
                {
                    CategorySetPrivacyPolicyStoreState categorySetPrivacyStoreState = state.CategorySetPrivacyPolicyStoreState;

                    IEnumerable<CategorySetPrivacyPolicyAcceptation> privacyPolicyAcceptations = categorySetPrivacyStoreState.Acceptations;
                    if (privacyPolicyAcceptations != null)
                    {
                        await applicationStore.Dispatch(settingsActionCreator.WriteSetting("acceptations", privacyPolicyAcceptations));
                    }
                }
             );
        }

        private async void SyncronizeTokens()
        {
            // A missing or null "tokens" setting becomes an empty sequence before it is
            // dispatched.
            var tokens = await settingsRepository.TryReadSettingAsync<IEnumerable<PrivateConfigurationToken>>("tokens") ?? Enumerable.Empty<PrivateConfigurationToken>();

            applicationStore.Dispatch(new SetPrivateConfigurationTokensAction(tokens));

            applicationStore.DistinctUntilChanged(state => new { state.PrivateConfigurationStoreState.Tokens }).Subscribe(
                async state =>
                {
                    PrivateConfigurationStoreState privateConfigurationStoreState = state.PrivateConfigurationStoreState;

                    IEnumerable<PrivateConfigurationToken> currentTokens = privateConfigurationStoreState.Tokens;
                    if (currentTokens != null)
                    {
                        await applicationStore.Dispatch(settingsActionCreator.WriteSetting("tokens", currentTokens));
                        // After the tokens are saved, category set metadata is requested again
                        // without the location checks used elsewhere, so any token change,
                        // including the first emission, triggers a fetch.
                        await applicationStore.Dispatch(categorySetMetadataActionCreator.GetMetadata());
                    }
                }
             );
        }

        private void SetNativeCulture()
        {
            CultureInfo cultureInfo = nativeCultureInfoProvider.GetCultureInfoFromDevice();

            // The default culture applies to threads that have not set their own culture,
            // including the thread-pool work in AsyncStart. The next two lines set the culture and
            // UI culture of the calling thread.
            CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            CultureInfo.CurrentCulture = cultureInfo;
            CultureInfo.CurrentUICulture = cultureInfo;
        }
    }
}
