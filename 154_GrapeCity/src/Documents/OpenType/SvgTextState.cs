/*
 * Builds per-element text formatting for SVG text as a chain of states: a root state comes from a
 * context and a text element, and each nested element gets a child state built from its parent's.
 * Each constructor settles opacity and font size first, then calls CreateTextFormat.
 * CreateTextFormat turns the element's font, orientation, spacing and font-variant attributes into
 * a TextFormat, and when painting is on also its fill, stroke and decorations. It reuses the
 * parent's font, colors and pen where the element sets none. States share one context, and the
 * Convert methods turn SVG lengths into user units using a 96-per-inch scale and the state's font
 * size.
 */
namespace GrapeCity.Documents.OpenType
{
    using System.Collections.Generic;

    using GrapeCity.Documents.Svg;
    using GrapeCity.Documents.Text;
    using GrapeCity.Documents.Drawing;

    /// <summary>
    /// Per-element state linked to its parent state; apart from the readonly fields, only the
    /// constructors and SetFontSize write fontSizeUnits and fontSize, which may hold a keyword unit
    /// together with an inherited raw number until AbsoluteFontSize resolves them.
    /// </summary>
    internal class SvgTextState
    {
        /// <summary>
        /// Shared context.
        /// </summary>
        private readonly ISvgElement context;

        /// <summary>
        /// The SvgTextState for the parent element.
        /// </summary>
        private readonly SvgTextState parent;

        /// <summary>
        /// The <see cref="TextFormat"/> object to use for rendering the text element.
        /// </summary>
        private readonly TextFormat format;

        /// <summary>
        /// The opacity used for rendering the text element.
        /// </summary>
        private readonly float opacity;

        /// <summary>
        /// Specifies whether to generate <see cref="TextFormat"/> items for painting texts.
        /// </summary>
        private readonly bool paint;

        /// <summary>
        /// Specifies whether text is drawn vertically.
        /// </summary>
        private readonly bool vertical;

        /// <summary>
        /// The units of the font size of the text element.
        /// </summary>
        private SvgLengthUnits fontSizeUnits;

        /// <summary>
        /// The numeric value of the font size of the text element, in user space units.
        /// </summary>
        private float fontSize;
        /// <summary>
        /// Root state: opacity starts at 1 and the font size starts from the context's LengthUnit
        /// and Height, so descendants resolve relative sizes against that. The fields
        /// CreateTextFormat reads (paint, vertical, opacity, font size) are set before it runs, and
        /// with no parent the font, fill and stroke are all computed from the element itself.
        /// </summary>
        internal SvgTextState(ISvgElement context, SvgTextElement element, bool paint, bool vertical)
        {
            this.context = context;
            this.paint = paint;
            this.vertical = vertical;
            this.opacity = 1F;
            this.fontSizeUnits = context.LengthUnit;
            this.fontSize = context.Height;
            this.format = this.CreateTextFormat(element, null);
        }

        /// <summary>
        /// Child state for a nested element: context, paint and vertical flags are shared with the
        /// parent, and opacity is cumulative, e.g. parent 0.5 times element opacity 0.8 gives 0.4.
        /// The font size has to be settled before CreateTextFormat runs, because that method reads
        /// AbsoluteFontSize.
        /// </summary>
        internal SvgTextState(SvgTextState parentState, SvgElement element)
        {
            this.context = parentState.context;
            this.paint = parentState.paint;
            this.vertical = parentState.vertical;
            this.parent = parentState;
            this.opacity = parentState.Opacity;
            if (element.Opacity.HasValue)
            {
                this.opacity *= element.Opacity.Value;
            }
            // Without its own font-size the element keeps the parent's units and raw number
            // unchanged, keyword units included, so a run of unsized elements resolves to the same
            // absolute size.
            if (element.FontSize.HasValue)
            {
                this.SetFontSize(element.FontSize.Value, parentState);
            }
            else
            {
                this.fontSizeUnits = parentState.fontSizeUnits;
                this.fontSize = parentState.fontSize;
            }
            this.format = this.CreateTextFormat(element, parentState);
        }

