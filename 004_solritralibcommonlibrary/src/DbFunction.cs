/*
 * Holds the settings used to call an API and chooses which row of the admin config.xml applies to
 * a given user. _xmlReadConfig loads every row under /root/data_list/row and takes the first
 * active one. For a non-empty user name, it may swap that row for another by looking the user up
 * in JSON account lists under Publib.PathFileAccounts, after cutting the name at its first
 * underscore. objUnit is the entry type of those lists, and the result holds at most one
 * objConfig. A new objSettingApi also fills its proxy client from
 * objProxyClient._getProxyClient().
 */
using System;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices;

using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace solritra.lib.common.library
{
    public class objSettingApi
    {
        public string Url { set; get; }
        public string UserName { set; get; }
        public string Pass { set; get; }
        public string jwt_token { set; get; }
        public string path_cert { set; get; }
        public string pass_cert { set; get; }
        public string user_agent { set; get; }
        public string UserNameSOLRITRA { set; get; }
        public string api_name { set; get; }
        public bool is_log { get; set; }
        public objProxyClient _oProxyClient { set; get; }

        public objSettingApi()
        {
            _oProxyClient = objProxyClient._getProxyClient();
        }

        /// <summary>
        /// Returns an empty list when config.xml yields no rows. Otherwise it returns one row: the
        /// first active row, or the row whose id equals the id picked from the account lists. An
        /// empty user_name skips the lookup entirely.
        /// </summary>
        public List<objConfig> _xmlReadConfig(string user_name = "")
        {
            List<objConfig> _list_objConfig = new List<objConfig>();
            List<objConfig> _list = new List<objConfig>();
            XmlDocument _xmlDocument = new XmlDocument();
            _xmlDocument.Load(Publib.PathFileAdmin + "config.xml");
            _list_objConfig = Publib._createListObject<objConfig>(_xmlDocument.InnerXml, new objConfig(), "/root/data_list/row");

            // Stays true unless the user is found in one of the account lists; id_mt then names
            // the row to return instead of the active one.
            bool is_off = true;

            string id_mt = "";
            if (_list_objConfig != null && _list_objConfig.Count > 0)
            {
                if (user_name != "")
                {
                    string user_name_temt = user_name;
                    // Only the part before the first underscore is matched, so "abc_01" and
                    // "abc_x_y" both look up "abc".
                    if (user_name_temt.Contains("_"))
                    {
                        string[] _arr = user_name_temt.Split('_');
                        user_name_temt = _arr[0];
                    }

                    // Only the first active row decides which lists are consulted; later active
                    // rows are ignored here and in the fallback below.
                    var p_item = _list_objConfig.Where(p => p.is_active).FirstOrDefault();
                    if (p_item != null)
                    {
                        // With MT_TEST active, a user in the online list maps to MT_ON, otherwise
                        // a user in the UAT list maps to MT_UAT. The UAT file is read only when
                        // the online file exists, parses to a non-empty list and lacks the user.
                        if (p_item.id == "MT_TEST")
                        {
                            string path = Publib.PathFileAccounts + "unit_test_online.json";
                            if (System.IO.File.Exists(path))
                            {
                                var _list_items = JsonConvert.DeserializeObject<List<objUnit>>(System.IO.File.ReadAllText(path));
                                if (_list_items != null && _list_items.Count > 0)
                                {
                                    if (_list_items.Where(p => p.user_name == user_name_temt).FirstOrDefault() != null)
                                    {
                                        is_off = false;
                                        id_mt = "MT_ON";
                                    }
                                    else
                                    {
                                        path = Publib.PathFileAccounts + "unit_test_uat.json";
                                        if (System.IO.File.Exists(path))
                                        {
                                            _list_items = JsonConvert.DeserializeObject<List<objUnit>>(System.IO.File.ReadAllText(path));
                                            if (_list_items != null && _list_items.Count > 0)
                                            {
                                                if (_list_items.Where(p => p.user_name == user_name_temt).FirstOrDefault() != null)
                                                {
                                                    is_off = false;
                                                    id_mt = "MT_UAT";
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (p_item.id == "MT_ON")
                        {
                            // With MT_ON active, only users in the solritra_test list switch to
                            // MT_TEST. Any other active id never switches.
                            string path = Publib.PathFileAccounts + "unit_test_solritra_test.json";
                            if (System.IO.File.Exists(path))
                            {
                                var _list_items = JsonConvert.DeserializeObject<List<objUnit>>(System.IO.File.ReadAllText(path));
                                if (_list_items != null && _list_items.Count > 0)
                                {
                                    if (_list_items.Where(p => p.user_name == user_name_temt).FirstOrDefault() != null)
                                    {
                                        is_off = false;
                                        id_mt = "MT_TEST";
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached with is_off still true when user_name was empty, the active id was
                // neither MT_TEST nor MT_ON, or no list held the user.
                if (is_off)
                {
                    var p_item = _list_objConfig.Where(p => p.is_active).FirstOrDefault();
                    if (p_item != null) _list.Add(p_item);
                }
                else
                {
                    // If no row carries id_mt, the list stays empty instead of falling back to the
                    // active row.
                    var p_item = _list_objConfig.Where(p => p.id == id_mt).FirstOrDefault();
                    if (p_item != null) _list.Add(p_item);
                }
            }
            return _list;
        }
    }

    /// <summary>
    /// Shape of each entry in the unit_test_*.json account lists; _xmlReadConfig compares only
    /// user_name against the trimmed user name.
    /// </summary>
    public class objUnit
    {
        public string user_name { set; get; }
        public string unit_name { set; get; }
        public string pass_word { set; get; }
        public string tax_code { set; get; }
        public string id { set; get; }
    }
}
