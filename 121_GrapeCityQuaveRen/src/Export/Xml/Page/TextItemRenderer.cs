/*
 * Base for XML renderers of text items: Render filters by output mode, converts the item's value
 * with context.ToXmlString and passes it to the subclass's RenderValue, which chooses the
 * attribute or element form.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Xml.Page
{
  internal abstract class TextItemRenderer : ReportItemXmlRenderer
  {
    protected abstract DataElementOutputResults RenderValue(XmlExportContext context, ITextItem textItem, string value, DataElementStyle elementStyle);

    public override DataElementOutputResults Render(XmlExportContext context, IReportItem reportItem)
    {
      var textItem = (ITextItem) reportItem;
      var dataElementOutput = textItem.DataElementOutput;
      var outputConstants = context.XmlExportSettings.OutputTextboxConstantValues;
      // NoOutput items are still rendered when OutputTextboxConstantValues is set.
      if (dataElementOutput == DataElementOutput.NoOutput && !outputConstants)
        return DataElementOutputResults.NoContent;

      var elementStyle = textItem.DataElementStyle;
      var value = context.ToXmlString(textItem.Value);
      return RenderValue(context, textItem, value, elementStyle);
    }
  }
}
