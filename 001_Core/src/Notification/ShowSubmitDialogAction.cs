/*
 * Carries the arguments of a yes-or-no dialog, the same set NotificationService.ShowSubmitDialog
 * takes: a message, a title, one callback for each answer and the two button labels.
 */
namespace Core.Notification
{
    using System;
    using Redux;

    public class ShowSubmitDialogAction : IAction
    {
        public string Message { get; private set; }

        public string Title { get; private set; }

        public Action SuccessCallback { get; private set; }

        public Action FailureCallback { get; private set; }

        /// <summary>
        /// Unlike ShowSubmitDialog, the constructor has no defaults for the button labels, so
        /// callers must supply both.
        /// </summary>
        public string OkButton { get; private set; }

        public string CancelButton { get; private set; }

        public ShowSubmitDialogAction(string message, string title, Action successCallback, Action failureCallback, string okButton, string cancelButton)
        {
            Message = message;
            Title = title;
            SuccessCallback = successCallback;
            FailureCallback = failureCallback;
            OkButton = okButton;
            CancelButton = cancelButton;
        }
    }
}
