/*
 * Shapes for the token endpoint's JSON: AccessToken for a 200 reply and AccessTokenError for a 403
 * reply, with property names matching the JSON keys.
 */
namespace IXLAVO.Auth.Models
{
    public class AccessToken
    {
        public string access_token { get; set; }
        public string refresh_token { get; set; }
        public string id_token { get; set; }
        public string scope { get; set; }
        public int? expires_in { get; set; }
        public string token_type { get; set; }
    }

    public class AccessTokenError
    {
        /// <summary>
        /// Authenticate stops on expired_token, invalid_grant or access_denied; any other value
        /// keeps polling.
        /// </summary>
        public string error { get; set; }
        public string error_description { get; set; }
    }
}
