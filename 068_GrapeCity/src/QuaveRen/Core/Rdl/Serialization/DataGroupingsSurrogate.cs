/*
 * Reads and writes a DataGroupings element as a collection of DataGrouping models. Each grouping's
 * children (Grouping, Sorting, custom properties, contained report items and nested groupings) are
 * handed to other surrogates looked up by element name through Manager. Nested DataGroupings come
 * back to this surrogate through the same lookup, so the structure recurses in both directions. A
 * grouping reads its Container wrapper in and writes it back out in the RDL extension namespace.
 */
using System.Collections;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal class DataGroupingsSurrogate : ElementSerializer<PageReportModel.DataGroupingCollection>
	{
		public DataGroupingsSurrogate(SerializationContext manager) : base(manager, "DataGroupings")
		{
		}

		protected override void Deserialize(XmlElementReader reader, PageReportModel.DataGroupingCollection dataGroupings)
		{
			// Children other than DataGrouping are skipped, so unknown siblings are ignored.
			while (MoveToNextElement(reader))
			{
				if (reader.LocalName == "DataGrouping")
				{
					var dataGrouping = ReadDataGrouping(reader);
					if (dataGrouping != null)
						dataGroupings.Add(dataGrouping);
				}
				else
					reader.Skip();
			}
		}

		/// <summary>
		/// An empty element yields a grouping with default values. Otherwise children are read
		/// until the matching DataGrouping end tag.
		/// </summary>
		private PageReportModel.DataGrouping ReadDataGrouping(XmlElementReader reader)
		{
			var dataGrouping = new PageReportModel.DataGrouping();
			if (reader.IsEmptyElement)
				return dataGrouping;

			bool skipped = false;
			// After Skip the reader already sits on the next node, so Read is bypassed once;
			// reading again would lose the node that follows a skipped element.
			while (skipped || reader.Read())
			{
				skipped = false;
				switch (reader.NodeType)
				{
					case System.Xml.XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "Static":
								dataGrouping.Static = EnumReader.Read(reader, dataGrouping.Static);
								break;
							case "Subtotal":
								dataGrouping.Subtotal = EnumReader.Read(reader, dataGrouping.Subtotal);
								break;
							case "Sorting":

								var sortBys = Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri).Read(reader) as PageReportModel.SortByCollection;
								if (sortBys != null)
								{
									foreach (var sortBy in sortBys)
										dataGrouping.Sorting.Add(sortBy);
								}
								break;
							case "Grouping":
							case "Group":
								var grouping = Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri).Read(reader) as PageReportModel.Grouping;
								if (grouping != null)
								{
									dataGrouping.Grouping = grouping;
									// Scope follows the group name only when that name is
									// non-empty; otherwise Scope keeps its existing value.
									if (grouping.Name != null && grouping.Name.Length > 0)
										dataGrouping.Scope = grouping.Name;
								}
								break;
							case "CustomProperties":
								var customPropertySurrogate = Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri);
								if (customPropertySurrogate != null)
								{
									// The return value of Read is ignored here, so the collection
									// pushed onto Manager.Context is the only link between the
									// read and this grouping.
									Manager.Context.Push(dataGrouping.CustomProperties);
									customPropertySurrogate.Read(reader);
								}
								break;
							case "Container":
								// Container only wraps ReportItems, so the reader moves down to
								// that element before the ReportItems surrogate reads it.
								reader.ReadToDescendant("ReportItems");
								var items = Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri).Read(reader) as ICollection;
								if (items != null)
								{
									foreach (PageReportModel.ReportItem item in items)
									{
										dataGrouping.ReportItems.Add(item);
									}
								}
								break;
							case "DataGroupings":
								var dataGroupingContainer = Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri).Read(reader) as PageReportModel.DataGroupingCollection;
								if (dataGroupingContainer != null && dataGroupingContainer.Count > 0)
								{
									// Only the first nested grouping is kept: three nested
									// groupings register one error, the first is added and the
									// other two are dropped.
									if (dataGroupingContainer.Count != 1)
										Manager.RegisterError("Unexpected number of subgroupings.");
									dataGrouping.DataGroupings.Add(dataGroupingContainer[0]);
								}
								break;
							default:
								reader.Skip();
								skipped = true;
								break;
						}
						break;

					case System.Xml.XmlNodeType.EndElement:
						if (reader.LocalName == "DataGrouping")
							return dataGrouping;
						break;

				}
			}
			return dataGrouping;
		}

		protected override void Serialize(System.Xml.XmlWriter writer, PageReportModel.DataGroupingCollection dataGroupings)
		{
			// A null or empty collection writes no element at all.
			if (dataGroupings == null || dataGroupings.Count == 0)
				return;
			writer.WriteStartElement("DataGroupings", NamespaceURI);

			foreach (var dataGrouping in dataGroupings)
				WriteDataGrouping(dataGrouping, writer);

			writer.WriteEndElement(); // DataGroupings
		}

		private void WriteDataGrouping(PageReportModel.DataGrouping dataGrouping, System.Xml.XmlWriter writer)
		{
			if (dataGrouping == null) return;
			writer.WriteStartElement("DataGrouping", NamespaceURI);
			// Static and Subtotal are written only when true, so false round-trips as an absent
			// element.
			if (dataGrouping.Static)
				writer.WriteElementString("Static", System.Xml.XmlConvert.ToString(dataGrouping.Static));
			if (dataGrouping.Subtotal)
				writer.WriteElementString("Subtotal", System.Xml.XmlConvert.ToString(dataGrouping.Subtotal));
			if (dataGrouping.Grouping != null)
				Manager.Surrogates.GetSurrogate("Grouping", NamespaceURI).Write(dataGrouping.Grouping, writer);
			if (dataGrouping.Sorting != null)
				Manager.Surrogates.GetSurrogate("Sorting", NamespaceURI).Write(dataGrouping.Sorting, writer);
			if (dataGrouping.CustomProperties.Count > 0)
				Manager.Surrogates.GetSurrogate("CustomProperties", Manager.NamespaceUri).Write(dataGrouping.CustomProperties, writer);

			// Report items are written under dd:Container/ReportItems, matching the Container case
			// on the read path. An item with no surrogate registers an error and the loop goes on
			// with the rest.
			if (dataGrouping.ReportItems != null && dataGrouping.ReportItems.Count > 0)
			{
				writer.WriteStartElement("dd", "Container", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
				writer.WriteStartElement("ReportItems");
				foreach (var reportItem in dataGrouping.ReportItems)
				{
					var s = Manager.Surrogates.GetSurrogate(reportItem);
					if (s != null)
						s.Write(reportItem, writer);
					else
						Manager.RegisterError("Surrogate not available for Container ReportItem '{0}'.", reportItem.GetType().FullName);
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			if (dataGrouping.DataGroupings != null && dataGrouping.DataGroupings.Count > 0)
				Manager.Surrogates.GetSurrogate("DataGroupings", NamespaceURI).Write(dataGrouping.DataGroupings, writer);
			writer.WriteEndElement(); // DataGrouping
		}
	}
}
