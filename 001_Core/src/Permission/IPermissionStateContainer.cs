/*
 * Implemented by app state exposing one async operation state per required permission.
 */
using System.Collections.Immutable;
using Core.Redux;

namespace Core.Permission
{
    public interface IPermissionStateContainer
    {
        IImmutableDictionary<RequiredPermission, AsyncOperationState<PermissionStatus>> PermissionState { get; }
    }
}
