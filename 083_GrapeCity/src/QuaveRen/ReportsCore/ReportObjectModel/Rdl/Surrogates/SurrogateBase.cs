/*
 * Maps one report object type to and from an XML element, and holds the shared plumbing that
 * concrete surrogates build on. OnRead creates a fresh TElement and passes it with the reader to
 * the subclass's ReadElement. OnWrite checks the object's type and calls WriteElement. Both log
 * begin and end through the Manager. The protected helpers walk child elements, dispatch them by
 * name, skip unknown ones, and write elements, attributes and collections only when every given
 * predicate holds. Bad enum or boolean text is reported and replaced by a fallback or default
 * value instead of being thrown.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Globalization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates
{
	internal abstract class SurrogateBase<TElement> : SurrogateBase where TElement : new()
	{
        /// <summary>
        /// These are passed along with invalid-value errors; nothing in this class changes them, so
        /// they stay 0 unless a subclass sets them.
        /// </summary>
        protected int lineNumber = 0, linePosition = 0;

        readonly string _elementName;

        protected abstract void ReadElement(ManagedXmlReader reader, TElement element);
        protected abstract void WriteElement(XmlWriter writer, TElement element);

        protected T ReadEnum<T>(XmlReader reader, T fallbackValue)
        {
            try
            {   
                // Enum.Parse is case-sensitive and also accepts numeric text, so "Foo" for an enum
                // without that name yields fallbackValue, while "1" yields the member with value
                // 1.
                return (T)Enum.Parse(typeof(T), reader.ReadString());
            }
            catch (ArgumentException)
            {
                SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
                return fallbackValue;
            }
        }

        protected bool ReadBool(XmlReader reader, bool fallbackValue)
        {
            try
            {
                // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0", so lowercasing
                // lets "True" or "TRUE" pass; "yes" still throws FormatException and returns
                // fallbackValue.
                return XmlConvert.ToBoolean(reader.ReadString().ToLower());
            }
            catch (FormatException)
            {
                SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
                return fallbackValue;
            }
        }

        protected SurrogateBase(Manager manager, string name)
            : base(manager)
        {
            _elementName = name;
        }

        public override string ElementName { get { return _elementName; } }

        /// <summary>
        /// A null prefix lets the XmlWriter choose the prefix for ElementNamespace itself.
        /// </summary>
        public virtual string ElementPrefix { get { return null; } }

        public virtual string ElementNamespace { get { return NamespaceURI; } }

        public override Type ObjectType { get { return typeof(TElement); } }

        /// <summary>
        /// Sealed, so subclasses supply only ReadElement; the new() constraint on TElement is what
        /// allows the empty instance to be created here.
        /// </summary>
        protected override sealed object OnRead(ManagedXmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            Manager.RegisterVerbose("Begin {0} Surrogate OnRead", ElementName);
            try
            {
                var element = new TElement();
                ReadElement(reader, element);
                return element;
            }
            finally
            {
                // Runs in finally, so the End entry is logged even when ReadElement throws.
                Manager.RegisterVerbose("End {0} Surrogate OnRead", ElementName);
            }
        }

        protected override sealed void OnWrite(object reportObject, XmlWriter writer)
        {
            if (reportObject == null)
                throw new ArgumentNullException("reportObject");

            if (writer == null)
                throw new ArgumentNullException("writer");

            // IsInstanceOfType also accepts subclasses of TElement.
            if (!ObjectType.IsInstanceOfType(reportObject))
                throw new ArgumentException("The element is not an instance of proper type.", "reportObject");

            Manager.RegisterVerbose("Begin {0} Surrogate OnWrite", ElementName);
            try
            {
                WriteElement(writer, (TElement)reportObject);
            }
            finally
            {
                Manager.RegisterVerbose("End {0} Surrogate OnWrite", ElementName);
            }
        }

        /// <summary>
        /// Expects the reader on the container's start tag and calls the handler once for each
        /// start tag it meets, up to the container's end tag, which is matched by local name only.
        /// The handler should consume a child completely; otherwise the loop also reaches that
        /// child's nested elements and calls the handler for them.
        /// </summary>
        protected static void ReadNode(XmlReader reader, XName name, Action readNodeHandler)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            if (readNodeHandler == null)
                throw new ArgumentNullException("readNodeHandler");

            // A self-closing container has no end tag, so reading on would run past it into its
            // siblings.
            if (reader.IsEmptyElement)
                return;

            while (reader.Read())
        	{
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == name.LocalName)
		            return;
		        if (reader.NodeType == XmlNodeType.Element)
                    readNodeHandler();
        	}
        }

        protected static void ReadNode(XmlReader reader, XName name, Dictionary<XName, Action> readNodeHandlers)
        {
            ReadNode(reader, name, () =>
            {
                // The lookup first tries the namespace-qualified name and then the bare local
                // name. For example, a Value child in the RDL namespace misses the first key and
                // matches a Value key that has no namespace.
                XName key = XNamespace.Get(reader.NamespaceURI).GetName(reader.LocalName);
                Action action;
                if (readNodeHandlers.TryGetValue(key, out action))
                {
                    action();
                    return;
                }
                key = (XName)reader.LocalName;
                // Children matched by neither key are passed over together with their contents,
                // and the loop moves on past them.
                if (readNodeHandlers.TryGetValue(key, out action))
                    action();
                else if (!reader.IsEmptyElement)
                {
                    // An unknown child is skipped by reading until the EndElement at its own
                    // depth; an empty child has no end tag and is left for the outer loop's next
                    // Read.
                    int depth = reader.Depth;
                    while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)) { }
                }
            });
        }

        protected void WriteNode(XmlWriter writer, XName name, Action writeNodeHanlder)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            if (writeNodeHanlder == null)
                throw new ArgumentNullException("writeNodeHanlder");

            // A name without a namespace is written in this surrogate's ElementNamespace with
            // ElementPrefix; otherwise the name's own namespace is used.
            if (string.IsNullOrEmpty(name.NamespaceName))
            {
                writer.WriteStartElement(ElementPrefix, name.LocalName, ElementNamespace);
            }
            else
                writer.WriteStartElement(name.LocalName, name.NamespaceName);
            writeNodeHanlder();
            writer.WriteEndElement();
        }

        protected void WriteNode<T>(XmlWriter writer, XName name, T item, Action<T> writeNodeHanlder)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            if (writeNodeHanlder == null)
                throw new ArgumentNullException("writeNodeHanlder");

            if (string.IsNullOrEmpty(name.NamespaceName))
            {
                writer.WriteStartElement(ElementPrefix, name.LocalName, ElementNamespace);
            }
            else
                writer.WriteStartElement(name.LocalName, name.NamespaceName);

            writeNodeHanlder(item);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Items are added in document order, one for each matching child element.
        /// </summary>
        protected void ReadCollection<T>(XmlReader reader, XName collectionElementName, ICollection<T> collection, XName itemElementName, Func<T> readElementHandler)
        {
            ReadCollection(reader, collectionElementName, itemElementName, () => collection.Add(readElementHandler()));
        }

        static void ReadCollection(XmlReader reader, XName collectionElementName, XName itemElementName, Action readElementHandler)
        {
            ReadNode(reader, collectionElementName, () =>
            {
                // Only local names are compared, so an item in an unexpected namespace is still
                // accepted.
                if (reader.LocalName != itemElementName.LocalName)
                    throw new SerializationException("Unexpected collection element.");
                readElementHandler();
            });
        }

        /// <summary>
        /// Unlike WriteNode, names without a namespace are written bare here, without ElementPrefix
        /// and ElementNamespace, and each item's wrapper element is written here rather than by the
        /// handler.
        /// </summary>
        protected void WriteCollection<T>(XmlWriter writer, XName elementName, XName childElementName, ICollection<T> collection, Action<T> writeElementPropertiesHandler)
        {
            if (collection == null || collection.Count == 0)
                return;

            if (string.IsNullOrEmpty(elementName.NamespaceName))
            {
                writer.WriteStartElement(elementName.LocalName);
            }
            else
                writer.WriteStartElement(elementName.LocalName, elementName.NamespaceName);
            foreach (var value in collection)
            {
                if (string.IsNullOrEmpty(childElementName.NamespaceName))
                {
                    writer.WriteStartElement(childElementName.LocalName);
                }
                else
                    writer.WriteStartElement(childElementName.LocalName, childElementName.NamespaceName);

                writeElementPropertiesHandler(value);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        protected void WriteCollection<T>(XmlWriter writer, XName elementName, ICollection<T> collection, Action<T> writeElementHandler)
        {
            if ((collection != null) && (collection.Count != 0))
            {
                // The collection element follows WriteNode's namespace rules, and the handler must
                // write each item's own element.
                WriteNode(writer, elementName, () =>
                {
                    foreach (T local in collection)
                        writeElementHandler(local);
                });
            }
        }

        protected static bool IsNotNull<T>(T value) where T : class
        {
            return !ReferenceEquals(value, null);
        }

        protected static bool IsNotNull(ExpressionInfo value)
        {
            return !ReferenceEquals(value, null);
        }

        protected static bool IsNotEmpty(string value)
        {
#pragma warning disable CA1820 // Test for empty strings using string length
            return !string.IsNullOrEmpty(value);
#pragma warning restore CA1820 // Test for empty strings using string length
        }

        protected static bool IsNotEmpty(Length length)
        {
            return length != Length.Empty;
        }

        protected static bool IsNotEmptyOrZero(Length length)
        {
            // Rejects both an unset length and a zero length.
            return length != Length.Empty && length != Length.Zero;
        }

        protected static bool IsNotEmpty(ExpressionInfo value)
        {
            return !value.IsNullOrEmpty();
        }

        /// <summary>
        /// For example, IsNotDefault(0) rejects 0 and passes 5; the comparison calls Equals on the
        /// value being tested.
        /// </summary>
        protected static Predicate<T> IsNotDefault<T>(T defVal)
        {
            return x => !x.Equals(defVal);
        }

        /// <summary>
        /// An empty conditions array always writes, because All over no predicates is true; the
        /// text is formatted with the invariant culture.
        /// </summary>
        protected static void WriteAttr<T>(XmlWriter writer, XName name, T value, params Predicate<T>[] conditions)
        {
            if (conditions.All(c => c(value)))
            {
                var text = Convert.ToString(value, CultureInfo.InvariantCulture);

                if (string.IsNullOrEmpty(name.NamespaceName))
                {
                    writer.WriteAttributeString(name.LocalName, text);
                }
                else
                    writer.WriteAttributeString(name.LocalName, name.NamespaceName, text);
            }
        }

        protected static void WriteIf<T>(XmlWriter writer, XName name, T value, params Predicate<T>[] conditions)
        {
            // The cast succeeds when T is bool or bool?, so booleans are written as XML's
            // lowercase "true" or "false" instead of .NET's "True".
            Nullable<bool> b = value as Nullable<bool>;
            if (b != null)
            {
                WriteIfImpl<T>(writer, name, value, x => XmlConvert.ToString(b.Value), conditions);
            }
            else if (value is IConvertible)
            {
                // IConvertible values such as numbers and dates are formatted
                // culture-independently, so 1.5 is written as "1.5" even where the current culture
                // would write "1,5".
                WriteIfImpl<T>(writer, name, value, ToInvariantString, conditions);
            }
            else
            {
                // Other types, such as ExpressionInfo or Length, are written with their own
                // ToString.
                WriteIfImpl<T>(writer, name, value, ToPlainString, conditions);
            }
        }

        static void WriteIfImpl<T>(XmlWriter writer, XName name, T value, Func<T, string> project, params Predicate<T>[] conditions)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            if (conditions == null)
                throw new ArgumentNullException("conditions");

            if (project == null)
                throw new ArgumentNullException("project");

            // When any condition fails, no element is written at all, so an omitted value and an
            // empty value are not distinguished on output.
            if (conditions.All(c => c(value)))
            {
                if (string.IsNullOrEmpty(name.NamespaceName))
                {
                    writer.WriteElementString(name.LocalName, project(value));
                }
                else
                    writer.WriteElementString(name.LocalName, name.NamespaceName, project(value));
            }
        }

        static string ToInvariantString<T>(T x)
        {
            return ((IConvertible)x).ToString(CultureInfo.InvariantCulture);
        }

        static string ToPlainString<T>(T x)
        {
            return x.ToString();
        }

        /// <summary>
        /// Reads the element's text and converts it to T with the invariant culture; for example,
        /// Read&lt;int&gt; on "42" returns 42, and Read&lt;string&gt; returns the text unchanged.
        /// </summary>
        protected T Read<T>(XmlReader reader)
        {
            if (reader == null) throw new ArgumentNullException("reader");

            var type = typeof(T);
            object value;
            if (type.IsEnum)
            {
                try
                {
                    value = Enum.Parse(type, reader.ReadString());
                }
                catch (ArgumentException e)
                {
                    Manager.RegisterWarning("The enum value is not recognized. {0}", e);
                    // An unrecognized enum name only logs a warning and becomes default(T),
                    // usually the member whose value is 0.
                    value = default(T);
                }
            }
            else
                value = reader.ReadString();

            // For non-enum types, text that cannot be converted to T makes Convert.ChangeType
            // throw, with no fallback.
            return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
