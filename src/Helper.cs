/*
 * Sends HTTP requests with a text body and returns the response body as a string; it also builds
 * one XML request string and compares files byte by byte. The public Post, Put and Get wrappers
 * hand their arguments to one private method. That method picks an Authorization header, logs the
 * description, body and URI, sends the request and logs the reply. Failures are logged, not
 * thrown, so callers get an empty string back when the request fails or returns a non-success
 * status.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Library
{
    public static class Helper
    {
        public static async Task<string> PostAsyncData(string content, Uri uri, string username, string password, Serilog.Core.Logger log, string logsdescription, string contentType = "application/xml", string token = "")
        {
            return await AsyncInvokeRequest(content, uri, username, password, log, logsdescription, contentType, HttpMethod.Post,token);
        }
        public static async Task<string> PutAsyncData(string content, Uri uri, string username, string password, Serilog.Core.Logger log, string logsdescription, string contentType = "application/xml", string token = "")
        {
            return await AsyncInvokeRequest(content, uri, username, password, log, logsdescription, contentType, HttpMethod.Put, token);
        }
        public static async Task<string> GetAsyncData(string content, Uri uri, string username, string password, Serilog.Core.Logger log, string logsdescription, string contentType = "application/xml", string token = "")
        {
            return await AsyncInvokeRequest(content, uri, username, password, log, logsdescription, contentType, HttpMethod.Get, token);
        }

        /// <summary>
        /// Works like GetAsyncData with the token fixed to empty, so a Bearer header is never sent,
        /// and Basic is used whenever a password is given.
        /// </summary>
        public static async Task<string> getAsyncData(string content, Uri uri, string username, string password, Serilog.Core.Logger log, string logsdescription, string contentType = "application/xml")
        {
            return await AsyncInvokeRequest(content, uri, username, password, log, logsdescription, contentType, HttpMethod.Get,"");
        }

        /// <summary>
        /// Each call creates and disposes its own HttpClient with a 90-second timeout, and the body
        /// is attached as StringContent for every method, GET included.
        /// </summary>
        private static async Task<string> AsyncInvokeRequest(string content, Uri uri, string username, string password, Serilog.Core.Logger log, string logsdescription, string contentType = "application/xml", HttpMethod method = default(HttpMethod),string token="")
        {
            var result = String.Empty;
            try
            {
                var httpClient = new HttpClient();
                httpClient.Timeout = new TimeSpan(0, 0, 90);
                // A non-blank token always wins and gives a Bearer header. A password without a
                // token gives Basic with the base64 of username:password, where non-ASCII
                // characters become '?' under ASCII encoding. Neither gives no Authorization
                // header.
                if (!string.IsNullOrWhiteSpace(password))
                {
                    if (string.IsNullOrWhiteSpace(token))
                        httpClient.DefaultRequestHeaders.Add("Authorization", string.Format("Basic {0}", Convert.ToBase64String(Encoding.ASCII.GetBytes(username + ":" + password))));
                    else
                        httpClient.DefaultRequestHeaders.Add("Authorization", string.Format("Bearer {0}", token));
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(token))
                        httpClient.DefaultRequestHeaders.Add("Authorization", string.Format("Bearer {0}", token));
                }

                log.Information(logsdescription);
                log.Information("Content: " + content);
                log.Information(string.Format("URI: {0}", uri));

                // The client was created before these using blocks, so it is disposed here on
                // success, or left to the garbage collector if the header or logging steps throw
                // first.
                using (httpClient)
                using (var request = new HttpRequestMessage(method, uri))
                {
                    using (var stringContent = new StringContent(content,Encoding.UTF8, contentType))
                    {
                        request.Content = stringContent;

                        // ResponseHeadersRead returns as soon as the headers arrive, and the body
                        // is read afterwards while the response is still undisposed.
                        using (var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                        {
                            // A non-success status throws HttpRequestException, which the handler
                            // below catches, so result stays empty.
                            response.EnsureSuccessStatusCode();
                            result = await response.Content.ReadAsStringAsync();
                        }
                        log.Information(result);
                    }
                }
            }
            catch (HttpRequestException fhr)
            {
                // Both handlers only log, and result is returned as it stood, empty unless the
                // body had already been read.
                log.Error("Someting wrong with the request. Unable to connect. " + fhr.Message,fhr);
            }
            catch (Exception e)
            {
                log.Error("Someting wrong with the request. Unable to connect.. " + e.Message,e);
            }
            return result;
        }
                
        /// <summary>
        /// Values are concatenated into the markup without escaping, so each argument must already
        /// be text that is valid inside an XML element.
        /// </summary>
        public static string XMLXUSRequestString(string datatargettype, string datatargetkey, string companycode, string enterpriseid, string serverid)
        {
            return "<UniversalShipmentRequest><ShipmentRequest><DataContext><DataTargetCollection><DataTarget><Type>"
                + datatargettype + "</Type><Key>"
                + datatargetkey + "</Key></DataTarget></DataTargetCollection><Company><Code>"
                + companycode + "</Code></Company><EnterpriseID>"
                + enterpriseid + "</EnterpriseID><ServerID>"
                + serverid + "</ServerID></DataContext></ShipmentRequest></UniversalShipmentRequest>";
        }

        /// <summary>
        /// Reads both files fully into memory before comparing, and a missing file throws instead
        /// of returning false.
        /// </summary>
        public static bool AreFileContentsEqual(string path1, string path2) =>
            File.ReadAllBytes(path1).SequenceEqual(File.ReadAllBytes(path2));

        /// <summary>
        /// Lengths are compared first, so files of different sizes return false without being read,
        /// and two empty files return true without being read.
        /// </summary>
        public static bool AreFileContentsEqual(FileInfo fi1, FileInfo fi2) =>
            (fi1.Length == fi2.Length)
            && (fi1.Length == 0 || File.ReadAllBytes(fi1.FullName).SequenceEqual(File.ReadAllBytes(fi2.FullName)));

    }
}
