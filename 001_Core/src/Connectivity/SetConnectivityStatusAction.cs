/*
 * Action carrying the new network availability flag, which the connectivity reducer reads to
 * update state.
 */
using Core.Redux;

namespace Core.Connectivity
{
    public class SetConnectivityStatusAction : IAction
    {
        public bool IsNetworkAvailable { get; }

        public SetConnectivityStatusAction(bool isNetworkAvailable)
        {
            IsNetworkAvailable = isNetworkAvailable;
        }
    }
}
