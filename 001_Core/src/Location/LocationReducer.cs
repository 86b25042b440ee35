/*
 * Reducer for the location operation state. The start action sets Getting, and complete sets
 * Success and stores its location. Timeout and turned-off set their matching statuses, and any
 * other action returns the same instance.
 */
using Core.Redux;
using BuilderImmutableObject;

namespace Core.Location
{
    public class LocationReducer : IReducer<AsyncOperationState<GeoLocation>>
    {
        public AsyncOperationState<GeoLocation> Reduce(AsyncOperationState<GeoLocation> previousState, IAction action)
        {
            if (action is GetDeviceLocationStartAction)
            {
                return previousState.Set(v => v.StatusName, StatusName.Getting).Build();
            }
            
            if (action is GetDeviceLocationCompleteAction completeAction)
            {
                // The value is replaced even when the location is null.
                return previousState.Set(v => v.StatusName, StatusName.Success)
                    .Set(v => v.Value, completeAction.Location).Build();
            }

            if (action is GetDeviceLocationTimeoutAction)
            {
                // Value is left as is, so the last known location survives a timeout.
                return previousState.Set(v => v.StatusName, StatusName.Timeout).Build();
            }

            if (action is GetDeviceLocationTurnedOffAction)
            {
                return previousState.Set(v => v.StatusName, StatusName.TurnedOff).Build();
            }

            return previousState;
        }
    }
}
