/*
 * Builds the row lists behind the detailed invoice reports: each static loader takes a list of
 * InvoiceModel, drops or groups the invoices, and projects them into objBaoCaoChiTiet rows ready
 * for display. The grouped loaders clone a group's first invoice into a header row and insert it
 * into the working list just before that invoice. They mark it with a marker string in a column
 * that otherwise carries data, then find those rows after projection and rewrite them into labels
 * from the supplied code/name lists. Four of the five loaders append a closing "Tổng:" row whose
 * count and sums come from non-header rows or from status-filtered invoices. _loadData,
 * _loadDataByPhongBan and _loadDataByUser write C_ORDER onto the caller's InvoiceModel objects, so
 * those inputs change as a side effect.
 */
using LIB.Category;
using LIB.Database.MySql;
using LIB.Database.SqlServer;
using LIB.Excell;
using LIB.Library;
using LIB.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LIB.Export
{
    /// <summary>
    /// One report row. The same type serves invoice rows, goods-line rows, group header rows and
    /// the closing total row; header rows are recognised by a marker string in MaSoThue or DiaChi,
    /// and the total row by STT.
    /// </summary>
    public class objBaoCaoChiTiet
    {
        /// <summary>
        /// Sequence number as text. It is empty on header rows, "Tổng:" on the total row, and in
        /// _loadDataByGroupCustomer the header rows hold the customer-group name here, or a single
        /// space when no name is found.
        /// </summary>
        public string STT { get; set; }
        /// <summary>
        /// Invoice number for invoice rows; header rows hold the group label here, and the total
        /// row holds the count text, for example "3 hóa đơn".
        /// </summary>
        public string SoHoaDon { get; set; }
        /// <summary>
        /// Form number for invoice rows; on customer-type header rows of _loadDataByPhongBan it
        /// holds the customer-type name instead.
        /// </summary>
        public string MauSo { get; set; }
        public string KyHieu { get; set; }
        public string NgayHoaDon { get; set; }
        public string SoGiaoDich { get; set; }
        public string OderType { get; set; }
        public string NguoiBan { get; set; }
        public string MaKhachHang { get; set; }
        public string LoaiTien { get; set; }
        /// <summary>
        /// TienHang and TienThue are filled only by _loadDataInvoice; every other loader leaves
        /// them null.
        /// </summary>
        public decimal? TienHang { get; set; }
        public decimal? TienThue { get; set; }
        public string TenKhachHang { get; set; }
        public string TenNhomDichVu { get; set; }
        /// <summary>
        /// Contact address; _loadDataByPhongBan and _loadDataByUser use this column to carry the
        /// MERGE_BOLD_PB and MERGE_BOLD_DTKH markers, and those markers stay here after the header
        /// rows are rewritten.
        /// </summary>
        public string DiaChi { get; set; }
        public string MaLop { get; set; }
        public string LyDoHuy { get; set; }
        public string FK_ORIGINAL_INVOICE_ID { get; set; }
        public string HinhThucDieuChinh { get; set; }
        public string TrangThaiXuLyHoaDon { get; set; }
        /// <summary>
        /// Filled from C_TAX_CODE by _loadDataInvoice and the goods rows of
        /// _loadDataByGroupCustomer, but from C_CUSTOMER_CODE by _loadData and _loadDataByUser.
        /// _loadData and _loadDataByGroupCustomer keep their MERGE_BOLD_PB and MERGE_BOLD_CT header
        /// markers here.
        /// </summary>
        public string MaSoThue { get; set; }
        /// <summary>
        /// Goods-line amount in _loadDataByGroupCustomer; on that loader's header rows it is the
        /// sum of every line in the group, and TongTien copies it there.
        /// </summary>
        public decimal? TongTienMatHang { get; set; }
        /// <summary>
        /// Invoice C_TOTAL_PAYMENT on invoice rows, the group sum on header rows, and the grand sum
        /// on the total row.
        /// </summary>
        public decimal? TongTien { get; set; }
        public string GhiChu { get; set; }
        /// <summary>
        /// Starts as the C_INVOICE_SOURCE_CRM code and is replaced by the matching name from the
        /// supplied list when one matches; header rows have it cleared.
        /// </summary>
        public string ThanhToanBHYT { get; set; }
        public string TrangThaiHoaDon { get; set; }

        /// <summary>
        /// Invoices grouped by C_CUSTOMER_TYPE, each group led by a header row whose label comes
        /// from _lstLop. _objSettings is not read here. The returned list holds header rows,
        /// invoice rows and one total row, or nothing at all when no invoices remain after
        /// filtering.
        /// </summary>
        static public List<objBaoCaoChiTiet> _loadData(objSettings _objSettings, List<InvoiceModel> _lstInvoice, List<objGennerateSelectBox> _lstLop)
        {
            List<objBaoCaoChiTiet> _lst = new List<objBaoCaoChiTiet>();

            // ToList makes a new list, so the inserts below change only this copy and never the
            // caller's list. Sorting keeps each customer type contiguous, and null and empty types
            // sort ahead of every named type.
            _lstInvoice = _lstInvoice.Where(p => vString._getValueToString(p.C_PROCESS_INVOICE_STATUS) != "HD_XOA" && vString._getValueToString(p.C_PROCESS_INVOICE_STATUS) != "HD_BI_THAY_THE").OrderBy(p => p.C_CUSTOMER_TYPE).ToList();

            // One representative per non-empty customer type. Only an invoice whose number
            // converts to a positive int can open a group, but every invoice of that type still
            // joins the group once it is open.
            List<InvoiceModel> _lstInvoiceTempt = _lstInvoice.Where(p => NumberUtils._attemptConvertInt(p.C_INVOICE_NUMBER) > 0 && vString._getValueToString(p.C_CUSTOMER_TYPE) != "").GroupBy(p => p.C_CUSTOMER_TYPE).Select(g => g.First()).ToList();
            foreach (InvoiceModel item in _lstInvoiceTempt)
            {
                int _index = 0;
                // Header clones made in earlier passes have C_CUSTOMER_TYPE set to "", so they
                // never match a named type and are never counted twice.
                List<InvoiceModel> _lstInvoiceItemsUpdate = _lstInvoice.Where(p => p.C_CUSTOMER_TYPE == item.C_CUSTOMER_TYPE).ToList();

                // Loại bỏ hóa đơn điều chỉnh giảm khi tính tổng hệ thống
                _lstInvoiceItemsUpdate.RemoveAll(p => vString._getValueToString(p.C_PROCESS_INVOICE_STATUS) == "HD_DIEU_CHINH" && vString._getValueToString(p.C_ADJUSTED_FORM) == "DC_GIAM");

                // Numbers the remaining members 1..n in list order. Invoices removed just above
                // keep whatever C_ORDER they already had, and invoices with an empty type are
                // never renumbered.
                _lstInvoiceItemsUpdate.Select(itemUpdate => itemUpdate).ToList().ForEach(p => { p.C_ORDER = ++_index; });

                // Null only when every member of the type was a DC_GIAM adjustment; that type then
                // gets no header row.
                InvoiceModel _invoiceItems = _lstInvoiceItemsUpdate.FirstOrDefault();
                if (_invoiceItems != null)
                {
                    // The header goes just before the first remaining member, which pushes that
                    // member and every later row down by one position.
                    int _indexItemsMerge = _lstInvoice.IndexOf(_invoiceItems);
                    // The header is a clone so that it carries the same columns; C_ORDER 0 later
                    // turns into an empty STT.
                    InvoiceModel _itemMergeItems = (InvoiceModel)_invoiceItems.Clone();
                    _itemMergeItems.C_ORDER = 0;
                    // The type code is parked in C_NUMBER_FORM and moved to SoHoaDon during the
                    // rewrite pass. For example, members paying 100 and 200 give a header total of
                    // 300.
                    _itemMergeItems.C_NUMBER_FORM = item.C_CUSTOMER_TYPE;
                    _itemMergeItems.C_TOTAL_PAYMENT = _lstInvoiceItemsUpdate.Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_PAYMENT));
                    // Marker that reaches the row's MaSoThue and identifies header rows during the
                    // rewrite and the total.
                    _itemMergeItems.C_CUSTOMER_CODE = "MERGE_BOLD_PB";
                    _itemMergeItems.C_CUSTOMER_TYPE = "";
                    _lstInvoice.Insert(_indexItemsMerge, _itemMergeItems);
                }
            }

            _lst = (from p in _lstInvoice
                    select new objBaoCaoChiTiet
                    {
                        // A C_ORDER of 0 marks a header row here, but any invoice that still has
                        // C_ORDER 0, such as one with an empty type, also gets an empty STT.
                        STT = p.C_ORDER == 0 ? "" : p.C_ORDER.ToString(),
                        MauSo = (p == null ? "" : p.C_NUMBER_FORM),
                        KyHieu = (p == null ? "" : p.C_SYMBOL),
                        SoHoaDon = (p == null ? "" : InvoiceModel._replaceSoHoaDon(p.C_INVOICE_NUMBER)),
                        NgayHoaDon = (p == null || !p.C_INVOICE_DATE.HasValue ? "" : p.C_INVOICE_DATE.Value.ToString("dd/MM/yyyy")),
                        TenKhachHang = (p == null ? "" : p.CustomerNameDisplay),
                        MaSoThue = (p == null ? "" : p.C_CUSTOMER_CODE),
                        DiaChi = (p == null ? "" : p.C_CONTACT_ADRESS),
                        TongTien = (p == null ? 0 : p.C_TOTAL_PAYMENT),
                        GhiChu = (p == null ? "" : (p.C_STATUS == "CHO_KY" ? "Hóa đơn chờ ký" : p.ProcessInvoiceStatusName)),
                        TrangThaiXuLyHoaDon = p.C_PROCESS_INVOICE_STATUS,
                        HinhThucDieuChinh = vString._getValueToString(p.C_ADJUSTED_FORM),
                        FK_ORIGINAL_INVOICE_ID = vString._getValueToString(p.FK_ORIGINAL_INVOICE_ID),
                    }).ToList();

            // Turns each header row into a label row: the type code moves from MauSo to SoHoaDon
            // and the invoice columns copied by the clone are cleared. TongTien and the marker in
            // MaSoThue stay as they are.
            _lst.Select(item => item).ToList().ForEach(delegate (objBaoCaoChiTiet p)
            {
                if (p.MaSoThue == "MERGE_BOLD_PB")
                {
                    p.SoHoaDon = p.MauSo;
                    p.MauSo = "";

                    // When the code has no entry in _lstLop, the raw type code stays as the label.
                    objGennerateSelectBox _objItems = _lstLop.Where(v => vString._getValueToString(v.C_CODE) == vString._getValueToString(p.SoHoaDon)).FirstOrDefault();
                    if (_objItems != null)
                        p.SoHoaDon = vString._getValueToString(_objItems.C_NAME);

                    p.KyHieu = "";
                    p.NgayHoaDon = "";
                    p.TenKhachHang = "";
                    p.GhiChu = "";
                    p.TrangThaiXuLyHoaDon = "";
                    p.HinhThucDieuChinh = "";
                    p.FK_ORIGINAL_INVOICE_ID = "";
                }
            });

            // Skipped on empty input, so an empty list comes back without a total row.
            if (_lst != null && _lst.Count > 0)
            {
                objBaoCaoChiTiet _objBaoCaoChiTiet = new objBaoCaoChiTiet();
                _objBaoCaoChiTiet.STT = "Tổng:";
                // Sums every non-header row, including DC_GIAM rows left out of the subtotals.
                // Headers of 300 and 50 over three invoices of 100, 200 and 50 give 350 and "3 hóa
                // đơn".
                _objBaoCaoChiTiet.TongTien = _lst.Where(p => p.MaSoThue != "MERGE_BOLD_PB").Sum( p => NumberUtils._attemptConvertDecimal(p.TongTien));
                _objBaoCaoChiTiet.SoHoaDon = _lst.Where(p => p.MaSoThue != "MERGE_BOLD_PB").Count() + " hóa đơn";
                _lst.Add(_objBaoCaoChiTiet);
            }

            return _lst;
        }

        /// <summary>
        /// Lists goods lines by customer type. Each type gets a header row named from the type list
        /// in the database, followed by one row per goods line of each invoice in that type. Only
        /// the two connection types in the switch produce rows; any other value returns an empty
        /// list. No total row is added.
        /// </summary>
        static public List<objBaoCaoChiTiet> _loadDataByGroupCustomer(objSettings _objSettings, List<InvoiceModel> _lstInvoice)
        {
            List<objBaoCaoChiTiet> _lst = new List<objBaoCaoChiTiet>();
            objBaoCaoChiTiet _objBaoCaoChiTiet = null;

            List<InvoiceModel> _lstInvoiceGroupTempt = new List<InvoiceModel>();

            // No reordering here; each group's rows follow the order of the invoices in the
            // filtered list.
            _lstInvoice = _lstInvoice.Where(p => vString._getValueToString(p.C_PROCESS_INVOICE_STATUS) != "HD_XOA" && vString._getValueToString(p.C_PROCESS_INVOICE_STATUS) != "HD_BI_THAY_THE").ToList();

            switch (_objSettings._oConnectionType.ConnectionType)
            {
                /*MySql*/
                case "MySqlServer":
                    {
                        // The context is used only to look up the display name of each
                        // customer-type code.
                        mysql_ihoadonEntities _mysql_ihoadonEntities = new mysql_ihoadonEntities(_objSettings._oConnectionType);

                        // Unlike _loadData, an empty or null customer type also forms a group,
                        // provided one of its invoices has a positive number.
                        _lstInvoiceGroupTempt = _lstInvoice.Where(p => NumberUtils._attemptConvertInt(p.C_INVOICE_NUMBER) > 0).GroupBy(p => p.C_CUSTOMER_TYPE).Select(g => g.First()).ToList();

                        _lstInvoiceGroupTempt.Select(item => item).ToList().ForEach(delegate (InvoiceModel p)
                        {
                            // _objBaoCaoChiTiet is one local shared by all the lambdas below: the
                            // header must be added to _lst before the inner loop reassigns the
                            // variable to each goods row.
                            _objBaoCaoChiTiet = new objBaoCaoChiTiet();
                            (from goodgroup in _mysql_ihoadonEntities.mysql_t_telterex_list where goodgroup.C_CODE == p.C_CUSTOMER_TYPE select (goodgroup.C_NAME)).ToList().ForEach(h => { _objBaoCaoChiTiet.STT = vString._getValueToString(h); });
                            // A single space keeps the header's STT non-empty when no name
                            // matched.
                            if (_objBaoCaoChiTiet.STT == null || _objBaoCaoChiTiet.STT == "")
                                _objBaoCaoChiTiet.STT = " ";

                            // Comparing normalised strings puts null and "" types in the same
                            // group; p itself is a member, so this list is never empty for a
                            // representative.
                            List<InvoiceModel> _lstInvoiceItems = _lstInvoice.Where(w => vString._getValueToString(w.C_CUSTOMER_TYPE) == vString._getValueToString(p.C_CUSTOMER_TYPE)).ToList();
                            if (_lstInvoiceItems != null && _lstInvoiceItems.Count > 0)
                            {
                                // Goods lines for every invoice of the group, loaded in one call;
                                // the header total is their C_TOTAL_PAYMENT sum, and Sum skips
                                // null amounts.
                                List<GoodsRelateInvoiceModel> _lstGoodsRelateTempt = GoodsRelateInvoiceModel._loadDataByInvoice(_objSettings, _lstInvoiceItems).ToList();

                                _objBaoCaoChiTiet.TongTienMatHang = _lstGoodsRelateTempt.Sum(w => w.C_TOTAL_PAYMENT);
                                _objBaoCaoChiTiet.TongTien = _objBaoCaoChiTiet.TongTienMatHang;
                                _objBaoCaoChiTiet.MaSoThue = "MERGE_BOLD_CT";
                               
                                // The goods and goods-group lists are loaded again for every
                                // customer type.
                                List<GoodsModel> _lstHangHoa = GoodsModel._loadData(_objSettings);
                                List<GroupGoodsModel> _lstNhomHangHoa = GroupGoodsModel._loadData(_objSettings);

                                _lst.Add(_objBaoCaoChiTiet);

                                // The counter runs across the whole customer type, not per
                                // invoice: two invoices with 2 and 3 lines give STT 1 to 5.
                                int _indexItems = 0;
                                _lstInvoiceItems.Select(_item => _item).ToList().ForEach(w =>
                                {
                                    List<GoodsRelateInvoiceModel> _lstGoodsRelateTempt2 = _lstGoodsRelateTempt.Where(c => c.FK_INVOICE == w.PK_INVOICE).ToList();
                                    _lstGoodsRelateTempt2.Select(_item => _item).ToList().ForEach(k =>
                                    {
                                        GoodsModel _objHangHoa = _lstHangHoa.Where(d => d.C_GOODS_CODE == k.C_GOODS_CODE).FirstOrDefault();
                                        if (_objHangHoa != null)
                                            k.C_GROUP_GOODS = vString._getValueToString(_objHangHoa.C_GROUP_GOODS);

                                        _objBaoCaoChiTiet = new objBaoCaoChiTiet();

                                        _objBaoCaoChiTiet.STT = (++_indexItems).ToString();
                                        // The invoice columns repeat on each goods line of that
                                        // invoice, and TongTien stays null on these rows.
                                        _objBaoCaoChiTiet.SoHoaDon = InvoiceModel._replaceSoHoaDon(w.C_INVOICE_NUMBER);
                                        _objBaoCaoChiTiet.MauSo = vString._getValueToString(w.C_NUMBER_FORM);
                                        _objBaoCaoChiTiet.KyHieu = vString._getValueToString(w.C_SYMBOL);
                                        _objBaoCaoChiTiet.NgayHoaDon = (!w.C_INVOICE_DATE.HasValue ? "" : w.C_INVOICE_DATE.Value.ToString("dd/MM/yyyy"));
                                        _objBaoCaoChiTiet.MaSoThue = vString._getValueToString(w.C_TAX_CODE);
                                        _objBaoCaoChiTiet.TenKhachHang = vString._getValueToString(w.C_CUSTOMER_NAME);
                                        _objBaoCaoChiTiet.GhiChu = vString._getValueToString(w.C_NOTE_ON_INVOICE);
                                        _objBaoCaoChiTiet.TongTienMatHang = NumberUtils._attemptConvertDecimal(k.C_TOTAL_PAYMENT);

                                        // TenNhomDichVu stays null when the line has no goods
                                        // group or the group code is not in the list.
                                        if (vString._getValueToString(k.C_GROUP_GOODS) != "")
                                        {
                                            GroupGoodsModel _objGroupItems = _lstNhomHangHoa.Where(d => d.C_CODE == k.C_GROUP_GOODS).FirstOrDefault();
                                            if (_objGroupItems != null)
                                                _objBaoCaoChiTiet.TenNhomDichVu = _objGroupItems.C_NAME;
                                        }

                                        _lst.Add(_objBaoCaoChiTiet);
                                    });
                                });
                            }
                        });
                    }
                    break;
                /*SQL Server*/
                case "SqlServer":
                    {
                        // This branch repeats the MySql one line for line except for the context
                        // and entity set, and it adds the header before loading the goods lists;
                        // it reads the same way.
                        mssql_ihoadonEntities _mssql_ihoadonEntities = new mssql_ihoadonEntities(_objSettings._oConnectionType);

                        _lstInvoiceGroupTempt = _lstInvoice.Where(p => NumberUtils._attemptConvertInt(p.C_INVOICE_NUMBER) > 0).GroupBy(p => p.C_CUSTOMER_TYPE).Select(g => g.First()).ToList();

                        _lstInvoiceGroupTempt.Select(item => item).ToList().ForEach(delegate (InvoiceModel p)
                        {
                            _objBaoCaoChiTiet = new objBaoCaoChiTiet();
                            (from goodgroup in _mssql_ihoadonEntities.mssql_t_telterex_list where goodgroup.C_CODE == p.C_CUSTOMER_TYPE select (goodgroup.C_NAME)).ToList().ForEach(h => { _objBaoCaoChiTiet.STT = vString._getValueToString(h); });
                            if (_objBaoCaoChiTiet.STT == null || _objBaoCaoChiTiet.STT == "")
                                _objBaoCaoChiTiet.STT = " ";

                            List<InvoiceModel> _lstInvoiceItems = _lstInvoice.Where(w => vString._getValueToString(w.C_CUSTOMER_TYPE) == vString._getValueToString(p.C_CUSTOMER_TYPE)).ToList();
                            if (_lstInvoiceItems != null && _lstInvoiceItems.Count > 0)
                            {
                                List<GoodsRelateInvoiceModel> _lstGoodsRelateTempt = GoodsRelateInvoiceModel._loadDataByInvoice(_objSettings, _lstInvoiceItems).ToList();

                                _objBaoCaoChiTiet.TongTienMatHang = _lstGoodsRelateTempt.Sum(w => w.C_TOTAL_PAYMENT);
                                _objBaoCaoChiTiet.TongTien = _objBaoCaoChiTiet.TongTienMatHang;
                                _objBaoCaoChiTiet.MaSoThue = "MERGE_BOLD_CT";
                                _lst.Add(_objBaoCaoChiTiet);

                                List<GoodsModel> _lstHangHoa = GoodsModel._loadData(_objSettings);
                                List<GroupGoodsModel> _lstNhomHangHoa = GroupGoodsModel._loadData(_objSettings);

                                int _indexItems = 0;
                                // The header has already been added, so reassigning
                                // _objBaoCaoChiTiet for each goods row leaves it in _lst.
                                _lstInvoiceItems.Select(_item => _item).ToList().ForEach(w =>
                                {
                                    List<GoodsRelateInvoiceModel> _lstGoodsRelateTempt2 = _lstGoodsRelateTempt.Where(c => c.FK_INVOICE == w.PK_INVOICE).ToList();
                                    _lstGoodsRelateTempt2.Select(_item => _item).ToList().ForEach(k =>
                                    {
                                        GoodsModel _objHangHoa = _lstHangHoa.Where(d => d.C_GOODS_CODE == k.C_GOODS_CODE).FirstOrDefault();
                                        if (_objHangHoa != null)
                                            k.C_GROUP_GOODS = vString._getValueToString(_objHangHoa.C_GROUP_GOODS);

                                        _objBaoCaoChiTiet = new objBaoCaoChiTiet();

                                        _objBaoCaoChiTiet.STT = (++_indexItems).ToString();
                                        _objBaoCaoChiTiet.SoHoaDon = InvoiceModel._replaceSoHoaDon(w.C_INVOICE_NUMBER);
                                        _objBaoCaoChiTiet.MauSo = vString._getValueToString(w.C_NUMBER_FORM);
                                        _objBaoCaoChiTiet.KyHieu = vString._getValueToString(w.C_SYMBOL);
                                        _objBaoCaoChiTiet.NgayHoaDon = (!w.C_INVOICE_DATE.HasValue ? "" : w.C_INVOICE_DATE.Value.ToString("dd/MM/yyyy"));
                                        _objBaoCaoChiTiet.MaSoThue = vString._getValueToString(w.C_TAX_CODE);
                                        _objBaoCaoChiTiet.TenKhachHang = vString._getValueToString(w.C_CUSTOMER_NAME);
                                        _objBaoCaoChiTiet.GhiChu = vString._getValueToString(w.C_NOTE_ON_INVOICE);
                                        _objBaoCaoChiTiet.TongTienMatHang = NumberUtils._attemptConvertDecimal(k.C_TOTAL_PAYMENT);

                                        if (vString._getValueToString(k.C_GROUP_GOODS) != "")
                                        {
                                            GroupGoodsModel _objGroupItems = _lstNhomHangHoa.Where(d => d.C_CODE == k.C_GROUP_GOODS).FirstOrDefault();
                                            if (_objGroupItems != null)
                                                _objBaoCaoChiTiet.TenNhomDichVu = _objGroupItems.C_NAME;
                                        }

                                        _lst.Add(_objBaoCaoChiTiet);
                                    });
                                });
                            }
                        });
                    }
                    break;
                // Unknown connection types fall through to an empty result.
                default:
                    break;
            }

            return _lst;
        }

        /// <summary>
        /// Two-level grouping: a department header, then one header per customer type within the
        /// department, then the numbered invoices. Department labels come from _lstPhongBan,
        /// customer-type labels from _lstDoiTuongKhachHang, and payment-source names from
        /// _lstThanhToanBHYT.
        /// </summary>
        static public List<objBaoCaoChiTiet> _loadDataByPhongBan(objSettings _objSettings, List<InvoiceModel> _lstInvoice, List<objGennerateSelectBox> _lstPhongBan, List<objGennerateSelectBox> _lstDoiTuongKhachHang, List<objGennerateSelectBox> _lstThanhToanBHYT)
        {
            List<objBaoCaoChiTiet> _lst = new List<objBaoCaoChiTiet>();

            // Sorting by department, then by customer type, keeps each department's invoices and
            // each customer type within it contiguous for the subtotal inserts.
            _lstInvoice = _lstInvoice.Where(p => vString._getValueToString(p.C_PROCESS_INVOICE_STATUS) != "HD_XOA" && vString._getValueToString(p.C_PROCESS_INVOICE_STATUS) != "HD_BI_THAY_THE").OrderBy(p => p.C_USER_DEPARTMENT).ThenBy(p => p.C_CUSTOMER_TYPE).ToList();

            // One representative per non-empty department, opened only by an invoice whose number
            // is a positive int.
            List<InvoiceModel> _lstInvoicePB = _lstInvoice.Where(p => NumberUtils._attemptConvertInt(p.C_INVOICE_NUMBER) > 0 && vString._getValueToString(p.C_USER_DEPARTMENT) != "").GroupBy(p => p.C_USER_DEPARTMENT).Select(g => g.First()).ToList();
            foreach (InvoiceModel item in _lstInvoicePB)
            {
                int _index = 0;

                // Taken before any header of this department is inserted, so the department sum
                // covers its invoices only. Unlike _loadData, DC_GIAM invoices are not removed
                // here.
                List<InvoiceModel> _lstInvoiceItemsUpdate = _lstInvoice.Where(p => p.C_USER_DEPARTMENT == item.C_USER_DEPARTMENT).ToList();

                InvoiceModel _invoiceItems = _lstInvoiceItemsUpdate.FirstOrDefault();
                if (_invoiceItems != null)
                {
                    int _indexItemsMerge = _lstInvoice.IndexOf(_invoiceItems);
                    InvoiceModel _itemMergeItems = (InvoiceModel)_invoiceItems.Clone();
                    _itemMergeItems.C_ORDER = 0;
                    _itemMergeItems.C_NUMBER_FORM = item.C_USER_DEPARTMENT;
                    _itemMergeItems.C_TOTAL_PAYMENT = _lstInvoiceItemsUpdate.Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_PAYMENT));
                    // Department headers carry their marker in C_CONTACT_ADRESS, which becomes
                    // DiaChi; C_CUSTOMER_TYPE is cleared so the customer-type pass below never
                    // picks the header up.
                    _itemMergeItems.C_CONTACT_ADRESS = "MERGE_BOLD_PB";
                    _itemMergeItems.C_CUSTOMER_TYPE = "";
                    _lstInvoice.Insert(_indexItemsMerge, _itemMergeItems);
                }

                /*Đối Tượng Khách Hàng*/
                List<InvoiceModel> _lstInvoiceTemptDTKH = _lstInvoice.Where(p => NumberUtils._attemptConvertInt(p.C_INVOICE_NUMBER) > 0 && vString._getValueToString(p.C_CUSTOMER_TYPE) != "" && p.C_USER_DEPARTMENT == item.C_USER_DEPARTMENT).GroupBy(p => p.C_CUSTOMER_TYPE).Select(g => g.First()).ToList();
                foreach (InvoiceModel itemHT in _lstInvoiceTemptDTKH)
                {
                    _index = 0;
                    // Customer-type headers keep their type and department, but each type is
                    // handled once per department, so a header never rejoins a later member list.
                    _lstInvoiceItemsUpdate = _lstInvoice.Where(p => p.C_CUSTOMER_TYPE == itemHT.C_CUSTOMER_TYPE && p.C_USER_DEPARTMENT == item.C_USER_DEPARTMENT).ToList();

                    /*Cập nhật STT*/
                    _lstInvoiceItemsUpdate.Select(itemUpdate => itemUpdate).ToList().ForEach(p => { p.C_ORDER = ++_index; });

                    _invoiceItems = _lstInvoiceItemsUpdate.FirstOrDefault();
                    if (_invoiceItems != null)
                    {
                        // The first invoice of the first type is also the department's first
                        // invoice, so this header lands right after the department header. For
                        // example, department D with types A (2 invoices) and B (1 invoice) gives
                        // D, A, 1, 2, B, 1.
                        int _indexItemsMergeHT = _lstInvoice.IndexOf(_invoiceItems);
                        InvoiceModel _itemMergeItemsHT = (InvoiceModel)_invoiceItems.Clone();
                        _itemMergeItemsHT.C_ORDER = 0;
                        _itemMergeItemsHT.C_NUMBER_FORM = itemHT.C_CUSTOMER_TYPE;
                        _itemMergeItemsHT.C_TOTAL_PAYMENT = _lstInvoiceItemsUpdate.Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_PAYMENT));
                        _itemMergeItemsHT.C_CONTACT_ADRESS = "MERGE_BOLD_DTKH";
                        _lstInvoice.Insert(_indexItemsMergeHT, _itemMergeItemsHT);
                    }
                }
            }

            _lst = (from p in _lstInvoice
                    select new objBaoCaoChiTiet
                    {
                        STT = p.C_ORDER == 0 ? "" : p.C_ORDER.ToString(),
                        MauSo = (p == null ? "" : p.C_NUMBER_FORM),
                        KyHieu = (p == null ? "" : p.C_SYMBOL),
                        SoHoaDon = (p == null ? "" : InvoiceModel._replaceSoHoaDon(p.C_INVOICE_NUMBER)),
                        NgayHoaDon = (p == null || !p.C_INVOICE_DATE.HasValue ? "" : p.C_INVOICE_DATE.Value.ToString("dd/MM/yyyy")),
                        TenKhachHang = (p == null ? "" : p.CustomerNameDisplay),
                        DiaChi = (p == null ? "" : p.C_CONTACT_ADRESS),
                        TongTien = (p == null ? 0 : p.C_TOTAL_PAYMENT),
                        ThanhToanBHYT = (p == null ? "" : p.C_INVOICE_SOURCE_CRM),
                    }).ToList();

            // Every row first gets its payment-source code mapped to a name; header rows then have
            // it cleared.
            _lst.Select(item => item).ToList().ForEach(delegate (objBaoCaoChiTiet p)
            {
                objGennerateSelectBox _objItems = _lstThanhToanBHYT.Where(v => vString._getValueToString(v.C_CODE) == vString._getValueToString(p.ThanhToanBHYT)).FirstOrDefault();
                if (_objItems != null)
                    p.ThanhToanBHYT = _objItems.C_NAME;

                // Department headers put the department name in SoHoaDon and clear MauSo;
                // customer-type headers put the type name in MauSo and clear SoHoaDon. The two
                // labels therefore sit in different columns.
                if (p.DiaChi == "MERGE_BOLD_PB" || p.DiaChi == "MERGE_BOLD_DTKH")
                {
                    if (p.DiaChi == "MERGE_BOLD_PB")
                    {
                        p.SoHoaDon = p.MauSo;
                        p.MauSo = "";

                        _objItems = _lstPhongBan.Where(v => vString._getValueToString(v.C_CODE) == vString._getValueToString(p.SoHoaDon)).FirstOrDefault();
                        if (_objItems != null)
                            p.SoHoaDon = vString._getValueToString(_objItems.C_NAME);
                    }
                    else
                    {
                        p.SoHoaDon = "";

                        // When no entry matches, the raw customer-type code stays in MauSo.
                        _objItems = _lstDoiTuongKhachHang.Where(v => vString._getValueToString(v.C_CODE) == vString._getValueToString(p.MauSo)).FirstOrDefault();
                        if (_objItems != null)
                            p.MauSo = vString._getValueToString(_objItems.C_NAME);
                    }

                    p.KyHieu = "";
                    p.NgayHoaDon = "";
                    p.TenKhachHang = "";
                    p.GhiChu = "";
                    p.ThanhToanBHYT = "";
                }
            });

            // The count and sum skip both kinds of header, so each invoice is counted once even
            // though it sits under two headers.
            if (_lst != null && _lst.Count > 0)
            {
                objBaoCaoChiTiet _objBaoCaoChiTiet = new objBaoCaoChiTiet();
                _objBaoCaoChiTiet.STT = "Tổng:";
                _objBaoCaoChiTiet.TongTien = _lst.Where(p => p.DiaChi != "MERGE_BOLD_PB" && p.DiaChi != "MERGE_BOLD_DTKH").Sum(p => NumberUtils._attemptConvertDecimal(p.TongTien));
                _objBaoCaoChiTiet.SoHoaDon = _lst.Where(p => p.DiaChi != "MERGE_BOLD_PB" && p.DiaChi != "MERGE_BOLD_DTKH").Count() + " hóa đơn";
                _lst.Add(_objBaoCaoChiTiet);
            }

            return _lst;
        }

        /// <summary>
        /// Groups invoices by FK_USER under one header per user, labelled with the user's C_NAME
        /// from _lstUser and the number of invoices in the group. Payment-source codes become names
        /// through _lstThanhToanBHYT.
        /// </summary>
        static public List<objBaoCaoChiTiet> _loadDataByUser(objSettings _objSettings, List<InvoiceModel> _lstInvoice, List<UserModel> _lstUser, List<objGennerateSelectBox> _lstThanhToanBHYT)
        {
            List<objBaoCaoChiTiet> _lst = new List<objBaoCaoChiTiet>();

            // Sorting by FK_USER keeps each user's invoices contiguous in the copy.
            _lstInvoice = _lstInvoice.Where(p => vString._getValueToString(p.C_PROCESS_INVOICE_STATUS) != "HD_XOA" && vString._getValueToString(p.C_PROCESS_INVOICE_STATUS) != "HD_BI_THAY_THE").OrderBy(p => p.FK_USER).ToList();

            // Users with an empty FK_USER get no header, and their invoices keep their incoming
            // C_ORDER.
            List<InvoiceModel> _lstInvoiceUser = _lstInvoice.Where(p => NumberUtils._attemptConvertInt(p.C_INVOICE_NUMBER) > 0 && vString._getValueToString(p.FK_USER) != "").GroupBy(p => p.FK_USER).Select(g => g.First()).ToList();
            foreach (InvoiceModel item in _lstInvoiceUser)
            {
                int _index = 0;
                // The sequence numbers follow descending C_INVOICE_NUMBER, but the rows keep their
                // order in _lstInvoice, so only STT reflects this ordering. The subtotal is
                // inserted before the member that comes first in _lstInvoice, so it leads the group.
                List<InvoiceModel> _lstInvoiceItemsUpdate = _lstInvoice.Where(p => vString._getValueToString(p.FK_USER) == vString._getValueToString(item.FK_USER)).OrderByDescending(p => p.C_INVOICE_NUMBER).ToList();

                _lstInvoiceItemsUpdate.Select(itemUpdate => itemUpdate).ToList().ForEach(p => { p.C_ORDER = ++_index; });

                // The clone source is the first invoice in descending-number order, which need not
                // be the one the header is inserted in front of.
                InvoiceModel _invoiceItems = _lstInvoiceItemsUpdate.FirstOrDefault();
                if (_invoiceItems != null)
                {
                    // Searching by the smallest list position, rather than the clone source's
                    // position, puts the header ahead of every member of the group.
                    int _indexItemsMerge = _lstInvoiceItemsUpdate.Min(p => _lstInvoice.IndexOf(p));
                    InvoiceModel _itemMergeItems = (InvoiceModel)_invoiceItems.Clone();
                    _itemMergeItems.C_ORDER = 0;
                    // Packs the user key and member count into one string, for example "12~3",
                    // which the rewrite pass splits on '~'. The count includes members whose
                    // number is not positive.
                    _itemMergeItems.C_NUMBER_FORM = item.FK_USER + "~" + _lstInvoiceItemsUpdate.Count;
                    _itemMergeItems.C_TOTAL_PAYMENT = _lstInvoiceItemsUpdate.Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_PAYMENT));
                    _itemMergeItems.C_CONTACT_ADRESS = "MERGE_BOLD_PB";
                    _itemMergeItems.C_CUSTOMER_TYPE = "";
                    _lstInvoice.Insert(_indexItemsMerge, _itemMergeItems);
                }
            }

            _lst = (from p in _lstInvoice
                    select new objBaoCaoChiTiet
                    {
                        STT = p.C_ORDER == 0 ? "" : p.C_ORDER.ToString(),
                        MauSo = (p == null ? "" : p.C_NUMBER_FORM),
                        KyHieu = (p == null ? "" : p.C_SYMBOL),
                        SoHoaDon = (p == null ? "" : InvoiceModel._replaceSoHoaDon(p.C_INVOICE_NUMBER)),
                        NgayHoaDon = (p == null || !p.C_INVOICE_DATE.HasValue ? "" : p.C_INVOICE_DATE.Value.ToString("dd/MM/yyyy")),
                        TenKhachHang = (p == null ? "" : p.C_CONTACT_NAME),
                        MaSoThue = (p == null ? "" : p.C_CUSTOMER_CODE),
                        DiaChi = (p == null ? "" : p.C_CONTACT_ADRESS),
                        TongTien = (p == null ? 0 : p.C_TOTAL_PAYMENT),
                        ThanhToanBHYT = (p == null ? "" : p.C_INVOICE_SOURCE_CRM),
                    }).ToList();

            _lst.Select(item => item).ToList().ForEach(delegate (objBaoCaoChiTiet p)
            {
                objGennerateSelectBox _objItems = _lstThanhToanBHYT.Where(v => vString._getValueToString(v.C_CODE) == vString._getValueToString(p.ThanhToanBHYT)).FirstOrDefault();
                if (_objItems != null)
                    p.ThanhToanBHYT = _objItems.C_NAME;

                if (p.DiaChi == "MERGE_BOLD_PB")
                {
                    p.SoHoaDon = p.MauSo;
                    p.MauSo = "";

                    // "12~3" becomes the user's name plus " (3 hóa đơn)". When no user matches
                    // PK_USER, the packed "12~3" text stays in SoHoaDon.
                    if (p.SoHoaDon.Split('~').Length > 1)
                    {
                        UserModel _objUsers = _lstUser.Where(v => vString._getValueToString(v.PK_USER) == vString._getValueToString(p.SoHoaDon.Split('~')[0])).FirstOrDefault();
                        if (_objUsers != null)
                            p.SoHoaDon = vString._getValueToString(_objUsers.C_NAME) + " (" + p.SoHoaDon.Split('~')[1] + " hóa đơn)";
                    }

                    p.KyHieu = "";
                    p.NgayHoaDon = "";
                    p.TenKhachHang = "";
                    p.GhiChu = "";
                    p.ThanhToanBHYT = "";
                }
            });

            if (_lst != null && _lst.Count > 0)
            {
                objBaoCaoChiTiet _objBaoCaoChiTiet = new objBaoCaoChiTiet();
                _objBaoCaoChiTiet.STT = "Tổng:";
                // Header rows are excluded, so the grand total is the sum of the invoice rows
                // only.
                _objBaoCaoChiTiet.TongTien = _lst.Where(p => p.DiaChi != "MERGE_BOLD_PB").Sum(p => NumberUtils._attemptConvertDecimal(p.TongTien));
                _objBaoCaoChiTiet.SoHoaDon = _lst.Where(p => p.DiaChi != "MERGE_BOLD_PB").Count() + " hóa đơn";
                _lst.Add(_objBaoCaoChiTiet);
            }

            return _lst;
        }

        /// <summary>
        /// Flat list of invoices with seller and tax columns. No status is filtered out and no
        /// header rows are built; the closing total row applies status-based adding and subtracting
        /// rules.
        /// </summary>
        static public List<objBaoCaoChiTiet> _loadDataInvoice(objSettings _objSettings, List<InvoiceModel> _lstInvoice, string _taxCode)
        {
            List<objBaoCaoChiTiet> _lst = new List<objBaoCaoChiTiet>();
            // lấy danh sách người dùng
            List<UserModel> _lstUser = UserModel._loadData(_objSettings, new UserModel { C_USER_NAME = "efyadmin" });

            // Enumerable.Join is an inner join that keeps the invoice order: an invoice with no
            // matching user is left out, and a key matched by two users yields two rows.
            _lst = _lstInvoice
                      .Join(_lstUser,
                            invoice => invoice.FK_USER,
                            user => user.PK_USER,
                            (invoice, user) => new objBaoCaoChiTiet
                            {
                                STT = invoice.C_ORDER == 0 ? "" : invoice.C_ORDER.ToString(),
                                MauSo = (invoice == null ? "" : invoice.C_NUMBER_FORM),
                                KyHieu = (invoice == null ? "" : invoice.C_SYMBOL),
                                SoHoaDon = (invoice == null ? "" : InvoiceModel._replaceSoHoaDon(invoice.C_INVOICE_NUMBER)),
                                NgayHoaDon = (invoice == null || !invoice.C_INVOICE_DATE.HasValue ? "" : invoice.C_INVOICE_DATE.Value.ToString("dd/MM/yyyy")),
                                TenKhachHang = (invoice == null ? "" : (UnitModel._checkIsPrimeGroup(_taxCode)? invoice.C_CUSTOMER_NAME : invoice.CustomerNameDisplay)),
                                DiaChi = (invoice == null ? "" : invoice.C_CONTACT_ADRESS),
                                TongTien = (invoice == null ? 0 : invoice.C_TOTAL_PAYMENT),
                                TrangThaiHoaDon = (invoice == null ? "" : (invoice.C_STATUS == "CHO_KY" ? "Hóa đơn chờ ký" : invoice.ProcessInvoiceStatusName)),
                                SoGiaoDich = (invoice == null ? "" : invoice.C_RECEIPTS_NO),
                                OderType = (invoice == null ? "" : invoice.C_INVOICE_SOURCE_CRM),
                                NguoiBan = (user == null ? "" : user.C_NAME),
                                MaSoThue = (invoice == null ? "" : invoice.C_TAX_CODE),
                                MaKhachHang = (invoice == null ? "" : invoice.C_CUSTOMER_CODE),
                                LoaiTien = (invoice == null ? "" : invoice.C_MONEY_TYPE),
                                TienHang = NumberUtils._attemptConvertDecimal(invoice.C_TOTAL),
                                TienThue = invoice.C_TOTAL_VAT == null ? (NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT5) + NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT10) + NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT_OTHER)) : NumberUtils._attemptConvertDecimal(invoice.C_TOTAL_VAT),
                                LyDoHuy = invoice == null ? "" : (vString._getValueToString(invoice.C_PROCESS_INVOICE_STATUS) == "HD_XOA" ? vString._getValueToString(invoice.C_REASON) : ""),
                                TrangThaiXuLyHoaDon = invoice.C_PROCESS_INVOICE_STATUS,
                                HinhThucDieuChinh = vString._getValueToString(invoice.C_ADJUSTED_FORM),
                                FK_ORIGINAL_INVOICE_ID = vString._getValueToString(invoice.FK_ORIGINAL_INVOICE_ID),
                            }).ToList();

            if (_lst != null && _lst.Count > 0)
            {
                objBaoCaoChiTiet _objBaoCaoChiTiet = new objBaoCaoChiTiet();
                _objBaoCaoChiTiet.STT = "Tổng:";
                // The total works from _lstInvoice by status, not from the joined rows, so
                // invoices dropped by the join still count toward the sums.
                List<InvoiceModel> _lstInvoiceGoc = _lstInvoice.Where(p => p.C_PROCESS_INVOICE_STATUS == "HD_GOC" && p.C_STATUS != "GIU_SO").ToList();
                List<InvoiceModel> _lstInvoiceBiThayThe = _lstInvoice.Where(p => p.C_PROCESS_INVOICE_STATUS == "HD_BI_THAY_THE").ToList();
                List<InvoiceModel> _lstInvoiceThayThe = _lstInvoice.Where(p => p.C_PROCESS_INVOICE_STATUS == "HD_THAY_THE").ToList();
                List<InvoiceModel> _lstInvoiceHuy = _lstInvoice.Where(p => p.C_PROCESS_INVOICE_STATUS == "HD_XOA").ToList();
                List<InvoiceModel> _lstInvoiceBiDieuChinh = _lstInvoice.Where(p => p.C_PROCESS_INVOICE_STATUS == "HD_BI_DIEU_CHINH").ToList();
                List<InvoiceModel> _lstInvoiceDieuChinhTang = _lstInvoice.Where(p => vString._getValueToString(p.C_PROCESS_INVOICE_STATUS) == "HD_DIEU_CHINH" && vString._getValueToString(p.C_ADJUSTED_FORM) == "DC_TANG").ToList();
                List<InvoiceModel> _lstInvoiceDieuChinhGiam = _lstInvoice.Where(p => vString._getValueToString(p.C_PROCESS_INVOICE_STATUS) == "HD_DIEU_CHINH" && vString._getValueToString(p.C_ADJUSTED_FORM) == "DC_GIAM").ToList();

                // Original (excluding GIU_SO), replacement, adjusted and increase-adjustment
                // invoices are added and decrease adjustments subtracted; HD_XOA and
                // HD_BI_THAY_THE add nothing. For example, originals 1000, a replacement 500 and a
                // DC_GIAM of 100 give 1400.
                _objBaoCaoChiTiet.TienHang = _lstInvoiceGoc.Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL)) + _lstInvoiceThayThe.Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL))
                                            + _lstInvoiceBiDieuChinh.Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL)) + _lstInvoiceDieuChinhTang.Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL))
                                            - _lstInvoiceDieuChinhGiam.Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL));

                // Each invoice's tax follows the same rule as the row's TienThue, split amounts
                // when C_TOTAL_VAT is null, within each status list and with the same signs as
                // TienHang.
                _objBaoCaoChiTiet.TienThue = _lstInvoiceGoc.Where(p => p.C_TOTAL_VAT == null).Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT5) + NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT10) + NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT_OTHER)) + _lstInvoiceGoc.Where(p => p.C_TOTAL_VAT != null).Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT))
                                            + (_lstInvoiceThayThe.Where(p => p.C_TOTAL_VAT == null).Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT5) + NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT10) + NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT_OTHER)) + _lstInvoiceThayThe.Where(p => p.C_TOTAL_VAT != null).Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT)))
                                             + (_lstInvoiceBiDieuChinh.Where(p => p.C_TOTAL_VAT == null).Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT5) + NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT10) + NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT_OTHER)) + _lstInvoiceBiDieuChinh.Where(p => p.C_TOTAL_VAT != null).Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT)))
                                             + (_lstInvoiceDieuChinhTang.Where(p => p.C_TOTAL_VAT == null).Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT5) + NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT10) + NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT_OTHER)) + _lstInvoiceDieuChinhTang.Where(p => p.C_TOTAL_VAT != null).Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT)))
                                             - (_lstInvoiceDieuChinhGiam.Where(p => p.C_TOTAL_VAT == null).Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT5) + NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT10) + NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT_OTHER)) + _lstInvoiceDieuChinhGiam.Where(p => p.C_TOTAL_VAT != null).Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_VAT)));

                // Same status rules and signs as TienHang, applied to C_TOTAL_PAYMENT.
                _objBaoCaoChiTiet.TongTien = _lstInvoiceGoc.Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_PAYMENT)) + _lstInvoiceThayThe.Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_PAYMENT))
                                            + _lstInvoiceBiDieuChinh.Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_PAYMENT)) + _lstInvoiceDieuChinhTang.Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_PAYMENT))
                                            - _lstInvoiceDieuChinhGiam.Sum(p => NumberUtils._attemptConvertDecimal(p.C_TOTAL_PAYMENT));
                // The count covers every joined row, so a cancelled invoice adds one to the count
                // but nothing to the sums.
                _objBaoCaoChiTiet.SoHoaDon = _lst.Where(p => p.DiaChi != "MERGE_BOLD_PB" && p.DiaChi != "MERGE_BOLD_DTKH").Count() + " hóa đơn";

                _lst.Add(_objBaoCaoChiTiet);
            }

            return _lst;
        }

        /// <summary>
        /// Report header data for the Excel export: the fields inherited from ExcellGeneral plus
        /// three text fields, KyBaoCao, LoaiHoaDon and NguoiLap.
        /// </summary>
        public class info : ExcellGeneral
        {
            public string KyBaoCao { get; set; }
            public string LoaiHoaDon { get; set; }
            public string NguoiLap { get; set; }
        }
    }
}
