/*
 * Exposes a document's built-in core and extended properties as typed members, each backed by an
 * XML node in the document's custom XML parts. Every public property carries a
 * BuiltInPropertyAttribute, and its getter and setter pass their own member name (through
 * CallerMemberName) to shared helpers that find that attribute by reflection. A read locates the
 * mapped node and keeps a cached DocumentProperty entry in the base collection in step with it,
 * dropping the entry when the node is absent. A write updates the cached entry first, then
 * creates, clears, rewrites or removes the node. The recursive Node2DocProp and DocPropToNode
 * methods convert vector, array and variant values between XML and DocumentProperty trees.
 */
namespace GrapeCity.Documents.Word
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Xml;

    /// <summary>
    /// Represents a collection of built-in document properties.
    /// </summary>
    public class BuiltInPropertyCollection : DocumentPropertyCollection
    {
        /// <summary>
        /// Describes where a property lives: an XPath to its node, the namespace declarations that
        /// XPath's prefixes need, the id of the store holding it, and an optional extra attribute.
        /// GetValueCore and SetPropertyValue read it from the calling member by name.
        /// </summary>
        internal class BuiltInPropertyAttribute : Attribute
        {
            /// <summary>
            /// Exposed as StoreId. It identifies which custom XML part FindMappedNode and
            /// CreateMappedNode search.
            /// </summary>
            private readonly string _partName;
            private readonly string _partXPath;
            /// <summary>
            /// A space-separated list of xmlns declarations, exposed as Namespaces, that binds the
            /// ns0/ns1/ns2 prefixes used in the XPath.
            /// </summary>
            private readonly string _rootPlusNs;
            /// <summary>
            /// Exposed as Condition. Only CreateMappedNode receives it, so it matters only when a
            /// missing node is created.
            /// </summary>
            private readonly string _attrPlusNs;

            /// <summary>
            /// The argument order (XPath, namespaces, store id, condition) differs from the field
            /// order, so keep attribute usages positional in that order.
            /// </summary>
            public BuiltInPropertyAttribute(string partXPath, string rootPlusNs, string partName, string attrPlusNs = null)
            {
                _partName = partName;
                _partXPath = partXPath;
                _rootPlusNs = rootPlusNs;
                _attrPlusNs = attrPlusNs;
            }

            public string XPath => _partXPath;
            public string Namespaces => _rootPlusNs;
            public string StoreId => _partName;
            public string Condition => _attrPlusNs;
        }

        /// <summary>
        /// Namespace of every value element that CreateNode builds, such as vector, array, variant
        /// and the scalar types.
        /// </summary>
        const string nsVTypes = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";
        /// <summary>
        /// The owner document. Its Document.CustomXmlParts is searched on every read and write, so
        /// nothing here is cached apart from the entries in the base collection.
        /// </summary>
        private DocumentBase _doc;

        internal BuiltInPropertyCollection(DocumentBase docBase)
        {
            _doc = docBase;
        }

        /// <summary>
        /// Gets or sets the name of the application that created the document.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:Application[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public string ApplicationName
        {
            // Extended-property getters pass the element name as xmlName; it is stored on the
            // cached entry only when that entry is first added.
            get => GetValue(string.Empty, "Application");
            set => SetPropertyValue(value, "Application");
        }
        /// <summary>
        /// Gets or sets the version of the application that was used to create the document.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:AppVersion[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public double? AplicationVersion
        {
            get => GetNullableValue<double>(0, "AppVersion");
            set => SetPropertyValue(value, "AppVersion");
        }
        /// <summary>
        /// Gets or sets the person who created the document.
        /// </summary>
        [BuiltInProperty("/ns0:coreProperties[1]/ns1:creator[1]", "xmlns:ns0='http://schemas.openxmlformats.org/package/2006/metadata/core-properties' xmlns:ns1='http://purl.org/dc/elements/1.1/'", "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}")]
        public string Author
        {
            // Core-property getters pass no xmlName, and CallerMemberName supplies "Author" as the
            // lookup key.
            get => GetValue(string.Empty);
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Gets or sets the category of the document.
        /// </summary>
        [BuiltInProperty("/ns0:coreProperties[1]/ns0:category[1]", "xmlns:ns0='http://schemas.openxmlformats.org/package/2006/metadata/core-properties'", "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}")]
        public string Category
        {
            get => GetValue(string.Empty);
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Gets or sets the number of characters in the document.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:Characters[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public int? Characters
        {
            get => GetNullableValue<int>(0, "Characters");
            set => SetPropertyValue(value, "Characters");
        }
        /// <summary>
        /// Gets or sets the number of characters in the document, including white space.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:CharactersWithSpaces[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public int? CharactersWithSpaces
        {
            get => GetNullableValue<int>(0, "CharactersWithSpaces");
            set => SetPropertyValue(value, "CharactersWithSpaces");
        }
        /// <summary>
        /// Gets or sets comments about the document.
        /// </summary>
        [BuiltInProperty("/ns0:coreProperties[1]/ns1:description[1]", "xmlns:ns0='http://schemas.openxmlformats.org/package/2006/metadata/core-properties' xmlns:ns1='http://purl.org/dc/elements/1.1/'", "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}")]
        public string Comments
        {
            get => GetValue(string.Empty);
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Gets or sets the name of the company or organization that the document is about.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:Company[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public string Company
        {
            get => GetValue(string.Empty, "Company");
            set => SetPropertyValue(value, "Company");
        }
        /// <summary>
        /// Gets or sets the date and time that the document was created.
        /// </summary>
        [BuiltInProperty("/ns0:coreProperties[1]/ns1:created[1]", "xmlns:ns0='http://schemas.openxmlformats.org/package/2006/metadata/core-properties' xmlns:ns1='http://purl.org/dc/terms/' xmlns:ns2='http://www.w3.org/2001/XMLSchema-instance'", "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}", "ns2:type='ns1:W3CDTF'")]
        public DateTime? CreatedTime
        {
            // The created and modified properties carry the extra type attribute in their
            // BuiltInProperty, so a node created by a setter gets that attribute through
            // CreateMappedNode.
            get => GetNullableValue<DateTime>(DateTime.MinValue);
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Gets or sets the digital signature that was placed on the document by using Microsoft Office 2007.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:DigSig[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public byte[] DigitalSignature
        {
            // The default only matters when the cached entry is first created. Being a byte[], it
            // makes AddProperty pick the Blob format.
            get => GetValue<byte[]>(new byte[0], "DigSig");
            set => SetPropertyValue(value, "DigSig");
        }
        /// <summary>
        /// Gets or sets the group of linked properties in the document.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:HeadingPairs[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public object[] HeadingPairs
        {
            // Read through GetValueCore's special branch, which parses the node's first child as a
            // whole vector instead of copying text.
            get => GetValue<object[]>(new object[0], "HeadingPairs");
            set => SetPropertyValue(value, "HeadingPairs");
        }
        /// <summary>
        /// Gets or sets the URL of the document asset from which the document was created.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:HyperlinkBase[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public string HyperlinkBase
        {
            get => GetValue(string.Empty, "HyperlinkBase");
            set => SetPropertyValue(value, "HyperlinkBase");
        }
        /// <summary>
        /// Gets or sets the list of hyperlinks in the document.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:HLinks[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public string[] HyperlinkList
        {
            get
            {
                // The empty default is passed as object[], so if a read creates the entry,
                // AddProperty gives it a variant vector format. If the setter (a string[]) creates
                // it first, the entry is an Lpstr vector instead.
                string[] src = new string[] { };
                var v = GetValue<object[]>(src, "HLinks");
                // Each item of the parsed vector must be a string, or Cast throws. A missing node
                // yields null rather than an empty array.
                return v?.Cast<string>().ToArray();
            }
            set => SetPropertyValue(value, "HLinks");
        }
        /// <summary>
        /// Gets or sets whether the content of the document was changed before it was saved.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:HyperlinksChanged[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public bool? HyperlinksChanged
        {
            // The bool defaults only shape the cached entry when it is added. A missing node still
            // reads as null, never false.
            get => GetNullableValue<bool>(false, "HyperlinksChanged");
            set => SetPropertyValue(value, "HyperlinksChanged");
        }
        /// <summary>
        /// Gets or sets the string that uniquely identifies the document.
        /// </summary>
        [BuiltInProperty("/ns0:coreProperties[1]/ns1:identifier[1]", "xmlns:ns0='http://schemas.openxmlformats.org/package/2006/metadata/core-properties' xmlns:ns1='http://purl.org/dc/elements/1.1/'", "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}")]
        public string Identifier
        {
            get => GetValue(string.Empty);
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Gets or sets keywords associated with the document.
        /// </summary>
        [BuiltInProperty("/ns0:coreProperties[1]/ns0:keywords[1]", "xmlns:ns0='http://schemas.openxmlformats.org/package/2006/metadata/core-properties'", "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}")]
        public string Keywords
        {
            get => GetValue(string.Empty);
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Gets or sets the language of document content.
        /// </summary>
        [BuiltInProperty("/ns0:coreProperties[1]/ns1:language[1]", "xmlns:ns0='http://schemas.openxmlformats.org/package/2006/metadata/core-properties' xmlns:ns1='http://purl.org/dc/elements/1.1/'", "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}")]
        public string Language
        {
            get => GetValue(string.Empty);
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Gets or sets the date and time that the document was last printed.
        /// </summary>
        [BuiltInProperty("/ns0:coreProperties[1]/ns0:lastPrinted[1]", "xmlns:ns0='http://schemas.openxmlformats.org/package/2006/metadata/core-properties'", "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}")]
        public DateTime? LastPrinted
        {
            // Date properties read through the cached entry's InnerText, which GetValueCore
            // refreshes from the node text whenever they differ.
            get => GetNullableValue<DateTime>(DateTime.MinValue);
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Gets or sets the user who most recently saved the document.
        /// </summary>
        [BuiltInProperty("/ns0:coreProperties[1]/ns0:lastModifiedBy[1]", "xmlns:ns0='http://schemas.openxmlformats.org/package/2006/metadata/core-properties'", "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}")]
        public string LastSavedBy
        {
            get => GetValue(string.Empty);
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Gets or sets the date and time that the document was last saved.
        /// </summary>
        [BuiltInProperty("/ns0:coreProperties[1]/ns1:modified[1]", "xmlns:ns0='http://schemas.openxmlformats.org/package/2006/metadata/core-properties' xmlns:ns1='http://purl.org/dc/terms/' xmlns:ns2='http://www.w3.org/2001/XMLSchema-instance'", "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}", "ns2:type='ns1:W3CDTF'")]
        public DateTime? LastSavedTime
        {
            get => GetNullableValue<DateTime>(DateTime.MinValue);
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Gets or sets the number of lines in the document.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:Lines[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public int? Lines
        {
            get => GetNullableValue<int>(0, "Lines");
            set => SetPropertyValue(value, "Lines");
        }
        /// <summary>
        /// Gets or sets whether the link properties in the document are up-to-date.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:LinksUpToDate[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public bool? LinksUpToDate
        {
            get => GetNullableValue<bool>(false, "LinksUpToDate");
            set => SetPropertyValue(value, "LinksUpToDate");
        }
        /// <summary>
        /// Gets or sets the name of the manager associated with the document.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:Manager[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public string Manager
        {
            get => GetValue(string.Empty, "Manager");
            set => SetPropertyValue(value, "Manager");
        }
        /// <summary>
        /// Gets or sets the number of pages contained in the document.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:Pages[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public int? Pages
        {
            get => GetNullableValue<int>(0, "Pages");
            set => SetPropertyValue(value, "Pages");
        }
        /// <summary>
        /// Gets or sets the number of paragraphs contained in the document.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:Paragraphs[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public int? Paragraphs
        {
            get => GetNullableValue<int>(0, "Paragraphs");
            set => SetPropertyValue(value, "Paragraphs");
        }
        /// <summary>
        /// Gets or sets the document revision number.
        /// </summary>
        [BuiltInProperty("/ns0:coreProperties[1]/ns0:revision[1]", "xmlns:ns0='http://schemas.openxmlformats.org/package/2006/metadata/core-properties'", "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}")]
        public int? RevisionNumber
        {
            // Core properties use the member name itself, e.g. "RevisionNumber", as the key into
            // the base collection.
            get => GetNullableValue<int>(0);
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Gets or sets a value indicating whether a password is needed to read or modify a document.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:DocSecurity[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public DocumentSecurity? Security
        {
            get
            {
                // DocSecurity is stored and cached as an int (Int32 format), so the getter
                // converts the number to the enum afterwards. A stored 0 becomes
                // (DocumentSecurity)0, not null.
                var v = GetNullableValue<int>(0, "DocSecurity");
                if (v == null)
                    return null;
                else
                    return (DocumentSecurity)v;
            }
            // The enum is turned into int? before storing, so AddProperty chooses Int32 rather
            // than falling back to Lpwstr. A null value removes the node.
            set => SetPropertyValue(value == null ? (int?)null : (int)value, "DocSecurity");
        }
        /// <summary>
        /// Gets or sets whether the document is included in a document library.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:SharedDoc[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public bool? SharedDocument
        {
            get => GetNullableValue<bool>(false, "SharedDoc");
            set => SetPropertyValue(value, "SharedDoc");
        }
        /// <summary>
        /// Gets or sets the status of the document.
        /// </summary>
        [BuiltInProperty("/ns0:coreProperties[1]/ns0:contentStatus[1]", "xmlns:ns0='http://schemas.openxmlformats.org/package/2006/metadata/core-properties'", "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}")]
        public string Status
        {
            get => GetValue(string.Empty);
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Gets or sets the subject of the document.
        /// </summary>
        [BuiltInProperty("/ns0:coreProperties[1]/ns1:subject[1]", "xmlns:ns0='http://schemas.openxmlformats.org/package/2006/metadata/core-properties' xmlns:ns1='http://purl.org/dc/elements/1.1/'", "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}")]
        public string Subject
        {
            get => GetValue(string.Empty);
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Gets or sets which template was used to create the document.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:Template[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public string Template
        {
            get => GetValue(string.Empty, "Template");
            set => SetPropertyValue(value, "Template");
        }
        /// <summary>
        /// Gets or sets the title of the document.
        /// </summary>
        [BuiltInProperty("/ns0:coreProperties[1]/ns1:title[1]", "xmlns:ns0='http://schemas.openxmlformats.org/package/2006/metadata/core-properties' xmlns:ns1='http://purl.org/dc/elements/1.1/'", "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}")]
        public string Title
        {
            get => GetValue(string.Empty);
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Gets or sets whether the document has a thumbnail attached to it.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:ScaleCrop[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public bool? Thumbnail
        {
            get => GetNullableValue<bool>(false, "ScaleCrop");
            set => SetPropertyValue(value, "ScaleCrop");
        }
        /// <summary>
        /// Gets or sets the names of document parts, which is structured by Document Title, Named Headings, and Named Ranges.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:TitlesOfParts[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public string[] TitlesOfParts
        {
            get
            {
                string[] src = new string[] { };
                // Same scheme as HyperlinkList: the node's first child is parsed as a vector and
                // each item cast to string.
                var v = GetValue<object[]>(src, "TitlesOfParts");
                return v?.Cast<string>().ToArray();
            }
            set => SetPropertyValue(value, "TitlesOfParts");
        }
        /// <summary>
        /// Gets or sets the amount of time that has been spent editing the document.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:TotalTime[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public int? TotalEditingTime
        {
            get => GetNullableValue<int>(0, "TotalTime");
            set => SetPropertyValue(value, "TotalTime");
        }
        /// <summary>
        /// Gets or sets the version of the document.
        /// </summary>
        [BuiltInProperty("/ns0:coreProperties[1]/ns0:version[1]", "xmlns:ns0='http://schemas.openxmlformats.org/package/2006/metadata/core-properties'", "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}")]
        public string Version
        {
            get => GetValue(string.Empty);
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Gets or sets the number of words contained in the document.
        /// </summary>
        [BuiltInProperty("/ns0:Properties[1]/ns0:Words[1]", "xmlns:ns0='http://schemas.openxmlformats.org/officeDocument/2006/extended-properties'", "{6668398D-A668-4E3E-A5EB-62B293D839F1}")]
        public int? Words
        {
            get => GetNullableValue<int>(0);
            set => SetPropertyValue(value, "Words");
        }

        /// <summary>
        /// Gets a value-type property. The default is typed T?, so GetValueCore sees
        /// Nullable&lt;T&gt; and AddProperty maps e.g. int? to Int32. A missing node gives null;
        /// otherwise the cached Value is unboxed to T, which throws if it holds another type.
        /// </summary>
        T? GetNullableValue<T>(T? defaultValue, string xmlName = default, [CallerMemberName] string name = "") where T : struct
        {
            var p = GetValueCore(name, defaultValue, xmlName);
            if (p == null)
                return null;
            else
                return (T)p.Value;
        }

        /// <summary>
        /// Reference-type counterpart of GetNullableValue. The default is only used to choose the
        /// format when the cached entry is first added.
        /// </summary>
        T GetValue<T>(T defaultValue, string xmlName = default, [CallerMemberName] string name = "") where T : class
        {
            var p = GetValueCore(name, defaultValue, xmlName);
            if (p == null)
                return null;
            else
                return (T)p.Value;
        }

        /// <summary>
        /// Reflection takes the first member with this name and its attribute, so each calling
        /// member must be a public member carrying BuiltInPropertyAttribute or this throws.
        /// </summary>
        DocumentProperty GetValueCore<T>(string name, T defaultValue, string xmlName = default)
        {
            BuiltInPropertyAttribute attr = GetType().GetMember(name)[0].GetCustomAttribute<BuiltInPropertyAttribute>(false);
            // The node is looked up on every call, so changes made directly to the custom XML
            // parts are picked up on the next read.
            XmlNode node = XmlMapping.FindMappedNode(attr.XPath, attr.Namespaces, attr.StoreId, _doc.Document.CustomXmlParts);
            // With no node, the property counts as unset. Any stale cached entry is removed so
            // Contains stays in step with the XML.
            if (node == null)
            {
                if (Contains(name))
                    RemoveProperty(this[name]);
                return null;
            }
            if (!Contains(name))
                AddProperty(name, defaultValue, xmlName);
            DocumentProperty p = (DocumentProperty)this[name];
            // The cached text is compared with the node's markup. When they differ, the entry is
            // refreshed from the node.
            if (p.InnerText != node.InnerXml)
            {
                // Collection-valued properties hold a child element such as a vector, so their
                // value is rebuilt by parsing that element rather than by copying text.
                if (name == "HeadingPairs" || name == "HyperlinkList" || name == "TitlesOfParts")
                {
                    p.Value = Node2DocProp(node.FirstChild).Value;
                }
                else
                {
                    // Scalars are refreshed from plain text, and the DocumentProperty is left to
                    // parse it into its own format.
                    p.InnerText = node.InnerText;
                }
            }
            return p;
        }

        /// <summary>
        /// Recursively turns one value element into a DocumentProperty. isTypePropOfVariant marks
        /// values that sat inside a variant wrapper, so that DocPropToNode can recreate that
        /// wrapper on write.
        /// </summary>
        DocumentProperty Node2DocProp(XmlNode node, bool isTypePropOfVariant = false)
        {
            if (node == null)
                return null;
            // A variant element is only a wrapper. Its first child carries the real value and is
            // flagged as a variant member.
            if (node.LocalName == "variant")
            {
                return Node2DocProp(node.FirstChild, true);
            }
            PropertyFormat format = DocumentProperty.LocalName2Format(node.LocalName);

            switch (format)
            {
                case PropertyFormat.Array:
                    return Node2DocPropForArray(node, isTypePropOfVariant);

                case PropertyFormat.Vector:
                    return Node2DocPropForVector(node, isTypePropOfVariant);

                case PropertyFormat.Empty:
                    // Empty and Null elements have no text. Empty maps to an empty string and Null
                    // maps to a null value.
                    return new DocumentProperty(string.Empty, format, isTypePropOfVariant);

                case PropertyFormat.Null:
                    return new DocumentProperty(null, format, isTypePropOfVariant);

                // A VStream keeps its optional version attribute so that DocPropToNode can write
                // it back.
                case PropertyFormat.VStream:
                    DocumentProperty p = new DocumentProperty(node.InnerText, format, isTypePropOfVariant);
                    var element = node as XmlElement;
                    if (element.HasAttribute("version"))
                    {
                        p.VersionOfVStream = element.HasAttribute("version") ? element.GetAttribute("version") : null;
                    }
                    return p;

                default:
                    return new DocumentProperty(node.InnerText, format, isTypePropOfVariant);
            }
        }

        /// <summary>
        /// The index passed to itemAtIndex is not used. Each call takes the next sibling element,
        /// so items land in the order DocumentProperty.ToArray invokes the callback. Once the
        /// children run out, undefined DocumentProperty instances fill the remaining slots.
        /// </summary>
        DocumentProperty Node2DocPropForArray(XmlNode node, bool isTypePropOfVariant = false)
        {
            XmlNode firstItemNode = node.FirstChild;
            Func<int[], DocumentProperty> itemAtIndex = (index) =>
            {
                if (firstItemNode == null)
                    return new DocumentProperty();
                DocumentProperty p = Node2DocProp(firstItemNode);
                firstItemNode = firstItemNode.NextSibling;
                return p;
            };

            var element = node as XmlElement;
            // baseType names the item format, and "variant" marks items that are wrapped in
            // variant elements.
            string typeName = element.GetAttribute("baseType");
            PropertyFormat typeFormat = DocumentProperty.LocalName2Format(typeName);
            DocumentProperty array = new DocumentProperty(PropertyFormat.Array, isTypePropOfVariant, typeFormat, typeName == "variant");
            // Bounds are comma-separated, one value per dimension, parsed with the invariant
            // culture. For example, lBound="0,0" uBound="1,2" gives [0,0] and [1,2]. GetAttribute
            // returns an empty string for a missing attribute, which int.Parse rejects, so both
            // attributes must be present.
            var lBound = element.GetAttribute("lBound").Split(',').Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            var uBound = element.GetAttribute("uBound").Split(',').Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            array.Array = DocumentProperty.ToArray(lBound, uBound, itemAtIndex);
            return array;
        }

        /// <summary>
        /// Builds a one-dimensional vector with one item per child node, in document order, each
        /// converted through Node2DocProp.
        /// </summary>
        DocumentProperty Node2DocPropForVector(XmlNode node, bool isTypePropOfVariant = false)
        {
            var element = node as XmlElement;
            var typeName = element.GetAttribute("baseType");
            bool typeNameIsVariant = typeName == "variant";
            // For a variant vector the item format is set to Null and the variant flag carries the
            // type, which matches the object[] case in AddProperty.
            PropertyFormat typeFormat = typeNameIsVariant ? PropertyFormat.Null : DocumentProperty.LocalName2Format(typeName);
            DocumentProperty vector = new DocumentProperty(PropertyFormat.Vector, isTypePropOfVariant, typeFormat, typeNameIsVariant);
            var items = new List<DocumentProperty>();
            foreach (XmlNode itemNode in node.ChildNodes)
            {
                items.Add(Node2DocProp(itemNode));
            }
            vector.Array = items.ToArray();
            return vector;
        }

        /// <summary>
        /// Sets the value of a document property.
        /// </summary>
        /// <typeparam name="T">
        /// The value type.
        /// </typeparam>
        /// <param name="value">
        /// The value of the property.
        /// </param>
        /// <param name="xmlName">
        /// Optional arguments.
        /// </param>
        /// <param name="name">
        /// The name of a property.
        /// </param>
        protected void SetPropertyValue<T>(T value, string xmlName = null, [CallerMemberName] string name = "")
        {
            DocumentProperty dp = null;
            // The cached entry is updated before the XML, so it reflects the new value even when
            // the method returns early because no node exists.
            if (!Contains(name))
            {
                dp = AddProperty(name, value, xmlName);
            }
            else
            {
                dp = (DocumentProperty)this[name];
                dp.Value = value;
            }

            BuiltInPropertyAttribute attr = GetType().GetMember(name)[0].GetCustomAttribute<BuiltInPropertyAttribute>(false);
            XmlNode node = XmlMapping.FindMappedNode(attr.XPath, attr.Namespaces, attr.StoreId, _doc.Document.CustomXmlParts);
            // A node is created only for a non-null value. Setting null on an absent node changes
            // nothing in the XML.
            if (node == null && value != null)
                node = XmlMapping.CreateMappedNode(attr.XPath, attr.Namespaces, attr.StoreId, _doc.Document.CustomXmlParts, attr.Condition);
            if (node == null)
                return;
            if (value == null)
            {
                // Null means the property is removed: the node is detached from its parent, while
                // the cached entry keeps the null value.
                node.ParentNode.RemoveChild(node);
                return;
            }
            // Old content is cleared first, because DocPropToNode appends child elements and would
            // otherwise add to the existing ones.
            node.InnerXml = string.Empty;

            switch (name)
            {
                // These values are structured, so they are written as vt elements (a vector, array
                // or blob) under the node rather than as text.
                case "HeadingPairs":
                case "HyperlinkList":
                case "TitlesOfParts":
                case "DigitalSignature":
                    DocPropToNode(node, dp);
                    break;

                case "CreatedTime":
                case "LastSavedTime":
                case "LastPrinted":
                    // Dates are written through DocumentProperty's UTC string conversion, not
                    // through the entry's InnerText.
                    node.InnerText = DocumentProperty.ToLPWStringUtcString(dp.Value);
                    break;

                case "AplicationVersion":
                    // Written with exactly four decimals in the invariant culture, so 16 becomes
                    // "16.0000" whatever the current culture is.
                    node.InnerText = ((double)dp.Value).ToString("0.0000", CultureInfo.InvariantCulture);
                    break;

                default:
                    node.InnerText = dp.InnerText;
                    break;
            }
        }

        /// <summary>
        /// Creates the cached entry, fixing its format from the static type T. Later writes only
        /// change Value, so whichever of the getter or setter adds the entry first decides its
        /// format.
        /// </summary>
        DocumentProperty AddProperty<T>(string name, T value, string xmlName = default)
        {
            DocumentProperty dp = null;
            if (typeof(T) == typeof(string[]))
            {
                // string[] becomes a vector of Lpstr items without the variant flag.
                dp = base.AddProperty(new DocumentProperty(name, value as Array, PropertyFormat.Vector, false, PropertyFormat.Lpstr, false));
            }
            else if (typeof(T) == typeof(object[]))
            {
                // object[] becomes a vector whose items are variants: the item format is Null and
                // the variant flag is true.
                dp = base.AddProperty(new DocumentProperty(name, value as Array, PropertyFormat.Vector, false, PropertyFormat.Null, true));
            }
            else
            {
                Type typeV = typeof(T);
                // Any type not matched below, string included, falls back to Lpwstr.
                var typeF = PropertyFormat.Lpwstr;

                if (typeV == typeof(bool?))
                    typeF = PropertyFormat.Bool;
                else if (typeV == typeof(int?))
                    typeF = PropertyFormat.Int32;
                else if (typeV == typeof(DateTime?))
                    typeF = PropertyFormat.Date;
                else if (typeV == typeof(byte[]))
                    typeF = PropertyFormat.Blob;
                else if (typeV == typeof(double?))
                    typeF = PropertyFormat.Double;

                dp = base.AddProperty(new DocumentProperty(name, value, typeF));
            }
            // The xml name is recorded only here, so an entry added without one keeps a null
            // XmlName.
            dp.XmlName = xmlName;
            return dp;
        }

        /// <summary>
        /// Appends the XML form of dp under parentNode and returns the new element, or null when
        /// nothing is written. createVariantSubnode is false only on the inner call, so a value is
        /// wrapped in at most one variant element.
        /// </summary>
        XmlNode DocPropToNode(XmlNode parentNode, DocumentProperty dp, bool createVariantSubnode = true)
        {
            // An undefined property, for example an array slot with no item, produces no element
            // at all.
            if (dp.IsUndefined)
            {
                return null;
            }
            var vPrefix = parentNode.OwnerDocument.DocumentElement.GetPrefixOfNamespace(nsVTypes);
            if (createVariantSubnode && dp.IsTypePropOfVariant)
            {
                XmlNode variantNode = CreateNode(parentNode, "variant", null);
                DocPropToNode(variantNode, dp, false);
                return variantNode;
            }
            switch (dp.Format)
            {
                case PropertyFormat.Empty:
                case PropertyFormat.Null:
                    return CreateNode(parentNode, dp.Format);
                case PropertyFormat.Array:
                    // Arrays and vectors build their container element and then recurse into each
                    // item.
                    return SubNodesForArray(parentNode, dp);
                case PropertyFormat.Vector:
                    return SubNodesForVector(parentNode, dp);
                case PropertyFormat.VStream:
                    var newNode = CreateNode(parentNode, dp.Format, dp.InnerText) as XmlElement;
                    if (dp.VersionOfVStream != null)
                        newNode.SetAttribute("version", dp.VersionOfVStream);
                    return newNode;
                default:
                    return CreateNode(parentNode, dp.Format, dp.InnerText);
            }
        }

        /// <summary>
        /// Writes a possibly multi-dimensional array as an array element whose bounds hold one
        /// comma-separated value per dimension. A 2x3 zero-based array gives lBound "0,0" and
        /// uBound "1,2".
        /// </summary>
        XmlNode SubNodesForArray(XmlNode parentNode, DocumentProperty dp)
        {
            var array = dp.Array;
            if (array == null)
            {
                return null;
            }
            int[] lBound = new int[array.Rank];
            int[] uBound = new int[array.Rank];
            for (int i = 0; i < array.Rank; i++)
            {
                lBound[i] = array.GetLowerBound(i);
                uBound[i] = array.GetUpperBound(i);
            }
            XmlElement newNode = CreateNode(parentNode, "array", null) as XmlElement;
            // Each callback turns the item at the given index into a child of newNode. ToArray is
            // called only for these side effects, and its result is discarded.
            Func<int[], XmlNode> setItem = (index) =>
            {
                return DocPropToNode(newNode, (DocumentProperty)array.GetValue(index));
            };
            newNode.SetAttribute("lBound", string.Join(",", lBound));
            newNode.SetAttribute("uBound", string.Join(",", uBound));
            // Variant arrays name "variant" as the base type; the others use the local name of
            // their item format.
            newNode.SetAttribute("baseType", dp.IsTypeOfVariant ? "variant" : DocumentProperty.GetLocalName(dp.TypeFormat));
            DocumentProperty.ToArray(lBound, uBound, setItem);
            return newNode;
        }

        XmlNode SubNodesForVector(XmlNode parentNode, DocumentProperty dp)
        {
            var array = dp.Array;
            if (array == null)
            {
                return null;
            }
            // A vector element has only one dimension, so a multi-rank value is written as an
            // array element instead.
            if (array.Rank > 1)
            {
                return SubNodesForArray(parentNode, dp);
            }
            XmlElement vectorNode = CreateNode(parentNode, dp.Format, null) as XmlElement;
            // The size attribute is the total item count, e.g. "3" for three items. Each item is
            // then appended in order.
            vectorNode.SetAttribute("size", array.Length.ToString(CultureInfo.InvariantCulture));
            vectorNode.SetAttribute("baseType", dp.IsTypeOfVariant ? "variant" : DocumentProperty.GetLocalName(dp.TypeFormat));
            foreach (DocumentProperty item in dp.Array)
            {
                DocPropToNode(vectorNode, item);
            }
            return vectorNode;
        }

        XmlNode CreateNode(XmlNode parentNode, PropertyFormat format, string innerText = default)
        {
            return CreateNode(parentNode, DocumentProperty.GetLocalName(format), innerText);
        }

        /// <summary>
        /// Builds an element in the vt namespace, reusing whatever prefix the document element
        /// binds to that namespace, and appends it as the last child of parentNode. A null
        /// innerText leaves the element empty.
        /// </summary>
        XmlNode CreateNode(XmlNode parentNode, string localName, string innerText = default)
        {

            var doc = parentNode.OwnerDocument;
            string nsPrefix = doc.DocumentElement.GetPrefixOfNamespace(nsVTypes);
            var newNode = doc.CreateElement(nsPrefix, localName, nsVTypes);
            if (innerText != null)
                newNode.InnerText = innerText;
            return parentNode.AppendChild(newNode);
        }
    }
}
