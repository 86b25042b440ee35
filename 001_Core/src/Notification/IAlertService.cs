/*
 * Contract for showing an alert with one button and an OK callback, and for cancelling it.
 */
using System;
using System.Threading.Tasks;

namespace Core.Notification
{
    public interface IAlertService
    {
        Task<bool> DisplayAlert(string message, string title, string buttonTitle, Action okCallback);
        void CancelAlert();
    }
}
