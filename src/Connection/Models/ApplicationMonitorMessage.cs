/*
 * Request body for posting a message: the log item plus the authentication key.
 */
namespace BRIDARIX.Logging.ApplicationMonitor.Connection.Models
{
    public class ApplicationMonitorMessage
    {
        public MessageItem Message { get; set; }
        public string AuthenticationKey { get; set; }
    }
}
