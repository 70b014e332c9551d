/*
 * Validates one character at a time against a set of allowed character kinds built from a format
 * string of marker characters. Setting Format runs ParseFormat first, which turns each marker into
 * CharType flags and sets the inherited Include flag from a leading '^'; the new string is stored
 * only if parsing succeeds. IsValid then reads those flags: tab, CR and LF follow Include, the All
 * set and allowed surrogates pass at once, and other characters are split by width into a DBCS or
 * SBCS branch that tries each enabled kind in a fixed order. Character-class tests are delegated
 * to CharHelper through small private wrappers.
 */
using System;
using System.Globalization;

namespace GrapeCity.Win.Text.Filters
{
    /// <summary>
    /// Summary description for TextFilter.
    /// </summary>
    [Serializable()]
    internal class TextFilter : CharacterFilter
    {
        #region Private private classes

        /// <summary>
        /// Each kind has a base bit plus two neighbouring bits, one for the full-width variant and
        /// one for the half-width one. Every DBCS_ value also carries the DBCS bit 0x80000000, and
        /// every SBCS_ value the SBCS bit 0x40000000. For example, DBCS_UpperAlphabet 0x80000006 is
        /// DBCS | UpperAlphabet | 0x2 and SBCS_UpperAlphabet 0x40000005 is SBCS | UpperAlphabet |
        /// 0x1, so checks compare the full value and the two variants never satisfy each other.
        /// </summary>
        [Flags]
        private enum CharType : ulong
        {
            UpperAlphabet = 0x00000004,
            DBCS_UpperAlphabet = 0x80000006,
            SBCS_UpperAlphabet = 0x40000005,
            LowerAlphabet = 0x00000020,
            DBCS_LowerAlphabet = 0x80000030,
            SBCS_LowerAlphabet = 0x40000028,
            Number = 0x00000100,
            DBCS_Number = 0x80000180,
            SBCS_Number = 0x40000140,
            Binary = 0x00000800,
            DBCS_Binary = 0x80000C00,
            SBCS_Binary = 0x40000A00,
            Hexadecimal = 0x00004000,
            DBCS_Hexadecimal = 0x80006000,
            SBCS_Hexadecimal = 0x40005000,
            Symbol = 0x00020000,
            DBCS_Symbol = 0x80030000,
            SBCS_Symbol = 0x40028000,
            NumberSymbol = 0x00100000,
            DBCS_NumberSymbol = 0x80180000,
            SBCS_NumberSymbol = 0x40140000,
            Katakana = 0x00800000,
            DBCS_Katakana = 0x80C00000,
            SBCS_Katakana = 0x40A00000,
            DBCS_Hiragana = 0x81000000,
            Upper_SBCS_Katakana = 0x48000000,
            Upper_DBCS_Katakana = 0x90000000,
            Upper_DBCS_Hiragana = 0xA0000000,
            /// <summary>
            /// All is exactly DBCS_All | SBCS_All, and IsValid compares it for equality, so that
            /// shortcut fires only when no other flag is set alongside them.
            /// </summary>
            All = 0xC6000000,
            DBCS_All = 0x84000000,
            SBCS_All = 0x42000000,
            DBCS = 0x80000000,
            SBCS = 0x40000000,
            /// <summary>
            /// Needs the ulong base type because it lies above 32 bits; Emoji and IVS share its
            /// value, so the single 'Ｔ' marker covers all three names.
            /// </summary>
            Surrogate = 0x100000000,
            /// <summary>
            /// Surrogate = Emoji
            /// </summary>
            Emoji = Surrogate,
            /// <summary>
            /// Surrogate = IVS
            /// </summary>
            IVS = Surrogate,
        }

        #endregion

        #region Private private fields

        private string _format = string.Empty;
        /// <summary>
        /// Starts as All, so a new filter accepts every character until a format is set.
        /// </summary>
        private CharType _allowTypes = CharType.All;

        #endregion

        #region Public public properties

        public string Format
        {
            get { return this._format; }
            set
            {
                // Reparsing is skipped when the value is unchanged; ParseFormat runs before the
                // assignment, so a format that throws leaves the old string in place.
                if (this.Format != value)
                {
                    this.ParseFormat(value);
                    this._format = value;
                }
            }
        }

        public bool AllowDBCS
        {
            get
            {
                // Any DBCS marker sets the DBCS bit, so this is true as soon as one full-width
                // marker is in the format.
                bool bsDBCS = ((this._allowTypes & CharType.DBCS_All) != 0);
                // Compared with Include: with format "^A", Include is false and no DBCS bit is
                // set, so false == false and AllowDBCS returns true.
                return (bsDBCS == Include);
            }
        }

