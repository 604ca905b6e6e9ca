/*
 * Reply shape whose data is a list of invoice records; each record carries ids, buyer and seller
 * tax codes, the invoice XML as text, a link, an attachment list string, an integer order, an auto
 * flag and an origin id.
 */
using System.Collections.Generic;
using LIB.Library;
using LIB.Database;
using LIB.Database.MySql;
using Newtonsoft.Json;

namespace LIB.API.Output
{
    public class ApiInvoiceBuy
    {
        public string status { get; set; }
        public string code { get; set; }
        public string message { get; set; }
        public List<DataInvOut> data { get; set; }
    }
    public class DataInvOut
    {
        public string id { set; get; }
        public string tax_code { set; get; }
        public string seller_tax_code { set; get; }
        public string invoice_id { set; get; }
        public string xml_invoice { set; get; }
        public string invoice_code { set; get; }
        public string invoice_link { set; get; }
        public string attach_list { set; get; }
        public int order { set; get; }
        public bool is_auto { set; get; }
        public string origin_id { set; get; }
    }
}
