/*
 * Generic select-box item: a code and name with a combined display text, plus type, note, order,
 * status, group, parent, id, roles and account fields for callers to fill. A static factory
 * returns a fixed four-item list, and an empty subclass reuses the whole shape under another type
 * name.
 */
using LIB.Library;
using System;
using System.Collections.Generic;
using System.Resources;

namespace LIB.Category
{
    public class objGennerateSelectBox
    {
        public bool Select { get; set; }
        public string C_CODE { get; set; }
        public string C_NAME { get; set; }
        /// <summary>
        /// Joins code and name with " : " after passing each through vString._getValueToString;
        /// C_CODE "NHOM2" with C_NAME "X" gives "NHOM2 : X".
        /// </summary>
        public string C_NAME_DISPLAY
        {
            get
            {
                return vString._getValueToString(C_CODE) + " : " + vString._getValueToString(C_NAME);
            }
        }
        public string C_TYPE { get; set; }
        public string C_NOTE { get; set; }
        public int C_ORDER { get; set; }
        public string C_STATUS { get; set; }  
        public string C_GROUP { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string status { get; set; }
        public string C_PARENT_ID { get; set; }
        public string C_ID { get; set; }
        public string C_ROLES { get; set; }
        /// <summary>
        /// Builds a new list on each call with codes NHOM1 to NHOM4 in that order; if adding fails,
        /// the error goes to Publib._showError and the items added so far are returned.
        /// </summary>
        public static List<objGennerateSelectBox> _loadNhomHHDVMuaVao()
        {
            List<objGennerateSelectBox> lstObj = new List<objGennerateSelectBox>();
            try
            {
                lstObj.Add(new objGennerateSelectBox() { C_CODE = "NHOM1", C_NAME = "HHDV dùng riêng cho SXKD chịu thuế và không kê khai nộp thuế GTGT đủ điều kiện khấu trừ thuế GTGT đầu vào" });
                lstObj.Add(new objGennerateSelectBox() { C_CODE = "NHOM2", C_NAME = "HHDV dùng chung cho SXKD chịu thuế và không chịu thuế đủ điều kiện khấu trừ thuế GTGT đầu vào" });
                lstObj.Add(new objGennerateSelectBox() { C_CODE = "NHOM3", C_NAME = "HHDV dùng cho dự án đầu tư đủ điều kiện khấu trừ thuế GTGT đầu vào" });
                lstObj.Add(new objGennerateSelectBox() { C_CODE = "NHOM4", C_NAME = "HHDV không đủ điều kiện khấu trừ hoặc không phải tổng hợp lên tờ khai 01/GTKT" });
            }
            catch (Exception ex)
            {
                Publib._showError(ex);
                return lstObj;
            }
            return lstObj;
        }
    }
    public class objGennerateSelectBoxGoods : objGennerateSelectBox
    {

    }
}
