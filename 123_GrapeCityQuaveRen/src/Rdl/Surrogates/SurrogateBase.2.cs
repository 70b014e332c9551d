/*
 * Provides the typed base for surrogates that move one model type to and from XML. A read creates
 * a fresh TElement and passes it to the subclass's ReadElement, which drives one of the ReadNode
 * loops. Those loops walk the direct children of the current element, send each child to a
 * handler, and skip or consume any child that no handler takes. A write checks the object's type
 * and passes it to WriteElement. That method builds output with WriteNode, WriteCollection and the
 * conditional WriteIf, WriteAttr and WriteLengthIf helpers, each of which writes only when every
 * supplied predicate passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using Enumerable = System.Linq.Enumerable;
using Action = System.Action;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal abstract class SurrogateBase<TElement> : SurrogateBase where TElement : new()
	{
		private readonly string _elementName;

		protected SurrogateBase(Manager manager, string name) : base(manager)
		{
			_elementName = name;
		}

		public override string ElementName => _elementName;

		public virtual string ElementPrefix => null;

		public virtual string ElementNamespace => NamespaceURI;

		public override Type ObjectType => typeof(TElement);

		/// <summary>
		/// The new() constraint lets each read start from a default-constructed instance. The
		/// subclass fills that object in place, and the same object is returned.
		/// </summary>
		protected sealed override object OnRead(ManagedXmlReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException(nameof(reader));

			var element = new TElement();
			ReadElement(reader, element);
			return element;
		}

		protected abstract void ReadElement(ManagedXmlReader reader, TElement element);

		/// <summary>
		/// The type is checked before the cast, so a wrong object surfaces as an ArgumentException
		/// naming the parameter rather than as an InvalidCastException.
		/// </summary>
		protected sealed override void OnWrite(object reportObject, XmlWriter writer)
		{
			if (reportObject == null)
				throw new ArgumentNullException(nameof(reportObject));
			if (writer == null)
				throw new ArgumentNullException(nameof(writer));
			if (!ObjectType.IsInstanceOfType(reportObject))
				throw new ArgumentException("The element is not an instance of proper type.", nameof(reportObject));

			WriteElement(writer, (TElement)reportObject);
		}

		protected abstract void WriteElement(XmlWriter writer, TElement element);

		/// <summary>
		/// Only a ReportItem gets the Name attribute. For any other TElement the attribute is
		/// ignored.
		/// </summary>
		protected static void ReadNameFromAttr(TElement element, ManagedXmlReader reader)
		{
			var reportItem = element as ReportItem;
			if (reportItem != null)
				reportItem.Name = reader.GetAttribute("Name");
		}

		/// <summary>
		/// Walks the direct children of the current element until a closing tag whose local name
		/// matches name. An empty element has no children and no end tag, so the method returns at
		/// once.
		/// </summary>
		protected void ReadNode(XmlReader reader, XName name, Func<bool> readNodeHandler)
		{
			if (reader == null)
				throw new ArgumentNullException(nameof(reader));
			if (readNodeHandler == null)
				throw new ArgumentNullException(nameof(readNodeHandler));
			if (reader.IsEmptyElement)
				return;

			// After Skip the reader already stands on the next node, so this flag suppresses the
			// next Read. Without it, the node after a skipped child would be lost.
			var skipped = false;
			while (skipped || reader.Read())
			{
				skipped = false;
				if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == name.LocalName)
					break;
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (!readNodeHandler())
					{
						reader.Skip();
						skipped = true;
					}
					// Checked again after the handler or Skip, because either can leave the reader
					// on the parent's end tag. Reading on from there would run past this element.
					if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == name.LocalName)
						break;
				}
			}
		}

		/// <summary>
		/// Same walk for a typed item, but the end tag is matched against the element's own local
		/// name, captured before any reading. Attributes are read first because they can only be
		/// read while the reader is on the start tag.
		/// </summary>
		internal T ReadNode<T>(ManagedXmlReader reader, T item, Func<T, ManagedXmlReader, SurrogateBase<TElement>, bool> readNodeHandler, Action<T, ManagedXmlReader> readAttributes = null)
		{
			if (reader == null)
				throw new ArgumentNullException(nameof(reader));
			if (readNodeHandler == null)
				throw new ArgumentNullException(nameof(readNodeHandler));
			if (reader.HasAttributes && readAttributes != null)
				readAttributes(item, reader);
			if (reader.IsEmptyElement)
				return item;

			string name = reader.LocalName;
			var skipped = false;
			while (skipped || reader.Read())
			{
				skipped = false;
				if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == name)
					break;
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (!readNodeHandler(item, reader, this))
					{
						reader.Skip();
						skipped = true;
					}
					if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == name)
						break;
				}
			}

			return item;
		}

		/// <summary>
		/// Wraps the handler so it always reports success. The loop then never calls Skip, so the
		/// handler must consume any child it does not want, as the dictionary overloads do.
		/// </summary>
		protected void ReadNode(XmlReader reader, XName name, Action readNodeHandler)
		{
			ReadNode(reader, name, new Func<bool>(
				() =>
				{
					readNodeHandler();
					return true;
				}
			));
		}

		protected T ReadNode<T>(T item, ManagedXmlReader reader, XName name, Dictionary<XName, Action<T, ManagedXmlReader, SurrogateBase<TElement>>> readNodeHandlers, Action<T, ManagedXmlReader> readAttributes = null)
		{
			if (reader.AttributeCount > 0 && readAttributes != null)
				readAttributes(item, reader);

			ReadNode(reader, name, new Action(() =>
			{
				Action<T, ManagedXmlReader, SurrogateBase<TElement>> readNodeHandler;
				// A handler keyed by the full namespaced name wins; the bare local name is the
				// fallback. If neither matches, the child is passed over with its contents.
				XName xName = XNamespace.Get(reader.NamespaceURI).GetName(reader.LocalName);
				if (readNodeHandlers.TryGetValue(xName, out readNodeHandler) == false)
				{
					xName = reader.LocalName;
					readNodeHandlers.TryGetValue(xName, out readNodeHandler);
				}
				if (readNodeHandler != null)
					readNodeHandler(item, reader, this);
				else if (!reader.IsEmptyElement)
				{
					// Reading until an end tag at the child's own depth consumes the whole subtree
					// and leaves the reader on the child's end tag. The outer loop then reads past
					// it.
					int depth = reader.Depth;
					while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)) { }
				}
			}));

			return item;
		}

		/// <summary>
		/// Same dispatch as the typed overload above, for handlers that take no arguments and
		/// capture their own state.
		/// </summary>
		protected void ReadNode(XmlReader reader, XName name, Dictionary<XName, Action> readNodeHandlers)
		{
			ReadNode(reader, name, new Action(() =>
			{
				Action readNodeHandler;
				XName xName = XNamespace.Get(reader.NamespaceURI).GetName(reader.LocalName);
				if (readNodeHandlers.TryGetValue(xName, out readNodeHandler) == false)
				{
					xName = reader.LocalName;
					readNodeHandlers.TryGetValue(xName, out readNodeHandler);
				}
				if (readNodeHandler != null)
					readNodeHandler();
				else if (!reader.IsEmptyElement)
				{
					int depth = reader.Depth;
					while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)) { }
				}
			}));
		}

		/// <summary>
		/// SkipInvalid always comes first, so an undefined or invalid length is never written
		/// whatever the caller passes. A capacity of 3 holds it plus two caller conditions without
		/// resizing.
		/// </summary>
		protected static void WriteLengthIf(XmlWriter writer, Length length, string elementName, params Predicate<Length>[] conditions)
		{
			var allConditions = new List<Predicate<Length>>(3) { Condition.SkipInvalid };
			if (conditions != null)
				allConditions.AddRange(conditions);
			WriteIf(writer, elementName, length, allConditions.ToArray());
		}

		/// <summary>
		/// The start tag uses the prefix when one is given. Otherwise it uses the name's namespace
		/// if there is one, or else a bare local name. The handler writes only what goes between
		/// the start and end tags.
		/// </summary>
		protected void WriteNode<T>(XmlWriter writer, string prefix, XName name, T item, Action<T> writeNodeHanlder)
		{
			if (writer == null)
				throw new ArgumentNullException(nameof(writer));
			if (writeNodeHanlder == null)
				throw new ArgumentNullException(nameof(writeNodeHanlder));

			if (!String.IsNullOrEmpty(prefix))
				writer.WriteStartElement(prefix, name.LocalName, name.NamespaceName);
			else if (String.IsNullOrEmpty(name.NamespaceName))
				writer.WriteStartElement(name.LocalName);
			else
				writer.WriteStartElement(name.LocalName, name.NamespaceName);

			writeNodeHanlder(item);
			writer.WriteEndElement();
		}

		protected void WriteNode<T>(XmlWriter writer, XName name, T item, Action<XmlWriter, T, SurrogateBase<TElement>> writeNodeHanlder)
		{
			if (writer == null)
				throw new ArgumentNullException(nameof(writer));
			if (writeNodeHanlder == null)
				throw new ArgumentNullException(nameof(writeNodeHanlder));

			if (String.IsNullOrEmpty(name.NamespaceName))
				writer.WriteStartElement(name.LocalName);
			else
				writer.WriteStartElement(name.LocalName, name.NamespaceName);

			writeNodeHanlder(writer, item, this);
			writer.WriteEndElement();
		}

		protected void WriteDDNode<T>(XmlWriter writer, string elementName, T item, Action<XmlWriter, T, SurrogateBase<TElement>> writeNodeHanlder)
		{
			if (writer == null)
				throw new ArgumentNullException(nameof(writer));
			if (writeNodeHanlder == null)
				throw new ArgumentNullException(nameof(writeNodeHanlder));

			writer.WriteDDStartElement(elementName, Manager);

			writeNodeHanlder(writer, item, this);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Each item is built by itemConstructor and filled by the property-handler form of
		/// ReadNode, then added. The next overload does the same using new T().
		/// </summary>
		internal ICollection<T> ReadCollection<T>(ManagedXmlReader reader, ICollection<T> collection, XName itemElementName, Func<T> itemConstructor, Func<T, ManagedXmlReader, SurrogateBase<TElement>, bool> readItemPropHandler, Action<T, ManagedXmlReader> readAttributes = null, bool ignoreSerializationExceptions = false)
	    {
	        return ReadCollection(reader, collection, itemElementName,
	            ((r, surrogate) => surrogate.ReadNode(r, itemConstructor(), readItemPropHandler, readAttributes)),
	            ignoreSerializationExceptions);
	    }

		internal ICollection<T> ReadCollection<T>(ManagedXmlReader reader, ICollection<T> collection, XName itemElementName, Func<T, ManagedXmlReader, SurrogateBase<TElement>, bool> readItemPropHandler, Action<T, ManagedXmlReader> readAttributes = null, bool ignoreSerializationExceptions = false) where T : new()
		{
			return ReadCollection(reader, collection, itemElementName,
				((r, surrogate) => surrogate.ReadNode(r, new T(), readItemPropHandler, readAttributes)),
				ignoreSerializationExceptions);
		}

		/// <summary>
		/// Every direct child must have itemElementName's local name. Any other child throws
		/// SerializationException, or, with ignoreSerializationExceptions, is reported as unhandled
		/// so ReadNode skips it. Items are added to the caller's collection, and the same
		/// collection is returned.
		/// </summary>
		internal ICollection<T> ReadCollection<T>(ManagedXmlReader reader, ICollection<T> collection, XName itemElementName, Func<ManagedXmlReader, SurrogateBase<TElement>, T> readElementHandler, bool ignoreSerializationExceptions = false)
		{
			XName name = reader.LocalName;
			ReadNode(reader, name, () =>
			{
				if (reader.LocalName != itemElementName.LocalName)
				{
					if (!ignoreSerializationExceptions)
					{
						throw new SerializationException("Unexpected collection element.");
					}

					return false;
				}

				new Action(() =>
				{
					collection.Add(readElementHandler(reader, this));
				})
				.Invoke();

				return true;
			});

			return collection;
		}

		/// <summary>
		/// A null or empty collection writes nothing, not even the wrapper element. Otherwise each
		/// item gets its own childElementName element, and the handler writes only that element's
		/// contents.
		/// </summary>
		internal void WriteCollection<T>(XmlWriter writer, XName elementName, XName childElementName, ICollection<T> collection, Action<XmlWriter, T> writeElementPropertiesHandler)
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
		/// Here the handler writes each item's whole element itself. This method writes only the
		/// wrapper, and skips even that for a null or empty collection.
		/// </summary>
		internal void WriteCollection<T>(XmlWriter writer, XName elementName, ICollection<T> collection, Action<T> writeElementHandler)
		{
			if (collection == null || collection.Count == 0)
				return;

			WriteNode(writer, null, elementName, collection, c =>
			{
				foreach (var item in c)
				{
					writeElementHandler(item);
				}
			});
		}

		protected static bool IsNotNull<T>(T value) where T : class
		{
			return value != null;
		}

		protected static bool IsNotNull(ExpressionInfo value)
		{
			return value != null;
		}

		protected static bool IsNotEmpty(string value)
		{
			return !String.IsNullOrEmpty(value);
		}

		protected static bool IsNotEmpty(Length length)
		{
			return length != Length.Empty;
		}

		/// <summary>
		/// Unlike IsNotEmpty, this also rejects a zero length in any unit.
		/// </summary>
		protected static bool IsNotEmptyOrZero(Length length)
		{
			return length != Length.Empty && !length.IsZero;
		}

		protected static bool IsNotEmpty(ExpressionInfo value)
		{
			return !value.IsNullOrEmpty();
		}

		/// <summary>
		/// Compares with Equals, so IsNotDefault(0) rejects 0 and accepts 5.
		/// </summary>
		protected static Predicate<T> IsNotDefault<T>(T defVal)
		{
			return x => !x.Equals(defVal);
		}

		/// <summary>
		/// Every condition must hold. With no conditions, All returns true and the attribute is
		/// always written. Values use the invariant culture, so 1.5 is written as 1.5 in any
		/// locale.
		/// </summary>
		protected static void WriteAttr<T>(XmlWriter writer, XName name, T value, params Predicate<T>[] conditions)
		{
			if (!conditions.All(c => c(value)))
				return;
			string strVal = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			if (String.IsNullOrEmpty(name.NamespaceName))
				writer.WriteAttributeString(name.LocalName, strVal);
			else
				writer.WriteAttributeString(name.LocalName, name.NamespaceName, strVal);
		}

		/// <summary>
		/// Booleans go through XmlConvert, giving XML's lowercase true and false instead of True
		/// and False. Other IConvertible values use the invariant culture, and anything else uses
		/// its own ToString.
		/// </summary>
		protected static void WriteIf<T>(XmlWriter writer, XName name, T value, params Predicate<T>[] conditions)
		{
			if (value is bool b)
			{
				WriteIfImpl(writer, name, value, x => XmlConvert.ToString(b), conditions);
			}
			else if (value is IConvertible)
			{
				WriteIfImpl(writer, name, value, x => ((IConvertible)x).ToString(System.Globalization.CultureInfo.InvariantCulture), conditions);
			}
			else
			{
				WriteIfImpl(writer, name, value, x => x.ToString(), conditions);
			}
		}

		/// <summary>
		/// When conditions is an empty array the element is always written. A null array throws.
		/// </summary>
		private static void WriteIfImpl<T>(XmlWriter writer, XName name, T value, Func<T, string> project, params Predicate<T>[] conditions)
		{
			if (writer == null)
				throw new ArgumentNullException(nameof(writer));
			if (conditions == null)
				throw new ArgumentNullException(nameof(conditions));
			if (project == null)
				throw new ArgumentNullException(nameof(project));

			if (conditions.All(c => c(value)))
			{
				if (String.IsNullOrEmpty(name.NamespaceName))
					writer.WriteElementString(name.LocalName, project(value));
				else
					writer.WriteElementString(name.LocalName, name.NamespaceName, project(value));
			}
		}

		/// <summary>
		/// Line and position are taken before ReadString moves the reader, so ValidateInteger
		/// reports the position of the element being read.
		/// </summary>
		internal static int ReadInt(ManagedXmlReader reader, int min, int max)
		{
			int line = reader.LineNumber, pos = reader.LinePosition;
			return SurrogateCommon.ValidateInteger(reader.ReadString(), "ZIndex", min, max, line, pos);
		}

		internal static Length ReadLength(ManagedXmlReader reader, int min, int max)
		{
			return SurrogateCommon.ValidateLength(reader.ReadString(), reader.LocalName, min, max);
		}

		internal static ExpressionInfo ReadBoolExpr(ManagedXmlReader reader)
		{
			return SurrogateCommon.ValidateBooleanExpression(reader.ReadString(), reader.LocalName, reader.LineNumber, reader.LinePosition);
		}

		internal static ExpressionInfo ReadStringExpr(ManagedXmlReader reader)
		{
			return ExpressionInfo.Parse(reader.ReadString());
		}

		/// <summary>
		/// An enum that fails to parse, including an empty string, yields default(T), the enum's
		/// zero value, and parsing is case-sensitive. Other types are converted from the text with
		/// the invariant culture, so "12" becomes 12 for int, while unconvertible text throws from
		/// ChangeType.
		/// </summary>
		internal T Read<T>(XmlReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException(nameof(reader));

			Type t = typeof(T);
			object value;
			if (t.IsEnum)
			{
				try
				{
					value = Enum.Parse(t, reader.ReadString());
				}
				catch (ArgumentException)
				{
					// treat enum value parsing exception as enum value absence
					value = default(T);
				}
			}
			else
				value = reader.ReadString();
			return (T)Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture);
		}

		public class Condition
		{
			/// <summary>
			/// A length passes only when it is defined and valid.
			/// </summary>
			public static Predicate<Length> SkipInvalid = new Predicate<Length>(len => !len.IsUndefined && len.IsValid);
			/// <summary>
			/// Rejects only a zero length originally given in points: 0pt fails, while 0cm and 2pt
			/// pass.
			/// </summary>
			public static Predicate<Length> SkipDefault = new Predicate<Length>(len => !len.IsZero || len.OriginalUnit != Length.Unit.Points);
			/// <summary>
			/// The returned predicate ignores its length and gives the same answer for every value.
			/// </summary>
			public static Predicate<Length> Const(bool val) => val ? new Predicate<Length>(len => true) : new Predicate<Length>(len => false);
			/// <summary>
			/// IsCellLocated is evaluated once, when the predicate is built, not each time the
			/// predicate is called.
			/// </summary>
			public static Predicate<Length> NotCellLocated(ReportItem item) => Const(!IsCellLocated(item));
		}
	}
}
