/*
 * Shows a titled web address as a page built during navigation. The factory receives a state
 * object, checks that it is a WebPageState, and passes its title and address into a new view model
 * that becomes the page's binding context. The view model starts busy and clears that flag once
 * its loaded command runs.
 */
using System;
using System.Windows.Input;
using Core;
using Core.Redux;
using Core.Ui;
using Core.Ui.Base;
using MobileAlert.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileAlert.Web
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebPage : NavigatableContentPage
    {
        public WebPage()
        {
            InitializeComponent();
        }
    }

    public class WebPageFactory : IPageFactory
    {
        private readonly IStore<IApplicationState> applicationStore;

        public WebPageFactory(IStore<IApplicationState> applicationStore)
        {
            this.applicationStore = applicationStore;
        }

        public Page CreatePage(object initialState)
        {
            // The as-cast gives null for both a null argument and an object of another type, so
            // the single check below rejects both.
            var initialData = initialState as WebPageState;
            if (initialData == null)
            {
                throw new ArgumentException("Parameter should be not null and of type WebPageState");
            }

            var page = new WebPage();
            var viewModel = new WebViewModel(applicationStore, initialData.Title, initialData.Uri);
            // Bindings on the page resolve against this view model.
            page.BindingContext = viewModel;

            return page;
        }
    }

    public class WebPageState
    {
        public string Uri { get; private set; }
        public string Title { get; private set; }
        /// <summary>
        /// Stays null when the two-argument constructor is used.
        /// </summary>
        public string Version { get; private set; }

        public WebPageState(string uri, string title)
        {
            Uri = uri;
            Title = title;
        }

        public WebPageState(string uri, string title, string version)
        {
            Uri = uri;
            Title = title;
            Version = version;
        }
    }

    public class WebViewModel : BaseViewModel<IApplicationState>
    {
        private string pageTitle;
        private string uri;

        public WebViewModel(IStore<IApplicationState> applicationStore, string pageTitle, string uri) :
             base(applicationStore)
        {
            // Set before the other properties, so the page starts busy until WebViewLoadedCommand
            // runs.
            IsBusy = true;

            PageTitle = pageTitle;
            Uri = uri;
        }

        /// <summary>
        /// Each read of this property builds a new Command.
        /// </summary>
        public ICommand WebViewLoadedCommand => new Command(() => IsBusy = false);

        public string PageTitle
        {
            get => pageTitle;
            set
            {
                pageTitle = value;
                // Raising the change notification lets bound views pick up the new title.
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        public string Uri
        {
            get => uri;
            set
            {
                uri = value;
                OnPropertyChanged(nameof(Uri));
            }
        }
    }
}
