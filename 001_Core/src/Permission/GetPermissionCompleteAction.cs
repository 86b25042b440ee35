/*
 * Action reporting the outcome of one permission check: the permission, its final status, an
 * optional exception and the operation status. PermissionReducer writes all three into that
 * permission's entry.
 */
using System;
using Core.Redux;

namespace Core.Permission
{
    public class GetPermissionCompleteAction : IAction
    {
        public RequiredPermission RequiredPermission { get; private set; }
        public PermissionStatus PermissionStatus { get; private set; }
        public Exception Error { get; private set; }
        public StatusName StatusName { get; private set; }

        public GetPermissionCompleteAction(RequiredPermission requiredPermission, PermissionStatus permissionStatus,
            Exception error, StatusName statusName)
        {
            this.RequiredPermission = requiredPermission;
            this.PermissionStatus = permissionStatus;
            // Null on success; CheckPermissionActionCreator passes an exception only together with
            // StatusName.Error.
            this.Error = error;
            this.StatusName = statusName;
        }
    }
}
