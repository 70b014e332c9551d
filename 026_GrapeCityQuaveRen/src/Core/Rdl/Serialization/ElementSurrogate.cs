/*
 * Provides a generic base for serializers that read and write one report model type T as an XML
 * element. The sealed read entry creates a new T and hands the reader to the subclass's
 * ReadContent, and the sealed write entry checks the object's type before handing it to
 * WriteContent; each is bracketed by verbose messages to Manager. Subclasses build their content
 * from shared helpers: ReadElement drives a loop over child elements up to the matching end tag,
 * and ReadItem, ReadChildElements, ReadItemProperties, ReadProperties and ReadCollectionElements
 * are layered on it. WriteElement, WriteCollectionItems, WriteAttribute and WriteValueElement emit
 * the matching XML, and values are formatted and parsed with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Services;
using GrapeCity.Enterprise.Data.Drawing;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.RdlEngine;
using GrapeCity.Enterprise.Data.RdlSerializer.Serializer;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;
using Color = GrapeCity.Enterprise.Data.Drawing.Color;
using Line = GrapeCity.QuaveRen.PageReportModel.Line;
using MapViewport = GrapeCity.QuaveRen.PageReportModel.MapViewport;
using Point = GrapeCity.Enterprise.Data.Drawing.Point;
using Rectangle = GrapeCity.Enterprise.Data.Drawing.Rectangle;
using Size = GrapeCity.Enterprise.Data.Drawing.Size;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// T needs a parameterless constructor because every read starts from a freshly constructed T
    /// that ReadContent then fills in place.
    /// </summary>
    abstract class ElementSurrogate<T> : ReportObjectSerializer where T : new()
    {
        /// <summary>
        /// Returns the name passed to the constructor, which also appears in the verbose Begin/End
        /// messages.
        /// </summary>
        public override string ElementName => elementName;
        public virtual string ElementPrefix => null;
        /// <summary>
        /// ElementNamespace defaults to the base class's NamespaceURI and ElementPrefix to null;
        /// subclasses override them to place the element elsewhere.
        /// </summary>
        public virtual string ElementNamespace => NamespaceURI;
        public override Type ObjectType => typeof (T);
        /// <summary>
        /// Expects the reader on the element's start tag; the End message is registered through the
        /// finally block even when ReadContent throws.
        /// </summary>
        protected sealed override object __n7251274eafa01bbf49e54d46(ReportXmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof (reader));
            }
            Manager.RegisterVerbose("Begin {0} Surrogate OnRead", ElementName);
            try
            {
                var reportObject = new T();
                ReadContent(reader, reportObject);
                return reportObject;
            }
            finally
            {
                Manager.RegisterVerbose("End {0} Surrogate OnRead", ElementName);
            }
        }
        protected sealed override void WriteObject(object reportObject, XmlWriter writer)
        {
            if (reportObject == null)
            {
                throw new ArgumentNullException(nameof (reportObject));
            }
            if (writer == null)
            {
                throw new ArgumentNullException(nameof (writer));
            }
            // The check uses typeof(T), so instances of types derived from T also pass, and the
            // cast to T below cannot fail for any object that gets this far.
            if (!ObjectType.IsInstanceOfType(reportObject))
            {
                throw new ArgumentException("The element is not an instance of proper type.", nameof (reportObject));
            }
            Manager.RegisterVerbose("Begin {0} Surrogate OnWrite", ElementName);
            try
            {
                WriteContent(writer, (T) reportObject);
            }
            finally
            {
                Manager.RegisterVerbose("End {0} Surrogate OnWrite", ElementName);
            }
        }

        /// <summary>
        /// The reader must sit on the start tag of the element named by name. An empty element such
        /// as &lt;X/&gt; has no end tag to search for, so it returns at once. The handler returns
        /// true when it has consumed the current child; returning false leads to a warning and a
        /// skip.
        /// </summary>
        protected void ReadElement(XmlReader reader, XName name, Func<bool> readNodeHandler)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof (reader));
            }
            if (readNodeHandler == null)
            {
                throw new ArgumentNullException(nameof (readNodeHandler));
            }
            if (reader.IsEmptyElement) return;
            var skipped = false;
            // Only element and matching end-tag nodes are acted on; text, whitespace and comments
            // fall through the switch, and the loop also ends if Read reaches the end of input.
            while (skipped || reader.Read())
            {
                skipped = false;
                switch (reader.NodeType)
                {
                    // The match uses the local name only, so the namespace of the end tag is not
                    // compared.
                    case XmlNodeType.EndElement when reader.LocalName == name.LocalName:
                        // Search for end of provided element
                        return;
                    case XmlNodeType.Element:
                        if (readNodeHandler())
                            continue;
                        // An unhandled child logs a warning, skips that child and goes on with
                        // the later siblings.
                        Manager.RegisterWarning("Unexpected node for {0}: {1},", name, reader.LocalName);
                        // Skip moves past the child's subtree onto the next node, which is
                        // handled without another Read.
                        reader.Skip();
                        skipped = true;
                        continue;
                }
            }
        }

        /// <summary>
        /// Works like ReadElement but takes the end marker from the reader's current start tag and
        /// passes the item and this surrogate to the handler, returning the same item so callers
        /// can build and read in one expression.
        /// </summary>
        internal T_0 ReadItem<T_0>(ReportXmlReader reader, T_0 item,
            Func<T_0, ReportXmlReader, ElementSurrogate<T>, bool> readNodeHandler, Action<T_0, ReportXmlReader> readAttributes = null)
        {
            if (reader == null) throw new ArgumentNullException(nameof (reader));
            if (readNodeHandler == null) throw new ArgumentNullException(nameof (readNodeHandler));

            // Attributes are read before any Read call because the attributes belong to the start
            // tag and are no longer reachable once the reader moves on.
            if (reader.HasAttributes && readAttributes != null)
                readAttributes(item, reader);

            // Empty
            if (reader.IsEmptyElement)
                return item;

            // Captured before the loop, since reader.LocalName changes as the reader walks into
            // the children.
            var itemName = reader.LocalName;
            var skipped = false;
            while (skipped || reader.Read())
            {
                skipped = false;
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == itemName)
                    break;

                // As in ReadElement, an unhandled child here is skipped and reading goes on with
                // the next sibling.
                if (reader.NodeType == XmlNodeType.Element
                    && !readNodeHandler(item, reader, this))
                {
                    Manager.RegisterWarning("Unexpected node for {0}: {1},", reader.Name, reader.LocalName);
                    reader.Skip();
                    skipped = true;
                    continue;
                }
            }

            return item;
        }

        /// <summary>
        /// Wraps the handler so that every child counts as handled; ReadElement therefore never
        /// warns or skips here, and a child the handler leaves unread is not skipped, so the loop
        /// reads on into its content and offers its nested elements to the same handler.
        /// </summary>
        protected void ReadChildElements(XmlReader reader, XName name, System.Action readNodeHandler)
        {
            ReadElement(reader, name, () =>
            {
                readNodeHandler();
                return true;
            });
        }

        /// <summary>
        /// Reads attributes while still on the start tag, then dispatches each child to a handler
        /// keyed by name. For a child &lt;Top&gt; in namespace N the lookup tries {N}Top first,
        /// then Top with no namespace; a child matching neither key is passed over.
        /// </summary>
        protected T_0 ReadItemProperties<T_0>(T_0 item, ReportXmlReader reader, XName name,
            Dictionary<XName, Action<T_0, ReportXmlReader, ElementSurrogate<T>>> readNodeHandlers, Action<T_0, ReportXmlReader> readAttributes = null)
        {
            if (reader.AttributeCount > 0 && readAttributes != null)
                readAttributes(item, reader);

            ReadChildElements(reader, name, () =>
            {
                Action<T_0, ReportXmlReader, ElementSurrogate<T>> handler;

                // The second lookup uses the implicit string-to-XName conversion, which yields a
                // name without a namespace, so handlers registered by bare local name act as a
                // fallback.
                if (readNodeHandlers.TryGetValue(XNamespace.Get(reader.NamespaceURI).GetName(reader.LocalName), out handler))
                    handler(item, reader, this);
                else if (readNodeHandlers.TryGetValue(reader.LocalName, out handler))
                    handler(item, reader, this);
            });

            return item;
        }

        /// <summary>
        /// Same two-step lookup as ReadItemProperties, for handlers that take no arguments and work
        /// on state they close over.
        /// </summary>
        protected void ReadProperties(XmlReader reader, XName name, Dictionary<XName, System.Action> readNodeHandlers)
        {
            ReadChildElements(reader, name, () =>
            {
                System.Action handler;

                if (readNodeHandlers.TryGetValue(XNamespace.Get(reader.NamespaceURI).GetName(reader.LocalName), out handler))
                    handler();
                else if (readNodeHandlers.TryGetValue(reader.LocalName, out handler))
                    handler();
            });
        }

        /// <summary>
        /// Picks one of three start-tag forms: prefix, local name and namespace when a prefix is
        /// given; a bare local name when the namespace is empty; otherwise local name with
        /// namespace. The end tag is written after the handler, so the handler writes attributes
        /// and children inside the element.
        /// </summary>
        protected void WriteElement<T_0>(XmlWriter writer, string prefix, XName name, T_0 item,
            Action<T_0> writeNodeHanlder)
        {
            if (writer == null) throw new ArgumentNullException(nameof (writer));
            if (writeNodeHanlder == null) throw new ArgumentNullException(nameof (writeNodeHanlder));

            if (String.IsNullOrEmpty(prefix))
                if (String.IsNullOrEmpty(name.NamespaceName))
                    writer.WriteStartElement(name.LocalName);
                else
                    writer.WriteStartElement(name.LocalName, name.NamespaceName);
            else
                writer.WriteStartElement(prefix, name.LocalName, name.NamespaceName);

            writeNodeHanlder(item);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Same as WriteElement without a prefix option, and the handler also receives the writer
        /// and this surrogate.
        /// </summary>
        protected void WriteSurrogateElement<T_0>(XmlWriter writer, XName name, T_0 item,
            Action<XmlWriter, T_0, ElementSurrogate<T>> writeNodeHanlder)
        {
            if (writer == null) throw new ArgumentNullException(nameof (writer));
            if (writeNodeHanlder == null) throw new ArgumentNullException(nameof (writeNodeHanlder));

            if (String.IsNullOrEmpty(name.NamespaceName))
                writer.WriteStartElement(name.LocalName);
            else
                writer.WriteStartElement(name.LocalName, name.NamespaceName);

            writeNodeHanlder(writer, item, this);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Each matching child becomes a new T_0 filled by ReadItem and added to the collection.
        /// </summary>
        internal ICollection<T_0> ReadCollection<T_0>(ReportXmlReader reader, ICollection<T_0> collection,
            XName itemElementName, Func<T_0, ReportXmlReader, ElementSurrogate<T>, bool> readItemPropHandler,
            Action<T_0, ReportXmlReader> readAttributes = null, bool ignoreSerializationExceptions = false) where T_0 : new()
        {
            return ReadCollectionElements(reader, collection, itemElementName, (r, s) =>
                s.ReadItem(r, new T_0(), readItemPropHandler, readAttributes), ignoreSerializationExceptions);
        }

        internal ICollection<T_0> ReadCollectionElements<T_0>(ReportXmlReader reader, ICollection<T_0> collection,
            XName itemElementName, Func<ReportXmlReader, ElementSurrogate<T>, T_0> readElementHandler, bool ignoreSerializationExceptions = false)
        {
            // The reader must be on the collection's start tag; its local name becomes the end
            // marker, and the conversion to XName carries no namespace.
            var itemName = (XName) reader.LocalName;

            Manager.RegisterVerbose("Begin read " + itemName);
            ReadElement(reader, itemName, () =>
            {
                // A child other than the item element throws, unless ignoreSerializationExceptions
                // is set; then ReadElement logs it, skips it and goes on reading the collection.
                if (reader.LocalName != itemElementName.LocalName)
                {
                    if (!ignoreSerializationExceptions)
                        throw new SerializationException("Unexpected collection element.");

                    return false;
                }

                // The handler has to consume the item element through its end tag, as ReadItem
                // does, so the loop resumes at the next sibling.
                collection.Add(readElementHandler(reader, this));

                return true;
            });
            Manager.RegisterVerbose("End read " + itemName);

            return collection;
        }

        /// <summary>
        /// Writes nothing for a null or empty collection, so no empty wrapper appears. Otherwise
        /// two items give
        /// &lt;Elements&gt;&lt;Child&gt;…&lt;/Child&gt;&lt;Child&gt;…&lt;/Child&gt;&lt;/Elements&gt;,
        /// with the handler writing only each child's content.
        /// </summary>
        internal void WriteCollectionItems<T_0>(XmlWriter writer, XName elementName, XName childElementName, ICollection<T_0> collection,
            Action<XmlWriter, T_0> writeElementPropertiesHandler)
        {
            if (collection == null || collection.Count == 0)
                return;

            if (String.IsNullOrEmpty(elementName.NamespaceName))
                writer.WriteStartElement(elementName.LocalName);
            else
                writer.WriteStartElement(elementName.LocalName, elementName.NamespaceName);

            foreach (var item in collection)
            {
                if (String.IsNullOrEmpty(childElementName.NamespaceName))
                    writer.WriteStartElement(childElementName.LocalName);
                else
                    writer.WriteStartElement(childElementName.LocalName, childElementName.NamespaceName);

                writeElementPropertiesHandler(writer, item);

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Also writes nothing for null or empty input; unlike WriteCollectionItems, the handler
        /// here writes each item's whole element, and only the wrapper comes from WriteElement.
        /// </summary>
        internal void WriteCollection<T_0>(XmlWriter writer, XName elementName, ICollection<T_0> collection, Action<T_0> writeElementHandler)
        {
            if (collection == null)
                return;
            if (collection.Count == 0)
                return;

            WriteElement(writer, null, elementName, collection, c =>
            {
                foreach (var item in c)
                {
                    writeElementHandler(item);
                }
            });
        }

        /// <summary>
        /// These predicates are meant to be passed as conditions to WriteAttribute and
        /// WriteValueElement, which write only when every condition holds.
        /// </summary>
        protected static bool IsNotNull<T_0>(T_0 value) where T_0 : class => value != null;
        protected static bool IsNotNullExpression(ExpressionInfo value) => value != null;
        protected static bool IsNotEmpty(string value) => !String.IsNullOrEmpty(value);
        protected static bool IsNotEmptyLength(Length length) => length != Length.Empty;
        /// <summary>
        /// Rejects both the empty Length and any zero length, whereas IsNotEmptyLength rejects only
        /// the empty one.
        /// </summary>
        protected static bool IsNotZeroLength(Length length) => length != Length.Empty && !length.IsZero;
        protected static bool IsNotEmptyExpression(ExpressionInfo value) => !value.IsNullOrEmpty();

        /// <summary>
        /// Builds a condition that omits a default value; for example NotEquals(0) lets an int of 5
        /// be written but drops 0. It calls Equals on the value, so the value must not be null.
        /// </summary>
        protected static Predicate<T_0> NotEquals<T_0>(T_0 defVal) => x => !x.Equals(defVal);

        protected static void WriteAttribute<T_0>(XmlWriter writer, XName name, T_0 value,
            params Predicate<T_0>[] conditions)
        {
            // With no conditions All returns true and the attribute is always written. Invariant
            // formatting turns 1.5 into "1.5" whatever the current culture.
            if (!conditions.All(c => c(value))) return;

            var val = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (String.IsNullOrEmpty(name.NamespaceName))
                writer.WriteAttributeString(name.LocalName, val);
            else
                writer.WriteAttributeString(name.LocalName, name.NamespaceName, val);
        }

        protected static void WriteValueElement<T_0>(XmlWriter writer, XName name, T_0 value,
            params Predicate<T_0>[] conditions)
        {
            // Booleans go through XmlConvert, which gives lowercase "true"/"false", where bool's
            // own ToString would give "True".
            var b = (object) value as bool?;
            if (b.HasValue)
            {
                WriteElementValue(writer, name, value, x => XmlConvert.ToString(b.Value), conditions);
                return;
            }

            // Other IConvertible values are formatted with the invariant culture; any other type
            // falls back to its own ToString.
            if (value is IConvertible)
                WriteElementValue(writer, name, value, x => ((IConvertible) x).ToString(CultureInfo.InvariantCulture), conditions);
            else
                WriteElementValue(writer, name, value, x => x.ToString(), conditions);
        }

        /// <summary>
        /// Conditions are checked before project runs, so project is never called for a value that
        /// will be skipped.
        /// </summary>
        static void WriteElementValue<T_0>(XmlWriter writer, XName name, T_0 value, Func<T_0, string> project,
            params Predicate<T_0>[] conditions)
        {
            if (writer == null) throw new ArgumentNullException(nameof (writer));
            if (conditions == null) throw new ArgumentNullException(nameof (conditions));
            if (project == null) throw new ArgumentNullException(nameof (project));
            if (!conditions.All(c => c(value))) return;

            if (String.IsNullOrEmpty(name.NamespaceName))
                writer.WriteElementString(name.LocalName, project(value));
            else
                writer.WriteElementString(name.LocalName, name.NamespaceName, project(value));
        }

        /// <summary>
        /// Reads the element's text. Enum types are parsed by member name, and any other T_0 is
        /// converted from the string with the invariant culture; for example "2.5" read as double
        /// gives 2.5, while text that does not parse makes ChangeType throw.
        /// </summary>
        internal T_0 ReadValue<T_0>(XmlReader reader)
        {
            if (reader == null) throw new ArgumentNullException(nameof (reader));

            var type = typeof (T_0);

            object retVal;
            if (type.IsEnum)
                try
                {
                    retVal = Enum.Parse(type, reader.ReadString());
                }
                catch (ArgumentException e)
                {
                    Manager.RegisterWarning("The enum value is not recognized. {0}", e);
                    // An unrecognized enum name produces a warning instead of an exception, and
                    // the result is the enum's zero value.
                    retVal = default(T_0);
                }
            else
                retVal = reader.ReadString();

            return (T_0) Convert.ChangeType(retVal, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// ReadContent fills the T created by the read entry from the reader, and WriteContent
        /// writes a T's content to the writer; subclasses supply both.
        /// </summary>
        protected abstract void ReadContent(ReportXmlReader reader, T element);
        protected abstract void WriteContent(XmlWriter writer, T element);
        /// <summary>
        /// Sets Name from the Name attribute only when T is a ReportItem, so it must be called
        /// while the reader is still on the start tag.
        /// </summary>
        protected static void ReadReportItemName(T element, ReportXmlReader reader)
        {
            if (element is ReportItem r)
                r.Name = reader.GetAttribute("Name");
        }

        /// <summary>
        /// The text is checked against the min..max range by ValueValidator, which also receives
        /// the reader's line number and position.
        /// </summary>
        internal static int ReadZIndex(ReportXmlReader reader, int min, int max) =>
            ValueValidator.ValidateInteger(reader.ReadString(), "ZIndex", min, max, reader.LineNumber, reader.LinePosition);

        /// <summary>
        /// These helpers read the current element's text; the boolean and length forms pass it to
        /// ValueValidator with the element name, while ReadExpression parses it directly.
        /// </summary>
        internal static ExpressionInfo ReadBooleanExpression(ReportXmlReader reader) => ValueValidator.ValidateBooleanExpression(reader.ReadString(), reader.LocalName, reader.LineNumber, reader.LinePosition);
        internal static ExpressionInfo ReadExpression(ReportXmlReader reader) => ExpressionInfo.Parse(reader.ReadString());
        internal static Length ReadLength(ReportXmlReader reader, int min, int max) => ValueValidator.ValidateLength(reader.ReadString(), reader.LocalName, min, max);

        /// <summary>
        /// Set once by the constructor and exposed through ElementName.
        /// </summary>
        readonly string elementName;
        protected ElementSurrogate(RdlManager manager, string name) : base(manager) => elementName = name;
    }
}
