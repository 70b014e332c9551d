/*
 * Draws a legend label. Measure sizes the text with a typographic format (near-aligned, vertically
 * centred, ellipsis trimming) and adds a padding of one tenth of the font size in twips. Render
 * insets its bounds by the same padding and draws with the same format, so drawing matches
 * measurement.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  internal sealed class MapLegendText : IMapLegendElement
  {
    public MapLegendText(string label, IStyle fontStyle)
    {
      Label = label;
      FontStyle = fontStyle;
    }

    public string Label { get; private set; }

    public IStyle FontStyle { get; private set; }

    private static MapPadding GetPadding(IStyle style)
    {
      var fontSize = style.FontSize.ToTwips();
      // A font size of 200 twips gives a padding built from 20.
      return new MapPadding(fontSize / 10);
    }

    /// <summary>
    /// Returns a new instance on each call, and each caller disposes it.
    /// </summary>
    private static StringFormat GetStringFormat() {
      var result = new StringFormat(StringFormat.GenericTypographic) {
        Alignment = StringAlignment.Near,
        LineAlignment = StringAlignment.Center,
        Trimming = StringTrimming.EllipsisCharacter
      };
      return result;
    }

    public SizeFEx Measure(ITextMetricsProvider tm, SizeFEx constaints)
    {
      var width = 0f;
      var height = 0f;
      using (var sf = GetStringFormat())
      {
        // The width and height start at zero and MeasureString fills them through ref.
        FontStyle.MeasureString(tm, Label, sf, ref width, ref height);
      }

      // Rounding up, for example 52.3 to 53, keeps the box from being smaller than the measured
      // text.
      width = (int)System.Math.Ceiling(width);
      height = (int)System.Math.Ceiling(height);

      var padding = GetPadding(FontStyle);
      return new SizeFEx(width + padding.Width, height + padding.Height);
    }

    public void Render(IMapRenderDevice context, RectangleFEx bounds)
    { 
      IDrawingCanvas canvas = context.Canvas;
      var padding = GetPadding(FontStyle);
      // Takes off the same padding that Measure added.
      var labelBounds = new RectangleFEx(bounds.X + padding.Left, bounds.Y + padding.Top, bounds.Width - padding.Width, bounds.Height - padding.Height);
      using (var font = DrawingCanvasExtension.CreateFont(canvas, FontStyle))
      using (var brush = canvas.CreateSolidBrush(DrawingCanvasExtension.CreateColor(canvas, FontStyle.Color)))
      using (var sf = GetStringFormat())
      using (var format = canvas.CreateStringFormat(sf))
      {
        // Text that does not fit labelBounds is cut with an ellipsis by the format's trimming
        // setting.
        canvas.DrawString(Label, font, brush, labelBounds, format);
      }
    }
  }
}
