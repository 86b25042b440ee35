/*
 * Exposes the store state that holds category-set privacy policy data.
 */
using MobileAlert.CategorySetPrivacyPolicy.Store;

namespace MobileAlert.CategorySetPrivacyPolicy.Store
{
    public interface ICategorySetPrivacyPolicyStateContainer
    {
        CategorySetPrivacyPolicyStoreState CategorySetPrivacyPolicyStoreState { get; }
    }
}
