/*
 * Turns invoice data into flat export rows, one object per row, each able to be copied with its
 * fields. _loadData joins the given invoices with their goods lines from a MySQL or SQL Server
 * context chosen by the connection settings, adds a store code per goods line, and then reshapes
 * the rows for the requested report code. The code BC/DLMISA numbers vouchers per day,
 * BC/CTHHDVHOADON inserts a heading row per form release, and BC/BANG_KE_BAN_RA sums each invoice
 * into one row per VAT rate. _loadDataFromInvoice builds one header-level row per invoice without
 * goods data, and _replaceSoChungTu pads the voucher counters used by BC/DLMISA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LIB.Library;
using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Model;
using LIB.Common;

namespace LIB.Export
{
    /// <summary>
    /// Every property is a flat value, so Clone's memberwise copy yields an independent row, and
    /// reports that renumber or overwrite values can work on copies without touching the source
    /// rows.
    /// </summary>
    public class objExportDataDramevia:ICloneable
    {
        #region Constructor
        /// <summary>
        /// Running number set only by the BC/BANG_KE_BAN_RA report; it restarts at 1 for each VAT
        /// rate, so it is not unique across the whole output.
        /// </summary>
        public String STT
        {
            get;
            set;
        }
        /// <summary>
        /// Line order of the goods item within its invoice, copied from C_ORDER; BC/CTHHDVHOADON
        /// sorts by it after the invoice number.
        /// </summary>
        public int? STTSP
        {
            get;
            set;
        }
        public String MauHoaDon
        {
            get;
            set;
        }
        public String KyHieu
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the invoice number as formatted by InvoiceModel._replaceSoHoaDon. Reports sort it
        /// both as text and as a converted number. On BC/CTHHDVHOADON heading rows it holds the
        /// form, symbol and number range caption instead.
        /// </summary>
        public String SoHoaDon
        {
            get;
            set;
        }

        public String NgayHoaDon
        {
            get;
            set;
        }

        public String NgayHachToan
        {
            get;
            set;
        }

        public String NgayChungTu
        {
            get;
            set;
        }

        /// <summary>
        /// Filled with the processing status name, except on BC/CTHHDVHOADON heading rows, where it
        /// carries the trimmed release id followed by "_END".
        /// </summary>
        public String GhiChu
        {
            get;
            set;
        }
        /// <summary>
        /// True when at least two of the invoice's VAT totals for 5, 10 and other rates are
        /// positive; BC/BANG_KE_BAN_RA then sums VAT per line instead of taking the invoice total.
        /// </summary>
        public bool IsMultiVat { get; set; }

        public String GhiChuHoaDon
        {
            get;
            set;
        }
        /// <summary>
        /// Set only by the BC/DLMISA report, as "BH", the invoice date in yyMMdd form and a
        /// three-digit counter.
        /// </summary>
        public String SoChungTu
        {
            get;
            set;
        }
        public String MaKhachHang
        {
            get;
            set;
        }

        public String TenKhachHang
        {
            get;
            set;
        }

        public String DiaChi
        {
            get;
            set;
        }

        public String MaSoThue
        {
            get;
            set;
        }
       

        public String LoaiTien
        {
            get;
            set;
        }

        /// <summary>
        /// Kept as text; a stored rate of "0" is exported as "1", and any other value passes
        /// through unchanged.
        /// </summary>
        public String TyGia
        {
            get;
            set;
        }

        public String MaHang
        {
            get;
            set;
        }

        public String TenHang
        {
            get;
            set;
        }
        public String MaDVT
        {
            get;
            set;
        }
        public String TenDVT
        {
            get;
            set;
        }
        public decimal? SoLuong 
        {
            get;
            set;
        }
        /// <summary>
        /// DonGiaSauThue and DonGia are both filled from the same goods price column, so they
        /// always hold the same value in loaded rows.
        /// </summary>
        public decimal? DonGiaSauThue
        {
            get;
            set;
        }
        public decimal? DonGia
        {
            get;
            set;
        }
        public decimal? DonGiaNTE 
        {
            get;
            set;
        }
        /// <summary>
        /// Starts as the line amount; in BC/BANG_KE_BAN_RA the first line of each invoice and rate
        /// gets the net total of all its lines.
        /// </summary>
        public decimal? ThanhTien
        {
            get;
            set;
        }
        public decimal? ThanhTienQD
        {
            get;
            set;
        }
        public decimal? TyLeCK
        {
            get;
            set;
        }
        public decimal? TienCK
        {
            get;
            set;
        }
        public decimal? TienCKQD
        {
            get;
            set;
        }
        public decimal? TyLeVAT
        {
            get;
            set;
        }
        /// <summary>
        /// Line VAT amount; in BC/BANG_KE_BAN_RA it is replaced on the summary row by either the
        /// invoice VAT total or the net line sum.
        /// </summary>
        public decimal? TienVAT
        {
            get;
            set;
        }
        /// <summary>
        /// Invoice-level VAT total, the same on every goods line of an invoice, read when
        /// BC/BANG_KE_BAN_RA decides the summary VAT.
        /// </summary>
        public decimal? TongTienThue
        {
            get;
            set;
        }
        public decimal? TienVATQD
        {
            get;
            set;
        }
        /// <summary>
        /// Store code looked up from the goods catalogue by MaHang after the rows are built; it
        /// stays null when no catalogue entry matches.
        /// </summary>
        public String MaKho
        {
            get;
            set;
        }
        public String DoiTuongKhachHang
        {
            get;
            set;
        }
        public String CongTrinh
        {
            get;
            set;
        }

        /// <summary>
        /// This and the next three properties are get-only constants, so every row exports the same
        /// text and no code can set them.
        /// </summary>
        public String KiemPhieuXuatKho {
            get
            {
                return "0";
            }
        }
        public String DaLapHoaDon
        {
            get
            {
                return "1";
            }
        }
        public String TaiKhoan
        {
            get
            {
                return "131";
            }
        }
        public String TaiKhoanThue
        {
            get
            {
                return "33311";
            }
        }
        public String MaDinhKhoan
        {
            get;
            set;
        }

        public string MaHoaDon { get; set; }
        public string HTTT { get; set; }
        public string TenNguoiMua { get; set; }
        public string NoiDungHoaDon { get; set; }
        /// <summary>
        /// Filled only by _loadDataFromInvoice, from the invoice adjustment type, with code "7"
        /// rewritten to "2".
        /// </summary>
        public string TrangThaiHoaDon { get; set; }
        public string TrangThaiXuLyHoaDon { get; set; }
        /// <summary>
        /// Kept as text through vString._getValueToString; BC/CTHHDVHOADON groups on
        /// FK_FORM_RELEASE, and BC/BANG_KE_BAN_RA pairs it with SoHoaDon to tell invoices apart.
        /// </summary>
        public string FK_ORIGINAL_INVOICE_ID { get; set; }
        public string FK_FORM_RELEASE { get; set; }
        /// <summary>
        /// Marks a goods line as a discount; reports compare it case-insensitively to "true" and
        /// subtract such lines from totals.
        /// </summary>
        public string C_IS_DISCOUNT { get; set; }
        public string HinhThucDieuChinh { get; set; }
        public decimal? TongTien { get; set; }
        public decimal? TongTienSanPham { get; set; }
        public decimal? TongTienVat { get; set; }
        public string SoVanDon { get; set; }
        #endregion
        #region Copy

        /// <summary>
        /// MemberwiseClone copies every field value into a new row of the same type.
        /// </summary>
        public Object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Returns a new list of copies in the same order; a null input yields an empty list
        /// instead of an exception.
        /// </summary>
        public static List<objExportDataDramevia> _cloneList(List<objExportDataDramevia> lst)
        {
            List<objExportDataDramevia> lstClone = new List<objExportDataDramevia>();
            if (lst != null)
                foreach (objExportDataDramevia master in lst)
                {
                    lstClone.Add((objExportDataDramevia)master.Clone());
                }
            return lstClone;
        }
        #endregion

        /// <summary>
        /// Builds one row per goods line of each invoice, then reshapes the rows by _maBaoCao. An
        /// unknown connection type leaves the list empty, and an unknown report code returns the
        /// rows in join order. Invoices with no goods lines produce no rows because the join is an
        /// inner join.
        /// </summary>
        public static List<objExportDataDramevia> _loadData(objSettings _objSettings, List<InvoiceModel> _lstInvoice,List<FormReleaseModel> _lstFormReleaseModel,String _maBaoCao)
        {
            List<objExportDataDramevia> lstExportDataCDK = new List<objExportDataDramevia>();
            // Only the MySql and SqlServer connection types load data; both branches map the same
            // invoice and goods columns onto the row.
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case SettingConnectionString.MySqlServer:
                    {
                        mysql_ihoadonEntities context = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                        // The outer source is an in-memory list, so LINQ to Objects performs this
                        // join and enumerates the goods relation from the context to match
                        // PK_INVOICE with FK_INVOICE.
                        lstExportDataCDK = (from invoice in _lstInvoice
                                            join invoiceGoods in context.mysql_t_ihd_goods_relate_invoice on invoice.PK_INVOICE equals invoiceGoods.FK_INVOICE
                                            select new objExportDataDramevia
                                            {
                                                // Dates become dd/MM/yyyy text or an empty string
                                                // when missing. Customer name falls back to the
                                                // contact name when empty. An exchange rate of "0"
                                                // becomes "1". In IsMultiVat, && binds before ||, so
                                                // the test is true when any two of the three VAT
                                                // totals exceed zero.
                                                MauHoaDon = invoice.C_NUMBER_FORM,
                                                KyHieu = invoice.C_SYMBOL,
                                                SoHoaDon = InvoiceModel._replaceSoHoaDon(NumberUtils._attemptConvertInt(invoice.C_INVOICE_NUMBER)),
                                                NgayHoaDon = invoice.C_INVOICE_DATE != null ? invoice.C_INVOICE_DATE.Value.ToString("dd/MM/yyyy") : "",
                                                NgayHachToan = invoice.C_INVOICE_DATE != null ? invoice.C_INVOICE_DATE.Value.ToString("dd/MM/yyyy") : "",
                                                NgayChungTu = invoice.C_INVOICE_DATE != null ? invoice.C_INVOICE_DATE.Value.ToString("dd/MM/yyyy") : "",
                                                MaKhachHang = invoice.C_CUSTOMER_CODE,
                                                SoVanDon = vString._getValueToString(invoice.C_TRANSPORT_NUMBER),
                                                TenKhachHang = vString._getValueToString(invoice.C_CUSTOMER_NAME)!="" ?vString._getValueToString(invoice.C_CUSTOMER_NAME):vString._getValueToString(invoice.C_CONTACT_NAME),
                                                DiaChi = invoice.C_CONTACT_ADRESS,
                                                MaSoThue = invoice.C_TAX_CODE,
                                                LoaiTien = invoice.C_MONEY_TYPE,
                                                TongTienThue = invoice.C_TOTAL_VAT,
                                                TyGia = invoice.C_EXCHANG_RATE == "0" ? "1" : invoice.C_EXCHANG_RATE,
                                                TrangThaiXuLyHoaDon = invoice.C_PROCESS_INVOICE_STATUS,
                                                GhiChu = invoice.ProcessInvoiceStatusName,
                                                HinhThucDieuChinh = vString._getValueToString(invoice.C_ADJUSTED_FORM),
                                                FK_ORIGINAL_INVOICE_ID = vString._getValueToString(invoice.FK_ORIGINAL_INVOICE_ID),
                                                FK_FORM_RELEASE = vString._getValueToString(invoice.FK_FORM_RELEASE),
                                                IsMultiVat=NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT5) > 0 && NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT10) > 0 || (NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT5) > 0 && NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT_OTHER) > 0) || (NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT10) > 0 && NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT_OTHER) > 0) ? true : false,
                                                MaHang = invoiceGoods.C_GOODS_CODE,
                                                DonGiaNTE = invoiceGoods.C_PRICE_NTE,
                                                TenHang = invoiceGoods.C_GOODS_NAME,
                                                TenDVT = invoiceGoods.C_CAL_UNIT,
                                                SoLuong = invoiceGoods.C_NUMBER,
                                                DonGiaSauThue = invoiceGoods.C_PRICE,
                                                DonGia = invoiceGoods.C_PRICE,
                                                ThanhTien = invoiceGoods.C_MONEY,
                                                ThanhTienQD = invoiceGoods.C_MONEY,
                                                TyLeCK = invoiceGoods.C_DISCOUNT,
                                                TienCK = invoiceGoods.C_TOTAL_DISCOUNT,
                                                TienCKQD = invoiceGoods.C_TOTAL_DISCOUNT,
                                                TyLeVAT = invoiceGoods.C_VAT,
                                                TienVAT = invoiceGoods.C_TOTAL_VAT,
                                                C_IS_DISCOUNT= vString._getValueToString(invoiceGoods.C_IS_DISCOUNT),
                                                TienVATQD = invoiceGoods.C_TOTAL_VAT,
                                                STTSP = invoiceGoods.C_ORDER,
                                                DoiTuongKhachHang = invoice.C_CUSTOMER_TYPE,
                                                MaDinhKhoan = invoiceGoods.C_PROVISIONS_ON_ACCOUNTS,
                                                TongTienSanPham = invoiceGoods.C_TOTAL_PAYMENT,
                                                NoiDungHoaDon = (invoiceGoods.C_GOODS_NAME),
                                                MaHoaDon = invoice.C_RECEIPTS_NO,
                                                HTTT = invoice.C_PAY_TYPE,
                                                TenNguoiMua = invoice.C_CONTACT_NAME,
                                                GhiChuHoaDon = invoice.C_NOTE_ON_INVOICE
                                            }).ToList();
                        // Lấy kho mặc định
                        (from itemUpdate in lstExportDataCDK
                         join goods in context.mysql_t_ihd_goods on itemUpdate.MaHang equals goods.C_GOODS_CODE
                         select itemUpdate.MaKho = goods != null ? vString._getValueToString(goods.C_STORE_CODE) : "").ToList();
                    }
                    // Before leaving, each row's MaKho was set from the goods catalogue by joining
                    // on MaHang. ToList forces that side-effect query to run. When several
                    // catalogue rows share a code, the last match's store code remains.
                    break;
                case SettingConnectionString.SqlServer:
                    {
                        // Same mapping as the MySQL branch, built against the SQL Server context.
                        mssql_ihoadonEntities context = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                        lstExportDataCDK = (from invoice in _lstInvoice
                                            join invoiceGoods in context.mssql_t_ihd_goods_relate_invoice on invoice.PK_INVOICE equals invoiceGoods.FK_INVOICE
                                            select new objExportDataDramevia
                                            {
                                                // Customer name uses the same fallback to the
                                                // contact name, written with the test reversed; the
                                                // exchange rate and IsMultiVat rules match the MySQL
                                                // branch.
                                                MauHoaDon = invoice.C_NUMBER_FORM,
                                                SoVanDon = vString._getValueToString(invoice.C_TRANSPORT_NUMBER),
                                                KyHieu = invoice.C_SYMBOL,
                                                SoHoaDon = InvoiceModel._replaceSoHoaDon(NumberUtils._attemptConvertInt(invoice.C_INVOICE_NUMBER)),
                                                NgayHoaDon = invoice.C_INVOICE_DATE != null ? invoice.C_INVOICE_DATE.Value.ToString("dd/MM/yyyy") : "",
                                                MaKhachHang = invoice.C_CUSTOMER_CODE,
                                                TenKhachHang = vString._getValueToString(invoice.C_CUSTOMER_NAME) == ""?vString._getValueToString(invoice.C_CONTACT_NAME):vString._getValueToString(invoice.C_CUSTOMER_NAME),
                                                DiaChi = invoice.C_CONTACT_ADRESS,
                                                MaSoThue = invoice.C_TAX_CODE,
                                                LoaiTien = invoice.C_MONEY_TYPE,
                                                TongTienThue = invoice.C_TOTAL_VAT,
                                                TyGia = invoice.C_EXCHANG_RATE == "0" ? "1" : invoice.C_EXCHANG_RATE,
                                                TrangThaiXuLyHoaDon=invoice.C_PROCESS_INVOICE_STATUS,
                                                GhiChu=invoice.ProcessInvoiceStatusName,
                                                HinhThucDieuChinh=vString._getValueToString(invoice.C_ADJUSTED_FORM),
                                                FK_ORIGINAL_INVOICE_ID=vString._getValueToString(invoice.FK_ORIGINAL_INVOICE_ID),
                                                FK_FORM_RELEASE=vString._getValueToString(invoice.FK_FORM_RELEASE),
                                                IsMultiVat =  NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT5) > 0 && NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT10) > 0 || (NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT5) > 0 && NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT_OTHER) > 0) || (NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT10) > 0 && NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT_OTHER) > 0) ? true:false, 
                                                MaHang = invoiceGoods.C_GOODS_CODE,
                                                DonGiaNTE = invoiceGoods.C_PRICE_NTE,
                                                TenHang = invoiceGoods.C_GOODS_NAME,
                                                TenDVT = invoiceGoods.C_CAL_UNIT,
                                                SoLuong = invoiceGoods.C_NUMBER,
                                                DonGiaSauThue = invoiceGoods.C_PRICE,
                                                DonGia = invoiceGoods.C_PRICE,
                                                ThanhTien = invoiceGoods.C_MONEY,
                                                ThanhTienQD = invoiceGoods.C_MONEY,
                                                TyLeCK = invoiceGoods.C_DISCOUNT,
                                                TienCK = invoiceGoods.C_TOTAL_DISCOUNT,
                                                TienCKQD = invoiceGoods.C_TOTAL_DISCOUNT,
                                                TyLeVAT = invoiceGoods.C_VAT,
                                                TienVAT = invoiceGoods.C_TOTAL_VAT,
                                                TienVATQD = invoiceGoods.C_TOTAL_VAT,
                                                C_IS_DISCOUNT = vString._getValueToString(invoiceGoods.C_IS_DISCOUNT),

                                                DoiTuongKhachHang = invoice.C_CUSTOMER_TYPE,
                                                MaDinhKhoan=invoiceGoods.C_PROVISIONS_ON_ACCOUNTS,
                                                STTSP=invoiceGoods.C_ORDER,
                                                NoiDungHoaDon = (invoiceGoods.C_GOODS_NAME),
                                                TongTienSanPham=invoiceGoods.C_TOTAL_PAYMENT,
                                                MaHoaDon = invoice.C_RECEIPTS_NO,
                                                HTTT = invoice.C_PAY_TYPE,
                                                TenNguoiMua = invoice.C_CONTACT_NAME,
                                                GhiChuHoaDon=invoice.C_NOTE_ON_INVOICE
                                            }).ToList();
                        (from itemUpdate in lstExportDataCDK
                         join goods in context.mssql_t_ihd_goods on itemUpdate.MaHang equals goods.C_GOODS_CODE
                         select itemUpdate.MaKho = goods != null ? vString._getValueToString(goods.C_STORE_CODE) : "").ToList();
                    }
                    break;
                // Unsupported connection types skip loading, so the report step below works on an
                // empty list and returns it empty.
                default:
                    {
                    }
                    break;
            }
            switch(_maBaoCao)
            {
                // Assigns voucher numbers. Invoices are grouped by date, and within each date
                // every distinct invoice number gets a counter from 1 upward, in text order of
                // SoHoaDon. All lines of that invoice share the resulting SoChungTu, for example
                // the second invoice of a day ends in "002".
                case "BC/DLMISA":
                    {
                        // Works on copies sorted by SoHoaDon, so writing SoChungTu leaves the
                        // original rows untouched.
                        List<objExportDataDramevia> lstExportDataDramevia = _cloneList(lstExportDataCDK.OrderBy(p => p.SoHoaDon).ToList());
                        // Picks one representative row per invoice date to drive the outer loop;
                        // rows with an empty date form one group of their own.
                        List<objExportDataDramevia> lstExportDataDramevia_KhongLapLai = (from p in ((from p in lstExportDataDramevia select p).GroupBy(p => p.NgayHoaDon).Select(g => g.First()))
                                                                                 orderby p.NgayHoaDon
                                                                                 select p).ToList();
                        List<objExportDataDramevia> lstResult = new List<objExportDataDramevia>();
                        foreach (var item in lstExportDataDramevia_KhongLapLai)
                        {
                            // All rows of this date, ordered by the numeric value of the invoice
                            // number.
                            List<objExportDataDramevia> lstExportDataDramevia_LapLai = (from p in lstExportDataDramevia where p.NgayHoaDon == item.NgayHoaDon orderby NumberUtils._attemptConvertInt(p.SoHoaDon) select p).ToList();
                            // One row per distinct invoice number of the date, in text order,
                            // which sets the counter order; form releases are not part of this
                            // key.
                            List<objExportDataDramevia> lstExportDataDramevia_KhongLapLai2 = (from p in ((from p in (lstExportDataDramevia_LapLai) select p).GroupBy(p => p.SoHoaDon).Select(g => g.First()))
                                                                                      orderby p.SoHoaDon
                                                                                      select p).ToList();
                            // Counter resets for each date, so voucher suffixes restart at 001
                            // every day.
                            int _index = 0;
                            foreach (var itemSoHD in lstExportDataDramevia_KhongLapLai2)
                            {
                                _index = _index + 1;
                                // Copies every line of this invoice so the SoChungTu assigned next
                                // is set on fresh objects added to the result.
                                List<objExportDataDramevia> lstTemp = _cloneList((from p in (lstExportDataDramevia_LapLai) where p.SoHoaDon == itemSoHD.SoHoaDon orderby NumberUtils._attemptConvertInt(p.SoHoaDon) select p).ToList());
                                (from itemUpdate in lstTemp
                                 select itemUpdate).ToList().ForEach(p => p.SoChungTu = "BH" + vDateTime._convertToDataTime(p.NgayHoaDon).ToString("yyMMdd") + _replaceSoChungTu(_index));
                                lstResult.AddRange(lstTemp);
                            }
                        }
                        // OrderBy is stable, so rows keep their date and voucher order within each
                        // customer type.
                        lstExportDataCDK = (from p in (lstResult) orderby p.DoiTuongKhachHang select p).ToList();
                    }
                    break;
                // For each distinct form release, a heading row is followed by all lines of that
                // release, sorted by invoice number and then line order. Releases are ordered by
                // the date of their first row.
                case "BC/CTHHDVHOADON":
                    {
                        var lstResult = new List<objExportDataDramevia>();
                        List<objExportDataDramevia> lstExportDataDramevia_KhongLapLai = (from p in ((from p in lstExportDataCDK select p).GroupBy(p => p.FK_FORM_RELEASE).Select(g => g.First()))
                                                                                 orderby p.NgayHoaDon
                                                                                 select p).ToList();
                       
                        foreach (var item in lstExportDataDramevia_KhongLapLai)
                        {
                            // Finds the release record for the form number range; when none
                            // matches, a blank model is used, so the range parts of the caption
                            // come out empty.
                            var oFormRelease = _lstFormReleaseModel.Where(p => p.PK_FORM_RELEASE == item.FK_FORM_RELEASE).FirstOrDefault();
                            if (oFormRelease == null)
                                oFormRelease = new FormReleaseModel();
                            var _FirstRecordRow = new objExportDataDramevia();
                            // Caption example: form "1", symbol "AA" and range 1 to 50 give "1 -
                            // AA ( 1-50 )".
                            _FirstRecordRow.SoHoaDon = item.MauHoaDon + " - " + item.KyHieu + " ( " + oFormRelease.C_FROM_NUMBER + "-" + oFormRelease.C_TO_NUMBER + " )";
                            // The "_END" suffix on the release id is the only value besides the
                            // caption that marks this row as a heading; all its other fields stay
                            // at their defaults.
                            _FirstRecordRow.GhiChu = item.FK_FORM_RELEASE.Trim() + "_END";

                            // SoHoaDon sorts as text here, so with unequal widths "10" comes
                            // before "9".
                            List<objExportDataDramevia> lstExportDataDramevia_LapLai = (from p in lstExportDataCDK where p.FK_FORM_RELEASE == item.FK_FORM_RELEASE orderby p.SoHoaDon, p.STTSP select p).ToList();
                            lstResult.Add(_FirstRecordRow);
                            lstResult.AddRange(lstExportDataDramevia_LapLai);
                        }
                        lstExportDataCDK = lstResult;
                    }
                    break;
                // Produces one summary row per invoice and VAT rate. An invoice with lines at two
                // rates yields two rows. Each summary is the invoice's first line at that rate,
                // overwritten in place with the totals, and the other lines are dropped.
                case "BC/BANG_KE_BAN_RA":
                    {
                        var lstResult = new List<objExportDataDramevia>();
                        // One representative per distinct VAT rate, including a null rate as its
                        // own group; each rate is processed separately below.
                        List<objExportDataDramevia> lstExportDataDramevia_KhongLapLai = (from p in ((from p in lstExportDataCDK select p).GroupBy(p => p.TyLeVAT).Select(g => g.First()))
                                                                                 orderby p.NgayHoaDon
                                                                                 select p).ToList();
                        
                        foreach (var item in lstExportDataDramevia_KhongLapLai)
                        {

                            // STT numbering restarts for each VAT rate.
                            int STT = 0;
                            List<objExportDataDramevia> lstExportDataDramevia_LapLai = (from p in lstExportDataCDK where p.TyLeVAT == item.TyLeVAT select p).ToList();
                            // Invoice identity uses both number and release, so equal numbers from
                            // different releases are summed separately.
                            List<objExportDataDramevia> lstExportDataDramevia_KhongLapLai2 = (from p in ((from p in (lstExportDataDramevia_LapLai) select p).GroupBy(p => new { p.SoHoaDon, p.FK_FORM_RELEASE }).Select(g => g.First()))
                                                     orderby p.SoHoaDon
                                                     select p).ToList();
                            foreach (var itemSoHD in lstExportDataDramevia_KhongLapLai2)
                            {

                                // Every line of this invoice at the current rate; the list is
                                // never empty because its key came from these rows.
                                List<objExportDataDramevia> lstTempSoHD = (from p in lstExportDataDramevia_LapLai where p.SoHoaDon == itemSoHD.SoHoaDon && p.FK_FORM_RELEASE==itemSoHD.FK_FORM_RELEASE select p).ToList();
                                if (lstTempSoHD != null && lstTempSoHD.Count > 0)
                                {
                                    // This first line is the same object as the group
                                    // representative and as the row in lstExportDataCDK, so the
                                    // changes below alter that shared row.
                                    var objTempSoHD = lstTempSoHD.FirstOrDefault();
                                    objTempSoHD.STT = (++STT).ToString();
                                    // Net amount is the sum of non-discount lines minus the sum of
                                    // discount lines, with null amounts skipped; lines of 100 and
                                    // 50 plus a discount line of 20 give 130. Both sums are read
                                    // before the assignment.
                                    objTempSoHD.ThanhTien = lstTempSoHD.Where(p => vString._getValueToString(p.C_IS_DISCOUNT).ToLower() != "true").Sum(p => p.ThanhTien) - lstTempSoHD.Where(p => vString._getValueToString(p.C_IS_DISCOUNT).ToLower() == "true").Sum(p => p.ThanhTien);
                                    // A single-rate invoice with a positive invoice VAT total
                                    // takes that total; a multi-rate invoice or one with no total
                                    // uses the net sum of line VAT for this rate only.
                                    if (NumberUtils._attemptConvertDecimal(itemSoHD.TongTienThue) > 0 && !objTempSoHD.IsMultiVat)
                                        objTempSoHD.TienVAT = itemSoHD.TongTienThue;
                                    else
                                    {
                                        objTempSoHD.TienVAT = lstTempSoHD.Where(p => vString._getValueToString(p.C_IS_DISCOUNT).ToLower() != "true").Sum(p => p.TienVAT) - lstTempSoHD.Where(p => vString._getValueToString(p.C_IS_DISCOUNT).ToLower() == "true").Sum(p => p.TienVAT);
                                    }
                                    lstResult.Add(objTempSoHD);
                                }


                            }
                        }
                        // Summary rows are ordered by the numeric value of the invoice number
                        // across all rates.
                        lstExportDataCDK = (from p in lstResult orderby NumberUtils._attemptConvertDecimal(p.SoHoaDon) select p).ToList();
                    }
                    break;
                // Other report codes keep the joined rows in the order the join produced them.
                default:
                    break;
            }
            return lstExportDataCDK;
        }

        /// <summary>
        /// Builds one row per invoice with header fields only, with no goods lines and no report
        /// reshaping. An unsupported connection type returns an empty list.
        /// </summary>
        public static List<objExportDataDramevia> _loadDataFromInvoice(objSettings _objSettings,List<InvoiceModel> _lstInvoice)
        {
            List<objExportDataDramevia> lstExportDataCDK = new List<objExportDataDramevia>();
            switch (_objSettings._oConnectionType.ConnectionType)
            {
                case SettingConnectionString.MySqlServer:
                    {
                        mysql_ihoadonEntities context = new mysql_ihoadonEntities(_objSettings._oConnectionType);
                        lstExportDataCDK = (from invoice in _lstInvoice
                                            select new objExportDataDramevia
                                            {
                                                // Fills only the header fields; goods, amount and
                                                // customer fields stay null, and NoiDungHoaDon takes
                                                // the invoice reason instead of a goods name.
                                                MauHoaDon = invoice.C_NUMBER_FORM,
                                                KyHieu = invoice.C_SYMBOL,
                                                SoHoaDon = InvoiceModel._replaceSoHoaDon(NumberUtils._attemptConvertInt(invoice.C_INVOICE_NUMBER)),
                                                NgayHoaDon = invoice.C_INVOICE_DATE != null ? invoice.C_INVOICE_DATE.Value.ToString("dd/MM/yyyy") : "",
                                                MaHoaDon = invoice.C_RECEIPTS_NO,
                                                HTTT = invoice.C_PAY_TYPE,
                                                TenNguoiMua = invoice.C_CONTACT_NAME,
                                                NoiDungHoaDon = invoice.C_REASON,
                                                TrangThaiHoaDon = invoice.adjustment_type
                                            }).ToList();
                    }
                    break;
                case SettingConnectionString.SqlServer:
                    {
                        mssql_ihoadonEntities context = new mssql_ihoadonEntities(_objSettings._oConnectionType);
                        lstExportDataCDK = (from invoice in _lstInvoice
                                            select new objExportDataDramevia
                                            {
                                                // Same header mapping as the MySQL branch.
                                                MauHoaDon = invoice.C_NUMBER_FORM,
                                                KyHieu = invoice.C_SYMBOL,
                                                SoHoaDon = InvoiceModel._replaceSoHoaDon(NumberUtils._attemptConvertInt(invoice.C_INVOICE_NUMBER)),
                                                NgayHoaDon = invoice.C_INVOICE_DATE != null ? invoice.C_INVOICE_DATE.Value.ToString("dd/MM/yyyy") : "",
                                                MaHoaDon = invoice.C_RECEIPTS_NO,
                                                HTTT = invoice.C_PAY_TYPE,
                                                TenNguoiMua = invoice.C_CONTACT_NAME,
                                                NoiDungHoaDon = invoice.C_REASON,
                                                TrangThaiHoaDon = invoice.adjustment_type,
                                            }).ToList();
                    }
                    break;
                default:
                    {
                    }
                    break;
            }
            (from item in lstExportDataCDK select item).ToList().ForEach(p => { if (p.TrangThaiHoaDon == "7")p.TrangThaiHoaDon = "2"; });
            // Before the rows are returned, every TrangThaiHoaDon equal to "7" has been rewritten
            // to "2"; other codes are left as they are.
            return lstExportDataCDK;
        }
        /// <summary>
        /// Left-pads the counter to three digits using its text length: 1 gives "001", 12 gives
        /// "012", 123 stays "123", and 1234 stays "1234".
        /// </summary>
        public static string _replaceSoChungTu(int _soChungTu)
        {
            String _soChungTuSau = _soChungTu.ToString();
            // The two length checks exclude each other, so at most one padding applies.
            if (_soChungTu.ToString().Length == 1)
                _soChungTuSau = "00" + _soChungTu;
            if (_soChungTu.ToString().Length == 2)
                _soChungTuSau = "0" + _soChungTu;
            return _soChungTuSau;
        }
    }
}
