using System.Diagnostics.CodeAnalysis;

namespace BRIDARIX.Logging.ApplicationMonitor.Connection.Models
{
    public class Response
    {
        public string Message { get; set; }
        public string StackTrace { get; set; }
        public string ExceptionType { get; set; }
        /// <summary>
        /// Matches the "d" property of the service's JSON reply; deserialization ignores case.
        /// </summary>
        public Details D { get; set; }

        public class Details
        {
            /// <summary>
            /// The name must stay as is so it binds to the "__type" field of the reply.
            /// </summary>
            [SuppressMessage("Design", "CA1720:Identifier contains type name")]
            public string __Type { get; set; }
            /// <summary>
            /// Bools default to false when absent from the reply, so missing and false cannot be
            /// told apart.
            /// </summary>
            public bool RetryRequested { get; set; }
            public bool Success { get; set; }
            /// <summary>
            /// Numeric values bind directly, so numbers must match the service's codes. An absent
            /// field reads as 0, which is InvalidAuthenticationKey.
            /// </summary>
            public ResponseTypes ResponseType { get; set; }
            public string Message { get; set; }
            public string Exception { get; set; }

            public enum ResponseTypes
            {
                /// <summary>
                /// The authentication key supplied was not valid
                /// </summary>
                InvalidAuthenticationKey = 0,

                /// <summary>
                /// The supplied Message is invalid (null, or incorrectly defined)
                /// </summary>
                InvalidMessage = 1,

                /// <summary>
                /// The supplied message was recorded successfully but the infrequency provider update failed
                /// </summary>
                MessageSavedCheckInFailed = 2,

                /// <summary>
                /// The infrequency update request failed
                /// </summary>
                CheckInFailed = 3,

                /// <summary>
                /// The supplied message failed to record
                /// </summary>
                MessageSaveFailed = 4,

                /// <summary>
                /// The message hash validation failed on the server
				/// indicating the message recieved was malformed
                /// </summary>
                MessageValidationFailed = 5,

                /// <summary>
                /// Authentication with the service failed.
                /// </summary>
                AuthenticationFailed = 6,

                /// <summary>
                /// No particular outcome was reported.
                /// </summary>
                None = 7,

                /// <summary>
                /// The outcome could not be determined.
                /// </summary>
                Unknown = 8
            }
        }
    }
}
