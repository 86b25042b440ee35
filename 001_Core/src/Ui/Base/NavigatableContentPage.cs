/*
 * Base page that sends back presses to its binding context when that context implements
 * INavigatableViewModel.
 */
using Xamarin.Forms;

namespace Core.Ui.Base
{
    public class NavigatableContentPage : ContentPage
    {
        protected INavigatableViewModel NavigatableViewModel;

        public NavigatableContentPage()
        {
            // Runs on every binding-context change; a context of another type sets the field to
            // null, and back presses then do nothing.
            BindingContextChanged += (s, e) =>
            {
                NavigatableViewModel = BindingContext as INavigatableViewModel;
            };
        }

        public virtual bool OnNavigationBackButtonPressed()
        {
            NavigatableViewModel?.GoBackCommand.Execute(null);
            NavigatableViewModel?.OnBackCallbackCommand.Execute(null);
            return true;
        }

        /// <summary>
        /// Returning true marks the back press as handled, so Xamarin.Forms does not pop the page
        /// on its own.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            NavigatableViewModel?.GoBackCommand.Execute(null);
            NavigatableViewModel?.OnBackCallbackCommand.Execute(null);
            return true;
        }
    }
}
