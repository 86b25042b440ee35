/*
 * Backs the keep-me-informed settings screen. It mirrors settings from the application store into
 * bindable properties through store subscriptions, and turns user actions into dispatched store
 * actions. Turning the feature on writes the setting at once, while turning it off first asks for
 * confirmation and then dispatches deletion of the full phone number. Leaving the screen with the
 * feature on requires a valid phone number, prefix and country, then writes only the values that
 * differ from the store before navigating back. Settings writes go through one helper that reports
 * a thrown exception as an error and returns to the root page.
 */
using System;
using MobileAlert.Common;
using MobileAlert.Resx;
using Xamarin.Forms;
using System.Linq;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Windows.Input;
using Core.Util;
using Core.Ui.Base;
using Core.Toasts;
using Core.Navigation;
using Core.Redux;
using MobileAlert.Error;
using MobileAlert.Incident;
using MobileAlert.Navigation;

namespace MobileAlert.Settings
{
    public class KeepMeInformedSettingsViewModel : BaseViewModel<IApplicationState>
    {
        private readonly ISettingsActionCreator settingsActionCreator;
        private readonly IDeletePhoneNumberActionCreator deletePhoneNumberActionCreator;
        private readonly IToastMessagesService toastMessagesService;

        private bool keepMeInformed;
        private bool keepMeInformedIsToggled;
        private string callPrefix;
        private bool countryValidationResult;
        private string country = "";
        private string phoneNumber;
        private bool phoneNumberValidationResult;
        /// <summary>
        /// Maps country name to phone code. It is filled once in the constructor and used to look
        /// up a country by prefix.
        /// </summary>
        private readonly Dictionary<string, int> countriesDictionary = new Dictionary<string, int>();

        public KeepMeInformedSettingsViewModel(ISettingsActionCreator settingsActionCreator,
            IStore<IApplicationState> applicationStore,
            IDeletePhoneNumberActionCreator deletePhoneNumberActionCreator,
            IToastMessagesService toastMessagesService)
            : base(applicationStore)
        {
            this.settingsActionCreator = settingsActionCreator ?? throw new ArgumentNullException(nameof(settingsActionCreator));
            this.deletePhoneNumberActionCreator = deletePhoneNumberActionCreator ?? throw new ArgumentNullException(nameof(deletePhoneNumberActionCreator));
            this.toastMessagesService = toastMessagesService ?? throw new ArgumentNullException(nameof(toastMessagesService));

            // Both start valid so the page shows no validation errors until the first back attempt
            // runs Validate.
            PhoneNumberValidationResult = true;
            CountryValidationResult = true;

            // Every change of delete status maps to the busy flag, so the spinner runs only while
            // Deleting; an Error also raises a long toast with the delete error text.
            ApplicationStore
                .DistinctUntilChanged(state => state.SettingsState.DeletingPhoneNumberStatus)
                .Subscribe(state =>
                {
                    if (state.SettingsState.DeletingPhoneNumberStatus == StatusName.Error)
                    {
                        toastMessagesService.ShowLongAlert(AppResource.keepMeInformedDataDeleteError);
                    }

                    IsBusy = state.SettingsState.DeletingPhoneNumberStatus == StatusName.Deleting;
                });

            ApplicationStore
                .DistinctUntilChanged(state => state.SettingsState.KeepMeInformed)
                .Subscribe(state =>
                {
                    // The guard keeps the setter from running when the value already matches. When
                    // the value differs, the setter also dispatches a write of the store's value
                    // through SaveSetting.
                    if (KeepMeInformed != state.SettingsState.KeepMeInformed.Value)
                    {
                        KeepMeInformed = state.SettingsState.KeepMeInformed.Value;
                    }
                    // Always mirrors the store value, even when KeepMeInformed did not change; the
                    // tap handler uses this flag to choose between enabling and asking to disable.
                    KeepMeInformedIsToggled = state.SettingsState.KeepMeInformed.Value;
                });

            ApplicationStore
                .DistinctUntilChanged(state => state.SettingsState.PhoneCode)
                .Subscribe(state =>
                {
                    CallPrefix = state.SettingsState.PhoneCode.Value;
                });

            ApplicationStore
                .DistinctUntilChanged(state => state.SettingsState.PhoneNumber)
                .Subscribe(state =>
                {
                    PhoneNumber = state.SettingsState.PhoneNumber.Value;
                });

            ApplicationStore
                .DistinctUntilChanged(state => state.SettingsState.Country)
                .Subscribe(state =>
                {
                    var stateCountry = state.SettingsState.Country.Value;
                    // The Country setter ignores null, so a missing country is turned into an
                    // empty string to replace the previous one.
                    Country = stateCountry ?? string.Empty;
                });

            // Reads the countries list once from the current state, so later changes to that list
            // do not reach the dictionary.
            PrepareCountriesDictionary();
        }

