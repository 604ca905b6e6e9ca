/*
 * Logs in to the invoice service using one of two request shapes, chosen by IsLoginBySeller, and
 * on success stores the returned token and account details in local configuration.
 * _dangNhapTaiKhoan posts through _putDataIVAN and parses the reply into ApiDangNhapTaiKhoan. When
 * IsConnectionSuccess is set, it writes JWT_TOKEN, CONFIG_ACCOUNT_INFO and LOCK_ACCOUNT through
 * ConfigModel._updateByName. In seller mode it also creates missing ActiveModel and UnitModel
 * records from the reply's account block. A failed login can prompt for a new password and loop
 * back to retry; an empty reply or an exception gives null.
 */
using System;
using LIB.API.Output;
using Newtonsoft.Json;
using LIB.Model;
using LIB.Library;
using LIB.Admin;
using System.Windows.Forms;
using Aspose.Cells;
using LIB.API;
using System.Security.Cryptography.X509Certificates;

namespace LIB.Library
{
    public partial class vAPI
    {
/// <summary>
/// Returns the parsed reply even when the login failed, so callers must check status themselves;
/// null means an empty reply or a caught exception. isShowInputPass enables the lock handling and
/// the password dialog; without it, a failed reply only clears the clone's token.
/// </summary>
public static ApiDangNhapTaiKhoan _dangNhapTaiKhoan(objSettings _objSettings, bool isShowInputPass)
{
    try
    {
        // set is cloned once, before the loop, so a password typed into the dialog stays in place
        // for the next pass while _objSettings is left as it was.
        objSettings set = (objSettings)_objSettings.Clone();
        ApiDangNhapTaiKhoan oItems = null;
        while (true)
        {
            var data = "";
            // settings is recloned on every pass, so the seller branch's edits to its VAN url and
            // credentials never carry over into set or _objSettings.
            var settings = (objSettings)_objSettings.Clone();
            if (!_objSettings._oSystemPara.IsLoginBySeller)
            {
                // The non-seller body nests username and password under a user object and is sent
                // to dangNhapTaiKhoan using set's VAN config.
                var Json = Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    user = new
                    {
                        username = vString._getValueToString(_objSettings._oServerConfigHoaDon.UserName),
                        password = vString._getValueToString(_objSettings._oServerConfigHoaDon.Pass)
                    }
                });
                data = _putDataIVAN(set, set._oServerConfigVan, "POST", "dangNhapTaiKhoan", Json, false);
            }
            else
            {
                // The VAN config gets its own clone before its url and credentials are replaced,
                // so these edits land on a fresh object.
                settings._oServerConfigVan = (objServerConfig)_objSettings._oServerConfigVan.Clone();
                settings._oServerConfigVan.Url = Config.ApiAddressKeKhaiHoaDonV3;
                settings._oServerConfigVan.UserName = "superadmin";
                settings._oServerConfigVan.Pass = Config.PASS_IVAN_NEW;

                var userCode = vString._getValueToString(settings._oServerConfigHoaDon.UserName);
                if (userCode.Length == 13) // Nếu là mã số thuế 13 số thì phải thêm dấu gạch sau 10 số : 0100000000-001
                {
                    // Codes of any other length, such as a 10-digit one, are sent unchanged.
                    userCode = userCode.Substring(0, 10) + "-" + userCode.Substring(10, 3);
                }

                var Json = Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    username = userCode,
                    password = "superadmin",
                    seller_id = Config.PASS_IVAN_NEW
                });

