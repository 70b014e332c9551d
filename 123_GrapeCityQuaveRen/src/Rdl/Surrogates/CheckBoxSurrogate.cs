/*
 * Reads and writes a check box report item as a "CheckBox" XML element. On reading, each child
 * element goes first to the shared report-item reader, and only names that reader does not handle
 * reach the check-box switch. On writing, a named check box emits its name attribute, then custom
 * XML, data-element settings, common report-item properties, action, label, tooltip, checked
 * state, alignment and text, in that fixed order. Values equal to the manager defaults are left
 * out.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal sealed class CheckBoxSurrogate : ReportItemSurrogate<CheckBox>
    {
        public CheckBoxSurrogate(Manager manager) : base(manager, "CheckBox")
        {
        }

        protected override void ReadElement(ManagedXmlReader reader, CheckBox checkBox)
        {
            // Every child element of the check box goes through ReadCheckBoxProp; the name
            // delegate is passed to ReadNode as it stands.
            ReadNode(reader, checkBox, (cb, r, s) => ReadCheckBoxProp(cb, r, s), ReadNameFromAttr);
        }

        private static bool ReadCheckBoxProp(CheckBox checkBox, ManagedXmlReader reader, SurrogateBase<CheckBox> surrogate)
        {
            // Shared report-item properties are tried first, so a name handled there never reaches
            // the switch below.
            if (ReadReportItemProp(reader, checkBox, surrogate))
            {
                return true;
            }
            switch (reader.LocalName)
            {
                case "LayerName":
                    checkBox.LayerName = reader.ReadString();
                    break;
                case "DataElementStyle":
                    checkBox.DataElementStyle = reader.ReadEnum(
                        checkBox.DataElementStyle);
                    break;
                case "Checked":
                    // Checked and Text are kept as parsed expressions, so either a literal or an
                    // expression string round-trips through ExpressionInfo.
                    checkBox.Checked = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "CheckAlignment":
                    checkBox.CheckAlignment = reader.ReadEnum(
                        checkBox.CheckAlignment);
                    break;
                case "Text":
                    checkBox.Text = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "Action":
                    // The nested Action element is read by its own registered surrogate rather
                    // than parsed inline.
                    checkBox.Action = surrogate.ReadUsingSurrogate<PageReportModel.Action>(reader);
                    break;
                default:
                    // Returning false reports the element as not handled here.
                    return false;
            }
            return true;
        }

        protected override void WriteElement(XmlWriter writer, CheckBox checkBox)
        {
            // A check box with a null or empty name writes no element at all, so an unnamed check
            // box is dropped on save.
            if (string.IsNullOrEmpty(checkBox.Name))
                return;

            writer.WriteStartElement("CheckBox");
            writer.WriteAttributeString("Name", checkBox.Name);
            if (checkBox.Custom.InnerXML.Length > 0)
                WriteUsingSurrogate(checkBox.Custom, "Custom", writer);

            // DataElementName is written only when it is non-empty and differs from Name; for
            // example, name "cb1" with DataElementName "cb1" writes nothing.
            if (checkBox.DataElementName.Length > 0 && checkBox.DataElementName != checkBox.Name)
            {
                writer.WriteElementString("DataElementName", checkBox.DataElementName);
            }

            if (checkBox.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
            {
                writer.WriteElementString("DataElementOutput", checkBox.DataElementOutput.ToString());
            }

            if (checkBox.DataElementStyle != Manager.Defaults.DataElementStyleDefault)
            {
                writer.WriteElementString("DataElementStyle", checkBox.DataElementStyle.ToString());
            }
            WriteReportItemProperties(writer, checkBox);

            WriteUsingSurrogate(checkBox.Action, "Action", writer);

            WriteIf(writer, "Label", checkBox.Label, IsNotEmpty);
            WriteIf(writer, "ToolTip", checkBox.ToolTip, IsNotEmpty);
            // Checked is omitted when it is empty or its text equals "False" in any casing, such
            // as "FALSE". Any other value, including an expression, is written as its string.
            if (checkBox.Checked != ExpressionInfo.EmptyString && !string.Equals((string)checkBox.Checked, bool.FalseString, StringComparison.InvariantCultureIgnoreCase))
                writer.WriteElementString("Checked", (string)checkBox.Checked);
            if (checkBox.CheckAlignment != Manager.Defaults.CheckAlignment)
                writer.WriteElementString("CheckAlignment", checkBox.CheckAlignment.ToString());
            // A Text element is always written, and it is empty when no text is set.
            if (checkBox.Text != ExpressionInfo.EmptyString)
                writer.WriteElementString("Text", (string)checkBox.Text);
            else
                writer.WriteElementString("Text", string.Empty);

            writer.WriteEndElement();
        }
    }
}
