/*
 * Reads and writes a check box report item as an RDL element. On reading, each child element goes
 * first to the shared report item reader, then to the check-box cases below, and anything else is
 * skipped. On writing, most elements are emitted only when they differ from the values in
 * Manager.Defaults, and position and size are left out inside a data region.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class CheckBoxSerializer : ElementSerializer<CheckBox>
	{
		public CheckBoxSerializer(RdlManager manager) : base(manager, "CheckBox") { }

		protected override void ReadContent(ReportXmlReader reader, CheckBox checkBox)
		{
			ReadElements(reader, checkBox,
				(elem, rdr, surr) =>
				{
					if (ReadReportItemElement(rdr, elem, surr))
						return true;

					switch (rdr.LocalName)
					{
						case "LayerName":
							// LayerName is honored only in the extension namespace; in any other
							// namespace the break falls through to return false, so
							// SkipUnknownElement discards it.
							if (!ReaderExtensions.IsDDRdlExtensionNamespace(rdr))
								break;
							elem.LayerName = rdr.ReadString();
							return true;
						case "DataElementStyle":
							elem.DataElementStyle = ReaderExtensions.ReadEnum<DataElementStyle>(rdr, elem.DataElementStyle, false);
							return true;
						case "Checked":
							elem.Checked = ExpressionInfo.Parse(rdr.ReadString());
							return true;
						case "CheckAlignment":
							elem.CheckAlignment = ReaderExtensions.ReadEnum<CheckAlignment>(rdr, elem.CheckAlignment, false);
							return true;
						case "Text":
							elem.Text = ExpressionInfo.Parse(rdr.ReadString());
							return true;
					}
					return false;
				},
				SkipUnknownElement);
		}

		protected override void WriteContent(XmlWriter writer, CheckBox checkBox)
		{
			// A check box without a name produces no element at all; only a verbose message is
			// registered.
			if (string.IsNullOrEmpty(checkBox.Name))
			{
				Manager.RegisterVerbose("CheckBox object name can not be emptu");
				return;
			}
			writer.WriteStartElement("CheckBox");
			writer.WriteAttributeString("Name", checkBox.Name);
			WriteExpression(writer, "Bookmark", checkBox.Bookmark, IsDefaultExpression);
			if (checkBox.Custom.InnerXML.Length > 0)
				WriteSurrogate(checkBox.Custom, "Custom", writer);
			// DataElementName is omitted when it is empty or the same as Name, e.g. name "cb1"
			// with DataElementName "cb1" writes nothing.
			if (checkBox.DataElementName.Length > 0 && checkBox.DataElementName != checkBox.Name)
				writer.WriteElementString("DataElementName", checkBox.DataElementName);
			if (checkBox.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", checkBox.DataElementOutput.ToString());
			if (checkBox.DataElementStyle != Manager.Defaults.DataElementStyleDefault)
				writer.WriteElementString("DataElementStyle", checkBox.DataElementStyle.ToString());
			// Height, Left, Top and Width are not written for an item inside a data region, and
			// Left and Top are also dropped when they equal zero twips.
			if (!IsWithinDataRegion(checkBox) && !checkBox.Height.IsUndefined && checkBox.Height.IsValid)
				writer.WriteElementString("Height", checkBox.Height);
			WriteExpression(writer, "Label", checkBox.Label, IsDefaultExpression);
			if (!IsWithinDataRegion(checkBox) && !checkBox.Left.IsUndefined && checkBox.Left.IsValid && checkBox.Left.ToTwips() != 0)
				writer.WriteElementString("Left", checkBox.Left);
			WriteSurrogate(checkBox.Style, "Style", writer);
			WriteExpression(writer, "ToolTip", checkBox.ToolTip, IsDefaultExpression);
			if (!IsWithinDataRegion(checkBox) && !checkBox.Top.IsUndefined && checkBox.Top.IsValid && checkBox.Top.ToTwips() != 0)
				writer.WriteElementString("Top", checkBox.Top);
			// Checked is written only when it is non-empty and not "False" in any casing, so
			// "FALSE" writes nothing while an expression such as "=Fields!X.Value" is written.
			if (checkBox.Checked != ExpressionInfo.EmptyString && !string.Equals(checkBox.Checked, bool.FalseString, StringComparison.InvariantCultureIgnoreCase))
				writer.WriteElementString("Checked", checkBox.Checked);
			if (checkBox.CheckAlignment != Manager.Defaults.CheckAlignment)
				writer.WriteElementString("CheckAlignment", checkBox.CheckAlignment.ToString());
			// Text is always written, as an empty element when the text is empty.
			if (checkBox.Text != ExpressionInfo.EmptyString)
				writer.WriteElementString("Text", checkBox.Text);
			else
				writer.WriteElementString("Text", string.Empty);
			WriteSurrogate(checkBox.Visibility, "Visibility", writer);
			if (!IsWithinDataRegion(checkBox) && !checkBox.Width.IsUndefined && checkBox.Width.IsValid)
				writer.WriteElementString("Width", checkBox.Width);
			if (checkBox.ZIndex != Manager.Defaults.ZIndexDefault)
				writer.WriteElementString("ZIndex", System.Xml.XmlConvert.ToString(checkBox.ZIndex));
			// LayerName is written in the extension namespace under the "dd" prefix, matching the
			// namespace check on read, and only when it is set and is not "default" in any casing.
			if (!string.IsNullOrEmpty(checkBox.LayerName) && !string.Equals(checkBox.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
				writer.WriteElementString("dd", "LayerName",
					Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), checkBox.LayerName);
			writer.WriteEndElement(); // CheckBox;
		}
	}
}
