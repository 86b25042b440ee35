/*
 * Marker action with no data; the location reducer sets TurnedOff on it.
 */
using Core.Redux;

namespace Core.Location
{
    public class GetDeviceLocationTurnedOffAction : IAction
    {
    }
}
