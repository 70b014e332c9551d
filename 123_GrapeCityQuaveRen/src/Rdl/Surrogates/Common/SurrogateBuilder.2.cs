/*
 * Builds an XML reader/writer (a "surrogate") for TObject from a fluent chain of Attr and Prop
 * calls, each of which records a named descriptor holding a compiled getter, a setter made from
 * the same expression, and a coder. Attr entries become XML attributes read and written as
 * strings; Prop entries become child elements written in registration order. End returns a factory
 * that, given a Manager, wraps the collected lists in a Surrogate. Reading dispatches child
 * elements by local name, then runs the reader of every property that was not present with a null
 * reader so it can apply its default.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;

namespace GrapeCity.QuaveRen.Rdl.Surrogates.Common
{
	internal class SurrogateBuilder<TObject> where TObject : new()
	{
		/// <summary>
		/// Child-element descriptor; Read may be called with a null reader when the element was
		/// absent from the input.
		/// </summary>
		private record ComplexPropertyDescriptor<TItem>( 
			string Name,
			Action<Coders.IWriteContext, TItem> Write,
			Action<ManagedXmlReader, TItem> Read)
			where TItem : new();

		/// <summary>
		/// Attribute descriptor working purely on encoded strings.
		/// </summary>
		private record PropertyDescriptor<TItem>(
			string Name,
			Func<TItem, string> Get,
			Action<TItem, string> Set)
			where TItem : new();

		private class Surrogate<T> : SurrogateBase<T> where T : new()
		{
			private readonly List<ComplexPropertyDescriptor<T>> _properties;
			private readonly Dictionary<string, Action<ManagedXmlReader, T>> _objectReader;
			private readonly List<PropertyDescriptor<T>> _attributes;

			public Surrogate(
				Manager manager,
				string name,
				List<PropertyDescriptor<T>> attributes,
				List<ComplexPropertyDescriptor<T>> properties,
				NamespaceUriIdentifier namespaceUriIdentifier) : base(manager, name)
			{
				_attributes = attributes;
				_properties = properties;
				// Built once per surrogate for lookup by local name; ToDictionary throws on two
				// properties registered with the same name.
				_objectReader = properties.ToDictionary(x => x.Name, x => x.Read);
				ElementNamespace = manager.GetNamespaceUri(namespaceUriIdentifier);
			}

			public override string ElementNamespace { get; }

			private record XmlWriteContext(XmlWriter Writer, Manager Manager) : Coders.IWriteContext;
			protected override void ReadElement(ManagedXmlReader xmlReader, T element)
			{
				// Records which child elements were actually present, so the loop after ReadNode
				// can treat the rest as missing.
				HashSet<string> specifiedProperties=new();
				// Returns false for element names with no registered reader. On a match, it reads
				// through the captured xmlReader and element rather than the callback's own
				// parameters.
				ReadNode(xmlReader, element, (element1, manager, _) =>
					{
						var name = manager.LocalName;
						if (!_objectReader.TryGetValue(name, out var reader))
							return false;
						reader(xmlReader, element);
						specifiedProperties.Add(name);
						return true;
					},
					ReadAttributes);
				// For a string-coded Prop, a null reader makes Decode(null) run, so the property
				// is set to the coder's value for a missing element. For an ObjectCoder Prop, it
				// returns early and leaves the property untouched.
				foreach(var prop in _properties)
					if (!specifiedProperties.Contains(prop.Name))
						prop.Read(null,element);
			}

			private void ReadAttributes(T element, ManagedXmlReader xmlReader)
			{
				foreach (var item in _attributes)
				{
					// An absent attribute is decoded from Coders.Nothing, the same value
					// WriteElementContent uses to skip writing it.
					item.Set(element, xmlReader.GetAttribute(item.Name)??Coders.Nothing);
				}
			}

			protected override void WriteElement(XmlWriter writer, T element)
			{
				if (writer == null)
					throw new ArgumentNullException(nameof(writer));
				writer.WriteStartElement(Manager.GetPrefix(writer, this.ElementNamespace), ElementName,
					ElementNamespace);
				WriteElementContent(writer, element);
				writer.WriteEndElement();
			}

			private void WriteElementContent(XmlWriter writer, T item)
			{
				foreach (var prop in _attributes)
				{
					var value = prop.Get(item);
					// Attributes whose encoding equals Coders.Nothing are omitted. Reading them
					// back goes through the Nothing substitution in ReadAttributes.
					if (value != Coders.Nothing)
						writer.WriteAttributeString(prop.Name, value);
				}

				foreach (var prop in _properties)
				{
					// Each property decides for itself whether and how to emit its element.
					prop.Write(new XmlWriteContext(writer, Manager), item);
				}
			}
		}

		private readonly string _itemName;
		private readonly NamespaceUriIdentifier _namespaceUriIdentifier;
		/// <summary>
		/// Registration order is the order child elements are written.
		/// </summary>
		private readonly List<ComplexPropertyDescriptor<TObject>> _properties = new();
		private readonly List<PropertyDescriptor<TObject>> _attributes = new();


		public SurrogateBuilder(string itemName, NamespaceUriIdentifier namespaceUriIdentifier)
		{
			_itemName = itemName;
			_namespaceUriIdentifier = namespaceUriIdentifier;

		}

		public SurrogateBuilder<TObject> Attr<TProperty>(
			string name,
			Expression<Func<TObject, TProperty>> getter,
			Coders.Coder<TProperty> coder)
		{
			// The setter is derived from the same expression, so the getter must be a property
			// access such as x => x.P or x => x.A.P.
			var getterFn = getter.Compile();
			var setterFn = getter.ConvertToSetter();
			_attributes.Add(new  PropertyDescriptor<TObject>(
				name,
				obj => coder.Encode(getterFn(obj)),
				(obj, value) => setterFn(obj, coder.Decode(value))));
			return this;
		}

		public SurrogateBuilder<TObject> Prop<TProperty>(
			Expression<Func<TObject, TProperty>> getter,
			Coders.Coder<TProperty> coder)
		{
			// The element name defaults to the property's name, e.g. x => x.Width gives "Width".
			return Prop(getter.GetPropertyName(), getter, coder);
		}

		public SurrogateBuilder<TObject> Prop<TProperty>(
			string name,
			Expression<Func<TObject, TProperty>> getter,
			Coders.Coder<TProperty> coder)
		{
			var getterFn = getter.Compile();
			var setterFn = getter.ConvertToSetter();

			_properties.Add(new ComplexPropertyDescriptor<TObject>(
				name,
				(writeContext, obj) =>
				{
					var encoded = coder.Encode(getterFn(obj));
					if (encoded != Coders.Nothing)
					{
						// Only Ar2022 and Ar2023_08 items in an AR-namespace document use a plain
						// element; every other case goes through WriteDDElementString.
						if ((_namespaceUriIdentifier == NamespaceUriIdentifier.Ar2022 ||
						     _namespaceUriIdentifier == NamespaceUriIdentifier.Ar2023_08) &&
						    writeContext.Manager.IsArNamespace)
							writeContext.Writer.WriteElementString(name, encoded);
						else
							writeContext.Writer.WriteDDElementString(name, encoded, writeContext.Manager);
					}
				},
				(reader, obj) =>
				{
					// The reader is null when the element was missing, so Decode receives null.
					var value = reader?.ReadString();
					var propValue = coder.Decode(value);
					setterFn(obj, propValue);
				}
			));
			return this;
		}

		public SurrogateBuilder<TObject> Prop<TProperty>(
			string name,
			Expression<Func<TObject, TProperty>> getter,
			Coders.ObjectCoder<TProperty> coder)
		{
			var getterFn = getter.Compile();
			var setterFn = getter.ConvertToSetter();

			_properties.Add(new ComplexPropertyDescriptor<TObject>(
				name,
				(writer, o) =>
				{
					var value = getterFn(o);
					coder.Write(writer, value);
				},
				(reader, o) =>
				{
					// A missing element keeps whatever value the object already had.
					if (reader == null)
						return;
					var value = coder.Read(reader);
					setterFn(o, value);
				}
			));
			return this;
		}


		/// <summary>
		/// The remaining overloads only pick a ready-made coder for common property types.
		/// </summary>
		public SurrogateBuilder<TObject> Prop<TItem>(
			string name,
			Expression<Func<TObject, TItem>> getter,
			TItem defaultValue) where TItem : struct, Enum
			
			=> Prop(name, getter, Coders.Enum(defaultValue));
		 
		public SurrogateBuilder<TObject> Prop(
			string name,
			Expression<Func<TObject, Length>> getter,
			Length defaultValue)
			=> Prop(name, getter, Coders.OptionalLength(defaultValue));
		
		public SurrogateBuilder<TObject> Prop(
			Expression<Func<TObject, ExpressionInfo>> getter,
			ExpressionInfo defaultValue)
			=> Prop(getter.GetPropertyName(),getter, Coders.Default(Coders.Expression, defaultValue));

		public SurrogateBuilder<TObject> Prop(string name, Expression<Func<TObject, string>> getter)
			=> Prop(name, getter, Coders.OptionalString);
 
		public SurrogateBuilder<TObject> Prop(string name, Expression<Func<TObject, bool>> getter, bool defaultValue)
			=> Prop(name, getter, Coders.Bool(defaultValue));

		
		public SurrogateBuilder<TObject> Attr(string name, Expression<Func<TObject, string>> getter)
			=> Attr(name, getter, Coders.OptionalString);

		/// <summary>
		/// The surrogate keeps the builder's lists by reference, so all Attr/Prop calls should come
		/// before the factory is invoked.
		/// </summary>
		public Func<Manager, SurrogateBase<TObject>> End()
			=> manager => new Surrogate<TObject>(manager,_itemName,_attributes,_properties,_namespaceUriIdentifier);

		
	}
}
