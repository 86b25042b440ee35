/*
 * Code-behind for a Xamarin.Forms page that forwards the country entry's focus event to its view
 * model command, passing the focused control along.
 */
using Core.Ui.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileAlert.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KeepMeInformedSettingsView : FadeableContentPage
    {
        public KeepMeInformedSettingsView()
        {
            this.InitializeComponent();
        }

        public void OnCountryEntryFocused(object sender, System.EventArgs args)
        {
            // A missing or differently typed binding context makes this null, and the event is
            // then ignored.
            var vm = this.BindingContext as KeepMeInformedSettingsViewModel;

            if (vm != null)
            {
                vm.OnCountryEntryFocusedCommand.Execute(sender);
            }
        }
    }
}