        internal TextFormat Format
        {
            get { return this.format; }
        }
        internal SvgTextState Parent
        {
            get { return this.parent; }
        }
        internal float Opacity
        {
            get { return this.opacity; }
        }
        /// <summary>
        /// Resolves the stored units and number through NumberFormatter.t; relative conversions in
        /// this class multiply by this value, SetFontSize using the parent's and the Convert
        /// methods using this state's.
        /// </summary>
        internal float AbsoluteFontSize
        {
            get { return NumberFormatter.t(this.fontSizeUnits, this.fontSize); }
        }

        internal SvgLengthUnits FontSizeUnits
        {
            get { return this.fontSizeUnits; }
        }
        internal float FontSize
        {
            get { return this.fontSize; }
        }
        /// <summary>
        /// Sets this state's font size from an element's font-size length, relative to the parent
        /// state. Keyword sizes and larger/smaller keep the units symbolic where possible and copy
        /// the parent's raw number; every other unit is converted into a plain Number in user
        /// units.
        /// </summary>
        private void SetFontSize(SvgLength size, SvgTextState parentState)
        {
            SvgLengthUnits units = size.Units;
            // Relies on the enum order placing the keyword sizes and Larger/Smaller at or after
            // XXSmall; units ordered before it are numeric lengths handled further down.
            if (units >= SvgLengthUnits.XXSmall)
            {
                // Keyword results keep the parent's raw number and change only the units, leaving
                // AbsoluteFontSize to resolve them later.
                this.fontSize = parentState.FontSize;
                // Larger steps the parent's keyword up by one; when no step exists (parent
                // XXLarge, a numeric size or any other unit) it falls back to a Number 1.2 times
                // the parent's absolute size, e.g. 20 becomes 24.
                if (units == SvgLengthUnits.Larger)
                {
                    SvgLengthUnits parentUnits = parentState.FontSizeUnits;
                    switch (parentUnits)
                    {
                        case SvgLengthUnits.XXSmall:
                            this.fontSizeUnits = SvgLengthUnits.XSmall;
                            break;
                        case SvgLengthUnits.XSmall:
                            this.fontSizeUnits = SvgLengthUnits.Small;
                            break;
                        case SvgLengthUnits.Small:
                            this.fontSizeUnits = SvgLengthUnits.Medium;
                            break;
                        case SvgLengthUnits.Medium:
                            this.fontSizeUnits = SvgLengthUnits.Large;
                            break;
                        case SvgLengthUnits.Large:
                            this.fontSizeUnits = SvgLengthUnits.XLarge;
                            break;
                        case SvgLengthUnits.XLarge:
                            this.fontSizeUnits = SvgLengthUnits.XXLarge;
                            break;
                        default:
                            this.fontSizeUnits = SvgLengthUnits.Number;
                            this.fontSize = parentState.AbsoluteFontSize * 1.2F;
                            break;
                    }
                    return;
                }
                // Smaller mirrors Larger: one keyword down, or the parent's absolute size divided
                // by 1.2, e.g. 24 becomes 20, when the parent is XXSmall or not a keyword from
                // XSmall up.
                if (units == SvgLengthUnits.Smaller)
                {
                    switch (parentState.FontSizeUnits)
                    {
                        case SvgLengthUnits.XXLarge:
                            this.fontSizeUnits = SvgLengthUnits.XLarge;
                            break;
                        case SvgLengthUnits.XLarge:
                            this.fontSizeUnits = SvgLengthUnits.Large;
                            break;
                        case SvgLengthUnits.Large:
                            this.fontSizeUnits = SvgLengthUnits.Medium;
                            break;
                        case SvgLengthUnits.Medium:
                            this.fontSizeUnits = SvgLengthUnits.Small;
                            break;
                        case SvgLengthUnits.Small:
                            this.fontSizeUnits = SvgLengthUnits.XSmall;
                            break;
                        case SvgLengthUnits.XSmall:
                            this.fontSizeUnits = SvgLengthUnits.XXSmall;
                            break;
                        default:
                            this.fontSizeUnits = SvgLengthUnits.Number;
                            this.fontSize = parentState.AbsoluteFontSize / 1.2F;
                            break;
                    }
                    return;
                }
                // A plain keyword such as Medium replaces the units outright, whatever keyword the
                // parent had.
                this.fontSizeUnits = units;
                return;
            }
            // Numeric lengths: relative units scale the parent's absolute size and absolute units
            // use 96 user units per inch, e.g. with a parent of 16, 150% gives 150 * 16 * 0.01 =
            // 24, 2em gives 32, 1ex gives 8, and 12pt gives 12 * 1.3333334 = 16.
            this.fontSizeUnits = SvgLengthUnits.Number;
            float value = size.Value;
            switch (units)
            {
                case SvgLengthUnits.Percentage:
                    value *= parentState.AbsoluteFontSize * 0.01F;
                    break;
                case SvgLengthUnits.Em:
                    value *= parentState.AbsoluteFontSize;
                    break;
                case SvgLengthUnits.Ex:
                    value *= parentState.AbsoluteFontSize * 0.5F;
                    break;
                case SvgLengthUnits.Centimeters:
                    value *= 37.795277F;
                    break;
                case SvgLengthUnits.Millimeters:
                    value *= 3.7795277F;
                    break;
                case SvgLengthUnits.Inches:
                    value *= 96F;
                    break;
                case SvgLengthUnits.Points:
                    value *= 1.3333334F;
                    break;
                case SvgLengthUnits.Picas:
                    value *= 16F;
                    break;
                case SvgLengthUnits.Number:
                case SvgLengthUnits.Pixels:
                    break;
                // Any other unit discards the given value and keeps the parent's raw FontSize
                // number, now read as a Number.
                default:
                    value = parentState.FontSize;
                    break;
            }
            this.fontSize = value;
        }

