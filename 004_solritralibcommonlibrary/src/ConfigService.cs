using System.Linq;

namespace solritra.lib.common.library
{
    /// <summary>
    /// The configuration row in force for a user (ConfigSOLRITRA\config.xml), as
    /// objSettingApi._xmlReadConfig chooses it.
    /// </summary>
    public class ConfigService
    {
        public static readonly ConfigService Instance = new ConfigService();

        /// <summary>
        /// The active row, or the row the user is switched to; null when config.xml has none.
        /// </summary>
        public objConfig ResolveConfig(string user_name)
        {
            return new objSettingApi()._xmlReadConfig(user_name).FirstOrDefault();
        }
    }
}
