/*
 * Looks up per-cell copy and delete flags from the DM_COPY_CELL.xml list file under
 * Publib.PathXMLDataList. Both lookup methods re-read the whole file through _loadDataByXML on
 * every call. Nothing is cached, and each lookup takes the first row whose name or code matches
 * exactly.
 */
using LIB.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Library
{
    public class objCopyCell
    {
        public string Id { get; set; }
        public string CellName { get; set; }
        public string CellCode { get; set; }
        public bool IsDelete { get; set; }
        public bool IsCopy { get; set; }
        public string CellType { get; set; }
        public string ThuTuc { get; set; }
        public bool Select { get; set; }
        public bool IsStatus { get; set; }
        /// <summary>
        /// Strings start empty rather than null, so the equality filters below never compare
        /// against null fields. IsStatus starts true while the other flags start false.
        /// </summary>
        public objCopyCell()
        {
            Id = string.Empty;
            CellName = string.Empty;
            CellCode = string.Empty;
            CellType = string.Empty;
            ThuTuc = string.Empty;
            IsStatus = true;
        }

        /// <summary>
        /// Any load or parse exception reaches the caller. The blank object only serves as the row
        /// template for the rows at root/data_list/row.
        /// </summary>
        public static List<objCopyCell> _loadDataByXML()
        {
            List<objCopyCell> lstResult = new List<objCopyCell>();
            objCopyCell oObject = new objCopyCell();

            string strPathFile = Publib.PathXMLDataList + "DM_COPY_CELL.xml";
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.Load(strPathFile);
            lstResult = Xml._createListObject<objCopyCell>(xmlDoc.InnerXml, oObject, "root/data_list/row");

            return lstResult;
        }

        public static objCopyCell _getObjByName(string _cellName)
        {
            objCopyCell _obj = new objCopyCell();
            try
            {
                List<objCopyCell> lst = _loadDataByXML();
                _obj = lst.Where(p => p.CellName == _cellName).FirstOrDefault();
                // A missing entry yields a blank object with IsCopy and IsDelete both true. A
                // failed file load is swallowed instead and returns the blank from the first line
                // with both flags false, so callers can tell the two cases apart by these flags.
                if (_obj == null)
                {
                    _obj = new objCopyCell();
                    _obj.IsCopy = true;
                    _obj.IsDelete = true;
                }
            }
            catch (Exception)
            {
            }
            return _obj;
        }

        public static objCopyCell _getObjByCode(string _cellCode)
        {
            objCopyCell _obj = new objCopyCell();
            try
            {
                List<objCopyCell> lst = _loadDataByXML();
                _obj = lst.Where(p => p.CellCode == _cellCode).FirstOrDefault();
                if (_obj == null)
                {
                    _obj = new objCopyCell();
                    _obj.IsCopy = true;
                    _obj.IsDelete = true;
                }
            }
            catch (Exception)
            {
            }
            return _obj;
        }
    }
}
