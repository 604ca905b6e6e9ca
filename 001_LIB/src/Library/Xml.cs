using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using Newtonsoft.Json;
using LIB.Model;

namespace LIB.Library
{
    /// <summary>
    /// Lists to and from the root/data_list/row XML of the settings files and config rows (reading
    /// hands on to solritra.lib.common's Publib), and the invoice XML signatures.
    /// </summary>
    public class Xml
    {
        public static string _pathRootXml = solritra.lib.common.library.Publib._pathRootXml;

        public static List<T> _createListObject<T>(string xml, T obj, string rootName)
        {
            return solritra.lib.common.library.Publib._createListObject<T>(xml, obj, rootName);
        }

        /// <summary>
        /// One row element per item under the path rootName, one child per readable property of a
        /// plain type (text, number, bool, date); nested objects are left out. "&lt;" and "&gt;" are
        /// written as the entities _createListObject turns back.
        /// </summary>
        public static XmlDocument _createXML<T>(List<T> list, string rootName)
        {
            XmlDocument doc = new XmlDocument();
            string[] path = rootName.Trim('/').Split('/');
            XmlNode parent = doc;
            for (int i = 0; i < path.Length - 1; i++)
                parent = parent.AppendChild(doc.CreateElement(path[i]));
            foreach (T item in list)
            {
                XmlElement row = doc.CreateElement(path[path.Length - 1]);
                foreach (var p in item.GetType().GetProperties())
                {
                    Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    if (!p.CanRead || p.GetIndexParameters().Length > 0 || !(t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)))
                        continue;
                    object v = p.GetValue(item, null);
                    string s = v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
                    XmlElement e = doc.CreateElement(p.Name);
                    e.InnerText = (s ?? "").Replace("<", "&#x3C;").Replace(">", "&#x3E;");
                    row.AppendChild(e);
                }
                parent.AppendChild(row);
            }
            return doc;
        }

        /// <summary>
        /// Signs the document with the certificate's key (enveloped, RSA-SHA256, the certificate
        /// in KeyInfo, the signing date as a signed SigningTime) and puts the signature in the node
        /// the xpath names (prefix inv is the invoice namespace); the document itself when the
        /// xpath finds nothing.
        /// </summary>
        public static XmlDocument Sign_Enveloped_HD(objConnectionType _oConnectionType, DateTime? _signingDate, XmlDocument doc, X509Certificate2 cert, string xpath)
        {
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("inv", "http://laphoadon.gdt.gov.vn/2014/09/invoicexml/v1");
            XmlNode node = doc.SelectSingleNode(xpath, ns) ?? doc.DocumentElement;
            SignedXml signed = new SignedXml(doc) { SigningKey = cert.GetRSAPrivateKey() };
            signed.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;
            Reference reference = new Reference("");
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            reference.DigestMethod = SignedXml.XmlDsigSHA256Url;
            signed.AddReference(reference);
            if (_signingDate.HasValue)
            {
                // The signing time, signed, as 008's H_D form writes it: an Object holding
                // SignatureProperties/SignatureProperty/SigningTime, referenced from SignedInfo.
                signed.Signature.Id = "seller-" + Guid.NewGuid().ToString("N");
                string timeId = "TimeStamp-" + Guid.NewGuid().ToString("N");
                XmlDocument time = new XmlDocument();
                time.LoadXml("<SignatureProperties xmlns=\"" + SignedXml.XmlDsigNamespaceUrl + "\"><SignatureProperty Target=\"#" + signed.Signature.Id + "\"><SigningTime>"
                    + _signingDate.Value.ToString("yyyy-MM-ddTHH:mm:ss") + "</SigningTime></SignatureProperty></SignatureProperties>");
                signed.AddObject(new DataObject(timeId, null, null, time.DocumentElement));
                signed.AddReference(new Reference("#" + timeId) { DigestMethod = SignedXml.XmlDsigSHA256Url });
            }
            KeyInfo keyInfo = new KeyInfo();
            keyInfo.AddClause(new KeyInfoX509Data(cert));
            signed.KeyInfo = keyInfo;
            signed.ComputeSignature();
            node.AppendChild(doc.ImportNode(signed.GetXml(), true));
            return doc;
        }

        /// <summary>
        /// Signs on the signing server's HSM Mini (route "signHsmMini" at SystemPara.AddressPortE):
        /// the base64 signed XML, or "" with the server's message in _dataOutError.
        /// </summary>
        public static string Sign_By_HsmMini(objSettings _objSettings, XmlDocument doc, FormTypeModel _oFormTypeModel, InvoiceModel _obj, ref vAPI.OutputData.dataOutError _dataOutError)
        {
            _dataOutError = new vAPI.OutputData.dataOutError();
            try
            {
                objSettings set = (objSettings)_objSettings.Clone();
                set._oServerConfigHoaDon = new objServerConfig { Url = _objSettings._oSystemPara.AddressPortE, UserName = Admin.Config.UserNameAuthorizationApi, Pass = Admin.Config.PassAuthorizationApi };
                string body = JsonConvert.SerializeObject(new
                {
                    data = Security._base64Encode(doc.InnerXml),
                    outype = "xml",
                    xpath = "//inv:transaction/inv:invoices/inv:invoice",
                    namespaceCTS = "http://laphoadon.gdt.gov.vn/2014/09/invoicexml/v1",
                    type = "HD"
                });
                var result = JsonConvert.DeserializeObject<vAPI.OutputData.dataOut>(vAPI._putData(set, "POST", "signHsmMini", body, false));
                if (result != null && result.status == "success")
                    return result.message;
                _dataOutError.message = result == null ? "Không ký được hóa đơn." : vString._getValueToString(result.message);
            }
            catch (Exception ex)
            {
                _dataOutError.message = ex.Message;
            }
            return "";
        }
    }
}
