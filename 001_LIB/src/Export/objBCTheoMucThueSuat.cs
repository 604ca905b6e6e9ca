/*
 * Builds rows for a report of sales totals per VAT rate. _loadData drops deleted and replaced
 * invoices, then joins the remaining invoices to their goods lines from the MySQL or SQL Server
 * entities, as chosen by the connection settings. It sums payment per VAT rate, numbers the rows
 * and formats each rate as text. The nested info class holds report header fields for the Excel
 * export.
 */
namespace LIB.Export
{
    using LIB.Database.MySql;
    using LIB.Database.SqlServer;
    using LIB.Excell;
    using LIB.Library;
    using LIB.Model;
    using System.Collections.Generic;
    using System.Linq;

    public class objBCTheoMucThueSuat
    {
        public decimal? Vat { get; set; }

        public string STT { get; set; }

        public string ThueSuat { get; set; }

        public int SoHoaDonXuatRa { get; set; }

        public decimal? TongTien { get; set; }

        public string GhiChu { get; set; }

        public objBCTheoMucThueSuat()
        {
        }

        /// <summary>
        /// Returns one row per distinct VAT value, in ascending VAT order. A connection type other
        /// than the two handled gives an empty list.
        /// </summary>
        public static List<objBCTheoMucThueSuat> _loadData(objSettings _objSettings, List<InvoiceModel> _lstInvoice)
        {
            List<objBCTheoMucThueSuat> list = new List<objBCTheoMucThueSuat>();
            // Invoices whose status is "HD_XOA" or "HD_BI_THAY_THE" are excluded before the join,
            // so their goods lines never reach the totals.
            _lstInvoice = (from p in _lstInvoice
                           where vString._getValueToString(p.C_PROCESS_INVOICE_STATUS) != "HD_XOA" && vString._getValueToString(p.C_PROCESS_INVOICE_STATUS) != "HD_BI_THAY_THE"
                           select p).ToList();
            string connectionType = _objSettings._oConnectionType.ConnectionType;
            if (connectionType == "MySqlServer")
            {
                mysql_ihoadonEntities mysqlEntities = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                // The in-memory invoice list is joined to the goods entity set on PK_INVOICE =
                // FK_INVOICE. An invoice with several goods lines contributes several rows, and an
                // invoice with none contributes nothing.
                list = (from invoice in _lstInvoice
                        join goods in mysqlEntities.mysql_t_ihd_goods_relate_invoice on invoice.PK_INVOICE equals goods.FK_INVOICE
                        select new objBCTheoMucThueSuat
                        {
                            Vat = NumberUtils._attemptConvertDecimal(goods.C_VAT),
                            TongTien = goods.C_TOTAL_PAYMENT,
                            GhiChu = ""
                        }).ToList();
                list = (from p in list
                        orderby p.Vat
                        select p).ToList();
                // GroupBy keeps the order in which keys first appear, so the sort above leaves the
                // groups in ascending VAT order, with a null VAT first. Sum skips null payments,
                // and a group whose payments are all null totals 0. GhiChu is not set on these
                // grouped rows.
                list = (from l in list
                        group l by l.Vat into cl
                        select new objBCTheoMucThueSuat
                        {
                            Vat = cl.First().Vat,
                            TongTien = cl.Sum(c => c.TongTien)
                        }).ToList();
            }
            else if (connectionType == "SqlServer")
            {
                mssql_ihoadonEntities mssqlEntities = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                list = (from invoice in _lstInvoice
                        join goods in mssqlEntities.mssql_t_ihd_goods_relate_invoice on invoice.PK_INVOICE equals goods.FK_INVOICE
                        select new objBCTheoMucThueSuat
                        {
                            Vat = NumberUtils._attemptConvertDecimal(goods.C_VAT),
                            TongTien = goods.C_TOTAL_PAYMENT,
                            GhiChu = ""
                        }).ToList();
                list = (from p in list
                        orderby p.Vat
                        select p).ToList();
                list = (from l in list
                        group l by l.Vat into cl
                        select new objBCTheoMucThueSuat
                        {
                            Vat = cl.First().Vat,
                            TongTien = cl.Sum(c => c.TongTien)
                        }).ToList();
            }
            if (list.Count > 0)
            {
                int _index = 0;
                (from item in list
                 select item).ToList().ForEach(delegate (objBCTheoMucThueSuat p)
                 {
                     // STT is 1-based in list order. For example, rates null, 5 and 10 get "1",
                     // "2" and "3".
                     _index = _index + 1;
                     p.STT = _index.ToString();
                     if (p.Vat.HasValue)
                     {
                         // -1 gets the fixed label. Any other rate is formatted with "G29", which
                         // drops trailing zeros, so 10.00 becomes "10 %". A null rate leaves
                         // ThueSuat unset.
                         if (p.Vat == -1M) p.ThueSuat = "Không chịu thuế";
                         else p.ThueSuat = NumberUtils._attemptConvertDecimal(p.Vat).ToString("G29") + " %";
                     }
                 });
            }
            return list;
        }

        /// <summary>
        /// Header values for the exported sheet, which extends ExcellGeneral.
        /// </summary>
        public class info : ExcellGeneral
        {
            public string KyBaoCao { get; set; }

            public string LoaiHoaDon { get; set; }

            public string NguoiLap { get; set; }

            public string Lop { get; set; }

            public info()
            {
            }
        }
    }
}
