/*
 * Lets the user choose an incident location by panning a map, then stores the map centre as the
 * incident location and navigates to the send-incident page. Initialize subscribes to location
 * state so the map centres once on the first fix. AfterPageShow adds platform-specific
 * subscriptions that force an iOS permission prompt or warn when location is off. LocateCommand
 * reads the map directly, so SetMap must run before it. Destroy resets the fetched flag and
 * cancels the subscriptions, so a later Initialize can centre the map again.
 */
using System;
using System.Reactive.Linq;
using System.Windows.Input;
using BuilderImmutableObject;
using Core.Location;
using Core.Navigation;
using Core.Notification;
using Core.Permission;
using Core.Redux;
using Core.Ui.Base;
using MobileAlert.Common;
using MobileAlert.Locations;
using MobileAlert.Navigation;
using MobileAlert.Resx;
using MobileAlert.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using PermissionStatus = Core.Permission.PermissionStatus;

namespace MobileAlert.Maps
{
    public class LocateOnMapViewModel: BaseViewModel<IApplicationState>
    {
        /// <summary>
        /// Becomes true once the map has been centred on a fetched location, and only Destroy sets
        /// it back to false.
        /// </summary>
        public bool IsLocationFetched
        {
            get => isLocationFetched;
            set
            {
                isLocationFetched = value;
                OnPropertyChanged(nameof(IsLocationFetched));
            }
        }

        Map map;
        readonly INotificationService notificationService;
        readonly IDeviceLocationSettings deviceLocationSettings;
        readonly ISettingsActionCreator settingsActionCreator;
        
        /// <summary>
        /// Prevents a second location-off alert from being stacked while one is open.
        /// </summary>
        bool isLocationTurnedOffErrorShown;
        /// <summary>
        /// Allows one forced iOS permission prompt per cycle; a Restricted status starts a new
        /// cycle.
        /// </summary>
        bool isNewIosPermissionCycle = true;
        bool isLocationFetched;

        Position incidentPosition;
        
        public LocateOnMapViewModel(IStore<IApplicationState> applicationStore, INotificationService notificationService, IDeviceLocationSettings deviceLocationSettings, ISettingsActionCreator settingsActionCreator) : base(applicationStore)
        {
            this.notificationService = notificationService;
            this.deviceLocationSettings = deviceLocationSettings;
            this.settingsActionCreator = settingsActionCreator;
        }

        public void Initialize()
        {
            // The handler runs only when the selected LocationState differs from the previous one
            // under its default equality.
            Subscribtions.Add(ApplicationStore
                .DistinctUntilChanged(state => state.LocationState).
                Subscribe(OnLocationStateUpdated));
        }

        public void Destroy()
        {
            // Clearing the flag lets the next location update centre the map again.
            IsLocationFetched = false;
            CancelSubscriptions();
        }

        public void SetMap(Map mapToSet)
        {
            this.map = mapToSet;
        }
        
