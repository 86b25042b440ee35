/*
 * Brings the Xamarin.Forms page stack in line with the navigation stack kept in the store.
 * Navigate reads the stored stack and parameter and makes one kind of change: with no main page,
 * or a one-entry stack naming a different root, it builds a new CustomNavigationPage around the
 * factory's page; otherwise it pushes when the stored stack is deeper than the shown one and pops
 * when it is not. Pages come from IPageFactory instances keyed by page name, and the stored
 * parameter is handed to each factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core.Redux;
using Core.Ui;
using Core.Ui.Base;
using Xamarin.Forms;

namespace Core.Navigation
{
    public class NavigationService : INavigationService
    {
        private readonly IDictionary<string, IPageFactory> pageFactories;
        private readonly IStore<INavigationStateContainer> applicationStore;
        private readonly bool isAnimated;

        private Page MainPage
        {
            // Read on each access, so a main page set on Application after construction is seen.
            get { return Application.Current.MainPage; }
        }

        public NavigationService(IDictionary<string, IPageFactory> pageFactories, IStore<INavigationStateContainer> applicationStore, bool isAnimated)
        {
            this.pageFactories = pageFactories ?? throw new ArgumentNullException(nameof(pageFactories));
            this.applicationStore = applicationStore ?? throw new ArgumentNullException(nameof(applicationStore));
            this.isAnimated = isAnimated;
        }

        private async Task<Page> GoBack()
        {
            return await MainPage.Navigation.PopAsync(this.isAnimated);
        }

        private async Task PopToRoot()
        {
            await MainPage.Navigation.PopToRootAsync();
        }

        private async Task NavigateTo(string pageName, object parameter = null)
        {
            if (!this.pageFactories.ContainsKey(pageName))
            {
                // Every page name pushed into the store must have a factory registered under the
                // same key.
                throw new ArgumentException(string.Format("Provided page name: {0} is not configured", pageName));
            }

            var pageFactory = this.pageFactories[pageName];
            var page = pageFactory.CreatePage(parameter);
            await MainPage.Navigation.PushAsync(page, this.isAnimated);
        }

        public async void Navigate()
        {
            var stateNavigationStack = this.applicationStore.GetState().NavigationState.NavigationStack;
            var parameter = this.applicationStore.GetState().NavigationState.Parameter;

            // A missing main page, or a one-entry stored stack whose root differs from the shown
            // root, means the page tree is rebuilt; the cast requires MainPage to be a
            // CustomNavigationPage.
            if (this.MainPage == null || (stateNavigationStack.Count() == 1 && stateNavigationStack.Peek() != ((CustomNavigationPage)this.MainPage).PageName))
            {
                // With any other stack size nothing is built here, and the method still returns.
                if (stateNavigationStack != null && stateNavigationStack.Count == 1)
                {
                    var pageName = stateNavigationStack.Peek();
                    if (!this.pageFactories.ContainsKey(pageName))
                    {
                        throw new Exception(string.Format("Provided page name: {0} is not configured", pageName));
                    }

                    var pageFactory = this.pageFactories[pageName];
                    var page = pageFactory.CreatePage(parameter);
                    // The name is kept on CustomNavigationPage so later calls can compare it with
                    // the stored root.
                    Application.Current.MainPage = new CustomNavigationPage(page, pageName);
                }

                return;
            }
            if (stateNavigationStack.Count == 1)
            {
                await this.PopToRoot();
            }
            // Stored [A, B, C] against two shown pages pushes C, the stored top; a stored stack no
            // deeper than the shown one pops a single page.
            if (stateNavigationStack.Count > MainPage.Navigation.NavigationStack.Count)
            {
                await this.NavigateTo(stateNavigationStack.Peek(), parameter);
            }
            else
            {
                await this.GoBack();
            }
        }
    }
}
