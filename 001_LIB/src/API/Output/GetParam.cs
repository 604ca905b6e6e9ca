/*
 * Reply shape with status, message and one string data value.
 */
namespace LIB.API.Output
{
    public class GetParam
    {
        public string status { get; set; }
        public string message { get; set; }
        public string data { get; set; }
    }
}
