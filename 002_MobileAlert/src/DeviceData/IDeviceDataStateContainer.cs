/*
 * Exposes the DeviceDataState slice of the application state.
 */
namespace MobileAlert.DeviceData
{
    public interface IDeviceDataStateContainer
    {
        DeviceDataState DeviceDataState { get; }
    }
}
