/*
 * Draws push button widget appearances. UpdateWidgetAppearance hands the work to the widget's own
 * appearance generation. PaintAppearance reads the widget's default appearance, then draws the
 * caption, image, background, border and rotation into the given rectangle.
 */
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
  internal class PushButtonAppearanceRenderer : AppearanceRendererBase
  {
    public PushButtonAppearanceRenderer()
    {
    }

    /// <summary>
    /// One shared instance is enough, because the renderer keeps no per-widget state.
    /// </summary>
    public static readonly PushButtonAppearanceRenderer Instance = new PushButtonAppearanceRenderer();

    public override void UpdateWidgetAppearance(GrapeCity.Documents.Pdf.AcroForms.Field annFieldKind, GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation widget)
    {
      widget.GenerateAppearance();
    }

    public override void PaintAppearance(GcGraphics graph, GrapeCity.Documents.Pdf.AcroForms.Field annFieldKind, GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation widget, RectangleF aprect)
    {
      var da = widget.DefaultAppearance;
      // Where the default appearance lacks font, size or color, PushButtonField.CaptionFont, 9
      // (equal to PushButtonField.DefaultFontSize) and black are used.
      da.ResolveWithFallback(out var font, out var fontSize, out var fontColor, GrapeCity.Documents.Pdf.AcroForms.PushButtonField.CaptionFont, 9, Color.Black, true);

      var buttonAppearance = widget.ButtonAppearance;
      GrapeCity.Documents.Pdf.GcGraphicsExt.DrawPushButton(graph, aprect, buttonAppearance.Caption, buttonAppearance.Image, font, fontSize, fontColor, widget.BackColor,
        buttonAppearance.ImageScale, buttonAppearance.CaptionImageRelation,
        widget.Border, widget.RotationAngle);
    }
  }
}
