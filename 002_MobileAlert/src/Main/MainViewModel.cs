/*
 * View model for the main page whose back command dispatches a suspend-application action to the
 * store instead of navigating back.
 */
using System;
using System.Windows.Input;
using Core.Navigation;
using Core.Redux;
using Core.Ui.Base;
using MobileAlert.Common;
using MobileAlert.Navigation;
using Xamarin.Forms;

namespace MobileAlert.Main
{
    public class MainViewModel : BaseViewModel<IApplicationState>
    {
        private readonly IAppLifecycleActionCreator appLifecycleActionCreator;
    
        public MainViewModel(IStore<IApplicationState> applicationStore, IAppLifecycleActionCreator appLifecycleActionCreator) : base(applicationStore)
        {
            this.appLifecycleActionCreator = appLifecycleActionCreator ?? throw new ArgumentNullException(nameof(appLifecycleActionCreator));
        }
        
        /// <summary>
        /// A new Command is built on every read of the property, and each one performs the same
        /// dispatch.
        /// </summary>
        public override ICommand GoBackCommand => new Command(() =>
        {
            ApplicationStore.Dispatch(appLifecycleActionCreator.SuspendApplication());
        });
    }
}
