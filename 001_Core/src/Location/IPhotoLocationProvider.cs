using System.Collections.Generic;
using System.Threading.Tasks;

namespace Core.Location
{
    /// <summary>
    /// Abstracts reading a position from a photo file.
    /// </summary>
    public interface IPhotoLocationProvider
    {
        Task<GeoLocation> GetLocationFromPhoto(string photoPath);

        /// <summary>
        /// One entry per photo, in order; null where a photo has no position.
        /// </summary>
        Task<GeoLocation[]> GetDeviceGeoLocationFromPhotos(IEnumerable<string> photoPaths);
    }
}
