/*
 * Backs the page that shows a category set's privacy policy in a web view and records the user's
 * acceptance. The model starts busy until WebViewLoadedCommand reports the policy as loaded.
 * AcceptPrivacyPolicyCommand then dispatches an acceptation built from the timestamp, uri,
 * category-set name and current time. It reads the store and dispatches navigation either to the
 * map-locating page or to the incident-sending page.
 */
using System;
using System.Windows.Input;
using Core.Location;
using Core.Navigation;
using Core.Redux;
using Core.Ui.Base;
using MobileAlert.CategorySetPrivacyPolicy.Actions;
using MobileAlert.CategorySetPrivacyPolicy.Store;
using MobileAlert.Common;
using MobileAlert.Navigation;
using MobileAlert.Settings;
using Xamarin.Forms;
using Page = Xamarin.Forms.Page;

namespace MobileAlert.CategorySetPrivacyPolicy.Page
{
    public class CategorySetPrivacyPolicyPageModel : BaseViewModel<IApplicationState>
    {
        protected IStore<IApplicationState> ApplicationStore;
        /// <summary>
        /// Largest GeoLocation.Accuracy value that still lets acceptance skip the map; any larger
        /// value sends the user to LocateOnMapPage.
        /// </summary>
        readonly double accuracyThreshold = 1000.0;
        private readonly string categorySetName;
        bool isPrivacyPolicyLoaded;
        string uri;
        string timestamp;

        public CategorySetPrivacyPolicyPageModel(IStore<IApplicationState> applicationStore, string categorySetName, string uri, string timestamp) : base(applicationStore)
        {
            ApplicationStore = applicationStore ?? throw new ArgumentNullException(nameof(applicationStore));
            IsBusy = true;
            IsPrivacyPolicyLoaded = false;
            this.categorySetName = categorySetName;
            Timestamp = timestamp;
            Uri = uri;          
        }

        public ICommand WebViewLoadedCommand
        {
            get 
            {
                // A new Command is built on every get; running it ends the busy state set in the
                // constructor and marks the policy as loaded.
                return new Command(() =>
                {
                    IsPrivacyPolicyLoaded = true;
                    IsBusy = false;
                });
            }
        }

        public ICommand AcceptPrivacyPolicyCommand
        {
            get
            {
                return new Command(AcceptPrivacyPolicy);
            }
        }

        private void AcceptPrivacyPolicy()
        {       
            // DateTime.Now gives the device's local time, not UTC, as the moment of acceptance.
            var acceptation = new CategorySetPrivacyPolicyAcceptation(Timestamp, Uri, categorySetName, DateTime.Now);
            ApplicationStore.Dispatch(new CategorySetPrivacyPolicyAcceptedAction(acceptation));

            IApplicationState applicationState = ApplicationStore.GetState();

            // Value is read without null checks, so SettingsState and UseMapToLocate must already
            // be present in the state.
            var useMapToLocateSetting = applicationState.SettingsState.UseMapToLocate.Value;
            GeoLocation lastLocation = applicationState.LocationState.Value;

            // The null check comes before Accuracy, so a missing location never reaches the
            // comparison. Example: Accuracy 1500 exceeds 1000 and goes to LocateOnMapPage, while
            // Accuracy 800 with the map setting off goes to SendIncidentPage.
            var goToLocatePage = useMapToLocateSetting || lastLocation == null || lastLocation.Accuracy > accuracyThreshold;
            ApplicationStore.Dispatch(goToLocatePage ? new GoToPageAction(PageName.LocateOnMapPage.ToString()) : new GoToPageAction(PageName.SendIncidentPage.ToString()));
        }

        public bool IsPrivacyPolicyLoaded
        {
            get
            {
                return isPrivacyPolicyLoaded;
            }

            set
            {
                isPrivacyPolicyLoaded = value;
                OnPropertyChanged(nameof(IsPrivacyPolicyLoaded));
            }
        }

        public string Uri
        {
            get
            {
                return uri;
            }

            set
            {
                uri = value;
                OnPropertyChanged(nameof(Uri));
            }
        }

        public string Timestamp
        {
            get
            {
                return timestamp;
            }

            set
            {
                timestamp = value;
                OnPropertyChanged(nameof(Timestamp));
            }
        }
    }
}
