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
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.Windows.Forms;
using Newtonsoft.Json.Converters;

namespace LIB.Model
{
    public partial class FormTypeModel : mysql_t_ihd_form_type, ICloneable
    {
        /// <summary>
        /// Builds a new FormTypeModel for each MySQL record, keeping the source order. An empty
        /// list gives an empty result; a null list throws when enumerated.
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

        /// <summary>
        /// SQL Server overload of the same conversion, so callers get one model type whichever
        /// database supplied the records.
        /// </summary>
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
