/*
 * UnitModel is the working form of a unit row and holds the static operations on the unit table
 * for the rest of the library. Reads pick a MySQL or SQL Server context from the ConnectionType
 * string in objSettings, and ConvertIEnumerate turns the rows into UnitModel instances through the
 * matching copy constructor. Writes go the other way, with _copyPropertiesTo copying the model
 * onto a new or tracked entity. A remote account lookup fetches JSON, deserializes it and maps the
 * customer onto a model through _convert. Every database method opens and disposes its own
 * context, so no state is shared between calls; the tax-code checks compare against fixed lists.
 */
using LIB.API.Output;
using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Model
{
    /// <summary>
    /// Because it inherits every column from mysql_t_ihd_unit, one instance can be passed to
    /// _copyPropertiesTo for either backend, and ICloneable lets _cloneList duplicate whole lists.
    /// </summary>
    public class UnitModel : mysql_t_ihd_unit, ICloneable
    {
        /// <summary>
        /// Neither copy constructor nor _convert sets Select, SpecificCulture, District_name,
        /// Province_name or Username, so they keep their defaults until a caller assigns them.
        /// </summary>
        public bool Select { get; set; }

        public string SpecificCulture { get; set; }

        public string District_name { get; set; }

        public string Province_name { get; set; }

        public string Username { get; set; }

        public UnitModel()
        {
        }

        /// <summary>
        /// Builds a model from a MySQL row: text columns go through vString._getValueToString,
        /// while the date, money and month-count columns are assigned as they are.
        /// </summary>
        public UnitModel(mysql_t_ihd_unit _item)
        {
            PK_UNIT = vString._getValueToString(_item.PK_UNIT);
            FK_ACCOUNT = vString._getValueToString(_item.FK_ACCOUNT);
            C_USER_NAME = vString._getValueToString(_item.C_USER_NAME);
            C_TAX_CODE = vString._getValueToString(_item.C_TAX_CODE);
            C_NAME = vString._getValueToString(_item.C_NAME);
            C_GROUP_UNIT_CODE = vString._getValueToString(_item.C_GROUP_UNIT_CODE);
            C_METHOD_CODE = vString._getValueToString(_item.C_METHOD_CODE);
            C_PROVINCE_CODE = vString._getValueToString(_item.C_PROVINCE_CODE);
            C_PROVINCE_CQHC_CODE = vString._getValueToString(_item.C_PROVINCE_CQHC_CODE);
            C_DISTRICTS_CODE = vString._getValueToString(_item.C_DISTRICTS_CODE);
            C_WARDS_CODE = vString._getValueToString(_item.C_WARDS_CODE);
            C_ADRESS_CQHC = vString._getValueToString(_item.C_ADRESS_CQHC);
            C_ADRESS = vString._getValueToString(_item.C_ADRESS);
            C_TRANSITION_ADRESS = vString._getValueToString(_item.C_TRANSITION_ADRESS);
            C_EMAIL = vString._getValueToString(_item.C_EMAIL);
            C_PHONE = vString._getValueToString(_item.C_PHONE);
            C_FAX = vString._getValueToString(_item.C_FAX);
            C_WEBSITE = vString._getValueToString(_item.C_WEBSITE);
            C_REPLICENTATIVE = vString._getValueToString(_item.C_REPLICENTATIVE);
            C_POSITION = vString._getValueToString(_item.C_POSITION);
            C_SUBMITTED_PERSON_NAME = vString._getValueToString(_item.C_SUBMITTED_PERSON_NAME);
            C_CONTACT_NAME = vString._getValueToString(_item.C_CONTACT_NAME);
            C_MOBILE = vString._getValueToString(_item.C_MOBILE);
            C_TAX_AUTHORITIES_CODE = vString._getValueToString(_item.C_TAX_AUTHORITIES_CODE);
            C_COMPANY_TYPE = vString._getValueToString(_item.C_COMPANY_TYPE);
            // Non-text columns such as this date, C_MONEY, the two month counts, the certificate
            // validity dates and C_CONTRACT_DATE are copied directly, with no conversion.
            C_REGISTER_SERVICE_DATE = _item.C_REGISTER_SERVICE_DATE;
            C_YEAR_PACKAGE_CODE = vString._getValueToString(_item.C_YEAR_PACKAGE_CODE);
            C_SERVICE_PACKAGE_CODE = vString._getValueToString(_item.C_SERVICE_PACKAGE_CODE);
            C_TYPE_PAY = vString._getValueToString(_item.C_TYPE_PAY);
            C_MONEY = _item.C_MONEY;
            C_NUMBER_MONTH_REGULATION = _item.C_NUMBER_MONTH_REGULATION;
            C_NUMBER_MONTH_PROMOTION = _item.C_NUMBER_MONTH_PROMOTION;
            C_ACCOUNT_BANK = vString._getValueToString(_item.C_ACCOUNT_BANK);
            C_BANK_NAME = vString._getValueToString(_item.C_BANK_NAME);
            C_SERIAL_NUMBER = vString._getValueToString(_item.C_SERIAL_NUMBER);
            C_ISSUER_NAME = vString._getValueToString(_item.C_ISSUER_NAME);
            C_CERT_VALID_FROM = _item.C_CERT_VALID_FROM;
            C_CERT_VALID_TO = _item.C_CERT_VALID_TO;
            C_FRIENDLY_NAME = vString._getValueToString(_item.C_FRIENDLY_NAME);
            C_CERT_CONTENT = vString._getValueToString(_item.C_CERT_CONTENT);
            C_STATUS = vString._getValueToString(_item.C_STATUS);
            C_REPORT_PERIOD = vString._getValueToString(_item.C_REPORT_PERIOD);
            C_MAIL_CC = vString._getValueToString(_item.C_MAIL_CC);
            C_USE_MAIL_CC = vString._getValueToString(_item.C_USE_MAIL_CC);
            C_REGISTER_TYPE = vString._getValueToString(_item.C_REGISTER_TYPE);
            C_REGISTER_BY = vString._getValueToString(_item.C_REGISTER_BY);
            C_CONTRACT_NUMBER = vString._getValueToString(_item.C_CONTRACT_NUMBER);
            C_CONTRACT_DATE = _item.C_CONTRACT_DATE;
            C_SWITCH_STATUS = vString._getValueToString(_item.C_SWITCH_STATUS);
            C_REPORT_FILE_ID = vString._getValueToString(_item.C_REPORT_FILE_ID);
        }

        /// <summary>
        /// Copies the same column list as the MySQL constructor; a column added to only one of the
        /// two would keep its default for rows read from the other backend.
        /// </summary>
        public UnitModel(mssql_t_ihd_unit _item)
        {
            PK_UNIT = vString._getValueToString(_item.PK_UNIT);
            FK_ACCOUNT = vString._getValueToString(_item.FK_ACCOUNT);
            C_USER_NAME = vString._getValueToString(_item.C_USER_NAME);
            C_TAX_CODE = vString._getValueToString(_item.C_TAX_CODE);
            C_NAME = vString._getValueToString(_item.C_NAME);
            C_GROUP_UNIT_CODE = vString._getValueToString(_item.C_GROUP_UNIT_CODE);
            C_METHOD_CODE = vString._getValueToString(_item.C_METHOD_CODE);
            C_PROVINCE_CODE = vString._getValueToString(_item.C_PROVINCE_CODE);
            C_PROVINCE_CQHC_CODE = vString._getValueToString(_item.C_PROVINCE_CQHC_CODE);
            C_DISTRICTS_CODE = vString._getValueToString(_item.C_DISTRICTS_CODE);
            C_WARDS_CODE = vString._getValueToString(_item.C_WARDS_CODE);
            C_ADRESS_CQHC = vString._getValueToString(_item.C_ADRESS_CQHC);
            C_ADRESS = vString._getValueToString(_item.C_ADRESS);
            C_TRANSITION_ADRESS = vString._getValueToString(_item.C_TRANSITION_ADRESS);
            C_EMAIL = vString._getValueToString(_item.C_EMAIL);
            C_PHONE = vString._getValueToString(_item.C_PHONE);
            C_FAX = vString._getValueToString(_item.C_FAX);
            C_WEBSITE = vString._getValueToString(_item.C_WEBSITE);
            C_REPLICENTATIVE = vString._getValueToString(_item.C_REPLICENTATIVE);
            C_POSITION = vString._getValueToString(_item.C_POSITION);
            C_SUBMITTED_PERSON_NAME = vString._getValueToString(_item.C_SUBMITTED_PERSON_NAME);
            C_CONTACT_NAME = vString._getValueToString(_item.C_CONTACT_NAME);
            C_MOBILE = vString._getValueToString(_item.C_MOBILE);
            C_TAX_AUTHORITIES_CODE = vString._getValueToString(_item.C_TAX_AUTHORITIES_CODE);
            C_COMPANY_TYPE = vString._getValueToString(_item.C_COMPANY_TYPE);
            C_REGISTER_SERVICE_DATE = _item.C_REGISTER_SERVICE_DATE;
            C_YEAR_PACKAGE_CODE = vString._getValueToString(_item.C_YEAR_PACKAGE_CODE);
            C_SERVICE_PACKAGE_CODE = vString._getValueToString(_item.C_SERVICE_PACKAGE_CODE);
            C_TYPE_PAY = vString._getValueToString(_item.C_TYPE_PAY);
            C_MONEY = _item.C_MONEY;
            C_NUMBER_MONTH_REGULATION = _item.C_NUMBER_MONTH_REGULATION;
            C_NUMBER_MONTH_PROMOTION = _item.C_NUMBER_MONTH_PROMOTION;
            C_ACCOUNT_BANK = vString._getValueToString(_item.C_ACCOUNT_BANK);
            C_BANK_NAME = vString._getValueToString(_item.C_BANK_NAME);
            C_SERIAL_NUMBER = vString._getValueToString(_item.C_SERIAL_NUMBER);
            C_ISSUER_NAME = vString._getValueToString(_item.C_ISSUER_NAME);
            C_CERT_VALID_FROM = _item.C_CERT_VALID_FROM;
            C_CERT_VALID_TO = _item.C_CERT_VALID_TO;
            C_FRIENDLY_NAME = vString._getValueToString(_item.C_FRIENDLY_NAME);
            C_CERT_CONTENT = vString._getValueToString(_item.C_CERT_CONTENT);
            C_STATUS = vString._getValueToString(_item.C_STATUS);
            C_REPORT_PERIOD = vString._getValueToString(_item.C_REPORT_PERIOD);
            C_MAIL_CC = vString._getValueToString(_item.C_MAIL_CC);
            C_USE_MAIL_CC = vString._getValueToString(_item.C_USE_MAIL_CC);
            C_REGISTER_TYPE = vString._getValueToString(_item.C_REGISTER_TYPE);
            C_REGISTER_BY = vString._getValueToString(_item.C_REGISTER_BY);
            C_CONTRACT_NUMBER = vString._getValueToString(_item.C_CONTRACT_NUMBER);
            C_CONTRACT_DATE = _item.C_CONTRACT_DATE;
            C_SWITCH_STATUS = vString._getValueToString(_item.C_SWITCH_STATUS);
            C_REPORT_FILE_ID = vString._getValueToString(_item.C_REPORT_FILE_ID);
        }

        #region [Contructor]

        /// <summary>
        /// Merges an API customer into a model: a null model is replaced by a new one with a fresh
        /// Guid as PK_UNIT, and a given model keeps its key. Only the columns assigned below are
        /// overwritten; others such as C_PROVINCE_CQHC_CODE, C_WARDS_CODE, C_SERVICE_PACKAGE_CODE
        /// and C_MONEY keep their earlier values.
        /// </summary>
        public static UnitModel _convert(UnitModel _oUnitModel, ApiRegisterIvan.Customer _customer)
        {
            if (_oUnitModel == null)
            {
                _oUnitModel = new UnitModel();
                _oUnitModel.PK_UNIT = Guid.NewGuid().ToString();
            }
            _oUnitModel.FK_ACCOUNT = vString._getValueToString(_customer.id);
            _oUnitModel.C_USER_NAME = vString._getValueToString(_customer.username);
            _oUnitModel.C_TAX_CODE = vString._getValueToString(_customer.tax_code);
            _oUnitModel.C_NAME = vString._getValueToString(_customer.name);
            _oUnitModel.C_PROVINCE_CODE = vString._getValueToString(_customer.city_code);
            // The district code is reset to an empty string every time, whatever the model held
            // before.
            _oUnitModel.C_DISTRICTS_CODE = "";
            _oUnitModel.C_ADRESS = vString._getValueToString(_customer.address_business);
            _oUnitModel.C_TRANSITION_ADRESS = vString._getValueToString(_customer.address_transaction);
            _oUnitModel.C_METHOD_CODE = vString._getValueToString(_customer.declaration_form);
            _oUnitModel.C_GROUP_UNIT_CODE = vString._getValueToString(_customer.group_unit);
            _oUnitModel.C_EMAIL = vString._getValueToString(_customer.email);
            _oUnitModel.C_PHONE = vString._getValueToString(_customer.phone_number);
            _oUnitModel.C_FAX = vString._getValueToString(_customer.fax_number);
            _oUnitModel.C_WEBSITE = vString._getValueToString(_customer.website);
            _oUnitModel.C_REPLICENTATIVE = vString._getValueToString(_customer.surrogate_name);
            _oUnitModel.C_POSITION = vString._getValueToString(_customer.surrogate_position);
            _oUnitModel.C_CONTACT_NAME = vString._getValueToString(_customer.contact_person_name);
            _oUnitModel.C_SUBMITTED_PERSON_NAME = vString._getValueToString(_customer.submitted_person_name);
            _oUnitModel.C_MOBILE = vString._getValueToString(_customer.contact_mobile);
            _oUnitModel.C_TAX_AUTHORITIES_CODE = vString._getValueToString(_customer.tax_department);
            _oUnitModel.C_ACCOUNT_BANK = vString._getValueToString(_customer.bank_account);
            _oUnitModel.C_BANK_NAME = vString._getValueToString(_customer.bank_name);
            _oUnitModel.C_SERIAL_NUMBER = vString._getValueToString(_customer.cert_serial);
            _oUnitModel.C_ISSUER_NAME = vString._getValueToString(_customer.cert_provider);
            // The certificate dates are replaced only when the API sends them, so a null from the
            // API leaves the earlier date in place.
            if (_customer.cert_valid_from != null) _oUnitModel.C_CERT_VALID_FROM = (vDateTime._convertToDataTime(_customer.cert_valid_from));
            if (_customer.cert_valid_to != null) _oUnitModel.C_CERT_VALID_TO = (vDateTime._convertToDataTime(_customer.cert_valid_to));
            _oUnitModel.C_CERT_CONTENT = vString._getValueToString(_customer.cert_content);
            _oUnitModel.C_STATUS = vString._getValueToString(_customer.service_status);
            _oUnitModel.C_REPORT_PERIOD = vString._getValueToString(_customer.report_period);
            _oUnitModel.C_REGISTER_TYPE = vString._getValueToString(_customer.register_type);
            _oUnitModel.C_REGISTER_BY = vString._getValueToString(_customer.agency_name);
            _oUnitModel.C_CONTRACT_NUMBER = vString._getValueToString(_customer.contract_number);
            // These three values are assigned without vString._getValueToString, so the model
            // takes the API value exactly as received.
            _oUnitModel.C_CONTRACT_DATE = _customer.contract_date;
            _oUnitModel.C_SWITCH_STATUS = _customer.switch_status;
            _oUnitModel.C_REPORT_FILE_ID = _customer.report_file_id;
            return _oUnitModel;
        }

        /// <summary>
        /// Calls the "layThongTinTaiKhoan" endpoint with GET through vAPI._putDataIVAN, using the
        /// server config in the settings, and merges the returned customer into _obj. If the
        /// response is empty, the status is not "success" or data is null, _obj comes back
        /// unchanged.
        /// </summary>
        public static UnitModel _layThongTinDonVi(objSettings _objSettings, UnitModel _obj)
        {
            // A null _obj is replaced here by an empty model, so _convert then receives a non-null
            // model, takes no Guid branch and leaves PK_UNIT unset.
            if (_obj == null) _obj = new UnitModel();
            string _myData = vAPI._putDataIVAN(_objSettings, _objSettings._oServerConfigVan, "GET", "layThongTinTaiKhoan", "", true);
            if (vString._getValueToString(_myData) != "")
            {
                // There is no catch here, so malformed JSON makes JsonConvert throw to the caller.
                ApiRegisterIvan _resultApiRegister = JsonConvert.DeserializeObject<ApiRegisterIvan>(_myData);
                if (_resultApiRegister.status == "success" && _resultApiRegister.data != null)
                    _obj = _convert(_obj, _resultApiRegister.data.customer);
            }
            return _obj;
        }

        /// <summary>
        /// clone shallow
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone copies each field value into a new UnitModel, so the inherited
            // columns and the extra properties are both carried over.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// A null list gives an empty list, not null. Clones keep the source order, and a null
        /// element would throw at item.Clone().
        /// </summary>
        public static List<UnitModel> _cloneList(List<UnitModel> lst)
        {
            List<UnitModel> _myData = new List<UnitModel>();
            if (lst != null)
            {
                foreach (var item in lst)
                {
                    _myData.Add((UnitModel)item.Clone());
                }
            }
            return _myData;
        }

        #endregion [Contructor]

        #region [Business Logic Layer]

        /// <summary>
        /// Reads the whole unit table into memory with ToList before conversion, so the context can
        /// be disposed once the block ends. A ConnectionType other than "MySqlServer" or
        /// "SqlServer" matches no case and yields an empty list.
        /// </summary>
        public static List<UnitModel> _loadData(objSettings _objSettings)
        {
            try
            {
                List<UnitModel> _result = new List<UnitModel>();
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        using (mysql_ihoadonEntities _context_mysql = new mysql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            List<mysql_t_ihd_unit> _resultList_mysql = _context_mysql.mysql_t_ihd_unit.ToList();
                            _result = ConvertIEnumerate(_resultList_mysql);
                        }
                        break;

                    case "SqlServer":
                        using (mssql_ihoadonEntities _context_mssql = new mssql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            List<mssql_t_ihd_unit> _resultList_mssql = _context_mssql.mssql_t_ihd_unit.ToList();
                            _result = ConvertIEnumerate(_resultList_mssql);
                        }
                        break;
                }
                return _result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The username filter runs inside the database query and is an exact match. With several
        /// matching rows the first is returned; with none, or with an unknown connection type, the
        /// result is null.
        /// </summary>
        public static UnitModel _loadDataByUsername(objSettings _objSettings, string _username)
        {
            try
            {
                List<UnitModel> _result = new List<UnitModel>();
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        using (mysql_ihoadonEntities _context_mysql = new mysql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            List<mysql_t_ihd_unit> _resultList_mysql = _context_mysql.mysql_t_ihd_unit.Where(p => p.C_USER_NAME == _username).ToList();
                            _result = ConvertIEnumerate(_resultList_mysql);
                        }
                        break;

                    case "SqlServer":
                        using (mssql_ihoadonEntities _context_mssql = new mssql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            List<mssql_t_ihd_unit> _resultList_mssql = _context_mssql.mssql_t_ihd_unit.Where(p => p.C_USER_NAME == _username).ToList();
                            _result = ConvertIEnumerate(_resultList_mssql);
                        }
                        break;
                }
                return _result.FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reports true only when a row matches both PK_UNIT and C_TAX_CODE of _obj, so a row with
        /// the same key but another tax code counts as absent.
        /// </summary>
        public static bool _checkExist(objSettings _objSettings, UnitModel _obj)
        {
            try
            {
                bool _result = false;
                string PK_UNIT;
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        using (mysql_ihoadonEntities _context_mysql = new mysql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            mysql_t_ihd_unit _unit_mysql = _context_mysql.mysql_t_ihd_unit.Where(p => p.PK_UNIT == _obj.PK_UNIT && p.C_TAX_CODE == _obj.C_TAX_CODE).FirstOrDefault();
                            if (_unit_mysql != null) _result = true;
                        }
                        break;

                    case "SqlServer":
                        using (mssql_ihoadonEntities _context_msssql = new mssql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            // On SQL Server a null or empty PK_UNIT is replaced by a freshly
                            // generated Guid before the query, so such a model is looked up under
                            // a new key rather than an empty one.
                            PK_UNIT = vString._getValueToString(_obj.PK_UNIT).Length > 0 ? _obj.PK_UNIT : Guid.NewGuid().ToString();
                            mssql_t_ihd_unit _unit_mssql = _context_msssql.mssql_t_ihd_unit.Where(p => p.PK_UNIT == PK_UNIT && p.C_TAX_CODE == _obj.C_TAX_CODE).FirstOrDefault();
                            if (_unit_mssql != null) _result = true;
                        }
                        break;
                }
                return _result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// True when the account is non-empty and is one of the four listed values, or when its
        /// converted number lies between 9999999901 and 9999999999 inclusive. For example,
        /// "9999999950" gives true and "9999999900" gives false.
        /// </summary>
        public static bool _isAcountTest(string _account)
        {
            if (vString._getValueToString(_account) != "" && (_account == "0102519043" || _account == "0102519044" || _account == "0102519045" || _account == "0102519046" || (9999999901 <= NumberUtils._attemptConvertDecimal(_account) && NumberUtils._attemptConvertDecimal(_account) <= 9999999999))) return true;
            return false;
        }

        /// <summary>
        /// The match is exact and case-sensitive, with no trimming: a listed code with a trailing
        /// space, or a null, returns false.
        /// </summary>
        public static bool _checkIsBradeTor(string _taxcode)
        {
            if (_taxcode == "0104397416" || _taxcode == "2500173773" || _taxcode == "2500212976" || _taxcode == "2500214652" || _taxcode == "2500222572" || _taxcode == "2500235250" || _taxcode == "2500239985" || _taxcode == "2500251358" || _taxcode == "2500260507" || _taxcode == "2500288132" || _taxcode == "3301164790" || _taxcode == "4000467137" || _taxcode == "4000478259" || _taxcode == "4600409440" || _taxcode == "5000291196")
                return true;
            return false;
        }

        /// <summary>
        /// Branch codes with a suffix are listed one by one, so "0200140413-002" returns true,
        /// while the bare "0200140413", which is not listed, returns false.
        /// </summary>
        public static bool _checkIsPriveBex(string _taxcode)
        {
            if (_taxcode == "0200887156" || _taxcode == "0200989824" || _taxcode == "0200140413-004" || _taxcode == "0200912412" || _taxcode == "0200140413-002" || _taxcode == "0201060520" || _taxcode == "5100308598" || _taxcode == "0200140413-003" || _taxcode == "0200140413-007" || _taxcode == "0200974553" || _taxcode == "0200902439" || _taxcode == "0200983773" || _taxcode == "0311864429" || _taxcode == "0104077014" || _taxcode == "4600507254" || _taxcode == "0600461651" || _taxcode == "0200989824")
                return true;
            return false;
        }

        /// <summary>
        /// The parent code "0109067450" and its branch "0109067450-001" each appear in the list;
        /// any other branch of that parent returns false.
        /// </summary>
        public static bool _checkIsValsatra(string _taxcode)
        {
            if (_taxcode == "0105284398" || _taxcode == "0700525789" || _taxcode == "0105315261-002" || _taxcode == "0109067450" || _taxcode == "0109067450-001")
                return true;
            return false;
        }

        /// <summary>
        /// The same exact comparison against four fixed values, one of which is a branch code with
        /// a suffix.
        /// </summary>
        public static bool _checkIsMelnoTro(string _taxcode)
        {
            if (_taxcode == "0311938695" || _taxcode == "0311938695-004" || _taxcode == "0313257606" || _taxcode == "5801247086") return true;
            return false;
        }

        public static bool _checkIsPrimeGroup(string _taxcode)
        {
            // No tax code of this group is known to this library, so every code is outside it.
            return false;
        }

        /// <summary>
        /// When _isUpdate is false, a new entity copied from _obj is added, which inserts it. When
        /// true, the tracked row with the same PK_UNIT is loaded and _obj is copied onto it, so
        /// SaveChanges writes an update. If no row has that key, nothing is changed, but
        /// SaveChanges still runs.
        /// </summary>
        public static bool _update(objSettings _objSettings, UnitModel _obj, bool _isUpdate)
        {
            try
            {
                bool _result = false;
                mysql_ihoadonEntities _context_mysql;
                mysql_t_ihd_unit _update_mysql = new mysql_t_ihd_unit();
                mssql_ihoadonEntities _context_mssql;
                mssql_t_ihd_unit _update_mssql = new mssql_t_ihd_unit();
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        using (_context_mysql = new mysql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            _update_mysql = new mysql_t_ihd_unit();
                            if (!_isUpdate)
                            {
                                // In the MySQL branch the entity is created only on the insert
                                // path; the update path copies onto the row that was loaded.
                                _update_mysql = _obj._copyPropertiesTo<UnitModel, mysql_t_ihd_unit>(new mysql_t_ihd_unit());
                                _context_mysql.mysql_t_ihd_unit.Add(_update_mysql);
                            }
                            else
                            {
                                _update_mysql = _context_mysql.mysql_t_ihd_unit.Where(p => p.PK_UNIT == _obj.PK_UNIT).FirstOrDefault();
                                if (_update_mysql != null) _obj._copyPropertiesTo<UnitModel, mysql_t_ihd_unit>(_update_mysql);
                            }
                            // SaveChanges returns a count of zero or more, so _result becomes true
                            // whenever saving does not throw, even when no row was written. It
                            // stays false only for an unknown connection type.
                            if (_context_mysql.SaveChanges() > -1) _result = true;
                        }
                        break;

                    case "SqlServer":
                        using (_context_mssql = new mssql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            // The SQL Server branch builds the copied entity before checking
                            // _isUpdate; on the update path the variable is then replaced by the
                            // tracked row, which is the one that receives the values.
                            _update_mssql = _obj._copyPropertiesTo<UnitModel, mssql_t_ihd_unit>(new mssql_t_ihd_unit());
                            if (!_isUpdate)
                            {
                                _context_mssql.mssql_t_ihd_unit.Add(_update_mssql);
                            }
                            else
                            {
                                _update_mssql = _context_mssql.mssql_t_ihd_unit.Where(p => p.PK_UNIT == _obj.PK_UNIT).FirstOrDefault();
                                if (_update_mssql != null) _obj._copyPropertiesTo<UnitModel, mssql_t_ihd_unit>(_update_mssql);
                            }
                            if (_context_mssql.SaveChanges() > -1) _result = true;
                        }
                        break;
                }
                return _result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Removes the row whose PK_UNIT matches, if there is one, and saves. The method returns
        /// true even when no row matched, and false only when the connection type matches neither
        /// case.
        /// </summary>
        public static bool _delete(objSettings _objSettings, UnitModel _obj)
        {
            try
            {
                bool _result = false;
                mysql_ihoadonEntities _context_mysql;
                mysql_t_ihd_unit _Delete_mysql;
                mssql_ihoadonEntities _context_mssql;
                mssql_t_ihd_unit _Delete_mssql;
                switch (_objSettings._oConnectionType.ConnectionType)
                {
                    case "MySqlServer":
                        using (_context_mysql = new mysql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            _Delete_mysql = _context_mysql.mysql_t_ihd_unit.Where(p => p.PK_UNIT == _obj.PK_UNIT).FirstOrDefault();
                            if (_Delete_mysql != null) _context_mysql.mysql_t_ihd_unit.Remove(_Delete_mysql);
                            _context_mysql.SaveChanges();
                            _result = true;
                        }
                        break;

                    case "SqlServer":
                        using (_context_mssql = new mssql_ihoadonEntities(_objSettings._oConnectionType))
                        {
                            _Delete_mssql = _context_mssql.mssql_t_ihd_unit.Where(p => p.PK_UNIT == _obj.PK_UNIT).FirstOrDefault();
                            if (_Delete_mssql != null) _context_mssql.mssql_t_ihd_unit.Remove(_Delete_mssql);
                            _context_mssql.SaveChanges();
                            _result = true;
                        }
                        break;
                }
                return _result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes each model in turn; every call opens its own context and saves on its own. If
        /// one throws, the deletions already saved stay committed and the exception reaches the
        /// caller. A null list throws at the foreach, and a finished loop always returns true.
        /// </summary>
        public static bool _delete(objSettings _objSettings, List<UnitModel> _lst)
        {
            try
            {
                bool _result = false;
                foreach (var item in _lst)
                {
                    _delete(_objSettings, item);
                }
                _result = true;
                return _result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion [Business Logic Layer]

        #region [Custom Fuction]

        /// <summary>
        /// Converts each MySQL row through the matching constructor and keeps the source order; a
        /// null source throws at the foreach.
        /// </summary>
        public static List<UnitModel> ConvertIEnumerate(List<mysql_t_ihd_unit> source)
        {
            List<UnitModel> _result = new List<UnitModel>();
            foreach (var item in source)
            {
                _result.Add(new UnitModel(item));
            }
            return _result;
        }

        /// <summary>
        /// The SQL Server overload; the compiler picks the overload from the list's element type,
        /// so each backend reaches its own constructor.
        /// </summary>
        public static List<UnitModel> ConvertIEnumerate(List<mssql_t_ihd_unit> source)
        {
            List<UnitModel> _result = new List<UnitModel>();
            foreach (var item in source)
            {
                _result.Add(new UnitModel(item));
            }
            return _result;
        }

        #endregion [Custom Fuction]
    }
}
