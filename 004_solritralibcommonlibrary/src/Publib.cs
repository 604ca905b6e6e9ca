/*
 * Static helpers shared across the library: configuration folder paths, culture settings, lenient
 * converters from objects or text to strings, numbers, booleans and dates, two reflection mappers
 * that fill typed objects from XML rows or DataTable rows, certificate subject parsing, hashing,
 * and a certificate list builder. The two mappers choose a conversion by each property's CLR type
 * name and pass the value to the _attempt* and date helpers. Those helpers catch their own errors
 * and fall back to an empty string, zero, false or DateTime.MinValue. Every date helper rebuilds
 * its separators and format strings from the current UI culture on each call, so their results
 * depend on the thread's culture at that moment. All state lives in public static fields that any
 * caller can reassign, and nothing guards them with a lock.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Caching;
using System.Runtime.Caching;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Xml;
using System.Net.NetworkInformation;
using System.Security.Cryptography.Xml;
using System.IO;
using System.Globalization;
using System.Data;

namespace solritra.lib.common.library
{
    /// <summary>
    /// Holds no instance state. Every field is static, so one assignment, for example to
    /// _pathToFileConfig, applies to the whole process.
    /// </summary>
    public static class Publib
    {
        #region root application
        /// <summary>
        /// Root path override that the setter of PathRootApplication fills. Null means the root is
        /// derived. It is read only while HttpContext.Current is non-null, so outside a web request
        /// an assigned value has no effect.
        /// </summary>
        public static string _pathToFileConfig = null;
        /// <summary>
        /// Each PathFile* property appends a relative folder to this value without adding a
        /// separator, so any value returned here, including one assigned through the setter, needs
        /// a trailing backslash.
        /// </summary>
        public static string PathRootApplication
        {
            get
            {
                // The root depends on whether the calling thread has an ASP.NET request context,
                // so the same process can get different roots on request threads and on background
                // threads.
                if (HttpContext.Current != null)
                {
                    // The override wins. Otherwise "~" maps the application's virtual root to its
                    // physical folder.
                    return _pathToFileConfig ?? HttpContext.Current.Server.MapPath("~");
                }
                else
                {
                    // Used outside a request, for example by services, console hosts or threads
                    // with no HttpContext.
                    return AppDomain.CurrentDomain.BaseDirectory;
                }
            }
            set
            {
                _pathToFileConfig = value;
            }
        }
        /// <summary>
        /// Every read touches the disk. The folder is created when it is missing, so reading this
        /// property has a side effect and can throw when the root is not writable.
        /// </summary>
        public static string PathFileAdmin
        {
            get
            {
                string sPath = PathRootApplication + "ConfigSOLRITRA\\";
                // Directory.CreateDirectory also creates missing parent folders, and it returns
                // without error if the folder already exists.
                if (!Directory.Exists(sPath))
                    Directory.CreateDirectory(sPath);
                return sPath;
            }
        }
        /// <summary>
        /// Same create-on-read pattern as PathFileAdmin, one level deeper under the config folder.
        /// </summary>
        public static string PathFileAccounts
        {
            get
            {
                string sPath = PathRootApplication + "ConfigSOLRITRA\\Accounts\\";
                if (!Directory.Exists(sPath))
                    Directory.CreateDirectory(sPath);
                return sPath;
            }
        }
        /// <summary>
        /// Three levels below the config folder. A single CreateDirectory call builds any
        /// intermediate folders that are missing.
        /// </summary>
        public static string PathFileCertificates
        {
            get
            {
                string sPath = PathRootApplication + "ConfigSOLRITRA\\RockDBDiskCache\\Certs\\";
                if (!Directory.Exists(sPath))
                    Directory.CreateDirectory(sPath);
                return sPath;
            }
        }
        /// <summary>
        /// Nested under a Server subfolder, so it stays separate from the Accounts folder that
        /// PathFileAccounts returns.
        /// </summary>
        public static string PathFileAccountServer
        {
            get
            {
                string sPath = PathRootApplication + "ConfigSOLRITRA\\Server\\Accounts\\";
                if (!Directory.Exists(sPath))
                    Directory.CreateDirectory(sPath);
                return sPath;
            }
        }
        /// <summary>
        /// Same create-on-read behaviour for the data files folder.
        /// </summary>
        public static string PathFileDataFiles
        {
            get
            {
                string sPath = PathRootApplication + "ConfigSOLRITRA\\DataFiles\\";
                if (!Directory.Exists(sPath))
                    Directory.CreateDirectory(sPath);
                return sPath;
            }
        }

        #endregion
        /// <summary>
        /// Groups the two connection type names as string constants, so callers can compare against
        /// a single spelling.
        /// </summary>
        public class ConnectionType
        {
            public const string MySqlServer = "MySqlServer";
            public const string SqlServer = "SqlServer";
        }
        /// <summary>
        /// Default XPath matching row elements under root/data_list. It has the form that
        /// _createListObject expects for its rootName argument.
        /// </summary>
        public static string _pathRootXml = "root/data_list/row";
        /// <summary>
        /// Parsing tries the US culture first. Decimals then fall back to the VN culture and floats
        /// to the FR culture.
        /// </summary>
        public static CultureInfo _oCurrentCultureUS = CultureInfo.CreateSpecificCulture("en-US");
        public static CultureInfo _oCurrentCultureFR = CultureInfo.CreateSpecificCulture("fr-FR");
        public static CultureInfo _oCurrentCultureVN = CultureInfo.CreateSpecificCulture("vi-VN");
        /// <summary>
        /// Float permits whitespace, a leading sign, a decimal point and an exponent, but no
        /// thousands separators. A grouped value such as "1,234.5" therefore never parses in
        /// _convertStringToFloat.
        /// </summary>
        public static NumberStyles _oNumberStyles = NumberStyles.Float;
        /// <summary>
        /// Captured once, when the type is initialised, from the UI culture of the first thread
        /// that touches Publib. Later culture changes do not reach _convertStringToFloat, whereas
        /// DateSeparator is read fresh on every call.
        /// </summary>
        public static string _strNumberDecimalSeparator = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
        /// <summary>
        /// The "Global\" prefix places the mutex name in the machine-wide namespace, so processes
        /// in different sessions share it.
        /// </summary>
        public static string MutexRockDB = "Global\\signSolritra_RocksDb_Mutex";
        public static string ERROR = "ERRORAPI";
        public static string Aut_PDF = "Aut_PDF";
        public static string Aut_PDF_Diff_Co = "Aut_PDF_Diff_Co";
        public static string Aut_XML = "Aut_XML";
        public static string Aut_OFFICES = "Aut_OFFICES";
        /// <summary>
        /// Two key lists declared in one statement. jsonLogin lists login response fields and
        /// jsonContentFile lists per-file signing fields.
        /// </summary>
        public static string[] jsonLogin = { "device_id", "access_token", "refresh_token", "expires_in", "certificates", "multiSign", "expired_date", "request_id", "phone", "email", "DeviceStatus", "private_key", "pin_authentication", "enable_biometric", "listCerts" }, jsonContentFile = { "hash", "content_file_temp", "signature", "file_name", "idType", "xadesId", "extension" };
        public static string userNameDss = "sign_service_user";
        /// <summary>
        /// Returns an empty string for null. Otherwise it returns the trimmed ToString text with
        /// the "&amp;#x2D;" entity turned into "-". For example "  12&amp;#x2D;34 " becomes
        /// "12-34". Most callers in this class compare the result with "" to test for blank input.
        /// </summary>
        public static string _getValueToString(object input)
        {
            try
            {
                string _result = "";
                if (input == null)
                    return string.Empty;
                _result = input.ToString().Trim();
                _result = _result.Replace("&#x2D;", "-");
                return _result;
            }
            catch
            {
                // Reached only when the object's ToString throws.
                return string.Empty;
            }
        }
        /// <summary>
        /// Encodes the UTF-8 bytes, so non-ASCII text round-trips through _base64Decode. A null
        /// argument throws from GetBytes.
        /// </summary>
        public static string _base64Encode(string str)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        }
        public static string _base64Decode(string str)
        {
            // Input that is not valid base64 throws FormatException, which this method does not
            // catch.
            byte[] _bytes = Convert.FromBase64String(str);
            return Encoding.UTF8.GetString(_bytes);
        }

        /// <summary>
        /// Builds one T per node that XPath rootName matches, copying the text of each child
        /// element into the writable property with the same name. _obj is used only for property
        /// discovery and is replaced for every row. T needs a public parameterless constructor.
        /// Blank XML gives null, no matching node gives an empty list, and malformed XML throws
        /// from LoadXml.
        /// </summary>
        public static List<T> _createListObject<T>(string XMLString, T _obj, string rootName)
        {
            // The test trims first, so whitespace-only input counts as blank and returns null.
            if (_getValueToString(XMLString) != "")
            {
                XmlDocument _xml = new XmlDocument();
                // The order matters. The two custom tokens are first turned back into an
                // apostrophe and "&". _replaceBadChar then escapes every "&", including the ones
                // just produced, so LoadXml does not reject bare ampersands.
                XMLString = _replaceBadChar(_decryptSpecialChar(XMLString));
                _xml.LoadXml(XMLString);
                // SelectNodes takes a relative XPath from the document node, for example
                // "root/data_list/row" from _pathRootXml.
                XmlNodeList _oNode = _xml.SelectNodes(rootName);
                List<T> _oResult = new List<T>();
                if (_oNode != null)
                    if (_oNode.Count > 0)
                    {
                        for (int i = 0, _loopTo = _oNode.Count - 1; i <= _loopTo; i++)
                        {
                            XmlNodeList _oItem = _oNode[i].ChildNodes;
                            // On the first row this reads the runtime type of the caller's _obj,
                            // which must therefore be non-null. From then on _obj holds a fresh T.
                            PropertyInfo[] props = _obj.GetType().GetProperties();
                            // A new instance per row keeps the rows from sharing one object in the
                            // result list.
                            _obj = (T)Activator.CreateInstance(typeof(T), new object[] { });
                            for (int i2 = 0, _loopTo1 = props.Length - 1; i2 <= _loopTo1; i2++)
                            {
                                // Read-only properties are skipped, so computed properties never
                                // take part in the name matching.
                                if (props[i2].CanWrite)
                                {
                                    int _length_item = _oItem.Count;
                                    int curent_item = 0;
                                    // Scans every child node, text and whitespace nodes included.
                                    // Only element names can match a property name.
                                    foreach (XmlNode _oChild in _oItem)
                                    {
                                        curent_item += 1;
                                        // Names are compared with ordinal, case-sensitive
                                        // equality. A child named "code" never fills a property
                                        // named "Code".
                                        if (props[i2].Name == _oChild.Name & curent_item <= _length_item)
                                        {
                                            // The switch uses the CLR short type name. Every
                                            // Nullable<T> reports "Nullable`1" and goes to the
                                            // integer branch. An int? gets the parsed number,
                                            // while for other nullable types SetValue rejects the
                                            // boxed int and the empty catch leaves the property
                                            // null.
                                            switch (props[i2].PropertyType.Name ?? "")
                                            {
                                                case "String":
                                                    {
                                                        try
                                                        {
                                                            // Text values are trimmed and then have the listed
                                                            // hex entities turned back into characters by
                                                            // _replaceBadXML.
                                                            props[i2].SetValue(_obj, _replaceBadXML(_getValueToString(_oChild.InnerText)), null);
                                                            break;
                                                        }
                                                        catch
                                                        {
                                                        }

                                                        break;
                                                    }

                                                case "Boolean":
                                                    {
                                                        try
                                                        {
                                                            // True for "1" and for "true" in any letter case.
                                                            // Any other text, for example "0", "yes" or "",
                                                            // gives false.
                                                            props[i2].SetValue(_obj, _attemptConvertBool(_oChild.InnerText), null);
                                                            break;
                                                        }
                                                        catch
                                                        {
                                                        }

                                                        break;
                                                    }

                                                case "Single":
                                                    {
                                                        try
                                                        {
                                                            // Dots and commas are both treated as the decimal
                                                            // mark, so "1,5" and "1.5" give the same float.
                                                            props[i2].SetValue(_obj, _attemptConvertFloat(_oChild.InnerText), null);
                                                            break;
                                                        }
                                                        catch
                                                        {
                                                        }

                                                        break;
                                                    }

                                                case "Decimal":
                                                    {
                                                        try
                                                        {
                                                            // Tries the US culture first and then the VN
                                                            // culture. Text that neither accepts leaves zero.
                                                            props[i2].SetValue(_obj, _attemptConvertDecimal(_oChild.InnerText), null);
                                                            break;
                                                        }
                                                        catch
                                                        {
                                                        }

                                                        break;
                                                    }

                                                case "Nullable`1":
                                                case "Int32":
                                                    {
                                                        try
                                                        {
                                                            // Parses as a decimal and truncates toward zero, so
                                                            // "7.9" yields 7 where "." is the current culture's
                                                            // decimal mark.
                                                            props[i2].SetValue(_obj, _attemptConvertInt(_oChild.InnerText), null);
                                                            break;
                                                        }
                                                        catch
                                                        {
                                                        }

                                                        break;
                                                    }

                                                case "DateTime":
                                                    {
                                                        try
                                                        {
                                                            // Exactly ten characters after trimming means a
                                                            // day-month-year value. Convert_DDMMYYY never throws
                                                            // and gives MinValue when parsing fails. Any other
                                                            // length goes to Convert.ToDateTime with the current
                                                            // culture, and if that throws the catch leaves the
                                                            // property at its default.
                                                            if (_getValueToString(_oChild.InnerText).Length == 10)
                                                            {
                                                                props[i2].SetValue(_obj, Convert_DDMMYYY(_getValueToString(_oChild.InnerText)), null);
                                                            }
                                                            else
                                                            {
                                                                props[i2].SetValue(_obj, Convert.ToDateTime(_getValueToString(_oChild.InnerText)), null);
                                                            }
                                                            break;
                                                        }
                                                        catch
                                                        {
                                                        }

                                                        break;
                                                    }

                                                default:
                                                    {
                                                        try
                                                        {
                                                            // Covers types that are not listed, such as long,
                                                            // double or enums. Assigning "" succeeds only for a
                                                            // property that can hold a string, such as one typed
                                                            // object. Otherwise SetValue throws and the property
                                                            // keeps its default.
                                                            props[i2].SetValue(_obj, "", null);
                                                            break;
                                                        }
                                                        catch
                                                        {
                                                        }

                                                        break;
                                                    }
                                            }

                                            // Stops at the first child whose name matches, so with
                                            // duplicate element names only the first one is used.
                                            break;
                                        }

                                        if (curent_item > _length_item)
                                            break;
                                    }
                                }
                            }

                            // A row is added even when no child matched, in which case every
                            // property keeps its default.
                            _oResult.Add(_obj);
                        }

                        return _oResult;
                    }

                // Reached when XPath matched no node, so the caller gets an empty list, not null.
                return _oResult;
            }

            // Null here, unlike the empty list above, tells the caller that the XML text itself
            // was blank.
            return null;
        }

        /// <summary>
        /// Chuyển các thực thể XML => ký tự thường
        /// </summary>
        public static string _replaceBadXML(string spString)
        {
            // The replacements run left to right. Because "&amp;" becomes "&" before the later
            // entities are replaced, a double-escaped "&amp;#x3C;" collapses first to "&#x3C;" and
            // then to "<". Only these exact uppercase hex spellings are recognised, and named
            // entities other than "&amp;" stay as they are.
            return spString.Replace("&#x3B;", ";").Replace("&#x26;", "&").Replace("&amp;", "&").Replace("&#x22;", "\"").Replace("&#x27;", "'").Replace("&#x2F;", "/").Replace("&#x3C;", "<").Replace("&#x3E;", ">").Replace("&#x5C;", @"\").Replace("&#x2D;", "-");
        }
        /// <summary>
        /// Null input throws. In _createListObject it always receives the non-null result of
        /// _decryptSpecialChar.
        /// </summary>
        public static string _replaceBadChar(string spString)
        {
            // The order of the three replacements matters. The null entity "&#x0;" is dropped
            // before any "&" is escaped. An already double-escaped "&amp;#x26;" is then collapsed
            // to "&", and every "&" is escaped as "&#x26;", so XmlDocument.LoadXml accepts bare
            // ampersands. For example, "A&B" becomes "A&#x26;B", and "A&amp;#x26;B" also becomes
            // "A&#x26;B".
            return spString.Replace("&#x0;", "").Replace("&amp;#x26;", "&").Replace("&", "&#x26;");
        }

        /// <summary>
        /// Giải mã các ký tự đặc biệt
        /// </summary>
        public static string _decryptSpecialChar(object s)
        {
            // Turns two fixed token strings back into an apostrophe and an ampersand. Null input
            // makes ToString throw, and the catch returns an empty string.
            try
            {
                s = s.ToString().Replace("D3k6CcM66aE=", "'");
                s = s.ToString().Replace("+YtkK0maIk4=", "&");
                return s.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Only "1", and text that bool.TryParse reads as true, return true. The "1" comparison
        /// does not trim, so " 1" returns false, while TryParse itself ignores surrounding
        /// whitespace.
        /// </summary>
        public static bool _attemptConvertBool(object value)
        {
            try
            {
                if (value == null)
                    return false;
                {
                    var withBlock = value.ToString();
                    bool _result;
                    // bool.TryParse accepts "true" and "false" in any letter case, so "TRUE"
                    // returns true and "False" returns false.
                    return withBlock == "1" || bool.TryParse(value.ToString(), out _result) && _result;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Also accepts non-string values through IConvertible, for example a boxed int. A value
        /// that cannot be converted under either culture, or one that is null, returns zero.
        /// </summary>
        public static decimal _attemptConvertDecimal(object value)
        {
            try
            {
                if (value != null)
                {
                    try
                    {
                        decimal _decimalValue = default;
                        try
                        {
                            // Convert.ToDecimal applies NumberStyles.Number, which allows a group
                            // separator before the decimal point. "1,234.5" gives 1234.5 under the
                            // US culture, but "1.234,5" fails there because of the comma after the
                            // point, and the VN fallback then reads it as 1234.5.
                            _decimalValue = Convert.ToDecimal(value, _oCurrentCultureUS);
                        }
                        catch
                        {
                            try
                            {
                                _decimalValue = Convert.ToDecimal(value, _oCurrentCultureVN);
                            }
                            catch
                            {
                                return decimal.Zero;
                            }
                        }

                        return _decimalValue;
                    }
                    catch
                    {
                        return decimal.Zero;
                    }
                }

                return decimal.Zero;
            }
            catch
            {
                return decimal.Zero;
            }
        }
        /// <summary>
        /// Null returns zero. Any other value is turned into text and parsed by
        /// _convertStringToFloat.
        /// </summary>
        public static float _attemptConvertFloat(object value)
        {
            try
            {
                if (value != null)
                {
                    return _convertStringToFloat(value.ToString());
                }
                else
                    return 0f;
            }
            catch
            {
                return 0f;
            }
        }
        /// <summary>
        /// decimal.TryParse uses the current culture, and ToInt32 truncates toward zero. A value
        /// outside the Int32 range makes ToInt32 throw OverflowException, and the catch returns 0.
        /// </summary>
        public static int _attemptConvertInt(object value)
        {
            try
            {
                if (value != null)
                {
                    if (decimal.TryParse(value.ToString(), out var _decimalValue))
                        return decimal.ToInt32(_decimalValue);
                }
            }
            catch
            {
                return 0;
            }

            return 0;
        }
        /// <summary>
        /// Accepts integer text only, parsed with the current culture, so "12.0" or "1e3" return 0,
        /// as does null.
        /// </summary>
        public static long _attemptConvertLong(object value)
        {
            if (value == null)
                return 0L;
            {
                try
                {
                    if (long.TryParse(value.ToString(), out var _result))
                        return _result;
                }
                catch
                {
                    return 0L;
                }

                return 0L;
            }
        }
        /// <summary>
        /// Both "." and "," become the startup decimal separator, and the text is parsed as US and
        /// then as FR. With "," as that separator, "1.5" becomes "1,5", fails as US and parses as
        /// FR to 1.5. With "." it becomes "1.5" and parses as US.
        /// </summary>
        public static float _convertStringToFloat(string _strInput)
        {
            // Empty text gives 0. Null text throws at Length, and _attemptConvertFloat catches
            // that.
            if (_strInput.Length == 0)
            {
                _strInput = "0";
            }

            _strInput = _strInput.Replace(".", _strNumberDecimalSeparator);
            _strInput = _strInput.Replace(",", _strNumberDecimalSeparator);
            float _floatResult = 0f;
            if (!float.TryParse(_strInput, _oNumberStyles, _oCurrentCultureUS, out _floatResult))
            {
                // When both cultures fail, TryParse leaves zero in _floatResult, so the method
                // returns 0.
                float.TryParse(_strInput, _oNumberStyles, _oCurrentCultureFR, out _floatResult);
            }

            return _floatResult;
        }
        /// <summary>
        /// Formats the date as day, month and year and parses it back, which yields the same
        /// calendar day at midnight. The "/" in the format string stands for the current culture's
        /// separator, and _convertDateSeparator then aligns it with DateSeparator.
        /// </summary>
        public static DateTime Convert_DDMMYYY(DateTime _dteInput)
        {
            try
            {
                DateTime.TryParseExact(_convertDateSeparator(_dteInput.ToString("dd/MM/yyyy")), DateSeparator_ddMMyyyy, null, DateTimeStyles.None, out var _dteResult);
                // TryParseExact sets _dteResult to DateTime.MinValue when parsing fails, so a
                // failure shows up as MinValue, not as an exception.
                return _dteResult;
            }
            catch
            {
                return DateTime.MinValue;
            }
        }
        /// <summary>
        /// Convert Value to List object
        /// </summary>
        public static List<T> _convertDataTableToList<T>(System.Data.DataTable dt, T objT)
        {
            var columnNames = dt.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName).ToList();
            // Properties are filtered once, before the rows are read, so every row only visits
            // properties that have a matching column.
            var properties = typeof(T).GetProperties().Where(p => columnNames.Contains(p.Name) && p.CanWrite).ToList();
            // ToList runs the lambda straight away, so every conversion error has been caught
            // before the method returns.
            return dt.AsEnumerable().Select(row =>
            {
                objT = Activator.CreateInstance<T>();
                foreach (var pro in properties)
                {
                    if (columnNames.Contains(pro.Name))
                    {
                        try
                        {
                            var _propertyInfo = objT.GetType().GetProperty(pro.Name);
                            // DBNull.ToString returns "", so a null cell reaches the switch as a
                            // blank value.
                            var _value = row[pro.Name].ToString();
                            {
                                var withBlock = _propertyInfo;
                                switch (withBlock.PropertyType.Name ?? "")
                                {
                                    case "String":
                                        {
                                            try
                                            {
                                                withBlock.SetValue(objT, _getValueToString(_value), null);
                                            }
                                            catch
                                            {
                                            }

                                            break;
                                        }

                                    case "Boolean":
                                        {
                                            try
                                            {
                                                // A trimmed "X" in either letter case means true,
                                                // and blank means false. Any other text goes through
                                                // _attemptConvertBool.
                                                if (_value.Trim().ToUpper() == "X")
                                                {
                                                    withBlock.SetValue(objT, true, null);
                                                }
                                                else if (_value.Trim().Length == 0)
                                                {
                                                    withBlock.SetValue(objT, false, null);
                                                }
                                                else
                                                {
                                                    withBlock.SetValue(objT, _attemptConvertBool(_value), null);
                                                }
                                            }
                                            catch
                                            {
                                            }

                                            break;
                                        }

                                    case "Single":
                                        {
                                            try
                                            {
                                                withBlock.SetValue(objT, _attemptConvertFloat(_value), null);
                                            }
                                            catch
                                            {
                                            }

                                            break;
                                        }

                                    case "Decimal":
                                        {
                                            try
                                            {
                                                // Every "." and "," is removed before parsing, so
                                                // grouped amounts such as "1.234.000" or "1,234,000"
                                                // both give 1234000.
                                                withBlock.SetValue(objT, _attemptConvertDecimal(_value.Replace(".", "").Replace(",", "")), null);
                                            }
                                            catch
                                            {
                                            }

                                            break;
                                        }

                                    case "Nullable`1":
                                    case "Int32":
                                        {
                                            try
                                            {
                                                // Uses the same separator stripping as the decimal
                                                // branch. _attemptConvertInt never throws, so the
                                                // fallbacks run only when SetValue rejects the boxed
                                                // int. For a decimal? property that happens at this
                                                // step, and the property is then filled at the
                                                // second attempt. A DateTime? property also fails
                                                // the second attempt and is filled at the third.
                                                withBlock.SetValue(objT, _attemptConvertInt(_value.Replace(".", "").Replace(",", "")), null);
                                            }
                                            catch
                                            {
                                                try
                                                {
                                                    withBlock.SetValue(objT, _attemptConvertDecimal(_value.Replace(".", "").Replace(",", "")), null);
                                                }
                                                catch
                                                {
                                                    try
                                                    {
                                                        // The date fallback reads the original text, not the
                                                        // stripped value, so the date separators are still
                                                        // present.
                                                        if (_getValueToString(_value).Length == 10)
                                                        {
                                                            withBlock.SetValue(objT, Convert_DDMMYYY(_getValueToString(_value)), null);
                                                        }
                                                        else
                                                        {
                                                            withBlock.SetValue(objT, Convert.ToDateTime(_getValueToString(_value)), null);
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }

                                            break;
                                        }

                                    case "DateTime":
                                        {
                                            try
                                            {
                                                // Same rule as the XML mapper: ten characters means
                                                // a day-month-year value, and any other length goes
                                                // to Convert.ToDateTime.
                                                if (_getValueToString(_value).Length == 10)
                                                {
                                                    withBlock.SetValue(objT, Convert_DDMMYYY(_getValueToString(_value)), null);
                                                }
                                                else
                                                {
                                                    withBlock.SetValue(objT, Convert.ToDateTime(_getValueToString(_value)), null);
                                                }
                                            }
                                            catch
                                            {
                                            }

                                            break;
                                        }

                                    default:
                                        {
                                            try
                                            {
                                                // A property of a type that is not listed keeps its
                                                // default unless it can hold a string.
                                                withBlock.SetValue(objT, "", null);
                                            }
                                            catch
                                            {
                                            }

                                            break;
                                        }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                return objT;
            }).ToList();
        }

        /// <summary>
        /// Chuyển ký tự '/' và '-' thành ký tự phân cách ngày tháng trong hệ thống (ví dụ tiếng Anh là '/' , Pháp là '-')
        /// </summary>
        public static string _convertDateSeparator(string sInput)
        {
            string separator = DateSeparator;
            // Because of the length test, a dot inside a longer value, such as one in fractional
            // seconds, is kept.
            if (_getValueToString(sInput).Length == 10)
            {
                sInput = sInput.Replace("-", separator);
                sInput = sInput.Replace("/", separator);
                sInput = sInput.Replace(".", separator);
            }
            else
            {
                sInput = sInput.Replace("-", separator);
                sInput = sInput.Replace("/", separator);
            }

            sInput = sInput.Replace(" ", "");
            return sInput;
        }
        /// <summary>
        /// Định dạng ngày/tháng/năm phù hợp ngôn ngữ máy tính
        /// </summary>
        public static string DateSeparator_ddMMyyyy
        {
            get
            {
                return "dd" + DateSeparator + "MM" + DateSeparator + "yyyy";
            }
        }
        /// <summary>
        /// Needs two-digit day and month and a four-digit year once the separators have been
        /// normalised. A value with one-digit parts, or one of any other length, returns
        /// DateTime.MinValue.
        /// </summary>
        public static DateTime Convert_DDMMYYY(string _dteInput)
        {
            try
            {
                _dteInput = _convertDateSeparator(_dteInput);
                // A null provider means the current culture, whose separator has to match the one
                // from DateSeparator for the parse to succeed.
                if (DateTime.TryParseExact(_dteInput, DateSeparator_ddMMyyyy, null, System.Globalization.DateTimeStyles.None, out var dteResult))
                {
                    return dteResult;
                }
                else
                {
                    return DateTime.MinValue;
                }
            }
            catch
            {
                return DateTime.MinValue;
            }
        }
        /// <summary>
        /// Tries every pattern in formatTime with the invariant culture. If none matches,
        /// ten-character text is read as day-month-year, longer text goes to Convert.ToDateTime
        /// with the current culture, and shorter text returns MinValue. Any exception also returns
        /// MinValue.
        /// </summary>
        public static DateTime _convertToDataTime(string _dteInput)
        {
            try
            {
                // The initial DateTime.Now never survives. Every branch that continues either
                // overwrites it or returns.
                DateTime _dtpResult = DateTime.Now;
                bool check_Contime = false;
                try
                {
                    // With the invariant culture, "/" in a pattern means a literal slash and "tt"
                    // matches AM or PM. Patterns with "zzz" turn the parsed offset into local
                    // time.
                    check_Contime = DateTime.TryParseExact(_dteInput, formatTime, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _dtpResult);
                }
                catch
                {
                    check_Contime = false;
                }

                if (check_Contime == false)
                {
                    if (_getValueToString(_dteInput).Length == 10)
                    {
                        // A ten-character value that matches no pattern is read through the
                        // culture-separator path, so "dd-MM-yyyy" and "dd.MM.yyyy" are accepted as
                        // well.
                        _dtpResult = _convertToDataTime(_getValueToString(_dteInput), "ddMMyyyy");
                    }
                    else if (_getValueToString(_dteInput).Length > 10)
                    {
                        _dtpResult = Convert.ToDateTime(_dteInput);
                    }
                    else
                    {
                        return DateTime.MinValue;
                    }
                }

                return _dtpResult;
            }
            catch
            {
                return DateTime.MinValue;
            }
        }
        /// <summary>
        /// The value of _type chooses one exact pattern. The first three patterns use the culture
        /// separator and the rest are digit-only patterns. Separators are normalised and spaces
        /// removed before any pattern is tried, so digit-only input must not contain separators.
        /// </summary>
        public static DateTime _convertToDataTime(string _strInput, string _type)
        {
            try
            {
                _strInput = _convertDateSeparator(_strInput);
                // An unknown _type matches no case, so this DateTime.Now is what the method
                // returns. Any known _type sets outDate, and a failed parse sets it to MinValue.
                DateTime outDate = DateTime.Now;
                {
                    var withBlock = _type;
                    switch (withBlock ?? "")
                    {
                        case "ddMMyyyy":
                            {
                                DateTime.TryParseExact(_strInput, DateSeparator_ddMMyyyy, null, DateTimeStyles.None, out outDate);
                                break;
                            }

                        case "MMyyyy":
                            {
                                DateTime.TryParseExact(_strInput, DateSeparator_MMyyyy, null, DateTimeStyles.None, out outDate);
                                break;
                            }

                        case "yyyy":
                            {
                                DateTime.TryParseExact(_strInput, DateSeparator_yyyy, null, DateTimeStyles.None, out outDate);
                                break;
                            }

                        case "yyyyMMdd":
                            {
                                DateTime.TryParseExact(_strInput, "yyyyMMdd", null, DateTimeStyles.None, out outDate);
                                break;
                            }

                        case "yyyyMM":
                            {
                                DateTime.TryParseExact(_strInput, "yyyyMM", null, DateTimeStyles.None, out outDate);
                                break;
                            }

                        case "yyyyMM00":
                            {
                                // The "00" in this pattern is literal text, so an eight-digit
                                // value ending in 00 parses to the first day of that month.
                                DateTime.TryParseExact(_strInput, "yyyyMM00", null, DateTimeStyles.None, out outDate);
                                break;
                            }

                        case "yyyy0000":
                            {
                                // Likewise, this pattern accepts a four-digit year followed by
                                // "0000" and gives the first day of that year.
                                DateTime.TryParseExact(_strInput, "yyyy0000", null, DateTimeStyles.None, out outDate);
                                break;
                            }
                    }
                }

                return outDate;
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Extracts a value from a certificate subject string by label. After the first occurrence
        /// of the label it takes the text up to the first space and strips ".", "," and ";". For
        /// example "UID=MST:12345, CN=Name" with typeInfo "MST" yields "12345". An unknown
        /// typeInfo, a missing label or a null subject yields "".
        /// </summary>
        public static string thong_tin_chung_thu(string _strSubject, string typeInfo)
        {
            try
            {
                string results = "";
                switch (typeInfo ?? "")
                {
                    case "MST":
                        {
                            string[] _split;
                            // Regex.Split never returns null. A length of 1 means the label is
                            // absent, and only then is the next label tried.
                            _split = Regex.Split(_strSubject, @"MST:");
                            if (_split is null || _split.Length == 1)
                            {
                                _split = Regex.Split(_strSubject, @"MNS:");
                            }

                            if (_split is null || _split.Length == 1)
                            {
                                _split = Regex.Split(_strSubject, @"CMT:");
                            }

                            if (_split is null || _split.Length == 1)
                            {
                                _split = Regex.Split(_strSubject, @"CMND:");
                            }

                            if (_split is null || _split.Length == 1)
                            {
                                // "SQĐ:" is tried before "QĐ:", and "CCCD:" before "CC:". A
                                // shorter label contained in a longer one would otherwise match
                                // first and split in the wrong place.
                                _split = Regex.Split(_strSubject, @"SQĐ:");
                            }

                            if (_split is null || _split.Length == 1)
                            {
                                _split = Regex.Split(_strSubject, @"QĐ:");
                            }

                            if (_split is null || _split.Length == 1)
                            {
                                _split = Regex.Split(_strSubject, @"MDV:");
                            }

                            if (_split is null || _split.Length == 1)
                            {
                                _split = Regex.Split(_strSubject, @"CCCD:");
                            }

                            if (_split is null || _split.Length == 1)
                            {
                                _split = Regex.Split(_strSubject, @"HC:");
                            }

                            if (_split is null || _split.Length == 1)
                            {
                                _split = Regex.Split(_strSubject, @"CC:");
                            }

                            if (_split is null || _split.Length == 1)
                            {
                                _split = Regex.Split(_strSubject, @"BHXH:");
                            }

                            if (_split != null && _split.Length > 1)
                            {
                                // Splits on single spaces after trimming, so the value ends at the
                                // first space and any trailing comma is stripped below.
                                string[] _split_items = Regex.Split(_split[1].Trim(), " ");
                                if (_split_items != null && _split_items.Length > 0)
                                {
                                    results = _split_items[0].Trim();
                                    results = results.Replace(".", "");
                                    results = results.Replace(",", "");
                                    results = results.Replace(";", "");
                                    results = results.Replace(" ", "");
                                    break;
                                }
                                else
                                {
                                    results = "";
                                    break;
                                }
                            }
                            else
                            {
                                results = "";
                                break;
                            }
                        }

                    // Looks only for the "CMND:" label. The "MST" case also reaches this label,
                    // but only when no earlier label in its list is present.
                    case "CMND":
                        {
                            string[] _split_CMND;
                            _split_CMND = Regex.Split(_strSubject, @"CMND:");
                            if (_split_CMND != null && _split_CMND.Length > 1)
                            {
                                string[] _split_CMND_items = Regex.Split(_split_CMND[1].Trim(), " ");
                                if (_split_CMND_items != null && _split_CMND_items.Length > 0)
                                {
                                    results = _split_CMND_items[0].Trim();
                                    results = results.Replace(".", "");
                                    results = results.Replace(",", "");
                                    results = results.Replace(";", "");
                                    results = results.Replace(" ", "");
                                    break;
                                }
                                else
                                {
                                    results = "";
                                    break;
                                }
                            }
                            else
                            {
                                results = "";
                                break;
                            }
                        }

                    case "CCCD":
                        {
                            string[] _split_CCCD;
                            _split_CCCD = Regex.Split(_strSubject, @"CCCD:");
                            if (_split_CCCD != null && _split_CCCD.Length > 1)
                            {
                                string[] _split_CCCD_items = Regex.Split(_split_CCCD[1].Trim(), " ");
                                if (_split_CCCD_items != null && _split_CCCD_items.Length > 0)
                                {
                                    results = _split_CCCD_items[0].Trim();
                                    results = results.Replace(".", "");
                                    results = results.Replace(",", "");
                                    results = results.Replace(";", "");
                                    results = results.Replace(" ", "");
                                    break;
                                }
                                else
                                {
                                    results = "";
                                    break;
                                }
                            }
                            else
                            {
                                results = "";
                                break;
                            }
                        }

                    // Takes the text after the first "CN=" up to the next comma. If "CN=" is
                    // absent, the value stays "".
                    case "FRIENDLY_NAME":
                        {
                            string[] _split_CN;
                            _split_CN = Regex.Split(_strSubject, @"CN=");
                            if (_split_CN != null && _split_CN.Length > 1)
                            {
                                string[] _split_CN_items = Regex.Split(_split_CN[1].Trim(), ",");
                                if (_split_CN_items != null && _split_CN_items.Length > 0)
                                {
                                    results = _split_CN_items[0].Trim();
                                }
                            }

                            break;
                        }

                    default:
                        {
                            results = "";
                            break;
                        }
                }

                return results;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Retries up to 10 times, 2 seconds apart, when the exception text contains that English
        /// sharing-violation phrase, so it can wait about 20 seconds. The check reads message text,
        /// so it applies only where the runtime reports that wording. Any other failure, or running
        /// out of retries, returns "".
        /// </summary>
        public static string readTextFile(string pathFile)
        {
            int _count = 0;
            string _data = "";
            try
            {
                while (true)
                {
                    _data = "";
                    try
                    {
                        _data = File.ReadAllText(pathFile);
                    }
                    catch (Exception _eX)
                    {
                        if (_eX.ToString().Contains("because it is being used by another process"))
                        {
                            if (_count < 10)
                            {
                                _count += 1;
                                System.Threading.Thread.Sleep(2000);
                                continue;
                            }
                        }
                    }

                    break;
                }
            }
            catch (Exception)
            {
            }

            return _data;
        }

        /// <summary>
        /// Reads "H:M:S" and allows hours beyond 23, so "36:15:00" becomes 1 day, 12 hours and 15
        /// minutes. Fewer than three parts, non-numeric parts or a total outside the TimeSpan range
        /// throw, because nothing here catches.
        /// </summary>
        public static TimeSpan ParseLargeTimeSpan(string timeString)
        {
            string[] parts = timeString.Split(':');
            int hours = int.Parse(parts[0]);
            int minutes = int.Parse(parts[1]);
            int seconds = int.Parse(parts[2]);
            return new TimeSpan(hours, minutes, seconds);
        }

        /// <summary>
        /// Copies the certificate's serial number, issuer, name, validity dates, identifier and
        /// base64 DER content into an objChungThu and builds a display label. Any exception, for
        /// example from a null certificate, returns null rather than a partly filled object.
        /// </summary>
        public static objChungThu layThongTinChungThu(X509Certificate2 cert)
        {
            objChungThu cn = new objChungThu();
            try
            {
                string _MST, _CMND_My, _CCCD, _Friendlyname, _Subject, _cert_content;
                string _SerialNumber, _DateFrom, _DateTo;
                string name_display = "";
                _MST = "";
                _CMND_My = "";
                _CCCD = "";
                _Friendlyname = "";
                _Subject = "";
                _SerialNumber = "";
                _cert_content = "";
                _DateFrom = "";
                _DateTo = "";
                _Friendlyname = cert.FriendlyName;
                _Subject = cert.Subject.Trim();
                try
                {
                    // KeyInfoX509Data writes the certificate as base64 DER into an X509Certificate
                    // element, and that text is read back. If this fails, CertContent stays "".
                    KeyInfo _keyInfo = new KeyInfo();
                    KeyInfoX509Data _info_certification = new KeyInfoX509Data(cert);

                    // get the certification
                    _keyInfo.AddClause(_info_certification);
                    // get the content of the certification
                    XmlNodeList _cCertificationContent = _keyInfo.GetXml().GetElementsByTagName("X509Certificate");
                    if (_cCertificationContent.Count > 0)
                    {
                        _cert_content = _cCertificationContent[0].InnerXml;
                    }
                }
                catch (Exception)
                {
                }

                // The "MST" lookup already walks through the CMND and CCCD labels as well. The
                // later fallbacks matter only when a label earlier in that list is present with an
                // empty value.
                _MST = thong_tin_chung_thu(_Subject, "MST");
                _CMND_My = thong_tin_chung_thu(_Subject, "CMND");
                _CCCD = thong_tin_chung_thu(_Subject, "CCCD");
                // The subject's CN is used only when the certificate store gave no friendly name.
                if ((_Friendlyname ?? "") == "")
                {
                    _Friendlyname = thong_tin_chung_thu(_Subject, "FRIENDLY_NAME");
                }

                // X509Certificate2 reports NotBefore and NotAfter in local time, so the strings
                // built below show local clock time.
                var date_from = cert.NotBefore;
                var date_to = cert.NotAfter;
                string Day_From = "";
                string Day_To = "";
                string Month = "";
                string Year = "";
                // The manual zero-padding produces "yyyy-MM-dd HH:mm:ss" on a 24-hour clock for
                // both validity bounds, whatever the current culture.
                _DateFrom = date_from.Year.ToString();
                Day_From = (date_from.Day < 10 ? "0" : "") + date_from.Day.ToString();
                Month = (date_from.Month < 10 ? "0" : "") + date_from.Month.ToString();
                _DateFrom = _DateFrom + "-" + Month;
                _DateFrom = _DateFrom + "-" + Day_From;
                _DateFrom = _DateFrom + " " + (date_from.Hour < 10 ? "0" : "") + date_from.Hour.ToString();
                _DateFrom = _DateFrom + ":" + (date_from.Minute < 10 ? "0" : "") + date_from.Minute.ToString();
                _DateFrom = _DateFrom + ":" + (date_from.Second < 10 ? "0" : "") + date_from.Second.ToString();
                _DateTo = date_to.Year.ToString();
                Day_To = (date_to.Day < 10 ? "0" : "") + date_to.Day.ToString();
                Month = (date_to.Month < 10 ? "0" : "") + date_to.Month.ToString();
                _DateTo = _DateTo + "-" + Month;
                _DateTo = _DateTo + "-" + Day_To;
                _DateTo = _DateTo + " " + (date_to.Hour < 10 ? "0" : "") + date_to.Hour.ToString();
                _DateTo = _DateTo + ":" + (date_to.Minute < 10 ? "0" : "") + date_to.Minute.ToString();
                _DateTo = _DateTo + ":" + (date_to.Second < 10 ? "0" : "") + date_to.Second.ToString();
                // The display date always uses "/" as "dd/MM/yyyy", independent of the culture.
                string _DateTo_display = (date_to.Day < 10 ? "0" : "") + date_to.Day.ToString();
                _DateTo_display = _DateTo_display + "/" + (date_to.Month < 10 ? "0" : "") + date_to.Month.ToString();
                _DateTo_display = _DateTo_display + "/" + date_to.Year.ToString();
                cn.SerialNumber = cert.SerialNumber;
                cn.Issuer = cert.Issuer;
                cn.FriendlyName = _Friendlyname;
                cn.DateFrom = _DateFrom;
                cn.DateTo = _DateTo;
                cn.MST = _MST;
                cn.Subject = _Subject;
                // The identifier falls back from tax code to CMND to CCCD, in that order.
                if ((_MST ?? "") == "")
                {
                    cn.MST = _CMND_My;
                    if ((_CMND_My ?? "") == "")
                    {
                        cn.MST = _CCCD;
                    }
                }

                cn.CertContent = _cert_content;
                // Non-blank parts are joined with " - ", giving for example "12345 - Name -
                // dd/MM/yyyy". The date is always present, so the label never ends with a dash.
                if (_getValueToString(cn.MST) != "")
                {
                    name_display = name_display + cn.MST + " - ";
                }

                if (_getValueToString(cn.FriendlyName) != "")
                {
                    name_display = name_display + cn.FriendlyName + " - ";
                }

                if (_getValueToString(_DateTo_display) != "")
                {
                    name_display += _DateTo_display;
                }

                cn.name_display = name_display;
            }
            catch
            {
                return null;
            }

            return cn;
        }
        /// <summary>
        /// Hashes the UTF-8 bytes and returns the 32-byte digest as 44 base64 characters. Null
        /// input throws.
        /// </summary>
        public static string ComputeSHA256Hash(string input)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(input);
                return Convert.ToBase64String((sha256.ComputeHash(bytes)));
            }
        }
        /// <summary>
        /// Same approach with MD5: a 16-byte digest as 24 base64 characters.
        /// </summary>
        public static string ComputeMD5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(input);
                return Convert.ToBase64String((md5.ComputeHash(bytes)));
            }
        }
        #region Date
        /// <summary>
        /// Read from CurrentUICulture on every call. Formatting and parsing with a null provider
        /// use CurrentCulture, so the date helpers line up only when both cultures share a
        /// separator.
        /// </summary>
        public static string DateSeparator
        {
            get
            {
                return System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.DateSeparator;
            }
        }
        /// <summary>
        /// Time first, then date, for example "HH:mm dd/MM/yyyy" where the separator is "/".
        /// </summary>
        public static string DateSeparator_HHmmddMMyyyy
        {
            get
            {
                return "HH:mm" + " " + "dd" + DateSeparator + "MM" + DateSeparator + "yyyy";
            }
        }
        /// <summary>
        /// Date first, then a 24-hour time, with the same culture separator.
        /// </summary>
        public static string DateSeparator_ddMMyyyyHHmm
        {
            get
            {
                return "dd" + DateSeparator + "MM" + DateSeparator + "yyyy" + " " + "HH:mm";
            }
        }
        /// <summary>
        /// Used by the "MMyyyy" case of _convertToDataTime, so a month and year parse to the first
        /// day of that month.
        /// </summary>
        public static string DateSeparator_MMyyyy
        {
            get
            {
                return "MM" + DateSeparator + "yyyy";
            }
        }
        /// <summary>
        /// Used by the "yyyy" case, which parses a bare year to the first of January.
        /// </summary>
        public static string DateSeparator_yyyy
        {
            get
            {
                return "yyyy";
            }
        }
        /// <summary>
        /// Patterns tried by _convertToDataTime with the invariant culture, where a match on any
        /// one of them is enough. "fff" requires exactly three fraction digits, and "hh" with "tt"
        /// means a 12-hour clock.
        /// </summary>
        public static string[] formatTime = { "MMM dd, yyyy hh:mm:ss tt", "MMM d, yyyy h:mm:ss tt", "yyyy-MM-dd HH:mm:ss", "dd-MM-yyyy HH:mm:ss", "HH:mm:ss dd/MM/yyyy", "dd/MM/yyyy HH:mm:ss tt", "dd/MM/yyyy HH:mm:ss", "MM/dd/yyyy hh:mm:ss tt", "dd/MM/yyyy", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ss.fffzzz" };
        #endregion
        #region Certs
        /// <summary>
        /// Returns base64 DER strings in a fixed order: every certificate in the PKCS#12 keystore
        /// in import order, then cert_root, then cert_ixvilia. A wrong password or invalid data
        /// throws CryptographicException from the constructor.
        /// </summary>
        public static List<string> GetCertsRootAndIxvilia(byte[] keystore, string password)
        {
            // Constructing this first validates the PKCS#12 data and password, with the key marked
            // exportable. A failure throws before the list is built.
            X509Certificate2 x509Certificate2 = new X509Certificate2(keystore, password, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
            X509Certificate2Collection collection = new X509Certificate2Collection();
            // Import adds every certificate in the PKCS#12 data to the collection. PersistKeySet
            // keeps imported private keys in the key store.
            collection.Import(keystore, password, X509KeyStorageFlags.PersistKeySet);

            // A fixed base64 DER certificate that goes last in the result. It is one unbroken
            // line, unlike the keystore entries.
            string cert_ixvilia = @"MIIGSDCCBDCgAwIBAgIRAN8yrS8FNfcAMsbPfMJfAKAwDQYJKoZIhvcNAQELBQAwgaMxCzAJBgNVBAYTAlZOMTMwMQYDVQQKDCpNaW5pc3RyeSBvZiBJbmZvcm1hdGlvbiBhbmQgQ29tbXVuaWNhdGlvbnMxPDA6BgNVBAsMM05hdGlvbmFsIENlbnRyZSBvZiBEaWdpdGFsIFNpZ25hdHVyZSBBdXRoZW50aWNhdGlvbjEhMB8GA1UEAwwYVmlldG5hbSBOYXRpb25hbCBSb290IENBMB4XDTE5MTIyMzEwMzQzNFoXDTI0MTIyMzEwMzQzNVowcDELMAkGA1UEBhMCVk4xDjAMBgNVBAgMBUhhbm9pMS8wLQYDVQQKDCZWaWV0bmFtIEVGWSBJbmZvcm1hdGljcyBUZWNobm9sb2d5IEpTQzEPMA0GA1UECwwGRUZZLUNBMQ8wDQYDVQQDDAZFRlktQ0EwggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQDjLZzzFNNXNXsNaYGV115slqcY7TWX8WMVbjojljFb1yF8wrcN0KmrB8uq2c1aEn+kALqm0jfw+yzjVw43KQkW2UfCkhm1emBXdWCG4QR+kzgyIotzLM1qPozoSTRfnVSeovcRrt8tTsUz/OMkVnAJTwBajb8NMHORabzEoJ1V0oCfiFUqYhVNcLTLKtL+5+/UN6sot0ItJgXLRNK1BJO5ltgQyC2KoYNm3wQnKhmU4zdxTm62XjMb/k+mXJzzobQ1hRb4fpz8S1usjfNY/3D61Vx7IAYjHHV1+0Qo++L/8/sYUVE/n/ncaEqADNtNy44WwMdBg88qbJcoz7d5AXBVAgMBAAGjggGnMIIBozBCBggrBgEFBQcBAQQ2MDQwMgYIKwYBBQUHMAKGJmh0dHBzOi8vcm9vdGNhLmdvdi52bi9jcnQvdm5yY2EyNTYucDdiMIHgBgNVHSMEgdgwgdWAFH7wh+2xuJ37CINvpBb98bisYpsBoYGppIGmMIGjMQswCQYDVQQGEwJWTjEzMDEGA1UECgwqTWluaXN0cnkgb2YgSW5mb3JtYXRpb24gYW5kIENvbW11bmljYXRpb25zMTwwOgYDVQQLDDNOYXRpb25hbCBDZW50cmUgb2YgRGlnaXRhbCBTaWduYXR1cmUgQXV0aGVudGljYXRpb24xITAfBgNVBAMMGFZpZXRuYW0gTmF0aW9uYWwgUm9vdCBDQYIRAJWSu4zurVokprj3HX0yO1owEgYDVR0TAQH/BAgwBgEB/wIBADA3BgNVHR8EMDAuMCygKqAohiZodHRwczovL3Jvb3RjYS5nb3Yudm4vY3JsL3ZucmNhMjU2LmNybDAOBgNVHQ8BAf8EBAMCAYYwHQYDVR0OBBYEFJVlwItZUKg3qP8cXaMuqISuD6gfMA0GCSqGSIb3DQEBCwUAA4ICAQAvxFdkDQ/IIsAlHInONoUtogrQoFTacvUAWgtT9RuqnKNtqyCeN8nXuK0Kf4ARm7VnfIJFVTGlgnoxZHG3q9u9OwmUehwn86DInvApFjmREymqypSZFjIge8RoJ3U76rtimzfp+N6xI9eAkEGCTeg2CrWysegxJrIqR3j6s9EvAyuz/MgIFT6fiXMF4geczzg7yDfPi0H+YXr+Pm4E+ptdDqvuaQLo8QPXWaf6qU41mb7Iv2+/dt5I5+Ni7IHBeuTIUPGFzNJfrOlj/fTIyZPpsFqgXLMgEtE8CC2eJEUnzApC95Cm9fbDsqnKtl7O24vGD8ukrOvcMKYrtD820b5KdJrp18B7umRO1qM/8MVfMfEwBQVHPRrPxTMHbNbczUODzGBCzv/+06vJeis7Dk18LEmWRTzlj2NFmJ434xXU7Hcn8m8QpLKxUosIXJVGpxRKCRlUjx4lPnla/x6bQCcyA780Jni6L48xVFcdTMcpXVo0PaVPOXm6q1M0x61VJ6DtB3tjH0c2k4kCCnAhkB7lt5QNN9nUgaBNhzm6AlF+SmpBAxK4BdmxOl7fRDBjwNYgRaVPTjxsE1uuZzzIy3v1ouZRWR0C2b9B1iqVs6r2REX4JOLdsJXO8fghOS7iQAoRJTfm0jCVNplLhsR3gj3ohURKQOiUKOob5+iXzbdp/g==";
            string cert_root = @"MIIG/DCCBOSgAwIBAgIRAJWSu4zurVokprj3HX0yO1owDQYJKoZIhvcNAQELBQAwgaMxCzAJBgNVBAYTAlZOMTMwMQYDVQQKDCpNaW5pc3RyeSBvZiBJbmZvcm1hdGlvbiBhbmQgQ29tbXVuaWNhdGlvbnMxPDA6BgNVBAsMM05hdGlvbmFsIENlbnRyZSBvZiBEaWdpdGFsIFNpZ25hdHVyZSBBdXRoZW50aWNhdGlvbjEhMB8GA1UEAwwYVmlldG5hbSBOYXRpb25hbCBSb290IENBMB4XDTE0MDQxNTE2MjkyMFoXDTM5MDQxNTE2MjkyMFowgaMxCzAJBgNVBAYTAlZOMTMwMQYDVQQKDCpNaW5pc3RyeSBvZiBJbmZvcm1hdGlvbiBhbmQgQ29tbXVuaWNhdGlvbnMxPDA6BgNVBAsMM05hdGlvbmFsIENlbnRyZSBvZiBEaWdpdGFsIFNpZ25hdHVyZSBBdXRoZW50aWNhdGlvbjEhMB8GA1UEAwwYVmlldG5hbSBOYXRpb25hbCBSb290IENBMIICIjANBgkqhkiG9w0BAQEFAAOCAg8AMIICCgKCAgEAuKxaewgw2XB6afUf4zeVThQDl/G9xj56UoT+8KbW7BeIjkUevwlUmK5/j4HQaIuNg7g9oiQaU2Gt7WM/fTR8p/PkQT7yzuY0uLzSxUO3d8LxBnFRhz/5Vnk6cfWcsZUwCEgU/LHrnVuRjIYsffdc3YDgUJkcbnnxRq6zTF9BG2xH3f3C68C4Y3yERae5MCukpNELXh6GctRR2FkShFeITzJUZSguCEJJAj5qYW3rakJud4XjFFVgMnl6+78PYxvlAA8oFQrUbAywWq6Lzn6zcpo+OZuWfF7NFVGEcAtDuN1oyvst+H68f6giZ4+dKI4dBcrFkYJ+ptf98+Dev/Ij6onjOLgVgE/6LwprDIVY7X0vdqGG7Nbh6gaeugCG5/mYtIVkHhwPK+KcTPETYZJDYxT3rUIahaYh1Qp+LfEDXTJI2XGKey9lBkmFgdGpZY65p3xvrYW+NHccbtPsR+swcuuGRV7UP/ndmRX08GiaMTfKrkR7V5RvferDiQ/vezfq2hDPHizFaqxtImTUu8wFvXGbo11hsrqLCaKQxZToonYp7ECVYFDueuL7E6Up4cXler1qLvp3w+QZVR4r58IKvxVrtHaRiZUsbDa335dAlWjgaJI8QWZ4HOHVZLQjrX+JkjDPJTMHNxuMEkElrCSF3rXqUKZ/JMvqKeY16jQDaH0CAwEAAaOCAScwggEjMA4GA1UdDwEB/wQEAwIBhjAPBgNVHRMBAf8EBTADAQH/MB0GA1UdDgQWBBR+8Iftsbid+wiDb6QW/fG4rGKbATCB4AYDVR0jBIHYMIHVgBR+8Iftsbid+wiDb6QW/fG4rGKbAaGBqaSBpjCBozELMAkGA1UEBhMCVk4xMzAxBgNVBAoMKk1pbmlzdHJ5IG9mIEluZm9ybWF0aW9uIGFuZCBDb21tdW5pY2F0aW9uczE8MDoGA1UECwwzTmF0aW9uYWwgQ2VudHJlIG9mIERpZ2l0YWwgU2lnbmF0dXJlIEF1dGhlbnRpY2F0aW9uMSEwHwYDVQQDDBhWaWV0bmFtIE5hdGlvbmFsIFJvb3QgQ0GCEQCVkruM7q1aJKa49x19MjtaMA0GCSqGSIb3DQEBCwUAA4ICAQBNNunXKvYvaxzgOPbKsmJLZ1gqHpJeHzT74IzBHDgp8bgbLDtqH+PZV+w7DwvfZD8xuFKQJz9v5TDpz/CYwrhA+BUsxyMbzS6Kv1lNa42Ja63BlEQ1AAVY+ZX3mFbVumOV43kLQgzQayYKPolq1o7Qxz3l2zgzhg4o436Vfek8Lrh/WcP5ezyC8Tt7VCaUOl/fuSaCPYvZbV7bZw/Eyj4xK1ud7Uq2Op54vSTegoh0+ZW28SQEgH49BjyjQTv56sTRolWZ4WxbHtbBJwTj7vliksebvvljoRYo9wg29AuY/Arw3NNhTyIbUFO75colaaF8i+5aAvmPQzfIk9m1bzK15VOk8t8QnV8i4I42jDLbVzbZFQZHbLL8gj+LTHVZc9sfKmfhkH2HDsngb6UvKDuWHB5+XQ5QoSiyGVJ0MeUYohPI6cghZXbIflHGyse9hbARM7Ubrisf/P//FDLlJ3UL7+aLIk9fw6n7Wy0WcgN+QxjfdxUM9VSCx705+uX/aN4y0g5LMNChDOzpBYUg6smm8A0W2LIAMw0Q9U9TLnHO8Ovw3ikuO5rfTSWwbYmyt15NsFp8LM/Q0Nu9QqaMNNy23YbQZZlfFormI9ioWEpjDbWqU9YyH6oHpGjsBbSoR4G0IUsfxaDdE3CXIx48pRolSddeayvR5sdOsNrhJOAFwg==";

            List<string> result = new List<string>();
            var certEnum = collection.GetEnumerator();
            while (certEnum.MoveNext())
            {
                var current = certEnum.Current;
                // Export with X509ContentType.Cert writes only the public certificate, without the
                // private key. InsertLineBreaks wraps the base64 text every 76 characters.
                string cert_base64 = Convert.ToBase64String(current.Export(X509ContentType.Cert), Base64FormattingOptions.InsertLineBreaks);
                result.Add(cert_base64);
            }
            result.Add(cert_root);
            result.Add(cert_ixvilia);
            return result;
        }
        /// <summary>
        /// Text that DateTime.TryParse accepts under the current culture is rewritten as 14 digits
        /// followed by "Z". Text it rejects is returned unchanged.
        /// </summary>
        public static string ConvertToZuluFormat(string dt)
        {
            string result = dt;
            try
            {
                if (DateTime.TryParse(dt, out var res))
                {
                    result = res.ToString("yyyyMMddHHmmss") + "Z";
                }
            }
            catch { }

            return result;
        }
        #endregion
    }
}
