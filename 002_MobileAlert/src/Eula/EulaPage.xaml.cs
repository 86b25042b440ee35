/*
 * Backs a Xamarin.Forms page whose content comes entirely from its build-time-compiled XAML.
 */
using MobileAlert.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileAlert.Eula
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EulaPage : ContentPage
    {
        public EulaPage()
        {
            // Builds the XAML element tree, so named elements are unset before this call.
            InitializeComponent();
        }
    }
}
