/*
 * Builds an async action creator that handles the given permissions one at a time. For each
 * permission it checks the status through the CrossPermissionsWrapper, asks for the permission
 * when it isn't granted, and reports to the store with a start action and then a complete action.
 * A failure for one permission is dispatched as an error, and the loop goes on to the next
 * permission.
 */
using System;
using Core.Redux;

namespace Core.Permission {
    public class CheckPermissionActionCreator : ICheckPermissionActionCreator {
        public CheckPermissionActionCreator(CrossPermissionsWrapper crossPermissionsWrapper) {
            this.CrossPermissionsWrapper =
                crossPermissionsWrapper ?? throw new ArgumentNullException(nameof(crossPermissionsWrapper));
        }

        private CrossPermissionsWrapper CrossPermissionsWrapper { get; }

        /// <summary>
        /// Returns a thunk, so nothing runs until the store dispatches it; with an empty array it
        /// finishes without dispatching anything.
        /// </summary>
        public AsyncActionsCreator<IPermissionStateContainer> CheckPermission(params RequiredPermission[] requiredPermissions) {
            return async (dispatch, getState) => {
                foreach (var requiredPermission in requiredPermissions) {
                    var permissionStatus = PermissionStatus.Unknown;

                    try {
                        permissionStatus = await CrossPermissionsWrapper.CheckPermissionStatusAsync(requiredPermission);

                        dispatch(new GetPermissionStartAction(requiredPermission));

                        if (permissionStatus != PermissionStatus.Granted) {
                            await CrossPermissionsWrapper.RequestPermissionsAsync(requiredPermission);
                            // The status is read again after the prompt, so the complete action
                            // reports the state the user left it in.
                            permissionStatus = await CrossPermissionsWrapper.CheckPermissionStatusAsync(requiredPermission);
                        }
                    }
                    catch (Exception exc) {
                        var message = "Cannot get permission. Exception occured. " + exc.Message;

                        dispatch(new GetPermissionCompleteAction(requiredPermission, PermissionStatus.Unknown,
                            new Exception(message), StatusName.Error));
                        // If the first check throws, no start action has been dispatched, but a
                        // complete action with Unknown and StatusName.Error still is.
                        continue;
                    }
                    dispatch(new GetPermissionCompleteAction(requiredPermission, permissionStatus, null,
                        StatusName.Success));
                }
            };
        }
    }
}
