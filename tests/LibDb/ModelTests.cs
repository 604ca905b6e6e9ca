/*
 * Exercises LIB's MySQL-backed model classes against a fresh database per test, each made by
 * LibDb.Settings from the shipped schema on the shared MariaDb fixture. Each test writes rows
 * through the model's own save calls, or through raw SQL and EF, then reads them back through the
 * model's loaders and checks ordering, filters, defaults and aggregates. Each test uses its own
 * database name (j9, j11, …), so rows from one test never reach another. State held in the
 * settings object feeds later calls: a username on _oServerConfigHoaDon selects activation rows,
 * and an edited connection string changes how the next reads connect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LIB.Database.MySql;
using LIB.Find;
using LIB.Library;
using LIB.Model;
using LIB.Modules.Notify;
using MySql.Data.MySqlClient;
using Tests.Db;
using Xunit;

namespace Tests.LibDb
{
    /// <summary>
    /// Tests in the "MariaDb" collection share one MariaDb fixture handed to the constructor, and
    /// xUnit runs the tests of one collection one at a time.
    /// </summary>
    [Collection("MariaDb")]
    public class ModelTests
    {
        readonly MariaDb _db;
        public ModelTests(MariaDb db) { _db = db; }

        [Fact]
        public void J9_ActivationRecordsAreSavedAndFoundByTheAccount()
        {
            objSettings s = LibDb.Settings(_db, "j9");
            // On an empty database, _loadData returns an object whose key is null rather than null
            // itself, while _loadDataByUsername on the next lines returns null.
            Assert.Null(ActiveModel._loadData(s).PK_ACTIVE);
            // _loadDataByUsername looks up this username. The row saved below carries the same
            // value in C_TRANSACTION_CODE, and it comes back as FK_ACCOUNT.
            s._oServerConfigHoaDon.UserName = "0102519043";
            Assert.Null(ActiveModel._loadDataByUsername(s));
            var a = new ActiveModel { PK_ACTIVE = "A1", C_TRANSACTION_CODE = "0102519043", C_ACTIVE_DATE = "01/02/2024", C_TO_DATE = "01/02/2025" };
            // false inserts the row. true, two lines down, rewrites the row with the same
            // PK_ACTIVE, so the read below sees the 2026 end date.
            Assert.True(ActiveModel._update(s, a, false));
            a.C_TO_DATE = "01/02/2026";
            Assert.True(ActiveModel._update(s, a, true));
            ActiveModel got = ActiveModel._loadDataByUsername(s);
            Assert.Equal("01/02/2026", got.C_TO_DATE);
            Assert.Equal("0102519043", got.FK_ACCOUNT);
            Assert.Equal("A1", ActiveModel._loadData(s).PK_ACTIVE);
        }

        [Fact]
        public void J11_EmailTemplatesCrudOrderCodesAndBatchDelete()
        {
            objSettings s = LibDb.Settings(_db, "j11");
            // On an empty table _getOrder gives 1, and each insert takes the next value, so after
            // four inserts it gives 5.
            Assert.Equal(1, FormTypeEmailModel._getOrder(s));
            // The ids with a quote and a backslash check that keys reach SQL unchanged through
            // insert, lookup and the batch delete.
            foreach (string id in new[] { "E1", "E'2", "E\\3", "E4" })
                Assert.True(FormTypeEmailModel._update(s, new FormTypeEmailModel { PK_ID = id, C_CODE = "C" + id, C_NAME = "Mẫu " + id, C_ORDER = FormTypeEmailModel._getOrder(s) }, false));
            Assert.Equal(5, FormTypeEmailModel._getOrder(s));

            FormTypeEmailModel e1 = FormTypeEmailModel._getFormTypeEmailById(s, "E1");
            Assert.Equal("Mẫu E1", e1.C_NAME);
            Assert.Null(FormTypeEmailModel._getFormTypeEmailById(s, "none"));
            // _checkExistCode is false when a template is checked against its own row. It is true
            // for a new template (empty PK_ID) that reuses code CE1.
            Assert.False(FormTypeEmailModel._checkExistCode(s, e1));
            Assert.True(FormTypeEmailModel._checkExistCode(s, new FormTypeEmailModel { PK_ID = "", C_CODE = "CE1" }));
            e1.C_CONTENT = "<p>Xin chào</p>";
            Assert.True(FormTypeEmailModel._update(s, e1, true));
            Assert.Equal("<p>Xin chào</p>", FormTypeEmailModel._getFormTypeEmailById(s, "E1").C_CONTENT);

            // _deletes takes ids split on ';'. Empty pieces, from ";;" and from the trailing ';',
            // don't make it fail.
            Assert.True(FormTypeEmailModel._deletes(s, "E'2;;E\\3;"));
            Assert.True(FormTypeEmailModel._delete(s, e1));
            // Two rows go by batch delete and E1 by single delete, so only E4 is left.
            Assert.Equal("E4", Assert.Single(FormTypeEmailModel._loadData(s)).PK_ID);
        }

        [Fact]
        public void J13_NoticesOfOneUserNewestFirstAndTheirStatus()
        {
            objSettings s = LibDb.Settings(_db, "j13");
            using (var c = new MySqlConnection(s._oConnectionType.ConnectionString))
            {
                c.Open();
                // VALUES has no column list, so the six parameters follow T_NOTIFY's column order:
                // id, title, content, date, status, user.
                var cmd = new MySqlCommand("INSERT INTO T_NOTIFY VALUES (@id, @t, @c, @d, @s, @u)", c);
                // Titles and contents are stored either zipped and base64-encoded or as plain
                // text, and both must read back as plain text. N3 has a null date and status, and
                // N\4 has a backslash in its id.
                foreach (var n in new[] { new object[] { "N1", Security._zipBase64Encode("Cũ"), "plain", new DateTime(2024, 1, 2, 8, 0, 0), "False", "lan" },
                                          new object[] { "N2", "Mới", Security._zipBase64Encode("Nội dung"), new DateTime(2024, 3, 4, 9, 30, 0), "True", "lan" },
                                          new object[] { "N3", "Khác", "", null, null, "minh" },
                                          new object[] { "N\\4", "Tin", "", new DateTime(2024, 5, 1), "False", "hoa" } })
                {
                    // One command is reused for every row, so its parameters are cleared first.
                    // The counter i walks each row in the same order as the parameter names.
                    cmd.Parameters.Clear();
                    int i = 0;
                    foreach (string p in new[] { "@id", "@t", "@c", "@d", "@s", "@u" }) cmd.Parameters.AddWithValue(p, n[i++]);
                    cmd.ExecuteNonQuery();
                }
            }
            List<objNotify> lst = objNotify._getAllNotify(s, "lan");
            // Only the given user's rows come back, newest date first: N2 (March) before N1
            // (January).
            Assert.Equal(new[] { "N2", "N1" }, lst.Select(n => n.Id));
            Assert.Equal("Nội dung", lst[0].Content);
            Assert.Equal("Cũ", lst[1].Title);
            // The date is shown as dd/MM/yyyy HH:mm, and the stored string "True" reads as true.
            Assert.Equal("04/03/2024 09:30", lst[0].NotifyDateDisplay);
            Assert.True(lst[0].Status);
            // Status is passed as text. Index 1 in the reloaded list is still N1, because order is
            // by date.
            objNotify._updateStatusNotify(s, "N1", "True");
            Assert.True(objNotify._getAllNotify(s, "lan")[1].Status);
            // A row with a null date shows an empty display date.
            Assert.Equal("", objNotify._getAllNotify(s, "minh")[0].NotifyDateDisplay);
            objNotify._updateStatusNotify(s, "N\\4", "True");
            Assert.True(objNotify._getAllNotify(s, "hoa")[0].Status);

            // A row whose date can't be read gives its connection back: one pooled connection serves the next read.
            using (var c = new MySqlConnection(s._oConnectionType.ConnectionString))
            {
                c.Open();
                // '0000-00-00' is a zero date that the read can't turn into a DateTime.
                new MySqlCommand("INSERT INTO T_NOTIFY VALUES ('N5', '', '', '0000-00-00', NULL, 'ngoc')", c).ExecuteNonQuery();
            }
            // With one pooled connection and a 2-second connect timeout, a failed read that kept
            // its connection would make the read two lines down time out instead of returning two
            // rows.
            s._oConnectionType.ConnectionString += ";Max Pool Size=1;Connection Timeout=2";
            Assert.ThrowsAny<Exception>(() => objNotify._getAllNotify(s, "ngoc"));
            Assert.Equal(2, objNotify._getAllNotify(s, "lan").Count);
        }

        [Fact]
        public void J14_ActivityLogByDateRange()
        {
            objSettings s = LibDb.Settings(_db, "j14");
            // The dates straddle February 2024, a leap month: the last second of January, the
            // first of February, late on the 29th, and the first of March. Only the March row gets
            // C_SWITCH_STATUS "1".
            foreach (var d in new[] { new DateTime(2024, 1, 31, 23, 59, 59), new DateTime(2024, 2, 1), new DateTime(2024, 2, 29, 23, 59, 0), new DateTime(2024, 3, 1) })
                Assert.True(LogsModel._addLogs(s, new LogsModel { PK_LOG = Guid.NewGuid().ToString(), C_DATE = d, C_ACTION = "THEM", C_SWITCH_STATUS = d.Month == 3 ? "1" : null }));
            // TuNgay and DenNgay are dd/MM/yyyy and cover whole days. 29 Feb 23:59 falls inside,
            // while 31 Jan 23:59:59 and 1 Mar fall outside, which leaves days 1 and 29.
            List<LogsModel> lst = LogsModel._loadData(s, new FindInvoice { TuNgay = "01/02/2024", DenNgay = "29/02/2024" });
            Assert.Equal(new[] { 1, 29 }, lst.Select(p => p.C_DATE.Day).OrderBy(d => d));
            // An empty FindInvoice applies no date filter, so all four rows come back.
            Assert.Equal(4, LogsModel._loadData(s, new FindInvoice()).Count);
            // _loadDataConvert takes only the connection type and returns three of the four rows.
            // Only the March row differs from the rest, by its C_SWITCH_STATUS of "1".
            Assert.Equal(3, LogsModel._loadDataConvert(s._oConnectionType).Count);
            // A duplicate PK_LOG makes _addLogs return false rather than throw.
            Assert.False(LogsModel._addLogs(s, new LogsModel { PK_LOG = lst[0].PK_LOG }));
        }

        [Fact]
        public void J15_InvoiceSyncLogsNumberAndLatestSyncTime()
        {
            objSettings s = LibDb.Settings(_db, "j15");
            // Invoices and sync rows go in through the EF context built from the same connection
            // type. The quote in I'1 checks key handling in _getTimeSync.
            using (var ctx = new mysql_ihoadonEntities(s._oConnectionType))
            {
                ctx.mysql_t_ihd_invoice.Add(new mysql_t_ihd_invoice { PK_INVOICE = "I'1" });
                ctx.mysql_t_ihd_syn_invoice.Add(new mysql_t_ihd_syn_invoice { PK_SYNCHRONOUS = "S1", FK_INVOICE = "I'1" });
                ctx.mysql_t_ihd_syn_invoice.Add(new mysql_t_ihd_syn_invoice { PK_SYNCHRONOUS = "S12", FK_INVOICE = "I2" });
                ctx.SaveChanges();
            }
            var t = new DateTime(2024, 5, 1, 10, 0, 0);
            int n = 0;
            // Each tuple holds a sync id, seconds after t, and a time value, and C_NUMBER is ten
            // times that value. S1 gets L1 (5, 50) and L2 (9, 90) a minute apart, and S12 gets L3
            // (30, 300).
            foreach (var l in new[] { Tuple.Create("S1", 0, 5), Tuple.Create("S1", 60, 9), Tuple.Create("S12", 120, 30) })
                Assert.True(InvoiceSynchronousLogsModel._update(s, new InvoiceSynchronousLogsModel { PK_SYNCHRONOUS_LOGS = "L" + ++n, FK_SYNCHRONOUS_INVOICE = l.Item1, C_CREATE_DATE = t.AddSeconds(l.Item2), C_NUMBER = l.Item3 * 10, C_TIME_SYNCHRONOUS = l.Item3, C_STATUS = "DA_DONG_BO" }, false));
            InvoiceSynchronousLogsModel l1 = InvoiceSynchronousLogsModel._getInvoiceSyncById(s, "L1");
            l1.C_STATUS = "DONG_BO_LOI";
            Assert.True(InvoiceSynchronousLogsModel._update(s, l1, true));

            // Status_Synchronous turns the stored status code into its display text.
            Assert.Equal("Đồng bộ lỗi", InvoiceSynchronousLogsModel._getInvoiceSyncById(s, "L1").Status_Synchronous);
            // An unknown id returns an object with a null key, not null.
            Assert.Null(InvoiceSynchronousLogsModel._getInvoiceSyncById(s, "none").PK_SYNCHRONOUS_LOGS);
            Assert.Equal(3, InvoiceSynchronousLogsModel._loadData(s).Count);
            var syn1 = new InvoiceSynModel { PK_SYNCHRONOUS = "S1" };
            // Sync ids match exactly, so S12's log L3 is not returned for S1.
            Assert.Equal(new[] { "L1", "L2" }, InvoiceSynchronousLogsModel._loadDataByInvoiceSynchronous(s, new List<InvoiceSynModel> { syn1 }).Select(p => p.PK_SYNCHRONOUS_LOGS).OrderBy(p => p));
            // 90 is the C_NUMBER of L2, the later of S1's two logs. So the result is the latest
            // log's number, not the sum 50 + 90 = 140.
            Assert.Equal(90, InvoiceSynchronousLogsModel._getInvoiceNumber(s, syn1));
            // A sync id with no logs gives 0.
            Assert.Equal(0, InvoiceSynchronousLogsModel._getInvoiceNumber(s, new InvoiceSynModel { PK_SYNCHRONOUS = "S9" }));
            // I'1 is linked to S1, whose latest log L2 has a sync time of 9.
            Assert.Equal(9, InvoiceSynchronousLogsModel._getTimeSync(s, new InvoiceModel { PK_INVOICE = "I'1" }));
        }
    }
}
