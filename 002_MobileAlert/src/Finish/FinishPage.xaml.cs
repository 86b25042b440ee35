/*
 * Both back buttons on this page run the view model's pop-to-root command instead of stepping back
 * a single page.
 */
using Core.Ui.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace MobileAlert.Finish {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinishPage : NavigatableContentPage {
        public FinishPage() {
            InitializeComponent();
        }

         public override bool OnNavigationBackButtonPressed () {
            NavigatableViewModel?.PopToRootCommand.Execute ( null );
            return true;
        }

        //For Android devices
        protected override bool OnBackButtonPressed () {
            // Returning true marks the Android back press as handled, so the platform's default
            // pop does not also run.
            NavigatableViewModel?.PopToRootCommand.Execute ( null );
            return true;
        }
    }
}
