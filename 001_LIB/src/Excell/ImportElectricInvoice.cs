using System;

namespace LIB.Excell
{
    /// <summary>
    /// One imported spreadsheet row for an electronic invoice, with buyer, goods-line and meter
    /// fields together. Number and date cells that can be blank are nullable, so an empty cell
    /// gives null rather than 0.
    /// </summary>
    public class ImportElectricInvoice
    {
        public int? itemNo { get; set; }
        public string group { get; set; }
        /// <summary>
        /// THÔNG TIN KHÁCH HÀNG
        /// </summary>
        public string buyerCode { get; set; }  // MÃ KH 
        public string PK_GOODS_RELATE_INVOICE { get; set; }
        public string FK_GOODS { get; set; }
        public string buyerName { get; set; }  // TÊN KHÁCH HÀNG
        public string buyerAddress { get; set; } // ĐỊA CHỈ
        public bool IsTitle { get; set; }
        public bool IsUpdate { get; set; }

        public string FK_INVOICE { get; set; }
        public string ParentId { get; set; }
        public string FK_INVOICE_ID { get; set; }

        /// <summary>
        /// These flags are plain fields. Nothing in this class sets or derives them from the other
        /// values.
        /// </summary>
        public bool IsDuplicateGrid { get; set; }
        public bool IsDuplicate { get; set; }
        public bool IsValid { get; set; }
        public string buyerPhone { get; set; }  // ĐIỆN THOẠI LIÊN LẠC
        public string buyerEmail { get; set; }  // EMAIL 
        
        public string buyerTaxCode { get; set; }  // MÃ SỐ THUẾ 
        public string buyerIdType { get; set; }  // LOẠI GIẤY TỜ TÙY THÂN (Mặc định chọn '90' (Khác))
        public string buyerIdNo { get; set; } // SỐ GIẤY TỜ TÙY THÂN (lấy mã KH)
        public string buyerLegalName { get; set; }  // NGƯỜI MUA HÀNG 
        public string payMethod { get; set; }  // HÌNH THỨC THANH TOÁN giá trị từ 1 đến 6 
        public string payStatus { get; set; }  // TRẠNG THÁI THU TIỀN (Nếu để trống mặc định là 0)
        public string currencyCode { get; set; } // MÃ LOẠI TIỀN ("VND")
        /// <summary>
        /// THÔNG TIN HÀNG HÓA, HÓA ĐƠN
        /// </summary>
        public string selection { get; set; } // TÍNH CHẤT (0,1,2,3,4)
        public string itemCode { get; set; } // MÃ HÀNG HÓA, DỊCH VỤ
        public string itemName { get; set; } // TÊN HÀNG HÓA, DỊCH VỤ
        public string itemNote { get; set; } // BIỂN KIỂM SOÁT (ghi chu)
        public string batchNo { get; set; } // SỐ LÔ
        public string expDate { get; set; } // HẠN SỬ DỤNG (dd/mm/yyyy)
        /// <summary>
        /// This is the only date held as DateTime. expDate, startDate and endDate stay as text and
        /// must be parsed before they can be compared.
        /// </summary>
        public DateTime? C_INVOICE_DATE { get; set; } // Ngày hóa đơn dd/mm/yyyy
        public string itemUnit { get; set; } // ĐƠN VỊ TÍNH 
        public decimal? itemQuantity { get; set; } // SỐ LƯỢNG
        public decimal? itemPrice { get; set; } //  ĐƠN GIÁ
        public decimal? amountTax { get; set; } // THÀNH TIỀN THUẾ(VND)
        public decimal? totalPayment { get; set; } // TỔNG CỘNG (VND)
        public decimal? environmentProtection { get; set; }
        public decimal? totalenvironmentProtection { get; set; }
        public decimal? amountBeforeTax { get; set; } // THÀNH TIỀN TRƯỚC THUẾ
        public decimal? taxPercentag { get; set; } // THUẾ GTGT
        public string meterName { get; set; }
        /// <summary>
        /// Both meter readings are strings. Subtracting them, for example 1250 minus 1200 giving
        /// 50, needs a parse first and fails on blank or non-numeric cells.
        /// </summary>
        public string previousIndex { get; set; }
        public string currentIndex { get; set; }
        public decimal? factor { get; set; }
        public decimal? amount { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        public string clockCode { get; set; }
        public string peopleNum { get; set; }

        /// <summary>
        /// Nullable, so a row without an invoice number is null rather than 0.
        /// </summary>
        public int? C_INVOICE_NUMBER { get; set; }  // Số hóa đơn
        public int? C_ORDER { get; set; }  // Số thứ tự
        public int? C_STT { get; set; }  // Số thứ tự
        public string pointNum { get; set; }
        public string C_STATUS { get; set; }
        public string C_STATUS_INVOICE { get; set; }
        public string status { get; set; }
        public bool C_IS_CHANGE_CLOCK_CODE { get; set; }
        public string C_IS_COMMENT { get; set; }
    }
}
