using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// One entry of an invoice's history: who did what, when.
    /// </summary>
    public class ProcessModel : mysql_t_process
    {
        /// <summary>
        /// Adds a history entry for the invoice by the user, dated _date or now when it is null.
        /// An unknown connection type saves nothing and gives false.
        /// </summary>
        public static bool _update(objSettings _objSettings, InvoiceModel _invoice, UserModel _user, string _description, DateTime? _date)
        {
            ProcessModel _obj = new ProcessModel()
            {
                PK_PROCESS = Guid.NewGuid().ToString(),
                FK_ACCOUNT = _invoice.FK_ACCOUNT,
                FK_INVOICE = _invoice.PK_INVOICE,
                FK_USER = _user != null ? _user.PK_USER : "",
                C_USER_NAME = _user != null ? _user.C_USER_NAME : "",
                C_DATE = _date ?? DateTime.Now,
                C_DESCRIPTION = _description
            };
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    mysql_ihoadonEntities _context_mysql = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                    _context_mysql.mysql_t_process.Add(CloneObject._copyPropertiesTo(_obj, new mysql_t_process()));
                    return _context_mysql.SaveChanges() >= 0;
                case "SqlServer":
                    mssql_ihoadonEntities _context_mssql = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                    _context_mssql.mssql_t_process.Add(CloneObject._copyPropertiesTo(_obj, new mssql_t_process()));
                    return _context_mssql.SaveChanges() >= 0;
            }
            return false;
        }
    }
}
