/*
 * Payload-free Redux action; a reducer can react only to its type.
 */
using Core.Redux;

namespace Core.Notification {
    public class HideNotificationAction : IAction { }
}
