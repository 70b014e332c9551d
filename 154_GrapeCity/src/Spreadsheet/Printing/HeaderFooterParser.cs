/*
 * Walks a header or footer format string of literal text and &-codes and reports each piece
 * through overridable Append hooks, so a subclass decides what the pieces become. ParseSection
 * pins the string, holds literal text as a pending index range that is flushed at the next '&',
 * and dispatches on the character after each '&'. Helpers that advance a shared index handle
 * numbers, font names, colors and sizes. &L, &C and &R switch the current section, and Append
 * hooks fire only while it matches the requested one. Words written as &[...] are resolved through
 * the workbook set's language package.
 */
using System;
using System.ComponentModel;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Printing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class HeaderFooterParser
    {
        /// <summary>
        /// Each value is the character code of the letter it is named after (Amp is the ampersand),
        /// so TextHeaderFooterParser can write a code back out as (char)code. When a bracketed word
        /// comes back as Unknown, ParseSection emits the word as plain text.
        /// </summary>
        public enum Codes
        {
            Unknown = 0,
            L = 76,
            C = 67,
            R = 82,
            E = 69,
            X = 88,
            Y = 89,
            B = 66,
            I = 73,
            U = 85,
            S = 83,
            K = 75,
            D = 68,
            T = 84,
            F = 70,
            A = 65,
            P = 80,
            Amp = 38,
            N = 78,
            Z = 90,
            G = 71,
        };
        /// <summary>
        /// Any makes ParseSection emit the content of every section. Left, Center and Right are the
        /// parts entered by &amp;L, &amp;C and &amp;R, and only these three are ever passed to
        /// OnStartSection.
        /// </summary>
        public enum Section
        {
            Any = 65,
            Left = 76,
            Center = 67,
            Right = 82
        }
        /// <summary>
        /// The workbook is cast to the concrete Workbook, so a different IWorkbook implementation
        /// fails here with an InvalidCastException. ParseFontCode skips the theme lookup when the
        /// workbook is null, and a null code makes ParseSection return without calling any hook.
        /// </summary>
        protected internal HeaderFooterParser(IWorkbook workbook, string code)
        {
            _workbook = (Workbook) workbook;
            _code = code;
        }

        protected Workbook Workbook => _workbook;
        /// <summary>
        /// The default hooks do nothing. ParseSection calls them only for content of the requested
        /// section, so an override never sees the other sections. Append also receives P and N when
        /// no +/- offset follows them.
        /// </summary>
        protected virtual void Append(Codes code) { }
        /// <summary>
        /// number is the signed offset written after &amp;P or &amp;N: &amp;P-2 gives -2, and a
        /// bare &amp;P+ gives 0. isTotalPages is true only when the code was N.
        /// </summary>
        protected virtual void AppendPageNumber(int number, bool isTotalPages) { }
        protected virtual void AppendText(string text) { }
        /// <summary>
        /// Both hooks receive a reference to the parser's own _font state, so any change an
        /// override makes stays in Font for the rest of the parse.
        /// </summary>
        protected virtual void AppendColor(ref Color color) { }
        protected virtual void AppendFont(ref Font font) { }
        protected virtual void AppendFontSize(int fontSize) { }
        /// <summary>
        /// Copies length characters, starting index characters past codePtr, into a new string and
        /// forwards it to the string overload.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        [CLSCompliant(false)]
        protected virtual unsafe void AppendText(char* codePtr, int index, int length)
        {
            AppendText(new string(codePtr, index, length));
        }
        /// <summary>
        /// Emits the code and then the raw characters that could not be parsed after it, such as
        /// the text after &amp;K when no valid color follows.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        [CLSCompliant(false)]
        protected virtual unsafe void AppendInvalidCode(Codes code, char* codePtr, int index, int length)
        {
            Append(code);
            AppendText(codePtr, index, length);
        }

        /// <summary>
        /// Reads decimal digits from index, stopping at the first non-digit or past the inclusive
        /// last index length, and leaves index on the first character not consumed. For &amp;P+12x
        /// it yields 12 with index on 'x'; with no digits it yields 0 and index is unchanged. The
        /// value is accumulated in a long and narrowed to int on return.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        unsafe int ParseNumberCode(char* chars, ref int index, int length)
        {
            long result = 0;
            while (index <= length)
            {
                char value = chars[index];
                // Characters below '0' wrap to a large unsigned value, so the single n > 9 test
                // rejects everything outside '0'..'9'.
                uint n = unchecked((uint)(value - '0'));
                if (n > 9)
                    break;
                result = result * 10 + n;
                ++index;
            }
            return (int)result;
        }

        /// <summary>
        /// Parses what follows &amp;" with index on its first character: a name, or + / - for the
        /// major / minor theme font, ended by '"' or ','. An optional style ended by '"' may come
        /// next. &amp;"Arial,Bold" gives name Arial with Bold set and leaves index after the
        /// closing quote. Style words are matched case-insensitively, and any other style word
        /// changes nothing.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        unsafe Font ParseFontCode(char* chars, ref int index, int length)
        {
            var font = Font.EmptyInternal;
            var workbook = _workbook;
            var fontNameStartIndex = index;

            while (index <= length)
            {
                switch (chars[index])
                {
                    // A closing quote with no comma ends the code without a style. The text read
                    // so far becomes the name only when no name is set yet, for example by the
                    // theme lookup, and an empty name becomes null.
                    case '"':
                        if (string.IsNullOrEmpty(font._fontName))
                            font.Name = index != fontNameStartIndex ? new string(chars, fontNameStartIndex, index - fontNameStartIndex) : null;
                        ++index;
                        return font;
                    // The theme font is resolved through the workbook's theme when a workbook
                    // exists. ThemeFont is set again after that call so the result stays marked as
                    // a theme font. Because ThemeFont is no longer None, the text before ',' is
                    // not taken as the name.
                    case '+':
                        font.ThemeFont = ThemeFont.Major;
                        if (workbook != null)
                        {
                            // load custom font 
                            workbook.Theme.GetRenderFont(workbook, ref font);
                            font.ThemeFont = ThemeFont.Major;
                        }
                        break;
                    case '-':
                        font.ThemeFont = ThemeFont.Minor;
                        if (workbook != null)
                        {
                            // load custom font 
                            workbook.Theme.GetRenderFont(workbook, ref font);
                            font.ThemeFont = ThemeFont.Minor;
                        }
                        break;
                    // The comma ends the name. For a theme font the text before it is ignored,
                    // since the name came from the theme.
                    case ',':
                        if (font._themeFont == ThemeFont.None)
                            font.Name = index != fontNameStartIndex ? new string(chars, fontNameStartIndex, index - fontNameStartIndex) : null;
                        ++index;
                        goto parseModifiers;
                }
                ++index;
            }
            // The style runs to the next '"', and index ends just past that quote. For Bold the
            // quote sits at start+4 and index becomes start+5, so the switch below sees index -
            // start - 1 = 4.
            parseModifiers:
            fontNameStartIndex = index;
            while (index <= length)
            {
                if (chars[index] == '"')
                {
                    ++index;
                    break;
                }
                ++index;
            }
            // Only the exact lengths of the four known style words are checked. Bold Italic must
            // have exactly one space between its words, and Regular clears both flags.
            switch (index - fontNameStartIndex - 1)
            {
                case 4:
                    if ((chars[fontNameStartIndex] | 0x20) == 'b' && (chars[fontNameStartIndex + 1] | 0x20) == 'o' && (chars[fontNameStartIndex + 2] | 0x20) == 'l' && (chars[fontNameStartIndex + 3] | 0x20) == 'd')
                        font.Bold = true;
                    break;
                case 6:
                    if ((chars[fontNameStartIndex] | 0x20) == 'i' && (chars[fontNameStartIndex + 1] | 0x20) == 't' && (chars[fontNameStartIndex + 2] | 0x20) == 'a' && (chars[fontNameStartIndex + 3] | 0x20) == 'l' && (chars[fontNameStartIndex + 4] | 0x20) == 'i' && (chars[fontNameStartIndex + 5] | 0x20) == 'c')
                        font.Italic = true;
                    break;
                case 7:
                    if ((chars[fontNameStartIndex] | 0x20) == 'r' && (chars[fontNameStartIndex + 1] | 0x20) == 'e' && (chars[fontNameStartIndex + 2] | 0x20) == 'g' && (chars[fontNameStartIndex + 3] | 0x20) == 'u' && (chars[fontNameStartIndex + 4] | 0x20) == 'l' && (chars[fontNameStartIndex + 5] | 0x20) == 'a' && (chars[fontNameStartIndex + 6] | 0x20) == 'r')
                    {
                        font.Bold = false;
                        font.Italic = false;
                    }
                    break;
                case 11:
                    if ((chars[fontNameStartIndex] | 0x20) == 'b' && (chars[fontNameStartIndex + 1] | 0x20) == 'o' && (chars[fontNameStartIndex + 2] | 0x20) == 'l' && (chars[fontNameStartIndex + 3] | 0x20) == 'd' && chars[fontNameStartIndex + 4] == ' ' && (chars[fontNameStartIndex + 5] | 0x20) == 'i' && (chars[fontNameStartIndex + 6] | 0x20) == 't' && (chars[fontNameStartIndex + 7] | 0x20) == 'a' && (chars[fontNameStartIndex + 8] | 0x20) == 'l' && (chars[fontNameStartIndex + 9] | 0x20) == 'i' && (chars[fontNameStartIndex + 10] | 0x20) == 'c')
                    {
                        font.Bold = true;
                        font.Italic = true;
                    }
                    break;
            }
            return font;
        }

        /// <summary>
        /// Tries the theme form of a &amp;K code: a two-digit theme color index 1..12, a '+' or '-'
        /// sign, and a three-digit tint in percent within -100..100. &amp;K05+050 gives theme color
        /// 5 with tint 0.5 and moves index past the six characters. On failure, index and color are
        /// left unchanged and the caller tries the hex form.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        unsafe bool ParseColorThemeCode(char* chars, ref int index, int length, ref Color color)
        {
            // All six characters must lie within the string, with index+5 as the last of them.
            if (index + 5 <= length)
            {
                int themeColor = (chars[index] - 48) * 10 + (chars[index + 1] - 48);
                if (themeColor >= 1 && themeColor <= 12)
                {
                    var t = (ThemeColors)themeColor;

                    switch (chars[index + 2])
                    {
                        case '+':
                            themeColor = 1;
                            break;
                        case '-':
                            themeColor = -1;
                            break;
                        default:
                            goto failed;
                    }

                    // The sign set just above becomes the multiplier, so 03-025 gives -25 and a
                    // tint of -0.25.
                    themeColor *= ((chars[index + 3] - 48) * 100 +
                                   (chars[index + 4] - 48) * 10 +
                                   (chars[index + 5] - 48));

                    if (themeColor >= -100 && themeColor <= 100)
                    {
                        index += 6;
                        color = Spreadsheet.Color.FromThemeColor(t, themeColor / 100.0);
                        return true;
                    }
                }
            }
            failed:
            return false;
        }

        /// <summary>
        /// Reads exactly six hexadecimal digits of either case into value and advances index past
        /// them; FF8000 gives 0xFF8000. A non-hex character fails without moving index. Because the
        /// theme form needs a sign as its third character, no text matches both forms.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        unsafe bool ParseColorARGBCode(char* chars, ref int index, int length, out int value)
        {
            value = 0;
            if (index + 5 <= length)
            {
                int i = index,
                    end = index + 6;

                do
                {
                    char c = chars[i];
                    if (unchecked((uint)(c - 48)) <= 9)
                    {
                        value = (value << 4) + (c - '0');
                        continue;
                    }
                    // OR-ing 0x20 folds 'A'..'F' onto 'a'..'f'. Subtracting 'a' then maps them to
                    // 0..5, and anything else fails the unsigned < 6 test.
                    int n = unchecked((c | 0x20) - 97);
                    if (unchecked((uint)n) < 6)
                        value = (value << 4) + (n + 10);
                    else
                        goto failed;
                }
                while (unchecked(++i) < end);

                index += 6;
                return true;
            }
            failed:
            return false;
        }

        /// <summary>
        /// Reads the digits of a size code such as &amp;12 and leaves index on the first character
        /// not consumed. When no digit follows, it returns false with fontSize 0 and index
        /// unchanged, and the caller treats the character as an unknown code.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        unsafe bool ParseFontSizeCode(char* chars, ref int index, int length, out int fontSize)
        {
            int start = index,
                result = 0;

            for (; index <= length; ++index)
            {
                int n = unchecked(chars[index] - '0');
                if (unchecked((uint)n) > 9) break;
                int p = result * 10 + n;
                // A digit that would push the size above 409 is not consumed. &500 reads 50 and
                // leaves the last 0 to be emitted as literal text.
                if (p > 409) break;
                result = p;
            }

            if (index > start)
            {
                // A size of zero, as in &0, is raised to 1.
                if (result == 0)
                    result = 1;
                fontSize = result;
                return true;
            }
            fontSize = 0;
            return false;
        }

        /// <summary>
        /// ParseSection calls OnBeforeParsing first and OnAfterParsing last. It calls
        /// OnStartSection for the initial center section and for every &amp;L, &amp;C or &amp;R it
        /// meets, whether or not that section was requested.
        /// </summary>
        protected virtual void OnBeforeParsing() { }
        protected virtual void OnAfterParsing() { }
        protected virtual void OnStartSection(Section section) { }

        /// <summary>
        /// Holds the font state built so far. Font, color and size codes update it even outside the
        /// requested section, and a section switch does not reset it.
        /// </summary>
        protected Font Font => _font;

        /// <summary>
        /// Parses the whole string once and emits only the content of section, or all of it for
        /// Any. Code letters are matched in either case. Branches that consume characters through a
        /// helper use continue; the rest fall through to the ++index that steps past the code
        /// character.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public unsafe void ParseSection(Section section)
        {
            if (_code == null)
                return;

            OnBeforeParsing();
            // Text before the first &L, &C or &R belongs to the center section.
            var section2 = Section.Center;
            OnStartSection(Section.Center);

            // doCode tells whether the current section is the requested one. The *WasFound flags
            // let through one &G per section.
            bool doCode = section == Section.Any || section == Section.Center,
                leftWasFound = false,
                centerWasFound = false,
                rightWasFound = false;
            // substringIndex is the start of the pending literal run, or -1 when there is none.
            // endIndex is the last valid index and is passed to the helpers as their inclusive
            // limit.
            int index = 0,
                substringIndex = -1,
                endIndex = _code.Length - 1;
            // _font starts empty on each call, so font state does not carry over from an earlier
            // parse.
            _font = Font.EmptyInternal;
            // auxBuffer gathers the word between &[ and ], and parsingAuxBuffer is set while
            // inside it.
            string auxBuffer = string.Empty;
            bool parsingAuxBuffer = false;
            int fromIndex = 0,
                length;
            // Pinning the string lets the helpers read it through a pointer while it cannot move.
            fixed (char* chars = _code)
            {
                while (index <= endIndex)
                {
                    char value = chars[index];
                    if (value != '&')
                    {
                        // A ']' ends a bracketed word: the pending run is added to auxBuffer, and
                        // the word is looked up in the workbook set's language package. If the
                        // package maps Page to P, then &[Page]+1 becomes AppendPageNumber(1,
                        // false).
                        if (value == ']')
                        {
                            if (parsingAuxBuffer)
                            {
                                parsingAuxBuffer = false;
                                if (substringIndex != -1)
                                {
                                    auxBuffer += new string(chars, substringIndex, index - substringIndex);
                                    substringIndex = -1;
                                }
                            }
                            string word = auxBuffer;
                            auxBuffer = string.Empty;
                            var package = _workbook._workbookSet.LanguagePackage;
                            var code = package.ParseHeaderFooterCode(word);
                            switch (code)
                            {
                                // P and N may carry a signed offset right after the ']'; without
                                // one, the bare code is appended.
                                case Codes.P:
                                case Codes.N:
                                {
                                    var codeToAppend = code;
                                    if (index < endIndex)
                                    {
                                        switch (chars[index + 1])
                                        {
                                            case '+':
                                                index += 2;
                                                var number = ParseNumberCode(chars, ref index, endIndex);
                                                if (doCode)
                                                    AppendPageNumber(number, codeToAppend == Codes.N);
                                                continue;
                                            case '-':
                                                index += 2;
                                                var number2 = -ParseNumberCode(chars, ref index, endIndex);
                                                if (doCode)
                                                    AppendPageNumber(number2, codeToAppend == Codes.N);
                                                continue;
                                        }
                                    }
                                    if (doCode)
                                        Append(code);
                                    ++index;
                                    continue;
                                }
                                // An unrecognized word is emitted as text, without its brackets.
                                case Codes.Unknown:
                                {
                                    if (doCode)
                                        AppendText(word);
                                    ++index;
                                    continue;
                                }
                                default:
                                {
                                    if (doCode)
                                        Append(code);
                                    ++index;
                                    continue;
                                }
                            }
                        }
                        // Any other character only extends the pending run, which is emitted when
                        // the next '&' or the end of the string is reached.
                        if (substringIndex == -1)
                            substringIndex = index;
                        ++index;
                        continue;
                    }
                    // A '&' first flushes the pending run (into auxBuffer while inside brackets),
                    // so literal text keeps its place before the code. Outside the requested
                    // section the run is dropped.
                    if (substringIndex != -1)
                    {
                        if (doCode)
                        {
                            if (parsingAuxBuffer)
                                auxBuffer += new string(chars, substringIndex, index - substringIndex);
                            else
                                AppendText(chars, substringIndex, index - substringIndex);
                        }
                        substringIndex = -1;
                    }
                    // A '&' as the last character is dropped.
                    if (++index > endIndex)
                        break;

                    switch (chars[index])
                    {
                        // Switching section recomputes doCode and notifies the subclass. The
                        // letter itself is then skipped by the ++index after the switch.
                        case 'L':
                        case 'l':
                        {
                            doCode = section == Section.Left || section == Section.Any;
                            section2 = Section.Left;
                            OnStartSection(Section.Left);
                            break;
                        }
                        case 'R':
                        case 'r':
                        {
                            doCode = section == Section.Right || section == Section.Any;
                            section2 = Section.Right;
                            OnStartSection(Section.Right);
                            break;
                        }
                        case 'C':
                        case 'c':
                        {
                            doCode = section == Section.Center || section == Section.Any;
                            section2 = Section.Center;
                            OnStartSection(Section.Center);
                            break;
                        }
                        case 'E':
                        case 'e':
                        {
                            if (doCode)
                                Append(Codes.E);
                            break;
                        }
                        case 'X':
                        case 'x':
                        {
                            if (doCode)
                                Append(Codes.X);
                            break;
                        }
                        case 'Y':
                        case 'y':
                        {
                            if (doCode)
                                Append(Codes.Y);
                            break;
                        }
                        case 'B':
                        case 'b':
                        {
                            if (doCode)
                                Append(Codes.B);
                            break;
                        }
                        case 'I':
                        case 'i':
                        {
                            if (doCode)
                                Append(Codes.I);
                            break;
                        }
                        case 'U':
                        case 'u':
                        {
                            if (doCode)
                                Append(Codes.U);
                            break;
                        }
                        case 'S':
                        case 's':
                        {
                            if (doCode)
                                Append(Codes.S);
                            break;
                        }
                        // An &" at the very end stops parsing. Otherwise _font is replaced by the
                        // font ParseFontCode builds from Font.EmptyInternal, so earlier color and
                        // size codes no longer show in Font. The font is reported only outside
                        // brackets.
                        case '"':
                        {
                            if (++index > endIndex)
                                goto end;
                            _font = ParseFontCode(chars, ref index, endIndex);
                            if (doCode && !parsingAuxBuffer)
                                AppendFont(ref _font);
                            continue;
                        }
                        // The theme form is tried first, then six hex digits, and both write
                        // straight into _font's color.
                        case 'K':
                        case 'k':
                        {
                            if (++index > endIndex)
                                goto end;
                            if (ParseColorThemeCode(chars, ref index, endIndex, ref _font._color))
                            {
                                if (doCode && !parsingAuxBuffer)
                                    AppendColor(ref _font._color);
                            }
                            else
                            {
                                int argb;
                                if (ParseColorARGBCode(chars, ref index, endIndex, out argb))
                                {
                                    // Setting the top byte makes the color opaque, so &KFF0000
                                    // yields FromArgb(0xFFFF0000).
                                    _font._color = Color.FromArgb(argb | unchecked((int)0xFF000000));
                                    if (doCode && !parsingAuxBuffer)
                                        AppendColor(ref _font._color);
                                }
                                else
                                {
                                    // When neither form matches, the text from after K up to the
                                    // next '&' is reported through AppendInvalidCode as K plus
                                    // that raw text.
                                    substringIndex = index;
                                    do ++index;
                                    while (index <= endIndex && chars[index] != '&');
                                    if (index != substringIndex)
                                    {
                                        if (doCode)
                                            AppendInvalidCode(Codes.K, chars, substringIndex, index - substringIndex);
                                    }
                                    substringIndex = -1;
                                }
                            }
                            continue;
                        }
                        case 'D':
                        case 'd':
                        {
                            if (doCode)
                                Append(Codes.D);
                            break;
                        }
                        case 'T':
                        case 't':
                        {
                            if (doCode)
                                Append(Codes.T);
                            break;
                        }
                        case 'F':
                        case 'f':
                        {
                            if (doCode)
                                Append(Codes.F);
                            break;
                        }
                        case 'A':
                        case 'a':
                        {
                            if (doCode)
                                Append(Codes.A);
                            break;
                        }
                        // &P+3 gives AppendPageNumber(3, false) and &P-1 gives -1. The helper
                        // leaves index on the first character after the digits, so the loop
                        // continues from there.
                        case 'P':
                        case 'p':
                        {
                            var code = Codes.P;
                            if (index < endIndex)
                            {
                                switch (chars[index + 1])
                                {
                                    case '+':
                                        index += 2;
                                        int num = ParseNumberCode(chars, ref index, endIndex);
                                        if (doCode)
                                            AppendPageNumber(num, code == Codes.N);
                                        continue;
                                    case '-':
                                        index += 2;
                                        int num2 = -ParseNumberCode(chars, ref index, endIndex);
                                        if (doCode)
                                            AppendPageNumber(num2, code == Codes.N);
                                        continue;
                                }
                            }
                            if (doCode)
                                Append(code);
                            break;
                        }
                        // && stands for a literal ampersand and is reported as the Amp code.
                        case '&':
                        {
                            if (doCode)
                                Append(Codes.Amp);
                            break;
                        }
                        // Same handling as P, but isTotalPages comes out true.
                        case 'N':
                        case 'n':
                        {
                            var code = Codes.N;
                            if (index < endIndex)
                            {
                                switch (chars[index + 1])
                                {
                                    case '+':
                                        index += 2;
                                        int num = ParseNumberCode(chars, ref index, endIndex);
                                        if (doCode)
                                            AppendPageNumber(num, code == Codes.N);
                                        continue;
                                    case '-':
                                        index += 2;
                                        int num2 = -ParseNumberCode(chars, ref index, endIndex);
                                        if (doCode)
                                            AppendPageNumber(num2, code == Codes.N);
                                        continue;
                                }
                            }
                            if (doCode)
                                Append(code);
                            break;
                        }
                        case 'Z':
                        case 'z':
                        {
                            if (doCode)
                                Append(Codes.Z);
                            break;
                        }
                        // Only the first &G in each section is appended. The flags survive section
                        // switches, so &L&G&C&L&G still yields one picture for the left section.
                        case 'G':
                        case 'g':
                        {
                            if (!doCode)
                                break;

                            switch (section2)
                            {
                                case Section.Center:
                                    if (centerWasFound)
                                        break;
                                    centerWasFound = true;
                                    goto drawPicture;
                                case Section.Left:
                                    if (leftWasFound)
                                        break;
                                    leftWasFound = true;
                                    goto drawPicture;
                                case Section.Right:
                                    if (rightWasFound)
                                        break;
                                    rightWasFound = true;

                                    drawPicture:
                                    Append(Codes.G);
                                    break;
                            }
                            break;
                        }
                        // &[ starts a bracketed word; its characters are gathered as a pending run
                        // and added to auxBuffer at ']'.
                        case '[':
                            parsingAuxBuffer = true;
                            ++index;
                            continue;
                        // Digits after '&' form a size code, which updates _font and continues
                        // after the digits. Otherwise the unknown code character is skipped and
                        // the text up to the next '&' is emitted, so &Qabc yields abc.
                        default:
                        {
                            int fontSize;
                            if (ParseFontSizeCode(chars, ref index, endIndex, out fontSize))
                            {
                                _font._fontSize = fontSize;
                                if (doCode && !parsingAuxBuffer)
                                    AppendFontSize(fontSize);
                            }
                            else
                            {
                                fromIndex = index + 1;
                                index = fromIndex;
                                while (index <= endIndex && chars[index] != '&')
                                    ++index;
                                if (doCode)
                                {
                                    length = index - fromIndex;
                                    if (length > 0)
                                    {
                                        if (parsingAuxBuffer)
                                            auxBuffer += new string(chars, fromIndex, length);
                                        else
                                            AppendText(chars, fromIndex, length);
                                    }
                                }
                            }
                            continue;
                        }
                    }
                    // Single-character codes step past their letter here.
                    ++index;
                    continue;
                    end:
                    break;
                }
                // Text after the last code is still pending and is emitted now.
                if (doCode && substringIndex != -1)
                    AppendText(chars, substringIndex, index - substringIndex);
            }
            OnAfterParsing();
        }


        /// <summary>
        /// _code is the format string and is never changed after construction; _workbook may be
        /// null.
        /// </summary>
        Workbook _workbook;
        string _code;
        Font _font;
    }
}
