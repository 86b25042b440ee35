/*
 * Code-behind for a page that hands a tapped remove image's token to the view model's delete
 * command and clears list selection after each tap.
 */
namespace MobileAlert.PrivateConfiguration
{
    using Core.Ui.Base;
    using FFImageLoading.Forms;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateConfiguration : FadeableContentPage
    {
        public PrivateConfiguration()
        {
            this.InitializeComponent();
        }

        private void RemoveTokenClicked(object sender, EventArgs e)
        {
            // The image inherits its row's binding context, so this yields the token shown in the
            // tapped row.
            var item = (sender as CachedImage).BindingContext as PrivateConfigurationToken;
            var viewModel = this.BindingContext as PrivateConfigurationModel;
            viewModel.DeleteTokenCommand.Execute(item);
        }

        private void HandleItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection removes the row highlight.
            if (e.Item == null)
            {
                return;
            }

            ((ListView)sender).SelectedItem = null;
        }
    }
}
