/*
 * Sends one HTTP request to the remote signing service and reads the whole answer as bytes. Every
 * failure becomes a null return with the text in message instead of an exception, so callers such
 * as ApiStore._signHash must test for null and throw themselves.
 */
using System;
using System.IO;
using System.Net;

namespace solritra.lib.common.library
{
    /// <summary>
    /// Calls of the remote signing service configured in objSettingApi (Url, jwt_token, proxy).
    /// </summary>
    public static class vAPI
    {
        /// <summary>
        /// Sends body to Url + api with the JWT as bearer token. Returns the answer, or null with
        /// message filled when the service refuses or can't be reached.
        /// </summary>
        public static byte[] CallTsa(objSettingApi objSettingApi, string api, byte[] body, ref string message, string method)
        {
            try
            {
                // Trimming both sides joins the parts with exactly one slash: "x/" and
                // "/api/v2/cert/sign-hash" give "x/api/v2/cert/sign-hash".
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(objSettingApi.Url.TrimEnd('/') + "/" + api.TrimStart('/'));
                request.Method = method;
                // Any route whose name contains "tsr" is sent as a time-stamp query; every other
                // route is sent as JSON.
                request.ContentType = api.Contains("tsr") ? "application/timestamp-query" : "application/json";
                if (!string.IsNullOrEmpty(objSettingApi.user_agent)) request.UserAgent = objSettingApi.user_agent;
                request.Headers.Add("Authorization", "Bearer " + objSettingApi.jwt_token);
                objProxyClient proxy = objSettingApi._oProxyClient;
                // A proxy is set only when settings carry one and IsUsProxy is on; credentials are
                // added only when it also requires authentication.
                if (proxy != null && proxy.IsUsProxy)
                {
                    WebProxy webProxy = new WebProxy(proxy.AddressProxy + ":" + proxy.PortProxy);
                    if (proxy.RequireAuthentication) webProxy.Credentials = new NetworkCredential(proxy.UserName, proxy.Pass, proxy.Domain);
                    request.Proxy = webProxy;
                }
                if (objSettingApi.is_log)
                {
                    // The request is logged before its body is written.
                    Console.WriteLine(CurlLogger.HttpWebRequestToCurl(request));
                }
                // A GET or a null body sends no content and leaves ContentLength unset.
                if (body != null && method != "GET")
                {
                    request.ContentLength = body.Length;
                    using (Stream stream = request.GetRequestStream())
                        stream.Write(body, 0, body.Length);
                }
                // HttpWebRequest throws WebException for error status codes, so those answers land
                // in the catch below.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (MemoryStream ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    return ms.ToArray();
                }
            }
            catch (WebException ex)
            {
                message = ex.Message;
                // When the service answered with an error status, its response body replaces the
                // exception text as the message, and the response is closed.
                if (ex.Response != null)
                {
                    using (StreamReader reader = new StreamReader(ex.Response.GetResponseStream()))
                        message = reader.ReadToEnd();
                    ex.Response.Close();
                }
                return null;
            }
            catch (Exception ex)
            {
                // Other failures, such as a malformed Url, also yield null.
                message = ex.Message;
                return null;
            }
        }
    }
}
