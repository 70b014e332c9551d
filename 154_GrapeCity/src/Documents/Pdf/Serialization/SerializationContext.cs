using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace GrapeCity.Documents.Pdf.Serialization
{
    /// <summary>Turns values of one type into text and back.</summary>
    internal abstract class ValueConverter
    {
        public abstract bool TryDeserialize(SerializationContext context, string s, out object value);

        public abstract string Serialize(SerializationContext context, object value);
    }

    /// <summary>
    /// Writes objects to XML and reads them back, field by field: the fields (public or not, of
    /// the class and its bases) marked [XmlAttribute] become attributes and those marked
    /// [XmlElement] child elements; lists hold one element per item, named by the item's type
    /// name. Types are known by the names given with AddType; values of types with a converter,
    /// enums and primitives are written as text. With LoaderSecurity, loading creates objects of
    /// the registered types only.
    /// </summary>
    internal class SerializationContext
    {
        private readonly Dictionary<Type, ValueConverter> m_Converters = new Dictionary<Type, ValueConverter>();
        private readonly Dictionary<Type, string> m_TypeNames = new Dictionary<Type, string>();
        private readonly Dictionary<string, Type> m_Types = new Dictionary<string, Type>();

        /// <summary>When set, Load creates no object of a type that was not registered with AddType.</summary>
        public bool LoaderSecurity { get; set; }

        public void AddObjectConverter(Type type, ValueConverter converter) => m_Converters[type] = converter;

        public void AddType(Type type, string name)
        {
            m_TypeNames[type] = name;
            m_Types[name] = type;
        }

        public void Save(string fileName, object value)
        {
            using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                Save(fs, value);
        }

        public void Save(Stream stream, object value)
        {
            var settings = new XmlWriterSettings { Indent = true, CloseOutput = false };
            using (var writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                WriteObject(writer, GetTypeName(value.GetType()), value);
                writer.WriteEndDocument();
            }
        }

        public object Load(string fileName, Type type)
        {
            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                return Load(fs, type);
        }

        public object Load(Stream stream, Type type)
        {
            var doc = new XmlDocument();
            doc.Load(stream);
            return ReadObject(doc.DocumentElement, type);
        }

        private string GetTypeName(Type t) => m_TypeNames.TryGetValue(t, out var n) ? n : t.Name;

        private static IEnumerable<FieldInfo> GetFields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(XmlAttributeAttribute), false) || f.IsDefined(typeof(XmlElementAttribute), false))
                        yield return f;
                }
            }
        }

        private static string NameOf(FieldInfo f)
        {
            var a = f.GetCustomAttribute<XmlAttributeAttribute>();
            if (a != null)
                return string.IsNullOrEmpty(a.AttributeName) ? f.Name : a.AttributeName;
            var e = f.GetCustomAttribute<XmlElementAttribute>();
            return string.IsNullOrEmpty(e?.ElementName) ? f.Name : e.ElementName;
        }

        private bool IsText(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || GetConverter(t) != null
            || (Nullable.GetUnderlyingType(t) is Type u && IsText(u));

        private ValueConverter GetConverter(Type t)
        {
            for (; t != null; t = t.BaseType)
            {
                if (m_Converters.TryGetValue(t, out var c))
                    return c;
            }
            return null;
        }

        private string ToText(object value)
        {
            var c = GetConverter(value.GetType());
            if (c != null)
                return c.Serialize(this, value);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private bool TryFromText(string s, Type t, out object value)
        {
            var u = Nullable.GetUnderlyingType(t) ?? t;
            var c = GetConverter(u);
            if (c != null)
                return c.TryDeserialize(this, s, out value);
            if (u.IsEnum)
            {
                value = Enum.Parse(u, s);
                return true;
            }
            value = Convert.ChangeType(s, u, CultureInfo.InvariantCulture);
            return true;
        }

        private void WriteObject(XmlWriter writer, string name, object value)
        {
            writer.WriteStartElement(name);
            if (value is IList list)
            {
                foreach (var item in list)
                {
                    if (item != null)
                        WriteObject(writer, GetTypeName(item.GetType()), item);
                }
                writer.WriteEndElement();
                return;
            }
            var fields = new List<FieldInfo>(GetFields(value.GetType()));
            foreach (var f in fields)
            {
                if (!f.IsDefined(typeof(XmlAttributeAttribute), false))
                    continue;
                var v = f.GetValue(value);
                var def = f.GetCustomAttribute<DefaultValueAttribute>();
                if (v == null || (def != null && Equals(def.Value, v)))
                    continue;
                writer.WriteAttributeString(NameOf(f), ToText(v));
            }
            foreach (var f in fields)
            {
                if (f.IsDefined(typeof(XmlAttributeAttribute), false))
                    continue;
                var v = f.GetValue(value);
                if (v == null)
                    continue;
                if (IsText(f.FieldType))
                    writer.WriteElementString(NameOf(f), ToText(v));
                else
                {
                    writer.WriteStartElement(NameOf(f));
                    WriteObject(writer, GetTypeName(v.GetType()), v);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private object Create(Type t)
        {
            if (LoaderSecurity && !m_TypeNames.ContainsKey(t) && !typeof(IList).IsAssignableFrom(t))
                throw new InvalidOperationException("Type not allowed: " + t.FullName);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : FormatterServices.GetUninitializedObject(t);
        }

        private Type Resolve(string name, Type declared)
        {
            if (m_Types.TryGetValue(name, out var t))
                return t;
            if (name == GetTypeName(declared))
                return declared;
            if (LoaderSecurity)
                throw new InvalidOperationException("Unknown type: " + name);
            return declared;
        }

        private object ReadObject(XmlElement element, Type type, object existing = null)
        {
            var obj = existing ?? Create(type);
            if (obj is IList list)
            {
                var itemType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                foreach (XmlNode n in element.ChildNodes)
                {
                    if (n is XmlElement e)
                        list.Add(ReadObject(e, Resolve(e.Name, itemType)));
                }
                return obj;
            }
            foreach (var f in GetFields(obj.GetType()))
            {
                var name = NameOf(f);
                if (f.IsDefined(typeof(XmlAttributeAttribute), false))
                {
                    var a = element.GetAttributeNode(name);
                    if (a != null && TryFromText(a.Value, f.FieldType, out var v))
                        f.SetValue(obj, v);
                    continue;
                }
                if (!(element[name] is XmlElement child))
                    continue;
                if (IsText(f.FieldType))
                {
                    if (TryFromText(child.InnerText, f.FieldType, out var v))
                        f.SetValue(obj, v);
                }
                else if (child.FirstChild is XmlElement inner)
                {
                    var current = f.GetValue(obj);
                    var value = ReadObject(inner, Resolve(inner.Name, f.FieldType), current is IList ? current : null);
                    if (!ReferenceEquals(current, value))
                        f.SetValue(obj, value);
                }
            }
            return obj;
        }
    }
}
