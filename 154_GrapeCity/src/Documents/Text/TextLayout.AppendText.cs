using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

#pragma warning disable 162,1591

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Performs text layout and provides access to the results of layout.
    /// </summary>
    public partial class TextLayout
    {
        public float? MaxHeight
        {
            get { return heightLimit; }
            set { heightLimit = value; }
        }

        public List<ObjectRect> ObjectRects
        {
            get { return objectRects; }
            set { objectRects = value; }
        }

        public float MarginLeft
        {
            get { return BaselineOffset; }
            set { BaselineOffset = value; }
        }

        public float MarginRight
        {
            get { return LineSpacing; }
            set { LineSpacing = value; }
        }

        public float MarginTop
        {
            get { return Leading; }
            set { Leading = value; }
        }

        public float MarginBottom
        {
            get { return Trailing; }
            set { Trailing = value; }
        }

        public float? MarginAll
        {
            get
            {
                // Gives one value only when all four margins match; otherwise null.
                if (BaselineOffset == LineSpacing && Leading == Trailing && BaselineOffset == Leading)
                    return BaselineOffset;
                else
                    return null;
            }
            set
            {
                // A null value leaves the four margins unchanged instead of clearing them.
                if (value != null)
                {
                    var m = value.Value;
                    BaselineOffset = m;
                    LineSpacing = m;
                    Leading = m;
                    Trailing = m;
                }
            }
        }

        public float? ColumnWidth
        {
            get { return MinWidth; }
            set { MinWidth = value; }
        }

        public float? RowHeight
        {
            get { return MaxWidth2; }
            set { MaxWidth2 = value; }
        }

        public WrapMode WrapMode
        {
            get { return WrapPolicy; }
            set { WrapPolicy = value; }
        }

        public bool AllowOverhangingWords
        {
            get { return HasTrimming; }
            set { HasTrimming = value; }
        }

        public TrimmingGranularity TrimmingGranularity
        {
            get { return TrimGranularity; }
            set { TrimGranularity = value; }
        }

        public int EllipsisCharCode
        {
            get { return alignOffset; }
            set { alignOffset = value; }
        }

        public int DelimiterCharCode
        {
            get { return MaxLineCount; }
            set { MaxLineCount = value; }
        }

        public int DelimiterCharCount
        {
            get { return LineLimit; }
            set { LineLimit = value; }
        }

        /// <summary>
        /// The code point that replaces soft hyphens ('\u00AD') in the input text.
        /// <para>
        /// Setting it to -1 hides all soft hyphen code points in the input text.</para>
        /// <para>Setting it to '\u00AD' (0xAD) shows them unchanged.</para>
        /// This setting doesn't affect behavior of soft hyphens: they are always
        /// preferred line break opportunities and get hidden if a break is made at that point.
        /// </summary>
        public int SoftHyphenReplacementCharCode
        {
            get { return SoftHyphenGlyph; }
            set { SoftHyphenGlyph = value; }
        }

        /// <summary>
        /// Maximum number of lines between two lines ending with a hyphen. Negative value means unlimited.
        /// </summary>
        public int LinesBetweenConsecutiveHyphens
        {
            get => OverflowIndex;
            set => OverflowIndex = value;
        }

        public bool LineGapBeforeFirstLine
        {
            get { return KeepAllWords; }
            set { KeepAllWords = value; }
        }

        public bool AddSpacingAfterLastLine
        {
            get { return HasHyphenation; }
            set { HasHyphenation = value; }
        }

        public bool FirstLineIsStartOfParagraph
        {
            get { return startsParagraph; }
            set { startsParagraph = value; }
        }

        public bool LastLineIsEndOfParagraph
        {
            get { return endsParagraph; }
            set { endsParagraph = value; }
        }

        public float ParagraphSpacing
        {
            get { return ClipHeight; }
            set { ClipHeight = value; }
        }

        public float DefaultTabStops
        {
            get { return GlyphScale; }
            // Negative values are clamped to zero.
            set { GlyphScale = Math.Max(0, value); }
        }

        public List<TabStop> TabStops
        {
            get { return tabStops; }
            set { tabStops = value; }
        }

        public float FirstLineIndent
        {
            get { return ClipWidth; }
            set { ClipWidth = value; }
        }

        public bool CanSkipFirstLineWithIndentation
        {
            get { return autoBreak; }
            set { autoBreak = value; }
        }

        public TextExtensionStrategy TextExtensionStrategy
        {
            get { return extensionStrategy; }
            set { extensionStrategy = value; }
        }

        public LineBreakingRules LineBreakingRules
        {
            get { return lineBreakingRules; }
            set { lineBreakingRules = value; }
        }

        public WordBoundaryRules WordBoundaryRules
        {
            get { return wordBoundaryRules; }
            set { wordBoundaryRules = value; }
        }

        /// <summary>
        /// Use the <see cref="LineBreakingRules"/> and <see cref="WordBoundaryRules"/> properties instead.
        /// </summary>
        [Obsolete("Use the " + nameof(LineBreakingRules) + " and " + nameof(WordBoundaryRules) + " properties instead.")]
        public bool SimplifiedWordBreak
        {
            // Setting true switches breaking and word boundaries to Simplified and moves a Default
            // extension strategy to EastAsianExcel; false goes back to Unicode and undoes that
            // move.
            get { return wordBoundaryRules == WordBoundaryRules.Simplified; }
            set
            {
                if (value)
                {
                    if (extensionStrategy == TextExtensionStrategy.Default)
                        extensionStrategy = TextExtensionStrategy.EastAsianExcel;
                    lineBreakingRules = LineBreakingRules.Simplified;
                    wordBoundaryRules = WordBoundaryRules.Simplified;
                }
                else
                {
                    if (extensionStrategy == TextExtensionStrategy.EastAsianExcel)
                        extensionStrategy = TextExtensionStrategy.Default;
                    lineBreakingRules = LineBreakingRules.Unicode;
                    wordBoundaryRules = WordBoundaryRules.Unicode;
                }
            }
        }

        /// <summary>
        /// Use the <see cref="TextExtensionStrategy"/> property instead.
        /// </summary>
        [Obsolete("Use the " + nameof(TextExtensionStrategy) + " property instead.")]
        public bool NoExcelAlignment
        {
            get { return extensionStrategy == TextExtensionStrategy.Normal; }
            set
            {
                if (value)
                {
                    extensionStrategy = TextExtensionStrategy.Normal;
                }
                else
                {
                    // Clearing the flag only changes the strategy when it is still Normal, so a
                    // strategy set some other way is kept.
                    if (extensionStrategy == TextExtensionStrategy.Normal)
                        extensionStrategy = TextExtensionStrategy.EastAsianExcel;
                }
            }
        }

        /// <summary>
        /// Use the <see cref="TextExtensionStrategy"/> property instead.
        /// </summary>
        [Obsolete("Use the " + nameof(TextExtensionStrategy) + " property instead.")]
        public bool SimplifiedAlignment
        {
            get { return extensionStrategy == TextExtensionStrategy.Excel; }
            set
            {
                if (value)
                {
                    extensionStrategy = TextExtensionStrategy.Excel;
                }
                else
                {
                    // Clearing the flag only changes the strategy when it is still Excel.
                    if (extensionStrategy == TextExtensionStrategy.Excel)
                        extensionStrategy = TextExtensionStrategy.EastAsianExcel;
                }
            }
        }

        public bool JustifyLastLine
        {
            get { return UseKinsoku; }
            set { UseKinsoku = value; }
        }

        public float JustifiedSpaceShrinking
        {
            get { return justifiedShrinkValue; }
            // Clamped to the range 0 to 1, so 1.5 is stored as 1.
            set { justifiedShrinkValue = Math.Max(0, Math.Min(1, value)); }
        }

        public float JustifiedSpaceExtension
        {
            get { return expansionLimit; }
            // Clamped to the range 0 to 10000.
            set { expansionLimit = Math.Max(0, Math.Min(10000, value)); }
        }

        public float JustifiedTextExtension
        {
            get { return compressionLimit; }
            // Clamped to the range 0 to 10000.
            set { compressionLimit = Math.Max(0, Math.Min(10000, value)); }
        }

        public float LineSpacingScaleFactor
        {
            get { return baselineFactor; }
            // Clamped to the range 0.001 to 1000, so zero or negative input cannot give zero line
            // spacing.
            set { baselineFactor = Math.Max(0.001f, Math.Min(1000, value)); }
        }

        public float? UniformLineSpacing
        {
            get { return MinHeight; }
            set { MinHeight = value; }
        }

        public float? MinimalLineSpacing
        {
            get { return MaxHeight2; }
            set { MaxHeight2 = value; }
        }

        public bool HonorLastLineSpacing
        {
            get { return NeedsScriptSegmentation; }
            set { NeedsScriptSegmentation = value; }
        }

        public bool HonorIdeographicBaseline
        {
            get { return HasAnchoredObjects; }
            set { HasAnchoredObjects = value; }
        }

        public bool HonorTrailingLineBreak
        {
            get => IsLayoutDirty;
            set => IsLayoutDirty = value;
        }

        public bool VerticalDirection
        {
            get { return isVertical; }
        }

        internal bool HasGlyphData
        {
            get { return IsFirstPass; }
        }

        public int CodePointCount
        {
            get { return codePointCount; }
        }

        public int SplitCodePointIndex
        {
            get { return ParagraphCount; }
        }

        public IReadOnlyList<InlineObject> InlineObjects
        {
            get { return inlineObjects; }
        }

        public IReadOnlyList<AnchoredObject> AnchoredObjects
        {
            get { return anchoredObjects; }
        }

        public int[] CodePoints
        {
            get { return codePoints; }
        }

        public TextFormat[] Formats
        {
            get { return formats; }
        }

        public byte[] BidiLevels
        {
            get { return bidiLevels; }
        }

        public GeneralCategory[] GeneralCategories
        {
            get { return generalCategories; }
        }

        public CodePointFlags[] CodePointFlags
        {
            get { return codePointFlags; }
        }

        public ScriptCode[] ScriptCodes
        {
            get { return scriptCodes; }
        }

        public ScriptTag[] ScriptTags
        {
            get { return scriptTags; }
        }

        public GlyphRun[] GlyphRunMap
        {
            get { return glyphRuns; }
        }

        public GlyphInfo[] ClusterMap
        {
            get { return glyphs; }
        }

        public GlyphInfo GlyphLinkedList
        {
            get
            {
                // Null when no glyphs exist; otherwise the first glyph, which starts the NextGlyph
                // chain.
                if (glyphCount <= 0)
                    return null;

                return glyphs[0];
            }
        }

        public int GlyphCount
        {
            get { return glyphCount; }
        }

        public IReadOnlyList<TextLine> Lines
        {
            get
            {
                return lines;
            }
        }

        /// <summary>
        /// Gets the bounding rectangle of the text content.
        /// </summary>
        public RectangleF ContentRectangle
        {
            get
            {
                // Height is stored in Margin.
                return new RectangleF(contentLeft, contentTop, contentWidth, Margin);
            }
        }

        /// <summary>
        /// Gets the leftmost X coordinate of the bounding rectangle of the text content.
        /// </summary>
        public float ContentX
        {
            get { return contentLeft; }
        }

        /// <summary>
        /// Gets the topmost Y coordinate of the bounding rectangle of the text content.
        /// </summary>
        public float ContentY
        {
            get { return contentTop; }
        }

        /// <summary>
        /// Gets the width of the bounding rectangle of the text content.
        /// </summary>
        public float ContentWidth
        {
            get { return contentWidth; }
        }

        /// <summary>
        /// Gets the height of the bounding rectangle of the text content.
        /// </summary>
        public float ContentHeight
        {
            get { return Margin; }
        }

        public RectangleF ContentWithWhitespaceBounds
        {
            // Bounds including trailing whitespace are stored as edges, so width and height are
            // worked out as right minus left and bottom minus top.
            get { return new RectangleF(Spacing, Tracking, Stretch - Spacing, Kerning - Tracking); }
        }

        public float ContentWidthIncludingTrailingWhitespace
        {
            get { return Stretch - Spacing; }
        }

        public float ContentHeightIncludingTrailingWhitespace
        {
            get { return Kerning - Tracking; }
        }

        /// <summary>
        /// Gets value indicating if the text layout content width fits
        /// within the bounding rectangle (0, 0, MaxWidth or InfinityF, MaxHeight or InfinityF).
        /// </summary>
        public bool ContentWidthFitsInBounds
        {
            get
            {
                // When breaking is disabled in a vertical flow, the width check cannot be answered
                // and false is returned.
                if (IsBreakingDisabled && flowDirection != FlowDirection.HorizontalTopToBottom)
                {   // we can't handle this case
                    return false;
                }
                int lineCount = lines.Count;
                // An empty layout, or one where IsTruncated is false, counts as fitting.
                if (lineCount == 0 || !IsTruncated)
                    return true;

                float w;
                // In right-to-left vertical flow, lines advance toward negative X, so the left
                // edge is checked against the right limit first and the last line spacing is then
                // added back.
                if (flowDirection == FlowDirection.VerticalRightToLeft)
                {
                    w = contentLeft;
                    if (w + contentWidth > boundsWidth - Descent + RightIndent)
                        return false;
                    // The spacing after the last line counts toward the fit check only when
                    // HonorLastLineSpacing (stored as NeedsScriptSegmentation) is set.
                    if (!NeedsScriptSegmentation)
                    {
                        TextLine lastLine = lines[lineCount - 1];
                        w += lastLine.Spacing;
                    }

                    return w + RightIndent >= Ascent;
                }
                else
                {
                    if (contentLeft + RightIndent < Ascent)
                        return false;
                    w = contentWidth + contentLeft;
                    // In left-to-right vertical flow, the trailing spacing of the last line is
                    // removed unless last line spacing is honored.
                    if (flowDirection == FlowDirection.VerticalLeftToRight && !NeedsScriptSegmentation)
                    {
                        TextLine lastLine = lines[lineCount - 1];
                        w -= lastLine.Spacing;
                    }

                    // RightIndent acts as a tolerance on both limits; the right limit is
                    // boundsWidth less Descent.
                    return w <= boundsWidth - Descent + RightIndent;
                }
            }
        }

        /// <summary>
        /// Gets value indicating if the text layout content height fits
        /// within the bounding rectangle (0, 0, MaxWidth or InfinityF, MaxHeight or InfinityF).
        /// </summary>
        public bool ContentHeightFitsInBounds
        {
            get
            {
                // When breaking is disabled in horizontal flow, the height check cannot be
                // answered and false is returned.
                if (IsBreakingDisabled && flowDirection == FlowDirection.HorizontalTopToBottom)
                {   // we can't handle this case
                    return false;
                }
                int lineCount = lines.Count;
                if (lineCount == 0 || !IsBidiResolved)
                    return true;

                if (contentTop + RightIndent < SpaceBefore)
                    return false;
                float h = Margin + contentTop;
                // Only horizontal flow stacks lines vertically, so only there does the spacing
                // after the last line affect height.
                if (flowDirection == FlowDirection.HorizontalTopToBottom && !NeedsScriptSegmentation)
                {
                    var lastLine = lines[lineCount - 1];
                    h -= lastLine.Spacing;
                }

                return h <= boundsHeight - SpaceAfter + RightIndent;
            }
        }

        /// <summary>
        /// Gets a value indicated if this text layout has been calculated since the last change.
        /// </summary>
        public bool LayoutPerformed
        {
            get { return HasSoftHyphen; }
        }

        public bool HasMissingFontCharacters
        {
            get { return HasMissingGlyphs; }
        }

        /// <summary>
        /// Builds a new layout with the same DPI and settings; laid-out results such as lines,
        /// glyphs and content bounds are not carried over.
        /// </summary>
        public TextLayout Clone(bool copyInlines = false, bool copyObjectRects = false)
        {
            var result = new TextLayout(Dpi);

            if (copyInlines)
            {
                // Inlines are deep-cloned one by one so edits to the copy's runs do not affect
                // this layout.
                var n = Inlines2.Count;
                if (n > 0)
                {
                    var resultInlines = result.Inlines;
                    resultInlines.Capacity = n;
                    for (var i = 0; i < n; i++)
                    {
                        resultInlines.Add((Inline)Inlines2[i].Clone());
                    }
                }
            }

            result.RightToLeft = baseRightToLeft;
            result.RotateSidewaysCounterclockwise = IsVertical;
            result.FlowDirection = flowDirection;
            result.ParagraphAlignment = ParagraphAlign;
            result.TextAlignment = textAlignment;

            // The default format is copied into the clone's own instance rather than shared.
            DefaultFormat2.CopyTo(result.DefaultFormat);
            // The font collection reference is shared, not copied.
            result.FontCollection = fontCollection;
            result.RestrictedFontLookup = HasTabs;
            result.FontFallbackScope = FallbackScope;
            result.UseEmbeddableFonts = HasInlineObjects;
            result.SuppressShaping = suppressShaping;
            result.UseOldScriptTags = NeedsBidi;
            result.FontScale = FontScale;
            // Fields are assigned directly here, so clamping in the property setters is skipped;
            // the values are already within range.
            result.maxWidth = maxWidth;
            result.heightLimit = heightLimit;

            // Object rects are copied one by one only on request; otherwise the clone's
            // ObjectRects stays at its default.
            if (copyObjectRects && objectRects != null)
            {
                var n = objectRects.Count;
                var resultObjectRects = new List<ObjectRect>(n);
                result.ObjectRects = resultObjectRects;
                for (var i = 0; i < n; i++)
                {
                    resultObjectRects.Add(new ObjectRect(objectRects[i]));
                }
            }

            // Each property setter writes the same field its getter reads, so the clone gets the
            // same backing values.
            result.MarginLeft = BaselineOffset;
            result.MarginRight = LineSpacing;
            result.MarginTop = Leading;
            result.MarginBottom = Trailing;
            result.MinWidth = MinWidth;
            result.MaxWidth2 = MaxWidth2;
            result.WrapMode = WrapPolicy;
            result.AllowOverhangingWords = HasTrimming;
            result.TrimmingGranularity = TrimGranularity;
            result.EllipsisCharCode = alignOffset;
            result.DelimiterCharCode = MaxLineCount;
            result.DelimiterCharCount = LineLimit;
            result.SoftHyphenReplacementCharCode = SoftHyphenGlyph;
            result.LinesBetweenConsecutiveHyphens = OverflowIndex;
            result.LineGapBeforeFirstLine = KeepAllWords;
            result.AddSpacingAfterLastLine = HasHyphenation;
            result.FirstLineIsStartOfParagraph = startsParagraph;
            result.LastLineIsEndOfParagraph = endsParagraph;
            result.ParagraphSpacing = ClipHeight;
            result.GlyphScale = GlyphScale;
            // Tab stops are copied item by item so the two layouts never share TabStop instances.
            if (tabStops != null)
            {
                var n = tabStops.Count;
                var resultTabStops = new List<TabStop>(n);
                result.TabStops = resultTabStops;
                for (var i = 0; i < n; i++)
                {
                    resultTabStops.Add(new TabStop(tabStops[i]));
                }
            }

            result.FirstLineIndent = ClipWidth;
            result.CanSkipFirstLineWithIndentation = autoBreak;
            result.TextExtensionStrategy = extensionStrategy;
            result.LineBreakingRules = lineBreakingRules;
            result.WordBoundaryRules = wordBoundaryRules;
            result.JustifyLastLine = UseKinsoku;
            result.justifiedShrinkValue = justifiedShrinkValue;
            result.expansionLimit = expansionLimit;
            result.compressionLimit = compressionLimit;
            result.OffsetX2 = OffsetX2;
            result.baselineFactor = baselineFactor;
            result.MinHeight = MinHeight;
            result.MaxHeight2 = MaxHeight2;
            result.HonorLastLineSpacing = NeedsScriptSegmentation;
            result.HonorIdeographicBaseline = HasAnchoredObjects;
            result.HonorTrailingLineBreak = IsLayoutDirty;

            return result;
        }

        /// <summary>
        /// Clears all text in this text layout.
        /// </summary>
        public void Clear()
        {
            // Removes content and layout results but keeps every layout setting.
            Inlines2.Clear();
            inlineObjects.Clear();
            anchoredObjects.Clear();
            codePointCount = 0;
            glyphCount = 0;
            // Format and span lists are dropped; they are rebuilt by the next glyph calculation.
            FormatList = null;
            SpanList = null;
            contentLeft = 0;
            contentTop = 0;
            contentWidth = 0;
            Margin = 0;
            lines.Clear();
            IsFirstPass = false;
            HasMissingGlyphs = false;
            IsBreakingDisabled = false;
            glyphsValid = false;
            // After Clear, LayoutPerformed reports false until layout runs again.
            HasSoftHyphen = false;
        }

        /// <summary>
        /// Appends a new <see cref="TextRun"/> containing the specified text.
        /// </summary>
        /// <param name="text">Text to append.</param>
        public TextRun Append(string text)
        {
            // Every Append marks glyphs stale so the next layout rebuilds them.
            var textRun = new TextRun(text);
            Inlines2.Add(textRun);
            glyphsValid = false;
            return textRun;
        }

        /// <summary>
        /// Appends a new <see cref="TextRun"/> built from range of specified code points.
        /// </summary>
        /// <param name="codePoints">Code points to append.</param>
        public TextRun Append(int[] codePoints)
        {
            if (codePoints == null)
                throw new ArgumentNullException(nameof(codePoints));
            // The whole array is used; TextRun receives the range start and count and the caller's
            // array is passed on.
            var textRun = new TextRun(codePoints, 0, codePoints.Length);
            Inlines2.Add(textRun);
            glyphsValid = false;
            return textRun;
        }

        /// <summary>
        /// Appends a new <see cref="TextRun"/> built from range of specified code points.
        /// </summary>
        /// <param name="codePoints">Code points to append.</param>
        /// <param name="startIndex">Starting index of code points range.</param>
        /// <param name="count">Count of code points to append.</param>
        public TextRun Append(int[] codePoints, int startIndex, int count)
        {
            if (codePoints == null)
                throw new ArgumentNullException(nameof(codePoints));
            var textRun = new TextRun(codePoints, startIndex, count);
            Inlines2.Add(textRun);
            glyphsValid = false;
            return textRun;
        }

        /// <summary>
        /// Appends a new <see cref="TextRun"/> containing the specified text and format.
        /// </summary>
        public TextRun Append(string text, TextFormat format)
        {
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            // The format is copied, so later changes to the caller's TextFormat do not affect the
            // appended run.
            var textRun = new TextRun(text, new TextFormat(format));
            Inlines2.Add(textRun);
            glyphsValid = false;
            return textRun;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public TextRun Append(string text, TextFormat format, IGcTag gcTag)
        {
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            // The tag is set on the copied format only; the caller's format stays unchanged.
            var textRun = new TextRun(text, new TextFormat(format) {GcTag = gcTag});
            Inlines2.Add(textRun);
            glyphsValid = false;
            return textRun;
        }

        /// <summary>
        /// Appends a new <see cref="TextRun"/> containing the specified range of code points, and format.
        /// </summary>
        public TextRun Append(int[] codePoints, TextFormat format)
        {
            if (codePoints == null)
                throw new ArgumentNullException(nameof(codePoints));
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            var textRun = new TextRun(codePoints, 0, codePoints.Length, new TextFormat(format));
            Inlines2.Add(textRun);
            glyphsValid = false;
            return textRun;
        }

        public TextRun Append(int[] codePoints, TextFormat format, IGcTag gcTag)
        {
            if (codePoints == null)
                throw new ArgumentNullException(nameof(codePoints));
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            var textRun = new TextRun(codePoints, 0, codePoints.Length, new TextFormat(format) {GcTag = gcTag});
            Inlines2.Add(textRun);
            glyphsValid = false;
            return textRun;
        }

        /// <summary>
        /// Appends a new <see cref="TextRun"/> containing the specified range of code points, and format.
        /// </summary>
        /// <param name="codePoints">Code points to append.</param>
        /// <param name="startIndex">Starting index of code points range.</param>
        /// <param name="count">Count of code points to append.</param>
        /// <param name="format">Text format of the appended text.</param>
        public TextRun Append(int[] codePoints, int startIndex, int count, TextFormat format)
        {
            if (codePoints == null)
                throw new ArgumentNullException(nameof(codePoints));
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            var textRun = new TextRun(codePoints, startIndex, count, new TextFormat(format));
            Inlines2.Add(textRun);
            glyphsValid = false;
            return textRun;
        }

        public TextRun Append(int[] codePoints, int startIndex, int count, TextFormat format, IGcTag gcTag)
        {
            if (codePoints == null)
                throw new ArgumentNullException(nameof(codePoints));
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            var textRun = new TextRun(codePoints, startIndex, count, new TextFormat(format) { GcTag = gcTag });
            Inlines2.Add(textRun);
            glyphsValid = false;
            return textRun;
        }

        public InlineObject Append(InlineObject inlineObject, bool addCopy = true)
        {
            if (inlineObject == null)
                throw new ArgumentNullException(nameof(inlineObject));
            InlineObject inlineObjCopy;
            // With addCopy false the caller's object is stored as is, and later changes to it show
            // up in this layout.
            if (addCopy)
                inlineObjCopy = new InlineObject(inlineObject);
            else
                inlineObjCopy = inlineObject;
            Inlines2.Add(inlineObjCopy);
            glyphsValid = false;
            return inlineObjCopy;
        }

        public AnchoredObject Append(AnchoredObject anchoredObject, bool addCopy = true)
        {
            if (anchoredObject == null)
                throw new ArgumentNullException(nameof(anchoredObject));
            AnchoredObject anchoredObjCopy;
            // With addCopy false the caller's anchored object is stored as is.
            if (addCopy)
                anchoredObjCopy = new AnchoredObject(anchoredObject);
            else
                anchoredObjCopy = anchoredObject;
            Inlines2.Add(anchoredObjCopy);
            glyphsValid = false;
            return anchoredObjCopy;
        }

        /// <summary>
        /// Appends a new <see cref="LineBreak"/>.
        /// </summary>
        public LineBreak AppendLine()
        {
            var lineBreak = new LineBreak();
            Inlines2.Add(lineBreak);
            glyphsValid = false;
            return lineBreak;
        }

        /// <summary>
        /// Appends a new <see cref="LineBreak"/> with specified format.
        /// </summary>
        public LineBreak AppendLine(TextFormat format)
        {
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            var lineBreak = new LineBreak(new TextFormat(format));
            Inlines2.Add(lineBreak);
            glyphsValid = false;
            return lineBreak;
        }

        /// <summary>
        /// Appends a new <see cref="TextRun"/> with specified text, followed by a <see cref="LineBreak"/>.
        /// </summary>
        public LineBreak AppendLine(string text)
        {
            // The run and the break each get their own default format.
            Inlines2.Add(new TextRun(text));
            var lineBreak = new LineBreak();
            Inlines2.Add(lineBreak);
            glyphsValid = false;
            return lineBreak;
        }

        /// <summary>
        /// Appends a new <see cref="TextRun"/> with specified text and format, followed by a <see cref="LineBreak"/> with specified format.
        /// </summary>
        public LineBreak AppendLine(string text, TextFormat format)
        {
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            // The run and the line break share one copied format, so a change to one affects the
            // other.
            var format2 = new TextFormat(format);
            Inlines2.Add(new TextRun(text, format2));
            var lineBreak = new LineBreak(format2);
            Inlines2.Add(lineBreak);
            glyphsValid = false;
            return lineBreak;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public LineBreak AppendLine(string text, TextFormat format, IGcTag gcTag)
        {
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            // The tag goes on the shared copy, so both the run and the break carry it.
            var format2 = new TextFormat(format){GcTag = gcTag};
            Inlines2.Add(new TextRun(text, format2));
            var lineBreak = new LineBreak(format2);
            Inlines2.Add(lineBreak);
            glyphsValid = false;
            return lineBreak;
        }

        /// <summary>
        /// Appends a new <see cref="TextRun"/> containing the line separator character U+2028.
        /// </summary>
        /// <remarks>
        /// A soft break finishes the current line and puts the following text on a new line
        /// but it isn't considered a paragraph break.
        /// </remarks>
        public TextRun AppendSoftBreak()
        {
            // U+2028 ends the line but not the paragraph, unlike U+2029.
            var textRun = new TextRun("\u2028");
            Inlines2.Add(textRun);
            glyphsValid = false;
            return textRun;
        }

        /// <summary>
        /// Appends a new <see cref="TextRun"/> containing the line separator character U+2028,
        /// with specified format.
        /// </summary>
        /// <remarks>
        /// A soft break finishes the current line and puts the following text on a new line
        /// but it isn't considered a paragraph break.
        /// </remarks>
        public TextRun AppendSoftBreak(TextFormat format)
        {
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            var textRun = new TextRun("\u2028", new TextFormat(format));
            Inlines2.Add(textRun);
            glyphsValid = false;
            return textRun;
        }

        /// <summary>
        /// Appends a new <see cref="TextRun"/> containing the paragraph separator character U+2029.
        /// </summary>
        /// <remarks>
        /// A paragraph break finishes the current line and puts the following text on a new line.
        /// </remarks>
        public TextRun AppendParagraphBreak()
        {
            var textRun = new TextRun("\u2029");
            Inlines2.Add(textRun);
            glyphsValid = false;
            return textRun;
        }

        /// <summary>
        /// Appends a new <see cref="TextRun"/> containing the paragraph separator character U+2029,
        /// with specified format.
        /// </summary>
        /// <remarks>
        /// A paragraph break finishes the current line and puts the following text on a new line.
        /// </remarks>
        public TextRun AppendParagraphBreak(TextFormat format)
        {
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            var textRun = new TextRun("\u2029", new TextFormat(format));
            Inlines2.Add(textRun);
            glyphsValid = false;
            return textRun;
        }

        /// <summary>
        /// Appends a new <see cref="TextRun"/> containing the page break character U+000C.
        /// </summary>
        public TextRun AppendSectionBreak()
        {
            // U+000C is added as ordinary text; how it breaks is left to the line breaking pass.
            var textRun = new TextRun("\u000C");
            Inlines2.Add(textRun);
            glyphsValid = false;
            return textRun;
        }

        /// <summary>
        /// Appends a new <see cref="TextRun"/> containing the page break character U+000C,
        /// with specified format.
        /// </summary>
        public TextRun AppendSectionBreak(TextFormat format)
        {
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            var textRun = new TextRun("\u000C", new TextFormat(format));
            Inlines2.Add(textRun);
            glyphsValid = false;
            return textRun;
        }

        public InlineObject AppendInlineObject(object obj, float width, float height)
        {
            // No format is given, so the object takes the default formatting.
            var inlineObject = new InlineObject(obj, width, height);
            Inlines2.Add(inlineObject);
            glyphsValid = false;
            return inlineObject;
        }

        public InlineObject AppendInlineObject(object obj, float width, float height, TextFormat format)
        {
            if (format == null)
                throw new ArgumentNullException(nameof(format));

            var inlineObject = new InlineObject(obj, width, height, new TextFormat(format));
            Inlines2.Add(inlineObject);
            glyphsValid = false;
            return inlineObject;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public InlineObject AppendInlineObject(object obj, float width, float height, TextFormat format, IGcTag gcTag)
        {
            if (format == null)
                throw new ArgumentNullException(nameof(format));

            var inlineObject = new InlineObject(obj, width, height, new TextFormat(format) { GcTag = gcTag });
            Inlines2.Add(inlineObject);
            glyphsValid = false;
            return inlineObject;
        }

        public AnchoredObject AppendAnchoredObject(float width, float height, bool wrapWithText)
        {
            // wrapWithText is handed to the anchored object and controls whether text flows around
            // it.
            var anchoredObject = new AnchoredObject(width, height, wrapWithText);
            Inlines2.Add(anchoredObject);
            glyphsValid = false;
            return anchoredObject;
        }

        /// <summary>
        /// Calculates glyphs for text contained in this text layout.
        /// </summary>
        public void RecalculateGlyphs()
        {
            // Resets all glyph state before rebuilding; glyphsValid is set before the pipeline
            // runs, so any Append after this call marks it stale again.
            glyphCount = 0;
            IsFontFallbackUsed = false;
            SpanList = null;

            if (glyphs != null)
            {
                var n = glyphs.Length;
                // formats is cleared using the glyphs length, so both arrays are expected to be at
                // least that long.
                Array.Clear(formats, 0, n);
                Array.Clear(glyphs, 0, n);
            }
            
            glyphsValid = true;

            switch (flowDirection)
            {
            case FlowDirection.HorizontalTopToBottom:
                this.isVertical = false;
                break;
            case FlowDirection.VerticalRightToLeft:
            case FlowDirection.VerticalLeftToRight:
                this.isVertical = true;
                break;
            }

            // ExtendLastRun is reset on every pass before code point indices are reassigned.
            ExtendLastRun = false;
            
            AssignCodePointIndices();

            // With no code points there is nothing to shape; inline and anchored objects are still
            // gathered so their lists match the current inlines.
            if (codePointCount == 0)
            {
                CollectInlineObjects(false);
                return;
            }

            // IsLayoutDirty is the backing value of HonorTrailingLineBreak and is passed to both
            // allocation and object collection.
            bool vert = IsLayoutDirty;
            AllocateCodePointArrays(vert);
            CollectInlineObjects(vert);
            
            FillGeneralCategories();
            
            ComputeCodePointFlags();
            
            // Ambiguous East Asian widths are resolved after flags are computed because the
            // resolution works on those flags.
            ResolveAmbiguousEastAsianWidths(codePointFlags, codePointCount);
            
            AssignLineBreakClasses();
            // Ambiguous line break classes must be resolved before ComputeLineBreaks reads them.
            ResolveAmbiguousLineBreakingClasses(lineBreakClasses, codePointCount);
            ComputeLineBreaks();
            
            ComputeBidiClasses();

            AssignFormats();
            // Resolving paragraphs can leave zero code points, and the bidi, script and glyph
            // steps would then have nothing to work on.
            ResolveParagraphs();
            if (codePointCount == 0)
                return;
            
            ResolveBidiSegments();
            AssignScripts();
            // When shaping is suppressed, script codes, script tags and glyph features are
            // skipped, but glyphs are still built and positioned.
            if (!suppressShaping)
            {
                AssignScriptCodes();
                ResolveAmbiguousScriptCodes(scriptCodes, codePointCount);

                ResolveScriptTags();
                
                ApplyFormatScripts();
            }
            
            BuildGlyphs();
            
            if (!suppressShaping)
            {
                ApplyGlyphFeatures();
            }
            
            PositionGlyphs();
            
            ApplyPositioning();
            
            // Walks the glyph linked list from glyphs[0]; codePointCount is nonzero at this point,
            // so glyphs is expected to be allocated with a first glyph.
            for (var g = glyphs[0]; g != null; g = g.NextGlyph)
                g.SaveAdjustments();
        }

        /// <summary>
        /// Returns InlineObject associated with character at specific code point index
        /// or null if it doesn't exist.
        /// </summary>
        public InlineObject GetInlineObjectAt(int codePointIndex)
        {
            // Binary search over inlineObjects, which must stay ordered by CodePointIndex; a
            // duplicate index returns whichever match is hit first.
            var objects = inlineObjects;
            var i = 0;
            var j = objects.Count - 1;
            while (i <= j)
            {
                // Midpoint by shift; i and j are list indices, so i + j cannot overflow.
                var x = (i + j) >> 1;
                var objIndex = objects[x].CodePointIndex;
                if (objIndex > codePointIndex)
                {
                    j = x - 1;
                }
                else if (objIndex < codePointIndex)
                {
                    i = x + 1;
                }
                else
                {
                    return objects[x];
                }
            }

            return null;
        }

        /// <summary>
        /// Maps character (UTF-16) range to equivalent code point range.
        /// </summary>
        /// <remarks>
        /// If the char range isn't directly mappable to a code point range,
        /// its end is extended until mapping is possible.
        /// </remarks>
        /// <returns>
        /// True, if the mapping is possible. If the range exceeds the range of
        /// available code points, mapping at the positive end of the range is not
        /// possible and the method returns false.
        /// </returns>
        public bool MapCharRangeToCodePoints(ref int index, ref int count)
        {
            // Negative start is clamped to zero and the overshoot is taken from count, so index -3
            // with count 5 becomes index 0 with count 2.
            var i = index;
            if (i < 0)
            {
                count += i;
                i = 0;
            }

            // An empty or fully negative range cannot be mapped; both outputs are reset to zero
            // and false is returned.
            if (count <= 0)
            {
                index = 0;
                count = 0;
                return false;
            }

            var inlines = Inlines2;
            var inlineCount = inlines.Count;
            var cpIndex = 0;
            var mapped = false;
            for (var ind = 0; ind < inlineCount; ind++)
            {
                var inline = inlines[ind];
                var charCount = inline.GetCharCount();
                var codeCount = inline.CodePointCount;
                // Inlines that end before the current char offset are skipped whole, advancing the
                // code point total by their code point count.
                if (charCount <= i)
                {
                    i -= charCount;
                    cpIndex += codeCount;
                    continue;
                }

                // MapEndIndex gives the code point offset within this inline for a char offset;
                // the range start uses it directly.
                var mapping = inline.MapEndIndex(i);
                if (!mapped)
                {
                    // After the start is mapped, i turns into the char offset of the range end,
                    // relative to the same inline.
                    i += count;
                    index = cpIndex + mapping;
                    mapped = true;

                    // If the end falls inside the same inline, it is mapped there and the loop
                    // stops; otherwise the rest of this inline is consumed and the search for the
                    // end continues.
                    if (charCount > i)
                    {
                        cpIndex += inline.MapEndIndex(i);
                        break;
                    }

                    i -= charCount;
                    cpIndex += codeCount;
                }
                else
                {
                    // The end lands in a later inline, so only the part of that inline before the
                    // end offset is added.
                    cpIndex += mapping;
                    break;
                }
            }

            // When the end runs past the last inline, cpIndex already holds the total code point
            // count, so the range is cut at the end of the text and true is still returned.
            if (mapped)
            {
                count = cpIndex - index;
                return true;
            }

            // i is >= length
            index = 0;
            count = 0;
            return false;
        }

        /// <summary>
        /// Maps code point range to equivalent character (UTF-16) range.
        /// </summary>
        /// <remarks>
        /// If the code point range isn't directly mappable to a char range,
        /// its end is extended until mapping is possible.
        /// </remarks>
        /// <returns>
        /// True, if the mapping is possible. If the range exceeds the range of
        /// available code points, mapping at the positive end of the range is not
        /// possible and the method returns false.
        /// </returns>
        public bool MapCodePointsToCharRange(ref int index, ref int count)
        {
            // Mirrors MapCharRangeToCodePoints, but walks code point counts and converts with
            // MapStartIndex to get char offsets.
            var i = index;
            if (i < 0)
            {
                count += i;
                i = 0;
            }

            if (count <= 0)
            {
                index = 0;
                count = 0;
                return false;
            }

            var inlines = Inlines2;
            var inlineCount = inlines.Count;
            var charIndex = 0;
            var mapped = false;
            for (var ind = 0; ind < inlineCount; ind++)
            {
                var inline = inlines[ind];
                var charCount = inline.GetCharCount();
                var codeCount = inline.CodePointCount;
                // Inlines ending before the current code point offset are skipped, advancing the
                // char total by their char count.
                if (codeCount <= i)
                {
                    i -= codeCount;
                    charIndex += charCount;
                    continue;
                }

                var mapping = inline.MapStartIndex(i);
                if (!mapped)
                {
                    i += count;
                    index = charIndex + mapping;
                    mapped = true;

                    // The end falls inside the same inline as the start, so it is mapped there and
                    // the loop ends.
                    if (codeCount > i)
                    {
                        charIndex += inline.MapStartIndex(i);
                        break;
                    }


                    i -= codeCount;
                    charIndex += charCount;
                }
                else
                {
                    charIndex += mapping;
                    break;
                }
            }

            // An end past the last inline is cut at the total char length, and the result is still
            // true.
            if (mapped)
            {
                count = charIndex - index;
                return true;
            }

            // i is >= length
            index = 0;
            count = 0;
            return false;
        }
    }
}
