/*
 * Carries the result of posting an incident to the reducer: the final status, an optional
 * exception and an error sub-status. The first two constructors refuse StatusName.Error unless an
 * exception is supplied.
 */
using Core.Redux;
using System;

namespace MobileAlert.Incident
{
    public class PostIncidentCompleteAction : IAction
    {
        public StatusName StatusName { get; private set; }
        public Exception Error { get; private set; }
        public PostIncidentErrorSubStatus ErrorSubStatus { get; private set; }

        /// <summary>
        /// With this constructor Error stays null and ErrorSubStatus stays at its default value.
        /// </summary>
        public PostIncidentCompleteAction(StatusName statusName)
        {
            if (statusName == StatusName.Error)
            {
                throw new ArgumentException("Cannot set StatusName.Error without Exception object.");
            }

            StatusName = statusName;
        }

        public PostIncidentCompleteAction(StatusName statusName, Exception error)
        {
            if (statusName == StatusName.Error && error == null)
            {
                throw new ArgumentException("Cannot set StatusName.Error without Exception object.");
            }

            StatusName = statusName;
            Error = error;
        }

        /// <summary>
        /// This constructor sets no exception, so Error is null whatever status is given.
        /// </summary>
        public PostIncidentCompleteAction(StatusName statusName, PostIncidentErrorSubStatus errorSubStatus)
        {
            StatusName = statusName;
            ErrorSubStatus = errorSubStatus;
        }
    }
}