        public bool AllowSBCS
        {
            get
            {
                bool bsSBCS = ((this._allowTypes & CharType.SBCS_All) != 0);
                // The same rule applies to half-width markers: format "Ａ" sets no SBCS bit while
                // Include is true, so AllowSBCS is false.
                return (bsSBCS == Include);
            }
        }
        #endregion

        #region Construction

        public TextFilter()
            : base()
        {
        }
        #endregion

        #region Protected_virtual_methods

        /// <summary>
        /// Builds _allowTypes by OR-ing the flags of each marker, so repeated markers add nothing.
        /// A '^' anywhere but first, or any unknown character, throws ArgumentException after
        /// restoring the earlier flags and Include.
        /// </summary>
        protected virtual void ParseFormat(string format)
        {
            // The old Include and flags are kept for rollback, and Include is reset to true so a
            // format without a leading '^' means include mode.
            bool tempInclude = this.Include;
            this.Include = true;
            CharType tempType = _allowTypes;
            _allowTypes = 0;
            // Null or empty formats allow every kind in include mode.
            if (format == null || format.Length == 0)
            {
                _allowTypes = CharType.All;
                return;
            }
            // A lone '^' gives All with Include false; a leading '^' followed by markers keeps the
            // loop's flags instead, so "^9" yields SBCS_Number with Include false.
            if (format == "^")
            {
                this.Include = false;
                _allowTypes= CharType.All;
                return;
            }
            for (int i = 0; i < format.Length; i++)
            {
                switch (format[i])
                {
                    case '^':
                        // Only the first position may hold '^', so "9^" throws.
                        if (i == 0)
                        {
                            this.Include = false;
                        }
                        else
                        {
                            this._allowTypes = tempType;
                            this.Include = tempInclude;
                            throw new ArgumentException(SR.GetString(CultureInfo.CurrentUICulture, "Exception.TextFilter.Format.Invalid"));
                        }
                        break;
                    // Full-width markers select the DBCS_ flags and the matching half-width
                    // letters the SBCS_ flags, so "Ａa" gives 0x80000006 | 0x40000028.
                    case 'Ａ':
                        this._allowTypes |= CharType.DBCS_UpperAlphabet;
                        break;
                    case 'A':
                        this._allowTypes |= CharType.SBCS_UpperAlphabet;
                        break;
                    case 'ａ':
                        this._allowTypes |= CharType.DBCS_LowerAlphabet;
                        break;
                    case 'a':
                        this._allowTypes |= CharType.SBCS_LowerAlphabet;
                        break;
                    case 'Ｋ':
                        this._allowTypes |= CharType.DBCS_Katakana;
                        break;
                    case 'K':
                        this._allowTypes |= CharType.SBCS_Katakana;
                        break;
                    case '９':
                        this._allowTypes |= CharType.DBCS_Number;
                        break;
                    case '9':
                        this._allowTypes |= CharType.SBCS_Number;
                        break;
                    case '＃':
                        this._allowTypes |= CharType.DBCS_NumberSymbol;
                        break;
                    case '#':
                        this._allowTypes |= CharType.SBCS_NumberSymbol;
                        break;
                    case '＠':
                        this._allowTypes |= CharType.DBCS_Symbol;
                        break;
                    case '@':
                        this._allowTypes |= CharType.SBCS_Symbol;
                        break;
                    case 'Ｂ':
                        this._allowTypes |= CharType.DBCS_Binary;
                        break;
                    case 'B':
                        this._allowTypes |= CharType.SBCS_Binary;
                        break;
                    case 'Ｘ':
                        this._allowTypes |= CharType.DBCS_Hexadecimal;
                        break;
                    case 'X':
                        this._allowTypes |= CharType.SBCS_Hexadecimal;
                        break;
                    case 'Ｊ':
                        this._allowTypes |= CharType.DBCS_Hiragana;
                        break;
                    // Ｚ and H enable every full-width or every half-width character; given
                    // together, they make the flags equal All.
                    case 'Ｚ':
                        this._allowTypes |= CharType.DBCS_All;
                        break;
                    case 'H':
                        this._allowTypes |= CharType.SBCS_All;
                        break;
                    case 'N':
                        this._allowTypes |= CharType.Upper_SBCS_Katakana;
                        break;
                    case 'Ｎ':
                        this._allowTypes |= CharType.Upper_DBCS_Katakana;
                        break;
                    case 'Ｇ':
                        this._allowTypes |= CharType.Upper_DBCS_Hiragana;
                        break;
                    // Ｔ is the only marker that admits surrogate code units.
                    case 'Ｔ':
                        this._allowTypes |= CharType.Surrogate;
                        break;
                    default:
                        // Puts back the earlier flags and Include before throwing so the filter
                        // stays usable.
                        this._allowTypes = tempType;
                        this.Include = tempInclude;
                        throw new ArgumentException(SR.GetString(CultureInfo.CurrentUICulture, "Exception.TextFilter.Format.Invalid"));

                }
            }
            
        }
        #endregion

