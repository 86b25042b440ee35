/*
 * Shows the private configuration tokens held in the application store and turns the page's
 * commands into store actions. The constructor subscribes to the store, and each new Tokens
 * sequence replaces Items with a fresh collection for the bound view. Adding dispatches navigation
 * to the add-token page. Deleting keeps the chosen token in a field, asks for confirmation, and
 * dispatches its removal only on confirm; the reducer's new Tokens sequence then comes back
 * through the same subscription.
 */
using Core.Navigation;
using Core.Notification;
using Core.Redux;
using Core.Ui.Base;
using MobileAlert.Common;
using MobileAlert.Navigation;
using MobileAlert.PrivateConfiguration.Actions;
using MobileAlert.Resx;
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileAlert.PrivateConfiguration
{
    public class PrivateConfigurationModel : BaseViewModel<IApplicationState>
    {
        private readonly INotificationService notificationService;
        /// <summary>
        /// Set by DeleteTokenCommand and read by RemoveConfiguration once the dialog is confirmed;
        /// if delete is triggered again before confirming, the latest token is the one removed.
        /// </summary>
        private PrivateConfigurationToken configurationToken;
        private ObservableCollection<PrivateConfigurationToken> items;

        public ObservableCollection<PrivateConfigurationToken> Items
        {
            get => items;
            set
            {
                items = value;
                // The subscription replaces Items rather than editing it, so this notification is
                // what makes the view pick up changes.
                OnPropertyChanged(nameof(Items));
            }
        }

        public ICommand AddTokenCommand { get; private set; }

        public ICommand DeleteTokenCommand => new Command<PrivateConfigurationToken>((token) => {
            configurationToken = token;
            RemoveConfirmation();
        });

        public PrivateConfigurationModel(IStore<IApplicationState> applicationStore, INotificationService notificationService) : base(applicationStore)
        {
            AddTokenCommand = new Command(GoToAddTokenPage);
            this.notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));

            // Compares by reference, so a new Tokens sequence from the reducer refreshes the list,
            // while actions that return the same state do not.
            ApplicationStore.DistinctUntilChanged(state => state.PrivateConfigurationStoreState.Tokens).Subscribe(state => {
                var privateConfigurationTokens = state.PrivateConfigurationStoreState.Tokens;

                // A null Tokens sequence, such as a state with no tokens yet, shows as an empty
                // list rather than null.
                if (privateConfigurationTokens == null)
                {
                    Items = new ObservableCollection<PrivateConfigurationToken>();
                    return;
                }

                Items = new ObservableCollection<PrivateConfigurationToken>(privateConfigurationTokens);
            });
        }

        void RemoveConfirmation()
        {
            notificationService.ShowSubmitDialog(
                AppResource.deleteConfigurationQuestion,
                                     AppResource.deleteConfiguration,
                                                                 successCallback: () =>
                                                                     {
                                                                         // Only confirmation dispatches the removal; the
                                                                         // failure callback is empty, so cancelling leaves
                                                                         // the store unchanged.
                                                                         RemoveConfiguration();
                                                                     },
                                                                     failureCallback: () => { },
                                                                         AppResource.removeButtonTitle, AppResource.cancelLabel);
        }

        void RemoveConfiguration()
        {
            ApplicationStore.Dispatch(new RemovePrivateConfigurationTokenAction(configurationToken));
        }

        private void GoToAddTokenPage()
        {
            ApplicationStore.Dispatch(new GoToPageAction(PageName.AddNewTokenPage.ToString()));
        }
    }
}
