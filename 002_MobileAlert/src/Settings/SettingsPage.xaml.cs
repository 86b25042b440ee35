/*
 * Code-behind for a Xamarin.Forms settings page whose XAML is compiled at build time.
 */
namespace MobileAlert.Settings
{
    using global::Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage
    {
        public SettingsPage()
        {
            // Builds the content declared in the page's XAML, which does not exist before this
            // call.
            this.InitializeComponent();
        }
    }
}
