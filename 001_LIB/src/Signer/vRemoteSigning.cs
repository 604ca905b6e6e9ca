using System.Xml;
using LIB.Library;
using Newtonsoft.Json;

namespace LIB.Signer
{
    public class vRemoteSigning
    {
        /// <summary>
        /// Has the remote-signing server (settings' _oServerConfigRS) sign the base64 invoice XML
        /// (route "signXml"); its answer's message is the signed XML in base64. A failure throws,
        /// which the caller turns into empty text.
        /// </summary>
        public static XmlDocument _signXml(objSettings _objSettings, string base64Xml)
        {
            objSettings set = (objSettings)_objSettings.Clone();
            set._oServerConfigHoaDon = _objSettings._oServerConfigRS;
            string body = JsonConvert.SerializeObject(new
            {
                data = base64Xml,
                xpath = "//inv:transaction/inv:invoices/inv:invoice",
                namespaceCTS = "http://laphoadon.gdt.gov.vn/2014/09/invoicexml/v1"
            });
            var result = JsonConvert.DeserializeObject<vAPI.OutputData.dataOut>(vAPI._putData(set, "POST", "signXml", body, false));
            if (result == null || result.status != "success")
                throw new System.Exception(result == null ? "Không ký được hóa đơn." : result.message);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Security._base64Decode(result.message));
            return doc;
        }
    }
}
