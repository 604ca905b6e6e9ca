/*
 * Signs one fixed invoice through InvoiceModel._createXmlDataInvoice under each signing mode and
 * checks the result as XML-DSig. Settings turns the center, remote and HSM flags on or off, Sign
 * builds the same one-line invoice every time and returns base64 XML, and Verifies decodes it,
 * finds the signature and checks it against the expected certificate. Local signing uses a
 * certificate issued by TestPki, while the other modes are checked against the signing fixture's
 * certificate. An empty string is the expected result whenever signing is refused or fails, and
 * the last test checks the proxy and certificate-callback setup of the signing web service
 * channel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.ServiceModel;
using System.Text;
using System.Xml;
using LIB;
using LIB.Library;
using LIB.Model;
using Org.BouncyCastle.Crypto;
using Xunit;

namespace Tests.LibWeb
{
    [Collection("LibWeb")]
    public class SigningTests
    {
        private readonly WebServers _web;

        public SigningTests(WebServers web) { _web = web; }

        /// <summary>
        /// Builds a fresh key and certificate with TestPki and loads it through PKCS#12, so the
        /// private key is attached and exportable.
        /// </summary>
        private static X509Certificate2 LocalCert()
        {
            AsymmetricCipherKeyPair key = TestPki.NewKey();
            var pki = new TestPki();
            return new X509Certificate2(TestPki.Pkcs12(pki.Issue(key, "CN=Cong ty Ban, C=VN", 77), key, "pw"), "pw", X509KeyStorageFlags.Exportable);
        }

        private objSettings Settings(bool center, bool remote = false, bool hsm = false, string hsmType = null)
        {
            objSettings s = _web.Settings();
            s._oSystemPara.IsSignCenter = center;
            s._oSystemPara.IsRemoteSigning = remote;
            s._oSystemPara.IsHSM = hsm;
            s._oSystemPara.HsmType = hsmType;
            return s;
        }

        /// <summary>
        /// One line of 2 × 150000 = 300000 with VAT at 10% = 30000, so 330000 is payable. The date
        /// stays null unless given, and the HSM cases below depend on that.
        /// </summary>
        private static string Sign(objSettings s, string invoiceType = "01GTKT", bool after = false, X509Certificate2 cert = null, DateTime? date = null)
        {
            var unit = new UnitModel { C_NAME = "Công ty Bán", C_TAX_CODE = WebServers.User, C_TRANSITION_ADRESS = "Số 1 Hà Nội" };
            var form = new FormTypeModel { C_INVOICE_TYPE = invoiceType, C_NUMBER_FORM = "1", C_SYMBOL = "C24TAA" };
            var inv = new InvoiceModel
            {
                PK_INVOICE = "I1", C_MONEY_TYPE = "VND", C_EXCHANG_RATE = "0", C_PAY_TYPE = "TM/CK", C_PROCESS_INVOICE_STATUS = "HD_GOC", C_INVOICE_DATE = date,
                C_CUSTOMER_NAME = "Công ty Mua", C_TAX_CODE = "0100109106", C_TOTAL = 300000, C_TOTAL_VAT = 30000, C_TOTAL_PAYMENT = 330000
            };
            var lines = new List<GoodsRelateInvoiceModel> { new GoodsRelateInvoiceModel { C_ORDER = 1, C_GOODS_NAME = "Hàng", C_NUMBER = 2, C_PRICE = 150000, C_MONEY = 300000, C_VAT = 10, C_TOTAL_VAT = 30000 } };
            // after and cert are passed straight through, and the result is either base64 XML or
            // an empty string.
            return InvoiceModel._createXmlDataInvoice(s, new List<InvoiceModel> { inv }, null, inv, lines, unit, form, after, cert);
        }

        /// <summary>The signature inside inv:invoice, checked with the certificate; null when unsigned.</summary>
        private static bool? Verifies(string b64, X509Certificate2 cert, bool tamper = false)
        {
            // Whitespace is preserved because the digests cover the exact text, and reformatted
            // XML would fail the check.
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String(b64)));
            // SingleOrDefault also fails the test if more than one signature is present.
            var sig = (XmlElement)doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl).Cast<XmlNode>().SingleOrDefault();
            if (sig == null) return null;
            Assert.Equal("invoice", sig.ParentNode.LocalName);
            // The change is made after loading, so the signature no longer matches the altered
            // buyer tax code.
            if (tamper) doc.GetElementsByTagName("buyerTaxCode", "*").Cast<XmlNode>().First().InnerText = "0100000000";
            var sx = new SignedXml(doc);
            sx.LoadXml(sig);
            // Passing true checks only the signature value and not the certificate chain, which
            // test-issued certificates would not pass.
            return sx.CheckSignature(cert, true);
        }

        [Fact]
        public void J18_local_certificate_signature_verifies()
        {
            X509Certificate2 cert = LocalCert();
            var date = new DateTime(2024, 3, 5, 9, 30, 15);
            string b64 = Sign(Settings(false), cert: cert, date: date);
            Assert.True(Verifies(b64, cert));
            Assert.False(Verifies(b64, cert, tamper: true));
            // The invoice date is the signature's SigningTime, in an Object that SignedInfo references.
            string xml = Encoding.UTF8.GetString(Convert.FromBase64String(b64));
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlNode time = doc.GetElementsByTagName("SigningTime", SignedXml.XmlDsigNamespaceUrl).Cast<XmlNode>().Single();
            Assert.Equal("2024-03-05T09:30:15", time.InnerText);
            // SigningTime sits three levels below the Object element, and SignedInfo has to
            // reference that element's Id.
            string objectId = ((XmlElement)time.ParentNode.ParentNode.ParentNode).GetAttribute("Id");
            Assert.Contains(doc.GetElementsByTagName("Reference", SignedXml.XmlDsigNamespaceUrl).Cast<XmlElement>(), r => r.GetAttribute("URI") == "#" + objectId);
            // Changing only the date text breaks the signature, which shows the signing time is
            // covered by it.
            Assert.False(Verifies(Convert.ToBase64String(Encoding.UTF8.GetBytes(xml.Replace("2024-03-05T09:30:15", "2024-03-06T09:30:15"))), cert));
            // Local mode with no certificate gives an empty string.
            Assert.Equal("", Sign(Settings(false), cert: null));
        }

        [Fact]
        public void J18_remote_signing_and_the_signing_servers_hsm()
        {
            X509Certificate2 server = _web.Sign.Certificate;
            Assert.True(Verifies(Sign(Settings(false, remote: true)), server));
            // The center mode is given a date here; the Utimaco case below returns empty without
            // one.
            Assert.True(Verifies(Sign(Settings(true), date: DateTime.Now), server));

            objSettings utimaco = Settings(true, hsm: true, hsmType: "Utimaco");
            utimaco._oSystemPara._objHsmUtimaco = new objHsmUtimaco { SlotIdHSM = "1", PassHSM = "1234" };
            // Utimaco needs both a date and the right PIN: with no date, or with PIN 0000, the
            // result is empty.
            Assert.True(Verifies(Sign(utimaco, date: DateTime.Now), server));
            Assert.Equal("", Sign(utimaco));
            utimaco._oSystemPara._objHsmUtimaco.PassHSM = "0000";
            Assert.Equal("", Sign(utimaco, date: DateTime.Now));

            // HSMMini signs even with no date.
            Assert.True(Verifies(Sign(Settings(true, hsm: true, hsmType: "HSMMini")), server));
            objSettings refused = Settings(false, remote: true);
            refused._oServerConfigRS.Pass = "sai";
            // A wrong remote signing password gives an empty string.
            Assert.Equal("", Sign(refused));
        }

        [Fact]
        public void J18_deferred_signing_and_08HSPT_return_the_unsigned_xml()
        {
            // Deferred signing and type 08HSPT both return XML with no signature, so Verifies
            // gives null.
            Assert.Null(Verifies(Sign(Settings(false), after: true), null));
            Assert.Null(Verifies(Sign(Settings(true, hsm: true, hsmType: "HSMMini"), invoiceType: "08HSPT"), null));
        }

        [Fact]
        public void J35_signing_service_channel_through_the_proxy_of_Proxy_xml()
        {
            // Binding to port 0 and stopping again yields a free port with nothing listening,
            // which is used as the proxy address.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string file = Publib.PathFileAdmin + "Proxy.xml";
            // Proxy.xml is saved here and put back in finally, because _updateProxyClient writes
            // to it.
            string saved = File.Exists(file) ? File.ReadAllText(file) : null;
            IWebProxy before = WebRequest.DefaultWebProxy;
            try
            {
                objProxyClient._updateProxyClient(new objProxyClient { IsUsProxy = true, AddressProxy = "127.0.0.1", PortProxy = port.ToString(), RequireAuthentication = true, UserName = "u", Pass = "p" });
                objSettings s = _web.Settings();
                s._oProxyClient = objProxyClient._getProxyClient();
                // Login is expected to install the configured proxy as the default web proxy and
                // create the channel without opening it.
                objWebService ws = objWebService.Login(s);
                var proxy = (WebProxy)WebRequest.DefaultWebProxy;
                Assert.Equal(new Uri("http://127.0.0.1:" + port), proxy.Address);
                Assert.Equal("u", ((NetworkCredential)proxy.Credentials).UserName);
                var channel = (IClientChannel)ws.oConnect;
                Assert.Equal(new Uri(_web.Sign.Url), channel.RemoteAddress.Uri);
                Assert.Equal(CommunicationState.Created, channel.State);
                // The default proxy is put back before the first call, since nothing listens on
                // the proxy port.
                WebRequest.DefaultWebProxy = before;
                Assert.Equal("Hello eBHXH", ws.oConnect.HelloWorld());
                ws.Logout();
                // Logout closes the channel.
                Assert.Equal(CommunicationState.Closed, channel.State);

                s._oProxyClient = new objProxyClient();
                // With no proxy and an https address, Login adds the ValidateServerCertificate
                // callback and Logout removes it again.
                s._oSystemPara.AddressPortE = "https://127.0.0.1:1/";
                ws = objWebService.Login(s);
                Assert.Contains(ServicePointManager.ServerCertificateValidationCallback.GetInvocationList(), d => d.Method.Name == "ValidateServerCertificate");
                ws.Logout();
                // The callback list may be null after removal, so an empty array is used in its
                // place.
                Assert.DoesNotContain(ServicePointManager.ServerCertificateValidationCallback?.GetInvocationList() ?? new Delegate[0], d => d.Method.Name == "ValidateServerCertificate");
            }
            finally
            {
                WebRequest.DefaultWebProxy = before;
                if (saved == null) File.Delete(file); else File.WriteAllText(file, saved);
            }
        }
    }
}
