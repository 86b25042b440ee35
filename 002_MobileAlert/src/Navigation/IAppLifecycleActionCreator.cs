/*
 * Contract for actions that suspend or exit the app, both built over navigation state.
 */
using Core.Navigation;
using Core.Redux;

namespace MobileAlert.Navigation
{
    public interface IAppLifecycleActionCreator
    {
        ActionsCreator<INavigationStateContainer> SuspendApplication();

        ActionsCreator<INavigationStateContainer> ExitApplication();
    }
}
