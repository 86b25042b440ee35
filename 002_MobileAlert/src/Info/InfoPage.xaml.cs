/*
 * Page that forwards list taps to its view model, passing each tapped acceptation to the command
 * that opens that category set's privacy policy.
 */
using Core.Ui.Base;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileAlert.CategorySetPrivacyPolicy.Store;
using MobileAlert.Resx;

namespace MobileAlert.Info
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPage : FadeableContentPage
    {
        public InfoPage()
        {
            InitializeComponent();
        }

        private void HandleItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps without an item are ignored.
            if (e.Item == null)
            {
                return;
            }

            // The list must hold only acceptations and the BindingContext must be an
            // InfoViewModel, or the cast or the command lookup throws.
            CategorySetPrivacyPolicyAcceptation acceptation = (CategorySetPrivacyPolicyAcceptation)e.Item;
            (BindingContext as InfoViewModel).GoToCategorySetPrivacyPolicyCommand.Execute(acceptation);
        }
    }
}
