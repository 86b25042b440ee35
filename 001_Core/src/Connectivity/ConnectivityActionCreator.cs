/*
 * Action creator whose returned thunk dispatches a single SetConnectivityStatusAction carrying the
 * given network flag.
 */
using Core.Redux;

namespace Core.Connectivity
{
    public class ConnectivityActionCreator : IConnectivityActionCreator
    {
        public ActionsCreator<IConnectivityStateContainer> SetConnectivityStatus(bool isNetworkAvailable)
        {
            return (dispatch, getState) =>
            {
                dispatch(new SetConnectivityStatusAction(isNetworkAvailable));
            };
        }
    }
}
