// Stand-in for LogEnc, the outside library that decrypts the program's own hidden settings
// (AuthConfig, DebugInfo). It is not available here, so nothing is decoded: Decrypt returns an
// empty string, and the Auth0 login and the crash report get no configuration.
namespace IXLAVO
{
    public static class LogEnc
    {
        /// <summary>
        /// Decodes nothing: always returns "".
        /// </summary>
        public static string Decrypt(string cipher, string key)
        {
            return "";
        }
    }
}
