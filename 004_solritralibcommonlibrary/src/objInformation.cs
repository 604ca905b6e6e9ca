namespace solritra.lib.common.library
{
    /// <summary>
    /// The sign-in record of a signing-service user (of the keys of Publib.jsonLogin, the one
    /// the sign-hash call sends).
    /// </summary>
    public class objInformation
    {
        public string device_id { get; set; }
    }
}
