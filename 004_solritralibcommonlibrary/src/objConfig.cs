namespace solritra.lib.common.library
{
    /// <summary>
    /// A row of ConfigSOLRITRA\config.xml (filled by Publib._createListObject, so properties).
    /// </summary>
    public class objConfig
    {
        public string id { get; set; }
        public bool is_active { get; set; }
        public string tsa_link_api { get; set; }
        public bool is_log { get; set; }
    }
}
