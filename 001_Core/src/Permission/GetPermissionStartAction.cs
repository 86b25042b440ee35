/*
 * Action naming one permission whose check has begun; PermissionReducer marks that entry Getting
 * with status Unknown.
 */
using Core.Redux;

namespace Core.Permission
{
    public class GetPermissionStartAction : IAction
    {
        public RequiredPermission RequiredPermission { get; private set; }

        public GetPermissionStartAction(RequiredPermission requiredPermission)
        {
            this.RequiredPermission = requiredPermission;
        }
    }
}
