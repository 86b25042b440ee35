/*
 * The device permissions the app can check, also used as permission state keys.
 */
namespace Core.Permission
{
    public enum RequiredPermission
    {
        Location,
        Camera,
        Storage,
        MediaLibrary,
        Photos
    }
}
