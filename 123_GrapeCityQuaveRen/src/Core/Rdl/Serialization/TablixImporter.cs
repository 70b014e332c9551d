/*
 * Reads a Tablix element of a report definition into a Tablix model object and writes such an
 * object back out as XML. Reading hands one callback per element kind to ReadAttributesAndChildren
 * or ReadCollection; each callback switches on the child's local name and descends through body,
 * row and column hierarchies, members, corner and cell contents, while nested report items and
 * shared structures go to surrogate serializers found by name. Once the tablix is read, a
 * smart-conversion option may turn it into a List or Table exposed through ConvertedItem. Writing
 * emits the corner, body and both hierarchies first, then the properties, leaving out most values
 * that equal those in Manager2.Defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Import;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Serves as both the Tablix reader and writer, and as an IItemConverter whose ConvertedItem
	/// may carry a replacement item produced after reading.
	/// </summary>
	internal sealed class TablixImporter : DataRegionReader<Tablix>, IItemConverter
	{
		/// <summary>
		/// In this class it is set only at the end of ReadItemContent2, when smart conversion
		/// yields a List or a Table; otherwise it keeps whatever value it already had.
		/// </summary>
		public ReportItem ConvertedItem { get; set; }

		/// <summary>
		/// The base reader is given a forked copy of the passed context plus the element name
		/// Tablix; the class itself uses the context only through Manager2.
		/// </summary>
		public TablixImporter(SerializationContext manager) : base(manager.Fork2008(), "Tablix")
		{
		}

		/// <summary>
		/// Fills the passed tablix from the reader, then may set ConvertedItem. The first callback
		/// handles child elements and returns false for any name it does not know; the second reads
		/// the Name attribute.
		/// </summary>
		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, Tablix tablix)
		{
			this.ReadAttributesAndChildren<Tablix>(reader, tablix, (Tablix target, NamespaceMappingXmlReader key, ReportElementSerializer<Tablix> serializer) => {
				// Elements shared by all data regions are tried first, so a name handled there
				// never reaches the Tablix-specific switch below.
				if (DataRegionReader<Tablix>.TryReadDataRegionElement(target, key, serializer))
				{
					return true;
				}
				switch (key.LocalName)
				{
					case "LayerName":
					{
						target.LayerName = key.ReadString();
						return true;
					}
					case "GroupsBeforeRowHeaders":
					{
						// GroupsBeforeRowHeaders, FrozenRows and FrozenColumns all go through
						// ReadZIndex with the range 0 to int.MaxValue.
						target.GroupsBeforeRowHeaders = ReadZIndex(key, 0, int.MaxValue);
						return true;
					}
					case "RepeatColumnHeaders":
					{
						// Each key.Read and key.ReadEnum call in this switch receives the
						// property's current value as its argument.
						target.RepeatColumnHeaders = key.Read(target.RepeatColumnHeaders);
						return true;
					}
					case "BottomMargin":
					{
						// The four margins and FixedHeight/FixedWidth all pass the bounds 0 and
						// 160 to ReadLength.
						target.BottomMargin = ReadLength(key, 0, 160);
						return true;
					}
					case "FixedHeight":
					{
						target.FixedHeight = ReadLength(key, 0, 160);
						return true;
					}
					case "LinkToChild":
					{
						target.LinkToChild = key.ReadString();
						return true;
					}
					case "RepeatRowHeaders":
					{
						target.RepeatRowHeaders = key.Read(target.RepeatRowHeaders);
						return true;
					}
					case "CanScroll":
					{
						target.CanScroll = key.Read(target.CanScroll);
						return true;
					}
					case "RepeatToFill":
					{
						target.RepeatToFill = key.Read(target.RepeatToFill);
						return true;
					}
					case "ActionInfo":
					{
						target.ActionInfo = this.ReadSurrogateNamed<ActionInfo>("ActionInfo", key);
						return true;
					}
					case "BandLayoutOptions":
					{
						target.BandLayoutOptions = this.ReadSurrogateNamed<BandLayoutOptions>("BandLayoutOptions", key);
						return true;
					}
					case "RightMargin":
					{
						target.RightMargin = ReadLength(key, 0, 160);
						return true;
					}
					case "KeepTogether":
					{
						target.KeepTogether = key.Read(target.KeepTogether);
						return true;
					}
					case "TablixBody":
					{
						// The body is read into the tablix's existing TablixBody object rather
						// than being replaced; both hierarchies below are read in the same way.
						ReadTablixBody(key, target.TablixBody);
						return true;
					}
					case "FixedWidth":
					{
						target.FixedWidth = ReadLength(key, 0, 160);
						return true;
					}
					case "FrozenRows":
					{
						target.FrozenRows = ReadZIndex(key, 0, int.MaxValue);
						return true;
					}
					case "LeftMargin":
					{
						target.LeftMargin = ReadLength(key, 0, 160);
						return true;
					}
					case "NoRowsMessage":
					{
						// The element NoRowsMessage fills the property NoRows, and the writer
						// emits it again under the name NoRowsMessage.
						target.NoRows = ReadExpression(key);
						return true;
					}
					case "TopMargin":
					{
						target.TopMargin = ReadLength(key, 0, 160);
						return true;
					}
					case "TablixColumnHierarchy":
					{
						ReadTablixHierarchy(key, target.TablixColumnHierarchy);
						return true;
					}
					case "OmitBorderOnPageBreak":
					{
						target.OmitBorderOnPageBreak = key.Read(target.OmitBorderOnPageBreak);
						return true;
					}
					case "TablixRowHierarchy":
					{
						ReadTablixHierarchy(key, target.TablixRowHierarchy);
						return true;
					}
					case "FixedColumnHeaders":
					{
						target.FixedColumnHeaders = key.Read(target.FixedColumnHeaders);
						return true;
					}
					case "FixedRowHeaders":
					{
						target.FixedRowHeaders = key.Read(target.FixedRowHeaders);
						return true;
					}
					case "LayoutDirection":
					{
						// LayoutDirection is the only enum here read with true as ReadEnum's
						// second argument; the writer emits it in upper case.
						target.LayoutDirection = key.ReadEnum(target.LayoutDirection, true);
						return true;
					}
					case "OverflowName":
					{
						target.OverflowName = key.ReadString();
						return true;
					}
					case "PageBreakAtEnd":
					{
						target.PageBreakAtEnd = key.Read(target.PageBreakAtEnd);
						return true;
					}
					case "SortExpressions":
					{
						SortByCollection sortByCollection = this.ReadSurrogateNamed<SortByCollection>("SortExpressions", key);
						// A null surrogate result becomes an empty sequence, so nothing is added.
						// Repeated SortExpressions elements append to Sorting rather than
						// replacing it.
						target.Sorting.AddRange(sortByCollection ?? Enumerable.Empty<SortBy>());
						return true;
					}
					case "TablixCorner":
					{
						// Unlike the body and hierarchies, the corner is a newly built object that
						// replaces the tablix's previous TablixCorner.
						target.TablixCorner = ReadTablixCorner(key);
						return true;
					}
					case "CustomProperties":
					{
						ReadCustomProperties(target.CustomProperties, key);
						return true;
					}
					case "FrozenColumns":
					{
						target.FrozenColumns = ReadZIndex(key, 0, int.MaxValue);
						return true;
					}
					case "NewPage":
					{
						target.NewPage = key.ReadEnum(target.NewPage, false);
						return true;
					}
					case "PageBreakAtStart":
					{
						target.PageBreakAtStart = key.Read(target.PageBreakAtStart);
						return true;
					}
					case "PageBreak":
					{
						target.PageBreak = this.ReadSurrogateNamed<PageBreak>("PageBreak", key);
						return true;
					}
				}
				return false;
			}, delegate(Tablix target, NamespaceMappingXmlReader key)
			{
				// Name comes from an attribute, not a child element, so it is read through the
				// attribute callback.
				target.Name = key.GetAttribute("Name");
			});
			// Either option property set to SmartConvert enables conversion; when Import is null
			// both comparisons are false and conversion is skipped.
			if (Manager2.Import?.TablixOptions.CoversionType == TablixConversionType.SmartConvert || Manager2.Import?.TablixOptions.ConversionType == TablixConversionType.SmartConvert)
			{
				// A List is tried first and a Table only when ToList returns null; when both
				// return null, ConvertedItem stays unchanged.
				List list = TablixConverter2.ToList(tablix);
				if (list != null)
				{
					ConvertedItem = list;
				}
				else
				{
					Table table = TablixConverter2.ToTable(tablix);
					if (table != null)
					{
						ConvertedItem = table;
					}
				}
			}
		}

		/// <summary>
		/// Builds a new list of TablixCell objects, one for each TablixCell element under the
		/// current node.
		/// </summary>
		private ICollection<TablixCell> ReadTablixCells(NamespaceMappingXmlReader reader)
		{
			return this.ReadCollection<TablixCell>(reader, new List<TablixCell>(), "TablixCell", (TablixCell target, NamespaceMappingXmlReader key, ReportElementSerializer<Tablix> serializer) => {
				switch (key.LocalName)
				{
					case "DataElementName":
					{
						target.DataElementName = key.ReadString();
						return true;
					}
					case "DataElementOutput":
					{
						target.DataElementOutput = key.ReadEnum(target.DataElementOutput, false);
						return true;
					}
					case "AutoMergeMode":
					{
						target.AutoMergeMode = key.ReadEnum<MergePolicy>(MergePolicy.Never, false);
						return true;
					}
					case "AutoMerge":
					{
						// The AutoMerge flag maps only true onto Always, and only while the mode
						// is still Never; false or an explicit mode already read keeps the current
						// mode. An AutoMergeMode element read later overwrites it, so
						// <AutoMerge>true</AutoMerge> followed by an AutoMergeMode element ends up
						// with the explicit mode.
						target.AutoMergeMode = ((!key.ReadBool() || target.AutoMergeMode != MergePolicy.Never) ? target.AutoMergeMode : MergePolicy.Always);
						return true;
					}
					default:
					{
						// CellContents sits in the default branch; any other unknown name returns
						// false.
						if (key.LocalName != "CellContents")
						{
							return false;
						}
						CellContents cellContents = ReadCellContents(key);
						target.CellContents = cellContents;
						return true;
					}
				}
			}, null, false);
		}

		/// <summary>
		/// Reads each TablixRow's Height and appends its cells; the row's own cell list is
		/// extended, not replaced.
		/// </summary>
		private ICollection<TablixRow> ReadTablixRows(NamespaceMappingXmlReader reader)
		{
			return this.ReadCollection<TablixRow>(reader, new List<TablixRow>(), "TablixRow", (TablixRow target, NamespaceMappingXmlReader key, ReportElementSerializer<Tablix> serializer) => {
				switch (key.LocalName)
				{
					case "Height":
					{
						target.Height = ReadLength(key, 0, 160);
						return true;
					}
					default:
					{
						if (key.LocalName != "TablixCells")
						{
							return false;
						}
						target.TablixCells.AddRange(ReadTablixCells(key));
						return true;
					}
				}
			}, null, false);
		}

		/// <summary>
		/// Walks the corner rows by hand instead of through ReadCollection. The container's name is
		/// captured first so the outer loop keeps going while the reader is on that element. Each
		/// pass of the outer loop adds one TablixCornerRow, and each pass of the middle loop adds
		/// one TablixCornerCell to it.
		/// </summary>
		private List<TablixCornerRow> ReadTablixCornerRows(NamespaceMappingXmlReader reader)
		{
			string localName = reader.LocalName;
			List<TablixCornerRow> list = new List<TablixCornerRow>();
			while (IsAtNamedElement(reader, localName))
			{
				TablixCornerRow tablixCornerRow = new TablixCornerRow();
				while (IsAtNamedElement(reader, "TablixCornerRow"))
				{
					TablixCornerCell tablixCornerCell = new TablixCornerCell();
					while (IsAtNamedElement(reader, "TablixCornerCell"))
					{
						// Only CellContents is read inside a corner cell; other child names are
						// not read here.
						if (reader.LocalName == "CellContents")
						{
							tablixCornerCell.CellContents = ReadCellContents(reader);
						}
					}
					tablixCornerRow.TablixCornerCell.Add(tablixCornerCell);
				}
				list.Add(tablixCornerRow);
			}
			return list;
		}

		/// <summary>
		/// Reads a TablixMembers list, building the member tree depth first, because a nested
		/// TablixMembers element calls this method again for the child members.
		/// </summary>
		private ICollection<TablixMember> ReadTablixMembers(NamespaceMappingXmlReader reader)
		{
			return this.ReadCollection<TablixMember>(reader, new List<TablixMember>(), "TablixMember", (TablixMember target, NamespaceMappingXmlReader key, ReportElementSerializer<Tablix> serializer) => {
				switch (key.LocalName)
				{
					case "Group":
					{
						// The element is named Group, but it is read with the surrogate named
						// Grouping and stored in Grouping; the writer emits it under the name
						// Grouping.
						target.Grouping = this.ReadSurrogateNamed<Grouping>("Grouping", key);
						return true;
					}
					case "SortExpressions":
					{
						SortByCollection sortByCollection = this.ReadSurrogateNamed<SortByCollection>("SortExpressions", key);
						target.Sorting.AddRange(sortByCollection ?? Enumerable.Empty<SortBy>());
						return true;
					}
					case "Visibility":
					{
						target.Visibility = this.ReadSurrogateNamed<Visibility>("Visibility", key);
						return true;
					}
					case "RepeatOnNewPage":
					{
						target.RepeatOnNewPage = key.Read(target.RepeatOnNewPage);
						return true;
					}
					case "DataElementName":
					{
						target.DataElementName = key.ReadString();
						return true;
					}
					case "CustomProperties":
					{
						ReadCustomProperties(target.CustomProperties, key);
						return true;
					}
					case "FixedData":
					{
						target.FixedData = key.Read(target.FixedData);
						return true;
					}
					case "HideIfNoRows":
					{
						target.HideIfNoRows = key.Read(target.HideIfNoRows);
						return true;
					}
					case "TablixHeader":
					{
						target.TablixHeader = ReadTablixHeader(key);
						// The new header's Parent points back to the member that owns it.
						target.TablixHeader.Parent = target;
						return true;
					}
					case "DataElementOutput":
					{
						target.DataElementOutput = key.ReadEnum(target.DataElementOutput, false);
						return true;
					}
					default:
					{
						// The remaining names are matched in a second switch; unknown names return
						// false.
						switch (key.LocalName)
						{
							case "KeepTogether":
							{
								target.KeepTogether = key.Read(target.KeepTogether);
								return true;
							}
							case "KeepWithGroup":
							{
								target.KeepWithGroup = key.ReadEnum(target.KeepWithGroup, false);
								return true;
							}
							case "TablixMembers":
							{
								target.TablixMembers.AddRange(ReadTablixMembers(key));
								return true;
							}
							default:
							{
								return false;
							}
						}
					}
				}
			}, null, false);
		}

		/// <summary>
		/// Columns carry only a Width; any other child name returns false.
		/// </summary>
		private ICollection<TablixColumn> ReadTablixColumns(NamespaceMappingXmlReader reader)
		{
			return this.ReadCollection<TablixColumn>(reader, new List<TablixColumn>(), "TablixColumn", (TablixColumn target, NamespaceMappingXmlReader key, ReportElementSerializer<Tablix> serializer) => {
				if (key.LocalName == "Width")
				{
					target.Width = ReadLength(key, 0, 160);
					return true;
				}
				return false;
			}, null, false);
		}

		/// <summary>
		/// ColSpan and RowSpan have a lower bound of 1, unlike the zero-based limits used
		/// elsewhere. Every other child name is taken as a report item and handed to the surrogate
		/// registered under that name, so this callback never returns false. If several report
		/// items appear, the last one read replaces the earlier ones.
		/// </summary>
		private CellContents ReadCellContents(NamespaceMappingXmlReader reader)
		{
			return this.ReadAttributesAndChildren<CellContents>(reader, new CellContents(), (CellContents target, NamespaceMappingXmlReader key, ReportElementSerializer<Tablix> serializer) => {
				switch (key.LocalName)
				{
					case "ColSpan":
					{
						target.ColSpan = ReadZIndex(key, 1, int.MaxValue);
						return true;
					}
					case "RowSpan":
					{
						target.RowSpan = ReadZIndex(key, 1, int.MaxValue);
						return true;
					}
					default:
					{
						ReportItem reportItem = this.ReadSurrogateNamed<ReportItem>(key.LocalName, key);
						if (reportItem != null)
						{
							target.ReportItem = reportItem;
							// The report item's Parent is the CellContents object, linking the
							// item to its cell.
							reportItem.Parent = target;
						}
						else
						{
							// When no item results, the element is skipped, and the callback still
							// reports it as handled.
							key.Skip();
						}
						return true;
					}
				}
			}, null);
		}

		private TablixHeader ReadTablixHeader(NamespaceMappingXmlReader reader)
		{
			return this.ReadAttributesAndChildren<TablixHeader>(reader, new TablixHeader(), (TablixHeader target, NamespaceMappingXmlReader key, ReportElementSerializer<Tablix> serializer) => {
				switch (key.LocalName)
				{
					case "Size":
					{
						target.Size = ReadLength(key, 0, 160);
						return true;
					}
					default:
					{
						if (key.LocalName != "CellContents")
						{
							return false;
						}
						// The serializer argument is cast to TablixImporter and the nested read
						// runs on it; the cast throws if a different serializer type is passed in.
						target.CellContents = ((TablixImporter)serializer).ReadCellContents(key);
						return true;
					}
				}
			}, null);
		}

		private TablixCorner ReadTablixCorner(NamespaceMappingXmlReader reader)
		{
			return this.ReadAttributesAndChildren<TablixCorner>(reader, new TablixCorner(), (TablixCorner target, NamespaceMappingXmlReader key, ReportElementSerializer<Tablix> serializer) => {
				if (key.LocalName == "TablixCornerRows")
				{
					// Corner rows are appended to the new corner created above.
					target.TablixCornerRows.AddRange(ReadTablixCornerRows(key));
					return true;
				}
				return false;
			}, null);
		}

		private void ReadTablixBody(NamespaceMappingXmlReader reader, TablixBody body)
		{
			// Columns and rows are appended to the body's existing lists, in the order the
			// elements appear.
			this.ReadAttributesAndChildren<TablixBody>(reader, body, (TablixBody target, NamespaceMappingXmlReader key, ReportElementSerializer<Tablix> serializer) => {
				switch (key.LocalName)
				{
					case "TablixColumns":
					{
						target.TablixColumns.AddRange(ReadTablixColumns(key));
						return true;
					}
					default:
					{
						if (key.LocalName != "TablixRows")
						{
							return false;
						}
						target.TablixRows.AddRange(ReadTablixRows(key));
						return true;
					}
				}
			}, null);
		}

		private void ReadTablixHierarchy(NamespaceMappingXmlReader reader, TablixHierarchy hierarchy)
		{
			this.ReadAttributesAndChildren<TablixHierarchy>(reader, hierarchy, (TablixHierarchy target, NamespaceMappingXmlReader key, ReportElementSerializer<Tablix> serializer) => {
				if (key.LocalName == "TablixMembers")
				{
					// Same cast pattern as in ReadTablixHeader: the member list is read through
					// the serializer argument.
					target.TablixMembers.AddRange(((TablixImporter)serializer).ReadTablixMembers(key));
					return true;
				}
				return false;
			}, null);
		}

		/// <summary>
		/// Writes nothing when the tablix is null or its Name is empty. The order is fixed: name,
		/// corner, body, column hierarchy, row hierarchy, then properties.
		/// </summary>
		protected override void WriteItemContent2(XmlWriter writer, Tablix tablix)
		{
			if (tablix == null || tablix.Name.Length == 0)
			{
				return;
			}
			writer.WriteStartElement("Tablix");
			writer.WriteAttributeString("Name", tablix.Name);
			WriteTablixCorner(tablix.TablixCorner, writer);
			WriteTablixBody(tablix.TablixBody, writer);
			// Both hierarchy elements are always opened and closed, so a hierarchy without members
			// still produces an empty element, because WriteTablixMembers writes nothing for an
			// empty list.
			writer.WriteStartElement("TablixColumnHierarchy");
			WriteTablixMembers(tablix.TablixColumnHierarchy.TablixMembers, writer);
			writer.WriteEndElement();
			writer.WriteStartElement("TablixRowHierarchy");
			WriteTablixMembers(tablix.TablixRowHierarchy.TablixMembers, writer);
			writer.WriteEndElement();
			// LTR is left out; any other direction is written as the enum name upper-cased with
			// the invariant culture.
			if (tablix.LayoutDirection != LayoutDirection.LTR)
			{
				writer.WriteElementString("LayoutDirection", tablix.LayoutDirection.ToString().ToUpper(CultureInfo.InvariantCulture));
			}
			if (tablix.GroupsBeforeRowHeaders != Manager2.Defaults.GroupsBeforeRowHeadersDefault)
			{
				writer.WriteElementString("GroupsBeforeRowHeaders", XmlConvert.ToString(tablix.GroupsBeforeRowHeaders));
			}
			if (tablix.RepeatColumnHeaders != Manager2.Defaults.RepeatColumnHeadersDefault)
			{
				writer.WriteElementString("RepeatColumnHeaders", XmlConvert.ToString(tablix.RepeatColumnHeaders));
			}
			if (tablix.RepeatToFill != Manager2.Defaults.RepeatToFillDefault)
			{
				writer.WriteElementString("RepeatToFill", XmlConvert.ToString(tablix.RepeatToFill));
			}
			if (tablix.RepeatRowHeaders != Manager2.Defaults.RepeatRowHeadersDefault)
			{
				writer.WriteElementString("RepeatRowHeaders", XmlConvert.ToString(tablix.RepeatRowHeaders));
			}
			if (tablix.FrozenRows != Manager2.Defaults.FrozenRowsDefault)
			{
				writer.WriteElementString("FrozenRows", XmlConvert.ToString(tablix.FrozenRows));
			}
			if (tablix.FrozenColumns != Manager2.Defaults.FrozenColumnsDefault)
			{
				writer.WriteElementString("FrozenColumns", XmlConvert.ToString(tablix.FrozenColumns));
			}
			if (tablix.FixedColumnHeaders != Manager2.Defaults.FixedColumnHeadersDefault)
			{
				writer.WriteElementString("FixedColumnHeaders", XmlConvert.ToString(tablix.FixedColumnHeaders));
			}
			if (tablix.FixedRowHeaders != Manager2.Defaults.FixedRowHeadersDefault)
			{
				writer.WriteElementString("FixedRowHeaders", XmlConvert.ToString(tablix.FixedRowHeaders));
			}
			if (tablix.OmitBorderOnPageBreak != Manager2.Defaults.OmitBorderOnPageBreakDefault)
			{
				writer.WriteElementString("OmitBorderOnPageBreak", XmlConvert.ToString(tablix.OmitBorderOnPageBreak));
			}
			// KeepTogether is written only when true and is not compared with a value from
			// Defaults.
			if (tablix.KeepTogether)
			{
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(tablix.KeepTogether));
			}
			// NoRows is left out when it equals ExpressionInfo.EmptyString; otherwise its string
			// form is written.
			if (tablix.NoRows != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("NoRowsMessage", (string)tablix.NoRows);
			}
			// The common item attributes and data-region properties come between the Tablix flags
			// and the page-break settings.
			WriteItemAttributes(writer, tablix);
			WriteDataRegionProperties(writer, tablix);
			// PageBreak is written only when its BreakLocation differs from the default; the other
			// settings of PageBreak do not affect this check.
			if (tablix.PageBreak.BreakLocation != Manager2.Defaults.PageBreakDefault)
			{
				WriteSurrogateNamed(tablix.PageBreak, "PageBreak", writer);
			}
			WriteValue(writer, "PageBreakAtEnd", tablix.PageBreakAtEnd, NotDefaultPredicate(Manager2.Defaults.PageBreakAtEndDefault));
			WriteValue(writer, "PageBreakAtStart", tablix.PageBreakAtStart, NotDefaultPredicate(Manager2.Defaults.PageBreakAtStartDefault));
			// NewPage is left out when it is Next. It is written with WriteDDElementString, as are
			// NewSection, FixedHeight, FixedWidth and OverflowName below.
			if (tablix.NewPage != StartNewPage.Next)
			{
				writer.WriteDDElementString("NewPage", tablix.NewPage.ToString(), Manager2);
			}
			if (tablix.Filters != null && tablix.Filters.Count > 0)
			{
				WriteSurrogateNamed(tablix.Filters, "Filters", writer);
			}
			if (tablix.Sorting.Count > 0)
			{
				WriteSurrogateNamed(tablix.Sorting, "SortExpressions", writer);
			}
			if (tablix.ActionInfo != null)
			{
				WriteSurrogateNamed(tablix.ActionInfo, "ActionInfo", writer);
			}
			WriteValue(writer, "ToolTip", tablix.ToolTip, IsNotEmptyExpression);
			WriteValue(writer, "DocumentMapLabel", tablix.Label, IsNotEmptyExpression);
			WriteValue(writer, "LinkToChild", tablix.LinkToChild, IsNotEmptyString);
			// DataElementName is left out when empty or equal to Name; for example, a tablix named
			// Tablix1 with DataElementName Tablix1 writes no element.
			if (tablix.DataElementName.Length > 0 && tablix.DataElementName != tablix.Name)
			{
				writer.WriteElementString("DataElementName", tablix.DataElementName);
			}
			if (tablix.DataElementOutput != Manager2.Defaults.DataElementOutputDefault)
			{
				writer.WriteElementString("DataElementOutput", tablix.DataElementOutput.ToString());
			}
			if (tablix.NewSection != Manager2.Defaults.NewSectionDefault)
			{
				writer.WriteDDElementString("NewSection", XmlConvert.ToString(tablix.NewSection), Manager2);
			}
			// A fixed size is written only when it is both defined and valid.
			if (!tablix.FixedHeight.IsUndefined && tablix.FixedHeight.IsValid)
			{
				writer.WriteDDElementString("FixedHeight", (string)tablix.FixedHeight, Manager2);
			}
			if (!tablix.FixedWidth.IsUndefined && tablix.FixedWidth.IsValid)
			{
				writer.WriteDDElementString("FixedWidth", (string)tablix.FixedWidth, Manager2);
			}
			if (!string.IsNullOrEmpty(tablix.OverflowName))
			{
				writer.WriteDDElementString("OverflowName", tablix.OverflowName, Manager2);
			}
			if (tablix.Custom.InnerXML.Length > 0)
			{
				WriteSurrogateNamed(tablix.Custom, "Custom", writer);
			}
			// Margins are written through WriteLength with SkipDefault, in the order left, top,
			// right, bottom.
			WriteLength(writer, tablix.LeftMargin, "LeftMargin", ReportElementSerializer<Tablix>.Condition.SkipDefault);
			WriteLength(writer, tablix.TopMargin, "TopMargin", ReportElementSerializer<Tablix>.Condition.SkipDefault);
			WriteLength(writer, tablix.RightMargin, "RightMargin", ReportElementSerializer<Tablix>.Condition.SkipDefault);
			WriteLength(writer, tablix.BottomMargin, "BottomMargin", ReportElementSerializer<Tablix>.Condition.SkipDefault);
			if (tablix.BandLayoutOptions != null)
			{
				WriteSurrogateNamed(tablix.BandLayoutOptions, "BandLayoutOptions", writer);
			}
			if (tablix.CanScroll != Manager2.Defaults.CanScrollDefault)
			{
				writer.WriteElementString("CanScroll", XmlConvert.ToString(tablix.CanScroll));
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// A null body writes nothing; otherwise columns come before rows, and each list is left
		/// out when empty.
		/// </summary>
		private void WriteTablixBody(TablixBody body, XmlWriter writer)
		{
			if (body != null)
			{
				writer.WriteStartElement("TablixBody");
				WriteTablixColumns(body.TablixColumns, writer);
				WriteTablixRows(body.TablixRows, writer);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// The report item is written by the surrogate found for its instance. When no surrogate is
		/// found the item is left out, but the CellContents element and its spans are still
		/// written.
		/// </summary>
		private void WriteCellContents(CellContents contents, XmlWriter writer)
		{
			if (contents == null)
			{
				return;
			}
			writer.WriteStartElement("CellContents");
			if (contents.ReportItem != null)
			{
				RdlSerializer surrogate = Manager2.Surrogates.GetSurrogate(contents.ReportItem);
				surrogate?.Write(contents.ReportItem, writer);
			}
			if (contents.ColSpan != Manager2.Defaults.ColSpanDefault)
			{
				writer.WriteElementString("ColSpan", XmlConvert.ToString(contents.ColSpan));
			}
			if (contents.RowSpan != Manager2.Defaults.RowSpanDefault)
			{
				writer.WriteElementString("RowSpan", XmlConvert.ToString(contents.RowSpan));
			}
			writer.WriteEndElement();
		}

		private void WriteTablixHeader(TablixHeader header, XmlWriter writer)
		{
			if (header != null)
			{
				writer.WriteStartElement("TablixHeader");
				// Size is written unconditionally, unlike most values, which are compared with
				// defaults.
				writer.WriteElementString("Size", (string)header.Size);
				WriteCellContents(header.CellContents, writer);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// A corner with no rows is left out. A row with no cells still produces an empty
		/// TablixCornerRow element.
		/// </summary>
		private void WriteTablixCorner(TablixCorner corner, XmlWriter writer)
		{
			if (corner == null || corner.TablixCornerRows.Count == 0)
			{
				return;
			}
			writer.WriteStartElement("TablixCorner");
			writer.WriteStartElement("TablixCornerRows");
			foreach (TablixCornerRow tablixCornerRow in corner.TablixCornerRows)
			{
				writer.WriteStartElement("TablixCornerRow");
				foreach (TablixCornerCell item in tablixCornerRow.TablixCornerCell)
				{
					WriteTablixCornerCell(item, writer);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		private void WriteTablixCornerCell(TablixCornerCell cell, XmlWriter writer)
		{
			if (cell == null)
			{
				return;
			}
			writer.WriteStartElement("TablixCornerCell");
			WriteCellContents(cell.CellContents, writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Each column writes its Width unconditionally; an empty or null list writes no
		/// TablixColumns element.
		/// </summary>
		private void WriteTablixColumns(IList<TablixColumn> columns, XmlWriter writer)
		{
			if (columns == null || columns.Count == 0)
			{
				return;
			}
			writer.WriteStartElement("TablixColumns");
			foreach (TablixColumn item in columns)
			{
				writer.WriteStartElement("TablixColumn");
				writer.WriteElementString("Width", (string)item.Width);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Each row writes its Height unconditionally, followed by its cells.
		/// </summary>
		private void WriteTablixRows(TablixItems<TablixRow> rows, XmlWriter writer)
		{
			if (rows == null || rows.Count == 0)
			{
				return;
			}
			writer.WriteStartElement("TablixRows");
			foreach (TablixRow item in rows)
			{
				writer.WriteStartElement("TablixRow");
				writer.WriteElementString("Height", (string)item.Height);
				WriteTablixCells(item.TablixCells, writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private void WriteTablixCells(TablixItems<TablixCell> cells, XmlWriter writer)
		{
			if (cells != null && cells.Count != 0)
			{
				writer.WriteStartElement("TablixCells");
				foreach (TablixCell item in cells)
				{
					WriteTablixCell(item, writer);
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// A null cell writes no TablixCell element. DataElementName is left out when empty or
		/// equal to TablixCell.CellDataElementNameDefault.
		/// </summary>
		private void WriteTablixCell(TablixCell cell, XmlWriter writer)
		{
			if (cell == null)
			{
				return;
			}
			writer.WriteStartElement("TablixCell");
			WriteCellContents(cell.CellContents, writer);
			if (!string.IsNullOrEmpty(cell.DataElementName) && cell.DataElementName != TablixCell.CellDataElementNameDefault)
			{
				writer.WriteElementString("DataElementName", cell.DataElementName);
			}
			if (cell.DataElementOutput != Manager2.Defaults.TablixCellDataElementOutputDefault)
			{
				writer.WriteElementString("DataElementOutput", cell.DataElementOutput.ToString());
			}
			// When IsArNamespace is false, a dd:AutoMerge True element comes before AutoMergeMode.
			// On reading, the True sets Always only while the mode is Never, and the AutoMergeMode
			// element that follows then sets the actual mode.
			if (cell.AutoMergeMode != MergePolicy.Never)
			{
				if (!Manager2.IsArNamespace)
				{
					writer.WriteElementString("dd", "AutoMerge", SerializationContextExtensions.RdlExtensionNs(Manager2), "True");
				}
				writer.WriteDDElementString("AutoMergeMode", cell.AutoMergeMode.ToString(), Manager2);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes members recursively, each with its grouping, sorting, header, child members, then
		/// flags that differ from Defaults.
		/// </summary>
		private void WriteTablixMembers(TablixItems<TablixMember> members, XmlWriter writer)
		{
			if (members == null || members.Count == 0)
			{
				return;
			}
			writer.WriteStartElement("TablixMembers");
			foreach (TablixMember item in members)
			{
				writer.WriteStartElement("TablixMember");
				if (item.Grouping != null)
				{
					WriteSurrogateNamed(item.Grouping, "Grouping", writer);
				}
				if (item.Sorting != null)
				{
					// Sorting is written whenever it is not null; this check does not test its
					// Count.
					WriteSurrogateNamed(item.Sorting, "SortExpressions", writer);
				}
				WriteTablixHeader(item.TablixHeader, writer);
				// Child members are nested inside the current TablixMember element, after its
				// header.
				WriteTablixMembers(item.TablixMembers, writer);
				if (item.CustomProperties.Count > 0)
				{
					WriteSurrogateNamed(item.CustomProperties, "CustomProperties", writer);
				}
				if (item.FixedData != Manager2.Defaults.FixedDataDefault)
				{
					writer.WriteElementString("FixedData", XmlConvert.ToString(item.FixedData));
				}
				// Visibility is passed to its surrogate writer without a default check.
				WriteSurrogateNamed(item.Visibility, "Visibility", writer);
				if (item.HideIfNoRows != Manager2.Defaults.HideIfNoRowsDefault)
				{
					writer.WriteElementString("HideIfNoRows", XmlConvert.ToString(item.HideIfNoRows));
				}
				if (item.KeepWithGroup != Manager2.Defaults.KeepWithGroupDefault)
				{
					writer.WriteElementString("KeepWithGroup", item.KeepWithGroup.ToString());
				}
				if (item.RepeatOnNewPage != Manager2.Defaults.RepeatOnNewPageDefault)
				{
					writer.WriteElementString("RepeatOnNewPage", XmlConvert.ToString(item.RepeatOnNewPage));
				}
				if (!string.IsNullOrEmpty(item.DataElementName))
				{
					writer.WriteElementString("DataElementName", item.DataElementName);
				}
				if (item.DataElementOutput != Manager2.Defaults.DataElementOutputDefault)
				{
					writer.WriteElementString("DataElementOutput", item.DataElementOutput.ToString());
				}
				// KeepTogether is written only when true, as on the tablix itself.
				if (item.KeepTogether)
				{
					writer.WriteElementString("KeepTogether", XmlConvert.ToString(item.KeepTogether));
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Looks up the CustomProperties surrogate for the current namespace. The target collection
		/// is pushed onto Manager2.Context just before the surrogate reads; when no surrogate is
		/// registered, nothing is pushed or read and the collection keeps its contents.
		/// </summary>
		private void ReadCustomProperties(CustomPropertyDefinitionCollection properties, NamespaceMappingXmlReader reader)
		{
			RdlSerializer surrogate = Manager2.Surrogates.GetSurrogate("CustomProperties", Manager2.NamespaceUri);
			if (surrogate != null)
			{
				Manager2.Context.Push(properties);
				surrogate.Read(reader);
			}
		}
	}
}
