/*
 * Possible outcomes of a permission check, including Unknown.
 */
namespace Core.Permission
{
    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }
}
