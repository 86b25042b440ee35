/*
 * Store action carrying a whole token sequence to set at once; the constructor stores the given
 * sequence reference as is.
 */
using System.Collections.Generic;
using Core.Redux;

namespace MobileAlert.PrivateConfiguration.Actions
{
    public class SetPrivateConfigurationTokensAction : IAction
    {
        public IEnumerable<PrivateConfigurationToken> Tokens { get; private set; }

        public SetPrivateConfigurationTokensAction(IEnumerable<PrivateConfigurationToken> tokens)
        {
            Tokens = tokens;
        }
    }
}
