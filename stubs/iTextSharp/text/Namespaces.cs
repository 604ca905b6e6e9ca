// Replacement for iTextSharp 5's namespaces that the libraries name in using directives only
// (iTextSharp.text.io, .exceptions, .xml, .xml.xmp): nothing of them is called.
namespace iTextSharp.text.io { internal static class NamespaceAnchor { } }
namespace iTextSharp.text.exceptions { internal static class NamespaceAnchor { } }
namespace iTextSharp.text.xml { internal static class NamespaceAnchor { } }
namespace iTextSharp.text.xml.xmp { internal static class NamespaceAnchor { } }
