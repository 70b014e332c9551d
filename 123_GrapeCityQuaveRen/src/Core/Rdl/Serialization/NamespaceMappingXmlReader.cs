using System;
using System.CodeDom.Compiler;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Wrapper around an XmlReader, made to support reading documents that contain
    /// elements and attributes defined in one or more XML Schemas.
    /// </summary>
    internal sealed class NamespaceMappingXmlReader : XmlReader, IXmlLineInfo, IDisposable
    {
        /// <summary>
        /// The manager that sends request to this reader.
        /// </summary>
        private SerializationContext manager;

        /// <summary>
        /// Access to the XmlReader that will be used to retrieve info.
        /// </summary>
        private XmlReader reader;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="xmlReader">The XmlReader that will be wrapped.</param>
        /// <param name="manager">The manager that this XmlReader belongs to.</param>
        public NamespaceMappingXmlReader(XmlReader xmlReader, SerializationContext manager)
        {
            if (xmlReader == null)
                throw new ArgumentNullException("xmlReader");
            if (manager == null)
                throw new ArgumentNullException("manager");

            this.manager = manager;
            // Uses default settings, so no schema validation is done.
            XmlReaderSettings settings = new XmlReaderSettings();

            this.reader = XmlReader.Create(xmlReader, settings);
        }


        /// <summary>
        /// Constructor for XmlReader to validate against a supplied schema.
        /// </summary>
        /// <param name="xmlReader">The XmlReader that will be wrapped.</param>
        /// <param name="manager">The manager that this XmlReader belongs to.</param>
        /// <param name="schemas">Schemas to validate during reading.</param>
        public NamespaceMappingXmlReader(XmlReader xmlReader, SerializationContext manager, XmlSchema[] schemas)
        {
            if (xmlReader == null)
                throw new ArgumentNullException("xmlReader");
            if (manager == null)
                throw new ArgumentNullException("manager");
            if (schemas == null)
                throw new ArgumentNullException("schema");
            // An empty array is rejected because validation with no schemas would have nothing to
            // check against.
            if (schemas.Length < 1)
                throw new ArgumentException("No schema specified.");

            this.manager = manager;
            XmlReaderSettings settings = CreateValidationSettings(schemas);

            this.reader = XmlReader.Create(xmlReader, settings);
        }

        /// <summary>
        /// Constructor for XmlReader to validate based on some specified settings.
        /// </summary>
        /// <param name="xmlReader">The XmlReader that will be wrapped.</param>
        /// <param name="manager">The manager that this XmlReader belongs to.</param>
        /// <param name="settings">The reader settings to apply.</param>
        public NamespaceMappingXmlReader(XmlReader xmlReader, SerializationContext manager, XmlReaderSettings settings)
        {
            if (xmlReader == null)
                throw new ArgumentNullException("xmlReader");
            if (manager == null)
                throw new ArgumentNullException("manager");

            this.manager = manager;
            this.reader = XmlReader.Create(xmlReader, settings);
        }

        /// <summary>
        /// The serialization context in which this reader was instantiated.
        /// </summary>
        public SerializationContext Manager
        {
            get { return manager; }
        }

        /// <summary>
        /// Creates the XmlReader's settings to validate on schemas present
        /// in a RDL.
        /// </summary>
        /// <param name="schemas">Schemas present in a RDL.</param>
        /// <returns>The reader settings with schema validation enabled.</returns>
        private XmlReaderSettings CreateValidationSettings(XmlSchema[] schemas)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            foreach (XmlSchema schema in schemas)
            {
                settings.Schemas.Add(schema);
            }
            settings.ValidationType = ValidationType.Schema;

            // Validation errors and warnings both go to OnValidation, which only inspects the
            // message and never throws. So a document that is not valid is still read through
            // without failing.
            settings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(OnValidation);

            return settings;
        }

        /// <summary>
        /// Reads a boolean. Used for elements whose types are
        /// xsd:boolean.
        /// </summary>
        /// <returns>Boolean value read from the element.</returns>
        public bool ReadBool()
        {
            // Lower-cases the text first, because XmlConvert accepts only "true", "false", "1" and
            // "0". With this step, "True" reads as true.
            return XmlConvert.ToBoolean(ReadString().ToLower());
        }

        private void OnValidation(object sender, ValidationEventArgs args)
        {
            if (args.Message != null)
            {
                int index = args.Message.IndexOf("http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
            }
        }

        #region IXmlLineInfo Members

        /// <summary>
        /// Gets the line position on which this object is located.
        /// </summary>
        public int LinePosition
        {
            get
            {
                // Returns -1 when the wrapped reader does not report line information.
                if (this.reader is IXmlLineInfo info)
                    return info.LinePosition;
                return -1;
            }
        }

        /// <summary>
        /// Gets the line number on which this object is located.
        /// </summary>
        public int LineNumber
        {
            get
            {
                if (this.reader is IXmlLineInfo info)
                    return info.LineNumber;
                return -1;
            }
        }

        #endregion

        #region XmlReader overrides

        public override string GetAttribute(string name)
        {
            return this.reader.GetAttribute(name);
        }

        public override string GetAttribute(string name, string namespaceURI)
        {
            return this.reader.GetAttribute(name, namespaceURI);
        }

        public override string GetAttribute(int i)
        {
            return this.reader.GetAttribute(i);
        }

        public override bool MoveToAttribute(string name)
        {
            return this.reader.MoveToAttribute(name);
        }

        public override bool MoveToAttribute(string name, string ns)
        {
            return this.reader.MoveToAttribute(name, ns);
        }

        public override bool MoveToFirstAttribute()
        {
            return this.reader.MoveToFirstAttribute();
        }

        public override bool MoveToNextAttribute()
        {
            return this.reader.MoveToNextAttribute();
        }

        public override bool MoveToElement()
        {
            return this.reader.MoveToElement();
        }

        public override bool ReadAttributeValue()
        {
            return this.reader.ReadAttributeValue();
        }

        public override bool Read()
        {
            return this.reader.Read();
        }

        public override void Close()
        {
            this.reader.Close();
        }

        public override string LookupNamespace(string prefix)
        {
            return this.reader.LookupNamespace(prefix);
        }

        public override void ResolveEntity()
        {
            this.reader.ResolveEntity();
        }

        public override System.Xml.XmlNodeType NodeType
        {
            get { return this.reader.NodeType; }
        }

        public override string LocalName
        {
            get { return this.reader.LocalName; }
        }

        /// <summary>
        /// This is the namespace mapping. Every namespace under the given prefix is reported as the
        /// context's namespace, so surrogates registered for that one URI also match documents
        /// written with other versions of it.
        /// </summary>
        public override string NamespaceURI
        {
            get
            {
                if (this.reader.NamespaceURI == manager.NamespaceUri ||
                    this.reader.NamespaceURI.StartsWith("http://cdn.grapecity.com/QuaveRen/reporting/"))
                    return manager.NamespaceUri;
                else
                    return this.reader.NamespaceURI;
            }
        }

        public override string Prefix
        {
            get { return this.reader.Prefix; }
        }

        public override bool HasValue
        {
            get
            {
                return this.reader.HasValue;
            }
        }

        public override string Value
        {
            get { return this.reader.Value; }
        }

        public override int Depth
        {
            get { return this.reader.Depth; }
        }

        public override string BaseURI
        {
            get { return this.reader.BaseURI; }
        }

        public override bool IsEmptyElement
        {
            get { return this.reader.IsEmptyElement; }
        }

        public override int AttributeCount
        {
            get { return this.reader.AttributeCount; }
        }

        public override bool EOF
        {
            get { return this.reader.EOF; }
        }

        public override System.Xml.ReadState ReadState
        {
            get { return this.reader.ReadState; ; }
        }

        public override System.Xml.XmlNameTable NameTable
        {
            get { return this.reader.NameTable; }
        }

        #endregion

        #region XmlTextReader members

        /// <summary>
        /// Returns whether this reader has line info or not.
        /// </summary>
        /// <returns>Whether this reader has line info or not.</returns>
        public bool HasLineInfo()
        {
            return this.reader is IXmlLineInfo info && info.HasLineInfo();
        }

        /// <summary>
        /// Moves the cursor to the given descendant of the current node,
        /// only if the current node is an element.
        /// </summary>
        /// <param name="name">XmlName of the descendant.</param>
        /// <returns>Whether the elemnt was found or not.</returns>
        public bool ReadToDescendant(string name)
        {
            // Name is compared to the qualified Name, prefix included, not to LocalName. An empty
            // element has no descendants, so false is returned at once.
            if ((this.reader.NodeType != XmlNodeType.Element) || this.IsEmptyElement)
            {
                return false;
            }
            int depth = this.reader.Depth;
            this.reader.Read();
            // Stops at the first node whose depth is not greater than the start depth. When the
            // name is not found, the reader is left on the closing tag of the starting element, or
            // on whatever follows it.
            while (depth < this.reader.Depth)
            {
                if ((this.reader.NodeType == XmlNodeType.Element) && name == this.reader.Name)
                    return true;
                this.reader.Read();
            }
            return false;
        }

        #endregion // XmlTextReader members

        #region IDisposable Members

        /// <summary>
        /// Closing the wrapped reader also closes the reader it wraps, because XmlReader.Create is
        /// called with the default CloseInput of false only on the stream level.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (reader != null)
                {
                    reader.Close();
                }
                GC.SuppressFinalize(this);
            }
        }
        #endregion
    } // class NamespaceMappingXmlReader
} // EOF
