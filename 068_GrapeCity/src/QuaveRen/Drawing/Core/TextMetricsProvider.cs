/*
 * Measures text by laying it out in twips, then counting how many lines and characters fit the
 * given bounds, with separate fit rules for vertical and horizontal flow. MeasureString
 * neutralizes a copy of the format, builds the layout, takes one metrics path and then releases
 * the layout. Line spacing and baseline come from the first resolved font's design units and are
 * cached per font. Generic family keywords are mapped to concrete family names depending on the
 * operating system.
 */
namespace GrapeCity.QuaveRen.Drawing.Core
{
    using System.Collections.Concurrent;
    using System.Linq;
    using GrapeCity.Documents.Text;
    using GrapeCity.QuaveRen.Core.Drawing.Gc.Internals;
    using Extensibility.Rendering.Components;

    /// <summary>
    /// Positioned text measurement
    /// </summary>
    public sealed class TextMetricsProvider : ITextMetricsProvider
    {
        /// <summary>
        /// Evaluated once when the type is initialized. It selects which set of generic-name
        /// mappings GetFontFamily applies.
        /// </summary>
        private static readonly bool IsWindows = System.Environment.OSVersion.Platform == System.PlatformID.Win32NT;
        private const int TwipsPerPoint = 20;
        private const int TwipsPerInch = 1440;
        private readonly IFontsFactory _fontsFactory;
        private readonly TextLayoutEngine _textLayoutEngine;
        /// <summary>
        /// Keyed by FontInfo equality. Under contention, GetOrAdd may compute a value more than
        /// once but keeps only one.
        /// </summary>
        private readonly ConcurrentDictionary<FontInfo, FontMetrics> _metrics = new ConcurrentDictionary<FontInfo, FontMetrics>();

        /// <summary>
        /// Creates an instance of <see cref="TextMetricsProvider"/> using the specified fonts factory.
        /// </summary>
        /// <param name="fontsFactory"></param>
        /// <param name="fontStyleEmulation"></param>
        public TextMetricsProvider(IFontsFactory fontsFactory, bool fontStyleEmulation = true)
        {
            _fontsFactory = fontsFactory;
            // The layout resolution is 1440 units per inch, so every position and size the layout
            // reports is in twips, the same unit as the bounds it is compared with.
            _textLayoutEngine = new TextLayoutEngine(TwipsPerInch, fontsFactory,
                fontStyleEmulation, false);
        }

        /// <inheritdoc/>
        public TextMetrics MeasureString(FontInfo font, string contentText, StringFormatEx format, float boundWidth, float boundHeight)
        {
            // A null format falls back to the generic typographic format with trailing spaces
            // measured, so trailing blanks add width.
            if (format == null)
            {
                format = StringFormatEx.GetGenericTypographic;
                format.MeasureTrailingSpaces = true;
            }

            // Unbounded limits let every line pass the fit tests, and the reported width becomes
            // the full content width.
            if (format.NoClip)
            {
                boundWidth = boundHeight = float.MaxValue;
            }

            // Works on a copy, so the caller's format is left unchanged.
            var fmt = ToMeasurementFormat(format);
            var tl = _textLayoutEngine.BuildTextLayout(font, fmt, contentText, new System.Drawing.SizeF(boundWidth, boundHeight));
            tl.PerformLayout(true);

            var metrics = format.IsVertical
                ? GetMetricsVer(tl, contentText, boundWidth)
                : GetMetricsHor(tl, contentText, boundWidth, boundHeight);

            // The layout is released only after the metrics are read, because both metric paths
            // read its lines.
            _textLayoutEngine.Release(tl);

            return metrics;
        }


        /// <summary>
        /// Calculate vertical text border size
        /// </summary>
        /// <param name="tl"></param>
        /// <param name="contentText"></param>
        /// <param name="boundWidth"></param>
        /// <returns></returns>
        private static TextMetrics GetMetricsVer(TextLayout tl, string contentText, float boundWidth)
        {
            // In vertical text lines advance along the width, so a line fits only if it ends
            // within boundWidth.
            int fittedLinesCount = tl.Lines.TakeWhile(l => l.Position + l.Width <= boundWidth).Count();

            // When even the first line overflows, the result is all zeros with the fits flag
            // false.
            if (fittedLinesCount == 0)
            {
                return new TextMetrics(0, 0, 0, 0, false);
            }

            // Vertical lines stand side by side, so the fitted height is the tallest fitted line,
            // not a sum.
            float fittedHeight = tl.Lines.Take(fittedLinesCount).Max(t => t.Height);

            int fittedChars = GetFittedChars(tl, contentText, fittedLinesCount);

            // Width is the content width capped at boundWidth. The fits flag describes the whole
            // text, not only the fitted lines.
            return new TextMetrics(
                System.Math.Min(boundWidth, tl.ContentWidth),
                fittedHeight,
                fittedLinesCount,
                fittedChars,
                tl.ContentWidthFitsInBounds && tl.ContentHeightFitsInBounds);
        }

        /// <summary>
        /// Calculate horizontal text border size
        /// </summary>
        /// <param name="tl"></param>
        /// <param name="contentText"></param>
        /// <param name="boundWidth"></param>
        /// <param name="boundHeight"></param>
        /// <returns></returns>
        private static TextMetrics GetMetricsHor(TextLayout tl, string contentText, float boundWidth, float boundHeight)
        {
            int fittedLinesCount = tl.Lines.TakeWhile(l => l.Position + l.Height <= boundHeight).Count();

            if (fittedLinesCount == 0)
            {
                return new TextMetrics(0, 0, 0, 0, false);
            }

            var lastLine = tl.Lines[fittedLinesCount - 1];

            // In the example above, this gives 300 + 300 = 600.
            float fittedHeight = lastLine.Position + lastLine.Height;

            int fittedChars = GetFittedChars(tl, contentText, fittedLinesCount);

            return new TextMetrics(
                System.Math.Min(boundWidth, tl.ContentWidth),
                fittedHeight,
                fittedLinesCount,
                fittedChars,
                tl.ContentWidthFitsInBounds && tl.ContentHeightFitsInBounds);
        }

