/*
 * Shows store-driven alerts one at a time and also offers direct alert and confirm dialogs. The
 * constructor subscribes to the store and, whenever NotificationState becomes a different object,
 * shows the front of the queue unless the flag says an alert is open. The plain overload
 * dispatches HideNotificationAction once its alert closes; the new state that follows reaches the
 * subscription, which then shows the next queued alert. Every show method shares
 * isNotificationShown, so dialogs opened directly also hold back queued notifications while they
 * are open.
 */
namespace Core.Notification
{
    using System;
    using System.Reactive.Linq;
    using Redux;
    using Xamarin.Forms;

    public class NotificationService : INotificationService
    {
        private IStore<INotificationStateContainer> ApplicationStore;
        private IAlertService AlertService;
        /// <summary>
        /// While true, the store subscription shows nothing; the notification simply stays at the
        /// front of the queue.
        /// </summary>
        private bool isNotificationShown;

        public NotificationService(IStore<INotificationStateContainer> applicationStore, IAlertService alertService)
        {
            this.ApplicationStore = applicationStore ?? throw new ArgumentNullException(nameof(applicationStore));
            this.AlertService = alertService ?? throw new ArgumentNullException(nameof(alertService));

            // NotificationState does not override Equals, so this compares references and reacts
            // only when the reducer returns a new state object.
            this.ApplicationStore
                .DistinctUntilChanged(state => state.NotificationState)
                .Subscribe(state =>
                {
                    // Peek leaves the notification in the queue; it is removed only when
                    // HideNotificationAction is dispatched after the alert closes.
                    if (state.NotificationState != null && state.NotificationState.NotificationsQueue.Count > 0 && !this.isNotificationShown)
                    {
                        var notification = state.NotificationState.NotificationsQueue.Peek();
                        if (notification.Callback != null)
                        {
                            // The enum name of Type serves as the alert title.
                            this.ShowNotification(notification.Message, notification.Type.ToString(), notification.Callback, "OK");
                        }
                        else
                        {
                            this.ShowNotification(notification.Message, notification.Type.ToString(), "OK");
                        }
                    }
                });
        }

        public void ShowNotification(string message, string title, string buttonTitle = "OK")
        {
            // The flag is set before the alert is posted to the main thread and cleared there
            // after it, so notifications queued meanwhile wait for it.
            this.isNotificationShown = true;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.DisplayAlert(title, message, buttonTitle);
                // Clearing the flag before dispatching lets the subscription that reacts to the
                // dequeued state show the next alert instead of skipping it.
                this.isNotificationShown = false;
                this.ApplicationStore.Dispatch(new HideNotificationAction());
            });
        }

        public void ShowNotification(string message, string title, Action callback, string buttonTitle = "OK")
        {
            this.isNotificationShown = true;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.DisplayAlert(title, message, buttonTitle);
                this.isNotificationShown = false;
                // This overload runs callback in place of dispatching HideNotificationAction.
                callback();
            });
        }

        public void ShowCancellableNotification(string message, string title, Action okCallback, string buttonTitle = "OK")
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Here the flag is set only when the main thread runs the lambda, not when the
                // method is called.
                this.isNotificationShown = true;
                await this.AlertService.DisplayAlert(message, title, buttonTitle, okCallback);
                // No action is dispatched here, so a notification queued while this dialog was
                // open waits for the next NotificationState change.
                this.isNotificationShown = false;
            });
        }

        public void CancelLastCancellableNotification()
        {
            this.AlertService.CancelAlert();
        }

        /// <summary>
        /// The ok button runs successCallback; the cancel button runs failureCallback.
        /// </summary>
        public void ShowSubmitDialog(string message, string title, Action successCallback, Action failureCallback, string okButton = "Yes", string cancelButton = "No")
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                this.isNotificationShown = true;
                var result = await Application.Current.MainPage.DisplayAlert(title, message, okButton, cancelButton);
                // The flag is cleared before either callback runs, and no action is dispatched, as
                // in the cancellable dialog.
                this.isNotificationShown = false;
                if (result)
                {
                    successCallback();
                }
                else
                {
                    failureCallback();
                }
            });
        }
    }
}
