/*
 * Reads form release rows and formats invoice numbers. _loadDataById picks a database context by
 * the connection type in the settings and runs the key filter in the store. It then turns the
 * matching rows into FormReleaseModel objects through ConvertIEnumerate. _formatNumberInvoice
 * stands apart and touches no store.
 */
using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// A release (number range) of an invoice form type.
    /// </summary>
    public class FormReleaseModel : mysql_t_ihd_form_release
    {
        /// <summary>
        /// Invoice numbers are shown with 7 digits: "28352" gives "0028352".
        /// </summary>
        public static string _formatNumberInvoice(string _number)
        {
            // PadLeft never cuts, so a number of 7 or more characters, such as "12345678", comes
            // back unchanged.
            return vString._getValueToString(_number).PadLeft(7, '0');
        }

        /// <summary>
        /// The release with this key, or null.
        /// </summary>
        public static FormReleaseModel _loadDataById(objSettings _objSettings, string _id)
        {
            List<FormReleaseModel> _result = new List<FormReleaseModel>();
            // The switch matches the type name exactly. Any other value leaves the empty list, so
            // the method gives null, just as for a missing key.
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    _result = ConvertIEnumerate(new mysql_ihoadonEntities(_objSettings._oConnectionType).mysql_t_ihd_form_release.Where(p => p.PK_FORM_RELEASE == _id).ToList());
                    break;
                case "SqlServer":
                    _result = ConvertIEnumerate(new mssql_ihoadonEntities(_objSettings._oConnectionType).mssql_t_ihd_form_release.Where(p => p.PK_FORM_RELEASE == _id).ToList());
                    break;
            }
            return _result.FirstOrDefault();
        }

        /// <summary>
        /// ToList has already run the query in the store, so this conversion works on rows in
        /// memory.
        /// </summary>
        public static List<FormReleaseModel> ConvertIEnumerate(List<mysql_t_ihd_form_release> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new FormReleaseModel())).ToList();
        }

        public static List<FormReleaseModel> ConvertIEnumerate(List<mssql_t_ihd_form_release> source)
        {
            return source.Select(p => CloneObject._copyPropertiesTo(p, new FormReleaseModel())).ToList();
        }
    }
}
