/*
 * Reads and updates user notifications stored in T_NOTIFY, exposing each row as an objNotify with
 * a ready-made display date. _getAllNotify runs a parameterized query for one user over a MySQL
 * connection, newest first. It reverses the stored encoding of each text column before adding the
 * row to the list. _updateStatusNotify writes the read state back by key through the shared Db
 * helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LIB;
using LIB.Library;
using MySql.Data.MySqlClient;

namespace LIB.Modules.Notify
{
    public class objNotify
    {
        /// <summary>
        /// Backing fields start as empty strings and false, so an unfilled notification has no null
        /// text.
        /// </summary>
        string _strId = string.Empty;
        string _strTitle = string.Empty;
        string _strContent = string.Empty;
        /// <summary>
        /// Defaults to DateTime.MinValue, which NotifyDateDisplay treats as no date.
        /// </summary>
        DateTime _dteNotifyDate;
        bool _blStatus = false;
        public string Id { get => _strId; set => _strId = value; }
        public string Title { get => _strTitle; set => _strTitle = value; }
        public string Content { get => _strContent; set => _strContent = value; }
        public DateTime NotifyDate { get => _dteNotifyDate; set => _dteNotifyDate = value; }
        /// <summary>
        /// Read-only; DateTime.MinValue, also what _getAllNotify stores for a NULL column, shows as
        /// an empty string, otherwise day/month/year with 24-hour time.
        /// </summary>
        public string NotifyDateDisplay { get => _dteNotifyDate != DateTime.MinValue ? _dteNotifyDate.ToString("dd/MM/yyyy HH:mm") : ""; }
        public bool Status { get => _blStatus; set => _blStatus = value; }
        #region Event Format Data
        public static List<objNotify> _getAllNotify(LIB.Library.objSettings _objSettings, string sTransactionCode)
        {
            MySqlConnection _oConnection = null;
            MySqlDataReader _oReader = null;
            try
            {
                List<objNotify> _lstNotify = new List<objNotify>();
                // The user name is bound as @UserName, not concatenated; a null code binds as an
                // empty string and matches only rows whose C_USER_NAME is an empty string.
                string Sql = "select * from T_NOTIFY WHERE C_USER_NAME = @UserName Order By C_NOTIFY_DATE DESC";
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case SystemData.ServerType._MySQL:
                        _oConnection = LIB.Library.Db._setConnectionMySQL(_objSettings, false);
                        _oConnection.Open();
                        MySqlCommand _oCommand = new MySqlCommand(Sql, _oConnection);
                        _oCommand.Parameters.AddWithValue("@UserName", sTransactionCode ?? "");
                        _oReader = _oCommand.ExecuteReader();
                        while (_oReader.Read())
                        {
                            objNotify _obj = new objNotify();
                            // Each text column maps NULL to an empty string before
                            // _decryptSpecialChar is applied.
                            _obj.Id = vString._decryptSpecialChar(!_oReader.IsDBNull(_oReader.GetOrdinal("PK_NOTIFY")) ? _oReader.GetString(_oReader.GetOrdinal("PK_NOTIFY")) : "");
                            _obj.Title = vString._decryptSpecialChar(!_oReader.IsDBNull(_oReader.GetOrdinal("C_TITLE")) ? _oReader.GetString(_oReader.GetOrdinal("C_TITLE")) : "");
                            _obj.Content = vString._decryptSpecialChar(!_oReader.IsDBNull(_oReader.GetOrdinal("C_CONTENT")) ? _oReader.GetString(_oReader.GetOrdinal("C_CONTENT")) : "");
                            // Content and Title then get a second decoding through
                            // _decodeBase64Zlib; if it throws, the empty catch keeps the value
                            // from the previous step, so one bad row does not stop the read.
                            try
                            {
                                _obj.Content = Security._decodeBase64Zlib(_obj.Content);
                            }
                            catch
                            {
                            }
                            try
                            {
                                _obj.Title = Security._decodeBase64Zlib(_obj.Title);
                            }
                            catch
                            {
                            }
                            // Convert.ToDateTime parses the column text with the current culture's
                            // date format.
                            _obj.NotifyDate = !_oReader.IsDBNull(_oReader.GetOrdinal("C_NOTIFY_DATE")) ? Convert.ToDateTime(_oReader.GetString(_oReader.GetOrdinal("C_NOTIFY_DATE"))) : DateTime.MinValue;
                            // Convert.ToBoolean accepts "True" or "False" in any letter case;
                            // other text such as "1" throws, the catch swallows it and Status
                            // stays false.
                            try
                            {
                                _obj.Status = !_oReader.IsDBNull(_oReader.GetOrdinal("C_STATUS")) ? Convert.ToBoolean(_oReader.GetString(_oReader.GetOrdinal("C_STATUS"))) : false;
                            }
                            catch
                            {
                            }
                             _lstNotify.Add(_obj);
                        }
                        // The finally block closes both again through null-conditional calls,
                        // which also covers a failure before the reader or the connection was
                        // created.
                        _oReader.Close();
                        _oConnection.Close();
                        break;
                    case SystemData.ServerType._SQL:
                        break;
                }

                return _lstNotify;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _oReader?.Close();
                _oConnection?.Close();
            }
        }

        /// <summary>
        /// Writes isStatus as text into C_STATUS. Rows are read back with Convert.ToBoolean, so
        /// pass "True" or "False". Any other value, including "1", later reads as false. Both
        /// values go as parameters, and a null Id or isStatus becomes empty.
        /// </summary>
        public static void _updateStatusNotify(LIB.Library.objSettings _objSettings, string Id, string isStatus)
        {
            try
            {
                string Sql = "UPDATE T_NOTIFY set C_STATUS = @p0  WHERE PK_NOTIFY=@p1";
                LIB.Library.Db._execSqlString(_objSettings, Sql, isStatus ?? "", Id ?? "");
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
        public static string _getNotifyDateLast(LIB.Library.objSettings _objSettings, string sTransactionCode)
        {
            try
            {
                string _Return = "";
                string _sql = "Select * From T_NOTIFY " +
                                    " Where C_USER_NAME='" + sTransactionCode + "'" +
                                        " Order By C_NOTIFY_DATE DESC";
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case SystemData.ServerType._MySQL:
                        break;
                    case SystemData.ServerType._SQL:
                        break;
                }
                return _Return;
            }
            catch
            {
                return "";
            }
        }
        public static void _getCheckServerNotifyDate(LIB.Library.objSettings _objSettings, string sTransactionCode, ref string sPkNotifyDate, ref string sNotifyDateCheckServer)
        {
            try
            {
                string _strPkNotifyDate = "";
                string _strNotifyDateCheckServer = "";
                string _sql = "Select * From T_PARAMETERES Where (C_NAME='DATE_CHECK_NOTIFY_SERVER' And C_EXPAND='" + sTransactionCode + "') Order By C_VALUE DESC";
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case SystemData.ServerType._MySQL:
                        break;
                    case SystemData.ServerType._SQL:
                        break;
                }
                sPkNotifyDate = _strPkNotifyDate;
                sNotifyDateCheckServer = _strNotifyDateCheckServer;
            }
            catch
            {

            }
        }
        #endregion
    }
}
