/*
 * Writes a check box as one element named by its DataElementName, with a Checked attribute from
 * the check box state and the value as text content when the value is non-empty; the cast throws
 * for a text item that is not an ICheckBox.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Xml.Page {
    internal sealed class CheckBoxRenderer : TextItemRenderer {
        protected override DataElementOutputResults RenderValue(XmlExportContext context, ITextItem textItem, string value, DataElementStyle elementStyle) {
            var checkBox = (ICheckBox)textItem;
            context.Writer.WriteStartElement(textItem.DataElementName);
            context.Writer.WriteAttributeString("Checked", checkBox.Checked.ToString());

            if(!string.IsNullOrEmpty(value)) {
                context.Writer.WriteValue(value);
            }

            context.Writer.WriteEndElement();
            return DataElementOutputResults.Default;
        }
    }
}
