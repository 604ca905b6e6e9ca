/*
 * Unit tests for LIB helpers: the proxy settings file, date parsing, validators, DataTable and
 * list conversion, the copy-cell catalogue and money formatting. ProxyClientTests is the only
 * class that touches shared state, Proxy.xml under Publib.PathFileAdmin. It sits in the
 * "ConfigSOLRITRA" collection and puts back whatever the file held before. The other classes make
 * plain calls, and their asserts spell out the expected results, including how malformed input is
 * handled. ValidateTests builds its certificates with TestPki.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using LIB.Category;
using LIB.Library;
using LIB.Model;
using Org.BouncyCastle.Crypto;
using Xunit;

namespace Tests.Lib
{
    /// <summary>
    /// xUnit runs tests of one collection one after another, so other users of that collection
    /// never see the file mid-change.
    /// </summary>
    [Collection("ConfigSOLRITRA")]
    public class ProxyClientTests
    {
        [Fact]
        public void ProxySettingsRoundTripThroughProxyXml()
        {
            string file = Publib.PathFileAdmin + "Proxy.xml";
            // null records that the file was absent, so the finally block deletes it instead of
            // writing it back.
            string saved = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                // A password containing & < > checks that the values survive a round trip through
                // XML unchanged.
                objProxyClient._updateProxyClient(new objProxyClient { IsUsProxy = true, AddressProxy = "10.1.2.3", PortProxy = "3128", RequireAuthentication = true, Domain = "CORP", UserName = "u1", Pass = "p&<1>" });
                var read = objProxyClient._getProxyClient();
                Assert.True(read.IsUsProxy && read.RequireAuthentication);
                Assert.Equal(new[] { "10.1.2.3", "3128", "CORP", "u1", "p&<1>" }, new[] { read.AddressProxy, read.PortProxy, read.Domain, read.UserName, read.Pass });

                // null saves a default record: the proxy is off; no file reads as off too
                objProxyClient._updateProxyClient(null);
                Assert.False(objProxyClient._getProxyClient().IsUsProxy);
                File.Delete(file);
                Assert.False(objProxyClient._getProxyClient().IsUsProxy);
            }
            finally
            {
                if (saved != null) File.WriteAllText(file, saved); else File.Delete(file);
            }
        }
    }

    public class DateTimeTests
    {
        [Fact]
        public void ParsesDayFirstAndIsoDates()
        {
            var d = new DateTime(2020, 3, 5);
            // Day-first text with either separator and ISO text all give the same date.
            Assert.Equal(d, vDateTime.Convert_DDMMYYY("05/03/2020"));
            Assert.Equal(d, vDateTime.Convert_DDMMYYY("05-03-2020"));
            Assert.Equal(d, vDateTime.Convert_DDMMYYY("2020-03-05"));
            // Unpadded day and month give MinValue instead of an exception.
            Assert.Equal(DateTime.MinValue, vDateTime.Convert_DDMMYYY("5/3/2020"));
            // The DateTime overload drops the time part.
            Assert.Equal(d, vDateTime.Convert_DDMMYYY(new DateTime(2020, 3, 5, 14, 30, 0)));

            Assert.Equal(d, vDateTime._convertToDataTime("05.03.2020"));
            Assert.Equal(new DateTime(2020, 3, 5, 14, 30, 0), vDateTime._convertToDataTime("2020-03-05 14:30:00"));
            // Two-digit years and free text both give MinValue.
            Assert.Equal(DateTime.MinValue, vDateTime._convertToDataTime("5/3/20"));
            Assert.Equal(DateTime.MinValue, vDateTime._convertToDataTime("not a date!"));
        }

        [Fact]
        public void MonthRules()
        {
            // February 2024 is a leap month, so the last day is the 29th.
            Assert.Equal(new DateTime(2024, 2, 29), vDateTime._getLastDayOfMonth(2, 2024));
            Assert.Equal(new DateTime(2023, 12, 31), vDateTime._getLastDayOfMonth(12, 2023));
            // Month 13 is expected to throw, not to roll over into the next year.
            Assert.Throws<ArgumentOutOfRangeException>(() => vDateTime._getLastDayOfMonth(13, 2023));

            // Only "3/2020" against "03/2020" can make this true, so a month written without
            // padding still matches.
            Assert.True(vDateTime._interSect(new[] { "01/2024", "3/2020" }, new[] { "04/2020", "03/2020" }));
            Assert.False(vDateTime._interSect(new[] { "03/2021" }, new[] { "03/2020" }));
            Assert.False(vDateTime._interSect(new string[0], new[] { "03/2020" }));
            // Text without a slash is expected to throw IndexOutOfRangeException, not to return
            // false.
            Assert.Throws<IndexOutOfRangeException>(() => vDateTime._interSect(new[] { "032020" }, new[] { "03/2020" }));
        }
    }

    public class ValidateTests
    {
        [Fact]
        public void EmailListAndTaxCode()
        {
            // A list of addresses split by ';' is accepted. A trailing ';', the "Name <address>"
            // form and null are all rejected.
            Assert.True(vValidate.IsValidEmail("ke.toan@dn.vn;sales@example.com"));
            Assert.False(vValidate.IsValidEmail("ke.toan@dn.vn;"));
            Assert.False(vValidate.IsValidEmail("Kế toán <ke.toan@dn.vn>"));
            Assert.False(vValidate.IsValidEmail("not-an-email"));
            Assert.False(vValidate.IsValidEmail(null));

            Assert.True(vValidate.IsValidTaxCode("0100109106-001"));
            // An empty tax code passes; a dot or '@' makes it fail, while a hyphen is allowed.
            Assert.True(vValidate.IsValidTaxCode(""));
            Assert.False(vValidate.IsValidTaxCode("0100109106.001"));
            Assert.False(vValidate.IsValidTaxCode("0100109106@"));
        }

        [Fact]
        public void CertificateMustMatchRegisteredSerialAndBeInForce()
        {
            var pki = new TestPki();
            AsymmetricCipherKeyPair key = TestPki.NewKey();
            // Both certificates use the same key. The second gets a date two days in the past and
            // serves as the expired case.
            var cert = TestPki.ToX509(pki.Issue(key, "CN=Cong ty A, O=A, C=VN", 4242));
            var expired = TestPki.ToX509(pki.Issue(key, "CN=Cong ty A, O=A, C=VN", 4243, DateTime.UtcNow.AddDays(-2)));
            var unit = new UnitModel { C_TAX_CODE = "0100109106", C_SERIAL_NUMBER = cert.SerialNumber };

            Assert.True(vValidate._validCKS(cert, unit));
            Assert.False(vValidate._validCKS(cert, new UnitModel { C_TAX_CODE = "0100109106", C_SERIAL_NUMBER = "0BAD" }));
            // The serial now matches, so only its expiry can make the check fail.
            unit.C_SERIAL_NUMBER = expired.SerialNumber;
            Assert.False(vValidate._validCKS(expired, unit));
            Assert.False(vValidate._validCKS(null, unit));
            Assert.False(vValidate._validCKS(cert, null));

            // test accounts skip the serial and expiry checks, as the code says
            Assert.True(vValidate._validCKS(expired, new UnitModel { C_TAX_CODE = "9999999950", C_SERIAL_NUMBER = "0BAD" }));
        }
    }

    public class DataTableListTests
    {
        /// <summary>
        /// One property per conversion case: string, int, nullable decimal, bool and nullable
        /// DateTime.
        /// </summary>
        public class Row
        {
            public string Name { get; set; }
            public int Qty { get; set; }
            public decimal? Price { get; set; }
            public bool Ok { get; set; }
            public DateTime? Date { get; set; }
        }

        [Fact]
        public void ListToDataTableAndBack()
        {
            var rows = new List<Row>
            {
                new Row { Name = " Bút bi ", Qty = 12, Price = 1500, Ok = true, Date = new DateTime(2020, 3, 5) },
                new Row { Name = "Vở", Qty = 3, Price = null, Ok = false, Date = null }
            };
            DataTable dt = vDataTable._convertToDataTable(rows);
            // A DataTable column cannot be of a Nullable type, so Price becomes decimal and a null
            // price is stored as DBNull.
            Assert.Equal(typeof(decimal), dt.Columns["Price"].DataType);
            Assert.Equal(DBNull.Value, dt.Rows[1]["Price"]);
            Assert.Equal(dt.Columns.Count, vDataTable._convertListToDataTable(rows).Columns.Count);

            List<Row> back = vDataTable._convertDataTableToList(dt, new Row());
            // The name comes back trimmed.
            Assert.Equal("Bút bi", back[0].Name);
            Assert.Equal(12, back[0].Qty);
            Assert.Equal(1500m, back[0].Price);
            Assert.True(back[0].Ok);
            Assert.Equal(new DateTime(2020, 3, 5), back[0].Date);
            Assert.Equal(0m, back[1].Price);   // an empty cell reaches the number cases as ""
            Assert.Null(back[1].Date);

            // only non-nullable property types in the named table
            var named = vDataTable._convertListToDataTable(new List<objGennerateSelectBox> { new objGennerateSelectBox { C_CODE = "A", C_ORDER = 2 } }, "DM");
            Assert.Equal("DM", named.TableName);
            // C_ORDER keeps its int value in the named table.
            Assert.Equal(2, named.Rows[0]["C_ORDER"]);
        }

        [Fact]
        public void SheetTextToList()
        {
            var dt = new DataTable();
            foreach (var c in new[] { "Name", "Qty", "Price", "Ok" }) dt.Columns.Add(c);
            // Every cell is text. "1.000" is expected as 1000 and "12.5" as 125, because the dot
            // is treated as a separator; "x" reads as true and "" as false.
            dt.Rows.Add("A", "1.000", "12.5", "x");
            dt.Rows.Add("B", "", "", "");

            var plain = vDataTable._convertDataTableToList(dt, new Row());
            Assert.Equal(1000, plain[0].Qty);        // separators dropped
            Assert.Equal(125m, plain[0].Price);
            Assert.True(plain[0].Ok);
            Assert.False(plain[1].Ok);

            // The decimal variant keeps "12.5" as 12.5 and turns an empty cell into null.
            var dec = vDataTable._convertDataTableToListDecimal(dt, new Row());
            Assert.Equal(12.5m, dec[0].Price);       // decimal text kept
            Assert.Null(dec[1].Price);
        }
    }

    public class CopyCellTests
    {
        [Fact]
        public void CatalogueFromDataList()
        {
            // The catalogue is expected to hold exactly eight entries.
            List<objCopyCell> all = objCopyCell._loadDataByXML();
            Assert.Equal(8, all.Count);
            Assert.Contains(all, p => p.CellCode == "C_GOODS_NAME" && p.CellName == "Tên hàng hóa, dịch vụ");

            var money = objCopyCell._getObjByCode("C_MONEY");
            Assert.False(money.IsCopy || money.IsDelete);
            Assert.True(objCopyCell._getObjByName("Số lượng").IsCopy);

            // An unknown name gives a default entry with both flags set and an empty code, not
            // null.
            var none = objCopyCell._getObjByName("Không có");
            Assert.True(none.IsCopy && none.IsDelete && none.CellCode == "");
        }
    }

    public class ChargeMoneyTests
    {
        [Fact]
        public void TotalsRoundToWholeMoneyByDefault()
        {
            Assert.Equal(0, vChargeMoney._lamTronTien);
            // No decimals by default: 1234.5 rounds up to 1235, and vi-VN groups digits with '.',
            // giving "1.235".
            Assert.Equal("1.235", ConvertObject._convertDecimalToStringN("vi-VN", 1234.5m, vChargeMoney._lamTronTien));
            // An empty culture name gives comma grouping and a point before the decimals.
            Assert.Equal("1,234.50", ConvertObject._convertDecimalToStringN("", 1234.5m, 2));
            Assert.Equal("2.500", ConvertObject._convertDecimalDisplayInvoice("", 2.5m, 3));
            // The display form trims code and name and joins them with " : ".
            Assert.Equal("A : Tên", new objGennerateSelectBox { C_CODE = " A", C_NAME = "Tên " }.C_NAME_DISPLAY);
        }
    }
}