        /// <summary>
        /// Builds the TextFormat for an element from this state's already settled font size,
        /// opacity, paint and vertical flags. A null parentState marks the root; otherwise
        /// attributes the element leaves unset are copied from parentState.Format, so formats chain
        /// down the tree.
        /// </summary>
        private TextFormat CreateTextFormat(SvgElement element, SvgTextState parentState)
        {
            TextFormat textFormat = new TextFormat
            {
                FontSize = this.AbsoluteFontSize,
                FontSizeInGraphicUnits = true
            };
            // A new font is obtained only at the root or when the element sets a family, weight,
            // stretch or style; otherwise the parent's Font object is reused as is.
            if (parentState == null || element.FontFamily != null || element.FontWeight.HasValue || element.FontStretch.HasValue || element.FontStyle.HasValue)
            {
                textFormat.Font = NumberFormatter.x(element);
            }
            else
            {
                textFormat.Font = parentState.Format.Font;
            }
            // The sideways and upright flags are applied only for vertical text; any other
            // orientation value leaves both off.
            if (this.vertical)
            {
                SvgTextOrientation svgTextOrientation = element.ac();
                if (svgTextOrientation == SvgTextOrientation.Sideways)
                {
                    textFormat.SidewaysInVerticalText = true;
                }
                else if (svgTextOrientation == SvgTextOrientation.Upright)
                {
                    textFormat.UprightInVerticalText = true;
                }
            }
            SvgSpacing svgSpacing = element.z();
            // Spacing applies only when its units are not the zero enum value and the amount is
            // nonzero; ConvertSpacing uses this state's font size, e.g. 0.1em at size 20 gives an
            // offset of 2.
            if (svgSpacing.Units != 0 && svgSpacing.Value != 0F)
            {
                textFormat.GlyphAdvanceOffset = this.ConvertSpacing(svgSpacing);
            }
            // Collects OpenType features: font-kerning none switches kern off, and an empty list
            // leaves FontFeatures unset.
            List<FontFeature> list = new List<FontFeature>();
            if (element.q() == SvgFontKerning.None)
            {
                list.Add(new FontFeature(FeatureTag.kern, false));
            }
            SvgFontVariantAttribute variant = element.r();
            // The shared Default instance is recognised by reference and adds no features; any
            // other instance is mapped field by field.
            if (!object.ReferenceEquals(variant, SvgFontVariantAttribute.Default))
            {
                switch (variant.Caps)
                {
                    case SvgFontVariantCaps.SmallCaps:
                        list.Add(new FontFeature(FeatureTag.smcp, true));
                        break;
                    // All-small-caps needs both c2sc for capitals and smcp for lower case;
                    // all-petite-caps likewise pairs c2pc with pcap.
                    case SvgFontVariantCaps.AllSmallCaps:
                        list.Add(new FontFeature(FeatureTag.c2sc, true));
                        list.Add(new FontFeature(FeatureTag.smcp, true));
                        break;
                    case SvgFontVariantCaps.PetiteCaps:
                        list.Add(new FontFeature(FeatureTag.pcap, true));
                        break;
                    case SvgFontVariantCaps.AllPetiteCaps:
                        list.Add(new FontFeature(FeatureTag.c2pc, true));
                        list.Add(new FontFeature(FeatureTag.pcap, true));
                        break;
                    case SvgFontVariantCaps.Unicase:
                        list.Add(new FontFeature(FeatureTag.unic, true));
                        break;
                    case SvgFontVariantCaps.TitlingCaps:
                        list.Add(new FontFeature(FeatureTag.titl, true));
                        break;
                }
                // The East Asian, ligature and numeric variants are flag sets, so each set bit
                // adds its own feature and several can combine.
                SvgFontVariantEastAsian eastAsian = variant.EastAsian;
                if ((eastAsian & SvgFontVariantEastAsian.Jis78) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.jp78, true));
                }
                if ((eastAsian & SvgFontVariantEastAsian.Jis83) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.jp83, true));
                }
                if ((eastAsian & SvgFontVariantEastAsian.Jis90) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.jp90, true));
                }
                if ((eastAsian & SvgFontVariantEastAsian.Jis04) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.jp04, true));
                }
                if ((eastAsian & SvgFontVariantEastAsian.Simplified) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.smpl, true));
                }
                if ((eastAsian & SvgFontVariantEastAsian.Traditional) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.trad, true));
                }
                if ((eastAsian & SvgFontVariantEastAsian.FullWidth) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.fwid, true));
                }
                if ((eastAsian & SvgFontVariantEastAsian.ProportionalWidth) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.pwid, true));
                }
                if ((eastAsian & SvgFontVariantEastAsian.Ruby) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.ruby, true));
                }
                SvgFontVariantLigatures ligatures = variant.Ligatures;
                // No-common-ligatures turns off both liga and clig and no-contextual turns off
                // calt, while the other ligature flags turn features on.
                if ((ligatures & SvgFontVariantLigatures.NoCommonLigatures) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.liga, false));
                    list.Add(new FontFeature(FeatureTag.clig, false));
                }
                if ((ligatures & SvgFontVariantLigatures.DiscretionaryLigatures) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.dlig, true));
                }
                if ((ligatures & SvgFontVariantLigatures.HistoricalLigatures) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.hlig, true));
                }
                if ((ligatures & SvgFontVariantLigatures.NoContextual) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.calt, false));
                }
                SvgFontVariantNumeric numeric = variant.Numeric;
                if ((numeric & SvgFontVariantNumeric.LiningNums) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.lnum, true));
                }
                if ((numeric & SvgFontVariantNumeric.OldStyleNums) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.onum, true));
                }
                if ((numeric & SvgFontVariantNumeric.ProportionalNums) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.pnum, true));
                }
                if ((numeric & SvgFontVariantNumeric.TabularNums) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.tnum, true));
                }
                if ((numeric & SvgFontVariantNumeric.DiagonalFractions) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.frac, true));
                }
                if ((numeric & SvgFontVariantNumeric.StackedFractions) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.afrc, true));
                }
                if ((numeric & SvgFontVariantNumeric.Ordinal) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.ordn, true));
                }
                if ((numeric & SvgFontVariantNumeric.SlashedZero) != 0)
                {
                    list.Add(new FontFeature(FeatureTag.zero, true));
                }
                switch (variant.Position)
                {
                    case SvgFontVariantPosition.Sub:
                        list.Add(new FontFeature(FeatureTag.subs, true));
                        break;
                    case SvgFontVariantPosition.Super:
                        list.Add(new FontFeature(FeatureTag.sups, true));
                        break;
                }
            }
            if (list.Count > 0)
            {
                textFormat.FontFeatures = list.ToArray();
            }
            // Fill, stroke and decorations are resolved only when painting is on; states built
            // without painting skip all three.
            if (this.paint)
            {
                // Fill is recomputed at the root, or when the element sets its own opacity, fill
                // or fill-opacity; otherwise ForeColor and Hollow are copied from the parent's
                // format, whose alpha was built from the same opacity this state inherits.
                if (!(parentState != null && !element.Opacity.HasValue) || element.Fill != null || element.FillOpacity.HasValue)
                {
                    System.Drawing.Color? color = GetFillColor(element);
                    // No fill color means outline-only glyphs: the text is marked hollow with a
                    // transparent fore color.
                    if (!color.HasValue)
                    {
                        textFormat.ForeColor = System.Drawing.Color.Transparent;
                        textFormat.Hollow = true;
                    }
                    else
                    {
                        System.Drawing.Color value = color.Value;
                        // Alpha combines the cumulative opacity with element.an(), e.g. 0.5 on a
                        // fully opaque color gives 0.5 * 255 / 255 = 0.5, stored as (int)(127.5 +
                        // 0.5) = 128; a product of 1 or more leaves the color untouched.
                        float num = this.opacity * element.an();
                        if (num < 1F)
                        {
                            float num2 = num * (float)value.A / 255F;
                            value = System.Drawing.Color.FromArgb((int)(num2 * 255F + 0.5f), value);
                        }
                        textFormat.ForeColor = value;
                    }
                }
                else
                {
                    textFormat.ForeColor = parentState.Format.ForeColor;
                    textFormat.Hollow = parentState.Format.Hollow;
                }
                Pen pen;
                // The same root, own-opacity or stroke-attribute test decides whether the pen is
                // rebuilt; otherwise the parent's pen, which may be null, is reused.
                if (!(parentState != null && !element.Opacity.HasValue) || element.Stroke != null || element.StrokeOpacity.HasValue)
                {
                    pen = this.CreateStrokePen(element);
                }
                else
                {
                    pen = parentState.Format.StrokePen;
                }
                if (pen != null)
                {
                    textFormat.StrokePen = pen;
                    // Hollow text with a stroke takes the pen's color as ForeColor, replacing the
                    // transparent placeholder set in the fill step.
                    if (textFormat.Hollow)
                    {
                        textFormat.ForeColor = pen.Color;
                    }
                }

                // Decorations come from element.ad; a double underline is set only together with
                // an underline.
                SvgTextDecorationAttribute decoration = element.ad(out SvgElement svgElement);
                SvgTextDecorationLine lines = decoration.Lines;
                if ((lines & SvgTextDecorationLine.Underline) != 0)
                {
                    textFormat.Underline = true;
                    if (decoration.Style == SvgTextDecorationStyle.Double)
                    {
                        textFormat.DoubleUnderline = true;
                    }
                }
                if ((lines & SvgTextDecorationLine.LineThrough) != 0)
                {
                    textFormat.Strikethrough = true;
                }
            }
            // Italic and bold are applied whether or not painting is on: any nonzero font style
            // counts as italic, and bold means the Bold value or any weight ordered at or above
            // W600.
            if (element.GetFontStyle() != 0)
            {
                textFormat.FontItalic = true;
            }
            SvgFontWeight svgFontWeight = element.GetFontWeight();
            if (svgFontWeight == SvgFontWeight.Bold ||svgFontWeight >= SvgFontWeight.W600)
            {
                textFormat.FontBold = true;
            }
            return textFormat;
        }

        /// <summary>
        /// Resolves the element's fill to a color, or null when the fill is none. Context-fill and
        /// context-stroke are followed up through graphics ancestors, reading each ancestor's fill
        /// or stroke by the current paint type, until a paint that is not contextual turns up;
        /// running out of ancestors yields black.
        /// </summary>
        private static System.Drawing.Color? GetFillColor(SvgElement element)
        {
            SvgPaint svgPaint = element.al(out SvgGraphicsElement _);
            SvgPaintType paintType = svgPaint.PaintType;
            if (paintType == SvgPaintType.ContextFill || paintType == SvgPaintType.ContextStroke)
            {
                SvgGraphicsElement ancestor;
                for (ancestor = element.Parent as SvgGraphicsElement; ancestor != null; ancestor = ancestor.Parent as SvgGraphicsElement)
                {
                    // paintType is refreshed on each pass, so a context-stroke met on an ancestor
                    // switches the next step to reading that ancestor's parent's stroke.
                    if (paintType == SvgPaintType.ContextFill)
                    {
                        svgPaint = ancestor.al(out SvgGraphicsElement _);
                    }
                    else
                    {
                        svgPaint = ancestor.ao();
                    }
                    paintType = svgPaint.PaintType;
                    if (paintType != SvgPaintType.ContextFill && paintType != SvgPaintType.ContextStroke)
                    {
                        break;
                    }
                }
                if (ancestor == null)
                {
                    return new System.Drawing.Color?(System.Drawing.Color.Black);
                }
            }
            if (paintType == SvgPaintType.None)
            {
                return null;
            }
            // Paint types other than a plain color or a reference with fallback resolve to black.
            if (paintType != SvgPaintType.Color && paintType != SvgPaintType.HrefWithFallback)
            {
                return new System.Drawing.Color?(System.Drawing.Color.Black);
            }
            SvgColor svgColor = svgPaint.Color;
            // currentColor is resolved through element.ak, with black passed in.
            if (svgColor.IsCurrentColor)
            {
                svgColor = element.ak(SvgColor.Black);
            }
            return new System.Drawing.Color?(svgColor.Rgb);
        }

        /// <summary>
        /// Builds the stroke pen for an element, or returns null for no stroke: contextual paints
        /// follow the same ancestor walk as GetFillColor but end in null rather than black, and
        /// paints that are not colors also give null.
        /// </summary>
        internal Pen CreateStrokePen(SvgElement element)
        {
            SvgPaint svgPaint = element.ao();
            SvgPaintType paintType = svgPaint.PaintType;
            if (paintType == SvgPaintType.ContextFill || paintType == SvgPaintType.ContextStroke)
            {
                SvgGraphicsElement ancestor;
                for (ancestor = element.Parent as SvgGraphicsElement; ancestor != null; ancestor = ancestor.Parent as SvgGraphicsElement)
                {
                    if (paintType == SvgPaintType.ContextFill)
                    {
                        svgPaint = ancestor.al(out SvgGraphicsElement _);
                    }
                    else
                    {
                        svgPaint = ancestor.ao();
                    }
                    paintType = svgPaint.PaintType;
                    if (paintType != SvgPaintType.ContextFill && paintType != SvgPaintType.ContextStroke)
                    {
                        break;
                    }
                }
                if (ancestor == null)
                {
                    return null;
                }
            }
            if (paintType != SvgPaintType.HrefWithFallback && paintType != SvgPaintType.Color)
            {
                return null;
            }
            SvgColor svgColor = svgPaint.Color;
            if (svgColor.IsCurrentColor)
            {
                svgColor = element.ak(SvgColor.Transparent);
            }
            System.Drawing.Color rgb = svgColor.Rgb;
            // Alpha is scaled like the fill but with element.ap(), e.g. 0.5 on an opaque color
            // gives alpha 128; a pen whose final alpha is 0 is dropped, so a fully transparent
            // stroke never reaches the format.
            float num = this.opacity * element.ap();
            if (num < 1F)
            {
                float num2 = num * (float)rgb.A / 255F;
                rgb = System.Drawing.Color.FromArgb((int)(num2 * 255F + 0.5f), rgb);
            }
            if (rgb.A == 0)
            {
                return null;
            }
            // The width goes through ConvertLength with the SvgPaintType2.c kind, which only
            // matters for percentage widths.
            SvgLength strokeWidth = element.aq();
            float penWidth = this.ConvertLength(strokeWidth, SvgPaintType2.c);
            return new Pen(rgb, penWidth);
        }

        /// <summary>
        /// Converts a length to user units: percentages scale the value NumberFormatter.u gives for
        /// the context and kind, em and ex use this state's absolute font size, and absolute units
        /// use 96 per inch. Number, Pixels and any unit not listed keep the raw value; e.g. 3mm
        /// gives 3 * 3.7795277 ≈ 11.34.
        /// </summary>
        internal float ConvertLength(SvgLength length, SvgPaintType2 kind)
        {
            float num = length.Value;
            switch (length.Units)
            {
                case SvgLengthUnits.Percentage:
                    num *= NumberFormatter.u(this.context, kind) * 0.01f;
                    break;
                case SvgLengthUnits.Em:
                    num *= NumberFormatter.t(this.fontSizeUnits, this.fontSize);
                    break;
                case SvgLengthUnits.Ex:
                    num *= NumberFormatter.t(this.fontSizeUnits, this.fontSize) * 0.5f;
                    break;
                case SvgLengthUnits.Centimeters:
                    num *= 37.795277f;
                    break;
                case SvgLengthUnits.Millimeters:
                    num *= 3.7795277f;
                    break;
                case SvgLengthUnits.Inches:
                    num *= 96f;
                    break;
                case SvgLengthUnits.Points:
                    num *= 1.3333334f;
                    break;
                case SvgLengthUnits.Picas:
                    num *= 16f;
                    break;
            }
            return num;
        }

        /// <summary>
        /// Same as ConvertLength except that percentages are taken of the given reference, e.g. 50%
        /// of 200 is 100.
        /// </summary>
        internal float ConvertLengthRelativeTo(SvgLength length, float reference)
        {
            float num = length.Value;
            switch (length.Units)
            {
                case SvgLengthUnits.Percentage:
                    num *= reference * 0.01f;
                    break;
                case SvgLengthUnits.Em:
                    num *= NumberFormatter.t(this.fontSizeUnits, this.fontSize);
                    break;
                case SvgLengthUnits.Ex:
                    num *= NumberFormatter.t(this.fontSizeUnits, this.fontSize) * 0.5f;
                    break;
                case SvgLengthUnits.Centimeters:
                    num *= 37.795277f;
                    break;
                case SvgLengthUnits.Millimeters:
                    num *= 3.7795277f;
                    break;
                case SvgLengthUnits.Inches:
                    num *= 96f;
                    break;
                case SvgLengthUnits.Points:
                    num *= 1.3333334f;
                    break;
                case SvgLengthUnits.Picas:
                    num *= 16f;
                    break;
            }
            return num;
        }

        /// <summary>
        /// Converts a spacing value to user units; spacing has no percentage case, so units outside
        /// the listed ones, plain numbers included, keep the raw value.
        /// </summary>
        internal float ConvertSpacing(SvgSpacing spacing)
        {
            float num = spacing.Value;
            switch (spacing.Units)
            {
                case SvgSpacingUnits.Em:
                    num *= NumberFormatter.t(this.fontSizeUnits, this.fontSize);
                    break;
                case SvgSpacingUnits.Ex:
                    num *= NumberFormatter.t(this.fontSizeUnits, this.fontSize) * 0.5f;
                    break;
                case SvgSpacingUnits.Centimeters:
                    num *= 37.795277f;
                    break;
                case SvgSpacingUnits.Millimeters:
                    num *= 3.7795277f;
                    break;
                case SvgSpacingUnits.Inches:
                    num *= 96f;
                    break;
                case SvgSpacingUnits.Points:
                    num *= 1.3333334f;
                    break;
                case SvgSpacingUnits.Picas:
                    num *= 16f;
                    break;
            }
            return num;
        }
    }
}
