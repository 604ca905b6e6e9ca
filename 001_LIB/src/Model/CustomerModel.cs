using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// A customer (buyer) record, read from and saved to either store.
    /// </summary>
    public class CustomerModel : mysql_t_ihd_customer
    {
        /// <summary>
        /// The last word of C_NAME: a Vietnamese full name ends with the given name, which lists
        /// of people sort by.
        /// </summary>
        public string FirstName
        {
            get
            {
                string[] _words = vString._getValueToString(C_NAME).Trim().Split(' ');
                return _words[_words.Length - 1];
            }
        }

        /// <summary>
        /// Every customer, by C_ORDER.
        /// </summary>
        public static List<CustomerModel> _loadData(objSettings _objSettings)
        {
            List<CustomerModel> _result = new List<CustomerModel>();
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    _result = ConvertIEnumerate(new mysql_ihoadonEntities(_objSettings._oConnectionType).mysql_t_ihd_customer.OrderBy(p => p.C_ORDER).ToList());
                    break;
                case "SqlServer":
                    _result = ConvertIEnumerate(new mssql_ihoadonEntities(_objSettings._oConnectionType).mssql_t_ihd_customer.OrderBy(p => p.C_ORDER).ToList());
                    break;
            }
            return _result;
        }

        /// <summary>
        /// The first customer with this tax code, or null when there is none.
        /// </summary>
        public static CustomerModel _getDataByTaxcode(objSettings _objSettings, string _taxcode)
        {
            List<CustomerModel> _result = new List<CustomerModel>();
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    _result = ConvertIEnumerate(new mysql_ihoadonEntities(_objSettings._oConnectionType).mysql_t_ihd_customer.Where(p => p.C_TAX_CODE == _taxcode).ToList());
                    break;
                case "SqlServer":
                    _result = ConvertIEnumerate(new mssql_ihoadonEntities(_objSettings._oConnectionType).mssql_t_ihd_customer.Where(p => p.C_TAX_CODE == _taxcode).ToList());
                    break;
            }
            return _result.FirstOrDefault();
        }

        /// <summary>
        /// Inserts a copy of _obj (its callers pass _isUpdate false only). Any save that does not throw
        /// gives true; an unknown connection type gives false.
        /// </summary>
        public static bool _update(objSettings _objSettings, CustomerModel _obj, bool _isUpdate)
        {
            bool _result = false;
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    mysql_ihoadonEntities _context_mysql = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                    _context_mysql.mysql_t_ihd_customer.Add(CloneObject._copyPropertiesTo(_obj, new mysql_t_ihd_customer()));
                    _result = _context_mysql.SaveChanges() >= 0;
                    break;
                case "SqlServer":
                    mssql_ihoadonEntities _context_mssql = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                    _context_mssql.mssql_t_ihd_customer.Add(CloneObject._copyPropertiesTo(_obj, new mssql_t_ihd_customer()));
                    _result = _context_mssql.SaveChanges() >= 0;
                    break;
            }
            return _result;
        }

        public static List<CustomerModel> ConvertIEnumerate(List<mysql_t_ihd_customer> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new CustomerModel())).ToList();
        }

        public static List<CustomerModel> ConvertIEnumerate(List<mssql_t_ihd_customer> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new CustomerModel())).ToList();
        }
    }
}
