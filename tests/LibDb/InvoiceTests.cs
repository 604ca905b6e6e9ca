/*
 * Database tests that run LIB's invoice and time code against the shared MariaDb fixture, each in
 * its own database from LibDb.Settings. J16 fills every property of an SQL Server invoice entity
 * and carries it through InvoiceModel into both engines' entity types. It then saves and reloads
 * the invoice, comparing every mysql_t_ihd_invoice column at each step. J21 shifts the server's
 * global time zone to check that the client's time follows the database clock. It then points the
 * invoice API at a local TimeApi to check the path taken when the held date looks wound back. The
 * time zone is restored in finally.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Library;
using LIB.Model;
using MySql.Data.MySqlClient;
using Tests.Db;
using Xunit;

namespace Tests.LibDb
{
    [Collection("MariaDb")]
    public class InvoiceTests
    {
        readonly MariaDb _db;
        public InvoiceTests(MariaDb db) { _db = db; }

        /// <summary>
        /// Properties are looked up by the names on mysql_t_ihd_invoice, so both objects need every
        /// one of them; Equals compares the boxed values.
        /// </summary>
        static void AssertSameColumns(object expected, object actual)
        {
            foreach (PropertyInfo p in typeof(mysql_t_ihd_invoice).GetProperties())
                Assert.True(Equals(expected.GetType().GetProperty(p.Name).GetValue(expected), actual.GetType().GetProperty(p.Name).GetValue(actual)), p.Name);
        }

        [Fact]
        public void J16_InvoiceIsSavedWithEveryColumnAndConvertedBetweenEngines()
        {
            var ms = new mssql_t_ihd_invoice();
            foreach (PropertyInfo p in ms.GetType().GetProperties())
            {
                Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                // Each string gets its property's own name, so PK_INVOICE holds "PK_INVOICE", the
                // id loaded back below. Types not listed here are set to null.
                p.SetValue(ms, t == typeof(string) ? p.Name : t == typeof(DateTime) ? new DateTime(2024, 5, 6, 7, 8, 9) : t == typeof(decimal) ? 1234.5m
                    : t == typeof(int) ? 7 : t == typeof(bool) ? (object)true : null);
            }
            var m = new InvoiceModel(ms);
            AssertSameColumns(ms, m);
            AssertSameColumns(ms, InvoiceModel._modelToEntities(m, new mssql_t_ihd_invoice()));
            AssertSameColumns(ms, InvoiceModel._modelToEntities(m, new mysql_t_ihd_invoice()));

            objSettings s = LibDb.Settings(_db, "j16");
            // false is used for the first save and true for changing the saved row; true with an
            // unknown key is expected to return false.
            Assert.True(InvoiceModel._update(s, m, false));
            AssertSameColumns(ms, InvoiceModel._getInvoiceById(s, "PK_INVOICE"));
            m.C_TOTAL_PAYMENT = 99.25m;
            Assert.True(InvoiceModel._update(s, m, true));
            Assert.Equal(99.25m, InvoiceModel._getInvoiceById(s, "PK_INVOICE").C_TOTAL_PAYMENT);
            Assert.False(InvoiceModel._update(s, new InvoiceModel { PK_INVOICE = "none" }, true));
        }

        class TimeApi : Servers.LocalServer
        {
            protected override void Handle(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
            {
                // Any path ending in /layThoiGian gets a fixed time in 2031; every other path gets
                // "{}".
                Reply(response, 200, "application/json", Encoding.UTF8.GetBytes(request.Url.AbsolutePath.EndsWith("/layThoiGian")
                    ? "{\"status\":\"success\",\"data\":{\"time\":\"2031-05-06 07:08:09\"}}" : "{}"));
            }
        }

        [Fact]
        public void J21_TrustedTimeComesFromTheDatabaseClock()
        {
            objSettings s = LibDb.Settings(_db, "j21");
            Assert.False(s._oSystemPara.IsTimeClient);
            // The shift keeps the offset within range. For example, UTC+7 gets +3 and tz becomes
            // +10:00, while an offset above +9 gets -3 instead.
            TimeSpan local = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now), shift = TimeSpan.FromHours(local.TotalHours > 9 ? -3 : 3), tz = local + shift;
            try
            {
                using (var c = new MySqlConnection(s._oConnectionType.ConnectionString))
                {
                    c.Open();
                    // A custom TimeSpan format prints no sign, so the sign is added by hand.
                    new MySqlCommand("SET GLOBAL time_zone = '" + (tz < TimeSpan.Zero ? "-" : "+") + tz.ToString(@"hh\:mm") + "'", c).ExecuteNonQuery();
                }
                // A session takes the global time zone when it connects, so pooled connections are
                // dropped to make new ones see it.
                MySqlConnection.ClearAllPools();
                DateTime now = DateTime.Now, server = now + shift;
                // The database clock is expected at local time plus the shift, within 5 s.
                Assert.InRange(vDateTime._getDateTimeClient(s), server.AddSeconds(-5), server.AddSeconds(5));
                DateTime got = vDateTime._getDateTime(s, true);
                // With true, the result is expected to keep today's local date but use the
                // server's time of day.
                Assert.InRange(got, now.Date + server.TimeOfDay - TimeSpan.FromSeconds(5), now.Date + server.TimeOfDay + TimeSpan.FromSeconds(5));

                // A date held behind the database's (a wound-back clock) is not trusted: the date comes from the invoice API.
                using (var api = new TimeApi())
                {
                    s._oServerConfigHoaDon.Url = api.Url;
                    // 2020 lies behind the database date, which should send the call to the API.
                    s._oConnectionType.DateCurent = new DateTime(2020, 1, 1);
                    got = vDateTime._getDateTime(s, false);
                    Assert.Equal(new DateTime(2031, 5, 6), got.Date);
                    Assert.Equal(new DateTime(2031, 5, 6, 7, 8, 9), s._oConnectionType.DateCurent);
                }
            }
            finally
            {
                using (var c = new MySqlConnection(s._oConnectionType.ConnectionString))
                {
                    c.Open();
                    // Puts the global time zone back to SYSTEM whatever happened, and clears the
                    // pools again so later tests connect afresh.
                    new MySqlCommand("SET GLOBAL time_zone = 'SYSTEM'", c).ExecuteNonQuery();
                }
                MySqlConnection.ClearAllPools();
            }
        }
    }
}
