/*
 * Contract for letting the user pick gallery photos, returning their paths.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Core.Media
{
    public interface IPhotoPicker
    {
        Task<List<string>> PickPhotosFromGalleryAsync();
    }
}
