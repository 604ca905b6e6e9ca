using LIB.Library;

namespace LIB.Model
{
    /// <summary>
    /// Body of the layThongBao request: the search conditions under "param", as paramBody sends them.
    /// </summary>
    public class searchNotifyRequestModel
    {
        public searchNotifyRequest param { get; set; }

        public searchNotifyRequestModel(searchNotifyRequest _params)
        {
            param = _params;
        }
    }
}
