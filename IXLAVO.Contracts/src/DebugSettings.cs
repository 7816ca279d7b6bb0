/*
 * Holds debug and notification settings; none of its members carry data-contract attributes.
 */
namespace IXLAVO
{
    public class DebugSettings
    {
        public long? GenTime { get; set; }

        public string APIKey { get; set; }

        public string FromAddress { get; set; }

        public string ToAddress { get; set; }
        
        public string Subject { get; set; }

        public string LogAddress { get; set; }
    }
}
