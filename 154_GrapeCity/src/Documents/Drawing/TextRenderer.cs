using GrapeCity.Documents.Text;
using System.Diagnostics;
using System;
using System.Drawing;
using System.Drawing.Text;

namespace GrapeCity.Documents.Drawing
{
  /// <summary>
  /// Draws a TextLayout across one or more areas. BeginDraw lays the text out in the first area and
  /// draws it whole if it fits. Otherwise, and on each later ContinueDraw call, the layout is split
  /// to fit, the part that fits is drawn, and the remainder is kept for the next call. A true
  /// result means text is still left to draw.
  /// </summary>
  internal class TextRenderer
  {
    private TextLayout _textLayout;
    private TextSplitOptions _splitOptions;

    public TextRenderer(TextLayout textLayout, TextSplitOptions splitOptions)
    {
      _textLayout = textLayout;
      _splitOptions = splitOptions;
    }

    public bool BeginDraw(GcGraphics graphics, RectangleF bounds, SizeF nextAreaSize)
    {
      _textLayout.MaxWidth = bounds.Width;
      _textLayout.MaxHeight = bounds.Height;

      _textLayout.RecalculateGlyphs();

      _textLayout.PerformLayout(false);

      // Only the extent across lines is checked: width for vertical text, height for horizontal
      // text.
      if ( ( _textLayout.VerticalDirection && _textLayout.ContentWidthFitsInBounds ) ||
        ( !_textLayout.VerticalDirection && _textLayout.ContentHeightFitsInBounds ) )
      {
        graphics.DrawTextLayout(_textLayout, bounds.Location);
        return false;
      }

      return ContinueDraw(graphics, bounds.Location, nextAreaSize);
    }

    public bool ContinueDraw(GcGraphics graphics, PointF location, SizeF nextAreaSize)
    {
      _splitOptions.RestMaxWidth = nextAreaSize.Width;
      _splitOptions.RestMaxHeight = nextAreaSize.Height;
      var res = _textLayout.Split(_splitOptions, out var rest);
      switch (res)
      {
        case SplitResult.Split:
          graphics.DrawTextLayout(_textLayout, location);
          _textLayout = rest;
          return true;
        case SplitResult.FitAll:
          graphics.DrawTextLayout(_textLayout, location);
          return false;
        case SplitResult.CannotSplit:
          // Nothing is drawn here; returning true lets the caller try again in the next area.
          return true;
        default:
          Debug.Assert(false, $"Unknown SplitResult {res}");
          return false;
      }
    }

    public TextSplitOptions SplitOptions => _splitOptions;
  }
}
