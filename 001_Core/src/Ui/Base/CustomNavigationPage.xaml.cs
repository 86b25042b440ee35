/*
 * Navigation page compiled from XAML. The two-argument constructor wraps a root page and stores
 * the given name in PageName. The parameterless constructor leaves PageName null.
 */
using Core.Navigation;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Core.Ui.Base
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomNavigationPage : NavigationPage
    {
        public string PageName { get; private set; }

        public CustomNavigationPage()
        {
            InitializeComponent();
        }

        public CustomNavigationPage(Page root, string pageName) : base(root)
        {
            PageName = pageName;
            InitializeComponent();
        }
    }
}
