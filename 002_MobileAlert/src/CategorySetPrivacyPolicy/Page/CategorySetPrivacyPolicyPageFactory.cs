/*
 * Creates the category-set privacy policy page from navigation state. The state must be a
 * WebPageState with a Version, and the page's model receives its Title as the category-set name,
 * its Uri, and its Version as the timestamp.
 */
using MobileAlert.Common;
using MobileAlert.Web;
using Core.Ui;
using Core.Redux;
using Xamarin.Forms;
using MobileAlert.CategorySetPrivacyPolicy.Page;

namespace MobileAlert.CategorySetPrivacyPolicy.Page
{
    public class CategorySetPrivacyPolicyPageFactory : IPageFactory
    {
        private readonly IStore<IApplicationState> applicationStore;
        public CategorySetPrivacyPolicyPageFactory(IStore<IApplicationState> applicationStore)
        {
            this.applicationStore = applicationStore;
        }

        /// <summary>
        /// Explicit interface implementation, so it can be called only through an IPageFactory
        /// reference.
        /// </summary>
        Xamarin.Forms.Page IPageFactory.CreatePage(object initialState)
        {
            WebPageState parameter = initialState as WebPageState;

            // A null state and a state of another type both fail the as-cast and end up here.
            if (parameter == null)
            {
                throw new System.ArgumentException("Parameter should be not null and of type WebPageState");
            }

            if (parameter.Version == null)
            {
                throw new System.ArgumentException("Version should be passed");
            }

            var result = new CategorySetPrivacyPolicyPage();
            var model = new CategorySetPrivacyPolicyPageModel(applicationStore, parameter.Title, parameter.Uri, parameter.Version);
            result.BindingContext = model;

            return result;
        }
    }
}
