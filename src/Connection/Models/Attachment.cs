/*
 * A file attached to a message: its raw bytes, MIME type and name.
 */
namespace BRIDARIX.Logging.ApplicationMonitor.Connection.Models
{
    public class Attachment
    {
        public byte[] FileContent { get; set; }
        public string MimeType { get; set; }
        public string FileName { get; set; }
    }
}
