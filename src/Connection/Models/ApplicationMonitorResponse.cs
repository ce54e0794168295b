/*
 * Wraps a possibly null Response and exposes its fields, flattening the nested D details. Every
 * accessor yields null when Response or D is missing, so callers can read results without their
 * own null checks.
 */
namespace BRIDARIX.Logging.ApplicationMonitor.Connection.Models
{
    public class ApplicationMonitorResponse
    {
        public Response? Response { get; }

        public ApplicationMonitorResponse(Response? response)
        {
            Response = response;
        }

        public string? Message => Response?.Message;
        public string? StackTrace => Response?.StackTrace;
        public string? ExceptionType => Response?.ExceptionType;
        public string? Type => Response?.D?.__Type;
        public bool? RetryRequested => Response?.D?.RetryRequested;
        public bool? Success => Response?.D?.Success;
        public Response.Details.ResponseTypes? ResponseType => Response?.D?.ResponseType;
        public string? ResponseMessage => Response?.D?.Message;
        public string? Exception => Response?.D?.Exception;
    }
}
