/*
 * Maps the members of T onto XML child elements, using delegates built by the fluent
 * PropertyCollection.Add and stored by member name. Write opens the surrogate's element, runs
 * every attribute delegate and then every element delegate, and closes it. Read walks the child
 * elements and matches them only against element properties by local name. Nested objects and
 * collection items are passed back to the owning Schema.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal sealed class Surrogate<T> : ISurrogate
	{
		private readonly XName _name;
		private readonly Schema _schema;
		private readonly IDictionary<string, Property> _attributes = new Dictionary<string, Property>();
		private readonly IDictionary<string, Property> _elements = new Dictionary<string, Property>();

		public Surrogate(XName name, Schema schema)
		{
			_name = name;
			_schema = schema;
		}

		public PropertyCollection Attributes()
		{
			// Attribute entries get no namespace, while element entries take the surrogate's
			// namespace.
			return new PropertyCollection(this, _attributes, XNamespace.None);
		}

		public PropertyCollection Elements()
		{
			return new PropertyCollection(this, _elements, _name.Namespace);
		}

		void ISurrogate.Read(XmlReader reader, object obj)
		{
			Read(reader, (T)obj);
		}

		void ISurrogate.Write(XmlWriter writer, object obj)
		{
			Write(writer, (T)obj);
		}

		public void Write(XmlWriter writer, T obj)
		{
			writer.WriteStartElement(_name.LocalName, _name.NamespaceName);
			foreach (var property in _attributes.Values)
				property.Write(writer, obj);
			foreach (var property in _elements.Values)
				property.Write(writer, obj);
			writer.WriteEndElement();
		}

		public void Read(XmlReader reader, T obj)
		{
			ReadElements(reader,
				() =>
				{
					Property property;
					// The match uses only the local name, so a child in another namespace still
					// matches, and children with no registered property are skipped.
					if (_elements.TryGetValue(reader.LocalName, out property))
					{
						property.Read(reader, obj);
						return true;
					}
					return false;
				});
		}

		private void ReadCollection(XmlReader reader, object list, XName itemName)
		{
			// Every child element becomes one item through the Schema and is appended to the
			// existing list; the child's name is never checked against itemName.
			var itemType = Reflector.GetItemType(list.GetType());
			var adder = Reflector.GenerateAdder(list, null, itemType);
			ReadElements(reader,
				() =>
				{
					var o = _schema.Read(reader, itemName, itemType);
					adder.Invoke(list, o);
					return true;
				});
		}

		private static void ReadElements(XmlReader reader, Func<bool> elementHandler)
		{
			// The starting element's name is captured, so the loop ends at its matching end tag. A
			// self-closing element such as <Body/> returns at once without advancing the reader.
			var name = reader.LocalName;
			if (!reader.IsEmptyElement)
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							if (!elementHandler())
								reader.Skip();
							break;
						case XmlNodeType.EndElement:
							if (reader.LocalName == name)
								return;
							break;
					}
				}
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
			private readonly Surrogate<T> _element;
			private readonly IDictionary<string, Property> _properties;
			private readonly XNamespace _namespace;

			internal PropertyCollection(Surrogate<T> element, IDictionary<string, Property> properties, XNamespace ns)
			{
				_element = element;
				_properties = properties;
				_namespace = ns;
			}

			public PropertyCollection Add<TValue>(Expression<Func<T, TValue>> property)
			{
				// The expression body must be a member access, or the cast below throws. The
				// setter is null for properties without a public setter, and fields throw.
				var getter = property.Compile();
				var setter = CreateSetter(property);
				var memberExpression = (MemberExpression)property.Body;
				var memberInfo = memberExpression.Member;
				var name = _namespace + memberInfo.Name;
				// Collection properties expect their items under the singular form of the member's
				// name.
				var itemName = _namespace + Inflector.ToSingular(memberInfo.Name);
				Func<TValue, bool> isDefaultValue = x => false;

				var defaultValueAttrs = (DefaultValueAttribute[])memberInfo.GetCustomAttributes(typeof(DefaultValueAttribute), true);
				// Only the first DefaultValueAttribute counts. For example, with [DefaultValue(0)]
				// on an int that is 0, Equals(0, 0) is true and nothing is written.
				if (defaultValueAttrs.Length > 0)
				{
					var defaultValue = defaultValueAttrs[0].Value;
					isDefaultValue = (TValue x) => Equals(x, defaultValue);
				}
				Action<XmlWriter, T> write =
					(writer, obj) =>
					{
						var value = getter(obj);
						if (isDefaultValue(value))
							return;
						// Strings are excluded because they enumerate as characters. An empty
						// collection writes no wrapper element, and each item is written under its
						// own type's element name.
						if (value is System.Collections.IEnumerable && !(value is string))
						{
							var enumerable = value as System.Collections.IEnumerable;
							var items = enumerable.Cast<object>().ToArray();
							if (items.Length > 0)
							{
								writer.WriteStartElement(name.LocalName, name.NamespaceName);
								foreach (var item in items)
									_element._schema.Write(writer, item);
								writer.WriteEndElement();
							}
						}
						else
						{
							_element._schema.Write(writer, name, value);
						}
					};

				Action<XmlReader, T> read =
					(reader, obj) =>
					{
						// Without a setter, the existing instance is filled in place, and
						// collections get their items appended.
						if (setter != null)
						{
							var value = _element._schema.Read<TValue>(reader, name);
							setter(obj, value);
						}
						else
						{
							var value = getter(obj);
							if (value is System.Collections.IEnumerable)
								_element.ReadCollection(reader, value, itemName);
							else
								_element._schema.Read(reader, value);
						}
					};

				// A second registration of the same member name throws here.
				_properties.Add(memberInfo.Name, new Property(read, write));

				return this;
			}

			public Surrogate<T> End()
			{
				return _element;
			}

			private static Action<T, TValue> CreateSetter<TValue>(Expression<Func<T, TValue>> expression)
			{
				var memberExpression = (MemberExpression)expression.Body;
				var property = memberExpression.Member as PropertyInfo;
				if (property != null)
				{
					// GetSetMethod() returns only a public setter, so a property with a private
					// setter is handled as read-only.
					var setMethod = property.GetSetMethod();
					if (setMethod == null)
						return null;
					var targetExp = Expression.Parameter(typeof(T), "target");
					var valueExp = Expression.Parameter(typeof(TValue), "value");
					var methodCallExp = Expression.Call(targetExp, setMethod, valueExp);
					var lambda = Expression.Lambda<Action<T, TValue>>(methodCallExp, targetExp, valueExp);
					return lambda.Compile();
				}
				throw new NotSupportedException();
			}
		}
	}
}
