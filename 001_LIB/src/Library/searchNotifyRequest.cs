namespace LIB.Library
{
    /// <summary>
    /// Asks the VAN API for the notices after a time ("yyyy-MM-dd HH:mm:ss", "" for all).
    /// </summary>
    public class searchNotifyRequest
    {
        public string last_time { get; set; }

        public searchNotifyRequest(string value)
        {
            last_time = value;
        }
    }
}
