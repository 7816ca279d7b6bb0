/*
 * Holds an endpoint's name together with its minimum version, both as strings.
 */
using IXLAVO.Properties;
using System.Windows.Forms;
using IXLAVO.JSON_Classes.SystemInfo;

namespace IXLAVO
{
    public class EndpointInfo
    {
        public string EndpointName { get; set; }
        public string EndpointMinVersion { get; set; }
    }
}
