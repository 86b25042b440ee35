/*
 * Marker action with no data; the location reducer sets Getting on it.
 */
using Core.Redux;

namespace Core.Location
{
    public class GetDeviceLocationStartAction : IAction
    {
    }
}
