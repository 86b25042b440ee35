/*
 * Returns the Key of a CachedImageSource; any other source, or null, gives a null key.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Core.ImagesCaching
{
    public class CacheKeyFactory : ICacheKeyFactory
    {
        public string GetKey(ImageSource imageSource, object bindingContext)
        {
            return (imageSource as CachedImageSource)?.Key;
        }
    }
}
