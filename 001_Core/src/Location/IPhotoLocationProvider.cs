using System.Threading.Tasks;

namespace Core.Location
{
    /// <summary>
    /// Abstracts reading a position from a photo file.
    /// </summary>
    public interface IPhotoLocationProvider
    {
        Task<GeoLocation> GetLocationFromPhoto(string photoPath);
    }
}
