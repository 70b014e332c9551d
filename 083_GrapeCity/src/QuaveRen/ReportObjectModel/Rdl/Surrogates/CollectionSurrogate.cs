using System.Xml;
using MSS = System.Security;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	/// <summary>
	/// Deserializes/serializes an enumerable collection type.
	/// </summary>
	/// <typeparam name="T">Collection Type.</typeparam>
	/// <typeparam name="TI">The item type of the collection.</typeparam>
	abstract internal class CollectionSurrogate<T, TI>: SurrogateBase 
		where T: class, IList<TI>, new()
		where TI: class
	{
		#region public properties

		/// <summary>
		/// See <see cref="SurrogateBase.ObjectType"/>
		/// </summary>
		public override System.Type ObjectType
		{
			get
			{
				return typeof(T);
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Initializes new instance of the <see cref="CollectionSurrogate{T,TI}"/> class.
		/// </summary>
		/// <param name="manager">Serialization manager instance.</param>
		protected CollectionSurrogate(Manager manager) : base(manager) { }

		/// <summary>
		/// See <see cref="SurrogateBase.OnRead"/>
		/// </summary>
		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Collection OnRead");
			T items;
			// When the caller pushed a collection of type T, items are added to that instance and
			// it is popped so the context stays balanced; otherwise a new collection is returned.
			if (Manager.Context.Count != 0 && Manager.Context.Peek() is T)
				//If a collection object is passed in the context,
				//continue to use the same object.
				items = (T)Manager.Context.Pop();
			else
				items = new T();
			// An empty collection element yields an empty collection and leaves the reader on that
			// element.
			if (reader.IsEmptyElement)
				return items;
			while(reader.Read())
			{
				string elementName = reader.LocalName;
				string nsUri = reader.NamespaceURI;
				if (reader.NodeType != XmlNodeType.Element)
				{
					// The loop stops only at the end tag carrying this surrogate's element name;
					// text, whitespace and other end tags are passed over.
					if (reader.NodeType == XmlNodeType.EndElement 
						&& ElementName == elementName)
						break;
					else
						continue;
				}
				//obtain the appropriate serializer for this node.
				SurrogateBase itemSurrogate = Manager.Surrogates.GetSurrogate(elementName, NamespaceURI);
				if (itemSurrogate == null)
				{
					Manager.RegisterWarning("Surrogate for item [{0}] was not found", elementName);
					// Skip moves past the whole unknown element and its children so its content is
					// not read as items.
					reader.Skip();
					continue;
				}
				TI item = itemSurrogate.Read(reader) as TI;
				// A null result covers both a failed read and an object that is not a TI; either
				// way the item is dropped and an error logged.
				if (item == null)
				{
					Manager.RegisterError("Item deserialization failed for element: [{0}].",
						nsUri + ':' + elementName);
					reader.Skip();
					continue;
				}
				items.Add(item);
			}
			return items;
		}
		/// <summary>
		/// Serializes a collection element.
		/// </summary>
		/// <param name="itemsObject">Collection object.</param>
		/// <param name="writer"><see cref="XmlWriter"/> instance used to serialize the collection element.</param>
		protected override void OnWrite(object itemsObject, System.Xml.XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin Collection Surrogate OnWrite");
			//cast to the storage type
			T items = (T) itemsObject;
			//Write out the Start Element.
			writer.WriteStartElement(ElementName);
			
			//Get the item type, and write it out
			foreach (TI item in (IEnumerable<TI>) items)
			{
				object innerItemObject = item;
				System.Type innerItemObjectType = innerItemObject.GetType();
				Manager.RegisterVerbose("Finding {0} surrogate",innerItemObject.GetType());
				SurrogateBase surrogateForItem = Manager.Surrogates.GetSurrogate(innerItemObjectType);
				if(surrogateForItem == null)
				{
					Manager.RegisterWarning("Surrogate not found for the item Type '{0}'.", innerItemObjectType);
					continue;
				}
				Manager.RegisterVerbose("Returned surrogate '{0}' for item '{1}'", surrogateForItem.GetType(), innerItemObjectType);
				surrogateForItem.Write(innerItemObject, writer);
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose("End Collection Surrogate OnWrite");
		}

		#endregion
	}
}
