/*
 * Assembles the main page from parts resolved from the container. The category-set page and the
 * menu each get their view models as binding contexts, and the main page then wraps both with its
 * own view model. After construction it wires the pieces together. The page title follows the
 * customer name raised by the category-set view model. The menu view model receives delegates that
 * show and hide the page's menu.
 */
using Core.Ui;
using MobileAlert.CategorySet;
using MobileAlert.Config;
using SimpleInjector;
using Xamarin.Forms;

namespace MobileAlert.Main
{
    public class MainPageFactory : IPageFactory
    {
        private readonly Container _container;

        public MainPageFactory(Container container)
        {
            _container = container;
        }
        
        public Page CreatePage(object initialState)
        {
            var categorySetsPage = (CategorySetsPage)IOCContainer.Instance.container.GetInstance(typeof(CategorySetsPage));
            var categorySetsViewModel = (CategorySetsViewModel)IOCContainer.Instance.container.GetInstance(typeof(CategorySetsViewModel));
            categorySetsPage.BindingContext = categorySetsViewModel;

            var menu = (Menu) IOCContainer.Instance.container.GetInstance(typeof(Menu));
            var menuViewModel = (MenuViewModel) IOCContainer.Instance.container.GetInstance(typeof(MenuViewModel));
            menu.BindingContext = menuViewModel;
            
            var mainViewModel = (MainViewModel) IOCContainer.Instance.container.GetInstance(typeof(MainViewModel));
            
            var mainPage = new MainPage(menu, categorySetsPage)
            {
                BindingContext = mainViewModel,
                Title = "Mobile Alert"
            };
            
            // Sets the title once for the current value, because the subscription below only sees
            // later changes.
            mainPage.SetMainPageTitle(categorySetsViewModel.CustomerName);
            categorySetsViewModel.CustomerNameChanged += mainPage.SetMainPageTitle;
            menuViewModel.HideMenu = mainPage.HideMenu;
            menuViewModel.ShowMenu = mainPage.ShowMenu;

            return mainPage;
        }
    }
}
