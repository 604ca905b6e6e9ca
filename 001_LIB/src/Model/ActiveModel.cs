/*
 * Maps rows of the active table between two Entity Framework contexts, one for MySQL and one for
 * SQL Server, and one ActiveModel that callers use whatever the backend. Every data method
 * switches on the configured connection type, opens a new context for that call, and uses
 * CloneObject._copyPropertiesTo to move values between entity and model in either direction.
 * Loading reads either the first row or the row whose C_TRANSACTION_CODE equals the configured
 * user name. Saving either adds a row or overwrites the row with the same PK_ACTIVE.
 */
using LIB.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// Inherits the MySQL entity's column properties and adds activation_code, so one model type
    /// serves both backends.
    /// </summary>
    public class ActiveModel : LIB.Database.MySql.mysql_t_ihd_active, ICloneable
    {
        /// <summary>
        /// Neither converting constructor sets this, so models built from rows leave it null.
        /// </summary>
        public string activation_code { get; set; }
        public ActiveModel() : base() { }
        /// <summary>
        /// Each column goes through vString._getValueToString before assignment, and the SQL Server
        /// constructor below does the same, so both backends yield the same value form.
        /// </summary>
        public ActiveModel(LIB.Database.MySql.mysql_t_ihd_active _item)
        {
            PK_ACTIVE = vString._getValueToString(_item.PK_ACTIVE);
            FK_ACCOUNT = vString._getValueToString(_item.FK_ACCOUNT);
            C_TRANSACTION_CODE = vString._getValueToString(_item.C_TRANSACTION_CODE);
            C_ACTIVE_DATE = vString._getValueToString(_item.C_ACTIVE_DATE);
            C_TO_DATE = vString._getValueToString(_item.C_TO_DATE);
        }
        public ActiveModel(LIB.Database.SqlServer.mssql_t_ihd_active _item)
        {
            PK_ACTIVE = vString._getValueToString(_item.PK_ACTIVE);
            FK_ACCOUNT = vString._getValueToString(_item.FK_ACCOUNT);
            C_TRANSACTION_CODE = vString._getValueToString(_item.C_TRANSACTION_CODE);
            C_ACTIVE_DATE = vString._getValueToString(_item.C_ACTIVE_DATE);
            C_TO_DATE = vString._getValueToString(_item.C_TO_DATE);
        }
        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the new object holds the same member values and
        /// any reference-type member points to the same object as the source.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// A null list returns an empty list rather than null; each element is cloned, so setting a
        /// property on an element of the result leaves the source element unchanged.
        /// </summary>
        public static List<ActiveModel> _cloneList(List<ActiveModel> lst)
        {
            List<ActiveModel> lstActive = new List<ActiveModel>();
            if (lst != null)
            {
                foreach (ActiveModel _item in lst)
                {
                    lstActive.Add((ActiveModel)_item.Clone());
                }
            }
            return lstActive;
        }


        /// <summary>
        /// Takes the first row with no filter and no ordering. An empty table or an unknown
        /// connection type returns an empty ActiveModel, never null.
        /// </summary>
        public static ActiveModel _loadData(LIB.Library.objSettings _objSettings)
        {
            try
            {
                ActiveModel _item = new ActiveModel();
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case SystemData.ServerType._MySQL:
                        LIB.Database.MySql.mysql_ihoadonEntities oMySqlIhd = new LIB.Database.MySql.mysql_ihoadonEntities(_objSettings._oConnectionType);
                        LIB.Database.MySql.mysql_t_ihd_active oMySqlItem = oMySqlIhd.mysql_t_ihd_active.FirstOrDefault();
                        if (oMySqlItem != null) _item = CloneObject._copyPropertiesTo(oMySqlItem, new ActiveModel());
                        break;
                    case SystemData.ServerType._SQL:
                        LIB.Database.SqlServer.mssql_ihoadonEntities ohSqlIhd = new LIB.Database.SqlServer.mssql_ihoadonEntities(_objSettings._oConnectionType);
                        LIB.Database.SqlServer.mssql_t_ihd_active osSqlItem = ohSqlIhd.mssql_t_ihd_active.FirstOrDefault();
                        if (osSqlItem != null) _item = CloneObject._copyPropertiesTo(osSqlItem, new ActiveModel());
                        break;
                    default:
                        break;
                }
                return _item;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike _loadData, a missing row returns null, so callers must check for it; an unknown
        /// connection type still returns an empty model.
        /// </summary>
        public static ActiveModel _loadDataByUsername(LIB.Library.objSettings _objSettings)
        {
            try
            {
                ActiveModel _item = new ActiveModel();
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case SystemData.ServerType._MySQL:
                        LIB.Database.MySql.mysql_ihoadonEntities oMySqlIhd = new LIB.Database.MySql.mysql_ihoadonEntities(_objSettings._oConnectionType);
                        LIB.Database.MySql.mysql_t_ihd_active oMySqlItem = oMySqlIhd.mysql_t_ihd_active.Where(p => p.C_TRANSACTION_CODE == _objSettings._oServerConfigHoaDon.UserName).FirstOrDefault();
                        if (oMySqlItem != null)
                            _item = CloneObject._copyPropertiesTo(oMySqlItem, new ActiveModel());
                        else
                            _item = null;
                        break;
                    case SystemData.ServerType._SQL:
                        LIB.Database.SqlServer.mssql_ihoadonEntities ohSqlIhd = new LIB.Database.SqlServer.mssql_ihoadonEntities(_objSettings._oConnectionType);
                        LIB.Database.SqlServer.mssql_t_ihd_active osSqlItem = ohSqlIhd.mssql_t_ihd_active.Where(p => p.C_TRANSACTION_CODE == _objSettings._oServerConfigHoaDon.UserName).FirstOrDefault();
                        if (osSqlItem != null) _item = CloneObject._copyPropertiesTo(osSqlItem, new ActiveModel());
                        else
                            _item = null;
                        break;
                    default:
                        break;
                }
                return _item;

            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// With _isEdit false it inserts the model as a new row; with _isEdit true it finds the row
        /// by PK_ACTIVE and copies the model over it. SaveChanges returns a count of written
        /// entries, so zero still passes the &gt;= 0 test and an edit matching no row returns true;
        /// only an unknown connection type returns false.
        /// </summary>
        public static bool _update(LIB.Library.objSettings _objSettings, ActiveModel _obj, bool _isEdit)
        {
            try
            {
                // A blank FK_ACCOUNT is filled with the configured user name, or left empty when
                // no server config is set, before the model is copied.
                if (vString._getValueToString(_obj.FK_ACCOUNT) == "") _obj.FK_ACCOUNT = vString._getValueToString(_objSettings._oServerConfigHoaDon != null ? _objSettings._oServerConfigHoaDon.UserName : "");
                bool isSave = false;
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case SystemData.ServerType._MySQL:
                        LIB.Database.MySql.mysql_ihoadonEntities oMySqlIhd = new LIB.Database.MySql.mysql_ihoadonEntities(_objSettings._oConnectionType);
                        LIB.Database.MySql.mysql_t_ihd_active oMySqlItem = new LIB.Database.MySql.mysql_t_ihd_active();
                        if (!_isEdit)
                        {
                            oMySqlItem = CloneObject._copyPropertiesTo(_obj, new LIB.Database.MySql.mysql_t_ihd_active());
                            oMySqlIhd.mysql_t_ihd_active.Add(oMySqlItem);
                        }
                        else
                        {
                            // Copying onto the tracked entity from the query lets SaveChanges
                            // write the changes as an update.
                            oMySqlItem = oMySqlIhd.mysql_t_ihd_active.Where(p => p.PK_ACTIVE == _obj.PK_ACTIVE).FirstOrDefault();
                            if (oMySqlItem != null)
                                CloneObject._copyPropertiesTo(_obj, oMySqlItem);
                        }
                        if (oMySqlIhd.SaveChanges() >= 0) isSave = true;
                        break;
                    case SystemData.ServerType._SQL:
                        LIB.Database.SqlServer.mssql_ihoadonEntities ohSqlIhd = new LIB.Database.SqlServer.mssql_ihoadonEntities(_objSettings._oConnectionType);
                        // Built before the branch: an insert adds it as it is, while an edit
                        // discards it for the tracked row found by the lookup.
                        LIB.Database.SqlServer.mssql_t_ihd_active osSqlItem = CloneObject._copyPropertiesTo(_obj, new LIB.Database.SqlServer.mssql_t_ihd_active());
                        if (!_isEdit)
                            ohSqlIhd.mssql_t_ihd_active.Add(osSqlItem);
                        else
                        {
                            osSqlItem = ohSqlIhd.mssql_t_ihd_active.Where(p => p.PK_ACTIVE == _obj.PK_ACTIVE).FirstOrDefault();
                            if (osSqlItem != null)
                                CloneObject._copyPropertiesTo(_obj, osSqlItem);
                        }
                        if (ohSqlIhd.SaveChanges() >= 0) isSave = true;
                        break;
                    default:
                        break;
                }
                return isSave;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Makes one model per row through the converting constructor, keeping source order; source
        /// must not be null, or the foreach throws.
        /// </summary>
        public static List<ActiveModel> ConvertIEnumerate(List<LIB.Database.MySql.mysql_t_ihd_active> source)
        {
            List<ActiveModel> target = new List<ActiveModel>();            
            foreach (LIB.Database.MySql.mysql_t_ihd_active item in source)
            {
                target.Add(new ActiveModel(item));
            }
            return target;
        }
        public static List<ActiveModel> ConvertIEnumerate(List<LIB.Database.SqlServer.mssql_t_ihd_active> source)
        {
            List<ActiveModel> target = new List<ActiveModel>();
            foreach (LIB.Database.SqlServer.mssql_t_ihd_active item in source)
            {
                target.Add(new ActiveModel(item));
            }
            return target;
        }
    }
}
