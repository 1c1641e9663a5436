/*
 * Wraps an XmlNode together with its owning XmlDocument and a namespace manager. It offers builder
 * methods that append elements, attributes and text, and reader methods that find a node by XPath
 * and turn its text into int, decimal, float or DateTime, falling back to a default when the node
 * is missing or its text does not parse. Each lookup first runs the XPath through GetPathVariants,
 * which builds up to four distinct forms of the path from two static replacement tables. The
 * namespace manager is built lazily on the first lookup and handed on to every wrapper created
 * afterwards. The replacement pairs and several other literals are read by byte offset from
 * ResourceStrings, which loads its table from an embedded resource once.
 */
namespace App.Xml
{
    using System;
    using System.Collections;
    using System.Text;
    using System.Xml;
    
    public class XmlNodeWrapper
    {
        /// <summary>
        /// Search-to-replacement pairs applied by GetPathVariants, and secondaryReplacements works
        /// the same way; Hashtable enumeration order is unspecified, so pairs whose keys overlap
        /// may be applied in either order.
        /// </summary>
        private static System.Collections.Hashtable primaryReplacements;
        
        private static System.Collections.Hashtable secondaryReplacements;

        private System.Xml.XmlNode currentNode;

        private System.Xml.XmlDocument ownerDocument;

        private System.Xml.XmlNamespaceManager namespaceManager;

        /// <summary>
        /// Fills each table with four pairs; Hashtable.Add throws ArgumentException on a duplicate
        /// key, so the keys read from the resource table must be distinct within each table.
        /// </summary>
        static XmlNodeWrapper()
        {
            primaryReplacements = new System.Collections.Hashtable();
            primaryReplacements.Add(ResourceStrings.ReadString(3234), ResourceStrings.ReadString(3265));
            primaryReplacements.Add(ResourceStrings.ReadString(3300), ResourceStrings.ReadString(3331));
            primaryReplacements.Add(ResourceStrings.ReadString(3366), ResourceStrings.ReadString(3393));
            primaryReplacements.Add(ResourceStrings.ReadString(3428), ResourceStrings.ReadString(3445));
            secondaryReplacements = new System.Collections.Hashtable();
            secondaryReplacements.Add(ResourceStrings.ReadString(3480), ResourceStrings.ReadString(3503));
            secondaryReplacements.Add(ResourceStrings.ReadString(3538), ResourceStrings.ReadString(3563));
            secondaryReplacements.Add(ResourceStrings.ReadString(3598), ResourceStrings.ReadString(3637));
            secondaryReplacements.Add(ResourceStrings.ReadString(3672), ResourceStrings.ReadString(3697));
        }

        /// <summary>
        /// The namespace manager stays null here, so GetNamespaceManager builds one on the first
        /// XPath lookup.
        /// </summary>
        public XmlNodeWrapper(string name)
        {
            this.ownerDocument = new System.Xml.XmlDocument();
            this.currentNode = this.ownerDocument.CreateElement(name);
            this.ownerDocument.AppendChild(this.currentNode);
        }

        /// <summary>
        /// A manager supplied here is kept as it is and is never rebuilt or extended by
        /// GetNamespaceManager.
        /// </summary>
        public XmlNodeWrapper(string name, System.Xml.XmlNamespaceManager namespaceManager)
        {
            this.ownerDocument = new System.Xml.XmlDocument();
            this.currentNode = this.ownerDocument.CreateElement(name);
            this.ownerDocument.AppendChild(this.currentNode);
            this.namespaceManager = namespaceManager;
        }

        public XmlNodeWrapper(System.Xml.XmlNode source)
        {
            this.Initialize(source);
        }

        public XmlNodeWrapper(System.Xml.XmlNode source, System.Xml.XmlNamespaceManager namespaceManager)
        {
            this.Initialize(source);
            this.namespaceManager = namespaceManager;
        }

