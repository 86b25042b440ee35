/*
 * Carries one Notification for NotificationReducer to enqueue unless its Id is already queued.
 */
namespace Core.Notification
{
    using Redux;

    public class ShowNotificationAction : IAction
    {
        public Notification Notification { get; private set; }

        public ShowNotificationAction(Notification notification)
        {
            this.Notification = notification;
        }
    }
}