        /// <summary>
        /// Exactly one of these subscriptions is added per call, into Subscribtions, so Destroy
        /// cancels them.
        /// </summary>
        public void AfterPageShow()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                Subscribtions.Add(ApplicationStore
                    .DistinctUntilChanged(state => state.PermissionState[RequiredPermission.Location])
                    .Subscribe(OnIosPermissionChanged));
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                Subscribtions.Add(ApplicationStore
                    .DistinctUntilChanged(state => state.LocationState.StatusName)
                    .Subscribe(OnAndroidLocationChanged));
            }
        }

        public ICommand LocateCommand => new Command(() =>
        {
            // VisibleRegion can be null, and then the fallback below is used.
            var position = map.VisibleRegion?.Center;
            Position? pos;

            //Workaround - VisibleRegion might have uninitialized (incorrect) Center at very first move after location was retrieved. 
            if (position != null && (Math.Abs(position.Value.Longitude) >= 1 || Math.Abs(position.Value.Latitude) >= 1))
            {
                pos = position;
            }
            else
            {
                // Requires an earlier MoveToRegion, normally the one made in
                // OnLocationStateUpdated. Example: a centre at latitude 0.4, longitude 0.7 fails
                // both checks and lands here, while latitude 52.2 is kept.
                pos = map.LastMoveToRegion.Center;
            }
            
            // Copies the current location through the immutable builder, replacing only the
            // coordinates and marking the origin as MAP; other fields keep their state values.
            var geoLocation = ApplicationStore.GetState().LocationState.Value
                .Set(v => v.Longitude, pos.Value.Longitude)
                .Set(v => v.Latitude, pos.Value.Latitude)
                .Set(v => v.Origin, LocationOrigin.MAP)
                .Build();
                    
            ApplicationStore.Dispatch(new SetIncidentLocationAction(geoLocation));
                    
            ApplicationStore.Dispatch(new GoToPageAction(PageName.SendIncidentPage.ToString(), null));
        });

        void ShowLocationTurnedOffAlert()
        {
            if (isLocationTurnedOffErrorShown) 
                return;
                        
            // The OK callback opens the device location settings and clears the flag, so the alert
            // can appear again later.
            notificationService.ShowCancellableNotification(
                message: AppResource.locationTurnedOffError,
                title: AppResource.locationTurnedOffTitle,
                okCallback: () =>
                {
                    deviceLocationSettings.OpenLocationSettings();
                    isLocationTurnedOffErrorShown = false;
                },
                buttonTitle: "OK"
            );
                        
            // Set after showing, so later calls return early until OK or a cancel clears it.
            isLocationTurnedOffErrorShown = true;
        }
        
        void CancelLocationTurnedOffAlert()
        {
            notificationService.CancelLastCancellableNotification();
            isLocationTurnedOffErrorShown = false;
        }
        
        void OnLocationStateUpdated(IApplicationState state)
        {
            // A location counts as present only when both coordinates are non-null.
            var isLocation = state.LocationState?.Value?.Longitude != null && state.LocationState?.Value?.Latitude != null;
            var isStatusLocationReceived = state.LocationState.StatusName == StatusName.Success;
            var isStatusLocationFetching = state.LocationState.StatusName == StatusName.Getting;
            if (state.LocationState != null)
            {
                // Coordinates count while still in progress, so the map moves as soon as a first
                // fix exists, not only on Success.
                if ((isStatusLocationReceived || (isStatusLocationFetching && isLocation)))
                {
                    // Only the first qualifying update moves the map, so later fixes do not
                    // override the user's panning.
                    if (!isLocationFetched)
                    {
                        IsLocationFetched = true;

                        var location = state.LocationState.Value;
                        incidentPosition = new Position(location.Latitude, location.Longitude);
                        // Example: a fix at 52.0, 4.0 centres a 50 m radius (0.05 km) on that
                        // point. The null check skips the move if SetMap has not run yet.
                        map?.MoveToRegion(MapSpan.FromCenterAndRadius(incidentPosition,Distance.FromKilometers(0.05)));
                    }
                }
            }
        }
        
        void OnIosPermissionChanged(IApplicationState state)
        {
            // Once coordinates exist, any location-off alert is dismissed and no permission logic
            // runs.
            if (state.LocationState?.Value?.Longitude != null 
                && state.LocationState?.Value?.Latitude != null)
            {
                CancelLocationTurnedOffAlert();
                return;
            }
            
            // Number of forced prompts kept in settings state; a prompt is forced only while this
            // count is below 2.
            var forcePermissionCalled = state.SettingsState.LocatePermissionCalledNumber.Value;
            var locationPermission = state.PermissionState[RequiredPermission.Location].Value;

            // Restricted returns without an alert and rearms the next forced prompt.
            if (locationPermission == PermissionStatus.Restricted)
            {
                isNewIosPermissionCycle = true;
                return;
            }

            // Example: status Unknown, count 0, new cycle, so the prompt is forced and the count
            // is written as 1; with count 2 this branch is skipped.
            if (locationPermission == PermissionStatus.Unknown && 
                forcePermissionCalled < 2 && 
                isNewIosPermissionCycle)
            {
                isNewIosPermissionCycle = false;
                ApplicationStore.Dispatch(settingsActionCreator.WriteSetting("LocatePermissionCalledNumber", forcePermissionCalled + 1));
                deviceLocationSettings.ForceLocationPermissionPrompt(() =>
                {
                    
                });
                return;
            }
                    
            // With location services off, the alert is shown whatever the permission status,
            // including after a prompt has been used up.
            if(!deviceLocationSettings.GetIsLocationEnabled())
            {
                ShowLocationTurnedOffAlert();
                return;
            }

            // Granted with services on but no coordinates yet only clears the alert; other
            // statuses leave any alert as it is.
            if (locationPermission == PermissionStatus.Granted)
            {
                CancelLocationTurnedOffAlert();
            }
        }

        void OnAndroidLocationChanged(IApplicationState state)
        {
            // On Android, a Getting status with no coordinates is taken to mean location is
            // switched off.
            if (state.LocationState.StatusName == StatusName.Getting)
            {
                if (state.LocationState?.Value?.Longitude == null
                    || state.LocationState?.Value?.Latitude == null)
                {
                    ShowLocationTurnedOffAlert();
                }
            }
            
            // Success dismisses the alert only when this view model is the one that showed it.
            if (state.LocationState.StatusName == StatusName.Success && isLocationTurnedOffErrorShown)
            {
                CancelLocationTurnedOffAlert();
            }
        }
    }
}
