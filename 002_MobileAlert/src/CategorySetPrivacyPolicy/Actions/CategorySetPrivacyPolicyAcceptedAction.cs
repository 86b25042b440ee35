/*
 * Redux action carrying one privacy-policy acceptation; the page model dispatches it when the user
 * accepts, and the private setter keeps it read-only.
 */
using Core.Redux;
using MobileAlert.CategorySetPrivacyPolicy.Store;

namespace MobileAlert.CategorySetPrivacyPolicy.Actions
{
    public class CategorySetPrivacyPolicyAcceptedAction : IAction
    {
        public CategorySetPrivacyPolicyAcceptation Acceptation { get; private set; }

        public CategorySetPrivacyPolicyAcceptedAction(CategorySetPrivacyPolicyAcceptation acceptation)
        {
            Acceptation = acceptation;
        }
    }
}
