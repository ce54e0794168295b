/*
 * Tests ApplicationMonitorClient without a network: each client gets an
 * ApplicationMonitorJsonClient whose HttpClient uses RecordingHandler, which keeps the request URI
 * and parsed JSON body and answers with a canned reply. Each test then checks the endpoint path,
 * the fields posted in the body, or how the reply is mapped onto ApplicationMonitorResponse. One
 * test checks CreateMessage's defaults without sending anything.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BRIDARIX.Logging.ApplicationMonitor.Connection;
using BRIDARIX.Logging.ApplicationMonitor.Connection.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BRIDARIX.Logging.ApplicationMonitor.Tests
{
    public class ApplicationMonitorClientTests
    {
        /// <summary>
        /// Nothing listens here, since the handler answers every request; tests expect the request
        /// URI to be Url plus the operation name, e.g. Url + "/CheckIn".
        /// </summary>
        private const string Url = "http://127.0.0.1:5080/ApplicationServiceNoChecksum.asmx";
        /// <summary>
        /// A success reply in the "d" wrapper with responseType 7, shared by tests that look at the
        /// request more than the reply.
        /// </summary>
        private const string SavedReply = "{\"d\":{\"__type\":\"Reply\",\"success\":true,\"retryRequested\":false,\"responseType\":7,\"message\":\"Message 1 saved\",\"exception\":null}}";

        /// <summary>
        /// Keeps the last request's URI and body and answers with the body the test gives.
        /// </summary>
        private class RecordingHandler : HttpMessageHandler
        {
            private readonly string reply;
            public Uri? RequestUri { get; private set; }
            /// <summary>
            /// Parsed with JObject.Parse, so a request body that is not a JSON object makes
            /// SendAsync throw and fails the test.
            /// </summary>
            public JObject? Body { get; private set; }

            public RecordingHandler(string reply)
            {
                this.reply = reply;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                RequestUri = request.RequestUri;
                // Content is assumed non-null because every client call posts a JSON body.
                Body = JObject.Parse(await request.Content!.ReadAsStringAsync(cancellationToken));
                // A new HttpResponseMessage has status 200, so even the error-shaped reply used
                // below arrives as success and only its body is under test.
                return new HttpResponseMessage { Content = new StringContent(reply) };
            }
        }

        private static ApplicationMonitorClient CreateClient(RecordingHandler handler)
        {
            // Key "demo-key" and id 7 are the values the tests look for in request bodies and in
            // ApplicationMonitorId.
            return new ApplicationMonitorClient(new ApplicationMonitorJsonClient(Url, new HttpClient(handler)), "demo-key", 7);
        }

        [Fact]
        public async Task CheckInPostsIdAndKeyAndReadsTheReply()
        {
            // Every field differs from its default so each mapping shows: success false,
            // retryRequested true, responseType 3 read as CheckInFailed, exception "boom". Message
            // stays null because no top-level error fields are present.
            var handler = new RecordingHandler("{\"d\":{\"__type\":\"Reply\",\"success\":false,\"retryRequested\":true,\"responseType\":3,\"message\":\"Check-in failed\",\"exception\":\"boom\"}}");

            var response = await CreateClient(handler).CheckInAsync();

            Assert.Equal(Url + "/CheckIn", handler.RequestUri!.ToString());
            Assert.Equal(7, (int)handler.Body!["applicationId"]!);
            Assert.Equal("demo-key", (string?)handler.Body["authenticationKey"]);
            Assert.False(response.Success);
            Assert.True(response.RetryRequested);
            Assert.Equal(Response.Details.ResponseTypes.CheckInFailed, response.ResponseType);
            Assert.Equal("Reply", response.Type);
            Assert.Equal("Check-in failed", response.ResponseMessage);
            Assert.Equal("boom", response.Exception);
            Assert.Null(response.Message);
        }

        [Fact]
        public async Task PostMessageCutsALongShortMessageOnACopy()
        {
            var handler = new RecordingHandler(SavedReply);
            var client = CreateClient(handler);
            // 190 'a' plus 60 'b' gives 250 characters; the body must carry the first 200 (190 'a'
            // and 10 'b') while the item itself still holds all 250.
            var item = client.CreateMessage(new string('a', 190) + new string('b', 60), "details", applicationState: State.Warning, currentUser: "alice", processName: "worker");

            var response = await client.PostMessageAsync(item);

            Assert.Equal(Url + "/PostMessage", handler.RequestUri!.ToString());
            Assert.Equal(250, item.ShortMessage.Length);
            Assert.Equal("demo-key", (string?)handler.Body!["authenticationKey"]);
            var sent = (JObject)handler.Body["message"]!;
            Assert.Equal(new string('a', 190) + new string('b', 10), (string?)sent["shortMessage"]);
            Assert.Equal("details", (string?)sent["message"]);
            Assert.Equal("0.1.0", (string?)sent["messageItemVersion"]);
            Assert.Equal(7, (int)sent["applicationMonitorId"]!);
            Assert.Equal((int)State.Warning, (int)sent["applicationState"]!);
            Assert.Equal("alice", (string?)sent["currentUser"]);
            Assert.Equal("worker", (string?)sent["processName"]);
            // The checksum is sent as an empty string.
            Assert.Equal("", (string?)sent["checkSum"]);
            Assert.True(response.Success);
            Assert.Equal("Message 1 saved", response.ResponseMessage);
        }

        [Fact]
        public async Task PostMessageAndCheckInSendsAShortMessageOfTwoHundredUnchanged()
        {
            var handler = new RecordingHandler(SavedReply);
            var client = CreateClient(handler);
            // Exactly 200 characters is the largest length that must be sent unchanged.
            var shortMessage = new string('x', 200);

            await client.PostMessageAndCheckInAsync(client.CreateMessage(shortMessage, "details"));

            Assert.Equal(Url + "/PostMessageAndCheckIn", handler.RequestUri!.ToString());
            Assert.Equal(shortMessage, (string?)handler.Body!["message"]!["shortMessage"]);
            Assert.Equal("demo-key", (string?)handler.Body["authenticationKey"]);
        }

        [Fact]
        public void CreateMessageFillsWhatTheCallerLeftOut()
        {
            var client = CreateClient(new RecordingHandler(SavedReply));
            // Taken before CreateMessage so the filled CreatedOn can be bounded between this and a
            // later DateTime.Now.
            var before = DateTime.Now;

            // Empty currentUser and processName must be replaced by Environment.UserName and the
            // AppDomain's friendly name; the state left out must default to Error.
            var filled = client.CreateMessage("short", "long", currentUser: "", processName: "");
            var given = client.CreateMessage("short", "long", new DateTime(2026, 1, 2), currentUser: "alice", processName: "worker");

            Assert.InRange(filled.CreatedOn, before, DateTime.Now);
            Assert.Equal(AppDomain.CurrentDomain.FriendlyName, filled.ProcessName);
            Assert.Equal(Environment.UserName, filled.CurrentUser);
            Assert.Equal(7, filled.ApplicationMonitorId);
            Assert.Equal("0.1.0", filled.MessageItemVersion);
            Assert.Equal(State.Error, filled.ApplicationState);
            Assert.Equal(new DateTime(2026, 1, 2), given.CreatedOn);
            Assert.Equal("alice", given.CurrentUser);
            Assert.Equal("worker", given.ProcessName);
        }

        [Fact]
        public async Task ErrorNullAndMalformedRepliesAreRead()
        {
            // An error object at the top level, not under "d", fills Message, StackTrace and
            // ExceptionType and leaves Success, ResponseType and ResponseMessage null.
            var error = await CreateClient(new RecordingHandler("{\"Message\":\"Invalid JSON\",\"StackTrace\":\"at Parse\",\"ExceptionType\":\"System.Text.Json.JsonException\"}")).CheckInAsync();
            // A literal null reply must yield a response with null fields rather than a null
            // response or an exception.
            var empty = await CreateClient(new RecordingHandler("null")).CheckInAsync();

            Assert.Equal("Invalid JSON", error.Message);
            Assert.Equal("at Parse", error.StackTrace);
            Assert.Equal("System.Text.Json.JsonException", error.ExceptionType);
            Assert.Null(error.Success);
            Assert.Null(error.ResponseType);
            Assert.Null(error.ResponseMessage);
            Assert.Null(empty.Message);
            Assert.Null(empty.Success);
            Assert.Null(empty.Type);
            // Truncated JSON must throw Newtonsoft's JsonException or a subclass, which
            // ThrowsAnyAsync accepts.
            await Assert.ThrowsAnyAsync<JsonException>(() => CreateClient(new RecordingHandler("{\"d\":")).CheckInAsync());
        }
    }
}
