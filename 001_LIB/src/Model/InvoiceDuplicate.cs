/*
 * Holds one flat row of invoice, customer and goods fields, with one computed property that turns
 * the stored invoice number into display text.
 */
using System;

namespace LIB.Model
{
    public class InvoiceDuplicate
    {
        public string C_ORDER { get; set; }
        public string PK_INVOICE { get; set; }
        public string C_CUSTOMER_CODE { get; set; }
        public string C_CUSTOMER_NAME { get; set; }
        public string C_CUSTOMER_TYPE { get; set; }
        public DateTime? C_INVOICE_DATE { get; set; }
        public int C_INVOICE_NUMBER { get; set; }
        public string FK_GOODS { get; set; }
        public string C_YEAR { get; set; }
        public string C_GOODS_CODE { get; set; }
        public string C_GOODS_NAME { get; set; }
        public string C_LEVY_TYPE { get; set; }

        public string C_MONTH { get; set; }

        public string C_MONTH_RELEASE { get; set; }

        public string Invoice_number_display
        {
            get
            {
                // The number goes through NumberUtils._attemptConvertInt, and only a result above
                // zero is formatted by FormReleaseModel._formatNumberInvoice; zero or below shows
                // as an empty string.
                if (LIB.Library.NumberUtils._attemptConvertInt(this.C_INVOICE_NUMBER) > 0)
                {
                    return FormReleaseModel._formatNumberInvoice(this.C_INVOICE_NUMBER.ToString());
                }
                else return "";
            }
        }

    }
}
