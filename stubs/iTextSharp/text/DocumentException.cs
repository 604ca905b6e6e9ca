// Replacement for iTextSharp 5's iTextSharp.text.DocumentException.
using System;

namespace iTextSharp.text
{
    public class DocumentException : Exception
    {
        public DocumentException(string message) : base(message)
        {
        }
    }
}
