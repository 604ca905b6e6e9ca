/*
 * Two flat result shapes: one with status, message and code strings, the other with status, code
 * and a single string data payload.
 */
namespace LIB.API.Output
{
    public class ApiDataOut
    {
        public string status { get; set; }
        public string message { get; set; }
        public string code { get; set; }
    }
    
    public class DataOutInvoice
    {
        public string status { get; set; }
        public string data { set; get; }
        public string code { get; set; }
    }
}
