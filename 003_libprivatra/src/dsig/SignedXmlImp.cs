using System;
using System.Xml;
using System.Security.Cryptography.Xml;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using lib.privatra.xades;
using lib.privatra.exsig;
namespace lib.privatra.dsig
{
    /// <summary>
    /// SignedXml的改写类。
    /// </summary>
    public class SignedXmlImp : SignedXml
    {
        /// <summary>
        /// 新增的构造函数。从具体的XML中构造一个SignedXml实例。
        /// </summary>
        /// <param name="document">XML的文档</param>
        public SignedXmlImp(XmlDocument document) 
            : base(document)
        {
        }
        /// <summary>
        /// 覆盖基类的构造函数
        /// </summary>
        /// <param name="element">XML的根元素</param>
        public SignedXmlImp(XmlElement element)
            : base(element)
        {
        }
        /// <summary>
        /// Creates an instance with no document attached.
        /// </summary>
        public SignedXmlImp() :
            base()
        {

        }
        /// <summary>
        /// Returns true if an element node has the specified namespace prefix and namespace value.
        /// </summary>
        private static bool HasNamespace(XmlElement element, string prefix, string value)
        {
            // An explicit xmlns declaration on the element is checked first; otherwise the
            // element's own prefix and namespace count, which also covers the default namespace
            // when the prefix is empty.
            if (IsCommittedNamespace(element, prefix, value))
                return true;
            else if (element.Prefix == prefix && element.NamespaceURI == value)
                // handle default namespace too...
                return true;
            else
                return false;
        }
        /// <summary>
        /// Returns true if an element node has been committed to the specified namespace prefix and namespace value.
        /// </summary>
        internal static bool IsCommittedNamespace(XmlElement element, string prefix, string value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            // Normalize the values
            string attrName;
            // An empty prefix maps to the default declaration "xmlns"; for example, prefix "ds"
            // gives "xmlns:ds".
            if (prefix.Length == 0)
                attrName = "xmlns";
            else
                attrName = "xmlns:" + prefix;
           
            // The declaration must exist and its value must match exactly; the same prefix bound
            // to another URI returns false.
            if (element.HasAttribute(attrName) && element.GetAttribute(attrName) == value)
                return true;
            return false;
        }
        /// <summary>
        /// Returns true if an element node namespace has already been declared and appears in scope.
        /// </summary>
        internal static bool IsRedundantNamespace(XmlElement element, string prefix, string value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            // Only ancestors are searched, never the element itself, and non-element nodes such as
            // the document node are skipped; a root element always yields false.
            for (XmlNode node = element.ParentNode; node != null; node = node.ParentNode)
            {
                XmlElement elem = node as XmlElement;
                if (elem != null)
                    if (HasNamespace(elem, prefix, value))
                        return true;
            }
            return false;
        }
        /// <summary>
        /// Adds a node list of namespace nodes to the element.
        /// </summary>
        internal static void AddNamespaces(XmlElement elem, CanonicalXmlNodeList namespaces)
        {
            if (namespaces != null)
            {
                foreach (XmlNode node in namespaces)
                {
                    // Qualified attribute name: "xmlns:ds" for a prefixed declaration, "xmlns" for
                    // the default one.
                    string name = (node.Prefix.Length > 0 ? node.Prefix + ":" + node.LocalName : node.LocalName);
                    // Declarations already on the element win, and so does the first occurrence in
                    // the list. Since the list is built nearest ancestor first, the nearest
                    // binding of a prefix is kept. A default "xmlns" is never added to an
                    // unprefixed element, because that would move the element into another
                    // namespace.
                    if (elem.HasAttribute(name) || (name.Equals("xmlns") && elem.Prefix.Length == 0))
                        continue;
                    XmlAttribute xa = elem.OwnerDocument.CreateAttribute(name);
                    xa.Value = node.Value;
                    elem.SetAttributeNode(xa);
                }
            }
        }
        /// <summary>
        /// Gets a list of attribute nodes that XmlC14rNTransform needs.
        /// </summary>
        internal static CanonicalXmlNodeList GetPropagatedAttributes(XmlElement elem)
        {
            if (elem == null)
                return null;
            // Declarations are collected from elem and then from each ancestor in turn; a null
            // elem yields null rather than an empty list.
            CanonicalXmlNodeList namespaces = new CanonicalXmlNodeList();
            XmlNode parent = elem;
            if (parent == null)
                return null;
            // Only the first default "xmlns" met while walking upward is kept, because an inner
            // default declaration shadows outer ones.
            bool bDefAttr = true;
            while (parent != null)
            {
                XmlElement parentElement = parent as XmlElement;
                if (parentElement == null)
                {
                    parent = parent.ParentNode;
                    continue;
                }
                // if the element defines a namespace itself, then it is not necessary to propagate the attribute
                
                    if (!IsCommittedNamespace(parentElement, parentElement.Prefix, parentElement.NamespaceURI))
                    {
                        if (!IsRedundantNamespace(parentElement, parentElement.Prefix, parentElement.NamespaceURI))
                        {
                            string name = (parentElement.Prefix.Length > 0 ? "xmlns:" + parentElement.Prefix : "xmlns");
                            XmlAttribute attr = elem.OwnerDocument.CreateAttribute(name);
                            attr.Value = parentElement.NamespaceURI;
                            namespaces.Add(attr);
                        }
                    }
                

                // then look for all other attributes
                if (parentElement.HasAttributes)
                {
                    XmlAttributeCollection attributes = parentElement.Attributes;
                    for (int i = 0; i < attributes.Count; i++)
                    {
                        XmlAttribute attribute = attributes[i];
                        // by definition, a default attribute does not have a prefix
                        if (bDefAttr && attribute.LocalName == "xmlns")
                        {
                            XmlAttribute defAttr = elem.OwnerDocument.CreateAttribute("xmlns");
                            defAttr.Value = attribute.Value;
                            namespaces.Add(defAttr);
                            bDefAttr = false;
                            continue;
                        }
                        // ignore anything that is not a namespace
                        if ((attribute.Prefix == "xmlns") || (attribute.Prefix == "xml"))
                        {
                            namespaces.Add(attribute);
                            continue;
                        }
                        // we ignore the empty namespaces
                        if (attribute.NamespaceURI.Length > 0)
                        {
                            if (!IsCommittedNamespace(parentElement, attribute.Prefix, attribute.NamespaceURI))
                            {
                                if (!IsRedundantNamespace(parentElement, attribute.Prefix, attribute.NamespaceURI))
                                {
                                    string name = (attribute.Prefix.Length > 0 ? "xmlns:" + attribute.Prefix : "xmlns");
                                    XmlAttribute attr = elem.OwnerDocument.CreateAttribute(name);
                                    attr.Value = attribute.NamespaceURI;
                                    namespaces.Add(attr);
                                }
                            }
                        }
                    }
                }
                parent = parent.ParentNode;
            }
            return namespaces;
        }
        /// <summary>
        /// Prepares the specified XML element for the transformation chain input.
        /// </summary>
        internal static XmlDocument PreProcessElementInput(XmlElement elem, XmlResolver xmlResolver, string baseUri)
        {
            if (elem == null)
                throw new ArgumentNullException("elem");
            // Add a wrapper in antoher XmlDocument
            MyXmlDocument includedXmlDocument = new MyXmlDocument();
            // Whitespace is preserved so the canonical bytes follow the source text; dropping it
            // would change the digest.
            includedXmlDocument.PreserveWhitespace = true;
            // Reparsing OuterXml detaches the element from its ancestors, so inherited namespace
            // declarations are lost; callers restore them with AddNamespaces.
            using (StringReader sReader = new StringReader(elem.OuterXml))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.XmlResolver = xmlResolver;
                // DTDs are parsed, and external references are resolved through the supplied
                // resolver relative to baseUri.
                settings.DtdProcessing = DtdProcessing.Parse;
                XmlReader reader = XmlReader.Create(sReader, settings, baseUri);
                includedXmlDocument.Load(reader);
            }

