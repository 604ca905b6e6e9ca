/*
 * Saves and looks up invoices in one of two database engines, picked on each call by the
 * connection type in the settings ("MySqlServer" or "SqlServer"), each with its own entity context
 * and row type. Saving copies the model onto a new or stored row and commits it. Every lookup goes
 * through one private helper that takes one filter per engine and turns the first matching row
 * into an InvoiceModel. The CRM lookups split invoices imported from a CRM id into those with no
 * number yet and those with a positive number. The last two methods format an invoice number and
 * ask the remote invoice service for an issued invoice.
 */
using System;
using System.Linq;
using System.Data;
using System.Linq.Expressions;
using LIB.Library;
using LIB.Database.MySql;
using LIB.Database.SqlServer;

namespace LIB.Model
{
    public partial class InvoiceModel : mysql_t_ihd_invoice, ICloneable
    {
        #region <<<========== CORE CRUD ==========>>>

        /// <summary>
        /// Ham xử lý cập nhật hoặc chèn object vào cơ sở dữ liệu
        /// </summary>
        public static bool _update(LIB.Library.objSettings _objSettings, InvoiceModel _obj, bool _isUpdate)
        {
            try
            {
                // An empty account is filled with the user name of the invoice server config, or
                // "" when none is set. This runs before the engine switch, so both branches save
                // it.
                if (vString._getValueToString(_obj.FK_ACCOUNT) == "") _obj.FK_ACCOUNT = vString._getValueToString(_objSettings._oServerConfigHoaDon != null ? _objSettings._oServerConfigHoaDon.UserName : "");

                bool isResult = false;
                // A connection type that matches neither case writes nothing, and isResult stays
                // false.
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        #region <<<---------- MySQL ---------->>>
                        using (mysql_ihoadonEntities entities = new mysql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            mysql_t_ihd_invoice obj_mysql = new mysql_t_ihd_invoice();
                            if (!_isUpdate)
                            {
                                // Insert path: the model's fields go onto a fresh row, which is
                                // added to the context and written only at SaveChanges.
                                obj_mysql = _modelToEntities(_obj, obj_mysql);
                                entities.mysql_t_ihd_invoice.Add(obj_mysql);
                            }
                            else
                            {
                                // Update path: loads the stored row by primary key. A missing row
                                // returns false without saving, so an update never turns into an
                                // insert.
                                obj_mysql = entities.mysql_t_ihd_invoice.Where(p => p.PK_INVOICE == _obj.PK_INVOICE).FirstOrDefault();
                                if (obj_mysql != null) obj_mysql = _modelToEntities(_obj, obj_mysql);
                                else return false;
                            }
                            // SaveChanges returns how many rows it wrote, so ">= 0" treats a save
                            // that changed nothing as success, for example an update with
                            // unchanged values. Failures come back as exceptions instead.
                            if (entities.SaveChanges() >= 0) isResult = true;
                        }
                        break;
                        #endregion

                    case "SqlServer":
                        #region <<<---------- MsSQL ---------->>>
                        using (mssql_ihoadonEntities entitiesExt = new mssql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            mssql_t_ihd_invoice obj_mssql = new mssql_t_ihd_invoice();
                            // Same insert and update logic as the MySQL branch, using the SQL
                            // Server context and row type.
                            if (!_isUpdate)
                            {
                                obj_mssql = _modelToEntities(_obj, obj_mssql);
                                entitiesExt.mssql_t_ihd_invoice.Add(obj_mssql);
                            }
                            else
                            {
                                obj_mssql = entitiesExt.mssql_t_ihd_invoice.Where(p => p.PK_INVOICE == _obj.PK_INVOICE).FirstOrDefault();
                                if (obj_mssql != null) obj_mssql = _modelToEntities(_obj, obj_mssql);
                                else return false;
                            }
                            if (entitiesExt.SaveChanges() >= 0) isResult = true;
                        }
                        break;
                        #endregion

                }
                return isResult;
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException ex)
            {
                // Each validation error wraps the exception built so far. The thrown exception
                // therefore carries the last "Entity:message", and its InnerException chain leads
                // back through the earlier errors to the original DbEntityValidationException.
                // Other exceptions are not caught here and pass through unchanged.
                Exception raise = ex;
                foreach (var validationErrors in ex.EntityValidationErrors)
                {
                    foreach (var validationError in validationErrors.ValidationErrors)
                    {
                        string message = string.Format("{0}:{1}",
                            validationErrors.Entry.Entity.ToString(),
                            validationError.ErrorMessage);
                        raise = new InvalidOperationException(message, raise);
                    }
                }
                throw raise;
            }

        }