        /// <summary>
        /// Each read of these command properties builds a new Command instance.
        /// </summary>
        public ICommand OnCountryEntryFocusedCommand => new Command(OnCountryEntryFocused);
        public ICommand KeepMeInformedSectionTappedCommand => new Command(OnKeepMeInformedSectionTappedCommand);

        public override ICommand GoBackCommand => new Command(GoBackFun);

        public bool KeepMeInformed
        {
            get => keepMeInformed;
            set
            {
                if (keepMeInformed == value)
                {
                    return;
                }
                keepMeInformed = value;
                // Persists immediately on every real change, whether it comes from the switch or
                // from the store subscription.
                SaveSetting(nameof(KeepMeInformed), keepMeInformed);
                OnPropertyChanged(nameof(KeepMeInformed));
            }
        }

        public bool KeepMeInformedIsToggled
        {
            get => keepMeInformedIsToggled;
            set
            {
                keepMeInformedIsToggled = value;
                OnPropertyChanged(nameof(KeepMeInformedIsToggled));
            }
        }

        public string CallPrefix
        {
            get => callPrefix;
            set
            {
                callPrefix = value;
                OnPropertyChanged(nameof(CallPrefix));

                if (Country == null)
                {
                    Country = TryGetCountryByCallPrefix(callPrefix);
                }
            }
        }

        public string Country
        {
            get => country;
            set
            {
                // Null and unchanged values are dropped without raising PropertyChanged.
                if (value == null || value == country)
                {
                    return;
                }

                country = value;
                OnPropertyChanged(nameof(Country));
            }
        }

        public bool CountryValidationResult
        {
            get => countryValidationResult;
            set
            {
                countryValidationResult = value;
                OnPropertyChanged(nameof(CountryValidationResult));
            }
        }

        public string PhoneNumber
        {
            get => phoneNumber;
            set
            {
                phoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
            }
        }

        public bool PhoneNumberValidationResult
        {
            get => phoneNumberValidationResult;
            set
            {
                phoneNumberValidationResult = value;
                OnPropertyChanged(nameof(PhoneNumberValidationResult));
            }
        }

        private void PrepareCountriesDictionary()
        {
            // Entries or names that are null are skipped; Dictionary.Add throws ArgumentException
            // if two countries share a name.
            foreach (var country in ApplicationStore.GetState().DeviceDataState.CountriesList)
            {
                if (country?.Name != null)
                    countriesDictionary.Add(country.Name, country.PhoneCode);
            }
        }

        private string TryGetCountryByCallPrefix(string prefix)
        {
            var callPrefixInt = 0;
            // On a non-numeric or empty prefix TryParse leaves 0, so the lookup runs for code 0.
            int.TryParse(prefix, out callPrefixInt);

            if (countriesDictionary.ContainsValue(callPrefixInt))
            {
                // Several countries may share a code, and the first pair the enumeration yields
                // wins. For example, prefix "48" parses to 48 and returns the name stored with
                // code 48, or an empty string when no country has that code.
                var country = countriesDictionary.FirstOrDefault(x => x.Value == callPrefixInt);

                if (country.Key != null)
                {
                    return country.Key;
                }
            }

            return string.Empty;
        }