            return includedXmlDocument;
        }
        /// <summary>
        /// Canonicalizes element as if it were still in its original document. It gathers ancestor
        /// namespaces, copies the element into a new document, sets those namespaces on the copy's
        /// root and then runs the transform.
        /// </summary>
        public static byte[] GetCanonicalizedOctetStream(XmlElement element, string baseUri, System.Security.Cryptography.Xml.Transform transform)
        {
            XmlSecureResolver secureResolver = new XmlSecureResolver(new XmlUrlResolver(), baseUri);
            // Namespaces must be read from the parent before copying, because the copy has no
            // ancestors. For a root element the parent is not an element, the list is null and
            // nothing is added.
            CanonicalXmlNodeList propagatedNamespaces = GetPropagatedAttributes(element.ParentNode as XmlElement);
            XmlDocument document = PreProcessElementInput(element, secureResolver, baseUri);
            AddNamespaces(document.DocumentElement, propagatedNamespaces);
            
            transform.LoadInput(document);
            // Requires GetOutput to return a MemoryStream; with any other stream type ms is null
            // and ToArray throws.
            MemoryStream ms = transform.GetOutput() as MemoryStream;
            byte[] canonicalBytes = ms.ToArray();
            ms.Close();
            return canonicalBytes;
        }
        /// <summary>
        /// 无法再加入 Canonicalization Type 的情况下使用的方法。
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static byte[] GetCanonicalizedOctetStream(XmlElement element)
        {
            // For callers that cannot choose a canonicalization method: this always uses inclusive
            // C14N without comments and an empty base URI.
            XmlDsigC14NTransform transform = new XmlDsigC14NTransform();
            XmlSecureResolver secureResolver = new XmlSecureResolver(new XmlUrlResolver(), "");
            CanonicalXmlNodeList propagatedNamespaces = GetPropagatedAttributes(element.ParentNode as XmlElement);

            XmlDocument document = PreProcessElementInput(element, secureResolver, "");
            AddNamespaces(document.DocumentElement, propagatedNamespaces);
            transform.LoadInput(document);

            MemoryStream ms = transform.GetOutput() as MemoryStream;
            byte[] canonicalBytes = ms.ToArray();
            ms.Close();
            return canonicalBytes;  
        }
        public static byte[] GetCanonicalizedOctetStream(XmlElement element, System.Security.Cryptography.Xml.Transform transform)
        {
            // Same as the three-argument overload with an empty base URI.
            return GetCanonicalizedOctetStream(element,"", transform);
        }       
        /// <summary>
        /// This method is to workaround a restriction of SignedXml that only allows one Reference.
        /// We can't pre-build the Reference collection without overriding, and override is impossible due to missing virtual modifier.
        /// In CMS with XAdES we have two digested references.
        /// </summary>
        internal void BuildDigestedReferences()
        {
            MethodInfo method = typeof(SignedXml).GetMethod("BuildDigestedReferences", BindingFlags.NonPublic | BindingFlags.Instance);
            
            try
            {
                // Exceptions thrown inside the invoked method are rethrown as they are, so the
                // caller stops instead of going on without digested references.
                method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}
