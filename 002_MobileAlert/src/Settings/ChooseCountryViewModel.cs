/*
 * Keeps a searchable list of countries and saves the one the user picks as the Country and
 * PhoneCode settings. The constructor copies the store's device-data country list into an
 * observable collection and keeps a frozen copy of it. Each search rebuilds the visible collection
 * from that copy. Picking an item dispatches setting writes through the store, then navigates
 * back; a failed write records an error and pops to the root page.
 */
using MobileAlert.Common;
using MobileAlert.DeviceData;
using MobileAlert.Error;
using Xamarin.Forms;

namespace MobileAlert.Settings
{
    using Core.Navigation;
    using Core.Redux;
    using Core.Ui.Base;
    using System;
    using System.Collections.Immutable;
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    public class ChooseCountryViewModel : BaseViewModel<IApplicationState>
    {
        private readonly ISettingsActionCreator settingsActionCreator;
        /// <summary>
        /// Unfiltered source for every search, because CountriesList itself is cleared and refilled
        /// in place.
        /// </summary>
        private ImmutableList<Country> immutableCountryList;
        private ObservableCollection<Country> countriesList;
        private string searchingCountry;

        public ChooseCountryViewModel(ISettingsActionCreator settingsActionCreator, IStore<IApplicationState> applicationStore)
            : base(applicationStore)
        {
            this.settingsActionCreator = settingsActionCreator ?? throw new ArgumentNullException(nameof(settingsActionCreator));
            this.CountriesList = this.PrepareObservaleCountriesList();
            // Must run after CountriesList is assigned, since the frozen copy is taken from it.
            this.immutableCountryList = ImmutableList.ToImmutableList(this.CountriesList);
        }

        /// <summary>
        /// A new Command is built on each read of this property.
        /// </summary>
        public ICommand CountryListViewItemSelectedCommand => new Command(param => this.CountryListViewItemSelected(param));

        public ObservableCollection<Country> CountriesList
        {
            get => this.countriesList;
            set
            {
                // Null is ignored and the same reference raises no change notification.
                if (value == null || value == this.countriesList)
                {
                    return;
                }

                this.countriesList = value;
                this.OnPropertyChanged(nameof(this.CountriesList));
            }
        }

        public string SearchingCountry
        {
            get => this.searchingCountry;
            set
            {
                this.searchingCountry = value;
                // Null is searched as an empty string, which matches every country.
                this.UpdateVisibleCountryList(this.searchingCountry ?? string.Empty);
                this.OnPropertyChanged(nameof(this.SearchingCountry));
                this.CountriesList = this.countriesList;
            }
        }

        private void UpdateVisibleCountryList(string strToFind)
        {
            // Filtering edits the bound collection in place, so bound lists see removals and
            // additions.
            this.CountriesList.Clear();
            foreach (var country in this.immutableCountryList)
            {
                // The length check stops Substring from throwing on names shorter than the search.
                // For example, "ge" keeps "Germany" but not "Nigeria", because only the start of
                // the name is compared, ignoring case.
                if (strToFind.Length <= country.Name.Length
                    && country.Name.ToLower().Substring(0, strToFind.Length).Equals(strToFind.ToLower()))
                {
                    this.CountriesList.Add(country);
                }
            }
        }

        private ObservableCollection<Country> PrepareObservaleCountriesList()
        {
            return new ObservableCollection<Country>(this.ApplicationStore.GetState().DeviceDataState.CountriesList);
        }

        private void CountryListViewItemSelected(object param)
        {
            var listView = param as ListView;
            if (listView != null)
            {
                var selectedItem = listView.SelectedItem as Country;
                // Each setting is written only when it differs from the stored value.
                if (this.ApplicationStore.GetState().SettingsState.Country.Value != selectedItem.Name)
                {
                    this.SaveSetting("Country", selectedItem.Name);
                }

                if (this.ApplicationStore.GetState().SettingsState.PhoneCode.Value != selectedItem.PhoneCode.ToString())
                {
                    this.SaveSetting("PhoneCode", selectedItem.PhoneCode.ToString());
                }
                this.GoBackCommand?.Execute(null);
            }
        }

        private void SaveSetting(string settingKey, string settingValue)
        {
            try
            {
                this.ApplicationStore.Dispatch(this.settingsActionCreator.WriteSetting(settingKey, settingValue));
            }
            catch (Exception ex)
            {
                // The error is tagged with the action creator's class name.
                this.ApplicationStore.Dispatch(new SetNewErrorAction(nameof(SettingsActionCreator), ex));
                this.ApplicationStore.Dispatch(new PopToRootAction());
            }
        }
    }
}
