/*
 * Converts the RDL CustomReportItem element to and from the CustomReportItem model.
 * ReadElementContent walks the child elements. It gives shared report-item elements to the base
 * helper, sends known elements to the private readers here or to surrogates looked up in
 * SurrogateContext, and copies elements it does not recognise, as raw XML, into InnerXml. To fill
 * a collection through another surrogate, the code pushes that collection onto
 * SurrogateContext.Context just before calling that surrogate's Read. WriteElementContent emits
 * the item in a fixed order and replays InnerXml near the end, so elements it could not model are
 * written back out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Surrogate for CustomReportItem; the name given to the base constructor is the element it
	/// handles, and the read loop stops at the end tag of that name.
	/// </summary>
	internal sealed class CustomReportItemSerializer : ReportItemSurrogate<CustomReportItem>
	{
		public CustomReportItemSerializer(SerializationContext manager) : base(manager, "CustomReportItem")
		{
		}

		/// <summary>
		/// Reads the Name and Type attributes first, then one child element per loop pass until the
		/// closing tag of this element; a Type child element later overwrites the Type attribute
		/// value.
		/// </summary>
		protected override void ReadElementContent(XmlElementReader reader, CustomReportItem customReportItem)
		{
			reader.MoveToContent();
			string name = reader.GetAttribute("Name");
			customReportItem.Name = name;
			customReportItem.Type = reader.GetAttribute("Type");
			var innerXml = new StringWriter();
			var innerWriter = new XmlTextWriter(innerXml);
			// WriteNode leaves the reader already on the node after the copied element, so that
			// node must be examined without another Read; otherwise the sibling that directly
			// follows an unrecognised element would be passed over.
			var shouldRead = false;

			// The short-circuit skips Read while shouldRead is true, and Read returning false at
			// end of input also ends the loop.
			while (shouldRead || reader.Read())
			{
				// Cleared each pass so only a WriteNode copy in this pass can suppress the next
				// Read.
				shouldRead = false;

				if (reader.NodeType == XmlNodeType.Element)
				{
					// A true result means the base helper recognised and consumed a common
					// report-item element, so nothing else looks at it.
					if (TryReadReportItemElement(reader, customReportItem, this))
						continue;

					// Extension-namespace elements are handled here; ones other than Container and
					// LayerName are not copied to InnerXml.
					bool isDDExtension = SurrogateContext.IsDDRdlExtensionNamespace(reader.NamespaceURI);

					if (isDDExtension)
					{
						switch (reader.LocalName)
						{
							case "Container":
								// Moves inside to ReportItems and pushes the item's own
								// collection, so the ReportItems surrogate reads the children
								// straight into customReportItem.ReportItems.
								reader.ReadToDescendant("ReportItems");
								SurrogateContext.Context.Push(customReportItem.ReportItems);

								// We are intentionally calling NamespaceUri. We want to get whatever the default (lateset) Namespace Uri.
								SurrogateContext.Surrogates.GetSurrogate("ReportItems", SurrogateContext.NamespaceUri).Read(reader);
								continue;
							case "LayerName":
								// Gets the text content of the LayerName element.
								customReportItem.LayerName = reader.ReadString();
								continue;
							default:
								continue;
						}
					}

					switch (reader.LocalName)
					{
						case "Type":
							customReportItem.Type = reader.ReadString();
							continue;

						case "CustomProperties":
							// With no CustomProperties surrogate registered, the element is not
							// consumed here and the loop simply moves on.
							var cpSurrogate = SurrogateContext.Surrogates.GetSurrogate(reader.LocalName, SurrogateContext.NamespaceUri);
							if (cpSurrogate == null)
								continue;

							// The pushed collection is the target the CustomProperties surrogate
							// fills.
							SurrogateContext.Context.Push(customReportItem.CustomProperties);
							cpSurrogate.Read(reader);
							continue;

						case "ReportItems":
							// A ReportItems child placed directly under the item is wrapped in a
							// new Container and stored as AltReportItem; if an AltReportItem
							// element also appears, whichever comes later wins.
							var container = new Container();
							container.ReportItems.AddRange(ReadChildReportItems<ICollection<ReportItem>>("ReportItems", reader));
							customReportItem.AltReportItem = container;
							continue;

						case "AltReportItem":
							customReportItem.AltReportItem = ReadCustomReportItem(reader);
							continue;

						case "CustomData":
							customReportItem.CustomData = ReadCustomData(reader, customReportItem);
							continue;
					}

					// Writing to innerWriter for elements we don't yet support
					innerWriter.WriteNode(reader, true);
					shouldRead = true;
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == ElementName)
				{
					// Only the end tag named like this element stops reading; end tags of nested
					// elements pass through.
					break;
				}
			}

			// Closing flushes everything into the StringWriter; if nothing was copied InnerXml
			// becomes an empty string.
			innerWriter.Close();

			customReportItem.InnerXml = innerXml.ToString();
		}

		/// <summary>
		/// Reads the children of AltReportItem through their own surrogates and returns only the
		/// first one that deserialised, or null.
		/// </summary>
		private ReportItem ReadCustomReportItem(XmlElementReader reader)
		{
			SurrogateContext.RegisterVerbose("Begin AltReportItems Collection OnRead");
			var count = SurrogateContext.Context.Count;
			// If the top of the context stack is a ReportItemCollection it is popped and used as
			// the accumulator, so items read here are also added to that collection; otherwise a
			// fresh one is used.
			var reportItemCollection = count == 0 ? null : SurrogateContext.Context.Peek() as ReportItemCollection;
			ReportItemCollection rics = reportItemCollection != null ? (ReportItemCollection)SurrogateContext.Context.Pop() : new ReportItemCollection();
			// The pop above has already happened when an empty element returns null here.
			if (reader.IsEmptyElement)
				return null;

			while (reader.Read())
			{
				var localName = reader.LocalName;
				var namespaceUri = reader.NamespaceURI;
				// Turning whitespance off in the XmlTextReader will still read Xml constructs.
				// So checking for NodeType Element and valid nodes.
				if (reader.NodeType == XmlNodeType.Element)
				{
					// The lookup uses this surrogate's NamespaceURI together with the child's
					// local name.
					var surrogate = SurrogateContext.Surrogates.GetSurrogate(localName, NamespaceURI);
					if (surrogate == null)
					{
						// An element with no registered surrogate is skipped whole, with a
						// warning, and reading continues with its next sibling.
						SurrogateContext.RegisterWarning("Surrogate for ReportItem [{0}] was not found", localName);
						reader.Skip();
						continue;
					}

					// A surrogate result that is not a ReportItem is reported as an error and its
					// element skipped.
					var item = surrogate.Read(reader) as ReportItem;
					if (item == null)
					{
						SurrogateContext.RegisterError("AlReportItem deserialization failed for element: [{0}].", namespaceUri + ":" + localName);
						reader.Skip();
						continue;
					}

					rics.Add(item);
					continue;
				}

				// Stops at the AltReportItem end tag; end tags of the children just read do not
				// stop the loop.
				if ((reader.NodeType == XmlNodeType.EndElement) && (localName == "AltReportItem"))
					break;
			}

			// Only the first item read is returned. If AltReportItem has no readable child,
			// null is returned.
			return rics.Count > 0 ? rics[0] : null;
		}

		/// <summary>
		/// Reads CustomData child elements in any order until the CustomData end tag, skipping
		/// unknown ones, and fills DataSetName from the owner's custom properties if no name was
		/// read.
		/// </summary>
		private CustomData ReadCustomData(XmlElementReader reader, CustomReportItem owner)
		{
			CustomData customData = new CustomData();
			var endReached = false;
			// endReached is tested before Read, so the reader is left on the CustomData end tag.
			while (!endReached && reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "DataSetName":
								// An empty DataSetName element leaves the name unset, which lets
								// the fallback below apply.
								if (!reader.IsEmptyElement)
								{
									customData.DataSetName = reader.ReadString();
								}
								break;
							case "Filters":
								var filtersSurrogate = SurrogateContext.Surrogates.GetSurrogate(reader.LocalName, SurrogateContext.NamespaceUri);
								if (filtersSurrogate == null) break;
								// Filters read by the surrogate are appended one by one; a result
								// of another type is reported as an error.
								var filters = filtersSurrogate.Read(reader) as IList<Filter>;
								if (filters != null)
								{
									foreach (var filter in filters)
									{
										customData.Filters.Add(filter);
									}
								}
								else
								{
									SurrogateContext.RegisterError("Failed to read CustomData.Filters.");
								}
								break;

							case "DatasetParameters":
								var dataSetParametersSurrogate = SurrogateContext.Surrogates.GetSurrogate(reader.LocalName, SurrogateContext.NamespaceUri);
								// Parameters are appended the same way as filters.
								var parameters = dataSetParametersSurrogate.Read(reader) as IList<Parameter>;
								if (parameters != null)
								{
									foreach (var parameter in parameters)
									{
										customData.DataSetParameters.Add(parameter);
									}
								}
								else
								{
									SurrogateContext.RegisterError("Failed to read CustomData.Parameters.");
								}
								break;
							case "DataGroupings":
								// A DataGroupings element directly under CustomData is reported
								// and not read.
								SurrogateContext.RegisterError("CustomReportItem/CustomData/DataGroupings element is no longer supported. See RDL 2005 specification.");
								break;
							case "DataColumnGroupings":
								ReadDataRowColumnGrouping(reader, customData.DataColumnGroupings, "DataColumnGroupings", owner);
								break;
							case "DataRowGroupings":
								ReadDataRowColumnGrouping(reader, customData.DataRowGroupings, "DataRowGroupings", owner);
								break;
							case "DataRows":
								ReadDataRows(reader, customData.DataRows);
								break;
							default:
								reader.Skip();
								break;
						}
						break;
					case XmlNodeType.EndElement:
						endReached = reader.LocalName == "CustomData";
						break;
				}
			}

			// Fallback example: no DataSetName element and a custom property DataSetName with
			// value "Sales" gives DataSetName "Sales"; the property value is cast to string.
			if (string.IsNullOrEmpty(customData.DataSetName))
			{
				var propertyDynamicName = owner.CustomProperties["DataSetName"];
				if (propertyDynamicName != null)
					customData.DataSetName = (string)propertyDynamicName.Value;
			}
			return customData;
		}

		/// <summary>
		/// Appends every DataGroupings child to the target collection and re-parents it to the
		/// owner; any other element gives a warning and is skipped.
		/// </summary>
		private void ReadDataRowColumnGrouping(XmlElementReader reader, DataGroupingCollection dataRowColumnGroupings, string elementName, CustomReportItem owner)
		{
			// An empty element has no end tag to wait for, so it returns at once.
			if (reader.IsEmptyElement)
				return;

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.LocalName == "DataGroupings")
						{
							var dataGroupingsSurrogate = SurrogateContext.Surrogates.GetSurrogate(reader.LocalName, SurrogateContext.NamespaceUri);
							var dataGroupings = dataGroupingsSurrogate.Read(reader) as DataGroupingCollection;
							if (dataGroupings == null)
							{
								SurrogateContext.RegisterError("Failed to read DataGroupings.");
								break;
							}

							dataRowColumnGroupings.AddRange(dataGroupings);
							UpdateGroupings(dataGroupings, owner);

							break;
						}

						var error = string.Format(CultureInfo.InvariantCulture, "Unexpected element ('{0}') found in '{1}'. Expected 'DataGroupings'.", reader.LocalName, elementName);
						SurrogateContext.RegisterWarning(error);
						reader.Skip();
						break;

					case XmlNodeType.EndElement:
						// Returns at the end tag named elementName, the same name
						// WriteDataRowOrColumnGrouping wraps around the groupings.
						if (elementName == reader.LocalName)
							return;
						break;
				}
			}
		}

		/// <summary>
		/// Walks groupings at every depth: each gets the owner set as its parent, and its report
		/// items take the Parent the grouping holds after SetParent; nested groupings are handled
		/// by recursion.
		/// </summary>
		private static void UpdateGroupings(DataGroupingCollection dataGroupings, CustomReportItem owner)
		{
			if (dataGroupings == null)
				return;

			foreach (var dataGrouping in dataGroupings)
			{
				dataGrouping.SetParent(owner);

				foreach (ReportItem item in dataGrouping.ReportItems)
				{
					item.Parent = dataGrouping.Parent;
				}

				UpdateGroupings(dataGrouping.DataGroupings, owner);
			}
		}

		/// <summary>
		/// Adds one DataRow per DataRow element, skips other children, and returns at the DataRows
		/// end tag.
		/// </summary>
		private void ReadDataRows(XmlElementReader reader, DataRowCollection dataRows)
		{
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "DataRow":
								dataRows.Add(ReadDataRow(reader));
								break;

							default:
								reader.Skip();
								break;
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == "DataRows")
							return;
						break;
				}
			}
		}

		/// <summary>
		/// Reads the DataCells of one row; if input ends early the row built so far is returned.
		/// </summary>
		private DataRow ReadDataRow(XmlElementReader reader)
		{
			DataRow dataRow = new DataRow();
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "DataCells":
								ReadDataCells(reader, dataRow.DataCells);
								break;
							default:
								reader.Skip();
								break;
						}
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == "DataRow")
							return dataRow;
						break;
				}
			}

			return dataRow;
		}

		/// <summary>
		/// Adds one DataCell per DataCell element and returns at the DataCells end tag.
		/// </summary>
		private void ReadDataCells(XmlElementReader reader, DataCellCollection dataCells)
		{
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "DataCell":
								dataCells.Add(ReadDataCell(reader));
								break;
							default:
								reader.Skip();
								break;
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == "DataCells")
							return;
						break;
				}
			}
		}

		/// <summary>
		/// Reads the values and the embedded report items of one cell, returning at its DataCell
		/// end tag.
		/// </summary>
		private DataCell ReadDataCell(XmlElementReader reader)
		{
			var dataCell = new DataCell();
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "DataValues":
								var dataValueSurrogate = SurrogateContext.Surrogates.GetSurrogate("DataValues", SurrogateContext.NamespaceUri);
								// With no DataValues surrogate registered, the cell keeps no
								// values and the loop goes on.
								if (dataValueSurrogate == null) break;
								var dataValues = dataValueSurrogate.Read(reader) as DataValueCollection;
								dataCell.DataValues.AddRange(dataValues);
								break;
							case "Container":
								// Push the ReportItemCollection of the dataCell onto the stack because the ReportItemSurrogate will be reading the collection through the
								// ReportItemsSurrogate, which reads the items into it.
								reader.ReadToDescendant("ReportItems");
								SurrogateContext.Context.Push(dataCell.ReportItems);
								SurrogateContext.Surrogates.GetSurrogate("ReportItems", SurrogateContext.NamespaceUri).Read(reader);
								break;
							default:
								reader.Skip();
								break;
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == "DataCell")
							return dataCell;
						break;
				}
			}

			return dataCell;
		}

		/// <summary>
		/// Writes the start tag itself with this surrogate's element name and namespace; the
		/// trailing WriteEndElement closes it.
		/// </summary>
		protected override void WriteElementContent(XmlWriter writer, CustomReportItem customReportItem)
		{
			writer.WriteStartElement(ElementName, NamespaceURI);
			writer.WriteAttributeString("Name", customReportItem.Name);
			writer.WriteElementString("Type", customReportItem.Type);

			// Geometry is written only when layout is not suppressed and the size is defined and
			// valid; Top and Left are also left out when zero, while Width and Height are written
			// even when zero.
			if (!ElementSerializerBase.IsLayoutSuppressed(customReportItem) && !customReportItem.Top.IsUndefined && customReportItem.Top.IsValid && !customReportItem.Top.IsZero)
				writer.WriteElementString("Top", customReportItem.Top.ToString());
			if (!ElementSerializerBase.IsLayoutSuppressed(customReportItem) && !customReportItem.Left.IsUndefined && customReportItem.Left.IsValid && !customReportItem.Left.IsZero)
				writer.WriteElementString("Left", customReportItem.Left.ToString());
			if (!ElementSerializerBase.IsLayoutSuppressed(customReportItem) && !customReportItem.Width.IsUndefined && customReportItem.Width.IsValid)
				writer.WriteElementString("Width", customReportItem.Width.ToString());
			if (!ElementSerializerBase.IsLayoutSuppressed(customReportItem) && !customReportItem.Height.IsUndefined && customReportItem.Height.IsValid)
				writer.WriteElementString("Height", customReportItem.Height.ToString());

			// A ZIndex of 0 is left out.
			if (customReportItem.ZIndex != 0)
				writer.WriteElementString("ZIndex", customReportItem.ZIndex.ToString());

			if (customReportItem.Style != null)
				SurrogateContext.Surrogates.GetSurrogate("Style", SurrogateContext.NamespaceUri).Write(customReportItem.Style, writer);

			if (customReportItem.Visibility != null)
				SurrogateContext.Surrogates.GetSurrogate("Visibility", SurrogateContext.NamespaceUri).Write(customReportItem.Visibility, writer);

			// Label, Bookmark and ToolTip are written only when set to something other than the
			// empty expression.
			if (customReportItem.Label != null && customReportItem.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString("Label", (string)customReportItem.Label);

			if (customReportItem.Bookmark != null && customReportItem.Bookmark != ExpressionInfo.EmptyString)
				writer.WriteElementString("Bookmark", (string)customReportItem.Bookmark);

			if (customReportItem.ToolTip != null && customReportItem.ToolTip != ExpressionInfo.EmptyString)
				writer.WriteElementString("ToolTip", (string)customReportItem.ToolTip);

			if (customReportItem.CustomProperties.Count > 0)
				SurrogateContext.Surrogates.GetSurrogate("CustomProperties", SurrogateContext.NamespaceUri).Write(customReportItem.CustomProperties, writer);

			// Custom is written only when it holds XML and a surrogate for it is found.
			if (customReportItem.Custom.InnerXML.Length > 0)
			{
				var customSurrogate = SurrogateContext.Surrogates.GetSurrogate("Custom", NamespaceURI);
				if (customSurrogate != null)
				{
					SurrogateContext.RegisterVerbose("Returned Custom Surrogate");
					customSurrogate.Write(customReportItem.Custom, writer);
				}
			}

			if (customReportItem.AltReportItem != null)
			{
				// The AltReportItem wrapper is written even when no surrogate is found, leaving it
				// empty and recording an error.
				writer.WriteStartElement("AltReportItem");
				var surrogate = SurrogateContext.Surrogates.GetSurrogate(customReportItem.AltReportItem);
				if (surrogate != null)
				{
					surrogate.Write(customReportItem.AltReportItem, writer);
				}
				else
				{
					SurrogateContext.RegisterError("Surrogate not available for AltReportItem '{0}'.", customReportItem.AltReportItem.GetType().FullName);
				}
				writer.WriteEndElement();
			}

			if (customReportItem.ReportItems != null && customReportItem.ReportItems.Count > 0)
			{
				// Child items go under dd:Container/ReportItems, the form that the Container case
				// in ReadElementContent reads back.
				writer.WriteStartElement("dd", "Container", SurrogateContext.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
				writer.WriteStartElement("ReportItems");
				foreach (ReportItem ri in customReportItem.ReportItems)
				{
					var surrogate = SurrogateContext.Surrogates.GetSurrogate(ri);
					if (surrogate != null)
					{
						surrogate.Write(ri, writer);
					}
					else
					{
						SurrogateContext.RegisterError("Surrogate not available for Container ReportItem '{0}'.", ri.GetType().FullName);
					}
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}

			WriteCustomData(customReportItem, writer);

			// DataElementName is left out when empty or equal to Name.
			if (customReportItem.DataElementName.Length > 0 && customReportItem.DataElementName != customReportItem.Name)
				writer.WriteElementString("DataElementName", customReportItem.DataElementName);

			if (customReportItem.DataElementOutput != DataElementOutput.Auto)
				writer.WriteElementString("DataElementOutput", customReportItem.DataElementOutput.ToString());

			// LayerName is left out when empty or equal to "default" in any letter case.
			if (!string.IsNullOrEmpty(customReportItem.LayerName) && !string.Equals(customReportItem.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
				writer.WriteElementString("dd", "LayerName", SurrogateContext.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), customReportItem.LayerName);

			if (customReportItem.InnerXml != null && customReportItem.InnerXml.Length > 0)
			{
				// InnerXml is parsed as an element fragment; with XmlResolver null no external
				// resources are resolved, and each WriteNode copies one top-level node and
				// advances until EOF.
				var innerReader = new XmlTextReader(customReportItem.InnerXml, XmlNodeType.Element, null);
				innerReader.XmlResolver = null;
				innerReader.Read();
				while (!innerReader.EOF)
					writer.WriteNode(innerReader, true);

				innerReader.Close();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes CustomData with DataSetName, Filters, DatasetParameters, column groupings, row
		/// groupings and rows in that order; the reader accepts them in any order.
		/// </summary>
		private void WriteCustomData(CustomReportItem customReportItem, XmlWriter writer)
		{
			var customData = customReportItem.CustomData;

			if (customData == null) return;

			// The whole element is left out when the dataset name, both groupings, the rows and
			// the filters are all empty.
			if (customReportItem.CustomData.DataSetName.Length == 0
				&& customReportItem.CustomData.DataColumnGroupings.Count == 0
				&& customReportItem.CustomData.DataRowGroupings.Count == 0
				&& customReportItem.CustomData.DataRows.Count == 0
				&& customReportItem.CustomData.Filters.Count == 0)
				return;


			writer.WriteStartElement("CustomData");
			if (!string.IsNullOrEmpty(customReportItem.CustomData.DataSetName))
				writer.WriteElementString("DataSetName", customReportItem.CustomData.DataSetName);

			if (customReportItem.CustomData.Filters != null && customReportItem.CustomData.Filters.Count > 0)
			{
				SurrogateContext.Surrogates.GetSurrogate("Filters", SurrogateContext.NamespaceUri).Write(customReportItem.CustomData.Filters, writer);
			}

			if (customReportItem.CustomData.DataSetParameters != null && customReportItem.CustomData.DataSetParameters.Count > 0)
			{
				SurrogateContext.Surrogates.GetSurrogate("DatasetParameters", SurrogateContext.NamespaceUri).Write(customReportItem.CustomData.DataSetParameters, writer);
			}

			WriteDataRowOrColumnGrouping(customReportItem.CustomData.DataColumnGroupings, writer, "DataColumnGroupings");
			WriteDataRowOrColumnGrouping(customReportItem.CustomData.DataRowGroupings, writer, "DataRowGroupings");
			WriteDataRows(customReportItem.CustomData.DataRows, writer);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Wraps the groupings in an element named elementName that contains one DataGroupings
		/// element, the shape ReadDataRowColumnGrouping expects.
		/// </summary>
		private void WriteDataRowOrColumnGrouping(DataGroupingCollection dataRowColumnGroupings, XmlWriter writer, string elementName)
		{
			if (dataRowColumnGroupings == null || dataRowColumnGroupings.Count == 0)
				return;

			writer.WriteStartElement(elementName);

			var surrogate = SurrogateContext.Surrogates.GetSurrogate("DataGroupings", SurrogateContext.NamespaceUri);
			surrogate.Write(dataRowColumnGroupings, writer);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes nothing for a null or empty collection; null rows inside it are skipped by
		/// WriteDataRow.
		/// </summary>
		private void WriteDataRows(DataRowCollection dataRows, XmlWriter writer)
		{
			if (dataRows == null || dataRows.Count == 0)
				return;

			writer.WriteStartElement("DataRows");

			foreach (DataRow dataRow in dataRows)
			{
				WriteDataRow(dataRow, writer);
			}

			writer.WriteEndElement();
		}

		private void WriteDataRow(DataRow dataRow, XmlWriter writer)
		{
			if (dataRow == null)
				return;

			writer.WriteStartElement("DataRow");

			WriteDataCells(dataRow.DataCells, writer);

			writer.WriteEndElement();
		}

		/// <summary>
		/// A row with no cells is still written as an empty DataRow element, because only the
		/// DataCells wrapper is left out.
		/// </summary>
		private void WriteDataCells(DataCellCollection dataCells, XmlWriter writer)
		{
			if (dataCells == null || dataCells.Count == 0)
				return;

			writer.WriteStartElement("DataCells");

			foreach (DataCell dataCell in dataCells)
			{
				WriteDataCell(dataCell, writer);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the cell's values, then its report items; a null cell writes nothing.
		/// </summary>
		private void WriteDataCell(DataCell dataCell, XmlWriter writer)
		{
			if (dataCell == null)
				return;

			writer.WriteStartElement("DataCell");

			var dataValues = dataCell.DataValues;
			if (dataValues != null)
			{
				var count = dataCell.DataValues.Count;
				if (count > 0)
				{
					// The DataValues surrogate is looked up with this surrogate's NamespaceURI; if
					// it is missing an error is recorded and the cell is written without values.
					var dataValueSurrogate = SurrogateContext.Surrogates.GetSurrogate("DataValues", NamespaceURI);
					if (dataValueSurrogate != null)
					{
						dataValueSurrogate.Write(dataCell.DataValues, writer);
					}
					else
					{
						SurrogateContext.RegisterError("DataValues surrogate not found.");
					}
				}
			}

			if (dataCell.ReportItems != null && dataCell.ReportItems.Count > 0)
			{
				// Cell items use the same dd:Container/ReportItems form that the Container case in
				// ReadDataCell reads back into dataCell.ReportItems.
				writer.WriteStartElement("dd", "Container", SurrogateContext.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));

				writer.WriteStartElement("ReportItems");

				foreach (ReportItem ri in dataCell.ReportItems)
				{
					var surrogate = SurrogateContext.Surrogates.GetSurrogate(ri);
					if (surrogate != null)
					{
						surrogate.Write(ri, writer);
					}
					else
					{
						SurrogateContext.RegisterError("Surrogate not available for Container ReportItem '{0}'.", ri.GetType().FullName);
					}
				}
				writer.WriteEndElement();

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}
}
