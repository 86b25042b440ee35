/*
 * Wraps notification actions in ActionsCreator thunks that the store runs with dispatch and
 * getState. The show creators build a Notification and dispatch it for queuing; duplicate ids are
 * dropped later by NotificationReducer, not here. HideNotification reads the state first and
 * dispatches only when the queue holds something, so an empty queue produces no action at all.
 */
namespace Core.Notification
{
    using System;
    using System.Linq;
    using Redux;

    public class NotificationActionCreator : INotificationActionCreator
    {
        public ActionsCreator<INotificationStateContainer> ShowNotification(int id, string message, NotificationType type)
        {
            return new ActionsCreator<INotificationStateContainer>((dispatch, getState) =>
            {
                dispatch(new ShowNotificationAction(new Notification(id, message, type)));
            });
        }

        public ActionsCreator<INotificationStateContainer> ShowNotificationWithCallback(int id, string message, NotificationType type, Action callback)
        {
            return new ActionsCreator<INotificationStateContainer>((dispatch, getState) =>
            {
                dispatch(new ShowNotificationAction(new Notification(id, message, type, callback)));
            });
        }

        public ActionsCreator<INotificationStateContainer> HideNotification()
        {
            return new ActionsCreator<INotificationStateContainer>((dispatch, getState) =>
            {
                if (getState().NotificationState.NotificationsQueue.Count() != 0)
                {
                    dispatch(new HideNotificationAction());
                }
            });
        }
    }
}
