/*
 * Converts between date strings and DateTime values, and works out a current date-time that
 * follows the database server or a remote API rather than the local clock alone. The string
 * parsers send ten-character input to Convert_DDMMYYY(string) and longer input to
 * Convert.ToDateTime, and each parse failure becomes DateTime.MinValue, which the clock methods
 * here replace with DateTime.Now. _getDateTime reads the database clock through the connection
 * settings and may call _getDateTimeServer for the API time. It stores that time in the settings'
 * DateCurent, where later calls with IsTimeClient off pick it up. The last-day-of-month and
 * month-overlap helpers stand alone.
 */
using LIB.API.Output;
using Newtonsoft.Json;
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Xml.Serialization;
using MySql.Data.MySqlClient;
using System.Globalization;

namespace LIB.Library
{
    public class vDateTime
    {/// <summary>
     /// convert ngày tháng yyyymmdd -> ddmmyyyy
     /// </summary>
     /// <param name="_dteInput"></param>
     /// <returns></returns> 
        public static DateTime Convert_DDMMYYY(DateTime _dteInput)
        {
            try
            {
                DateTime _dteOut;
                // In the "dd/MM/yyyy" custom format, "/" is written as the current culture's date
                // separator, so the text goes through _convertDateSeparator before parsing against
                // DateFormat.DateSeparator_ddMMyyyy; the round trip drops the time of day and
                // leaves midnight.
                string _dteString = _dteInput.ToString("dd/MM/yyyy");
                _dteString = DateFormat._convertDateSeparator(_dteString);
                // The TryParseExact result is not checked: on a failed parse the out value is
                // default(DateTime), that is DateTime.MinValue, and that is what is returned.
                DateTime.TryParseExact(_dteString, DateFormat.DateSeparator_ddMMyyyy, null, DateTimeStyles.None, out _dteOut);
                return _dteOut;

            }
            catch { return DateTime.MinValue; }
        }
        /// <summary>
        /// Convert kiểu String sang dateTime
        /// nếu đủ 10 ký tự , định dạng lại ngày tháng
        /// </summary>
        /// <param name="_dteInput"></param>
        /// <returns></returns>
        public static DateTime _convertToDataTime(string _dteInput)
        {
            try
            {
                DateTime _dteValue = DateTime.Now;
                // Length alone picks the parser: ten characters in the dd/MM/yyyy shape go to the
                // exact-format overload, a longer value such as "yyyy-MM-dd HH:mm:ss" (19
                // characters) goes to Convert.ToDateTime under the current culture, and anything
                // shorter returns MinValue; the DateTime.Now default is never returned.
                if (vString._getValueToString(_dteInput).Length == 10)
                    _dteValue = Convert_DDMMYYY(_dteInput);
                else if (vString._getValueToString(_dteInput).Length > 10)
                    _dteValue = Convert.ToDateTime(_dteInput);
                else
                    return DateTime.MinValue;
                return _dteValue;
            }
            catch
            {
                return DateTime.MinValue;
            }

        }
        /// <summary>
        ///Chuyển String -> DateTime
        /// kiểm tra với dạng dd/MM/yyyy, yyyy/MM/dd, yyyy-MM-dd
        /// </summary>
        /// <param name="_dteInput"></param>
        /// <returns></returns>
        public static DateTime Convert_DDMMYYY(string _dteInput)
        {
            try
            {
                _dteInput = DateFormat._convertDateSeparator(_dteInput);
                DateTime _dteOut;
                // Formats are tried in order and the first match wins, so a string valid under the
                // day-first format never reaches the year-first ones; with a null provider the
                // current culture applies, and the "/" in "yyyy/MM/dd" matches that culture's
                // separator.
                if (DateTime.TryParseExact(_dteInput, DateFormat.DateSeparator_ddMMyyyy, null, DateTimeStyles.None, out _dteOut))
                    return _dteOut;
                if (DateTime.TryParseExact(_dteInput, "yyyy/MM/dd", null, DateTimeStyles.None, out _dteOut))
                    return _dteOut;
                if (DateTime.TryParseExact(_dteInput, "yyyy-MM-dd", null, DateTimeStyles.None, out _dteOut))
                    return _dteOut;
                return DateTime.MinValue;
            }
            catch { return DateTime.MinValue; }
        }
        public static DateTime _getLastDayOfMonth(int iMonth, int iYear)
        {
            // Starts at day 1, moves one month on, then steps back by that date's Day, which is 1,
            // to land on the last day of the requested month; for February of a leap year this
            // gives the 29th. A month outside 1–12 throws from this constructor, and nothing here
            // catches it.
            DateTime dteLastDayOfMonth = new DateTime(iYear, iMonth, 1);
            dteLastDayOfMonth = dteLastDayOfMonth.AddMonths(1);
            dteLastDayOfMonth = dteLastDayOfMonth.AddDays(-dteLastDayOfMonth.Day);
            return dteLastDayOfMonth;
        }

