/*
 * Pulls invoices waiting to be issued from a CRM and turns them into local invoice, customer,
 * goods-line and unit-of-measure records, then reports invoice state back to the CRM. When
 * TypeIntegratedCrm is "DBTRUNGGIAN", both directions go through intermediate database tables
 * whose columns are described by XML maps. Otherwise they go through CRM API calls made by
 * vAPI._putDataCrm. The nested classes mirror the CRM reply: a status, code and message, then
 * data.item, where each entry holds one invoice header, its customer, its order lines and its
 * files. _layDanhSachHoaDonChoXuat drives the import; _getDataFromDBMediate and _getListModel
 * build the same shape from the database, while _update and _updateToDBMediate send state back.
 * Progress is shown on a splash wait form that every exit path of the import closes.
 */
using LIB.Category;
using LIB.Library;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;

namespace LIB.Model
{
    /// <summary>
    /// Root of the CRM reply, filled either by deserializing API JSON or by _getDataFromDBMediate.
    /// The import accepts it only when status equals "success".
    /// </summary>
    public class InvoiceCrmModel
    {
        /// <summary>
        /// Set to "success" by the importer itself in database mode, because _getDataFromDBMediate
        /// never fills it.
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// Shown, with message, in the error dialog when status is not "success".
        /// </summary>
        public string code { get; set; }
        public string message { get; set; }
        /// <summary>
        /// Stays null in database mode when no pending invoice rows are found, and the importer
        /// then adds nothing.
        /// </summary>
        public dataItem data { get; set; }
        public class dataItem
        {
            public string time { get; set; }
            /// <summary>
            /// One entry per invoice to import; the importer sizes its progress bar by this count.
            /// </summary>
            public List<item> item { get; set; }
        }
        /// <summary>
        /// Groups one CRM invoice with its customer and lines. The importer reads invoice, customer
        /// and order; only the database path builds it locally.
        /// </summary>
        public class item
        {
            public invoice invoice { get; set; }
            public customer customer { get; set; }
            /// <summary>
            /// Lines of the invoice. In database mode it is an empty list, not null, when no detail
            /// rows carry this invoice's id.
            /// </summary>
            public List<orders> order { get; set; }
            public List<files> files { get; set; }
        }
        /// <summary>
        /// Invoice header. In database mode the property names must match the C_CODE aliases in the
        /// table's XML column map, because the select renames each column to its code.
        /// </summary>
        public class invoice
        {
            /// <summary>
            /// Becomes the local PK_INVOICE, or C_INVOICE_ID_CRM for units where _checkIsValsatra
            /// or _checkIsMelnoTro holds. In database mode it also selects the detail rows.
            /// </summary>
            public string id { get; set; }
            /// <summary>
            /// In database mode, rows are fetched only when the column mapped to this code holds 0,
            /// an empty string or null.
            /// </summary>
            public string invoice_number { get; set; }
            public string receipts_no { get; set; }
            /// <summary>
            /// The @ only lets the identifier be written verbatim; the property's name is book_no.
            /// </summary>
            public string @book_no { get; set; }
            public DateTime? invoice_date { get; set; }
            /// <summary>
            /// An empty or missing value is stored as "VND".
            /// </summary>
            public string money_type { get; set; }
            public decimal? exchang_rate { get; set; }
            /// <summary>
            /// Parsed into C_DELIVERY_DATE. A value that converts to DateTime.MinValue is replaced
            /// by the import's current date.
            /// </summary>
            public string time { get; set; }
            public string user_name { get; set; }
            /// <summary>
            /// When non-empty it becomes FK_USER; otherwise the importing user's PK_USER is used.
            /// </summary>
            public string id_user_name { get; set; }
            public string id_form_release { get; set; }
            /// <summary>
            /// Copied to C_PAY_TYPE, except for _checkIsValsatra/_checkIsMelnoTro units, which
            /// always get "TM/CK".
            /// </summary>
            public string payment_option { get; set; }
            public string register_type { get; set; }
            public string note { get; set; }
            public string adjustment_type { get; set; }
            public string original_invoice_id { get; set; }
            public string reson_cancel { get; set; }
            public string additional_reference_date { get; set; }
            public string additional_reference_desc { get; set; }
            public string currency_code { get; set; }
            public decimal? exchange_rate { get; set; }
            public string department_code { get; set; }
            public string department_name { get; set; }
            public string department_medical_examination_code { get; set; }
            public string department_medical_examination_name { get; set; }
            /// <summary>
            /// Read through NumberUtils._attemptConvertBool. When true, header totals and line
            /// amounts come straight from the CRM; when false they are recomputed from line money,
            /// price, quantity and percentages.
            /// </summary>
            public string is_crm_auto_value { get; set; }
            public string invoice_type_code { get; set; }
            public string no_print_convert { get; set; }
            public decimal? total { get; set; }
            /// <summary>
            /// Used only in database mode, as the VAT rate for lines whose own vat_percentage is
            /// empty.
            /// </summary>
            public decimal? vat { get; set; }
            public decimal? total_vat_5 { get; set; }
            public decimal? total_vat_8 { get; set; }
            public decimal? total_vat_10 { get; set; }
            public decimal? total_vat_x { get; set; }
            public decimal? total_vat { get; set; }
            public decimal? total_other { get; set; }
            public decimal? total_discount { get; set; }
            public decimal? total_payment { get; set; }
            public decimal? total_number { get; set; }
            /// <summary>
            /// In database mode a non-empty value is kept. Otherwise the words are built from
            /// total_payment; in API mode they are always rebuilt.
            /// </summary>
            public string total_payment_word { get; set; }
            public string month { get; set; }
            public DateTime? from_date { get; set; }
            public DateTime? to_date { get; set; }
            public string train_name { get; set; }
            public string transport_number { get; set; }
            public string car_registered_no { get; set; }
            public string drivers_name { get; set; }
            public string order_code { get; set; }
        }

        /// <summary>
        /// Customer block of an item. In database mode it is read from the invoice table through
        /// that table's column map and is matched to invoices by id_invoice.
        /// </summary>
        public class customer
        {
            public string id { get; set; }
            public string id_invoice { get; set; }
            /// <summary>
            /// The importer looks up a local customer by this value and creates one when none
            /// exists.
            /// </summary>
            public string tax_number { get; set; }
            public string code { get; set; }
            public string unit_code { get; set; }
            public string unit_name { get; set; }
            public string unit_type { get; set; }
            public string address { get; set; }
            public string contact { get; set; }
            public string email { get; set; }
            public string bank_name { get; set; }
            public string bank_account { get; set; }
            public string clock_code { get; set; }
            public string people_num { get; set; }
            public string point_num { get; set; }
            /// <summary>
            /// Copied into C_INVOICE_SOURCE_CRM on both the insert and the push-back paths.
            /// </summary>
            public string @crm { get; set; }
            public string mobile { get; set; }
            public string dob { get; set; }
        }

        /// <summary>
        /// One invoice line. In database mode it comes from the detail table, filtered to the
        /// fetched invoice ids.
        /// </summary>
        public class orders
        {
            public string id { get; set; }
            public string id_invoice { get; set; }
            public string item_code { get; set; }
            public string item_name { get; set; }
            public string previous_index { get; set; }
            public string current_index { get; set; }
            public decimal? factor { get; set; }
            public string meter_name { get; set; }
            public string po_no { get; set; }
            public string items_number { get; set; }
            /// <summary>
            /// Stored as the line quantity C_NUMBER, rounded to the SO_LUONG digits.
            /// </summary>
            public decimal? amount { get; set; }
            /// <summary>
            /// In API mode a null price makes the line use money as its unit price.
            /// </summary>
            public decimal? price { get; set; }
            /// <summary>
            /// Used as the unit code when the unit list is searched by code, and as the unit name
            /// when it is searched by name; a new unit is created under this name when none
            /// matches.
            /// </summary>
            public string unit_name { get; set; }
            /// <summary>
            /// The importer groups lines by this rate: 5, 10, and any rate other than -1, 0, 5 or
            /// 10. A null rate leaves the line without VAT in API mode.
            /// </summary>
            public decimal? vat_percentage { get; set; }
            public decimal? money_vat { get; set; }
            /// <summary>
            /// Null is treated as 0 in every header computation.
            /// </summary>
            public decimal? discount_percentage { get; set; }
            public decimal? money_discount { get; set; }
            public decimal? money { get; set; }
            public string service_type { get; set; }
            /// <summary>
            /// Lines are written in the order of this text value and, for most units, it is also
            /// converted to an int for C_ORDER and C_STT. As text, "10" sorts before "2".
            /// </summary>
            public string order { get; set; }
            /// <summary>
            /// For _checkIsValsatra/_checkIsMelnoTro units this, not order, gives C_ORDER and
            /// C_STT.
            /// </summary>
            public int? stt { get; set; }
            /// <summary>
            /// Stored as the line's C_PROVISIONS_ON_ACCOUNTS.
            /// </summary>
            public string ma_dinh_khoan { get; set; }
            public decimal? total_payment { get; set; }
        }

