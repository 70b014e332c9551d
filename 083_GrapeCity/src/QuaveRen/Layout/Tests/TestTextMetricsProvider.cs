/*
 * Fakes text measurement for layout tests by giving every character the same width and height,
 * scaled from a reference font size to the font being measured. MeasureString turns the content
 * into word spans with GetSpans and packs them into lines with Split against the bound on the flow
 * axis. It then keeps lines while their summed height fits the cross bound. SelectFont rescales
 * the character box in place relative to the previous font size, so the box-to-size ratio given to
 * the constructor carries through every call.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Text;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Layout.Tests
{
  using FontStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.FontStyle;
  using TextMetrics = GrapeCity.QuaveRen.Rendering.Text.TextMetrics;

  /// <summary>
  /// Simple text metrics provider for testing layout.
  /// </summary>
  internal class TestTextMetricsProvider : ITextMetricsProvider
  {
    private float _charWidth;
    private float _charHeight;
    private float _fontSize;

    /// <summary>
    /// charWidth and charHeight are the box of one character at fontSize; every later font is
    /// scaled from this ratio.
    /// </summary>
    public TestTextMetricsProvider(float charWidth, float charHeight, float fontSize)
    {
      _charWidth = charWidth;
      _charHeight = charHeight;
      _fontSize = fontSize;
    }

    /// <summary>
    /// Adjusts the dimensions of the dummy measured characters to be closer to the actual font size. 
    /// </summary>
    private void SelectFont(IFontInfo font)
    {
      // Example: built with 5, 10 and size 10, a 12-point font gives factor 1.2, so a character
      // becomes 6 wide and 12 high.
      float relativeFactor = font.Size / _fontSize;
      _charWidth *= relativeFactor;
      _charHeight *= relativeFactor;
      _fontSize = font.Size;
    }

    /// <summary>
    /// The style is dropped; only the string format, here null, and the bounds reach the main
    /// overload.
    /// </summary>
    public TextMetrics MeasureString(IFontInfo font, string contentText, IStyle style, float boundWidth, float boundHeight)
    {
      return MeasureString(font, contentText, (ITextLayoutSettings)null, null, boundWidth, boundHeight);
    }

    public TextMetrics MeasureString(IFontInfo font, string contentText, IStyle style, StringFormat stringFormat, float boundWidth, float boundHeight)
    {
      return MeasureString(font, contentText, (ITextLayoutSettings)null, stringFormat, boundWidth, boundHeight);
    }

    public TextMetrics MeasureString(IFontInfo font, string contentText, ITextLayoutSettings style, StringFormat stringFormat, float boundWidth, float boundHeight)
    {
      // Null or empty text measures as zero by zero with no lines or characters, and it returns
      // before SelectFont, so the stored scale is left unchanged.
      if (string.IsNullOrEmpty(contentText))
      {
        boundWidth = 0;
        boundHeight = 0;
        return new TextMetrics(boundWidth, boundHeight, 0, 0);
      }

        
      SelectFont(font);
      // Vertical text flows along the height, so lines are broken against boundHeight and stacked
      // across boundWidth.
      bool vertical = stringFormat != null && stringFormat.FormatFlags.HasFlag(StringFormatFlags.DirectionVertical);

      Span[] spans = GetSpans(contentText).ToArray();
      Span[] lines = Split(spans, vertical ? boundHeight : boundWidth).ToArray();

      float bh = vertical ? boundWidth : boundHeight;
      int charsFit = 0;
      float h = 0;
      float w = 0;
      // Lines are kept in order until one would push the total past the cross bound, and a bound
      // of zero or less means no limit. Example at 6 by 12 per character, width 20 and no height
      // bound: "ab cd\nef" gives lines "ab cd" (30 wide, break 1) and "ef", so h is 24, w is 30
      // and charsFit is 5+1+2 = 8.
      Span[] res = lines.TakeWhile(x =>
      {
        float xHeight = x.Height;
        float xWidth = x.Width;
        if (bh > 0 && h + xHeight > bh)
          return false;
        h += xHeight;
        w = Math.Max(w, xWidth);
        charsFit += x.Text.Length + x.LineBreakLength;
        return true;
      }).ToArray();

      int linesFit = res.Length;

      // The width returned is always the incoming boundWidth; only the height reflects the text.
      boundHeight = vertical ? w : h;

      return new TextMetrics(boundWidth, boundHeight, linesFit, charsFit);
    }


    #region ITextMetricsProvider

    public IFontInfo CreateFontDescriptor(string familyName, float size,
                                          FontStyle style, FontWeight weight, FontDecoration decoration)
    {
      return new FontDescriptor(null, familyName, size, style, weight, decoration);
    }

    public IFontInfo CreateFontDescriptor(string familyName, float size)
    {
      return new FontDescriptor(null, familyName, size);
    }

    public IFontInfo CreateFontDescriptor(string familyName, float size, string style, string weight, string decoration)
    {
      return new FontDescriptor(null, familyName, size, style, weight, decoration);
    }
    #endregion


    /// <summary>
    /// A span ending in a line break is joined to the current line even if it overflows, and it
    /// closes that line. Any other span that would overflow starts a new line, unless the line is
    /// still empty; then it forms a line of its own, so a word wider than width still advances.
    /// Joining drops the break flag, so it is rebuilt from the break span.
    /// </summary>
    private static IEnumerable<Span> Split(IEnumerable<Span> spans, float width)
    {
      Span current = new Span();

      foreach (var span in spans)
      {
        if (span.LineBreak)
        {
          current += span;
          yield return new Span(current.Text, true, span.LineBreakLength, current.Size);
          current = new Span();
          continue;
        }

        if (current.Width + span.Width > width)
        {
          if (string.IsNullOrEmpty(current.Text))
          {
            current += span;
            yield return current;
            current = new Span();
          }
          else
          {
            yield return current;
            current = span;
          }
        }
        else
        {
          current += span;
          continue;
        }
      }

      if (!current.IsEmpty)
        yield return current;
    }

    private struct Span
    {
      public readonly string Text; // + whitespaces
      public readonly SizeF Size;
      public readonly bool LineBreak;
      public readonly int LineBreakLength;

      public float Width => Size.Width;
      public float Height => Size.Height;

      public bool IsEmpty => string.IsNullOrEmpty(Text);

      public Span(string s, bool lineBreak, int lineBreakLength, SizeF size)
      {
        Text = s ?? "";
        LineBreak = lineBreak;
        LineBreakLength = lineBreakLength;
        Size = size;
      }

      public Span(string s, SizeF size) : this(s, false, 0, size)
      {
      }

      /// <summary>
      /// Joining concatenates the text, sums the widths and keeps the taller height; the result
      /// never carries a line break.
      /// </summary>
      public static Span operator +(Span a, Span b)
      {
        return new Span(a.Text + b.Text, new SizeF(a.Width + b.Width, Math.Max(a.Height, b.Height)));
      }
    }

    private SizeF MeasureSpan(string s)
    {
      return new SizeF(_charWidth * (s ?? "").Length, _charHeight);
    }

    private Span NewSpan(string s)
    {
      return new Span(s, MeasureSpan(s));
    }

    private Span NewSpan(string s, bool lineBreak, int lineBreakLength)
    {
      return new Span(s, lineBreak, lineBreakLength, MeasureSpan(s));
    }


    /// <summary>
    /// Each word keeps the whitespace that follows it, while leading whitespace forms its own span.
    /// A span ending at a line break carries the break length, not the break characters, so two
    /// breaks in a row give a break span with empty text.
    /// </summary>
    private IEnumerable<Span> GetSpans(string content)
    {
      string current = "";
      int i = 0;

      while (i < content.Length)
      {
        char c = content[i];
        if (c == '\n')
        {
          yield return NewSpan(current, true, 1);
          current = "";
          i++;
          continue;
        }

        // A lone carriage return is a break of length 1; a carriage return before a line feed
        // is a single break of length 2.
        if (c == '\r')
        {
          int breakLength = (i + 1 < content.Length && content[i + 1] == '\n') ? 2 : 1;
          yield return NewSpan(current, true, breakLength);
          current = "";
          i += breakLength;
          continue;
        }

        if (char.IsWhiteSpace(c))
        {
          current += c;
          i++;

          while (i < content.Length)
          {
            c = content[i];
            // Line breaks end the whitespace run even though IsWhiteSpace accepts them, so they
            // still produce break spans.
            if (!char.IsWhiteSpace(c) || c == '\r' || c == '\n')
            {
              // Steps back so the shared increment below lands on the first non-whitespace
              // or line break character.
              i--;
              break;
            }
            current += c;
            i++;
          }
          yield return NewSpan(current);
          current = "";
          i++;
          continue;
        }

        current += c;
        i++;
      }

      // Trailing text with no final break becomes a plain span.
      if (!string.IsNullOrEmpty(current))
        yield return NewSpan(current);
    }
  }
}
