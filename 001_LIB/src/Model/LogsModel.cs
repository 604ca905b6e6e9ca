/*
 * Presents log rows from either a MySQL or a SQL Server store as one model type, adding a
 * selection flag, a name, an order and a formatted date. Each static method reads the connection
 * type string, opens its own context for that store and disposes it before returning, so no state
 * is shared between calls. Rows read from either store pass through the matching copy constructor
 * via ConvertIEnumerate. _addLogs goes the other way, copying the model's properties onto a new
 * entity of the matching store. _getContentChange is separate and builds a change string by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Find;
using LIB.Library;

namespace LIB.Model
{
    /// <summary>
    /// Inheriting the MySQL entity gives the model the same column properties, which is what lets
    /// _addLogs copy properties by name onto either entity type.
    /// </summary>
    public class LogsModel : mysql_t_ihd_logs, ICloneable
    {
        /// <summary>
        /// Select, Name and Order are not set by any method here.
        /// </summary>
        public bool Select { get; set; }
        public string Name { get; set; }
        public int Order { get; set; }
        public string DateDisplay
        {
            get
            {
                // Formats as day/month/year with a 24-hour clock; otherwise the display is an
                // empty string.
                if (this.C_DATE != null) return this.C_DATE.ToString("dd/MM/yyyy HH:mm:ss");
                return "";
            }
        }

        public LogsModel()
        {
        }

        /// <summary>
        /// String columns pass through vString._getValueToString, while C_DATE is assigned
        /// unchanged.
        /// </summary>
        public LogsModel(mysql_t_ihd_logs _item)
        {
            PK_LOG = vString._getValueToString(_item.PK_LOG);
            FK_ACCOUNT = vString._getValueToString(_item.FK_ACCOUNT);
            FK_USER = vString._getValueToString(_item.FK_USER);
            C_SESSION_LOGIN = vString._getValueToString(_item.C_SESSION_LOGIN);
            C_DATE = _item.C_DATE;
            C_MENU_CODE = vString._getValueToString(_item.C_MENU_CODE);
            C_MENU_NAME = vString._getValueToString(_item.C_MENU_NAME);
            C_ACTION = vString._getValueToString(_item.C_ACTION);
            C_COMPUTER_NAME = vString._getValueToString(_item.C_COMPUTER_NAME);
            C_IP = vString._getValueToString(_item.C_IP);
            C_DESCRIPTION = vString._getValueToString(_item.C_DESCRIPTION);
            C_SWITCH_STATUS = vString._getValueToString(_item.C_SWITCH_STATUS);
        }

        /// <summary>
        /// Same mapping as the MySQL constructor, so a column added to one must be added to both.
        /// </summary>
        public LogsModel(mssql_t_ihd_logs _item)
        {
            PK_LOG = vString._getValueToString(_item.PK_LOG);
            FK_ACCOUNT = vString._getValueToString(_item.FK_ACCOUNT);
            FK_USER = vString._getValueToString(_item.FK_USER);
            C_SESSION_LOGIN = vString._getValueToString(_item.C_SESSION_LOGIN);
            C_DATE = _item.C_DATE;
            C_MENU_CODE = vString._getValueToString(_item.C_MENU_CODE);
            C_MENU_NAME = vString._getValueToString(_item.C_MENU_NAME);
            C_ACTION = vString._getValueToString(_item.C_ACTION);
            C_COMPUTER_NAME = vString._getValueToString(_item.C_COMPUTER_NAME);
            C_IP = vString._getValueToString(_item.C_IP);
            C_DESCRIPTION = vString._getValueToString(_item.C_DESCRIPTION);
            C_SWITCH_STATUS = vString._getValueToString(_item.C_SWITCH_STATUS);
        }

        /// <summary>
        /// MemberwiseClone is a shallow copy; any reference-type members stay shared with the
        /// source.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// A null list yields an empty list rather than null, and each item is cloned, so editing
        /// the result leaves the source items untouched.
        /// </summary>
        public static List<LogsModel> _cloneList(List<LogsModel> lst)
        {
            List<LogsModel> _lstResult = new List<LogsModel>();
            if (lst != null)
            {
                foreach (LogsModel _item in lst)
                {
                    _lstResult.Add((LogsModel)_item.Clone());
                }
            }
            return _lstResult;
        }

        /// <summary>
        /// Lấy danh sách logs
        /// </summary>
        /// <param name="_objSettings">Connection</param>
        /// <param name="_find">Điều kiện tìm kiếm</param>
        /// <returns></returns>
        public static List<LogsModel> _loadData(objSettings _objSettings, FindInvoice _find)
        {
            try
            {
                // These defaults act as "no bound", so a missing or unreadable date leaves that
                // side of the range open.
                DateTime _dteCreateFrom = DateTime.MinValue;
                DateTime _dteCreateTo = DateTime.MaxValue;
                String FromDate = "", ToDate = "";
                // Only a 10-character value is used, read by position: characters 6–9 become the
                // year, 3–4 the month and 0–1 the day. Any separator is therefore accepted. The
                // start of the range is midnight of that day.
                if (vString._getValueToString(_find.TuNgay).Length == 10) FromDate = _find.TuNgay.Substring(6, 4) + "-" + _find.TuNgay.Substring(3, 2) + "-" + _find.TuNgay.Substring(0, 2) + " 00:00:00.000";
                // The end is set to 23:59:59.000 so that the whole of the last day falls inside
                // the range.
                if (vString._getValueToString(_find.DenNgay).Length == 10) ToDate = _find.DenNgay.Substring(6, 4) + "-" + _find.DenNgay.Substring(3, 2) + "-" + _find.DenNgay.Substring(0, 2) + " 23:59:59.000";
                // On failure TryParseExact writes DateTime.MinValue into the out variable, so the
                // explicit reset matters most on the next line, where MaxValue must be put back.
                if (FromDate.Length > 0 && !DateTime.TryParseExact(FromDate, "yyyy-MM-dd HH:mm:ss.fff", null, System.Globalization.DateTimeStyles.None, out _dteCreateFrom)) _dteCreateFrom = DateTime.MinValue;
                if (ToDate.Length > 0 && !DateTime.TryParseExact(ToDate, "yyyy-MM-dd HH:mm:ss.fff", null, System.Globalization.DateTimeStyles.None, out _dteCreateTo)) _dteCreateTo = DateTime.MaxValue;
                List<LogsModel> _lst = new List<LogsModel>();
                // A connection type other than the two cases below matches nothing and returns the
                // empty list.
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        using (mysql_ihoadonEntities cmm = new mysql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            // Both bounds are inclusive. ToList runs the query before the context
                            // is disposed at the end of the using block.
                            List<mysql_t_ihd_logs> lmm = cmm.mysql_t_ihd_logs.Where(p => p.C_DATE >= _dteCreateFrom && p.C_DATE <= _dteCreateTo).ToList();
                            _lst = ConvertIEnumerate(lmm);
                        }
                        break;
                    case "SqlServer":
                        using (mssql_ihoadonEntities ccm = new mssql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            List<mssql_t_ihd_logs> lcm = ccm.mssql_t_ihd_logs.Where(p => p.C_DATE >= _dteCreateFrom && p.C_DATE <= _dteCreateTo).ToList();
                            _lst = ConvertIEnumerate(lcm);
                        }
                        break;
                };
                return _lst;
            }
            catch (Exception)
            {
                throw;
            }

        }

        public static List<LogsModel> _loadDataConvert(objConnectionType oConnectionType)
        {
            try
            {
                List<LogsModel> _lst = new List<LogsModel>();
                switch (oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        using (mysql_ihoadonEntities cmm = new mysql_ihoadonEntities(oConnectionType))
                        {
                            // Selects rows whose C_SWITCH_STATUS is null or empty, with no date
                            // filter.
                            List<mysql_t_ihd_logs> lmm = cmm.mysql_t_ihd_logs.Where(p => p.C_SWITCH_STATUS == null || p.C_SWITCH_STATUS == "").ToList();
                            _lst = ConvertIEnumerate(lmm);
                        }
                        break;
                    case "SqlServer":
                        using (mssql_ihoadonEntities ccm = new mssql_ihoadonEntities(oConnectionType))
                        {
                            List<mssql_t_ihd_logs> lcm = ccm.mssql_t_ihd_logs.Where(p => p.C_SWITCH_STATUS == null || p.C_SWITCH_STATUS == "").ToList();
                            _lst = ConvertIEnumerate(lcm);
                        }
                        break;
                };

                return _lst;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static bool _addLogs(objSettings _objSettings, LogsModel _obj)
        {
            try
            {
                // An empty FK_ACCOUNT is filled from the server config's UserName, or from "" when
                // that config is null. This change is made on the caller's object itself.
                if (vString._getValueToString(_obj.FK_ACCOUNT) == "") _obj.FK_ACCOUNT = vString._getValueToString(_objSettings._oServerConfigHoaDon != null ? _objSettings._oServerConfigHoaDon.UserName : "");
                bool IsSuccess = false;
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        using (mysql_ihoadonEntities cmm = new mysql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            mysql_t_ihd_logs TItemm = new mysql_t_ihd_logs();
                            TItemm = CloneObject._copyPropertiesTo<LogsModel, mysql_t_ihd_logs>(_obj, new mysql_t_ihd_logs());
                            cmm.mysql_t_ihd_logs.Add(TItemm);
                            // SaveChanges returns a count of written rows, so this test passes
                            // whenever it does not throw, even when the count is 0.
                            if (cmm.SaveChanges() >= 0)
                                IsSuccess = true;
                        }
                        break;
                    // Mirrors the MySQL branch; an unknown connection type falls through and the
                    // method returns false.
                    case "SqlServer":
                        using (mssql_ihoadonEntities ccm = new mssql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            mssql_t_ihd_logs lItem = CloneObject._copyPropertiesTo<LogsModel, mssql_t_ihd_logs>(_obj, new mssql_t_ihd_logs());
                            ccm.mssql_t_ihd_logs.Add(lItem);
                            if (ccm.SaveChanges() >= 0)
                                IsSuccess = true;
                        }
                        break;
                };


                return IsSuccess;
            }
            catch
            {
                // Any exception, including a failed save or a null argument, is reported as false
                // rather than rethrown.
                return false;
            }
        }

        /// <summary>
        /// The result holds one model per row, in source order; an empty list gives an empty
        /// result.
        /// </summary>
        public static List<LogsModel> ConvertIEnumerate(List<mysql_t_ihd_logs> source)
        {
            List<LogsModel> lstResult = new List<LogsModel>();
            foreach (mysql_t_ihd_logs item in source)
            {
                lstResult.Add(new LogsModel(item));
            }
            return lstResult;
        }

        public static List<LogsModel> ConvertIEnumerate(List<mssql_t_ihd_logs> source)
        {
            List<LogsModel> lstResult = new List<LogsModel>();
            foreach (mssql_t_ihd_logs item in source)
            {
                lstResult.Add(new LogsModel(item));
            }
            return lstResult;
        }

        /// <summary>
        /// Compares properties by name, so the two objects may have different runtime types. Only
        /// writable properties of _objOld that exist on _objNew are checked. Each difference adds
        /// "old=&gt;new;" with no property name. For example, "A" changed to "B" gives "A=&gt;B;".
        /// Any exception, such as a null argument, yields "".
        /// </summary>
        public static String _getContentChange<T>(T _objOld, T _objNew)
        {
            try
            {
                string result = "";
                var originalprops = _objOld.GetType().GetProperties();
                var newProps = _objNew.GetType().GetProperties();
                foreach (var prop in originalprops)
                {
                    if (prop.CanWrite)
                    {
                        // When several properties share this name, the first match is used.
                        var property = newProps.Where(p => p.Name == prop.Name).FirstOrDefault();
                        if (property != null)
                        {
                            String gt1 = vString._getValueToString(prop.GetValue(_objOld, null));
                            String gt2 = vString._getValueToString(property.GetValue(_objNew, null));
                            // Values are compared as strings, so values whose string forms are
                            // equal count as unchanged.
                            if (gt1 != gt2) result += gt1 + "=>" + gt2 + ";";
                        }
                    }
                }
                return result;
            }
            catch
            {
                return "";
            }
        }
    }
}
