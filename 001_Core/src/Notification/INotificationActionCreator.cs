/*
 * Contract for thunks that show a notification by id, message and type, optionally with a
 * callback, or hide the current one.
 */
using Core.Redux;
using System;
namespace Core.Notification
{
    public interface INotificationActionCreator
    {
        ActionsCreator<INotificationStateContainer> ShowNotification(int id, string message, NotificationType type);
        ActionsCreator<INotificationStateContainer> ShowNotificationWithCallback(int id, string message, NotificationType type, Action callback);
        ActionsCreator<INotificationStateContainer> HideNotification();
    }
}
