/*
 * Backs the info page with the app version, platform flags, commands that dispatch navigation to
 * web pages, and the accepted privacy policies mirrored from the store. A subscription copies the
 * acceptations whenever the privacy-policy slice of the state changes. It then raises change
 * notices for the list, its visibility and its height together.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;
using Core.Navigation;
using Core.Redux;
using Core.Ui.Base;
using MobileAlert.CategorySetPrivacyPolicy.Store;
using MobileAlert.Common;
using MobileAlert.Navigation;
using MobileAlert.Resx;
using MobileAlert.Web;
using Xamarin.Forms;

namespace MobileAlert.Info
{
    /// <summary>
    /// The info page: app version, the web pages it links to and the accepted category-set
    /// privacy policies.
    /// </summary>
    public class InfoViewModel : BaseViewModel<IApplicationState>
    {
        /// <summary>
        /// Height of one row of the acceptations list, as InfoPage.xaml lays it out.
        /// </summary>
        private const int AcceptationRowHeight = 40;

        /// <summary>
        /// Kept as a materialized list so Any and Count read it without enumerating the store's
        /// sequence again.
        /// </summary>
        private IEnumerable<CategorySetPrivacyPolicyAcceptation> acceptations;

        public InfoViewModel(IStore<IApplicationState> applicationStore) : base(applicationStore)
        {
            // Only a changed slice goes through; a null slice gives null acceptations, which hides
            // the list and makes its height 0.
            ApplicationStore.DistinctUntilChanged(state => state.CategorySetPrivacyPolicyStoreState)
                .Subscribe(state => Acceptations = state.CategorySetPrivacyPolicyStoreState?.Acceptations);
        }

        public string AppVersion => Resx.Common.appVersion;

        public bool isAndroid => Device.RuntimePlatform == Device.Android;

        public bool isIos => Device.RuntimePlatform == Device.iOS;

        public IEnumerable<CategorySetPrivacyPolicyAcceptation> Acceptations
        {
            get => acceptations;
            private set
            {
                acceptations = value?.ToList();
                OnPropertyChanged();
                OnPropertyChanged(nameof(AcceptationsAreVisible));
                OnPropertyChanged(nameof(AcceptationsListHeight));
            }
        }

        public bool AcceptationsAreVisible => acceptations != null && acceptations.Any();

        /// <summary>
        /// Three acceptations give 3 × 40 = 120.
        /// </summary>
        public int AcceptationsListHeight => (acceptations?.Count() ?? 0) * AcceptationRowHeight;

        /// <summary>
        /// Each read of these command properties builds a new Command.
        /// </summary>
        public ICommand GoToEulaAndroidWebsiteCommand => GoToWebPage(Resx.Common.websiteEulaAndroid, AppResource.websiteEulaTitle);

        public ICommand GoToEulaIosWebsiteCommand => GoToWebPage(Resx.Common.websiteEulaIos, AppResource.websiteEulaTitle);

        public ICommand GoToMobileAlertWebsiteCommand => GoToWebPage(Resx.Common.websiteMobileAlert, AppResource.infoPageTitle);

        public ICommand GoToPrivacyPolicyWebsiteCommand => GoToWebPage(Resx.Common.websitePrivacyPolicy, AppResource.websiteTitlePrivacyPolicy);

        public ICommand GoToCreditsWebsiteCommand => GoToWebPage(Resx.Common.websiteCredits, AppResource.websiteCreditsTitle);

        /// <summary>
        /// The tapped acceptation is the parameter, and a null one throws when its Url is read. Its
        /// version is passed on, which the plain web-page commands don't do.
        /// </summary>
        public ICommand GoToCategorySetPrivacyPolicyCommand => new Command<CategorySetPrivacyPolicyAcceptation>(acceptation =>
            ApplicationStore.Dispatch(new GoToPageAction(PageName.CategorySetPrivacyPolicy.ToString(),
                new WebPageState(acceptation.Url, acceptation.Name, acceptation.Version))));

        private ICommand GoToWebPage(string uri, string title)
        {
            return new Command(() => ApplicationStore.Dispatch(new GoToPageAction(PageName.WebPage.ToString(), new WebPageState(uri, title))));
        }
    }
}
