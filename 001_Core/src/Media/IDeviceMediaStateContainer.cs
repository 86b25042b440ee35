/*
 * Implemented by app state types exposing the device media state slice.
 */
namespace Core.Media
{
    public interface IDeviceMediaStateContainer
    {
        DeviceMediaState DeviceMediaState { get; } 
    }
}
