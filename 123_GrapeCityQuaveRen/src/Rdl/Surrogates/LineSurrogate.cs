/*
 * Maps a Line report item to and from a Line XML element. When reading, each child element goes to
 * a handler that takes the line's own names and passes every other name to the shared report-item
 * reader, while the Name attribute is copied separately. When writing, child elements come out in
 * a fixed order, and any value that is empty, undefined, invalid or equal to the manager's default
 * is left out.
 */
using System.Xml;
using System.Xml.Schema;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class LineSurrogate : ReportItemSurrogate<Line>
	{
		public LineSurrogate(Manager manager) : base(manager, "Line")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, Line line)
		{
			// The lambda sets Name from the element's attribute, and ReadLineProps is the handler
			// for child elements, keyed on the current element's local name.
			ReadNode(reader, line, ReadLineProps,
				(l, r) => l.Name = r.GetAttribute("Name"));
		}

		private static bool ReadLineProps(Line line, ManagedXmlReader reader, SurrogateBase<Line> surrogate)
		{
			switch (reader.LocalName)
			{
				case "LayerName":					line.LayerName = reader.ReadString(); return true;
				// Height and Width are read with bounds of -160 to 160, so negative values are
				// accepted here, unlike a list's FixedHeight and FixedWidth, whose bounds are 0 to
				// 160.
				case "Height":							line.Height = ReadLength(reader, -160, 160); return true;
				case "Width":							line.Width = ReadLength(reader, -160, 160); return true;
				case "Action":							line.Action = surrogate.ReadUsingSurrogate<Action>(reader); return true;
				case "LinkToChild":					line.LinkToChild = reader.ReadString(); return true;
				case "AccessibleDescription":
					line.AccessibleDescription = ReadStringExpr(reader);
					return true;
				default:
					// Any name not matched above goes to the common report-item reader, and that
					// reader's result becomes this method's answer.
					return ReadReportItemProp(reader, line, surrogate);
			}
		}

		protected override void WriteElement(XmlWriter writer, Line line)
		{
			writer.WriteStartElement("Line");

			writer.WriteAttributeString("Name", line.Name);
			WriteUsingSurrogate(line.Action, "Action", writer);
			WriteIf(writer, "Bookmark", line.Bookmark, IsNotEmpty);
			WriteUsingSurrogate(line.Custom, "Custom", writer);

			// DataElementName is left out when it is empty or equal to Name; for example, a line
			// named Line1 with DataElementName Line1 writes no such element.
			if (line.DataElementName.Length > 0 && line.DataElementName != line.Name)
				writer.WriteElementString("DataElementName", line.DataElementName);

			if (line.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", line.DataElementOutput.ToString());


			// Height is written only when it is both defined and valid; if either check fails, the
			// element is left out.
			if (!line.Height.IsUndefined && line.Height.IsValid)
				writer.WriteElementString("Height", (string)line.Height);

			WriteIf(writer, "Label", line.Label, IsNotEmpty);
			WriteLengthIf(writer, line.Left, "Left", Condition.SkipDefault);

			if (line.LinkToChild.Length > 0)
				writer.WriteElementString("LinkToChild", line.LinkToChild);

			WriteUsingSurrogate(line.Style, "Style", writer);
			WriteIf(writer, "ToolTip", line.ToolTip, IsNotEmpty);
			WriteLengthIf(writer, line.Top, "Top", Condition.SkipDefault);
			WriteUsingSurrogate(line.Visibility, "Visibility", writer);

			if (!line.Width.IsUndefined && line.Width.IsValid)
				writer.WriteElementString("Width", (string)line.Width);

			if (line.ZIndex != Manager.Defaults.ZIndexDefault)
				writer.WriteElementString("ZIndex", XmlConvert.ToString(line.ZIndex));

			if (line.CustomProperties.Count > 0)
				WriteUsingSurrogate(line.CustomProperties, "CustomProperties", writer);

			// A null or empty layer name is not written, and neither is "default" in any letter
			// case, such as "Default".
			if (!string.IsNullOrEmpty(line.LayerName) && !string.Equals(line.LayerName, "default", System.StringComparison.InvariantCultureIgnoreCase))
				writer.WriteDDElementString("LayerName", line.LayerName, Manager);

			WriteIf(writer, "AccessibleDescription", line.AccessibleDescription, IsNotEmpty);

			writer.WriteEndElement();
		}
	}
}
