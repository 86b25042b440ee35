/*
 * Keeps the category-set list shown on the incident category page and lets the user pick a
 * category. The constructor subscribes to several slices of the application store, each with
 * DistinctUntilChanged: metadata status, metadata value, location status, location permission and
 * connectivity. The connectivity subscription dispatches the metadata fetch when network and
 * location are both available and nothing is loaded yet. Until the list arrives, location problems
 * are shown as a modal alert; after that, as a long toast that a 15-second timer repeats. Shared
 * flags such as isLocationErrorShown stop overlapping notifications. Choosing a category
 * dispatches the incident actions and then the next navigation step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Timers;
using System.Windows.Input;
using Core.Connectivity;
using Core.Location;
using Core.Notification;
using Core.Permission;
using Core.Redux;
using Core.Toasts;
using Core.Ui.Base;
using MobileAlert.Common;
using MobileAlert.Locations;
using MobileAlert.Navigation;
using MobileAlert.Resx;
using MobileAlert.Settings;
using Serilog;
using Xamarin.Forms;

namespace MobileAlert.CategorySet
{
    public class CategorySetsViewModel : BaseViewModel<IApplicationState>
    {
        /// <summary>
        /// Backing list for the page; its setter also keeps CustomerName in step with
        /// CustomerIndex.
        /// </summary>
        private IEnumerable<CategorySetMetadataItem> categorySetsMetadata;
        private bool isLocationFetched;
        private bool isCategorySetFetched;
        private bool isNetworkAvailable;
        private int customerIndex;
        private string customerName;
        private readonly ICategorySetMetadataActionCreator categorySetMetadataActionCreator;
        private readonly IToastMessagesService toastMessagesService;
        private readonly INotificationService notificationService;
        private readonly IDeviceLocationSettings deviceLocationSettings;
        private readonly ISendIncidentActionCreator sendIncidentActionCreator;
        private readonly ISettingsActionCreator settingsActionCreator;
        private bool isLocationErrorShown;
        private bool isLocationToastShown;
        private bool isLocationTurnedOffErrorShown;
        private bool isPageLoaded;
        private bool isCategoryChosen;
        /// <summary>
        /// Starts true and goes back to true whenever permission returns to Unknown. It is cleared
        /// after a forced prompt, so at most one prompt is forced per permission cycle.
        /// </summary>
        private bool isNewIosPermissionCycle = true;
        /// <summary>
        /// Interval is 15000 ms. The constructor sets AutoReset, so Elapsed fires every 15 seconds
        /// until StopLocationTurnedOffToast stops it.
        /// </summary>
        private Timer toastTimer = new Timer(15000);

        public IEnumerable<CategorySetMetadataItem> CategorySetsMetadata
        {
            get => categorySetsMetadata;
            set
            {
                categorySetsMetadata = value;
                // The range check keeps ElementAt in bounds. For example, with three items and
                // CustomerIndex 1, CustomerName becomes the second item's name; with index 5 or a
                // null list, the previous name stays.
                if (value != null && value.Count() > CustomerIndex && CustomerIndex >= 0)
                {
                    CustomerName = value.ElementAt(CustomerIndex).CustomerName;
                }
                OnPropertyChanged();
            }
        }

        public bool IsLocationFetched
        {
            get => isLocationFetched;
            set
            {
                isLocationFetched = value;
                OnPropertyChanged();
            }
        }

        public bool IsCategorySetFetched
        {
            get => isCategorySetFetched;
            set
            {
                isCategorySetFetched = value;
                OnPropertyChanged();
            }
        }

        public bool IsNetworkAvailable
        {
            get => isNetworkAvailable;
            set
            {
                isNetworkAvailable = value;
                OnPropertyChanged();
            }
        }

        public int CustomerIndex
        {
            get => customerIndex;
            set
            {
                customerIndex = value;
                // Mirrors the check in the CategorySetsMetadata setter, so CustomerName follows
                // whichever of the list and the index is set last.
                if (CategorySetsMetadata != null && CategorySetsMetadata.Count() > value && value >= 0)
                {
                    CustomerName = CategorySetsMetadata.ElementAt(value).CustomerName;
                }
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Invoked with the new name only when CustomerName actually changes.
        /// </summary>
        public Action<string> CustomerNameChanged { get; set; }

        public string CustomerName
        {
            get => customerName;
            set
            {
                // Assigning the current name again raises neither the callback nor
                // PropertyChanged.
                if (value != customerName)
                {
                    customerName = value;
                    CustomerNameChanged?.Invoke(customerName);
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// A new Command is built on every read. If CategorySetsMetadata is null, the ?. gives null
        /// for both version and set id. Setting isCategoryChosen first makes
        /// CancelLocationTurnedOffAlert a no-op from then on. The navigation action from
        /// GoToSendIncidentOrLocate is dispatched last, after the location, category and set id
        /// actions.
        /// </summary>
        public ICommand ChooseCategoryCommand => new Command(param =>
            {
                isCategoryChosen = true;
                var categoryClicked = param as Category;
                var locationState = ApplicationStore.GetState().LocationState.Value;
                var categorySetVersion = CategorySetsMetadata?.ElementAt(customerIndex).Version;
                var categorySetId = CategorySetsMetadata?.ElementAt(customerIndex).Id;
                if (locationState != null)
                {
                    ApplicationStore.Dispatch(new SetIncidentLocationAction(locationState));
                }
                ApplicationStore.Dispatch(new SetIncidentCategoryAction(categoryClicked, categorySetVersion));
                ApplicationStore.Dispatch(new SetIncidentCategorySetIdAction(categorySetId));
                ApplicationStore.Dispatch(sendIncidentActionCreator.GoToSendIncidentOrLocate());
            }
        );

        public CategorySetsViewModel(IStore<IApplicationState> applicationStore,
            ICategorySetMetadataActionCreator categorySetMetadataActionCreator,
            IToastMessagesService toastMessagesService,
            ISendIncidentActionCreator sendIncidentOrLocateActionCreator, INotificationService notificationService,
            IDeviceLocationSettings deviceLocationSettings, ISettingsActionCreator settingsActionCreator) : base(applicationStore)
        {
            // Each dependency is required; a null argument throws ArgumentNullException naming
            // that parameter.
            this.categorySetMetadataActionCreator = categorySetMetadataActionCreator ?? throw new ArgumentNullException(nameof(categorySetMetadataActionCreator));
            this.toastMessagesService = toastMessagesService ?? throw new ArgumentNullException(nameof(toastMessagesService));
            this.sendIncidentActionCreator = sendIncidentOrLocateActionCreator ?? throw new ArgumentNullException(nameof(sendIncidentOrLocateActionCreator));
            this.notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
            this.deviceLocationSettings = deviceLocationSettings ?? throw new ArgumentNullException(nameof(deviceLocationSettings));
            this.settingsActionCreator = settingsActionCreator ?? throw new ArgumentNullException(nameof(settingsActionCreator));

            // Elapsed comes from System.Timers, which does not raise it on the UI thread. That is
            // why ShowLocationTurnedOffToast marshals through BeginInvokeOnMainThread.
            toastTimer.Elapsed += (source, e) => { ShowLocationTurnedOffToast(); };
            toastTimer.AutoReset = true;

            // Fires only when the status name changes. A second Success carrying new items does
            // not reach this handler; the subscription on the whole metadata object handles that.
            ApplicationStore.DistinctUntilChanged(state => state.CategoriesSetMetadata.StatusName)
                .Subscribe(state =>
                {
                    var statusName = state.CategoriesSetMetadata.StatusName;
                    // The |= latches the flag. Once the status has been Success or NoOp, a later
                    // status such as Getting or Error never clears it.
                    IsCategorySetFetched |= statusName == StatusName.Success || statusName == StatusName.NoOp;
                    // The busy indicator is raised only while nothing has been fetched and no list
                    // is held. In every other case any pending location-off alert is cancelled.
                    if (!IsCategorySetFetched && CategorySetsMetadata == null)
                    {
                        IsBusy = true;
                    }
                    else
                    {
                        CancelLocationTurnedOffAlert();
                    }

                    if (statusName == StatusName.Refreshed)
                    {
                        toastMessagesService.ShowShortAlert(AppResource.categoriesRefreshed);
                    }

                    // isPageLoaded ensures AfterPageShow runs once, on the first status emission
                    // this subscription receives.
                    if (!isPageLoaded)
                    {
                        isPageLoaded = true;
                        AfterPageShow();
                    }
                });
            ApplicationStore.DistinctUntilChanged(state => state.LocationState.StatusName).Subscribe(state =>
            {
                // Like the category flag, this latches true on the first Success and never resets.
                IsLocationFetched |= state.LocationState.StatusName == StatusName.Success;
                // This only raises IsBusy. It is lowered when a list is accepted below or when
                // location permission is Denied.
                if (!IsLocationFetched && CategorySetsMetadata == null)
                {
                    IsBusy = true;
                }
            });
            // Fires whenever the selected metadata object differs from the previous one under its
            // own equality, not just when the status changes.
            ApplicationStore.DistinctUntilChanged(state => state.CategoriesSetMetadata).Subscribe(state =>
            {
                if (state.CategoriesSetMetadata.Value == null)
                {
                    return;
                }
                var statusName = state.CategoriesSetMetadata.StatusName;
                var value = state.CategoriesSetMetadata.Value.Items.ToList();
                // SequenceEqual compares item by item. For example, a Refreshed status with the
                // same items leaves the bound list untouched and raises no PropertyChanged, though
                // the status subscription still shows the refreshed toast.
                if ((statusName == StatusName.Success || statusName == StatusName.Refreshed || statusName == StatusName.NoOp) &&
                    (CategorySetsMetadata == null ||
                     !CategorySetsMetadata.SequenceEqual(value)))
                {
                    CategorySetsMetadata = value;
                    IsBusy = false;
                    CancelLocationTurnedOffAlert();
                }

                // Only an HttpRequestException produces the server connection toast; any other
                // error is not surfaced here.
                if (statusName == StatusName.Error && state.CategoriesSetMetadata.Error is HttpRequestException)
                {
                    toastMessagesService.ShowShortAlert(AppResource.serverConnectionError);
                }
            });

            // On Denied, Android shows a notification whose button exits the process with code 0.
            // On iOS, a single error notification is shown until its button is tapped, which opens
            // settings and clears isLocationErrorShown. An iOS Disabled status with a list already
            // loaded starts the repeating toast instead.
            ApplicationStore.DistinctUntilChanged(state => state.PermissionState[RequiredPermission.Location]).Subscribe(
                state =>
                {
                    var locationPermission = state.PermissionState[RequiredPermission.Location].Value;
                    if (locationPermission == PermissionStatus.Denied)
                    {
                        IsBusy = false;
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            notificationService.ShowNotification(AppResource.locationPermissionDenied,
                                AppResource.locationPermissionDeniedTitle,
                                () => { Environment.Exit(0); }, AppResource.exitButtonTitle);
                        }

                        if (Device.RuntimePlatform == Device.iOS && !isLocationErrorShown)
                        {
                            notificationService.ShowNotification(AppResource.noLocationError,
                                AppResource.noLocationErrorTitle,
                                () =>
                                {
                                    deviceLocationSettings.OpenLocationSettings();
                                    isLocationErrorShown = false;
                                }, "OK");
                            isLocationErrorShown = true;
                        }
                    }
                    else if (Device.RuntimePlatform == Device.iOS && locationPermission == PermissionStatus.Disabled && !isLocationToastShown && CategorySetsMetadata != null)
                    {
                        ShowLocationTurnedOffToast();
                        StartLocationTurnedOffToast();
                    }
                }
            );

            // Reacts to any change of the location state object, not just its status name.
            ApplicationStore.DistinctUntilChanged(state => state.LocationState).Subscribe(state =>
            {
                var statusName = state.LocationState.StatusName;
                if (state.CategoriesSetMetadata == null)
                {
                    return;
                }

                // A location timeout before any list is loaded shows one notification.
                // isLocationErrorShown blocks repeats until the user taps OK.
                if (statusName == StatusName.Timeout && CategorySetsMetadata == null && !isLocationErrorShown)
                {
                    notificationService.ShowNotification(AppResource.noLocationError, AppResource.noLocationErrorTitle,
                        () =>
                        {
                            deviceLocationSettings.OpenLocationSettings();
                            isLocationErrorShown = false;
                        }, "OK");
                    isLocationErrorShown = true;
                }

                // iOS reports location switched off as permission Disabled, and Android reports
                // GPS off as the TurnedOff location status. Both start the same repeating toast,
                // and isLocationToastShown prevents a second timer start.
                var locationTurnedOffError = Device.RuntimePlatform == Device.iOS &&
                                             state.PermissionState[RequiredPermission.Location].Value ==
                                             PermissionStatus.Disabled && !isLocationToastShown && CategorySetsMetadata != null;
                var gpsTurnedOffError = Device.RuntimePlatform == Device.Android && state.LocationState.StatusName == StatusName.TurnedOff && !isLocationToastShown && CategorySetsMetadata != null;
                if (locationTurnedOffError || gpsTurnedOffError)
                {
                    ShowLocationTurnedOffToast();
                    StartLocationTurnedOffToast();
                }

                // A successful fix stops the timer and clears isLocationToastShown, so a later
                // TurnedOff or Disabled can start the toast again.
                if (statusName == StatusName.Success && isLocationToastShown)
                {
                    StopLocationTurnedOffToast();
                }
            });

            // The fetch is skipped while a request is already Getting, so repeated connectivity
            // changes do not stack requests. This handler runs only on connectivity changes, so
            // the fetch is attempted only when connectivity changes.
            ApplicationStore.DistinctUntilChanged(state => state.ConnectivityState)
                .Subscribe(state =>
                {
                    IsNetworkAvailable = state.ConnectivityState.IsNetworkAvailable;
                    var isLocationAvailable = state.LocationState.StatusName == StatusName.Success;
                    Log.Information("Categories view model is location available {0}", isLocationAvailable);
                    if (IsNetworkAvailable && isLocationAvailable && CategorySetsMetadata == null && state.CategoriesSetMetadata.StatusName != StatusName.Getting)
                    {
                        applicationStore.Dispatch(categorySetMetadataActionCreator.GetMetadata());
                    }
                });
        }

        /// <summary>
        /// Adds platform-specific subscriptions that handle location problems before the list
        /// exists, showing a modal alert rather than the toast.
        /// </summary>
        public void AfterPageShow()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                ApplicationStore.DistinctUntilChanged(state => state.PermissionState[RequiredPermission.Location]).Subscribe(
                    state =>
                    {
                        // Once the list is loaded, any permission change only cancels the alert
                        // and leaves the permission prompt logic alone.
                        if (categorySetsMetadata != null)
                        {
                            CancelLocationTurnedOffAlert();
                            return;
                        }
                        var permissionClicked = state.SettingsState.LocatePermissionCalledNumber.Value;
                        var locationPermission = state.PermissionState[RequiredPermission.Location].Value;
                        if (locationPermission == PermissionStatus.Unknown)
                        {
                            isNewIosPermissionCycle = true;
                        }
                        else if (locationPermission == PermissionStatus.Disabled && permissionClicked < 2 && isNewIosPermissionCycle)
                        {
                            isNewIosPermissionCycle = false;
                            ApplicationStore.Dispatch(settingsActionCreator.WriteSetting("LocatePermissionCalledNumber",
                                permissionClicked + 1));
                            deviceLocationSettings.ForceLocationPermissionPrompt(() => { });
                        }
                        else if (locationPermission == PermissionStatus.Disabled)
                        {
                            ShowLocationTurnedOffAlert();
                        }
                        else if (locationPermission == PermissionStatus.Granted)
                        {
                            CancelLocationTurnedOffAlert();
                        }
                    }
                );
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                ApplicationStore.DistinctUntilChanged(state => state.LocationState.StatusName).Subscribe(
                    state =>
                    {
                        // On Android the alert covers GPS being off before the list loads. A later
                        // Success cancels it only if this alert is the one showing.
                        if (state.LocationState.StatusName == StatusName.TurnedOff && CategorySetsMetadata == null)
                        {
                            ShowLocationTurnedOffAlert();
                        }
                        else if(state.LocationState.StatusName == StatusName.Success && isLocationTurnedOffErrorShown)
                        {
                            CancelLocationTurnedOffAlert();
                        }
                    }
                );
            }
        }

        /// <summary>
        /// The flag is set before the timer starts, so the Disabled and TurnedOff checks in the
        /// subscriptions do not start the timer a second time.
        /// </summary>
        void StartLocationTurnedOffToast()
        {
            isLocationToastShown = true;
            toastTimer.Start();
        }

        void StopLocationTurnedOffToast()
        {
            isLocationToastShown = false;
            toastTimer.Stop();
        }

        /// <summary>
        /// Called both directly from store handlers and from the timer's Elapsed handler, so the
        /// toast is always shown on the main thread.
        /// </summary>
        void ShowLocationTurnedOffToast()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                toastMessagesService.ShowLongAlert(AppResource.locationTurnedOffErrorToast);
            });
        }

        /// <summary>
        /// Shows nothing while any location error notification or this alert is already up. Both
        /// flags are set together, and tapping OK opens the device settings and clears both so the
        /// alert can appear again.
        /// </summary>
        void ShowLocationTurnedOffAlert()
        {
            if (!isLocationErrorShown && !isLocationTurnedOffErrorShown)
            {
                notificationService.ShowCancellableNotification(AppResource.locationTurnedOffError, AppResource.locationTurnedOffTitle,
                    () =>
                    {
                        deviceLocationSettings.OpenLocationSettings();
                        isLocationTurnedOffErrorShown = false;
                        isLocationErrorShown = false;
                    }, "OK");
                isLocationTurnedOffErrorShown = true;
                isLocationErrorShown = true;
            }
        }

        /// <summary>
        /// Once a category has been chosen, this never cancels a notification or resets flags.
        /// </summary>
        void CancelLocationTurnedOffAlert()
        {
            if (!isCategoryChosen)
            {
                notificationService.CancelLastCancellableNotification();
                // The shared flag was taken by the location-off alert, so it goes with it.
                if (isLocationTurnedOffErrorShown)
                {
                    isLocationErrorShown = false;
                }
                isLocationTurnedOffErrorShown = false;
            }
        }
    }
}
