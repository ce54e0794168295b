// Stand-in for the application monitoring web service (ApplicationServiceNoChecksum.asmx), which
// can't be had here. It serves one application, whose id and key come from the settings
// ApplicationId and AuthenticationKey, and keeps the messages it accepts in memory.
using System.Text.Json;
using System.Text.Json.Nodes;

const int InvalidAuthenticationKey = 0;
const int InvalidMessage = 1;
const int MessageSavedCheckInFailed = 2;
const int CheckInFailed = 3;
const int None = 7;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var applicationId = app.Configuration.GetValue<int>("ApplicationId");
var authenticationKey = app.Configuration["AuthenticationKey"];
var messages = new List<JsonNode>();
var plainNames = new JsonSerializerOptions();

app.MapPost("/ApplicationServiceNoChecksum.asmx/CheckIn", (HttpRequest request) => Call(request, body =>
{
    if (!IsOwnKey(body)) return Reply(false, InvalidAuthenticationKey, "Invalid authentication key");
    var id = body!["applicationId"]?.GetValue<int>();
    if (id != applicationId) return Reply(false, CheckInFailed, $"Check-in failed: application {id} is not known");
    return Reply(true, None, CheckIn());
}));
app.MapPost("/ApplicationServiceNoChecksum.asmx/PostMessage", (HttpRequest request) => Call(request, body => PostMessage(body, false)));
app.MapPost("/ApplicationServiceNoChecksum.asmx/PostMessageAndCheckIn", (HttpRequest request) => Call(request, body => PostMessage(body, true)));
app.Run();

// A call that fails answers HTTP 500 with the exception, as an .asmx service reports it.
async Task<IResult> Call(HttpRequest request, Func<JsonNode?, IResult> operation)
{
    try
    {
        return operation(await JsonNode.ParseAsync(request.Body));
    }
    catch (Exception e)
    {
        return Results.Json(new { e.Message, e.StackTrace, ExceptionType = e.GetType().FullName }, plainNames, statusCode: 500);
    }
}

IResult PostMessage(JsonNode? body, bool checkIn)
{
    if (!IsOwnKey(body)) return Reply(false, InvalidAuthenticationKey, "Invalid authentication key");
    var message = body!["message"];
    var shortMessage = message?["shortMessage"]?.GetValue<string>();
    if (string.IsNullOrEmpty(shortMessage)) return Reply(false, InvalidMessage, "Invalid message: it has no short message");
    int number;
    lock (messages)
    {
        messages.Add(message!);
        number = messages.Count;
    }
    var monitorId = message!["applicationMonitorId"]?.GetValue<int>();
    var attachments = (message["attachments"] as JsonArray)?.Count ?? 0;
    Console.WriteLine($"Message {number}: application {monitorId}, state {message["applicationState"]}, process {message["processName"]}, user {message["currentUser"]}, {attachments} attachment(s): {shortMessage}");
    var saved = $"Message {number} saved";
    if (!checkIn) return Reply(true, None, saved);
    if (monitorId != applicationId) return Reply(false, MessageSavedCheckInFailed, $"{saved}; check-in failed: application {monitorId} is not known");
    return Reply(true, None, $"{saved}; {CheckIn()}");
}

bool IsOwnKey(JsonNode? body) => body?["authenticationKey"]?.GetValue<string>() == authenticationKey;

string CheckIn() => $"application {applicationId} checked in at {DateTime.Now:s}";

IResult Reply(bool success, int responseType, string message) =>
    Results.Json(new { d = new { __type = "ApplicationServiceResponse", success, retryRequested = false, responseType, message, exception = (string?)null } });
