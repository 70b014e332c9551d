/*
 * Maps a List data region to and from a List XML element. When reading, the shared data-region
 * reader is tried first and the list's own names only afterwards, so a name that reader handles
 * never reaches the switch below; a separate lambda sets the Name attribute. ReportItems and
 * Sorting are appended to the list's existing collections rather than replacing them. When
 * writing, an unnamed list produces nothing; otherwise properties come out in a fixed order,
 * defaults are left out, and several list-specific settings are written through
 * WriteDDElementString with the manager.
 */
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class ListSurrogate : DataRegionSurrogate<List>
	{
		public ListSurrogate(Manager manager) : base(manager, "List")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, List list)
		{
			ReadNode(reader, list, ReadListProps,
				(l, r) => l.Name = r.GetAttribute("Name"));
		}

		private static bool ReadListProps(List list, ManagedXmlReader reader, SurrogateBase<List> surrogate)
		{
			if (ReadDataRegionProperty(list, reader, surrogate))
				return true;

			switch (reader.LocalName)
			{
				case "FixedHeight":
					// FixedHeight and FixedWidth are validated against a range of 0 to 160, and
					// the element name is passed along with the text.
					list.FixedHeight = SurrogateCommon.ValidateLength(reader.ReadString(), "FixedHeight", 0,
						160);
					return true;
				case "FixedWidth":
					list.FixedWidth = SurrogateCommon.ValidateLength(reader.ReadString(), "FixedWidth", 0,
						160);
					return true;
				case "OverflowName":
					list.OverflowName = reader.ReadString();
					return true;
				case "LayerName":
					list.LayerName = reader.ReadString();
					return true;
				case "ConsumeWhiteSpace":
					list.ConsumeWhiteSpace = reader.ReadBool();
					return true;
				case "NewPage":
					list.NewPage = reader.ReadEnum(list.NewPage, false);
					return true;
				case "RowsOrColumnsCount":
					// RowsOrColumnsCount is read within a range of 1 to 1000, and the writer emits
					// it only when it is above 1.
					list.RowsOrColumnsCount = ReadInt(reader, 1, 1000);
					return true;
				case "GrowDirection":
					list.GrowDirection = reader.ReadEnum(list.GrowDirection, false);
					return true;
				case "Action":
					list.Action = surrogate.ReadUsingSurrogate<Action>(reader);
					return true;
				case "DataInstanceElementOutput":
					list.DataInstanceElementOutput = reader.ReadEnum(list.DataInstanceElementOutput, false);
					return true;
				case "DataInstanceName":
					list.DataInstanceName = reader.ReadString();
					return true;
				case "Group":
				// Both element names, Group and Grouping, fill the same Grouping property, while
				// the writer always uses the name Grouping.
				case "Grouping":
					list.Grouping = surrogate.ReadUsingSurrogate<Grouping>(reader);
					return true;
				case "KeepTogether":
					list.KeepTogether = reader.Read(list.KeepTogether);
					return true;
				case "LinkToChild":
					list.LinkToChild = reader.ReadString();
					return true;
				case "PageBreakAtEnd":
					list.PageBreakAtEnd = reader.Read(list.PageBreakAtEnd);
					return true;
				case "PageBreakAtStart":
					list.PageBreakAtStart = reader.Read(list.PageBreakAtStart);
					return true;
				case "ReportItems":
					// A null result becomes an empty sequence, so AddRange never receives null.
					// Items are added to those already present, so two ReportItems elements
					// contribute both sets.
					list.ReportItems.AddRange(surrogate.ReadUsingSurrogate<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
					return true;
				case "Sorting":
					list.Sorting.AddRange(surrogate.ReadUsingSurrogate<SortByCollection>("Sorting", reader) ?? Enumerable.Empty<SortBy>());
					return true;
				default:
					// Names not matched here are not consumed, and returning false tells the
					// caller that this element was not handled.
					return false;
			}
		}

		protected override void WriteElement(XmlWriter writer, List list)
		{
			// A list without a name writes nothing at all, the same as a null list; no empty List
			// element is produced.
			if (list == null || list.Name.Length == 0)
				return;

			writer.WriteStartElement("List");
			writer.WriteAttributeString("Name", list.Name);
			WriteUsingSurrogate(list.Action, "Action", writer);

			// Custom is written only when it carries inner XML.
			if (list.Custom.InnerXML.Length > 0)
				WriteUsingSurrogate(list.Custom, "Custom", writer);

			if (list.DataElementName.Length > 0 && list.DataElementName != list.Name)
				writer.WriteElementString("DataElementName", list.DataElementName);

			if (list.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", list.DataElementOutput.ToString());

			// DataInstanceElementOutput is compared against Output directly rather than against a
			// manager default.
			if (list.DataInstanceElementOutput != DataElementOutput.Output)
				writer.WriteElementString("DataInstanceElementOutput", list.DataInstanceElementOutput.ToString());

			if (list.DataInstanceName.Length > 0)
				writer.WriteElementString("DataInstanceName", list.DataInstanceName);

			WriteDataRegionProperties(writer, list);

			if (list.Filters != null && list.Filters.Count > 0)
				WriteUsingSurrogate(list.Filters, "Filters", writer);

			// A grouping is written only when it has a name and at least one group expression;
			// otherwise no Grouping element appears.
			if (list.Grouping != null && list.Grouping.Name.Length > 0 && list.Grouping.GroupExpressions != null && list.Grouping.GroupExpressions.Count > 0)
				WriteUsingSurrogate(list.Grouping, "Grouping", writer);

			WriteReportItemProperties(writer, list);

			if (list.KeepTogether != Manager.Defaults.KeepTogetherDefault)
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(list.KeepTogether));
			// Label is skipped when it is null or equal to ExpressionInfo.EmptyString.
			if (list.Label != null && list.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString("Label", list.Label);
			WriteIf(writer, "LinkToChild", list.LinkToChild, IsNotEmpty);
			WriteIf(writer, "NoRows", list.NoRows, IsNotEmpty);

			WriteIf(writer, "PageBreakAtEnd", list.PageBreakAtEnd, IsNotDefault(Manager.Defaults.PageBreakAtEndDefault));
			WriteIf(writer, "PageBreakAtStart", list.PageBreakAtStart, IsNotDefault(Manager.Defaults.PageBreakAtStartDefault));

			// Here NewPage None, GrowDirection Down, RowsOrColumnsCount 1 and ConsumeWhiteSpace
			// false are treated as defaults and left out.
			if (list.NewPage != StartNewPage.None)
				writer.WriteDDElementString("NewPage", list.NewPage.ToString(), Manager);
			if (list.NewSection != Manager.Defaults.NewSectionDefault)
				writer.WriteDDElementString("NewSection", XmlConvert.ToString(list.NewSection), Manager);

			if (!list.FixedHeight.IsUndefined && list.FixedHeight.IsValid)
				writer.WriteDDElementString("FixedHeight", (string)list.FixedHeight, Manager);

			if (!list.FixedWidth.IsUndefined && list.FixedWidth.IsValid)
				writer.WriteDDElementString("FixedWidth", (string)list.FixedWidth, Manager);

			if (!string.IsNullOrEmpty(list.OverflowName))
				writer.WriteDDElementString("OverflowName", list.OverflowName, Manager);

			if (list.RowsOrColumnsCount > 1)
				writer.WriteDDElementString("RowsOrColumnsCount", list.RowsOrColumnsCount.ToString(), Manager);

			if (list.GrowDirection != GrowDirection.Down)
				writer.WriteDDElementString("GrowDirection", list.GrowDirection.ToString(), Manager);

			if (list.ReportItems.Count > 0)
				WriteUsingSurrogate(list.ReportItems, "ReportItems", writer);

			if (list.Sorting != null)
				WriteUsingSurrogate(list.Sorting, "Sorting", writer);

			if (list.ToolTip != ExpressionInfo.EmptyString)
				writer.WriteElementString("ToolTip", list.ToolTip);

			// The text comes from bool.ToString, so the written value is "True".
			if (list.ConsumeWhiteSpace)
				writer.WriteDDElementString("ConsumeWhiteSpace", list.ConsumeWhiteSpace.ToString(), Manager);

			writer.WriteEndElement();
		}
	}
}
