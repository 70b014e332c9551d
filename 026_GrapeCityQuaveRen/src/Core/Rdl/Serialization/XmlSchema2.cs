/*
 * Maps CLR types to XML elements and reads or writes object graphs through that map. Element<T>
 * registers an ElementSchema, and Attributes()/Elements() with Add(x => x.Prop) build accessors
 * for its members, so types must be registered before Read or Write. On read, the reader sits on
 * an element; child elements are dispatched by local name to accessors, which convert text through
 * ValueConverters, recurse into a registered type, or fill an existing collection. On write, each
 * registered object emits its element, then its accessors' values, then the end tag.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class XmlSchema2
	{
		/// <summary>
		/// Keyed by exact runtime type: lookups use obj.GetType(), so a derived type needs its own
		/// registration. Registering the same T twice makes Dictionary.Add throw ArgumentException.
		/// </summary>
		private readonly IDictionary<Type, ISchemaNode> elements = new Dictionary<Type, ISchemaNode>();
		private readonly ValueConverters converters = new ValueConverters();

		public ElementSchema<T> Element<T>(XNamespace ns)
		{
			// For example, namespace "urn:x" with T = Report gives the name {urn:x}Report.
			XName name = ns + typeof(T).Name;
			return Element<T>(name);
		}

		public ElementSchema<T> Element<T>(XName name)
		{
			var element = new ElementSchema<T>(name, this);
			elements.Add(typeof(T), element);
			return element;
		}

		private ISchemaNode FindElement(Type type)
		{
			ISchemaNode element;
			return elements.TryGetValue(type, out element) ? element : null;
		}

		/// <summary>
		/// Precondition: the reader is on an element start. For an unregistered type the element's
		/// subtree is skipped rather than read.
		/// </summary>
		public void Read<T>(XmlReader reader, T obj)
		{
			var element = FindElement(obj.GetType());
			if (element != null)
				element.Read(reader, obj);
			else if (!reader.IsEmptyElement)
			{
				// The loop stops on the first node at the starting depth, which is this element's
				// end tag; the caller then reads on past it.
				var depth = reader.Depth;
				while (reader.Read() && reader.Depth > depth) { }
			}
		}

		public T Read<T>(XmlReader reader, XName name)
		{
			return (T)Read(reader, name, typeof(T));
		}

		/// <summary>
		/// Converter-backed types (scalars, byte arrays, enums) are read as element text. Any other
		/// type is created with its parameterless constructor and filled through its registered
		/// schema.
		/// </summary>
		public object Read(XmlReader reader, XName name, Type type)
		{
			XmlReader local_reader = reader;
			object value;
			// The text lambda only runs when a reader exists for the type, so the reader is not
			// advanced otherwise.
			if (converters.TryReadValue(() => local_reader.ReadString(), type, out value))
				return value;
			var obj = Activator.CreateInstance(type);
			Read(local_reader, obj);
			return obj;
		}

		/// <summary>
		/// Scalars and enums become a text-only element under the given name. Other objects are
		/// written by their registered schema, which emits that schema's own element name.
		/// </summary>
		public void Write(XmlWriter writer, XName name, object value)
		{
			string s;
			// Null values are not converted and write nothing.
			if (converters.TryWriteValue(value, out s, true))
				writer.WriteElementString(name.LocalName, name.NamespaceName, s);
			else if (value != null)
				Write(writer, value);
		}

		/// <summary>
		/// The value must be non-null, since GetType is called on it. Unregistered types write
		/// nothing.
		/// </summary>
		public void Write(XmlWriter writer, object value)
		{
			var element = FindElement(value.GetType());
			if (element != null)
				element.Write(writer, value);
		}
	}

	/// <summary>
	/// Describes one registered type: its element name plus two accessor maps keyed by member name,
	/// which are filled by PropertyCollection.Add.
	/// </summary>
	internal sealed class ElementSchema<T0> : ISchemaNode
	{
		// simple element/attribute handler
		internal class PropertyAccessor
		{
			private readonly Action<XmlReader, T0> readAction;
			private readonly Action<XmlWriter, T0> writeAction;

			public PropertyAccessor(Action<XmlReader, T0> read, Action<XmlWriter, T0> write)
			{
				readAction = read;
				writeAction = write;
			}

			public void Read(XmlReader reader, T0 obj)
			{
				readAction(reader, obj);
			}

			public void Write(XmlWriter writer, T0 obj)
			{
				writeAction(writer, obj);
			}
		}

		/// <summary>
		/// Fluent builder that appends accessors into one of the owner's maps, using that map's
		/// namespace; End returns the owner for chaining.
		/// </summary>
		public class PropertyCollection
		{
			private readonly ElementSchema<T0> _element;
			private readonly IDictionary<string, PropertyAccessor> _properties;
			private readonly XNamespace _namespace;

			internal PropertyCollection(ElementSchema<T0> element, IDictionary<string, PropertyAccessor> properties, XNamespace ns)
			{
				_element = element;
				_properties = properties;
				_namespace = ns;
			}

			/// <summary>
			/// The expression must be a plain member access such as x =&gt; x.Items, otherwise the
			/// cast throws InvalidCastException. Collection items use the singular form of the
			/// member name.
			/// </summary>
			public PropertyCollection Add<TValue>(System.Linq.Expressions.Expression<Func<T0, TValue>> property)
			{
				var member = ((System.Linq.Expressions.MemberExpression)property.Body).Member;
				var getter = property.Compile();
				var setter = CreateSetter(property);
				var name = _namespace + member.Name;
				var itemName = _namespace + Inflector.ToSingular(member.Name);
				// Without a DefaultValueAttribute no value counts as default, so every value goes
				// on to be written.
				Func<TValue, bool> isDefaultValue = _ => false;
				var attrs = (System.ComponentModel.DefaultValueAttribute[])member.GetCustomAttributes(typeof(System.ComponentModel.DefaultValueAttribute), true);
				if (attrs.Length != 0)
				{
					var defaultVal = attrs[0].Value;
					isDefaultValue = x => object.Equals(x, defaultVal);
				}
				Action<XmlReader, T0> read = (reader, obj) =>
				{
					// A property without a public setter is filled in place: existing collections
					// get items appended, and other objects are read into by their own schema.
					if (setter == null)
					{
						var oldValue = getter(obj);

						if (oldValue as System.Collections.IEnumerable != null)
						{
							_element.ReadCollection(reader, oldValue, itemName);
							return;
						}
						_element.schema.Read(reader, oldValue);
						return;
					}
					// A settable property gets a newly converted or newly created value assigned.
					var value = _element.schema.Read<TValue>(reader, name);
					setter(obj, value);
				};
				Action<XmlWriter, T0> write = (writer, obj) =>
				{
					var value = getter(obj);
					if (isDefaultValue(value)) return;

					// Strings and byte arrays are IEnumerable but must be written as scalar
					// values, so they are excluded here.
					var items = value is string || value is byte[] ? null : value as System.Collections.IEnumerable;
					if (items != null)
					{
						var itemsArray = items.Cast<object>().ToArray();
						// An empty collection writes no wrapper element. A list of two Field
						// objects writes <Fields><Field/><Field/></Fields>, and items of
						// unregistered types write nothing.
						if (itemsArray.Length != 0)
						{
							writer.WriteStartElement(name.LocalName, name.NamespaceName);
							for (int i = 0; i < itemsArray.Length; ++i)
							{
								var itemValue = itemsArray[i];
								_element.schema.Write(writer, itemValue);
							}
							writer.WriteEndElement();
						}
						return;
					}
					_element.schema.Write(writer, name, value);
				};
				// Adding the same member name twice throws ArgumentException.
				_properties.Add(member.Name, new PropertyAccessor(read, write));
				return this;
			}

			public ElementSchema<T0> End()
			{
				return _element;
			}

			/// <summary>
			/// Returns null for a property without a public setter, and the read path treats that
			/// as fill-in-place. Members that are not properties, such as fields, throw
			/// NotSupportedException.
			/// </summary>
			private static Action<T0, TValue> CreateSetter<TValue>(System.Linq.Expressions.Expression<Func<T0, TValue>> expression)
			{
				var propInfo = (((System.Linq.Expressions.MemberExpression)expression.Body).Member) as PropertyInfo;
				if (propInfo != null)
				{
					var setter = propInfo.GetSetMethod();
					if (setter == null)
						return null; // read only property

					var target = System.Linq.Expressions.Expression.Parameter(typeof(T0), "target");
					var value = System.Linq.Expressions.Expression.Parameter(typeof(TValue), "value");
					return System.Linq.Expressions.Expression.Lambda<Action<T0, TValue>>(System.Linq.Expressions.Expression.Call(target, setter, value), target, value).Compile();
				}
				throw new NotSupportedException();
			}

		}

		private readonly XName name;
		private readonly XmlSchema2 schema;
		/// <summary>
		/// Write emits every accessor from this map before any from elementProperties.
		/// </summary>
		private readonly IDictionary<string, PropertyAccessor> attributeProperties = new Dictionary<string, PropertyAccessor>();
		private readonly IDictionary<string, PropertyAccessor> elementProperties = new Dictionary<string, PropertyAccessor>();

		public ElementSchema(XName name, XmlSchema2 schema)
		{
			this.name = name;
			this.schema = schema;
		}

		public PropertyCollection Attributes()
		{
			// Attribute properties are named in no namespace, while element properties share the
			// namespace of this element's name.
			return new PropertyCollection(this, attributeProperties, XNamespace.None);
		}

		public PropertyCollection Elements()
		{
			return new PropertyCollection(this, elementProperties, name.Namespace);
		}

		void ISchemaNode.Read(XmlReader reader, object obj)
		{
			Read(reader, (T0)obj);
		}

		void ISchemaNode.Write(XmlWriter writer, object obj)
		{
			Write(writer, (T0)obj);
		}

		public void Write(XmlWriter writer, T0 obj)
		{
			writer.WriteStartElement(name.LocalName, name.NamespaceName);
			foreach (var p in attributeProperties.Values)
				p.Write(writer, obj);
			foreach (var p in elementProperties.Values)
				p.Write(writer, obj);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Children are matched by local name only, and the element map is checked first, so a name
		/// present in both maps resolves to the element property.
		/// </summary>
		public void Read(XmlReader reader, T0 obj)
		{
			ReadElements(reader, () =>
			{
				PropertyAccessor p;
				// Only child elements are matched on read; attribute properties are written as
				// child elements too, so they are matched here as well.
				if (elementProperties.TryGetValue(reader.LocalName, out p) || attributeProperties.TryGetValue(reader.LocalName, out p))
				{
					p.Read(reader, obj);
					return true;
				}
				return false;
			});
		}

		/// <summary>
		/// Every child element, whatever its name, becomes one item of the list's item type and is
		/// appended through the adder that TypeHelpers generates.
		/// </summary>
		private void ReadCollection(XmlReader reader, object list, XName itemName)
		{
			var itemType = TypeHelpers.GetItemType(list.GetType());
			var adder = TypeHelpers.GenerateAdder(list, null, itemType);
			ReadElements(reader, () =>
			{
				var item = schema.Read(reader, itemName, itemType);
				adder(list, item);
				return true;
			});
		}

		/// <summary>
		/// An empty element returns at once, leaving the reader on it. The stop test compares local
		/// names only, so handlers must leave the reader at or past each child's end tag. Otherwise
		/// a child end tag that shares the parent's name would end the loop early. Unhandled
		/// children are skipped whole.
		/// </summary>
		private static void ReadElements(XmlReader reader, Func<bool> elementHandler)
		{
			var startName = reader.LocalName;
			if (reader.IsEmptyElement)
				return;

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (!elementHandler() && !reader.IsEmptyElement)
						{
							var depth = reader.Depth;
							while (reader.Read() && reader.Depth > depth) { }
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == startName)
							return;
						break;
				}
			}
		}

	}
	/// <summary>
	/// Per-instance converters are looked up before the static built-ins, so Add or Enum can
	/// override a built-in type.
	/// </summary>
	internal sealed class ValueConverters
	{
		private readonly IDictionary<Type, ValueConverter> converters = new Dictionary<Type, ValueConverter>();
		private static readonly IDictionary<Type, ValueConverter> builtInConverters;

		private sealed class ValueConverter
		{
			private readonly Func<string, object> readFunc;
			private readonly Func<object, string> writeFunc;

			public ValueConverter(Func<string, object> read, Func<object, string> write)
			{
				readFunc = read;
				writeFunc = write;
			}

			public object Read(string value)
			{
				return readFunc(value);
			}

			public string Write(object value)
			{
				return writeFunc(value);
			}
		}

		/// <summary>
		/// Text is parsed with the invariant culture and written with XmlConvert, so true writes
		/// "true" and 1.5 writes "1.5". DateTime values are written in UTC mode.
		/// </summary>
		static ValueConverters()
		{
			builtInConverters = new Dictionary<Type, ValueConverter>();

			RegisterBuiltIn<string>(s => s, x => x);
			RegisterBuiltIn<bool>(s => System.Convert.ToBoolean(s, System.Globalization.CultureInfo.InvariantCulture), x => XmlConvert.ToString(x));
			RegisterBuiltIn<sbyte>(s => System.Convert.ToSByte(s, System.Globalization.CultureInfo.InvariantCulture), x => XmlConvert.ToString(x));
			RegisterBuiltIn<byte>(s => System.Convert.ToByte(s, System.Globalization.CultureInfo.InvariantCulture), x => XmlConvert.ToString(x));
			RegisterBuiltIn<short>(s => System.Convert.ToInt16(s, System.Globalization.CultureInfo.InvariantCulture), x => XmlConvert.ToString(x));
			RegisterBuiltIn<ushort>(s => System.Convert.ToUInt16(s, System.Globalization.CultureInfo.InvariantCulture), x => XmlConvert.ToString(x));
			RegisterBuiltIn<int>(s => System.Convert.ToInt32(s, System.Globalization.CultureInfo.InvariantCulture), x => XmlConvert.ToString(x));
			RegisterBuiltIn<uint>(s => System.Convert.ToUInt32(s, System.Globalization.CultureInfo.InvariantCulture), x => XmlConvert.ToString(x));
			RegisterBuiltIn<long>(s => System.Convert.ToInt64(s, System.Globalization.CultureInfo.InvariantCulture), x => XmlConvert.ToString(x));
			RegisterBuiltIn<ulong>(s => System.Convert.ToUInt64(s, System.Globalization.CultureInfo.InvariantCulture), x => XmlConvert.ToString(x));
			RegisterBuiltIn<float>(s => System.Convert.ToSingle(s, System.Globalization.CultureInfo.InvariantCulture), x => XmlConvert.ToString(x));
			RegisterBuiltIn<double>(s => System.Convert.ToDouble(s, System.Globalization.CultureInfo.InvariantCulture), x => XmlConvert.ToString(x));
			RegisterBuiltIn<decimal>(s => System.Convert.ToDecimal(s, System.Globalization.CultureInfo.InvariantCulture), x => XmlConvert.ToString(x));
			RegisterBuiltIn<DateTime>(s => System.Convert.ToDateTime(s, System.Globalization.CultureInfo.InvariantCulture), x => XmlConvert.ToString(x, XmlDateTimeSerializationMode.Utc));
			RegisterBuiltIn<byte[]>(s => System.Convert.FromBase64String(s), x => System.Convert.ToBase64String(x));
		}

		private static void RegisterBuiltIn<T>(Func<string, T> read, Func<T, string> write)
		{
			// Wraps typed delegates as object delegates; the (T)v cast unboxes value types on
			// write.
			builtInConverters.Add(typeof(T), new ValueConverter(s => read(s), v => write((T)v)));
		}

		/// <summary>
		/// Registering a type that already has a per-instance converter throws ArgumentException.
		/// </summary>
		public void Add<T>(Func<string, T> read, Func<T, string> write)
		{
			converters.Add(typeof(T), new ValueConverter(s => read(s), v => write((T)v)));
		}

		/// <summary>
		/// Other values are parsed with Enum.Parse, which throws on names the enum does not define.
		/// Because registered converters are checked first, this replaces the generic enum fallback
		/// for T.
		/// </summary>
		public void Enum<T>(T defval, bool ignoreCase)
		{
			var type = typeof(T);
			// The default enum value writes as an empty string; reading that empty string gives
			// the default value back.
			converters.Add(type, new ValueConverter(s => string.IsNullOrEmpty(s) ? (object)defval : System.Enum.Parse(type, s, ignoreCase), v => Equals(v, defval) ? "" : v.ToString()));
		}

		public void Enum<T>(T defval)
		{
			this.Enum<T>(defval, true);
		}

		/// <summary>
		/// The reader delegate is invoked only after a converter is found.
		/// </summary>
		internal bool TryReadValue(Func<string> reader, Type type, out object value)
		{
			var def = FindReader(type, true);
			if (def != null)
			{
				var str = reader();
				value = def(str);
				return true;
			}

			value = null;
			return false;
		}

		/// <summary>
		/// Null gives false with result "". With withEnumSupport, an enum without a converter is
		/// written via ToString, so a flags value writes as "A, B".
		/// </summary>
		internal bool TryWriteValue(Object value, out string result, Boolean withEnumSupport)
		{
			if (value == null)
			{
				result = "";
				return false;
			}

			var type = value.GetType();
			var def = FindConverter(type);
			if (def != null)
			{
				result = def.Write(value);
				return true;
			}
			if (value as System.Enum != null && withEnumSupport)
			{
				result = value.ToString();
				return true;
			}

			result = null;
			return false;
		}

		/// <summary>
		/// The enum fallback parses case-insensitively and returns the zero value on failure, so an
		/// unknown name such as "bogus" reads as the enum's 0 value instead of throwing.
		/// </summary>
		private Func<string, object> FindReader(Type type, bool withEnumSupport)
		{
			var def = FindConverter(type);
			if (def != null)
				return s => def.Read(s);
			if (withEnumSupport)
				if (type.IsEnum)
					return s => {
					try { return System.Enum.Parse(type, s, true); }
					catch (Exception) { return Activator.CreateInstance(type); }
				};
			return null;
		}

		private ValueConverter FindConverter(Type type)
		{
			ValueConverter def;
			if (converters.TryGetValue(type, out def) || builtInConverters.TryGetValue(type, out def))
				return def;
			return null;
		}

	}

}