                // The seller login posts to login using the edited settings, not set as the other
                // branch does.
                data = _putDataIVAN(settings, settings._oServerConfigVan, "POST", "login", Json, false);
            }
            // An empty reply skips all parsing and reaches the break, so the method returns null.
            if (data != "")
            {
                oItems = JsonConvert.DeserializeObject<ApiDangNhapTaiKhoan>(data);
                // Success needs a non-null object, a non-null data block and status equal to
                // "success"; anything else goes to the failure branch.
                if (oItems != null && oItems.data != null && oItems.status == "success")
                {
                    // The token and account records are persisted only when the connection flag is
                    // set; otherwise the clone's token is cleared and the reply is returned as it
                    // is.
                    if (_objSettings._oConnectionType.IsConnectionSuccess)
                    {
                        var oConfig = new ConfigModel()
                        {
                            C_NAME = "JWT_TOKEN"
                        };

                        if (!_objSettings._oSystemPara.IsLoginBySeller)
                        {
                            set.jwt_token = oItems.data.jwt_token;
                            set._oServerConfigVan.UserName = vString._getValueToString(set._oServerConfigVan.UserName);
                            set._oServerConfigVan.Pass = vString._getValueToString(set._oServerConfigVan.Pass);
                            // The stored value has the form token;expiration_time.
                            oConfig.C_VALUE = oItems.data.jwt_token + ";" + oItems.data.expiration_time;
                        }
                        else
                        {
                            // The seller reply is read as dynamic JSON, with the token taken from
                            // data.access_token and account details from data.account by key path.
                            dynamic Json1 = Newtonsoft.Json.JsonConvert.DeserializeObject(data);
                            set.jwt_token = vString._getValueToString(Json1["data"]["access_token"]);
                            // Here the second part is the local time of login in yyyy-MM-dd
                            // HH:mm:ss.fff, not an expiry sent by the server.
                            oConfig.C_VALUE = set.jwt_token + ";" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

                            // An existing active record for this username is kept; a missing one
                            // is created with empty active and end dates and the username as both
                            // transaction code and account.
                            var oUser = ActiveModel._loadDataByUsername(settings);
                            if (oUser == null)
                            {
                                oUser = new ActiveModel()
                                {
                                    PK_ACTIVE = Guid.NewGuid().ToString(),
                                    C_TRANSACTION_CODE = settings._oServerConfigHoaDon.UserName,
                                    FK_ACCOUNT = settings._oServerConfigHoaDon.UserName,
                                    C_ACTIVE_DATE = "",
                                    C_TO_DATE = ""
                                };

                                ActiveModel._update(settings, oUser, false);
                            }

                            // A unit record is likewise created only when none exists for the
                            // username, and it is filled field by field from data.account.
                            var unit = UnitModel._loadDataByUsername(settings, settings._oServerConfigHoaDon.UserName);
                            if (unit == null)
                            {
                                unit = new UnitModel();
                                unit.PK_UNIT = Guid.NewGuid().ToString();
                                unit.FK_ACCOUNT = vString._getValueToString(Json1["data"]["account"]["id"]);
                                unit.C_USER_NAME = settings._oServerConfigHoaDon.UserName;
                                unit.C_TAX_CODE = vString._getValueToString(Json1["data"]["account"]["tax_code"]);
                                unit.C_NAME = vString._getValueToString(Json1["data"]["account"]["name"]);
                                unit.C_GROUP_UNIT_CODE = vString._getValueToString(Json1["data"]["account"]["account_type"]);
                                unit.C_PROVINCE_CODE = vString._getValueToString(Json1["data"]["account"]["tax_province_code"]);
                                unit.C_DISTRICTS_CODE = vString._getValueToString(Json1["data"]["account"]["tax_district_code"]);
                                unit.C_ADRESS = vString._getValueToString(Json1["data"]["account"]["business_address"]);
                                unit.C_TRANSITION_ADRESS = vString._getValueToString(Json1["data"]["account"]["transaction_address"]);
                                unit.C_PHONE = vString._getValueToString(Json1["data"]["account"]["phone"]);
                                unit.C_EMAIL = vString._getValueToString(Json1["data"]["account"]["email"]);
                                unit.C_FAX = vString._getValueToString(Json1["data"]["account"]["fax"]);
                                unit.C_WEBSITE = vString._getValueToString(Json1["data"]["account"]["website"]);
                                unit.C_REPLICENTATIVE = vString._getValueToString(Json1["data"]["account"]["surrogate_name"]);
                                unit.C_POSITION = vString._getValueToString(Json1["data"]["account"]["surrogate_position"]);
                                unit.C_CONTACT_NAME = vString._getValueToString(Json1["data"]["account"]["contact_person_name"]);
                                unit.C_METHOD_CODE = vString._getValueToString(Json1["data"]["account"]["company_type"]);
                                unit.C_SERVICE_PACKAGE_CODE = vString._getValueToString(Json1["data"]["account"]["package_code"]);
                                unit.C_TYPE_PAY = vString._getValueToString(Json1["data"]["account"]["payment_type"]);
                                unit.C_STATUS = vString._getValueToString(Json1["data"]["account"]["status"]);
                                unit.C_BANK_NAME = vString._getValueToString(Json1["data"]["account"]["bank_name"]);
                                unit.C_ACCOUNT_BANK = vString._getValueToString(Json1["data"]["account"]["bank_account_number"]);
                                unit.C_REPORT_PERIOD = vString._getValueToString(Json1["data"]["account"]["report_period"]);
                                UnitModel._update(settings, unit, false);
                            }
                        }
                    
                        // The token is copied onto the caller's settings object before the config
                        // rows are written.
                        _objSettings.jwt_token = set.jwt_token;
                        ConfigModel._updateByName(set, oConfig);

                        // The username and password are joined with a colon and base64-encoded;
                        // for example, user a and password b give the base64 of "a:b".
                        var oConfigAccount = new ConfigModel()
                        {
                            C_NAME = "CONFIG_ACCOUNT_INFO",
                            C_VALUE = Security._base64Encode(_objSettings._oServerConfigHoaDon.UserName + ":" + _objSettings._oServerConfigHoaDon.Pass)
                        };

                        ConfigModel._updateByName(set, oConfigAccount);

                      
                        // On success LOCK_ACCOUNT is written as "true" and both in-memory
                        // _khoataikhoan flags are cleared; the VE017 branch below does the
                        // opposite.
                        ConfigModel oConfigLock = new ConfigModel()
                        {
                            C_NAME = "LOCK_ACCOUNT",
                            C_VALUE = "true"
                        };
                        ConfigModel._updateByName(_objSettings, oConfigLock);

                        set._khoataikhoan = false;
                        _objSettings._khoataikhoan = false;
                        return oItems;
                    }
                    else
                    {
                        set.jwt_token = "";
                        return oItems;
                    }
                }
                else
                {
                    //Kiểm tra tài khoản bị khóa
                    if (isShowInputPass && _objSettings._oConnectionType.IsConnectionSuccess)
                    {
                        ConfigModel oConfigLock = new ConfigModel()
                        {
                            C_NAME = "LOCK_ACCOUNT"
                        };

                        // Code VE017 is the case handled as a locked account: it writes
                        // LOCK_ACCOUNT as "false", shows the message, sets _khoataikhoan and
                        // returns without offering the password prompt.
                        if (oItems != null && oItems.code == "VE017")
                        {
                            oConfigLock.C_VALUE = "false";
                            ConfigModel._updateByName(_objSettings, oConfigLock);
                            Publib._showError("Tài khoản đã bị khóa.", "Thông báo");
                            _objSettings._khoataikhoan = true;
                            return oItems;
                        }
                        else
                        {
                            // Any other failure shows the server's message when it is non-empty,
                            // then opens the password dialog.
                            if (oItems != null && vString._getValueToString(oItems.message).Length > 0)
                                Publib._showError(oItems.message, "Thông báo");

                            // Màn hình nhập mật khẩu
                            LIB.Message.MessageConfirmPass pass = new LIB.Message.MessageConfirmPass(set);
                            pass.ShowDialog();
                            if (pass._isOK)
                            {
                                // The typed text becomes the password in both server configs of
                                // set, and continue runs the whole login again from the top.
                                set._oServerConfigVan.Pass = set._oServerConfigHoaDon.Pass = pass.txtPass.Text;
                                continue;
                            }
                            else
                            {
                                // Cancelling the dialog ends the loop and returns the failed
                                // reply.
                                _objSettings = set;
                                return oItems;
                            }
                        }
                    }
                    else
                    {
                        // Without the dialog or a connection, a failed reply simply clears the
                        // clone's token and is returned.
                        set.jwt_token = "";
                        return oItems;
                    }
                }
            }
            break;
        }
        return null;
    }
    catch (Exception ex)
    {
        // Any exception thrown in the loop, such as from deserializing the reply, is shown to the
        // user and reported as null.
        Publib._showError(ex);
        return null;
    }
}
    }
}
