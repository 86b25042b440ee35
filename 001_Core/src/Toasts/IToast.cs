/*
 * Contract for showing a toast message for a long or short time.
 */
namespace Core.Toasts
{
    public interface IToast
    {
        void LongAlert(string message);
        void ShortAlert(string message);
    }
}
