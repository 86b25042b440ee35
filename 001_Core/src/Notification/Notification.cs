/*
 * Holds one queued alert: Id lets NotificationReducer ignore a second notification with the same
 * id, and a non-null Callback makes NotificationService run it after the alert closes.
 */
namespace Core.Notification
{
    using System;

    public class Notification
    {
        public int Id { get; private set; }

        public string Message { get; private set; }

        public NotificationType Type { get; private set; }

        public Action Callback { get; private set; }

        public Notification(int id, string message, NotificationType type, Action callback = null)
        {
            Id = id;
            Message = message;
            Type = type;
            Callback = callback;
        }
    }
}
