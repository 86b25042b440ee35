/*
 * Mutable record of a token's Id, name and value; the reducer matches tokens for removal by Id
 * alone.
 */
namespace MobileAlert.PrivateConfiguration
{
    public class PrivateConfigurationToken
    {
        public string Id { get; set; }
        public string TokenName { get; set; }
        public string TokenValue { get; set; }

        public PrivateConfigurationToken(string Id, string TokenName, string TokenValue)
        {
            this.Id = Id;
            this.TokenName = TokenName;
            this.TokenValue = TokenValue;
        }
    }
}
