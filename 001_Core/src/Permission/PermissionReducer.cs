/*
 * Reducer for a dictionary of per-permission operation states. It updates only the entry named by
 * a start or complete permission action and returns the previous state unchanged for any other
 * action. Each update rebuilds the dictionary with Select and ToImmutableDictionary, so it never
 * adds or removes a key.
 */
using System.Collections.Immutable;
using System.Linq;
using BuilderImmutableObject;
using Core.Redux;

namespace Core.Permission
{
    public class PermissionReducer : IReducer<IImmutableDictionary<RequiredPermission, AsyncOperationState<PermissionStatus>>>
    {
        public IImmutableDictionary<RequiredPermission, AsyncOperationState<PermissionStatus>> Reduce(
            IImmutableDictionary<RequiredPermission, AsyncOperationState<PermissionStatus>> previousState,
            IAction action) {
            // A permission missing from previousState is not inserted, so the initial state must
            // already hold an entry for every permission that will be checked.
            if (action is GetPermissionStartAction getPermissionStartAction) {
                return previousState.Select(p => {
                    if (p.Key == getPermissionStartAction.RequiredPermission) {
                        // Error keeps its old value here, so an exception from an earlier failed
                        // check stays on the entry while the new check is Getting.
                        return new System.Collections.Generic.KeyValuePair<RequiredPermission, AsyncOperationState<PermissionStatus>>(p.Key, 
                            p.Value
                                .Set(v => v.StatusName, StatusName.Getting)
                                .Set(v => v.Value, PermissionStatus.Unknown)
                                .Build());
                    }

                    return p;
                }).ToImmutableDictionary();
            } else if (action is GetPermissionCompleteAction getPermissionCompleteAction) {
                return previousState.Select(p => {
                    if (p.Key == getPermissionCompleteAction.RequiredPermission) {
                        return new System.Collections.Generic.KeyValuePair<RequiredPermission, AsyncOperationState<PermissionStatus>>(p.Key, 
                            p.Value
                                .Set(v => v.Value, getPermissionCompleteAction.PermissionStatus)
                                .Set(v => v.Error, getPermissionCompleteAction.Error)
                                .Set(v => v.StatusName, getPermissionCompleteAction.StatusName)
                                .Build());
                    }

                    return p;
                }).ToImmutableDictionary();
            }

            return previousState;
        }
    }
}
