/*
 * Root page that places a category-set page inside a full-size stack layout and carries a sliding
 * menu. The back button first closes the menu when it is open, otherwise it runs the bound view
 * model's back command. The title falls back to a fixed name whenever it is given null.
 */
using MobileAlert.CategorySet;
using SlideOverKit;
using Xamarin.Forms;
using Core.Ui.Base;

namespace MobileAlert.Main
{
    public class MainPage : MenuContainerPage, IRootPage
    {
        public MainPage(Menu menu, CategorySetsPage categorySetsPage)
        {
            SlideMenu = menu;

            InitializeLayout(categorySetsPage);
        }
        
        private void CustomerNameChanged(string customerName)
        {
            Title = customerName ?? "Mobile Alert";
        }

        private void InitializeLayout(CategorySetsPage categorySetsPage)
        {
            categorySetsPage.VerticalOptions = LayoutOptions.FillAndExpand;

            var rootLayout = new StackLayout()
            {
                Margin = new Thickness(0, 0),
                BackgroundColor = (Color)Application.Current.Resources[
                    "PageBackgroundColor"],
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {categorySetsPage}
            };

            Content = rootLayout;
        }

        protected override bool OnBackButtonPressed()
        {
            if (SlideMenu.IsShown)
            {
                HideMenu();
            }
            else
            {
                (BindingContext as MainViewModel)?.GoBackCommand.Execute(null);
            }
            // Returning true stops the platform's default back navigation in both branches.
            return true;
        }
        
        public void SetMainPageTitle(string title)
        {
            Title = title ?? "Mobile Alert";
        }

    }
}
