/*
 * Contract for dialogs: notifications with an optional callback, a submit dialog with success and
 * failure callbacks, and cancellable notifications whose latest one can be dismissed. Buttons
 * default to OK, Yes and No.
 */
using System;

namespace Core.Notification
{
    public interface INotificationService
    {
        void ShowNotification(string message, string title, string buttonTitle = "OK");
        void ShowNotification(string message, string title, Action callback, string buttonTitle = "OK");
        void ShowSubmitDialog(string message, string title, Action successCallback, Action failureCallback, string okButton = "Yes", string cancelButton = "No");
        void ShowCancellableNotification(string message, string title, Action okCallback, string buttonTitle = "OK");
        void CancelLastCancellableNotification();
    }
}