        public class files
        {
            public string name { get; set; }
            public string extension { get; set; }
            public string base64_content { get; set; }
        }
        /// <summary>
        /// Reports one invoice's state to the CRM and returns false on failure. In database mode it
        /// writes reference columns into both intermediate tables; otherwise it posts JSON to
        /// "capNhatHoaDon". Before sending, an empty number form or symbol is filled from the form
        /// release's form type and written back into _obj. Failure covers an explicit "error"
        /// reply, an empty reply or any exception. _showError only decides whether a dialog appears
        /// for the first two.
        /// </summary>
        public static bool _update(objSettings oSettings, UnitModel _oUnitModel, InvoiceModel _objHDGoc, InvoiceModel _obj, string person_name, string _noiDungFile, bool _showError)
        {
            // Starts true; later, only an error reply, an empty reply or an exception turn it
            // false. In database mode the boolean from _updateToDBMediate is not used, so only an
            // exception changes it.
            bool result = true;
            try
            {
                string invoiceTuDoanhNghiepId = "";
                // The CRM id comes from the original invoice when one with a key is passed, else
                // from _obj itself. For Valsatra/MelnoTro units the local key is a fresh GUID and
                // the CRM id lives in C_INVOICE_ID_CRM, so that field is sent instead of
                // PK_INVOICE.
                if (_objHDGoc != null && vString._getValueToString(_objHDGoc.PK_INVOICE) != "")
                    invoiceTuDoanhNghiepId = UnitModel._checkIsValsatra(_oUnitModel.C_TAX_CODE) || UnitModel._checkIsMelnoTro(_oUnitModel.C_TAX_CODE) ? vString._getValueToString(_objHDGoc.C_INVOICE_ID_CRM) : vString._getValueToString(_objHDGoc.PK_INVOICE);
                else
                    invoiceTuDoanhNghiepId = UnitModel._checkIsValsatra(_oUnitModel.C_TAX_CODE) || UnitModel._checkIsMelnoTro(_oUnitModel.C_TAX_CODE) ? vString._getValueToString(_obj.C_INVOICE_ID_CRM) : vString._getValueToString(_obj.PK_INVOICE);

                // The stored number is converted to an int before _replaceSoHoaDon formats it, so
                // a missing number goes in as whatever _attemptConvertInt returns for it.
                string invoice_number = InvoiceModel._replaceSoHoaDon(NumberUtils._attemptConvertInt(_obj.C_INVOICE_NUMBER));
                string numberform = _obj.C_NUMBER_FORM;
                string symbolform = _obj.C_SYMBOL;
                // Both values are needed for the transaction id. If either is empty, both are
                // replaced by the form type's values, reached through FK_FORM_RELEASE then
                // FK_FORM_TYPE. If either lookup returns null, the values stay as they were.
                if (vString._getValueToString(numberform) == "" || vString._getValueToString(symbolform) == "")
                {
                    FormReleaseModel _objFormRelease = FormReleaseModel._loadDataById(oSettings, _obj.FK_FORM_RELEASE);
                    if (_objFormRelease != null)
                    {
                        FormTypeModel _objFormType = FormTypeModel._loadDataById(oSettings, _objFormRelease.FK_FORM_TYPE);
                        if (_objFormType != null)
                        {
                            numberform = _objFormType.C_NUMBER_FORM;
                            symbolform = _objFormType.C_SYMBOL;

                            // Written back into _obj, so the payload's symbol field, which reads
                            // _obj.C_SYMBOL, and the caller both see the form type's values.
                            _obj.C_SYMBOL = _objFormType.C_SYMBOL;
                            _obj.C_NUMBER_FORM = _objFormType.C_NUMBER_FORM;
                        }
                    }
                }

                // Form, comma, space, symbol, dash, number. For example form "1", symbol "AB" and
                // number text "12" give "1, AB-12".
                string transactionId = numberform + ", " + symbolform + "-" + invoice_number;

                // Both intermediate tables get the same update, built from each table's own column
                // map, and nothing is sent over the API.
                if (oSettings._oSystemPara.TypeIntegratedCrm == "DBTRUNGGIAN")
                {
                    _updateToDBMediate(oSettings, _obj, oSettings._oSystemPara.TableInvoiceDB);
                    _updateToDBMediate(oSettings, _obj, oSettings._oSystemPara.TableInvoiceDetailDB);
                }
                else
                {
                    // The payload is wrapped in a data object. For an invoice whose process status
                    // is "HD_XOA", transaction_id carries C_REASON instead of the
                    // form/symbol/number text. A missing invoice date is sent as an empty string,
                    // and the PDF content passed in goes out under the fixed name "invoice.pdf".
                    string strData = JsonConvert.SerializeObject(new
                    {
                        data = new
                        {
                            id = invoiceTuDoanhNghiepId,
                            person_name = person_name,
                            number_form = numberform,
                            transaction_id = vString._getValueToString(_obj.C_PROCESS_INVOICE_STATUS) == "HD_XOA" ? _obj.C_REASON : transactionId,
                            total_payment = _obj.C_TOTAL_PAYMENT,
                            invoice_date = _obj.C_INVOICE_DATE.HasValue ? _obj.C_INVOICE_DATE.Value.ToString("yyyy-MM-dd HH:mm:ss") : "",
                            invoice_number = invoice_number,
                            file_name = "invoice.pdf",
                            file_content = _noiDungFile,
                            link_file = vString._getValueToString(_obj.C_LINK_FILE),
                            process_invoice_status = vString._getValueToString(_obj.C_PROCESS_INVOICE_STATUS),
                            process_invoice_status_name = vString._getValueToString(_obj.ProcessInvoiceStatusName),
                            symbol = vString._getValueToString(_obj.C_SYMBOL),
                            invoice_source_crm = vString._getValueToString(_obj.C_INVOICE_SOURCE_CRM)
                        }
                    });

                    // The reply is the raw response text; an empty string is treated as no reply.
                    string result1 = vAPI._putDataCrm(oSettings, "POST", "capNhatHoaDon", strData);
                    if (vString._getValueToString(result1) != "")
                    {
                        // Only an explicit "error" status fails. A null deserialization or any
                        // other status leaves result true.
                        vAPI.OutputData.dataOut _objData = JsonConvert.DeserializeObject<vAPI.OutputData.dataOut>(result1);
                        if (_objData != null)
                        {
                            if (_objData.status == "error")
                            {
                                if (_showError)
                                    Publib._showError(vString._getValueToString(_objData.message), "Thông báo lỗi: " + _objData.code);
                                result = false;
                            }
                        }
                    }
                    else
                    {
                        if (_showError)
                            Publib._showError("Server không trả về dữ liệu", "iHD: Thông báo lỗi");
                        result = false;
                    }
                }

            }
            catch (Exception)
            {
                // Any exception, including one rethrown by _updateToDBMediate, ends in false
                // without a dialog, whatever _showError says.
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Builds the same reply shape as the CRM API from the intermediate tables. It reads
        /// pending invoice rows, reads customers from the same table, then loads detail lines only
        /// for those invoices and pairs them by id_invoice. status is never set here, and data
        /// stays null when no rows are pending. An exception is shown in a dialog and whatever was
        /// built so far is returned.
        /// </summary>
        public static InvoiceCrmModel _getDataFromDBMediate(objSettings oSettings)
        {
            InvoiceCrmModel _resurl = new InvoiceCrmModel();

            try
            {
                string _arrid = "";
                // An empty master-id list makes _getListModel select pending rows, those whose
                // invoice_number column is 0, empty or null.
                List<invoice> _lstInvoice = _getListModel<invoice>(oSettings, new invoice(), oSettings._oSystemPara.TableInvoiceDB, "");
                // Same table and same filter as the invoices; each row's columns fill whichever
                // customer properties match the aliases.
                List<customer> _lstCustomer = _getListModel<customer>(oSettings, new customer(), oSettings._oSystemPara.TableInvoiceDB, "");
                if (_lstInvoice != null && _lstInvoice.Count > 0)
                {
                    _resurl.data = new dataItem();
                    _resurl.data.item = new List<item>();
                    // Builds a quoted, comma-separated list for the SQL in clause, doubling any
                    // single quote inside an id. Ids A and O'B give 'A','O''B'.
                    _arrid = "'" + string.Join("','", _lstInvoice.Select(p => vString._getValueToString(p.id).Replace("'", "''")).ToArray()) + "'";
                    List<orders> _lstOrder = _getListModel<orders>(oSettings, new orders(), oSettings._oSystemPara.TableInvoiceDetailDB, _arrid);
                    foreach (invoice _inv in _lstInvoice)
                    {
                        item _inf = new item();
                        _inf.invoice = _inv;
                        // The first customer row whose id_invoice equals the invoice id wins; the
                        // result is null when none matches.
                        _inf.customer = _lstCustomer.Where(p => p.id_invoice == _inv.id).FirstOrDefault();
                        _inf.order = _lstOrder.Where(p => p.id_invoice == _inv.id).ToList();

                        _resurl.data.item.Add(_inf);
                    }
                }
            }
            catch (Exception _error)
            {
                Publib._showError(_error);
            }
            return _resurl;
        }

        /// <summary>
        /// Reads the table's XML column map from PathXMLDataList plus the table name plus ".xml",
        /// and builds "select name as code, ..." from it. The result columns therefore carry the
        /// property names of T, which _convertDataTableToListDecimal fills. A non-empty
        /// _arrMasterId filters on the id_invoice column; an empty one filters to unnumbered
        /// invoices. If the map has no entry for the filter code, all rows are returned.
        /// </summary>
        public static List<T> _getListModel<T>(objSettings oSettings, T _obj, string _tableName, string _arrMasterId)
        {
            List<T> _result = new List<T>();
            XmlDocument xmlFileToRead = new XmlDocument();
            xmlFileToRead.Load(Publib.PathXMLDataList + _tableName + ".xml");
            List<objGennerateSelectBox> _lstColumns = Xml._createListObject<objGennerateSelectBox>(xmlFileToRead.InnerXml, new objGennerateSelectBox(), Xml._pathRootXml);
            string _select = "";
            _select = "select ";
            int count = 0;
            // Entries with an empty C_NAME add nothing. Every other entry adds "name as code",
            // followed by a comma unless it is the last entry. Entries a→x and b→y give "select a
            // as x,b as y".
            foreach (objGennerateSelectBox _objColumn in _lstColumns)
            {
                count++;
                _select += _objColumn.C_NAME == "" ? "" : ((count == _lstColumns.Count) ? (_objColumn.C_NAME + " as " + _objColumn.C_CODE) : (_objColumn.C_NAME + " as " + _objColumn.C_CODE + ","));
            }
            _select += " from " + _tableName;
            // _arrMasterId is inserted as it is, so callers must pass it already quoted and
            // joined, as _getDataFromDBMediate does.
            if (_arrMasterId != "")
            {
                objGennerateSelectBox _objIdInvoice = _lstColumns.Where(p => p.C_CODE == "id_invoice").FirstOrDefault();
                if (_objIdInvoice != null)
                    _select += " where " + _objIdInvoice.C_NAME + " in (" + _arrMasterId + ")";
            }
            else
            {
                // Selects rows that have no invoice number yet, whether it is stored as 0, as an
                // empty string or as null.
                objGennerateSelectBox _objNumberInvoice = _lstColumns.Where(p => p.C_CODE == "invoice_number").FirstOrDefault();
                if (_objNumberInvoice != null)
                    _select += " where " + _objNumberInvoice.C_NAME + " = 0 or " + _objNumberInvoice.C_NAME + " = '' or " + _objNumberInvoice.C_NAME + " is null";
            }
            // Runs on ConnStringDb, the intermediate database, not on the local invoice store.
            DataTable _dt = Db._querySqlString(oSettings._oSystemPara.ConnStringDb, _select);
            _result = vDataTable._convertDataTableToListDecimal(_dt, _obj);
            return _result;
        }

        /// <summary>
        /// Writes an issued invoice's symbol, number, original id, number form and dates into one
        /// intermediate table, matching the row by the id_invoice column. Each column is included
        /// only if the table's XML map has an entry with the matching _ref code. Returns the result
        /// of Db._execSqlString, and exceptions are rethrown so _update can catch them.
        /// </summary>
        public static bool _updateToDBMediate(objSettings _objSettings, InvoiceModel _obj, string _tableName)
        {
            bool _result = false;
            try
            {
                _result = false;
                // The column map is read from disk on every call.
                XmlDocument xmlFileToRead = new XmlDocument();
                xmlFileToRead.Load(Publib.PathXMLDataList + _tableName + ".xml");
                List<objGennerateSelectBox> _lstColumns = Xml._createListObject<objGennerateSelectBox>(xmlFileToRead.InnerXml, new objGennerateSelectBox(), Xml._pathRootXml);

                // The set keyword comes only with the symbol_ref column, and each later column
                // adds ", name=value". The map therefore needs symbol_ref for the statement to
                // start with "set". With symbol_ref S and invoice_number_ref N the text reads
                // "update T set S='..', N='..'".
                string _strquer = "update " + _tableName;
                objGennerateSelectBox _objSYMBOL_REF = _lstColumns.Where(p => p.C_CODE == "symbol_ref").FirstOrDefault();
                if (_objSYMBOL_REF != null)
                    _strquer += " set " + _objSYMBOL_REF.C_NAME + "='" + (vString._getValueToString(_obj.C_SYMBOL).Replace("'", "''")) + "'";
                objGennerateSelectBox _objINVOICE_NUMBER_REF = _lstColumns.Where(p => p.C_CODE == "invoice_number_ref").FirstOrDefault();
                // The number is inserted without quote doubling; it is the invoice's numeric
                // number put into quotes.
                if (_objINVOICE_NUMBER_REF != null)
                    _strquer += ", " + _objINVOICE_NUMBER_REF.C_NAME + "='" + (_obj.C_INVOICE_NUMBER) + "'";
                objGennerateSelectBox _objORIGINAL_INVOICE_ID_REF = _lstColumns.Where(p => p.C_CODE == "original_invoice_id_ref").FirstOrDefault();
                if (_objORIGINAL_INVOICE_ID_REF != null)
                    _strquer += ", " + _objORIGINAL_INVOICE_ID_REF.C_NAME + "='" + (vString._getValueToString(_obj.FK_ORIGINAL_INVOICE_ID).Replace("'", "''")) + "'";
                // Despite the variable name, this looks up the number_form_ref code and writes
                // C_NUMBER_FORM.
                objGennerateSelectBox _objORDER_CODE_REF = _lstColumns.Where(p => p.C_CODE == "number_form_ref").FirstOrDefault();
                if (_objORDER_CODE_REF != null)
                    _strquer += ", " + _objORDER_CODE_REF.C_NAME + "='" + (vString._getValueToString(_obj.C_NUMBER_FORM).Replace("'", "''")) + "'";
                // The invoice, sign and update date columns all receive C_INVOICE_DATE, turned
                // into text by the nullable DateTime's default ToString in the current culture. A
                // null date becomes ''.
                objGennerateSelectBox _objINVOICE_DATE_REF = _lstColumns.Where(p => p.C_CODE == "invoice_date_ref").FirstOrDefault();
                if (_objINVOICE_DATE_REF != null)
                    _strquer += ", " + _objINVOICE_DATE_REF.C_NAME + "='" + (_obj.C_INVOICE_DATE) + "'";
                objGennerateSelectBox _objSIGN_DATE_REF = _lstColumns.Where(p => p.C_CODE == "sign_date_ref").FirstOrDefault();
                if (_objSIGN_DATE_REF != null)
                    _strquer += ", " + _objSIGN_DATE_REF.C_NAME + "='" + (_obj.C_INVOICE_DATE) + "'";
                objGennerateSelectBox _objUPDATE_DATE_REF = _lstColumns.Where(p => p.C_CODE == "update_date_ref").FirstOrDefault();
                if (_objUPDATE_DATE_REF != null)
                    _strquer += ", " + _objUPDATE_DATE_REF.C_NAME + "='" + (_obj.C_INVOICE_DATE) + "'";
                // Without an id_invoice entry there is no where clause and every row of the table
                // is updated.
                objGennerateSelectBox _objIdInvoice = _lstColumns.Where(p => p.C_CODE == "id_invoice").FirstOrDefault();
                if (_objIdInvoice != null)
                    _strquer += " where " + _objIdInvoice.C_NAME + "='" + vString._getValueToString(_obj.PK_INVOICE).Replace("'", "''") + "'";

                _result = Db._execSqlString(_objSettings._oSystemPara.ConnStringDb, _strquer);
            }
            catch (Exception)
            {
                throw;
            }
            return _result;
        }

        /// <summary>
        /// Imports pending CRM invoices into the local store. It fetches the list, then for each
        /// item finds any stored copy. A stored copy that already has a number is only pushed back
        /// to the CRM. Everything else is written as a waiting invoice with customer, units and
        /// lines, with totals copied or recomputed. _lstCustomer gains any newly created customers.
        /// _objInvoice only supplies rounding structure and money type. _time starts the fetch
        /// window and _dteCurent ends it and stamps creation.
        /// </summary>
        public static void _layDanhSachHoaDonChoXuat(objSettings _objSettings, List<CustomerModel> _lstCustomer, InvoiceModel _objInvoice, UnitModel _oUnitModel, UserModel _oUserModel, DateTime _dteCurent, DateTime _time)
        {
            // The rates 5 and 10 pick the fixed VAT groups; 100 turns percentages into fractions.
            int _thueSuat5 = 5;
            int _phanTram = 100;
            int _thueSuat10 = 10;

            try
            {
                List<CategorysTypeModel> _lstTypeHDDT = new List<CategorysTypeModel>();
                // The unit list is loaded once, and _lstTypeHDDT is filled through ref. Units
                // created while importing are appended so later lines find them.
                List<objGennerateSelectBox> _lstDVT = vSelectBox._loadDanhMuc(_objSettings, "DM_DON_VI_TINH", ref _lstTypeHDDT);
                try
                {
                    // Wait-form failures are ignored so the import still runs without it.
                    DevExpress.XtraSplashScreen.SplashScreenManager.ShowForm(typeof(Message.WaitActiveForm));
                    DevExpress.XtraSplashScreen.SplashScreenManager.Default.SendCommand(Message.WaitActiveForm.WaitFormCommand.SetProgressBarVisible, true);
                }
                catch
                {

                }

                // Replaces a null argument so the decimal-structure reads below do not fail.
                if (_objInvoice == null)
                    _objInvoice = new InvoiceModel();
                // Number of decimal places for each kind of amount, from the invoice's decimal
                // structure and money type. The TIEN_THUE places also round line discounts, and
                // the VAT and TONG_TIEN places are computed but the header sums use _lamTronTien
                // instead.
                int _soLuong = Publib._formatTypeMoney(vString._getValueToString(_objInvoice.C_STRUCTURE_DECIMAL), "SO_LUONG", _objSettings, _objInvoice.C_MONEY_TYPE);
                int _donGia = Publib._formatTypeMoney(vString._getValueToString(_objInvoice.C_STRUCTURE_DECIMAL), "DON_GIA", _objSettings, _objInvoice.C_MONEY_TYPE);
                int _thanhTien = Publib._formatTypeMoney(vString._getValueToString(_objInvoice.C_STRUCTURE_DECIMAL), "THANH_TIEN", _objSettings, _objInvoice.C_MONEY_TYPE);
                int _tienChietKhau = Publib._formatTypeMoney(vString._getValueToString(_objInvoice.C_STRUCTURE_DECIMAL), "TIEN_CHIETKHAU", _objSettings, _objInvoice.C_MONEY_TYPE);
                int _tienThue = Publib._formatTypeMoney(vString._getValueToString(_objInvoice.C_STRUCTURE_DECIMAL), "TIEN_THUE", _objSettings, _objInvoice.C_MONEY_TYPE);
                int _tongTien = Publib._formatTypeMoney(vString._getValueToString(_objInvoice.C_STRUCTURE_DECIMAL), "TONG_TIEN", _objSettings, _objInvoice.C_MONEY_TYPE);
                int _vat = Publib._formatTypeMoney(vString._getValueToString(_objInvoice.C_STRUCTURE_DECIMAL), "VAT", _objSettings, _objInvoice.C_MONEY_TYPE);

                // Every inserted invoice is attached to this default form release, so without it
                // the import stops before fetching anything.
                string _FormRelease = _objSettings._oSystemPara.FormReleaseDefault;
                if (vString._getValueToString(_FormRelease) == "")
                {
                    vWaiForm._closeWaiForm();
                    Publib._showError("Bạn chưa chọn thông báo phát hành!\r\nVui lòng vào menu \"Tham số hệ thống\" để chọn mẫu thông báo phát hành", "Thông báo");
                    return;
                }

                InvoiceCrmModel hoaDon = new InvoiceCrmModel();
                if (_objSettings._oSystemPara.TypeIntegratedCrm == "DBTRUNGGIAN")
                {
                    // The database reply carries no status, so success is set here for the check
                    // below.
                    hoaDon = _getDataFromDBMediate(_objSettings);
                    if (hoaDon != null)
                        hoaDon.status = "success";
                }
                else
                {
                    string strData = "";
                    string result = "";
                    // These units send a GET query string with from and to dates in yyyy-MM-dd
                    // plus a Cma_dvcs value chosen by the unit's tax code. An unknown tax code
                    // sends Cma_dvcs empty.
                    if (UnitModel._checkIsValsatra(_oUnitModel.C_TAX_CODE) || UnitModel._checkIsMelnoTro(_oUnitModel.C_TAX_CODE))
                    {
                        strData = "Dfrom=" + _time.ToString("yyyy-MM-dd") ?? "";
                        strData += "&Dto=" + _dteCurent.ToString("yyyy-MM-dd");
                        switch (vString._getValueToString(_oUnitModel.C_TAX_CODE))
                        {
                            case "0700525789":
                                strData += "&Cma_dvcs=VALSATRA1";
                                break;
                            case "0105284398":
                                strData += "&Cma_dvcs=VALSATRA2";
                                break;
                            case "0105315261-002":
                                strData += "&Cma_dvcs=VALSATRA3";
                                break;
                            case "0109067450":
                                strData += "&Cma_dvcs=VALSATRA4";
                                break;
                            case "0109067450-001":
                                strData += "&Cma_dvcs=VALSATRA5";
                                break;
                            case "0311938695":
                                strData += "&Cma_dvcs=03";
                                break;
                            case "0311938695-004":
                                strData += "&Cma_dvcs=04";
                                break;
                            case "0313257606":
                                strData += "&Cma_dvcs=05";
                                break;
                            case "5801247086":
                                strData += "&Cma_dvcs=07";
                                break;
                            default:
                                strData += "&Cma_dvcs=";
                                break;
                        }
                        // The same query goes to a different CRM function depending on which of
                        // the two unit checks holds.
                        if (UnitModel._checkIsValsatra(_oUnitModel.C_TAX_CODE))
                            result = vAPI._putDataCrm(_objSettings, "GET", "layDanhSachHoaDonChoXuat", strData);
                        else
                            result = vAPI._putDataCrm(_objSettings, "GET", "layDanhSachHoaDonXuat", strData);
                    }
                    else
                    {
                        // Other units POST JSON with the start date forced to midnight and the
                        // configured CRM key.
                        strData = JsonConvert.SerializeObject(new
                        {
                            time = _time.ToString("yyyy-MM-dd 00:00:00"),
                            key = vString._getValueToString(_objSettings._oSystemPara.KeyCrm)
                        });

                        result = vAPI._putDataCrm(_objSettings, "POST", "layDanhSachHoaDonChoXuat", strData);
                    }
                    hoaDon = JsonConvert.DeserializeObject<InvoiceCrmModel>(result);
                }
                // A reply that is null or not "success" falls to the else branch, which shows its
                // message and code.
                if (hoaDon != null && hoaDon.status == "success")
                {
                    // With no items the loop is skipped and only the wait form closes.
                    if (hoaDon.data != null && hoaDon.data.item.Count > 0)
                    {
                        int count = 0;
                        int total = hoaDon.data.item.Count;
                        try
                        {
                            DevExpress.XtraSplashScreen.SplashScreenManager.Default.SendCommand(Message.WaitActiveForm.WaitFormCommand.SetProgressBarMaximum, total);
                            DevExpress.XtraSplashScreen.SplashScreenManager.Default.SetWaitFormCaption("Đang lấy hóa đơn...");
                        }
                        catch { }

                        // Each item is processed on its own; an exception escapes to the outer
                        // catch and ends the whole import.
                        foreach (item objDataHD in hoaDon.data.item)
                        {
                            // Collects line names to become the invoice's C_CONTENT.
                            string _content = "";
                            try
                            {
                                DevExpress.XtraSplashScreen.SplashScreenManager.Default.SetWaitFormDescription(string.Format("Số bản ghi: {0}/{1}", ++count, total));
                                DevExpress.XtraSplashScreen.SplashScreenManager.Default.SendCommand(Message.WaitActiveForm.WaitFormCommand.SetProgressBarPosition, count);
                            }
                            catch { }


                            InvoiceModel _data = new InvoiceModel();

                            if (UnitModel._checkIsValsatra(_oUnitModel.C_TAX_CODE) || UnitModel._checkIsMelnoTro(_oUnitModel.C_TAX_CODE))
                            {
                                // For Valsatra/MelnoTro units each import gets a new local key, and
                                // the CRM id is kept separately. For other units the CRM id itself
                                // is the local key, so importing again hits the same row.
                                _data.PK_INVOICE = Guid.NewGuid().ToString();
                                _data.C_INVOICE_ID_CRM = vString._getValueToString(objDataHD.invoice.id);
                            }
                            else
                                _data.PK_INVOICE = vString._getValueToString(objDataHD.invoice.id);
                            // Empty when no server invoice configuration is loaded.
                            _data.FK_ACCOUNT = vString._getValueToString(_objSettings._oServerConfigHoaDon != null ? _objSettings._oServerConfigHoaDon.UserName : "");

                            bool _isExist = false;
                            bool _isCheckEMCHUAXUAT = false;
                            bool _isCheckEMDAXUAT = false;
                            if (UnitModel._checkIsValsatra(_oUnitModel.C_TAX_CODE) || UnitModel._checkIsMelnoTro(_oUnitModel.C_TAX_CODE))
                            {
                                // These two checks look for a stored copy by CRM id in two
                                // separate stores, and either hit marks the invoice as existing.
                                _isCheckEMCHUAXUAT = InvoiceModel._checkExistInvoiceCrmEMCHUAXUAT(_objSettings, _data);
                                _isCheckEMDAXUAT = InvoiceModel._checkExistInvoiceCrmEMDAXUAT(_objSettings, _data);
                                if (_isCheckEMCHUAXUAT || _isCheckEMDAXUAT)
                                    _isExist = true;
                                if (_isExist)
                                {
                                    // A copy found only by the EMDAXUAT check, and for which
                                    // _checkIsDeleteInvoice holds, counts as absent, so the CRM
                                    // invoice is inserted again under the new GUID.
                                    if (InvoiceModel._checkIsDeleteInvoice(_objSettings, _data) && _isCheckEMDAXUAT && !_isCheckEMCHUAXUAT)
                                        _isExist = false;
                                }
                            }
                            else
                                _isExist = InvoiceModel._checkExistInvoice(_objSettings, _data);
                            bool _isInsert = true;
                            if (_isExist)
                            {
                                // Reloads the stored invoice. When both checks hit, the EMDAXUAT
                                // copy wins because it is assigned last.
                                if (UnitModel._checkIsValsatra(_oUnitModel.C_TAX_CODE) || UnitModel._checkIsMelnoTro(_oUnitModel.C_TAX_CODE))
                                {
                                    if (_isCheckEMCHUAXUAT)
                                        _data = InvoiceModel._getInvoiceByIdGocCrmEMCHUAXUAT(_objSettings, _data.C_INVOICE_ID_CRM);
                                    if (_isCheckEMDAXUAT)
                                        _data = InvoiceModel._getInvoiceByIdGocCrmEMDAXUAT(_objSettings, _data.C_INVOICE_ID_CRM);
                                }
                                else
                                    _data = InvoiceModel._getInvoiceById(_objSettings, _data.PK_INVOICE);

                                // Both halves reduce to "the stored invoice already has a number".
                                // In that case it is not imported again and insertion is skipped;
                                // its state is pushed back to the CRM when its form release and
                                // form type load.
                                if ((NumberUtils._attemptConvertInt(_data.C_INVOICE_NUMBER) > 0 && !(UnitModel._checkIsValsatra(_oUnitModel.C_TAX_CODE) || UnitModel._checkIsMelnoTro(_oUnitModel.C_TAX_CODE))) || ((UnitModel._checkIsValsatra(_oUnitModel.C_TAX_CODE) || UnitModel._checkIsMelnoTro(_oUnitModel.C_TAX_CODE)) && NumberUtils._attemptConvertInt(_data.C_INVOICE_NUMBER) > 0))
                                {
                                    // An already numbered invoice is not re-imported. Its symbol,
                                    // CRM source and missing PDF link are refreshed, then _update
                                    // reports it to the CRM.
                                    _isInsert = false;
                                    FormReleaseModel _objFormRelease = FormReleaseModel._loadDataById(_objSettings, _data.FK_FORM_RELEASE);
                                    if (_objFormRelease != null)
                                    {
                                        FormTypeModel _objFormType = FormTypeModel._loadDataById(_objSettings, _objFormRelease.FK_FORM_TYPE);
                                        if (_objFormType != null)
                                        {
                                            _data.C_SYMBOL = _objFormType.C_SYMBOL;
                                            // Set on the reloaded copy before it is sent; it is
                                            // not saved locally here.
                                            _data.C_INVOICE_SOURCE_CRM = objDataHD.customer.crm;
                                            if (vString._getValueToString(_data.C_LINK_FILE) == "")
                                            {
                                                // Asks for the invoice by form type and number only
                                                // when no link is stored yet, and takes the PDF
                                                // download link from the answer.
                                                vAPI.OutputData.dataOutSuccess _resultSuccess = InvoiceModel._getInvoiceByInvoiceNumber(_objSettings, _objFormType, NumberUtils._attemptConvertInt(_data.C_INVOICE_NUMBER));
                                                if (_resultSuccess != null)
                                                {
                                                    if (vString._getValueToString(_data.C_LINK_FILE) == "")
                                                    {
                                                        _data.C_LINK_FILE = _resultSuccess.data.invoice.link_download_pdf;
                                                    }
                                                }
                                            }

                                            // Sends the first stored file's content, or an empty
                                            // string when the invoice has none.
                                            InvoiceFileModel _objFile = InvoiceFileModel._loadData(_objSettings, _data).FirstOrDefault();
                                            // The empty InvoiceModel has no PK_INVOICE, so _update
                                            // takes the id from _data. Errors are not shown and
                                            // the result is ignored, so the import goes on.
                                            _update(_objSettings, _oUnitModel, new InvoiceModel(), _data, _oUserModel.C_NAME, _objFile != null ? _objFile.C_FILE_CONTENT : "", false);
                                        }
                                    }
                                }
                            }

                            // Reached for new invoices and for stored ones without a number. The
                            // latter are rewritten in place, and their old lines are replaced.
                            if (_isInsert)
                            {
                                GoodsRelateInvoiceModel _objSanPham = new GoodsRelateInvoiceModel();

                                _data.FK_USER = vString._getValueToString(objDataHD.invoice.id_user_name) != "" ? vString._getValueToString(objDataHD.invoice.id_user_name) : _oUserModel.PK_USER;
                                _data.FK_FORM_RELEASE = _FormRelease;
                                _data.C_CREATE_DATE = _dteCurent;
                                _data.C_DELIVERY_USER = vString._getValueToString(objDataHD.invoice.user_name);

                                // Imported invoices start unnumbered; the number is assigned
                                // later, when the invoice is issued.
                                _data.C_INVOICE_NUMBER = 0;
                                _data.C_DELIVERY_DATE = vDateTime._convertToDataTime(objDataHD.invoice.time);
                                if (_data.C_DELIVERY_DATE == DateTime.MinValue)
                                    _data.C_DELIVERY_DATE = _dteCurent;
                                _data.C_PAY_TYPE = vString._getValueToString(objDataHD.invoice.payment_option);
                                _data.C_ORDER_CODE = vString._getValueToString(objDataHD.invoice.order_code);

                                if (UnitModel._checkIsValsatra(_oUnitModel.C_TAX_CODE) || UnitModel._checkIsMelnoTro(_oUnitModel.C_TAX_CODE))
                                    _data.C_PAY_TYPE = "TM/CK";
                                _data.C_RECEIPTS_NO = vString._getValueToString(objDataHD.invoice.receipts_no);
                                _data.C_CUSTOMER_TYPE = vString._getValueToString(objDataHD.invoice.register_type);
                                // Every imported invoice starts as waiting for approval, original
                                // invoice type, sourced from the CRM.
                                _data.C_STATUS = "CHO_DUYET";
                                _data.C_PROCESS_INVOICE_STATUS = "HD_GOC";
                                _data.C_INVOICE_SOURCE = "CRM";
                                _data.C_INVOICE_SOURCE_CRM = objDataHD.customer.crm;
                                _data.C_MONEY_TYPE = vString._getValueToString(objDataHD.invoice.money_type) == "" ? "VND" : vString._getValueToString(objDataHD.invoice.money_type);
                                // _checkIsValsatra/_checkIsMelnoTro units get an export form
                                // waiting for signature; others get export-and-sign.
                                _data.C_EXPORT_FORM = UnitModel._checkIsValsatra(_oUnitModel.C_TAX_CODE) || UnitModel._checkIsMelnoTro(_oUnitModel.C_TAX_CODE) ? "XUAT_CHO_KY" : "XUAT_VA_KY";
                                _data.C_TRAIN_NAME = vString._getValueToString(objDataHD.invoice.train_name);
                                _data.C_TRANSPORT_NUMBER = vString._getValueToString(objDataHD.invoice.transport_number);

                                // Database mode copies the header totals. The 10% and 5% VAT
                                // totals are cleared to null here and rebuilt by adding each
                                // line's VAT in the line loop below.
                                if (_objSettings._oSystemPara.TypeIntegratedCrm == "DBTRUNGGIAN")
                                {
                                    _data.C_TOTAL = NumberUtils._attemptConvertDecimal(objDataHD.invoice.total);
                                    _data.C_TOTAL_DISCOUNT = NumberUtils._attemptConvertDecimal(objDataHD.invoice.total_discount);
                                    _data.C_TOTAL_VAT10 = null;
                                    _data.C_TOTAL_VAT5 = null;
                                    _data.C_TOTAL_OTHER = NumberUtils._attemptConvertDecimal(objDataHD.invoice.total_other);
                                    _data.C_TOTAL_PAYMENT = NumberUtils._attemptConvertDecimal(objDataHD.invoice.total_payment);
                                    _data.C_TOTAL_PAYMENT_WORD = vString._getValueToString(objDataHD.invoice.total_payment_word);
                                    if (_data.C_TOTAL_PAYMENT_WORD == "")
                                    {
                                        // Spells out the payable amount. The first character is
                                        // upper-cased, the rest is kept, and " đồng chẵn." is
                                        // appended.
                                        string _SoTienBangChu = Publib._docTienBangChu(NumberUtils._attemptConvertDecimal(_data.C_TOTAL_PAYMENT), _objSettings);
                                        if (vString._getValueToString(_SoTienBangChu) != "")
                                        {
                                            string _Chu = vString._getValueToString(_SoTienBangChu).Substring(0, 1).ToUpper() + vString._getValueToString(_SoTienBangChu).Substring(1);
                                            _data.C_TOTAL_PAYMENT_WORD = vString._getValueToString(_Chu) + " đồng chẵn.";
                                        }
                                    }
                                }
                                else
                                {
                                    // With auto values the CRM totals are copied as they are,
                                    // including the 8% and overall VAT that the recomputing branch
                                    // does not set.
                                    if (NumberUtils._attemptConvertBool(objDataHD.invoice.is_crm_auto_value))
                                    {
                                        _data.C_TOTAL = objDataHD.invoice.total;
                                        _data.C_TOTAL_VAT5 = objDataHD.invoice.total_vat_5;
                                        _data.C_TOTAL_VAT8 = objDataHD.invoice.total_vat_8;
                                        _data.C_TOTAL_VAT10 = objDataHD.invoice.total_vat_10;
                                        _data.C_TOTAL_VAT = objDataHD.invoice.total_vat;
                                        _data.C_TOTAL_DISCOUNT = objDataHD.invoice.total_discount;
                                        _data.C_TOTAL_PAYMENT = objDataHD.invoice.total_payment;
                                    }
                                    else
                                    {
                                        decimal _tongTienDecimal = 0;
                                        // Lines with null money are skipped by the nullable Sum.
                                        // The total is rounded by formatting to text with the
                                        // unit's culture and _lamTronTien, then parsed back.
                                        _tongTienDecimal = NumberUtils._attemptConvertDecimal(objDataHD.order.Sum(p => p.money));
                                        decimal _tongTienLamTron = NumberUtils._attemptConvertDecimal(ConvertObject._convertDecimalToStringN(_oUnitModel.SpecificCulture, _tongTienDecimal, vChargeMoney._lamTronTien));
                                        _data.C_TOTAL = _tongTienLamTron;
                                        // The discount is the sum of each line's money times its
                                        // discount percentage, rounded to the same places as the
                                        // lines' discounts.
                                        _data.C_TOTAL_DISCOUNT = NumberUtils.Round(objDataHD.order.Sum(p => p.money * (p.discount_percentage ?? 0) / _phanTram), _tienThue);
                                        // 5% tax is computed on the summed money of 5% lines less
                                        // their discounts, then divided by 100 and rounded.
                                        // Example: undiscounted lines of 200,000 and 100,000 give
                                        // 300,000 × 5 / 100 = 15,000.
                                        decimal? _tienThueGTGT = objDataHD.order.Where(p => NumberUtils._attemptConvertInt(p.vat_percentage) == _thueSuat5).Sum(p => p.money * (_phanTram - (p.discount_percentage ?? 0)) / _phanTram) * _thueSuat5;
                                        // Null or zero when no 5% lines exist, which
                                        // _attemptConvertDecimal turns into a 0 tax.
                                        decimal _tienThueGTGT5Decimal = NumberUtils._attemptConvertDecimal(_tienThueGTGT / _phanTram);
                                        decimal _tienThueGTGT5 = NumberUtils._attemptConvertDecimal(ConvertObject._convertDecimalToStringN(_oUnitModel.SpecificCulture, _tienThueGTGT5Decimal, vChargeMoney._lamTronTien));
                                        _data.C_TOTAL_VAT5 = _tienThueGTGT5;
                                        // Same steps for 10% lines. A single 100,000 line with 5%
                                        // discount gives 100,000 × 95 / 100 × 10 = 950,000, then /
                                        // 100 = 9,500.
                                        _tienThueGTGT = objDataHD.order.Where(p => NumberUtils._attemptConvertInt(p.vat_percentage) == _thueSuat10).Sum(p => p.money * (_phanTram - (p.discount_percentage ?? 0)) / _phanTram) * _thueSuat10;
                                        decimal _tienThueGTGT10Decimal = NumberUtils._attemptConvertDecimal(_tienThueGTGT / _phanTram);
                                        decimal _tienThueGTGT10 = NumberUtils._attemptConvertDecimal(ConvertObject._convertDecimalToStringN(_oUnitModel.SpecificCulture, _tienThueGTGT10Decimal, vChargeMoney._lamTronTien));
                                        _data.C_TOTAL_VAT10 = _tienThueGTGT10;
                                        // Any rate other than -1, 0, 5 or 10 falls in one extra
                                        // group, and all lines of that group are taxed at the rate
                                        // of the first such line. Two 8% lines of 50,000 give
                                        // 100,000 × 8 / 100 = 8,000.
                                        orders _orderThueGTGTX = objDataHD.order.Where(p => NumberUtils._attemptConvertInt(p.vat_percentage) != -1 && NumberUtils._attemptConvertInt(p.vat_percentage) != 0 && NumberUtils._attemptConvertInt(p.vat_percentage) != _thueSuat5 && NumberUtils._attemptConvertInt(p.vat_percentage) != _thueSuat10).FirstOrDefault();
                                        decimal _thueGTGTXDecimal = 0;
                                        if (_orderThueGTGTX != null)
                                        {
                                            decimal _tienThueGTGTX = NumberUtils._attemptConvertDecimal(objDataHD.order.Where(p => NumberUtils._attemptConvertInt(p.vat_percentage) != -1 && NumberUtils._attemptConvertInt(p.vat_percentage) != 0 && NumberUtils._attemptConvertInt(p.vat_percentage) != _thueSuat5 && NumberUtils._attemptConvertInt(p.vat_percentage) != _thueSuat10).Sum(p => p.money * (_phanTram - (p.discount_percentage ?? 0)) / _phanTram) * NumberUtils._attemptConvertDecimal(_orderThueGTGTX.vat_percentage));
                                            decimal _tienThueGTGTXDecimal = NumberUtils._attemptConvertDecimal(_tienThueGTGTX / _phanTram);
                                            _thueGTGTXDecimal = NumberUtils._attemptConvertDecimal(ConvertObject._convertDecimalToStringN(_oUnitModel.SpecificCulture, _tienThueGTGTXDecimal, vChargeMoney._lamTronTien));
                                        }
                                        // Payment is the rounded total plus all tax groups minus
                                        // discount and other amounts. Those two are taken from
                                        // what _data holds. Example:
                                        // 300,000 + 15,000 + 0 + 0 − 0 − 0 = 315,000.
                                        _data.C_TOTAL_PAYMENT = _tongTienLamTron + _tienThueGTGT5 + _tienThueGTGT10 + _thueGTGTXDecimal - NumberUtils._attemptConvertDecimal(_data.C_TOTAL_DISCOUNT) - NumberUtils._attemptConvertDecimal(_data.C_TOTAL_OTHER);
                                    }
                                    // In API mode the amount in words is always rebuilt from the
                                    // final payment, replacing any CRM text.
                                    string _SoTienBangChu = Publib._docTienBangChu(NumberUtils._attemptConvertDecimal(_data.C_TOTAL_PAYMENT), _objSettings);
                                    if (vString._getValueToString(_SoTienBangChu) != "")
                                    {
                                        string _Chu = vString._getValueToString(_SoTienBangChu).Substring(0, 1).ToUpper() + vString._getValueToString(_SoTienBangChu).Substring(1);
                                        _data.C_TOTAL_PAYMENT_WORD = vString._getValueToString(_Chu) + " đồng chẵn.";
                                    }
                                }

                                _data.C_TAX_CODE = vString._getValueToString(objDataHD.customer.tax_number);
                                // Customers are matched only by tax code, so two CRM customers
                                // sharing one tax code map to the same local record.
                                CustomerModel _objCustomerLocal = CustomerModel._getDataByTaxcode(_objSettings, vString._getValueToString(_data.C_TAX_CODE));
                                if (_objCustomerLocal == null)
                                {
                                    try
                                    {
                                        // With IsNotCustomer set, no customer is created and
                                        // FK_CUSTOMER stays unset, but the contact fields below
                                        // are still copied.
                                        if (!_objSettings._oSystemPara.IsNotCustomer)
                                        {
                                            _objCustomerLocal = new CustomerModel();
                                            _objCustomerLocal.PK_CUSTOMER = Guid.NewGuid().ToString();
                                            // The key is assigned to the invoice before saving, so
                                            // it stays even if CustomerModel._update fails.
                                            _data.FK_CUSTOMER = _objCustomerLocal.PK_CUSTOMER;
                                            _objCustomerLocal.C_CODE = vString._getValueToString(objDataHD.customer.code);
                                            _objCustomerLocal.C_TAX_CODE = _data.C_TAX_CODE;
                                            _objCustomerLocal.C_NAME = vString._getValueToString(objDataHD.customer.unit_name);
                                            _objCustomerLocal.C_ADRESS = vString._getValueToString(objDataHD.customer.address);
                                            _objCustomerLocal.C_CONTACT_NAME = vString._getValueToString(objDataHD.customer.contact);
                                            _objCustomerLocal.C_EMAIL = vString._getValueToString(objDataHD.customer.email);
                                            _objCustomerLocal.C_MOBILE = vString._getValueToString(objDataHD.customer.mobile);
                                            _objCustomerLocal.C_STATUS = "HOAT_DONG";
                                            _objCustomerLocal.C_CUSTOMER_OBJECT = "DOANH_NGHIEP";
                                            _objCustomerLocal.C_BANK_NAME = vString._getValueToString(objDataHD.customer.bank_name);
                                            _objCustomerLocal.C_ACCOUNT_BANK = vString._getValueToString(objDataHD.customer.bank_account);
                                            if (_lstCustomer != null && _lstCustomer.Count > 0)
                                            {
                                                // The new customer sorts after all known ones.
                                                // Orders 1, 4 and 2 give 5; an empty list gives 1.
                                                int _order = _lstCustomer.Max(p => p.C_ORDER);
                                                _objCustomerLocal.C_ORDER = (_order + 1);
                                            }
                                            else
                                                _objCustomerLocal.C_ORDER = 1;
                                            if (CustomerModel._update(_objSettings, _objCustomerLocal, false))
                                            {
                                                // Added only after a successful save; this list only
                                                // feeds the next order number, and later lookups go
                                                // to the database by tax code.
                                                _lstCustomer.Add(_objCustomerLocal);
                                            }
                                        }
                                    }
                                    catch { }
                                }
                                else
                                    _data.FK_CUSTOMER = _objCustomerLocal.PK_CUSTOMER;
                                // Contact fields come from the CRM customer for every invoice,
                                // even when a local customer was found.
                                _data.C_CUSTOMER_CODE = vString._getValueToString(objDataHD.customer.code);
                                _data.C_CUSTOMER_NAME = vString._getValueToString(objDataHD.customer.unit_name);
                                _data.C_CONTACT_ADRESS = vString._getValueToString(objDataHD.customer.address);
                                _data.C_CONTACT_NAME = vString._getValueToString(objDataHD.customer.contact);
                                _data.C_CONTACT_EMAIL = vString._getValueToString(objDataHD.customer.email);
                                _data.C_CONTACT_MOBILE = vString._getValueToString(objDataHD.customer.mobile);

                                if ((UnitModel._checkIsValsatra(_oUnitModel.C_TAX_CODE) || UnitModel._checkIsMelnoTro(_oUnitModel.C_TAX_CODE)) && _data.C_CONTACT_EMAIL == "")
                                {
                                    // For Valsatra/MelnoTro units, an empty CRM email is filled
                                    // from the stored customer.
                                    if (_objCustomerLocal != null && vString._getValueToString(_objCustomerLocal.C_EMAIL) != "")
                                    {
                                        _data.C_CONTACT_EMAIL = vString._getValueToString(_objCustomerLocal.C_EMAIL);
                                    }
                                }

                                // C_BANK_NUMBER receives the bank name and C_ACCOUNT_NUMBER the
                                // account number.
                                _data.C_BANK_NUMBER = vString._getValueToString(objDataHD.customer.bank_name);
                                _data.C_ACCOUNT_NUMBER = vString._getValueToString(objDataHD.customer.bank_account);

                                // The header is saved before its lines, and lines are written only
                                // when the save returns true. _isExist is passed through
                                // unchanged.
                                if (InvoiceModel._update(_objSettings, _data, _isExist))
                                {
                                    // Lines get fresh GUIDs, so without this delete a rewritten
                                    // invoice would keep its old lines alongside the new ones.
                                    if (_isExist)
                                        GoodsRelateInvoiceModel._deleteByInvoice(_objSettings, _data);

                                    foreach (orders order in objDataHD.order.OrderBy(p => p.order))
                                    {
                                        // Each non-empty name is followed by "\r\n ", including
                                        // the last one.
                                        _content += vString._getValueToString(order.item_name) != "" ? (vString._getValueToString(order.item_name) + "\r\n ") : "";
                                        _objSanPham = new GoodsRelateInvoiceModel();
                                        _objSanPham.PK_GOODS_RELATE_INVOICE = Guid.NewGuid().ToString();
                                        _objSanPham.FK_INVOICE = vString._getValueToString(_data.PK_INVOICE);
                                        _objSanPham.C_GOODS_CODE = vString._getValueToString(order.item_code);
                                        _objSanPham.C_GOODS_NAME = vString._getValueToString(order.item_name);
                                        _objSanPham.C_CAL_UNIT_CODE = vString._getValueToString(order.unit_name);
                                        _objSanPham.C_PO_NO = vString._getValueToString(order.po_no);
                                        _objSanPham.C_ITEMS_NUMBER = vString._getValueToString(order.items_number);
                                        if (UnitModel._checkIsValsatra(_oUnitModel.C_TAX_CODE) || UnitModel._checkIsMelnoTro(_oUnitModel.C_TAX_CODE))
                                        {
                                            _objSanPham.C_ORDER = NumberUtils._attemptConvertInt(order.stt);
                                            _objSanPham.C_STT = NumberUtils._attemptConvertInt(order.stt);
                                        }
                                        else
                                        {
                                            _objSanPham.C_ORDER = NumberUtils._attemptConvertInt(order.order);
                                            _objSanPham.C_STT = NumberUtils._attemptConvertInt(order.order);
                                        }
                                        // For these two user names the unit is looked up by code
                                        // and only its name is filled. All others match by name,
                                        // ignoring case, and create the unit when none matches.
                                        if (_oUnitModel.C_USER_NAME == "0102519041" || _oUnitModel.C_USER_NAME == "0105890046")
                                        {
                                            objGennerateSelectBox _lstDVTs = _lstDVT.Where(p => vString._getValueToString(p.C_CODE) == _objSanPham.C_CAL_UNIT_CODE).FirstOrDefault();
                                            if (_lstDVTs != null)
                                                _objSanPham.C_CAL_UNIT = _lstDVTs.C_NAME;
                                        }
                                        else
                                        {
                                            objGennerateSelectBox _lstDVTs = _lstDVT.Where(p => vString._getValueToString(p.C_NAME).ToUpper() == vString._getValueToString(order.unit_name).ToUpper()).FirstOrDefault();
                                            if (_lstDVTs == null)
                                            {
                                                // When the unit category type is missing, nothing is
                                                // created and the line keeps the raw unit_name as
                                                // its code.
                                                CategorysTypeModel _objTypeHDDT = _lstTypeHDDT.Where(p => p.C_CODE == "DM_DON_VI_TINH").FirstOrDefault();
                                                if (_objTypeHDDT != null)
                                                {
                                                    // The new unit's code is the name passed through
                                                    // _convertVNtoEN, and it is ordered by
                                                    // CategorysListModel._getOrder.
                                                    CategorysListModel _lst = new CategorysListModel()
                                                    {
                                                        PK_LISTTYPE = Guid.NewGuid().ToString(),
                                                        FK_LISTTYPE = _objTypeHDDT.PK_LISTTYPE,
                                                        C_CODE = vString._convertVNtoEN(order.unit_name),
                                                        C_NAME = order.unit_name,
                                                        C_STATUS = "HOAT_DONG",
                                                        C_ORDER = CategorysListModel._getOrder(_objSettings, _objTypeHDDT)
                                                    };
                                                    try
                                                    {
                                                        if (CategorysListModel._update(_objSettings, _lst, false))
                                                            _lstDVT.Add(new objGennerateSelectBox()
                                                            {
                                                                C_CODE = _lst.C_CODE,
                                                                C_NAME = _lst.C_NAME,
                                                                C_STATUS = _lst.C_STATUS
                                                            });
                                                    }
                                                    catch { }
                                                    _objSanPham.C_CAL_UNIT_CODE = vString._getValueToString(_lst.C_CODE);
                                                    _objSanPham.C_CAL_UNIT = _lst.C_NAME;
                                                }

                                            }
                                            else
                                            {
                                                _objSanPham.C_CAL_UNIT_CODE = vString._getValueToString(_lstDVTs.C_CODE);
                                                _objSanPham.C_CAL_UNIT = _lstDVTs.C_NAME;
                                            }
                                        }

                                        if (_objSettings._oSystemPara.TypeIntegratedCrm == "DBTRUNGGIAN")
                                        {
                                            // Database mode copies quantity, price, money, VAT and
                                            // payment from the row, rounding each to its own
                                            // places.
                                            _objSanPham.C_NUMBER = NumberUtils.Round(NumberUtils._attemptConvertDecimal(order.amount), _soLuong);
                                            _objSanPham.C_PRICE = NumberUtils.Round(NumberUtils._attemptConvertDecimal(order.price), _donGia);
                                            _objSanPham.C_MONEY = NumberUtils.Round(NumberUtils._attemptConvertDecimal(order.money), _thanhTien);
                                            if (vString._getValueToString(order.vat_percentage) == "")
                                                _objSanPham.C_VAT = objDataHD.invoice.vat;
                                            else
                                                _objSanPham.C_VAT = order.vat_percentage;
                                            _objSanPham.C_TOTAL_VAT = NumberUtils.Round(NumberUtils._attemptConvertDecimal(order.money_vat), _tienThue);
                                            // Adds this line's VAT to the matching header total,
                                            // starting from the null set above. Lines at 10% with
                                            // VAT 1,000 and 2,000 leave C_TOTAL_VAT10 at 3,000.
                                            if (_objSanPham.C_VAT == _thueSuat10)
                                                _data.C_TOTAL_VAT10 = NumberUtils._attemptConvertDecimal(_data.C_TOTAL_VAT10) + _objSanPham.C_TOTAL_VAT;
                                            else if (_objSanPham.C_VAT == _thueSuat5)
                                                _data.C_TOTAL_VAT5 = NumberUtils._attemptConvertDecimal(_data.C_TOTAL_VAT5) + _objSanPham.C_TOTAL_VAT;
                                            _objSanPham.C_TOTAL_PAYMENT = NumberUtils.Round(NumberUtils._attemptConvertDecimal(order.total_payment), _tongTien);
                                        }
                                        else
                                        {
                                            _objSanPham.C_NUMBER = NumberUtils.Round(NumberUtils._attemptConvertDecimal(order.amount), _soLuong);
                                            if (order.price == null)
                                                _objSanPham.C_PRICE = NumberUtils.Round(NumberUtils._attemptConvertDecimal(order.money), _donGia);
                                            else
                                                _objSanPham.C_PRICE = NumberUtils.Round(NumberUtils._attemptConvertDecimal(order.price), _donGia);
                                            // Without auto values, money is quantity times price.
                                            // For example 3 × 20,000 = 60,000 before rounding to
                                            // the THANH_TIEN places.
                                            if (NumberUtils._attemptConvertBool(objDataHD.invoice.is_crm_auto_value))
                                                _objSanPham.C_MONEY = NumberUtils.Round(NumberUtils._attemptConvertDecimal(order.money), _thanhTien);
                                            else
                                                _objSanPham.C_MONEY = NumberUtils.Round(NumberUtils._attemptConvertDecimal(_objSanPham.C_NUMBER * _objSanPham.C_PRICE), _thanhTien);
                                            _objSanPham.C_DISCOUNT = order.discount_percentage;
                                            // Lines without a positive discount keep whatever
                                            // discount total the new object starts with. With auto
                                            // values the CRM discount is used; otherwise 60,000 ×
                                            // 10 / 100 = 6,000.
                                            if (NumberUtils._attemptConvertDecimal(_objSanPham.C_DISCOUNT) > 0)
                                            {
                                                if (NumberUtils._attemptConvertBool(objDataHD.invoice.is_crm_auto_value))
                                                    _objSanPham.C_TOTAL_DISCOUNT = NumberUtils.Round(NumberUtils._attemptConvertDecimal(order.money_discount), _tienThue);
                                                else
                                                    _objSanPham.C_TOTAL_DISCOUNT = NumberUtils.Round(NumberUtils._attemptConvertDecimal(_objSanPham.C_MONEY * _objSanPham.C_DISCOUNT) / _phanTram, _tienThue);
                                            }

                                            _objSanPham.C_VAT = order.vat_percentage;
                                            // A null or negative rate, such as -1, leaves the line
                                            // with no VAT. Otherwise VAT is on money less
                                            // discount: (60,000 − 6,000) × 10 / 100 = 5,400.
                                            if (_objSanPham.C_VAT != null && NumberUtils._attemptConvertDecimal(_objSanPham.C_VAT) >= 0)
                                            {
                                                if (NumberUtils._attemptConvertBool(objDataHD.invoice.is_crm_auto_value))
                                                    _objSanPham.C_TOTAL_VAT = NumberUtils.Round(NumberUtils._attemptConvertDecimal(order.money_vat), _tienThue);
                                                else
                                                    _objSanPham.C_TOTAL_VAT = NumberUtils.Round(NumberUtils._attemptConvertDecimal((_objSanPham.C_MONEY - (_objSanPham.C_TOTAL_DISCOUNT ?? 0)) * _objSanPham.C_VAT) / _phanTram, _tienThue);
                                            }
                                            else
                                                _objSanPham.C_TOTAL_VAT = null;
                                            // Computed payment is money less discount plus VAT.
                                            // Here 60,000 − 6,000 + 5,400 = 59,400.
                                            if (NumberUtils._attemptConvertBool(objDataHD.invoice.is_crm_auto_value))
                                                _objSanPham.C_TOTAL_PAYMENT = NumberUtils.Round(NumberUtils._attemptConvertDecimal(order.total_payment), _tongTien);
                                            else
                                                _objSanPham.C_TOTAL_PAYMENT = NumberUtils.Round(NumberUtils._attemptConvertDecimal((_objSanPham.C_MONEY - (_objSanPham.C_TOTAL_DISCOUNT ?? 0)) + (_objSanPham.C_TOTAL_VAT ?? 0)), _tongTien);
                                        }

                                        _objSanPham.C_STATUS = "HOAT_DONG";
                                        _objSanPham.C_PROVISIONS_ON_ACCOUNTS = vString._getValueToString(order.ma_dinh_khoan);
                                        // Each line is saved on its own; the result is not
                                        // checked.
                                        GoodsRelateInvoiceModel._update(_objSettings, _objSanPham, false);
                                    }
                                    // The collected names and the CRM note are stored by saving
                                    // the header a second time, this time with true.
                                    _data.C_CONTENT = _content;
                                    _data.C_LOCAL_NOTE = objDataHD.invoice.note;
                                    InvoiceModel._update(_objSettings, _data, true);
                                }
                                // A process entry is written only for newly inserted invoices, not
                                // for rewritten ones.
                                if (_isExist == false)
                                    ProcessModel._update(_objSettings, _data, _oUserModel, "Lấy hóa đơn từ hệ thống CRM", null);
                            }
                        }
                    }
                    // Closes the wait form after a successful reply, whether or not it held items.
                    vWaiForm._closeWaiForm();
                }
                else
                {
                    vWaiForm._closeWaiForm();
                    // With a null reply, both the message and the code are shown empty.
                    Publib._showError(hoaDon != null ? hoaDon.message : "", "Thông báo lỗi: " + (hoaDon != null ? hoaDon.code : ""));
                }
            }
            catch (Exception _error)
            {
                // Closes the wait form before showing the error, so the dialog is not hidden
                // behind it.
                vWaiForm._closeWaiForm();
                Publib._showError(_error);
            }
        }
    }
}
