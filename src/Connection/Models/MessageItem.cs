/*
 * Carries one log entry sent to the monitor service. ApplicationMonitorClient fills it in
 * CreateMessage and copies it field by field when truncating ShortMessage, so any new settable
 * property must also be added to that copy.
 */
using System;
using System.Collections.Generic;

namespace BRIDARIX.Logging.ApplicationMonitor.Connection.Models
{
    public class MessageItem
    {
        public string MessageItemVersion { get; set; }
        public int ApplicationMonitorId { get; set; }
        public string ProcessName { get; set; }
        public State ApplicationState { get; set; }
        public string Message { get; set; }
        public string ShortMessage { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CurrentUser { get; set; }
        public string ExceptionType { get; set; }
        public string ExceptionCode { get; set; }
        public IEnumerable<Attachment> Attachments { get; set; }
        public string CheckSum => string.Empty;
    }
}
