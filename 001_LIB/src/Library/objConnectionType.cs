using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using MySql.Data.MySqlClient;

namespace LIB.Library
{
    /// <summary>
    /// Which database the application uses and how to reach it: ConnectionType (MySqlServer or
    /// SqlServer), ConnectionString (ADO) and ConnectionStringADO / ConnectionStringADOFile (EF
    /// entity strings). Read from the connection-type file, one root/data_list/row record.
    /// </summary>
    public class objConnectionType
    {
        public string ConnectionType { get; set; }
        public string ConnectionString { get; set; }
        public string ConnectionStringADO { get; set; }
        public string ConnectionStringADOFile { get; set; }
        public bool IsConnectionSuccess { get; set; }
        public DateTime DateCurent { get; set; }

        public objConnectionType()
        {
            DateCurent = DateTime.MinValue;
        }

        /// <summary>
        /// Reads the file (a relative name is looked up in Publib.PathFileAdmin) and tries the
        /// connection: IsConnectionSuccess tells whether it opened. A missing or unreadable file
        /// gives an empty object, which no model switch handles.
        /// </summary>
        public static objConnectionType _getConnectionType(string fileName)
        {
            objConnectionType _obj = new objConnectionType();
            try
            {
                string path = Path.IsPathRooted(vString._getValueToString(fileName)) ? fileName : Publib.PathFileAdmin + fileName;
                if (vString._getValueToString(fileName) == "" || !File.Exists(path))
                    return _obj;
                List<objConnectionType> lst = Xml._createListObject<objConnectionType>(File.ReadAllText(path), new objConnectionType(), Xml._pathRootXml);
                if (lst != null && lst.Count > 0)
                    _obj = lst[0];
                _obj.DateCurent = DateTime.MinValue;
                switch (_obj.ConnectionType)
                {
                    case SystemData.ServerType._MySQL:
                        using (var c = new MySqlConnection(_obj.ConnectionString)) { c.Open(); }
                        _obj.IsConnectionSuccess = true;
                        break;
                    case SystemData.ServerType._SQL:
                        using (var c = new SqlConnection(_obj.ConnectionString)) { c.Open(); }
                        _obj.IsConnectionSuccess = true;
                        break;
                }
            }
            catch
            {
                _obj.IsConnectionSuccess = false;
            }
            return _obj;
        }
    }
}
