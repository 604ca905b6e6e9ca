namespace solritra.lib.common.library
{
    /// <summary>
    /// The status of a file in the signing service's answers.
    /// </summary>
    public static class StatusApi
    {
        public const string success = "success";
    }
}
