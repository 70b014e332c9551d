/*
 * Maps .NET objects to XML through per-type schemas. XmlMapper keeps one XElementSchema per CLR
 * type, and each schema holds read and write delegates built from member-access lambdas and keyed
 * by member name. Values whose type TypeMap can convert (core scalars, byte[], registered enums
 * and custom types) become element text; other objects go through the schema registered for their
 * runtime type, and collections become a wrapper element with one child per item. Reading creates
 * instances with Activator and hands each child element to the property with the same local name,
 * skipping unknown ones. A type must be registered through Element before Read or Write can handle
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class XmlMapper
	{
		/// <summary>
		/// Holds one schema per CLR type; registering the same type twice throws from
		/// Dictionary.Add.
		/// </summary>
		private readonly IDictionary<Type, IElementMap> _elements = new Dictionary<Type, IElementMap>();
		private readonly TypeMap _map = new TypeMap();

		public XElementSchema<T> Element<T>(XNamespace ns)
		{
			// The element name is the type's short name in the given namespace, so a type named
			// Foo maps to {ns}Foo.
			var name = ns + typeof(T).Name;
			return Element<T>(name);
		}

		public XElementSchema<T> Element<T>(XName name)
		{
			var element = new XElementSchema<T>(name, this);
			_elements.Add(typeof(T), element);
			return element;
		}

		private IElementMap GetSchemaElement(Type type)
		{
			return _elements.TryGetValue(type, out IElementMap element) ? element : null;
		}

		public void Read<T>(XmlReader reader, T obj)
		{
			// Lookup uses the runtime type rather than T, so a derived type needs its own
			// registration; an unregistered type has its whole element skipped.
			var el = GetSchemaElement(obj.GetType());
			if (el != null)
			{
				el.Read(reader, obj);
			}
			else
			{
				reader.Skip();
			}
		}

		public T Read<T>(XmlReader reader, XName name)
		{
			return (T)Read(reader, name, typeof(T));
		}

		public object Read(XmlReader reader, XName name, Type type)
		{
			if (_map.TryReadType(() => reader.ReadString(), type, out object value))
				return value;
			// Types TypeMap cannot convert need a public parameterless constructor here; the new
			// object is then filled by its registered schema, or its element is skipped.
			var item = Activator.CreateInstance(type);
			Read(reader, item);
			return item;
		}

		public void Write(XmlWriter writer, XName name, object value)
		{
			// TryWriteType returns false for null; a null value writes nothing.
			if (_map.TryWriteType(value, out string stringValue, true))
				writer.WriteElementString(name.LocalName, name.NamespaceName, stringValue);
			else if (value != null)
			{
				// Non-scalar values are written by the schema registered for their runtime type,
				// and nothing is written when none is registered.
				Write(writer, value);
			}
		}

		public void Write(XmlWriter writer, object value)
		{
			var element = GetSchemaElement(value.GetType());
			element?.Write(writer, value);
		}
	}

	internal sealed class XElementSchema<T> : IElementMap
	{
		private readonly XName _name;
		private readonly XmlMapper _schema;
		/// <summary>
		/// Both dictionaries are keyed by member name, so each member can be added only once to
		/// each.
		/// </summary>
		private readonly IDictionary<string, Property> _elements = new Dictionary<string, Property>();
		private readonly IDictionary<string, Property> _attributes = new Dictionary<string, Property>();

		public XElementSchema(XName name, XmlMapper schema)
		{
			_name = name;
			_schema = schema;
		}

		/// <summary>
		/// Attribute properties get no namespace, while element properties use the namespace of
		/// this schema's element name.
		/// </summary>
		public XElementSchema<T>.PropertyCollection Attributes() => new PropertyCollection(this, _attributes, XNamespace.None);

		public PropertyCollection Elements() => new PropertyCollection(this, _elements, _name.Namespace);

		void IElementMap.Read(XmlReader reader, object obj)
		{
			Read(reader, (T)obj);
		}

		void IElementMap.Write(XmlWriter writer, object obj)
		{
			Write(writer, (T)obj);
		}

		/// <summary>
		/// Attribute properties are written before element properties, each group in the order its
		/// dictionary enumerates.
		/// </summary>
		public void Write(XmlWriter writer, T obj)
		{
			writer.WriteStartElement(_name.LocalName, _name.NamespaceName);
			foreach (var property in _attributes.Values)
			{
				property.Write(writer, obj);
			}
			foreach (var property in _elements.Values)
			{
				property.Write(writer, obj);
			}
			writer.WriteEndElement();
		}

		public void Read(XmlReader reader, T obj)
		{
			// Children whose local name matches no element property make the callback return
			// false, and Close then skips them.
			Close(reader, () =>
			{
				if (!_elements.TryGetValue(reader.LocalName, out Property property))
					return false;
				property.Read(reader, obj);
				return true;
			});
		}

		internal class Property
		{
			private readonly Action<XmlReader, T> _read;
			private readonly Action<XmlWriter, T> _write;

			public Property(Action<XmlReader, T> read, Action<XmlWriter, T> write)
			{
				_read = read;
				_write = write;
			}

			public void Read(XmlReader reader, T obj)
			{
				_read(reader, obj);
			}

			public void Write(XmlWriter writer, T obj)
			{
				_write(writer, obj);
			}
		}

		public class PropertyCollection
		{
			private readonly XElementSchema<T> _element;
			private readonly IDictionary<string, Property> _properties;
			private readonly XNamespace _namespace;

			internal PropertyCollection(XElementSchema<T> element, IDictionary<string, Property> properties, XNamespace ns)
			{
				_element = element;
				_properties = properties;
				_namespace = ns;
			}

			/// <summary>
			/// The lambda body must be a plain member access such as x =&gt; x.Items, or the
			/// MemberExpression cast throws.
			/// </summary>
			public PropertyCollection Add<TValue>(Expression<Func<T, TValue>> property)
			{
				var getter = property.Compile();
				var setter = CreateSetter(property);
				var m = (MemberExpression)property.Body;
				var memberInfo = m.Member;
				var name = _namespace + memberInfo.Name;
				var itemName = _namespace + Inflector.ToSingular(memberInfo.Name);
				// Without a DefaultValueAttribute every value is written; with one, a value equal
				// to it by object.Equals is omitted, e.g. [DefaultValue(0)] on an int property
				// writes nothing for 0.
				Func<TValue, bool> isDefaultValue = x => false;
				var attribs = (DefaultValueAttribute[])memberInfo.GetCustomAttributes(typeof(DefaultValueAttribute), true);
				if (attribs.Length > 0)
				{
					var defaultValue = attribs[0].Value;
					isDefaultValue = x => object.Equals(x, defaultValue);
				}
				var write = new Action<XmlWriter, T>((writer, obj) =>
				{
					var value = getter(obj);
					if (isDefaultValue(value))
						return;
					// Strings also implement IEnumerable, but a string value is written as text.
					if (value is IEnumerable enumerable && !(value is string))
					{
						// An empty sequence writes no wrapper element, and each item is written by
						// the schema registered for its own runtime type.
						var items = enumerable.Cast<object>().ToArray();
						if (items.Length > 0)
						{
							writer.WriteStartElement(name.LocalName, name.NamespaceName);
							foreach (var item in items)
							{
								_element._schema.Write(writer, item);
							}
							writer.WriteEndElement();
						}
					}
					else
					{
						_element._schema.Write(writer, name, value);
					}
				});
				var read = new Action<XmlReader, T>((reader, obj) =>
				{
					// Members without a public setter are filled in place: a collection gets items
					// appended, and any other object is read by its own schema.
					if (setter == null)
					{
						var propCollection = getter(obj);
						if (propCollection is IEnumerable)
						{
							_element.ReadCollectionElements(reader, propCollection, itemName);
						}
						else
						{
							_element._schema.Read(reader, propCollection);
						}
					}
					else
					{
						// A settable member receives a new value, either converted from the
						// element text or a freshly built object.
						var value = _element._schema.Read<TValue>(reader, name);
						setter(obj, value);
					}
				});
				_properties.Add(memberInfo.Name, new Property(read, write));
				return this;
			}

			public XElementSchema<T> End() => _element;

			/// <summary>
			/// Returns null when the property has no public setter; a field member throws
			/// NotSupportedException instead.
			/// </summary>
			private static Action<T, TRet> CreateSetter<TRet>(Expression<Func<T, TRet>> expression)
			{
				if (((MemberExpression)expression.Body).Member is PropertyInfo propInfo)
				{
					var setMethod = propInfo.GetSetMethod();
					if (setMethod == null)
						return null;
					var target = Expression.Parameter(typeof(T), "target");
					var value = Expression.Parameter(typeof(TRet), "value");
					var method = Expression.Call(target, setMethod, value);
					var lambda = Expression.Lambda<Action<T, TRet>>(method, target, value);
					return lambda.Compile();
				}
				throw new NotSupportedException();
			}
		}

		private void ReadCollectionElements(XmlReader reader, object list, XName itemName)
		{
			// Every child element becomes one item of the list's item type and is appended through
			// the generated adder, whatever its local name.
			var itemType = ReflectionExtensions.GetItemType(list.GetType());
			var adder = ReflectionExtensions.GenerateAdder(list, null, itemType);
			Close(reader, () =>
			{
				var item = _schema.Read(reader, itemName, itemType);
				adder(list, item);
				return true;
			});
		}

		/// <summary>
		/// Consumes the current element's children up to the first end tag carrying the starting
		/// element's local name, giving each child element to readElement; an empty element
		/// consumes nothing.
		/// </summary>
		private static void Close(XmlReader reader, Func<bool> readElement)
		{
			var name = reader.LocalName;
			if (!reader.IsEmptyElement)
			{
				// Skip already leaves the reader on the next node, so that node is not read past.
				var skipped = false;
				while (skipped || reader.Read())
				{
					skipped = false;
					var type = reader.NodeType;
					if (type == XmlNodeType.Element)
					{
						if (!readElement())
						{
							reader.Skip();
							skipped = true;
						}
					}
					else if (type == XmlNodeType.EndElement && reader.LocalName == name)
						break;
				}
			}
		}
	}

	internal sealed class TypeMap
	{
		/// <summary>
		/// Per-instance registrations are checked before the shared CoreTypes, so Add or Enum can
		/// replace a core type's format, and registering one type twice throws.
		/// </summary>
		private readonly IDictionary<Type, Surrogate> _map = new Dictionary<Type, Surrogate>();
		private static readonly IDictionary<Type, Surrogate> CoreTypes;

		static TypeMap()
		{
			CoreTypes = new Dictionary<Type, Surrogate>();
			AddCoreType(s => s, s => s); // string
			AddCoreType(s => Convert.ToBoolean(s, CultureInfo.InvariantCulture), s => XmlConvert.ToString(s)); // bool
			AddCoreType(s => Convert.ToSByte(s, CultureInfo.InvariantCulture), s => XmlConvert.ToString(s)); // sbyte
			AddCoreType(s => Convert.ToByte(s, CultureInfo.InvariantCulture), s => XmlConvert.ToString(s)); // byte
			AddCoreType(s => Convert.ToInt16(s, CultureInfo.InvariantCulture), s => XmlConvert.ToString(s)); // short
			AddCoreType(s => Convert.ToUInt16(s, CultureInfo.InvariantCulture), s => XmlConvert.ToString(s)); // ushort
			AddCoreType(s => Convert.ToInt32(s, CultureInfo.InvariantCulture), s => XmlConvert.ToString(s)); // int
			AddCoreType(s => Convert.ToUInt32(s, CultureInfo.InvariantCulture), s => XmlConvert.ToString(s)); // uint
			AddCoreType(s => Convert.ToInt64(s, CultureInfo.InvariantCulture), s => XmlConvert.ToString(s)); // long
			AddCoreType(s => Convert.ToUInt64(s, CultureInfo.InvariantCulture), s => XmlConvert.ToString(s)); // ulong
			AddCoreType(s => Convert.ToSingle(s, CultureInfo.InvariantCulture), s => XmlConvert.ToString(s)); // float
			AddCoreType(s => Convert.ToDouble(s, CultureInfo.InvariantCulture), s => XmlConvert.ToString(s)); // double
			AddCoreType(s => Convert.ToDecimal(s, CultureInfo.InvariantCulture), s => XmlConvert.ToString(s)); // decimal
			// DateTime values are written in UTC serialization mode, while reading uses
			// Convert.ToDateTime with the invariant culture.
			AddCoreType(s => Convert.ToDateTime(s, CultureInfo.InvariantCulture), s => XmlConvert.ToString(s, XmlDateTimeSerializationMode.Utc)); // DateTime
			AddCoreType(Convert.FromBase64String, Convert.ToBase64String); // byte[]
		}

		private static void AddCoreType<T>(Func<string, T> read, Func<T, string> write)
		{
			// Wraps the typed delegates into object-based ones, casting back to T when writing.
			CoreTypes.Add(typeof(T), new Surrogate(s => read(s), o => write((T)o)));
		}

		public void Add<T>(Func<string, T> read, Func<T, string> write)
		{
			_map.Add(typeof(T), new Surrogate(s => read(s), o => write((T)o)));
		}

		public void Enum<T>(T defval, bool ignoreCase)
		{
			var type = typeof(T);
			// The declared default is written as an empty string and read back as the default.
			_map.Add(type, new Surrogate(s => s.Length == 0 ? defval : System.Enum.Parse(type, s, ignoreCase), value => value.Equals(defval) ? "" : value.ToString()));
		}
		/// <summary>
		/// This overload parses enum names case-insensitively.
		/// </summary>
		public void Enum<T>(T defval) => Enum<T>(defval, true);

		internal bool TryReadType(Func<string> readValue, Type type, out object value)
		{
			var read = FindTypeReader(type, true);
			if (read != null)
			{
				// The element text is consumed only when a converter exists, so for other types
				// the reader stays on the element for the object path.
				var stringValue = readValue();
				value = read(stringValue);
				return true;
			}
			value = null;
			return false;
		}

		internal bool TryWriteType(object value, out string stringValue, bool enumsAsStrings)
		{
			if (value == null)
			{
				// Returns an empty string but false, so callers must test the result rather than
				// the string.
				stringValue = "";
				return false;
			}
			var type = value.GetType();
			var serializer = FindTypeWriter(type);
			if (serializer != null)
			{
				stringValue = serializer.Write(value);
				return true;
			}

			// An enum with no registered converter falls back to ToString when enumsAsStrings is
			// set, so a flags value can give "A, B".
			if (enumsAsStrings && value is System.Enum)
			{
				stringValue = value.ToString();
				return true;
			}
			stringValue = null;
			return false;
		}

		private Func<string, object> FindTypeReader(Type type, bool readTypesAsEnums)
		{
			// A Surrogate holds both directions, so the writer lookup also supplies the reader.
			var def = FindTypeWriter(type);
			if (def != null)
				return stringValue => def.Read(stringValue);
			// Unregistered enums parse case-insensitively, and text that fails to parse, such as
			// "" or an unknown name, yields the enum's zero value.
			if (readTypesAsEnums && type.IsEnum)
			{
				return stringValue =>
				{
					try
					{
						return System.Enum.Parse(type, stringValue, true);
					}
					catch (Exception)
					{
						return Activator.CreateInstance(type);
					}
				};
			}
			return null;
		}

		private Surrogate FindTypeWriter(Type type)
		{
			if (!_map.TryGetValue(type, out Surrogate def))
			{
				if (!CoreTypes.TryGetValue(type, out def))
					return null;
				return def;
			}
			return def;
		}

		private class Surrogate
		{
			private readonly Func<string, object> _read;
			private readonly Func<object, string> _write;

			public Surrogate(Func<string, object> read, Func<object, string> write)
			{
				_read = read;
				_write = write;
			}

			public object Read(string value)
			{
				return _read(value);
			}

			public string Write(object value)
			{
				return _write(value);
			}
		}
	}
}
