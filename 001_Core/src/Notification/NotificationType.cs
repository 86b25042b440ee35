/*
 * Severity of a notification: alert, warning or error.
 */
namespace Core.Notification
{
    public enum NotificationType
    {
        Alert,
        Warning,
        Error
    }
}
