/*
 * Mirrors the stored UseMapToLocate setting into a bindable switch value and writes user changes
 * back through the action creator; the other commands only navigate. The store subscription writes
 * the field directly without dispatching, and the setter ignores unchanged values. As a result,
 * the store echoing a saved value back does not trigger another write.
 */
using System;
using System.Reactive.Linq;
using System.Windows.Input;
using Core.Navigation;
using Core.Redux;
using Core.Ui.Base;
using MobileAlert.Common;
using MobileAlert.Navigation;
using Xamarin.Forms;

namespace MobileAlert.Settings
{
    /// <summary>
    /// The settings page: the use-map-to-locate switch and the ways to the keep-me-informed and
    /// private configuration pages.
    /// </summary>
    public class SettingsViewModel : BaseViewModel<ISettingsStateContainer>
    {
        private readonly ISettingsActionCreator settingsActionCreator;
        private bool isMapUsedToLocate;

        public SettingsViewModel(IStore<IApplicationState> applicationStore, ISettingsActionCreator settingsActionCreator)
            : base(applicationStore)
        {
            // A null creator fails at construction rather than on the first toggle.
            this.settingsActionCreator = settingsActionCreator ?? throw new ArgumentNullException(nameof(settingsActionCreator));

            ApplicationStore.DistinctUntilChanged(state => state.SettingsState.UseMapToLocate)
                .Subscribe(state =>
                {
                    // A setting not read yet shows the switch off.
                    isMapUsedToLocate = state.SettingsState.UseMapToLocate?.Value ?? false;
                    OnPropertyChanged(nameof(IsMapUsedToLocate));
                });
        }

        /// <summary>
        /// Setting it, from the switch or the tap, saves the setting.
        /// </summary>
        public bool IsMapUsedToLocate
        {
            get => isMapUsedToLocate;
            set
            {
                // Returning on an equal value stops a binding that sets the same value from saving
                // it again.
                if (value == isMapUsedToLocate)
                {
                    return;
                }

                isMapUsedToLocate = value;
                OnPropertyChanged();
                ApplicationStore.Dispatch(settingsActionCreator.WriteSetting("UseMapToLocate", value));
            }
        }

        /// <summary>
        /// Goes through the setter, so a tap saves just as the switch does.
        /// </summary>
        public ICommand UseMapToLocateTappedCommand => new Command(() => IsMapUsedToLocate = !IsMapUsedToLocate);

        public ICommand GoToKeepMeInformPageCommand => new Command(() =>
            ApplicationStore.Dispatch(new GoToPageAction(PageName.KeepMeInformedPage.ToString())));

        public ICommand GoToPrivateConfigurationCommand => new Command(() =>
            ApplicationStore.Dispatch(new GoToPageAction(PageName.PrivateConfiguration.ToString())));
    }
}
