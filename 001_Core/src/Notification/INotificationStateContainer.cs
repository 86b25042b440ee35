/*
 * Implemented by app state types exposing the notification state slice.
 */
namespace Core.Notification
{
    public interface INotificationStateContainer
    {
        NotificationState NotificationState { get; }
    }
}
