using CharHelper = global::GrapeCity.Framework.Spread.InputMan.CellType.CharHelper; // 094's built character tests (one copy)
using System;
using System.Globalization;
using C1.Framework;
using C1.Win.Input.GrapeCity.Resources;

namespace C1.Win.Input.GrapeCity.Text.Filters
{
    /// <summary>
    /// <para>Encapsulates a string that defines the type of text input expected.</para>
    /// </summary>
	[Serializable]
	class TextFilter : CharacterFilter
	{
        #region Private Field

        /// <summary>
        /// The empty format matches the default of all types, so setting Format to an empty string
        /// never reparses.
        /// </summary>
        private string _format = string.Empty;
        /// <summary>
        /// Starts as All, matching what an empty or null format produces in ApplyFormat.
        /// </summary>
        private CharType _allowTypes = CharType.All;

        #endregion Private Field

        #region CharType

        /// <summary>
        /// Specifies the type of characters the mask allows.
        /// </summary>
        [System.Serializable]
        [Flags]
        enum CharType : ulong
        {
            /// <summary>
            /// Upper case alphabet.
            /// </summary>
            UpperAlphabet = 0x00000004,
            /// <summary>
            /// DBCS upper case alphabet.
            /// </summary>
            DBCS_UpperAlphabet = 2147483648 | UpperAlphabet | 0x00000002,
            /// <summary>
            /// SBCS upper case alphabet.
            /// </summary>
            SBCS_UpperAlphabet = 1073741824 | UpperAlphabet | 0x00000001,
            /// <summary>
            /// Lower case alphabet.
            /// </summary>
            LowerAlphabet = 0x00000020,
            /// <summary>
            /// DBCS lower case alphabet.
            /// </summary>
            DBCS_LowerAlphabet = 2147483648 | LowerAlphabet | 0x00000010,
            /// <summary>
            /// SBCS lower case alphabet.
            /// </summary>
            SBCS_LowerAlphabet = 1073741824 | LowerAlphabet | 0x00000008,
            /// <summary>
            /// 0-9.
            /// </summary>
            Number = 0x00000100,
            /// <summary>
            /// DBCS;0-9.
            /// </summary>
            DBCS_Number = 2147483648 | Number | 0x00000080,
            /// <summary>
            /// SBCS;0-9.
            /// </summary>
            SBCS_Number = 1073741824 | Number | 0x00000040,
            /// <summary>
            /// Binary number.
            /// </summary>
            Binary = 0x00000800,
            /// <summary>
            /// DBCS Binary number.
            /// </summary>
            DBCS_Binary = 2147483648 | Binary | 0x00000400,
            /// <summary>
            /// SBCS Binary number.
            /// </summary>
            SBCS_Binary = 1073741824 | Binary | 0x00000200,
            /// <summary>
            /// Hexadecimalic number.
            /// </summary>
            Hexadecimal = 0x00004000,
            /// <summary>
            /// DBCS Hexadecimalic number.
            /// </summary>
            DBCS_Hexadecimal = 2147483648 | Hexadecimal | 0x00002000,
            /// <summary>
            /// SBCS Hexadecimalic number.
            /// </summary>
            SBCS_Hexadecimal = 1073741824 | Hexadecimal | 0x00001000,
            /// <summary>
            /// Symbol.
            /// </summary>
            Symbol = 0x00020000,
            /// <summary>
            /// DBCS symbol.
            /// </summary>
            DBCS_Symbol = 2147483648 | Symbol | 0x00010000,
            /// <summary>
            /// SBCS symbol.
            /// </summary>
            SBCS_Symbol = 1073741824 | Symbol | 0x00008000,
            /// <summary>
            /// Signed number symbol.
            /// </summary>
            NumberSymbol = 0x00100000,
            /// <summary>
            /// DBCS Signed numbmer symbol
            /// </summary>
            DBCS_NumberSymbol = 2147483648 | NumberSymbol | 0x00080000,
            /// <summary>
            /// SBCS Signed numbmer symbol
            /// </summary>
            SBCS_NumberSymbol = 1073741824 | NumberSymbol | 0x00040000,
            /// <summary>
            /// Katakana.
            /// </summary>
            Katakana = 0x00800000,
            /// <summary>
            /// DBCS Katakana.
            /// </summary>
            DBCS_Katakana = 2147483648 | Katakana | 0x00400000,
            /// <summary>
            /// SBCS Katakana.
            /// </summary>
            SBCS_Katakana = 1073741824 | Katakana | 0x00200000,
            /// <summary>
            /// DBCS hirakana .
            /// </summary>
            DBCS_Hiragana = 2147483648 | 0x01000000,
            /// <summary>
            /// SBCS upper katakana.
            /// </summary>
            Upper_SBCS_Katakana = SBCS | 0x08000000,
            /// <summary>
            /// DBCS upper katakana.
            /// </summary>
            Upper_DBCS_Katakana = DBCS | 0x10000000,
            /// <summary>
            /// DBCS upper hirakana.
            /// </summary>
            Upper_DBCS_Hiragana = DBCS | 0x20000000,
            /// <summary>
            /// All.
            /// </summary>
            All = 0xC6000000,
            /// <summary>
            /// DBCS All.
            /// </summary>
            DBCS_All = DBCS | 0x04000000,
            /// <summary>
            /// SBCS All.
            /// </summary>
            SBCS_All = SBCS | 0x02000000,
            /// <summary>
            /// DBCS.
            /// </summary>
            DBCS = 2147483648,
            /// <summary>
            /// SBCS.
            /// </summary>
            SBCS = 1073741824,
            /// <summary>
            /// Surrogate.
            /// </summary>
            Surrogate = 4294967296,
            /// <summary>
            /// Emoji.
            /// </summary>
            Emoji = 4294967296,
            /// <summary>
            /// IVS.
            /// </summary>
            IVS = 4294967296,
        }

