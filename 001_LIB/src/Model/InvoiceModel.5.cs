using System;
using System.Linq;
using System.Data;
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
                // An empty account takes the invoice-server user name, or stays empty when that
                // config is null.
                if (vString._getValueToString(_obj.FK_ACCOUNT) == "") _obj.FK_ACCOUNT = vString._getValueToString(_objSettings._oServerConfigHoaDon != null ? _objSettings._oServerConfigHoaDon.UserName : "");

                bool isResult = false;
                // Any other connection type saves nothing and returns false.
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        #region <<<---------- MySQL ---------->>>
                        mysql_ihoadonEntities entities = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                        mysql_t_ihd_invoice obj_mysql = new mysql_t_ihd_invoice();
                        if (!_isUpdate)
                        {
                            obj_mysql = _modelToEntities(_obj, obj_mysql);
                            entities.mysql_t_ihd_invoice.Add(obj_mysql);
                        }
                        else
                        {
                            // An update finds the row by PK_INVOICE; if no row matches, it returns
                            // false without saving.
                            obj_mysql = entities.mysql_t_ihd_invoice.Where(p => p.PK_INVOICE == _obj.PK_INVOICE).FirstOrDefault();
                            if (obj_mysql != null) obj_mysql = _modelToEntities(_obj, obj_mysql);
                            else return false;
                        }
                        // SaveChanges returns the number of rows written, so zero changed rows
                        // still counts as success.
                        if (entities.SaveChanges() >= 0) isResult = true;
                        break;
                        #endregion

                    case "SqlServer":
                        #region <<<---------- MsSQL ---------->>>
                        mssql_ihoadonEntities entitiesExt = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                        mssql_t_ihd_invoice obj_mssql = new mssql_t_ihd_invoice();
                        if (!_isUpdate)
                        {
                            obj_mssql = _modelToEntities(_obj, obj_mssql);
                            entitiesExt.mssql_t_ihd_invoice.Add(obj_mssql);
                        }
                        else
                        {
                            obj_mssql = entitiesExt.mssql_t_ihd_invoice.Where(p => p.PK_INVOICE == _obj.PK_INVOICE).FirstOrDefault();
                            if (obj_mssql != null) obj_mssql = _modelToEntities(_obj, obj_mssql);
                        }
                        if (entitiesExt.SaveChanges() >= 0) isResult = true;
                        break;
                        #endregion

                }
                return isResult;
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException ex)
            {
                // Each validation error wraps the one before it, so the last error is thrown
                // outermost; with errors A then B, the caller gets B, whose InnerException is A,
                // whose InnerException is the original exception.
                Exception raise = ex;
                foreach (var validationErrors in ex.EntityValidationErrors)
                {
                    foreach (var validationError in validationErrors.ValidationErrors)
                    {
                        // The message reads "entity:error", using the entity's ToString().
                        string message = string.Format("{0}:{1}",
                            validationErrors.Entry.Entity.ToString(),
                            validationError.ErrorMessage);
                        raise = new InvalidOperationException(message, raise);
                    }
                }
                throw raise;
            }

        }

        #endregion
    }
}
