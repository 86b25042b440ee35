/*
 * Exposes the async operation state that wraps IncidentState.
 */
using Core.Redux;

namespace MobileAlert.Incident
{
    public interface IIncidentStateContainer
    {
        AsyncOperationState<IncidentState> IncidentState { get; }
    }
}