        /// <summary>
        /// A document maps to its DocumentElement, which is null for an empty document; a null
        /// source leaves both fields null, so any later member that touches the node throws
        /// NullReferenceException.
        /// </summary>
        private void Initialize(System.Xml.XmlNode source)
        {
            if (source is System.Xml.XmlDocument)
            {
                this.currentNode = ((System.Xml.XmlDocument)(source)).DocumentElement;
                this.ownerDocument = (System.Xml.XmlDocument)(source);
                return;
            }
            this.currentNode = source;
            if ((this.currentNode != null))
            {
                this.ownerDocument = source.OwnerDocument;
            }
        }

        public System.Xml.XmlNode Node
        {
            get
            {
                return this.currentNode;
            }
        }

        public System.Xml.XmlDocument Document
        {
            get
            {
                return this.ownerDocument;
            }
        }

        /// <summary>
        /// A node from another document is deep-imported first, because XmlNode.AppendChild throws
        /// ArgumentException for a foreign node; the returned wrapper then holds the imported copy
        /// and the argument stays in its own document, while a node already in this document is
        /// moved here from its current parent.
        /// </summary>
        public XmlNodeWrapper AppendNode(System.Xml.XmlNode node)
        {
            if (node.OwnerDocument != this.ownerDocument)
            {
                node = this.ownerDocument.ImportNode(node, true);
            }
            this.currentNode.AppendChild(node);
            return new XmlNodeWrapper(node, this.namespaceManager);
        }

        public XmlNodeWrapper AppendNode(XmlNodeWrapper node)
        {
            return this.AppendNode(node.Node);
        }

        public XmlNodeWrapper AppendElement(string name)
        {
            return this.AppendElement(name, "");
        }

        /// <summary>
        /// Uses the plain XPath with no namespace manager and no path variants; RemoveChild throws
        /// ArgumentException if a match is not a direct child of this node.
        /// </summary>
        public void RemoveNodes(string xpath)
        {
            System.Xml.XmlNodeList nodes = this.currentNode.SelectNodes(xpath);
            foreach (System.Xml.XmlNode child in nodes)
            {
                this.currentNode.RemoveChild(child);
            }
        }

        public void RemoveNode(XmlNodeWrapper node)
        {
            this.currentNode.RemoveChild(node.Node);
        }

        /// <summary>
        /// XmlNode.Clone is a deep copy with no parent that still belongs to the same owner
        /// document, so it can be passed to AppendNode without an import.
        /// </summary>
        public XmlNodeWrapper Clone()
        {
            return new XmlNodeWrapper(this.currentNode.Clone(), this.namespaceManager);
        }

        /// <summary>
        /// Null and DBNull become "", strings are trimmed, and other values use ToString, which for
        /// numbers and dates follows the current culture, so 1.5m can be written as "1,5".
        /// </summary>
        private string ToText(object value)
        {
            if ((value == null))
            {
                return "";
            }
            if ((value is System.DBNull))
            {
                return "";
            }
            if ((value is string))
            {
                return ((string)(value)).Trim();
            }
            return value.ToString();
        }

        /// <summary>
        /// Always adds a new child, even when one of the same name already exists, and returns a
        /// wrapper over that new child.
        /// </summary>
        public XmlNodeWrapper AppendElement(string name, object value)
        {
            System.Xml.XmlNode element = this.ownerDocument.CreateElement(name);
            element.InnerText = this.ToText(value);
            this.currentNode.AppendChild(element);
            return new XmlNodeWrapper(element, this.namespaceManager);
        }

        /// <summary>
        /// XmlAttributeCollection.Append removes an existing attribute of the same name, so calling
        /// this twice leaves only the last value.
        /// </summary>
        public void SetAttribute(string name, object value)
        {
            System.Xml.XmlAttribute attribute = this.ownerDocument.CreateAttribute(name);
            attribute.InnerText = this.ToText(value);
            this.currentNode.Attributes.Append(attribute);
        }

        public string GetText()
        {
            return this.Node.InnerText;
        }

