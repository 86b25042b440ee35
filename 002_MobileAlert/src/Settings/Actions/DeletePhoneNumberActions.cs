/*
 * Bracket a phone-number delete: the settings reducer sets the status to Deleting on start and to
 * the carried status on completion.
 */
using Core.Redux;

namespace MobileAlert.Settings.Actions
{
    public class DeletePhoneNumberStartAction : IAction
    {
    }

    public class DeletePhoneNumberCompletedAction : IAction
    {
        public StatusName StatusName { get; private set; }

        public DeletePhoneNumberCompletedAction(StatusName statusName)
        {
            StatusName = statusName;
        }
    }
}
