using System;
using System.IO;
using System.Net;
using System.Text;

namespace LIB.Library
{
    public partial class vAPI
    {
        /// <summary>
        /// Calls function on the invoice API (settings' _oServerConfigHoaDon).
        /// </summary>
        public static string _putData(objSettings _objSettings, string method, string function, string body, bool isLogin)
        {
            return _request(_objSettings, _objSettings._oServerConfigHoaDon, method, function, body, isLogin);
        }

        /// <summary>
        /// Calls function on the CRM API (settings' _oServerConfigCrm).
        /// </summary>
        public static string _putDataCrm(objSettings _objSettings, string method, string function, string body)
        {
            return _request(_objSettings, _objSettings._oServerConfigCrm, method, function, body, false);
        }

        /// <summary>
        /// Calls function on the VAN API at the given server.
        /// </summary>
        public static string _putDataIVAN(objSettings _objSettings, objServerConfig _server, string method, string function, string body, bool isLogin)
        {
            return _request(_objSettings, _server, method, function, body, isLogin);
        }

        /// <summary>
        /// One JSON request to server.Url + function: a GET carries body as its query string, other
        /// methods as UTF-8 JSON. A logged-in call (isLogin) sends the settings' JWT as a Bearer
        /// token, any other the server's user and password as Basic; the settings' proxy is used
        /// when on. The answer's text, also for an HTTP error status; "" when nothing came back.
        /// </summary>
        private static string _request(objSettings _objSettings, objServerConfig _server, string method, string function, string body, bool isLogin)
        {
            try
            {
                string url = vString._getValueToString(_server.Url).TrimEnd('/') + "/" + function;
                if (method == "GET" && vString._getValueToString(body) != "")
                    url += "?" + body;
                using (WebClientEx client = new WebClientEx { Timeout = 100000, Encoding = Encoding.UTF8 })
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json; charset=utf-8";
                    if (isLogin && vString._getValueToString(_objSettings.jwt_token) != "")
                        client.Headers[HttpRequestHeader.Authorization] = "Bearer " + _objSettings.jwt_token;
                    else if (vString._getValueToString(_server.UserName) != "")
                        client.Headers[HttpRequestHeader.Authorization] = "Basic " + Security._base64Encode(_server.UserName + ":" + vString._getValueToString(_server.Pass));
                    objProxyClient proxy = _objSettings._oProxyClient;
                    if (proxy != null && proxy.IsUsProxy)
                    {
                        WebProxy webProxy = new WebProxy(vString._getValueToString(proxy.AddressProxy), NumberUtils._attemptConvertInt(proxy.PortProxy));
                        if (proxy.RequireAuthentication)
                            webProxy.Credentials = new NetworkCredential(proxy.UserName, proxy.Pass, vString._getValueToString(proxy.Domain));
                        client.Proxy = webProxy;
                    }
                    return method == "GET" ? client.DownloadString(url) : client.UploadString(url, method, body ?? "");
                }
            }
            catch (WebException ex)
            {
                if (ex.Response == null) return "";
                using (StreamReader r = new StreamReader(ex.Response.GetResponseStream(), Encoding.UTF8))
                    return r.ReadToEnd();
            }
            catch
            {
                return "";
            }
        }
    }
}
