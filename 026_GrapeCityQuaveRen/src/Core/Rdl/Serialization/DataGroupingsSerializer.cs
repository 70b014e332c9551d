/*
 * Reads and writes the DataGroupings tree: each DataGrouping element becomes a DataGrouping
 * holding flags, a grouping, sorting, custom properties, report items and one nested DataGroupings
 * level, and writing emits the same structure back. Child parts are handed to surrogates looked up
 * by element name from the manager. Nested DataGroupings are also found this way, so recursion
 * runs through the surrogate registry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using Expression = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal class DataGroupingsSerializer : ElementSurrogate<DataGroupingCollection>
	{
		public DataGroupingsSerializer(RdlManager manager)
			: base(manager, "DataGroupings") { }

		protected override void ReadContent(ReportXmlReader reader, DataGroupingCollection dataGroupings)
		{
			// Collects each DataGrouping child and skips any other child element; a null result is
			// not added.
			while (HasChildElement(reader))
			{
				switch (reader.LocalName)
				{
					case "DataGrouping":
						DataGrouping dataGrouping = ReadDataGrouping(reader);
						if (dataGrouping != null)
							dataGroupings.Add(dataGrouping);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		private DataGrouping ReadDataGrouping(ReportXmlReader reader)
		{
			var dataGrouping = new DataGrouping();

			// A self-closing DataGrouping has no content and no end tag, so it is returned with
			// default values before Read would move past it.
			if (reader.IsEmptyElement)
				return dataGrouping;

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "Static":
								dataGrouping.Static = ReaderExtensions.Read(reader, dataGrouping.Static);
								break;
							case "Subtotal":
								dataGrouping.Subtotal = ReaderExtensions.Read(reader, dataGrouping.Subtotal);
								break;
							case "Grouping":
							case "Group":
								{
									// Both the Grouping and Group spellings resolve to their own
									// surrogate; a non-empty grouping name also becomes the Scope,
									// so a grouping named Region gives Scope Region.
									var grouping =
										Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri).Read(reader) as Grouping;
									if (grouping == null)
										break;
									dataGrouping.Grouping = grouping;
									if (grouping.Name != null && grouping.Name.Length > 0)
										dataGrouping.Scope = grouping.Name;
								}
								break;
							case "Sorting":
								{
									var sortings = Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri).Read(reader);
									if (!(sortings is SortByCollection))
										break;

									foreach (SortBy sorting in (SortByCollection)sortings)
										dataGrouping.Sorting.Add(sorting);
								}
								break;
							case "CustomProperties":
								{
									var surr = Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri);
									if (surr == null)
										break;

									// The grouping's own CustomProperties collection is pushed
									// onto the manager context before reading, and the read result
									// is discarded, so the properties arrive only through that
									// context.
									Manager.Context.Push(dataGrouping.CustomProperties);
									surr.Read(reader);
								}
								break;
							case "DataGroupings":
								{
									var value =
										Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri).Read(reader) as
											DataGroupingCollection;
									// Only one nested data grouping is kept per level: an empty
									// collection is ignored, and with two or more the first is
									// kept and an error is registered.
									if (value == null || value.Count == 0)
										break;

									if (value.Count != 1)
										Manager.RegisterError("Unexpected number of subgroupings.");

									dataGrouping.DataGroupings.Add(value[0]);
								}
								break;
							case "Container":
								{
									// Container wraps a ReportItems element, so the reader is
									// moved down to it before the ReportItems surrogate reads the
									// items.
									reader.ReadToDescendant("ReportItems");
									var reportItems =
										Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri).Read(reader)
											as ICollection;
									if (reportItems == null)
										break;

									foreach (object reportItem in reportItems)
										dataGrouping.ReportItems.Add((ReportItem)reportItem);
								}
								break;
							default:
								reader.Skip();
								break;
						}
						break;
					case XmlNodeType.EndElement:
						// Returning at the DataGrouping end tag leaves the caller's loop to resume
						// at the next sibling.
						if ("DataGrouping" == reader.LocalName)
							return dataGrouping;
						break;
				}
			}

			return dataGrouping;
		}

		protected override void OnWrite(XmlWriter writer, DataGroupingCollection dataGroupings)
		{
			// Nothing is written for a null or empty collection, so both cases produce no
			// DataGroupings element.
			if (dataGroupings == null || dataGroupings.Count == 0)
				return;

			writer.WriteStartElement(ElementName, NamespaceURI);
			foreach (DataGrouping dataGrouping in dataGroupings)
				WriteDataGrouping(dataGrouping, writer);
			writer.WriteEndElement();
		}

		private void WriteDataGrouping(DataGrouping dataGrouping, XmlWriter writer)
		{
			if (dataGrouping == null)
				return;

			writer.WriteStartElement("DataGrouping", NamespaceURI);

			// Static and Subtotal are written only when true, so a false value is left out of the
			// output.
			if (dataGrouping.Static)
				writer.WriteElementString("Static", XmlConvert.ToString(dataGrouping.Static));
			if (dataGrouping.Subtotal)
				writer.WriteElementString("Subtotal", XmlConvert.ToString(dataGrouping.Subtotal));

			if (dataGrouping.Grouping != null)
				Manager.Surrogates.GetSurrogate("Grouping", NamespaceURI).Write(dataGrouping.Grouping, writer);

			if (dataGrouping.Sorting != null)
				Manager.Surrogates.GetSurrogate("Sorting", NamespaceURI).Write(dataGrouping.Sorting, writer);

			if (dataGrouping.CustomProperties.Count > 0)
				Manager.Surrogates.GetSurrogate("CustomProperties", Manager.NamespaceUri).Write(dataGrouping.CustomProperties, writer);

			if (dataGrouping.ReportItems != null && dataGrouping.ReportItems.Count > 0)
			{
				// Report items go inside a Container element in the RDL extension namespace with
				// prefix dd; an item with no surrogate is registered as an error and left out
				// while the rest are still written.
				writer.WriteStartElement("dd", "Container", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));

				writer.WriteStartElement("ReportItems");
				foreach (ReportItem reportItem in dataGrouping.ReportItems)
				{
					var surrogate = Manager.Surrogates.GetSurrogate(reportItem);
					if (surrogate != null)
						surrogate.Write(reportItem, writer);
					else
						Manager.RegisterError("Surrogate not available for Container ReportItem '{0}'.",
							reportItem.GetType().FullName);
				}
				writer.WriteEndElement();

				writer.WriteEndElement();
			}

			if (dataGrouping.DataGroupings != null && dataGrouping.DataGroupings.Count > 0)
				Manager.Surrogates.GetSurrogate("DataGroupings", NamespaceURI).Write(dataGrouping.DataGroupings, writer);

			writer.WriteEndElement();
		}
	}
}
