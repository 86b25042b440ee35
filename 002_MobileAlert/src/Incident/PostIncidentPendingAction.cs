/*
 * Reports one progress step of a post. The reducer copies StatusName into the incident's
 * PostIncidentSubStatus.
 */
using Core.Redux;

namespace MobileAlert.Incident
{
    public class PostIncidentPendingAction : IAction
    {
        /// <summary>
        /// None is the value the reducer restores when the incident is cleared.
        /// </summary>
        public enum PostIncidentSubStatus
        {
            None,
            SendingDataStarted,
            SendingDataCompleted,
            SendingPhotoStarted,
            SendingPhotoCompleted
        }

        public PostIncidentSubStatus StatusName { get; private set; }

        public PostIncidentPendingAction(PostIncidentSubStatus statusName)
        {
            StatusName = statusName;
        }
    }
}
