/*
 * Where a location came from: a map, the device sensor or a photo's metadata.
 */
namespace Core.Location
{
    public enum LocationOrigin
    {
        MAP,
        SENSOR,
        PHOTO
    }
}