        private void GoBackFun()
        {
            // With the feature off, nothing is validated or saved before navigating back. With it
            // on, a failed validation keeps the user on the page with the error flags set.
            if (KeepMeInformed)
            {
                if (Validate())
                {
                    SaveAllKeepMeInformedSection();
                    ApplicationStore.Dispatch(new GoBackAction());
                }
            }
            else { ApplicationStore.Dispatch(new GoBackAction()); }
        }

        private bool Validate()
        {
            // Both flags are assigned before the combined result is taken, so both error states
            // refresh on every call; a phone number also needs a non-empty prefix to count as
            // valid.
            PhoneNumberValidationResult = ValidationHelper.IsNumberValid(phoneNumber) && !string.IsNullOrEmpty(CallPrefix);
            CountryValidationResult = !string.IsNullOrEmpty(Country);
            return PhoneNumberValidationResult && CountryValidationResult;
        }

        private void SaveAllKeepMeInformedSection()
        {
            var settingsState = ApplicationStore.GetState().SettingsState;

            // Each value is compared with the current store snapshot and written only when it
            // differs, which limits the dispatched writes.
            if (settingsState.KeepMeInformed.Value != keepMeInformed)
            {
                SaveSetting(nameof(KeepMeInformed), keepMeInformed);
            }

            if (settingsState.PhoneNumber.Value != phoneNumber)
            {
                SaveSetting(nameof(PhoneNumber), phoneNumber);
            }

            if (settingsState.Country.Value != country)
            {
                SaveSetting(nameof(Country), country);
            }

            if (settingsState.PhoneCode.Value != callPrefix)
            {
                // No property is named PhoneCode, so the key is passed as a literal to match the
                // store field.
                SaveSetting("PhoneCode", callPrefix);
            }
        }

        private void SaveSetting(string settingKey, object settingValue)
        {
            try
            {
                // The value is passed as object, so one helper serves booleans and strings alike.
                ApplicationStore.Dispatch(settingsActionCreator.WriteSetting<object>(settingKey, settingValue));
            }
            catch (Exception ex)
            {
                // An exception thrown during dispatch is recorded as a new error, and navigation
                // pops back to the root page.
                ApplicationStore.Dispatch(new SetNewErrorAction("SettingsActionCreator", ex));
                ApplicationStore.Dispatch(new PopToRootAction());
            }
        }

        /// <summary>
        /// When the country entry gains focus, focus is removed from it if the parameter is an
        /// Entry, and the country picker page opens instead of letting the user type.
        /// </summary>
        void OnCountryEntryFocused(object param)
        {
            (param as Entry)?.Unfocus();
            ApplicationStore.Dispatch(new GoToPageAction(PageName.ChooseCountryPage.ToString(), null));
        }

        /// <summary>
        /// Because this is async void, exceptions raised here are not returned to the command
        /// caller.
        /// </summary>
        async void OnKeepMeInformedSectionTappedCommand(object sender)
        {
            // Enabling needs no confirmation: both flags are set locally, and the KeepMeInformed
            // setter dispatches the save.
            if (!KeepMeInformedIsToggled)
            {
                KeepMeInformed = true;
                KeepMeInformedIsToggled = true;
                return;
            }

            var areYouSureAnswer = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
            AppResource.keepMeInformedDisableConfirmationTitle,
            AppResource.keepMeInformedDisableConfirmationMessage, 
            AppResource.keepMeInformedDisableConfirmationYesButton,
            AppResource.keepMeInformedDisableConfirmationNoButton);

            // Declining the dialog leaves every setting unchanged.
            if (areYouSureAnswer)
            {
                // Builds the number in international form; for example, prefix "48" and number
                // "123456789" give "+48123456789".
                var fullPhoneNumberToDelete = $"+{CallPrefix}{PhoneNumber}";

                // The busy flag and any error toast come from the constructor's subscription to
                // the delete status.
                await ApplicationStore.Dispatch(deletePhoneNumberActionCreator.DeletePhoneNumber(fullPhoneNumberToDelete));
            }
        }
    }
}