        /// <summary>
        /// Always reports a length of one, even for a surrogate, so a surrogate pair is checked one
        /// code unit per call. text[index] throws when index is outside the string.
        /// </summary>
        public override bool IsValid(string text, int index, out int charLength)
        {
            char cInput = text[index];
            charLength = 1;
            
            switch (cInput)
            {
                // Tab, CR and LF bypass the flags and are accepted exactly when the filter is in
                // include mode.
                case '\t':
                case '\r':
                case '\n':
                    return this.Include;
            }

            bool bOk = false;
            // Exact equality: an empty format, "^", or a format made only of Ｚ and H markers
            // accepts every remaining character here, whatever Include is.
            if (this._allowTypes == CharType.All)
            {
                return true;
            }

            // Without the Surrogate flag, a surrogate code unit falls through to the width test
            // like any other character.
            if (Char.IsSurrogate(cInput) && ((this._allowTypes & CharType.Surrogate) == CharType.Surrogate))
            {
                return true;
            }

            // Full-width characters can pass only through DBCS flags, and all others only through
            // SBCS flags, so format "A" alone rejects full-width letters.
            if (GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.IsFullWidth(cInput))
            {
                //DBCS
                if ((this._allowTypes & CharType.DBCS) != CharType.DBCS)
                {
                    return false; //Not always false but it's an exceptional case.
                }

                // Kinds are tried in a fixed order, and the first one whose flags are set and
                // whose test matches decides; later branches are not reached.
                if ((this._allowTypes & CharType.DBCS_All) == CharType.DBCS_All)
                {
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.DBCS_LowerAlphabet) == CharType.DBCS_LowerAlphabet) && this.IsLower(cInput)) 
                {
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.DBCS_UpperAlphabet) == CharType.DBCS_UpperAlphabet) && this.IsUpper(cInput)) 
                {
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.DBCS_Number) == CharType.DBCS_Number) && this.IsNumber(cInput))
                {
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.DBCS_Binary) == CharType.DBCS_Binary) && this.IsBinary(cInput))
                {
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.DBCS_Hexadecimal) == CharType.DBCS_Hexadecimal) && this.IsHex(cInput)) 
                {
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.DBCS_Symbol) == CharType.DBCS_Symbol) && (this.IsSymbol(cInput))) 
                {
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.DBCS_NumberSymbol) == CharType.DBCS_NumberSymbol) && (this.IsNumberSymbol(cInput)))
                {
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.DBCS_Katakana) == CharType.DBCS_Katakana) && this.IsKatakana(cInput))
                {
                    // In exclude mode, a katakana character that CharHelper also reports as
                    // hiragana is matched only when the DBCS_Hiragana flag is set as well; a plain
                    // katakana character matches either way.
                    if (this.Include)
                    {
                        bOk = true;
                    }
                    else
                    {
                        bool hiragana = this.IsHiragana(cInput);
                        if (!hiragana)
                        {
                            bOk = true;
                        }
                        else 
                        {
                            bOk = ((this._allowTypes & CharType.DBCS_Hiragana) == CharType.DBCS_Hiragana);
                        }
                    }
                }
                else if (((this._allowTypes & CharType.DBCS_Hiragana) == CharType.DBCS_Hiragana) && this.IsHiragana(cInput))
                {
                    // Reached only when the katakana branch did not match, so in exclude mode a
                    // hiragana character that is also reported as katakana gets false here, since
                    // DBCS_Katakana must then be unset.
                    if (this.Include)
                    {
                        bOk = true;
                    }
                    else
                    {
                        bool katakana = this.IsKatakana(cInput);
                        if (!katakana)
                        {
                            bOk = true;
                        }
                        else 
                        {
                            bOk = ((this._allowTypes & CharType.DBCS_Katakana) == CharType.DBCS_Katakana);
                        }
                    }
                }
                else if (((this._allowTypes & CharType.Upper_DBCS_Katakana) == CharType.Upper_DBCS_Katakana) && this.IsKatakana(cInput) && this.IsUpperKana(cInput))
                {
                    // The upper-kana flags are checked after the plain kana ones, so they only
                    // decide characters the plain kana branches did not match.
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.Upper_DBCS_Hiragana) == CharType.Upper_DBCS_Hiragana) && this.IsHiragana(cInput) && this.IsUpperKana(cInput))
                {
                    bOk = true;
                }
            }
            else
            {
                //SBCS
                if ((this._allowTypes & CharType.SBCS) != CharType.SBCS)
                {
                    // No half-width marker was given, so no half-width character passes.
                    return false;
                }
                // Same first-match order as the full-width branch, but with no lower-priority
                // hiragana checks.
                if ((this._allowTypes & CharType.SBCS_All) == CharType.SBCS_All)
                {
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.SBCS_LowerAlphabet) == CharType.SBCS_LowerAlphabet) && this.IsLower(cInput)) 
                { 
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.SBCS_UpperAlphabet) == CharType.SBCS_UpperAlphabet) && this.IsUpper(cInput))
                { 
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.SBCS_Number) == CharType.SBCS_Number) && this.IsNumber(cInput)) 
                { 
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.SBCS_Binary) == CharType.SBCS_Binary) && this.IsBinary(cInput)) 
                { 
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.SBCS_Hexadecimal) == CharType.SBCS_Hexadecimal) && this.IsHex(cInput)) 
                { 
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.SBCS_Symbol) == CharType.SBCS_Symbol) && this.IsSymbol(cInput)) 
                { 
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.SBCS_NumberSymbol) == CharType.SBCS_NumberSymbol) && this.IsNumberSymbol(cInput))
                { 
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.SBCS_Katakana) == CharType.SBCS_Katakana) && this.IsKatakana(cInput)) 
                {
                    // Half-width katakana has no exclude-mode hiragana check, unlike the
                    // full-width branch.
                    bOk = true;
                }
                else if (((this._allowTypes & CharType.Upper_SBCS_Katakana) == CharType.Upper_SBCS_Katakana) && this.IsKatakana(cInput) && this.IsUpperKana(cInput)) { bOk = true; }

            }
            // False when no enabled kind matched.
            return bOk;
        }

        #region Private private methods

        private bool IsUpper(char c)
        {
            return GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.IsUpper(c);
        }
        private bool IsLower(char c)
        {
            return GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.IsLower(c);
        }
        private bool IsNumber(char c)
        {
            return GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.IsDigit(c);
        }
        /// <summary>
        /// Full-width input is first converted to half width, so one comparison covers both widths;
        /// IsHex and IsNumberSymbol do the same.
        /// </summary>
        private bool IsBinary(char c)
        {
            c = GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.IsFullWidth(c) ?
            GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.ToHalfWidth(c) : c;
            return (c == '0' || c == '1');
        }
        private bool IsHex(char c)
        {
            c = GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.IsFullWidth(c) ?
            GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.ToHalfWidth(c) : c;
            return (c == 'A' || c == 'B' || c == 'C' || c == 'D' ||
                    c == 'E' || c == 'F' || c == 'a' || c == 'b' ||
                    c == 'c' || c == 'd' || c == 'e' || c == 'f' ||
                    GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.IsDigit(c));
        }
        /// <summary>
        /// Any character that .NET classes as a symbol or as punctuation counts, at either width.
        /// </summary>
        private bool IsSymbol(char c)
        {
            return (Char.IsSymbol(c) || Char.IsPunctuation(c));
        }
        /// <summary>
        /// Digits plus the listed sign, currency, percent, backslash and separator characters.
        /// </summary>
        private bool IsNumberSymbol(char c)
        {
            c = GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.IsFullWidth(c) ?
            GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.ToHalfWidth(c) : c;
            return (GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.IsDigit(c) || c == '+' || c == '-' || 
                c == '$' || c == '%' || c == '\\' || c == ',' || c == '.');
        }
        private bool IsKatakana(char c)
        {
            return GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.IsKatakana(c);
        }
        private bool IsHiragana(char c)
        {
            return GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.IsHiragana(c);
        }
        private bool IsDBCS(char c)
        {
            return GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.IsFullWidth(c);
        }
        private bool IsSBCS(char c)
        {
            return (!GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.IsFullWidth(c));
        }
        private bool IsUpperKana(char c)
        {
            return GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.IsUpperKana(c);
        }
        #endregion
    }
}
