/*
 * Builds and stores the settings object that the rest of the library passes around.
 * objServerConfig holds an address and credentials, with the credentials read from the
 * CONFIG_ACCOUNT_INFO config row. _getAllSettings fills a settings object step by step: proxy
 * file, admin path, connection type, invoice server credentials, system parameters, API addresses,
 * then backup settings. It derives the VAN and CRM server entries by cloning the invoice entry.
 * _getSettings and _updateConfigConnect read and write the whole object as XML in the
 * CONFIGURATION_CONNECTIONS row.
 */
using System;
using System.Collections.Generic;
using static LIB.Library.vAPI.OutputData;
using LIB.ConfigPara;
using LIB.Library;
using LIB.Model;
using System.Xml;
using System.Linq;
using LIB.Admin;
using System.Security.Cryptography.X509Certificates;

namespace LIB.Library
{
    public class objServerConfig : ICloneable
    {
        public string Url { get; set; }
        public string UserName { get; set; }
        public string Pass { get; set; }
        public bool IsNotShowLogin { get; set; }

        /// <summary>
        /// MemberwiseClone gives a shallow copy; because all four fields are strings or a bool,
        /// changing a field on the copy leaves the source untouched.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
        /// <summary>
        /// Returns an object with null fields when the row is missing or its value cannot be
        /// decoded.
        /// </summary>
        public static objServerConfig _getServerConfig(objSettings _objSettings)
        {
            objServerConfig _obj = new objServerConfig();

            List<ConfigModel> modelConfigServer = ConfigModel._loadDataByName(_objSettings, "CONFIG_ACCOUNT_INFO");
            if (modelConfigServer != null && modelConfigServer.Count > 0)
            {
                try
                {
                    // The decoded text is split on colons, so "usr:pwd" gives UserName "usr" and
                    // Pass "pwd". With no colon, UserName takes the whole text and the index on
                    // the next line throws into the empty catch, leaving Pass null. Text after a
                    // second colon is not kept.
                    string _value = Security._base64Decode(modelConfigServer[0].C_VALUE);
                    _obj.UserName = _value.Split(':')[0];
                    _obj.Pass = _value.Split(':')[1];
                }
                catch { }
            }

            return _obj;
        }
    }

    public class objSettings : ICloneable
    {
        public string MST { get; set; }
        public DateTime DayTimeActivities { get; set; }
        public string StringSecurity { get; set; }
        public objServerConfig _oServerConfig { get; set; }
        public objServerConfig _oServerConfigHoaDon { get; set; }
        public objServerConfig _oServerConfigVan { get; set; }
        public objServerConfig _oServerConfigCrm { get; set; }
        public objServerConfig _oServerConfigDbOnline { get; set; }
        public objServerConfig _oServerConfigRS { get; set; }
        public objProxyClient _oProxyClient { get; set; }
        public objConnectionType _oConnectionType { get; set; }
        public objSystemPara _oSystemPara { get; set; }
        public objConfigBackUp _oConfigBackUp { get; set; }
        public objConfigEmail _oConfigEmail { get; set; }
        public string jwt_token { get; set; }
        public bool IsXuat { get; set; }
        public bool IsGhiTam { get; set; }
        public bool _khoataikhoan { get; set; }
        public string PathFileTempt { get; set; }
        public string PathFileSyn { get; set; }
        public string PathFileXml { get; set; }
        public string PathFileAdmin { get; set; }
        public string FileConfigName { get; set; }
        public string PathFileTemplate { get; set; }
        public bool isGiamThueNd92 { get; set; }
        public bool isGiamThueNq43 { get; set; }
        public bool IsShowError { get; set; }
        public bool IsLogFileApi { get; set; }
        public dataOutSuccess _dataOutSuccess { get; set; }
        public dataOutError _dataOutError { get; set; }
        public ServicePackageModel _oServicePackageModel { get; set; }
        public X509Certificate2 _cert { get; set; }
        public GlobalVariable _oGlobalVariable { get; set; }
        public objSettings()
        {
        }

        /// <summary>
        /// The passed object doubles as the parse template and the fallback: with no row, an empty
        /// value or no parsed rows it is returned unchanged.
        /// </summary>
        public static objSettings _getSettings(objSettings _objSettings)
        {
            string _value = "";

            ConfigModel config = ConfigModel._loadDataByName(_objSettings, "CONFIGURATION_CONNECTIONS").FirstOrDefault();
            if (config != null)
                _value = config.C_VALUE;

            if (_value.Length > 0)
            {
                List<objSettings> lst = Xml._createListObject<objSettings>(_value, _objSettings, Xml._pathRootXml);

                if (lst.Count > 0)
                    _objSettings = lst.FirstOrDefault();
            }

            return _objSettings;
        }


