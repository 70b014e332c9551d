/*
 * Turns one sheet page's header or footer format strings into positioned drawing items.
 * OnUpdateLayout picks the left, center and right strings for the builder's kind and passes each
 * one to BuildSection. BuildSection calls ParseRuns to split the '&'-coded string into runs of
 * styled text and pictures. It then cuts those runs into lines at newline characters and hands
 * each line to LayoutLine, which measures and aligns the line and adds TextElement and ImageShape
 * items to one shared DrawingContainer. Two values are shared across the whole build: the zoom
 * field, which must be set before any section is built, and the single captured time.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// The owner must set Width before layout, because every line is aligned against it. Item
    /// positions are local to this builder: the first line laid out starts at 0, and a footer's
    /// first line ends at 0.
    /// </summary>
    internal class HeaderFooterBuilder : ViewModelItem
    {
        /// <summary>
        /// Only the font-name pattern builds its prefix from this constant. The other patterns and
        /// ParseRuns use the literal "&amp;".
        /// </summary>
        private const string Ampersand = "&";

        /// <summary>
        /// Letters that may follow '&amp;'. ParseRuns switches on character literals rather than on
        /// these names, so changing a value here does not change parsing.
        /// </summary>
        private const string LeftSectionCode = "L";
        private const string CenterSectionCode = "C";
        private const string RightSectionCode = "R";
        private const string PageNumberCode = "P";
        private const string PageCountCode = "N";
        private const string DateCode = "D";
        private const string TimeCode = "T";
        private const string PictureCode = "G";
        private const string StrikethroughCode = "S";
        private const string UnderlineCode = "U";
        private const string DoubleUnderlineCode = "E";
        private const string SuperscriptCode = "X";
        private const string SubscriptCode = "Y";
        private const string BoldCode = "B";
        private const string ItalicCode = "I";
        private const string DefaultMarker = "-";
        private const string FilePathCode = "Z";
        private const string QuoteCode = "\"";
        private const string ColorCode = "K";
        private const string FileNameCode = "F";
        private const string SheetNameCode = "A";

        /// <summary>
        /// Words searched for, case-sensitively, inside the style part of an &amp;"name,style"
        /// code. An empty style counts as Regular.
        /// </summary>
        private const string BoldStyle = "Bold";
        private const string ItalicStyle = "Italic";
        private const string RegularStyle = "Regular";

        /// <summary>
        /// Each thread gets its own lazily built Regex. The field is null on every new thread, so
        /// it must be read through its property, never directly; the same holds for the three
        /// fields below.
        /// </summary>
        [ThreadStatic]
        private static System.Text.RegularExpressions.Regex fontSizeRegex;
        /// <summary>
        /// Group names shared by the pattern text and the Match lookups in ParseRuns. Renaming one
        /// side alone breaks the lookup.
        /// </summary>
        private const string FontSizeGroup = "fontSize";
        private const string NextIsNumberGroup = "nextIsNumber";

        [ThreadStatic]
        private static System.Text.RegularExpressions.Regex fontNameRegex;
        private const string FontNameGroup = "fontName";
        private const string FontStyleGroup = "fontStyle";

        [ThreadStatic]
        private static System.Text.RegularExpressions.Regex rgbColorRegex;
        private const string RedGroup = "red";
        private const string GreenGroup = "green";
        private const string BlueGroup = "blue";

        [ThreadStatic]
        private static System.Text.RegularExpressions.Regex themeColorRegex;
        private const string ThemeGroup = "theme";
        private const string MethodGroup = "method";
        private const string ValueGroup = "value";
        /// <summary>
        /// LayoutLine appends this to every text run before measuring, then subtracts its own width
        /// again.
        /// </summary>
        private const string MeasureSuffix = ".";

        private readonly PageInfo pageInfo;
        private readonly PageSettings settings;
        private readonly WorkbookContext2 context;
        private readonly HeaderFooterKind kind;
        private readonly int pageIndex;
        private readonly int pageCount;
        /// <summary>
        /// Font and picture scale for this builder. It stays 1 unless the page settings ask header
        /// and footer to scale with the document.
        /// </summary>
        private double zoom;

        private readonly Color2 borderColor;
        /// <summary>
        /// Captured once per builder, so every date and time field on the page formats the same
        /// instant.
        /// </summary>
        private readonly DateTime now;

        /// <summary>
        /// Text sizes are measured through the workbook settings object, seen as a value factory.
        /// </summary>
        private IValueFactory ValueFactory
        {
            get { return context.Settings; }
        }

        /// <summary>
        /// Only records its inputs. No parsing or measuring happens until layout runs, so Width can
        /// still be set after construction.
        /// </summary>
        public HeaderFooterBuilder(PrintSheetPage page, PageInfo info, PageSettings pageSettings, HeaderFooterKind headerFooterKind, int index, int count)
        {
            zoom = 1;
            borderColor = Color2.FromRgb(212, 212, 212);
            now = DateTime.Now;
            pageInfo = info;
            settings = pageSettings;
            context = page.Context;
            kind = headerFooterKind;
            pageIndex = index;
            pageCount = count;
        }

        /// <summary>
        /// Builds a new container from the three section strings of this builder's kind, then makes
        /// it the Content.
        /// </summary>
        protected override void OnUpdateLayout()
        {

            // The font of the workbook's first defined style is the starting format for every run,
            // before any '&' code changes it.
            var format = context.Workbook.GetDefinedStyle(0);

            DrawingContainer container = new DrawingContainer();

            //Apply the zoom, if header footer needed to be scaled
            if (settings.ScaleWithDocHeaderFooter)
            {
                // Must be set before any BuildSection call, because ParseRuns multiplies run font
                // sizes by it and LayoutLine multiplies picture sizes by it.
                zoom = pageInfo.PageContent.ZoomFactor;
            }

            // Center, left and right sections are built in that order into one container. Empty or
            // null strings add nothing, and each section aligns itself across the full Width.
            if (kind is HeaderFooterKind.Footer)
            {
                if (!string.IsNullOrEmpty(settings.CenterFooter))
                {
                    BuildSection(settings.CenterFooter, settings.CenterFooterPicture as PictureGraphic, format.Font, container, TextAlignment2.Center,
                        HeaderFooterKind.Footer);
                }
                if (!string.IsNullOrEmpty(settings.LeftFooter))
                {
                    BuildSection(settings.LeftFooter, settings.LeftFooterPicture as PictureGraphic, format.Font, container, TextAlignment2.Left, HeaderFooterKind.Footer);
                }
                if (!string.IsNullOrEmpty(settings.RightFooter))
                {
                    BuildSection(settings.RightFooter, settings.RightFooterPicture as PictureGraphic, format.Font, container, TextAlignment2.Right,
                        HeaderFooterKind.Footer);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(settings.CenterHeader))
                {
                    BuildSection(settings.CenterHeader, settings.CenterHeaderPicture as PictureGraphic, format.Font, container, TextAlignment2.Center,
                        HeaderFooterKind.Header);
                }
                if (!string.IsNullOrEmpty(settings.LeftHeader))
                {
                    BuildSection(settings.LeftHeader, settings.LeftHeaderPicture as PictureGraphic, format.Font, container, TextAlignment2.Left, HeaderFooterKind.Header);
                }
                if (!string.IsNullOrEmpty(settings.RightHeader))
                {
                    BuildSection(settings.RightHeader, settings.RightHeaderPicture as PictureGraphic, format.Font, container, TextAlignment2.Right,
                        HeaderFooterKind.Header);
                }
            }

            // The container is scaled by 1 and the context's scale factor only after all sections
            // are added, so the scale covers every item.
            Content = container;
            Content?.ApplyScale(1d, context.ScaleFactor);
        }

        /// <summary>
        /// Splits a section string into an ordered list of runs, each either a formatted string or
        /// the picture, paired with the font state for that text. Each loop pass consumes the
        /// literal text up to the next '&amp;' plus one code. The code updates a pending copy of
        /// the font state, and the text gathered so far is emitted in the old state before the
        /// pending one is committed. Example: "Page &amp;P of &amp;N" with PageNumber 2 and count 5
        /// yields the runs "Page 2" and " of 5".
        /// </summary>
        private List<Tuple<object, FontStyle2>> ParseRuns(string source, ShapeImageData picture, FontStyle2 baseFont)
        {

            var list = new List<Tuple<object, FontStyle2>>();
            var text = string.Empty;
            // Current font state. Emitted runs carry these values, while the code just read only
            // affects later text.
            var fontName = baseFont.Name;
            System.Boolean strike = baseFont.Strike;
            ScriptPosition script = baseFont.VertAlign;
            double size = baseFont.Size;
            UnderlineType underline = baseFont.Underline;
            System.Boolean bold = baseFont.Bold;
            System.Boolean italic = baseFont.Italic;
            var color = baseFont.Color;
            while (!string.IsNullOrEmpty(source))
            {
                // Pending state, which codes write to. This is why a code such as &B first closes
                // the text before it in the old style.
                var nextFontName = fontName;
                bool nextStrike = strike;
                ScriptPosition nextScript = script;
                double nextSize = size;
                UnderlineType nextUnderline = underline;
                System.Boolean nextBold = bold;
                System.Boolean nextItalic = italic;
                ExcelColor nextColor = color;
                var tokenStart = -1;
                // With no '&' left, tokenStart becomes the string end, code is empty and the
                // remaining text is flushed as the last run.
                tokenStart = source.IndexOf("&", StringComparison.Ordinal);
                if (tokenStart < 0)
                {
                    tokenStart = source.Length;
                }
                // Braces are doubled because each run is later passed to string.Format as a format
                // string. Literal braces come back single, and only an inserted {0} acts as a
                // placeholder.
                text += source.Substring(0, tokenStart).Replace("{", "{{").Replace("}", "}}");
                // A trailing '&' yields an empty code and is dropped.
                var code = tokenStart + 1 >= source.Length ? string.Empty : source.Substring(tokenStart + 1, 1);
                var nextIndex = -1;
                var changed = false;
                // Stays PageNumber for runs that hold no field. FormatField then formats a string
                // without placeholders, which only undoubles braces.
                PageFieldKind fieldKind = PageFieldKind.PageNumber;
                var insertPicture = false;
                try
                {
                    if (code.Length == 1)
                    {
                        switch (code[0])
                        {
                            case '0':
                            case '1':
                            case '2':
                            case '3':
                            case '4':
                            case '5':
                            case '6':
                            case '7':
                            case '8':
                            case '9':
                                {
                                    // The digits after '&' set the size. If a space and a digit
                                    // follow, the space is skipped so a number in the text is not
                                    // read as part of the size: "&12 5" sets size 12 and the text
                                    // continues with "5".
                                    var match = FontSizeRegex.Match(source.Substring(tokenStart));
                                    if (match.Success && match.Groups[FontSizeGroup].Success && !string.IsNullOrEmpty(match.Groups[FontSizeGroup].Value))
                                    {
                                        // int.Parse throws on a digit run too long for int. The
                                        // catch below then skips only the '&', and the digits
                                        // remain as text.
                                        nextSize = int.Parse(match.Groups[FontSizeGroup].Value);
                                        changed = true;
                                        nextIndex = tokenStart + "&".Length + match.Groups[FontSizeGroup].Value.Length;
                                        if (match.Groups[NextIsNumberGroup].Success)
                                        {
                                            nextIndex++;
                                        }
                                    }
                                    break;
                                }
                            case 'K':
                                {
                                    // &Krrggbb: three hex byte pairs give an opaque RGB color, and
                                    // eight characters are consumed. For example, "&KFF0000" gives
                                    // red 255, green 0 and blue 0.
                                    var match = RgbColorRegex.Match(source.Substring(tokenStart));
                                    if (match.Success)
                                    {
                                        var red = byte.Parse(match.Groups[RedGroup].Value, System.Globalization.NumberStyles.AllowHexSpecifier);
                                        var green = byte.Parse(match.Groups[GreenGroup].Value, System.Globalization.NumberStyles.AllowHexSpecifier);
                                        var blue = byte.Parse(match.Groups[BlueGroup].Value, System.Globalization.NumberStyles.AllowHexSpecifier);
                                        nextColor.Value = Color2.FromArgb(255, red, green, blue).Argb;
                                        nextColor.Kind = ColorKind.RGB;
                                        changed = true;
                                        nextIndex = tokenStart + "&".Length + "K".Length + 6;
                                        break;
                                    }
                                    // Tried only when the RGB form fails, for example when the
                                    // third character after K is '+' or '-'.
                                    match = ThemeColorRegex.Match(source.Substring(tokenStart));
                                    if (match.Success)
                                    {
                                        // The two theme characters are parsed as a decimal number.
                                        // Hex letters there make Parse throw, and the catch then
                                        // skips just the '&'.
                                        var theme = byte.Parse(match.Groups[ThemeGroup].Value, System.Globalization.NumberStyles.Number);
                                        var separator = new[] { '+', '-' };
                                        // The six characters after "&K" hold the theme, the sign
                                        // and the tint as a whole percent: "&K04-025" gives theme
                                        // 4 and tint -0.25. If fewer than six characters remain,
                                        // Substring throws and the catch handles it.
                                        var colorText = source.Substring(tokenStart).Substring(2, 6);
                                        var negative = colorText.Contains("-");
                                        // If the tint text does not parse, tint stays 0 and the
                                        // color is the plain theme color.
                                        int.TryParse(colorText.Split(separator)[1], NumberStyles.Number,
                                            NumberFormatInfo.InvariantInfo, out var tint);
                                        nextColor.Value = theme;
                                        nextColor.Tint = negative ? -tint / 100.0 : tint / 100.0;
                                        nextColor.Kind = ColorKind.Theme;
                                        changed = true;
                                        nextIndex = tokenStart + "&".Length + "K".Length + 6;
                                    }
                                    break;
                                }
                            case 'S':
                                // &S flips strikethrough on each occurrence.
                                nextStrike = !nextStrike;
                                changed = true;
                                nextIndex = tokenStart + "&".Length + "S".Length;
                                break;
                            case 'X':
                                // &X turns superscript on from the default position and back to
                                // Baseline from superscript. While subscript is active it changes
                                // nothing but still ends the run. &Y below mirrors this for
                                // subscript.
                                if (nextScript == default(ScriptPosition))
                                {
                                    nextScript = ScriptPosition.Superscript;
                                }
                                else if (nextScript == ScriptPosition.Superscript)
                                {
                                    nextScript = ScriptPosition.Baseline;
                                }
                                changed = true;
                                nextIndex = tokenStart + "&".Length + "U".Length;
                                break;
                            case 'Y':
                                if (nextScript == default(ScriptPosition))
                                {
                                    nextScript = ScriptPosition.Subscript;
                                }
                                else if (nextScript == ScriptPosition.Subscript)
                                {
                                    nextScript = ScriptPosition.Baseline;
                                }
                                changed = true;
                                nextIndex = tokenStart + "&".Length + "Y".Length;
                                break;
                            case 'U':
                                // &U and &E work like &X and &Y: single or double underline from
                                // the default, back to None from the same type, and no direct
                                // switch between the two.
                                if (nextUnderline == default(UnderlineType))
                                {
                                    nextUnderline = UnderlineType.Single;
                                }
                                else if (nextUnderline == UnderlineType.Single)
                                {
                                    nextUnderline = UnderlineType.None;
                                }
                                changed = true;
                                nextIndex = tokenStart + "&".Length + "U".Length;
                                break;
                            case 'E':
                                if (nextUnderline == default(UnderlineType))
                                {
                                    nextUnderline = UnderlineType.Double;
                                }
                                else if (nextUnderline == UnderlineType.Double)
                                {
                                    nextUnderline = UnderlineType.None;
                                }
                                changed = true;
                                nextIndex = tokenStart + "&".Length + "E".Length;
                                break;
                            case '"':
                                {
                                    // &"name,style": either part may be "-" to keep its current
                                    // value. For example, &"Arial,Bold Italic" sets the name to
                                    // Arial and turns bold and italic on. Without a closing quote
                                    // the pattern fails, and only the '&' is skipped.
                                    var match = FontNameRegex.Match(source.Substring(tokenStart));
                                    if (!match.Success)
                                    {
                                        break;
                                    }
                                    var value = match.Groups[FontNameGroup].Value;
                                    var style = match.Groups[FontStyleGroup].Value;
                                    if (string.IsNullOrEmpty(style))
                                    {
                                        style = RegularStyle;
                                    }
                                    // The pattern allows '-' in a name only as the whole name, so
                                    // this test skips exactly the keep-current marker.
                                    if (value.IndexOf("-", StringComparison.Ordinal) < 0)
                                    {
                                        nextFontName = value;
                                        changed = true;
                                    }
                                    // A style containing '-' anywhere leaves bold and italic as
                                    // they are. Bold and Italic only turn their flags on, while
                                    // Regular, checked last, turns both off, so "Bold Regular"
                                    // ends with neither.
                                    if (style.IndexOf("-", StringComparison.Ordinal) < 0)
                                    {
                                        if (style.IndexOf(BoldStyle, StringComparison.Ordinal) >= 0)
                                        {
                                            nextBold = true;
                                        }
                                        if (style.IndexOf(ItalicStyle, StringComparison.Ordinal) >= 0)
                                        {
                                            nextItalic = true;
                                        }
                                        if (style.IndexOf(RegularStyle, StringComparison.Ordinal) >= 0)
                                        {
                                            nextItalic = (nextBold = false);
                                        }
                                        changed = true;
                                    }
                                    // The whole match, including both quotes, is consumed.
                                    nextIndex = tokenStart + match.Value.Length;
                                    break;
                                }
                            case 'B':
                                nextBold = !nextBold;
                                changed = true;
                                nextIndex = tokenStart + "&".Length + "B".Length;
                                break;
                            case 'I':
                                nextItalic = !nextItalic;
                                changed = true;
                                nextIndex = tokenStart + "&".Length + "I".Length;
                                break;
                            // && writes one literal '&'. Because changed is set, the text so far
                            // is emitted as a run here.
                            case '&':
                                text += "&";
                                changed = true;
                                nextIndex = tokenStart + "&".Length * 2;
                                break;
                            case 'D':
                                // Each field code appends the {0} placeholder and sets changed, so
                                // the run ends right here. A run therefore holds at most one
                                // field, and fieldKind tells FormatField what to put in it.
                                text += "{0}";
                                changed = true;
                                fieldKind = PageFieldKind.Date;
                                nextIndex = tokenStart + "&".Length + "D".Length;
                                break;
                            case 'T':
                                text += "{0}";
                                changed = true;
                                fieldKind = PageFieldKind.Time;
                                nextIndex = tokenStart + "&".Length + "T".Length;
                                break;
                            case 'P':
                                text += "{0}";
                                changed = true;
                                fieldKind = PageFieldKind.PageNumber;
                                nextIndex = tokenStart + "&".Length + "P".Length;
                                break;
                            case 'N':
                                text += "{0}";
                                changed = true;
                                fieldKind = PageFieldKind.PageCount;
                                nextIndex = tokenStart + "&".Length + "N".Length;
                                break;
                            // &G places the section picture, if there is one, after the text so
                            // far. With no picture the code is simply dropped.
                            case 'G':
                                if (picture != null)
                                {
                                    changed = true;
                                    insertPicture = true;
                                }
                                nextIndex = tokenStart + "&".Length + "G".Length;
                                break;
                            // &F, &A and &Z insert text directly, with braces doubled, and do not
                            // set changed. Their text therefore joins the surrounding run in its
                            // current style.
                            case 'F':
                                text += (context.Workbook.Name ?? string.Empty).Replace("{", "{{").Replace("}", "}}");
                                nextIndex = tokenStart + "&".Length + "F".Length;
                                break;
                            case 'A':
                                text += pageInfo.PageContent.Range.Worksheet.Name.Replace("{", "{{").Replace("}", "}}");
                                nextIndex = tokenStart + "&".Length + "A".Length;
                                break;
                            case 'Z':
                                // &Z adds the workbook path followed by the platform's directory
                                // separator.
                                text = text + (context.Workbook.Path ?? string.Empty).Replace("{", "{{").Replace("}", "}}") + Path.DirectorySeparatorChar;
                                nextIndex = tokenStart + "&".Length + "Z".Length;
                                break;
                        }
                    }
                    // Codes not handled above end up here: only the '&' is skipped, and the
                    // following character stays as text.
                    if (nextIndex < 0)
                    {
                        nextIndex = tokenStart + "&".Length;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure inside the switch is logged and treated like an unknown code, so
                    // one bad code does not stop the rest of the section.
                    Logger.LogWarning(ex, "Error on generateHeaderFooterData.");
                    nextIndex = tokenStart + "&".Length;
                }
                // Consuming to or past the end stops the loop. When no '&' was found, nextIndex is
                // one beyond the end.
                if (nextIndex >= source.Length)
                {
                    source = string.Empty;
                }
                else
                {
                    source = source.Substring(nextIndex);
                }
                // A run is emitted only when there is text and either a code changed something or
                // the string is used up. Otherwise the text keeps growing across codes such as &F.
                if (!string.IsNullOrEmpty(text) && (changed || string.IsNullOrEmpty(source)))
                {
                    // The run's style is the state before this pass's code. Its size is multiplied
                    // by zoom here, so layout does not scale text again.
                    text = FormatField(text, fieldKind);
                    var item = new FontStyle2
                    {
                        Underline = underline,
                        Strike = strike,
                        VertAlign = script,
                        Bold = bold,
                        Italic = italic,
                        Size = (size * zoom),
                        Color = color,
                        Name = fontName
                    };

                    list.Add(new Tuple<object, FontStyle2>(text, item));
                    text = string.Empty;
                }
                // The picture goes after the flushed text and carries the base font, which
                // LayoutLine does not read for pictures.
                if (insertPicture && picture != null)
                {
                    list.Add(new Tuple<object, FontStyle2>(picture, baseFont));
                    insertPicture = false;
                }
                // Commits the pending state, so the following text uses what this code set.
                fontName = nextFontName;
                strike = nextStrike;
                size = nextSize;
                script = nextScript;
                bold = nextBold;
                italic = nextItalic;
                underline = nextUnderline;
                color = nextColor;
            }

            return list;
        }

        /// <summary>
        /// Measures one line of runs, aligns it within Width and adds its items to the container at
        /// top. It returns the line height so BuildSection can step to the next line. Picture size
        /// comes from graphic, not from the run, and is scaled by zoom.
        /// </summary>
        private double LayoutLine(DrawingContainer container, PictureGraphic graphic, TextAlignment2 alignment, HeaderFooterKind sectionKind, List<Tuple<object, FontStyle2>> runs, double top)
        {

            double totalWidth = 0.0;
            double lineHeight = 0.0;
            var sizes = new List<Tuple<double, double>>();
            foreach (var current in runs)
            {
                if (current.Item1 is string)
                {
                    // Each width is the measured width of the text plus the suffix, minus the
                    // width of the suffix alone, so trailing spaces sit inside the measured
                    // string. The height comes from the first measurement.
                    var measuredText = (current.Item1 as string) + HeaderFooterBuilder.MeasureSuffix;
                    var textSize = ValueFactory.CreateTypedValue(measuredText, current.Item2, null, false, 0.0);
                    var suffixSize = ValueFactory.CreateTypedValue(HeaderFooterBuilder.MeasureSuffix, current.Item2, null, false, 0.0);
                    var width = textSize.Width - suffixSize.Width;
                    sizes.Add(new Tuple<double, double>(width, textSize.Height));
                    totalWidth += width;
                    lineHeight = Math.Max(lineHeight, textSize.Height);
                }
                else if (current.Item1 is ShapeImageData)
                {
                    var imageWidth = graphic.Width * zoom;
                    var imageHeight = graphic.Height * zoom;
                    sizes.Add(new Tuple<double, double>(imageWidth, imageHeight));
                    totalWidth += imageWidth;
                    lineHeight = Math.Max(lineHeight, imageHeight);
                }
            }
            var left = 0.0;
            // Sets the starting left edge for the alignment. For example, Width 500 and a total of
            // 120 give 190 for center and 380 for right; a line wider than Width gets a negative
            // start.
            switch (alignment)
            {
                case TextAlignment2.Center:
                    left = (Width - totalWidth) / 2.0;
                    break;
                case TextAlignment2.Left:
                    left = 0.0;
                    break;

                case TextAlignment2.Right:
                    left = Width - totalWidth;
                    break;
            }
            // A footer line is placed with its bottom edge at top, so the first footer line laid
            // out spans from -lineHeight to 0.
            if (sectionKind == HeaderFooterKind.Footer)
            {
                top -= lineHeight;
            }
            for (var index = 0; index < runs.Count; index++)
            {
                if (runs[index].Item1 is string)
                {
                    var runText = runs[index].Item1 as string;
                    var offset = 0.0;
                    var width = sizes[index].Item1;
                    var height = sizes[index].Item2;
                    var item = new TextElement();
                    item.Text = runText;
                    if (height < lineHeight)
                    {
                        offset = lineHeight - height;
                    }
                    item.TextBounds = new DoubleRect(left, top + offset, width, height);
                    // FontSize carries the zoomed size. The font key holds no size or color, so
                    // both are set separately on the element.
                    item.FontSize = runs[index].Item2.Size; // Set font size

                    // The run's color is resolved through the workbook, then replaced by black
                    // when printing in black and white.
                    var color = AdjustColor(context.Workbook.GetFontInfo(runs[index].Item2.Color));
                    item.Foreground = color;
                    item.Format = CreateFontKey(runs[index].Item2);
                    container.Elements.Add(item);
                    left += width;
                }
                else if (runs[index].Item1 is ShapeImageData)
                {
                    // Pictures are placed at the line's top, without the bottom offset that text
                    // gets.
                    var image = new ImageShape(new DoubleRect(left, top, sizes[index].Item1, sizes[index].Item2));
                    var imageData = runs[index].Item1 as ShapeImageData;
                    // In black-and-white mode, or for compressed image data, the shape is also
                    // marked as filled.
                    if ((settings.BlackAndWhite || imageData.isCompressed))
                    {
                        image.IsFilled = true;
                    }
                    image.ImageData = imageData.picture.Bytes;
                    container.Elements.Add(image);
                    left += image.Geometry.Width;
                }
            }

            return lineHeight;
        }

        /// <summary>
        /// Black-and-white page settings force every text color to black; otherwise the resolved
        /// color is kept.
        /// </summary>
        private Color2 AdjustColor(Color2 color)
        {

            if (settings.BlackAndWhite)
                return Color2.Black;
            return color;
        }

        /// <summary>
        /// Runs of the default kind go to the end of the line. Any other kind inserts at the front,
        /// which restores reading order when a section's runs are walked back to front, as footer
        /// runs are.
        /// </summary>
        private void AddRun(HeaderFooterKind sectionKind, List<Tuple<object, FontStyle2>> line,
             Tuple<object, FontStyle2> run)
        {

            if (sectionKind == default(HeaderFooterKind))
            {
                line.Add(run);
                return;
            }
            line.Insert(0, run);
        }

        /// <summary>
        /// The default kind splits at the first line break and other kinds at the last, matching
        /// the direction each one builds lines in.
        /// </summary>
        private int FindLineBreak(string text, HeaderFooterKind sectionKind)
        {

            if (sectionKind == default(HeaderFooterKind))
            {
                return text.IndexOf('\n');
            }
            return text.LastIndexOf('\n');
        }

        /// <summary>
        /// Cuts the parsed runs into lines at '\n' and lays each line out. The default kind works
        /// from the top line down; any other kind works bottom-up, with Footer runs reversed first.
        /// For a footer "A\nB", "B" is laid out first, ending at 0, and then "A" ends where "B"
        /// starts.
        /// </summary>
        private void BuildSection(string source, PictureGraphic graphic, FontStyle2 font, DrawingContainer container, TextAlignment2 alignment, HeaderFooterKind sectionKind)
        {

            var list = new List<Tuple<object, FontStyle2>>();
            // An empty string skips parsing, and the final LayoutLine then adds nothing for the
            // empty line.
            if (source != string.Empty)
            {
                ShapeImageData imageData = null;
                // Without a shape the picture stays null, and &G codes in the string are dropped.
                if (graphic.Shape != null)
                {
                    imageData = graphic.Shape.ImageData;
                }
                list = ParseRuns(source, imageData, font);
            }
            var line = new List<Tuple<object, FontStyle2>>();
            var top = 0.0;
            if (sectionKind == HeaderFooterKind.Footer)
            {
                list.Reverse();
            }
            foreach (var item in list)
            {
                if (item.Item1 is string)
                {
                    var text = (string)item.Item1;
                    // Carriage returns are removed, so "\r\n" breaks a line once, just like "\n".
                    text = text.Replace("\r", "");
                    if (!text.Contains("\n"))
                    {
                        AddRun(sectionKind, line, new Tuple<object, FontStyle2>(text, item.Item2));
                    }
                    else
                    {
                        var breakIndex = 0;
                        while (!string.IsNullOrEmpty(text))
                        {
                            // A run may hold several breaks. Each pass takes the piece before the
                            // first break (default kind) or after the last break (other kinds),
                            // closes the line with it and lays the line out.
                            breakIndex = FindLineBreak(text, sectionKind);
                            if (breakIndex != -1)
                            {
                                if (sectionKind == default(HeaderFooterKind))
                                {
                                    line.Add(new Tuple<object, FontStyle2>(text.Substring(0, breakIndex), item.Item2));
                                    text = text.Remove(0, breakIndex + 1);
                                }
                                else
                                {
                                    line.Insert(0,
                                        new Tuple<object, FontStyle2>(
                                            text.Substring(breakIndex + 1, text.Length - breakIndex - 1), item.Item2));
                                    // The part before the break is kept for the next pass, which
                                    // looks for the next break further left.
                                    text = text.Remove(breakIndex, text.Length - breakIndex);
                                }
                                var lineHeight = LayoutLine(container, graphic, alignment, sectionKind, line, top);
                                // The default kind moves down by the line height; other kinds move
                                // up.
                                top = sectionKind == default(HeaderFooterKind) ? top + lineHeight : top - lineHeight;
                                // The same list is reused for the next line, so it must be cleared
                                // after layout.
                                line.Clear();
                            }
                            else
                            {
                                // Text with no remaining break stays in the open line, which later
                                // runs may extend.
                                AddRun(sectionKind, line, new Tuple<object, FontStyle2>(text, item.Item2));
                                break;
                            }
                        }
                    }
                }
                else if (item.Item1 is ShapeImageData)
                {
                    // Pictures never break a line; they join the open line in place.
                    AddRun(sectionKind, line, item);
                }
            }
            // Lays out the line still open when the runs end. This is the only layout call when
            // the section has no breaks.
            LayoutLine(container, graphic, alignment, sectionKind, line, top);
        }

        /// <summary>
        /// Fills a run's {0} placeholder with the page number, the page count, or the captured time
        /// in the workbook culture's short date or time pattern. An empty source first gets a
        /// default template for its kind. Kinds the second switch does not handle throw
        /// ArgumentOutOfRangeException after logging. ParseRuns only passes PageNumber, PageCount,
        /// Date and Time.
        /// </summary>
        private string FormatField(string source, PageFieldKind type)
        {

            var text = source;
            if (string.IsNullOrEmpty(text))
            {
                switch (type)
                {
                    case PageFieldKind.None:
                        text = "";
                        break;
                    case PageFieldKind.PageNumber:
                    case PageFieldKind.PageCount:
                        text = "{0}";
                        break;
                    case PageFieldKind.CurrentOfTotal:
                        text = "{0}/{1}";
                        break;
                    case PageFieldKind.TwoDimensionPageNumber:
                        text = "{0}[{1}-{2}]";
                        break;
                    case PageFieldKind.DateTime:
                    case PageFieldKind.Date:
                    case PageFieldKind.Time:
                        text = "{0}";
                        break;
                    default:
                        var message = ResourceStrings.ExceptionInvalidArgument2 + type;
                        HeaderFooterBuilder.Logger.LogError(message);
                        throw new ArgumentOutOfRangeException("type", message);
                }
            }
            switch (type)
            {
                case PageFieldKind.None:
                    return string.Empty;
                case PageFieldKind.PageNumber:
                    // The number shown is pageInfo.PageNumber, while the count comes from the
                    // constructor's count argument.
                    return string.Format(CultureInfo.InvariantCulture, text, pageInfo.PageNumber);
                case PageFieldKind.PageCount:
                    return string.Format(CultureInfo.InvariantCulture, text, pageCount);
                case PageFieldKind.CurrentOfTotal:
                    return string.Format(CultureInfo.InvariantCulture, text, pageInfo.PageNumber, pageCount);
                case PageFieldKind.DateTime:
                    return string.Format(CultureInfo.InvariantCulture, text, now);
                case PageFieldKind.Date:
                    // The pattern comes from the workbook culture, while now.ToString(pattern)
                    // applies it using the current thread culture, for example for month names.
                    var shortDatePattern = context.Workbook.Culture.DateTimeFormat.ShortDatePattern;
                    return string.Format(CultureInfo.InvariantCulture, text, now.ToString(shortDatePattern));
                case PageFieldKind.Time:
                    var shortTimePattern = context.Workbook.Culture.DateTimeFormat.ShortTimePattern;
                    return string.Format(CultureInfo.InvariantCulture, text, now.ToString(shortTimePattern));
                default:
                    var errorMessage = ResourceStrings.ExceptionInvalidArgument2 + type;
                    HeaderFooterBuilder.Logger.LogError(errorMessage);
                    throw new ArgumentOutOfRangeException("type", errorMessage);
            }
        }

        /// <summary>
        /// The key carries only the name and the style flags; size and color are set on the
        /// TextElement.
        /// </summary>
        private static FontStyleKey CreateFontKey(FontStyle2 font)
        {

            return new FontStyleKey {

                FontName = font.Name,
                Bold = font.Bold,
                Italic = font.Italic,
                Underline = font.Underline,
                Strikethrough = font.Strike
            };
        }

        /// <summary>
        /// Matches '&amp;' followed by digits for the size, plus an optional whitespace-and-digit
        /// pair that tells ParseRuns to skip the whitespace. The pattern is anchored at the start,
        /// so it must be given the string from the '&amp;' on.
        /// </summary>
        private static System.Text.RegularExpressions.Regex FontSizeRegex
        {
            get
            {
                if (HeaderFooterBuilder.fontSizeRegex == null)
                {
                    HeaderFooterBuilder.fontSizeRegex = new System.Text.RegularExpressions.Regex(string.Format(CultureInfo.InvariantCulture,
                        "^{0}(?<{1}>[0-9]+)(?<{2}>\\s[0-9])?", "&", HeaderFooterBuilder.FontSizeGroup, HeaderFooterBuilder.NextIsNumberGroup),
                        System.Text.RegularExpressions.RegexOptions.CultureInvariant);
                }
                return HeaderFooterBuilder.fontSizeRegex;
            }
        }

        /// <summary>
        /// Matches &amp;"name,style" from the '&amp;'. The name is '-' or characters other than
        /// '-', ',' and '"'. The style is words separated by whitespace or '-', or '-' alone.
        /// Whitespace around both parts is ignored.
        /// </summary>
        private static System.Text.RegularExpressions.Regex FontNameRegex
        {
            get
            {
                if (HeaderFooterBuilder.fontNameRegex == null)
                {
                    HeaderFooterBuilder.fontNameRegex = new System.Text.RegularExpressions.Regex(string.Format(CultureInfo.InvariantCulture,
                        "^{2}\"\\s*(?<{0}>-|[^-,\"]+),?\\s*(?<{1}>((\\w\\s+|-)*\\w)*|-)\\s*\"", HeaderFooterBuilder.FontNameGroup, HeaderFooterBuilder.FontStyleGroup, HeaderFooterBuilder.Ampersand),
                        System.Text.RegularExpressions.RegexOptions.CultureInvariant);
                }
                return HeaderFooterBuilder.fontNameRegex;
            }
        }

        /// <summary>
        /// Matches "&amp;K" followed by exactly three hex pairs for red, green and blue; any text
        /// after them is not checked.
        /// </summary>
        private static System.Text.RegularExpressions.Regex RgbColorRegex
        {
            get
            {
                if (HeaderFooterBuilder.rgbColorRegex == null)
                {
                    HeaderFooterBuilder.rgbColorRegex = new System.Text.RegularExpressions.Regex(
                         string.Format(CultureInfo.InvariantCulture,
                            "^{0}{1}(?<{2}>[0-9ABCDEFabcdef][0-9ABCDEFabcdef])(?<{3}>[0-9ABCDEFabcdef][0-9ABCDEFabcdef])(?<{4}>[0-9ABCDEFabcdef][0-9ABCDEFabcdef])",
                            new object[]
                            {
                            "&",
                            "K",
                            HeaderFooterBuilder.RedGroup,
                            HeaderFooterBuilder.GreenGroup,
                            HeaderFooterBuilder.BlueGroup
                            }), System.Text.RegularExpressions.RegexOptions.CultureInvariant);
                }
                return HeaderFooterBuilder.rgbColorRegex;
            }
        }

        /// <summary>
        /// Matches "&amp;K", two hex characters for the theme, a '+' or '-', and two hex
        /// characters. ParseRuns reads the tint itself from the characters after the sign.
        /// </summary>
        private static System.Text.RegularExpressions.Regex ThemeColorRegex
        {
            get
            {
                if (HeaderFooterBuilder.themeColorRegex == null)
                {
                    HeaderFooterBuilder.themeColorRegex = new System.Text.RegularExpressions.Regex(
                         string.Format(CultureInfo.InvariantCulture,
                            "^{0}{1}(?<{2}>[0-9ABCDEFabcdef][0-9ABCDEFabcdef])(?<{3}>(\\+|\\-))(?<{4}>[0-9ABCDEFabcdef][0-9ABCDEFabcdef])",
                            new object[]
                            {
                            "&",
                            "K",
                            HeaderFooterBuilder.ThemeGroup,
                            HeaderFooterBuilder.MethodGroup,
                            HeaderFooterBuilder.ValueGroup
                            }), System.Text.RegularExpressions.RegexOptions.CultureInvariant);
                }
                return HeaderFooterBuilder.themeColorRegex;
            }
        }

        /// <summary>
        /// Shared by all instances for parse warnings and field errors.
        /// </summary>
        private static readonly ILogger Logger = LogHelper.GetLogger<HeaderFooterBuilder>();
    }
}
