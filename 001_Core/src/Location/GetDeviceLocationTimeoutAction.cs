/*
 * Marker action with no data; the location reducer sets Timeout on it.
 */
using Core.Redux;

namespace Core.Location
{
    public class GetDeviceLocationTimeoutAction : IAction
    {
    }
}
