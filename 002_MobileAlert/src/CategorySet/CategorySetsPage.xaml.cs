/*
 * Code-behind for a compiled XAML content view; constructing it only loads its markup.
 */
using MobileAlert.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileAlert.CategorySet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategorySetsPage : ContentView
    {
        public CategorySetsPage()
        {
            // Builds the XAML-defined child elements; without it the view stays empty.
            InitializeComponent();
        }
    }
}
