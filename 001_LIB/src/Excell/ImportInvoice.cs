/*
 * Import row model that extends GoodsRelateInvoiceModel with customer, payment, contact,
 * warehouse, delivery order and display fields, plus flags for duplicate, title, error and update
 * rows. The static _convertToList turns a DataTable into a list of these objects. It fills only a
 * fixed set of string columns and leaves every other property at its default. FileName is computed
 * on each read from PathFileAttach by checking the file system.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LIB.Model;
using LIB.Library;

namespace LIB.Excell
{
    /// <summary>
    /// Inherits GoodsRelateInvoiceModel, which supplies members used here but not declared in this
    /// class, such as C_GOODS_NAME.
    /// </summary>
    public class ImportInvoice : GoodsRelateInvoiceModel
    {
        public string C_ID_EXCEL { get; set; } // Mã
        /// <summary>
        /// THÔNG TIN KHÁCH HÀNG
        /// </summary>
        public string C_CUSTOMER_OBJECT { get; set; }
        public string C_TAX_CODE { get; set; }
        public string C_CUSTOMER_NAME_FIRST { get; set; }
        /// <summary>
        /// THÔNG TIN HÓA ĐƠN
        /// </summary>
        public string C_STATUS_INVOICE { get; set; } // Trạng thái thành toán

        /// <summary>
        /// C_ID_EXCEL, C_CUSTOMER_CODE, C_CUSTOMER_NAME, C_CONTACT_NAME,
        /// C_CONTACT_ADRESS, C_TRAIN_NAME, C_CONTACT_MOBILE, C_CONTACT_EMAIL,
        /// C_PAY_TYPE, C_TRANSPORT_NUMBER, C_GOODS_NAME, C_NOTE_ON_INVOICE,
        /// C_RECEIPTS_NO, C_TOTAL, C_INVOICE_DATE, C_INVOICE_NUMBER
        /// </summary>
        public string C_CUSTOMER_CODE { get; set; } // Mã khách hàng
        public string C_CUSTOMER_NAME { get; set; } // Tên khách hàngg
        public string C_CONTACT_NAME { get; set; }  // Người liên hệ
        public string C_CONTACT_ADRESS { get; set; } // Địa chỉ
        public string C_TRAIN_NAME { get; set; } // Biển kiểm soát
        
        public string C_CONTACT_MOBILE { get; set; } // DIỆN THOẠI LIÊN HỆ
        public string C_CONTACT_EMAIL { get; set; }  // EMAIL
        public string C_PAY_TYPE { get; set; } // hình thức thanh toán

        public string C_TRANSPORT_NUMBER { get; set; }
        public string C_NOTE_ON_INVOICE { get; set; } // Ghi chú
        public string C_RECEIPTS_NO { get; set; } // Phiếu Thu
        /// <summary>
        /// C_TOTAL, C_INVOICE_DATE and C_INVOICE_NUMBER are nullable, and _convertToList never sets
        /// them, so they stay null after conversion.
        /// </summary>
        public decimal? C_TOTAL { get; set; }
        public DateTime? C_INVOICE_DATE { get; set; }
        public int? C_INVOICE_NUMBER { get; set; }

        public string C_PAY_TYPE_CODE { get; set; } // mã hình thức thanh toán
        
        public string C_ACCOUNT_NUMBER { get; set; }
        public string C_BANK_NUMBER { get; set; }
        public string VAT_DISPLAY { get; set; }
        public string ParentId { get; set; }
        /// <summary>
        /// IsIndividual and the Is* flags below are plain bools that default to false; nothing in
        /// this class sets them.
        /// </summary>
        public bool IsIndividual { get; set; } // CHECK KHÁCH LẺ
        
        public bool IsDuplicateGrid { get; set; }

        public bool IsTitle { get; set; }

        public bool IsErrorExport { get; set; }
        public bool IsUpdate { get; set; }
        public string PathFileAttach { get; set; }

        /// <summary>
        /// Returns just the file name from PathFileAttach when the path is non-empty and the file
        /// exists, otherwise an empty string; for example an existing C:\data\inv01.pdf yields
        /// inv01.pdf.
        /// </summary>
        public string FileName
        {
            get
            {
                if (PathFileAttach._getValueToString() != "")
                {
                    // File.Exists returns false rather than throwing for an invalid or
                    // inaccessible path, so such a path falls through to the empty result; each
                    // read of FileName touches the disk.
                    if (System.IO.File.Exists(PathFileAttach))
                    {
                        System.IO.FileInfo oFileInfo = new System.IO.FileInfo(PathFileAttach._getValueToString());
                        if (oFileInfo != null)
                            return oFileInfo.Name;
                    }
                }
                return "";
            }
        }

        public string CustomerNameDisplay { get; set; }
        public string C_CUSTOMER_TYPE { get; set; }
        public string C_FREE_REDUCED { get; set; }
        public string C_FREE_REDUCED_CODE { get; set; }
        public string C_PROVISIONS_ON_ACCOUNTS_CODE { get; set; }
        public string FK_INVOICE_ID { get; set; }
        public string C_FROM_WAREHOUSE_NAME { get; set; }
        public string C_TO_WAREHOUSE_NAME { get; set; }
        public string C_FROM_WAREHOUSE { get; set; }
        public string C_TO_WAREHOUSE { get; set; }
        /// <summary>
        /// Invoice_Date and Delivery_order_date are strings, unlike C_INVOICE_DATE, so they carry
        /// whatever text format the source supplied.
        /// </summary>
        public string Invoice_Date { get; set; }
        public string Delivery_order_date { get; set; }
        public string C_DELIVERY_ORDER_NUMBER { get; set; }
        public string C_DELIVERY_ORDER_BY { get; set; }
        public string C_DELIVERY_ORDER_CONTENT { get; set; }
        public string C_DELIVERY_BY { get; set; }
        public string C_TRANSPORTATION_CONTRACT { get; set; }
        public string C_TRANSPORTATION_METHOD { get; set; }
        public string C_STRUCTURE_DECIMAL { get; set; }
        public bool? C_GIAM_THUE_ND92 { get; set; }
        /// <summary>
        /// Maps each DataRow to a new ImportInvoice by reading thirteen named string columns. A
        /// null table returns null and a table with no rows returns an empty list. If any read
        /// fails, the error is reported and null is returned.
        /// </summary>
        public static List<ImportInvoice> _convertToList(System.Data.DataTable _dt)
        {
            try
            {
                if (_dt == null) return null;
                List<ImportInvoice> oListData = new List<ImportInvoice>();
                // row.Field<string> returns null for a DBNull cell but throws if the column is
                // missing or not of string type, so the table must contain all thirteen columns as
                // strings.
                oListData = (from row in _dt.AsEnumerable()
                             select new ImportInvoice()
                             {
                                 C_ID_EXCEL = row.Field<string>("C_ID_EXCEL") // Mã
                                 ,
                                 C_RECEIPTS_NO = row.Field<string>("C_RECEIPTS_NO") // Couple Và C_ID_EXCEL
                                ,
                                 C_CUSTOMER_OBJECT = row.Field<string>("C_CUSTOMER_OBJECT")
                                 ,
                                 C_TAX_CODE = row.Field<string>("C_TAX_CODE") // Couple Và C_ID_EXCEL
                                 ,
                                 C_CUSTOMER_NAME = row.Field<string>("C_CUSTOMER_NAME")
                                 ,
                                 C_CONTACT_NAME = row.Field<string>("C_CONTACT_NAME")
                                 ,
                                 C_CONTACT_ADRESS = row.Field<string>("C_CONTACT_ADRESS")
                                 ,
                                 C_CONTACT_MOBILE = row.Field<string>("C_CONTACT_MOBILE")
                                 ,
                                 C_CONTACT_EMAIL = row.Field<string>("C_CONTACT_EMAIL")
                                 ,
                                 C_PAY_TYPE = row.Field<string>("C_PAY_TYPE")
                                 ,
                                 C_ACCOUNT_NUMBER = row.Field<string>("C_ACCOUNT_NUMBER")
                                 ,
                                 C_BANK_NUMBER = row.Field<string>("C_BANK_NUMBER")
                                 ,
                                 C_GOODS_NAME = row.Field<string>("C_GOODS_NAME")                              
                             }).ToList();
                return oListData;
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing column, is shown through Publib._showError and
                // swallowed, so callers see only a null result and must check for it.
                Publib._showError(ex);
                return null;
            }
        }
    }
}
