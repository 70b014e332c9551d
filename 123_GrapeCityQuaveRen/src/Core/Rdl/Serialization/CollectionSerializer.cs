/*
 * Reads and writes a list-typed collection as one XML element whose children are each handled by a
 * per-item serializer found through the context's surrogates. On read it either fills a collection
 * already waiting on top of the context stack or creates a new one, then walks child nodes until
 * the end tag matching ElementName. On write an empty collection produces no output at all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal abstract class CollectionSerializer<TCollection, TItem> : RdlSerializer where TItem : class where TCollection : class, IList<TItem>, new()
	{
		private readonly bool _writeDDStartElement;

		protected CollectionSerializer(SerializationContext manager, bool writeDDStartElement) : base(manager)
		{
			_writeDDStartElement = writeDDStartElement;
		} 

		protected CollectionSerializer(SerializationContext manager) : base(manager) {}

		public override Type ObjectType => typeof(TCollection);

		protected override object ReadCore(NamespaceMappingXmlReader reader)
		{
			TCollection collection;
			// When the caller has pushed a TCollection onto the context stack, it is popped and
			// filled in place, so items are appended to that list instead of a fresh one.
			if (Manager2.Context.Count != 0 && Manager2.Context.Peek() is TCollection)
				collection = (TCollection)Manager2.Context.Pop();
			else
				collection = new TCollection();
			if (reader.IsEmptyElement) 
				return collection;
			string name;
			// Skip already moves the reader onto the next node, so after a skip the loop tests EOF
			// instead of calling Read, which would step past that node.
			bool advanced = false;
			while (advanced ? !reader.EOF : reader.Read())
			{
				advanced = false;
				name = reader.LocalName;
				if (reader.NodeType == XmlNodeType.Element)
				{
					var serializer = Manager2.Surrogates.GetSurrogate(name, NamespaceURI);
					if (serializer == null)
					{
						reader.Skip();
						advanced = true;
					}
					else
					{
						// A child whose serializer yields null or an object that is not a TItem is
						// skipped and not added.
						if (!TryReadItem(reader, serializer, out TItem item))
							reader.Skip();
						else
							collection.Add(item);
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == name)
					break;
			}
			return collection;
		}

		protected virtual bool TryReadItem<T>(NamespaceMappingXmlReader reader, RdlSerializer itemSerializer, out T item) where T : class
		{
			item = itemSerializer.Read(reader) as T;
			return item != null;
		}

		protected override void WriteCore(object objectToSerialize, XmlWriter writer)
		{
			var collection = (TCollection)objectToSerialize;
			// An empty collection writes nothing, not even the wrapper element.
			if (collection.Count == 0)
				return;
			if (_writeDDStartElement)
				writer.WriteDDStartElement(ElementName, Manager2);
			else
				writer.WriteStartElement(ElementName);
			foreach (TItem o in collection)
			{
				var item = o;
				var itemType = item.GetType();
				// Items whose runtime type has no registered surrogate are left out of the output.
				var itemSerializer = Manager2.Surrogates.GetSurrogate(itemType); 
				itemSerializer?.Write(item, writer);
			}
			writer.WriteEndElement();
		}
	}
}
