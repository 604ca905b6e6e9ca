/*
 * Keeps a local table of notices in step with a remote service and returns them to the caller. The
 * database is MySQL or SQL Server, chosen by the connection type in the settings. _loadData first
 * asks the server for notices newer than the stored NOTIFY_LAST mark, unless the session logs in
 * by seller. It then reads every local row, decodes its title and content, and returns them newest
 * first. _loadDataOnServer upserts each fetched notice through _checkExist and _update and then
 * moves the mark forward. Title and content are kept compressed and Base64-encoded in the tables
 * but held as plain text in memory.
 */
using LIB.API.Output;
using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// Inherits the MySQL entity's columns, so one object can be passed to
    /// CloneObject._copyPropertiesTo for both the MySQL and the SQL Server entity.
    /// </summary>
    public class NotifyModel : mysql_t_telterex_notify, ICloneable
    {
        public NotifyModel()
        {

        }

        /// <summary>
        /// Copies one stored MySQL row. Title and content are still in their encoded form here;
        /// _loadData decodes them after conversion.
        /// </summary>
        public NotifyModel(mysql_t_telterex_notify _item)
        {
            PK_NOTIFY = vString._getValueToString(_item.PK_NOTIFY);
            C_TITLE = vString._getValueToString(_item.C_TITLE);
            C_CONTENT = vString._getValueToString(_item.C_CONTENT);
            C_NOTIFY_DATE = _item.C_NOTIFY_DATE;
            C_USER_LIST_READ = vString._getValueToString(_item.C_USER_LIST_READ);
        }

        /// <summary>
        /// Same copy as the MySQL constructor, taking a SQL Server row.
        /// </summary>
        public NotifyModel(mssql_t_telterex_notify _item)
        {
            PK_NOTIFY = vString._getValueToString(_item.PK_NOTIFY);
            C_TITLE = vString._getValueToString(_item.C_TITLE);
            C_CONTENT = vString._getValueToString(_item.C_CONTENT);
            C_NOTIFY_DATE = _item.C_NOTIFY_DATE;
            C_USER_LIST_READ = vString._getValueToString(_item.C_USER_LIST_READ);
        }

        /// <summary>
        /// Shallow copy. The fields this file sets are strings or a nullable date, so reassigning
        /// them on the copy leaves the original untouched.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// A null list gives an empty list, not null. Each item is cloned, so callers can change
        /// the results without altering the source list.
        /// </summary>
        public static List<NotifyModel> _cloneList(List<NotifyModel> lst)
        {         
            List<NotifyModel> ltModel = new List<NotifyModel>();
            if (lst != null)
            {
                foreach (NotifyModel model in lst)
                {
                    ltModel.Add((NotifyModel)model.Clone());
                }
            }
            return ltModel;
        }
        
        public static List<NotifyModel> _loadData(objSettings _oSettings)
        {
            try
            {
                // NOTIFY_LAST holds the date sent to the server as the lower bound of the fetch.
                // Without the entry, the request carries an empty string instead of a date.
                ConfigModel oModel = ConfigModel._loadDataByName(_oSettings, "NOTIFY_LAST").FirstOrDefault();
                if (oModel != null) 
                {
                    DateTime? dteLast = vDateTime._convertToDataTime(oModel.C_VALUE);
                    // Seller logins skip the server fetch and only read the local table. The
                    // fetch's return value is dropped; its notices reach the caller only through
                    // the table read below.
                    if (!_oSettings._oSystemPara.IsLoginBySeller) _loadDataOnServer(_oSettings, dteLast);                    
                }
                else if (!_oSettings._oSystemPara.IsLoginBySeller) _loadDataOnServer(_oSettings, null);

                List<NotifyModel> lstResult = new List<NotifyModel>();
                // Any other connection type leaves the list empty.
                switch (_oSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        mysql_ihoadonEntities ctx = new mysql_ihoadonEntities(_oSettings._oConnectionType);
                        List<mysql_t_telterex_notify> listMY = ctx.mysql_t_telterex_notify.OrderBy(p => p.C_NOTIFY_DATE).ToList();
                        lstResult = ConvertIEnumerate(listMY);
                        break;
                    case "SqlServer":
                        mssql_ihoadonEntities ctxMs = new mssql_ihoadonEntities(_oSettings._oConnectionType);
                        List<mssql_t_telterex_notify> listMS = ctxMs.mssql_t_telterex_notify.OrderBy(p => p.C_NOTIFY_DATE).ToList();
                        lstResult = ConvertIEnumerate(listMS);
                        break;
                }

                if (lstResult != null && lstResult.Count > 0)
                {
                    // Decodes each element in place. Empty or missing values are left as they are,
                    // so the decoder is only called on text that has content.
                    lstResult.Select(itemUpdate => itemUpdate).ToList().ForEach(p =>
                    {
                        if (vString._getValueToString(p.C_TITLE) != "") p.C_TITLE = Security._decodeBase64Zlib(p.C_TITLE);
                        if (vString._getValueToString(p.C_CONTENT) != "") p.C_CONTENT = Security._decodeBase64Zlib(p.C_CONTENT);
                    });
                    // Final order is newest first; rows dated 10:00 and 12:00 come back as 12:00,
                    // then 10:00.
                    lstResult = lstResult.OrderByDescending(p => p.C_NOTIFY_DATE).ToList();
                }

                return lstResult;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static List<NotifyModel> _loadDataOnServer(objSettings _oSettings, DateTime? _dteLast)
        {
            try
            {
                List<NotifyModel> lt = new List<NotifyModel>();
                // A date is sent as yyyy-MM-dd HH:mm:ss, e.g. 2024-05-03 10:15:30.
                string jsonString = JsonConvert.SerializeObject(new searchNotifyRequestModel(new searchNotifyRequest((_dteLast.HasValue) ? _dteLast.Value.ToString("yyyy-MM-dd HH:mm:ss") : "")));
                // Posts the request to the layThongBao endpoint of the configured service and
                // receives the raw JSON reply.
                string raw = vAPI._putDataIVAN(_oSettings, _oSettings._oServerConfigVan, "POST", "layThongBao", jsonString, true);
                NotifyDataOut oModelOut = JsonConvert.DeserializeObject<NotifyDataOut>(raw);
                // Anything other than a success status with at least one item returns an empty
                // list and leaves the mark unchanged.
                if (oModelOut != null && oModelOut.status == "success" && oModelOut.data != null && oModelOut.data.Count > 0)
                {
                    // Server items carry no read list, so C_USER_LIST_READ is left unset on these
                    // models.
                    lt = oModelOut.data.Select(hs => new NotifyModel
                    {
                       PK_NOTIFY = hs.id,
                       C_TITLE = Security._decodeBase64Zlib(vString._getValueToString(hs.title)),
                       C_CONTENT = Security._decodeBase64Zlib(vString._getValueToString(hs.content)),
                       C_NOTIFY_DATE = vDateTime._convertToDataTime(hs.create_time)
                    }).ToList();

                    /*------------Tu dong update thong bao tu Server------------*/
                    lt = lt.OrderByDescending(p => p.C_NOTIFY_DATE).ToList();
                    // Each notice is inserted or updated on its own. A failure on one does not stop
                    // the rest, but leaves the sync mark where it was, so the next fetch asks for
                    // these notices again.
                    bool _isFailed = false;
                    // _checkExist decides, notice by notice, whether _update inserts a new row or
                    // edits the existing one.
                    foreach(NotifyModel oModel in lt)
                    {
                        try
                        {
                            bool isEdit = _checkExist(_oSettings, oModel);
                            _update(_oSettings, oModel, isEdit);
                        }
                        catch { _isFailed = true; }
                    }
                    if (_isFailed) return lt;

                    ConfigModel oConfigModel = ConfigModel._loadDataByName(_oSettings, "NOTIFY_LAST").FirstOrDefault();
                    if (oConfigModel != null)
                    {
                        // After the descending sort, lt[0] holds the newest notice. The stored
                        // mark is its date plus one second, e.g. a newest notice at 10:15:29
                        // stores 10:15:30.
                        oConfigModel.C_VALUE = (lt[0].C_NOTIFY_DATE.Value.AddSeconds(1)).ToString("yyyy-MM-dd HH:mm:ss");
                        ConfigModel._update(_oSettings, oConfigModel, true);
                    }
                    else
                    {
                        // When the entry is created for the first time, it stores the newest date
                        // itself, without the added second.
                        oConfigModel = new ConfigModel
                        {
                            PK_CONFIG = Guid.NewGuid().ToString(),
                            C_NAME = "NOTIFY_LAST",
                            C_VALUE = lt[0].C_NOTIFY_DATE.Value.ToString("yyyy-MM-dd HH:mm:ss")
                        };
                        ConfigModel._update(_oSettings, oConfigModel, false);
                    }
                }

                return lt;
            }
            catch (Exception ex)
            {
                // Any failure, including network or JSON errors, ends in an empty list instead of
                // an exception. _loadData then goes on to read the local table.
                string ss = ex.ToString();
                return new List<NotifyModel>();
            }
        }

        /// <summary>
        /// Writes one notice in its encoded form. _isEdit selects between inserting a new row and
        /// copying the values onto the row with the same PK_NOTIFY.
        /// </summary>
        public static bool _update(objSettings _objSettings, NotifyModel _obj, bool _isEdit)
        {
            try
            {
                bool blnResult = false;
                // Works on a copy, so the caller's model keeps its plain-text title and content.
                // _loadDataOnServer still holds those models in the list it returns.
                _obj = (NotifyModel)_obj.Clone();
                // Title and content are stored zipped and Base64-encoded, the form _loadData
                // decodes when it reads them.
                _obj.C_TITLE = Security._zipBase64Encode(_obj.C_TITLE);
                _obj.C_CONTENT = Security._zipBase64Encode(_obj.C_CONTENT);
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        mysql_ihoadonEntities ctx = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                        mysql_t_telterex_notify oMy = new mysql_t_telterex_notify();
                        if (_isEdit == false)
                        {
                            oMy = CloneObject._copyPropertiesTo(_obj, new mysql_t_telterex_notify());
                            ctx.mysql_t_telterex_notify.Add(oMy);
                        }
                        else
                        {
                            // If no row matches, nothing is changed, yet the method still reports
                            // success.
                            mysql_t_telterex_notify oDataUpdate = ctx.mysql_t_telterex_notify
                                                                .Where(p => p.PK_NOTIFY == _obj.PK_NOTIFY)
                                                                .FirstOrDefault();
                            if (oDataUpdate != null) CloneObject._copyPropertiesTo(_obj, oDataUpdate);
                        }
                        // SaveChanges returns a count of zero or more, so true here only means no
                        // exception was thrown.
                        if (ctx.SaveChanges() >= 0) blnResult = true;
                        break;
                    case "SqlServer":
                        mssql_ihoadonEntities ctxMs = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                        // The SQL Server entity is built for both paths but only added to the
                        // table on insert.
                        mssql_t_telterex_notify oMs = CloneObject._copyPropertiesTo(_obj, new mssql_t_telterex_notify());
                        if (_isEdit == false)
                        {
                            ctxMs.mssql_t_telterex_notify.Add(oMs);
                        }
                        else
                        {
                            mssql_t_telterex_notify oDataUpdate = ctxMs.mssql_t_telterex_notify
                                                                .Where(p => p.PK_NOTIFY == _obj.PK_NOTIFY)
                                                                .FirstOrDefault();
                            if (oDataUpdate != null) CloneObject._copyPropertiesTo(_obj, oDataUpdate);
                        }
                        if (ctxMs.SaveChanges() >= 0) blnResult = true;
                        break;
                }

                return blnResult;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Removes the row by PK_NOTIFY alone. A missing row is not an error, and true is returned
        /// once SaveChanges completes. An unknown connection type returns false.
        /// </summary>
        public static bool _delete(objSettings _objSettings, NotifyModel _obj)
        {
            try
            {
                bool blnResult = false;
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        mysql_ihoadonEntities ctx = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                        mysql_t_telterex_notify oMy = ctx.mysql_t_telterex_notify
                                                .Where(p => p.PK_NOTIFY == _obj.PK_NOTIFY)
                                                .FirstOrDefault();
                        if (oMy != null) ctx.mysql_t_telterex_notify.Remove(oMy);
                        ctx.SaveChanges();
                        blnResult = true;
                        break;
                    case "SqlServer":
                        mssql_ihoadonEntities ctxMs = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                        mssql_t_telterex_notify oMs = ctxMs.mssql_t_telterex_notify
                                                    .Where(p => p.PK_NOTIFY == _obj.PK_NOTIFY)
                                                    .FirstOrDefault();
                        if (oMs != null) ctxMs.mssql_t_telterex_notify.Remove(oMs);
                        ctxMs.SaveChanges();
                        blnResult = true;
                        break;
                }

                return blnResult;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static bool _checkExist(objSettings _objSettings, NotifyModel _obj)
        {
            try
            {
                bool blnResult = false;
                // An empty key is replaced by a fresh Guid, so on SQL Server an unsaved notice
                // matches no row and is treated as new.
                var checkObj = new
                {
                    PK_NOTIFY = (vString._getValueToString(_obj.PK_NOTIFY).Length > 0) ? vString._getValueToString(_obj.PK_NOTIFY) : Guid.NewGuid().ToString()
                };

                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        mysql_ihoadonEntities ctx = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                        // This branch compares the raw key from _obj rather than checkObj.
                        mysql_t_telterex_notify oMy = ctx.mysql_t_telterex_notify.Where(p => p.PK_NOTIFY == _obj.PK_NOTIFY).FirstOrDefault();
                        if (oMy != null) blnResult = true;
                        break;
                    case "SqlServer":
                        mssql_ihoadonEntities ctxMs = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                        mssql_t_telterex_notify oMs = ctxMs.mssql_t_telterex_notify.Where(p => p.PK_NOTIFY == checkObj.PK_NOTIFY).FirstOrDefault();
                        if (oMs != null) blnResult = true;
                        break;
                }

                return blnResult;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// source must not be null. Each row is wrapped through the matching constructor, keeping
        /// its order.
        /// </summary>
        public static List<NotifyModel> ConvertIEnumerate(List<mysql_t_telterex_notify> source)
        {
            List<NotifyModel> destinate = new List<NotifyModel>();
            foreach (mysql_t_telterex_notify oItem in source)
            {
                destinate.Add(new NotifyModel(oItem));
            }
            return destinate;
        }

        /// <summary>
        /// SQL Server counterpart of the overload above, with the same null rule and the same
        /// order.
        /// </summary>
        public static List<NotifyModel> ConvertIEnumerate(List<mssql_t_telterex_notify> source)
        {
            List<NotifyModel> destinate = new List<NotifyModel>();
            foreach (mssql_t_telterex_notify oItem in source)
            {
                destinate.Add(new NotifyModel(oItem));
            }
            return destinate;
        }
    }
}
