/*
 * Exposes the PrivateConfigurationStoreState slice to code that reads it.
 */
namespace MobileAlert.PrivateConfiguration
{
    public interface IPrivateConfigurationStoreStateContainer
    {
        PrivateConfigurationStoreState PrivateConfigurationStoreState { get; }
    }
}
