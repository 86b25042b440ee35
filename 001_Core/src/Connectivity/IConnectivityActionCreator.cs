/*
 * Contract for creators that dispatch a network availability change.
 */
using Core.Redux;

namespace Core.Connectivity
{
    public interface IConnectivityActionCreator
    {
        ActionsCreator<IConnectivityStateContainer> SetConnectivityStatus(bool isNetworkAvailable);
    }
}
