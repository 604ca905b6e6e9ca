/*
 * Reads and writes invoice synchronization log rows against either a MySQL or a SQL Server Entity
 * Framework context, picked by the string in _objSettings._oConnectionType.ConnectionType
 * ("MySqlServer" or "SqlServer"). Each static method opens its own context in a using block, so no
 * context or tracked entity outlives a call. Rows read from either database are mapped into this
 * model by the matching ConvertIEnumerate overload and constructor, and writes copy the model back
 * onto an entity with CloneObject._copyPropertiesTo. Display properties turn the stored date,
 * duration and status code into text for the screen. When the connection type matches neither
 * case, the switches do nothing and the methods return an empty list, an empty model, 0 or false.
 */
using LIB.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// Inherits the MySQL log entity so it carries the same column properties, and adds
    /// display-only properties, conversions, and static data-access helpers.
    /// </summary>
    public class InvoiceSynchronousLogsModel : Database.MySql.mysql_t_ihd_synchronous_invoice_logs, ICloneable
    {
        #region gán tham số trường dữ liệu

        public Boolean Select { get; set; }
        public string CreateDate_Display
        {
            get
            {
                if (C_CREATE_DATE != null)
                {
                    // Produces a two-digit day and month, a four-digit year and a 24-hour time
                    // with seconds, separated by slashes and colons.
                    return C_CREATE_DATE.ToString("dd/MM/yyyy HH:mm:ss");
                }
                else return "";
            }
        }

        public string TimeSync_Display
        {
            get
            {

                if (C_TIME_SYNCHRONOUS != null)
                {
                    // The duration is run through NumberUtils._attemptConvertInt before being
                    // shown in seconds, so a stored value of 12 reads "Thời gian: 12s".
                    return "Thời gian: " + LIB.Library.NumberUtils._attemptConvertInt(C_TIME_SYNCHRONOUS) + "s";
                }
                else return "Thời gian: 0s";
            }
        }
        public string Status_Synchronous
        {
            get
            {

                // Maps the stored status code to a Vietnamese label, with DA_DONG_BO and
                // DONG_BO_THANH_CONG sharing one label. A non-empty code that matches no case
                // falls out of the switch and returns an empty string, the same result as an empty
                // status.
                if (vString._getValueToString(C_STATUS) != "")
                {
                    string statusSyn = "";
                    switch (C_STATUS)
                    {
                        case "DA_DONG_BO":
                        case "DONG_BO_THANH_CONG":
                            statusSyn = "Đã đồng bộ";
                            break;
                        case "CHUA_DONG_BO":
                            statusSyn = "Chưa đồng bộ";
                            break;
                        case "DONG_BO_LOI":
                            statusSyn = "Đồng bộ lỗi";
                            break;
                        case "DANG_DONG_BO":
                            statusSyn = "Đang đồng bộ...";
                            break;
                    }
                    return statusSyn;
                }
                else return "";
            }
        }

        public Int32 Order { get; set; }


        #endregion

        #region khởi tạo giá trị mặc định cho các Fields

        public InvoiceSynchronousLogsModel()
        {

        }

        /// <summary>
        /// String columns pass through vString._getValueToString, while the date, duration and
        /// number are copied as they stand.
        /// </summary>
        public InvoiceSynchronousLogsModel(Database.MySql.mysql_t_ihd_synchronous_invoice_logs _item)
        {
            PK_SYNCHRONOUS_LOGS = vString._getValueToString(_item.PK_SYNCHRONOUS_LOGS);
            FK_ACCOUNT = vString._getValueToString(_item.FK_ACCOUNT);
            FK_SYNCHRONOUS_INVOICE = vString._getValueToString(_item.FK_SYNCHRONOUS_INVOICE);
            C_CREATE_DATE = _item.C_CREATE_DATE;
            C_TIME_SYNCHRONOUS = _item.C_TIME_SYNCHRONOUS;
            C_CONTENT = vString._getValueToString(_item.C_CONTENT);
            C_STATUS = vString._getValueToString(_item.C_STATUS);
            C_NUMBER = _item.C_NUMBER;
            C_MESSAGE = vString._getValueToString(_item.C_MESSAGE);
            C_USER_NAME = vString._getValueToString(_item.C_USER_NAME);

        }

        /// <summary>
        /// Unlike the MySQL overload, the date, duration and number are assigned only when the
        /// source value is non-null; otherwise the property keeps its default.
        /// </summary>
        public InvoiceSynchronousLogsModel(Database.SqlServer.mssql_t_ihd_synchronous_invoice_logs _item)
        {
            PK_SYNCHRONOUS_LOGS = vString._getValueToString(_item.PK_SYNCHRONOUS_LOGS);
            FK_ACCOUNT = vString._getValueToString(_item.FK_ACCOUNT);
            FK_SYNCHRONOUS_INVOICE = vString._getValueToString(_item.FK_SYNCHRONOUS_INVOICE);
            if (_item.C_CREATE_DATE != null)
            {
                C_CREATE_DATE = _item.C_CREATE_DATE;
            }
            if (_item.C_TIME_SYNCHRONOUS != null)
            {
                C_TIME_SYNCHRONOUS = _item.C_TIME_SYNCHRONOUS;
            }
            C_CONTENT = vString._getValueToString(_item.C_CONTENT);
            C_STATUS = vString._getValueToString(_item.C_STATUS);
            if (_item.C_NUMBER != null)
            {
                C_NUMBER = _item.C_NUMBER;
            }
            C_MESSAGE = vString._getValueToString(_item.C_MESSAGE);
            C_USER_NAME = vString._getValueToString(_item.C_USER_NAME);

        }

        #endregion

        #region khai báo các phương thức sự kiện

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so any reference-typed member is shared between
        /// the original and the clone.
        /// </summary>
        public Object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// A null input gives an empty list rather than null, and each item is cloned so changing a
        /// list entry leaves the source entries untouched.
        /// </summary>
        public static List<InvoiceSynchronousLogsModel> _cloneList(List<InvoiceSynchronousLogsModel> lst)
        {
            List<InvoiceSynchronousLogsModel> lstReturn = new List<InvoiceSynchronousLogsModel>();
            if (lst != null)
            {
                foreach (InvoiceSynchronousLogsModel item in lst)
                {
                    lstReturn.Add((InvoiceSynchronousLogsModel)item.Clone());
                }
            }
            return lstReturn;
        }

        /// <summary>
        /// ToList reads every row of the log table into memory before conversion, so the cost grows
        /// with the table. The catch block rethrows unchanged, so callers see the original
        /// exception and stack trace.
        /// </summary>
        public static List<InvoiceSynchronousLogsModel> _loadData(LIB.Library.objSettings _objSettings)
        {

            try
            {
                List<InvoiceSynchronousLogsModel> _lst = new List<InvoiceSynchronousLogsModel>();

                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        using (Database.MySql.mysql_ihoadonEntities _mysql = new Database.MySql.mysql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            List<Database.MySql.mysql_t_ihd_synchronous_invoice_logs> _Lists = _mysql.mysql_t_ihd_synchronous_invoice_logs.ToList();
                            _lst = ConvertIEnumerate(_Lists);
                        }
                        break;
                    case "SqlServer":

                        using (Database.SqlServer.mssql_ihoadonEntities _mssql = new Database.SqlServer.mssql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            List<Database.SqlServer.mssql_t_ihd_synchronous_invoice_logs> _listS = _mssql.mssql_t_ihd_synchronous_invoice_logs.ToList();
                            _lst = ConvertIEnumerate(_listS);
                        }
                        break;
                }

                return _lst;

            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Never returns null: when no row has the key, or the connection type is unknown, the
        /// caller gets a new empty model. A found row is copied onto that model with
        /// CloneObject._copyPropertiesTo.
        /// </summary>
        public static InvoiceSynchronousLogsModel _getInvoiceSyncById(LIB.Library.objSettings _objSettings, string invoiceSyncId)
        {
            InvoiceSynchronousLogsModel _cloneSub = new InvoiceSynchronousLogsModel();

            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    using (Database.MySql.mysql_ihoadonEntities _mysql = new Database.MySql.mysql_ihoadonEntities(_objSettings._oConnectionType))
                    {

                        // khai báo các tham số trường dữ liệu
                        Database.MySql.mysql_t_ihd_synchronous_invoice_logs _items = _mysql.mysql_t_ihd_synchronous_invoice_logs.Where(p => p.PK_SYNCHRONOUS_LOGS == invoiceSyncId).FirstOrDefault();

                        if (_items != null)
                        {
                            _cloneSub = LIB.Library.CloneObject._copyPropertiesTo(_items, _cloneSub);
                            return _cloneSub;
                        }
                    }
                    break;
                case "SqlServer":

                    using (Database.SqlServer.mssql_ihoadonEntities _mssql = new Database.SqlServer.mssql_ihoadonEntities(_objSettings._oConnectionType))
                    {

                        // khai báo các tham số trường dữ liệu
                        Database.SqlServer.mssql_t_ihd_synchronous_invoice_logs _items = _mssql.mssql_t_ihd_synchronous_invoice_logs.Where(p => p.PK_SYNCHRONOUS_LOGS == invoiceSyncId).FirstOrDefault();

                        if (_items != null)
                        {
                            _cloneSub = LIB.Library.CloneObject._copyPropertiesTo(_items, _cloneSub);
                            return _cloneSub;
                        }
                    }
                    break;
            }
            return _cloneSub;

        }

        public static List<InvoiceSynchronousLogsModel> _loadDataByInvoiceSynchronous(LIB.Library.objSettings _objSettings, List<InvoiceSynModel> _lstSyn)
        {
            try
            {
                List<InvoiceSynchronousLogsModel> _lst = new List<InvoiceSynchronousLogsModel>();
                // Wraps the keys in semicolons, so keys "A" and "B" become ";A;B;". A log row
                // matches when ";" + its FK + ";" appears in that string, which means "A" matches
                // but "AB" does not. An empty list gives ";;", which matches only rows with an
                // empty FK. A null list makes Select throw ArgumentNullException.
                string _strSyn = ";" + String.Join(";", _lstSyn.Select(p => p.PK_SYNCHRONOUS).ToArray()) + ";";

                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        using (Database.MySql.mysql_ihoadonEntities _mysql = new Database.MySql.mysql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            List<Database.MySql.mysql_t_ihd_synchronous_invoice_logs> _Lists = _mysql.mysql_t_ihd_synchronous_invoice_logs.Where(p => _strSyn.Contains(";" + p.FK_SYNCHRONOUS_INVOICE + ";")).ToList();
                            _lst = ConvertIEnumerate(_Lists);
                        }
                        break;
                    case "SqlServer":

                        using (Database.SqlServer.mssql_ihoadonEntities _mssql = new Database.SqlServer.mssql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            List<Database.SqlServer.mssql_t_ihd_synchronous_invoice_logs> _listS = _mssql.mssql_t_ihd_synchronous_invoice_logs.Where(p => _strSyn.Contains(";" + p.FK_SYNCHRONOUS_INVOICE + ";")).ToList();
                            _lst = ConvertIEnumerate(_listS);
                        }
                        break;
                }

                return _lst;

            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Returns the highest C_NUMBER among the logs of one synchronization record, or 0 when it
        /// has no logs. For example, logs numbered 1, 3 and 2 give 3.
        /// </summary>
        public static int _getInvoiceNumber(LIB.Library.objSettings _objSettings, InvoiceSynModel obj)
        {
            int _number = 0;
            List<InvoiceSynchronousLogsModel> _lstLog = new List<InvoiceSynchronousLogsModel>();
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    using (Database.MySql.mysql_ihoadonEntities _mysql = new Database.MySql.mysql_ihoadonEntities(_objSettings._oConnectionType))
                    {
                        List<Database.MySql.mysql_t_ihd_synchronous_invoice_logs> _Lists = _mysql.mysql_t_ihd_synchronous_invoice_logs.Where(p => p.FK_SYNCHRONOUS_INVOICE == obj.PK_SYNCHRONOUS).ToList();
                        _lstLog = ConvertIEnumerate(_Lists);
                        if (_lstLog != null && _lstLog.Count > 0)
                        {
                            // Max is taken over the converted models after the rows are in memory,
                            // and its result is passed through NumberUtils._attemptConvertInt to
                            // get an int.
                            _number = LIB.Library.NumberUtils._attemptConvertInt(_lstLog.Max(x => x.C_NUMBER));
                        }
                    }
                    break;
                case "SqlServer":

                    using (LIB.Database.SqlServer.mssql_ihoadonEntities _mssql = new LIB.Database.SqlServer.mssql_ihoadonEntities(_objSettings._oConnectionType))
                    {
                        List<LIB.Database.SqlServer.mssql_t_ihd_synchronous_invoice_logs> _listS = _mssql.mssql_t_ihd_synchronous_invoice_logs.Where(p => p.FK_SYNCHRONOUS_INVOICE == obj.PK_SYNCHRONOUS).ToList();
                        _lstLog = ConvertIEnumerate(_listS);
                        if (_lstLog != null && _lstLog.Count > 0)
                        {
                            _number = LIB.Library.NumberUtils._attemptConvertInt(_lstLog.Max(x => x.C_NUMBER));
                        }
                    }
                    break;

            }
            return _number;
        }

        /// <summary>
        /// Builds one raw SQL string against the table names of the active provider and hands it to
        /// Db._execDataTimeSync. Any exception is shown through Publib._showError and turned into a
        /// 0 result instead of reaching the caller.
        /// </summary>
        public static int _getTimeSync(LIB.Library.objSettings _objSettings, LIB.Model.InvoiceModel oInvoiceModel)
        {
            try
            {
                int _result = 0;
                string _tableInvoice = "";
                string _tableSyn = "";
                string _tableLog = "";

                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        _tableInvoice = "mysql_t_ihd_invoice";
                        _tableSyn = "mysql_t_ihd_syn_invoice";
                        _tableLog = "mysql_t_ihd_synchronous_invoice_logs";
                        break;
                    case "SqlServer":
                        _tableInvoice = "mssql_t_ihd_invoice";
                        _tableSyn = "mssql_t_ihd_syn_invoice";
                        _tableLog = "mssql_t_ihd_synchronous_invoice_logs";
                        break;

                }

                // The invoice key is placed inside a quoted literal, so single quotes are doubled:
                // O'Neil becomes O''Neil. For MySQL, backslashes are doubled as well, because
                // MySQL treats a backslash inside a string literal as an escape character by
                // default. A null key becomes an empty string.
                string _invoiceKey = (oInvoiceModel.PK_INVOICE ?? "").Replace("'", "''");
                if (_objSettings._oConnectionType.ConnectionType == "MySqlServer") _invoiceKey = _invoiceKey.Replace("\\", "\\\\");

                // Selects the duration from log rows whose synchronization key belongs to a sync
                // record with the given FK_INVOICE. The correlated MAX subquery keeps only the log
                // rows with the latest C_CREATE_DATE for their own sync record. GROUP BY collapses
                // the repeated keys produced by the join. Ties on that latest date return more
                // than one row.
                string strQry = "SELECT C_TIME_SYNCHRONOUS";
                strQry += " FROM " + _tableLog + " AS X";
                strQry += " WHERE FK_SYNCHRONOUS_INVOICE IN (";
                strQry += " SELECT B.PK_SYNCHRONOUS";
                strQry += " FROM " + _tableSyn + "  B";
                strQry += " INNER  join  " + _tableInvoice + "  A";
                strQry += " On B.FK_INVOICE = '" + _invoiceKey + "'";
                strQry += " GROUP BY B.PK_SYNCHRONOUS )";
                strQry += " AND C_CREATE_DATE IN (";
                strQry += " SELECT MAX(C_CREATE_DATE) FROM " + _tableLog;
                strQry += " WHERE FK_SYNCHRONOUS_INVOICE = X.FK_SYNCHRONOUS_INVOICE )";

                // The conversion of the query result into an int is left entirely to
                // Db._execDataTimeSync.
                _result = LIB.Library.Db._execDataTimeSync(_objSettings, strQry);
                return _result;

            }
            catch (Exception e)
            {
                LIB.Library.Publib._showError(e);
                return 0;
            }
        }

        /// <summary>
        /// When _isUpdate is true, the row with the same PK_SYNCHRONOUS_LOGS is loaded and
        /// overwritten from _obj. When it is false, a new row built from _obj is inserted. An empty
        /// FK_ACCOUNT is filled from the configured server user name, or left empty when there is
        /// no server config. Note that _obj itself is changed by this.
        /// </summary>
        public static Boolean _update(LIB.Library.objSettings _objSettings, InvoiceSynchronousLogsModel _obj, Boolean _isUpdate)
        {
            try
            {
                // Lấy thông tin người đăng nhập
                if (vString._getValueToString(_obj.FK_ACCOUNT) == "") _obj.FK_ACCOUNT = vString._getValueToString(_objSettings._oServerConfigHoaDon != null ? _objSettings._oServerConfigHoaDon.UserName : "");

                Boolean _result = false;

                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        using (Database.MySql.mysql_ihoadonEntities _mysql = new Database.MySql.mysql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            Database.MySql.mysql_t_ihd_synchronous_invoice_logs _items = new Database.MySql.mysql_t_ihd_synchronous_invoice_logs();

                            if (_isUpdate)
                            {
                                _items = _mysql.mysql_t_ihd_synchronous_invoice_logs.Where(p => p.PK_SYNCHRONOUS_LOGS == _obj.PK_SYNCHRONOUS_LOGS).FirstOrDefault();
                                // If no row has that key, nothing is changed, yet SaveChanges
                                // still runs and the method still reports true.
                                if (_items != null) LIB.Library.CloneObject._copyPropertiesTo(_obj, _items);
                            }
                            else
                            {
                                _items = LIB.Library.CloneObject._copyPropertiesTo<InvoiceSynchronousLogsModel, Database.MySql.mysql_t_ihd_synchronous_invoice_logs>(_obj, new Database.MySql.mysql_t_ihd_synchronous_invoice_logs());
                                _mysql.mysql_t_ihd_synchronous_invoice_logs.Add(_items);
                            }

                            // SaveChanges returns the count of affected rows, so this test passes
                            // whenever it does not throw; failures surface as exceptions that the
                            // catch block rethrows.
                            if (_mysql.SaveChanges() >= 0) _result = true;
                        }
                        break;
                    case "SqlServer":

                        using (Database.SqlServer.mssql_ihoadonEntities _mssql = new Database.SqlServer.mssql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            Database.SqlServer.mssql_t_ihd_synchronous_invoice_logs _items = new Database.SqlServer.mssql_t_ihd_synchronous_invoice_logs();
                            // The SQL Server branch copies _obj onto a fresh entity before
                            // branching. The insert path adds that entity, while the update path
                            // discards it in favour of the row loaded by key.
                            _items = LIB.Library.CloneObject._copyPropertiesTo(_obj, _items);

                            if (_isUpdate)
                            {
                                _items = _mssql.mssql_t_ihd_synchronous_invoice_logs.Where(p => p.PK_SYNCHRONOUS_LOGS == _obj.PK_SYNCHRONOUS_LOGS).FirstOrDefault();
                                if (_items != null) LIB.Library.CloneObject._copyPropertiesTo(_obj, _items);
                            }
                            else
                            {
                                _mssql.mssql_t_ihd_synchronous_invoice_logs.Add(_items);
                            }

                            if (_mssql.SaveChanges() >= 0) _result = true;
                        }
                        break;

                }

                return _result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Removes every row whose PK_SYNCHRONOUS_LOGS equals the model's key and saves. It reports
        /// true even when nothing matched, and rethrows any exception.
        /// </summary>
        public static Boolean _delete(LIB.Library.objSettings _objSettings, InvoiceSynchronousLogsModel _obj)
        {
            try
            {
                Boolean _result = false;

                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        using (Database.MySql.mysql_ihoadonEntities _mysql = new Database.MySql.mysql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            List<Database.MySql.mysql_t_ihd_synchronous_invoice_logs> _p = _mysql.mysql_t_ihd_synchronous_invoice_logs.Where(p => p.PK_SYNCHRONOUS_LOGS == _obj.PK_SYNCHRONOUS_LOGS).ToList();
                            if (_p.Count > 0)
                            {
                                foreach (var x in _p)
                                {
                                    _mysql.mysql_t_ihd_synchronous_invoice_logs.Remove(x);
                                }
                            }
                            _mysql.SaveChanges();
                            _result = true;
                        }
                        break;
                    case "SqlServer":

                        using (Database.SqlServer.mssql_ihoadonEntities _mssql = new Database.SqlServer.mssql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            List<Database.SqlServer.mssql_t_ihd_synchronous_invoice_logs> _p = _mssql.mssql_t_ihd_synchronous_invoice_logs.Where(p => p.PK_SYNCHRONOUS_LOGS == _obj.PK_SYNCHRONOUS_LOGS).ToList();
                            if (_p.Count > 0)
                            {
                                foreach (var x in _p)
                                {
                                    _mssql.mssql_t_ihd_synchronous_invoice_logs.Remove(x);
                                }
                            }
                            _mssql.SaveChanges();
                            _result = true;
                        }
                        break;

                }

                return _result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region khai báo các event conver list to list

        /// <summary>
        /// Wraps each MySQL row in the model through the matching constructor, keeping source
        /// order. A null source makes the foreach throw NullReferenceException.
        /// </summary>
        public static List<InvoiceSynchronousLogsModel> ConvertIEnumerate(List<Database.MySql.mysql_t_ihd_synchronous_invoice_logs> source)
        {
            List<InvoiceSynchronousLogsModel> lstReturn = new List<InvoiceSynchronousLogsModel>();
            foreach (Database.MySql.mysql_t_ihd_synchronous_invoice_logs item in source)
            {
                lstReturn.Add(new InvoiceSynchronousLogsModel(item));
            }

            return lstReturn;

        }

        /// <summary>
        /// The SQL Server counterpart works the same way, and its constructor keeps the model's
        /// defaults for null date, duration and number columns.
        /// </summary>
        public static List<InvoiceSynchronousLogsModel> ConvertIEnumerate(List<Database.SqlServer.mssql_t_ihd_synchronous_invoice_logs> source)
        {
            List<InvoiceSynchronousLogsModel> lstReturn = new List<InvoiceSynchronousLogsModel>();
            foreach (Database.SqlServer.mssql_t_ihd_synchronous_invoice_logs item in source)
            {
                lstReturn.Add(new InvoiceSynchronousLogsModel(item));
            }

            return lstReturn;

        }


        #endregion


    }
}
