// Replacement for the signing server that LIB (001) sends invoice XML to: "sign" (its HSM,
// Utimaco, when IsHSM: the slot's PIN must match), "signHsmMini" (a plain stand-in for the HSM
// Mini device attached to it) and "signXml" (the remote-signing service). Each takes base64 XML
// and an xpath (prefix inv for namespaceCTS), signs the node it names with the server's own key
// (enveloped XML-DSig, RSA-SHA256, certificate in KeyInfo) and answers {status, message: base64
// of the signed XML}. Every call needs one of its Basic users. The WS_SIGNER SOAP service at the
// root answers HelloWorld with the caller's User-Agent.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace Servers
{
    public class SignServer : LocalServer
    {
        public readonly X509Certificate2 Certificate;
        /// <summary>Basic users and their passwords.</summary>
        public readonly Dictionary<string, string> Users = new Dictionary<string, string>();
        /// <summary>HSM slots and their PINs.</summary>
        public readonly Dictionary<string, string> Slots = new Dictionary<string, string>();
        private readonly System.Security.Cryptography.RSA _key;

        public SignServer()
        {
            AsymmetricCipherKeyPair key;
            Certificate = new X509Certificate2(_selfSigned("CN=Signing server, O=Servers, C=VN", null, out key).GetEncoded());
            _key = DotNetUtilities.ToRSA((RsaPrivateCrtKeyParameters)key.Private);
        }

        protected override void Handle(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
        {
            string route = request.Url.AbsolutePath.Trim('/');
            if (route == "" && (request.Headers["SOAPAction"] ?? "").Trim('"') == "http://tempuri.org/HelloWorld")
            {
                string soap = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><HelloWorldResponse xmlns=\"http://tempuri.org/\"><HelloWorldResult>"
                    + SecurityElement.Escape("Hello " + request.UserAgent) + "</HelloWorldResult></HelloWorldResponse></s:Body></s:Envelope>";
                Reply(response, 200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(soap));
                return;
            }
            string auth = request.Headers["Authorization"] ?? "";
            string[] user = auth.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6))).Split(new[] { ':' }, 2) : new string[0];
            string password;
            if (user.Length != 2 || !Users.TryGetValue(user[0], out password) || password != user[1])
            {
                Send(response, 401, "error", "401", "Sai tài khoản hoặc mật khẩu");
                return;
            }
            if (route != "sign" && route != "signHsmMini" && route != "signXml")
            {
                Send(response, 404, "error", "404", "Không có chức năng " + route);
                return;
            }
            JObject input = JObject.Parse(Encoding.UTF8.GetString(body));
            string pin;
            if (route == "sign" && (bool?)input["IsHSM"] == true
                && (!Slots.TryGetValue((string)input["SlotIdHSM"] ?? "", out pin) || pin != (string)input["PassHSM"]))
            {
                Send(response, 200, "error", "HSM", "Sai khe hoặc mã PIN của HSM");
                return;
            }
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String((string)input["data"])));
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("inv", (string)input["namespaceCTS"] ?? "");
            XmlNode node = doc.SelectSingleNode((string)input["xpath"] ?? "/*", ns);
            if (node == null)
            {
                Send(response, 200, "error", "XPATH", "Không tìm thấy nút cần ký");
                return;
            }
            var signed = new SignedXml(doc) { SigningKey = _key };
            signed.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;
            var reference = new Reference("") { DigestMethod = SignedXml.XmlDsigSHA256Url };
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signed.AddReference(reference);
            signed.KeyInfo = new KeyInfo();
            signed.KeyInfo.AddClause(new KeyInfoX509Data(Certificate));
            signed.ComputeSignature();
            node.AppendChild(doc.ImportNode(signed.GetXml(), true));
            Send(response, 200, "success", "", Convert.ToBase64String(Encoding.UTF8.GetBytes(doc.OuterXml)));
        }

        private static void Send(HttpListenerResponse r, int status, string result, string code, string message)
        {
            string json = new JObject { ["status"] = result, ["code"] = code, ["message"] = message }.ToString(Newtonsoft.Json.Formatting.None);
            Reply(r, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
        }
    }
}
