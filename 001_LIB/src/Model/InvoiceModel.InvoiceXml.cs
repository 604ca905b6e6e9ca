/*
 * Builds one XmlDocument that holds a transaction of invoices from the given invoice list. Each
 * invoice's data block is filled from its own invoice row, the shared goods lines, the seller unit
 * and, when supplied, the form type and the original invoice. Number precision is worked out once
 * from the first invoice. Every amount is formatted by one of two helpers, chosen by whether the
 * thread culture is vi-VN, and then has its commas removed. Optional elements are created for each
 * field but appended only when their text is non-empty, while the container nodes are always
 * appended. The goods lines are renumbered in place before they are written, so the caller's
 * objects change as a side effect.
 */
using LIB.Library;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace LIB.Model
{
    public partial class InvoiceModel : LIB.Database.MySql.mysql_t_ihd_invoice, ICloneable
    {
        /// <summary>
        /// Preconditions, judged by the dereferences below: _lst must hold at least one invoice,
        /// and _objSettings with its _oSystemPara, _objUnitModel and _lstSanpham must be non-null.
        /// _objHDGoc and _oFormTypeModel may be null; each has a fallback. The method only builds
        /// and returns the document; it writes nothing to disk and adds no signature element, even
        /// though it declares the signature prefix.
        /// </summary>
        public static XmlDocument _createInvoiceXml1(objSettings _objSettings, List<InvoiceModel> _lst, InvoiceModel _objHDGoc, List<GoodsRelateInvoiceModel> _lstSanpham, UnitModel _objUnitModel, FormTypeModel _oFormTypeModel)
        {
            // Every element below is created in ns and then given this prefix, so the serialized
            // tags read inv:name. dsNs is the XML digital signature namespace, bound to the ds
            // prefix on the root and on each invoice.
            string prefix = "inv";
            string ns = "http://laphoadon.gdt.gov.vn/2014/09/invoicexml/v1";
            string dsNs = "http://www.w3.org/2000/09/xmldsig#";

            // Cached culture data is cleared before the culture is captured once. Each amount
            // below branches on this single captured culture's Name, so all amounts in one
            // document go through the same formatter even if the thread culture changes during the
            // loop.
            System.Threading.Thread.CurrentThread.CurrentCulture.ClearCachedData();
            System.Globalization.CultureInfo _currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // These seven precision values come from the first invoice's C_STRUCTURE_DECIMAL and
            // C_MONEY_TYPE, and they are reused for every invoice in _lst. An empty _lst throws
            // here from the list indexer, before any XML exists. Each value is keyed by a category
            // string that selects quantity, unit price, line amount, discount, VAT rate, tax
            // amount or total.
            int _C_STRUCTURE_DECIMAL_SO_LUONG = Publib._formatTypeMoney(vString._getValueToString(_lst[0].C_STRUCTURE_DECIMAL), "SO_LUONG", _objSettings, _lst[0].C_MONEY_TYPE);
            int _C_STRUCTURE_DECIMAL_DON_GIA = Publib._formatTypeMoney(vString._getValueToString(_lst[0].C_STRUCTURE_DECIMAL), "DON_GIA", _objSettings, _lst[0].C_MONEY_TYPE);
            int _C_STRUCTURE_DECIMAL_THANH_TIEN = Publib._formatTypeMoney(vString._getValueToString(_lst[0].C_STRUCTURE_DECIMAL), "THANH_TIEN", _objSettings, _lst[0].C_MONEY_TYPE);
            int _C_STRUCTURE_DECIMAL_TIEN_CHIETKHAU = Publib._formatTypeMoney(vString._getValueToString(_lst[0].C_STRUCTURE_DECIMAL), "TIEN_CHIETKHAU", _objSettings, _lst[0].C_MONEY_TYPE);
            int _C_STRUCTURE_DECIMAL_VAT = Publib._formatTypeMoney(vString._getValueToString(_lst[0].C_STRUCTURE_DECIMAL), "VAT", _objSettings, _lst[0].C_MONEY_TYPE);
            int _C_STRUCTURE_DECIMAL_TIEN_THUE = Publib._formatTypeMoney(vString._getValueToString(_lst[0].C_STRUCTURE_DECIMAL), "TIEN_THUE", _objSettings, _lst[0].C_MONEY_TYPE);
            int _C_STRUCTURE_DECIMAL_TONG_TIEN = Publib._formatTypeMoney(vString._getValueToString(_lst[0].C_STRUCTURE_DECIMAL), "TONG_TIEN", _objSettings, _lst[0].C_MONEY_TYPE);

            // The declaration node is appended before the root element, so it heads the serialized
            // output.
            XmlDocument doc = new XmlDocument();
            XmlNode docNode = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(docNode);

            //Add transaction node
            XmlElement transaction = doc.CreateElement("transaction", ns);
            // CreateElement with only a namespace gives an unprefixed element, which would
            // serialize with a default namespace declaration. Setting Prefix afterwards binds it
            // to inv instead, and every element in this method repeats this step.
            transaction.Prefix = prefix;
            // Explicit xmlns attributes put both prefix bindings on the root element. Each invoice
            // element repeats them, so a single invoice element carries its bindings if it is
            // copied out of this document.
            transaction.SetAttribute("xmlns:ds", dsNs);
            transaction.SetAttribute("xmlns:inv", ns);
            doc.AppendChild(transaction);

            //Add resend node
            XmlElement resend = doc.CreateElement("resend", ns);
            resend.Prefix = prefix;
            // resend is fixed to 0 for every document this method produces.
            resend.InnerText = "0";
            transaction.AppendChild(resend);

            //Add invoices node
            XmlElement invoices = doc.CreateElement("invoices", ns);
            invoices.Prefix = prefix;
            transaction.AppendChild(invoices);

            // Each entry of _lst becomes its own invoice element under invoices, in list order.
            // Locals declared inside the loop, including the line counter, start fresh for every
            // invoice.
            foreach (var item in _lst)//Add invoice node
            {
                var invoice = doc.CreateElement("invoice", ns);
                invoice.Prefix = prefix;
                invoice.SetAttribute("xmlns:ds", dsNs);
                invoice.SetAttribute("xmlns:inv", ns);
                invoices.AppendChild(invoice);

                var invoiceData = doc.CreateElement("invoiceData", ns);
                invoiceData.Prefix = prefix;
                // The data block gets a fixed id attribute. Its children are appended in the order
                // of the statements below, so moving a block of code changes the element order in
                // the output.
                invoiceData.SetAttribute("id", "data");
                invoice.AppendChild(invoiceData);

                //Mã ứng dụng tạo HĐ của NNT bán hàng//Phát sinh khi có đồng bộ với HĐKP trước khi ký số
                var xsellerAppRecordId = doc.CreateElement("sellerAppRecordId", ns);
                xsellerAppRecordId.Prefix = prefix;
                if (vString._getValueToString(xsellerAppRecordId.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerAppRecordId);

                //Mã ứng dụng tạo HĐ gửi đến Máy tính tiền
                var xinvoiceAppRecordId = doc.CreateElement("invoiceAppRecordId", ns);
                xinvoiceAppRecordId.Prefix = prefix;
                if (vString._getValueToString(xinvoiceAppRecordId.InnerText).Length > 0)
                    invoiceData.AppendChild(xinvoiceAppRecordId);

                //Mã loại hóa đơn
                var xinvoiceType = doc.CreateElement("invoiceType", ns);
                xinvoiceType.Prefix = prefix;
                // When a form type is supplied, its values win for invoiceType, templateCode and
                // invoiceSeries. Otherwise the invoice row's own fields are used. The resulting
                // invoiceType text also decides later whether the delivery block is written.
                xinvoiceType.InnerText = _oFormTypeModel != null ? vString._getValueToString(_oFormTypeModel.C_INVOICE_TYPE) :
                    vString._getValueToString(item.C_INVOICE_TYPE);
                if (vString._getValueToString(xinvoiceType.InnerText).Length > 0)
                    invoiceData.AppendChild(xinvoiceType);

                //Ký hiệu mẫu hóa đơn
                var xtemplateCode = doc.CreateElement("templateCode", ns);
                xtemplateCode.Prefix = prefix;
                xtemplateCode.InnerText = _oFormTypeModel != null ? vString._getValueToString(_oFormTypeModel.C_NUMBER_FORM) : vString._getValueToString(item.C_NUMBER_FORM);
                if (vString._getValueToString(xtemplateCode.InnerText).Length > 0)
                    invoiceData.AppendChild(xtemplateCode);

                //Ký hiệu hóa đơn
                var xinvoiceSeries = doc.CreateElement("invoiceSeries", ns);
                xinvoiceSeries.Prefix = prefix;
                xinvoiceSeries.InnerText = _oFormTypeModel != null ? vString._getValueToString(_oFormTypeModel.C_SYMBOL) : vString._getValueToString(item.C_SYMBOL);
                if (vString._getValueToString(xinvoiceSeries.InnerText).Length > 0)
                    invoiceData.AppendChild(xinvoiceSeries);

                //Tên loại hóa đơn	
                var xinvoiceName = doc.CreateElement("invoiceName", ns);
                xinvoiceName.Prefix = prefix;
                // invoiceName has no fallback to the invoice row. With no form type the text is
                // empty and the element is left out.
                xinvoiceName.InnerText = _oFormTypeModel != null ? _oFormTypeModel.InvoiceTypeName : "";
                if (vString._getValueToString(xinvoiceName.InnerText).Length > 0)
                    invoiceData.AppendChild(xinvoiceName);

                //Số biên bản thỏa thuận
                var xcontractNumber = doc.CreateElement("contractNumber", ns);
                xcontractNumber.Prefix = prefix;
                if (vString._getValueToString(xcontractNumber.InnerText).Length > 0)
                    invoiceData.AppendChild(xcontractNumber);

                //Ngày biên bản thỏa thuận
                var xcontractDate = doc.CreateElement("contractDate", ns);
                xcontractDate.Prefix = prefix;
                if (vString._getValueToString(xcontractDate.InnerText).Length > 0)
                    invoiceData.AppendChild(xcontractDate);

                //Mã quốc tịnh tệ
                var xCurrencyCode = doc.CreateElement("currencyCode", ns);
                xCurrencyCode.Prefix = prefix;
                // The same C_MONEY_TYPE value is also compared with VND further down to choose the
                // foreign-currency total, and it is passed to the precision lookups.
                xCurrencyCode.InnerText = item.C_MONEY_TYPE;
                if (vString._getValueToString(xCurrencyCode.InnerText).Length > 0)
                    invoiceData.AppendChild(xCurrencyCode);

                //Tỷ giá ngoại tệ
                var xexchangeRate = doc.CreateElement("exchangeRate", ns);
                xexchangeRate.Prefix = prefix;
                // Only the exact string 0 is mapped to the text 1. Any other value, including
                // other spellings of zero, is parsed and formatted using the AfterDecimalNumber
                // setting rather than the structure-based precision used for amounts.
                if (item.C_EXCHANG_RATE == "0")
                    xexchangeRate.InnerText = "1";
                else
                {
                    // Whichever helper runs, every comma is stripped from its result, so a text
                    // such as 1,234 becomes 1234. The same culture test and comma removal are
                    // repeated for each amount below.
                    if (_currentCulture.Name == "vi-VN")
                        xexchangeRate.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(item.C_EXCHANG_RATE),
                            _objSettings._oSystemPara.AfterDecimalNumber).Replace(",", "");
                    else
                        xexchangeRate.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(item.C_EXCHANG_RATE),
                            _objSettings._oSystemPara.AfterDecimalNumber).Replace(",", "");
                }
                if (vString._getValueToString(xexchangeRate.InnerText).Length > 0)
                    invoiceData.AppendChild(xexchangeRate);

                //Ghi chú trên hoá đơn
                var xinvoiceNote = doc.CreateElement("invoiceNote", ns);
                xinvoiceNote.Prefix = prefix;
                xinvoiceNote.InnerText = item.C_NOTE_ON_INVOICE;
                if (vString._getValueToString(xinvoiceNote.InnerText).Length > 0)
                    invoiceData.AppendChild(xinvoiceNote);

                //Loại điều chỉnh
                var xadjustmentType = doc.CreateElement("adjustmentType", ns);
                xadjustmentType.Prefix = prefix;
                // adjustmentType is copied from its own field. It is independent of
                // C_ADJUSTED_FORM, which drives the true and false flags further down.
                xadjustmentType.InnerText = item.adjustment_type;
                if (vString._getValueToString(xadjustmentType.InnerText).Length > 0)
                    invoiceData.AppendChild(xadjustmentType);

                //Mã của hoá đơn gốc
                var xoriginalInvoiceId = doc.CreateElement("originalInvoiceId", ns);
                xoriginalInvoiceId.Prefix = prefix;
                // The original invoice id is filled only when the row's C_PROCESS_INVOICE_STATUS
                // is not HD_GOC and an original invoice object was passed. For example, status
                // HD_GOC leaves the element out even when _objHDGoc is given, and any other status
                // with a null _objHDGoc also leaves it out.
                if (item.C_PROCESS_INVOICE_STATUS != "HD_GOC")
                    if (_objHDGoc != null)
                        xoriginalInvoiceId.InnerText = vString._getValueToString(_objHDGoc.C_CERTIFIED_ID);
                if (vString._getValueToString(xoriginalInvoiceId.InnerText).Length > 0)
                    invoiceData.AppendChild(xoriginalInvoiceId);

                //Thông tin kèm theo của hoá đơn điều chỉnh”
                var xadditionalReferenceDesc = doc.CreateElement("additionalReferenceDesc", ns);
                xadditionalReferenceDesc.Prefix = prefix;
                xadditionalReferenceDesc.InnerText = item.C_ADDITIONAL_REFERENCE_DESC;
                if (vString._getValueToString(xadditionalReferenceDesc.InnerText).Length > 0)
                    invoiceData.AppendChild(xadditionalReferenceDesc);

                //Ngày thông tin kèm theo của hoá đơn điều chỉnh
                var xadditionalReferenceDate = doc.CreateElement("additionalReferenceDate", ns);
                xadditionalReferenceDate.Prefix = prefix;
                // The nullable date is cast only after the null test and is written as yyyy-MM-dd.
                // A null date leaves the text empty, so the element is omitted.
                if (item.C_ADDITIONAL_REFERENCE_DATE != null)
                    xadditionalReferenceDate.InnerText = ((DateTime)item.C_ADDITIONAL_REFERENCE_DATE).ToString("yyyy-MM-dd");
                if (vString._getValueToString(xadditionalReferenceDate.InnerText).Length > 0)
                    invoiceData.AppendChild(xadditionalReferenceDate);

                //Tên đơn vị bán hàng
                var xsellerLegalName = doc.CreateElement("sellerLegalName", ns);
                xsellerLegalName.Prefix = prefix;
                // Seller fields come from the one unit object, so they are identical under every
                // invoice. A null _objUnitModel throws at this line on the first invoice.
                xsellerLegalName.InnerText = _objUnitModel.C_NAME;
                if (vString._getValueToString(xsellerLegalName.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerLegalName);

                //Mã số thuế đơn vị bán hàng
                var xsellerTaxCode = doc.CreateElement("sellerTaxCode", ns);
                xsellerTaxCode.Prefix = prefix;
                xsellerTaxCode.InnerText = _objUnitModel.C_TAX_CODE;
                if (vString._getValueToString(xsellerTaxCode.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerTaxCode);

                //Địa chỉđơn vị bán hàng
                var xsellerAddressLine = doc.CreateElement("sellerAddressLine", ns);
                xsellerAddressLine.Prefix = prefix;
                // When the unit's C_ADRESS is empty, C_TRANSITION_ADRESS is used instead. For
                // example, an empty address with a non-empty transition address writes the
                // transition address; if both are empty, the element is omitted.
                xsellerAddressLine.InnerText = vString._getValueToString(_objUnitModel.C_ADRESS) == "" ? vString._getValueToString(_objUnitModel.C_TRANSITION_ADRESS) : vString._getValueToString(_objUnitModel.C_ADRESS);
                if (vString._getValueToString(xsellerAddressLine.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerAddressLine);

                //Mã bưu điện
                var xsellerPostalCode = doc.CreateElement("sellerPostalCode", ns);
                xsellerPostalCode.Prefix = prefix;
                if (vString._getValueToString(xsellerPostalCode.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerPostalCode);

                //Tên huyện
                var xsellerDistrictName = doc.CreateElement("sellerDistrictName", ns);
                xsellerDistrictName.Prefix = prefix;
                if (vString._getValueToString(xsellerDistrictName.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerDistrictName);

                //Tên tỉnh thành
                var xsellerCityName = doc.CreateElement("sellerCityName", ns);
                xsellerCityName.Prefix = prefix;
                if (vString._getValueToString(xsellerCityName.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerCityName);

                //Mã quốc giahuyện
                var xsellerCountryCode = doc.CreateElement("sellerCountryCode", ns);
                xsellerCountryCode.Prefix = prefix;
                // The seller country code is a fixed literal, so this element is always present.
                xsellerCountryCode.InnerText = "VN";
                if (vString._getValueToString(xsellerCountryCode.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerCountryCode);

                //Số điện thoại
                var xsellerPhoneNumber = doc.CreateElement("sellerPhoneNumber", ns);
                xsellerPhoneNumber.Prefix = prefix;
                xsellerPhoneNumber.InnerText = _objUnitModel.C_MOBILE;
                if (vString._getValueToString(xsellerPhoneNumber.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerPhoneNumber);

                //Số fax
                var xsellerFaxNumber = doc.CreateElement("sellerFaxNumber", ns);
                xsellerFaxNumber.Prefix = prefix;
                xsellerFaxNumber.InnerText = _objUnitModel.C_FAX;
                if (vString._getValueToString(xsellerFaxNumber.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerFaxNumber);

                //Thư điện tử
                var xsellerEmail = doc.CreateElement("sellerEmail", ns);
                xsellerEmail.Prefix = prefix;
                xsellerEmail.InnerText = _objUnitModel.C_EMAIL;
                if (vString._getValueToString(xsellerEmail.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerEmail);

                //Tên ngân hàng
                var xsellerBankName = doc.CreateElement("sellerBankName", ns);
                xsellerBankName.Prefix = prefix;
                xsellerBankName.InnerText = _objUnitModel.C_BANK_NAME;
                if (vString._getValueToString(xsellerBankName.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerBankName);

                //Số tài khoản ngân hàng
                var xsellerBankAccount = doc.CreateElement("sellerBankAccount", ns);
                xsellerBankAccount.Prefix = prefix;
                xsellerBankAccount.InnerText = _objUnitModel.C_ACCOUNT_BANK;
                if (vString._getValueToString(xsellerBankAccount.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerBankAccount);

                //Tên người liên hệ
                var xsellerContactPersonName = doc.CreateElement("sellerContactPersonName", ns);
                xsellerContactPersonName.Prefix = prefix;
                xsellerContactPersonName.InnerText = _objUnitModel.C_CONTACT_NAME;
                if (vString._getValueToString(xsellerContactPersonName.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerContactPersonName);

                //Tên chữ kí
                var xsellerSignedPersonName = doc.CreateElement("sellerSignedPersonName", ns);
                xsellerSignedPersonName.Prefix = prefix;
                // The signer name comes from C_REPLICENTATIVE.
                xsellerSignedPersonName.InnerText = _objUnitModel.C_REPLICENTATIVE;
                if (vString._getValueToString(xsellerSignedPersonName.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerSignedPersonName);

                //Tên người lập HĐ
                var xsellerSubmittedPersonName = doc.CreateElement("sellerSubmittedPersonName", ns);
                xsellerSubmittedPersonName.Prefix = prefix;
                // The submitter name reuses C_CONTACT_NAME, so it always equals
                // sellerContactPersonName written just above.
                xsellerSubmittedPersonName.InnerText = _objUnitModel.C_CONTACT_NAME;
                if (vString._getValueToString(xsellerSubmittedPersonName.InnerText).Length > 0)
                    invoiceData.AppendChild(xsellerSubmittedPersonName);

                //Tên hiển thị khách hàng
                var xbuyerDisplayName = doc.CreateElement("buyerDisplayName", ns);
                xbuyerDisplayName.Prefix = prefix;
                // buyerDisplayName takes the row's contact name, while buyerLegalName below takes
                // C_CUSTOMER_NAME. The two can differ.
                xbuyerDisplayName.InnerText = item.C_CONTACT_NAME;
                if (vString._getValueToString(xbuyerDisplayName.InnerText).Length > 0)
                    invoiceData.AppendChild(xbuyerDisplayName);

                //Tên đơn vị khách hàng
                var xbuyerLegalName = doc.CreateElement("buyerLegalName", ns);
                xbuyerLegalName.Prefix = prefix;
                xbuyerLegalName.InnerText = item.C_CUSTOMER_NAME;
                if (vString._getValueToString(xbuyerLegalName.InnerText).Length > 0)
                    invoiceData.AppendChild(xbuyerLegalName);

                //Mã số thuế KH
                var xbuyerTaxCode = doc.CreateElement("buyerTaxCode", ns);
                xbuyerTaxCode.Prefix = prefix;
                xbuyerTaxCode.InnerText = item.C_TAX_CODE;
                if (vString._getValueToString(xbuyerTaxCode.InnerText).Length > 0)
                    invoiceData.AppendChild(xbuyerTaxCode);

                //Địa chỉ KH
                var xbuyerAddressLine = doc.CreateElement("buyerAddressLine", ns);
                xbuyerAddressLine.Prefix = prefix;
                xbuyerAddressLine.InnerText = item.C_CONTACT_ADRESS;
                if (vString._getValueToString(xbuyerAddressLine.InnerText).Length > 0)
                    invoiceData.AppendChild(xbuyerAddressLine);

                //Mã bưu điện
                var xbuyerPostalCode = doc.CreateElement("buyerPostalCode", ns);
                xbuyerPostalCode.Prefix = prefix;
                if (vString._getValueToString(xbuyerPostalCode.InnerText).Length > 0)
                    invoiceData.AppendChild(xbuyerPostalCode);

                //Tên huyện
                var xbuyerDistrictName = doc.CreateElement("buyerDistrictName", ns);
                xbuyerDistrictName.Prefix = prefix;
                if (vString._getValueToString(xbuyerDistrictName.InnerText).Length > 0)
                    invoiceData.AppendChild(xbuyerDistrictName);

                //Tên tỉnh thành
                var xbuyerCityName = doc.CreateElement("buyerCityName", ns);
                xbuyerCityName.Prefix = prefix;
                if (vString._getValueToString(xbuyerCityName.InnerText).Length > 0)
                    invoiceData.AppendChild(xbuyerCityName);

                //Mã quốc gia
                var xbuyerCountryCode = doc.CreateElement("buyerCountryCode", ns);
                xbuyerCountryCode.Prefix = prefix;
                if (vString._getValueToString(xbuyerCountryCode.InnerText).Length > 0)
                    invoiceData.AppendChild(xbuyerCountryCode);

                //Số điện thoại KH
                var xbuyerPhoneNumber = doc.CreateElement("buyerPhoneNumber", ns);
                xbuyerPhoneNumber.Prefix = prefix;
                xbuyerPhoneNumber.InnerText = item.C_CONTACT_MOBILE;
                if (vString._getValueToString(xbuyerPhoneNumber.InnerText).Length > 0)
                    invoiceData.AppendChild(xbuyerPhoneNumber);

                //Số fax
                var xbuyerFaxNumber = doc.CreateElement("buyerFaxNumber", ns);
                xbuyerFaxNumber.Prefix = prefix;
                if (vString._getValueToString(xbuyerFaxNumber.InnerText).Length > 0)
                    invoiceData.AppendChild(xbuyerFaxNumber);

                //Thư điện tử
                var xbuyerEmail = doc.CreateElement("buyerEmail", ns);
                xbuyerEmail.Prefix = prefix;
                xbuyerEmail.InnerText = item.C_CONTACT_EMAIL;
                if (vString._getValueToString(xbuyerEmail.InnerText).Length > 0)
                    invoiceData.AppendChild(xbuyerEmail);

                //Tên ngân hàng
                var xbuyerBankName = doc.CreateElement("buyerBankName", ns);
                xbuyerBankName.Prefix = prefix;
                // buyerBankName is filled from C_BANK_NUMBER, and buyerBankAccount from
                // C_ACCOUNT_NUMBER. The payment block below writes these same two fields again as
                // bankName and bankAccountNumber.
                xbuyerBankName.InnerText = item.C_BANK_NUMBER;
                if (vString._getValueToString(xbuyerBankName.InnerText).Length > 0)
                    invoiceData.AppendChild(xbuyerBankName);

                //Số tài khoản ngân hàng
                var xbuyerBankAccount = doc.CreateElement("buyerBankAccount", ns);
                xbuyerBankAccount.Prefix = prefix;
                xbuyerBankAccount.InnerText = item.C_ACCOUNT_NUMBER;
                if (vString._getValueToString(xbuyerBankAccount.InnerText).Length > 0)
                    invoiceData.AppendChild(xbuyerBankAccount);

                // Exactly one payment element is created per invoice. It is appended even when all
                // of its optional children are left out.
                var xpayments = doc.CreateElement("payments", ns);
                xpayments.Prefix = prefix;
                invoiceData.AppendChild(xpayments);//Bắt buộc phải luôn luôn có nút node này

                var xpayment = doc.CreateElement("payment", ns);
                xpayment.Prefix = prefix;
                xpayments.AppendChild(xpayment);



                //Tên phương thức thanh toán
                var xpaymentMethodName = doc.CreateElement("paymentMethodName", ns);
                xpaymentMethodName.Prefix = prefix;
                // The payment method is copied as stored in C_PAY_TYPE.
                xpaymentMethodName.InnerText = item.C_PAY_TYPE;
                if (vString._getValueToString(xpaymentMethodName.InnerText).Length > 0)
                    xpayment.AppendChild(xpaymentMethodName);

                //Ghi chú thanh toán
                var xpaymentNote = doc.CreateElement("paymentNote", ns);
                xpaymentNote.Prefix = prefix;
                if (vString._getValueToString(xpaymentNote.InnerText).Length > 0)
                    xpayment.AppendChild(xpaymentNote);

                //Giá trị thanh toán
                var xpaymentAmount = doc.CreateElement("paymentAmount", ns);
                xpaymentAmount.Prefix = prefix;
                // paymentAmount uses C_TOTAL_PAYMENT with the total precision. This is the same
                // value and precision as totalAmountWithVAT near the end, so the two texts match.
                if (_currentCulture.Name == "vi-VN")
                    xpaymentAmount.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(item.C_TOTAL_PAYMENT),
                        _C_STRUCTURE_DECIMAL_TONG_TIEN).Replace(",", "");
                else
                    xpaymentAmount.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(item.C_TOTAL_PAYMENT),
                        _C_STRUCTURE_DECIMAL_TONG_TIEN).Replace(",", "");
                if (vString._getValueToString(xpaymentAmount.InnerText).Length > 0)
                    xpayment.AppendChild(xpaymentAmount);

                //Thời hạn thanh toán
                var xpaymentDueDate = doc.CreateElement("paymentDueDate", ns);
                xpaymentDueDate.Prefix = prefix;
                // The due date follows the same null-to-omitted rule as the other dates, in
                // yyyy-MM-dd form.
                if (item.C_PAYMENT_TERM != null)
                    xpaymentDueDate.InnerText = ((DateTime)item.C_PAYMENT_TERM).ToString("yyyy-MM-dd");
                if (vString._getValueToString(xpaymentDueDate.InnerText).Length > 0)
                    xpayment.AppendChild(xpaymentDueDate);

                //Kì hạn thanh toán
                var xpaymentTerm = doc.CreateElement("paymentTerm", ns);
                xpaymentTerm.Prefix = prefix;
                if (vString._getValueToString(xpaymentTerm.InnerText).Length > 0)
                    xpayment.AppendChild(xpaymentTerm);

                //Tên ngân hàng
                var xbankName = doc.CreateElement("bankName", ns);
                xbankName.Prefix = prefix;
                xbankName.InnerText = item.C_BANK_NUMBER;
                if (vString._getValueToString(xbankName.InnerText).Length > 0)
                    xpayment.AppendChild(xbankName);

                //Số tài khoản ngân hàng
                var xbankAccountNumber = doc.CreateElement("bankAccountNumber", ns);
                xbankAccountNumber.Prefix = prefix;
                xbankAccountNumber.InnerText = item.C_ACCOUNT_NUMBER;
                if (vString._getValueToString(xbankAccountNumber.InnerText).Length > 0)
                    xpayment.AppendChild(xbankAccountNumber);

                // The delivery block exists only for these two invoice types, taken from the
                // invoiceType written above (_oFormTypeModel's when given). Its children follow the
                // same non-empty rule as the rest of the document.
                if ((xinvoiceType.InnerText == "03XKNB") || (xinvoiceType.InnerText == "04HGDL"))
                {
                    // The delivery element is appended before its children are built, and it sits
                    // between payments and items in the output. It can therefore appear with no
                    // children when every delivery field is empty.
                    var xdelivery = doc.CreateElement("delivery", ns);
                    xdelivery.Prefix = prefix;
                    invoiceData.AppendChild(xdelivery);//Bắt buộc phải luôn luôn có nút node này

                    //Số lệnh điều động nội bộ
                    var xdeliveryOrderNumber = doc.CreateElement("deliveryOrderNumber", ns);
                    xdeliveryOrderNumber.Prefix = prefix;
                    xdeliveryOrderNumber.InnerText = item.C_DELIVERY_ORDER_NUMBER;
                    if (vString._getValueToString(xdeliveryOrderNumber.InnerText).Length > 0)
                        xdelivery.AppendChild(xdeliveryOrderNumber);

                    //Ngày điều động
                    var xdeliveryOrderDate = doc.CreateElement("deliveryOrderDate", ns);
                    xdeliveryOrderDate.Prefix = prefix;
                    // A null order date becomes an empty string here, which keeps
                    // deliveryOrderDate out.
                    xdeliveryOrderDate.InnerText = item.C_DELIVERY_ORDER_DATE != null ? ((DateTime)item.C_DELIVERY_ORDER_DATE).ToString("yyyy-MM-dd") : "";
                    if (vString._getValueToString(xdeliveryOrderDate.InnerText).Length > 0)
                        xdelivery.AppendChild(xdeliveryOrderDate);

                    //Người điều động
                    var xdeliveryOrderBy = doc.CreateElement("deliveryOrderBy", ns);
                    xdeliveryOrderBy.Prefix = prefix;
                    xdeliveryOrderBy.InnerText = item.C_DELIVERY_ORDER_BY;
                    if (vString._getValueToString(xdeliveryOrderBy.InnerText).Length > 0)
                        xdelivery.AppendChild(xdeliveryOrderBy);

                    //Bên vận chuyển
                    var xdeliveryBy = doc.CreateElement("deliveryBy", ns);
                    xdeliveryBy.Prefix = prefix;
                    xdeliveryBy.InnerText = item.C_DELIVERY_BY;
                    if (vString._getValueToString(xdeliveryBy.InnerText).Length > 0)
                        xdelivery.AppendChild(xdeliveryBy);


                    //Kho xuất
                    var xfromWarehouseName = doc.CreateElement("fromWarehouseName", ns);
                    xfromWarehouseName.Prefix = prefix;
                    xfromWarehouseName.InnerText = item.C_FROM_WAREHOUSE;
                    if (vString._getValueToString(xfromWarehouseName.InnerText).Length > 0)
                        xdelivery.AppendChild(xfromWarehouseName);

                    //Kho nhập
                    var xtoWarehouseName = doc.CreateElement("toWarehouseName", ns);
                    xtoWarehouseName.Prefix = prefix;
                    xtoWarehouseName.InnerText = item.C_TO_WAREHOUSE;
                    if (vString._getValueToString(xtoWarehouseName.InnerText).Length > 0)
                        xdelivery.AppendChild(xtoWarehouseName);


                    //Hình thức vận chuyển
                    var xtransportationMethod = doc.CreateElement("transportationMethod", ns);
                    xtransportationMethod.Prefix = prefix;
                    xtransportationMethod.InnerText = item.C_TRANSPORTATION_METHOD;
                    if (vString._getValueToString(xtransportationMethod.InnerText).Length > 0)
                        xdelivery.AppendChild(xtransportationMethod);

                    //Số Container
                    var xcontainerNumber = doc.CreateElement("containerNumber", ns);
                    xcontainerNumber.Prefix = prefix;
                    if (vString._getValueToString(xcontainerNumber.InnerText).Length > 0)
                        xdelivery.AppendChild(xcontainerNumber);

                    // The order content is copied from C_DELIVERY_ORDER_CONTENT and is the last
                    // child of delivery.
                    var xdeliveryOrderContent = doc.CreateElement("deliveryOrderContent", ns);
                    xdeliveryOrderContent.Prefix = prefix;
                    xdeliveryOrderContent.InnerText = item.C_DELIVERY_ORDER_CONTENT;
                    if (vString._getValueToString(xdeliveryOrderContent.InnerText).Length > 0)
                        xdelivery.AppendChild(xdeliveryOrderContent);
                }

                // items is appended even when _lstSanpham is empty, giving an empty items element.
                var xitems = doc.CreateElement("items", ns);
                xitems.Prefix = prefix;
                invoiceData.AppendChild(xitems);//Bắt buộc phải luôn luôn có nút node này

                // This is a new list but holds the same objects as _lstSanpham. The C_ORDER
                // renumbering below therefore changes the caller's items and every later read of
                // _lstSanpham, including the tax grouping. Because _lstSanpham is shared, the same
                // lines are written under every invoice in _lst.
                List<GoodsRelateInvoiceModel> _itemSPs = _lstSanpham.Select(_item => _item).ToList();

                // The counter restarts at zero for each invoice. Because the renumbering gives the
                // same result when run again on already numbered lines, each invoice receives the
                // same numbers.
                int _index = 0;
                // Renumbering depends on IsEstate. When it is off, every non-null C_ORDER is
                // replaced by the next count and nulls stay null; for example, 5, null, 0, 7
                // becomes 1, null, 2, 3. When it is on, zeros are kept, nulls become 0 and other
                // values are counted; the same input becomes 1, 0, 0, 2.
                _itemSPs.ForEach(p =>
                {
                    if (p.C_ORDER != null)
                    {
                        if (_objSettings._oSystemPara.IsEstate)
                        {
                            if (p.C_ORDER != 0)
                            {
                                p.C_ORDER = ++_index;
                            }
                        }
                        else
                        {
                            p.C_ORDER = ++_index;
                        }
                    }
                    else
                    {
                        if (_objSettings._oSystemPara.IsEstate)
                            p.C_ORDER = 0;
                    }
                });
                // Each goods line becomes one item element in list order. The line values are read
                // after the renumbering above.
                foreach (var p in _itemSPs)
                {
                    var xitem = doc.CreateElement("item", ns);
                    xitem.Prefix = prefix;
                    xitems.AppendChild(xitem);

                    //Số thứ tự của hàng hóa, bắt đầu là 1
                    var xlineNumber = doc.CreateElement("lineNumber", ns);
                    xlineNumber.Prefix = prefix;
                    // A null C_ORDER gives an empty string from the nullable ToString, so
                    // lineNumber is omitted for that line. This case can occur only when IsEstate
                    // is off, because IsEstate turns nulls into 0, which is written as 0.
                    xlineNumber.InnerText = p.C_ORDER.ToString();
                    if (vString._getValueToString(xlineNumber.InnerText).Length > 0)
                        xitem.AppendChild(xlineNumber);

                    //Mã hàng hóa
                    var xitemCode = doc.CreateElement("itemCode", ns);
                    xitemCode.Prefix = prefix;
                    xitemCode.InnerText = p.C_GOODS_CODE;
                    if (vString._getValueToString(xitemCode.InnerText).Length > 0)
                        xitem.AppendChild(xitemCode);

                    //Tên hàng hóa
                    var xitemName = doc.CreateElement("itemName", ns);
                    xitemName.Prefix = prefix;
                    xitemName.InnerText = p.C_GOODS_NAME;
                    if (vString._getValueToString(xitemName.InnerText).Length > 0)
                        xitem.AppendChild(xitemName);

                    //Mã đơn vị tính
                    var xunitCode = doc.CreateElement("unitCode", ns);
                    xunitCode.Prefix = prefix;
                    xunitCode.InnerText = p.C_CAL_UNIT_CODE;
                    if (vString._getValueToString(xunitCode.InnerText).Length > 0)
                        xitem.AppendChild(xunitCode);

                    //Tên đơn vị tính
                    var xunitName = doc.CreateElement("unitName", ns);
                    xunitName.Prefix = prefix;
                    xunitName.InnerText = p.C_CAL_UNIT;
                    if (vString._getValueToString(xunitName.InnerText).Length > 0)
                        xitem.AppendChild(xunitName);

                    //Đơn giá
                    var xunitPrice = doc.CreateElement("unitPrice", ns);
                    xunitPrice.Prefix = prefix;
                    // Unit price precision is looked up per invoice from that invoice's own
                    // C_STRUCTURE_DECIMAL and currency. The other line amounts use the values
                    // taken from the first invoice in _lst.
                    if (_currentCulture.Name == "vi-VN")
                        xunitPrice.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(p.C_PRICE),
                            Publib._formatTypeMoney(item.C_STRUCTURE_DECIMAL, "DON_GIA", _objSettings, item.C_MONEY_TYPE)).Replace(",", "");
                    else
                        xunitPrice.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(p.C_PRICE),
                            Publib._formatTypeMoney(item.C_STRUCTURE_DECIMAL, "DON_GIA", _objSettings, item.C_MONEY_TYPE)).Replace(",", "");
                    if (vString._getValueToString(xunitPrice.InnerText).Length > 0)
                        xitem.AppendChild(xunitPrice);

                    //Số lượng
                    var xquantity = doc.CreateElement("quantity", ns);
                    xquantity.Prefix = prefix;
                    // Quantity uses the quantity precision. The other line amounts use the
                    // line-amount, VAT-rate and tax precisions in turn.
                    if (_currentCulture.Name == "vi-VN")
                        xquantity.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(p.C_NUMBER),
                            _C_STRUCTURE_DECIMAL_SO_LUONG).Replace(",", "");
                    else
                        xquantity.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(p.C_NUMBER),
                            _C_STRUCTURE_DECIMAL_SO_LUONG).Replace(",", "");
                    if (vString._getValueToString(xquantity.InnerText).Length > 0)
                        xitem.AppendChild(xquantity);

                    //Thành tiền
                    var xitemTotalAmountWithoutVat = doc.CreateElement("itemTotalAmountWithoutVat", ns);
                    xitemTotalAmountWithoutVat.Prefix = prefix;
                    // itemTotalAmountWithoutVat is taken from the stored C_MONEY; it is not
                    // computed from price times quantity.
                    if (_currentCulture.Name == "vi-VN")
                        xitemTotalAmountWithoutVat.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(p.C_MONEY),
                        _C_STRUCTURE_DECIMAL_THANH_TIEN).Replace(",", "");
                    else
                        xitemTotalAmountWithoutVat.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(p.C_MONEY),
                        _C_STRUCTURE_DECIMAL_THANH_TIEN).Replace(",", "");
                    if (vString._getValueToString(xitemTotalAmountWithoutVat.InnerText).Length > 0)
                        xitem.AppendChild(xitemTotalAmountWithoutVat);

                    //Phần trăm thuế
                    var xvatPercentage = doc.CreateElement("vatPercentage", ns);
                    xvatPercentage.Prefix = prefix;
                    // The rate text follows three cases. A null C_VAT writes -1. A value the
                    // helper accepts as decimal is formatted with the VAT precision. Anything else
                    // is converted to an integer and written as that number. The tax breakdown
                    // repeats this logic, so a group's rate text matches its lines' rate text.
                    if (p.C_VAT == null)
                        xvatPercentage.InnerText = "-1";
                    else
                    {
                        if (Publib._IsDecimal(p.C_VAT))
                        {
                            if (_currentCulture.Name == "vi-VN")
                                xvatPercentage.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(p.C_VAT),
                                _C_STRUCTURE_DECIMAL_VAT).Replace(",", "");
                            else
                                xvatPercentage.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(p.C_VAT),
                                _C_STRUCTURE_DECIMAL_VAT).Replace(",", "");
                        }
                        else
                        {
                            xvatPercentage.InnerText = NumberUtils._attemptConvertInt(p.C_VAT).ToString();
                        }
                    }

                    if (vString._getValueToString(xvatPercentage.InnerText).Length > 0)
                        xitem.AppendChild(xvatPercentage);

                    //Tiền thuế
                    var xvatAmount = doc.CreateElement("vatAmount", ns);
                    xvatAmount.Prefix = prefix;
                    // vatAmount is the stored C_TOTAL_VAT of the line, with the tax precision.
                    if (_currentCulture.Name == "vi-VN")
                        xvatAmount.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT),
                        _C_STRUCTURE_DECIMAL_TIEN_THUE).Replace(",", "");
                    else
                        xvatAmount.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT),
                        _C_STRUCTURE_DECIMAL_TIEN_THUE).Replace(",", "");
                    if (vString._getValueToString(xvatAmount.InnerText).Length > 0)
                        xitem.AppendChild(xvatAmount);

                    //Được chiết khấu
                    var xpromotion = doc.CreateElement("promotion", ns);
                    xpromotion.Prefix = prefix;
                    // promotion is always 0, so it is always appended.
                    xpromotion.InnerText = "0";
                    if (vString._getValueToString(xpromotion.InnerText).Length > 0)
                        xitem.AppendChild(xpromotion);

                    var xadjustmentVatAmount = doc.CreateElement("adjustmentVatAmount", ns);
                    xadjustmentVatAmount.Prefix = prefix;
                    // Only invoices whose status is HD_DIEU_CHINH get adjustmentVatAmount. It
                    // repeats the line's C_TOTAL_VAT with the tax precision; every other status
                    // leaves the element out.
                    if (item.C_PROCESS_INVOICE_STATUS == "HD_DIEU_CHINH")
                    {
                        if (_currentCulture.Name == "vi-VN")
                            xadjustmentVatAmount.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT),
                            _C_STRUCTURE_DECIMAL_TIEN_THUE).Replace(",", "");
                        else
                            xadjustmentVatAmount.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT),
                            _C_STRUCTURE_DECIMAL_TIEN_THUE).Replace(",", "");
                    }
                    else
                        xadjustmentVatAmount.InnerText = null;
                    if (vString._getValueToString(xadjustmentVatAmount.InnerText).Length > 0)
                        xitem.AppendChild(xadjustmentVatAmount);

                    //Tăng hàng hóa điều chỉnh
                    var xisIncreaseItem = doc.CreateElement("isIncreaseItem", ns);
                    xisIncreaseItem.Prefix = prefix;
                    // The flag depends on the invoice's C_ADJUSTED_FORM, not on the goods line, so
                    // every item of one invoice gets the same value. DC_TANG writes true, DC_GIAM
                    // writes false, and any other value omits the element. The tax breakdown and
                    // total flags below use the same mapping.
                    if (item.C_ADJUSTED_FORM == "DC_TANG")
                        xisIncreaseItem.InnerText = "true";
                    else if (item.C_ADJUSTED_FORM == "DC_GIAM")
                        xisIncreaseItem.InnerText = "false";
                    else
                        xisIncreaseItem.InnerText = null;
                    if (vString._getValueToString(xisIncreaseItem.InnerText).Length > 0)
                        xitem.AppendChild(xisIncreaseItem);
                }



                // For C_ADJUSTED_FORM equal to DC_KHONG_THAY_DOI_TIEN, the whole
                // invoiceTaxBreakdowns element is skipped. Every other value writes it, even when
                // _lstSanpham is empty.
                if (item.C_ADJUSTED_FORM != "DC_KHONG_THAY_DOI_TIEN")
                {
                    var xinvoiceTaxBreakdowns = doc.CreateElement("invoiceTaxBreakdowns", ns);
                    xinvoiceTaxBreakdowns.Prefix = prefix;
                    invoiceData.AppendChild(xinvoiceTaxBreakdowns);//Bắt buộc phải luôn luôn có nút node này

                    // One representative line is kept per distinct C_VAT, and groups come out in
                    // the order each rate first appears. For example, rates 10, 5, 10 give two
                    // breakdowns, for 10 and then 5. Reading _lstSanpham here also picks up the
                    // renumbered C_ORDER values, although only C_VAT matters for the grouping.
                    List<GoodsRelateInvoiceModel> _itemSPsByVat = _lstSanpham.GroupBy(p => p.C_VAT).Select(g => g.First()).ToList();

                    foreach (var itemSP in _itemSPsByVat)
                    {
                        var xinvoiceTaxBreakdown = doc.CreateElement("invoiceTaxBreakdown", ns);
                        xinvoiceTaxBreakdown.Prefix = prefix;
                        xinvoiceTaxBreakdowns.AppendChild(xinvoiceTaxBreakdown);

                        //Phần trăm thuế
                        var xvatPercentage = doc.CreateElement("vatPercentage", ns);
                        xvatPercentage.Prefix = prefix;
                        if (itemSP.C_VAT == null)
                            xvatPercentage.InnerText = "-1";
                        else
                        {
                            if (Publib._IsDecimal(itemSP.C_VAT))
                            {
                                if (_currentCulture.Name == "vi-VN")
                                    xvatPercentage.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(itemSP.C_VAT),
                                    _C_STRUCTURE_DECIMAL_VAT).Replace(",", "");
                                else
                                    xvatPercentage.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(itemSP.C_VAT),
                                    _C_STRUCTURE_DECIMAL_VAT).Replace(",", "");
                            }
                            else
                            {
                                xvatPercentage.InnerText = NumberUtils._attemptConvertInt(itemSP.C_VAT).ToString();
                            }
                        }
                        if (vString._getValueToString(xvatPercentage.InnerText).Length > 0)
                            xinvoiceTaxBreakdown.AppendChild(xvatPercentage);

                        var xvatTaxableAmount = doc.CreateElement("vatTaxableAmount", ns);
                        xvatTaxableAmount.Prefix = prefix;
                        if (_currentCulture.Name == "vi-VN")
                            xvatTaxableAmount.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(_lstSanpham.Where(p => p.C_VAT == itemSP.C_VAT)
                            .Sum(p => p.C_MONEY)), _C_STRUCTURE_DECIMAL_THANH_TIEN).Replace(",", "");
                        else
                            xvatTaxableAmount.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(_lstSanpham.Where(p => p.C_VAT == itemSP.C_VAT)
                            .Sum(p => p.C_MONEY)), _C_STRUCTURE_DECIMAL_THANH_TIEN).Replace(",", "");
                        if (vString._getValueToString(xvatTaxableAmount.InnerText).Length > 0)
                            xinvoiceTaxBreakdown.AppendChild(xvatTaxableAmount);

                        var xvatTaxAmount = doc.CreateElement("vatTaxAmount", ns);
                        xvatTaxAmount.Prefix = prefix;
                        if (_currentCulture.Name == "vi-VN")
                            xvatTaxAmount.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(_lstSanpham.Where(p => p.C_VAT == itemSP.C_VAT)
                            .Sum(p => p.C_TOTAL_VAT)), _C_STRUCTURE_DECIMAL_TIEN_THUE).Replace(",", "");
                        else
                            xvatTaxAmount.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(_lstSanpham.Where(p => p.C_VAT == itemSP.C_VAT)
                            .Sum(p => p.C_TOTAL_VAT)), _C_STRUCTURE_DECIMAL_TIEN_THUE).Replace(",", "");
                        if (vString._getValueToString(xvatTaxAmount.InnerText).Length > 0)
                            xinvoiceTaxBreakdown.AppendChild(xvatTaxAmount);

                        var xisVatTaxableAmountPos = doc.CreateElement("isVatTaxableAmountPos", ns);
                        xisVatTaxableAmountPos.Prefix = prefix;
                        // The two sign flags of each breakdown follow the invoice's
                        // C_ADJUSTED_FORM. They are identical across all breakdowns of one
                        // invoice.
                        if (item.C_ADJUSTED_FORM == "DC_TANG")
                            xisVatTaxableAmountPos.InnerText = "true";
                        else if (item.C_ADJUSTED_FORM == "DC_GIAM")
                            xisVatTaxableAmountPos.InnerText = "false";
                        else
                            xisVatTaxableAmountPos.InnerText = null;
                        if (vString._getValueToString(xisVatTaxableAmountPos.InnerText).Length > 0)
                            xinvoiceTaxBreakdown.AppendChild(xisVatTaxableAmountPos);

                        var xisVatTaxAmountPos = doc.CreateElement("isVatTaxAmountPos", ns);
                        xisVatTaxAmountPos.Prefix = prefix;
                        if (item.C_ADJUSTED_FORM == "DC_TANG")
                            xisVatTaxAmountPos.InnerText = "true";
                        else if (item.C_ADJUSTED_FORM == "DC_GIAM")
                            xisVatTaxAmountPos.InnerText = "false";
                        else
                            xisVatTaxAmountPos.InnerText = null;

                        if (vString._getValueToString(xisVatTaxAmountPos.InnerText).Length > 0)
                            xinvoiceTaxBreakdown.AppendChild(xisVatTaxAmountPos);

                        var xvatExemptionReason = doc.CreateElement("vatExemptionReason", ns);
                        xvatExemptionReason.Prefix = prefix;
                        xvatExemptionReason.InnerText = null;
                        if (vString._getValueToString(xvatExemptionReason.InnerText).Length > 0)
                            xinvoiceTaxBreakdown.AppendChild(xvatExemptionReason);
                    }
                }

                // Both without-VAT totals are formatted from the invoice's stored C_TOTAL with the
                // same precision, so their texts are identical. Neither total is summed from the
                // item lines written above.
                var xsumOfTotalLineAmountWithoutVAT = doc.CreateElement("sumOfTotalLineAmountWithoutVAT", ns);
                xsumOfTotalLineAmountWithoutVAT.Prefix = prefix;
                if (_currentCulture.Name == "vi-VN")
                    xsumOfTotalLineAmountWithoutVAT.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(item.C_TOTAL),
                    _C_STRUCTURE_DECIMAL_TONG_TIEN).Replace(",", "");
                else
                    xsumOfTotalLineAmountWithoutVAT.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(item.C_TOTAL),
                    _C_STRUCTURE_DECIMAL_TONG_TIEN).Replace(",", "");
                if (vString._getValueToString(xsumOfTotalLineAmountWithoutVAT.InnerText).Length > 0)
                    invoiceData.AppendChild(xsumOfTotalLineAmountWithoutVAT);

                var xtotalAmountWithoutVAT = doc.CreateElement("totalAmountWithoutVAT", ns);
                xtotalAmountWithoutVAT.Prefix = prefix;
                if (_currentCulture.Name == "vi-VN")
                    xtotalAmountWithoutVAT.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(item.C_TOTAL),
                    _C_STRUCTURE_DECIMAL_TONG_TIEN).Replace(",", "");
                else
                    xtotalAmountWithoutVAT.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(item.C_TOTAL),
                    _C_STRUCTURE_DECIMAL_TONG_TIEN).Replace(",", "");
                if (vString._getValueToString(xtotalAmountWithoutVAT.InnerText).Length > 0)
                    invoiceData.AppendChild(xtotalAmountWithoutVAT);

                // totalVATAmount is the stored invoice C_TOTAL_VAT with the tax precision. It is
                // not the sum of the breakdown tax amounts.
                var xtotalVATAmount = doc.CreateElement("totalVATAmount", ns);
                xtotalVATAmount.Prefix = prefix;
                if (_currentCulture.Name == "vi-VN")
                    xtotalVATAmount.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(item.C_TOTAL_VAT),
                    _C_STRUCTURE_DECIMAL_TIEN_THUE).Replace(",", "");
                else
                    xtotalVATAmount.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(item.C_TOTAL_VAT),
                    _C_STRUCTURE_DECIMAL_TIEN_THUE).Replace(",", "");
                if (vString._getValueToString(xtotalVATAmount.InnerText).Length > 0)
                    invoiceData.AppendChild(xtotalVATAmount);

                var xtotalAmountWithVAT = doc.CreateElement("totalAmountWithVAT", ns);
                xtotalAmountWithVAT.Prefix = prefix;
                if (_currentCulture.Name == "vi-VN")
                    xtotalAmountWithVAT.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(item.C_TOTAL_PAYMENT),
                    _C_STRUCTURE_DECIMAL_TONG_TIEN).Replace(",", "");
                else
                    xtotalAmountWithVAT.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(item.C_TOTAL_PAYMENT),
                    _C_STRUCTURE_DECIMAL_TONG_TIEN).Replace(",", "");
                if (vString._getValueToString(xtotalAmountWithVAT.InnerText).Length > 0)
                    invoiceData.AppendChild(xtotalAmountWithVAT);

                var xtotalAmountWithVATFrn = doc.CreateElement("totalAmountWithVATFrn", ns);
                xtotalAmountWithVATFrn.Prefix = prefix;
                // For any currency other than VND, this writes the foreign-currency total plus
                // C_TOTAL_VAT. For example, 100 and 10 give 110 at the total precision. For VND
                // the text is 0, which is non-empty, so the element is still appended.
                if (item.C_MONEY_TYPE != "VND")
                {
                    if (_currentCulture.Name == "vi-VN")
                        xtotalAmountWithVATFrn.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(item.C_TOTAL_FOREIGN_CURRENCY) + NumberUtils._attemptConvertDecimal(item.C_TOTAL_VAT),
                        _C_STRUCTURE_DECIMAL_TONG_TIEN).Replace(",", "");
                    else
                        xtotalAmountWithVATFrn.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(item.C_TOTAL_FOREIGN_CURRENCY) + NumberUtils._attemptConvertDecimal(item.C_TOTAL_VAT),
                        _C_STRUCTURE_DECIMAL_TONG_TIEN).Replace(",", "");
                }
                else
                    xtotalAmountWithVATFrn.InnerText = "0";
                if (vString._getValueToString(xtotalAmountWithVATFrn.InnerText).Length > 0)
                    invoiceData.AppendChild(xtotalAmountWithVATFrn);

                var xtotalAmountWithVATInWords = doc.CreateElement("totalAmountWithVATInWords", ns);
                xtotalAmountWithVATInWords.Prefix = prefix;
                // The amount in words is copied from C_TOTAL_PAYMENT_WORD.
                xtotalAmountWithVATInWords.InnerText = item.C_TOTAL_PAYMENT_WORD;
                if (vString._getValueToString(xtotalAmountWithVATInWords.InnerText).Length > 0)
                    invoiceData.AppendChild(xtotalAmountWithVATInWords);

                var xisTotalAmountPos = doc.CreateElement("isTotalAmountPos", ns);
                xisTotalAmountPos.Prefix = prefix;
                // The three total flags and the discount flag below all use the DC_TANG and
                // DC_GIAM mapping. An invoice with any other C_ADJUSTED_FORM gets none of these
                // four flags.
                if (item.C_ADJUSTED_FORM == "DC_TANG")
                    xisTotalAmountPos.InnerText = "true";
                else if (item.C_ADJUSTED_FORM == "DC_GIAM")
                    xisTotalAmountPos.InnerText = "false";
                else
                    xisTotalAmountPos.InnerText = null;
                if (vString._getValueToString(xisTotalAmountPos.InnerText).Length > 0)
                    invoiceData.AppendChild(xisTotalAmountPos);

                var xisTotalVATAmountPos = doc.CreateElement("isTotalVATAmountPos", ns);
                xisTotalVATAmountPos.Prefix = prefix;
                if (item.C_ADJUSTED_FORM == "DC_TANG")
                    xisTotalVATAmountPos.InnerText = "true";
                else if (item.C_ADJUSTED_FORM == "DC_GIAM")
                    xisTotalVATAmountPos.InnerText = "false";
                else
                    xisTotalVATAmountPos.InnerText = null;
                if (vString._getValueToString(xisTotalVATAmountPos.InnerText).Length > 0)
                    invoiceData.AppendChild(xisTotalVATAmountPos);

                var xisTotalAmtWithoutVatPos = doc.CreateElement("isTotalAmtWithoutVatPos", ns);
                xisTotalAmtWithoutVatPos.Prefix = prefix;
                if (item.C_ADJUSTED_FORM == "DC_TANG")
                    xisTotalAmtWithoutVatPos.InnerText = "true";
                else if (item.C_ADJUSTED_FORM == "DC_GIAM")
                    xisTotalAmtWithoutVatPos.InnerText = "false";
                else
                    xisTotalAmtWithoutVatPos.InnerText = null;
                if (vString._getValueToString(xisTotalAmtWithoutVatPos.InnerText).Length > 0)
                    invoiceData.AppendChild(xisTotalAmtWithoutVatPos);

                var xdiscountAmount = doc.CreateElement("discountAmount", ns);
                xdiscountAmount.Prefix = prefix;
                // The discount is the only value formatted with the discount precision. It comes
                // from the stored C_TOTAL_DISCOUNT.
                if (_currentCulture.Name == "vi-VN")
                    xdiscountAmount.InnerText = ConvertObject._convertDecimalToStringN("", NumberUtils._attemptConvertDecimal(item.C_TOTAL_DISCOUNT),
                    _C_STRUCTURE_DECIMAL_TIEN_CHIETKHAU).Replace(",", "");
                else
                    xdiscountAmount.InnerText = ConvertObject._convertDecimalDisplayInvoice("", NumberUtils._attemptConvertDecimal(item.C_TOTAL_DISCOUNT),
                    _C_STRUCTURE_DECIMAL_TIEN_CHIETKHAU).Replace(",", "");
                if (vString._getValueToString(xdiscountAmount.InnerText).Length > 0)
                    invoiceData.AppendChild(xdiscountAmount);

                var xisDiscountAmtPos = doc.CreateElement("isDiscountAmtPos", ns);
                xisDiscountAmtPos.Prefix = prefix;
                if (item.C_ADJUSTED_FORM == "DC_TANG")
                    xisDiscountAmtPos.InnerText = "true";
                else if (item.C_ADJUSTED_FORM == "DC_GIAM")
                    xisDiscountAmtPos.InnerText = "false";
                else
                    xisDiscountAmtPos.InnerText = null;
                if (vString._getValueToString(xisDiscountAmtPos.InnerText).Length > 0)
                    invoiceData.AppendChild(xisDiscountAmtPos);

                // controlData is appended to the invoice element, not to invoiceData. It becomes
                // the sibling that follows the data block.
                var xcontrolData = doc.CreateElement("controlData", ns);
                xcontrolData.Prefix = prefix;
                invoice.AppendChild(xcontrolData);

                var xqrCodeData = doc.CreateElement("qrCodeData", ns);
                xqrCodeData.Prefix = prefix;
                // The three controlData children are appended without the non-empty test. They
                // appear even with empty text, for example when QRCode is null.
                xqrCodeData.InnerText = item.QRCode;
                xcontrolData.AppendChild(xqrCodeData);

                var xsystemCode = doc.CreateElement("systemCode", ns);
                xsystemCode.Prefix = prefix;
                // The system code is a fixed literal and is written the same for every invoice.
                xsystemCode.InnerText = "LHD_IXVILIA";
                xcontrolData.AppendChild(xsystemCode);

                //Mã cơ quan thuế
                var xtaxOfficeCode = doc.CreateElement("taxOfficeCode", ns);
                xtaxOfficeCode.Prefix = prefix;
                // The tax office code comes from the seller unit, so every invoice in the document
                // carries the same value.
                xtaxOfficeCode.InnerText = _objUnitModel.C_TAX_AUTHORITIES_CODE;
                xcontrolData.AppendChild(xtaxOfficeCode);
            }
            // The document returned holds one invoice element per entry of _lst, and the caller's
            // goods lines keep the C_ORDER values assigned above.
            return doc;
        }
    }
}
