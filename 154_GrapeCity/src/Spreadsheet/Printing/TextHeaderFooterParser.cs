/*
 * Turns a header or footer code back into format strings, one per section. Every hook writes
 * &-codes or text into the StringBuilder of the current section, and OnAfterParsing publishes them
 * as LeftCode, CenterCode and RightCode. Run ParseSection, then read the three properties. With
 * useShortName false, several codes are written as localized bracketed words such as &[Page],
 * which the base parser reads back through the language package.
 */
using System;
using System.ComponentModel;
using System.Text;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Printing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TextHeaderFooterParser : HeaderFooterParser
    {
        public TextHeaderFooterParser(IWorkbook workbook, string code, bool useShortName = true) : base(workbook, code)
        {
            _useShortName = useShortName;
        }

        /// <summary>
        /// Writes '&amp;' and then either a localized word or the code's own character. Codes.B
        /// becomes &amp;B and Codes.Amp becomes &amp;&amp;. With useShortName false, D, T, F, A, P,
        /// N, Z and G use the words below instead.
        /// </summary>
        protected override void Append(Codes code)
        {
            AppendText('&');
            if (!_useShortName)
                switch (code)
                {
                    case Codes.D:
                        AppendText(_dateCode);
                        return;
                    case Codes.T:
                        AppendText(_timeCode);
                        return;
                    case Codes.F:
                        AppendText(_fileCode);
                        return;
                    case Codes.A:
                        AppendText(_tabCode);
                        return;
                    case Codes.P:
                        AppendText(_pageCode);
                        return;
                    case Codes.N:
                        AppendText(_pagesCode);
                        return;
                    case Codes.Z:
                        AppendText(_pathCode);
                        return;
                    case Codes.G:
                        AppendText(_pictureCode);
                        return;
                }
            AppendText((char)code);
        }
        /// <summary>
        /// The offset is always signed: (2, false) gives &amp;P+2, (0, true) gives &amp;N+0, and
        /// (-1, false) gives &amp;P-1, with ToString supplying the minus sign.
        /// </summary>
        protected override void AppendPageNumber(int number, bool isTotalPages)
        {
            var builder = _builder;
            builder.Append('&');
            builder.Append(isTotalPages ? 'N' : 'P');
            if (number >= 0)
                builder.Append('+');
            builder.Append(number.ToString(SpreadsheetHelper.InvariantCultureInfo));
        }
        [System.Security.SecuritySafeCritical]
        [CLSCompliant(false)]
        protected override unsafe void AppendText(char* codePtr, int index, int length)
        {
            _builder.Append(codePtr + index, length);
        }

        /// <summary>
        /// Writes &amp; and the code's character directly, skipping the word lookup in Append, then
        /// the raw text, so an unreadable &amp;K code is kept as written.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        [CLSCompliant(false)]
        protected override unsafe void AppendInvalidCode(Codes code, char* codePtr, int index, int length)
        {
            AppendText('&');
            AppendText((char)code);
            AppendText(codePtr, index, length);
        }

        protected override void AppendText(string text)
        {
            _builder.Append(text);
        }
        protected virtual void AppendText(char value)
        {
            _builder.Append(value);
        }
        protected override void AppendColor(ref Color color)
        {
            AppendColorFormatCode(ref color, ref _builder);
        }

        /// <summary>
        /// Writes a color as a &amp;K code into sb, and nothing for an empty color. A theme color
        /// takes two characters from Converter.ToHexa plus a signed three-digit tint; any other
        /// color takes six hex characters.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static unsafe void AppendColorFormatCode(ref Color color, ref StringBuilder sb)
        {
            if (color.IsEmpty())
                return;

            sb.Append('&');
            sb.Append('K');

            char* chars = stackalloc char[8];

            if (color._colorType == ColorType.Theme)
            {
                Converter.ToHexa((int)color._themeColor, chars);
                sb.Append(chars + 6, 2);

                // The tint becomes a whole percentage rounded away from zero: -0.25 gives -25,
                // written as '-' and then 25.
                int tint = (int)Math.Round(color.Tint * 100.0, MidpointRounding.AwayFromZero);
                if (tint >= 0)
                    sb.Append('+');
                else
                {
                    sb.Append('-');
                    tint = -tint;
                }

                // The switch pads the digits with zeros so the three characters from offset 5 form
                // the tint, as ParseColorThemeCode reads three digits; 25 is written 025.
                tint = Converter.ToString(tint, chars, 8);
                switch (tint)
                {
                    case 7:
                        *(int*)(&chars[5]) = 0x300030;
                        break;
                    case 6:
                        chars[5] = '0';
                        break;
                }

                sb.Append(chars + 5, 3);
                return;
            }

            // Keeps six characters from offset 2, the digits ParseColorARGBCode reads back, and
            // drops the first two.
            Converter.ToHexa(color._value, chars);
            sb.Append(chars + 2, 6);
        }
        /// <summary>
        /// Writes &amp;"name,Style", with + or - in place of the name for a theme font. A style
        /// word is always written, Regular when neither flag is set.
        /// </summary>
        protected override void AppendFont(ref Font font)
        {
            var builder = _builder;
            builder.Append('&');
            builder.Append('"');
            switch (font._themeFont)
            {
                case ThemeFont.Major:
                    builder.Append('+');
                    break;
                case ThemeFont.Minor:
                    builder.Append('-');
                    break;
                default:
                    builder.Append(font._fontName);
                    break;
            }
            if (font.Bold)
            {
                if (font.Italic)
                    builder.Append(",Bold Italic");
                else
                    builder.Append(",Bold");
            }
            else if (font.Italic)
                builder.Append(",Italic");
            else
                builder.Append(",Regular");
            builder.Append('"');
        }
        /// <summary>
        /// Writes the size with at least two digits: 5 gives &amp;05, 12 gives &amp;12, and 409
        /// gives &amp;409 (40 remainder 9, then 4 and 0). ParseFontSizeCode caps sizes at 409.
        /// </summary>
        protected override void AppendFontSize(int fontSize)
        {
            var builder = _builder;

            builder.Append('&');

            fontSize = Math.DivRem(fontSize, 10, out var remainder);
            if (fontSize >= 10)
            {
                int tensDigit = Math.DivRem(fontSize, 10, out fontSize);
                builder.Append((char)(tensDigit + 48));
            }

            builder.Append((char)(fontSize + 48));
            builder.Append((char)(remainder + 48));
        }

        /// <summary>
        /// Makes the section's builder current, creating it on first use. Returning to a section
        /// appends to what it already holds, so &amp;Lab&amp;Ccd&amp;Lef leaves abef in the left
        /// builder.
        /// </summary>
        protected override void OnStartSection(Section section)
        {
            StringBuilder sb;
            switch (section)
            {
                case Section.Left:
                    sb = _left;
                    if (sb == null)
                        _left = sb = new StringBuilder();
                    _builder = sb;
                    break;
                case Section.Center:
                    sb = _center;
                    if (sb == null)
                        _center = sb = new StringBuilder();
                    _builder = sb;
                    break;
                case Section.Right:
                    sb = _right;
                    if (sb == null)
                        _right = sb = new StringBuilder();
                    _builder = sb;
                    break;
            }
        }

        /// <summary>
        /// Publishes each builder's text and drops all builders, so the next parse starts empty. A
        /// section never entered gives null, and one entered but not requested gives an empty
        /// string.
        /// </summary>
        protected override void OnAfterParsing()
        {
            LeftCode = _left?.ToString();
            CenterCode = _center?.ToString();
            RightCode = _right?.ToString();
            _builder = _left = _right = _center = null;
        }
        public string LeftCode { get; private set; }
        public string RightCode { get; private set; }
        public string CenterCode { get; private set; }
        StringBuilder _builder,
            _left, _right, _center;

        /// <summary>
        /// These are the localized words used when useShortName is false, looked up once per
        /// instance as the fields are initialized.
        /// </summary>
        string
            _pageCode = Localizer.ResourceStrings.GetLocalizedText("PageCode", "[Page]"),
            _pagesCode = Localizer.ResourceStrings.GetLocalizedText("PagesCode", "[Pages]"),
            _dateCode = Localizer.ResourceStrings.GetLocalizedText("DateCode", "[Date]"),
            _timeCode = Localizer.ResourceStrings.GetLocalizedText("TimeCode", "[Time]"),
            _tabCode = Localizer.ResourceStrings.GetLocalizedText("TabCode", "[Tab]"),
            _pathCode = Localizer.ResourceStrings.GetLocalizedText("PathCode", "[Path]"),
            _fileCode = Localizer.ResourceStrings.GetLocalizedText("FileCode", "[File]"),
            _pictureCode = Localizer.ResourceStrings.GetLocalizedText("PictureCode", "[Picture]");

        bool _useShortName;
    }
}
