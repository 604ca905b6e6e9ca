/*
 * Fetches a unit's invoice templates from a remote API and returns them as FormTypeOutput.formtype
 * items. The IsLoginBySeller system flag picks one of two calls: a GET to "templates" against an
 * overridden server config, or a POST to "layDanhSachMauHoaDon" with the unit's tax code. Each
 * reply shape is mapped into the same list type, and failures come back as an empty list with the
 * reason in the ref message.
 */
using System;
using System.Collections.Generic;
using LIB.API.Output;
using LIB.Database.MySql;
using LIB.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LIB.Model
{
    public partial class FormTypeModel: mysql_t_ihd_form_type,ICloneable
    {
        /// <summary>
        /// _message is only written when the reply parses but is not a successful reply with data;
        /// an empty reply leaves it unchanged.
        /// </summary>
        public static List<FormTypeOutput.formtype> _layDanhSachMauHoaDon(objSettings _objSettings, UnitModel _oUnitModel, bool _isLogin, ref string _message)
        {
            List<FormTypeOutput.formtype> o_FormTypes = new List<FormTypeOutput.formtype>();

            // Works on a clone so the seller branch can replace server settings without writing
            // them into the caller's _objSettings.
            objSettings _oSetting = (objSettings)_objSettings.Clone();

            string _data = "";
            if (_oSetting._oSystemPara.IsLoginBySeller)
            {
                // The server config is cloned again before Url, UserName and Pass are overwritten,
                // so these writes go to that clone.
                _oSetting._oServerConfigVan = (objServerConfig)_objSettings._oServerConfigVan.Clone();
                _oSetting._oServerConfigVan.Url = Admin.Config.ApiAddressKeKhaiHoaDonV3;
                _oSetting._oServerConfigVan.UserName = "superadmin";
                _oSetting._oServerConfigVan.Pass = Admin.Config.PASS_IVAN_NEW;
                // options[raw_file]=1 asks for each template's raw_file, which later fills
                // form_file.
                _data = vAPI._putDataIVAN(_oSetting, _oSetting._oServerConfigVan, "GET", "templates", "options[raw_file]=1", _isLogin);
            }
            else
            {
                // The body wraps the tax code in the paramBody/taxCodeParam shape, with a null
                // C_TAX_CODE passed through vString._getValueToString.
                string jsonString = JsonConvert.SerializeObject(new paramBody<taxCodeParam<string>>(new taxCodeParam<string>(vString._getValueToString(_oUnitModel.C_TAX_CODE))));
                _data = vAPI._putDataIVAN(_oSetting, _oSetting._oServerConfigVan, "POST", "layDanhSachMauHoaDon", jsonString, _isLogin);
            }

            // An empty or null reply skips parsing and yields a fresh empty list.
            if (vString._getValueToString(_data) != "")
            {
                var _obj = JsonConvert.DeserializeObject<FormTypeOutput>(_data);

                if (_obj.status == "success" && _obj.data!=null)
                {
                    // The non-seller reply already matches FormTypeOutput, so
                    // data.list_invoice_form is used as is.
                    if (!_oSetting._oSystemPara.IsLoginBySeller)
                    {
                        o_FormTypes = _obj.data.list_invoice_form;
                    }
                    else
                    {
                        // The seller reply keeps its templates under data.templates with different
                        // field names, so it is parsed again as dynamic JSON and copied field by
                        // field.
                        dynamic outputTH = JsonConvert.DeserializeObject(_data);
                        var jarr = (JArray)outputTH["data"]["templates"];
                        for (int i = 0; i < jarr.Count; i++)
                        {
                            FormTypeOutput.formtype ft1 = new FormTypeOutput.formtype();
                            ft1.id = vString._getValueToString(outputTH["data"]["templates"][i]["id"]);
                            ft1.invoice_form = vString._getValueToString(outputTH["data"]["templates"][i]["invoice_form"]);
                            ft1.invoice_type = vString._getValueToString(outputTH["data"]["templates"][i]["invoice_type"]);
                            // Several fields are renamed while copying, for example template_code
                            // becomes number_form, invoice_series becomes symbol and
                            // seller_sign_position becomes sign_position.
                            ft1.number_form = vString._getValueToString(outputTH["data"]["templates"][i]["template_code"]);
                            ft1.symbol = vString._getValueToString(outputTH["data"]["templates"][i]["invoice_series"]);
                            ft1.update_date = vString._getValueToString(outputTH["data"]["templates"][i]["updated_at"]);
                            ft1.username = vString._getValueToString(outputTH["data"]["templates"][i]["username"]);
                            ft1.user_name = vString._getValueToString(outputTH["data"]["templates"][i]["user_name"]);
                            ft1.unit_info = vString._getValueToString(outputTH["data"]["templates"][i]["json_data"]);
                            ft1.is_discount = vString._getValueToString(outputTH["data"]["templates"][i]["is_discount"]);
                            // Flag fields go through NumberUtils._attemptConvertBool, while the
                            // rest become strings through vString._getValueToString.
                            ft1.is_multi_pages = NumberUtils._attemptConvertBool(outputTH["data"]["templates"][i]["is_multi_pages"]);
                            ft1.is_multi_vat = NumberUtils._attemptConvertBool(outputTH["data"]["templates"][i]["is_multi_vat"]);
                            ft1.is_use_form_convert = NumberUtils._attemptConvertBool(outputTH["data"]["templates"][i]["is_use_form_convert"]);
                            ft1.sign_position = vString._getValueToString(outputTH["data"]["templates"][i]["seller_sign_position"]);
                            ft1.buyer_sign_position = vString._getValueToString(outputTH["data"]["templates"][i]["buyer_sign_position"]);
                            ft1.display_no_vat = vString._getValueToString(outputTH["data"]["templates"][i]["symbol_no_vat"]);
                            ft1.create_date = vString._getValueToString(outputTH["data"]["templates"][i]["created_at"]);
                            ft1.form_file = vString._getValueToString(outputTH["data"]["templates"][i]["raw_file"]);
                            ft1.is_view_pages_xy = NumberUtils._attemptConvertBool(outputTH["data"]["templates"][i]["is_view_pages_xy"]);
                            ft1.is_invoice_with_code = NumberUtils._attemptConvertBool(outputTH["data"]["templates"][i]["is_invoice_with_code"]);
                            ft1.is_with_code = NumberUtils._attemptConvertBool(outputTH["data"]["templates"][i]["is_with_code"]);
                            ft1.is_decree_new = NumberUtils._attemptConvertBool(outputTH["data"]["templates"][i]["is_decree_new"]);
                            ft1.type_circulars = vString._getValueToString(outputTH["data"]["templates"][i]["type_circulars"]);

                            o_FormTypes.Add(ft1);
                        }
                    }
                }
                else
                {
                    // A non-success status, or success with null data, ends here and returns the
                    // still-empty list.
                    _message = _obj != null ? _obj.message : "";
                }

                // On success this list holds one entry per template in the reply, in reply order.
                return o_FormTypes;
            }
            else
            {
                return new List<FormTypeOutput.formtype>();
            }
        }
    }
}
