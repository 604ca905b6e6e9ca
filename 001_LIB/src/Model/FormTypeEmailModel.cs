/*
 * Reads and writes email templates in a form-type-email table, choosing a MySQL or SQL Server
 * Entity Framework context from the connection type string in the settings object. Rows from
 * either provider become FormTypeEmailModel objects through the two copying constructors and the
 * ConvertIEnumerate overloads. Edits go back through CloneObject._copyPropertiesTo onto a provider
 * entity. Bulk deletion bypasses the contexts: it builds raw DELETE statements, runs them through
 * Db._execSqlString in chunks, and passes each ID through _escapeSqlValue. When the connection
 * type matches neither known string, each context-based method falls through its switch and
 * returns its starting value: an empty list, null, false or zero.
 */
using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// Mẫu email theo loại
    /// </summary>
    public class FormTypeEmailModel : mysql_t_ihd_form_type_email, ICloneable
    {
        /// <summary>
        /// Thuộc tính chọn dòng
        /// </summary>
        public bool Select { get; set; }
        /// <summary>
        /// Constructor method
        /// </summary>
        public FormTypeEmailModel()
        {

        }

        /// <summary>
        /// Contructor sao chép giá trị đối tượng mới cho đối tượng kiểu mysql_t_ihd_form_type_email
        /// </summary>
        public FormTypeEmailModel(mysql_t_ihd_form_type_email _item)
        {
            // Text columns pass through vString._getValueToString, while C_ORDER and the two dates
            // are assigned directly and keep their own types.
            PK_ID = vString._getValueToString(_item.PK_ID);
            C_CODE = vString._getValueToString(_item.C_CODE);
            C_NAME = vString._getValueToString(_item.C_NAME);
            C_CONTENT = vString._getValueToString(_item.C_CONTENT);
            C_ORDER = _item.C_ORDER;
            C_STATUS = vString._getValueToString(_item.C_STATUS);
            C_CREATE_DATE = _item.C_CREATE_DATE;
            C_UPDATE_DATE = _item.C_UPDATE_DATE;
        }

        /// <summary>
        /// Constructor sao chép giá trị đối tượng mới cho đối tượng kiểu mssql_t_ihd_form_type_email
        /// </summary>
        public FormTypeEmailModel(mssql_t_ihd_form_type_email _item)
        {
            // Uses the same field mapping as the MySQL constructor, so rows from both providers
            // end up with the same model shape.
            PK_ID = vString._getValueToString(_item.PK_ID);
            C_CODE = vString._getValueToString(_item.C_CODE);
            C_NAME = vString._getValueToString(_item.C_NAME);
            C_CONTENT = vString._getValueToString(_item.C_CONTENT);
            C_ORDER = _item.C_ORDER;
            C_STATUS = vString._getValueToString(_item.C_STATUS);
            C_CREATE_DATE = _item.C_CREATE_DATE;
            C_UPDATE_DATE = _item.C_UPDATE_DATE;
        }

        /// <summary>
        /// Clone dữ liệu
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone makes a shallow copy: value fields and the Select flag are
            // duplicated, and string fields point at the same string instances, which are
            // immutable.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Clone danh sách dữ liệu
        /// </summary>
        /// <param name="lst">Danh sách mẫu email gốc</param>
        public static List<FormTypeEmailModel> _cloneList(List<FormTypeEmailModel> lst)
        {
            List<FormTypeEmailModel> lstResult = new List<FormTypeEmailModel>();

            // A null input gives an empty list rather than null, so callers can iterate the result
            // without a check.
            if (lst != null)
            {
                foreach (FormTypeEmailModel obj in lst)
                {
                    // Every element is cloned, so assigning a field on a returned item, such as
                    // Select, leaves the source list's item unchanged.
                    lstResult.Add((FormTypeEmailModel)obj.Clone());
                }
            }

            return lstResult;
        }

        /// <summary>
        /// Load danh sách mẫu email
        /// </summary>
        /// <param name="_objSettings">objSettings</param>
        public static List<FormTypeEmailModel> _loadData(objSettings _objSettings)
        {
            try
            {
                List<FormTypeEmailModel> lResult = new List<FormTypeEmailModel>();
                // The connection type string picks the provider; an unrecognised value leaves
                // lResult as the empty list created above.
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        // The context is disposed when the using block ends, after ToList has
                        // already pulled every row into memory.
                        using (mysql_ihoadonEntities _mysqlServerContext = new mysql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            // No filter or OrderBy is applied, so the whole table is loaded in
                            // whatever order the database returns it.
                            var lst = _mysqlServerContext.mysql_t_ihd_form_type_email.ToList();
                            // The ConvertIEnumerate overload is chosen by the entity type of lst.
                            lResult = ConvertIEnumerate(lst);
                        }
                        break;
                    case "SqlServer":
                        using (mssql_ihoadonEntities _mssqlServerContext = new mssql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            var lst = _mssqlServerContext.mssql_t_ihd_form_type_email.ToList();
                            lResult = ConvertIEnumerate(lst);
                        }
                        break;
                }

                return lResult;
            }
            catch (Exception)
            {
                // A bare throw rethrows the exception with its original stack trace, so the caller
                // sees the same error.
                throw;
            }
        }

        /// <summary>
        /// Hàm lấy mẫu email theo ID
        /// </summary>
        public static FormTypeEmailModel _getFormTypeEmailById(objSettings _objSettings, string _id)
        {
            // objForm starts empty and is filled from the matching entity; on a miss the method
            // returns null, not this empty object.
            FormTypeEmailModel objForm = new FormTypeEmailModel();
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    mysql_ihoadonEntities _mysqlServerContext = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                    // PK_ID is compared as a string, and FirstOrDefault yields null when no row
                    // matches.
                    var form = _mysqlServerContext.mysql_t_ihd_form_type_email.Where(p => p.PK_ID == _id).FirstOrDefault();
                    if (form != null)
                    {
                        // _copyPropertiesTo returns the filled target, which is returned at once,
                        // so the break below is reached only when no row was found.
                        objForm = CloneObject._copyPropertiesTo(form, objForm);
                        return objForm;
                    }
                    break;
                case "SqlServer":
                    mssql_ihoadonEntities _mssqlServerContext = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                    var formType = _mssqlServerContext.mssql_t_ihd_form_type_email.Where(p => p.PK_ID == _id).FirstOrDefault();
                    if (formType != null)
                    {
                        objForm = CloneObject._copyPropertiesTo(formType, objForm);
                        return objForm;
                    }
                    break;
            }
            // Reached when no row matches or when the connection type is neither known string.
            return null;
        }

        /// <summary>
        /// Luu/Cap nhat du lieu
        /// </summary>
        /// <param name="_objSettings">Setting ket noi db</param>
        /// <param name="_obj">Mau email</param>
        /// <param name="_isEdit">Them moi hay cap nhat</param>
        public static bool _update(objSettings _objSettings, FormTypeEmailModel _obj, bool _isEdit)
        {
            try
            {
                // Starts as false, so an unrecognised connection type returns false without
                // touching any database.
                bool _isUpdate = false;
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":

                        using (mysql_ihoadonEntities _mysqlServerContext = new mysql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            mysql_t_ihd_form_type_email _form = new mysql_t_ihd_form_type_email();
                            // For a new template, the model's values are copied onto a fresh
                            // entity that is added to the set. This method generates neither PK_ID
                            // nor C_ORDER; whatever _obj carries is inserted.
                            if (!_isEdit)
                            {
                                _form = CloneObject._copyPropertiesTo(_obj, new mysql_t_ihd_form_type_email());
                                _mysqlServerContext.mysql_t_ihd_form_type_email.Add(_form);
                            }
                            else
                            {
                                // In edit mode the stored row is found by PK_ID and the model's
                                // values are copied onto that tracked entity, so SaveChanges
                                // writes the changed columns. If no row has that PK_ID, nothing is
                                // modified.
                                var _item = _mysqlServerContext.mysql_t_ihd_form_type_email.Where(p => p.PK_ID == _obj.PK_ID).FirstOrDefault();
                                if (_item != null) CloneObject._copyPropertiesTo(_obj, _item);
                            }
                            // SaveChanges returns the number of rows written; the test is >= 0, so
                            // zero affected rows also counts as success.
                            if (_mysqlServerContext.SaveChanges() >= 0) _isUpdate = true;

                        }
                        break;
                    case "SqlServer":

                        using (mssql_ihoadonEntities _mssqlServerContext = new mssql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            // Unlike the MySQL branch, the entity is built from _obj before the
                            // mode check; in edit mode it is not used, and only the row looked up
                            // below is changed.
                            mssql_t_ihd_form_type_email _form = CloneObject._copyPropertiesTo(_obj, new mssql_t_ihd_form_type_email());
                            if (!_isEdit) _mssqlServerContext.mssql_t_ihd_form_type_email.Add(_form);
                            else
                            {
                                var _item = _mssqlServerContext.mssql_t_ihd_form_type_email.Where(p => p.PK_ID == _obj.PK_ID).FirstOrDefault();
                                if (_item != null) CloneObject._copyPropertiesTo(_obj, _item);
                            }
                            if (_mssqlServerContext.SaveChanges() >= 0) _isUpdate = true;

                        }
                        break;

                }

                return _isUpdate;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Xoa mau email
        /// </summary>
        /// <param name="_objSettings">Setting ket noi db</param>
        /// <param name="_obj">Mau email</param>
        public static bool _delete(objSettings _objSettings, FormTypeEmailModel _obj)
        {
            try
            {
                // Set after SaveChanges returns, so an ID with no matching row still yields true,
                // while a failing save throws instead.
                bool _isDelete = false;
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":

                        mysql_ihoadonEntities _mysqlServerContext = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                        var _item = _mysqlServerContext.mysql_t_ihd_form_type_email.Where(p => p.PK_ID == _obj.PK_ID).FirstOrDefault();
                        // Remove only marks the tracked entity as deleted; the DELETE is sent when
                        // SaveChanges runs on the next line.
                        if (_item != null) _mysqlServerContext.mysql_t_ihd_form_type_email.Remove(_item);
                        _mysqlServerContext.SaveChanges();
                        _isDelete = true;

                        break;
                    case "SqlServer":

                        mssql_ihoadonEntities _mssqlServerContext = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                        var _item_mssql = _mssqlServerContext.mssql_t_ihd_form_type_email.Where(p => p.PK_ID == _obj.PK_ID).FirstOrDefault();
                        if (_item_mssql != null) _mssqlServerContext.mssql_t_ihd_form_type_email.Remove(_item_mssql);
                        _mssqlServerContext.SaveChanges();
                        _isDelete = true;


                        break;

                }

                return _isDelete;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Xóa các dòng chi tiết theo danh sách ID truyền vào
        /// </summary>
        public static bool _deletes(objSettings _objSettings, string _strID)
        {
            bool _isDelete = false;
            try
            {
                string _queryString = string.Empty;
                string _strIDs = string.Empty;
                // Any connection type other than MySqlServer is treated as SQL Server here, which
                // picks both the table name and the escaping rule.
                bool _isMySql = _objSettings._oConnectionType.ConnectionType == "MySqlServer";
                string _tableName = _isMySql ? "mysql_t_ihd_form_type_email" : "mssql_t_ihd_form_type_email";
                // Chunk size: at most 20000 IDs go into one IN list, which keeps each statement to
                // a bounded length.
                int _num = 20000;

                // IDs arrive as one semicolon-separated string; entries that
                // vString._getValueToString turns into an empty string are dropped before
                // counting.
                var lstSplit = _strID.Split(';').ToList();

                lstSplit = lstSplit.Where(p => vString._getValueToString(p) != "").ToList();
                // Chunking starts only above _num IDs. For example, 45000 IDs give _t = 2 full
                // chunks (items 0 to 19999 and 20000 to 39999) and a remainder of 5000 handled
                // after the loop.
                if (lstSplit != null && lstSplit.Count > _num)
                {
                    int _t = lstSplit.Count / _num;
                    for (int i = 0; i < _t; i++)
                    {
                        List<string> lstSkip = lstSplit.Skip(i * _num).Take(_num).ToList();
                        // Each ID is escaped, wrapped in single quotes and joined with commas to
                        // form the IN list, so IDs a and b become 'a','b'.
                        _strIDs = "'" + string.Join("','", lstSkip.Select(p => _escapeSqlValue(p, _isMySql)).ToArray()) + "'";

                        _queryString = "Delete from " + _tableName + " where PK_ID in(" + _strIDs + ")";
                        Db._execSqlString(_objSettings, _queryString);
                    }

                    // Skip(_t * _num) takes whatever the full chunks left. For an exact multiple
                    // such as 40000 this list is empty and no extra statement runs.
                    var lstSkip2 = lstSplit.Skip(_t * _num).ToList();
                    if (lstSkip2.Count > 0)
                    {
                        _strIDs = "'" + string.Join("','", lstSkip2.Select(p => _escapeSqlValue(p, _isMySql)).ToArray()) + "'";
                        _queryString = "Delete from " + _tableName + " where PK_ID in(" + _strIDs + ")";
                        Db._execSqlString(_objSettings, _queryString);
                    }
                }
                else
                {
                    // With _num or fewer IDs, a single statement deletes them all.
                    _strIDs = "'" + string.Join("','", lstSplit.Select(p => _escapeSqlValue(p, _isMySql)).ToArray()) + "'";
                    _queryString = "Delete from " + _tableName + " where PK_ID in(" + _strIDs + ")";
                    Db._execSqlString(_objSettings, _queryString);
                }

                // Reached only after every statement has run without throwing.
                _isDelete = true;
            }
            catch (Exception)
            {
                _isDelete = false;
                throw;
            }

            return _isDelete;
        }

        /// <summary>
        /// Escape giá trị chuỗi đưa vào câu lệnh SQL
        /// </summary>
        private static string _escapeSqlValue(string value, bool isMySql)
        {
            // A null value becomes an empty string, which the callers then wrap in quotes.
            if (value == null) return string.Empty;
            // MySQL treats a backslash inside a string literal as an escape character by default,
            // so backslashes are doubled first; for MySQL, a\'b becomes a\\''b after both steps.
            if (isMySql) value = value.Replace("\\", "\\\\");
            // Single quotes are doubled for both providers, the SQL way to put a quote inside a
            // string literal, so it's becomes it''s.
            return value.Replace("'", "''");
        }


        /// <summary>
        /// Convert dữ liệu
        /// </summary>
        public static List<FormTypeEmailModel> ConvertIEnumerate(List<mysql_t_ihd_form_type_email> source)
        {
            List<FormTypeEmailModel> dest = new List<FormTypeEmailModel>();
            // Builds one model per entity, in source order, through the matching copying
            // constructor; source must not be null, because foreach over null throws.
            foreach (var item in source)
                dest.Add(new FormTypeEmailModel(item));
            return dest;
        }

        /// <summary>
        /// Convert dữ liệu
        /// </summary>
        public static List<FormTypeEmailModel> ConvertIEnumerate(List<mssql_t_ihd_form_type_email> source)
        {
            // Overload for SQL Server entities with the same one-to-one mapping.
            List<FormTypeEmailModel> dest = new List<FormTypeEmailModel>();
            foreach (var item in source)
                dest.Add(new FormTypeEmailModel(item));
            return dest;
        }

        /// <summary>
        /// Kiểm tra mã mẫu email đã tồn tại chưa?
        /// </summary>
        public static bool _checkExistCode(objSettings _objSettings, FormTypeEmailModel _obj)
        {
            try
            {
                bool _isExist = false;
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":

                        mysql_ihoadonEntities _mysqlServerContext = new mysql_ihoadonEntities(_objSettings._oConnectionType);

                        // Excluding the template's own PK_ID means an edit that keeps the same
                        // code is not reported as a clash; any other row with the same C_CODE sets
                        // _isExist.
                        string pkID = vString._getValueToString(_obj.PK_ID);

                        var _item = _mysqlServerContext.mysql_t_ihd_form_type_email.Where(p => p.PK_ID != pkID && p.C_CODE == _obj.C_CODE).FirstOrDefault();
                        if (_item != null) _isExist = true;

                        break;
                    case "SqlServer":

                        mssql_ihoadonEntities _mssqlServerContext = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                        // A missing PK_ID is replaced with a fresh GUID that matches no stored
                        // row, so for a new template every row with the same C_CODE counts as a
                        // clash.
                        string _pkId = vString._getValueToString(_obj.PK_ID).Length > 0 ? vString._getValueToString(_obj.PK_ID)/*lấy nếu là Sửa*/ : System.Guid.NewGuid().ToString()/*Tạo mới nếu là Thêm*/;
                        var _item_mssql = _mssqlServerContext.mssql_t_ihd_form_type_email.Where(p => p.PK_ID != _pkId && p.C_CODE == _obj.C_CODE).FirstOrDefault();
                        if (_item_mssql != null) _isExist = true;
                        break;

                }

                // true means another template already uses this C_CODE; an unrecognised connection
                // type returns false.
                return _isExist;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// SỐ THỨ TỰ, TĂNG DẦN TRONG DANH SÁCH MẪU EMAIL
        /// </summary>
        public static int _getOrder(objSettings _objSettings)
        {
            try
            {
                int order = 0;
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        mysql_ihoadonEntities _mysqlServerContext = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                        // Sorting C_ORDER in descending order puts the largest value first. The
                        // next order is that value plus one, so a maximum of 7 gives 8; an empty
                        // table or a null top value gives 1.
                        var _top_mysql = _mysqlServerContext.mysql_t_ihd_form_type_email.OrderByDescending(p => p.C_ORDER).FirstOrDefault();
                        if (_top_mysql != null)
                        {
                            order = _top_mysql.C_ORDER == null ? 1 : NumberUtils._attemptConvertInt(_top_mysql.C_ORDER) + 1;
                        }
                        else
                            order = 1;
                        break;
                    case "SqlServer":
                        mssql_ihoadonEntities _mssqlServerContext = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                        // Follows the same rule as the MySQL branch: the largest C_ORDER plus one,
                        // or 1 when there is no row or the top value is null.
                        var _top_mssql = _mssqlServerContext.mssql_t_ihd_form_type_email.OrderByDescending(p => p.C_ORDER).FirstOrDefault();
                        if (_top_mssql != null)
                        {
                            order = _top_mssql.C_ORDER == null ? 1 : NumberUtils._attemptConvertInt(_top_mssql.C_ORDER) + 1;
                        }
                        else
                            order = 1;

                        break;

                }

                // Stays 0 only when the connection type matches neither provider.
                return order;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
