/*
 * Shapes of the JSON answers the API callers deserialize: a status, code and message answer, a
 * message-only error filled for the caller, and a success answer nesting
 * data.invoice.link_download_pdf.
 */
namespace LIB.Library
{
    public partial class vAPI
    {
        /// <summary>
        /// Answers of the invoice, signing and CRM services.
        /// </summary>
        public class OutputData
        {
            public class dataOut
            {
                /// <summary>
                /// Sign_By_HsmMini accepts only "success"; message then holds the signed XML.
                /// </summary>
                public string status { get; set; }
                public string code { get; set; }
                public string message { get; set; }
            }

            public class dataOutError
            {
                public string message { get; set; }
            }

            public class dataOutSuccess
            {
                public DataOut data { get; set; }

                public class DataOut
                {
                    public InvoiceOut invoice { get; set; }
                }

                public class InvoiceOut
                {
                    public string link_download_pdf { get; set; }
                }
            }
        }
    }
}
