/*
 * Page code that loads its compiled XAML layout and forwards list item selection to the bound view
 * model's command.
 */
using Core.Ui.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileAlert.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChooseCountryPage : NavigatableContentPage
    {
        public ChooseCountryPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The command gets the sender rather than the selected item, and BindingContext must be a
        /// ChooseCountryViewModel.
        /// </summary>
        public void CountryListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (BindingContext as ChooseCountryViewModel).CountryListViewItemSelectedCommand.Execute(sender);
        }
    }
}
