/*
 * Extends the shared XmlSerializer so that any IDictionary is written as a sequence of its
 * DictionaryEntry items and rebuilt by adding each entry read back. Other types go to the base
 * serializer.
 */
using System;
using System.Xml;
using System.Collections;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization
{
	internal class DictionaryXmlSerializer : Xml.Serialization.XmlSerializer
	{
		protected override void ImplementSerializeContent(object o, System.Xml.XmlWriter writer, XmlWriterContext context, TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis)
		{
			if(typeAnalysis == null)
			{
				typeAnalysis = TypeAnalysis.GetTypeAnalysis(o.GetType());
			}

			Type type = typeAnalysis.Type;

			if(typeof(IDictionary).IsAssignableFrom(type))
			{
				IDictionary dictionary = o as IDictionary;
				// Entries are written in the dictionary's enumeration order, each serialized as a
				// DictionaryEntry with no analysis.
				foreach(DictionaryEntry item in dictionary)
				{
					Serialize(item, writer, context, null, null);
				}
			}
			else
			{
				base.ImplementSerializeContent(o, writer, context, typeAnalysis, customAttributeAnalysis);
			}
		}

		protected override void ImplementDeserializeContent(object o, XmlReader reader, XmlReaderContext context, AttributeAnalysis customAttributeAnalysis)
		{
			Type type = o.GetType();
			if(!typeof(IDictionary).IsAssignableFrom(type))
			{
				base.ImplementDeserializeContent(o, reader, context, customAttributeAnalysis);
				return;
			}

			string name = reader.Name;
			// An empty element leaves the dictionary unchanged.
			if(reader.IsEmptyElement)
			{
				return;
			}
			context.Helper.SkipWhitespaceAndRead(reader);
			while(reader.NodeType != XmlNodeType.EndElement || reader.Name != name)
			{
				// Non-element nodes between entries are skipped.
				while(reader.NodeType != XmlNodeType.Element)
				{
					context.Helper.SkipWhitespaceAndRead(reader);
				}

				// Each child element must deserialize to a DictionaryEntry. Entries are added with
				// Add, not the indexer, so the dictionary's own rule for a repeated key applies.
				DictionaryEntry entry = (DictionaryEntry)this.Deserialize(reader, context, customAttributeAnalysis);
				(o as IDictionary).Add(entry.Key, entry.Value);
			}
		}
	}
}
