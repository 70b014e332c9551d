/*
 * Writes a text item's value as an attribute or a child element of the current XML element,
 * skipping empty values unless the shared WriteEmptyAttributes setting is on.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Xml.Page
{
  internal sealed class TextBoxRenderer : TextItemRenderer
  {
    protected override DataElementOutputResults RenderValue(XmlExportContext context, ITextItem textItem, string value, DataElementStyle elementStyle)
    {
      if (string.IsNullOrEmpty(value) && !context.XmlExportSettings.WriteEmptyAttributes)
        return DataElementOutputResults.NoContent;

      // The attribute form is chosen only for the AttributeNormal style when the context's
      // RenderType is not Output; every other case writes an element.
      if (elementStyle == DataElementStyle.AttributeNormal && context.RenderType != DataElementOutput.Output)
      {
        context.Writer.WriteAttributeString(textItem.DataElementName, value);
        return DataElementOutputResults.XmlAttribute | DataElementOutputResults.DynamicContent;
      }

      context.Writer.WriteElementString(textItem.DataElementName, value);
      return DataElementOutputResults.Default;
    }
  }
}
