/*
 * Measures text and fonts for layout and reports every size in twips, at 20 per point and 1440 per
 * inch. MeasureString picks one of three measurers: GDI+ MeasureString in pixels off Windows, GDI+
 * MeasureString in points on Windows for plain text, and an RText-based layout loop for text with
 * tabs, spacing, justification or a GDI preference. When character wrapping is requested, the text
 * is first split by re-measuring its pieces, and the fitted count is then mapped back onto the
 * original text. Font metrics are computed once per FontInfo and cached, and the GDI+ fonts come
 * from a shared FontCache that Dispose releases.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Core.Drawing.Gdi.Internal;
using Font = System.Drawing.Font;
using FontFamily = System.Drawing.FontFamily;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
  /// <summary>
  /// The TextMetricsProvider is an GDI+ TextMetrics services singleton.
  /// </summary>
  public sealed class TextMetricsProvider : ITextMetricsProvider, IDisposable
  {
    /// <summary>
    /// Twips are the unit of every size this class takes and returns; 20 per point gives 1440 per
    /// inch.
    /// </summary>
    private const int TwipsPerPoint = 20;
    private const int TwipsPerInch = TwipsPerPoint * 72;

    private const string Gdi32DllName = "gdi32.dll";

    [DllImport(Gdi32DllName)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool DeleteObject([In] IntPtr objectHandle);

    [DllImport(Gdi32DllName)]
    private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

    [DllImport(Gdi32DllName, CharSet = CharSet.Auto)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool GetTextMetrics(IntPtr hdc, out TEXTMETRICW lptm);

    /// <summary>
    /// Field order and types mirror the Win32 TEXTMETRICW layout, so GetTextMetrics can fill the
    /// struct directly; only tmMaxCharWidth is read here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct TEXTMETRICW
    {
      public int tmHeight;
      public int tmAscent;
      public int tmDescent;
      public int tmInternalLeading;
      public int tmExternalLeading;
      public int tmAveCharWidth;
      public int tmMaxCharWidth;
      public int tmWeight;
      public int tmOverhang;
      public int tmDigitizedAspectX;
      public int tmDigitizedAspectY;
      public ushort tmFirstChar;
      public ushort tmLastChar;
      public ushort tmDefaultChar;
      public ushort tmBreakChar;
      public byte tmItalic;
      public byte tmUnderlined;
      public byte tmStruckOut;
      public byte tmPitchAndFamily;
      public byte tmCharSet;
    }

    private readonly FontCache _fonts = new FontCache();
    /// <summary>
    /// Holds metrics per FontInfo; GetFontMetrics fills it lazily, and this class never removes
    /// entries.
    /// </summary>
    private readonly ConcurrentDictionary<FontInfo, FontMetrics> _metrics = new ConcurrentDictionary<FontInfo, FontMetrics>();
    internal FontCache Fonts => _fonts;

    /// <summary>
    /// Returns the width and height in twips, the lines filled, the characters fitted, and whether
    /// the fit covers all but trailing whitespace. A null format falls back to the typographic
    /// format with legacy measurement.
    /// </summary>
    public TextMetrics MeasureString(FontInfo font, string contentText, StringFormatEx stringFormat, float boundWidth, float boundHeight)
    {
      int linesFilled, charsFitted;
      if (stringFormat == null)
        stringFormat = GetCustomForMeasureString;
      var mappedFont = _fonts.GetFont(font);
      try
      {
        bool isVertical = (stringFormat.FormatFlags & StringFormatFlagsEx.DirectionVertical) != 0;
        // Negative bounds are clamped to zero; in MeasureStringInternal, a zero width or a
        // non-positive height means no limit.
        var boundSize = new SizeF(Math.Max(0, boundWidth), Math.Max(0, boundHeight));

        // The MeasureStringWithGraphics() function is faster than the rest, but it does not handle
        // tab characters correctly so we fall back on MeasureStringInternal in such case.
        // If we do not handle justification, we can still use MeasureStringInternal as our renderer will justify each line.
        var doUseGraphicsMeasurement = stringFormat.CharacterSpacing == 0 && stringFormat.LineSpacing == 0
                                         && !stringFormat.IsJustified
                                         && !contentText.Contains("\t");
        Func<string, SizeF, StringFormatEx, TextMetrics> measurer;
        // Off Windows, the Linux measurer is used whatever the content.
        if (!GraphicsCanvasFactory.IsWindows)
        {
          measurer = (s, size, format) => MeasureStringWithLinux(SafeGraphics.ReferenceGraphics, s, mappedFont, size, format);
        }
        else if (!GraphicsExtensions.PreferGdiRendering(contentText) && doUseGraphicsMeasurement)
        {
          measurer = (s, size, format) => MeasureStringWithGraphics(SafeGraphics.ReferenceGraphics, s, mappedFont, size, format);
        }
        else
        {
          measurer = (s, size, format) => MeasureStringInternal(SafeGraphics.ReferenceGraphics, s, mappedFont, size, format);
        }

        string[] charWrappedText = null; // assume no char-wrap
        var doWrap = stringFormat.WrapMode == WrapMode.CharWrap;
        if (stringFormat.ShrinkToFit && stringFormat.WrapMode == WrapMode.NoWrap)
        {
          // This sets ellipsis trimming on the format instance passed in, so the caller sees the
          // change after return, and the later measurement trims with an ellipsis instead of
          // overflowing.
          stringFormat.Trimming = StringTrimmingEx.EllipsisCharacter;
        }
        if (doWrap)
        {
          // Inner measurement uses a horizontal clone, so each piece is measured along its own
          // line; when the text runs vertically, the wrap extent comes from the height.
          var noCharWrapStringFormat = stringFormat.Clone();
          noCharWrapStringFormat.FormatFlags &= ~StringFormatFlagsEx.DirectionVertical;
          var charWrapAreaDim = isVertical ? boundSize.Height : boundSize.Width;
          // Get sizes of text lines without trying to char-wrap again
          Func<string, SizeF, int> innerMeasurer = (s, size) => measurer(s, size, noCharWrapStringFormat).CharsFitted;
          // For each line calculate text-wrapped version
          charWrappedText = TextHelper.ApplyCharWrap(contentText, innerMeasurer, charWrapAreaDim, GetFontLineSpacing(mappedFont) + TwipsPerPoint);
        }
        // Wrapped pieces are joined with CRLF so that the measurer treats each piece as an
        // explicit line.
        var metrics = measurer(doWrap ? string.Join("\r\n", charWrappedText) : contentText, boundSize, stringFormat);
        linesFilled = metrics.LinesFilled;
        charsFitted = metrics.CharsFitted;
        var size = new SizeF(metrics.Width, metrics.Height);
        // CharsFitted from the joined text counts the inserted breaks, so it is recounted against
        // the original text. Each of the first linesFilled pieces is located in the remaining
        // text, and the match plus any whitespace after it is consumed. Example: "abc def" wrapped
        // as "abc" and "def" with one line filled gives idx 0 and len 3, plus one skipped space,
        // so charsFitted is 4.
        if (doWrap)
        {
          //Update what we have measured from full text to charWrapped text
          charsFitted = 0;
          int i = 0;
          string rest = contentText;
          foreach (var line in charWrappedText)
          {
            if (i >= linesFilled)
              break;
            i++;
            if (!string.IsNullOrEmpty(line))
            {
              string item = line;
              var idx = rest.IndexOf(item, StringComparison.Ordinal);
              if (idx < 0)
              {
                // may be line has a space (or tab) at the begin (because some of previous lines has been wrapped and duplicated the space at its begin)
                item = item.TrimStart();
                idx = rest.IndexOf(item, StringComparison.Ordinal);
                if (idx < 0)
                  continue;
              }
              int len = idx + item.Length;
              rest = rest.Substring(len);
              int rest_old_length = rest.Length;
              rest = rest.TrimStart();
              // process skipped leading chars as well, so go by diff here
              charsFitted += len + (rest_old_length - rest.Length);
            }
          }
        }

        boundWidth = size.Width;
        // One twip is added to the height before it is returned.
        boundHeight = size.Height + 1;
      }
      catch (ExternalException ex)
      {
        // GDI+ failures surface as ExternalException and are rethrown as InvalidOperationException
        // with the same message and the original as the inner exception.
        throw new InvalidOperationException(ex.Message, ex);
      }

      int textLength = string.IsNullOrEmpty(contentText) ? 0 : contentText.Length;
      // When there are several lines under NoWrap without shrink-to-fit, the whole text counts as
      // fitted; otherwise the fitted count is capped at the text length.
      int charsFittedFully =
        (linesFilled <= 1 || stringFormat.WrapMode != WrapMode.NoWrap || stringFormat.ShrinkToFit)
        ? Math.Min(textLength, charsFitted)
        : textLength;

      // The last flag is true when the fitted count reaches the text length once trailing spaces,
      // tabs, CR and LF are removed; for example, "ab" followed by two spaces and CRLF trims to
      // length 2, so 2 fitted characters are enough.
      return new TextMetrics(
        boundWidth,
        boundHeight,
        linesFilled,
        charsFittedFully,
        charsFittedFully >= contentText.TrimEnd('\x20', '\t', '\n', '\r').Length
        );
    }

    /// <summary>
    /// This is the format MeasureString uses when none is given: generic typographic with
    /// LegacyMeasure added.
    /// </summary>
    private static StringFormatEx GetCustomForMeasureString
    {
      get
      {
        StringFormatEx stringFormatEx = StringFormatEx.GetGenericTypographic;
        stringFormatEx.FormatFlags |= StringFormatFlagsEx.LegacyMeasure;
        return stringFormatEx;
      }
    }

    public FontMetrics GetFontMetrics(FontInfo font)
    {
      // Results are cached per FontInfo; if several calls arrive at once for a new key,
      // ConcurrentDictionary may run the factory more than once, but only one result is stored.
      return _metrics.GetOrAdd(font, (f) =>
      {
        var gdi = _fonts.GetFont(font);
        return new FontMetrics(GetFontLineSpacing(gdi), GetFontBaseline(gdi), GetMaxCharWidth(gdi));
      });
    }

    private static int GetFontLineSpacing(Font font)
    {
      // Converts the family's line spacing from design units to twips and rounds up, as design
      // spacing times size in points times 20, divided by em height. For example, spacing 2355 and
      // em height 2048 at 10 pt give 229.98, which rounds up to 230.
      return (int)Math.Ceiling((font.FontFamily.GetLineSpacing(font.Style) * font.SizeInPoints * 20) / font.FontFamily.GetEmHeight(font.Style));
    }

    private static int GetFontBaseline(Font font)
    {
      var ff = font.FontFamily;
      var asc = ff.GetCellAscent(font.Style);

      // The baseline offset in twips is the cell ascent scaled by the size over the Regular
      // style's em height, rounded to nearest; for example, ascent 1854 and em 2048 at 10 pt give
      // 181.05, which rounds to 181.
      return (int)Math.Round(font.SizeInPoints * asc / ff.GetEmHeight(FontStyle.Regular) * 20);
    }

    /// <summary>
    /// Reads the widest glyph width in pixels from the GDI text metrics and converts it to twips at
    /// the reference DPI; for example, 14 px at 96 DPI gives 210. Returns 0 off Windows or when
    /// GetTextMetrics fails.
    /// </summary>
    private static int GetMaxCharWidth(Font font)
    {
      if (GraphicsCanvasFactory.IsWindows)
      {
        nint hdc = IntPtr.Zero;
        var hFont = IntPtr.Zero;
        var oldObject = IntPtr.Zero;
        using (var referenceGraphics = SafeGraphics.CreateReferenceGraphics())
        {
          try
          {
            float dpiX = referenceGraphics.DpiX;
            hdc = referenceGraphics.GetHdc();
            hFont = font.ToHfont();
            oldObject = SelectObject(hdc, hFont);
            if (GetTextMetrics(hdc, out var tm))
            {
              return (int)Math.Ceiling(tm.tmMaxCharWidth * TwipsPerInch / dpiX);
            }
          }
          finally
          {
            // Cleanup first restores the previously selected object, so the font handle is no
            // longer selected into the DC when it is deleted, and only then releases the device
            // context.
            if (oldObject != IntPtr.Zero)
              SelectObject(hdc, oldObject);
            if (hFont != IntPtr.Zero)
              DeleteObject(hFont);
            referenceGraphics.ReleaseHdc();
          }
        }
      }

      return 0;
    }

    /// <summary>
    /// Maps the CSS generic names monospace, sans-serif and serif, case-insensitively, to the GDI+
    /// generic families. Any other name is resolved by creating a bold italic font and reading its
    /// family name in language 0x409.
    /// </summary>
    public string GetFontFamily(string fontName)
    {
      switch (fontName)
      {
        case not null when fontName.Equals("monospace", StringComparison.InvariantCultureIgnoreCase):
          return FontFamily.GenericMonospace.Name;
        case not null when fontName.Equals("sans-serif", StringComparison.InvariantCultureIgnoreCase):
          return FontFamily.GenericSansSerif.Name;
        case not null when fontName.Equals("serif", StringComparison.InvariantCultureIgnoreCase):
          return FontFamily.GenericSerif.Name;
      }

      try
      {
        using (var font = new Font(fontName, 10f, FontStyle.Bold | FontStyle.Italic))
        {
          var actName = font.FontFamily.GetName(0x409);
          // A result of Microsoft Sans Serif counts as unresolved and yields null, unless that
          // exact name was requested; any exception while creating the font also yields null.
          if (actName == fontName || actName != "Microsoft Sans Serif")
            return actName;
        }
      }
      catch
      {
        return null;
      }

      return null;
    }

    #region Hack Methods

    /// <summary>
    /// Measures with RText layout, passing widths in inches (twips / 1440) and reading output sizes
    /// back as twips; a zero width lays out without a limit. Lines filled and characters fitted are
    /// found by re-formatting growing prefixes of the text.
    /// </summary>
    private static TextMetrics MeasureStringInternal(System.Drawing.Graphics gDummy, string text, System.Drawing.Font font, SizeF boundSize, StringFormatEx stringFormat)
    {
      using var gCache = new GraphicsCache(gDummy);
      var saveFormat = stringFormat;
      var format = gCache.StringFormat;
      TextHelper.CopyStringFormatSettings(saveFormat, format);
      TextHelper.RTextWithFix rText = TextHelper.CreateRText(text, font, Color.Black, stringFormat);

      rText.FormatText(gCache, (boundSize.Width == 0) ? float.MaxValue : (boundSize.Width / 1440f));
      IList<string> lines = rText.GetLines();
      if (lines == null || lines.Count == 0)
      {
        // nothing to do
        return new TextMetrics(0f, 0f, 0, 0, false);
      }

      int explicitLines = lines.Count;
      IList<string> filledLines = lines;

      // Trailing lines that are empty or whitespace-only are dropped from filledLines, while
      // explicitLines keeps the full count.
      if (string.IsNullOrEmpty(lines[lines.Count - 1]) || lines[lines.Count - 1] != null && string.IsNullOrEmpty(lines[lines.Count - 1].Trim()))
      { // may be additional empty line was added by RText.Trim() because last line in paragraph was completely filled
        // remove all tail empty lines
        var tmp = new List<string>(lines.Count);
        for (var i = lines.Count - 1; i >= 0; i--)
        {
          if (tmp.Count > 0 || (!string.IsNullOrEmpty(lines[i]) && !string.IsNullOrEmpty(lines[i].Trim())))
            tmp.Insert(0, lines[i]);
        }
        filledLines = tmp;
        // If the text is only whitespace and there is no height limit, the result is a zero size,
        // but all lines and characters are reported.
        if (boundSize.Height <= 0f && filledLines.Count == 0)
          return new TextMetrics(0f, 0f, explicitLines, text.Length, false);
      }

      var noWrap = (stringFormat.FormatFlags & StringFormatFlagsEx.NoWrap) != 0;

      var width = rText.m_outputSize.Width * 1440f;
      var height = rText.m_outputSize.Height * 1440f;
      // A single filled line, or a whole layout that fits the height, is returned as fully fitted;
      // the exception is non-wrapping text taller than the limit, which reports nothing fitted.
      if (filledLines.Count == 1 || (boundSize.Height > 0f && height <= boundSize.Height))
      {
        // one-line text
        if (noWrap && boundSize.Height > 0f && height > boundSize.Height)
          return new TextMetrics(0f, 0f, 0, 0, false);
        return new TextMetrics(width, height, explicitLines, text.Length, false);
      }

      // RText.FormatText can format too much and return out-region of height. so do additional formatting for paragraph-by-paragraph
      // This lead to accumulation of rounding errors, but this is acceptable.
      int linesCount = 0;
      width = height = 0f;
      var accText = string.Empty;
      int nextTextStart = 0;
      // Each pass re-formats the lines gathered so far plus one more. With wrapping, the loop
      // stops after the first pass whose height exceeds the bound and keeps that pass's size;
      // under NoWrap, it stops before that pass. nextTextStart advances by each line's length plus
      // a following CR and/or LF.
      for (int i = 0; i < lines.Count; i++)
      {
        var lastParagraphLine = lines[i] ?? string.Empty;
        accText += (i == 0 ? string.Empty : "\n") + lastParagraphLine;
        rText.Text = accText;
        rText.FormatText(gCache, (boundSize.Width == 0) ? float.MaxValue : (boundSize.Width / 1440f));
        var newWidth = rText.m_outputSize.Width * 1440f;
        var newHeight = rText.m_outputSize.Height * 1440f;
        if (noWrap && boundSize.Height > 0f && newHeight > boundSize.Height)
          break;
        width = newWidth;
        height = newHeight;
        ++linesCount;
        nextTextStart += lastParagraphLine.Length;
        if (text.Length > nextTextStart && text[nextTextStart] == '\r') nextTextStart++;
        if (text.Length > nextTextStart && text[nextTextStart] == '\n') nextTextStart++;
        if (boundSize.Height <= 0f || height <= boundSize.Height)
          continue;
        break;
      }

      // With no height limit and every filled line consumed, the original line count and the full
      // text length are reported.
      if (linesCount >= filledLines.Count && boundSize.Height <= 0)
      {
        linesCount = explicitLines;
        nextTextStart = text.Length;
      }

      // Extends the fitted count one character at a time while the prefix, up to and including the
      // next character, still formats into no more than linesCount lines.
      while (nextTextStart < text.Length)
      {
        rText.Text = text.Substring(0, nextTextStart + 1);
        rText.FormatText(gCache, (boundSize.Width == 0) ? float.MaxValue : (boundSize.Width / 1440f));
        var newLines = rText.GetLines();
        if (newLines.Length > linesCount)
          break;
        nextTextStart++;
      }
      return new TextMetrics(width, height, linesCount, nextTextStart, false);
    }

    /// <summary>
    /// Measures in pixels and converts with a twips-per-pixel factor of 1440 / DPI, which is 15 at
    /// 96 DPI, so a 1440-twip bound becomes 96 px.
    /// </summary>
    private static TextMetrics MeasureStringWithLinux(System.Drawing.Graphics graphics, string textValue, System.Drawing.Font font, SizeF layoutArea, StringFormatEx formatEx)
    {
      var originalPageUnit = graphics.PageUnit;
      var pixelsXCoeff = (float)(1440f / graphics.DpiX);
      var pixelsYCoeff = (float)(1440f / graphics.DpiY);
      graphics.PageUnit = GraphicsUnit.Pixel;
      try
      {
        var boundWidth = (layoutArea.Width / pixelsXCoeff);
        var boundHeight = (layoutArea.Height / pixelsYCoeff);
        var boundSize = new SizeF(boundWidth, boundHeight);
        using var stringFormat = formatEx.ToNative();

        int charsFitted, linesFilled;
        SizeF measureSize = graphics.MeasureString(textValue, font, boundSize, stringFormat, out charsFitted, out linesFilled);

        // When GDI+ reports no characters and no lines but a size other than the bound itself, the
        // whole text is taken as fitted on one line.
        if (charsFitted == 0 && linesFilled == 0)
        {
          if (measureSize.Height != boundSize.Height || measureSize.Width != boundSize.Width)
          {
            charsFitted = textValue.Length;
            linesFilled = 1;
          }
        }

        return new TextMetrics(
          measureSize.Width * pixelsXCoeff,
          measureSize.Height * pixelsYCoeff,
          linesFilled,
          charsFitted,
          false);
      }
      finally
      {
        // PageUnit is restored so that the graphics object keeps the unit it had before the call.
        graphics.PageUnit = originalPageUnit;
      }
    }

    /// <summary>
    /// Measures in points, dividing the twip bounds by 20 and multiplying the result back by 20.
    /// </summary>
    private static TextMetrics MeasureStringWithGraphics(System.Drawing.Graphics graphics, string textValue, System.Drawing.Font font, SizeF layoutArea, StringFormatEx formatEx)
    {
      var originalPageUnit = graphics.PageUnit;
      graphics.PageUnit = GraphicsUnit.Point;
      try
      {
        var boundWidth = (layoutArea.Width / 20);
        var boundHeight = (layoutArea.Height / 20);
        var boundSize = new SizeF(boundWidth, boundHeight);
        using var stringFormat = formatEx.ToNative();
        SizeF measureSize = graphics.MeasureString(textValue, font, boundSize, stringFormat, out int charsFitted, out int linesFilled);

        return new TextMetrics(
          measureSize.Width * 20,
          measureSize.Height * 20,
          linesFilled,
          charsFitted,
          false);
      }
      finally
      {
        graphics.PageUnit = originalPageUnit;
      }
    }

    #endregion


    /// <summary>
    /// Releases the cached GDI+ fonts; the metrics dictionary is left as it is.
    /// </summary>
    public void Dispose()
    {
      _fonts.Dispose();
    }
  }
}
