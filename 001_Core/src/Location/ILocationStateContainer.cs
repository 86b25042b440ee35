/*
 * Implemented by app state types exposing the location operation state.
 */
using Core.Redux;

namespace Core.Location
{
    public interface ILocationStateContainer
    {
        AsyncOperationState<GeoLocation> LocationState { get; }
    }
}
