/*
 * Extends the framework's XML signature class with element lookup by a plain Id attribute and with
 * canonicalization of a single element as if it were still inside its document.
 * GetCanonicalizedOctetStream gathers the namespace and xml-prefixed attributes in scope from the
 * element's ancestors, re-parses the element into a new document, and adds those declarations to
 * its root. It then runs a transform over that document, so the bytes match what the element would
 * canonicalize to in place. BuildDigestedReferences exposes the base class's non-public digest
 * step through reflection.
 */
using solritra.lib.xml.dsig;
using solritra.lib.xml.xades;
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.XPath;
using Transform = System.Security.Cryptography.Xml.Transform;

namespace solritra.lib.xml
{
    /// <summary>
    /// SignedXml subclass that adds Id lookup, in-context canonicalization helpers and reflective
    /// access to reference digesting.
    /// </summary>
    public class SignedXmlImp : SignedXml
    {
        /// <summary>
        /// Each constructor only forwards to the matching SignedXml constructor, so no extra state
        /// is set up.
        /// </summary>
        public SignedXmlImp(XmlDocument document) : base(document) { }
        public SignedXmlImp(XmlElement element) : base(element) { }
        public SignedXmlImp() : base() { }         

        /// <summary>
        /// True if the element either declares prefix→value with an xmlns attribute or is itself
        /// named with that prefix and namespace URI.
        /// </summary>
        private static bool HasNamespace(XmlElement element, string prefix, string value)
        {
            if (IsCommittedNamespace(element, prefix, value))
                return true;

            if (element.Prefix == prefix && element.NamespaceURI == value)
                return true;

            return false;
        }
        /// <summary>
        /// Checks for an explicit declaration attribute. For prefix "ds" it looks for "xmlns:ds",
        /// and for an empty prefix it looks for "xmlns", whose value must equal value exactly.
        /// </summary>
        internal static bool IsCommittedNamespace(XmlElement element, string prefix, string value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            string name = (prefix.Length > 0 ? "xmlns:" + prefix : "xmlns");
            if (element.HasAttribute(name) && (element.GetAttribute(name) == value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds an XPath string literal that can hold any quote mix. abc becomes 'abc', and it's
        /// becomes "it's". A value with both quote kinds is split at each ' and rejoined with
        /// concat, with the apostrophes supplied as "'".
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (value == null)
                return "''";
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Tries the base Id lookup first. If that finds nothing, it searches for any element whose
        /// attribute is literally named Id and accepts the result only when exactly one element
        /// matches. With zero or several matches it returns null.
        /// </summary>
        public override XmlElement GetIdElement(XmlDocument doc, string id)
        {
            XmlElement element = null;
            try
            {
                element = base.GetIdElement(doc, id);
                if (element == null && doc.SelectNodes("//*[@Id=" + ToXPathLiteral(id) + "]").Count == 1)
                    element = (XmlElement)doc.SelectNodes("//*[@Id=" + ToXPathLiteral(id) + "]").Item(0);
            }
            catch (CryptographicException)
            {
                // When the base lookup throws a CryptographicException, the same single-match Id
                // search is retried here and the exception is not rethrown.
                if (element == null || id == "TimeStamp")
                {
                    XmlNodeList nodes = doc.SelectNodes("//*[@Id=" + ToXPathLiteral(id) + "]");
                    if (nodes.Count == 1)
                    {
                        element = nodes[nodes.Count - 1] as XmlElement;
                    }
                }
            }
            return element;
        }

        /// <summary>
        /// Walks every ancestor up to the document and reports whether any of them already declares
        /// or uses prefix→value. An element's own declaration is not checked, only those above it.
        /// </summary>
        internal static bool IsRedundantNamespace(XmlElement element, string prefix, string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            
            for (XmlNode node = element.ParentNode; node != null; node = node.ParentNode)
            {
                XmlElement ancestor = node as XmlElement;
                if ((ancestor != null) && HasNamespace(ancestor, prefix, value))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Copies the collected attributes onto the root of the detached copy. A name already
        /// present is skipped, so for duplicate names only the first one enumerated is applied.
        /// </summary>
        internal static void AddNamespaces(XmlElement elem, CanonicalXmlNodeList namespaces)
        {
            if (namespaces == null)
                return;

            foreach (XmlNode node in namespaces)
            {
                string nodeName = (node.Prefix.Length > 0 ? node.Prefix + ":" + node.LocalName : node.LocalName);
                if (elem.HasAttribute(nodeName))
                    continue;
                else
                {
                    // A default xmlns is not added to an element that has no prefix, because that
                    // element's own namespace is the default one and cannot be changed.
                    if (nodeName.Equals("xmlns"))
                        if (elem.Prefix.Length == 0) //Namespace por defecto, no se puede cambiar
                            continue;
                }
                XmlAttribute attr = elem.OwnerDocument.CreateAttribute(nodeName);
                attr.Value = node.Value;
                elem.SetAttributeNode(attr);
            }
        }
        /// <summary>
        /// Starts at elem and climbs through every ancestor, gathering the attributes needed to
        /// reproduce the in-scope context. Returns null for a null elem.
        /// </summary>
        internal static CanonicalXmlNodeList GetPropagatedAttributes(XmlElement elem)
        {
            if (elem == null)
                return null;

            CanonicalXmlNodeList namespaces = new CanonicalXmlNodeList();
            XmlNode node = elem;
            if (!(node is XmlElement))
                return null;

            bool validateFirstXmlns = true;
            while (node != null)
            {
                XmlElement current = node as XmlElement;
                if (current == null)
                {
                    node = node.ParentNode;
                    continue;
                }
                // Records the element's own namespace when it is declared here and also declared
                // or used higher up.
                if (IsCommittedNamespace(current, current.Prefix, current.NamespaceURI) && IsRedundantNamespace(current, current.Prefix, current.NamespaceURI))
                {
                    string key = (current.Prefix.Length > 0 ? "xmlns:" + current.Prefix : "xmlns");
                    XmlAttribute newAttr = elem.OwnerDocument.CreateAttribute(key);
                    newAttr.Value = current.NamespaceURI;
                    namespaces.Add(newAttr);
                }
                if (current.HasAttributes)
                {
                    foreach (XmlAttribute attr in current.Attributes)
                    {
                        // Only the first default xmlns met on the climb is recorded, which is the
                        // nearest one to elem. Default declarations further up are not copied
                        // through this branch.
                        if ((validateFirstXmlns) && (attr.LocalName == "xmlns"))
                        {
                            XmlAttribute newAttr2 = elem.OwnerDocument.CreateAttribute("xmlns");
                            newAttr2.Value = attr.Value;
                            namespaces.Add(newAttr2);
                            validateFirstXmlns = false;
                        }
                        else
                        {
                            // Existing xmlns:prefix declarations and xml:* attributes such as
                            // xml:space are added as they are, from every level.
                            if (attr.Prefix == "xmlns")
                            {
                                namespaces.Add(attr);
                                continue;
                            }
                            if (attr.Prefix == "xml")
                            {
                                namespaces.Add(attr);
                                continue;
                            }
                            // An attribute in a namespace adds a declaration for its prefix when
                            // that prefix is declared here and also in an ancestor.
                            if (((attr.NamespaceURI.Length != 0) && IsCommittedNamespace(current, attr.Prefix, attr.NamespaceURI)) && IsRedundantNamespace(current, attr.Prefix, attr.NamespaceURI))
                            {
                                string name = (attr.Prefix.Length > 0 ? "xmlns:" + attr.Prefix : "xmlns");
                                XmlAttribute newAttr3 = elem.OwnerDocument.CreateAttribute(name);
                                newAttr3.Value = attr.NamespaceURI;
                                namespaces.Add(newAttr3);
                            }
                        }
                    }
                }
                node = node.ParentNode;
            }

            return namespaces;
        }
        /// <summary>
        /// Serializes the element and parses it into a new MyXmlDocument with whitespace preserved.
        /// The element becomes the root of a standalone document, and the original tree is not
        /// changed. The reader settings use no resolver and parse DTDs.
        /// </summary>
        internal static XmlDocument PreProcessElementInput(XmlElement elem, XmlResolver xmlResolver, string baseUri)
        {
            if (elem == null)
                throw new ArgumentNullException("elem");

            XmlDocument document = new MyXmlDocument();
            document.PreserveWhitespace = true;
            using (TextReader input = new StringReader(elem.OuterXml))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.XmlResolver = null;
                settings.DtdProcessing = DtdProcessing.Parse;
                XmlReader reader = XmlReader.Create(input, settings, baseUri);
                document.Load(reader);
            }
            return document;
        }
        /// <summary>
        /// The parent's context is collected before the copy is made, because the copy has no
        /// ancestors. The transform then reads the patched document, and its output stream is read
        /// into a byte array and closed.
        /// </summary>
        public static byte[] GetCanonicalizedOctetStream(XmlElement element, string baseUri, Transform transform)
        {
            XmlSecureResolver xmlResolver = new XmlSecureResolver(new XmlUrlResolver(), baseUri);

            CanonicalXmlNodeList namespaces = GetPropagatedAttributes(element.ParentNode as XmlElement);
            XmlDocument document = PreProcessElementInput(element, xmlResolver, baseUri);
            AddNamespaces(document.DocumentElement, namespaces);
            transform.LoadInput(document);

            MemoryStream o = transform.GetOutput() as MemoryStream;            
            byte[] localData = o.ToArray();
            solritra.lib.common.library.Utils.ByteArrayToString(localData);
            o.Close();
            return localData;
        }
        /// <summary>
        /// Same steps with inclusive C14N without comments and an empty base URI.
        /// </summary>
        public static byte[] GetCanonicalizedOctetStream(XmlElement element)
        {
            XmlDsigC14NTransform transform = new XmlDsigC14NTransform();
            XmlSecureResolver xmlResolver = new XmlSecureResolver(new XmlUrlResolver(), "");

            CanonicalXmlNodeList namespaces = GetPropagatedAttributes(element.ParentNode as XmlElement);            
            XmlDocument document = PreProcessElementInput(element, xmlResolver, "");
            AddNamespaces(document.DocumentElement, namespaces);
            transform.LoadInput(document);

            MemoryStream o = transform.GetOutput() as MemoryStream;
            byte[] localData = o.ToArray();
            solritra.lib.common.library.Utils.ByteArrayToString(localData);
            o.Close();
            return localData;
        }
        /// <summary>
        /// Uses an empty base URI with the given transform.
        /// </summary>
        public static byte[] GetCanonicalizedOctetStream(XmlElement element, Transform transform)
        {
            return GetCanonicalizedOctetStream(element, "", transform);
        }

        /// <summary>
        /// Finds the base SignedXml's non-public BuildDigestedReferences by reflection and invokes
        /// it on this instance. The reflection wrapper is removed so callers receive the inner
        /// exception.
        /// </summary>
        internal void BuildDigestedReferences() 
        {
            MethodInfo mInfo = this.GetType().BaseType.GetMethod("BuildDigestedReferences", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            try
            {
                mInfo.Invoke(this, null);
            }
            catch(TargetInvocationException e)
            {
                throw e.InnerException;
            }
        } 
    }
}
