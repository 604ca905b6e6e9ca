/*
 * Holds fixed values for calling a local HTTP API: a base address, a route segment for
 * configuration calls, and a model that carries a settings object and a parameter object.
 */
using System;
using System.Xml.XPath;
using Newtonsoft.Json;

namespace LIB.Library {
    public class vApiDbOnline {
        #region check link
        /// <summary>
        /// The base address ends with a slash, so a route such as config can be appended to it
        /// directly.
        /// </summary>
        public static String link_api_db_online {
            get {
                return "http://localhost:61339/api/ihd/";
            }
        }
        #endregion

        #region config
        public class ConfigModel {
            public static String router {
                get {
                    return "config";
                }
            }

            public objSettings settings { get; set; }
            public parameters para { get; set; }

            public const String _loadDataByName = "_loadDataByName";
        }

        public class parameters {
            public String bien1 { get; set; }
        }
        #endregion
    }
}
