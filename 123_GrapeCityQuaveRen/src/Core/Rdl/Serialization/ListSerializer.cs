/*
 * Reads and writes a List data region. On reading, the Name attribute goes to the attribute
 * callback, and each child goes to TryReadListElement. That method first offers the element to the
 * shared data-region reader and only then matches the names specific to a list. On writing, a null
 * or unnamed list produces nothing. Otherwise the Name attribute and the children are written in a
 * fixed order, leaving out values that are empty or equal their defaults. Several extended
 * properties go through WriteDDElementString with the serialization context. Nested report items,
 * sorting, grouping, filters and actions are written through surrogate serializers.
 */
using System;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class ListSerializer : DataRegionReader<List>
	{
		public ListSerializer(SerializationContext manager) : base(manager, "List")
		{
		}

		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, List list) =>
			this.ReadAttributesAndChildren(reader, list, TryReadListElement, (item, itemReader) => item.Name = itemReader.GetAttribute("Name"));

		private static bool TryReadListElement(List list, NamespaceMappingXmlReader reader, ReportElementSerializer<List> serializer)
		{
			// Data-region elements are checked first. A name that the shared reader accepts is
			// handled there and never reaches the switch below.
			if (DataRegionReader<List>.TryReadDataRegionElement(list, reader, serializer))
			{
				return true;
			}
			switch (reader.LocalName)
			{
				case "FixedHeight":
					// The fixed sizes are validated against a range of 0 to 160, whereas Line's
					// Height and Width allow negative values.
					list.FixedHeight = ValueValidator.ValidateLength(reader.ReadString(), "FixedHeight", 0f, 160f);
					break;
				case "LinkToChild":
					list.LinkToChild = reader.ReadString();
					break;
				case "ReportItems":
					// A null result from the surrogate reader becomes an empty sequence, so
					// AddRange adds nothing. The items read are appended after any already in the
					// collection.
					list.ReportItems.AddRange(serializer.ReadSurrogateNamed<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
					break;
				case "OverflowName":
					list.OverflowName = reader.ReadString();
					break;
				case "KeepTogether":
					list.KeepTogether = RdlReaderExtensions.Read(reader, list.KeepTogether);
					break;
				case "NewPage":
					list.NewPage = RdlReaderExtensions.ReadEnum<StartNewPage>(reader, list.NewPage, false);
					break;
				case "Sorting":
					list.Sorting.AddRange(serializer.ReadSurrogateNamed<SortByCollection>("Sorting", reader) ?? Enumerable.Empty<SortBy>());
					break;
				case "DataInstanceName":
					list.DataInstanceName = reader.ReadString();
					break;
				case "PageBreakAtStart":
					list.PageBreakAtStart = RdlReaderExtensions.Read(reader, list.PageBreakAtStart);
					break;
				case "FixedWidth":
					list.FixedWidth = ValueValidator.ValidateLength(reader.ReadString(), "FixedWidth", 0f, 160f);
					break;
				case "LayerName":
					list.LayerName = reader.ReadString();
					break;
				case "ConsumeWhiteSpace":
					list.ConsumeWhiteSpace = reader.ReadBool();
					break;
				case "RowsOrColumnsCount":
					// RowsOrColumnsCount is read through ReadZIndex with bounds 1 to 1000. The
					// writer emits it only when it is above 1.
					list.RowsOrColumnsCount = ReadZIndex(reader, 1, 1000);
					break;
				case "GrowDirection":
					list.GrowDirection = RdlReaderExtensions.ReadEnum<GrowDirection>(reader, list.GrowDirection, false);
					break;
				case "Action":
					list.Action = serializer.ReadSurrogate<Action>(reader);
					break;
				case "DataInstanceElementOutput":
					list.DataInstanceElementOutput = RdlReaderExtensions.ReadEnum<DataElementOutput>(reader, list.DataInstanceElementOutput, false);
					break;
				// Both "Group" and "Grouping" fill the same Grouping property. The writer always
				// uses the name "Grouping".
				case "Group":
				case "Grouping":
					list.Grouping = serializer.ReadSurrogate<Grouping>(reader);
					break;
				case "PageBreakAtEnd":
					list.PageBreakAtEnd = RdlReaderExtensions.Read(reader, list.PageBreakAtEnd);
					break;
				default:
					return false;
			}
			return true;
		}

		protected override void WriteItemContent2(XmlWriter writer, List list)
		{
			// A null list, or one with an empty Name, writes nothing at all, not even an empty
			// List element.
			if (list == null || list.Name.Length == 0)
			{
				return;
			}
			writer.WriteStartElement("List");
			writer.WriteAttributeString("Name", list.Name);
			WriteSurrogateNamed(list.Action, "Action", writer);
			// Custom is written only when its inner XML is non-empty. Line writes Custom without
			// this check.
			if (list.Custom.InnerXML.Length > 0)
			{
				WriteSurrogateNamed(list.Custom, "Custom", writer);
			}
			if (list.DataElementName.Length > 0 && list.DataElementName != list.Name)
			{
				writer.WriteElementString("DataElementName", list.DataElementName);
			}
			if (list.DataElementOutput != Manager2.Defaults.DataElementOutputDefault)
			{
				writer.WriteElementString("DataElementOutput", list.DataElementOutput.ToString());
			}
			// DataInstanceElementOutput is compared with Output directly rather than with a
			// default from Manager2.Defaults.
			if (list.DataInstanceElementOutput != DataElementOutput.Output)
			{
				writer.WriteElementString("DataInstanceElementOutput", list.DataInstanceElementOutput.ToString());
			}
			if (list.DataInstanceName.Length > 0)
			{
				writer.WriteElementString("DataInstanceName", list.DataInstanceName);
			}
			WriteDataRegionProperties(writer, list);
			if (list.Filters != null && list.Filters.Count > 0)
			{
				WriteSurrogateNamed(list.Filters, "Filters", writer);
			}
			// Grouping is written only when it has a name and at least one group expression, so a
			// grouping with no expressions is dropped.
			if (list.Grouping != null && list.Grouping.Name.Length > 0 && list.Grouping.GroupExpressions != null && list.Grouping.GroupExpressions.Count > 0)
			{
				WriteSurrogateNamed(list.Grouping, "Grouping", writer);
			}
			WriteItemAttributes(writer, list);
			if (list.KeepTogether != Manager2.Defaults.KeepTogetherDefault)
			{
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(list.KeepTogether));
			}
			// Label is checked for null and compared with EmptyString. ToolTip below is only
			// compared with EmptyString.
			if (list.Label != null && list.Label != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Label", (string)list.Label);
			}
			WriteValue(writer, "LinkToChild", list.LinkToChild, new Predicate<string>[] { IsNotEmptyString });
			WriteValue(writer, "NoRows", list.NoRows, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			WriteValue(writer, "PageBreakAtEnd", list.PageBreakAtEnd, new Predicate<bool>[] { NotDefaultPredicate<bool>(Manager2.Defaults.PageBreakAtEndDefault) });
			WriteValue(writer, "PageBreakAtStart", list.PageBreakAtStart, new Predicate<bool>[] { NotDefaultPredicate<bool>(Manager2.Defaults.PageBreakAtStartDefault) });
			if (list.NewPage != StartNewPage.None)
			{
				RdlWriterExtensions.WriteDDElementString(writer, "NewPage", list.NewPage.ToString(), Manager2);
			}
			if (list.NewSection != Manager2.Defaults.NewSectionDefault)
			{
				RdlWriterExtensions.WriteDDElementString(writer, "NewSection", XmlConvert.ToString(list.NewSection), Manager2);
			}
			// FixedHeight and FixedWidth follow the same rule as Line's lengths: they are written
			// only when defined and valid.
			if (!list.FixedHeight.IsUndefined)
			{
				if (list.FixedHeight.IsValid)
				{
					RdlWriterExtensions.WriteDDElementString(writer, "FixedHeight", (string)list.FixedHeight, Manager2);
				}
			}
			if (!list.FixedWidth.IsUndefined)
			{
				if (list.FixedWidth.IsValid)
				{
					RdlWriterExtensions.WriteDDElementString(writer, "FixedWidth", (string)list.FixedWidth, Manager2);
				}
			}
			if (!string.IsNullOrEmpty(list.OverflowName))
			{
				RdlWriterExtensions.WriteDDElementString(writer, "OverflowName", list.OverflowName, Manager2);
			}
			// A count of 1 is treated as the default and omitted. Of the values the reader
			// accepts, only 2 through 1000 appear in the output.
			if (list.RowsOrColumnsCount > 1)
			{
				RdlWriterExtensions.WriteDDElementString(writer, "RowsOrColumnsCount", list.RowsOrColumnsCount.ToString(), Manager2);
			}
			// GrowDirection is omitted when it equals the zero value of the enum.
			if (list.GrowDirection != default(GrowDirection))
			{
				RdlWriterExtensions.WriteDDElementString(writer, "GrowDirection", list.GrowDirection.ToString(), Manager2);
			}
			// ReportItems needs at least one item to be written. Sorting below is written whenever
			// it is not null, even when it is empty.
			if (list.ReportItems.Count > 0)
			{
				WriteSurrogateNamed(list.ReportItems, "ReportItems", writer);
			}
			if (list.Sorting != null)
			{
				WriteSurrogateNamed(list.Sorting, "Sorting", writer);
			}
			if (list.ToolTip != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("ToolTip", (string)list.ToolTip);
			}
			// Only true is written, since false is never emitted.
			if (list.ConsumeWhiteSpace)
			{
				RdlWriterExtensions.WriteDDElementString(writer, "ConsumeWhiteSpace", list.ConsumeWhiteSpace.ToString(), Manager2);
			}
			writer.WriteEndElement();
		}
	}
}
