// Replacement for MySql.Data.MySqlClient.MySqlProviderServices (package MySql.Data.EntityFramework,
// not served here): EF6's provider services for the invariant name MySql.Data.MySqlClient. Command
// trees become MySQL commands through MySqlSqlGenerator; the manifest is MySqlProviderManifest.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;

namespace MySql.Data.MySqlClient
{
    /// <summary>
    /// Unlike MySql.Data's provider services, this class does not override database creation, the
    /// existence check or deletion, so those calls go to the DbProviderServices base, which throws.
    /// </summary>
    public sealed class MySqlProviderServices : DbProviderServices
    {
        public const string ProviderInvariantName = "MySql.Data.MySqlClient";

        /// <summary>EF loads a provider named in config through this field.</summary>
        public static readonly MySqlProviderServices Instance = new MySqlProviderServices();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return CreateCommandDefinition(MySqlSqlGenerator._createCommand(commandTree));
        }

        /// <summary>Any token names the same manifest; the server's version is the one given.</summary>
        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            bool open = connection.State == ConnectionState.Open;
            if (!open) connection.Open();
            try
            {
                Version v;
                string s = connection.ServerVersion;
                int dash = s.IndexOf('-');
                return Version.TryParse(dash > 0 ? s.Substring(0, dash) : s, out v) && v.Major < 10 ? v.Major + "." + v.Minor : "5.7";
            }
            finally
            {
                if (!open) connection.Close();
            }
        }

        /// <summary>
        /// MySql.Data's own services pass the token on, so their manifest follows the server
        /// version.
        /// </summary>
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new MySqlProviderManifest();
        }

        internal static DbType _dbType(TypeUsage type)
        {
            switch (((PrimitiveType)type.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Binary: return DbType.Binary;
                case PrimitiveTypeKind.Boolean: return DbType.Boolean;
                case PrimitiveTypeKind.Byte: return DbType.Byte;
                case PrimitiveTypeKind.SByte: return DbType.SByte;
                case PrimitiveTypeKind.Int16: return DbType.Int16;
                case PrimitiveTypeKind.Int32: return DbType.Int32;
                case PrimitiveTypeKind.Int64: return DbType.Int64;
                case PrimitiveTypeKind.Single: return DbType.Single;
                case PrimitiveTypeKind.Double: return DbType.Double;
                case PrimitiveTypeKind.Decimal: return DbType.Decimal;
                case PrimitiveTypeKind.DateTime: return DbType.DateTime;
                case PrimitiveTypeKind.Time: return DbType.Time;
                case PrimitiveTypeKind.Guid: return DbType.Guid;
                default: return DbType.String;
            }
        }
    }
}