        /// <summary>
        /// The first invoice matching the condition (one per engine), or null; an unknown
        /// connection type gives null.
        /// </summary>
        private static InvoiceModel _getFirst(LIB.Library.objSettings _objSettings, Expression<Func<mysql_t_ihd_invoice, bool>> _whereMysql, Expression<Func<mssql_t_ihd_invoice, bool>> _whereMssql)
        {
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    mysql_t_ihd_invoice _row_mysql = new mysql_ihoadonEntities(_objSettings._oConnectionType).mysql_t_ihd_invoice.Where(_whereMysql).FirstOrDefault();
                    // MySQL rows are copied property by property onto a new model, while SQL
                    // Server rows go through the InvoiceModel constructor. FirstOrDefault has no
                    // ordering, so when several rows match, the database decides which one comes
                    // back.
                    return _row_mysql == null ? null : CloneObject._copyPropertiesTo(_row_mysql, new InvoiceModel());
                case "SqlServer":
                    mssql_t_ihd_invoice _row_mssql = new mssql_ihoadonEntities(_objSettings._oConnectionType).mssql_t_ihd_invoice.Where(_whereMssql).FirstOrDefault();
                    return _row_mssql == null ? null : new InvoiceModel(_row_mssql);
            }
            return null;
        }

        public static InvoiceModel _getInvoiceById(LIB.Library.objSettings _objSettings, string _id)
        {
            // The same id filters both engines; only one of the two filters runs, chosen by the
            // connection type.
            return _getFirst(_objSettings, p => p.PK_INVOICE == _id, p => p.PK_INVOICE == _id);
        }

        public static bool _checkExistInvoice(LIB.Library.objSettings _objSettings, InvoiceModel _obj)
        {
            // Existence is checked by primary key only.
            return _getInvoiceById(_objSettings, _obj.PK_INVOICE) != null;
        }

        /// <summary>
        /// The invoice imported from this CRM id that has no number yet (not issued), or null.
        /// </summary>
        public static InvoiceModel _getInvoiceByIdGocCrmEMCHUAXUAT(LIB.Library.objSettings _objSettings, string _idCrm)
        {
            // Both null and 0 count as "no number yet", so a row stored with either value is
            // matched.
            return _getFirst(_objSettings, p => p.C_INVOICE_ID_CRM == _idCrm && (p.C_INVOICE_NUMBER == null || p.C_INVOICE_NUMBER == 0),
                p => p.C_INVOICE_ID_CRM == _idCrm && (p.C_INVOICE_NUMBER == null || p.C_INVOICE_NUMBER == 0));
        }

        /// <summary>
        /// The invoice imported from this CRM id that has a number (issued), or null.
        /// </summary>
        public static InvoiceModel _getInvoiceByIdGocCrmEMDAXUAT(LIB.Library.objSettings _objSettings, string _idCrm)
        {
            // "> 0" excludes rows whose number is null as well as rows whose number is 0.
            return _getFirst(_objSettings, p => p.C_INVOICE_ID_CRM == _idCrm && p.C_INVOICE_NUMBER > 0, p => p.C_INVOICE_ID_CRM == _idCrm && p.C_INVOICE_NUMBER > 0);
        }

        public static bool _checkExistInvoiceCrmEMCHUAXUAT(LIB.Library.objSettings _objSettings, InvoiceModel _obj)
        {
            // Uses the model's CRM id. True when an unissued invoice for that id already exists.
            return _getInvoiceByIdGocCrmEMCHUAXUAT(_objSettings, _obj.C_INVOICE_ID_CRM) != null;
        }

        public static bool _checkExistInvoiceCrmEMDAXUAT(LIB.Library.objSettings _objSettings, InvoiceModel _obj)
        {
            // True when an issued invoice for that CRM id already exists.
            return _getInvoiceByIdGocCrmEMDAXUAT(_objSettings, _obj.C_INVOICE_ID_CRM) != null;
        }

        /// <summary>
        /// True when an invoice imported from the same CRM id has been deleted (HD_XOA).
        /// </summary>
        public static bool _checkIsDeleteInvoice(LIB.Library.objSettings _objSettings, InvoiceModel _obj)
        {
            string _idCrm = _obj.C_INVOICE_ID_CRM;
            // Matches any invoice row for the CRM id whose processing status is "HD_XOA", whether
            // or not it has a number.
            return _getFirst(_objSettings, p => p.C_INVOICE_ID_CRM == _idCrm && p.C_PROCESS_INVOICE_STATUS == "HD_XOA",
                p => p.C_INVOICE_ID_CRM == _idCrm && p.C_PROCESS_INVOICE_STATUS == "HD_XOA") != null;
        }

        #endregion

        /// <summary>
        /// The invoice number as shown: 7 digits ("0028352"), or "" while it has none.
        /// </summary>
        public static string _replaceSoHoaDon(int? _soHoaDon)
        {
            // Only a positive number is formatted, so 28352 gives "0028352" and 0 gives "".
            return NumberUtils._attemptConvertInt(_soHoaDon) > 0 ? FormReleaseModel._formatNumberInvoice(_soHoaDon.ToString()) : "";
        }

        /// <summary>
        /// Asks the invoice service for the issued invoice with this form, symbol and number (its
        /// links). Null when the reply is empty or not a success.
        /// </summary>
        public static vAPI.OutputData.dataOutSuccess _getInvoiceByInvoiceNumber(LIB.Library.objSettings _objSettings, FormTypeModel _oFormTypeModel, int _invoiceNumber)
        {
            // The request body carries the form number, the symbol and the formatted number. An
            // invoice number of 0 is sent as an empty invoice_number.
            string _body = Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                number_form = vString._getValueToString(_oFormTypeModel.C_NUMBER_FORM),
                symbol = vString._getValueToString(_oFormTypeModel.C_SYMBOL),
                invoice_number = _replaceSoHoaDon(_invoiceNumber)
            });
            // Sends the body as a POST to the "layThongTinHoaDon" action. An empty or missing
            // reply ends the call with null.
            string _data = vAPI._putData(_objSettings, "POST", "layThongTinHoaDon", _body, true);
            if (vString._getValueToString(_data) == "") return null;
            // The reply is parsed twice. It is first read as the general status wrapper to check
            // that status is "success"; any other status gives null. It is then read again as the
            // success shape that holds the invoice data.
            vAPI.OutputData.dataOut _status = Newtonsoft.Json.JsonConvert.DeserializeObject<vAPI.OutputData.dataOut>(_data);
            if (_status == null || _status.status != "success") return null;
            return Newtonsoft.Json.JsonConvert.DeserializeObject<vAPI.OutputData.dataOutSuccess>(_data);
        }
    }
}
