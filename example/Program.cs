// The library's example: checks in with the monitoring service, then posts two messages.
using BRIDARIX.Logging.ApplicationMonitor;
using BRIDARIX.Logging.ApplicationMonitor.Connection.Models;

// Four arguments are required (service url, key, application id, short message); with fewer, the
// usage line goes to stderr and the program exits with code 1.
if (args.Length < 4)
{
    Console.Error.WriteLine("usage: example <service url> <key> <application id> <short message> [<message>] [<file to attach>]");
    return 1;
}

// The constructor takes key, id and url in that order, so the arguments are reordered here; a
// non-numeric id makes int.Parse throw before any call.
var client = new ApplicationMonitorClient(args[1], int.Parse(args[2]), args[0]);
// The long message is optional and is sent as an empty string when absent.
var message = args.Length > 4 ? args[4] : "";

Print("CheckIn", await client.CheckInAsync());
Print("PostMessage", await client.PostMessageAsync(client.CreateMessage(args[3], message)));

// Only a sixth argument adds an attachment, read whole into memory; otherwise null is passed.
var attachments = args.Length > 5
    ? new[] { new Attachment { FileName = Path.GetFileName(args[5]), FileContent = File.ReadAllBytes(args[5]), MimeType = "application/octet-stream" } }
    : null;
Print("PostMessageAndCheckIn", await client.PostMessageAndCheckInAsync(client.CreateMessage(args[3], message, applicationState: State.Warning, attachments: attachments)));
return 0;

static void Print(string call, ApplicationMonitorResponse response)
{
    Console.WriteLine($"{call}: Success={response.Success} ResponseType={response.ResponseType} ResponseMessage={response.ResponseMessage}");
    if (response.Message != null || response.ExceptionType != null)
    {
        Console.WriteLine($"  service error: {response.Message} ({response.ExceptionType})");
    }
}
