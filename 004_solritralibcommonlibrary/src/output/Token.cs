namespace solritra.lib.common.library.output
{
    /// <summary>
    /// Plain holder for a token response: status, message, code and token string.
    /// </summary>
    public class Token
    {
        public string status { get; set; }
        public string message { get; set; }
        public string code { get; set; }
        public string token {get; set; }
    }
}
