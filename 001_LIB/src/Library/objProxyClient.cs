/*
 * Reads and writes one proxy setting record kept in Proxy.xml under Publib.PathFileAdmin.
 * _updateProxyClient serialises the object as a single-item list at Xml._pathRootXml. That is the
 * same path _getProxyClient reads, so a saved record comes back as the first row.
 */
using System;
using System.Collections.Generic;
using LIB.Library;
using System.Xml;
using System.IO;

namespace LIB.Library
{
    public class objProxyClient
    {
        #region [ Properties ]
        //Có sử dụng proxy/không
        public bool IsUsProxy { get; set; }
        public string AddressProxy { get; set; }
        /// <summary>
        /// Stored as text. When IsUsProxy is true, objWebService.Login trims it and converts it to
        /// an integer, so it must then hold digits.
        /// </summary>
        public string PortProxy { get; set; }
        //Có xác thực để sử dụng Proxy /Không
        public bool RequireAuthentication { get; set; }
        public string Domain { get; set; }
        public string UserName { get; set; }
        public string Pass { get; set; }
        #endregion

        public objProxyClient()
        {
        }

        /// <summary>
        /// Never throws: a missing file, an empty row list or any load error all return a blank
        /// object whose IsUsProxy is false.
        /// </summary>
        public static objProxyClient _getProxyClient()
        {
            objProxyClient _obj = new objProxyClient();

            try
            {
                XmlDocument xmlConn = new XmlDocument();
                if (File.Exists(Publib.PathFileAdmin + "Proxy.xml"))
                {
                    xmlConn.Load(Publib.PathFileAdmin + "Proxy.xml");
                    List<objProxyClient> lst = Xml._createListObject<objProxyClient>(xmlConn.InnerXml, new objProxyClient(), Xml._pathRootXml);
                    if (lst != null && lst.Count > 0)
                        _obj = lst[0];
                }
                return _obj;
            }
            catch (Exception)
            {
                return _obj;
            }
        }

        public static void _updateProxyClient(objProxyClient _objProxyClient)
        {
            // A null argument still writes a file, holding a blank record that turns the proxy
            // off.
            if (_objProxyClient == null)
                _objProxyClient = new objProxyClient();
            List<objProxyClient> lstProxyClient = new List<objProxyClient>();
            lstProxyClient.Add(_objProxyClient);

            XmlDocument xmlConn = Xml._createXML<objProxyClient>(lstProxyClient, Xml._pathRootXml);
            try
            {
                xmlConn.Save(Publib.PathFileAdmin + "Proxy.xml");
            }
            catch (Exception)
            {
                // If Save throws, the same XML text is written directly; an error from this second
                // write reaches the caller.
                File.WriteAllText(Publib.PathFileAdmin + "Proxy.xml", xmlConn.InnerXml);
            }
        }
    }
}
