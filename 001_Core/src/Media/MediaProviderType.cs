/*
 * Where photos came from: the camera or the gallery.
 */
namespace Core.Media
{
    public enum MediaProviderType
    {
        Camera,
        Gallery
    }
}
