/*
 * Paints a text annotation as three stacked layers, passing the same graphics, location and print
 * flags to each layer call.
 */
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Parser;
using GrapeCity.QuaveRen.Document.Internal;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
  /// <summary>
  /// Implements the Text annotation.
  /// </summary>
  [ToolboxItem(false)]
  [ToolboxBitmap(typeof(Resources), "Resources.AnnotationText.bmp")]
  [LocalizedDescription("Desc_AnnotationText")]
  public class AnnotationText : AnnotationBaseText
  {
    internal override void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
    {
      // The order matters because each later call draws over earlier ones: background first, then
      // text above it, then border on top.
      RenderBackgroundLayer(graphics, location, printing, evaluation);
      RenderTextLayer(graphics, location, printing, evaluation);
      RenderBorderLayer(graphics, location, printing, evaluation);
    }
  }
}