        /// <summary>
        /// Returns null when nothing matches, so callers can tell an absent node from one with
        /// empty text.
        /// </summary>
        public string GetText(string xpath)
        {
            XmlNodeWrapper found = this.SelectNode(xpath);
            if ((found == null))
            {
                return null;
            }
            return found.GetText();
        }

        /// <summary>
        /// Unlike ToText, nothing is trimmed here, and a null argument throws
        /// NullReferenceException.
        /// </summary>
        public void SetText(object text)
        {
            this.Node.InnerText = text.ToString();
        }

        /// <summary>
        /// The name is used as an XPath for the lookup but as an element name when nothing is
        /// found, so only a plain name works for the create branch; for "a/b", CreateElement throws
        /// XmlException.
        /// </summary>
        public void SetText(string name, object text)
        {
            XmlNodeWrapper found = this.SelectNode(name);
            if ((found == null))
            {
                this.AppendElement(name, text);
            }
            else
            {
                found.SetText(text);
            }
        }

        /// <summary>
        /// Missing or unparsable text both yield 0, so 0 is ambiguous; "12.5" fails int.Parse and
        /// returns 0.
        /// </summary>
        public int GetInt(string xpath)
        {
            string text = this.GetText(xpath);
            if ((text == null))
            {
                return 0;
            }
            try
            {
                return int.Parse(text);
            }
            catch (System.Exception)
            {
                return 0;
            }
        }

        public System.DateTime GetDateTime(string xpath)
        {
            return this.GetDateTime(xpath, System.DateTime.MinValue);
        }

        /// <summary>
        /// DateTime.Parse (current culture) is tried first, then TimestampFormatter.ParseTimestamp;
        /// only FormatException is caught at each stage, so any other exception propagates, and a
        /// missing node yields defaultValue.
        /// </summary>
        public System.DateTime GetDateTime(string xpath, System.DateTime defaultValue)
        {
            string text = this.GetText(xpath);
            System.DateTime result;
            if ((text == null))
            {
                result = defaultValue;
            }
            else
            {
                try
                {
                    result = System.DateTime.Parse(text);
                }
                catch (System.FormatException)
                {
                    try
                    {
                        result = TimestampFormatter.ParseTimestamp(text);
                    }
                    catch (System.FormatException)
                    {
                        result = defaultValue;
                    }
                }
            }
            return result;
        }

        public decimal GetDecimal(string xpath)
        {
            return this.GetDecimal(xpath, 2);
        }

        /// <summary>
        /// Unparsable or missing text leaves 0; decimal.Round uses banker's rounding, so with two
        /// decimals "2.345" gives 2.34 and "2.355" gives 2.36, and decimals outside 0 to 28 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public decimal GetDecimal(string xpath, int decimals)
        {
            string text = this.GetText(xpath);
            decimal result = new decimal(0);
            if ((text != null))
            {
                try
                {
                    result = decimal.Parse(text);
                }
                catch (System.Exception)
                {
                }
            }
            return decimal.Round(result, decimals);
        }

        /// <summary>
        /// Same fallback as GetInt: missing or unparsable text gives 0, with no rounding.
        /// </summary>
        public float GetFloat(string xpath)
        {
            string text = this.GetText(xpath);
            if ((text == null))
            {
                return 0f;
            }
            try
            {
                return float.Parse(text);
            }
            catch (System.Exception)
            {
                return 0f;
            }
        }

        /// <summary>
        /// Collects the matches of every path variant in variant order, so a node matched by two
        /// variants appears twice in the result.
        /// </summary>
        public XmlNodeWrapper[] SelectNodes(string xpath)
        {
            System.Xml.XmlNamespaceManager manager = this.GetNamespaceManager();
            System.Collections.ArrayList results = new System.Collections.ArrayList();
            string[] variants = this.GetPathVariants(xpath);
            foreach (string variant in variants)
            {
                foreach (System.Xml.XmlNode selected in this.currentNode.SelectNodes(variant, manager))
                {
                    results.Add(new XmlNodeWrapper(selected, this.namespaceManager));
                }
            }
            XmlNodeWrapper[] array = new XmlNodeWrapper[results.Count];
            results.CopyTo(array);
            return array;
        }

