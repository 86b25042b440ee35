/*
 * Updates the Tokens part of the private configuration state for add, remove and set actions,
 * building a new sequence for add and remove so reference comparison sees the change.
 */
using BuilderImmutableObject;
using Core.Redux;
using MobileAlert.PrivateConfiguration.Actions;
using System.Linq;

namespace MobileAlert.PrivateConfiguration
{
    public class TokenStoreReducer : IReducer<PrivateConfigurationStoreState>
    {
        public PrivateConfigurationStoreState Reduce(PrivateConfigurationStoreState previousState, IAction action)
        {
            if (action is AddPrivateConfigurationTokenAction addTokenAction)
            {
                // With no tokens yet, the result is a one-element array holding the added token.
                if (previousState.Tokens == null) return Builder.Set(previousState, v => v.Tokens, new[] { addTokenAction.Token }).Build();

                // Copies into a new list so the previous state's sequence stays as it was.
                var tokens = previousState.Tokens.ToList();
                tokens.Add(addTokenAction.Token);

                return Builder.Set(previousState, v => v.Tokens, tokens).Build();
            }
            else if (action is RemovePrivateConfigurationTokenAction removeTokenAction)
            {
                var tokens = previousState.Tokens;
                // Drops every token whose Id matches, so duplicates sharing that Id all go.
                tokens = tokens.Where(t => t.Id != removeTokenAction.Token.Id).ToList();

                return Builder.Set(previousState, v => v.Tokens, tokens).Build();
            }
            else if (action is SetPrivateConfigurationTokensAction setTokenAction)
            {
                return Builder.Set(previousState, v => v.Tokens, setTokenAction.Tokens).Build();
            }

            // Other actions return the same instance, so nothing downstream refreshes.
            return previousState;
        }
    }
}
