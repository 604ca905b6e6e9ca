/*
 * Holds four string properties, MaSoThue, DiaChiCongTy, Title and ChuSoHuu, with no logic.
 */
using LIB.Library;

namespace LIB.API.Output
{
    public class GetInfoBusiness
    {
        #region Properties
        public string MaSoThue { get; set; }
        public string DiaChiCongTy { get; set; }
        public string Title { get; set; }
        public string ChuSoHuu { get; set; }
        #endregion
    }
}
