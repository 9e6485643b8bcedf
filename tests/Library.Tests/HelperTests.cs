/*
 * Checks the HTTP helpers against a loopback HttpListener, and checks the XML and file helpers
 * directly. The class is its own Serilog sink, so tests can search events for what a helper
 * logged. Exchange starts the call before accepting the one request it answers, then returns both
 * what the server saw and what the call returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

namespace Library.Tests
{
    public class HelperTests : ILogEventSink
    {
        private readonly List<LogEvent> events = new List<LogEvent>();
        private readonly Logger log;

        public HelperTests()
        {
            // xUnit builds a new instance for each test, so this logger and events hold only the
            // running test's entries.
            log = new LoggerConfiguration().WriteTo.Sink(this).CreateLogger();
        }

        void ILogEventSink.Emit(LogEvent logEvent)
        {
            events.Add(logEvent);
        }

        /// <summary>
        /// Serves the one request that send makes on a loopback port, answering with status and
        /// "reply"; gives what arrived (method|content type|Authorization|body) and what send gave.
        /// </summary>
        private static async Task<(string arrived, string result)> Exchange(Func<Uri, Task<string>> send, int status = 200)
        {
            // Binding port 0 lets the system pick a free port, which is released at once so the
            // HttpListener prefix can name it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var uri = new Uri("http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/");
            free.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(uri.ToString());
                listener.Start();
                // The call is started before waiting for a request; awaiting it first would hang,
                // since nothing would answer it.
                var sending = send(uri);
                var context = await listener.GetContextAsync();
                var request = context.Request;
                // A missing Authorization header is null, which string.Join writes as empty, so no
                // header gives two adjacent bars.
                var arrived = string.Join("|", request.HttpMethod, request.ContentType, request.Headers["Authorization"], new StreamReader(request.InputStream).ReadToEnd());
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("reply"));
                context.Response.Close();
                return (arrived, await sending);
            }
        }

        [Fact]
        public async Task SendsEachMethodWithBasicAuthenticationAndLogsTheCall()
        {
            var calls = new Dictionary<string, Func<Uri, Task<string>>>
            {
                { "PostAsyncData", uri => Helper.PostAsyncData("<a/>", uri, "user", "pw", log, "PostAsyncData") },
                { "PutAsyncData", uri => Helper.PutAsyncData("<a/>", uri, "user", "pw", log, "PutAsyncData") },
                { "GetAsyncData", uri => Helper.GetAsyncData("<a/>", uri, "user", "pw", log, "GetAsyncData", "text/plain") },
                { "getAsyncData", uri => Helper.getAsyncData("<a/>", uri, "user", "pw", log, "getAsyncData") },
            };
            foreach (var call in calls)
            {
                var contentType = call.Key == "GetAsyncData" ? "text/plain" : "application/xml";
                // The expected method comes from the key: PostAsyncData loses AsyncData and is
                // uppercased to POST, and getAsyncData becomes GET the same way. Only GetAsyncData
                // was given text/plain.
                Assert.Equal((call.Key.Replace("AsyncData", "").ToUpper() + "|" + contentType + "; charset=utf-8|Basic dXNlcjpwdw==|<a/>", "reply"), await Exchange(call.Value));
                // The last argument to each helper is expected back as a logged message, word for
                // word.
                Assert.Contains(events, e => e.RenderMessage() == call.Key);
            }
            Assert.Contains(events, e => e.RenderMessage() == "Content: <a/>");
            Assert.DoesNotContain(events, e => e.Level == LogEventLevel.Error);
        }

        [Theory]
        [InlineData("pw", "token", "Bearer token")]
        [InlineData("", "token", "Bearer token")]
        [InlineData("", "", "")]
        public async Task TokenSendsBearerAndNoCredentialsSendNoAuthorization(string password, string token, string authorization)
        {
            // Cases: a token wins over a password, a token alone still gives Bearer, and with
            // neither no Authorization header is sent.
            var (arrived, _) = await Exchange(uri => Helper.PostAsyncData("<a/>", uri, "user", password, log, "post", token: token));
            Assert.Equal("POST|application/xml; charset=utf-8|" + authorization + "|<a/>", arrived);
        }

        [Fact]
        public async Task FailureIsLoggedAndGivesEmptyString()
        {
            // The server answers 401; the call must give an empty string and log an error naming
            // the status.
            var (_, result) = await Exchange(uri => Helper.PostAsyncData("<a/>", uri, "user", "pw", log, "post"), 401);
            Assert.Equal("", result);
            Assert.Contains(events, e => e.Level == LogEventLevel.Error && e.RenderMessage().Contains("401"));
        }

        [Fact]
        public async Task ConnectionIsClosedOnceTheCallIsDone()
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            var sending = Helper.PostAsyncData("<a/>", new Uri("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/"), "", "", log, "post");
            using (var connection = await server.AcceptTcpClientAsync())
            {
                var stream = connection.GetStream();
                // A raw socket writes the response by hand, with Content-Length 5 matching the
                // five bytes of reply.
                await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 5\r\n\r\nreply"));
                // Copying to Stream.Null ends when the client closes its side, which must happen
                // within five seconds.
                var draining = stream.CopyToAsync(Stream.Null);
                Assert.Equal("reply", await sending);
                Assert.Same(draining, await Task.WhenAny(draining, Task.Delay(5000)));
            }
            server.Stop();
        }

        [Fact]
        public void ShipmentRequestHoldsTheValuesInTheirElements()
        {
            // The assertion walks a fixed path through ShipmentRequest and DataContext, so each
            // argument must land in its own element.
            var request = XElement.Parse(Helper.XMLXUSRequestString("ForwardingShipment", "KEY1", "CPH", "ENT", "TST"));
            var context = request.Element("ShipmentRequest").Element("DataContext");
            var target = context.Element("DataTargetCollection").Element("DataTarget");
            Assert.Equal("ForwardingShipment|KEY1|CPH|ENT|TST", string.Join("|", target.Element("Type").Value, target.Element("Key").Value,
                context.Element("Company").Element("Code").Value, context.Element("EnterpriseID").Value, context.Element("ServerID").Value));
        }

        [Theory]
        [InlineData("abc", "abc", true)]
        [InlineData("abc", "abd", false)]
        [InlineData("abc", "abcd", false)]
        [InlineData("", "", true)]
        public void ComparesFilesByContent(string content1, string content2, bool equal)
        {
            // Cases: equal content, same length differing in one byte, one file a prefix of the
            // other, and two empty files, each through both overloads.
            var path1 = Path.GetTempFileName();
            var path2 = Path.GetTempFileName();
            File.WriteAllText(path1, content1);
            File.WriteAllText(path2, content2);
            Assert.Equal(equal, Helper.AreFileContentsEqual(path1, path2));
            Assert.Equal(equal, Helper.AreFileContentsEqual(new FileInfo(path1), new FileInfo(path2)));
            File.Delete(path1);
            File.Delete(path2);
        }
    }
}
