/*
 * Reads and writes the properties that all report item surrogates share. A derived surrogate calls
 * ReadReportItemProp for each child element and falls back to its own handling when it returns
 * false. On output it calls WriteReportItemProperties to emit the common children in a fixed
 * order, then adds its own elements.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal abstract class ReportItemSurrogate<T> : SurrogateBase<T> where T : new()
	{
		protected ReportItemSurrogate(Manager manager, string elementName)
				: base(manager, elementName)
		{ }

		/// <summary>
		/// Matches the child's local name to a ReportItem property and returns true. Any other name
		/// returns false without reading, so the caller can handle or skip it. Label and
		/// DocumentMapLabel both set Label, so if both appear the later one wins.
		/// </summary>
		protected static bool ReadReportItemProp(ManagedXmlReader reader, ReportItem reportItem, SurrogateBase<T> surr)
		{
			switch (reader.LocalName)
			{
				case "Left":
					// ValidateLength checks the text against the bounds passed here: 0 to 340 for
					// Top, 0 to 160 for Left, Width and Height.
					reportItem.Left = ReadLength(reader, 0, 160);
					break;
				case "Height":
					reportItem.Height = ReadLength(reader, 0, 160);
					break;
				case "Label":
				case "DocumentMapLabel":
					reportItem.Label = ReadStringExpr(reader);
					break;
				case "Bookmark":
					reportItem.Bookmark = ReadStringExpr(reader);
					break;
				case "ToolTip":
					reportItem.ToolTip = ReadStringExpr(reader);
					break;
				case "Top":
					reportItem.Top = ReadLength(reader, 0, 340);
					break;
				case "Visibility":
					reportItem.Visibility = surr.ReadUsingSurrogate<Visibility>("Visibility", reader);
					break;
				case "Width":
					reportItem.Width = ReadLength(reader, 0, 160);
					break;
				case "ZIndex":
					reportItem.ZIndex = ReadInt(reader, 0, int.MaxValue);
					break;
				case "DataElementName":
					reportItem.DataElementName = reader.ReadString();
					break;
				case "DataElementOutput":
					reportItem.DataElementOutput = reader.ReadEnum<DataElementOutput>(reportItem.DataElementOutput);
					break;
				case "Custom":
					reportItem.Custom = surr.ReadUsingSurrogate<Custom>("Custom", reader);
					break;
				case "CustomProperties":
					reportItem.CustomProperties.AddRange(surr.ReadUsingSurrogate<CustomPropertyDefinitionCollection>("CustomProperties", reader));
					break;
				case "Style":
					reportItem.Style = surr.ReadUsingSurrogate<Style>(reader);
					break;
				case "LayerName":
					reportItem.LayerName = reader.ReadString();
					break;
				default:
					return false;
			}
			return true;
		}

		protected void WriteReportItemProperties(System.Xml.XmlWriter writer, ReportItem element)
		{
			// This single predicate is fixed now: for a cell-located item, Top, Left, Width and
			// Height are all left out.
			var conditions = Condition.NotCellLocated(element);
			WriteIf(writer, "Bookmark", element.Bookmark, IsNotEmpty);
			// SkipDefault also drops a zero Top or Left only when it was given in points, so 0pt
			// is omitted while 0in is still written.
			WriteLengthIf(writer, element.Top, "Top", conditions, Condition.SkipDefault);
			WriteLengthIf(writer, element.Left, "Left", conditions, Condition.SkipDefault);
			WriteLengthIf(writer, element.Width, "Width", conditions);
			WriteLengthIf(writer, element.Height, "Height", conditions);
			Write(writer, element.Style);
			if (element.Visibility != null)
				WriteUsingSurrogate(element.Visibility, "Visibility", writer);
			WriteIf(writer, "ZIndex", element.ZIndex, IsNotDefault(Manager.Defaults.ZIndexDefault));
			if (element.CustomProperties.Count > 0)
				WriteUsingSurrogate(element.CustomProperties, "CustomProperties", writer);
			// An empty name is omitted, and so is "default" in any casing, such as "Default".
			if (!string.IsNullOrEmpty(element.LayerName) && !string.Equals(element.LayerName, "default", System.StringComparison.InvariantCultureIgnoreCase))
				writer.WriteDDElementString("LayerName", element.LayerName, Manager);
		}
	}
}
