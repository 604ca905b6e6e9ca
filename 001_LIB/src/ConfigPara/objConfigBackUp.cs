/*
 * Backup settings stored as XML in one configuration row named CONFIG_BACKUP. _getConfigBackUp
 * loads that row through ConfigModel and turns its C_VALUE into an instance with
 * Xml._createListObject; _update serialises an instance with Xml._createXML and writes the text
 * back, creating the row on first save. Both directions use Xml._pathRootXml, so settings survive
 * a round trip only while they agree on that root.
 */
using LIB.Library;
using LIB.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace LIB.ConfigPara
{
    public class objConfigBackUp : ICloneable
    {
        #region properties
        public string PK_ID { get; set; }
        public bool IsAutoBackUp { get; set; }//có tự động backup hay không
        public int AutoBackUpAfterHours { get; set; }//số giờ tự động backup
        public int LoopAutoBackUpAfterDay { get; set; }//số ngày lặp tự động backup
        public bool IsQuestionBackUpWhenCloseApp { get; set; }//Có hỏi backup khi đóng chương trình hay ko
        public string PathBackUp { get; set; }//Thư mục backup
        public bool IsNoBackUpDBFile { get; set; }//Không backup file .DB
        #endregion
        #region not properties
        public objConfigBackUp()
        {
            
        }
        #endregion
        #region Function
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        /// <summary>
        /// Null input yields an empty list; each element is a memberwise copy, which is complete
        /// here because every property is a string, bool or int.
        /// </summary>
        public static List<objConfigBackUp> _cloneList(List<objConfigBackUp> lst)
        {
            List<objConfigBackUp> lstObj = new List<objConfigBackUp>();

            if (lst != null)
            {
                foreach (objConfigBackUp item in lst)
                {
                    lstObj.Add((objConfigBackUp)item.Clone());
                }
            }

            return lstObj;
        }   
        /// <summary>
        /// With no stored row the result is a default instance with IsAutoBackUp false and zero
        /// hours and days; with several rows only the first is read. If the XML yields no object,
        /// FirstOrDefault makes the result null.
        /// </summary>
        public static objConfigBackUp _getConfigBackUp(objSettings _objSettings)
        {
            objConfigBackUp _config = new objConfigBackUp();
            List<ConfigModel> lstConfig = ConfigModel._loadDataByName(_objSettings, "CONFIG_BACKUP");
            if (lstConfig != null && lstConfig.Count > 0)
            {
                _config = Xml._createListObject<objConfigBackUp>(lstConfig[0].C_VALUE, _config, Xml._pathRootXml).FirstOrDefault();
            }

            return _config;
        }
        /// <summary>
        /// Returns false and writes nothing for a null argument; otherwise returns whatever
        /// ConfigModel._update reports.
        /// </summary>
        public static bool _update(objSettings _objSettings, objConfigBackUp _objConfigBackUp)
        {
            bool result = false;
            if (_objConfigBackUp != null)
            {
                List<objConfigBackUp> _lstObjConfigBackUps = new List<objConfigBackUp>();
                _lstObjConfigBackUps.Add(_objConfigBackUp);
                XmlDocument xmlNew = Xml._createXML<objConfigBackUp>(_lstObjConfigBackUps, Xml._pathRootXml);
                string xml = xmlNew.InnerXml;
                ConfigModel _configModel = ConfigModel._loadDataByName(_objSettings, "CONFIG_BACKUP").FirstOrDefault();
                // On first save the new row gets a fresh GUID key, the account from the server
                // config's UserName or empty when that config is absent, and empty default and
                // expand values; the last argument to ConfigModel._update is false here and true
                // for an existing row.
                if (_configModel == null)
                {
                    _configModel = new ConfigModel();
                    _configModel.PK_CONFIG = Guid.NewGuid().ToString();
                    _configModel.FK_ACCOUNT = vString._getValueToString(_objSettings._oServerConfigHoaDon != null ? _objSettings._oServerConfigHoaDon.UserName : "");
                    _configModel.C_NAME = "CONFIG_BACKUP";
                    _configModel.C_VALUE = xml;
                    _configModel.C_DEFAULT = "";
                    _configModel.C_EXPAND = "";
                    result = ConfigModel._update(_objSettings, _configModel, false);
                }
                else
                {
                    _configModel.C_VALUE = xml;
                    result = ConfigModel._update(_objSettings, _configModel, true);

                }

                return result;
            }

            return false;

        }
        #endregion
    }
}
