using System.Linq;
using LIB.ConfigPara;
using LIB.Library;
using LIB.Model;
using Tests.Db;
using Xunit;

namespace Tests.LibDb
{
    [Collection("MariaDb")]
    public class SettingsTests
    {
        readonly MariaDb _db;
        public SettingsTests(MariaDb db) { _db = db; }

        [Fact]
        public void J1_AllSettingsComeFromTheConnectionFileAndConfigRows()
        {
            objSettings s = LibDb.Settings(_db, "j1");
            Assert.True(s._oConnectionType.IsConnectionSuccess);
            ConfigModel._updateByName(s, new ConfigModel { C_NAME = "CONFIG_ACCOUNT_INFO", C_VALUE = Security._base64Encode("0102519043:secret") });
            ConfigModel._updateByName(s, new ConfigModel { C_NAME = "LINK_API", C_VALUE = "http://127.0.0.1:1/api/" });
            ConfigModel._updateByName(s, new ConfigModel { C_NAME = "SYSTEM_PARA", C_VALUE = "<root><data_list><row><ApiCrm>http://crm/</ApiCrm><IsTimeClient>1</IsTimeClient></row></data_list></root>" });
            Assert.True(objConfigBackUp._update(s, new objConfigBackUp { IsAutoBackUp = true, PathBackUp = "/tmp/bk" }));

            s = objSettings._getAllSettings(new objSettings { FileConfigName = s.FileConfigName });
            Assert.Equal("0102519043", s._oServerConfigHoaDon.UserName);
            Assert.Equal("secret", s._oServerConfigVan.Pass);
            Assert.Equal("http://127.0.0.1:1/api/", s._oServerConfigHoaDon.Url);
            Assert.Equal("http://crm/", s._oServerConfigCrm.Url);
            Assert.True(s._oSystemPara.IsTimeClient);
            Assert.True(s._oConfigBackUp.IsAutoBackUp);
            Assert.Equal("/tmp/bk", s._oConfigBackUp.PathBackUp);
        }
    }
}
