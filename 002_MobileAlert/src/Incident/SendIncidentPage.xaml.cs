/*
 * Code-behind for a Xamarin.Forms page whose layout comes from build-time-compiled XAML.
 */
using Core.Ui.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileAlert.Incident
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendIncidentPage : NavigatableContentPage
    {
        public SendIncidentPage()
        {
            // Creates the controls declared in the XAML; they are unavailable before this call.
            InitializeComponent();
        }
    }
}
