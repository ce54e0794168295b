/*
 * Front end for the application monitor service. It builds MessageItem records with filled-in
 * defaults and forwards them, or a bare check-in, to an ApplicationMonitorJsonClient along with
 * the stored authentication key. The post methods cap ShortMessage at 200 characters before
 * sending, and they copy the item rather than alter the caller's object. Check-in sends this
 * client's application id, while a posted message carries whatever ApplicationMonitorId the item
 * already holds.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BRIDARIX.Logging.ApplicationMonitor.Connection;
using BRIDARIX.Logging.ApplicationMonitor.Connection.Models;

namespace BRIDARIX.Logging.ApplicationMonitor
{
    public class ApplicationMonitorClient
    {
        protected string AuthenticationKey { get; }

        protected int ApplicationId { get; set; }

        protected ApplicationMonitorJsonClient Client { get; }

        /// <summary>
        /// Builds its own JSON client for the given service url and hands off to the constructor
        /// below.
        /// </summary>
        public ApplicationMonitorClient(string authenticationKey, int applicationId, string url = "https://monitor-service.example/ApplicationServiceNoChecksum.asmx")
             : this(new ApplicationMonitorJsonClient(url), authenticationKey, applicationId)
        {
           
        }

        public ApplicationMonitorClient(ApplicationMonitorJsonClient client, string authenticationKey, int applicationId)
        {
            AuthenticationKey = authenticationKey;
            ApplicationId = applicationId;
            Client = client;
        }

        public Task<ApplicationMonitorResponse> PostMessageAndCheckInAsync(MessageItem message)
        {
            message = TruncateMessageItemShortMessage(message);
            return Client.PostMessageAndCheckInAsync(message, AuthenticationKey);
        }

        public Task<ApplicationMonitorResponse> PostMessageAsync(MessageItem message)
        {
            message = TruncateMessageItemShortMessage(message);
            return Client.PostMessageAsync(message, AuthenticationKey);
        }

        /// <summary>
        /// Returns the same instance when ShortMessage has 200 characters or fewer, and otherwise a
        /// copy holding only the first 200. For example, a 250-character text is sent as its first
        /// 200, while the caller's item keeps all 250. Both the message and its ShortMessage must
        /// be non-null, because Length is read directly.
        /// </summary>
        MessageItem TruncateMessageItemShortMessage(MessageItem message)
        {
            if (message.ShortMessage.Length > 200)
            {
                var clonedMessage = CloneMessageItem(message);
                clonedMessage.ShortMessage = String.Join("", message.ShortMessage.Take(200));
                return clonedMessage;
            }

            return message;
        }

        /// <summary>
        /// This is a shallow copy: Attachments still refers to the original collection. CheckSum is
        /// computed, so it is not copied.
        /// </summary>
        MessageItem CloneMessageItem(MessageItem original)
        {
            return new MessageItem
            {
                ApplicationMonitorId = original.ApplicationMonitorId,
                Attachments = original.Attachments,
                ApplicationState = original.ApplicationState,
                CreatedOn = original.CreatedOn,
                CurrentUser = original.CurrentUser,
                ExceptionCode = original.ExceptionCode,
                ExceptionType = original.ExceptionType,
                Message = original.Message,
                MessageItemVersion = original.MessageItemVersion,
                ProcessName = original.ProcessName,
                ShortMessage = original.ShortMessage
            };
        }

        /// <summary>
        /// Unlike the post methods, the id comes from this client and not from a message.
        /// </summary>
        public Task<ApplicationMonitorResponse> CheckInAsync()
        {
            return Client.CheckInAsync(ApplicationId, AuthenticationKey);
        }

        /// <summary>
        /// Fills gaps before building the item. A missing createdOn becomes the local DateTime.Now,
        /// and a null or empty processName or currentUser falls back to the app domain's friendly
        /// name and the OS user name. The item is tagged with this client's ApplicationId and a
        /// fixed version string.
        /// </summary>
        public virtual MessageItem CreateMessage(string shortMessage, string message, DateTime? createdOn = null, State applicationState = State.Error, Attachment[]? attachments = null, string? currentUser = null, string? processName = null, string? exceptionCode = null, string? exceptionType = null)
        {
            if (!createdOn.HasValue)
            {
                createdOn = DateTime.Now;
            }

            if(string.IsNullOrEmpty(processName))
            {
                processName = AppDomain.CurrentDomain.FriendlyName;
            }

            if(string.IsNullOrEmpty(currentUser))
            {
                currentUser = Environment.UserName;
            }

            return new MessageItem
            {
                ApplicationMonitorId = ApplicationId,
                ApplicationState = applicationState,
                Attachments = attachments,
                CreatedOn = createdOn.Value,
                CurrentUser = currentUser,
                ExceptionCode = exceptionCode,
                ExceptionType = exceptionType,
                Message = message,
                MessageItemVersion = "0.1.0",
                ProcessName = processName,
                ShortMessage = shortMessage,
            };
        }
    }
}
