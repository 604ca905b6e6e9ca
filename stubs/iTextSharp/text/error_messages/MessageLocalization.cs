// Replacement for iTextSharp 5's iTextSharp.text.error_messages.MessageLocalization: the message
// key and its parameters as the message (no message catalogue).
namespace iTextSharp.text.error_messages
{
    public static class MessageLocalization
    {
        public static string GetComposedMessage(string key, params object[] p)
        {
            return p.Length == 0 ? key : key + ": " + string.Join(", ", p);
        }
    }
}
