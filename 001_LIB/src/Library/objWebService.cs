/*
 * Opens and closes a WCF client channel to the WS_SIGNERSoap service at the address in the system
 * parameters. Login can route traffic through the configured proxy by setting the process-wide
 * default web proxy. It then builds a BasicHttpBinding from the application config entry named
 * WS_SIGNERSoap and attaches AddUserAgentEndpointBehavior, whose inspector stamps fixed User-Agent
 * and Accept headers on every outgoing request. Callers use oConnect between Login and Logout;
 * Logout closes the channel and removes the certificate callback that Login registered.
 */
using LIB.WS;
using LIB.Library;
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace LIB.Library
{
    public class objWebService
    {
        public LIB.WS.WS_SIGNERSoap oConnect { get; set; }

        public objWebService()
        { }

        public static objWebService Login(objSettings oSettings)
        {
            string addressProxy = "";
            string domain = "";
            int portProxy = 0;
            // The proxy user name is read before the null check below, so oSettings._oProxyClient
            // and _oSystemPara must already be filled, as _getAllSettings does. Null credentials
            // become empty strings.
            string username = oSettings._oProxyClient.UserName != null ? oSettings._oProxyClient.UserName : "";
            string password = oSettings._oProxyClient.Pass != null ? oSettings._oProxyClient.Pass : "";

            // The callback is added to the static ServicePointManager, so it judges every HTTPS
            // connection in the process until Logout removes it.
            if (oSettings._oSystemPara.AddressPortE.Contains("https:"))
                ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;

            if (oSettings._oProxyClient != null && oSettings._oProxyClient.IsUsProxy)
            {
                HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(oSettings._oSystemPara.AddressPortE);

                addressProxy = vString._getValueToString(oSettings._oProxyClient.AddressProxy);
                domain = vString._getValueToString(oSettings._oProxyClient.Domain);
                // A null or non-numeric port makes Login throw here.
                portProxy = Convert.ToInt32(oSettings._oProxyClient.PortProxy.Trim());

                // Replacing the process-wide default proxy is what sends the WCF channel through
                // the proxy, since BasicHttpBinding uses the default web proxy unless its config
                // turns that off.
                WebRequest.DefaultWebProxy = new WebProxy(addressProxy, portProxy);

                myHttpWebRequest.Proxy = WebRequest.DefaultWebProxy;

                if (oSettings._oProxyClient.RequireAuthentication)
                {
                    if (domain.Length > 0)
                    {
                        myHttpWebRequest.Credentials = new NetworkCredential(domain + "\\" + username, password);
                        myHttpWebRequest.Proxy.Credentials = new NetworkCredential(domain + "\\" + username, password);
                    }
                    else
                    {
                        myHttpWebRequest.Credentials = new NetworkCredential(username, password);
                        myHttpWebRequest.Proxy.Credentials = new NetworkCredential(username, password);
                    }
                }

                //Kiểm tra kết nối Proxy khi test không check Proxy
                try
                {
                    // A test request through the new default proxy. The body is read and
                    // discarded, and any failure is swallowed so Login carries on.
                    HttpWebRequest myHttpWebRequest1 = WebRequest.Create("http://google.com.vn/") as HttpWebRequest;
                    using (WebResponse response = myHttpWebRequest1.GetResponse())
                    using (Stream stream = response.GetResponseStream())
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        string strKetQuaTest = sr.ReadToEnd();
                    }
                }
                catch
                {
                }
            }

            objWebService _kq = new objWebService();

            // The named binding section must exist in the application config, otherwise this
            // constructor throws.
            BasicHttpBinding b = new BasicHttpBinding("WS_SIGNERSoap");

            // Only addresses containing https: switch to transport security; other addresses keep
            // the mode from the config.
            if (oSettings._oSystemPara.AddressPortE.Contains("https:"))
                b.Security.Mode = BasicHttpSecurityMode.Transport;

            EndpointAddress ep = new EndpointAddress(oSettings._oSystemPara.AddressPortE);

            var factory = new ChannelFactory<WS_SIGNERSoap>(b, ep);

            factory.Endpoint.Behaviors.Find<System.ServiceModel.Description.ClientCredentials>().UserName.UserName = "";
            factory.Endpoint.Behaviors.Find<System.ServiceModel.Description.ClientCredentials>().UserName.Password = "";

            // Added before CreateChannel because endpoint behaviors are applied when the factory
            // opens, which creating the channel triggers.
            factory.Endpoint.Behaviors.Add(new AddUserAgentEndpointBehavior());

            WS_SIGNERSoap wssignerServer = factory.CreateChannel();

            _kq.oConnect = wssignerServer;
            return _kq;
        }

        /// <summary>
        /// Does nothing when oConnect is null, so it can be called even if Login never produced a
        /// channel.
        /// </summary>
        public void Logout()
        {
            if (oConnect != null)
            {
                try
                {
                    try
                    {
                        // Delegate removal matches by method, so a new delegate for the same
                        // static method removes one earlier registration.
                        ServicePointManager.ServerCertificateValidationCallback -= new RemoteCertificateValidationCallback(ValidateServerCertificate);
                    }
                    catch
                    {
                    }
                    ((ICommunicationObject)oConnect).Close();
                    ((ICommunicationObject)oConnect).Abort();
                }
                catch
                {
                    // If closing fails, Abort tears the channel down so it is not left open or
                    // faulted.
                    if (oConnect != null)
                    {
                        ((ICommunicationObject)oConnect).Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the certificate raised no SSL policy errors.
        /// </summary>
        public static bool ValidateServerCertificate(object sender,
         X509Certificate certificate, X509Chain chain,
         SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }

    public class AddUserAgentClientMessageInspector : IClientMessageInspector
    {
        /// <summary>
        /// Reuses the HTTP request property if the message already has one, and otherwise creates
        /// and adds it. Earlier headers therefore survive, and the two fixed ones are set or
        /// overwritten.
        /// </summary>
        public object BeforeSendRequest(ref System.ServiceModel.Channels.Message request, IClientChannel channel)
        {
            HttpRequestMessageProperty httpRequestMessage = new HttpRequestMessageProperty();
            var userAgent = "eBHXH";
            var contentType = "SampleClient";

            // The count check skips the indexer lookup when the message has no properties at all.
            if (request.Properties.Count == 0 || request.Properties[HttpRequestMessageProperty.Name] == null)
            {
                httpRequestMessage = new HttpRequestMessageProperty();
                httpRequestMessage.Headers["User-Agent"] = userAgent;
                httpRequestMessage.Headers["Accept"] = contentType;
                request.Properties.Add(HttpRequestMessageProperty.Name, httpRequestMessage);
            }
            else
            {
                HttpRequestMessageProperty httpRequestProperty = (HttpRequestMessageProperty)request.Properties[HttpRequestMessageProperty.Name];
                httpRequestProperty.Headers["User-Agent"] = userAgent;
                httpRequestProperty.Headers["Accept"] = contentType;
            }
            // No correlation state is returned, and AfterReceiveReply does nothing with replies.
            return null;
        }

        public void AfterReceiveReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
        {

        }
    }

    public class AddUserAgentEndpointBehavior : IEndpointBehavior
    {
        /// <summary>
        /// Only this member does work, registering the header inspector on the client runtime; the
        /// other interface members are empty.
        /// </summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(new AddUserAgentClientMessageInspector());
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {

        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {

        }

        public void Validate(ServiceEndpoint endpoint)
        {

        }
    }
}
