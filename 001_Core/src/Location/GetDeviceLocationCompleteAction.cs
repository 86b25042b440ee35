/*
 * Action carrying the location result, which may be null.
 */
using Core.Redux;

namespace Core.Location
{
    public class GetDeviceLocationCompleteAction : IAction
    {
        public GeoLocation Location { get; private set; }
        
        public GetDeviceLocationCompleteAction(GeoLocation location)
        {
            Location = location;
        }
    }
}
