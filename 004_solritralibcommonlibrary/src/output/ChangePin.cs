/*
 * Carries a change-PIN result: response code and message, status, timestamp and a remaining
 * counter, with no logic.
 */
namespace solritra.lib.common.library.output
{
    public class ChangePin
    {
        public int responseCode { get; set; }
        public string responseMessage { get; set; }
        public string billCode { get; set; }
        public string timestamp { get; set; }
        public int remainingCounter { get; set; }
        public string status { get; set; }
    }
}
