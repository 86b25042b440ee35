/*
 * View model for a form that creates a private configuration token from a name and a value. Store
 * subscriptions push the stored name and value into the properties, and each setter notifies the
 * bound view. The add command turns the pair into a token with a fresh GUID id and dispatches it,
 * then clears the form and navigates back.
 */
using System.Reactive.Linq;
using System;
using System.Windows.Input;
using Core.Ui.Base;
using MobileAlert.Common;
using MobileAlert.PrivateConfiguration.Actions;
using Xamarin.Forms;
using Core.Redux;
using Core.Navigation;

namespace MobileAlert.PrivateConfiguration.AddNewTokenPage
{
    public class AddNewTokenPageViewModel : BaseViewModel<IApplicationState>
    {
        public AddNewTokenPageViewModel(IStore<IApplicationState> applicationStore) : base(applicationStore)
        {
            applicationStore
                .DistinctUntilChanged(state => state.PrivateConfigurationStoreState.TokenName)
                .Subscribe(state =>
                {
                    // A null stored name shows as empty text, and DistinctUntilChanged skips
                    // updates when only other parts of the state changed.
                    TokenName = state.PrivateConfigurationStoreState.TokenName ?? string.Empty;
                });

            applicationStore
                .DistinctUntilChanged(state => state.PrivateConfigurationStoreState.TokenValue)
                .Subscribe(state =>
                {
                    TokenValue = state.PrivateConfigurationStoreState.TokenValue ?? string.Empty;
                });
        }

        private string tokenName;

        public string TokenName
        {
            get
            { 
                return tokenName;
            }
            set
            {
                tokenName = value;

                OnPropertyChanged(nameof(TokenName));

                // The derived flag has no setter of its own, so every input change must announce
                // it too.
                OnPropertyChanged(nameof(IsNameAndValueProvided));
            }
        }

        private string tokenValue;

        public string TokenValue
        {
            get 
            { 
                return tokenValue;
            }
            set
            {
                tokenValue = value;

                OnPropertyChanged(nameof(TokenValue));

                OnPropertyChanged(nameof(IsNameAndValueProvided));
            }
        }

        public bool IsNameAndValueProvided => !string.IsNullOrEmpty(TokenName) && !string.IsNullOrEmpty(TokenValue);

        public ICommand AddNewTokenCommand => new Command(() =>
        {  
            // This guard repeats IsNameAndValueProvided so that a command fired while either field
            // is empty adds nothing.
            if (string.IsNullOrEmpty(TokenName) || string.IsNullOrEmpty(TokenValue))
            {
                return;
            }

            var privateConfigurationToken = new PrivateConfigurationToken(Guid.NewGuid().ToString(), tokenName, tokenValue);
            ApplicationStore.Dispatch(new AddPrivateConfigurationTokenAction(privateConfigurationToken));
            ClosePage();
        });

        private void ClearInput()
        {
            TokenName = string.Empty;

            TokenValue = string.Empty;
        }

        private void ClosePage()
        {
            // Clearing runs before the back navigation is dispatched, so the properties are
            // already empty when the page is left.
            ClearInput();

            ApplicationStore.Dispatch(new GoBackAction());
        }

        private void StayOnPage()
        {
            ClearInput();
        }
    }
}
