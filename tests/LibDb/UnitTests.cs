/*
 * Runs UnitModel's save, update, load, lookup by username, existence check and list delete against
 * a fresh "j7" database.
 */
using System.Collections.Generic;
using LIB.Library;
using LIB.Model;
using Tests.Db;
using Xunit;

namespace Tests.LibDb
{
    [Collection("MariaDb")]
    public class UnitTests
    {
        readonly MariaDb _db;
        public UnitTests(MariaDb db) { _db = db; }

        [Fact]
        public void J7_UnitsAreSavedLoadedCheckedAndDeleted()
        {
            objSettings s = LibDb.Settings(_db, "j7");
            var u = new UnitModel { PK_UNIT = "U1", C_USER_NAME = "lan", C_TAX_CODE = "0102519043", C_NAME = "Công ty A", C_MONEY = 100 };
            Assert.True(UnitModel._update(s, u, false));
            Assert.True(UnitModel._update(s, new UnitModel { PK_UNIT = "U2", C_USER_NAME = "minh", C_TAX_CODE = "0102519044" }, false));
            u.C_NAME = "Công ty B";
            // true updates the U1 row saved above, so the name read back is the new one.
            Assert.True(UnitModel._update(s, u, true));

            Assert.Equal(2, UnitModel._loadData(s).Count);
            UnitModel got = UnitModel._loadDataByUsername(s, "lan");
            Assert.Equal("Công ty B", got.C_NAME);
            Assert.Equal(100, got.C_MONEY);
            // An unknown username gives null, not an empty object.
            Assert.Null(UnitModel._loadDataByUsername(s, "nobody"));
            Assert.True(UnitModel._checkExist(s, got));
            // True for the stored row as read back. False for U1's key paired with a tax code U1
            // doesn't hold (U2's).
            Assert.False(UnitModel._checkExist(s, new UnitModel { PK_UNIT = "U1", C_TAX_CODE = "0102519044" }));

            // The list includes a key with no row, yet the call still returns true and U1 is
            // deleted.
            Assert.True(UnitModel._delete(s, new List<UnitModel> { got, new UnitModel { PK_UNIT = "none" } }));
            Assert.Equal("U2", Assert.Single(UnitModel._loadData(s)).PK_UNIT);
        }
    }
}
