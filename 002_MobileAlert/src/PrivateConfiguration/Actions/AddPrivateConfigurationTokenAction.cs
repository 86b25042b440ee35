/*
 * Store action carrying one private configuration token to add; it only holds the token.
 */
using Core.Redux;

namespace MobileAlert.PrivateConfiguration.Actions
{
    public class AddPrivateConfigurationTokenAction : IAction
    {
        public PrivateConfigurationToken Token { get; private set; }

        public AddPrivateConfigurationTokenAction(PrivateConfigurationToken token)
        {
            Token = token;
        }
    }
}
