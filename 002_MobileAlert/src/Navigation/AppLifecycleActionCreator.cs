/*
 * Builds thunk-style action creators for leaving the app. Each returned ActionsCreator first
 * dispatches a navigation action to the store, then acts on the platform: it either suspends
 * through the injected lifecycle service or ends the process.
 */
using Core.Navigation;
using Core.Redux;
using Core.Util;
using System;

namespace MobileAlert.Navigation
{
    public class AppLifecycleActionCreator : IAppLifecycleActionCreator
    {
        private readonly IAppLifecycle appLifecycle;

        public AppLifecycleActionCreator(IAppLifecycle appLifecycle)
        {
            this.appLifecycle = appLifecycle ?? throw new ArgumentNullException("appLifecycle");
        }

        public ActionsCreator<INavigationStateContainer> SuspendApplication()
        {
            return new ActionsCreator<INavigationStateContainer>((dispatch, getState) =>
            {
                // Dispatching before suspending lets reducers record the suspension while the app
                // is still running.
                dispatch(new Core.Navigation.SuspendAppAction());

                appLifecycle.SuspendApplication();
            });
        }

        public ActionsCreator<INavigationStateContainer> ExitApplication()
        {
            return new ActionsCreator<INavigationStateContainer>((dispatch, getState) =>
            {
                dispatch(new Core.Navigation.ExitAppAction());

                // The exit action is dispatched first because nothing after this call runs.
                System.Environment.Exit(0);
            });
        }
    }
}
