/*
 * Single-address holder; Config._oConfigApi stores one and _getConfigApi returns it.
 */
namespace LIB.Library
{
    public class ConfigApi
    {
        public string api_van_hoa_don { get; set; }
    }
}
