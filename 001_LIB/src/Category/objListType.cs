/*
 * List-type record holding an int id and order beside code, name and status strings.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using LIB;
using LIB.Library;
using LIB.Database;
using LIB.Database.MySql;

namespace LIB.Category
{
    public class objListType
    {
        #region Properties
        public int ListTypeId { set; get; }
        public string Code { set; get; }
        public string Name { set; get; }
        public int Order { set; get; }
        public string Status { set; get; }
        #endregion
        #region Function
        /// <summary>
        /// Sets the three strings to empty so a new instance starts with no null text; ListTypeId
        /// and Order start at 0.
        /// </summary>
        public objListType()
        {
            Code= string.Empty;
            Name = string.Empty;
            Status = string.Empty;
        }
        public static List<objListType> _loadData(objConnectionType oConnectionType)
        {
            List<objListType> lstObj = new List<objListType>();
            switch (oConnectionType.ConnectionType)
            {
                case "MySqlServer":
                    break;
                case "SqlServer":
                    break;
            }
            return lstObj;
        }
        #endregion
    }
}
