/*
 * Thin adapter over Plugin.Permissions' CrossPermissions.Current that converts between the app's
 * permission and status enums and the plugin's, using EnumConvertExtension. Status checks call the
 * plugin directly, while requests go through ThreadUtils.BeginInvokeOnMainThreadAsync.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core.Util;

namespace Core.Permission {
    public class CrossPermissionsWrapper {
        public async Task<PermissionStatus> CheckPermissionStatusAsync(RequiredPermission permission) {
            return (await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(permission.ConvertToPluginPermission())).ConvertToPermissionStatus();
        }

        public async Task<Dictionary<RequiredPermission, PermissionStatus>> RequestPermissionsAsync(
            params RequiredPermission[] permissions) {
            // Hands RequestPermissions to ThreadUtils.BeginInvokeOnMainThreadAsync; .Result gives
            // the inner Task that call produced, and that task is awaited for the dictionary.
            return await ThreadUtils.BeginInvokeOnMainThreadAsync<
                RequiredPermission[],
                Task<Dictionary<RequiredPermission, PermissionStatus>
                >>(RequestPermissions, permissions).Result;
        }

        private async Task<Dictionary<RequiredPermission, PermissionStatus>> RequestPermissions(params RequiredPermission[] permissions) {
            var pluginPermissions = new List<Plugin.Permissions.Abstractions.Permission>();

            foreach (var permission in permissions) {
                pluginPermissions.Add(permission.ConvertToPluginPermission());
            }

            var permissionsResult = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(pluginPermissions.ToArray());
            var result = new Dictionary<RequiredPermission, PermissionStatus>();

            foreach (var permissionResult in permissionsResult) {
                // Several plugin permissions map to one RequiredPermission (both location variants
                // become Location), so only the first result for each key is kept and Add never
                // meets a duplicate key.
                if (!result.ContainsKey(permissionResult.Key.ConvertToPermission())) {
                    result.Add(permissionResult.Key.ConvertToPermission(), permissionResult.Value.ConvertToPermissionStatus());
                }
            }

            return result;
        }
    }
}
