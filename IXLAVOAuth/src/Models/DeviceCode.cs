/*
 * Reply to the device code request. Interval is in seconds and sets the polling timer, and
 * device_code is sent with every token poll.
 */
namespace IXLAVO.Auth.Models
{
    public class DeviceCode
    {
        public string device_code { get; set; }
        public string user_code { get; set; }
        public string verification_uri { get; set; }
        public int? expires_in { get; set; }
        public int? interval { get; set; }
        public string verification_uri_complete { get; set; }
    }
}
