/*
 * Turns a TextLayout's inline runs into per-code-point formats and then into a linked chain of
 * GlyphInfo records ready for shaping. AssignFormats walks the inlines and gets one shared
 * TextFormat per distinct look through FindOrCreateFormat, which calls ResolveFont. It picks
 * fallback fonts for code points or clusters the run's font cannot map, then computes metrics and
 * loads font tables once per distinct FontTables. BuildGlyphs must run afterwards: it reads the
 * formats, codePoints, codePointFlags, scriptTags and bidiLevels arrays, rewrites some of them
 * inside clusters, and marks where new shaping and positioning runs start. MapGlyph and
 * ApplyGlyphClass turn each code point into a glyph index and tag it with GDEF class and joining
 * flags.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
#nullable disable
#pragma warning disable CS0660, CS0661, CS1591
namespace GrapeCity.Documents.Text;

/// <summary>
/// Performs text layout and glyph shaping.
/// </summary>
public partial class TextLayout
{
    /// <summary>
    /// Format flag bits compared in BuildGlyphs in horizontal text; a difference in these bits
    /// between two clusters forces a full positioning break (BreakGposContext).
    /// </summary>
    private const PermissionFlags ShapingFormatFlags = (PermissionFlags)0x2C803;
    /// <summary>
    /// Same role as ShapingFormatFlags, but used when the layout is vertical.
    /// </summary>
    private const PermissionFlags VerticalShapingFormatFlags = (PermissionFlags)0x2CE03;
    /// <summary>
    /// Format flag bits whose difference between clusters only starts a new GSUB run and a new
    /// RunStart, without breaking positioning context.
    /// </summary>
    private const PermissionFlags RenderingFormatFlags = (PermissionFlags)0x1CD001C;
    /// <summary>
    /// Bits cleared from a code point's flags before Wide is set when a run converts ASCII to full
    /// width.
    /// </summary>
    private const GrapeCity.Documents.Text.CodePointFlags FullWidthClearMask = (GrapeCity.Documents.Text.CodePointFlags)0xC00C;
    private const GrapeCity.Documents.Text.CodePointFlags SidewaysClearMask = (GrapeCity.Documents.Text.CodePointFlags)0x8;
    private const GrapeCity.Documents.Text.CodePointFlags BreakClearMask = (GrapeCity.Documents.Text.CodePointFlags)0x300;
    /// <summary>
    /// Bits replaced with Sideways on the code points inside a TextRunAsCluster span.
    /// </summary>
    private const GrapeCity.Documents.Text.CodePointFlags RotationMask = (GrapeCity.Documents.Text.CodePointFlags)0x3;
    /// <summary>
    /// GDEF class bits on a glyph, cleared by ApplyGlyphClass before the new class is set.
    /// </summary>
    private const GlyphFlags GlyphClassMask = (GlyphFlags)0xC000;
    /// <summary>
    /// General categories with a value at most this threshold count as needing a glyph, together
    /// with Co and a few Cf code points, when checking coverage and flagging missing glyphs.
    /// </summary>
    private const GeneralCategory LastVisibleCategory = (GeneralCategory)22;

    #region AssignFormats

    /// <summary>
    /// Fills formats[] with one TextFormat per code point. Each formattable inline gets its shared
    /// primary format, and text runs may switch single code points or whole grapheme clusters to
    /// fallback formats when the primary font lacks them. Finally every format in FormatList gets
    /// metrics and its font tables loaded. HasMissingGlyphs ends up true when a visible code point
    /// could not be covered by any font that was tried.
    /// </summary>
    private void AssignFormats()
    {
        var inlines = this.Inlines2;
        var formats = this.formats;
        // FormatList collects every distinct format used by this layout: primary formats and
        // fallback formats both go through FindOrCreateFormat, which reuses matching entries.
        var fts = this.FormatList = new List<TextFormat>(31);
        var cps = this.codePoints;
        var charClasses = this.generalCategories;
        var bidiClasses = this.bidiClasses;
        var flags = this.codePointFlags;
        // prevFormat caches the inline's own format object and prevFormat2 caches its resolved
        // shared copy, so consecutive inlines with the same format skip the lookup.
        TextFormat prevFormat = null, prevFormat2 = null;
        var coll = this.fontCollection;
        var sysCollSpan = GrapeCity.Documents.Text.FontCollection.SystemFonts;
        var verticalTextSpan = this.isVertical;
        var verticalTextOrientationMixed = this.HasInlineObjects;

        // find2 allows fallback search in this layout's font collection, find3 in the system
        // fonts, and find4 is true for any fallback scope other than None. With scope None all
        // three stay false and only linked or EUDC fonts can supply fallbacks.
        var find2 = false;
        var find3 = false;
        var find4 = false;
        if (this.FallbackScope != GrapeCity.Documents.Text.FontFallbackScope.None)
        {
            find2 = coll != null;
            find3 = coll == null || this.FallbackScope == GrapeCity.Documents.Text.FontFallbackScope.Default;
            find4 = true;
        }

        // When ExtendLastRun is set, the last inline that has code points is found here. Its range
        // is widened by one below, so the slot just past its final code point also receives a
        // format.
        var lastCodePointRunIndex = -1;
        if (this.ExtendLastRun)
        {
            for (var i = inlines.Count - 1; i >= 0; i--)
            {
                if (inlines[i].CodePointCount > 0)
                {
                    lastCodePointRunIndex = i;
                    break;
                }
            }
        }

        this.HasMissingGlyphs = false;

        // Inlines that are not FormattableInline or have no code points leave formats[] untouched.
        for (var i = 0; i < inlines.Count; i++)
        {
            if (inlines[i] is not FormattableInline fi || fi.CodePointCount <= 0)
                continue;
            var format = fi.Format ?? DefaultFormat2;
            if (prevFormat != format)
            {
                prevFormat = format;
                prevFormat2 = FindOrCreateFormat(fts, format, verticalTextSpan, true);
            }
            // j walks the inline's code point range; despite its name jStart is the exclusive end
            // of that range, e.g. CodePointIndex 10 with CodePointCount 4 gives j = 10 and jStart
            // = 14.
            var j = fi.CodePointIndex;
            var jStart = fi.CodePointCount + j;
            if (i == lastCodePointRunIndex)
                jStart++;
            // Non-TextRun inlines, such as inline objects, get the primary format for every slot
            // with no coverage checks.
            var tr = fi as TextRun;
            if (tr == null)
            {
                while (j < jStart)
                    formats[j++] = prevFormat2;
            }
            else
            {
                var font = prevFormat2.Font;
                var hasLinkedFonts = font.HasLinkedFonts();
                var hasEudcFontLinks = font.HasEudcFontLinks();
                var allowEudcFontFallback = prevFormat2.AllowFallbackToEudcFonts;
                var transformToFullWidth = prevFormat2.TransformToFullWidth;
                var sideways = prevFormat2.SidewaysInVerticalText;
                // Fast path: with no fallback scope, no linked fonts and no usable EUDC fallback,
                // no other font can be chosen. Each code point gets the primary format and is only
                // checked so HasMissingGlyphs can be set. This loop leaves j equal to jStart, so
                // the slower loop below does nothing for this run.
                if (!find4 && !hasLinkedFonts && ((!hasEudcFontLinks && !Font.HasDefaultEudcFont)
                        || !allowEudcFontFallback))
                {
                    while (j < jStart)
                    {
                        formats[j] = prevFormat2;
                        var cp = cps[j];
                        // Code points 32 through 126 become wide forms: space maps to 12288 and
                        // every other one is shifted by 65248, so 'A' (65) becomes 65313.
                        // codePoints[] is rewritten, so later coverage checks and glyph mapping
                        // see the wide code point.
                        if (transformToFullWidth && cp is >= (int)' ' and < (int)' ' + 95)
                        {
                            cps[j] = cp = cp == ' ' ? 12288 : cp + 65248;
                            ref var fl = ref flags[j];
                            fl &= ~FullWidthClearMask;
                            fl |= GrapeCity.Documents.Text.CodePointFlags.Wide;
                        }
                        if (sideways && verticalTextSpan)
                        {
                            ref var fl = ref flags[j];
                            fl &= ~SidewaysClearMask;
                            fl |= GrapeCity.Documents.Text.CodePointFlags.Sideways;
                        }
                        // A code point counts as missing only if it is visible by the same test
                        // used for combo below; code point 8203 and invisible categories never set
                        // HasMissingGlyphs.
                        if (!font.ContainsCodePoint(cp))
                        {
                            var cc = charClasses[j];
                            if (cp != 8203)
                            {
                                if (cc <= LastVisibleCategory
                                    || cc == GeneralCategory.Co
                                    || (cc == GeneralCategory.Cf
                                        && (cp >> 8 == 6 || cp == 1807 || cp == 69821)))
                                    this.HasMissingGlyphs = true;
                            }
                        }
                        j++;
                    }
                }

                // Per-run fallback state: lastResolvedFont and lastFormat cache the most recent
                // fallback so consecutive code points from the same fallback font share one
                // format. lastStartOfClusterIndex is the start of the visible grapheme cluster
                // being built, or -1. lastFormatIsFallback tells whether that cluster currently
                // uses a fallback format.
                Font lastResolvedFont = null;
                TextFormat lastFormat = null;
                var lastStartOfClusterIndex = -1;
                var lastFormatIsFallback = false;
                while (j < jStart)
                {
                    // Boundary-neutral code points, other than those IsInvisibleBreakChar accepts,
                    // keep the primary format and take no part in cluster tracking.
                    if (bidiClasses[j] == BidiClass.BN && !IsInvisibleBreakChar(j))
                    {
                        formats[j] = prevFormat2;
                        j++;
                        continue;
                    }
                    var cp = cps[j];
                    var fl = flags[j];

                    // The soft hyphen is checked against the font as the SoftHyphenGlyph code
                    // point. Only the local cp changes, so codePoints[] still holds 173. When that
                    // glyph is non-zero the category becomes Pd, which makes it count as visible.
                    if (cp == 173)
                    {
                        cp = this.SoftHyphenGlyph;
                        if (cp != 0)
                            charClasses[j] = GeneralCategory.Pd;
                    }
                    else if (transformToFullWidth && cp is >= (int)' ' and < (int)' ' + 95)
                    {
                        if (cp == ' ')
                            cp = 12288;
                        else
                            cp += 65248;
                        cps[j] = cp;
                        fl &= ~FullWidthClearMask;
                        fl |= GrapeCity.Documents.Text.CodePointFlags.Wide;
                    }

                    var cc = charClasses[j];
                    Font deflbackFont = null;
                    float? scaleF = null;
                    if (sideways && verticalTextSpan)
                    {
                        fl &= ~SidewaysClearMask;
                        fl |= GrapeCity.Documents.Text.CodePointFlags.Sideways;
                    }
                    flags[j] = fl;

                    // combo is true for code points that need a glyph: category at most
                    // LastVisibleCategory, private use (Co), or format characters (Cf) in the
                    // block 1536 to 1791 plus 1807 and 69821. Code point 8203 is always excluded.
                    var combo = cp != 8203
                        && (cc <= LastVisibleCategory
                            || cc == GeneralCategory.Co
                            || (cc == GeneralCategory.Cf
                                && (cp >> 8 == 6 || cp == 1807 || cp == 69821)));

                    // An invisible code point ends any cluster in progress. A visible grapheme
                    // start opens a new cluster that begins on the primary format. A visible code
                    // point that does not start a grapheme continues the current cluster.
                    if (!combo)
                    {
                        lastStartOfClusterIndex = -1;
                        lastFormatIsFallback = false;
                    }
                    else if (0 != (fl & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart))
                    {
                        lastStartOfClusterIndex = j;
                        lastFormatIsFallback = false;
                    }
                    else if (lastStartOfClusterIndex >= 0)
                    {
                        // A continuing code point stays on the cluster's current font if that font
                        // maps it; otherwise a font covering the whole cluster is searched for
                        // below.
                        if (!lastFormatIsFallback)
                        {
                            if (font.ContainsCodePoint(cp))
                            {
                                formats[j++] = prevFormat2;
                                continue;
                            }
                        }
                        else if (lastResolvedFont.ContainsCodePoint(cp))
                        {
                            formats[j++] = lastFormat;
                            continue;
                        }

                        // Linked fonts are tried first with the cluster's span of code points,
                        // then the layout's collection and the system fonts, each gated by find2
                        // and find3. Uprightness is judged from the cluster's first code point.
                        if (hasLinkedFonts)
                        {
                            var link = font.FindLinkedFontForCodePoints(cps, lastStartOfClusterIndex, j,
                                verticalTextOrientationMixed);
                            if (link != null)
                            {
                                deflbackFont = link.Font;
                                scaleF = link.ScaleFactor;
                            }
                        }
                        if (deflbackFont == null)
                        {
                            var vert = verticalTextSpan && UnicodeTables.IsVerticalUpright(cps[lastStartOfClusterIndex]);
                            if (find2)
                                deflbackFont = coll.ChooseFallbackFontForCodePointRange(cps, lastStartOfClusterIndex, j, font,
                                    prevFormat2.FontBold, prevFormat2.FontItalic, vert,
                                    verticalTextOrientationMixed);
                            if (deflbackFont == null && find3)
                                deflbackFont = sysCollSpan.ChooseFallbackFontForCodePoints(cps, lastStartOfClusterIndex, j,
                                    font, prevFormat2.FontBold, prevFormat2.FontItalic, vert,
                                    verticalTextOrientationMixed);
                        }
                        // If no font covers the whole cluster, tracking stops and this code point
                        // falls through to the single code point handling below.
                        if (deflbackFont == null)
                        {
                            lastStartOfClusterIndex = -1;
                        }
                        else
                        {
                            lastResolvedFont = deflbackFont;
                            // Fallback formats copy the primary format but drop its Palette, which
                            // belongs to the primary font.
                            var fmt = new TextFormat(prevFormat2) { Font = deflbackFont, Palette = null };
                            // A linked font's ScaleFactor wins. Otherwise, when
                            // RecalcFontSizeForFallbackFonts is set, the size is scaled so both
                            // fonts' cap heights render equally tall. Example: cap 700 in a
                            // 1000-unit font against cap 1400 in a 2048-unit fallback gives
                            // 700*2048/(1400*1000) = 1.024.
                            if (scaleF != null)
                                fmt.FontSize *= scaleF.Value;
                            else if (fmt.RecalcFontSizeForFallbackFonts)
                            {
                                var capHeight = font.CapHeight;
                                var capHeight2 = deflbackFont.CapHeight;
                                // When either font reports no cap height, the horizontal ascender
                                // or the typo ascender is compared instead, depending on
                                // UseTypoMetrics.
                                if (capHeight <= 0 || capHeight2 <= 0)
                                {
                                    if (!fmt.UseTypoMetrics)
                                    {
                                        capHeight = font.HorizontalAscender;
                                        capHeight2 = deflbackFont.HorizontalAscender;
                                    }
                                    else
                                    {
                                        capHeight = font.TypoAscenderValue;
                                        capHeight2 = deflbackFont.TypoAscenderValue;
                                    }
                                }
                                fmt.FontSize *=
                                    (float)capHeight * deflbackFont.UnitsPerEm / ((float)capHeight2 * font.UnitsPerEm);
                            }
                            // The fallback format is registered without the vertical offset step,
                            // and the whole cluster from its start through j is switched to it so
                            // the cluster renders from a single font.
                            lastFormat = FindOrCreateFormat(fts, fmt, verticalTextSpan, false);
                            for (var i2 = lastStartOfClusterIndex; i2 <= j; i2++)
                                formats[i2] = lastFormat;
                            lastFormatIsFallback = true;
                            j++;
                            continue;
                        }
                    }

                    // A private-use code point the font lacks tries, in order: EUDC links on the
                    // font, the default EUDC font, linked fonts, the collection, then the system
                    // fonts. HasMissingGlyphs is set only when all of these fail.
                    if (cc == GeneralCategory.Co)
                    {
                        if (!font.ContainsCodePoint(cp))
                        {
                            if (allowEudcFontFallback)
                            {
                                if (hasEudcFontLinks)
                                {
                                    var link = font.ChooseEudcFontLink(cp, verticalTextOrientationMixed);
                                    if (link != null)
                                    {
                                        deflbackFont = link.Font;
                                        scaleF = link.ScaleFactor;
                                    }
                                }

                                if (deflbackFont == null)
                                {
                                    // The default EUDC font is accepted only if it maps this code
                                    // point, and only when it can be embedded or
                                    // verticalTextOrientationMixed is false.
                                    var eudcFont = Font.GetDefaultEudcFont();
                                    if (eudcFont != null && (eudcFont.CanEmbed
                                                             || !verticalTextOrientationMixed)
                                                         && eudcFont.ContainsCodePoint(cp))
                                    {
                                        deflbackFont = eudcFont;
                                    }
                                }
                            }

                            if (deflbackFont == null)
                            {
                                if (hasLinkedFonts)
                                {
                                    var link = font.ChooseLinkedFont(cp, verticalTextOrientationMixed);
                                    if (link != null)
                                    {
                                        deflbackFont = link.Font;
                                        scaleF = link.ScaleFactor;
                                    }
                                }
                                if (deflbackFont == null)
                                {
                                    var vert = verticalTextSpan && UnicodeTables.IsVerticalUpright(cp);
                                    if (find2)
                                        deflbackFont = coll.ChooseFallbackFont(cp, font,
                                            prevFormat2.FontBold, prevFormat2.FontItalic, vert,
                                            verticalTextOrientationMixed, allowEudcFontFallback);
                                    if (deflbackFont == null)
                                    {
                                        if (find3)
                                            deflbackFont = sysCollSpan.ChooseFallbackFont(cp,
                                                font, prevFormat2.FontBold, prevFormat2.FontItalic,
                                                vert, verticalTextOrientationMixed,
                                                allowEudcFontFallback);
                                        if (deflbackFont == null)
                                            this.HasMissingGlyphs = true;
                                    }
                                }
                            }
                        }
                    }
                    else if (combo && !font.ContainsCodePoint(cp))
                    {
                        // Other visible code points the font lacks try linked fonts, the
                        // collection, then the system fonts, always with EUDC fallback turned off.
                        if (hasLinkedFonts)
                        {
                            var link = font.ChooseLinkedFont(cp, verticalTextOrientationMixed);
                            if (link != null)
                            {
                                deflbackFont = link.Font;
                                scaleF = link.ScaleFactor;
                            }
                        }
                        if (deflbackFont == null)
                        {
                            var vert = verticalTextSpan && UnicodeTables.IsVerticalUpright(cp);
                            if (find2)
                                deflbackFont = coll.ChooseFallbackFont(cp, font, prevFormat2.FontBold,
                                    prevFormat2.FontItalic, vert, verticalTextOrientationMixed, false);
                            if (deflbackFont == null)
                            {
                                if (find3)
                                    deflbackFont = sysCollSpan.ChooseFallbackFont(cp, font,
                                        prevFormat2.FontBold, prevFormat2.FontItalic, vert,
                                        verticalTextOrientationMixed, false);
                                if (deflbackFont == null)
                                    this.HasMissingGlyphs = true;
                            }
                        }
                    }

                    // A code point that needed no fallback or found none keeps the primary format;
                    // the next continuing code point then re-checks the primary font.
                    if (deflbackFont == null)
                    {
                        formats[j] = prevFormat2;
                    }
                    else
                    {
                        // A new fallback format is built only when the fallback font changed since
                        // the last one. Otherwise lastFormat is reused, which keeps FormatList
                        // small across a run of fallback code points.
                        if (lastResolvedFont != deflbackFont)
                        {
                            lastResolvedFont = deflbackFont;
                            var fmt = new TextFormat(prevFormat2) { Font = deflbackFont, Palette = null };
                            if (scaleF != null)
                                fmt.FontSize *= scaleF.Value;
                            else if (fmt.RecalcFontSizeForFallbackFonts)
                            {
                                var capHeight = font.CapHeight;
                                var capHeight2 = deflbackFont.CapHeight;
                                if (capHeight <= 0 || capHeight2 <= 0)
                                {
                                    if (!fmt.UseTypoMetrics)
                                    {
                                        capHeight = font.HorizontalAscender;
                                        capHeight2 = deflbackFont.HorizontalAscender;
                                    }
                                    else
                                    {
                                        capHeight = font.TypoAscenderValue;
                                        capHeight2 = deflbackFont.TypoAscenderValue;
                                    }
                                }
                                fmt.FontSize *=
                                    (float)capHeight * deflbackFont.UnitsPerEm / ((float)capHeight2 * font.UnitsPerEm);
                            }
                            lastFormat = FindOrCreateFormat(fts, fmt, verticalTextSpan, false);
                        }
                        formats[j] = lastFormat;
                        lastFormatIsFallback = true;
                    }
                    j++;
                }

                // TextRunAsCluster makes the visible part of the run act as one unbreakable span.
                // The first loop skips leading code points until it finds a grapheme start that is
                // not whitespace, not a bidi format control and not one of the listed bidi
                // classes.
                if (prevFormat2.TextRunAsCluster)
                {
                    // jStart here may include the extra slot added for an extended last run.
                    j = fi.CodePointIndex;
                    for (; j < jStart; j++)
                    {
                        var fl = flags[j];
                        if ((fl & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) != 0
                            && (fl & GrapeCity.Documents.Text.CodePointFlags.Whitespace) == 0
                            && !UnicodeTables.IsBidiFormatControl(cps[j]))
                        {
                            switch (bidiClasses[j])
                            {
                                case BidiClass.BN:
                                case BidiClass.LRE:
                                case BidiClass.LRO:
                                case BidiClass.PDF:
                                case BidiClass.RLE:
                                case BidiClass.RLO:
                                    continue;
                            }

                            break;
                        }
                    }

                    // Trims trailing code points from the end of the span while they are
                    // grapheme-start whitespace, bidi format controls, or carry one of the listed
                    // bidi classes.
                    while (j < jStart)
                    {
                        var j2 = jStart - 1;
                        var fl = flags[j2];
                        if (((fl & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) == 0
                                || ((fl & GrapeCity.Documents.Text.CodePointFlags.Whitespace) == 0
                                    && !UnicodeTables.IsBidiFormatControl(cps[j2])))
                            && bidiClasses[j2] is not (BidiClass.BN or BidiClass.LRE or BidiClass.LRO
                                or BidiClass.PDF or BidiClass.RLE or BidiClass.RLO))
                            break;
                        jStart = j2;
                    }

                    // At least two code points must remain. The first loses its break bits and
                    // gains Sideways. Every later one gets Sideways in place of its rotation bits,
                    // and all but the last lose their break bits. So only the last code point
                    // keeps its break bits and the span is not split inside.
                    if (j < jStart - 1)
                    {
                        var t = GrapeCity.Documents.Text.CodePointFlags.Sideways;
                        flags[j] = (flags[j] & ~BreakClearMask) | GrapeCity.Documents.Text.CodePointFlags.None | t;

                        for (j++; j < jStart; j++)
                        {
                            var f = flags[j];
                            if (j + 1 < jStart)
                                f = (f & ~BreakClearMask) | GrapeCity.Documents.Text.CodePointFlags.None;

                            f = (f & ~RotationMask) | t;
                            flags[j] = f;
                        }
                    }
                }
            }
        }

        // Metrics are computed for every format, but font tables are loaded only once per distinct
        // FontTables. fcs holds the tables already loaded; the linear search is cheap for the
        // small number of formats in a layout.
        var fcs = new List<FontTables>(30);
        for (var i = 0; i < fts.Count; i++)
        {
            var fmt = fts[i];
            ComputeMetrics(fmt);
            var tables = fmt.TextFontTables;
            var fcsCount = fcs.Count;
            var found = false;
            for (var j = 0; j < fcsCount; j++)
            {
                if (fcs[j] == tables)
                {
                    found = true;
                    break;
                }
            }

            if (found)
                continue;
            // Shaping needs the GDEF, GSUB, GPOS, BASE and JSTF tables on top of metrics, kerning
            // and outlines. Vertical layouts also need vmtx for vertical advances. With shaping
            // suppressed only the basic tables are loaded.
            if (!this.suppressShaping)
            {
                if (!verticalTextSpan)
                {
                    tables.LoadTables(new[]
                    {
                        TableTag.hmtx, TableTag.kern, TableTag.BASE, TableTag.GDEF,
                        TableTag.glyf, TableTag.GPOS, TableTag.GSUB, TableTag.JSTF
                    });
                }
                else
                {
                    tables.LoadTables(new[]
                    {
                        TableTag.hmtx, TableTag.vmtx, TableTag.kern, TableTag.BASE, TableTag.GDEF,
                        TableTag.glyf, TableTag.GPOS, TableTag.GSUB, TableTag.JSTF
                    });
                }
            }
            else
            {
                if (!verticalTextSpan)
                    tables.LoadTables(new[] { TableTag.hmtx, TableTag.kern, TableTag.glyf });
                else
                    tables.LoadTables(new[] { TableTag.hmtx, TableTag.vmtx, TableTag.kern, TableTag.glyf });
            }
            fcs.Add(tables);
        }
    }

    #endregion
    #region FindOrCreateFormat

    /// <summary>
    /// Returns the shared format in coll that matches sf for its resolved font and orientation, or
    /// adds a copy of sf that carries the resolved font and new cmap-only FontTables. Throws when
    /// the font size is not positive, no font resolves, or the font lacks a cmap.
    /// applyVerticalOffset is true only for primary formats and turns the subscript or superscript
    /// flag into a pixel offset.
    /// </summary>
    private TextFormat FindOrCreateFormat(
        List<TextFormat> coll,
        TextFormat sf,
        bool verticalTextSpan,
        bool applyVerticalOffset)
    {
        if (sf.FontSize <= 0)
            ErrorThrower.ThrowError11();
        // An explicit Font on the format wins; otherwise the name and style are resolved through
        // the layout's collections.
        var font = sf.Font ?? this.ResolveFont(sf);
        if (font == null)
            ErrorThrower.ThrowError25();
        // sf itself is modified here: its TextFontTables is cleared before matching and copying.
        sf.TextFontTables = null;
        // Searches newest first, so a format added moments ago, such as the previous run's, is
        // found quickly.
        for (var i = coll.Count - 1; i >= 0; i--)
        {
            var sf2 = coll[i];
            if (sf2.MatchesFormat(sf, font, verticalTextSpan))
                return sf2;
        }

        // The stored format is a copy, so later changes to the caller's format object do not
        // change formats already assigned.
        var sf3 = new TextFormat(sf);
        sf3.Font = font;
        sf3.TextFontTables = sf.TextFontTables ?? font.CreateFontTables(new[] { TableTag.cmap });
        var sf4 = sf3;
        if (sf4.TextFontTables.CmapData == null)
            ErrorThrower.ThrowErrorText02("cmap");
        coll.Add(sf4);
        if (applyVerticalOffset)
        {
            // Pixels per font unit: FontSize * FontScale / UnitsPerEm, multiplied by Dpi/72 when
            // the size is in points. Example: 12 pt, scale 1, 2048 units, 96 dpi gives 0.0078125.
            // A subscript offset of 154 units then stores Tracking = -1.203.
            var fontSize = sf4.FontSize * this.FontScale / font.UnitsPerEm;
            if (!sf4.FontSizeInGraphicUnits)
                fontSize *= this.Dpi / 72;
            // The offset uses the full font size, because this runs before ComputeMetrics shrinks
            // FontSize for sub- and superscript.
            switch (sf4.FormatFlags & PermissionFlags.VerticalPositionMask)
            {
                case PermissionFlags.Subscript:
                    sf4.Tracking = -fontSize * font.SubscriptYOffset;
                    break;
                case PermissionFlags.Superscript:
                    sf4.Tracking = fontSize * font.SuperscriptYOffset;
                    break;
                // With both position bits set, the format is treated as neither subscript nor
                // superscript and the bits are cleared.
                case PermissionFlags.VerticalPositionMask:
                    sf4.FormatFlags &= ~PermissionFlags.VerticalPositionMask;
                    break;
            }
        }
        return sf4;
    }

    #endregion
    #region ResolveFont

    /// <summary>
    /// Picks the font for a format that has no explicit Font. With an empty name the default
    /// format's font or font name is used, and if that is empty too, the collection's default font.
    /// A named family is looked up in the layout's collection and then the system fonts, and falls
    /// back to the collection's default font.
    /// </summary>
    private Font ResolveFont(TextFormat format)
    {
        Font font;
        var name = format.FontName;
        var fc = this.fontCollection;
        if (string.IsNullOrEmpty(name))
        {
            var defaultFormat = this.DefaultFormat2;
            if (defaultFormat.Font != null)
                return defaultFormat.Font;
            name = defaultFormat.FontName;
            if (string.IsNullOrEmpty(name))
                return fc == null ? GrapeCity.Documents.Text.FontCollection.SystemFonts.DefaultFont : fc.DefaultFont;
        }
        if (fc != null)
        {
            font = fc.FindFamilyName(name, format.FontBold, format.FontItalic);
            if (font == null)
            {
                var sysColl = this.HasTabs ? null : GrapeCity.Documents.Text.FontCollection.SystemFonts;
                if (sysColl != null)
                    font = sysColl.FindFamilyName(name, format.FontBold, format.FontItalic);
                if (font == null)
                    font = fc.DefaultFont;
            }
        }
        else
        {
            // Without a collection of its own, the layout resolves from the system fonts and uses
            // their default when the family is absent.
            font = GrapeCity.Documents.Text.FontCollection.SystemFonts.FindFamilyName(
                name, format.FontBold, format.FontItalic) ?? GrapeCity.Documents.Text.FontCollection.SystemFonts.DefaultFont;
        }
        return font;
    }

    #endregion
    #region ComputeMetrics

    /// <summary>
    /// Sets per-format scale values. layoutScale is pixels per font unit at the nominal size and
    /// SizeBase keeps the nominal size. For subscript and superscript, FontSize and baseFontSize
    /// are shrunk by the font's script size. Example: 12 pt with SubscriptYSize 650 in a 1000-unit
    /// font becomes 7.8.
    /// </summary>
    private void ComputeMetrics(TextFormat format)
    {
        var font = format.Font;
        // Same pixels-per-unit formula as in FindOrCreateFormat.
        var fontSize = format.FontSize * this.FontScale / font.UnitsPerEm;
        if (!format.FontSizeInGraphicUnits)
            fontSize *= this.Dpi / 72;
        format.layoutScale = fontSize;
        // SizeBase is taken before the sub- or superscript reduction changes FontSize in place.
        format.SizeBase = format.FontSize;
        // Only a single position bit matches a case; no bits, or both bits, leave the size
        // unscaled.
        var z = format.FormatFlags & PermissionFlags.VerticalPositionMask;
        switch (z)
        {
            case PermissionFlags.Subscript:
            {
                var fontSizeInGraphicUnits = (float)font.SubscriptYSize / font.UnitsPerEm;
                format.FontSize *= fontSizeInGraphicUnits;
                fontSize *= fontSizeInGraphicUnits;
                break;
            }
            case PermissionFlags.Superscript:
            {
                var fontSizeInGraphicUnits = (float)font.SuperscriptYSize / font.UnitsPerEm;
                format.FontSize *= fontSizeInGraphicUnits;
                fontSize *= fontSizeInGraphicUnits;
                break;
            }
        }
        format.baseFontSize = fontSize;
    }

    #endregion
    #region BuildGlyphs

    /// <summary>
    /// Builds one GlyphInfo per code point into glyphs[], indexed by code point, linked through
    /// PrevGlyph and NextGlyph. Soft hyphens after the first position, and variation selectors the
    /// font's cmap accepts, attach to the previous glyph instead. Those slots hold the previous
    /// GlyphInfo, so glyphCount counts GlyphInfo objects rather than code points. A flag is set
    /// wherever GSUB shaping, GPOS positioning or a visual run must restart.
    /// </summary>
    private void BuildGlyphs()
    {
        var fmts = this.formats;
        var cps = this.codePoints;
        var scriptTags = this.scriptTags;
        var bidiLevels = this.bidiLevels;
        var flags = this.codePointFlags;
        // Create the first glyph
        var cp = cps[0];
        // Tabs, inline objects, hidden whitespace and soft hyphens are not shaped: they get no
        // LangSys table and no character mapping through MapGlyph.
        var cpFlags = flags[0];
        var isInlineObjOrHiddenWSOrSshyOrTab =
            0 != (cpFlags & (GrapeCity.Documents.Text.CodePointFlags.Tabulation
                    | GrapeCity.Documents.Text.CodePointFlags.InlineObject
                    | GrapeCity.Documents.Text.CodePointFlags.HiddenWhitespace))
            || cp == 173;
        var currFmt = fmts[0];
        var currScriptTag = scriptTags[0];
        OpenTypeTags.LangSysRecord currShapingRC = null;
        if (!isInlineObjOrHiddenWSOrSshyOrTab)
            currShapingRC = FindLangSysTable(currFmt, currScriptTag);
        // The first glyph always starts every kind of run.
        var currGi = new GlyphInfo
        {
            CodePointIndex = 0,
            BidiLevel = bidiLevels[0],
            Flags = GlyphFlags.ClusterStart | GlyphFlags.RunStart | GlyphFlags.GsubRunStart |
                GlyphFlags.GposRunStart | GlyphFlags.BreakGposContext,
            Typeface = currShapingRC,
        };
        // Tabs, hidden whitespace and a leading soft hyphen show the space glyph with NoAdvance;
        // tabs are also marked IsTab.
        if (0 != (cpFlags & (GrapeCity.Documents.Text.CodePointFlags.Tabulation
                | GrapeCity.Documents.Text.CodePointFlags.HiddenWhitespace)) || cp == 173)
        {
            currGi.GlyphIndex = currFmt.TextFontTables.MapChar(' ');
            currGi.Flags |= GlyphFlags.NoAdvance;
            if (0 != (cpFlags & GrapeCity.Documents.Text.CodePointFlags.Tabulation))
                currGi.Flags |= GlyphFlags.IsTab;
        }
        var BidiLevel = currGi.BidiLevel;

        // GDEF glyph classes of the current font. gdefBase and gdefIsMark carry MapGlyph's joining
        // state from one code point to the next.
        var gdefGca = currFmt.TextFontTables.GdefData?.GlyphClasses;
        GlyphInfo gdefBase = null;
        var gdefIsMark = false;
        if (!isInlineObjOrHiddenWSOrSshyOrTab)
        {
            MapGlyph(gdefGca, currGi, currFmt.TextFontTables, cp, ref gdefBase, ref gdefIsMark);
        }

        // A code point with MustBreak but without CanBreak forces a full break before the next
        // grapheme.
        var prevIsMustBreak = (cpFlags
            & (GrapeCity.Documents.Text.CodePointFlags.CanBreak | GrapeCity.Documents.Text.CodePointFlags.MustBreak))
            == GrapeCity.Documents.Text.CodePointFlags.MustBreak;
        // A glyph counts as sideways only when Sideways is set without UprightIfTransformed, and
        // as full width when its width bits equal Wide. A change in either between glyphs starts a
        // new run.
        var newGlVarsSideways =
            (cpFlags & (GrapeCity.Documents.Text.CodePointFlags.Sideways | GrapeCity.Documents.Text.CodePointFlags.UprightIfTransformed))
            == GrapeCity.Documents.Text.CodePointFlags.Sideways;
        var newGlVarsFullWidth = (cpFlags & GrapeCity.Documents.Text.CodePointFlags.NeutralWidth)
            == GrapeCity.Documents.Text.CodePointFlags.Wide;

        // Vertical layouts compare a different set of format bits when deciding on a positioning
        // break.
        var standardSuperfeatures = isVertical ? VerticalShapingFormatFlags : ShapingFormatFlags;

        this.glyphs[0] = currGi;
        this.glyphCount = 1;

        // Create the rest glyphs
        for (var i = 1; i < this.codePointCount; i++)
        {
            cp = cps[i];
            // A soft hyphen after the first position merges into the previous glyph and takes its
            // bidi level and script tag, so it never starts a run.
            if (cp == 173)
            {
                ++currGi.ExtraCodePointCount;
                this.glyphs[i] = currGi;
                bidiLevels[i] = BidiLevel;
                scriptTags[i] = currScriptTag;
                continue;
            }
            // A variation selector merges only into a glyph that has no extra code points yet, and
            // only when the cmap has a record for it. The record may replace the base glyph, and a
            // zero mapped glyph keeps the original. Selectors that are not accepted become hidden
            // whitespace and get their own no-advance glyph.
            if (UnicodeTables.IsVariationSelector(cp))
            {
                if (currGi.ExtraCodePointCount == 0)
                {
                    var caRules = currFmt.TextFontTables.CmapData.VariationTable;
                    if (caRules != null)
                    {
                        var ligCP = cps[i - 1];
                        var ligFeatures = caRules.FindSelector(cp);
                        if (ligFeatures != null)
                        {
                            currGi.ExtraCodePointCount = 1;
                            if (!ligFeatures.ContainsCode(ligCP))
                            {
                                ushort ligGlyph = ligFeatures.GetMappedGlyph(ligCP);
                                if (ligGlyph != 0)
                                    currGi.GlyphIndex = ligGlyph;
                            }
                            this.glyphs[i] = currGi;
                            fmts[i] = currFmt;
                            bidiLevels[i] = BidiLevel;
                            scriptTags[i] = currScriptTag;
                            continue;
                        }
                    }
                }
                flags[i] |= GrapeCity.Documents.Text.CodePointFlags.HiddenWhitespace;
                cp = 0xffff;
            }

            cpFlags = flags[i];

            var prevIsInlineObjOrHiddenWSOrSshyOrTab = isInlineObjOrHiddenWSOrSshyOrTab;
            isInlineObjOrHiddenWSOrSshyOrTab =
                0 != (cpFlags & (GrapeCity.Documents.Text.CodePointFlags.Tabulation
                        | GrapeCity.Documents.Text.CodePointFlags.InlineObject
                        | GrapeCity.Documents.Text.CodePointFlags.HiddenWhitespace));

            var gsubRunStart = false;
            var gposRunStart = false;
            var breakGposContext = false;
            var runStart = false;

            // Moving into or out of an unshaped code point breaks every run and reloads the
            // format; the LangSys and GDEF data are only reloaded for a shaped code point.
            if (prevIsInlineObjOrHiddenWSOrSshyOrTab || isInlineObjOrHiddenWSOrSshyOrTab)
            {
                gsubRunStart = true;
                gposRunStart = true;
                breakGposContext = true;
                runStart = true;
                currFmt = fmts[i];
                currShapingRC = null;
                if (!isInlineObjOrHiddenWSOrSshyOrTab)
                {
                    gdefGca = currFmt.TextFontTables.GdefData?.GlyphClasses;
                    currScriptTag = scriptTags[i];
                    currShapingRC = FindLangSysTable(currFmt, currScriptTag);
                }
            }
            else if (0 == (cpFlags & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart))
            {
                // Code points inside a grapheme are forced onto the cluster's format, bidi level
                // and script tag, so a cluster never spans two runs.
                fmts[i] = currFmt;
                bidiLevels[i] = BidiLevel;
                scriptTags[i] = currScriptTag;
            }
            else
            {
                // oldSPOO is the format assigned to this new grapheme by AssignFormats; it is
                // compared with the format of the run in progress.
                var oldSPOO = fmts[i];
                var oldScriptTag = scriptTags[i];
                var oldClusAndThisGrCluSameScriptTag = currFmt == oldSPOO;
                // A new LangSys table is needed only when the script, font or language changed;
                // otherwise the current one is kept.
                if (!oldClusAndThisGrCluSameScriptTag || currScriptTag != oldScriptTag)
                {
                    var shapingRC = currShapingRC;
                    if (currScriptTag != oldScriptTag || currFmt.Font != oldSPOO.Font ||
                        currFmt.Language != oldSPOO.Language)
                    {
                        shapingRC = FindLangSysTable(oldSPOO, oldScriptTag);
                    }
                    if (!oldClusAndThisGrCluSameScriptTag)
                    {
                        // Font, shaping flags, size, size units, transverse offset, tracking or
                        // width factor changes break positioning context. Colour, brush (ignored
                        // when Hollow), pen, palette, tag or line gap changes only start a new
                        // GSUB run and a new RunStart.
                        if (currFmt.Font != oldSPOO.Font ||
                            (currFmt.FormatFlags & standardSuperfeatures) != (oldSPOO.FormatFlags & standardSuperfeatures) ||
                            currFmt.FontSize != oldSPOO.FontSize ||
                            currFmt.FontSizeInGraphicUnits != oldSPOO.FontSizeInGraphicUnits ||
                            currFmt.TransverseOffset != oldSPOO.TransverseOffset ||
                            currFmt.Tracking != oldSPOO.Tracking ||
                            currFmt.CharWidthFactor != oldSPOO.CharWidthFactor)
                        {
                            breakGposContext = true;
                        }
                        else if ((currFmt.FormatFlags & RenderingFormatFlags) != (oldSPOO.FormatFlags & RenderingFormatFlags) ||
                            currFmt.ForeColor != oldSPOO.ForeColor ||
                            ((!Brush.AreEquivalent(currFmt.FillBrush, oldSPOO.FillBrush) && !currFmt.Hollow) ||
                                (!Pen.AreEquivalent(currFmt.StrokePen, oldSPOO.StrokePen) ||
                                    currFmt.BackColor != oldSPOO.BackColor ||
                                    currFmt.Palette != oldSPOO.Palette ||
                                    !currFmt.GcTagEquals(oldSPOO.GcTag) || !currFmt.LineGapEquals(oldSPOO.LineGap) ||
                                    !currFmt.TagEquals(oldSPOO.Tag))))
                        {
                            gsubRunStart = true;
                            runStart = true;
                        }
                    }
                    // A positioning break restarts every run. Otherwise only a LangSys change
                    // restarts GSUB, and a change in font features restarts both GSUB and GPOS.
                    if (breakGposContext)
                    {
                        currShapingRC = shapingRC;
                        gsubRunStart = true;
                        gposRunStart = true;
                        runStart = true;
                    }
                    else
                    {
                        if (currShapingRC != shapingRC)
                        {
                            currShapingRC = shapingRC;
                            gsubRunStart = true;
                        }
                        if (!FontFeature.FeaturesEqual(currFmt.FontFeatures, oldSPOO.FontFeatures))
                        {
                            gsubRunStart = true;
                            gposRunStart = true;
                        }
                    }
                    // From this grapheme on, the run continues with the new format, its GDEF
                    // classes and its script tag.
                    currFmt = oldSPOO;
                    gdefGca = oldSPOO.TextFontTables.GdefData?.GlyphClasses;
                    currScriptTag = oldScriptTag;
                }
                // The previous grapheme demanded a break, so every run restarts here.
                if (prevIsMustBreak)
                {
                    gsubRunStart = true;
                    gposRunStart = true;
                    breakGposContext = true;
                    runStart = true;
                }
            }

            // bidiLevels[i] is read after the in-cluster overwrite, so only grapheme starts can
            // change the level.
            var currGi2 = new GlyphInfo { CodePointIndex = i, BidiLevel = bidiLevels[i], Flags = GlyphFlags.ClusterStart };
            if (0 != (cpFlags & (GrapeCity.Documents.Text.CodePointFlags.Tabulation
                    | GrapeCity.Documents.Text.CodePointFlags.HiddenWhitespace)))
            {
                currGi2.GlyphIndex = currFmt.TextFontTables.MapChar(' ');
                currGi2.Flags |= GlyphFlags.NoAdvance;
                if (0 != (cpFlags & GrapeCity.Documents.Text.CodePointFlags.Tabulation))
                    currGi2.Flags |= GlyphFlags.IsTab;
            }

            prevIsMustBreak = (cpFlags
                    & (GrapeCity.Documents.Text.CodePointFlags.CanBreak | GrapeCity.Documents.Text.CodePointFlags.MustBreak))
                == GrapeCity.Documents.Text.CodePointFlags.MustBreak;
            var newGlVarIsSideways = (cpFlags
                    & (GrapeCity.Documents.Text.CodePointFlags.Sideways | GrapeCity.Documents.Text.CodePointFlags.UprightIfTransformed))
                == GrapeCity.Documents.Text.CodePointFlags.Sideways;
            if (newGlVarsSideways != newGlVarIsSideways)
            {
                newGlVarsSideways = newGlVarIsSideways;
                gsubRunStart = true;
            }
            var newGlVarIsFullWidth = (cpFlags & GrapeCity.Documents.Text.CodePointFlags.NeutralWidth)
                == GrapeCity.Documents.Text.CodePointFlags.Wide;
            if (newGlVarsFullWidth != newGlVarIsFullWidth)
            {
                newGlVarsFullWidth = newGlVarIsFullWidth;
                gsubRunStart = true;
                gposRunStart = true;
                breakGposContext = true;
                runStart = true;
            }
            // A change in bidi level restarts every run, so each run has a single direction.
            if (BidiLevel != currGi2.BidiLevel)
            {
                BidiLevel = currGi2.BidiLevel;
                gsubRunStart = true;
                gposRunStart = true;
                breakGposContext = true;
                runStart = true;
            }

            if (!isInlineObjOrHiddenWSOrSshyOrTab)
            {
                // For a mark glyph not at a GSUB run start, LigatureHead points to the nearest
                // preceding non-mark glyph: the previous glyph's head when that glyph is a mark,
                // otherwise the previous glyph itself.
                if (MapGlyph(gdefGca, currGi2, currFmt.TextFontTables, cp, ref gdefBase, ref gdefIsMark)
                    && !gsubRunStart)
                {
                    currGi2.LigatureHead = currGi.MarkClass ? currGi.LigatureHead : currGi;
                }
            }

            // Only GSUB run starts carry the LangSys table, which is the same for the whole GSUB
            // run.
            if (gsubRunStart)
            {
                currGi2.Flags |= GlyphFlags.GsubRunStart;
                currGi2.Typeface = currShapingRC;
            }
            if (gposRunStart) currGi2.Flags |= GlyphFlags.GposRunStart;
            if (breakGposContext) currGi2.Flags |= GlyphFlags.BreakGposContext;
            if (runStart) currGi2.Flags |= GlyphFlags.RunStart;

            this.glyphs[i] = currGi2;
            currGi.NextGlyph = currGi2;
            currGi2.PrevGlyph = currGi;
            currGi = currGi2;

            this.glyphCount++;
        }
    }

    #endregion
    #region MapGlyph

    /// <summary>
    /// Maps one code point to a glyph index and sets its direction-dependent flags, returning true
    /// when GDEF classes it as a mark. For right-to-left levels the code point is first replaced by
    /// its mirrored bracket if it has one. lastBaseGi and lastBaseGiIsMarkBase carry joining state
    /// from glyph to glyph; left-to-right glyphs always reset it.
    /// </summary>
    private static bool MapGlyph(
        StrokeCap[] gca,
        GlyphInfo gi,
        FontTables ft,
        int cp,
        ref GlyphInfo lastBaseGi,
        ref bool lastBaseGiIsMarkBase)
    {
        GlyphInfo newLastBaseGi = null;
        var newMarkBase = false;
        // An odd bidi level is right to left.
        if (0 != (gi.BidiLevel & 1))
        {
            var cp2 = UnicodeTables.GetMirroredBracket(cp);
            if (cp2 != 0)
                cp = cp2;
            // Inside right-to-left text, L, EN and AN code points get NoKerning and are not part
            // of the joining logic.
            switch (UnicodeTables.GetBidiClass(cp))
            {
                case BidiClass.AN:
                case BidiClass.EN:
                case BidiClass.L:
                    gi.Flags |= GlyphFlags.NoKerning;
                    break;
                default:
                    // Joining types C, D and R set XL on the last tracked base glyph. D and R also
                    // set XR on this glyph when the previous state allows it. D and L become the
                    // new tracked base. T passes the state through unchanged. U and any other type
                    // reset it.
                    switch (UnicodeTables.GetJoiningType(cp))
                    {
                        case JoiningType.U:
                            break;
                        case JoiningType.C: // Join Causing
                            if (lastBaseGi != null)
                                lastBaseGi.Flags |= GlyphFlags.XL;
                            newMarkBase = true;
                            break;
                        case JoiningType.D: // Dual Joining
                            if (lastBaseGi != null)
                                lastBaseGi.Flags |= GlyphFlags.XL;
                            if (lastBaseGiIsMarkBase)
                                gi.Flags |= GlyphFlags.XR;
                            newLastBaseGi = gi;
                            newMarkBase = true;
                            break;
                        case JoiningType.L: // Left Joining
                            newLastBaseGi = gi;
                            newMarkBase = true;
                            break;
                        case JoiningType.R: // Right Joining
                            if (lastBaseGi != null)
                                lastBaseGi.Flags |= GlyphFlags.XL;
                            if (lastBaseGiIsMarkBase)
                                gi.Flags |= GlyphFlags.XR;
                            break;
                        case JoiningType.T: // Transparent
                            newLastBaseGi = lastBaseGi;
                            newMarkBase = lastBaseGiIsMarkBase;
                            break;
                    }
                    break;
            }
        }
        else
        {
            // In left-to-right levels, code points with bidi class 0 or R get NoKerning, and
            // joining state is cleared.
            var bidiClass = UnicodeTables.GetBidiClass(cp);
            if (bidiClass == 0 || bidiClass == BidiClass.R)
                gi.Flags |= GlyphFlags.NoKerning;
        }
        lastBaseGi = newLastBaseGi;
        lastBaseGiIsMarkBase = newMarkBase;

        ushort gIndex;
        // Bidi format controls show the space glyph with no advance.
        if (!UnicodeTables.IsBidiFormatControl(cp))
        {
            gIndex = ft.MapChar(cp);
        }
        else
        {
            gi.Flags |= GlyphFlags.NoAdvance;
            gIndex = ft.MapChar(' ');
        }
        gi.GlyphIndex = gIndex;

        // The glyph index must be set before classing, because the GDEF lookup is indexed by it.
        return ApplyGlyphClass(gca, gi);
    }

    #endregion
    #region ApplyGlyphClass

    /// <summary>
    /// Sets the glyph's GDEF class from caT, indexed by glyph index, so the array must cover every
    /// glyph index the font maps. With no class array the flags stay as they were.
    /// </summary>
    private static bool ApplyGlyphClass(StrokeCap[] caT, GlyphInfo glyph)
    {
        if (caT != null)
        {
            // Old class bits are cleared first, so a glyph whose class is none of the three ends
            // up with no class.
            glyph.Flags &= ~GlyphClassMask;
            switch (caT[glyph.GlyphIndex])
            {
                case StrokeCap.Base:
                    glyph.Flags |= GlyphFlags.BaseClass;
                    break;
                case StrokeCap.Ligature:
                    glyph.Flags |= GlyphFlags.LigatureClass;
                    break;
                case StrokeCap.Mark:
                    glyph.Flags |= GlyphFlags.MarkClass;
                    // Only marks return true; BuildGlyphs uses this to link a mark to its ligature
                    // head.
                    return true;
            }
        }
        return false;
    }

    #endregion
}
