/*
 * Contract for the async action that sends an incident; it takes no arguments.
 */
using Core.Redux;
using MobileAlert.Common;

namespace MobileAlert.Incident
{
    public interface IPostIncidentActionCreator
    {
        AsyncActionsCreator<IApplicationState> SendIncident();
    }
}