        /// <summary>
        /// Calculate fitted characters count from fitted rows count 
        /// </summary>
        /// <param name="tl"></param>
        /// <param name="contentText"></param>
        /// <param name="fittedLinesCount"></param>
        /// <returns></returns>
        private static int GetFittedChars(TextLayout tl, string contentText, int fittedLinesCount)
        {
            // When every line fits, the whole string length counts.
            if (fittedLinesCount == tl.Lines.Count)
                return contentText.Length;

            int start = 0;
            // The first glyph of the first line that did not fit marks where the fitted text ends.
            // The layout maps its code-point index to a char position, and that end position is
            // the fitted character count.
            int end = tl.Lines[fittedLinesCount].FirstGlyph.CodePointIndex;
            tl.MapCodePointsToCharRange(ref start, ref end);
            return end;
        }

        /// <summary>
        /// Prepare format for measure string
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        private static StringFormatEx ToMeasurementFormat(StringFormatEx format)
        {
            var clone = format.Clone();

            // Near alignment and left-to-right order keep line positions from being shifted by
            // alignment or direction.
            clone.Alignment = StringAlignmentEx.Near;
            clone.LineAlignment = StringLineAlignmentEx.Near;
            clone.IsRightToLeft = false;

            // Reset the tab labels (AR5-1284)
            clone.TabStops = clone.TabStops?
                .Select(ts => new Extensibility.Rendering.Components.TabStop(ts.Position, string.Empty, ts.Type))
                .ToList();

            return clone;
        }

        /// <inheritdoc/>
        public FontMetrics GetFontMetrics(FontInfo font) => _metrics.GetOrAdd(font, f =>
            new FontMetrics(GetFontLineSpacing(f), GetFontBaseline(f)));

        /// <summary>
        /// Return font line spacing in twips
        /// </summary>
        /// <param name="font">Text font</param>
        /// <returns>Font line spacing in twips</returns>
        private int GetFontLineSpacing(FontInfo font)
        {
            // Uses the first font the factory resolves, or the default system font when it
            // resolves none. Spacing in design units is scaled to twips and rounded up: spacing
            // 2355 at 10 points with 2048 units per em gives 2355 × 200 / 2048 ≈ 229.98, so 230.
            var fonts = _fontsFactory.GetFonts(font);
            var firstFont = fonts.Count > 0 ? fonts[0] : Documents.Text.FontCollection.SystemFonts.DefaultFont;
            if (firstFont == null)
                return 0;
            return (int)System.Math.Ceiling(
                firstFont.HorizontalLineSpacing * font.Size * TwipsPerPoint / firstFont.UnitsPerEm);
        }

        /// <summary>
        /// Return font baseline in twips
        /// </summary>
        /// <param name="font">Text font</param>
        /// <returns>Font baseline in twips</returns>
        private int GetFontBaseline(FontInfo font)
        {
            var fonts = _fontsFactory.GetFonts(font);
            var firstFont = fonts.Count > 0 ? fonts[0] : Documents.Text.FontCollection.SystemFonts.DefaultFont;
            if (firstFont == null)
                return 0;
            // Same scaling as line spacing but rounded to nearest: 1800 design units at 12 points
            // with 2048 units per em gives 1800 × 240 / 2048 ≈ 210.94, so 211.
            return (int)System.Math.Round(
                (firstFont.HorizontalHeight - firstFont.MathBaseline) * font.Size * TwipsPerPoint / firstFont.UnitsPerEm);
        }

        public string GetFontFamily(string fontName)
        {
            // Keywords are matched without regard to case. Off Windows only three have a mapping,
            // and the rest fall through to the lookup below.
            if (IsWindows)
            {
                if ("monospace".Equals(fontName, System.StringComparison.InvariantCultureIgnoreCase))
                    return "Courier New";
                if ("sans-serif".Equals(fontName, System.StringComparison.InvariantCultureIgnoreCase))
                    return "Arial";
                if ("serif".Equals(fontName, System.StringComparison.InvariantCultureIgnoreCase))
                    return "Times New Roman";
                if ("cursive".Equals(fontName, System.StringComparison.InvariantCultureIgnoreCase))
                    return "Monotype Corsiva";
                if ("fantasy".Equals(fontName, System.StringComparison.InvariantCultureIgnoreCase))
                    return "Impact";
                if ("system-ui".Equals(fontName, System.StringComparison.InvariantCultureIgnoreCase))
                    return "Tahoma";
            }
            else
            {
                if ("monospace".Equals(fontName, System.StringComparison.InvariantCultureIgnoreCase))
                    return "adobe-courier";
                if ("sans-serif".Equals(fontName, System.StringComparison.InvariantCultureIgnoreCase))
                    return "adobe-helvetica";
                if ("serif".Equals(fontName, System.StringComparison.InvariantCultureIgnoreCase))
                    return "adobe-times";
            }

            // Other names are looked up first among the factory's fonts, then among system fonts;
            // the size 10 only forms the request. The first matching family name is returned, or
            // null when neither source has one.
            return _fontsFactory.GetFonts(new FontInfo(fontName, 10)).SelectByFamilyName(fontName).FirstOrDefault()?.FontFamilyName ?? Documents.Text.FontCollection.SystemFonts.SelectByFamilyName(fontName).FirstOrDefault()?.FontFamilyName;
        }
    }
}
