/*
 * Reads the proxy settings from Proxy.xml under Publib.PathFileAdmin into an objProxyClient. When
 * the file is missing, has no rows or fails to load, the result is a new object whose IsUsProxy
 * and RequireAuthentication are false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace solritra.lib.common.library
{
    public class objProxyClient
    {
        #region [ Properties ]
        //Có sử dụng proxy/không
        public bool IsUsProxy { get; set; }
        public string AddressProxy { get; set; }
        public string PortProxy { get; set; }
        //Có xác thực để sử dụng Proxy /Không
        public bool RequireAuthentication { get; set; }
        public string Domain { get; set; }
        public string UserName { get; set; }
        public string Pass { get; set; }
        #endregion

        public static objProxyClient _getProxyClient()
        {
            objProxyClient _obj = new objProxyClient();
            try
            {
                XmlDocument xmlConn = new XmlDocument();
                if (File.Exists(Publib.PathFileAdmin + "Proxy.xml"))
                {
                    xmlConn.Load(Publib.PathFileAdmin + "Proxy.xml");
                    // Only the first row of the file is used; any further rows are ignored.
                    List<objProxyClient> lst = Publib._createListObject<objProxyClient>(xmlConn.InnerXml, new objProxyClient(), Publib._pathRootXml);
                    if (lst != null && lst.Count > 0)
                        _obj = lst[0];
                }
                return _obj;
            }
            catch (Exception)
            {
                // _obj is replaced only after the list is built, so a load or parse failure
                // returns the default object.
                return _obj;
            }
        }
    }
}
