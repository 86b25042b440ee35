/*
 * Backs a page where the user attaches photos and a comment to an incident and posts it, with all
 * shared state kept in a Redux-style application store. The constructor sets up several store
 * subscriptions, each filtered with DistinctUntilChanged on an anonymous-type projection, so it
 * runs only when that projected value changes. The subscriptions copy media paths into
 * SelectedPhotos, keep Comment and PageTitle in step with the incident, drive the busy label and
 * notifications while posting, and warn when photos carry no geolocation. The commands do not
 * change state directly: they dispatch actions, and the results come back through these
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Input;
using MobileAlert.Comment;
using MobileAlert.Common;
using MobileAlert.Navigation;
using MobileAlert.Photo;
using Core.Location;
using Core.Media;
using Core.Media.Actions;
using Core.Navigation;
using Core.Notification;
using Core.Permission;
using Core.Redux;
using Core.Toasts;
using Core.Ui.Base;
using MobileAlert.Incident.Action.Error;
using MobileAlert.Resx;
using Xamarin.Forms;

namespace MobileAlert.Incident
{
    public class SendIncidentViewModel : BaseViewModel<IApplicationState>
    {
        private string comment;
        private string busyLabel;
        private string pageTitle;
        private bool hasBackButton;
        private List<string> selectedPhotos;
        private bool isAnyPhotoAdded;
        /// <summary>
        /// Starts false, so the first Success location status with photos and no location value
        /// shows the warning.
        /// </summary>
        private bool noPhotosGeolocationErrorShown;

        private readonly IPostIncidentActionCreator sendIncidentActionCreator;
        private readonly INotificationService notificationService;
        private readonly IDeviceMediaActionCreator deviceMediaActionCreator;
        private readonly IToastMessagesService toastMessageService;
        private readonly IPhotoLocationProvider photoLocationProvider;
        private readonly IDeviceLocationSettings deviceLocationSettings;
        private readonly ICheckPermissionActionCreator checkPermissionActionCreator;
        /// <summary>
        /// Both photo commands only dispatch what the media action creator returns; the chosen
        /// photos arrive later through the DeviceMediaState subscription in the constructor.
        /// </summary>
        public ICommand PickPhotoFromGalleryCommand => new Command(() => { ApplicationStore.Dispatch(deviceMediaActionCreator.PickPhotosFromGallery()); });

        public ICommand TakePhotoCommand => new Command(() => { ApplicationStore.Dispatch(deviceMediaActionCreator.TakePhotoAsync()); });

        /// <summary>
        /// The command parameter must be the photo's path string, as bound from the view.
        /// </summary>
        public ICommand DeletePhotoCommand => new Command(DeletePhoto);

        public ICommand SendIncidentCommand => new Command(SendIncident);

        /// <summary>
        /// Writes the current text into the store so the incident keeps the comment typed so far;
        /// the comment subscription can then restore it when the page state is rebuilt.
        /// </summary>
        public override ICommand OnBackCallbackCommand => new Command(SaveCommentContent);

        /// <summary>
        /// Back navigation runs the same command as PopToRootCommand rather than a separate one.
        /// </summary>
        public override ICommand GoBackCommand => PopToRootCommand;

        /// <summary>
        /// The setter also raises IsPhotoOrCommentAdded because that property is computed from
        /// Comment and has no setter of its own.
        /// </summary>
        public string Comment
        {
            get => comment;
            set
            {
                comment = value;
                OnPropertyChanged(nameof(Comment));
                OnPropertyChanged(nameof(this.IsPhotoOrCommentAdded));
            }
        }

        public string IsBusyLabel
        {
            get => busyLabel;
            set
            {
                busyLabel = value;
                OnPropertyChanged(nameof(IsBusyLabel));
            }
        }

        public string PageTitle
        {
            get => pageTitle;
            set
            {
                pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        public bool HasBackButton
        {
            get => hasBackButton;
            set
            {
                hasBackButton = value;
                OnPropertyChanged(nameof(HasBackButton));
            }
        }

        public List<string> SelectedPhotos
        {
            get => selectedPhotos;
            set
            {
                selectedPhotos = value;
                OnPropertyChanged(nameof(SelectedPhotos));
            }
        }

        /// <summary>
        /// Raises IsPhotoOrCommentAdded for the same reason as Comment does, since either field can
        /// flip it.
        /// </summary>
        public bool IsAnyPhotoAdded
        {
            get => isAnyPhotoAdded;
            set
            {
                isAnyPhotoAdded = value;
                OnPropertyChanged(nameof(IsAnyPhotoAdded));
                OnPropertyChanged(nameof(this.IsPhotoOrCommentAdded));
            }
        }

        /// <summary>
        /// Only an empty or null comment counts as missing. For example, with no photos and Comment
        /// " ", the result is true, because whitespace is not trimmed.
        /// </summary>
        public bool IsPhotoOrCommentAdded => this.isAnyPhotoAdded || !string.IsNullOrEmpty(this.Comment);

        public SendIncidentViewModel(IPostIncidentActionCreator sendIncidentActionCreator,
            INotificationService notificationService,
            IDeviceMediaActionCreator deviceMediaActionCreator,
            IStore<IApplicationState> applicationStore,
            IToastMessagesService toastMessageService,
            IPhotoLocationProvider photoLocationProvider,
            IDeviceLocationSettings deviceLocationSettings,
            ICheckPermissionActionCreator checkPermissionActionCreator) : base(applicationStore)
        {
            this.sendIncidentActionCreator = sendIncidentActionCreator ?? throw new ArgumentNullException(nameof(sendIncidentActionCreator));
            this.notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
            this.deviceMediaActionCreator = deviceMediaActionCreator ?? throw new ArgumentNullException(nameof(deviceMediaActionCreator));
            this.toastMessageService = toastMessageService ?? throw new ArgumentNullException(nameof(toastMessageService));
            this.photoLocationProvider = photoLocationProvider ?? throw new ArgumentNullException(nameof(photoLocationProvider));
            this.deviceLocationSettings = deviceLocationSettings ?? throw new ArgumentNullException(nameof(deviceLocationSettings));
            this.checkPermissionActionCreator = checkPermissionActionCreator ?? throw new ArgumentNullException(nameof(checkPermissionActionCreator));
            // Starts with an empty list so bindings and the Count check in the location
            // subscription never see null before any media state arrives.
            IsBusy = false;
            HasBackButton = true;
            SelectedPhotos = new List<string>();

            // Anonymous types compare by value, so this fires whenever the DeviceMediaState
            // reference differs from the previous one. The async lambda means the store does not
            // wait for the geolocation lookup to finish.
            ApplicationStore
                .DistinctUntilChanged(state =>
                    new { state.DeviceMediaState })
                .Subscribe(async state =>
                {
                    // There is no media state yet, so SelectedPhotos and IsAnyPhotoAdded keep
                    // their current values.
                    if (state.DeviceMediaState == null)
                    {
                        return;
                    }
                    var photos = state.DeviceMediaState.MediaCollection.Select(m => m.Path).ToList();
                    SelectedPhotos = photos;
                    if (photos.Count > 0)
                    {
                        IsAnyPhotoAdded = true;
                        // Camera shots skip the lookup entirely; it runs only when at least one
                        // item came from another provider, such as the gallery.
                        if (state.DeviceMediaState.MediaCollection.Any(mediaInfo => mediaInfo.ProviderType != MediaProviderType.Camera))
                        {
                            // EnableLocation is awaited before the check. If location is still off
                            // afterwards, nothing is dispatched, neither a location nor a failure.
                            await deviceLocationSettings.EnableLocation();
                            if(deviceLocationSettings.GetIsLocationEnabled())
                            {
                                var geolocationResults = await photoLocationProvider.GetDeviceGeoLocationFromPhotos(photos);
                                if(geolocationResults.Any(result => result != null))
                                {
                                    // Only the first non-null result is used. For example, results
                                    // [null, A, B] dispatch A.
                                    this.ApplicationStore.Dispatch(new UpdatePhotoLocationAction(geolocationResults.Where(result => result != null).FirstOrDefault()));
                                }
                                else
                                {
                                    // Every photo returned null, so the failure is reported
                                    // through the incident error sub-status instead of a location.
                                    this.ApplicationStore.Dispatch(new HandlePostIncidentStatusAction(PostIncidentErrorSubStatus.MediaGeolocationFailed));
                                }
                            }
                        }
                    }
                    else if (photos.Count <= 0)
                    {
                        // This branch is reached when the collection is empty, for example after
                        // the last photo is removed, so IsPhotoOrCommentAdded can fall back to
                        // depending on the comment alone.
                        IsAnyPhotoAdded = false;

                    }
                });


            // Keyed on StatusName alone, so an Error status followed by another Error, with no
            // other status in between, notifies only once.
            ApplicationStore
                .DistinctUntilChanged(state =>
                    new {state.DeviceMediaState?.StatusName})
                .Subscribe(state =>
                {
                    if (state.DeviceMediaState == null)
                    {
                        return;
                    }

                    if (state.DeviceMediaState.StatusName == StatusName.Error)
                    {
                        var errorMessage = state.DeviceMediaState.ErrorMessage;
                        // The dialog title is the enum name "Error", not a localized resource.
                        this.notificationService.ShowNotification(errorMessage, StatusName.Error.ToString(), "OK");
                    }
                });

            // A null comment in the incident becomes an empty string, which keeps
            // IsPhotoOrCommentAdded false until text is entered.
            ApplicationStore
                .DistinctUntilChanged(state =>
                    new {Comment = state?.IncidentState.Value.Comment})
                .Subscribe(state =>
                {
                    if (state?.IncidentState == null)
                    {
                        return;
                    }

                    this.Comment = state?.IncidentState.Value.Comment ?? string.Empty;
                });

            ApplicationStore
                .DistinctUntilChanged(state =>
                    new {state?.IncidentState.Value})
                .Subscribe(state =>
                {
                    if (state?.IncidentState.Value == null)
                    {
                        return;
                    }

                    // Each "<br>" in the category name becomes a line break. For example,
                    // "Broken<br>lamp" gives "Broken\nlamp". A missing category gives an empty
                    // title.
                    this.PageTitle = Regex.Replace(state?.IncidentState.Value?.Category?.Name ?? string.Empty, "(<br>)", "\n");
               });

            ApplicationStore
                .DistinctUntilChanged(state =>
                    new {state?.IncidentState.StatusName})
                .Subscribe(state =>
                {
                    if (state?.IncidentState == null)
                    {
                        return;
                    }

                    var status = state.IncidentState.StatusName;
                    // IsBusy is true only while the post's status is Getting. The label is reset to the
                    // initial message first, and the cases below then override it.
                    IsBusy = status == StatusName.Getting;
                    IsBusyLabel = AppResource.postIncidentInitialMessage;
                    switch (status)
                    {
                        case StatusName.Success:
                            IsBusyLabel = AppResource.postIncidentFinalMessage;
                            // On success the app navigates to the finish page, then the local path
                            // list is emptied in place. The store's media collection is left as it
                            // is.
                            ApplicationStore.Dispatch(new GoToPageAction(PageName.FinishPage.ToString()));
                            this.SelectedPhotos.Clear();
                            break;
                        case StatusName.Error:
                            IsBusyLabel = string.Empty;
                            // Only these three sub-statuses produce a dialog. Any other value,
                            // such as MediaGeolocationFailed, just clears the label.
                            switch (state.IncidentState.Value.PostIncidentErrorSubStatus)
                            {
                                case PostIncidentErrorSubStatus.None:
                                    notificationService.ShowNotification(AppResource.serverCommunicationError, AppResource.serverCommunicationErrorTitle, "OK");
                                    break;
                                case PostIncidentErrorSubStatus.MediaSendFailed:
                                    notificationService.ShowNotification(AppResource.postIncidentMediaSendFailed, AppResource.postIncidentMediaSendFailedTitle, "OK");
                                    break;
                                case PostIncidentErrorSubStatus.DataSendFailed:
                                    notificationService.ShowNotification(AppResource.postIncidentDataSendFailed, AppResource.postIncidentDataSendFailedTitle, "OK");
                                    break;
                            }
                            break;
                        // Both of these outcomes show their message and then return to the root
                        // page instead of staying on the form.
                        case StatusName.LocationOutOfAreaOfInterest:
                            IsBusyLabel = string.Empty;
                            notificationService.ShowNotification(AppResource.locationOutOfAreaOfInterestError, AppResource.locationOutOfAreaOfInterestErrorTitle, "OK");
                            this.ApplicationStore.Dispatch(new PopToRootAction());
                            break;
                        case StatusName.SuccessButOutdated:
                            IsBusyLabel = string.Empty;
                            notificationService.ShowNotification(AppResource.configurationUpdatedError, AppResource.configurationUpdatedErrorTitle, "OK");
                            this.ApplicationStore.Dispatch(new PopToRootAction());
                            break;
                    }
                });

            // Refines the label during posting. It sets the data or photo phase message, and any
            // other sub-status leaves the label as the status subscription set it.
            ApplicationStore
                .DistinctUntilChanged(state =>
                    new {state?.IncidentState.Value.PostIncidentSubStatus})
                .Subscribe(state =>
                {
                    if (state?.IncidentState == null)
                    {
                        return;
                    }

                    var status = state.IncidentState.Value.PostIncidentSubStatus;
                    switch (status)
                    {
                        case PostIncidentPendingAction.PostIncidentSubStatus.SendingDataStarted:
                            IsBusyLabel = AppResource.postIncidentDataMessage;
                            break;
                        case PostIncidentPendingAction.PostIncidentSubStatus.SendingPhotoStarted:
                            IsBusyLabel = AppResource.postIncidentMediaMessage;
                            break;
                    }
                });

            // Watches the device location status so that photos without a usable location are
            // reported once the lookup completes.
            ApplicationStore
                .DistinctUntilChanged(state =>
                    new {state.LocationState.StatusName})
                .Subscribe(state =>
                {
                    if (state?.LocationState == null)
                    {
                        return;
                    }

                    // Any location status other than Success re-arms the flag, so the
                    // missing-geolocation warning is shown at most once per Success status.
                    if (state.LocationState.StatusName != StatusName.Success)
                    {
                        noPhotosGeolocationErrorShown = false;
                    }
                    else
                    {
                        // For example, with 2 photos, a Success status with a null Value, and the
                        // flag false, the warning shows. A second notification for the same status
                        // does not fire because DistinctUntilChanged suppresses it.
                        if (SelectedPhotos.Count > 0 && state.LocationState.Value == null && !this.noPhotosGeolocationErrorShown)
                        {
                            notificationService.ShowNotification(AppResource.photosGeolocationMissingError, AppResource.photosGeolocationMissingErrorTitle, "OK");
                            noPhotosGeolocationErrorShown = true;
                        }
                    }
                });        
        }

        private void DeletePhoto(object arg)
        {
            // A non-string parameter makes this cast throw. A null or empty path is ignored, so
            // nothing is dispatched.
            var photoPath = (string)arg;
            if (!string.IsNullOrEmpty(photoPath))
            {
                ApplicationStore.Dispatch(new RemovePhotoAction(photoPath));
            }
        }

        private void SendIncident()
        {
            // Reads the paths from the store rather than from SelectedPhotos, so any in-place
            // clearing of the local list does not affect what gets sent.
            var photos = this.ApplicationStore.GetState().DeviceMediaState.MediaCollection.Select(media => media.Path).ToList();
            // Posting needs at least one photo or a non-empty comment; otherwise a toast explains
            // the problem and nothing is dispatched.
            if (!photos.Any() && string.IsNullOrEmpty(this.comment))
            {
                this.toastMessageService.ShowLongAlert(AppResource.noPhotosError);
                return;
            }
            
            // Normalizing null to an empty string means SetIncidentCommentAction never carries
            // null.
            if (this.comment == null)
            {
                this.comment = string.Empty;
            }

            // Photos and comment are dispatched into the incident before the send action, so the
            // send works from the values set by these two dispatches.
            ApplicationStore.Dispatch(new SetIncidentPhotosAction(photos.ToArray()));
            ApplicationStore.Dispatch(new SetIncidentCommentAction(this.comment));
            ApplicationStore.Dispatch(this.sendIncidentActionCreator.SendIncident());
        }

        /// <summary>
        /// Public so callers outside the back command can also save the typed comment into the
        /// incident.
        /// </summary>
        public void SaveCommentContent()
        {
            ApplicationStore.Dispatch(new SetIncidentCommentAction(this.Comment));
        }
    }
    
}
