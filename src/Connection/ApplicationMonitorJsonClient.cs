/*
 * Sends monitor requests as camel-cased JSON over HTTP POST to endpoints under a base url, and
 * turns each reply body into an ApplicationMonitorResponse. Each public method builds a request
 * model, serializes it through GetJsonContent and posts it to its own path. The reply then goes to
 * GetResponseFromHttpResponseMessage.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using BRIDARIX.Logging.ApplicationMonitor.Connection.Models;

namespace BRIDARIX.Logging.ApplicationMonitor.Connection
{
    public class ApplicationMonitorJsonClient
    {
        private string Url { get; set; }
        private HttpClient HttpClient { get; set; }

        public ApplicationMonitorJsonClient(string url = "https://monitor-service.example/ApplicationServiceNoChecksum.asmx", HttpClient? httpClient = null)
        {
            Url = url;
            // A supplied HttpClient is used as is; otherwise one is created and kept for this
            // instance's lifetime.
            HttpClient = httpClient ?? new HttpClient();
        }

        public async Task<ApplicationMonitorResponse> CheckInAsync(int applicationId, string authenticationKey)
        {
            var result = await HttpClient.PostAsync($"{Url}/CheckIn", GetJsonContent(new CheckInMessage
            {
                ApplicationId = applicationId,
                AuthenticationKey = authenticationKey
            }));

            return await GetResponseFromHttpResponseMessage(result);
        }

        public async Task<ApplicationMonitorResponse> PostMessageAsync(MessageItem message, string authenticationKey)
        {
            var result = await HttpClient.PostAsync($"{Url}/PostMessage", GetJsonContent(new ApplicationMonitorMessage
            {
                AuthenticationKey = authenticationKey,
                Message = message
            }));

            return await GetResponseFromHttpResponseMessage(result);
        }

        public async Task<ApplicationMonitorResponse> PostMessageAndCheckInAsync(MessageItem message, string authenticationKey)
        {
            var result = await HttpClient.PostAsync($"{Url}/PostMessageAndCheckIn", GetJsonContent(new ApplicationMonitorMessage
            {
                AuthenticationKey = authenticationKey,
                Message = message
            }));

            return await GetResponseFromHttpResponseMessage(result);
        }

        /// <summary>
        /// Camel casing maps C# names such as AuthenticationKey to authenticationKey in the JSON
        /// body. The body is sent as UTF-8 with the application/json content type.
        /// </summary>
        private StringContent GetJsonContent(object obj)
        {
            var jsonSettings = new JsonSerializerSettings()
               {
                    ContractResolver = new CamelCasePropertyNamesContractResolver()
               };
            var serializedObject = JsonConvert.SerializeObject(obj, jsonSettings);
            return new StringContent(serializedObject, Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// The HTTP status code is not inspected. Whatever body arrives is deserialized as a
        /// Response, and a null result is still wrapped, which leaves every accessor of the wrapper
        /// null.
        /// </summary>
        private async Task<ApplicationMonitorResponse> GetResponseFromHttpResponseMessage(HttpResponseMessage message)
        {
            var messageContent = await message.Content.ReadAsStringAsync();
            return new ApplicationMonitorResponse(JsonConvert.DeserializeObject<Response>(messageContent));
        }
    }
}
