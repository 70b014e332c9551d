/*
 * Converts a CustomReportItem between its object model and RDL XML in both directions. OnRead
 * walks the children of the CustomReportItem element: elements in the extension namespace
 * (Container, LayerName) are handled in one switch, known RDL elements are set as properties or
 * handed to nested surrogates from Manager.Surrogates, and any other RDL element is copied
 * verbatim into InnerXml. Where a nested surrogate fills a collection, that collection is pushed
 * onto Manager.Context immediately before the nested Read. CustomData is read by a chain of
 * private helpers (groupings, rows, cells), and OnWrite mirrors this with matching Write helpers,
 * omitting empty or default values and replaying InnerXml last.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal sealed class CustomReportItemSurrogate : SurrogateBase
	{
		public CustomReportItemSurrogate(Manager manager) : base(manager) { }
		public override string ElementName => "CustomReportItem";

		public override Type ObjectType => typeof(CustomReportItem);

		/// <summary>
		/// The Name and Type attributes are read before any child, so a later Type child element
		/// overrides the attribute value.
		/// </summary>
		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin CustomReportItem Surrogate OnRead");
			var customReportItem = (CustomReportItem)Manager.CreateComponent(typeof(CustomReportItem));

			reader.MoveToContent();
			customReportItem.Name = reader.GetAttribute("Name");
			customReportItem.Type = reader.GetAttribute("Type");

			// Collects every unrecognised RDL child element, so unknown content survives a
			// read/write round trip through InnerXml.
			StringWriter sw = new StringWriter();
			XmlTextWriter xw = new XmlTextWriter(sw);
			bool nodeProcessed = false;

			// After WriteNode the reader already sits on the node following the copied element, so
			// nodeProcessed makes the next pass examine that node instead of calling Read again,
			// which would skip it (for example two adjacent unknown elements would otherwise lose
			// the second).
			while (nodeProcessed || reader.Read())
			{
				nodeProcessed = false;
				if (reader.NodeType == XmlNodeType.Element)
				{
					SurrogateBase surrogate;
					var isRdlExtension = Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI);

					if (isRdlExtension)
					{
						switch (reader.LocalName)
						{
							case "Container":
								// Moves to the ReportItems child of the extension Container so the
								// ReportItems surrogate starts on its own element; the item's
								// collection is pushed just before that Read.
								reader.ReadToDescendant("ReportItems");
								Manager.Context.Push(customReportItem.ReportItems);
								surrogate = Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri);
								surrogate.Read(reader);
								break;
							case "LayerName":
								customReportItem.LayerName = reader.ReadString();
								break;
							default:
								break;
						}
					}
					else
					{
						switch (reader.LocalName)
						{
							case "Type":
								customReportItem.Type = reader.ReadString();
									break;
							case "Style":
								customReportItem.Style = Manager.Surrogates.GetSurrogate("Style", Manager.NamespaceUri).Read(reader) as Style;
								break;
							case "Top":
								// Each geometry value is checked by SurrogateCommon.ValidateLength
								// with the bounds 0 and 160 and the element name for reporting.
								customReportItem.Top = SurrogateCommon.ValidateLength(reader.ReadString(), "Top", 0, 160);
								break;
							case "Left":
								customReportItem.Left = SurrogateCommon.ValidateLength(reader.ReadString(), "Left", 0, 160);
								break;
							case "Width":
								customReportItem.Width = SurrogateCommon.ValidateLength(reader.ReadString(), "Width", 0, 160);
									break;
							case "Height":
								customReportItem.Height = SurrogateCommon.ValidateLength(reader.ReadString(), "Height", 0, 160);
									break;
							case "ZIndex":
								// ZIndex must lie between 0 and Int32.MaxValue; line and position
								// are passed so a bad value can be reported at its source
								// location.
								customReportItem.ZIndex = SurrogateCommon.ValidateInteger(reader.ReadString(), "ZIndex", 0, Int32.MaxValue, reader.LineNumber, reader.LinePosition);
								break;
							case "Visibility":
								surrogate = Manager.Surrogates.GetSurrogate("Visibility", Manager.NamespaceUri);
								// When no surrogate is found, continue goes back to the loop with
								// nodeProcessed false, so the reader advances into this element's
								// children and they pass through the same switch.
								if (surrogate == null) continue;
								customReportItem.Visibility = surrogate.Read(reader) as Visibility;
									break;
							case "Label":
								// Label, ToolTip and Bookmark are stored as parsed expressions
								// rather than raw text.
								customReportItem.Label = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "ToolTip":
								customReportItem.ToolTip = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "Bookmark":
								customReportItem.Bookmark = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "RepeatWith":
								customReportItem.RepeatWith = reader.ReadString();
								break;
							case "CustomProperties":
								surrogate = Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri);
								if (surrogate == null) continue;
								var recursionCount = Manager.Context.Count;
								Manager.Context.Push(customReportItem.CustomProperties);
								surrogate.Read(reader);
								break;
							case "Custom":
								Manager.RegisterVerbose("Finding Custom Surrogate");
								surrogate = Manager.Surrogates.GetSurrogate("Custom", Manager.NamespaceUri);
								if (surrogate == null) continue;
								customReportItem.Custom = surrogate.Read(reader) as Custom;
								break;
							case "ReportItems": // deserialization for internal upgrade of Custom items to Container items.
								surrogate = Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri);
								if (surrogate == null) continue;
								// The items are read into a fresh Container that becomes
								// AltReportItem; whichever of ReportItems or AltReportItem appears
								// later in the XML wins.
								var container = new Container();
								Manager.Context.Push(container.ReportItems);
								surrogate.Read(reader);
								customReportItem.AltReportItem = container;
								break;
							case "AltReportItem":
								customReportItem.AltReportItem = ReadAltReportItem(reader);
								break;
							case "CustomData":
								customReportItem.CustomData = ReadCustomData(reader, customReportItem);
								break;
							case "DataElementName":
								customReportItem.DataElementName = reader.ReadString();
								break;
							case "DataElementOutput":
								try
								{
									// Enum.Parse is case-sensitive here; an unknown name is
									// reported through ProcessInvalidDataTypeError and the
									// property keeps its previous value.
									customReportItem.DataElementOutput = (DataElementOutput)Enum.Parse(typeof(DataElementOutput), reader.ReadString());
								}
								catch (ArgumentException) // Do not throw
								{
									SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, reader.LineNumber, reader.LinePosition);
								}
								break;
							default:
								// Copies the whole subtree with its attributes and leaves the
								// reader on the next node, which is why nodeProcessed is set.
								xw.WriteNode(reader, true);
								nodeProcessed = true;
								break;
						}
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
					break;
			}
			// Closing flushes the writer; InnerXml becomes an empty string when nothing was
			// copied.
			xw.Close();
			customReportItem.InnerXml = sw.ToString();

			Manager.RegisterVerbose("End CustomReportItem Surrogate OnRead.");
			return customReportItem;
		}

		/// <summary>
		/// Reuses a ReportItemCollection found on top of Manager.Context (popping it), otherwise
		/// starts a new one, then reads each child element with the surrogate looked up by its
		/// local name in this surrogate's NamespaceURI. Elements without a surrogate, or whose
		/// result is not a ReportItem, are reported and skipped. Only the item at index 0 of the
		/// collection is returned.
		/// </summary>
		private ReportItem ReadAltReportItem(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin AltReportItems Collection OnRead");

			ReportItemCollection ret;
			if (Manager.Context.Count > 0 && (Manager.Context.Peek() is ReportItemCollection))
				ret = (ReportItemCollection)Manager.Context.Pop();
			else
				ret = new ReportItemCollection();

			while (reader.Read())
			{
				string localName = reader.LocalName;
				string nsUri = reader.NamespaceURI;
				if (reader.NodeType == XmlNodeType.Element)
				{
					var surrogate = Manager.Surrogates.GetSurrogate(localName, NamespaceURI);
					if (surrogate == null)
					{
						Manager.RegisterWarning("Surrogate for ReportItem [{0}] was not found", localName);
						reader.Skip();
					}
					else
					{
						var item = surrogate.Read(reader) as ReportItem;
						if (item == null)
						{
							Manager.RegisterError("AlReportItem deserialization failed for element: [{0}].", nsUri + ':' + localName);
							reader.Skip();
						}
						else
							ret.Add(item);
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && "AltReportItem" == localName)
					break;
			}
			return ret[0];
		}
		/// <summary>
		/// Reads child elements until the CustomData end tag; unknown children are skipped whole.
		/// owner is passed down so nested groupings and their report items get their parents set.
		/// </summary>
		private CustomData ReadCustomData(ManagedXmlReader reader, CustomReportItem owner)
		{
			var ret = new CustomData();
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "DataSetName":
							// An empty DataSetName element has no text, so DataSetName keeps its
							// default and reading moves on.
							if (reader.IsEmptyElement) continue;
							ret.DataSetName = reader.ReadString();
							break;
						case "Filters":
							var filtersSurrogate = Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri);
							if (filtersSurrogate == null) continue;
							// A missing surrogate or a result that is not a filter list leaves
							// Filters unchanged; otherwise the filters are appended to any already
							// present.
							var filters = filtersSurrogate.Read(reader) as IList<Filter>;
							if (filters == null)
							{
								Manager.RegisterError("Failed to read CustomData.Filters.");
								continue;
							}
							foreach (var filter in filters)
								ret.Filters.Add(filter);
							break;
						case "DatasetParameters":
							var dataSetParameterSurrogate = Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri);
							var dataSetParameters = dataSetParameterSurrogate.Read(reader) as IList<Parameter>;
							if (dataSetParameters == null)
							{
								Manager.RegisterError("Failed to read CustomData.Parameters.");
								continue;
							}
							foreach (var dataSetParameter in dataSetParameters)
								ret.DataSetParameters.Add(dataSetParameter);
							break;
						case "DataGroupings":
							// Nothing implemented receiving a non-recoverable error. By this pattern data lost or damaged
							// is reported.
							DiagContext.ReportObjectModel.Fail("Obsolete CustomData/DataGroupings element detected.");
							Manager.RegisterError("CustomReportItem/CustomData/DataGroupings element is no longer supported. See RDL 2005 specification.");
							break;
						case "DataColumnGroupings":
							// Row and column groupings share one reader; the element name tells it
							// which end tag stops the loop.
							ReadDataRowColumnGroupings(reader, ret.DataColumnGroupings, "DataColumnGroupings", owner);
							break;
						case "DataRowGroupings":
							ReadDataRowColumnGroupings(reader, ret.DataRowGroupings, "DataRowGroupings", owner);
							break;
						case "DataRows":
							ReadDataRows(reader, ret.DataRows);
							break;
						default:
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && "CustomData" == reader.LocalName)
					break;
			}
			return ret;
		}
		/// <summary>
		/// An empty element has no end tag, so the loop is skipped; otherwise Read would run past
		/// it into siblings looking for a matching end. Each DataGroupings child is read by its
		/// surrogate, appended and given owner as parent; any other child is warned about and
		/// skipped.
		/// </summary>
		private void ReadDataRowColumnGroupings(ManagedXmlReader reader, DataGroupingCollection dataRowColumnGroupings, string elementName, CustomReportItem owner)
		{
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					var type = reader.NodeType;
					if (type == XmlNodeType.Element)
					{
						string localName = reader.LocalName;
						switch (localName)
						{
							case "DataGroupings":
								var collection = Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri).Read(reader) as DataGroupingCollection;
								if (collection == null)
									Manager.RegisterError("Failed to read DataGroupings.");
								else
								{
									dataRowColumnGroupings.AddRange(collection);
									SetOwnerForDataGrouping(collection, owner);
								}
								break;
							default:
								var message = string.Format(CultureInfo.InvariantCulture, "Unexpected element ('{0}') found in '{1}'. Expected 'DataGroupings'.",
									reader.LocalName, elementName);
								Manager.RegisterWarning(message);
								reader.Skip();
								break;
						}
					}
					else if (type == XmlNodeType.EndElement)
					{
						string localName = reader.LocalName;
						if (elementName == localName)
							break;
					}
				}
			}
		}

		/// <summary>
		/// Walks the grouping tree recursively: each grouping gets owner via SetParent, its report
		/// items get the grouping's Parent as it stands after that call, and nested DataGroupings
		/// are processed the same way. A null collection ends the recursion.
		/// </summary>
		private static void SetOwnerForDataGrouping(DataGroupingCollection dataGroupings, CustomReportItem owner)
		{
			if (dataGroupings == null)
				return;
			foreach (DataGrouping dataGrouping in dataGroupings)
			{
				dataGrouping.SetParent(owner);
				foreach (var reportItem in dataGrouping.ReportItems)
					reportItem.Parent = dataGrouping.Parent;
				SetOwnerForDataGrouping(dataGrouping.DataGroupings, owner);
			}
		}

		/// <summary>
		/// Adds one DataRow per DataRow child until the DataRows end tag; inner DataRow end tags
		/// are consumed by ReadDataRow, so only the outer end stops this loop.
		/// </summary>
		private void ReadDataRows(ManagedXmlReader reader, DataRowCollection dataRows)
		{
			while (reader.Read())
			{
				XmlNodeType type = reader.NodeType;
				if (type == XmlNodeType.Element)
				{
					string localName = reader.LocalName;
					switch (localName)
					{
						case "DataRow":
							dataRows.Add(ReadDataRow(reader));
							break;
						default:
							reader.Skip();
							break;
					}
				}
				else if (type == XmlNodeType.EndElement)
				{
					string localName = reader.LocalName;
					if ("DataRows" == localName)
						break;
				}
			}
		}
		/// <summary>
		/// Returns as soon as the DataRow end tag is reached; the final return only runs if the
		/// stream ends first.
		/// </summary>
		private DataRow ReadDataRow(ManagedXmlReader reader)
		{
			var ret = new DataRow();
			while (reader.Read())
			{
				XmlNodeType type = reader.NodeType;
				switch (type)
				{
					case XmlNodeType.Element:
						string localName = reader.LocalName;
						switch (localName)
						{
							case "DataCells":
								ReadDataCells(reader, ret.DataCells);
								break;
							default:
								reader.Skip();
								break;
						}
						break;
					case XmlNodeType.EndElement:
						localName = reader.LocalName;
						switch (localName)
						{
							case "DataRow":
								return ret;
						}
						break;
				}
			}

			return ret;
		}
		/// <summary>
		/// Adds one DataCell per DataCell child and returns at the DataCells end tag.
		/// </summary>
		private void ReadDataCells(ManagedXmlReader reader, DataCellCollection dataCells)
		{
			while (reader.Read())
			{
				XmlNodeType type = reader.NodeType;
				if (type == XmlNodeType.Element)
				{
					string localName = reader.LocalName;
					switch (localName)
					{
						case "DataCell":
							dataCells.Add(ReadDataCell(reader));
							break;
						default:
							reader.Skip();
							break;
					}
				}
				else if (type == XmlNodeType.EndElement)
				{
					string localName = reader.LocalName;
					switch (localName)
					{
						case "DataCells":
							return;
						default:
							break;
					}
				}
			}
		}
		/// <summary>
		/// Fills one cell from DataValues and an extension Container, the same pattern OnRead uses
		/// for its own Container; other children are skipped.
		/// </summary>
		private DataCell ReadDataCell(ManagedXmlReader reader)
		{
			var ret = new DataCell();
			while (reader.Read())
			{
				XmlNodeType type = reader.NodeType;
				switch (type)
				{
					case XmlNodeType.Element:
						string localName = reader.LocalName;
						switch (localName)
						{
							case "DataValues":
								Manager.RegisterVerbose("Finding DataValues Surrogate");
								var surrogate = Manager.Surrogates.GetSurrogate("DataValues", Manager.NamespaceUri);
								// This continue applies to the while loop, not the switch, so the
								// reader advances into the DataValues element.
								if (surrogate == null) continue;
								ret.DataValues.AddRange(surrogate.Read(reader) as DataValueCollection);
								break;
							case "Container":
								reader.ReadToDescendant("ReportItems");
								Manager.Context.Push(ret.ReportItems);
								var rc = Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri);
								rc.Read(reader);
								break;
							default:
								reader.Skip();
								break;
						}
						break;
					case XmlNodeType.EndElement:
						localName = reader.LocalName;
						switch (localName)
						{
							case "DataCell":
								return ret;
						}
						break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Input that is not a CustomReportItem writes nothing. Element order is fixed: Name
		/// attribute, Type, geometry, ZIndex, Style and the other properties, CustomData,
		/// DataElementName, DataElementOutput, LayerName, and finally the replayed InnerXml just
		/// before the end tag.
		/// </summary>
		protected override void OnWrite(object customReportItemObject, XmlWriter writer)
		{
			var customReportItem = customReportItemObject as CustomReportItem;
			if (customReportItem == null)
				return;
			writer.WriteStartElement(ElementName, NamespaceURI);
			writer.WriteAttributeString("Name", customReportItem.Name);
			writer.WriteElementString("Type", customReportItem.Type);

			// Top and Left are written only when the item is not cell-located and the value is
			// defined, valid and nonzero in twips; Width and Height have no zero check, so a zero
			// size is still written.
			if (!IsCellLocated(customReportItem))
				if (!customReportItem.Top.IsUndefined)
					if (customReportItem.Top.IsValid)
						if (customReportItem.Top.ToTwips() != 0.0f)
							writer.WriteElementString("Top", customReportItem.Top.ToString());

			if (!IsCellLocated(customReportItem))
				if (!customReportItem.Left.IsUndefined)
					if (customReportItem.Left.IsValid)
						if (customReportItem.Left.ToTwips() != 0.0f)
							writer.WriteElementString("Left", customReportItem.Left.ToString());

			if (!IsCellLocated(customReportItem))
				if (!customReportItem.Width.IsUndefined)
					if (customReportItem.Width.IsValid)
						writer.WriteElementString("Width", customReportItem.Width.ToString());

			if (!IsCellLocated(customReportItem))
				if (!customReportItem.Height.IsUndefined)
					if (customReportItem.Height.IsValid)
						writer.WriteElementString("Height", customReportItem.Height.ToString());

			if (customReportItem.ZIndex != 0)
				writer.WriteElementString("ZIndex", customReportItem.ZIndex.ToString());
			if (customReportItem.Style != null)
				Manager.Surrogates.GetSurrogate("Style", Manager.NamespaceUri).Write(customReportItem.Style, writer);
			if (customReportItem.Visibility != null)
				Manager.Surrogates.GetSurrogate("Visibility", Manager.NamespaceUri).Write(customReportItem.Visibility, writer);
			if (customReportItem.Label != null && customReportItem.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString("Label", customReportItem.Label);
			if (customReportItem.Bookmark != null && customReportItem.Bookmark != ExpressionInfo.EmptyString)
				writer.WriteElementString("Bookmark", customReportItem.Bookmark);
			if (customReportItem.RepeatWith != null && customReportItem.RepeatWith.Length > 0)
				writer.WriteElementString("RepeatWith", customReportItem.RepeatWith);
			if (customReportItem.ToolTip != null && customReportItem.ToolTip != ExpressionInfo.EmptyString)
				writer.WriteElementString("ToolTip", customReportItem.ToolTip);
			// CustomProperties is only written when it has entries, so an empty collection
			// produces no element.
			if (customReportItem.CustomProperties.Count > 0)
				Manager.Surrogates.GetSurrogate("CustomProperties", Manager.NamespaceUri).Write(customReportItem.CustomProperties, writer);

			// Custom is written only when its InnerXML is nonempty, using the Custom surrogate
			// from this surrogate's NamespaceURI.
			if (customReportItem.Custom.InnerXML.Length > 0)
			{
				var customSurrogate = Manager.Surrogates.GetSurrogate("Custom", NamespaceURI);
				if (customSurrogate != null)
				{
					Manager.RegisterVerbose("Returned Custom Surrogate");
					customSurrogate.Write(customReportItem.Custom, writer);
				}
			}

			if (customReportItem.AltReportItem != null)
			{
				writer.WriteStartElement("AltReportItem");
				// The surrogate is chosen from the object itself, so any report item type with a
				// registered surrogate can be written inside AltReportItem.
				var surrogate = Manager.Surrogates.GetSurrogate(customReportItem.AltReportItem);
				if (surrogate != null)
					surrogate.Write(customReportItem.AltReportItem, writer);
				else
					Manager.RegisterError("Surrogate not available for AltReportItem '{0}'.", customReportItem.AltReportItem.GetType().FullName);
				writer.WriteEndElement();
			}

			// Writes the items under dd:Container/ReportItems in the extension namespace, which is
			// the shape OnRead's Container case reads back.
			if (customReportItem.ReportItems != null && customReportItem.ReportItems.Count > 0)
			{
				// Fake out to RdlExtension Namespace with a well-known prefix 'dd'
				writer.WriteStartElement("dd", "Container", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
				writer.WriteStartElement("ReportItems");
				foreach (var reportItem in customReportItem.ReportItems)
				{
					var surrogate = Manager.Surrogates.GetSurrogate(reportItem);
					if (surrogate != null)
						surrogate.Write(reportItem, writer);
					else
						Manager.RegisterError("Surrogate not available for Container ReportItem '{0}'.", reportItem.GetType().FullName);
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}

			WriteCustomData(customReportItem, writer);
			if (customReportItem.DataElementName != null && customReportItem.DataElementName.Length > 0)
				writer.WriteElementString("DataElementName", customReportItem.DataElementName);
			// The zero value of DataElementOutput is treated as the default and omitted.
			if (customReportItem.DataElementOutput != 0)
				writer.WriteElementString("DataElementOutput", customReportItem.DataElementOutput.ToString());
			// A LayerName equal to "default" in any letter case is not written, matching an item
			// with no layer.
			if (!string.IsNullOrEmpty(customReportItem.LayerName)
				&& !string.Equals(customReportItem.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
				writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), customReportItem.LayerName);

			if (customReportItem.InnerXml != null && customReportItem.InnerXml.Length > 0)
			{
				// The fragment constructor parses InnerXml as element content, so several
				// top-level elements are allowed. WriteNode advances the reader past each node, so
				// looping until EOF writes every sibling in turn.
				var xr = new XmlTextReader(customReportItem.InnerXml, XmlNodeType.Element, null);
				xr.Read();
				while (!xr.EOF)
					writer.WriteNode(xr, true);
				xr.Close();
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes nothing when CustomData is null or has no DataSetName, groupings, rows or
		/// filters; DataSetParameters is not part of this check, so parameters alone produce no
		/// CustomData element.
		/// </summary>
		private void WriteCustomData(CustomReportItem customReportItem, XmlWriter writer)
		{
			if (customReportItem.CustomData == null ||
				customReportItem.CustomData.DataSetName.Length == 0 &&
				customReportItem.CustomData.DataColumnGroupings.Count == 0 &&
				customReportItem.CustomData.DataRowGroupings.Count == 0 &&
				customReportItem.CustomData.DataRows.Count == 0 &&
				customReportItem.CustomData.Filters.Count == 0)
			{
				return;
			}

			writer.WriteStartElement("CustomData");
			if (customReportItem.CustomData.DataSetName != null && customReportItem.CustomData.DataSetName.Length > 0)
				writer.WriteElementString("DataSetName", customReportItem.CustomData.DataSetName);
			if (customReportItem.CustomData.Filters != null && customReportItem.CustomData.Filters.Count > 0)
				Manager.Surrogates.GetSurrogate("Filters", Manager.NamespaceUri).Write(customReportItem.CustomData.Filters, writer);
			if (customReportItem.CustomData.DataSetParameters != null && customReportItem.CustomData.DataSetParameters.Count > 0)
				Manager.Surrogates.GetSurrogate("DatasetParameters", Manager.NamespaceUri).Write(customReportItem.CustomData.DataSetParameters, writer);

			// Groupings and rows are written under the element names ReadCustomData switches on,
			// so the output reads back into the same collections.
			WriteDataRowColumnGroupings(customReportItem.CustomData.DataColumnGroupings, writer, "DataColumnGroupings");
			WriteDataRowColumnGroupings(customReportItem.CustomData.DataRowGroupings, writer, "DataRowGroupings");
			WriteDataRows(customReportItem.CustomData.DataRows, writer);
			writer.WriteEndElement();
		}
		/// <summary>
		/// Wraps the DataGroupings surrogate output in the given container element; an empty
		/// collection writes nothing.
		/// </summary>
		private void WriteDataRowColumnGroupings(DataGroupingCollection dataRowColumnGroupings, XmlWriter writer, string elementName)
		{
			if (dataRowColumnGroupings == null || dataRowColumnGroupings.Count == 0)
				return;

			writer.WriteStartElement(elementName);
			Manager.Surrogates.GetSurrogate("DataGroupings", Manager.NamespaceUri).Write(dataRowColumnGroupings, writer);
			writer.WriteEndElement();
		}
		/// <summary>
		/// An empty or null collection writes no DataRows element at all, so the reader never sees
		/// an empty wrapper.
		/// </summary>
		private void WriteDataRows(DataRowCollection dataRows, XmlWriter writer)
		{
			if (dataRows == null || dataRows.Count == 0)
				return;

			writer.WriteStartElement("DataRows");
			foreach (var dataRow in dataRows)
				WriteDataRow(dataRow, writer);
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
		private void WriteDataCells(DataCellCollection dataCells, XmlWriter writer)
		{
			if (dataCells == null || dataCells.Count == 0)
				return;

			writer.WriteStartElement("DataCells");
			foreach (var dataCell in dataCells)
				WriteDataCell(dataCell, writer);
			writer.WriteEndElement();
		}
		/// <summary>
		/// A null cell writes nothing. DataValues go through their surrogate, and report items are
		/// wrapped in dd:Container/ReportItems as in OnWrite so ReadDataCell can read them back.
		/// </summary>
		private void WriteDataCell(DataCell dataCell, XmlWriter writer)
		{
			if (dataCell == null)
				return;

			writer.WriteStartElement("DataCell");
			if (dataCell.DataValues != null && dataCell.DataValues.Count > 0)
			{
				Manager.RegisterVerbose("Finding DataValues Surrogate");
				var surrogate = Manager.Surrogates.GetSurrogate("DataValues", NamespaceURI);
				if (surrogate != null)
					surrogate.Write(dataCell.DataValues, writer);
				else
					Manager.RegisterError("DataValues surrogate not found.");
			}

			if (dataCell.ReportItems != null && dataCell.ReportItems.Count > 0)
			{
				// Fake out to RdlExtension Namespace with a well-known prefix 'dd'
				writer.WriteStartElement("dd", "Container", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
				writer.WriteStartElement("ReportItems");
				foreach (var reportItem in dataCell.ReportItems)
				{
					var surrogate = Manager.Surrogates.GetSurrogate(reportItem);
					if (surrogate != null)
						surrogate.Write(reportItem, writer);
					else
						Manager.RegisterError("Surrogate not available for Container ReportItem '{0}'.", reportItem.GetType().FullName);
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}
}
