/*
 * Converts cell formatting between two style models in both directions and registers the
 * workbook's styles in indexed tables. LoadSheets runs the write path in a fixed order.
 * ReserveCellStyles converts each workbook style record, adds it to Converters.Plain and stores
 * the record-to-index map in context.Extras.StyleMap. Each sheet then gets a SheetContext whose
 * Diff is computed, and column and row styles go into the Extended and Fallback tables. The static
 * To* methods build CellFormat3 and its parts from a CellFormat, copying only keys that are set
 * and marking each copied part in a flags field. ConvertFormat and the From* methods reverse this,
 * reading those flags and resolving colors through Book.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Holds the per-workbook conversion state: the source document, a cache of SheetContext
    /// objects keyed by sheet name, and the StyleTables that collect converted styles. An instance
    /// is tied to one WorkbookDocument through its constructor.
    /// </summary>
    internal class ProjectWorkbookStyles
    {
        /// <summary>
        /// Source workbook; its RenderContext.Layout supplies the style, column and row records,
        /// and GetColorString resolves colors against it.
        /// </summary>
        WorkbookDocument book;
        /// <summary>
        /// Cache of per-sheet contexts keyed by sheet name, filled lazily by GetSheet and eagerly
        /// by LoadSheets. Both add with Dictionary.Add, so the same name arriving through both
        /// paths throws ArgumentException.
        /// </summary>
        Dictionary<string, SheetContext> sheetDict = new Dictionary<string, SheetContext>();
        /// <summary>
        /// Style tables that converted formats are added to: Plain for cell styles, Extended for
        /// column styles and Fallback for row styles. The returned indices are what the maps in
        /// context.Extras store.
        /// </summary>
        StyleTables indexes = new StyleTables();

        public WorkbookDocument Book
        {
            get
            {
                return book;
            }
            set
            {
                book = value;
            }
        }

        public Dictionary<string, SheetContext> Sheets
        {
            get
            {
                return sheetDict;
            }
        }

        /// <summary>
        /// Only stores the document; no sheets or styles are converted until LoadSheets or GetSheet
        /// is called.
        /// </summary>
        public ProjectWorkbookStyles(WorkbookDocument document)
        {
            this.Book = document;
        }

        /// <summary>
        /// Returns the cached context for the name, or builds one from Book.Sheets[name] and caches
        /// it, so repeated calls for one name share a single SheetContext and its state.
        /// </summary>
        public SheetContext GetSheet(string name)
        {
            SheetContext sheet;
            if (sheetDict.TryGetValue(name, out sheet))
            {
                return sheet;
            }
            else
            {
                sheet = new SheetContext(this, Book.Sheets[name]);
                sheetDict.Add(name, sheet);
                return sheet;
            }
        }

        /// <summary>
        /// The setter is private and never called here, so the table object created with the
        /// instance is the one used for its whole life.
        /// </summary>
        public StyleTables Converters
        {
            get
            {
                return indexes;
            }
            private set
            {
                indexes = value;
            }
        }

        /// <summary>
        /// Order matters: ReserveCellStyles runs first so context.Extras.StyleMap is assigned
        /// before any sheet's Diff.Compute runs with the same context. Column and row styles are
        /// reserved only after every sheet is processed, so their indices follow the sheet work in
        /// their tables.
        /// </summary>
        public void LoadSheets(WriteContext context)
        {
            ReserveCellStyles(context);
            // EnumerateSheets(false) drives which sheets get contexts; each is added under its
            // Name, and a name already in the cache makes Add throw.
            foreach (Worksheet3 sheet in Book.EnumerateSheets(false))
            {
                var sheetContext = new SheetContext(this, sheet);
                Sheets.Add(sheet.Name, sheetContext);
                // The sheet's CellValues is passed through an 'as' cast, so a store of another
                // type reaches Compute as null.
                sheetContext.Diff.Compute(context, sheet.CellValues as RangeFormatStore);
            }

            ReserveColumnStyles(context);
            ReserveRowStyles(context);
        }

        /// <summary>
        /// Converts each column-level format of the layout into a style, adds it to the Extended
        /// table and records column style i to table index in FillMap. With three column styles
        /// FillMap gets keys 0, 1 and 2; calling this twice on one context throws on the duplicate
        /// keys.
        /// </summary>
        void ReserveColumnStyles(WriteContext context)
        {
            for (int j = Book.RenderContext.Layout.ColumnStyleCount, i = 0; i < j; i++)
            {
                CellFormat3 format = Book.RenderContext.Layout.GetColumnStyle(i);
                // Only the format is passed, with no column spec, options or removal, so the
                // result carries only the parts flagged in the format itself.
                var style = ConvertFormat(context, format, null, null, false);
                var index = Converters.Extended.AddStyle(style, false);
                context.Extras.FillMap.Add(i, index);
            }
        }

        /// <summary>
        /// Mirrors ReserveColumnStyles for row-level formats, using the Fallback table and
        /// recording row style i to table index in BorderMap.
        /// </summary>
        void ReserveRowStyles(WriteContext context)
        {
            for (int j = Book.RenderContext.Layout.RowStyleCount, i = 0; i < j; i++)
            {
                CellFormat3 format = Book.RenderContext.Layout.GetRowStyle(i);
                var style = ConvertFormat(context, format, null, null, false);
                var index = Converters.Fallback.AddStyle(style, false);
                context.Extras.BorderMap.Add(i, index);
            }
        }

        /// <summary>
        /// Converts every style record to a CellFormat, adds it to Plain and builds a
        /// record-position to Plain-index map. This map becomes context.Extras.StyleMap, which
        /// ConvertFormat uses afterwards to set XfId. It then assigns names to Plain indices from
        /// the named-style array.
        /// </summary>
        void ReserveCellStyles(WriteContext context)
        {
            var count = Book.RenderContext.Layout.StyleFormatCount;
            var dict = new Dictionary<int, int>();
            for (int i = 0; i < count; i++)
            {
                FormatRecord record = Book.RenderContext.Layout.GetStyleRecord(i);
                // Overwrites the record's StyleId in the layout before conversion, so
                // ConvertFormat looks up key -1 in whatever StyleMap the context already holds;
                // the map built in this loop is assigned only afterwards.
                record.Format.StyleId = -1;
                var style = ConvertFormat(context, record.Format, null, null, false);
                // The second argument is true here but false for column and row styles.
                var styleIndex = Converters.Plain.AddStyle(style, true);
                dict.Add(i, styleIndex);
            }
            context.Extras.StyleMap = dict;
            ISheetCore core = Book.RenderContext.Layout;
            // DefaultStyleIndex is used as the count of leading named styles. When it is 0,
            // Plain.NamedIndices is left unchanged.
            int namedStyleCount = core.DefaultStyleIndex;
            if (namedStyleCount == 0)
                return;
            StyleRecord[] namedStyles = core.NamedStyles;
            var namedStyleIndexes = new Dictionary<string, int>();
            var intSet = new HashSet<int>();
            // Only the first DefaultStyleIndex entries of NamedStyles are read. Each XfId must be
            // a key of dict, meaning 0 to count-1, or the indexer throws KeyNotFoundException.
            for (int idx = 0; idx < namedStyleCount; ++idx)
            {
                StyleRecord bs = namedStyles[idx];
                var intValue = dict[bs.XfId];
                // Keeps one name per Plain index: if two named styles map to the same index, the
                // earlier one in the array keeps it and the later name is left out of
                // NamedIndices.
                if (!intSet.Contains(intValue))
                {
                    intSet.Add(intValue);
                    namedStyleIndexes[bs.Name] = intValue;
                }
            }
            Converters.Plain.NamedIndices = namedStyleIndexes;
        }

        /// <summary>
        /// convert AF StyleInfo to OpenXml Dfn
        /// </summary>
        internal static StyleOverride ToStyleOptions(CellFormat style)
        {
            bool hasFormat = false;
            StyleOverride bru_style = new StyleOverride();
            if (style.HasValue(CellFormat.ShowEllipsisKey))
            {
                bru_style.IsEnabled = style.ShowEllipsis;
                hasFormat = true;
            }
            if (style.HasValue(CellFormat.ShowTipKey))
            {
                bru_style.ShowTip = style.ShowTip;
                hasFormat = true;
            }
            if (style.HasValue(CellFormat.TabStopKey))
            {
                bru_style.TabStop = style.TabStop;
                hasFormat = true;
            }
            if (style.HasValue(CellFormat.CellButtonsKey) && style.CellButtons != null)
            {
                // Cell buttons and drop-downs are converted through StyleConverter; drop-downs are
                // converted whenever the key is set, with no null check on the value.
                bru_style.CellButtons = StyleConverter.ToStyleEntries(style.CellButtons);
                hasFormat = true;
            }
            if (style.HasValue(CellFormat.DropDownsKey))
            {
                bru_style.DropDowns = StyleConverter.ToNamedStyleEntries(style.DropDowns);
                hasFormat = true;
            }
            if (style.HasValue(CellFormat.DecorationKey) && style.Decoration != null)
            {
                // Only one decoration and one mask are kept, each wrapped in a one-item list;
                // ConvertFormat reads back only element 0 of these lists.
                bru_style.Decorations = new List<StyleRule>();
                bru_style.Decorations.Add(style.Decoration.Core);
                hasFormat = true;
            }
            if (style.HasValue(CellFormat.MaskKey) && style.Mask != null)
            {
                bru_style.Masks = new List<StyleFlags>();
                bru_style.Masks.Add(style.Mask.Flags);
                hasFormat = true;
            }
            if (style.HasValue(CellFormat.LabelOptionsKey))
            {
                bru_style.LabelData = style.LabelOptions;
                hasFormat = true;
            }
            if (style.HasValue(CellFormat.WatermarkKey))
            {
                bru_style.WaterMark = style.Watermark;
                hasFormat = true;
            }
            if (style.HasValue(CellFormat.CellPaddingKey))
            {
                bru_style.CellPadding = style.CellPadding;
                hasFormat = true;
            }
            if (style.HasValue(CellFormat.BackgroundImageKey))
            {
                bru_style.BackgroundImage = style.BackgroundImage;
                hasFormat = true;
            }
            if (style.HasValue(CellFormat.BackgroundImageLayoutKey))
            {
                bru_style.ImageLayout = style.BackgroundImageLayout;
                hasFormat = true;
            }
            return hasFormat ? bru_style : null;
        }

        /// <summary>
        /// convert AF StyleInfo to OpenXml Xf
        /// </summary>
        internal static CellFormat3 ToCellFormat(CellFormat style, WorkbookContext workbookContext)
        {
            if (style == null)
                return null;
            CellFormat3 xf = new CellFormat3();

            if (style.HasValue(CellFormat.FontKey))
            {
                xf.Font = ToFontStyle(style.Font);
                xf.AppliedFlags |= StyleParts.Font;
            }

            if (style.HasValue(CellFormat.FillKey))
            {
                xf.Fill = ToFillStyle(style.Fill);
                // After conversion every feature of the fill is marked as set, whatever subset
                // ToFillStyle flagged.
                xf.Fill.SetAllFeatures();
                xf.AppliedFlags |= StyleParts.Fill;
            }

            if (style.HasValue(CellFormat.BorderKey))
            {
                xf.Border = ToBorders(style.Border);
                xf.AppliedFlags |= StyleParts.Border;
            }

            if (style.HasValue(CellFormat.NumberFormatKey))
            {
                var format = style.NumberFormat;
                // Only standard number formats are copied; a non-standard one leaves FormatCode
                // and its flag untouched.
                if (format.IsStandard)
                {
                    xf.FormatCode = format.FormatCode;
                    xf.AppliedFlags |= StyleParts.FormatCode;
                }
            }

            if (style.HasValue(CellFormat.AlignmentKey))
            {
                xf.Alignment = ToAlignment(style.Alignment);
                xf.AppliedFlags |= StyleParts.Alignment;
            }

            if (style.HasValue(CellFormat.LockedKey))
            {
                // Locked comes from style.Entries and hidden from style.HasEntries. The Modified
                // bits track which of the two was supplied, and ConvertFormat checks the Hidden
                // bit before reading IsHidden back.
                xf.Protection.IsLocked = style.Entries;
                xf.AppliedFlags |= StyleParts.Protection;
                xf.Protection.Modified |= ProtectionState.Locked;
            }

            if (style.HasValue(CellFormat.HiddenKey))
            {
                xf.Protection.IsHidden = style.HasEntries;
                xf.AppliedFlags |= StyleParts.Protection;
                xf.Protection.Modified |= ProtectionState.Hidden;
            }

            if (style.HasValue(CellFormat.QuotePrefixKey))
            {
                xf.QuotePrefix = style.IsSealed;
                xf.AppliedFlags |= StyleParts.QuotePrefix;
            }

            // StyleId is set only when a context is given and maps this style's XfId; otherwise it
            // keeps the CellFormat3 default.
            if (workbookContext != null && workbookContext.CellIndexes.ContainsKey(style.XfId))
            {
                xf.StyleId = workbookContext.CellIndexes[style.XfId];
            }
            return xf;
        }

        /// <summary>
        /// convert AF.FontStyle to OpenXml.FontStyle
        /// </summary>
        private static FontStyle2 ToFontStyle(HtmlFontInfo htmlFont)
        {
            FontStyle2 font = new FontStyle2();
            bool hasfmt = false;
            if (htmlFont.FamilyVariant != null)
            {
                font.Name = htmlFont.FamilyVariant;
                // Only the first family in a comma list is kept, then one leading quote and the
                // last character are removed. For example "'Foo Bar', serif" becomes "'Foo Bar'"
                // and then "Foo Bar". The strip assumes a closing quote at the end.
                if (font.Name.Contains(','))
                    font.Name = font.Name.Split(',')[0].Trim();
                if (font.Name.StartsWith("'"))
                {
                    font.Name = font.Name.Substring(1, font.Name.Length - 2);
                }
                font.Flags |= FontParts.Name;
                hasfmt = true;
            }
            if (htmlFont.HasValue(HtmlFontInfo.SizeKey))
            {
                // An unparsable or NaN size leaves Size and its flag unset, but hasfmt is still
                // set, so the HtmlFont fallback is skipped.
                var size = StyleWriter.ParsePixelOrPointSize(htmlFont.Size);
                if (size.HasValue && !double.IsNaN(size.Value))
                {
                    font.Size = size.Value;
                    font.Flags |= FontParts.Size;
                }
                hasfmt = true;
            }
            if (htmlFont.HasValue(HtmlFontInfo.StyleKey))
            {
                // The Italic flag is set for any style value, so "normal" produces an explicit
                // non-italic font rather than an unset one.
                if (htmlFont.Style == "italic")
                    font.Italic = true;
                font.Flags |= FontParts.Italic;
                hasfmt = true;
            }
            if (htmlFont.HasValue(HtmlFontInfo.WeightKey))
            {
                double res = 0;
                // A numeric weight means bold only above 500: "600" gives bold and "500" does not.
                // A non-numeric value is bold only if it equals "bold". Any other value still sets
                // the Bold flag with Bold false.
                if (htmlFont.Weight != null && double.TryParse(htmlFont.Weight, out res))
                    font.Bold = res > 500;
                else if (htmlFont.Weight == "bold")
                    font.Bold = true;
                font.Flags |= FontParts.Bold;
                hasfmt = true;
            }
            if (htmlFont.FamilyName != null)
            {
                // Family names "headings" and "body" are compared case-insensitively and become
                // the Major and Minor theme fonts; any other family name sets no scheme.
                if (htmlFont.FamilyName.ToLowerInvariant() == "headings")
                {
                    font.Scheme = ThemeFont.Major;
                    font.Flags |= FontParts.Scheme;
                }
                else if (htmlFont.FamilyName.ToLowerInvariant() == "body")
                {
                    font.Scheme = ThemeFont.Minor;
                    font.Flags |= FontParts.Scheme;
                }
            }
            if (htmlFont.HasValue(HtmlFontInfo.ColorKey))
            {
                font.Color = ParseColor(htmlFont.Color);
                font.Flags |= FontParts.Color;
            }
            if (htmlFont.HasValue(HtmlFontInfo.TextDecorationKey))
            {
                // Underline is checked before DoubleUnderline, so when both bits are set the
                // double underline wins. Line-through is independent of both.
                if ((htmlFont.TextDecoration & TextDecoration.Underline) != 0)
                {
                    font.Underline = UnderlineType.Single;
                    font.Flags |= FontParts.Underline;
                }
                if ((htmlFont.TextDecoration & TextDecoration.DoubleUnderline) != 0)
                {
                    font.Underline = UnderlineType.Double;
                    font.Flags |= FontParts.Underline;
                }

                if ((htmlFont.TextDecoration & TextDecoration.LineThrough) != 0)
                {
                    font.Strike = true;
                    font.Flags |= FontParts.Strike;
                }
            }
            if (htmlFont.HasValue(HtmlFontInfo.VerticalAlignmentKey))
            {
                // Top maps to superscript and Bottom to subscript. Center and any other value keep
                // Baseline, and the VertAlign flag is set in every case.
                ScriptPosition va = ScriptPosition.Baseline;
                switch (htmlFont.VerticalAlignment)
                {
                    case VerticalAlignment2.Top:
                        va = ScriptPosition.Superscript;
                        break;
                    case VerticalAlignment2.Center:
                        va = ScriptPosition.Baseline;
                        break;
                    case VerticalAlignment2.Bottom:
                        va = ScriptPosition.Subscript;
                        break;
                }
                font.VertAlign = va;
                font.Flags |= FontParts.VertAlign;
            }
            if (!hasfmt && htmlFont.HasValue(HtmlFontInfo.HtmlFontKey))
            {
                HtmlFontStyle fsop = htmlFont.HtmlFont;
                if (fsop.HasValue(HtmlFontStyle.FontFamilyKey))
                {
                    // Only the first entry of the family list is used, with the same quote
                    // stripping as above.
                    font.Name = fsop.FontFamily[0].Trim();
                    if (font.Name.StartsWith("'"))
                    {
                        font.Name = font.Name.Substring(1, font.Name.Length - 2);
                    }
                    font.Flags |= FontParts.Name;
                }
                if (fsop.HasValue(HtmlFontStyle.SizeKey))
                {
                    font.Size = fsop.Size;
                    font.Flags |= FontParts.Size;
                }
                if (fsop.HasValue(HtmlFontStyle.BoldKey))
                {
                    font.Bold = fsop.Bold;
                    font.Flags |= FontParts.Bold;
                }
                if (fsop.HasValue(HtmlFontStyle.ItalicKey))
                {
                    font.Italic = fsop.Italic;
                    font.Flags |= FontParts.Italic;
                }
            }
            return font;
        }

        /// <summary>
        /// convert AF.FillStyle to OpenXml.FillStyle
        /// </summary>
        private static StyleBase ToFillStyle(FlaggedPropertyBag fill)
        {
            if (fill == null)
            {
                var obj = new PatternFillStyle()
                {
                    PatternType = FillPattern.None,
                };
                obj.SetAllFeatures();
                return obj;
            }
            PatternFill sol = fill as PatternFill;
            if (sol != null)
            {
                PatternFillStyle sss = new PatternFillStyle();

                if (sol.HasValue(PatternFill.PatternTypeKey))
                {
                    sss.PatternType = StylesheetReader2.ConvertFillPattern(sol.PatternType);
                    sss.Flags |= FillParts.PatterType;
                }
                if (sol.HasValue(PatternFill.ForegroundKey))
                {
                    sss.Foreground = ParseColor(sol.Foreground);
                    sss.Flags |= FillParts.Foreground;
                }
                // A background with no explicit pattern type implies a solid fill.
                // FromFillDefinition relies on the same rule when it writes only the background
                // for solid fills.
                if (sol.HasValue(PatternFill.BackgroundKey))
                {
                    sss.Background = ParseColor(sol.Background);
                    sss.Flags |= FillParts.Background;

                    if ((sss.Flags & FillParts.PatterType) == 0)
                    {
                        sss.PatternType = FillPattern.Solid;
                        sss.Flags |= FillParts.PatterType;
                    }
                }
                // A pattern type of 0 is treated as the default fill: both colors are reset to new
                // ExcelColor values and every feature is marked set.
                if (sss.PatternType == 0)  //default fill
                {
                    sss.Foreground = new ExcelColor();
                    sss.Background = new ExcelColor();
                    sss.SetAllFeatures();
                }
                else
                {
                    // For an explicitly solid pattern the foreground is forced to color index 64
                    // with zero tint and all color parts flagged, replacing any parsed foreground.
                    if ((sss.Flags & FillParts.PatterType) != 0 && sss.PatternType == FillPattern.Solid)
                    {
                        sss.Foreground.Kind = ColorKind.Index;
                        sss.Foreground.Value = 64;
                        sss.Foreground.Tint = 0;
                        sss.Foreground.Flags = ColorParts.All;
                        sss.Flags |= FillParts.Foreground;
                    }
                }
                return sss;
            }
            GradientFill gfs = fill as GradientFill;
            if (gfs != null)
            {
                GradientFillStyle grf = new GradientFillStyle();
                // Each stop is copied with all ColorScaleParts flags, so every stop carries both
                // position and color.
                if (gfs.HasValue(GradientFill.StopsKey))
                {
                    grf.Stops = new List<GradientStop5>();
                    foreach (GradientStop2 bus in gfs.Stops)
                    {
                        GradientStop5 st = new GradientStop5();
                        st.Flags = ColorScaleParts.All;
                        st.Position = bus.Position;
                        st.Color = ParseColor(bus.Color);
                        grf.Stops.Add(st);
                    }
                    grf.Flags |= GradientParts.Stops;
                }
                if (gfs.HasValue(GradientFill.LeftKey))
                {
                    grf.Left = gfs.Left;
                    grf.Flags |= GradientParts.Left;
                }
                if (gfs.HasValue(GradientFill.RightKey))
                {
                    grf.Right = gfs.Right;
                    grf.Flags |= GradientParts.Right;
                }
                if (gfs.HasValue(GradientFill.TopKey))
                {
                    grf.Top = gfs.Top;
                    grf.Flags |= GradientParts.Top;
                }
                if (gfs.HasValue(GradientFill.BottomKey))
                {
                    grf.Bottom = gfs.Bottom;
                    grf.Flags |= GradientParts.Bottom;
                }
                if (gfs.HasValue(GradientFill.DegreeKey))
                {
                    grf.Degree = gfs.Degree;
                    grf.Flags |= GradientParts.Degree;
                }
                return grf;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// convert AF.BorderStyle to OpenXml.BorderStyle
        /// </summary>
        private static CellBorders ToBorders(BorderSet borders)
        {
            if (borders == null)
            {
                return null;
            }
            CellBorders bdr = new CellBorders();
            if (borders.HasValue(BorderSet.LeftKey))
            {
                bdr.LeftBorder = ToBorderEdge(borders.Left);
                bdr.EdgeFlags |= BorderEdges.Left;
            }
            if (borders.HasValue(BorderSet.RightKey))
            {
                bdr.RightBorder = ToBorderEdge(borders.Right);
                bdr.EdgeFlags |= BorderEdges.Right;
            }

            if (borders.HasValue(BorderSet.TopKey))
            {
                bdr.TopBorder = ToBorderEdge(borders.Top);
                bdr.EdgeFlags |= BorderEdges.Top;
            }

            if (borders.HasValue(BorderSet.BottomKey))
            {
                bdr.BottomBorder = ToBorderEdge(borders.Bottom);
                bdr.EdgeFlags |= BorderEdges.Bottom;
            }

            if (borders.HasValue(BorderSet.HorizontalKey))
            {
                bdr.HorizontalBorder = ToBorderEdge(borders.Horizontal);
                bdr.EdgeFlags |= BorderEdges.Horizontal;
            }

            if (borders.HasValue(BorderSet.VerticalKey))
            {
                bdr.VerticalBorder = ToBorderEdge(borders.Vertical);
                bdr.EdgeFlags |= BorderEdges.Vertical;
            }

            if (borders.HasValue(BorderSet.DiagonalUpKey))
            {
                // Diagonal up and down share a single DiagonalBorder. The up line, read from
                // HasEntries, is converted first. The down line from Entries is used only when no
                // up diagonal was stored, so with both set only the up line's style survives while
                // both direction flags are true.
                bdr.DiagonalBorder = ToBorderEdge(borders.HasEntries);
                bdr.DiagonalUp = true;
                bdr.EdgeFlags |= BorderEdges.Diagonal | BorderEdges.DiagonalUp;
            }
            if (borders.HasValue(BorderSet.DiagonalDownKey))
            {
                if ((bdr.EdgeFlags & BorderEdges.Diagonal) == 0)
                    bdr.DiagonalBorder = ToBorderEdge(borders.Entries);
                bdr.DiagonalDown = true;
                bdr.EdgeFlags |= BorderEdges.Diagonal | BorderEdges.DiagonalDown;
            }
            return bdr;
        }

        /// <summary>
        /// Copies only the color and style that the line has set, flagging each in PartFlags. An
        /// edge with neither set comes back with PartFlags empty.
        /// </summary>
        private static BorderEdge ToBorderEdge(BorderLine line)
        {
            BorderEdge bol = new BorderEdge();

            if (line.HasValue(BorderLine.ColorKey))
            {
                bol.Color = ParseColor(line.Color);
                bol.PartFlags |= BorderParts.Color;
            }
            if (line.HasValue(BorderLine.StyleKey))
            {
                bol.LineStyle = ToBorderLineStyle(line.Style);
                bol.PartFlags |= BorderParts.Style;
            }
            return bol;
        }

        /// <summary>
        /// Maps each line style by name; Empty and any unlisted value become None.
        /// </summary>
        private static BorderLineStyle ToBorderLineStyle(AutoIo.Styles.BorderLineStyle2 lineStyle)
        {
            switch (lineStyle)
            {
                case AutoIo.Styles.BorderLineStyle2.Empty:
                    return BorderLineStyle.None;
                case AutoIo.Styles.BorderLineStyle2.Thin:
                    return BorderLineStyle.Thin;
                case AutoIo.Styles.BorderLineStyle2.Medium:
                    return BorderLineStyle.Medium;
                case AutoIo.Styles.BorderLineStyle2.Dashed:
                    return BorderLineStyle.Dashed;
                case AutoIo.Styles.BorderLineStyle2.Dotted:
                    return BorderLineStyle.Dotted;
                case AutoIo.Styles.BorderLineStyle2.Thick:
                    return BorderLineStyle.Thick;
                case AutoIo.Styles.BorderLineStyle2.Double:
                    return BorderLineStyle.Double;
                case AutoIo.Styles.BorderLineStyle2.Hair:
                    return BorderLineStyle.Hair;
                case AutoIo.Styles.BorderLineStyle2.MediumDashed:
                    return BorderLineStyle.MediumDashed;
                case AutoIo.Styles.BorderLineStyle2.DashDot:
                    return BorderLineStyle.DashDot;
                case AutoIo.Styles.BorderLineStyle2.MediumDashDot:
                    return BorderLineStyle.MediumDashDot;
                case AutoIo.Styles.BorderLineStyle2.DashDotDot:
                    return BorderLineStyle.DashDotDot;
                case AutoIo.Styles.BorderLineStyle2.MediumDashDotDot:
                    return BorderLineStyle.MediumDashDotDot;
                case AutoIo.Styles.BorderLineStyle2.SlantedDashDot:
                    return BorderLineStyle.SlantDashDot;
                default:
                    return BorderLineStyle.None;
            }
        }

        /// <summary>
        /// Inverse of ToBorderLineStyle for the same set of styles; None and any unlisted value
        /// become Empty.
        /// </summary>
        private static AutoIo.Styles.BorderLineStyle2 FromBorderLineStyle(BorderLineStyle lineStyle)
        {
            switch (lineStyle)
            {
                case BorderLineStyle.None:
                    return AutoIo.Styles.BorderLineStyle2.Empty;
                case BorderLineStyle.Hair:
                    return AutoIo.Styles.BorderLineStyle2.Hair;
                case BorderLineStyle.DashDotDot:
                    return AutoIo.Styles.BorderLineStyle2.DashDotDot;
                case BorderLineStyle.DashDot:
                    return AutoIo.Styles.BorderLineStyle2.DashDot;
                case BorderLineStyle.Dotted:
                    return AutoIo.Styles.BorderLineStyle2.Dotted;
                case BorderLineStyle.Dashed:
                    return AutoIo.Styles.BorderLineStyle2.Dashed;
                case BorderLineStyle.Thin:
                    return AutoIo.Styles.BorderLineStyle2.Thin;
                case BorderLineStyle.MediumDashDotDot:
                    return AutoIo.Styles.BorderLineStyle2.MediumDashDotDot;
                case BorderLineStyle.SlantDashDot:
                    return AutoIo.Styles.BorderLineStyle2.SlantedDashDot;
                case BorderLineStyle.MediumDashDot:
                    return AutoIo.Styles.BorderLineStyle2.MediumDashDot;
                case BorderLineStyle.MediumDashed:
                    return AutoIo.Styles.BorderLineStyle2.MediumDashed;
                case BorderLineStyle.Medium:
                    return AutoIo.Styles.BorderLineStyle2.Medium;
                case BorderLineStyle.Thick:
                    return AutoIo.Styles.BorderLineStyle2.Thick;
                case BorderLineStyle.Double:
                    return AutoIo.Styles.BorderLineStyle2.Double;
                default:
                    return AutoIo.Styles.BorderLineStyle2.Empty;
            }
        }

        /// <summary>
        /// Copies each set alignment key and flags it in AppliedFlags.
        /// </summary>
        private static CellAlignment2 ToAlignment(CellAlignment alignment)
        {
            CellAlignment2 align = new CellAlignment2();
            if (alignment.HasValue(CellAlignment.HalignKey))
            {
                align.HorizontalAlign = ToHorizontalAlignment(alignment.Halign);
                align.AppliedFlags |= CellAlignmentParts.HAlignment;
            }

            if (alignment.HasValue(CellAlignment.ValignKey))
            {
                align.VerticalAlign = ToVerticalAlignment(alignment.Valign);
                align.AppliedFlags |= CellAlignmentParts.VAlignment;
            }

            if (alignment.HasValue(CellAlignment.WordWrapKey))
            {
                align.WrapText = alignment.WordWrap;
                align.AppliedFlags |= CellAlignmentParts.WrapText;
            }

            if (alignment.HasValue(CellAlignment.TextIndentKey))
            {
                align.IndentLevel = alignment.TextIndent;
                align.AppliedFlags |= CellAlignmentParts.Indent;
            }

            if (alignment.HasValue(CellAlignment.ShrinkToFitKey))
            {
                align.ShrinkToFit = alignment.ShrinkToFit;
                align.AppliedFlags |= CellAlignmentParts.ShrinkToFit;
            }

            if (alignment.HasValue(CellAlignment.TextOrientationKey))
            {
                align.TextRotation = alignment.TextOrientation;
                // Negative orientations are shifted into the range above 90: -45 becomes 90 -
                // (-45) = 135. FromAlignment reverses this, so 135 goes back to -45.
                if (align.TextRotation < 0)
                {
                    align.TextRotation = 90 - (align.TextRotation);
                }
                align.AppliedFlags |= CellAlignmentParts.TextRotation;
            }
            return align;

        }

        /// <summary>
        /// Only Top, Center and Bottom have direct targets; any other value becomes Center.
        /// </summary>
        public static VerticalAlignment ToVerticalAlignment(VerticalAlignment2 alignment)
        {
            switch (alignment)
            {
                case VerticalAlignment2.Top:
                    return VerticalAlignment.Top;
                case VerticalAlignment2.Center:
                    return VerticalAlignment.Center;
                case VerticalAlignment2.Bottom:
                    return VerticalAlignment.Bottom;
                default:
                    return VerticalAlignment.Center;
            }
        }
        /// <summary>
        /// Justify, Distributed and any unlisted value all map to Bottom, so these values do not
        /// survive a round trip through ToVerticalAlignment.
        /// </summary>
        VerticalAlignment2 FromVerticalAlignment(VerticalAlignment alignment)
        {
            switch (alignment)
            {
                case VerticalAlignment.Top:
                    return VerticalAlignment2.Top;
                case VerticalAlignment.Center:
                    return VerticalAlignment2.Center;
                case VerticalAlignment.Bottom:
                    return VerticalAlignment2.Bottom;
                case VerticalAlignment.Justify:
                    return VerticalAlignment2.Bottom;
                case VerticalAlignment.Distributed:
                    return VerticalAlignment2.Bottom;
                default:
                    return VerticalAlignment2.Bottom;
            }
        }

        /// <summary>
        /// Maps the six named horizontal values one to one; anything else becomes General.
        /// </summary>
        public static HorizontalAlignment ToHorizontalAlignment(GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2 alignment)
        {
            switch (alignment)
            {
                case GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.Left:
                    return HorizontalAlignment.Left;
                case GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.Center:
                    return HorizontalAlignment.Center;
                case GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.Right:
                    return HorizontalAlignment.Right;
                case GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.General:
                    return HorizontalAlignment.General;
                case GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.CenterContinuous:
                    return HorizontalAlignment.CenterContinuous;
                case GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.Distributed:
                    return HorizontalAlignment.Distributed;
                default:
                    return HorizontalAlignment.General;
            }
        }
        /// <summary>
        /// Fill and Justify have no counterpart here and become General, as does any unlisted
        /// value.
        /// </summary>
        GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2 FromHorizontalAlignment(HorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case HorizontalAlignment.General:
                    return GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.General;
                case HorizontalAlignment.Left:
                    return GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.Left;
                case HorizontalAlignment.Center:
                    return GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.Center;
                case HorizontalAlignment.Right:
                    return GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.Right;
                case HorizontalAlignment.Fill:
                    return GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.General;
                case HorizontalAlignment.Justify:
                    return GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.General;
                case HorizontalAlignment.CenterContinuous:
                    return GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.CenterContinuous;
                case HorizontalAlignment.Distributed:
                    return GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.Distributed;
                default:
                    return GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.General;
            }
        }
        /// <summary>
        /// A null string means automatic color, returned with all color parts flagged. Any other
        /// string is parsed by ExcelColor.FromString.
        /// </summary>
        private static ExcelColor ParseColor(string value)
        {
            if (value == null)
            {
                return new ExcelColor()
                {
                    Kind = ColorKind.Auto,
                    Flags = ColorParts.All,
                };
            }
            return ExcelColor.FromString(value);
        }

        /// <summary>
        /// convert XfAndStyleFormat+StyleRecord to AF StyleInfo
        /// </summary>
        internal CellFormat ConvertFormat(WriteContext context, CellFormat3 cellFormat, ColumnSpec columnSpec, StyleOverride options, bool remove)
        {
            if (cellFormat == null && columnSpec == null && options == null)
            {
                return null;
            }
            CellFormat sty = new CellFormat();
            if (cellFormat != null)
            {
                if ((cellFormat.AppliedFlags & StyleParts.Font) != 0)
                {
                    sty.Font = FromFontDefinition(cellFormat.Font);
                }

                if ((cellFormat.AppliedFlags & StyleParts.Fill) != 0)
                {
                    sty.Fill = FromFillDefinition(cellFormat.Fill);
                }

                if ((cellFormat.AppliedFlags & StyleParts.Border) != 0)
                {
                    sty.Border = FromBorders(cellFormat.Border);
                }

                if ((cellFormat.AppliedFlags & StyleParts.Alignment) != 0)
                {
                    sty.Alignment = FromAlignment(cellFormat.Alignment);
                }

                if ((cellFormat.AppliedFlags & StyleParts.FormatCode) != 0)
                {
                    var format = new NumberFormatInfo2();
                    format.IsStandard = true;
                    format.FormatCode = cellFormat.FormatCode;
                    // A flagged but null or empty format code is stored as "General", so a flagged
                    // number format is never empty.
                    if (string.IsNullOrEmpty(format.FormatCode))
                    {
                        format.FormatCode = "General";
                    }
                    sty.NumberFormat = format;
                }

                if ((cellFormat.AppliedFlags & StyleParts.Protection) != 0)
                {
                    // Locked is always copied when protection is flagged, but hidden only when its
                    // Modified bit says it was supplied.
                    sty.Entries = cellFormat.Protection.IsLocked;
                    if (cellFormat.Protection.Modified.HasFlag(ProtectionState.Hidden))
                    {
                        sty.HasEntries = cellFormat.Protection.IsHidden;
                    }
                }

                if ((cellFormat.AppliedFlags & StyleParts.QuotePrefix) != 0)
                {
                    sty.IsSealed = cellFormat.QuotePrefix;
                }

                // XfId comes from the reserved cell-style map. A mapped index of 0 is removed
                // again rather than stored, so only non-zero indices appear on the result.
                if (context.Extras.StyleMap != null && context.Extras.StyleMap.ContainsKey(cellFormat.StyleId))
                {
                    sty.XfId = context.Extras.StyleMap[cellFormat.StyleId];
                    if (sty.XfId == 0)
                    {
                        sty.RemoveValue(CellFormat.XfIdKey);
                    }
                }
            }

            if (columnSpec != null)
            {
                // SyncCells runs before the spec is attached as Json.
                columnSpec.SyncCells();
                sty.Json = columnSpec;
            }
            if (options != null)
            {
                // Each of the three switches is written only when it differs from its default,
                // unless remove forces the default back. For example, ShowTip true with remove
                // false leaves ShowTip unset.
                if (options.IsEnabled)
                {
                    sty.ShowEllipsis = true;
                }
                else if (remove)
                    sty.ShowEllipsis = false;

                if (!options.ShowTip)
                {
                    sty.ShowTip = false;
                }
                else if (remove)
                    sty.ShowTip = true;

                if (!options.TabStop)
                {
                    sty.TabStop = false;
                }
                else if (remove)
                    sty.TabStop = true;

                if (options.CellButtons != null)
                {
                    // Each cell button is copied field by field into a new CombinedStyle, giving
                    // the result its own list.
                    sty.CellButtons = options.CellButtons.Select(item => new CombinedStyle()
                    {
                        IndentLevel = item.IndentLevel,
                        BorderWeight = item.BorderWeight,
                        Rotation = item.Rotation,
                        FontFamily = item.FontFamily,
                        WrapText = item.WrapText,
                        Opacity = item.Opacity,
                        FontColor = item.FontColor,
                        NumberFormat = item.NumberFormat,
                        IsBold = item.IsBold,
                        FontSize = item.FontSize,
                        Fill = item.Fill,
                        Pattern = item.Pattern,
                        FontName = item.FontName,
                    }).ToList();

                }
                else
                {
                    if (remove == true)
                        sty.CellButtons = null;
                }

                if (options.DropDowns != null)
                {
                    // Null drop-down entries are kept as null, so list positions match the options
                    // list.
                    sty.DropDowns = options.DropDowns.Select(entry => entry == null ? null : new CombinedStyle()
                    {
                        Indent = entry.Indent,
                        Alignment = entry.Alignment,
                        Text = entry.Text,
                    }).ToList();

                }
                else
                {
                    if (remove == true)
                        sty.DropDowns = null;
                }
                // Only the first decoration and the first mask are used. An empty list counts as
                // absent, so with remove true it clears the value.
                if (options.Decorations != null && options.Decorations.Count > 0)
                {
                    sty.Decoration = new ExtendedStyle();
                    sty.Decoration.Core = options.Decorations[0];
                }
                else
                {
                    if (remove == true)
                        sty.Decoration = null;
                }
                if (options.Masks != null && options.Masks.Count > 0)
                {
                    sty.Mask = new ExtendedStyle();
                    sty.Mask.Flags = options.Masks[0];
                }
                else
                {
                    if (remove == true)
                        sty.Mask = null;
                }

                if (options.LabelData != null)
                {
                    sty.LabelOptions = options.LabelData;
                }
                else if (remove == true)
                {
                    sty.LabelOptions = null;
                }
                if (options.WaterMark != null)
                {
                    sty.Watermark = options.WaterMark;
                }
                else if (remove == true)
                {
                    sty.Watermark = null;
                }

                if (options.CellPadding != null)
                {
                    sty.CellPadding = options.CellPadding;
                }
                else if (remove == true)
                {
                    sty.CellPadding = null;
                }

                if (options.BackgroundImage != null)
                {
                    sty.BackgroundImage = options.BackgroundImage;
                }
                else if (remove == true)
                {
                    sty.BackgroundImage = null;
                }

                // None counts as absent for the image layout; with remove true the layout is reset
                // to Stretch.
                if (options.ImageLayout != BackgroundImageLayout.None)
                {
                    sty.BackgroundImageLayout = options.ImageLayout;
                }
                else if (remove == true)
                {
                    sty.BackgroundImageLayout = BackgroundImageLayout.Stretch;
                }
            }
            return sty;
        }

        /// <summary>
        /// Lighter conversion that tests parts for null instead of reading AppliedFlags. It also
        /// does not map StyleId and does not default an empty format code to "General". Protection
        /// and quote prefix are always copied, even when they were never set on the source.
        /// </summary>
        internal CellFormat ConvertFormatLite(CellFormat3 cellFormat)
        {
            if (cellFormat == null)
            {
                return null;
            }
            CellFormat sty = new CellFormat();

            if (cellFormat.Font != null)
            {
                sty.Font = FromFontDefinition(cellFormat.Font);
            }

            if (cellFormat.Fill != null)
            {
                sty.Fill = FromFillDefinition(cellFormat.Fill);
            }

            if (cellFormat.Border != null)
            {
                sty.Border = FromBorders(cellFormat.Border);
            }

            if (cellFormat.Alignment != null)
            {
                sty.Alignment = FromAlignment(cellFormat.Alignment);
            }

            if (cellFormat.FormatCode != null)
            {
                var format = new NumberFormatInfo2();
                format.IsStandard = true;
                format.FormatCode = cellFormat.FormatCode;
                sty.NumberFormat = format;
            }

            sty.Entries = cellFormat.Protection.IsLocked;
            sty.HasEntries = cellFormat.Protection.IsHidden;
            sty.IsSealed = cellFormat.QuotePrefix;
            return sty;

        }

        /// <summary>
        /// convert OpenXml FontStyle to AF FontStyle
        /// </summary>
        internal HtmlFontInfo FromFontDefinition(FontStyle2 fontStyle)
        {
            HtmlFontInfo gft = new HtmlFontInfo();
            if ((fontStyle.Flags & FontParts.Name) != 0)
            {
                gft.FamilyVariant = fontStyle.Name;
            }
            if ((fontStyle.Flags & FontParts.Size) != 0)
            {
                // Size is rounded to two decimals and formatted with the invariant culture, so
                // 10.456 becomes "10.46pt" whatever the current culture.
                gft.Size = Math.Round(fontStyle.Size, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt";

            }
            if ((fontStyle.Flags & FontParts.Italic) != 0)
            {
                if (fontStyle.Italic)
                {
                    gft.Style = "italic";
                }
                else
                {
                    gft.Style = "normal";
                }
            }
            if ((fontStyle.Flags & FontParts.Bold) != 0)
            {
                if (fontStyle.Bold)
                {
                    gft.Weight = "bold";
                }
                else
                {
                    gft.Weight = "normal";
                }
            }
            if ((fontStyle.Flags & FontParts.Scheme) != 0)
            {
                if (fontStyle.Scheme != ThemeFont.None)
                {
                    if (fontStyle.Scheme == ThemeFont.Major)
                        gft.FamilyName = "Headings";
                    else
                        gft.FamilyName = "Body";
                }
            }
            if ((fontStyle.Flags & FontParts.Color) != 0)
            {
                // A color whose Kind is the enum default is changed to Auto on the caller's
                // FontStyle2 itself before being written out.
                if (fontStyle.Color.Kind == default(ColorKind))
                    fontStyle.Color.Kind = ColorKind.Auto;
                gft.Color = GetColorString(fontStyle.Color, false);
            }

            if ((fontStyle.Flags & FontParts.Underline) != 0 || (fontStyle.Flags & FontParts.Strike) != 0)
            {
                if ((fontStyle.Flags & FontParts.Underline) != 0)
                {
                    if (fontStyle.Underline != UnderlineType.None)
                    {
                        // Single and single-accounting underlines both map to Underline; double
                        // and double-accounting map to DoubleUnderline.
                        if (fontStyle.Underline == UnderlineType.Single || fontStyle.Underline == UnderlineType.SingleAccounting)
                        {
                            gft.TextDecoration |= TextDecoration.Underline;
                        }
                        else if (fontStyle.Underline == UnderlineType.Double || fontStyle.Underline == UnderlineType.DoubleAccounting)
                        {
                            gft.TextDecoration |= TextDecoration.DoubleUnderline;
                        }
                    }
                }

                if ((fontStyle.Flags & FontParts.Strike) != 0)
                {
                    if (fontStyle.Strike)
                    {
                        gft.TextDecoration |= TextDecoration.LineThrough;
                    }
                }

                // If underline or strike was flagged but neither added a decoration bit,
                // TextDecoration is set to None, so an explicit "off" is still recorded.
                if (!gft.HasValue(HtmlFontInfo.TextDecorationKey))
                {
                    gft.TextDecoration = TextDecoration.None;
                }
            }

            if ((fontStyle.Flags & FontParts.VertAlign) != 0)
            {
                // Superscript and subscript become Top and Bottom, and Baseline becomes Center,
                // matching ToFontStyle in reverse. Any other VertAlign value leaves
                // VerticalAlignment unset.
                if (fontStyle.VertAlign != ScriptPosition.Baseline)
                {
                    if (fontStyle.VertAlign == ScriptPosition.Superscript)
                    {

                        gft.VerticalAlignment = VerticalAlignment2.Top;
                    }
                    else if (fontStyle.VertAlign == ScriptPosition.Subscript)
                    {
                        gft.VerticalAlignment = VerticalAlignment2.Bottom;
                    }

                }
                else
                {
                    gft.VerticalAlignment = VerticalAlignment2.Center;
                }
            }
            return gft;
        }

        /// <summary>
        /// convert OpenXml FillStyle to AF FillStyle
        /// </summary>
        internal FlaggedPropertyBag FromFillDefinition(StyleBase fill)
        {
            if (fill == null)
            {
                return null;
            }

            PatternFillStyle sso = fill as PatternFillStyle;
            if (sso != null)
            {
                PatternFill sol = new PatternFill();

                // A solid fill with a flagged background is written as background only, with no
                // pattern type or foreground. ToFillStyle restores Solid from that shape.
                if ((sso.Flags & FillParts.Background) != 0 && (sso.Flags & FillParts.PatterType) != 0 && sso.PatternType == FillPattern.Solid)
                {
                    sol.Background = GetColorString(sso.Background, true);
                }
                else
                {
                    if ((sso.Flags & FillParts.PatterType) != 0)
                    {
                        sol.PatternType = FromPatternType(sso.PatternType);
                    }
                    if ((sso.Flags & FillParts.Foreground) != 0)
                    {
                        sol.Foreground = GetColorString(sso.Foreground, true);
                    }
                    if ((sso.Flags & FillParts.Background) != 0)
                    {
                        sol.Background = GetColorString(sso.Background, true);
                    }
                }
                return sol;
            }
            GradientFillStyle grr = fill as GradientFillStyle;
            if (grr != null)
            {
                GradientFill gfs = new GradientFill();

                // Stops are copied only when present, but the edge offsets and degree are always
                // copied, whether or not their GradientParts bits were set.
                if (grr.Stops != null)
                {
                    gfs.Stops = new ChildList<GradientStop2>();
                    foreach (GradientStop5 st in grr.Stops)
                    {
                        GradientStop2 bus = new GradientStop2();
                        bus.Position = st.Position;
                        bus.Color = GetColorString(st.Color, true);
                        gfs.Stops.Add(bus);
                    }
                }
                gfs.Left = grr.Left;
                gfs.Right = grr.Right;
                gfs.Top = grr.Top;
                gfs.Bottom = grr.Bottom;
                gfs.Degree = grr.Degree;
                return gfs;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Copies each edge whose EdgeFlags bit is set. The shared diagonal line is written to
        /// HasEntries for up and to Entries for down, so both receive the same line when both flags
        /// are true.
        /// </summary>
        private BorderSet FromBorders(CellBorders borders)
        {
            if (borders == null)
            {
                return null;
            }
            BorderSet bdr = new BorderSet();
            if ((borders.EdgeFlags & BorderEdges.Left) != 0)
            {
                bdr.Left = FromBorderEdge(borders.LeftBorder);
            }
            if ((borders.EdgeFlags & BorderEdges.Right) != 0)
            {
                bdr.Right = FromBorderEdge(borders.RightBorder);
            }
            if ((borders.EdgeFlags & BorderEdges.Top) != 0)
            {
                bdr.Top = FromBorderEdge(borders.TopBorder);
            }
            if ((borders.EdgeFlags & BorderEdges.Bottom) != 0)
            {
                bdr.Bottom = FromBorderEdge(borders.BottomBorder);
            }
            if ((borders.EdgeFlags & BorderEdges.Vertical) != 0)
            {
                bdr.Vertical = FromBorderEdge(borders.VerticalBorder);
            }
            if ((borders.EdgeFlags & BorderEdges.Horizontal) != 0)
            {
                bdr.Horizontal = FromBorderEdge(borders.HorizontalBorder);
            }
            if ((borders.EdgeFlags & BorderEdges.Diagonal) != 0)
            {
                if (borders.DiagonalUp)
                    bdr.HasEntries = FromBorderEdge(borders.DiagonalBorder);
                if (borders.DiagonalDown)
                    bdr.Entries = FromBorderEdge(borders.DiagonalBorder);
            }
            return bdr;
        }

        private BorderLine FromBorderEdge(BorderEdge edge)
        {
            BorderLine bol = new BorderLine();
            // The style is always copied; the color is resolved only for a visible line, so a None
            // edge carries no color.
            bol.Style = FromBorderLineStyle(edge.LineStyle);
            if (edge.LineStyle != BorderLineStyle.None)
                bol.Color = GetColorString(edge.Color, false);
            return bol;
        }

        private CellAlignment FromAlignment(CellAlignment2 alignment)
        {
            if (alignment == null)
                return null;
            CellAlignment align = new CellAlignment();
            // Each part is copied only when its AppliedFlags bit is set, leaving unflagged parts
            // unset on the result.
            if ((alignment.AppliedFlags & CellAlignmentParts.HAlignment) != 0)
                align.Halign = FromHorizontalAlignment(alignment.HorizontalAlign);
            if ((alignment.AppliedFlags & CellAlignmentParts.VAlignment) != 0)
                align.Valign = FromVerticalAlignment(alignment.VerticalAlign);
            if ((alignment.AppliedFlags & CellAlignmentParts.WrapText) != 0)
                align.WordWrap = alignment.WrapText;
            if ((alignment.AppliedFlags & CellAlignmentParts.Indent) != 0)
                align.TextIndent = alignment.IndentLevel;
            if ((alignment.AppliedFlags & CellAlignmentParts.ShrinkToFit) != 0)
                align.ShrinkToFit = alignment.ShrinkToFit;
            if ((alignment.AppliedFlags & CellAlignmentParts.TextRotation) != 0)
            {
                align.TextOrientation = alignment.TextRotation;
                // Values above 90, except 255, are folded back to negatives: 135 becomes 90 - 135
                // = -45. 255 and values from 0 to 90 pass through unchanged.
                if (align.TextOrientation > 90 && align.TextOrientation != 255)
                {
                    align.TextOrientation = 90 - align.TextOrientation;
                }
            }

            return align;
        }

        private string GetColorString(ExcelColor color, bool isFill)
        {
            // Colors are resolved against Book; isFill distinguishes fill colors from font and
            // border colors in the call.
            return ColorWriter.GetColorValue(Book, color, false, isFill, false);
        }

        /// <summary>
        /// Maps each brush pattern to the fill pattern of the same name; any unlisted value becomes
        /// None.
        /// </summary>
        public static FillPattern ToPatternType(BrushPattern pattern)
        {
            switch (pattern)
            {
                case BrushPattern.None:
                    return FillPattern.None;
                case BrushPattern.Solid:
                    return FillPattern.Solid;
                case BrushPattern.DarkGray:
                    return FillPattern.DarkGray;
                case BrushPattern.MediumGray:
                    return FillPattern.MediumGray;
                case BrushPattern.LightGray:
                    return FillPattern.LightGray;
                case BrushPattern.Gray125:
                    return FillPattern.Gray125;
                case BrushPattern.Gray0625:
                    return FillPattern.Gray0625;
                case BrushPattern.DarkHorizontal:
                    return FillPattern.DarkHorizontal;
                case BrushPattern.DarkVertical:
                    return FillPattern.DarkVertical;
                case BrushPattern.DarkDown:
                    return FillPattern.DarkDown;
                case BrushPattern.DarkUp:
                    return FillPattern.DarkUp;
                case BrushPattern.DarkGrid:
                    return FillPattern.DarkGrid;
                case BrushPattern.DarkTrellis:
                    return FillPattern.DarkTrellis;
                case BrushPattern.LightHorizontal:
                    return FillPattern.LightHorizontal;
                case BrushPattern.LightVertical:
                    return FillPattern.LightVertical;
                case BrushPattern.LightDown:
                    return FillPattern.LightDown;
                case BrushPattern.LightUp:
                    return FillPattern.LightUp;
                case BrushPattern.LightGrid:
                    return FillPattern.LightGrid;
                case BrushPattern.LightTrellis:
                    return FillPattern.LightTrellis;
                default:
                    return FillPattern.None;
            }
        }
        /// <summary>
        /// Inverse of ToPatternType for the same nineteen patterns; any unlisted value becomes
        /// None.
        /// </summary>
        public static BrushPattern FromPatternType(FillPattern pattern)
        {
            switch (pattern)
            {
                case FillPattern.None:
                    return BrushPattern.None;
                case FillPattern.Solid:
                    return BrushPattern.Solid;
                case FillPattern.DarkGray:
                    return BrushPattern.DarkGray;
                case FillPattern.MediumGray:
                    return BrushPattern.MediumGray;
                case FillPattern.LightGray:
                    return BrushPattern.LightGray;
                case FillPattern.Gray125:
                    return BrushPattern.Gray125;
                case FillPattern.Gray0625:
                    return BrushPattern.Gray0625;
                case FillPattern.DarkHorizontal:
                    return BrushPattern.DarkHorizontal;
                case FillPattern.DarkVertical:
                    return BrushPattern.DarkVertical;
                case FillPattern.DarkDown:
                    return BrushPattern.DarkDown;
                case FillPattern.DarkUp:
                    return BrushPattern.DarkUp;
                case FillPattern.DarkGrid:
                    return BrushPattern.DarkGrid;
                case FillPattern.DarkTrellis:
                    return BrushPattern.DarkTrellis;
                case FillPattern.LightHorizontal:
                    return BrushPattern.LightHorizontal;
                case FillPattern.LightVertical:
                    return BrushPattern.LightVertical;
                case FillPattern.LightDown:
                    return BrushPattern.LightDown;
                case FillPattern.LightUp:
                    return BrushPattern.LightUp;
                case FillPattern.LightGrid:
                    return BrushPattern.LightGrid;
                case FillPattern.LightTrellis:
                    return BrushPattern.LightTrellis;
                default:
                    return BrushPattern.None;
            }
        }
    }
}
