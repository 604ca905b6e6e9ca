using LIB.Library;

namespace LIB.Admin
{
    /// <summary>
    /// Addresses and credentials of the outside services. None is fixed here: the application sets
    /// them from its own settings before it logs in or signs.
    /// </summary>
    public class Config
    {
        public static string ApiAddressConfigVan;
        public static string ApiAddressKeKhaiHoaDonV3;
        public static string PASS_IVAN_NEW;
        public static string UserNameAuthorizationApi;
        public static string PassAuthorizationApi;
        /// <summary>
        /// The invoice API address that replaces LINK_API when set.
        /// </summary>
        public static ConfigApi _oConfigApi;

        public static ConfigApi _getConfigApi()
        {
            return _oConfigApi;
        }
    }
}
