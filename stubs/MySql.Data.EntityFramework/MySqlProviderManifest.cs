// Replacement for MySql.Data.EntityFramework's provider manifest: the MySQL/MariaDB store types
// (ProviderManifest.xml) and their mapping to and from the EDM types.
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Xml;

namespace MySql.Data.MySqlClient
{
    internal sealed class MySqlProviderManifest : DbXmlEnabledProviderManifest
    {
        internal const char LikeEscape = '~';

        public MySqlProviderManifest() : base(_manifest()) { }

        private static XmlReader _manifest()
        {
            return XmlReader.Create(typeof(MySqlProviderManifest).Assembly.GetManifestResourceStream("MySql.Data.ProviderManifest.xml"));
        }

        /// <summary>
        /// Throws for every information type, while MySql.Data's own manifest returns its store
        /// schema definition and mapping when EF asks for them.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new ProviderIncompatibleException("MySql.Data.EntityFramework gives no " + informationType);
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            PrimitiveType edm = PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind);
            Facet f;
            switch (edm.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                case PrimitiveTypeKind.Binary:
                    bool fixedLength = storeType.Facets.TryGetValue("FixedLength", false, out f) && f.Value is bool b && b;
                    int? max = storeType.Facets.TryGetValue("MaxLength", false, out f) && f.Value is int n && n < int.MaxValue ? n : (int?)null;
                    if (edm.PrimitiveTypeKind == PrimitiveTypeKind.Binary)
                        return max.HasValue ? TypeUsage.CreateBinaryTypeUsage(edm, fixedLength, max.Value) : TypeUsage.CreateBinaryTypeUsage(edm, fixedLength);
                    return max.HasValue ? TypeUsage.CreateStringTypeUsage(edm, true, fixedLength, max.Value) : TypeUsage.CreateStringTypeUsage(edm, true, fixedLength);
                case PrimitiveTypeKind.Decimal:
                    if (storeType.Facets.TryGetValue("Precision", false, out f) && f.Value is byte p
                        && storeType.Facets.TryGetValue("Scale", false, out Facet fs) && fs.Value is byte s)
                        return TypeUsage.CreateDecimalTypeUsage(edm, p, s);
                    return TypeUsage.CreateDecimalTypeUsage(edm);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            PrimitiveType edm = (PrimitiveType)edmType.EdmType;
            Facet f;
            string name;
            switch (edm.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: name = "bool"; break;
                case PrimitiveTypeKind.Byte: case PrimitiveTypeKind.SByte: name = "tinyint"; break;
                case PrimitiveTypeKind.Int16: name = "smallint"; break;
                case PrimitiveTypeKind.Int32: name = "int"; break;
                case PrimitiveTypeKind.Int64: name = "bigint"; break;
                case PrimitiveTypeKind.Single: name = "float"; break;
                case PrimitiveTypeKind.Double: name = "double"; break;
                case PrimitiveTypeKind.DateTime: name = "datetime"; break;
                case PrimitiveTypeKind.Time: name = "time"; break;
                case PrimitiveTypeKind.Decimal:
                    byte p = edmType.Facets.TryGetValue("Precision", false, out f) && f.Value is byte bp ? bp : (byte)18;
                    byte s = edmType.Facets.TryGetValue("Scale", false, out f) && f.Value is byte bs ? bs : (byte)2;
                    return TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType["decimal"], p, s);
                case PrimitiveTypeKind.String:
                case PrimitiveTypeKind.Binary:
                    bool str = edm.PrimitiveTypeKind == PrimitiveTypeKind.String;
                    bool fixedLength = edmType.Facets.TryGetValue("FixedLength", false, out f) && f.Value is bool b && b;
                    int? max = edmType.Facets.TryGetValue("MaxLength", false, out f) && f.Value is int n ? n : (int?)null;
                    if (fixedLength && max <= 255)
                        name = str ? "char" : "binary";
                    else if (max <= (str ? 16383 : 65535))
                        name = str ? "varchar" : "varbinary";
                    else
                        return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType[str ? "longtext" : "longblob"]);
                    PrimitiveType t = StoreTypeNameToStorePrimitiveType[name];
                    return str ? TypeUsage.CreateStringTypeUsage(t, true, fixedLength, max.Value) : TypeUsage.CreateBinaryTypeUsage(t, fixedLength, max.Value);
                default:
                    // A Guid throws here, while MySql.Data's manifest gives Guid a store type of
                    // its own.
                    throw new ProviderIncompatibleException("MySQL has no store type for " + edm.Name);
            }
            return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType[name]);
        }

        public override bool SupportsEscapingLikeArgument(out char escapeCharacter)
        {
            escapeCharacter = LikeEscape;
            return true;
        }

        public override string EscapeLikeArgument(string argument)
        {
            return argument.Replace("~", "~~").Replace("%", "~%").Replace("_", "~_");
        }

        public override bool SupportsInExpression()
        {
            return true;
        }
    }
}
