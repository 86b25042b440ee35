/*
 * Code-behind for a slide-out menu view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileAlert.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Menu : SlideOverKit.SlideMenuView
    {
        public Menu()
        {
            // Builds the XAML-declared content; without this call the menu would show nothing.
            InitializeComponent();
        }
    }
}
