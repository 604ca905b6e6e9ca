using LIB.Library;

namespace LIB.Model
{
    /// <summary>
    /// Body of the layThongBao request: the search conditions under "params".
    /// </summary>
    public class searchNotifyRequestModel
    {
        public searchNotifyRequest @params { get; set; }

        public searchNotifyRequestModel(searchNotifyRequest _params)
        {
            @params = _params;
        }
    }
}
