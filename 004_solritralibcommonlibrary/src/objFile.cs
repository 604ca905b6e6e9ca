namespace solritra.lib.common.library
{
    /// <summary>
    /// A file of a SignRequest or of its answer.
    /// </summary>
    public class objFile
    {
        public string file_id { get; set; }
        public string file_name { get; set; }
        public string extension { get; set; }
        public string hash { get; set; }
        public string option_xml_form { get; set; }
        public string file_content { get; set; }
        public string status { get; set; }
        public string signature { get; set; }
    }
}
