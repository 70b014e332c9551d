/*
 * Reads and writes a List data region as an RDL "List" element on top of
 * DataRegionSurrogate<List>. ReadElement takes the Name attribute and then reads child elements
 * until the matching end tag. ReadDataRegionProperty gets the first chance at each child,
 * extension-namespace elements come next, and the remaining standard elements are parsed here,
 * with nested structures read through ReadUsingSurrogate. WriteElement produces the element again:
 * the base writes the shared data-region properties, and values that are empty, undefined, zero or
 * at their Manager.Defaults value are left out. The position fields hold the location of the
 * current child element for ZIndex validation errors.
 */
using System;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.PersistenceManager;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal sealed class ListSurrogate : DataRegionSurrogate<List>
	{
		#region Private variable declarations
		/// <summary>
		/// Set before each standard child element is parsed; only the ZIndex check uses them.
		/// </summary>
		int _lineNumber;
		int _linePosition;
		#endregion

		#region Public methods
		public ListSurrogate(Manager manager)
			: base(manager, "List")
		{ }
		#endregion

		protected override void ReadElement(ManagedXmlReader reader, List list)
		{
			// Grab the Name Attribute
			if (reader.AttributeCount > 0)
			{
				// Unlike LineSurrogate, the Name attribute is read before the empty-element check,
				// so <List Name="x"/> still produces a named List.
				list.Name = reader.GetAttribute("Name");
				reader.MoveToElement();
			}

			if (reader.IsEmptyElement)
			{
				return;
			}

			// Loop through reading the elements of the collection element
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Properties shared by data regions come first; when the base reports it
					// handled the element, the local switches are skipped.
					if (ReadDataRegionProperty(list, reader))
					{
						continue;
					}

					// Extension elements are matched only on these names; any other extension
					// element logs a warning, and continue keeps it out of the standard switch.
					if (this.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
					{
						switch (reader.LocalName)
						{
							case "FixedHeight":
								list.FixedHeight = SurrogateCommon.ValidateLength(reader.ReadString(), "FixedHeight", 0f, 160f);
								break;
							case "FixedWidth":
								list.FixedWidth = SurrogateCommon.ValidateLength(reader.ReadString(), "FixedWidth", 0f, 160f);
								break;
							case "OverflowName":
								list.OverflowName = reader.ReadString();
								break;
							case "LayerName":
								list.LayerName = reader.ReadString();
								break;
							case "ConsumeWhiteSpace":
								list.ConsumeWhiteSpace = reader.ReadBool();
								break;
							default:
								Manager.RegisterWarning("Expected element 'Properties'.");
								break;
						}

						continue;
					}

					// Recorded before the standard properties are parsed, for the ZIndex
					// validation below.
					_lineNumber = reader.LineNumber;
					_linePosition = reader.LinePosition;
					switch (reader.LocalName)
					{
						case "Action":
							list.Action = ReadUsingSurrogate<Action>(reader);
							break;
						case "Bookmark":
							list.Bookmark = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Custom":
							list.Custom = ReadUsingSurrogate<Custom>(reader);
							break;
						case "DataElementName":
							list.DataElementName = reader.ReadString();
							break;
						case "DataElementOutput":
							list.DataElementOutput = this.ReadEnum(reader, list.DataElementOutput);
							break;
						case "DataInstanceElementOutput":
							list.DataInstanceElementOutput = this.ReadEnum(reader, list.DataInstanceElementOutput);
							break;
						case "DataInstanceName":
							list.DataInstanceName = reader.ReadString();
							break;
						case "Grouping":
							list.Grouping = this.ReadUsingSurrogate<Grouping>(reader);
							break;
						case "Height":
							// Unlike Line, every List length, including Height and Width, is
							// limited to 0 to 160.
							list.Height = SurrogateCommon.ValidateLength(reader.ReadString(), "Height", 0F, 160F);
							break;
						case "KeepTogether":
							list.KeepTogether = ReadBool(reader, list.KeepTogether);
							break;
						case "Label":
							list.Label = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Left":
							list.Left = SurrogateCommon.ValidateLength(reader.ReadString(), "Left", 0F, 160F);
							break;
						case "LinkToChild":
							list.LinkToChild = reader.ReadString();
							break;
						case "PageBreakAtEnd":
							list.PageBreakAtEnd = this.ReadBool(reader, list.PageBreakAtEnd);
							break;
						case "PageBreakAtStart":
							list.PageBreakAtStart = ReadBool(reader, list.PageBreakAtStart);
							break;
						case "RepeatWith":
							list.RepeatWith = reader.ReadString();
							break;
						case "ReportItems":
							// The surrogate may return null, and ?? turns that into an empty
							// sequence so AddRange appends nothing; items are appended, so entries
							// already in ReportItems stay.
							list.ReportItems.AddRange(this.ReadUsingSurrogate<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
							break;
						case "Sorting":
							// Sorting entries are appended in the same way, and a null result adds
							// nothing.
							list.Sorting.AddRange(this.ReadUsingSurrogate<SortByCollection>("Sorting", reader) ?? Enumerable.Empty<SortBy>());
							break;
						case "Style":
							list.Style = this.ReadUsingSurrogate<Style>(reader);
							break;
						case "ToolTip":
							list.ToolTip = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Top":
							list.Top = SurrogateCommon.ValidateLength(reader.ReadString(), "Top", 0F, 160F);
							break;
						case "Visibility":
							list.Visibility = this.ReadUsingSurrogate<Visibility>(reader);
							break;
						case "Width":
							list.Width = SurrogateCommon.ValidateLength(reader.ReadString(), "Width", 0F, 160F);
							break;
						case "ZIndex":
							list.ZIndex = SurrogateCommon.ValidateInteger(reader.ReadString(), "ZIndex", 0, Int32.MaxValue, _lineNumber, _linePosition);
							break;
						default:
							// Unknown standard elements only log a warning, and reading continues
							// with the next node.
							Manager.RegisterWarning("Unexpected node for List: {0},", reader.LocalName);
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
				{
					// Only the end tag whose name matches ElementName ends the loop; the end tags
					// of nested children are passed over.
					break;
				}
			}
		}

		protected override void WriteElement(XmlWriter writer, List list)
		{
			// Lists without a Name write nothing, not even the start tag.
			if (list == null || list.Name.Length == 0)
			{
				Manager.RegisterVerbose("List object passed in is either null or empty");
				return;
			}

			writer.WriteStartElement("List");
			writer.WriteAttributeString("Name", list.Name);

			WriteUsingSurrogate(list.Action, "Action", writer);

			WriteIf(writer, "Bookmark", list.Bookmark, IsNotEmpty);

			if (list.Custom.InnerXML.Length > 0)
				WriteUsingSurrogate(list.Custom, "Custom", writer);

			if (list.DataElementName.Length > 0 && list.DataElementName != list.Name)
				writer.WriteElementString("DataElementName", list.DataElementName);

			if (list.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", list.DataElementOutput.ToString());

			// This is compared against the literal Output rather than a Manager default.
			if (list.DataInstanceElementOutput != DataElementOutput.Output)
				writer.WriteElementString("DataInstanceElementOutput", list.DataInstanceElementOutput.ToString());

			if (list.DataInstanceName.Length > 0)
				writer.WriteElementString("DataInstanceName", list.DataInstanceName);

			// The base class writes the shared data-region properties at this point in the child
			// order.
			WriteDataRegionProperties(writer, list);

			if (list.Filters != null && list.Filters.Count > 0)
				WriteUsingSurrogate(list.Filters, "Filters", writer);

			// Grouping is written only when it has a name and at least one group expression; for
			// example, a Grouping named "g1" with an empty GroupExpressions collection is dropped.
			if (list.Grouping != null && list.Grouping.Name.Length > 0 &&
				list.Grouping.GroupExpressions != null && list.Grouping.GroupExpressions.Count > 0)
			{
				WriteUsingSurrogate(list.Grouping, "Grouping", writer);
			}

			// Position and size are omitted when IsCellLocated reports that the List sits in a
			// cell; otherwise Height and Width are written when defined and valid, and Left and
			// Top only when they are also non-zero in twips.
			if (!SurrogateBase.IsCellLocated(list))
				if (!list.Height.IsUndefined)
					if (list.Height.IsValid)
						writer.WriteElementString("Height", list.Height);

			if (list.KeepTogether != Manager.Defaults.KeepTogetherDefault)
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(list.KeepTogether));

			if (list.Label != null && list.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString("Label", list.Label);

			if (!SurrogateBase.IsCellLocated(list))
				if (!list.Left.IsUndefined)
					if (list.Left.IsValid)
						if (list.Left.ToTwips() != 0)
							writer.WriteElementString("Left", list.Left);

			WriteIf(writer, "LinkToChild", list.LinkToChild, IsNotEmpty);
			WriteIf(writer, "NoRows", list.NoRows, IsNotEmpty);
			// Each page-break flag is written only when it differs from its Manager default.
			WriteIf(writer, "PageBreakAtEnd", list.PageBreakAtEnd, IsNotDefault(Manager.Defaults.PageBreakAtEndDefault));
			WriteIf(writer, "PageBreakAtStart", list.PageBreakAtStart, IsNotDefault(Manager.Defaults.PageBreakAtStartDefault));

			if (list.RepeatWith.Length > 0)
				writer.WriteElementString("RepeatWith", list.RepeatWith);

			// NewSection, FixedHeight, FixedWidth and OverflowName go into the extension namespace
			// under the "dd" prefix.
			if (list.NewSection != Manager.Defaults.NewSectionDefault)
				writer.WriteElementString("dd", "NewSection", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(list.NewSection));

			if (!list.FixedHeight.IsUndefined)
				if (list.FixedHeight.IsValid)
					writer.WriteElementString("dd", "FixedHeight", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), list.FixedHeight);

			if (!list.FixedWidth.IsUndefined)
				if (list.FixedWidth.IsValid)
					writer.WriteElementString("dd", "FixedWidth", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), list.FixedWidth);

			if (!string.IsNullOrEmpty(list.OverflowName))
				writer.WriteElementString("dd", "OverflowName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), list.OverflowName);

			// ReportItems is written only when it has items, whereas Sorting is passed whenever it
			// is non-null, with no count check.
			if (list.ReportItems.Count > 0)
				WriteUsingSurrogate(list.ReportItems, "ReportItems", writer);

			if (list.Sorting != null)
				WriteUsingSurrogate(list.Sorting, "Sorting", writer);

			WriteUsingSurrogate(list.Style, "Style", writer);

			if (list.ToolTip != ExpressionInfo.EmptyString)
				writer.WriteElementString("ToolTip", list.ToolTip);

			if (!SurrogateBase.IsCellLocated(list))
				if (!list.Top.IsUndefined)
					if (list.Top.IsValid)
						if (list.Top.ToTwips() != 0)
							writer.WriteElementString("Top", list.Top);

			WriteUsingSurrogate(list.Visibility, "Visibility", writer);

			if (!SurrogateBase.IsCellLocated(list))
				if (!list.Width.IsUndefined)
					if (list.Width.IsValid)
						writer.WriteElementString("Width", list.Width);

			if (list.ZIndex != Manager.Defaults.ZIndexDefault)
				writer.WriteElementString("ZIndex", XmlConvert.ToString(list.ZIndex));

			// LayerName is skipped when it is empty or equal to "default" in any letter case.
			if (!string.IsNullOrEmpty(list.LayerName) && string.Equals(list.LayerName, "default", StringComparison.InvariantCultureIgnoreCase) == false)
				writer.WriteElementString("dd", "LayerName", this.Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), list.LayerName);

			// Written only when true, using bool.ToString(), which gives "True", whereas
			// KeepTogether uses XmlConvert, which gives "true".
			if (list.ConsumeWhiteSpace)
				writer.WriteElementString("dd", "ConsumeWhiteSpace", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), list.ConsumeWhiteSpace.ToString());

			writer.WriteEndElement();
			Manager.RegisterVerbose("End List Surrogate OnWrite");
		}
	}
}
