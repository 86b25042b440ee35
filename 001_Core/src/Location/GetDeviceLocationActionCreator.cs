/*
 * Thunk that fetches the device location and reports it through actions. It dispatches start, then
 * complete with the result, or timeout or turned-off when the provider throws those exceptions.
 */
using Core.Redux;
using System;

namespace Core.Location
{
    public class GetDeviceLocationActionCreator : IGetDeviceLocationActionCreator
    {
        private readonly IDeviceLocationProvider deviceLocationProvider;
        
        public GetDeviceLocationActionCreator(IDeviceLocationProvider deviceLocationProvider)
        {
            this.deviceLocationProvider = deviceLocationProvider ?? throw new ArgumentNullException("DeviceLocationProvider");
        }

        public AsyncActionsCreator<ILocationStateContainer> RequestDeviceLocation()
        {
            return async (dispatch, getState) =>
            {
                try
                {
                    // A request already in Getting status makes this call return at once, so
                    // requests don't overlap.
                    if (getState().LocationState.StatusName == StatusName.Getting)
                    {
                        return;
                    }
                    
                    dispatch(new GetDeviceLocationStartAction());
                    // The provider can return null, which is dispatched as a complete action with
                    // no location; other exception types propagate out of the returned task.
                    var geolocation = await deviceLocationProvider.GetLocationFromDevice();
                    dispatch(new GetDeviceLocationCompleteAction(geolocation));
                }
                catch (LocationTimeoutException)
                {
                    dispatch(new GetDeviceLocationTimeoutAction());
                }
                catch (LocationTurnedOffException)
                {
                    dispatch(new GetDeviceLocationTurnedOffAction());
                }
            };
        }
    }
}
