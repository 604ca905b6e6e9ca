/*
 * Builds the invoice XML through _createInvoiceXml1 and returns it as a string: either the Base64
 * of the unsigned XML, or the result of one of several signing routes. When signing is not
 * deferred and the form type is not "08HSPT", the settings decide the route. A signing center uses
 * either HSMMini or a JSON POST to a "sign" endpoint. Otherwise the XML is signed remotely or
 * locally with the given certificate. Every failure, including a caught exception, returns "", so
 * callers must treat an empty result as failure.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using LIB.Database.MySql;

namespace LIB.Model
{
    public partial class InvoiceModel : mysql_t_ihd_invoice, ICloneable
    {        
        /// <summary>
        /// _lstHoaDon, _objHDGoc, _lstSanpham, _objUnitModel and _oFormTypeModel feed the XML
        /// builder. _obj supplies only the signing date and the HSMMini context, and cert is used
        /// only on the local signing route.
        /// </summary>
        public static string _createXmlDataInvoice(Library.objSettings _objSettings, List<InvoiceModel> _lstHoaDon, InvoiceModel _objHDGoc, InvoiceModel _obj, List<GoodsRelateInvoiceModel> _lstSanpham, UnitModel _objUnitModel, FormTypeModel _oFormTypeModel, bool _isSignAfter, X509Certificate2 cert )
        {
            string Signature_Base64_CQT = "";
            string namespaceCTS = "http://laphoadon.gdt.gov.vn/2014/09/invoicexml/v1";
            try
            {
                XmlDocument docXml = _createInvoiceXml1(_objSettings, _lstHoaDon, _objHDGoc, _lstSanpham, _objUnitModel, _oFormTypeModel);//Tạo chuỗi xml, trả  về chuỗi xml được tạo
                // When _isSignAfter is true or the type is "08HSPT", signing is skipped and the
                // else branch at the end Base64-encodes the unsigned XML.
                if (!_isSignAfter && _oFormTypeModel.C_INVOICE_TYPE != "08HSPT")
                {
                    if (_objSettings._oSystemPara.IsSignCenter)//Trường hợp 5
                    {
                        //Trường hợp 5 ký bằng HSMMini trên máy chủ kí
                        if (_objSettings._oSystemPara.IsHSM && _objSettings._oSystemPara.HsmType == "HSMMini")
                        {
                            // Passed by ref so Sign_By_HsmMini can report a failure; a non-empty
                            // message aborts with "".
                            Library.vAPI.OutputData.dataOutError _objDataOutError = null;
                            Signature_Base64_CQT = Library.Xml.Sign_By_HsmMini(_objSettings, docXml, _oFormTypeModel, _obj, ref _objDataOutError);
                            if (Library.vString._getValueToString(_objDataOutError.message) != "") {
                                return "";
                            }
                        }
                        // Trường hợp 5 ký bằng HSM Utimaco trên trên máy chủ kí
                        else
                        {
                            // Creates the Utimaco settings object on demand so the slot and
                            // password reads below never dereference null; this writes into the
                            // caller's settings.
                            if (_objSettings._oSystemPara._objHsmUtimaco == null) _objSettings._oSystemPara._objHsmUtimaco = new objHsmUtimaco();
                           
                            // The XML is sent Base64-encoded, and the xpath tells the service
                            // which invoice node to sign under the inv namespace. signingdate uses
                            // .Value, so a null invoice date throws and ends in the catch,
                            // returning "".
                            string param_sign = JsonConvert.SerializeObject(new
                            {
                                data = Library.Security._base64Encode(docXml.InnerXml),
                                outype = "xml",
                                xpath = "//inv:transaction/inv:invoices/inv:invoice",
                                namespaceCTS = namespaceCTS,
                                type = "HD",
                                signingdate = _obj.C_INVOICE_DATE.Value.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                                IsHSM = _objSettings._oSystemPara.IsHSM,
                                SlotIdHSM = Library.vString._getValueToString(_objSettings._oSystemPara._objHsmUtimaco.SlotIdHSM),
                                PassHSM = Library.vString._getValueToString(_objSettings._oSystemPara._objHsmUtimaco.PassHSM),
                                taxcode = Library.vString._getValueToString(_objUnitModel.C_TAX_CODE)
                            });
                            //Tạo 1 objSettings gọi đến máy chủ kí xml
                            Library.objSettings _objSettingsSign = (Library.objSettings)_objSettings.Clone();
                            // The server config gets its own clone, so the URL and credential
                            // overrides below land on the copy and not on the object _objSettings
                            // holds.
                            _objSettingsSign._oServerConfigHoaDon = (Library.objServerConfig)_objSettings._oServerConfigHoaDon.Clone();
                            _objSettingsSign._oServerConfigHoaDon.Url = _objSettings._oSystemPara.AddressPortE;
                            _objSettingsSign._oServerConfigHoaDon.UserName = Admin.Config.UserNameAuthorizationApi;
                            _objSettingsSign._oServerConfigHoaDon.Pass = Admin.Config.PassAuthorizationApi;
                            // Sends the payload as a POST to the signing server's "sign" route,
                            // authenticated with the API credentials from Admin.Config.
                            string _result_sign = Library.vAPI._putData(_objSettingsSign, "POST", "sign", param_sign, false);
                            Library.vAPI.OutputData.dataOut _obj_sign = JsonConvert.DeserializeObject<Library.vAPI.OutputData.dataOut>(_result_sign);
                            // Only status "success" is accepted, and its message is returned as
                            // the signed result. Any other status returns "".
                            if (_obj_sign.status == "success")
                            {
                                Signature_Base64_CQT = _obj_sign.message;
                                
                            }
                            else
                            {
                                return "";
                            }
                        }
                    }
                    else
                    {
                        // Without a signing center, the XML is signed either by the remote service
                        // or locally with cert as an enveloped signature on the invoice node.
                        XmlDocument doc_sign_xml = new XmlDocument();
                        if (_objSettings._oSystemPara.IsRemoteSigning)
                        {
                            //kí hóa đơn từ xa
                            doc_sign_xml = Signer.vRemoteSigning._signXml(_objSettings, Library.Security._base64Encode(docXml.InnerXml));
                        }
                        else
                        {
                            //kí hóa đơn
                            doc_sign_xml = Library.Xml.Sign_Enveloped_HD(_objSettings._oConnectionType, _obj.C_INVOICE_DATE, docXml, cert, "//inv:transaction/inv:invoices/inv:invoice");
                        }
                        
                        // Both routes yield an XmlDocument, which is serialized and Base64-encoded
                        // the same way as the unsigned case.
                        Signature_Base64_CQT = Library.Security._base64Encode(doc_sign_xml.InnerXml);
                    }
                }
                else Signature_Base64_CQT = Library.Security._base64Encode(docXml.InnerXml);
                return Signature_Base64_CQT;
            }
            catch (Exception ex)
            {
                // Any exception here, from building, signing or JSON parsing, is swallowed and
                // reported only as "".
                return "";
            }
        }
    }
}
