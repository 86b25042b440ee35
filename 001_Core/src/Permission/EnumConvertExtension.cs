/*
 * Converts both ways between the app's permission and status enums and those of
 * Plugin.Permissions, as extension methods that callers invoke as
 * permission.ConvertToPluginPermission(). Permission conversions throw for values outside the
 * known set, whereas status conversions fall back to Unknown and so never throw.
 */
using System;

namespace Core.Permission {
    static class EnumConvertExtension {
        /// <summary>
        /// Maps five RequiredPermission values one-to-one; any other value, such as an integer cast
        /// outside the enum, throws ArgumentException, which CheckPermission catches and dispatches
        /// as an error.
        /// </summary>
        public static Plugin.Permissions.Abstractions.Permission ConvertToPluginPermission(this RequiredPermission requiredPermission) {
            switch (requiredPermission) {
            case RequiredPermission.Camera:
                return Plugin.Permissions.Abstractions.Permission.Camera;
            case RequiredPermission.Location:
                return Plugin.Permissions.Abstractions.Permission.Location;
            case RequiredPermission.Storage:
                return Plugin.Permissions.Abstractions.Permission.Storage;
            case RequiredPermission.MediaLibrary:
                return Plugin.Permissions.Abstractions.Permission.MediaLibrary;
            case RequiredPermission.Photos:
                return Plugin.Permissions.Abstractions.Permission.Photos;
            default:
                throw new ArgumentException("Permission does not specify.");
            }
        }

        /// <summary>
        /// Private mapping from app status to plugin status; any status without a case, such as
        /// Unknown, becomes the plugin's Unknown.
        /// </summary>
        static Plugin.Permissions.Abstractions.PermissionStatus ConvertToPluginPermissionStatus(
            this PermissionStatus permissionStatus) {
            switch (permissionStatus) {
            case PermissionStatus.Denied:
                return Plugin.Permissions.Abstractions.PermissionStatus.Denied;
            case PermissionStatus.Disabled:
                return Plugin.Permissions.Abstractions.PermissionStatus.Disabled;
            case PermissionStatus.Granted:
                return Plugin.Permissions.Abstractions.PermissionStatus.Granted;
            case PermissionStatus.Restricted:
                return Plugin.Permissions.Abstractions.PermissionStatus.Restricted;
            default:
                return Plugin.Permissions.Abstractions.PermissionStatus.Unknown;
            }
        }

        /// <summary>
        /// Not one-to-one: the plugin's Location, LocationAlways and LocationWhenInUse all become
        /// RequiredPermission.Location. Location therefore survives a round trip, but the finer
        /// location kinds collapse into one value, which is why RequestPermissions skips repeated
        /// keys. Plugin permissions outside these seven cases throw ArgumentException.
        /// </summary>
        public static RequiredPermission ConvertToPermission(this Plugin.Permissions.Abstractions.Permission pluginPermission) {
            switch (pluginPermission) {
            case Plugin.Permissions.Abstractions.Permission.Camera:
                return RequiredPermission.Camera;
            case Plugin.Permissions.Abstractions.Permission.Location:
                return RequiredPermission.Location;
            case Plugin.Permissions.Abstractions.Permission.Storage:
                return RequiredPermission.Storage;
            case Plugin.Permissions.Abstractions.Permission.MediaLibrary:
                return RequiredPermission.MediaLibrary;
            case Plugin.Permissions.Abstractions.Permission.Photos:
                return RequiredPermission.Photos;
            case Plugin.Permissions.Abstractions.Permission.LocationAlways:
                return RequiredPermission.Location;
            case Plugin.Permissions.Abstractions.Permission.LocationWhenInUse:
                return RequiredPermission.Location;
            default:
                throw new ArgumentException("Permission does not specify.");
            }
        }

        /// <summary>
        /// Denied, Disabled, Granted and Restricted map by name; every other plugin status,
        /// including Unknown, becomes PermissionStatus.Unknown, so the result is always a defined
        /// value.
        /// </summary>
        public static PermissionStatus ConvertToPermissionStatus(
            this Plugin.Permissions.Abstractions.PermissionStatus pluginPermissionStatus) {
            switch (pluginPermissionStatus) {
            case Plugin.Permissions.Abstractions.PermissionStatus.Denied:
                return PermissionStatus.Denied;
            case Plugin.Permissions.Abstractions.PermissionStatus.Disabled:
                return PermissionStatus.Disabled;
            case Plugin.Permissions.Abstractions.PermissionStatus.Granted:
                return PermissionStatus.Granted;
            case Plugin.Permissions.Abstractions.PermissionStatus.Restricted:
                return PermissionStatus.Restricted;
            default:
                return PermissionStatus.Unknown;
            }
        }
    }
}
