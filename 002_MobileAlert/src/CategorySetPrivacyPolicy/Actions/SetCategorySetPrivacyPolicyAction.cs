/*
 * Redux action carrying a collection of privacy-policy acceptations rather than the single one of
 * the accepted action; the sequence is stored as passed.
 */
using System.Collections.Generic;
using Core.Redux;
using MobileAlert.CategorySetPrivacyPolicy.Store;

namespace MobileAlert.CategorySetPrivacyPolicy.Actions
{
    public class SetCategorySetPrivacyPolicyAction : IAction
    {
        public IEnumerable<CategorySetPrivacyPolicyAcceptation> Acceptations { get; private set; }

        public SetCategorySetPrivacyPolicyAction(IEnumerable<CategorySetPrivacyPolicyAcceptation> acceptations)
        {
            Acceptations = acceptations;
        }
    }
}
