/*
 * Maps a type T to an XML element by declaring it once through chained calls. Each Attr or Prop
 * call turns one property expression into a compiled getter and a generated setter, pairs them
 * with a coder, and stores the result as an attribute or child-element descriptor. End returns a
 * factory that builds an XmlElementSerializer for a given SerializationContext over those same
 * descriptor lists. On reading, child elements are matched to descriptors by local name. Each
 * property with no matching element is then read once more with a null reader, so its coder or
 * setter can apply a default. On writing, the serializer emits attributes first and then each
 * property in registration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// T must have a parameterless constructor because the descriptor records and the serializer
    /// carry the same constraint. Each builder describes exactly one element name in one namespace.
    /// </summary>
    internal class ElementMapBuilder<T> where T : new()
    {
        public ElementMapBuilder(string itemName, NamespaceUriIdentifier namespaceUriIdentifier)
        {
            _name = itemName;
            _namespaceUriIdentifier = namespaceUriIdentifier;
        }

        /// <summary>
        /// Registers an XML attribute. The getter expression is used twice: compiled for reading
        /// the property, and rewritten into an assignment for setting it.
        /// </summary>
        public ElementMapBuilder<T> Attr<TProperty>(string name, Expression<Func<T, TProperty>> getter, Coders.Coder<TProperty> coder) {
            var getterFn = getter.Compile();
            var setterFn = getter.ConvertToSetter();
            var desc = new AttributeDescriptor<T>
                       (
                           name,
                           obj =>
                               {
                                   // On write, the property value is encoded to text. A result
                                   // equal to Coders.Nothing makes WriteContent omit the
                                   // attribute.
                                   var prop = getterFn(obj);
                                   var xmlValue = coder.Encode(prop);
                                   return xmlValue;
                               },
                           (obj, xmlValue) =>
                               {
                                   // On read, ReadAttributes passes Coders.Nothing for an
                                   // attribute that is absent, so Decode sees that marker rather
                                   // than null.
                                   var prop = coder.Decode(xmlValue);
                                   setterFn(obj, prop);
                               }
                       );
            attributes_.Add(desc);
            return this;
        }

        /// <summary>
        /// Uses the member name from the expression as the element name. For example, x =&gt;
        /// x.Width maps to an element named Width.
        /// </summary>
        public ElementMapBuilder<T> Prop<TProperty>(Expression<Func<T, TProperty>> getter, Coders.Coder<TProperty> coder)
        {
            return Prop(getter.GetPropertyName(), getter, coder);
        }

        /// <summary>
        /// Registers a child element whose value is a single encoded string.
        /// </summary>
        public ElementMapBuilder<T> Prop<TProperty>(string name, Expression<Func<T, TProperty>> getter, Coders.Coder<TProperty> coder)
        {
            var getterFn = getter.Compile();
            var setterFn = getter.ConvertToSetter();
            var descriptor = new ElementDescriptor<T>(
                name,
                (cachedElements, obj) =>
                {
                    var value = getterFn(obj);
                    var str = coder.Encode(value);
                    // Coders.Nothing means "write nothing", so a property whose coder returns it
                    // produces no element at all.
                    if (str != Coders.Nothing) {
                        // The element is written with a plain WriteElementString only when the map
                        // belongs to the Ar2022 or Ar2023_08 namespace and the context reports
                        // IsArNamespace. Every other case goes through WriteDDElementString with
                        // the context's manager.
                        if ((_namespaceUriIdentifier == NamespaceUriIdentifier.Ar2022 || _namespaceUriIdentifier == NamespaceUriIdentifier.Ar2023_08) && cachedElements.Manager.IsArNamespace) {
                            cachedElements.Writer.WriteElementString(name, str);
                        }
                        else {
                            RdlWriterExtensions.WriteDDElementString(cachedElements.Writer, name, str, cachedElements.Manager);
                        }
                    }
                },
                (manager, obj) =>
                {
                    // The reader is null when ReadItemContent2 found no such element. In that case
                    // Decode receives null, and the coder alone decides the value the property
                    // gets.
                    var xmlValue = manager?.ReadString();
                    var prop = coder.Decode(xmlValue);
                    setterFn(obj, prop);
                }
            );
            properties_.Add(descriptor);
            return this;
        }

        /// <summary>
        /// Registers a child element whose content the ObjectCoder reads and writes itself through
        /// the write context or the reader, instead of going through a text value.
        /// </summary>
        public ElementMapBuilder<T> Prop<TProperty>(string name, Expression<Func<T, TProperty>> getter, Coders.ObjectCoder<TProperty> coder)
        {
            var getterFn = getter.Compile();
            var setterFn = getter.ConvertToSetter();
            var descriptor = new ElementDescriptor<T>(
                name,
                (cachedElements, obj) =>
                {
                    var value = getterFn(obj);
                    coder.Write(cachedElements, value);
                },
                (manager, obj) =>
                {
                    // A missing element leaves the property untouched, unlike the string overload,
                    // which still calls the setter with a decoded null.
                    if (manager == null)
                        return;
                    var value = coder.Read(manager);
                    setterFn(obj, value);
                }
            );
            properties_.Add(descriptor);
            return this;
        }

        /// <summary>
        /// Convenience overloads. Each picks a coder with a default value and forwards to the
        /// string-coder Prop above.
        /// </summary>
        public ElementMapBuilder<T> Prop<TItem>(string name, Expression<Func<T, TItem>> getter, TItem defaultValue) where TItem : struct, Enum
        {
            var coder = Coders.Enum(defaultValue);
            return Prop(name, getter, coder);
        }

        public ElementMapBuilder<T> Prop(string name, Expression<Func<T, Length>> getter, Length defaultValue)
        {
            var coder = Coders.OptionalLength(defaultValue);
            return Prop(name, getter, coder);
        }

        public ElementMapBuilder<T> Prop(Expression<Func<T, ExpressionInfo>> getter, ExpressionInfo defaultValue) {
            var coder = Coders.Default(Coders.Expression, defaultValue);
            return Prop(getter.GetPropertyName(), getter, coder);
        }

        public ElementMapBuilder<T> Prop(string name, Expression<Func<T, string>> getter)
        {
            var coder = Coders.OptionalString;
            return Prop(name, getter, coder);
        }

        public ElementMapBuilder<T> Prop(string name, Expression<Func<T, bool>> getter, bool defaultValue) {
            var coder = Coders.Bool(defaultValue);
            return Prop(name, getter, coder);
        }

        public ElementMapBuilder<T> Attr(string name, Expression<Func<T, string>> getter) {
            var coder = Coders.OptionalString;
            return Attr(name, getter, coder);
        }

        /// <summary>
        /// Each call of the returned function builds a new serializer. All of those serializers get
        /// these same list instances, not copies.
        /// </summary>
        public Func<SerializationContext, ReportElementSerializer<T>> End()
        {
            return manager =>
                new XmlElementSerializer<T>(
                    manager,
                    _name,
                    attributes: attributes_,
                    properties: properties_,
                    namespaceUriIdentifier: _namespaceUriIdentifier
                );
        }

        private readonly string _name;
        private readonly NamespaceUriIdentifier _namespaceUriIdentifier;
        private readonly List<ElementDescriptor<T>> properties_ = new List<ElementDescriptor<T>>();
        private readonly List<AttributeDescriptor<T>> attributes_ = new List<AttributeDescriptor<T>>();

        /// <summary>
        /// Get and Set convert between the property and the attribute's text form.
        /// </summary>
        private record AttributeDescriptor<TElement>(string Name, Func<TElement, string> Get, Action<TElement, string> Set) where TElement : new();

        /// <summary>
        /// Write receives an IWriteContext carrying the writer and the context. Read receives the
        /// positioned reader, or null when the element is absent.
        /// </summary>
        private record ElementDescriptor<TElement>(string Name, Action<Coders.IWriteContext, TElement> Write, Action<NamespaceMappingXmlReader, TElement> Read) where TElement : new();

        private class XmlElementSerializer<TElement> : ReportElementSerializer<TElement> where TElement : new()
        {
            private readonly List<ElementDescriptor<TElement>> _properties;
            private readonly Dictionary<string, Action<NamespaceMappingXmlReader, TElement>> _readers;
            private readonly List<AttributeDescriptor<TElement>> _attributes;
            private readonly string _elementNamespace;

            public XmlElementSerializer(SerializationContext manager, string name, List<AttributeDescriptor<TElement>> attributes, List<ElementDescriptor<TElement>> properties, NamespaceUriIdentifier namespaceUriIdentifier)
                : base(manager, name)
            {
                _attributes = attributes;
                _properties = properties;
                // ToDictionary throws if two properties were registered under the same name. The
                // lookup is used only while reading.
                _readers = properties.ToDictionary(p => p.Name, p => p.Read);
                _elementNamespace = manager.GetNamespaceUri(namespaceUriIdentifier);
            }

            public override string ElementNamespace => _elementNamespace;

            protected override void ReadItemContent2(NamespaceMappingXmlReader xmlReader, TElement element)
            {
                var specifiedProperties = new HashSet<string>();
                // The callback returns false for child names with no descriptor, which leaves them
                // to ReadAttributesAndChildren.
                this.ReadAttributesAndChildren(xmlReader, element, (item, reader, serializer) =>
                {
                    var localName = reader.LocalName;
                    if (!_readers.TryGetValue(localName, out var read))
                        return false;
                    read(xmlReader, element);
                    specifiedProperties.Add(localName);
                    return true;
                }, ReadAttributes);
                // A second pass over all properties gives every one that did not appear in the XML
                // a Read call with a null reader.
                foreach (var property in _properties)
                {
                    if (!specifiedProperties.Contains(property.Name))
                        property.Read(null, element);
                }
            }

            private void ReadAttributes(TElement element, NamespaceMappingXmlReader reader)
            {
                foreach (var attribute in _attributes)
                    attribute.Set(element, reader.GetAttribute(attribute.Name) ?? Coders.Nothing);
            }

            protected override void WriteItemContent2(XmlWriter writer, TElement element)
            {
                if (writer == null)
                    throw new ArgumentNullException(nameof(writer));
                // The prefix is looked up from the context so that the element is written in
                // ElementNamespace.
                writer.WriteStartElement(Manager2.GetPrefix(writer, ElementNamespace), ElementName, ElementNamespace);
                WriteContent(writer, element);
                writer.WriteEndElement();
            }

            private void WriteContent(XmlWriter writer, TElement element)
            {
                // Attributes must be written before any child element, since XmlWriter only
                // accepts attributes while the start tag is still open.
                foreach (var attribute in _attributes)
                {
                    var value = attribute.Get(element);
                    if (value != Coders.Nothing)
                        writer.WriteAttributeString(attribute.Name, value);
                }
                foreach (var property in _properties)
                    property.Write(new XmlWriteContext(writer, Manager2), element);
            }

            internal record XmlWriteContext(XmlWriter Writer, SerializationContext Manager) : Coders.IWriteContext;
        }
    }

    internal static class ExpressionHelpers
    {
        /// <summary>
        /// Builds (obj, prop) =&gt; obj.Prop = prop from a member-access getter. A body that is not
        /// a MemberExpression fails the cast with InvalidCastException.
        /// </summary>
        public static Action<TObj, TProp> ConvertToSetter<TObj, TProp>(this Expression<Func<TObj, TProp>> getter) {
            var body = (MemberExpression) getter.Body;
            var propName = body.Member.Name;
            // build lambda: (obj, prop) => obj.Prop = prop
            // where obj - TObj
            //       prop - TProp
            //       Prop - full property name
            var paramObj = Expression.Parameter(typeof(TObj), "obj");
            var paramProp = Expression.Parameter(typeof(TProp), "prop");
            // For a nested getter such as x => x.Inner.Value, the target becomes obj.Inner, and
            // the assignment is obj.Inner.Value = prop.
            Expression obj = body.Expression is MemberExpression objMember
                ? Expression.Property(paramObj, objMember.Member.Name)
                : paramObj;
            var setter = Expression.Lambda<Action<TObj, TProp>>(
                Expression.Assign(Expression.Property(obj, propName), paramProp),
                paramObj, paramProp
            );
            return setter.Compile();
        }

        public static string GetPropertyName<TObject, TProperty>(this Expression<Func<TObject, TProperty>> getter)
        {
            // Accepts only a member-access body. The name returned is the last member, so x =>
            // x.Inner.Value yields Value.
            var body = (MemberExpression) getter.Body;
            var name = body.Member.Name;
            return name;
        }
    }
}