        /// <summary>
        /// Stops at the first variant with a match; the unchanged path is always tried first.
        /// </summary>
        public XmlNodeWrapper SelectNode(string xpath)
        {
            string[] variants = this.GetPathVariants(xpath);
            System.Xml.XmlNode selected = null;
            foreach (string variant in variants)
            {
                selected = this.currentNode.SelectSingleNode(variant, this.GetNamespaceManager());
                if ((selected != null))
                {
                    break;
                }
            }
            if ((selected != null))
            {
                return new XmlNodeWrapper(selected, this.namespaceManager);
            }
            return null;
        }

        /// <summary>
        /// Built once, from the topmost element ancestor and its whole subtree, and then cached;
        /// wrappers created before this point were given null and build their own, and declarations
        /// added to the document after the build are not seen.
        /// </summary>
        public System.Xml.XmlNamespaceManager GetNamespaceManager()
        {
            if ((this.namespaceManager == null))
            {
                System.Xml.XmlNamespaceManager manager = new System.Xml.XmlNamespaceManager(this.ownerDocument.NameTable);
                this.AddNamespaces(this.GetRootElement(this.Node), manager);
                this.namespaceManager = manager;
            }
            return this.namespaceManager;
        }

        /// <summary>
        /// Reads candidate nodes and a value path from the resource table, cuts each value at ':'
        /// and keeps the second part ("a:b:c" gives "b"), then returns the first candidate whose
        /// value starts with any variant of the prefix; with variant "fo", the value "x:foo"
        /// matches. StartsWith here is culture-sensitive.
        /// </summary>
        public XmlNodeWrapper FindNodeByPrefix(string prefix)
        {
            string[] variants = this.GetPathVariants(prefix);
            XmlNodeWrapper[] candidates = this.SelectNodes(ResourceStrings.ReadString(3127));
            string value;
            foreach (XmlNodeWrapper candidate in candidates)
            {
                value = candidate.GetText(ResourceStrings.ReadString(3184));
                if ((value == null))
                {
                    continue;
                }
                string[] parts = value.Split(new char[] {
                            ':'});
                if ((parts.Length >= 2))
                {
                    value = parts[1];
                }
                foreach (string variant in variants)
                {
                    if (value.StartsWith(variant))
                    {
                        return candidate;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Climbs while the parent is an element, stopping below the XmlDocument or at the top of a
        /// detached fragment.
        /// </summary>
        private System.Xml.XmlNode GetRootElement(System.Xml.XmlNode node)
        {
            while ((node.ParentNode != null) 
                        && (node.ParentNode is System.Xml.XmlElement))
            {
                node = node.ParentNode;
            }
            return node;
        }

        /// <summary>
        /// Walks the subtree depth-first and registers attributes whose prefix equals a resource
        /// string; the HasNamespace check keeps the first declaration of a local name in document
        /// order.
        /// </summary>
        private void AddNamespaces(System.Xml.XmlNode source, System.Xml.XmlNamespaceManager namespaceManager)
        {
            foreach (System.Xml.XmlAttribute attribute in source.Attributes)
            {
                if (((attribute.Prefix == ResourceStrings.ReadString(3223)) 
                            && (namespaceManager.HasNamespace(attribute.LocalName) == false)))
                {
                    namespaceManager.AddNamespace(attribute.LocalName, attribute.Value);
                }
            }
            foreach (System.Xml.XmlNode child in source.ChildNodes)
            {
                if ((child is System.Xml.XmlElement))
                {
                    this.AddNamespaces(child, namespaceManager);
                }
            }
        }

        /// <summary>
        /// Builds the list in this order: the original path, the path with primary replacements,
        /// the path with secondary replacements, and the secondary result with primary replacements
        /// applied on top; duplicates are dropped, so a path containing no key yields just one
        /// entry.
        /// </summary>
        private string[] GetPathVariants(string xpath)
        {
            System.Collections.ArrayList variants = new System.Collections.ArrayList();
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            variants.Add(xpath);
            builder.Length = 0;
            builder.Append(xpath);
            foreach (string key in primaryReplacements.Keys)
            {
                // StringBuilder.Replace changes every occurrence, and each later pair sees the
                // output of the earlier ones.
                builder.Replace(key, (string)(primaryReplacements[key]));
            }
            string variant = builder.ToString();
            if ((false == variants.Contains(variant)))
            {
                variants.Add(variant);
            }
            // The reset makes the secondary pass start from the original path, not from the
            // primary result.
            builder.Length = 0;
            builder.Append(xpath);
            foreach (string key in secondaryReplacements.Keys)
            {
                builder.Replace(key, (string)(secondaryReplacements[key]));
            }
            variant = builder.ToString();
            if ((false == variants.Contains(variant)))
            {
                variants.Add(variant);
            }
            // There is no reset here, so the primary pairs are applied on top of the secondary
            // result to form the fourth variant.
            foreach (string key in primaryReplacements.Keys)
            {
                builder.Replace(key, (string)(primaryReplacements[key]));
            }
            variant = builder.ToString();
            if ((false == variants.Contains(variant)))
            {
                variants.Add(variant);
            }
            string[] result = new string[variants.Count];
            variants.CopyTo(result);
            return result;
        }
    }
    
    /// <summary>
    /// Holds one byte table, loaded once per AppDomain, from which strings are read by byte offset
    /// rather than by ordinal.
    /// </summary>
    internal class ResourceStrings
    {

        internal static readonly byte[] stringTable;

        static ResourceStrings()
        {
            if ((stringTable == null))
            {
                // The manifest resource name is kept Base64-encoded and decoded as UTF-8 before
                // lookup; the stream and a constant go to StreamDecoder.DecodeWithFallback, whose
                // result becomes the table.
                string text = "QXVkeXNzZXkuQ2VydGlmaWNhdGUk";
                byte[] bytes = System.Convert.FromBase64String(text);
                text = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(text);
                stringTable = StreamDecoder.DecodeWithFallback(97L, stream);
            }
        }

        public ResourceStrings()
        {
        }

        /// <summary>
        /// The length prefix has variable width: with the top bit clear, one byte gives 0 to 127;
        /// with bits 10, two bytes give 14 bits; with bits 11, four bytes give 30 bits. For
        /// example, 0x81 0x02 gives (1&lt;&lt;8)|2 = 258 bytes, which is 129 UTF-16 characters.
        /// </summary>
        internal static string ReadString(int index)
        {
            int length = 0;
            if (((stringTable[index] & 128) == 0))
            {
                length = stringTable[index];
                index = (index + 1);
            }
            else
            {
                if (((stringTable[index] & 64) == 0))
                {
                    // Masking with -129 clears bit 7 so only the length bits remain; -193 below
                    // clears bits 7 and 6.
                    length = (stringTable[index] & -129);
                    length = (length << 8);
                    length = (length | stringTable[(index + 1)]);
                    index = (index + 2);
                }
                else
                {
                    length = (stringTable[index] & -193);
                    length = (length << 24);
                    length = (length | (stringTable[(index + 1)] << 16));
                    length = (length | (stringTable[(index + 2)] << 8));
                    length = (length | stringTable[(index + 3)]);
                    index = (index + 4);
                }
            }
            if ((length < 1))
            {
                return string.Empty;
            }
            // The length counts bytes of little-endian UTF-16, and interning makes equal strings
            // share one instance.
            string value = System.Text.Encoding.Unicode.GetString(stringTable, index, length);
            return string.Intern(value);
        }
    }
}
