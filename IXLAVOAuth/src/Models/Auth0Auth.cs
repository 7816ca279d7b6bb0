/*
 * Holds the decrypted settings that Auth0 builds endpoint URLs and request bodies from; NS is the
 * text stripped from the userinfo reply.
 */
namespace IXLAVO.Auth.Models
{
    public class Auth0Auth
    {
        public string BaseURI { get; set; }
        public string ClientID { get; set; }
        public string Scopes { get; set; }
        public string Grants { get; set; }
        public string NS { get; set; }
    }
}
