/*
 * Code-behind for a XAML page deriving from FadeableContentPage; its constructor only builds the
 * XAML-defined content.
 */
using Core.Ui.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileAlert.PrivateConfiguration.AddNewTokenPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddNewTokenPage : FadeableContentPage
    {
        public AddNewTokenPage()
        {
            // Loads the compiled XAML, so named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
