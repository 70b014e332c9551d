/*
 * Maps CLR types to XML through surrogates set up in code. Element<T> registers a Surrogate<T>
 * under the type, and its Attributes() and Elements() builders turn member expressions into
 * compiled getter and setter pairs. Writing walks the registered properties: simple values become
 * text elements, enumerables become wrapper elements with one child per item, and other objects go
 * to the surrogate of their runtime type. Reading matches child elements by local name, fills
 * objects and collections created with parameterless constructors, and skips content it cannot
 * match. Every type must be registered before it is read or written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    [SuppressMessage(
        "Microsoft.Maintainability",
        "CA1506:AvoidExcessiveClassCoupling",
        Justification = "Not too many classes.")]
    internal sealed class Schema
    {
        // Public Methods.
        public Surrogate<T> Element<T>(XNamespace ns)
        {
            // The element name is the CLR type's short name in the given namespace; for a type
            // named Report, this gives {ns}Report.
            var name = ns + typeof(T).Name;
            return Element<T>(name);
        }

        public Surrogate<T> Element<T>(XName name)
        {
            var surrogate = new Surrogate<T>(name, this);
            // Dictionary.Add throws ArgumentException if the same type is registered twice.
            _surrogates.Add(typeof(T), surrogate);
            return surrogate;
        }

        private ISurrogate GetSurrogate(Type type)
        {
            ISurrogate surrogate;
            // The lookup uses the exact type, so a derived type does not find its base type's
            // registration.
            return _surrogates.TryGetValue(type, out surrogate) ? surrogate : null;
        }

        // Reader.
        public void Read<T>(XmlReader reader, T obj)
        {
            // The surrogate is chosen by the runtime type of obj, not by T.
            var surrogate = GetSurrogate(obj.GetType());
            if (surrogate != null)
            {
                surrogate.Read(reader, obj);
            }
            else if (!reader.IsEmptyElement)
            {
                // For an unregistered type, reads past all content up to the end tag at the same
                // depth, so the reader ends on that element's own end tag.
                var depth = reader.Depth;
                while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.Depth != depth))
                {
                }
            }
        }

        public T Read<T>(XmlReader reader, XName name)
        {
            return (T)Read(reader, name, typeof(T));
        }

        public object Read(XmlReader reader, XName name, Type type)
        {
            object var;
            // Types the simple-type collection handles come from the element's text. Any other
            // type is created with its parameterless constructor, and Activator throws if there is
            // none, then filled through the surrogate of its runtime type.
            if (_simpleTypes.TryRead(() => reader.ReadString(), type, out var))
                return var;

            var concreteObj = Activator.CreateInstance(type);
            Read(reader, concreteObj);
            return concreteObj;
        }

        // Writer.
        public void Write(XmlWriter writer, XName name, object value)
        {
            // Simple values become one element holding their text. Other values go to their
            // registered surrogate, and a null value or one of an unregistered type writes
            // nothing.
            if (_simpleTypes.TryConvert(value, out var text, true))
                writer.WriteElementString(name.LocalName, name.NamespaceName, text);
            else if (value != null)
                Write(writer, value);
        }

        public void Write(XmlWriter writer, object value)
        {
            // value must not be null, and a type with no registered surrogate writes nothing.
            var surrogate = GetSurrogate(value.GetType());
            if (surrogate != null)
                surrogate.Write(writer, value);
        }

        // Private State.
        private readonly IDictionary<Type, ISurrogate> _surrogates = new Dictionary<Type, ISurrogate>();

        private readonly SimpleTypeCollection _simpleTypes = new SimpleTypeCollection();
    }

    /// <summary>
    /// Describes how one type T maps to an XML element. Members are registered through the
    /// PropertyCollection builders, each as a Property with read and write delegates. Write emits
    /// the start tag with the surrogate's name and then every registered property. Read dispatches
    /// each child element to the property with the same local name.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Maintainability",
        "CA1501:AvoidExcessiveInheritance",
        Justification = "Not too much.")]
    [SuppressMessage(
        "Microsoft.Maintainability",
        "CA1506:AvoidExcessiveClassCoupling",
        Justification = "Not too many classes.")]
    internal sealed class Surrogate<T> : ISurrogate
    {
        private readonly XName _name;
        private readonly Schema _schema;
        /// <summary>
        /// Both maps are keyed by member name, and registering the same member twice in one map
        /// throws at Dictionary.Add.
        /// </summary>
        private readonly IDictionary<string, Property> _attributes = new Dictionary<string, Property>();
        private readonly IDictionary<string, Property> _elements = new Dictionary<string, Property>();

        public Surrogate(XName name, Schema schema)
        {
            _name = name;
            _schema = schema;
        }

        public PropertyCollection Attributes()
        {
            // Attribute properties get no namespace, while element properties take the namespace
            // of the surrogate's own element name.
            return new PropertyCollection(this, _attributes, XNamespace.None);
        }

        public PropertyCollection Elements()
        {
            return new PropertyCollection(this, _elements, _name.Namespace);
        }

        // Reader/Writer.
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
            // Attribute properties are written before element properties; within each map they
            // follow the dictionary's enumeration order.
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
            ReadElements(reader, () =>
            {
                Property property;
                // Child elements are matched to properties by local name only; attribute
                // properties are written as child elements too. A child that doesn't match is
                // skipped by ReadElements.
                if (_elements.TryGetValue(reader.LocalName, out property) || _attributes.TryGetValue(reader.LocalName, out property))
                {
                    property.Read(reader, obj);
                    return true;
                }
                return false;
            });
        }

        private void ReadCollection(XmlReader reader, object list, XName itemName)
        {
            // The item type comes from the collection's IEnumerable<> implementation, or from the
            // element type of an array. Every child element becomes one item of that type,
            // whatever its local name.
            var itemType = Reflector.GetItemType(list.GetType());
            var add = Reflector.GenerateAdder(list, null, itemType);
            ReadElements(reader, () =>
            {
                var item = _schema.Read(reader, itemName, itemType);
                add(list, item);
                return true;
            });
        }

        /// <summary>
        /// Reads the children of the current element until the end tag with the same local name,
        /// calling elementHandler on each child element. When the handler returns false, Skip
        /// already leaves the reader on the following node, so the skipped flag stops the loop from
        /// calling Read again. Without that flag, a sibling directly after a skipped element would
        /// be lost.
        /// </summary>
        private static void ReadElements(XmlReader reader, Func<bool> elementHandler)
        {
            var elementName = reader.LocalName;
            // An empty element has no children and no end tag, so the reader is left on it.
            if (reader.IsEmptyElement)
                return;

            var skipped = false;
            while (skipped || reader.Read())
            {
                skipped = false;
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (!elementHandler())
                        {
                            reader.Skip();
                            skipped = true;
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (reader.LocalName == elementName)
                        {
                            return;
                        }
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

        /// <summary>
        /// Works as a fluent builder: Add registers one member and returns the same collection, and
        /// End returns the owning surrogate so registration can go on.
        /// </summary>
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
                var getter = property.Compile();
                var setter = CreateSetter(property);
                // The lambda body must be a plain member access such as x => x.Items; any other
                // body makes this cast throw InvalidCastException.
                var info = (MemberInfo)((MemberExpression)property.Body).Member;
                var name = _namespace + info.Name;
                // Each item element is named with the singular form Inflector gives for the member
                // name, in the collection's namespace.
                var itemName = _namespace + Inflector.ToSingular(info.Name);
                // Without a DefaultValueAttribute, every value is written.
                Func<TValue, bool> isDefaultValue = x => false;
                var attributes = (DefaultValueAttribute[])info.GetCustomAttributes(typeof(DefaultValueAttribute), true);
                if (attributes.Length > 0)
                {
                    var defaultValue = attributes[0].Value;
                    // object.Equals compares boxed values, so the attribute value must have the
                    // member's exact type to match. For example, DefaultValue(0) on an int member
                    // skips 0, but the same attribute on a double member never matches 0.0.
                    isDefaultValue = x => Equals(x, defaultValue);
                }
                // Write.
                Action<XmlWriter, T> write = (writer, obj) =>
                {
                    var value = getter(obj);
                    if (isDefaultValue(value))
                        return;

                    // An enumerable value other than a string is written as a wrapper element named
                    // after the member, holding one element per item. An enumerable with no items
                    // writes nothing.
                    var enumerable = value as System.Collections.IEnumerable;
                    if (enumerable != null && !(value is string))
                    {
                        // The items are copied to an array first so an empty enumerable can be
                        // detected before any wrapper element is written.
                        object[] items = enumerable.Cast<object>().ToArray();
                        if (items.Length > 0)
                        {
                            writer.WriteStartElement(name.LocalName, name.NamespaceName);
                            foreach (var item in items)
                            {
                                _element._schema.Write(writer, itemName, item);
                            }
                            writer.WriteEndElement();
                        }
                    }
                    else
                    {
                        _element._schema.Write(writer, name, value);
                    }
                };
                // Read.
                Action<XmlReader, T> read = (reader, obj) =>
                {
                    // Reading takes one of three branches. A settable, non-string enumerable with
                    // a parameterless constructor gets a new list filled from the items and
                    // assigned. Any other settable member is read as a single value. A member
                    // without a public setter is filled in place.
                    if (setter != null && typeof(TValue) != typeof(string) && typeof(System.Collections.IEnumerable).IsAssignableFrom(typeof(TValue)) && typeof(TValue).GetConstructor(Type.EmptyTypes) != null)
                    {
                        var list = Activator.CreateInstance(typeof(TValue));
                        _element.ReadCollection(reader, list, itemName);
                        setter(obj, (TValue)list);
                    }
                    else if (setter != null)
                    {
                        var value = _element._schema.Read<TValue>(reader, name);
                        setter(obj, value);
                    }
                    else
                    {
                        // For a member without a public setter, the getter must return an existing
                        // instance. A collection gets items appended to it, and any other object
                        // is filled through its own surrogate.
                        var collection = getter(obj);
                        if (collection is System.Collections.IEnumerable)
                        {
                            _element.ReadCollection(reader, collection, itemName);
                        }
                        else
                        {
                            _element._schema.Read(reader, collection);
                        }
                    }
                };
                // A second Add for the same member name throws ArgumentException.
                _properties.Add(info.Name, new Property(read, write));
                return this;
            }

            public Surrogate<T> End()
            {
                return _element;
            }

            private static Action<T, TValue> CreateSetter<TValue>(Expression<Func<T, TValue>> expression)
            {
                // A member that is a field gives no PropertyInfo and throws NotSupportedException.
                // A property without a public setter returns null and is treated as read-only.
                var info = ((MemberExpression)expression.Body).Member as PropertyInfo;
                if (info != null)
                {
                    var method = info.GetSetMethod();
                    if (method == null) return null;

                    var target = Expression.Parameter(typeof(T), "target");
                    var value = Expression.Parameter(typeof(TValue), "value");
                    return Expression.Lambda<Action<T, TValue>>(
                        Expression.Call(target, method, value),
                        target, value).Compile();
                }
                throw new NotSupportedException();
            }
        }
    }
}
