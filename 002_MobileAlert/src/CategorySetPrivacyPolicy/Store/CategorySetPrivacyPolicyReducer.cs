/*
 * Reducer for the privacy policy state that handles two actions. An accepted action appends one
 * acceptation to the list, and a set action replaces the whole list. In both cases Builder.Set
 * builds the next state with the new list. Any other action returns the previous state unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using MobileAlert.CategorySetPrivacyPolicy.Actions;
using Core.Redux;
using BuilderImmutableObject;

namespace MobileAlert.CategorySetPrivacyPolicy.Store
{
    public class CategorySetPrivacyPolicyReducer : IReducer<CategorySetPrivacyPolicyStoreState>
    {
        /// <summary>
        /// Method to create next store state.
        /// </summary>
        /// <param name="previousState">Previous state.</param>
        /// <param name="action">Redux action.</param>
        /// <returns>Next store state.</returns>
        public CategorySetPrivacyPolicyStoreState Reduce(CategorySetPrivacyPolicyStoreState previousState, IAction action)
        {
            switch (action)
            {
                case CategorySetPrivacyPolicyAcceptedAction acceptedAction:
                    // With no list yet, a one-element array holding the new acceptation becomes
                    // the list.
                    if (previousState.Acceptations == null)
                    {
                        return Builder.Set(previousState, v => v.Acceptations, new[] { acceptedAction.Acceptation })
                                .Build();
                    }

                    // The list is copied so the previous state's collection is left unchanged. The
                    // append does not check for duplicates, so accepting the same policy twice
                    // gives two entries.
                    var acceptations = previousState.Acceptations.ToList();
                    acceptations.Add(acceptedAction.Acceptation);

                    return Builder.Set(previousState, v => v.Acceptations, acceptations)
                        .Build();
                case SetCategorySetPrivacyPolicyAction setAction:
                    // The action's list replaces the stored one wholesale. A null list is stored
                    // as null, which the accepted branch above then starts afresh.
                    return Builder.Set(previousState, v => v.Acceptations, setAction.Acceptations)
                                .Build();
                default:
                    return previousState;
            }
        }
    }
}
