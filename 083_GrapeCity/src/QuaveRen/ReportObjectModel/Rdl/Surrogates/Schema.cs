/*
 * Serializes objects to and from XML by looking up a surrogate registered for each object's
 * runtime type through Element. Simple values go through SimpleTypeCollection as element text.
 * Everything else is handed to its surrogate, which calls back into Read and Write for nested
 * members.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal sealed class Schema
	{
		private readonly IDictionary<Type, ISurrogate> _surrogates = new Dictionary<Type, ISurrogate>();
		private readonly SimpleTypeCollection _simpleTypes = new SimpleTypeCollection();

		public Surrogate<T> Element<T>(XNamespace ns)
		{
			var name = ns + typeof(T).Name;
			return Element<T>(name);
		}

		public Surrogate<T> Element<T>(XName name)
		{
			var element = new Surrogate<T>(name, this);
			// Dictionary.Add throws if the same type is registered twice, so each type may have
			// only one surrogate.
			_surrogates.Add(typeof(T), element);
			return element;
		}

		private ISurrogate GetSurrogate(Type type)
		{
			ISurrogate s;
			return _surrogates.TryGetValue(type, out s) ? s : null;
		}

		public void Read<T>(XmlReader reader, T obj)
		{
			// The lookup uses the runtime type, not T, so a derived instance needs its own
			// registration; otherwise the whole subtree is skipped.
			var surrogate = GetSurrogate(obj.GetType());
			if (surrogate != null)
				surrogate.Read(reader, obj);
			else
				reader.Skip();
		}

		public T Read<T>(XmlReader reader, XName name)
		{
			return (T)Read(reader, name, typeof(T));
		}

		public object Read(XmlReader reader, XName name, Type type)
		{
			{
				object simpleValue;
				if (_simpleTypes.TryRead(() => reader.ReadString(), type, out simpleValue))
					return simpleValue;
			}
			// Only non-simple types reach this point, and Activator needs a public parameterless
			// constructor.
			var value = Activator.CreateInstance(type);
			Read(reader, value);
			return value;
		}

		public void Write(XmlWriter writer, XName name, object value)
		{
			string simpleValue;
			// When the value cannot be converted, the surrogate writes its own element name, so
			// the name argument is ignored.
			if (_simpleTypes.TryConvert(value, out simpleValue, true))
			{
				writer.WriteElementString(name.LocalName, name.NamespaceName, simpleValue);
			}
			else
			{
				Write(writer, value);
			}
		}

		public void Write(XmlWriter writer, object value)
		{
			var surrogate = GetSurrogate(value.GetType());
			if (surrogate != null)
				surrogate.Write(writer, value);
		}
	}
}
