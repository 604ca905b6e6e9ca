namespace LIB.Library
{
    public class SystemData
    {
        /// <summary>
        /// The connection types as case labels: the values of SEnum.ConnectionType.
        /// </summary>
        public class ServerType
        {
            public const string _MySQL = SEnum.ConnectionType.MySqlServer;
            public const string _SQL = SEnum.ConnectionType.SqlServer;
        }
    }
}
