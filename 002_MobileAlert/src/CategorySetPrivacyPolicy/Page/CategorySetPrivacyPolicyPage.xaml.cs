/*
 * Code-behind for a navigatable page whose layout is compiled from XAML and built in its
 * constructor.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Core.Ui.Base;
using MobileAlert.Resx;

namespace MobileAlert.CategorySetPrivacyPolicy.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategorySetPrivacyPolicyPage : NavigatableContentPage
    {
        public CategorySetPrivacyPolicyPage()
        {
            // Creates the elements declared in the page's XAML markup.
            InitializeComponent();
        }
    }
}
