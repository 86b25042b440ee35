/*
 * A store action carrying the error sub-status reached while posting an incident.
 */
using Core.Redux;

namespace MobileAlert.Incident.Action.Error
{
    public class HandlePostIncidentStatusAction : IAction
    {
        public PostIncidentErrorSubStatus ErrorSubStatus { get; private set; }

        public HandlePostIncidentStatusAction(PostIncidentErrorSubStatus errorSubStatus)
        {
            ErrorSubStatus = errorSubStatus;
        }
    }
}
