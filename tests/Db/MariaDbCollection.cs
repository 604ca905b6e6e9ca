using Xunit;

namespace Tests.Db
{
    /// <summary>Test classes marked [Collection("MariaDb")] share one MariaDb server.</summary>
    [CollectionDefinition("MariaDb")]
    public class MariaDbCollection : ICollectionFixture<MariaDb> { }
}
