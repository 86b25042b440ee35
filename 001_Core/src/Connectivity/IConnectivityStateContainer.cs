/*
 * Implemented by app state types that expose the connectivity state slice.
 */
namespace Core.Connectivity
{
    public interface IConnectivityStateContainer
    {
        ConnectivityState ConnectivityState { get; }
    }
}
