/*
 * Turns form-type rows from either a MySQL or a SQL Server entity model into one provider-neutral
 * model, copying four key fields as strings. Lookup by key picks the entity context from the
 * connection-type string, queries it, and converts each row through the matching overload and
 * constructor.
 */
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using LIB.Database;
using LIB.Database.MySql;
using LIB.Database.SqlServer;
using Json = Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.Windows.Forms;
using Newtonsoft.Json.Converters;

namespace LIB.Model
{
    public partial class FormTypeModel : mysql_t_ihd_form_type, ICloneable
    {
        /// <summary>
        /// Name of the invoice type, written as invoiceName in the invoice XML.
        /// </summary>
        public string InvoiceTypeName { get; set; }

        public FormTypeModel()
        {
        }

        /// <summary>
        /// Only the four key fields are copied, each through the string helper, so InvoiceTypeName
        /// and any other inherited members are not taken from the row.
        /// </summary>
        public FormTypeModel(mysql_t_ihd_form_type _item)
        {
            PK_FORM_TYPE = LIB.Library.vString._getValueToString(_item.PK_FORM_TYPE);
            C_INVOICE_TYPE = LIB.Library.vString._getValueToString(_item.C_INVOICE_TYPE);
            C_NUMBER_FORM = LIB.Library.vString._getValueToString(_item.C_NUMBER_FORM);
            C_SYMBOL = LIB.Library.vString._getValueToString(_item.C_SYMBOL);
        }

        /// <summary>
        /// Same four-field copy as the MySQL constructor, so both providers yield the same shape.
        /// </summary>
        public FormTypeModel(mssql_t_ihd_form_type _item)
        {
            PK_FORM_TYPE = LIB.Library.vString._getValueToString(_item.PK_FORM_TYPE);
            C_INVOICE_TYPE = LIB.Library.vString._getValueToString(_item.C_INVOICE_TYPE);
            C_NUMBER_FORM = LIB.Library.vString._getValueToString(_item.C_NUMBER_FORM);
            C_SYMBOL = LIB.Library.vString._getValueToString(_item.C_SYMBOL);
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so reference-typed members are shared with the
        /// original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// The form type with this key, or null (also for an unknown connection type).
        /// </summary>
        public static FormTypeModel _loadDataById(LIB.Library.objSettings _objSettings, string _id)
        {
            // Starting from an empty list means an unmatched connection type skips both cases, and
            // FirstOrDefault then returns null.
            List<FormTypeModel> _result = new List<FormTypeModel>();
            // The case labels are exact, case-sensitive string matches, so "sqlserver" falls
            // through to null.
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    // ToList runs the query before conversion, so only rows matching the key are
                    // converted.
                    _result = ConvertIEnumerate(new mysql_ihoadonEntities(_objSettings._oConnectionType).mysql_t_ihd_form_type.Where(p => p.PK_FORM_TYPE == _id).ToList());
                    break;
                case "SqlServer":
                    _result = ConvertIEnumerate(new mssql_ihoadonEntities(_objSettings._oConnectionType).mssql_t_ihd_form_type.Where(p => p.PK_FORM_TYPE == _id).ToList());
                    break;
            }
            // If several rows share the key, only the first one returned is kept.
            return _result.FirstOrDefault();
        }

        /// <summary>
        /// An empty source gives an empty list, and source order is kept.
        /// </summary>
        public static List<FormTypeModel> ConvertIEnumerate(List<mysql_t_ihd_form_type> source)
        {
            List<FormTypeModel> arr = new List<FormTypeModel>();
            foreach (var mc in source)
            {
                arr.Add(new FormTypeModel(mc));
            }
            return arr;
        }

        public static List<FormTypeModel> ConvertIEnumerate(List<mssql_t_ihd_form_type> source)
        {
            List<FormTypeModel> arr = new List<FormTypeModel>();
            foreach (var mc in source)
            {
                arr.Add(new FormTypeModel(mc));
            }
            return arr;
        }
    }
}
