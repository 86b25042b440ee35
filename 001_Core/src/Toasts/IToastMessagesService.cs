/*
 * Service contract for showing long or short toast alerts.
 */
namespace Core.Toasts
{
    public interface IToastMessagesService
    {
        void ShowLongAlert(string alertMessage);
        void ShowShortAlert(string alertMessage);
    }
}
