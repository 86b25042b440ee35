/*
 * Contract for the async thunk that requests the device location.
 */
using Core.Redux;

namespace Core.Location
{
    public interface IGetDeviceLocationActionCreator
    {
        AsyncActionsCreator<ILocationStateContainer> RequestDeviceLocation();
    }
}
