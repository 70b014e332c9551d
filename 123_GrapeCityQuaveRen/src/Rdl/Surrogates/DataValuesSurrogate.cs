/*
 * Reads and writes a DataValues element as a DataValueCollection, where each DataValue holds a
 * Name and a Value expression. OnRead walks the XML forward by hand, and OnWrite emits the same
 * structure, writing nothing for a null or empty collection.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class DataValuesSurrogate : SurrogateBase
	{
		public DataValuesSurrogate(Manager manager) : base(manager)
		{
		}

		public override string ElementName { get; } = "DataValues";

		public override Type ObjectType => typeof(DataValue);

		protected override object OnRead(ManagedXmlReader reader)
		{
			string localName = reader.LocalName;
			var ret = new DataValueCollection();
			// A self-closing DataValues element yields an empty collection without reading
			// further.
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.EndElement:
							// Only the end tag matching the starting element name ends the loop,
							// and other end tags are passed over.
							if (reader.LocalName == localName)
							{
								return ret;
							}

							continue;
						case XmlNodeType.Element:
						{
							var dataValue = new DataValue();
							// Reads the children of one DataValue until its closing tag, parsing
							// Name and Value text as expressions and ignoring other elements.
							while (reader.Read())
							{
								if (reader.NodeType == XmlNodeType.EndElement)
								{
									if (reader.LocalName == "DataValue")
									{
										break;
									}

									continue;
								}

								if (reader.NodeType != XmlNodeType.Element)
									continue;

								switch (reader.LocalName)
								{
									case "Value":
										dataValue.Value = ExpressionInfo.Parse(reader.ReadString());
										break;
									case "Name":
										dataValue.Name = ExpressionInfo.Parse(reader.ReadString());
										break;
								}
							}

							ret.Add(dataValue);
						}
							break;
					}
				}
			}

			return ret;
		}

		protected override void OnWrite(object reportObject, XmlWriter writer)
		{
			var dataValueCollection = reportObject as DataValueCollection;
			if (dataValueCollection == null || dataValueCollection.Count == 0)
				return;
			writer.WriteStartElement("DataValues");
			foreach (DataValue dataValue in dataValueCollection)
			{
				writer.WriteStartElement("DataValue");
				// Name is omitted when empty, but Value is always written, so an entry with an
				// empty name and value still produces a DataValue element holding an empty Value
				// element.
				if (dataValue.Name != ExpressionInfo.EmptyString)
					writer.WriteElementString("Name", (string) dataValue.Name);
				if (dataValue.Value != ExpressionInfo.EmptyString)
					writer.WriteElementString("Value", (string) dataValue.Value);
				else
					writer.WriteElementString("Value", "");
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}
}
