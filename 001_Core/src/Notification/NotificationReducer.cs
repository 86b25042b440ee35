/*
 * Keeps the queue of pending alerts: a show enqueues at the back and a hide dequeues the front,
 * which is the alert NotificationService displays. Each change copies the queue into a new
 * NotificationState and leaves the old queue as it was. Cases that change nothing return the
 * previous state object itself, so the service's DistinctUntilChanged subscription sees no change
 * for them.
 */
namespace Core.Notification
{
    using System.Collections.Generic;
    using System.Linq;
    using BuilderImmutableObject;
    using Redux;

    public class NotificationReducer : IReducer<NotificationState>
    {
        public NotificationState Reduce(NotificationState previousState, IAction action)
        {
            if (action is ShowNotificationAction showNotificationAction)
            {
                return this.ReduceShowNotification(previousState, showNotificationAction);
            }

            if (action is HideNotificationAction hideNotificationAction)
            {
                return this.ReduceHideNotification(previousState, hideNotificationAction);
            }

            return previousState;
        }

        private NotificationState ReduceShowNotification(NotificationState previousState, ShowNotificationAction action)
        {
            // Ids must be unique within the queue: with ids [1, 2] queued, showing id 2 returns
            // the same state, while showing id 3 gives [1, 2, 3].
            if (previousState.NotificationsQueue.Any(notification => notification.Id == action.Notification.Id))
            {
                return previousState;
            }
            else
            {
                // The Queue copy constructor keeps front-to-back order, so the displayed front
                // entry stays first.
                var newQueue = new Queue<Notification>(previousState.NotificationsQueue);
                newQueue.Enqueue(action.Notification);
                return new NotificationState(newQueue);
            }
        }

        private NotificationState ReduceHideNotification(NotificationState previousState, HideNotificationAction action)
        {
            // Hiding on an empty queue returns the same object rather than throwing from Dequeue.
            if (!previousState.NotificationsQueue.Any())
            {
                return previousState;
            }
            else
            {
                var newQueue = new Queue<Notification>(previousState.NotificationsQueue);
                newQueue.Dequeue();
                return new NotificationState(newQueue);
            }
        }
    }
}
