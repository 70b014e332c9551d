namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml;
    using System.Xml.Linq;
    using GrapeCity.Enterprise.Data.Expressions;
    using P = GrapeCity.QuaveRen.PageReportModel;

    /// <summary>
    /// Represents a base for RDL reader/writer of a report element.
    /// </summary>
    /// <typeparam name="T">
    /// Type of object that is being converted to/from an XML element.
    /// </typeparam>
    internal abstract class ReportElementSerializer<T> : RdlSerializer
        where T : new()
    {
        private readonly string elementName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportElementSerializer{T}"/>
        /// class with a strong type.
        /// </summary>
        /// <param name="context">The serialization context.</param>
        /// <param name="elementName">The name of the element
        /// that is being converted to/from by this instance.
        /// </param>
        protected ReportElementSerializer(
            SerializationContext context, string elementName)
            : base(context)
        {
            this.elementName = elementName;
        }

        /// <inheritdoc />
        public override string ElementName
        {
            get { return this.elementName; }
        }

        /// <summary>
        /// Gets prefix of element that is being converted
        /// to/from.
        /// </summary>
        /// <value>Value of prefix or null if unqualified RDL element.</value>
        public virtual string ElementPrefix
        {
            get { return null; }
        }

        /// <summary>
        /// Gets namespace of element that is being converted to/
        /// from.
        /// </summary>
        public virtual string ElementNamespace
        {
            get { return this.NamespaceURI; }
        }

        /// <inheritdoc />
        public override Type ObjectType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// Reads the content of the element into the given object.
        /// </summary>
        /// <param name="reader">The reader positioned on the element.</param>
        /// <param name="item">The object being deserialized.</param>
        protected abstract void ReadItemContent2(NamespaceMappingXmlReader reader, T item);

        /// <summary>
        /// Writes the content of the given object.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="item">The object being serialized.</param>
        protected abstract void WriteItemContent2(XmlWriter writer, T item);

        /// <summary>
        /// Reads the Name attribute into the item if it is a report item.
        /// </summary>
        /// <param name="item">The object being deserialized.</param>
        /// <param name="reader">The reader positioned on the element.</param>
        protected static void ReadNameAttribute(T item, NamespaceMappingXmlReader reader)
        {
            var reportItem = item as P.ReportItem;
            if (reportItem != null)
            {
                reportItem.Name = reader.GetAttribute("Name");
            }
        }

        /// <summary>
        /// Reads and validates a ZIndex value.
        /// </summary>
        /// <param name="reader">The reader positioned on the element.</param>
        /// <param name="minValue">The minimal allowed value.</param>
        /// <param name="maxValue">The maximal allowed value.</param>
        /// <returns>The validated value.</returns>
        internal static int ReadZIndex(NamespaceMappingXmlReader reader, int minValue, int maxValue)
        {
            var lineNumber = reader.LineNumber;
            var linePosition = reader.LinePosition;
            return ValueValidator.ValidateInteger(reader.ReadString(), "ZIndex", minValue, maxValue, lineNumber, linePosition);
        }

        /// <summary>
        /// Converts value from the Boolean-Expression format
        /// into the ExpressionInfo object used by the report
        /// model objects.
        /// </summary>
        /// <param name="reader">Instance of XmlReader that is being
        /// positioned on an element that has Boolean-Expression value to
        /// convert.</param>
        /// <returns>ExpressionInfo representation of the value read from
        /// RDL element having Boolean-Expression value.</returns>
        internal static ExpressionInfo ReadBooleanExpression(NamespaceMappingXmlReader reader)
        {
            return ValueValidator.ValidateBooleanExpression(reader.ReadString(), reader.LocalName, reader.LineNumber, reader.LinePosition);
        }

        /// <summary>
        /// Converts value from the Value-Expression format
        /// into the ExpressionInfo object used by the report
        /// model objects.
        /// </summary>
        /// <param name="reader">Instance of XmlReader that is being
        /// positioned on an element that has Value-Expression value to
        /// convert.</param>
        /// <returns>ExpressionInfo representation of the value read from
        /// RDL element having Value-Expression value.</returns>
        internal static ExpressionInfo ReadExpression(NamespaceMappingXmlReader reader)
        {
            return ExpressionInfo.Parse(reader.ReadString());
        }

        /// <summary>
        /// Converts value from the string format into
        /// the Length object used by the report model objects.
        /// </summary>
        /// <param name="reader">Instance of XmlReader that is being
        /// positioned on an element that has value to convert.</param>
        /// <param name="minValue">The minimal allowed value.</param>
        /// <param name="maxValue">The maximal allowed value.</param>
        /// <returns>Converted value read from RDL element.</returns>
        internal static P.Length ReadLength(
            NamespaceMappingXmlReader reader, int minValue, int maxValue)
        {
            return ValueValidator.ValidateLength(reader.ReadString(), reader.LocalName, minValue, maxValue);
        }

        /// <inheritdoc />
        protected sealed override object ReadCore(NamespaceMappingXmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // T's parameterless constructor creates the target first, and the reader fills it in
            // place; the subclass hook sees an empty instance.
            var instance = new T();
            this.ReadItemContent2(reader, instance);

            // A serializer that implements IItemConverter can swap the result for another object
            // while reading. It is cleared after one use, so a later read on the same serializer
            // returns its own instance unless it sets a new one.
            var item = this as IItemConverter;
            if (item?.ConvertedItem != null)
            {
                var converted = item.ConvertedItem;
                item.ConvertedItem = null;

                return converted;
            }

            return instance;
        }

        /// <inheritdoc />
        protected sealed override void WriteCore(object reportObject, XmlWriter writer)
        {
            if (reportObject == null)
            {
                throw new ArgumentNullException("reportObject");
            }
            else if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            else if (!this.ObjectType.IsInstanceOfType(reportObject))
            {
                throw new ArgumentException(
                    "The element is not an instance of proper type.",
                    "reportObject");
            }

            this.WriteItemContent2(writer, (T)reportObject);
        }

        /// <summary>
        /// Does main loop over the children of the element being read.
        /// Nodes not handled by the handler are skipped.
        /// </summary>
        /// <param name="reader">Instance of XmlReader that is being
        /// read.</param>
        /// <param name="elementName">Name of element which children are being
        /// read.</param>
        /// <param name="readNodeHandler">A handler that handles the next
        /// node. Returns true if it handles node.</param>
        protected void ReadChildElements(XmlReader reader, XName elementName, Func<bool> readNodeHandler)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            else if (readNodeHandler == null)
            {
                throw new ArgumentNullException("readNodeHandler");
            }

            // A self-closing element has no end tag, so the loop would otherwise read on into the
            // siblings that follow.
            if (reader.IsEmptyElement)
            {
                return;
            }

            // The loop stops at the first end tag whose local name matches, and the namespace is
            // ignored. A nested child with the same local name that a handler does not consume can
            // therefore end the parent's read early.
            var skipped = false;
            while (skipped || reader.Read())
            {
                skipped = false;
                if (reader.NodeType == XmlNodeType.EndElement &&
                    reader.LocalName == elementName.LocalName)
                {
                    break;
                }
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    // A handler that returns true must itself move past the child. A handler that
                    // returns false must leave the reader on the child's start tag, so that Skip
                    // moves past the whole subtree.
                    if (!readNodeHandler())
                    {
                        reader.Skip();
                        skipped = true;
                    }

                    // A handler may finish on the parent's own end tag, for example when it reads
                    // to the end. Calling Read again would then go past the parent, so the check
                    // is repeated here.
                    if (reader.NodeType == XmlNodeType.EndElement &&
                        reader.LocalName == elementName.LocalName)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the attributes of the element and then loops over its children,
        /// passing each child element to the handler. Nodes not handled by the
        /// handler are skipped.
        /// </summary>
        /// <param name="reader">Instance of XmlReader that is being
        /// read.</param>
        /// <param name="item">instance of object that is being
        /// deserialized.</param>
        /// <param name="readNodeHandler">A handler that handles the next
        /// node. Returns true if it handles node.</param>
        /// <param name="readAttributes">A handler to read element's
        /// attributes. Can be null.</param>
        /// <returns>Reference to the <paramref name="item"/>.</returns>
        internal TItem ReadAttributesAndChildren<TItem>(NamespaceMappingXmlReader reader, TItem item, Func<TItem, NamespaceMappingXmlReader, ReportElementSerializer<T>, bool> readNodeHandler, Action<TItem, NamespaceMappingXmlReader> readAttributes = null)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            else if (readNodeHandler == null)
            {
                throw new ArgumentNullException("readNodeHandler");
            }

            // Attributes are read before any Read call, while the reader is still on the start
            // tag. After the first Read they can no longer be reached.
            if (reader.HasAttributes)
            {
                if (readAttributes != null)
                {
                    readAttributes(item, reader);
                }
            }

            // A self-closing item is returned with only its attributes applied.
            if (reader.IsEmptyElement)
            {
                return item;
            }

            // The name is captured now, because LocalName changes as the reader moves through the
            // children.
            var elementName = reader.LocalName;

            // Skip already leaves the reader on the next node, so that node is not read past.
            var skipped = false;
            while (skipped || reader.Read())
            {
                skipped = false;
                if (reader.NodeType == XmlNodeType.EndElement &&
                    reader.LocalName == elementName)
                {
                    break;
                }
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    // The serializer is passed to the handler so that static handlers can read
                    // nested objects through it.
                    if (!readNodeHandler(item, reader, this))
                    {
                        reader.Skip();
                        skipped = true;
                    }

                    if (reader.NodeType == XmlNodeType.EndElement &&
                        reader.LocalName == elementName)
                    {
                        break;
                    }
                }
            }

            return item;
        }

        /// <summary>
        /// Does main loop over the children of the element being read
        /// and calls the handler for each child element.
        /// </summary>
        /// <param name="reader">Instance of XmlReader that is being
        /// read.</param>
        /// <param name="elementName">Name of element which children are being
        /// read.</param>
        /// <param name="readNodeHandler">A handler that handles the next
        /// node.</param>
        protected void ReadElementWithAction(XmlReader reader, XName elementName, Action readNodeHandler)
        {
            this.ReadChildElements(
                reader, elementName, () =>
                {
                    // The result is always true, so the loop never skips the child. The action has
                    // to move the reader off the child itself, or the next Read goes into that
                    // child's content.
                    readNodeHandler();
                    return true;
                });
        }

        /// <summary>
        /// Does main loop over the children of the element being read
        /// and uses the specific handlers to read supported nodes.
        /// Nodes without a handler are skipped.
        /// </summary>
        /// <param name="item">instance of object that is being
        /// deserialized.</param>
        /// <param name="reader">Instance of XmlReader that is being
        /// read.</param>
        /// <param name="elementName">Name of element which children are being
        /// read.</param>
        /// <param name="readNodeHandlers">Dictionary which keys are
        /// names of the target items and values are the handlers
        /// that do the actual reading.</param>
        /// <param name="readAttributes">A handler to read element's
        /// attributes. Can be null.</param>
        /// <returns>Reference to the <paramref name="item"/>.</returns>
        protected TItem ReadItemWithHandlers<TItem>(TItem item, NamespaceMappingXmlReader reader, XName elementName, Dictionary<XName, Action<TItem, NamespaceMappingXmlReader, ReportElementSerializer<T>>> readNodeHandlers, Action<TItem, NamespaceMappingXmlReader> readAttributes = null)
        {
            // Attributes are read here first, because ReadChildElements moves the reader off the
            // start tag.
            if (reader.AttributeCount > 0 && readAttributes != null)
            {
                readAttributes(item, reader);
            }

            this.ReadChildElements(
                reader,
                elementName,
                () =>
                {
                    Action<TItem, NamespaceMappingXmlReader, ReportElementSerializer<T>> matchingHandler;
                    // The fully qualified name is tried first. If it has no match, the local name
                    // is tried, so an unqualified key also matches a child in any namespace.
                    if (readNodeHandlers.TryGetValue(
                        XNamespace.Get(reader.NamespaceURI).GetName(reader.LocalName),
                        out matchingHandler))
                    {
                        matchingHandler(item, reader, this);
                        return true;
                    }

                    // The local name is converted to an XName with no namespace. A child with no
                    // handler is reported as unhandled, so it is skipped.
                    if (readNodeHandlers.TryGetValue(reader.LocalName, out matchingHandler))
                    {
                        matchingHandler(item, reader, this);
                        return true;
                    }
                    return false;
                });

            return item;
        }

        /// <summary>
        /// Does main loop over the children of the element being read
        /// and uses the specific handlers to read supported nodes.
        /// Nodes without a handler are skipped.
        /// </summary>
        /// <param name="reader">Instance of XmlReader that is being
        /// read.</param>
        /// <param name="elementName">Name of element which children are being
        /// read.</param>
        /// <param name="readNodeHandlers">Dictionary which keys are
        /// names of the target items and values are the handlers
        /// that do the actual reading.</param>
        protected void ReadChildrenWithActions(XmlReader reader, XName elementName, Dictionary<XName, Action> readNodeHandlers)
        {
            this.ReadChildElements(reader, elementName, () =>
            {
                Action matchingHandler;
                // The lookup order is the same as in ReadItemWithHandlers: the qualified name
                // first, then the bare local name.
                if (readNodeHandlers.TryGetValue(
                    XNamespace.Get(reader.NamespaceURI).GetName(reader.LocalName),
                    out matchingHandler))
                {
                    matchingHandler();
                    return true;
                }

                if (readNodeHandlers.TryGetValue(reader.LocalName, out matchingHandler))
                {
                    matchingHandler();
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Writes a length value if it is valid and all given conditions hold.
        /// </summary>
        /// <param name="writer">XML writer to write RDL value to.</param>
        /// <param name="value">The length value.</param>
        /// <param name="name">The element name.</param>
        /// <param name="conditions">Additional conditions.</param>
        protected static void WriteLength(XmlWriter writer, P.Length value, string name, params Predicate<P.Length>[] conditions)
        {
            // SkipInvalid is always checked first, so an undefined or invalid length is never
            // written, whatever the caller passes. The capacity of 3 fits the common call, which
            // adds two conditions.
            var allConditions = new List<Predicate<P.Length>>(3) { Condition.SkipInvalid };
            if (conditions != null)
            {
                allConditions.AddRange(conditions);
            }

            WriteValue(writer, name, value, allConditions.ToArray());
        }

        /// <summary>
        /// Writes an element with an optional prefix and lets the handler write its content.
        /// </summary>
        protected void WriteElement2<TItem>(XmlWriter writer, string prefix, XName name, TItem item, Action<TItem> writeNodeHandler)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            else if (writeNodeHandler == null)
            {
                throw new ArgumentNullException("writeNodeHanlder");
            }

            // A prefix is used only when it is non-empty. Otherwise the element is unqualified
            // when its XName has no namespace, and qualified with that namespace when it has one.
            if (!string.IsNullOrEmpty(prefix))
            {
                writer.WriteStartElement(prefix, name.LocalName, name.NamespaceName);
            }
            else if (string.IsNullOrEmpty(name.NamespaceName))
            {
                writer.WriteStartElement(name.LocalName);
            }
            else
            {
                writer.WriteStartElement(name.LocalName, name.NamespaceName);
            }

            writeNodeHandler(item);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an element and lets the handler write its content.
        /// </summary>
        protected void WriteNode<TItem>(XmlWriter writer, XName name, TItem item, Action<XmlWriter, TItem, ReportElementSerializer<T>> writeNodeHandler)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            else if (writeNodeHandler == null)
            {
                throw new ArgumentNullException("writeNodeHanlder");
            }

            if (string.IsNullOrEmpty(name.NamespaceName))
            {
                writer.WriteStartElement(name.LocalName);
            }
            else
            {
                writer.WriteStartElement(name.LocalName, name.NamespaceName);
            }

            writeNodeHandler(writer, item, this);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a designer element and lets the handler write its content.
        /// </summary>
        protected void WriteDesignerNode<TItem>(XmlWriter writer, string name, TItem item, Action<XmlWriter, TItem, ReportElementSerializer<T>> writeNodeHandler)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            else if (writeNodeHandler == null)
            {
                throw new ArgumentNullException("writeNodeHanlder");
            }

            // The start tag comes from the designer extension, while the end tag is written here
            // as a normal WriteEndElement.
            RdlWriterExtensions.WriteDDStartElement(writer, name, this.Manager2);
            writeNodeHandler(writer, item, this);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads a collection whose items are created by the given constructor.
        /// </summary>
        internal ICollection<TItem> ReadCollectionWithConstructor<TItem>(NamespaceMappingXmlReader reader, ICollection<TItem> collection, XName itemElementName, Func<TItem> itemConstructor, Func<TItem, NamespaceMappingXmlReader, ReportElementSerializer<T>, bool> readItemPropHandler, Action<TItem, NamespaceMappingXmlReader> readAttributes = null, bool ignoreSerializationExceptions = false)
        {
            return this.ReadCollectionItems(
                reader,
                collection,
                itemElementName,
                (itemReader, serializer) => serializer.ReadAttributesAndChildren(itemReader, itemConstructor(), readItemPropHandler, readAttributes),
                ignoreSerializationExceptions);
        }

        /// <summary>
        /// Reads a collection whose items are created by their default constructor.
        /// </summary>
        internal ICollection<TItem> ReadCollection<TItem>(NamespaceMappingXmlReader reader, ICollection<TItem> collection, XName itemElementName, Func<TItem, NamespaceMappingXmlReader, ReportElementSerializer<T>, bool> readItemPropHandler, Action<TItem, NamespaceMappingXmlReader> readAttributes = null, bool ignoreSerializationExceptions = false)
            where TItem : new()
        {
            return this.ReadCollectionItems(
                reader,
                collection,
                itemElementName,
                (itemReader, serializer) => serializer.ReadAttributesAndChildren(itemReader, new TItem(), readItemPropHandler, readAttributes),
                ignoreSerializationExceptions);
        }

        /// <summary>
        /// Reads the item elements of a collection element into the collection.
        /// </summary>
        internal ICollection<TItem> ReadCollectionItems<TItem>(NamespaceMappingXmlReader reader, ICollection<TItem> collection, XName itemElementName, Func<NamespaceMappingXmlReader, ReportElementSerializer<T>, TItem> readElementHandler, bool ignoreSerializationExceptions = false)
        {
            // The collection element's own local name marks where the loop stops. itemElementName
            // is compared by local name only.
            XName collectionElementName = reader.LocalName;
            this.ReadChildElements(reader, collectionElementName, () =>
            {
                // A child with an unexpected name throws. When exceptions are ignored, returning
                // false makes the loop skip that child instead.
                if (reader.LocalName != itemElementName.LocalName)
                {
                    if (!ignoreSerializationExceptions)
                    {
                        throw new SerializationException("Unexpected collection element.");
                    }

                    return false;
                }

                // Items are appended in document order. An empty collection element leaves the
                // given collection as it was.
                collection.Add(readElementHandler(reader, this));
                return true;
            });

            return collection;
        }

        /// <summary>
        /// Writes a collection element with an element for each item.
        /// </summary>
        internal void WriteCollection<TItem>(XmlWriter writer, XName collectionElementName, XName itemElementName, ICollection<TItem> collection, Action<XmlWriter, TItem> writeItemHandler)
        {
            // A null or empty collection writes nothing at all, not even an empty wrapper element.
            if (collection == null || collection.Count == 0)
            {
                return;
            }

            if (string.IsNullOrEmpty(collectionElementName.NamespaceName))
            {
                writer.WriteStartElement(collectionElementName.LocalName);
            }
            else
            {
                writer.WriteStartElement(collectionElementName.LocalName, collectionElementName.NamespaceName);
            }

            foreach (var item in collection)
            {
                if (string.IsNullOrEmpty(itemElementName.NamespaceName))
                {
                    writer.WriteStartElement(itemElementName.LocalName);
                }
                else
                {
                    writer.WriteStartElement(itemElementName.LocalName, itemElementName.NamespaceName);
                }

                writeItemHandler(writer, item);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a collection element whose items are written by the handler.
        /// </summary>
        internal void WriteCollectionItems<TItem>(XmlWriter writer, XName collectionElementName, ICollection<TItem> collection, Action<TItem> writeElementHandler)
        {
            // As in WriteCollection, no wrapper element is written for a null or empty collection.
            if (collection == null || collection.Count == 0)
            {
                return;
            }

            this.WriteElement2(writer, null, collectionElementName, collection, items =>
            {
                foreach (var item in items)
                {
                    writeElementHandler(item);
                }
            });
        }

        protected static bool IsNotNull<TItem>(TItem value)
            where TItem : class
        {
            return value != null;
        }

        protected static bool IsNotNullExpression(ExpressionInfo expression)
        {
            return !ReferenceEquals(expression, null);
        }

        protected static bool IsNotEmptyString(string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        protected static bool IsNotEmptyLength(P.Length value)
        {
            return value != P.Length.Empty;
        }

        protected static bool IsNonZeroLength(P.Length value)
        {
            return !(value == P.Length.Empty || value.IsZero);
        }

        protected static bool IsNotEmptyExpression(ExpressionInfo expression)
        {
            return !expression.IsNullOrEmpty();
        }

        /// <summary>
        /// Creates a condition that holds for values that differ from the given default.
        /// </summary>
        protected static Predicate<TValue> NotDefaultPredicate<TValue>(TValue defaultValue)
        {
            // Equals is called on the value, so a null value of a reference type throws here and
            // does not count as different.
            return value => !value.Equals(defaultValue);
        }

        /// <summary>
        /// Writes an attribute if all given conditions hold.
        /// </summary>
        protected static void WriteAttributeIf<TValue>(XmlWriter writer, XName name, TValue value, params Predicate<TValue>[] conditions)
        {
            // All conditions must hold. An empty condition list writes the attribute always, and a
            // null array throws.
            if (!conditions.All(condition => condition(value)))
            {
                return;
            }

            // Invariant culture keeps numbers and dates the same whatever the current locale is.
            var text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(name.NamespaceName))
            {
                writer.WriteAttributeString(name.LocalName, text);
                return;
            }

            writer.WriteAttributeString(name.LocalName, name.NamespaceName, text);
        }

        /// <summary>
        /// Writes an element with the value if all given conditions hold.
        /// </summary>
        protected static void WriteValue<TValue>(XmlWriter writer, XName name, TValue value, params Predicate<TValue>[] conditions)
        {
            // Booleans are handled before IConvertible because bool is IConvertible too. That path
            // would write "True", while XmlConvert writes the lowercase "true" that XML schemas
            // expect.
            var boolValue = value as bool?;
            if (boolValue.HasValue)
            {
                WriteElementValue(writer, name, value, v => XmlConvert.ToString(boolValue.Value), conditions);
                return;
            }

            // Other IConvertible values use invariant culture. For example, 1.5 is written as
            // "1.5" and not "1,5".
            if (value is IConvertible)
            {
                WriteElementValue(writer, name, value, v => ((IConvertible)v).ToString(CultureInfo.InvariantCulture), conditions);
                return;
            }

            // Any other type, such as ExpressionInfo or Length, falls back to its own ToString.
            WriteElementValue(writer, name, value, v => v.ToString(), conditions);
        }

        private static void WriteElementValue<TValue>(XmlWriter writer, XName name, TValue value, Func<TValue, string> project, params Predicate<TValue>[] conditions)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            else if (conditions == null)
            {
                throw new ArgumentNullException("conditions");
            }
            else if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            // Every condition is checked before the value is projected, so a projection that would
            // fail on a skipped value is never run.
            if (conditions.All(condition => condition(value)))
            {
                if (string.IsNullOrEmpty(name.NamespaceName))
                {
                    writer.WriteElementString(name.LocalName, project(value));
                    return;
                }

                writer.WriteElementString(name.LocalName, name.NamespaceName, project(value));
            }
        }

        /// <summary>
        /// Represents a set of conditions that indicate locations
        /// a length value needs to be checked against. Absolute length value does not depend on
        /// being located in a cell and is checked with <see cref="SkipInvalid"/> condition.
        /// </summary>
        public class Condition
        {
            /// <summary>
            /// Represents a method that produces constant condition that always returns a given value.
            /// </summary>
            /// <param name="val">The condition result that method will always return.</param>
            /// <returns>Predicate that is either always true or always false.</returns>
            public static Predicate<P.Length> Const(bool val)
            {
                // The cast on the false branch gives the conditional operator a delegate type. Two
                // bare lambdas have no type on their own.
                return val ? (P.Length len) => true : (Predicate<P.Length>)((P.Length len) => false);
            }

            public static Predicate<P.Length> NotCellLocated(P.ReportItem item)
            {
                // The result is worked out once, when the condition is created. For an item that
                // cell processing skips, every length using this condition is left out.
                return Const(!RdlSerializer.ShouldSkipCellProcessing(item));
            }

            /// <summary>
            /// If length is undefined or not valid then false, otherwise true.
            /// </summary>
            public static Predicate<P.Length> SkipInvalid =
                (P.Length len) => !len.IsUndefined && len.IsValid;

            /// <summary>
            /// If length is zero value then false, otherwise true.
            /// </summary>
            public static Predicate<P.Length> SkipDefault =
                (P.Length len) => !len.IsZero || len.OriginalUnit != P.Length.Unit.Points;
        }

        /// <summary>
        /// Reads a report model value representation from RDL.
        /// </summary>
        /// <typeparam name="TValue">Enumeration or value type.</typeparam>
        /// <param name="reader">XML reader to read RDL value from.</param>
        /// <returns>A report model value.</returns>
        internal TValue ReadEnumOrValue<TValue>(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            var toType = typeof(TValue);

            object value;

            // An enum name that does not parse gives the enum's default value, which is its zero
            // value. Non-enum types are converted from the raw text with invariant culture.
            if (toType.IsEnum)
            {
                try
                {
                    // Enum.Parse is case-sensitive here and also accepts numeric text such as "2".
                    value = Enum.Parse(toType, reader.ReadString());
                }
                catch (ArgumentException)
                {
                    value = default(TValue);
                }
            }
            else
            {
                value = reader.ReadString();
            }

            // Convert.ChangeType works only for IConvertible targets. Other value types throw
            // here.
            return (TValue)Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Represents a base for RDL reader/writer applicable to
    /// objects which extend P.ReportItem class.
    /// </summary>
    /// <typeparam name="T">Type of object that is being converted to/from an RDL element.</typeparam>
    internal abstract class ReportItemSerializer<T> : ReportElementSerializer<T>
        where T : new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportItemSerializer{T}"/>
        /// class.
        /// </summary>
        /// <param name="context">The serialization context.</param>
        /// <param name="elementName">The name of the element
        /// that is being converted to/from by this instance.
        /// </param>
        protected ReportItemSerializer(SerializationContext context, string elementName)
            : base(context, elementName)
        { }

        /// <summary>
        /// Reads data for a property common to all report items.
        /// </summary>
        /// <param name="reader">Instance of XmlReader that is being
        /// read at the moment.</param>
        /// <param name="item">Instance of a report item being
        /// deserialized.</param>
        /// <param name="serializer">The serializer used to read nested objects.</param>
        /// <returns>True if property handled, false - otherwise.</returns>
        protected static bool ReadItemAttribute(NamespaceMappingXmlReader reader, P.ReportItem item, ReportElementSerializer<T> serializer)
        {
            switch (reader.LocalName)
            {
                case "Height":
                    // Height, Left and Width are limited to the range 0 to 160, while Top allows
                    // up to 340. The limits and units are applied by ValueValidator.
                    item.Height = ReadLength(reader, 0, 160);
                    return true;
                case "ZIndex":
                    // ZIndex must not be negative. Its upper limit is int.MaxValue.
                    item.ZIndex = ReadZIndex(reader, 0, int.MaxValue);
                    return true;
                case "Left":
                    item.Left = ReadLength(reader, 0, 160);
                    return true;
                case "Top":
                    item.Top = ReadLength(reader, 0, 340);
                    return true;
                case "Width":
                    item.Width = ReadLength(reader, 0, 160);
                    return true;
                case "Bookmark":
                    item.Bookmark = ReadExpression(reader);
                    return true;
                case "ToolTip":
                    item.ToolTip = ReadExpression(reader);
                    return true;
                case "Custom":
                    item.Custom = serializer.ReadSurrogateNamed<P.Custom>("Custom", reader);
                    return true;
                case "Visibility":
                    item.Visibility = serializer.ReadSurrogateNamed<P.Visibility>("Visibility", reader);
                    return true;
                case "DataElementName":
                    item.DataElementName = reader.ReadString();
                    return true;
                case "DataElementOutput":
                    // The current value is passed in as the fallback used by ReadEnum.
                    item.DataElementOutput = RdlReaderExtensions.ReadEnum<P.DataElementOutput>(reader, item.DataElementOutput, false);
                    return true;
                case "Style":
                    item.Style = serializer.ReadSurrogate<P.Style>(reader);
                    return true;
                case "DocumentMapLabel":
                // The older element name DocumentMapLabel and the name Label both fill the same
                // property. If both are present, the later one wins.
                case "Label":
                    item.Label = ReadExpression(reader);
                    return true;
                case "CustomProperties":
                    // Items are added to the existing collection, not replacing it, so repeated
                    // CustomProperties elements build up.
                    item.CustomProperties.AddRange(
                        serializer.ReadSurrogateNamed<P.CustomPropertyDefinitionCollection>("CustomProperties", reader));
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Writes the properties common to all report items.
        /// </summary>
        /// <param name="writer">XML writer to write RDL value to.</param>
        /// <param name="item">The report item to write.</param>
        protected void WriteItemAttributes(XmlWriter writer, P.ReportItem item)
        {
            // The condition is built once and reused for all four lengths, because the cell check
            // does not depend on the length.
            var locatedCondition = Condition.NotCellLocated(item);

            WriteValue<ExpressionInfo>(writer, "Bookmark", item.Bookmark, IsNotEmptyExpression);
            // Top and Left also drop a zero pixel value. Width and Height are written even when
            // they are zero.
            WriteLength(writer, item.Top, "Top", locatedCondition, Condition.SkipDefault);
            WriteLength(writer, item.Left, "Left", locatedCondition, Condition.SkipDefault);
            WriteLength(writer, item.Width, "Width", locatedCondition);
            WriteLength(writer, item.Height, "Height", locatedCondition);
            this.WriteNonEmptyValue(writer, item.Style);

            if (item.Visibility != null)
            {
                this.WriteSurrogateNamed(item.Visibility, "Visibility", writer);
            }

            // ZIndex is written only when it differs from the default the manager supplies.
            WriteValue<int>(writer, "ZIndex", item.ZIndex, NotDefaultPredicate<int>(this.Manager2.Defaults.ZIndexDefault));

            if (item.CustomProperties.Count > 0)
            {
                this.WriteSurrogateNamed(item.CustomProperties, "CustomProperties", writer);
            }

            // The layer name is written only when it is set and is not "default", compared without
            // regard to case. An item in the default layer therefore writes no LayerName element.
            if (!string.IsNullOrEmpty(item.LayerName) && !string.Equals(item.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
            {
                RdlWriterExtensions.WriteDDElementString(writer, "LayerName", item.LayerName, this.Manager2);
            }
        }
    }
}
