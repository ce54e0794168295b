/*
 * Request body for a check-in: the application id and the authentication key.
 */
namespace BRIDARIX.Logging.ApplicationMonitor.Connection.Models
{
    public class CheckInMessage
    {
        public int ApplicationId { get; set; }
        public string AuthenticationKey { get; set; }
    }
}
