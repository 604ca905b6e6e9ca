namespace solritra.lib.common.library
{
    /// <summary>
    /// The sign-in record of a signing-service user (the keys of Publib.jsonLogin that the
    /// signing calls need).
    /// </summary>
    public class objInformation
    {
        public string device_id { get; set; }
        public string access_token { get; set; }
        public string certificates { get; set; }
    }
}
