/*
 * Reads and writes a Tablix report item as XML, turning its nested elements into the Tablix model
 * and back. Reading starts in ReadElement, which hands each child element to ReadTablixProp; that
 * dispatcher and its helpers each handle one level of the tree (corner, body, columns, rows,
 * cells, hierarchy members, headers, cell contents) through ReadNode or ReadCollection. Along the
 * way they recurse into nested members and pass shared types such as groupings, sorts and report
 * items to other surrogates through ReadUsingSurrogate. Writing starts in WriteElement and mirrors
 * the same tree, emitting most optional values only when they differ from the matching
 * Manager.Defaults entry. Both directions rely on the Manager for defaults, surrogate lookup and
 * the context stack used for custom properties.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;
using Enumerable = System.Linq.Enumerable;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	/// <summary>
	/// Surrogate for the Tablix data region; the base class supplies the shared report item and
	/// data region handling, and this class adds the corner, body and row and column hierarchy
	/// structure.
	/// </summary>
	internal sealed class TablixSurrogate : DataRegionSurrogate<Tablix>
	{
		public TablixSurrogate(Manager manager)
			: base(manager.Fork2008(), "Tablix")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, Tablix tablix)
		{
			// Child elements go to ReadTablixProp, while the second delegate copies the Name
			// attribute onto the tablix.
			ReadNode(reader, tablix, ReadTablixProp,
				(t, r) => t.Name = r.GetAttribute("Name")
			);
		}

		private bool ReadTablixProp(Tablix tablix, ManagedXmlReader reader, SurrogateBase<Tablix> surr)
		{
			// Shared data region properties are tried first, so a name handled there never reaches
			// the switch below; only the names it declines fall through.
			if (ReadDataRegionProperty(tablix, reader, surr))
				return true;

			switch (reader.LocalName)
			{
				case "LayerName":
					tablix.LayerName = reader.ReadString();
					break;
				case "OverflowName":
					tablix.OverflowName = reader.ReadString();
					break;
				case "FixedHeight":
					// Every length read in this file passes the same pair of extra arguments, 0
					// and 160, to ReadLength.
					tablix.FixedHeight = ReadLength(reader, 0, 160);
					break;
				case "FixedWidth":
					tablix.FixedWidth = ReadLength(reader, 0, 160);
					break;
				case "NewPage":
					tablix.NewPage = reader.ReadEnum<StartNewPage>(tablix.NewPage, false);
					break;
				case "ActionInfo":
					tablix.ActionInfo = ReadUsingSurrogate<ActionInfo>("ActionInfo", reader);
					break;
				case "TablixCorner":
					// The corner is replaced with a newly built object, but the body and both
					// hierarchies below are filled in place on objects the Tablix already holds,
					// so those objects must exist before reading starts.
					tablix.TablixCorner = ReadTablixCorner(reader);
					break;
				case "TablixBody":
					ReadTablixBody(reader, tablix.TablixBody);
					break;
				case "TablixColumnHierarchy":
					ReadTablixHierarchy(reader, tablix.TablixColumnHierarchy);
					break;
				case "TablixRowHierarchy":
					ReadTablixHierarchy(reader, tablix.TablixRowHierarchy);
					break;
				case "LayoutDirection":
					tablix.LayoutDirection = reader.ReadEnum<PageReportModel.LayoutDirection>(tablix.LayoutDirection, true);
					break;
				case "GroupsBeforeRowHeaders":
					// Counts such as this one, FrozenRows and FrozenColumns pass 0 as the lower
					// argument to ReadInt, whereas ColSpan and RowSpan in ReadCellContentsProp
					// pass 1.
					tablix.GroupsBeforeRowHeaders = ReadInt(reader, 0, int.MaxValue);
					break;
				case "RepeatColumnHeaders":
					tablix.RepeatColumnHeaders = reader.Read(tablix.RepeatColumnHeaders);
					break;
				case "RepeatRowHeaders":
					tablix.RepeatRowHeaders = reader.Read(tablix.RepeatRowHeaders);
					break;
				case "FixedColumnHeaders":
					tablix.FixedColumnHeaders = reader.Read(tablix.FixedColumnHeaders);
					break;
				case "FixedRowHeaders":
					tablix.FixedRowHeaders = reader.Read(tablix.FixedRowHeaders);
					break;
				case "RepeatToFill":
					tablix.RepeatToFill = reader.Read(tablix.RepeatToFill);
					break;
				case "FrozenRows":
					tablix.FrozenRows = ReadInt(reader, 0, int.MaxValue);
					break;
				case "FrozenColumns":
					tablix.FrozenColumns = ReadInt(reader, 0, int.MaxValue);
					break;
				case "OmitBorderOnPageBreak":
					tablix.OmitBorderOnPageBreak = reader.Read(tablix.OmitBorderOnPageBreak);
					break;
				case "SortExpressions":
					{
						// The sort surrogate can return null, and substituting an empty sequence
						// keeps null away from AddRange. Because entries are appended, several
						// SortExpressions elements accumulate in document order.
						var sortExpressions = ReadUsingSurrogate<SortByCollection>("SortExpressions", reader);
						tablix.Sorting.AddRange(sortExpressions ??  Enumerable.Empty<SortBy>());
						break;
					}
				case "CustomProperties":
					ReadCustomProperties(tablix.CustomProperties, reader);
					break;
				case "KeepTogether":
					tablix.KeepTogether = reader.Read(tablix.KeepTogether);
					break;
				case "LinkToChild":
					tablix.LinkToChild = reader.ReadString();
					break;
				case "NoRowsMessage":
					// The NoRowsMessage element is stored as the NoRows string expression, and
					// WriteElement writes it back under the same element name.
					tablix.NoRows = ReadStringExpr(reader);
					break;
				case "PageBreak":
					tablix.PageBreak = ReadUsingSurrogate<PageBreak>("PageBreak", reader);
					break;
				case "PageBreakAtEnd":
					tablix.PageBreakAtEnd = reader.Read(tablix.PageBreakAtEnd);
					break;
				case "PageBreakAtStart":
					tablix.PageBreakAtStart = reader.Read(tablix.PageBreakAtStart);
					break;
				case "TopMargin":
					tablix.TopMargin = ReadLength(reader, 0, 160);
					break;
				case "LeftMargin":
					tablix.LeftMargin = ReadLength(reader, 0, 160);
					break;
				case "RightMargin":
					tablix.RightMargin = ReadLength(reader, 0, 160);
					break;
				case "BottomMargin":
					tablix.BottomMargin = ReadLength(reader, 0, 160);
					break;
				case "CanScroll":
					tablix.CanScroll = reader.Read(tablix.CanScroll);
					break;
				case "BandLayoutOptions":
					tablix.BandLayoutOptions = ReadUsingSurrogate<BandLayoutOptions>("BandLayoutOptions", reader);
					break;
				default:
					// Any name not matched here returns false, which leaves the element to
					// ReadNode.
					return false;
			}

			return true;
		}

		private ICollection<TablixCell> ReadTablixCells(ManagedXmlReader reader)
		{
			// Each TablixCell child becomes one entry in a fresh list, filled in by
			// ReadTablixCellProp.
			return ReadCollection(reader, new List<TablixCell>(), "TablixCell", ReadTablixCellProp);
		}

		private bool ReadTablixCellProp(TablixCell tablixCell, ManagedXmlReader reader, SurrogateBase<Tablix> surr)
		{
			switch (reader.LocalName)
			{
				case "AutoMerge":
					// The legacy boolean only promotes Never to Always; it never lowers a mode.
					// For example, if AutoMergeMode was read earlier with a value other than
					// Never, a later AutoMerge true leaves that value alone, and AutoMerge false
					// never changes anything.
					tablixCell.AutoMergeMode = reader.ReadBool() && tablixCell.AutoMergeMode == MergePolicy.Never ? MergePolicy.Always : tablixCell.AutoMergeMode;
					break;
				case "AutoMergeMode":
					// Unlike the other enum reads, this passes Never instead of the current mode,
					// so this element overrides whatever AutoMerge set. WriteTablixCell emits
					// AutoMerge before AutoMergeMode, so on a round trip the mode is read last and
					// wins.
					tablixCell.AutoMergeMode = reader.ReadEnum(MergePolicy.Never, false);
					break;
				case "DataElementName":
					tablixCell.DataElementName = reader.ReadString();
					break;
				case "DataElementOutput":
					tablixCell.DataElementOutput = reader.ReadEnum(tablixCell.DataElementOutput, false);
					break;
				case "CellContents":
					tablixCell.CellContents = ReadCellContents(reader);
					break;
				default:
					return false;
			}

			return true;
		}

		private ICollection<TablixRow> ReadTablixRows(ManagedXmlReader reader)
		{
			return ReadCollection(reader, new List<TablixRow>(), "TablixRow", ReadTablixRowProp);
		}

		private bool ReadTablixRowProp(TablixRow tablixRow, ManagedXmlReader reader, SurrogateBase<Tablix> surr)
		{
			switch (reader.LocalName)
			{
				case "Height":
					tablixRow.Height = ReadLength(reader, 0, 160);
					break;
				case "TablixCells":
					// Cells are appended to the row's own collection, so a row with two
					// TablixCells elements ends up holding both sets.
					tablixRow.TablixCells.AddRange(ReadTablixCells(reader));
					break;
				default:
					return false;
			}

			return true;
		}

		private List<TablixCornerRow> ReadTablixCornerRows(ManagedXmlReader reader)
		{
			// The name of the element being read, which is TablixCornerRows when called from
			// ReadTablixCornerProp, is captured before the loop because it marks where the outer
			// loop stops.
			string endName = reader.LocalName;
			List<TablixCornerRow> tablixCornerRow = new List<TablixCornerRow>();
			// Three nested loops are used. Each child of the outer element becomes a row, each
			// child of a row becomes a cell, and within a cell only CellContents is read. The row
			// and cell element names are taken for granted by the end names passed to
			// ReadNextElement rather than checked.
			while (ReadNextElement(reader, endName))
			{
				TablixCornerRow tablixRow = new TablixCornerRow();
				while (ReadNextElement(reader, "TablixCornerRow"))
				{
					TablixCornerCell tablixCell = new TablixCornerCell();
					while (ReadNextElement(reader, "TablixCornerCell"))
					{
						switch (reader.LocalName)
						{
							case "CellContents":
								tablixCell.CellContents = ReadCellContents(reader);
								break;
						}
					}

					// A cell is added even when it had no CellContents, so a row keeps one entry
					// per cell element, and column positions stay aligned.
					tablixRow.TablixCornerCell.Add(tablixCell);
				}

				tablixCornerRow.Add(tablixRow);
			}

			return tablixCornerRow;
		}

		private ICollection<TablixMember> ReadTablixMembers(ManagedXmlReader reader)
		{
			return ReadCollection(reader, new List<TablixMember>(), "TablixMember", ReadTablixMemberProp);
		}

		private bool ReadTablixMemberProp(TablixMember tablixMember, ManagedXmlReader reader, SurrogateBase<Tablix> surr)
		{
			switch (reader.LocalName)
			{
				case "Group":
					// The Group element is read through the surrogate registered as Grouping;
					// WriteTablixMembers writes it back through that same surrogate.
					tablixMember.Grouping = ReadUsingSurrogate<Grouping>("Grouping", reader);
					break;
				case "SortExpressions":
					{
						var sortExpressions = ReadUsingSurrogate<SortByCollection>("SortExpressions", reader);
						tablixMember.Sorting.AddRange(sortExpressions ?? Enumerable.Empty<SortBy>());
						break;
					}
				case "Visibility":
					tablixMember.Visibility = ReadUsingSurrogate<Visibility>("Visibility", reader);
					break;
				case "TablixHeader":
					tablixMember.TablixHeader = ReadTablixHeader(reader);
					// The parent link is set right after reading, so the header can reach the
					// member that owns it.
					tablixMember.TablixHeader.Parent = tablixMember;
					break;
				case "TablixMembers":
					// Nested members recurse through ReadTablixMembers, which builds the hierarchy
					// to any depth, one level per TablixMembers element.
					tablixMember.TablixMembers.AddRange(ReadTablixMembers(reader));
					break;
				case "CustomProperties":
					ReadCustomProperties(tablixMember.CustomProperties, reader);
					break;
				case "FixedData":
					tablixMember.FixedData = reader.Read(tablixMember.FixedData);
					break;
				case "HideIfNoRows":
					tablixMember.HideIfNoRows = reader.Read(tablixMember.HideIfNoRows);
					break;
				case "RepeatOnNewPage":
					tablixMember.RepeatOnNewPage = reader.Read(tablixMember.RepeatOnNewPage);
					break;
				case "KeepTogether":
					tablixMember.KeepTogether = reader.Read(tablixMember.KeepTogether);
					break;
				case "DataElementName":
					tablixMember.DataElementName = reader.ReadString();
					break;
				case "DataElementOutput":
					tablixMember.DataElementOutput = reader.ReadEnum(tablixMember.DataElementOutput, false);
					break;
				case "KeepWithGroup":
					tablixMember.KeepWithGroup = reader.ReadEnum(tablixMember.KeepWithGroup, false);
					break;
				default:
					return false;
			}

			return true;
		}

		private ICollection<TablixColumn> ReadTablixColumns(ManagedXmlReader reader)
		{
			return ReadCollection(reader, new List<TablixColumn>(), "TablixColumn", ReadTablixColumnProp);
		}

		/// <summary>
		/// This callback is static because it needs no instance state; it only reads a width
		/// length.
		/// </summary>
		private static bool ReadTablixColumnProp(TablixColumn tablixColumn, ManagedXmlReader reader, SurrogateBase<Tablix> surr)
		{
			switch (reader.LocalName)
			{
				case "Width":
					tablixColumn.Width = ReadLength(reader, 0, 160);
					break;
				default:
					return false;
			}

			return true;
		}

		private CellContents ReadCellContents(ManagedXmlReader reader)
		{
			return ReadNode(reader, new CellContents(), ReadCellContentsProp);
		}

		private bool ReadCellContentsProp(CellContents cellContents, ManagedXmlReader reader, SurrogateBase<Tablix> surr)
		{
			switch (reader.LocalName)
			{
				case "ColSpan":
					// A span is read with 1 as the lower argument, so a cell always covers at
					// least one column or row.
					cellContents.ColSpan = ReadInt(reader, 1, int.MaxValue);
					break;
				case "RowSpan":
					cellContents.RowSpan = ReadInt(reader, 1, int.MaxValue);
					break;
				default:
					// Any name other than ColSpan or RowSpan is treated as a report item type and
					// looked up by that name. When no surrogate yields an item, the element is
					// skipped so the reader moves past it. If several items appear, the last one
					// replaces the earlier ones, because the method returns true for every name.
					var reportItem = ReadUsingSurrogate<ReportItem>(reader.LocalName, reader);
					if (reportItem == null) reader.Skip();
					else
					{
						cellContents.ReportItem = reportItem;
						reportItem.Parent = cellContents;
					}
					break;
			}
			return true;
		}

		private TablixHeader ReadTablixHeader(ManagedXmlReader reader)
		{
			return ReadNode(reader, new TablixHeader(), ReadTablixHeaderProp);
		}

		private static bool ReadTablixHeaderProp(TablixHeader tablixHeader, ManagedXmlReader reader, SurrogateBase<Tablix> surr)
		{
			switch (reader.LocalName)
			{
				case "Size":
					tablixHeader.Size = ReadLength(reader, 0, 160);
					break;
				case "CellContents":
					// This static callback casts surr back to TablixSurrogate to reach the
					// instance method ReadCellContents, so it only works when ReadNode hands it
					// this surrogate.
					tablixHeader.CellContents = ((TablixSurrogate)surr).ReadCellContents(reader);
					break;
				default:
					return false;
			}

			return true;
		}

		private TablixCorner ReadTablixCorner(ManagedXmlReader reader)
		{
			return ReadNode(reader, new TablixCorner(), ReadTablixCornerProp);
		}

		private bool ReadTablixCornerProp(TablixCorner tablixCorner, ManagedXmlReader reader, SurrogateBase<Tablix> surr)
		{
			switch (reader.LocalName)
			{
				case "TablixCornerRows":
					tablixCorner.TablixCornerRows.AddRange(ReadTablixCornerRows(reader));
					break;
				default:
					return false;
			}

			return true;
		}

		private void ReadTablixBody(ManagedXmlReader reader, TablixBody tablixBody)
		{
			ReadNode(reader, tablixBody, ReadTablixBodyProp);
		}

		private bool ReadTablixBodyProp(TablixBody tablixBody, ManagedXmlReader reader, SurrogateBase<Tablix> surr)
		{
			switch (reader.LocalName)
			{
				case "TablixColumns":
					tablixBody.TablixColumns.AddRange(ReadTablixColumns(reader));
					break;
				case "TablixRows":
					tablixBody.TablixRows.AddRange(ReadTablixRows(reader));
					break;
				default:
					return false;
			}

			return true;
		}

		private void ReadTablixHierarchy(ManagedXmlReader reader, TablixHierarchy tablixHierarchy)
		{
			ReadNode(reader, tablixHierarchy, ReadTablixHierarchyProp);
		}

		private static bool ReadTablixHierarchyProp(TablixHierarchy tablixHierarchy, ManagedXmlReader reader, SurrogateBase<Tablix> surr)
		{
			switch (reader.LocalName)
			{
				case "TablixMembers":
					// The same cast as in ReadTablixHeaderProp is used here; members are appended
					// to the hierarchy the Tablix already holds.
					tablixHierarchy.TablixMembers.AddRange(((TablixSurrogate)surr).ReadTablixMembers(reader));
					break;
				default:
					return false;
			}

			return true;
		}

		protected override void WriteElement(System.Xml.XmlWriter writer, Tablix tablix)
		{
			// Nothing is written for a null tablix or one with an empty name, so an unnamed tablix
			// drops out of the output completely.
			if (tablix == null)
				return;

			if (tablix.Name.Length == 0)
				return;

			writer.WriteStartElement("Tablix");
			writer.WriteAttributeString("Name", tablix.Name);

			// Structural parts come first, in the order corner, body, column hierarchy and row
			// hierarchy, followed by the optional properties.
			WriteTablixCorner(tablix.TablixCorner, writer);
			WriteTablixBody(tablix.TablixBody, writer);
			// Both hierarchy wrappers are always emitted, while WriteTablixMembers adds nothing to
			// them when a hierarchy has no members, leaving the wrapper empty.
			writer.WriteStartElement("TablixColumnHierarchy");
			WriteTablixMembers(tablix.TablixColumnHierarchy.TablixMembers, writer);
			writer.WriteEndElement();
			writer.WriteStartElement("TablixRowHierarchy");
			WriteTablixMembers(tablix.TablixRowHierarchy.TablixMembers, writer);
			writer.WriteEndElement();

			if (tablix.LayoutDirection != PageReportModel.LayoutDirection.LTR)
				writer.WriteElementString("LayoutDirection", tablix.LayoutDirection.ToString().ToUpper(CultureInfo.InvariantCulture));
			if (tablix.GroupsBeforeRowHeaders != Manager.Defaults.GroupsBeforeRowHeadersDefault)
				writer.WriteElementString("GroupsBeforeRowHeaders", System.Xml.XmlConvert.ToString(tablix.GroupsBeforeRowHeaders));
			if (tablix.RepeatColumnHeaders != Manager.Defaults.RepeatColumnHeadersDefault)
				writer.WriteElementString("RepeatColumnHeaders", System.Xml.XmlConvert.ToString(tablix.RepeatColumnHeaders));
			if (tablix.RepeatToFill != Manager.Defaults.RepeatToFillDefault)
				writer.WriteElementString("RepeatToFill", System.Xml.XmlConvert.ToString(tablix.RepeatToFill));
			if (tablix.RepeatRowHeaders != Manager.Defaults.RepeatRowHeadersDefault)
				writer.WriteElementString("RepeatRowHeaders", System.Xml.XmlConvert.ToString(tablix.RepeatRowHeaders));
			if (tablix.FrozenRows != Manager.Defaults.FrozenRowsDefault)
				writer.WriteElementString("FrozenRows", System.Xml.XmlConvert.ToString(tablix.FrozenRows));
			if (tablix.FrozenColumns != Manager.Defaults.FrozenColumnsDefault)
				writer.WriteElementString("FrozenColumns", System.Xml.XmlConvert.ToString(tablix.FrozenColumns));
			if (tablix.FixedColumnHeaders != Manager.Defaults.FixedColumnHeadersDefault)
				writer.WriteElementString("FixedColumnHeaders", System.Xml.XmlConvert.ToString(tablix.FixedColumnHeaders));
			if (tablix.FixedRowHeaders != Manager.Defaults.FixedRowHeadersDefault)
				writer.WriteElementString("FixedRowHeaders", System.Xml.XmlConvert.ToString(tablix.FixedRowHeaders));
			if (tablix.OmitBorderOnPageBreak != Manager.Defaults.OmitBorderOnPageBreakDefault)
				writer.WriteElementString("OmitBorderOnPageBreak", System.Xml.XmlConvert.ToString(tablix.OmitBorderOnPageBreak));

			// KeepTogether is written only when true, rather than compared against a Manager
			// default.
			if (tablix.KeepTogether)
				writer.WriteElementString("KeepTogether", System.Xml.XmlConvert.ToString(tablix.KeepTogether));

			// The NoRows expression is cast to its string form for output, and it is written only
			// when it differs from the empty expression.
			if (tablix.NoRows != Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
				writer.WriteElementString("NoRowsMessage", (string)tablix.NoRows);

			// Base report item properties and data region properties are written here, between the
			// tablix-specific flags and the paging and sort elements.
			WriteReportItemProperties(writer, tablix);
			WriteDataRegionProperties(writer, tablix);

			// The whole PageBreak is written only when its BreakLocation differs from the default,
			// so other PageBreak settings are not saved when the location is the default.
			if (tablix.PageBreak.BreakLocation != Manager.Defaults.PageBreakDefault)
				WriteUsingSurrogate(tablix.PageBreak, "PageBreak", writer);

			WriteIf(writer, "PageBreakAtEnd", tablix.PageBreakAtEnd, IsNotDefault(Manager.Defaults.PageBreakAtEndDefault));
			WriteIf(writer, "PageBreakAtStart", tablix.PageBreakAtStart, IsNotDefault(Manager.Defaults.PageBreakAtStartDefault));
			if (tablix.NewPage != StartNewPage.None)
				writer.WriteDDElementString("NewPage", tablix.NewPage.ToString(), Manager);
			// The null-conditional check skips Filters when the collection is null as well as when
			// it is empty.
			if (tablix.Filters?.Count > 0)
				WriteUsingSurrogate(tablix.Filters, "Filters", writer);
			if (tablix.Sorting.Count > 0)
				WriteUsingSurrogate(tablix.Sorting, "SortExpressions", writer);
			if (tablix.ActionInfo != null)
				WriteUsingSurrogate(tablix.ActionInfo, "ActionInfo", writer);
			WriteIf(writer, "ToolTip", tablix.ToolTip, IsNotEmpty);
			WriteIf(writer, "DocumentMapLabel", tablix.Label, IsNotEmpty);
			WriteIf(writer, "LinkToChild", tablix.LinkToChild, IsNotEmpty);
			// The data element name is left out when it is empty or equals the tablix name.
			if (tablix.DataElementName.Length > 0 && tablix.DataElementName != tablix.Name)
				writer.WriteElementString("DataElementName", tablix.DataElementName);
			if (tablix.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", tablix.DataElementOutput.ToString());
			if (tablix.NewSection != Manager.Defaults.NewSectionDefault)
				writer.WriteDDElementString("NewSection", System.Xml.XmlConvert.ToString(tablix.NewSection), Manager);

			// A fixed size is written only when it is both defined and valid, so a length that
			// fails either check never reaches the output.
			if (!tablix.FixedHeight.IsUndefined && tablix.FixedHeight.IsValid)
				writer.WriteDDElementString("FixedHeight", (string)tablix.FixedHeight, Manager);
			if (!tablix.FixedWidth.IsUndefined && tablix.FixedWidth.IsValid)
				writer.WriteDDElementString("FixedWidth", (string)tablix.FixedWidth, Manager);
			if (!string.IsNullOrEmpty(tablix.OverflowName))
				writer.WriteDDElementString("OverflowName", tablix.OverflowName, Manager);

			if (tablix.Custom.InnerXML.Length > 0)
				WriteUsingSurrogate(tablix.Custom, "Custom", writer);
			WriteLengthIf(writer, tablix.LeftMargin, "LeftMargin", Condition.SkipDefault);
			WriteLengthIf(writer, tablix.TopMargin, "TopMargin", Condition.SkipDefault);
			WriteLengthIf(writer, tablix.RightMargin, "RightMargin", Condition.SkipDefault);
			WriteLengthIf(writer, tablix.BottomMargin, "BottomMargin", Condition.SkipDefault);

			if (tablix.BandLayoutOptions != null)
				WriteUsingSurrogate(tablix.BandLayoutOptions, "BandLayoutOptions", writer);

			if (tablix.CanScroll != Manager.Defaults.CanScrollDefault)
				writer.WriteElementString("CanScroll", System.Xml.XmlConvert.ToString(tablix.CanScroll));

			writer.WriteEndElement();
		}

		private void WriteTablixBody(TablixBody tablixBody, System.Xml.XmlWriter writer)
		{
			if (tablixBody == null)
				return;

			writer.WriteStartElement("TablixBody");

			WriteTablixColumns(tablixBody.TablixColumns, writer);
			WriteTablixRows(tablixBody.TablixRows, writer);

			writer.WriteEndElement();
		}

		private void WriteCellContents(CellContents cellContents, System.Xml.XmlWriter writer)
		{
			if (cellContents == null)
				return;

			writer.WriteStartElement("CellContents");

			// The report item's surrogate is looked up from the item itself. If no surrogate is
			// found, the item is left out, but the span elements below are still written.
			var surr = cellContents.ReportItem == null ? null : Manager.Surrogates.GetSurrogate(cellContents.ReportItem);
			surr?.Write(cellContents.ReportItem, writer);

			if (cellContents.ColSpan != Manager.Defaults.ColSpanDefault)
				writer.WriteElementString("ColSpan", System.Xml.XmlConvert.ToString(cellContents.ColSpan));
			if (cellContents.RowSpan != Manager.Defaults.RowSpanDefault)
				writer.WriteElementString("RowSpan", System.Xml.XmlConvert.ToString(cellContents.RowSpan));

			writer.WriteEndElement();
		}

		private void WriteTablixHeader(TablixHeader tablixHeader, System.Xml.XmlWriter writer)
		{
			if (tablixHeader == null)
				return;

			writer.WriteStartElement("TablixHeader");
			// Size is always written, even when it holds its default value.
			writer.WriteElementString("Size", (string)tablixHeader.Size);
			WriteCellContents(tablixHeader.CellContents, writer);
			writer.WriteEndElement();
		}

		private void WriteTablixCorner(TablixCorner tablixCorner, System.Xml.XmlWriter writer)
		{
			// The corner is omitted entirely when it is null or has no rows, so no empty
			// TablixCorner element is produced.
			if (tablixCorner == null || tablixCorner.TablixCornerRows.Count == 0)
				return;
 
			writer.WriteStartElement("TablixCorner");
			writer.WriteStartElement("TablixCornerRows");
			foreach (TablixCornerRow tablixCornerRow in tablixCorner.TablixCornerRows)
			{
				writer.WriteStartElement("TablixCornerRow");
				foreach (TablixCornerCell tablixCornerCell in tablixCornerRow.TablixCornerCell)
				{
					WriteTablixCornerCell(tablixCornerCell, writer);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		private void WriteTablixCornerCell(TablixCornerCell tablixCornerCell, System.Xml.XmlWriter writer)
		{
			if (tablixCornerCell == null)
				return;

			writer.WriteStartElement("TablixCornerCell");
			WriteCellContents(tablixCornerCell.CellContents, writer);
			writer.WriteEndElement();
		}

		private void WriteTablixColumns(IList<TablixColumn> tablixColumns, System.Xml.XmlWriter writer)
		{
			if (tablixColumns == null || tablixColumns.Count == 0)
				return;

			writer.WriteStartElement("TablixColumns");
			foreach (TablixColumn tablixColumn in tablixColumns)
			{
				writer.WriteStartElement("TablixColumn");
				// Each column writes only its width, which matches ReadTablixColumnProp, since
				// that is the only column property read.
				writer.WriteElementString("Width", (string)tablixColumn.Width);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private void WriteTablixRows(TablixItems<TablixRow> tablixRows, System.Xml.XmlWriter writer)
		{
			if (tablixRows == null || tablixRows.Count == 0)
				return;

			writer.WriteStartElement("TablixRows");
			foreach (TablixRow tablixRow in tablixRows)
			{
				writer.WriteStartElement("TablixRow");
				// Height is always written for each row, and its cells follow inside a TablixCells
				// wrapper.
				writer.WriteElementString("Height", (string)tablixRow.Height);
				WriteTablixCells(tablixRow.TablixCells, writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private void WriteTablixCells(TablixItems<TablixCell> tablixCells, System.Xml.XmlWriter writer)
		{
			if (tablixCells == null || tablixCells.Count == 0)
				return;

			writer.WriteStartElement("TablixCells");
			foreach (TablixCell tablixCell in tablixCells)
			{
				WriteTablixCell(tablixCell, writer);
			}
			writer.WriteEndElement();
		}

		private void WriteTablixCell(TablixCell tablixCell, System.Xml.XmlWriter writer)
		{
			if (tablixCell == null)
				return;

			writer.WriteStartElement("TablixCell");

			WriteCellContents(tablixCell.CellContents, writer);

			// The data element name is written only when it is non-empty and differs from
			// TablixCell.CellDataElementNameDefault.
			if (!string.IsNullOrEmpty(tablixCell.DataElementName) && tablixCell.DataElementName != TablixCell.CellDataElementNameDefault)
				writer.WriteElementString("DataElementName", tablixCell.DataElementName);
			if (tablixCell.DataElementOutput != Manager.Defaults.TablixCellDataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", tablixCell.DataElementOutput.ToString());

			if (tablixCell.AutoMergeMode != MergePolicy.Never)
			{
				// When the Manager reports that it is not using the Ar namespace, the legacy
				// AutoMerge flag is written as True in the RDL extension namespace before
				// AutoMergeMode, so on reading it back the mode is restored by the later element.
				if (!Manager.IsArNamespace)
					writer.WriteElementString("dd", "AutoMerge", Manager.RdlExtensionNs(), "True");
				writer.WriteDDElementString("AutoMergeMode", tablixCell.AutoMergeMode.ToString(), Manager);
			}

			writer.WriteEndElement();
		}

		private void WriteTablixMembers(TablixItems<TablixMember> tablixMembers, System.Xml.XmlWriter writer)
		{
			if (tablixMembers == null || tablixMembers.Count == 0)
				return;

			writer.WriteStartElement("TablixMembers");
			foreach (TablixMember tablixMember in tablixMembers)
			{
				writer.WriteStartElement("TablixMember");

				if (tablixMember.Grouping != null)
					WriteUsingSurrogate(tablixMember.Grouping, "Grouping", writer);
				// Member sorting is written whenever the collection is not null, even when it is
				// empty, unlike the tablix-level count check in WriteElement.
				if (tablixMember.Sorting != null)
					WriteUsingSurrogate(tablixMember.Sorting, "SortExpressions", writer);

				WriteTablixHeader(tablixMember.TablixHeader, writer);
				// Child members recurse through this same method, which mirrors ReadTablixMembers.
				WriteTablixMembers(tablixMember.TablixMembers, writer);

				if (tablixMember.CustomProperties.Count > 0)
					WriteUsingSurrogate(tablixMember.CustomProperties, "CustomProperties", writer);

				if (tablixMember.FixedData != Manager.Defaults.FixedDataDefault)
					writer.WriteElementString("FixedData", System.Xml.XmlConvert.ToString(tablixMember.FixedData));

				// Visibility is passed to its surrogate on every call, without a check here.
				WriteUsingSurrogate(tablixMember.Visibility, "Visibility", writer);

				if (tablixMember.HideIfNoRows != Manager.Defaults.HideIfNoRowsDefault)
					writer.WriteElementString("HideIfNoRows", System.Xml.XmlConvert.ToString(tablixMember.HideIfNoRows));

				if (tablixMember.KeepWithGroup != Manager.Defaults.KeepWithGroupDefault)
					writer.WriteElementString("KeepWithGroup", tablixMember.KeepWithGroup.ToString());

				if (tablixMember.RepeatOnNewPage != Manager.Defaults.RepeatOnNewPageDefault)
					writer.WriteElementString("RepeatOnNewPage", System.Xml.XmlConvert.ToString(tablixMember.RepeatOnNewPage));

				// A member's data element name is written whenever it is non-empty, with no
				// comparison to any other name.
				if (!string.IsNullOrEmpty(tablixMember.DataElementName))
					writer.WriteElementString("DataElementName", tablixMember.DataElementName);
				if (tablixMember.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
					writer.WriteElementString("DataElementOutput", tablixMember.DataElementOutput.ToString());

				if (tablixMember.KeepTogether)
					writer.WriteElementString("KeepTogether", System.Xml.XmlConvert.ToString(tablixMember.KeepTogether));

				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private void ReadCustomProperties(CustomPropertyDefinitionCollection properties, ManagedXmlReader reader)
		{
			// Custom properties are read by a separately registered surrogate that is looked up by
			// name in the Manager's namespace; when none is registered, the method returns without
			// reading anything.
			var surrogate = Manager.Surrogates.GetSurrogate("CustomProperties", Manager.NamespaceUri);
			if (surrogate == null)
				return;
			_ = Manager.Context.Count;
			// The target collection is pushed onto the Manager context before surrogate.Read runs,
			// so the custom property surrogate can fill this collection rather than one of its
			// own.
			Manager.Context.Push(properties);
			surrogate.Read(reader);
		}
	}
}
