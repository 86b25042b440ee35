/*
 * Shows toasts by resolving the platform's IToast implementation from the Xamarin.Forms
 * DependencyService on every call, with a long or short duration.
 */
using Xamarin.Forms;

namespace Core.Toasts
{
    public class ToastMessagesService : IToastMessagesService
    {
        public void ShowLongAlert(string alertMessage) {
            DependencyService.Get<IToast>().LongAlert(alertMessage);
        }

        public void ShowShortAlert(string alertMessage) {
            DependencyService.Get<IToast>().ShortAlert(alertMessage);
        }
    }
}