        /// <summary>
        /// Returns the database's time of day joined to a reference date, which is the local date
        /// or, with IsTimeClient off, the cached DateCurent; null settings, an unknown connection
        /// type or any exception fall back to DateTime.Now.
        /// </summary>
        public static DateTime _getDateTime(objSettings _objSettings,bool _isGetTime)
        {
            try
            {
                if (_objSettings != null)
                {
                    DateTime dNow = DateTime.Now;
                    if (!_objSettings._oSystemPara.IsTimeClient)
                    {
                        // A DateCurent of MinValue means nothing has been cached yet, so the local
                        // clock is used instead.
                        dNow = _objSettings._oConnectionType.DateCurent == DateTime.MinValue ? DateTime.Now : _objSettings._oConnectionType.DateCurent;
                    }
                    DateTime dServerDate =DateTime.Now;
                   
                    //Kiểm tra ngày máy client với ngày trên server
                    switch (_objSettings._oConnectionType.ConnectionType)
                    {
                        case "MySqlServer":
                            using (MySqlConnection myConn = new MySqlConnection(_objSettings._oConnectionType.ConnectionString))
                            {
                                myConn.Open();
                                using (MySqlCommand cmd = new MySqlCommand("select NOW()", myConn))
                                {
                                    object _dteDateServer = cmd.ExecuteScalar();
                                    // The scalar is turned into text and parsed back, so the
                                    // result depends on the provider's string form. An unparsable
                                    // value becomes MinValue, which then differs in date from
                                    // dNow, so the method normally returns dNow's date at 00:00:00
                                    // rather than DateTime.Now.
                                    dServerDate=_convertToDataTime(_dteDateServer.ToString());

                                }
                                
                            }
                            break;
                        case "SqlServer":
                            using (SqlConnection DbConn = new SqlConnection(_objSettings._oConnectionType.ConnectionString))
                            {
                                DbConn.Open();
                                using (SqlCommand command = new SqlCommand("select getdate()", DbConn))
                                {
                                    object _dteDateServer = command.ExecuteScalar();
                                    dServerDate = _convertToDataTime(_dteDateServer.ToString());

                                }
                                break;
                            }
                        default:
                            break;
                    }
                    if (dNow.Date != dServerDate.Date)
                    {
                        //check Ngay gio client qua cao
                        if (dServerDate > dNow)
                        {
                            // With _isGetTime false, a database ahead of the reference date
                            // triggers an API fetch whose result replaces dNow and is stored in
                            // DateCurent, shared through the settings object.
                            if (!_isGetTime)
                            {
                                _objSettings._oConnectionType.DateCurent = _getDateTimeServer(_objSettings, true);
                                dNow = _objSettings._oConnectionType.DateCurent;
                            }
                        }
                        // Keeps the date from dNow and the clock time from the database: a
                        // reference date of the 5th and a reading of 23:10:00 on the 4th give the
                        // 5th at 23:10:00. The 19-character string goes through the
                        // Convert.ToDateTime branch.
                        string _stringDateTime = dNow.ToString("yyyy-MM-dd") + " " + dServerDate.ToString("HH:mm:ss");
                        dServerDate = _convertToDataTime(_stringDateTime);

                    }
                    return dServerDate == DateTime.MinValue ? System.DateTime.Now : dServerDate;
                }
                else
                    return System.DateTime.Now;

            }
            catch { return System.DateTime.Now; }
        }
        /// <summary>
        /// Returns the database clock read by the same NOW()/getdate() queries, without the date
        /// reconciliation or API call of _getDateTime; null settings, an unknown type, an
        /// unparsable result or any exception give DateTime.Now.
        /// </summary>
        public static DateTime _getDateTimeClient(objSettings _objSettings)
        {
            try
            {
                if (_objSettings != null)
                {
                    DateTime dServerDate = DateTime.Now;

                    //Kiểm tra ngày máy client với ngày trên server
                    switch (_objSettings._oConnectionType.ConnectionType)
                    {
                        case "MySqlServer":
                            using (MySqlConnection myConn = new MySqlConnection(_objSettings._oConnectionType.ConnectionString))
                            {
                                myConn.Open();
                                using (MySqlCommand cmd = new MySqlCommand("select NOW()", myConn))
                                {
                                    object _dteDateServer = cmd.ExecuteScalar();
                                    dServerDate = _convertToDataTime(_dteDateServer.ToString());

                                }

                            }
                            break;
                        case "SqlServer":
                            using (SqlConnection DbConn = new SqlConnection(_objSettings._oConnectionType.ConnectionString))
                            {
                                DbConn.Open();
                                using (SqlCommand command = new SqlCommand("select getdate()", DbConn))
                                {
                                    object _dteDateServer = command.ExecuteScalar();
                                    dServerDate = _convertToDataTime(_dteDateServer.ToString());

                                }
                                break;
                            }
                        default:
                            break;
                    }
                  
                    return dServerDate == DateTime.MinValue ? DateTime.Now : dServerDate;
                }
                else
                    return System.DateTime.Now;

            }
            catch { return System.DateTime.Now; }
        }
        public static DateTime _getDateTimeServer(objSettings _objSettings,bool _istGetTime)
        {
            // DateTime.Now is returned when the call or deserialisation throws, status is not
            // "success", or data.time is empty or unparsable, so this method never yields
            // MinValue.
            DateTime dServerDate = DateTime.Now;
            try
            {               
                // The flag is passed unchanged to vAPI._putData, and the JSON reply is read as a
                // GetVersion whose data.time holds the time text.
                string _data = vAPI._putData(_objSettings, "GET", "layThoiGian", "", _istGetTime);
                GetVersion _API_ReqGetServerDate = Newtonsoft.Json.JsonConvert.DeserializeObject<GetVersion>(_data);
                if (_API_ReqGetServerDate.status == "success")
                {
                    if (_API_ReqGetServerDate.data != null && vString._getValueToString(_API_ReqGetServerDate.data.time) != "")
                    {
                        dServerDate = vDateTime._convertToDataTime(_API_ReqGetServerDate.data.time);
                        if (dServerDate == DateTime.MinValue)
                            dServerDate = System.DateTime.Now;
                    }
                   
                }
            }
            catch
            {
            }
            return dServerDate;
        }
        /// <summary>
        /// Reports whether any month appears in both lists, each entry written as month/year.
        /// Months compare as their first day, so "7" and "07" match as long as both convert to the
        /// same integer and the years agree. An empty list gives false, and the first common month
        /// returns true at once.
        /// </summary>
        public static bool _interSect(string[] _lstMonth, string[] _lstMontDB)
        {
            foreach (string strMonthIDTemp in _lstMonth)
            {
                DateTime dteCheckMonth = new DateTime();
                DateTime dteCheckMonthDB = new DateTime();
                // Index 1 of the split is the year and index 0 the month; an entry without '/'
                // throws IndexOutOfRangeException, and nothing here catches it.
                dteCheckMonth = new DateTime(NumberUtils._attemptConvertInt(strMonthIDTemp.Split('/')[1]), NumberUtils._attemptConvertInt(strMonthIDTemp.Split('/')[0]), 1, 0, 0, 0);
                foreach (string strMonthDB in _lstMontDB)
                {
                    dteCheckMonthDB = new DateTime(NumberUtils._attemptConvertInt(strMonthDB.Split('/')[1]), NumberUtils._attemptConvertInt(strMonthDB.Split('/')[0]), 1, 0, 0, 0);
                    if (dteCheckMonthDB == dteCheckMonth)
                        return true;
                }
            }
            return false;
        }
    }
}