        #endregion CharType  

        #region Format

        /// <summary>
        ///  Gets or sets the format of input text that the formatter uses to format.
        /// </summary>
        public string Format
        {
            get { return _format; }
            set
            {
                // ApplyFormat runs before the field is stored, so a format that throws leaves the
                // previous format string in place.
                if (Format != value)
                {
                    this.ApplyFormat(value);

                    this._format = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets Ats the allow DBCS.
        /// </summary>
        /// <value>At the allow DBCS.</value>
        public bool AllowDBCS
        {
            // Compares against Include so an exclusion format flips the answer: with "^" and All,
            // DBCS is reported as not allowed.
            get { return ((_allowTypes & CharType.DBCS_All) != 0) == Include; }
        }

        /// <summary>
        /// Gets at the allow SBCS.
        /// </summary>
        /// <value>At the allow SBCS.</value>
        public bool AllowSBCS
        {
            get { return ((_allowTypes & CharType.SBCS_All) != 0) == Include; }
        }

        /// <summary>
        /// Parse the format (mask)
        /// </summary>
        /// <param name="format">The format.</param>
        protected virtual void ApplyFormat(string format)
        {
            // Include is reset on every parse; only a leading caret turns it off again.
            bool includeBackup = Include;
            Include = true;
            CharType backup = _allowTypes;
            // Flags are rebuilt from zero so characters of the old format never carry over into
            // the new one.
            _allowTypes = 0;

            if (format == null || format.Length == 0)
            {
                // Null and empty both mean every character type is allowed.
                _allowTypes = CharType.All;
                return;
            }

            // A lone caret means exclude All, which MatchesAt still treats as the all-allowed
            // shortcut because it checks the flags before Include.
            if (format == "^")//「＾」
            {
                Include = false;
                _allowTypes = CharType.All;
                return;
            }

            for (int i = 0; i < format.Length; i++)
            {
                switch (format[i])
                {
                    case '^':
                        // A caret is only legal as the first character; anywhere else the whole
                        // format is rejected.
                        if (i == 0)
                        {
                            Include = false;
                        }
                        else
                        {
                            _allowTypes = backup;
                            Include = includeBackup;
                            throw new ArgumentException(SR<Strings>.GetString(CultureInfo.CurrentUICulture, "Exception.TextFilter.Format.Invalid"));
                        }
                        break;
                    case 'Ａ':// upper case 英大文字：ユニコード or 半角文字：JIS
                        _allowTypes |= CharType.DBCS_UpperAlphabet;
                        break;
                    case 'A':// upper case 英大文字：ユニコード or 半角文字：JIS
                        _allowTypes |= CharType.SBCS_UpperAlphabet;
                        break;
                    case 'ａ':// low case 英小文字
                        _allowTypes |= CharType.DBCS_LowerAlphabet;
                        break;
                    case 'a':// low case 英小文字
                        _allowTypes |= CharType.SBCS_LowerAlphabet;
                        break;
                    case 'Ｋ':// 全角・半角カタカナ
                        _allowTypes |= CharType.DBCS_Katakana;
                        break;
                    case 'K':// 全角・半角カタカナ
                        _allowTypes |= CharType.SBCS_Katakana;
                        break;
                    case '９':// アラビア数字（0から9）
                        _allowTypes |= CharType.DBCS_Number;
                        break;
                    case '9':// アラビア数字（0から9）
                        _allowTypes |= CharType.SBCS_Number;
                        break;
                    case '＃':
                        _allowTypes |= CharType.DBCS_NumberSymbol;
                        break;
                    case '#':
                        _allowTypes |= CharType.SBCS_NumberSymbol;
                        break;
                    case '＠':
                        _allowTypes |= CharType.DBCS_Symbol;
                        break;
                    case '@':
                        _allowTypes |= CharType.SBCS_Symbol;
                        break;
                    case 'Ｂ':// 0又は1からなる文字列（Binary）
                        _allowTypes |= CharType.DBCS_Binary;
                        break;
                    case 'B':// 0又は1からなる文字列（Binary）
                        _allowTypes |= CharType.SBCS_Binary;
                        break;
                    case 'Ｘ':// 16進数を表すための0～9、A～F
                        _allowTypes |= CharType.DBCS_Hexadecimal;
                        break;
                    case 'X':// 16進数を表すための0～9、A～F
                        _allowTypes |= CharType.SBCS_Hexadecimal;
                        break;
                    case 'Ｊ':
                        _allowTypes |= CharType.DBCS_Hiragana;
                        break;
                    case 'Ｚ':
                        _allowTypes |= CharType.DBCS_All;
                        break;
                    case 'H':
                        _allowTypes |= CharType.SBCS_All;
                        break;
                    case 'N':
                        _allowTypes |= CharType.Upper_SBCS_Katakana;
                        break;
                    case 'Ｎ':
                        _allowTypes |= CharType.Upper_DBCS_Katakana;
                        break;
                    case 'Ｇ':
                        _allowTypes |= CharType.Upper_DBCS_Hiragana;
                        break;
                    case 'Ｔ':
                        _allowTypes |= CharType.Surrogate;
                        break;
                    // Any other character is invalid; the earlier flags and Include are restored
                    // before throwing.
                    default:
                        _allowTypes = backup;
                        Include = includeBackup;
                        throw new ArgumentException(SR<Strings>.GetString(CultureInfo.CurrentUICulture, "Exception.TextFilter.Format.Invalid"));
                }
            }
        }

        /// <summary>
        /// Determines whether any single character of the specified input text.
        /// </summary>
        /// <param name="text">The string text.</param>
        /// <param name="pos">The position start.</param>
        /// <param name="length">The character length of input char.</param>
        /// <returns>
        /// <c>true</c> if the specified CH is usable; otherwise, <c>false</c>.
        /// </returns>
        public override bool MatchesAt(string text, int pos, out int length)
        {
            //データ型確認
            char ch = text[pos];

            // Every branch reports a length of one, so a surrogate pair is judged one code unit at
            // a time.
            length = 1;

            switch (ch)
            {
                // Tab and line breaks bypass the type flags and follow Include, so an exclusion
                // filter rejects them.
                case '\t':
                case '\r':
                case '\n':
                    return Include;
            }

            bool result = false;

            // 全文可(記号とかも許可)
            if (_allowTypes == CharType.All)
            {
                return true;
            }

            // Surrogate shares its bit with Emoji and IVS, so any of those names enables this
            // check; it runs before the width test, so surrogates skip the DBCS and SBCS rules.
            if (char.IsSurrogate(ch) && (_allowTypes & CharType.Surrogate) == CharType.Surrogate)
            {
                return true;
            }

            // 全角
            if (CharHelper.IsFullWidth(ch))
            {
                // The DBCS bit is set by every full-width format character, so without one no
                // full-width character passes.
                if ((_allowTypes & CharType.DBCS) != CharType.DBCS)
                {
                    return false;
                }
                else if ((_allowTypes & CharType.DBCS_All) == CharType.DBCS_All)
                {
                    result = true;
                }
                else if ((_allowTypes & CharType.DBCS_LowerAlphabet) == CharType.DBCS_LowerAlphabet && IsLower(ch))
                {
                    result = true;
                }
                else if ((_allowTypes & CharType.DBCS_UpperAlphabet) == CharType.DBCS_UpperAlphabet && IsUpper(ch))
                {
                    result = true;
                }
                else if ((_allowTypes & CharType.DBCS_Number) == CharType.DBCS_Number && IsNumber(ch))
                {
                    result = true;
                }
                else if ((_allowTypes & CharType.DBCS_Binary) == CharType.DBCS_Binary && IsBinary(ch))
                {
                    result = true;
                }
                else if ((_allowTypes & CharType.DBCS_Hexadecimal) == CharType.DBCS_Hexadecimal && IsHexadecimalic(ch))
                {
                    result = true;
                }
                else if ((_allowTypes & CharType.DBCS_Symbol) == CharType.DBCS_Symbol && IsSymbol(ch))
                {
                    result = true;
                }
                else if ((_allowTypes & CharType.DBCS_NumberSymbol) == CharType.DBCS_NumberSymbol && IsNumberSymbol(ch))
                {
                    result = true;
                }
                else if ((_allowTypes & CharType.DBCS_Katakana) == CharType.DBCS_Katakana && IsKatakana(ch))
                {
                    // In an exclusion filter a character that is both katakana and hiragana counts
                    // only if hiragana was also picked.
                    if (Include)
                    {
                        result = true;
                    }
                    else if (!IsHiragana(ch))
                    {
                        result = true;
                    }
                    else
                    {
                        result = (_allowTypes & CharType.DBCS_Hiragana) == CharType.DBCS_Hiragana;
                    }
                }
                else if ((_allowTypes & CharType.DBCS_Hiragana) == CharType.DBCS_Hiragana && IsHiragana(ch))
                {
                    // Mirrors the katakana branch: a character in both sets needs the katakana
                    // flag too when excluding.
                    if (Include)
                    {
                        result = true;
                    }
                    else if (!IsKatakana(ch))
                    {
                        result = true;
                    }
                    else
                    {
                        result = (_allowTypes & CharType.DBCS_Katakana) == CharType.DBCS_Katakana;
                    }
                }
                else if ((_allowTypes & CharType.Upper_DBCS_Katakana) == CharType.Upper_DBCS_Katakana && IsKatakana(ch) && IsUpperKana(ch))
                {
                    result = true;
                }
                else if ((_allowTypes & CharType.Upper_DBCS_Hiragana) == CharType.Upper_DBCS_Hiragana && IsHiragana(ch) && IsUpperKana(ch))
                {
                    result = true;
                }
                return result;
            }

            // 半角
            if ((_allowTypes & CharType.SBCS) != CharType.SBCS)
            {
                return false;
            }
            else if ((_allowTypes & CharType.SBCS_All) == CharType.SBCS_All)
            {
                result = true;
            }
            else if ((_allowTypes & CharType.SBCS_LowerAlphabet) == CharType.SBCS_LowerAlphabet && IsLower(ch))
            {
                result = true;
            }
            else if ((_allowTypes & CharType.SBCS_UpperAlphabet) == CharType.SBCS_UpperAlphabet && IsUpper(ch))
            {
                result = true;
            }
            else if ((_allowTypes & CharType.SBCS_Number) == CharType.SBCS_Number && IsNumber(ch))
            {
                result = true;
            }
            else if ((_allowTypes & CharType.SBCS_Binary) == CharType.SBCS_Binary && IsBinary(ch))
            {
                result = true;
            }
            else if ((_allowTypes & CharType.SBCS_Hexadecimal) == CharType.SBCS_Hexadecimal && IsHexadecimalic(ch))
            {
                result = true;
            }
            else if ((_allowTypes & CharType.SBCS_Symbol) == CharType.SBCS_Symbol && IsSymbol(ch))
            {
                result = true;
            }
            else if ((_allowTypes & CharType.SBCS_NumberSymbol) == CharType.SBCS_NumberSymbol && IsNumberSymbol(ch))
            {
                result = true;
            }
            else if ((_allowTypes & CharType.SBCS_Katakana) == CharType.SBCS_Katakana && IsKatakana(ch))
            {
                result = true;
            }
            else if ((_allowTypes & CharType.Upper_SBCS_Katakana) == CharType.Upper_SBCS_Katakana && IsKatakana(ch) && IsUpperKana(ch))
            {
                result = true;
            }
            return result;
        }

        #region Check Char

        /// <summary>
        /// Determines whether the specified ch is upper.
        /// </summary>
        /// <param name="ch">The ch.</param>
        /// <returns>
        /// <c>true</c> if the specified ch is upper; otherwise, <c>false</c>.
        /// </returns>
        private bool IsUpper(char ch)
        {
            return CharHelper.IsUpper(ch);
        }

        /// <summary>
        /// Determines whether the specified ch is lower.
        /// </summary>
        /// <param name="ch">The ch.</param>
        /// <returns>
        /// <c>true</c> if the specified ch is lower; otherwise, <c>false</c>.
        /// </returns>
        private bool IsLower(char ch)
        {
            return CharHelper.IsLower(ch);
        }

        /// <summary>
        /// Determines whether the specified ch is number.
        /// </summary>
        /// <param name="ch">The ch.</param>
        /// <returns>
        /// <c>true</c> if the specified ch is number; otherwise, <c>false</c>.
        /// </returns>
        private bool IsNumber(char ch)
        {
            return CharHelper.IsDigit(ch);
        }

        /// <summary>
        /// Determines whether the specified ch is binary.
        /// </summary>
        /// <param name="ch">The ch.</param>
        /// <returns>
        /// <c>true</c> if the specified ch is binary; otherwise, <c>false</c>.
        /// </returns>
        private bool IsBinary(char ch)
        {
            // Full-width input is folded to half width so both widths share one test; for example
            // full-width one becomes '1'.
            ch = CharHelper.IsFullWidth(ch) ? CharHelper.ToHalfWidth(ch) : ch;
            return ch == '0' || ch == '1';
        }

        /// <summary>
        /// Determines whether the specified ch is hexadecimalic.
        /// </summary>
        /// <param name="ch">The ch.</param>
        /// <returns>
        /// <c>true</c> if the specified ch is hexadecimalic; otherwise, <c>false</c>.
        /// </returns>
        private bool IsHexadecimalic(char ch)
        {
            ch = CharHelper.IsFullWidth(ch) ? CharHelper.ToHalfWidth(ch) : ch;
            return ch == 'A' || ch == 'B' || ch == 'C' || ch == 'D' ||
                ch == 'E' || ch == 'F' || ch == 'a' || ch == 'b' || ch == 'c' ||
                ch == 'd' || ch == 'e' || ch == 'f' || CharHelper.IsDigit(ch);
        }

        /// <summary>
        /// Determines whether the specified ch is symbol.
        /// </summary>
        /// <param name="ch">The ch.</param>
        /// <returns>
        /// <c>true</c> if the specified ch is symbol; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSymbol(char ch)
        {
            // Counts both Unicode symbol and punctuation categories, so '!' and '+' both pass.
            return char.IsSymbol(ch) || char.IsPunctuation(ch);
        }

        /// <summary>
        /// Determines whether the specified ch is number symbol.
        /// </summary>
        /// <param name="ch">The ch.</param>
        /// <returns>
        /// <c>true</c> if the specified ch is number symbol; otherwise, <c>false</c>.
        /// </returns>
        private bool IsNumberSymbol(char ch)
        {
            ch = CharHelper.IsFullWidth(ch) ? CharHelper.ToHalfWidth(ch) : ch;
            // Digits count as number symbols too, along with sign, currency, percent, backslash,
            // comma and point.
            return CharHelper.IsDigit(ch) || ch == '+' || ch == '-' || ch == '$' || ch == '%' ||
                ch == '\\' || ch == ',' || ch == '.';
        }

        /// <summary>
        /// Determines whether the specified ch is katakana.
        /// </summary>
        /// <param name="ch">The ch.</param>
        /// <returns>
        /// <c>true</c> if the specified ch is katakana; otherwise, <c>false</c>.
        /// </returns>
        private bool IsKatakana(char ch)
        {
            return CharHelper.IsKatakana(ch);
        }

        /// <summary>
        /// Determines whether the specified ch is hiragana.
        /// </summary>
        /// <param name="ch">The ch.</param>
        /// <returns>
        /// <c>true</c> if the specified ch is hiragana; otherwise, <c>false</c>.
        /// </returns>
        private bool IsHiragana(char ch)
        {
            return CharHelper.IsHiragana(ch);
        }

        /// <summary>
        /// Determines whether character is full width.
        /// </summary>
        /// <param name="ch">The ch.</param>
        /// <returns>
        /// <c>true</c> if the specified ch is DBCS; otherwise, <c>false</c>.
        /// </returns>
        private bool IsDBCSChar(char ch)
        {
            return CharHelper.IsFullWidth(ch);
        }

        /// <summary>
        /// Determines character is half width.
        /// </summary>
        /// <param name="ch">The ch.</param>
        /// <returns>
        /// <c>true</c> if the specified ch is SBCS; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSBCSChar(char ch)
        {
            return !CharHelper.IsFullWidth(ch);
        }

        private bool IsUpperKana(char ch)
        {
            return CharHelper.IsUpperKana(ch);
        }

        #endregion Check Char
    }
}
