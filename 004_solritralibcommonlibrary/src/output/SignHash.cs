namespace solritra.lib.common.library.output
{
    public class SignHash
    {
        /// <summary>
        /// Plain holder for a hash-signing response: response code and message, one signature value
        /// or an array of them, plus bill code, MIME type, timestamp, agreement id and status.
        /// </summary>
        public string billCode { get; set; }
        public string mimeType { get; set; }
        public int responseCode { get; set; }
        public string responseMessage { get; set; }
        public string signatureValue { get; set; }
        public string timestamp { get; set; }
        public string agreementUUID { get; set; }
        public string status { get; set; }
        public string[] signatureValues { get; set; }
        public SignHash(){}
    }
}
