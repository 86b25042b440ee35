/*
 * Stream image source that also carries a string cache key.
 */
using Xamarin.Forms;

namespace Core.ImagesCaching
{
    public class CachedImageSource : StreamImageSource
    {
        public string Key { get; set; }
    }
}
