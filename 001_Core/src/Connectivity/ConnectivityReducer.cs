/*
 * Reducer that copies the network flag from a SetConnectivityStatusAction into the connectivity
 * state through the builder's Set and Build.
 */
using BuilderImmutableObject;
using Core.Redux;

namespace Core.Connectivity
{
    public class ConnectivityReducer : IReducer<ConnectivityState>
    {
        public ConnectivityState Reduce(ConnectivityState previousState, IAction action)
        {
            switch (action)
            {
                case SetConnectivityStatusAction connectivityAction:
                    return previousState
                        .Set(v => v.IsNetworkAvailable, connectivityAction.IsNetworkAvailable)
                        .Build();
            }

            // Any other action returns the same state instance.
            return previousState;
        }
    }
}