        /// <summary>
        /// Serialises the whole object, nested settings included, into the
        /// CONFIGURATION_CONNECTIONS row. A new row is inserted when none exists; otherwise its
        /// value is overwritten. The result is whatever ConfigModel._update reports.
        /// </summary>
        public static bool _updateConfigConnect(objSettings _objSettings)
        {
            bool ret = false;
            List<objSettings> lstSettings = new List<objSettings>();
            lstSettings.Add(_objSettings);

            XmlDocument xmlConn = Xml._createXML<objSettings>(lstSettings, Xml._pathRootXml);
            string strInnerXml = xmlConn.InnerXml;

            ConfigModel config = ConfigModel._loadDataByName(_objSettings, "CONFIGURATION_CONNECTIONS").FirstOrDefault();
            if (config == null)
            {
                config = new ConfigModel();
                config.PK_CONFIG = Guid.NewGuid().ToString();
                // The new row is tied to the invoice server user name, or an empty string when
                // that entry is not set.
                config.FK_ACCOUNT = vString._getValueToString(_objSettings._oServerConfigHoaDon != null ? _objSettings._oServerConfigHoaDon.UserName : "");
                config.C_NAME = "CONFIGURATION_CONNECTIONS";
                config.C_VALUE = strInnerXml;
                config.C_DEFAULT = "";
                config.C_EXPAND = "";
                ret = ConfigModel._update(_objSettings, config, IsUpdate: false);
            }
            else
            {
                config.C_VALUE = strInnerXml;
                ret = ConfigModel._update(_objSettings, config, IsUpdate: true);
            }
            return ret;
        }


        /// <summary>
        /// Order matters: every ConfigModel and objSystemPara call below receives this object, so
        /// the admin path and connection type are set first. The invoice entry must also exist
        /// before it is cloned for the VAN and CRM entries.
        /// </summary>
        public static objSettings _getAllSettings(objSettings _objSettings)
        {
            if (_objSettings == null)
                _objSettings = new objSettings();

            _objSettings._oProxyClient = objProxyClient._getProxyClient();

            if (vString._getValueToString(_objSettings.PathFileAdmin) == "")
                _objSettings.PathFileAdmin = Publib.PathFileAdmin;

            //Lấy kiểu kết nối bằng file cấu hình
            objConnectionType _oConnType = objConnectionType._getConnectionType(_objSettings.FileConfigName);
            _objSettings._oConnectionType = _oConnType;

            _objSettings._oServerConfigHoaDon = objServerConfig._getServerConfig(_objSettings);

            //Lấy cấu hình hệ thống
            _objSettings._oSystemPara = objSystemPara._getSystemPara(_objSettings);

            //Đường dẫn API
            ConfigModel _oLinkAPI = ConfigModel._loadDataByName(_objSettings, "LINK_API").FirstOrDefault();
            if (_oLinkAPI != null)
                _objSettings._oServerConfigHoaDon.Url = vString._getValueToString(_oLinkAPI.C_VALUE);

            // Set before cloning, so the VAN and CRM copies also carry this flag along with the
            // invoice credentials.
            _objSettings._oServerConfigHoaDon.IsNotShowLogin = true;

            //API VAN hóa đơn điện tử
            _objSettings._oServerConfigVan = (objServerConfig)_objSettings._oServerConfigHoaDon.Clone();
            // The VAN entry keeps the invoice user name and password but takes its address from
            // Config.ApiAddressConfigVan.
            _objSettings._oServerConfigVan.Url = Config.ApiAddressConfigVan;

            //API Hóa đơn điện tử CRM
            _objSettings._oServerConfigCrm = (objServerConfig)_objSettings._oServerConfigHoaDon.Clone();
            // The CRM entry replaces the address and both credentials with values from the system
            // parameters, keeping only the IsNotShowLogin flag from the clone.
            _objSettings._oServerConfigCrm.Url = _objSettings._oSystemPara.ApiCrm;
            _objSettings._oServerConfigCrm.UserName = _objSettings._oSystemPara.UsernameCrm;
            _objSettings._oServerConfigCrm.Pass = _objSettings._oSystemPara.PasswordCrm;

            ConfigApi api = Config._getConfigApi();
            if (api != null)
            {
                // Runs after the clones are made, so this address reaches only the invoice entry
                // and overrides any LINK_API value set above.
                _objSettings._oServerConfigHoaDon.Url = api.api_van_hoa_don;
            }

            //Lấy cấu hình hệ thống
            _objSettings._oSystemPara = objSystemPara._getSystemPara(_objSettings);

            //Lấy cấu hình backup
            List<ConfigModel> lstCauHinhBackup = ConfigModel._loadDataByName(_objSettings, "CONFIG_BACKUP");
            // Only the first backup row is used; with no row, _oConfigBackUp keeps whatever value
            // the passed object held.
            if (lstCauHinhBackup != null && lstCauHinhBackup.Count > 0)
            {
                _objSettings._oConfigBackUp = Xml._createListObject<objConfigBackUp>(lstCauHinhBackup[0].C_VALUE, new objConfigBackUp(), Xml._pathRootXml).FirstOrDefault();
            }

            return _objSettings;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
