/*
 * Store action carrying one private configuration token to remove; it only holds the token.
 */
using Core.Redux;

namespace MobileAlert.PrivateConfiguration.Actions
{
    public class RemovePrivateConfigurationTokenAction : IAction
    {
        public PrivateConfigurationToken Token { get; private set; }

        public RemovePrivateConfigurationTokenAction(PrivateConfigurationToken token)
        {
            Token = token;
        }
    }
}
