/*
 * Reads and writes a CustomReportItem element, mapping its name, type, alternate item, container
 * children and CustomData tree onto the model and back again. Reading moves the XML reader forward
 * one element at a time. Nested structures such as report items, filters, parameters, groupings
 * and data values go to surrogate serializers looked up by element name, and any element that is
 * not recognised is copied verbatim into InnerXml. Container children are read by pushing the
 * target collection onto the shared Manager2.Context stack just before the ReportItems surrogate
 * is called. Writing emits the known elements in a fixed order, then replays InnerXml, and leaves
 * out empty collections, so an item without data gets no CustomData node.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Globalization;
using GrapeCity.Enterprise.Data.Expressions;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class CustomReportItemSerializer : ReportItemSerializer<CustomReportItem>
	{
		/// <summary>
		/// Registers under "CustomReportItem", which becomes ElementName; the end tag with that
		/// name is what ends the read loop.
		/// </summary>
		public CustomReportItemSerializer(SerializationContext manager) : base(manager, "CustomReportItem")
		{
		}

		/// <summary>
		/// Consumes the reader up to the matching CustomReportItem end tag. Name and Type are first
		/// taken from attributes, and a later Type child element overwrites the attribute value.
		/// </summary>
		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, CustomReportItem instance)
		{
			reader.MoveToContent();
			instance.Name = reader.GetAttribute("Name");
			instance.Type = reader.GetAttribute("Type");
			// Buffer for every element the switch below does not handle; its text becomes
			// InnerXml, which WriteItemContent2 writes back out.
			StringWriter temp = new StringWriter();
			XmlTextWriter xWriter = new XmlTextWriter(temp);
			// flag is set after WriteNode because WriteNode already leaves the reader on the node
			// after the copied element, and another Read would pass over that node. Example: for
			// <Unknown/><LayerName>x</LayerName>, once Unknown is copied the reader is on
			// LayerName, and the next pass handles it without calling Read.
			bool flag = false;
			while (flag || reader.Read())
			{
				flag = false;
				if (reader.NodeType != System.Xml.XmlNodeType.Element)
				{
					// Only the end tag of the item's own element stops the loop; end tags of
					// nested elements are passed over.
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement && (ElementName == reader.LocalName))
					{
						break;
					}
				}
				else
				{
					// ReadItemAttribute gets the first chance at each element and is given this
					// serializer; only the elements it leaves unhandled reach the switch.
					if (!ReadItemAttribute(reader, instance, this))
					{
						switch (reader.LocalName)
						{
						case "Container":
							// Moves down to the ReportItems child of Container. The surrogate's
							// return value is discarded, so pushing instance.ReportItems onto
							// Manager2.Context is how the read items reach the instance.
							reader.ReadToDescendant("ReportItems");
							Manager2.Context.Push(instance.ReportItems);
							Manager2.Surrogates.GetSurrogate("ReportItems", Manager2.NamespaceUri).Read(reader);
							break;
						case "LayerName":
							instance.LayerName = reader.ReadString();
							break;
						case "Type":
							instance.Type = reader.ReadString();
							break;
						case "ReportItems":
							// A bare ReportItems element directly under the item is wrapped in a
							// new Container and stored as AltReportItem; it is not added to
							// instance.ReportItems.
							Container _lItems = new Container();
							_lItems.ReportItems.AddRange(ReadSurrogateNamed<ICollection<ReportItem>>("ReportItems", reader));
							instance.AltReportItem = _lItems;
							break;
						case "AltReportItem":
							instance.AltReportItem = ReadAltReportItem(reader);
							break;
						case "CustomData":
							instance.CustomData = ReadCustomData(reader, instance);
							break;
						case "AccessibleDescription":
							instance.AccessibleDescription = ReportElementSerializer<CustomReportItem>.ReadExpression(reader);
							break;
						default:
							// Unrecognised element: it is copied with its subtree into the
							// InnerXml buffer, and continue keeps flag set so the next pass uses
							// the node WriteNode stopped on.
							xWriter.WriteNode(reader, true);
							flag = true;
							continue;
						}
					}
				}
			}
			// Closing flushes the writer so that temp holds the whole fragment; if no unknown
			// element was met, InnerXml becomes an empty string.
			xWriter.Close();
			instance.InnerXml = temp.ToString();
		}

		/// <summary>
		/// Returns the first report item found among the children of AltReportItem; any further
		/// items are read and then dropped. Each child is read by the surrogate registered for its
		/// element name in this serializer's namespace, and a child with no surrogate, or whose
		/// result is not a ReportItem, is skipped.
		/// </summary>
		private ReportItem ReadAltReportItem(NamespaceMappingXmlReader reader)
		{

			ReportItemCollection _lItems;

			//use the ReportItem collection from the context when there is one.
			if (Manager2.Context.Count > 0 && Manager2.Context.Peek() is ReportItemCollection)
				_lItems = (ReportItemCollection)Manager2.Context.Pop();
			else
				_lItems = new ReportItemCollection();
			// An empty <AltReportItem/> has no children and no end tag to wait for, so null is
			// returned at once.
			if (reader.IsEmptyElement)
				return null;

			// The loop normally ends at the AltReportItem end tag; if the input runs out first,
			// the code after the loop gives the same first-item result.
			while (reader.Read())
			{
				string localName = reader.LocalName;
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						RdlSerializer _lSurrogate = Manager2.Surrogates.GetSurrogate(localName, NamespaceURI);
						if (_lSurrogate == null)
							reader.Skip();
						else
						{
							ReportItem ri = _lSurrogate.Read(reader) as ReportItem;
							if (ri == null)
								reader.Skip();
							else
								_lItems.Add(ri);
						}
						break;
					case XmlNodeType.EndElement:
						if ("AltReportItem" == localName)
						{
							return _lItems.Count > 0 ? _lItems[0] : null; //the first one.
						}
						break;
				}
			}

			// null is returned if no item was read.
			return _lItems.Count > 0 ? _lItems[0] : null;
		}

		/// <summary>
		/// Builds a CustomData from the children of CustomData and hands each child element to
		/// ReadCustomDataElement. An empty element yields a CustomData that only has the
		/// DataSetName fallback below applied.
		/// </summary>
		private CustomData ReadCustomData(NamespaceMappingXmlReader reader, CustomReportItem instance)
		{
			CustomData _cData = new CustomData();

			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement && "CustomData" == reader.LocalName)
					{
						break;
					}
					if (reader.NodeType == System.Xml.XmlNodeType.Element)
					{
						ReadCustomDataElement(reader, instance, _cData);
					}
				}
			}

			//get the CustomData.DataSetName from the custom properties when there is no such node
			if (string.IsNullOrEmpty(_cData.DataSetName) && instance.CustomProperties["DataSetName"] != null)
			{
				_cData.DataSetName = (string)instance.CustomProperties["DataSetName"].Value;
			}

			return _cData;
		}

		/// <summary>
		/// Dispatches one child of CustomData by its local name. Lists returned by the Filters and
		/// DatasetParameters surrogates are appended item by item to the existing collections of
		/// parentCData; the collections are not replaced. A DataGroupings element directly under
		/// CustomData is not consumed here, so the caller's loop goes on into its contents. Any
		/// other name is skipped together with its subtree.
		/// </summary>
		private void ReadCustomDataElement(NamespaceMappingXmlReader reader, CustomReportItem instance, CustomData parentCData)
		{
			string localName = reader.LocalName;
			switch (localName)
			{
				case "DataSetName":
					// An empty <DataSetName/> leaves the name unchanged, so the CustomProperties
					// fallback in ReadCustomData can still supply it.
					if (!reader.IsEmptyElement)
						parentCData.DataSetName = reader.ReadString();
					break;
				case "Filters":
					RdlSerializer surrogate2 = Manager2.Surrogates.GetSurrogate(reader.LocalName, Manager2.NamespaceUri);
					if (surrogate2 != null)
					{
						System.Collections.Generic.IList<Filter> list = surrogate2.Read(reader) as System.Collections.Generic.IList<Filter>;
						if (list != null)
						{
							foreach (Filter f in list)
								parentCData.Filters.Add(f);
						}
					}
					break;
				case "DatasetParameters":
					//it's a list of parameters
					IList<Parameter> paramlist = Manager2.Surrogates.GetSurrogate(reader.LocalName, Manager2.NamespaceUri).Read(reader) as IList<Parameter>;
					if (paramlist != null)
					{
						foreach (Parameter x in paramlist)
							parentCData.DataSetParameters.Add(x);
					}
					break;
				case "DataGroupings":
					break;
				case "DataColumnGroupings":
					ReadDataGroupings(reader, parentCData.DataColumnGroupings, "DataColumnGroupings", instance);
					break;
				case "DataRowGroupings":
					ReadDataGroupings(reader, parentCData.DataRowGroupings, "DataRowGroupings", instance);
					break;
				case "DataRows":
					ReadDataRows(reader, parentCData.DataRows);
					break;
				default:
					reader.Skip();
					break;
			}
		}

		/// <summary>
		/// Reads a DataColumnGroupings or DataRowGroupings wrapper, whose name is passed in
		/// dataColumnOrRowGroupName and whose expected children are DataGroupings elements. Each
		/// one is read by the DataGroupings surrogate, appended to instance, and then re-parented
		/// to cr through EnsureParent; other children are skipped.
		/// </summary>
		private void ReadDataGroupings(NamespaceMappingXmlReader reader, DataGroupingCollection instance, string dataColumnOrRowGroupName, CustomReportItem cr)
		{
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement && dataColumnOrRowGroupName == reader.LocalName)
					{
						break;
					}
					if (reader.NodeType == System.Xml.XmlNodeType.Element)
					{
						if (reader.LocalName == "DataGroupings")
						{
							//Read the one per DataColumnGroupings, DataRowGroupings parent element
							DataGroupingCollection _dgrc = Manager2.Surrogates.GetSurrogate(reader.LocalName, Manager2.NamespaceUri).Read(reader) as DataGroupingCollection;

							if (_dgrc != null)
							{
								instance.AddRange(_dgrc);
								EnsureParent(_dgrc, cr);
							}
							
						}
						else
						{
							string.Format(System.Globalization.CultureInfo.InvariantCulture, "Unexpected element ('{0}') found in '{1}'. Expected 'DataGroupings'.",
									reader.LocalName, dataColumnOrRowGroupName);
							reader.Skip();
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks a grouping tree depth first. It sets each DataGrouping's parent to the custom
		/// report item and gives that grouping's report items the Parent value the grouping reports
		/// after SetParent. The recursion follows each grouping's own DataGroupings, so nested
		/// levels of any depth are covered, and a null collection ends that branch.
		/// </summary>
		private static void EnsureParent(DataGroupingCollection dgc, CustomReportItem cr)
		{
			if (dgc == null)
				return;

			foreach (DataGrouping i in dgc)
			{
				i.SetParent(cr);

				foreach (ReportItem ri in i.ReportItems)
				{
					ri.Parent = i.Parent;
				}

				EnsureParent(i.DataGroupings, cr);
			}
		}

		/// <summary>
		/// Adds one DataRow per DataRow child, in document order, until the DataRows end tag; other
		/// elements are skipped.
		/// </summary>
		private void ReadDataRows(NamespaceMappingXmlReader reader, DataRowCollection dataRows)
		{
			while (reader.Read())
			{
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement && "DataRows" == reader.LocalName)
				{
					break;
				}

				if (reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					if (reader.LocalName == "DataRow")
					{
						dataRows.Add(ReadDataRow(reader));
					}
					else
					{
						reader.Skip();
					}
				}
			}
		}

		/// <summary>
		/// An empty &lt;DataRow/&gt; yields a row with no cells. Otherwise only DataCells children
		/// are read into the row, and everything else is skipped.
		/// </summary>
		private DataRow ReadDataRow(NamespaceMappingXmlReader reader)
		{
			DataRow temp2 = new DataRow();
			if (reader.IsEmptyElement)
				return temp2;
			while (reader.Read())
			{
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement && "DataRow" == reader.LocalName)
				{
					break;
				}
				if (reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					if (reader.LocalName == "DataCells")
					{
						ReadDataCells(reader, temp2.DataCells);
					}
					else
					{
						reader.Skip();
					}
				}
			}
			return temp2;
		}

		/// <summary>
		/// Adds one DataCell per DataCell child until the DataCells end tag; other elements are
		/// skipped with their subtree.
		/// </summary>
		private void ReadDataCells(NamespaceMappingXmlReader reader, DataCellCollection dataCells)
		{
			while (reader.Read())
			{
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement && "DataCells" == reader.LocalName)
				{
					//end of outer, exit
					break;
				}

				if (reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					if (reader.LocalName == "DataCell")
					{
						dataCells.Add(ReadDataCell(reader));
					}
					else
					{
						reader.Skip();
					}
				}
			}
		}

		/// <summary>
		/// Builds one DataCell. DataValues are read through their surrogate, and the report items
		/// of a Container go into the cell's ReportItems by the same context push used for the
		/// item's own Container. An empty element gives a blank cell.
		/// </summary>
		private DataCell ReadDataCell(NamespaceMappingXmlReader reader)
		{
			DataCell temp = new DataCell();
			if (reader.IsEmptyElement)
				return temp;
			while (reader.Read())
			{
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement && "DataCell" == reader.LocalName)
				{
					//end of outer, exit
					break;
				}

				if (reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "DataValues":
							RdlSerializer dataValuesSurrogate = Manager2.Surrogates.GetSurrogate("DataValues", Manager2.NamespaceUri);
							if (dataValuesSurrogate != null)
							{
								temp.DataValues.AddRange(dataValuesSurrogate.Read(reader) as DataValueCollection);
							}
							break;
						case "Container":
							reader.ReadToDescendant("ReportItems");
							Manager2.Context.Push(temp.ReportItems);
							Manager2.Surrogates.GetSurrogate("ReportItems", Manager2.NamespaceUri).Read(reader);
							break;
						default:
							reader.Skip();
							break;
					}
				}
			}
			return temp;
		}

		/// <summary>
		/// Writes in this order: the Name attribute, Type, shared item attributes, Label, ToolTip,
		/// Custom, AltReportItem, Container, CustomData, DataElementName, DataElementOutput, the
		/// saved unknown elements, and AccessibleDescription. Type is written as a child element,
		/// although reading also accepts it as an attribute.
		/// </summary>
		protected override void WriteItemContent2(System.Xml.XmlWriter writer, CustomReportItem instance)
		{
			writer.WriteStartElement(ElementName, NamespaceURI);
			writer.WriteAttributeString("Name", instance.Name);
			writer.WriteElementString("Type", instance.Type);
			WriteItemAttributes(writer, instance);
			// Label and ToolTip are left out when null or equal to ExpressionInfo.EmptyString;
			// otherwise their string form is written.
			if (instance.Label != null && instance.Label != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Label", (string)instance.Label);
			}
			if (instance.ToolTip != null && instance.ToolTip != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("ToolTip", (string)instance.ToolTip);
			}
			// Custom is written only when its InnerXML is non-empty, and if no Custom surrogate is
			// registered nothing is written for it.
			if (instance.Custom.InnerXML.Length > 0)
			{
				RdlSerializer surrogate = Manager2.Surrogates.GetSurrogate("Custom", NamespaceURI);
				if (surrogate != null)
				{
					surrogate.Write(instance.Custom, writer);
				}
			}
			if (instance.AltReportItem != null)
			{
				// Once AltReportItem is set, its element is always opened and closed, so an item
				// type with no registered surrogate gives an empty AltReportItem element.
				writer.WriteStartElement("AltReportItem");
				RdlSerializer surrogate = Manager2.Surrogates.GetSurrogate(instance.AltReportItem);

				if (surrogate != null)
				{
					surrogate.Write(instance.AltReportItem, writer);
				}
				writer.WriteEndElement();
			}
			if (instance.ReportItems != null && instance.ReportItems.Count > 0)
			{
				// Opens Container through WriteDDStartElement and then ReportItems; the two
				// WriteEndElement calls below close them in reverse order. Items with no surrogate
				// are left out.
				RdlWriterExtensions.WriteDDStartElement(writer, "Container", Manager2);
				writer.WriteStartElement("ReportItems");
				foreach (ReportItem ri in instance.ReportItems)
				{
					RdlSerializer s2 = Manager2.Surrogates.GetSurrogate(ri);
					if (s2 != null)
					{
						s2.Write(ri, writer);
					}
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}

			WriteCustomData(instance, writer);

			// Written only when non-empty and different from Name. Example: Name "Chart1" with
			// DataElementName "Chart1" writes nothing, while "ChartData" is written.
			if (instance.DataElementName.Length > 0 && instance.DataElementName != instance.Name)
			{
				writer.WriteElementString("DataElementName", instance.DataElementName);
			}
			// A zero DataElementOutput is left out; any other value is written with its ToString
			// text.
			if (instance.DataElementOutput != 0)
			{
				writer.WriteElementString("DataElementOutput", instance.DataElementOutput.ToString());
			}
			if (instance.InnerXml != null && instance.InnerXml.Length > 0)
			{
				// InnerXml may hold several sibling elements captured on read, so it is parsed as
				// an element fragment and not as a single document.
				System.Xml.XmlTextReader xReader = new System.Xml.XmlTextReader(instance.InnerXml, XmlNodeType.Element, null);
				// WriteNode advances the reader itself to the next sibling, so Read is called only
				// once before the first copy.
				xReader.Read();
				while (!xReader.EOF)
				{
					writer.WriteNode(xReader, true);
				}
				xReader.Close();
			}
			// AccessibleDescription is written only when the IsNotEmptyExpression predicate
			// accepts it.
			ReportElementSerializer<CustomReportItem>.WriteValue<ExpressionInfo>(writer, "AccessibleDescription", instance.AccessibleDescription, new Predicate<ExpressionInfo>[] { ReportElementSerializer<CustomReportItem>.IsNotEmptyExpression });
			writer.WriteEndElement();
		}

		/// <summary>
		/// The CustomData node is written only if DataSetName, either grouping collection, DataRows
		/// or Filters has content. DataSetParameters is written inside the node but does not by
		/// itself cause it to be written.
		/// </summary>
		private void WriteCustomData(CustomReportItem instance, System.Xml.XmlWriter writer)
		{
			if (instance.CustomData == null || (instance.CustomData.DataSetName.Length == 0 &&
				instance.CustomData.DataColumnGroupings.Count == 0 &&
				instance.CustomData.DataRowGroupings.Count == 0 &&
				instance.CustomData.DataRows.Count == 0 &&
				instance.CustomData.Filters.Count == 0)
				)
			{
				//No CustomData to write, don't write empty nodes.
				return;
			}

			// Order inside CustomData: DataSetName, Filters, DatasetParameters,
			// DataColumnGroupings, DataRowGroupings, DataRows.
			writer.WriteStartElement("CustomData");

			if (!string.IsNullOrEmpty(instance.CustomData.DataSetName))
			{
				writer.WriteElementString("DataSetName", instance.CustomData.DataSetName);
			}

			if (instance.CustomData.Filters != null && instance.CustomData.Filters.Count > 0)
			{
				Manager2.Surrogates.GetSurrogate("Filters", Manager2.NamespaceUri).Write(instance.CustomData.Filters, writer);
			}

			if (instance.CustomData.DataSetParameters != null && instance.CustomData.DataSetParameters.Count > 0)
			{
				Manager2.Surrogates.GetSurrogate("DatasetParameters", Manager2.NamespaceUri).Write(instance.CustomData.DataSetParameters, writer);
			}

			WriteDataCols(instance.CustomData.DataColumnGroupings, writer, "DataColumnGroupings");
			WriteDataCols(instance.CustomData.DataRowGroupings, writer, "DataRowGroupings");
			WriteDataRows(instance.CustomData.DataRows, writer);

			//end the CustomData
			writer.WriteEndElement();
		}

		/// <summary>
		/// Wraps the whole collection in nodeName and lets the DataGroupings surrogate write one
		/// DataGroupings child, which is the shape ReadDataGroupings reads back. A null or empty
		/// collection writes nothing.
		/// </summary>
		private void WriteDataCols(DataGroupingCollection dataGroupingCollection, System.Xml.XmlWriter writer, string nodeName)
		{

			if (dataGroupingCollection == null || dataGroupingCollection.Count == 0)
				return;

			writer.WriteStartElement(nodeName);

			RdlSerializer surrogateSvcs = Manager2.Surrogates.GetSurrogate("DataGroupings", Manager2.NamespaceUri);
			surrogateSvcs.Write(dataGroupingCollection, writer);

			writer.WriteEndElement();

		}

		/// <summary>
		/// A null or empty row collection writes nothing; null rows inside it are passed over by
		/// WriteDataRow.
		/// </summary>
		private void WriteDataRows(DataRowCollection dataRows, System.Xml.XmlWriter writer)
		{
			if (dataRows == null || dataRows.Count == 0)
				return;

			writer.WriteStartElement("DataRows");

			foreach (DataRow x in dataRows)
			{
				WriteDataRow(x, writer);
			}

			//end <DataRows
			writer.WriteEndElement();
		}

		/// <summary>
		/// A row without cells still writes an empty DataRow element, because WriteDataCells omits
		/// only its own wrapper; on read such a row comes back as a row with no cells, so the row
		/// count is kept.
		/// </summary>
		private void WriteDataRow(DataRow xdr, System.Xml.XmlWriter writer)
		{
			if (xdr == null)
				return;

			writer.WriteStartElement("DataRow");

			WriteDataCells(xdr.DataCells, writer);

			//end the <DataRow
			writer.WriteEndElement();
		}

		private void WriteDataCells(DataCellCollection dataCellCollection, XmlWriter writer)
		{
			if (dataCellCollection == null || dataCellCollection.Count == 0)
				return;

			writer.WriteStartElement("DataCells");

			foreach (DataCell pvt in dataCellCollection)
			{
				WriteDataCell(pvt, writer);
			}

			writer.WriteEndElement(); //DataCells
		}

		/// <summary>
		/// Mirrors ReadDataCell: DataValues go through their surrogate, then the cell's report
		/// items go inside Container and ReportItems. A cell with neither still writes an empty
		/// DataCell, so cell positions survive a round trip.
		/// </summary>
		private void WriteDataCell(DataCell dataCell, XmlWriter writer)
		{
			if (dataCell == null)
				return;

			writer.WriteStartElement("DataCell");

			if (dataCell.DataValues != null && dataCell.DataValues.Count > 0)
			{
				RdlSerializer surrogateSvcs = Manager2.Surrogates.GetSurrogate("DataValues", NamespaceURI);

				if (surrogateSvcs != null)
				{
					surrogateSvcs.Write(dataCell.DataValues, writer);
				}
			}

			if (dataCell.ReportItems != null && dataCell.ReportItems.Count > 0)
			{
				RdlWriterExtensions.WriteDDStartElement(writer, "Container", Manager2);

				writer.WriteStartElement("ReportItems");

				foreach (ReportItem xpri in dataCell.ReportItems)
				{
					RdlSerializer itemSurrogate = Manager2.Surrogates.GetSurrogate(xpri);
					if (itemSurrogate != null)
					{
						itemSurrogate.Write(xpri, writer);
					}
				}

				writer.WriteEndElement(); //ReportItems

				writer.WriteEndElement(); //Container
			}

			writer.WriteEndElement(); //DataCell
		}
	}
}
