/*
 * View model for the EULA and privacy-policy acceptance screen. On construction it reads the
 * stored EulaState, and it counts each document as accepted only when the stored version matches
 * the current resource version. The accept commands write a new EulaState through the settings
 * action creator and go to the main page once both documents are accepted. Accepting only the EULA
 * reveals the privacy policy instead. The busy flag starts true and follows the web view's load
 * commands.
 */
using Core.Navigation;
using Core.Redux;
using Core.Ui.Base;
using MobileAlert.Common;
using MobileAlert.Navigation;
using MobileAlert.Settings;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileAlert.Eula
{
    public class EulaViewModel : BaseViewModel<IApplicationState>
    {
        private bool isEulaAccepted;
        private bool isPrivacyPolicyAccepted;
        private bool isPrivacyPolicyShown = false;

        private ISettingsActionCreator SettingsActionCreator { get; }

        public EulaViewModel(
            IStore<IApplicationState> applicationStore,
            ISettingsActionCreator settingsActionCreator)
        {
            ApplicationStore = applicationStore ?? throw new ArgumentNullException(nameof(applicationStore));
            SettingsActionCreator = settingsActionCreator ?? throw new ArgumentNullException(nameof(settingsActionCreator));

            // A stored acceptance counts only if its version equals the current one, so a new
            // document version requires acceptance again; a null version means no choice was
            // stored.
            if (ApplicationStore.GetState().SettingsState.Eula.Value.EulaVersion != null)
            {
                IsEulaAccepted = ApplicationStore.GetState().SettingsState.Eula.Value.EulaVersion.Equals(Resx.Common.eulaVersion)
                ? ApplicationStore.GetState().SettingsState.Eula.Value.IsEulaAccepted
                : false;
            }
            else
            {
                IsEulaAccepted = false;
            }

            if (ApplicationStore.GetState().SettingsState.Eula.Value.PrivacyPolicyVersion != null)
            {
                IsPrivacyPolicyAccepted = ApplicationStore.GetState().SettingsState.Eula.Value.PrivacyPolicyVersion.Equals(Resx.Common.privacyPolicyVersion)
                ? ApplicationStore.GetState().SettingsState.Eula.Value.IsPrivacyPolicyAccepted
                : false;
            }
            else
            {
                IsPrivacyPolicyAccepted = false;
            }

            // Reads the fields just assigned: the policy is shown when the EULA is accepted but
            // the policy is not, so EULA true and policy false gives true.
            IsPrivacyPolicyShown = !isPrivacyPolicyAccepted && isEulaAccepted;

            // Stays busy until the web view reports, through WebViewLoadedCommand, that the page
            // has loaded.
            IsBusy = true;
        }

        public ICommand AcceptEulaCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Keeps the current privacy-policy flag, so accepting the EULA does not mark
                    // the policy accepted; both versions are written as the current ones.
                    var eulaState = new EulaState(true, Resx.Common.eulaVersion, Resx.Common.privacyPolicyVersion, IsPrivacyPolicyAccepted);

                    ApplicationStore.Dispatch(SettingsActionCreator.WriteSetting("Eula", eulaState));

                    IsEulaAccepted = true;

                    // The view model goes to the main page only when both documents are accepted;
                    // otherwise the privacy policy is shown next.
                    if (IsPrivacyPolicyAccepted)
                    {
                        IsPrivacyPolicyShown = false;

                        ApplicationStore.Dispatch(new GoToRootAction(PageName.MainPage.ToString()));
                    }
                    else
                    {
                        IsPrivacyPolicyShown = true;
                    }
                });
            }
        }

        public ICommand AcceptPrivacyPolicyCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Records both documents as accepted with the current versions, because this
                    // step is reached after the EULA step.
                    var eulaState = new EulaState(true, Resx.Common.eulaVersion, Resx.Common.privacyPolicyVersion, true);

                    IsPrivacyPolicyAccepted = true;

                    ApplicationStore.Dispatch(SettingsActionCreator.WriteSetting("Eula", eulaState));

                    ApplicationStore.Dispatch(new GoToRootAction(PageName.MainPage.ToString()));
                });
            }
        }

        public ICommand WebViewLoadedCommand => new Command(() =>
        {
            IsBusy = false;
        });

        public ICommand WebViewLoadingCommand => new Command(() =>
        {
            IsBusy = true;
        });

        public bool IsEulaAccepted
        {
            get
            {
                return isEulaAccepted;
            }
            set
            {
                isEulaAccepted = value;
                OnPropertyChanged(nameof(IsEulaAccepted));
            }
        }

        /// <summary>
        /// Unlike the other two flags, this setter raises no change notification, so bindings to it
        /// are not refreshed when it changes.
        /// </summary>
        public bool IsPrivacyPolicyAccepted
        {
            get
            {
                return isPrivacyPolicyAccepted;
            }
            set
            {
                isPrivacyPolicyAccepted = value;
            }
        }

        public bool IsPrivacyPolicyShown
        {
            get
            {
                return isPrivacyPolicyShown;
            }
            set
            {
                isPrivacyPolicyShown = value;
                OnPropertyChanged(nameof(IsPrivacyPolicyShown));
            }
        }

        public string EulaHtml => GetHtmlWithColors(Resx.Common.eulaHtml);

        public string PrivacyPolicyHtml => GetHtmlWithColors(Resx.Common.privacyPolicyHtml);

        /// <summary>
        /// Treats the resource HTML as a format string: {0} receives the page background colour and
        /// {1} the text colour, each in hex, so literal braces in that HTML must be doubled.
        /// </summary>
        private string GetHtmlWithColors(string value)
        {
            var backgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["PageBackgroundColor"];
            var hexBackgroundColor = ConvertRgbaColorToHexColor(backgroundColor);

            var textColor = (Color)Xamarin.Forms.Application.Current.Resources["TextColor"];
            var hexTextColor = ConvertRgbaColorToHexColor(textColor);

            return string.Format(value, hexBackgroundColor, hexTextColor);
        }

        /// <summary>
        /// Scales each 0–1 channel to 0–255 by truncation and prints two hex digits per channel in
        /// R, G, B, A order; for example R=1, G=0.5, B=0, A=1 gives #FF7F00FF.
        /// </summary>
        private string ConvertRgbaColorToHexColor(Xamarin.Forms.Color value)
        {
            int r = (int)(value.R * 255);
            int g = (int)(value.G * 255);
            int b = (int)(value.B * 255);
            int a = (int)(value.A * 255);

            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", r, g, b, a);
        }
    }
}
