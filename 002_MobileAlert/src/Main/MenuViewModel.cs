/*
 * Turns menu taps into navigation actions dispatched to the shared application store, then closes
 * the menu through a delegate the view assigns; if HideMenu is unset, only navigation happens.
 */
using System;
using System.Windows.Input;
using Core.Navigation;
using Core.Redux;
using MobileAlert.Common;
using MobileAlert.Navigation;
using Xamarin.Forms;

namespace MobileAlert.Main
{
    public class MenuViewModel
    {
        private readonly IStore<IApplicationState> applicationStore;

        public MenuViewModel(IStore<IApplicationState> applicationStore)
        {
            this.applicationStore = applicationStore ?? throw new ArgumentNullException(nameof(applicationStore));
        }

        public Action ShowMenu { get; set; }

        public Action HideMenu { get; set; }

        /// <summary>
        /// Each read of this property builds a new Command.
        /// </summary>
        public ICommand GoToInfoCommand
            => new Command(
                () =>
                    {
                        // The target page is identified by the enum member's name as a string,
                        // with a null second argument.
                        this.applicationStore.Dispatch(new GoToPageAction(PageName.InfoPage.ToString(), null));
                        // Runs after dispatching, so the menu closes once navigation has been
                        // requested.
                        this.HideMenu?.Invoke();
                    });

        public ICommand GoToSettingsCommand
            => new Command(
                () =>
                    {
                        this.applicationStore.Dispatch(new GoToPageAction(PageName.SettingsPage.ToString(), null));
                        this.HideMenu?.Invoke();
                    });
    }
}
