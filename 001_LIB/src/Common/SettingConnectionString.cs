using LIB.Library;

namespace LIB.Common
{
    /// <summary>
    /// The connection types as case labels: the values of SEnum.ConnectionType.
    /// </summary>
    public class SettingConnectionString
    {
        public const string MySqlServer = SEnum.ConnectionType.MySqlServer;
        public const string SqlServer = SEnum.ConnectionType.SqlServer;
    }
}
