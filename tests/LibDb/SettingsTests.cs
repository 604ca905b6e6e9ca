/*
 * Checks how objSettings is assembled. _getAllSettings reads the connection-type file written by
 * LibDb, connects, then fills server, system and backup settings from named rows in the config
 * table. The tests write those rows through ConfigModel and objConfigBackUp, rebuild settings from
 * the same file, and compare fields. The connection row and the backup row each stay a single row
 * across repeated saves. A separate class needs no database and shows that an unhandled connection
 * type leaves settings unconnected, with model calls giving empty, null, false or zero results.
 */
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
            // The account row is base64 of "user:password". After a reload, the part before ':'
            // becomes the invoice server username and the part after it the VAN password.
            ConfigModel._updateByName(s, new ConfigModel { C_NAME = "CONFIG_ACCOUNT_INFO", C_VALUE = Security._base64Encode("0102519043:secret") });
            ConfigModel._updateByName(s, new ConfigModel { C_NAME = "LINK_API", C_VALUE = "http://127.0.0.1:1/api/" });
            // SYSTEM_PARA holds an XML row. ApiCrm becomes the CRM URL, and IsTimeClient "1" reads
            // as true.
            ConfigModel._updateByName(s, new ConfigModel { C_NAME = "SYSTEM_PARA", C_VALUE = "<root><data_list><row><ApiCrm>http://crm/</ApiCrm><IsTimeClient>1</IsTimeClient></row></data_list></root>" });
            Assert.True(objConfigBackUp._update(s, new objConfigBackUp { IsAutoBackUp = true, PathBackUp = "/tmp/bk" }));

            // Settings are rebuilt from the file rather than reused, so every value checked below
            // comes from the database.
            s = objSettings._getAllSettings(new objSettings { FileConfigName = s.FileConfigName });
            Assert.Equal("0102519043", s._oServerConfigHoaDon.UserName);
            Assert.Equal("secret", s._oServerConfigVan.Pass);
            Assert.Equal("http://127.0.0.1:1/api/", s._oServerConfigHoaDon.Url);
            Assert.Equal("http://crm/", s._oServerConfigCrm.Url);
            Assert.True(s._oSystemPara.IsTimeClient);
            Assert.True(s._oConfigBackUp.IsAutoBackUp);
            Assert.Equal("/tmp/bk", s._oConfigBackUp.PathBackUp);
        }

        [Fact]
        public void J2_SettingsXmlRowIsWrittenOnceAndReadBack()
        {
            objSettings s = LibDb.Settings(_db, "j2");
            // While no CONFIGURATION_CONNECTIONS row exists, _getSettings returns the very
            // instance it was given.
            Assert.Same(s, objSettings._getSettings(s));
            s.MST = "0102519043";
            s.IsShowError = true;
            Assert.True(objSettings._updateConfigConnect(s));
            s.MST = "0102519044";
            Assert.True(objSettings._updateConfigConnect(s));
            // The second save updated the row instead of adding one.
            Assert.Single(ConfigModel._loadDataByName(s, "CONFIGURATION_CONNECTIONS"));
            objSettings got = objSettings._getSettings(s);
            // Once the row exists, _getSettings returns a new object read from it, with the last
            // saved MST.
            Assert.NotSame(s, got);
            Assert.Equal("0102519044", got.MST);
            Assert.True(got.IsShowError);
        }

        [Fact]
        public void J3_BackupSettingsRow()
        {
            objSettings s = LibDb.Settings(_db, "j3");
            // With no CONFIG_BACKUP row, the default has automatic backup off.
            Assert.False(objConfigBackUp._getConfigBackUp(s).IsAutoBackUp);
            // A null backup setting is refused with false.
            Assert.False(objConfigBackUp._update(s, null));
            var b = new objConfigBackUp { IsAutoBackUp = true, AutoBackUpAfterHours = 6, PathBackUp = "/var/bk" };
            Assert.True(objConfigBackUp._update(s, b));
            b.LoopAutoBackUpAfterDay = 3;
            // The second save rewrites the one row, adding LoopAutoBackUpAfterDay.
            Assert.True(objConfigBackUp._update(s, b));
            Assert.Single(ConfigModel._loadDataByName(s, "CONFIG_BACKUP"));
            objConfigBackUp got = objConfigBackUp._getConfigBackUp(s);
            Assert.Equal(new object[] { true, 6, 3, "/var/bk" }, new object[] { got.IsAutoBackUp, got.AutoBackUpAfterHours, got.LoopAutoBackUpAfterDay, got.PathBackUp });
        }
    }

    /// <summary>
    /// No collection attribute here: this test uses no database fixture.
    /// </summary>
    public class UnknownConnectionTypeTests
    {
        [Fact]
        public void AnyOtherConnectionTypeLoadsNothingAndSavesNothing()
        {
            string file = System.IO.Path.GetTempFileName();
            // The file gives only a connection type and no connection string.
            System.IO.File.WriteAllText(file, "<root><data_list><row><ConnectionType>DBOnline</ConnectionType></row></data_list></root>");
            objSettings s = objSettings._getAllSettings(new objSettings { FileConfigName = file });
            // The file is deleted right after loading, and every assertion below still holds
            // without it.
            System.IO.File.Delete(file);
            Assert.Equal("DBOnline", s._oConnectionType.ConnectionType);
            Assert.False(s._oConnectionType.IsConnectionSuccess);
            Assert.Null(s._oServerConfigHoaDon.UserName);
            Assert.Empty(UnitModel._loadData(s));
            Assert.False(UnitModel._update(s, new UnitModel { PK_UNIT = "U1" }, false));
            Assert.Null(ActiveModel._loadData(s).PK_ACTIVE);
            Assert.False(objConfigBackUp._update(s, new objConfigBackUp()));
            Assert.False(InvoiceModel._update(s, new InvoiceModel { PK_INVOICE = "I1" }, false));
            Assert.False(LogsModel._addLogs(s, new LogsModel()));
            // _getOrder gives 0 here, against 1 on an empty connected database.
            Assert.Equal(0, FormTypeEmailModel._getOrder(s));
            // _deletes reports true even though nothing can be deleted.
            Assert.True(FormTypeEmailModel._deletes(s, "E1"));
            Assert.Empty(LIB.Modules.Notify.objNotify._getAllNotify(s, "lan"));
            Assert.Empty(LIB.Export.objBCTheoMucThueSuat._loadData(s, new System.Collections.Generic.List<InvoiceModel> { new InvoiceModel { PK_INVOICE = "I1" } }));
        }
    }
}
