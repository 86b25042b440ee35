using Core.Location;
using MobileAlert.Locations;

namespace MobileAlert.Photo
{
    /// <summary>
    /// Sets the incident's location to the one read from a photo.
    /// </summary>
    public class UpdatePhotoLocationAction : SetIncidentLocationAction
    {
        public UpdatePhotoLocationAction(GeoLocation location) : base(location)
        {
        }
    }
}
