/*
 * Fills a select box from a catalogue in whichever database the connection type names. It runs the
 * same lookup against the MySQL or SQL Server context and copies each entry into the box's model.
 * The type it finds is kept in the caller's list, once per key, so repeated lookups don't
 * duplicate it.
 */
using System.Collections.Generic;
using System.Linq;
using LIB.Category;
using LIB.Model;

namespace LIB.Library
{
    public class vSelectBox
    {
        /// <summary>
        /// The entries of the catalogue whose type code is given (t_telterex_list under
        /// t_telterex_listtype), ordered by C_ORDER; the type itself is added to _lstType. An
        /// unknown type or connection type gives an empty list.
        /// </summary>
        public static List<objGennerateSelectBox> _loadDanhMuc(objSettings _objSettings, string _code, ref List<CategorysTypeModel> _lstType)
        {
            List<objGennerateSelectBox> _result = new List<objGennerateSelectBox>();
            // A null list is replaced, so the caller's ref variable comes back non-null even when
            // nothing is found.
            if (_lstType == null) _lstType = new List<CategorysTypeModel>();
            CategorysTypeModel _type = null;
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case SystemData.ServerType._MySQL:
                    using (var db = new LIB.Database.MySql.mysql_ihoadonEntities(_objSettings._oConnectionType))
                    {
                        var t = db.mysql_t_telterex_listtype.Where(p => p.C_CODE == _code).FirstOrDefault();
                        // break leaves the switch from inside the using, so the context is still
                        // disposed and _result stays empty.
                        if (t == null) break;
                        _type = CloneObject._copyPropertiesTo(t, new CategorysTypeModel());
                        // ToList runs the query first, so the property copy happens in memory
                        // rather than in the query.
                        _result = db.mysql_t_telterex_list.Where(p => p.FK_LISTTYPE == t.PK_LISTTYPE).ToList()
                            .Select(p => CloneObject._copyPropertiesTo(p, new objGennerateSelectBox())).ToList();
                    }
                    break;
                case SystemData.ServerType._SQL:
                    using (var db = new LIB.Database.SqlServer.mssql_ihoadonEntities(_objSettings._oConnectionType))
                    {
                        var t = db.mssql_t_telterex_listtype.Where(p => p.C_CODE == _code).FirstOrDefault();
                        if (t == null) break;
                        _type = CloneObject._copyPropertiesTo(t, new CategorysTypeModel());
                        _result = db.mssql_t_telterex_list.Where(p => p.FK_LISTTYPE == t.PK_LISTTYPE).ToList()
                            .Select(p => CloneObject._copyPropertiesTo(p, new objGennerateSelectBox())).ToList();
                    }
                    break;
            }
            // Matching on PK_LISTTYPE means loading the same code twice leaves a single entry in
            // _lstType.
            if (_type != null && !_lstType.Any(p => p.PK_LISTTYPE == _type.PK_LISTTYPE))
                _lstType.Add(_type);
            // Ordering runs in memory after the copy, on the model's C_ORDER.
            return _result.OrderBy(p => p.C_ORDER).ToList();
        }
    }
}
