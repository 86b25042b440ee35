/*
 * Wraps the queue of pending notifications; the front is the one shown, and NotificationReducer
 * replaces the whole state rather than editing a queue in place.
 */
using System.Collections.Generic;

namespace Core.Notification
{
    public class NotificationState
    {
        public Queue<Notification> NotificationsQueue { get; }

        public NotificationState(Queue<Notification> notificationsQueue)
        {
            NotificationsQueue = notificationsQueue;
        }
    }
}
