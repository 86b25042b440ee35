/*
 * Contract for an async thunk that checks one or more required permissions.
 */
using Core.Redux;

namespace Core.Permission
{
    public interface ICheckPermissionActionCreator
    {
        AsyncActionsCreator<IPermissionStateContainer> CheckPermission(params RequiredPermission[] requiredPermissions);
    }
}
