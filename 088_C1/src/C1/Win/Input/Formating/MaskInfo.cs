/*
 * Compiles an edit mask into per-position tables and uses them to edit a host text box. A classic
 * mask string, or fields parsed from a regexp edit mask, becomes parallel arrays that give each
 * position's literal status, accepted characters, case conversion and whether it may stay empty.
 * GetContent parses host text into a content string with one character per editable position and
 * StoredEmptyChar for blanks. GetDisplayText and GetStoredText render that string back according
 * to ShowLiterals, SaveLiterals and SaveBlanks. The key, delete and copy handlers act only after
 * the host clears DisplayLocked. The plain regexp mask type is only validated by a compiled
 * regular expression.
 */
namespace C1.Win.Input.Formating
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Forms;   
    using C1.Win.Input.Localization;
    using System.Text;
    using System.Text.RegularExpressions;
    using C1.Win.Input.Validation;
    using C1.Win.Input;
    // The character tests are 094's built CharHelper (big kana = upper kana) and TextWidthHelper.
    using CharHelper = global::GrapeCity.Framework.Spread.InputMan.CellType.CharHelper;
    using C1.Win.Input.GrapeCity.Editors.Fields;

    /// <summary>
    /// Specifies the characteristics of a edit mask.
    /// </summary>
    [TypeConverter(typeof(GenericInheritConverter))]
    internal class MaskInfo : ISupportInitialize
    {
        /// <summary>
        /// Codes for the built-in placeholders, as stored in mask[]. Each code is the placeholder's
        /// index in preDefMaskPlaceholders minus that string's 19 characters, so 'H' at index 0
        /// gives -19 and 'C' at index 18 gives -1. Custom placeholders get their non-negative
        /// collection index instead, and CheckCharByMask uses the sign to tell the two kinds apart.
        /// </summary>
        const int maskTypeHalfWidth = -19; //[H]
        const int maskTypeHalfWidthKatakana = -18; //[K]
        const int maskTypeFullWidthDigit = -17; //[９]
        const int maskTypeFullWidthKatakana = -16; //[Ｋ]
        const int maskTypeHiragana = -15; //[Ｊ]
        const int maskTypeFullWidth = -14; //[Ｚ]
        const int maskTypeHalfWidthBigKatakana = -13; //[N]
        const int maskTypeFullWidthBigKatakana = -12; //[Ｎ]
        const int maskTypeFullWidthBigHiragana = -11; //[Ｇ]
        const int maskTypeSurrogate = -10; //[Ｔ]
        const int maskTypeInnerDigit = -9; //[0]
        const int maskTypeInnerOptionalDigit = -8; //[9]
        const int maskTypeInnerDigitOrSign = -7; //[#]
        const int maskTypeInnerLetter = -6; //[L]
        const int maskTypeInnerOptionalLetter = -5; //[?]
        const int maskTypeInnerAlphanumeric = -4; //[A]
        const int maskTypeInnerOptionalAlphanumeric = -3; //[a]
        const int maskTypeInnerAny = -2; //[&]
        const int maskTypeInnerAnyOptional = -1; //[C]
        /// <summary>
        /// Case conversion codes kept in conv[]. '&gt;' stores conversionUpper and '~' stores
        /// conversionNone. '&lt;' stores -1, which Convert treats as lower case because it matches
        /// neither named code.
        /// </summary>
        const int conversionNone = 0;
        const int conversionUpper = 1;
        const int minus_1 = -1;

        /// <summary>
        /// The order matters: EditMask derives a placeholder's mask code from its index here, so
        /// this string must stay in step with the maskType constants above.
        /// </summary>
        readonly string preDefMaskPlaceholders = "HK９ＫＪＺNＮＧＴ09#L?Aa&C";
        /// <summary>
        /// Passed to the CustomPlaceholders collection when it is created. It lists every built-in
        /// placeholder plus the directive, quote, escape and separator characters of the mask
        /// syntax.
        /// </summary>
        private static readonly string reservedMaskChars = "HK９ＫＪＺNＮＧＴ09#L?Aa&C.,:/\\><~!^\"";
        /// <summary>
        /// Holds the mask set during ISupportInitialize initialization; EndInit applies it.
        /// </summary>
        string editMask;
        /// <summary>
        /// The applied edit mask, or null when none is set. HasMask and UsesMaskEditing test it.
        /// </summary>
        string editMaskSet;
        bool saveLiterals = true;
        LiteralDisplayMode showLiterals;
        // The host (the masked text box) through its ITextEditor implementation.
        C1.Win.Input.ITextEditor control;
        /// <summary>
        /// Culture text rules used for case conversion and for case-insensitive literal matching.
        /// They are refreshed from the host culture whenever a mask is compiled.
        /// </summary>
        TextInfo textInfo;
        /// <summary>
        /// Number of buffer positions (literals plus editable) of the compiled mask. While EditMask
        /// and AddLiteralChar fill the arrays, it also serves as the write cursor.
        /// </summary>
        private int positionCount;
        /// <summary>
        /// Per-position arrays, all sized to the compiled position count. editBuffer holds the
        /// literal character at literal positions and leaves editable slots unset. uperEditBuffer
        /// holds the culture's upper-case form of each literal, for case-insensitive comparisons.
        /// </summary>
        private char[] editBuffer;
        private char[] uperEditBuffer;
        /// <summary>
        /// True where the position is a literal rather than an editable placeholder.
        /// </summary>
        private bool[] literals;
        /// <summary>
        /// Character class code for each editable position. It is negative for a built-in
        /// placeholder, a CustomPlaceholders index for a custom one, and an index into fields when
        /// a parsed regexp edit mask is in use.
        /// </summary>
        private int[] mask;
        /// <summary>
        /// Holds the state of the '!' and '^' mask directives at each editable position (true after
        /// '!'). Runs of adjacent positions with this flag are filled right-aligned by
        /// AddCandidate, ShiftOptionalRight and CompleteContent.
        /// </summary>
        private bool[] required;
        /// <summary>
        /// True for placeholders that may stay empty: '9', '#', '?', 'a', 'C', custom placeholders
        /// marked Optional, and field positions beyond MinCount.
        /// </summary>
        private bool[] optionals;
        private int[] conv;
        /// <summary>
        /// Maps the n-th editable position to its buffer index; for example, mask "00/00" gives {0,
        /// 1, 3, 4}. Content strings are indexed by n, and the per-position arrays are reached
        /// through this map.
        /// </summary>
        private int[] s_nCaseConv;
        /// <summary>
        /// True between BeginInit and EndInit. During that time the EditMask setter only stores the
        /// mask.
        /// </summary>
        private bool processing;
        /// <summary>
        /// Results of SetSelectionParameters, read by the key, delete and copy handlers right after
        /// it runs. They hold the host selection, the number of editable positions it covers, and
        /// neighbouring editable positions used as caret targets.
        /// </summary>
        private int selectionStart;
        private int selectionLength;
        private int selectionCount;
        private int stSelStart;
        private int stSelEnd;
        private int enSelStart;
        private int skipFirstPos;
        private int skipLastPos;
        private int jumpPos;
        /// <summary>
        /// Shown in empty editable positions of the display text.
        /// </summary>
        private char promptChar = '_';
        private bool caseSensitive;
        private bool emptyAsNull;
        private bool saveBlanks;
        /// <summary>
        /// Marks an empty editable position in content strings, and in stored text when SaveBlanks
        /// is on. With the defaults it equals promptChar, so the two roles share one character.
        /// </summary>
        private char spacePlace = '_';
        private bool autoTabWhenFilled;
        private bool isMaskedMode;
        private string err_message = string.Empty;
        /// <summary>
        /// Backs AutoTabSuspended. autoTroweled records that an auto-tab fell due while the
        /// suspension was on, so it can run once the suspension ends.
        /// </summary>
        private bool changeInProgress;
        private bool autoTroweled;
        /// <summary>
        /// Set when the host text could not be parsed against the mask. The Content setters and
        /// ResetContent clear it.
        /// </summary>
        private bool contentStale;
        /// <summary>
        /// Starts locked, so IsMaskedMode stays false until the host calls SetDisplayLocked(false).
        /// </summary>
        private bool displayLocked = true;
        /// <summary>
        /// Fields parsed from a regexp edit mask. Setting a classic EditMask empties this array.
        /// </summary>
        private Field[] fields;

        /// <summary>
        /// Shared by all instances and rebuilt on every constructor call. It maps two-character
        /// escapes to character-class bodies for SetRegExpMask.
        /// </summary>
        static Dictionary<string, string> shortcutDictionary;
        private RegexpMaskType regexpMaskType;
        /// <summary>
        /// Source text of the regexp mask, kept so that switching RegexpMaskType can parse it
        /// again.
        /// </summary>
        private string regExpMask = "";

        /// <summary>
        /// Pattern that IsValid uses when the plain regexp mask type is active. It starts as an
        /// empty pattern.
        /// </summary>
        internal Regex validationRegex = new Regex("");

        /// <summary>
        /// Manages inheritance of the MaskInfo properties from the host control properties.
        /// </summary>
        [DefaultValue(MaskInfoInheritProperties.All)]
        [C1Description("MaskInfo.Inherit", "Manages inheritance of the MaskInfo properties from the host control properties.")]
        [Browsable(false)]
        public MaskInfoInheritProperties Inherit { get; set; } = MaskInfoInheritProperties.All;
        /// <summary>
        /// Indicates whether the text copied to the clipboard includes literals.
        /// </summary>
        [DefaultValue(true)]
        [C1Description("MaskInfo.CopyWithLiterals", "Indicates whether the text copied to the clipboard includes literals.")]
        public bool CopyWithLiterals { get; set; } = true;
        /// <summary>
        /// Indicates whether optional mask positions are automatically skipped until the first position allowing the typed character.
        /// </summary>
        [DefaultValue(true)]
        [C1Description("MaskInfo.SkipOptional", "Indicates whether optional mask positions are automatically skipped until the first position allowing the typed character.")]
        public bool SkipOptional { get; set; } = true;

        /// <summary>
        /// Indicates whether a regexp edit mask pattern is recognized.
        /// </summary>
        [Browsable(false)]
        public bool IsRegexpPatternRecognized { get; private set; } = true;

        #region ** constructor
        /// <summary>
        /// Intializes new instance of MaskInfo class.
        /// </summary>
        /// <param name="parent">Host-control.</param>
        /// <param name="isMaskedMode">Masked mode.</param>
        internal MaskInfo(C1.Win.Input.ITextEditor parent, bool isMaskedMode)
        {
            // The reserved characters go to the collection. EditMask consults this collection for
            // any mask character that is not a built-in placeholder.
            CustomPlaceholders = new PlaceholderCollection(reservedMaskChars);
            control = parent;
            this.isMaskedMode = isMaskedMode;
            this.AutoTabSuspended = false;
            // Rebuilds the static shortcut table that all instances share.
            ResetShortcutDictionary();
        }
        #endregion ** constructor

        #region ** ISupportInitialize implementing

        void ISupportInitialize.BeginInit()
        {
            // Clears any earlier held mask, so EndInit applies only a mask assigned during this
            // initialization.
            this.processing = true;
            this.editMask = null;
        }

        void ISupportInitialize.EndInit()
        {
            this.processing = false;
            // Applies the mask captured during initialization. processing is already false, so the
            // setter now compiles the mask.
            if (editMask != null)
                EditMask = editMask;
        }
        #endregion ** ISupportInitialize implementing

        internal bool IsEmptyOrDefault(string text)
        {
            // Text counts as empty when it is null, empty, or equal to the display of blank
            // content. For example, mask "00/00" in ShowAlways mode with prompt '_' displays
            // "__/__".
            return string.IsNullOrEmpty(text) || string.Compare(text, GetDisplayText("", false), false) == 0;
        }

        #region ** public
        /// <summary>
        /// The edit mask string restricting user input.
        /// </summary>
        [C1Description("MaskInfo.EditMask", "The edit mask string restricting user input.")]
        public string EditMask
        {
            get
            {
                // During initialization the held value is reported, because editMaskSet stays null
                // until EndInit.
                return this.processing ? this.editMask : this.editMaskSet;
            }
            set
            {
                // Setting a classic mask turns off any regexp mask: the field list is emptied and
                // both regexp flags are cleared.
                this.fields = new Field[0];
                this.IsRegexpActive = false;
                IsRegexpPatternRecognized = false;
                string s_sDisplayWas = null;
                // Captures the current text before the arrays are rebuilt, so it can be re-applied
                // under the new mask. Content is used when SaveBlanks is on so blank positions
                // survive. If parsing fails, nothing is restored.
                if (!this.ContentStale)
                {
                    try
                    {
                        s_sDisplayWas =
                          this.saveBlanks ? this.Content : this.EffectiveText;
                    }
                    catch (Exception) { }
                }
                // An empty string is treated as no mask.
                editMaskSet = (value != null && value.Length > 0 ? value : null);
                EditablePositionCount = 0;
                // With no mask the position count drops to zero. During initialization the value
                // is parked in editMask instead, and EndInit compiles it.
                if (editMaskSet == null || this.processing)
                {
                    positionCount = 0;
                    if (processing)
                    {
                        editMask = editMaskSet;
                        editMaskSet = null;
                    }
                    return;
                }
                // Separators come from the host culture, so '.', ',', ':' and '/' in the mask can
                // expand to several literal characters. textInfo must be assigned before
                // AddLiteralChar runs.
                CultureInfo ci = control.CultureInfo;
                NumberFormatInfo nf = ci.NumberFormat;
                DateTimeFormatInfo df = ci.DateTimeFormat;
                textInfo = ci.TextInfo;

                // First pass: count buffer positions so the arrays can be allocated exactly.
                // Directives and quote marks take no position, and a backslash escape takes one
                // ("\n" takes two). Separator characters take the length of their culture string.
                // For example, "00/00" needs 5 positions with date separator "/" and 6 with a
                // two-character separator.
                int s_nLengthEstimation = editMaskSet.Length;
                positionCount = s_nLengthEstimation;
                bool backSlash = false;
                int i;
                for (i = 0; i < positionCount; i++)
                {
                    if (!backSlash)
                    {
                        switch (editMaskSet[i])
                        {
                            case '!':
                            case '<':
                            case '>':
                            case '^':
                            case '~':
                                s_nLengthEstimation -= 1;
                                break;
                            case '.':
                                s_nLengthEstimation += nf.CurrencyDecimalSeparator.Length - 1;
                                break;
                            case ',':
                                s_nLengthEstimation += nf.CurrencyGroupSeparator.Length - 1;
                                break;
                            case ':':
                                s_nLengthEstimation += df.TimeSeparator.Length - 1;
                                break;
                            case '/':
                                s_nLengthEstimation += df.DateSeparator.Length - 1;
                                break;
                            // An opening quote starts a literal section; here backSlash means
                            // "inside quotes". The closing quote is subtracted in the else branch
                            // below.
                            case '"':
                                s_nLengthEstimation -= 1;
                                backSlash = true;
                                break;
                            // The backslash itself takes no position and the escaped character
                            // takes one. "\n" takes two, because the second pass emits CR and LF
                            // for it.
                            case '\\':
                                s_nLengthEstimation -= 1;
                                if (i < positionCount - 1)
                                {
                                    i += 1;
                                    if (editMaskSet[i] == 'n')
                                        s_nLengthEstimation += 1;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        if (editMaskSet[i] == '"')
                        {
                            s_nLengthEstimation -= 1;
                            backSlash = false;
                        }
                    }
                }
                // All per-position arrays share this length, and the second pass fills exactly
                // this many positions.
                this.editBuffer = new Char[s_nLengthEstimation];
                this.uperEditBuffer = new Char[s_nLengthEstimation];
                this.literals = new Boolean[s_nLengthEstimation];
                this.mask = new Int32[s_nLengthEstimation];
                this.required = new Boolean[s_nLengthEstimation];
                this.optionals = new Boolean[s_nLengthEstimation];
                this.conv = new Int32[s_nLengthEstimation];
                // Second pass: walk the mask again. Literals are emitted through AddLiteralChar
                // and placeholder positions are written inline, while directive characters set the
                // modes for the placeholders that follow.
                int conversionMode = 0;
                backSlash = false;
                int finPos = positionCount;
                positionCount = 0;
                i = 0;
                bool optional = false;
                for (i = 0; i < finPos; i++)
                {
                    char cth = editMaskSet[i];
                    if (!backSlash)
                    {
                        switch (cth)
                        {
                            // '>' selects upper case, '<' lower case (-1) and '~' no conversion.
                            // The mode affects only placeholders, because literals always get conv
                            // 0.
                            case '>':
                                conversionMode = 1;
                                break;
                            case '<':
                                conversionMode = -1;
                                break;
                            case '~':
                                conversionMode = 0;
                                break;
                            // '!' and '^' switch on and off the flag that later placeholders
                            // record in required[].
                            case '!':
                                optional = true;
                                break;
                            case '^':
                                optional = false;
                                break;
                            // The culture's currency decimal separator is emitted as one literal
                            // per character.
                            case '.':
                                {
                                    string s = nf.CurrencyDecimalSeparator;
                                    for (var j = 0; j < s.Length; j++)
                                    {
                                        char ch = s[j];
                                        AddLiteralChar(ch);
                                    }
                                }
                                break;
                            case ',':
                                {
                                    string s = nf.CurrencyGroupSeparator;
                                    for (var j = 0; j < s.Length; j++)
                                    {
                                        char ch = s[j];
                                        AddLiteralChar(ch);
                                    }
                                }
                                break;
                            case ':':
                                {
                                    string s = df.TimeSeparator;
                                    for (var j = 0; j < s.Length; j++)
                                    {
                                        char ch = s[j];
                                        AddLiteralChar(ch);
                                    }
                                }
                                break;
                            case '/':
                                {
                                    string s = df.DateSeparator;
                                    for (var j = 0; j < s.Length; j++)
                                    {
                                        char ch = s[j];
                                        AddLiteralChar(ch);
                                    }
                                }
                                break;
                            // Inside quotes, every character up to the closing quote becomes a
                            // literal.
                            case '"':
                                backSlash = true;
                                break;
                            // "\n" inserts CR and LF, and any other escaped character becomes a
                            // literal. A backslash at the very end of the mask adds nothing.
                            case '\\':
                                if (i < finPos - 1)
                                {
                                    i += 1;
                                    if (editMaskSet[i] != 'n')
                                    {
                                        AddLiteralChar(editMaskSet[i]);
                                        break;
                                    }
                                    AddLiteralChar('\r');
                                    AddLiteralChar('\n');
                                }
                                break;
                            default:
                                {
                                    // Built-in placeholder: its index gives the negative mask
                                    // code, and 'a', 'C', '?', '#' and '9' are the ones that may
                                    // stay empty.
                                    int j = preDefMaskPlaceholders.IndexOf(cth);
                                    bool r;
                                    if (j != -1)
                                    {
                                        switch (cth)
                                        {
                                            case 'a':
                                            case 'C':
                                            case '?':
                                            case '#':
                                            case '9':
                                                r = true;
                                                break;
                                            default:
                                                r = false;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        // Custom placeholder: its collection index is shifted by
                                        // the built-in count, so the subtraction below gives it
                                        // back unchanged as a non-negative code. Any other
                                        // character becomes a literal.
                                        j = CustomPlaceholders.IndexOf(cth);
                                        if (j != -1)
                                        {
                                            r = CustomPlaceholders[j].Optional;
                                            j += preDefMaskPlaceholders.Length;
                                        }                                        
                                        else
                                        {
                                            AddLiteralChar(cth);
                                            break;
                                        }
                                    }

                                    EditablePositionCount++;
                                    this.literals[positionCount] = false;
                                    // For example, 'H' (index 0) yields -19, 'C' (index 18) yields
                                    // -1, and custom placeholder 2 yields 21 - 19 = 2.
                                    this.mask[positionCount] = j - preDefMaskPlaceholders.Length;
                                    this.conv[positionCount] = conversionMode;
                                    // required records the '!' directive state. Whether the
                                    // position may stay empty is kept in optionals.
                                    this.required[positionCount] = optional;
                                    this.optionals[positionCount] = r;
                                    positionCount++;
                                }
                                break;
                        }
                    }
                    else
                    {
                        if (cth == '"')
                        {
                            backSlash = false;
                        }
                        else
                        {
                            AddLiteralChar(cth);
                        }
                    }
                }
                // Builds the map from editable index to buffer index.
                if (EditablePositionCount > 0)
                {
                    s_nCaseConv = new Int32[EditablePositionCount];
                    int i1 = 0;
                    for (int i2 = 0; i2 < positionCount; i2++)
                    {
                        if (!this.literals[i2])
                        {
                            s_nCaseConv[i1++] = i2;
                        }
                    }
                }
                // Re-applies the captured text to the new mask. If it no longer fits, the content
                // is reset to the empty template.
                if (s_sDisplayWas != null)
                {
                    try
                    {
                        if (this.saveBlanks)
                        {
                            Content = s_sDisplayWas;
                        }
                        else
                        {
                            EffectiveText = s_sDisplayWas;
                        }
                    }
                    catch (Exception) { ResetContent(); }
                }
            }
        }
        /// <summary>
        /// Indicates whether the <see cref="EditMask">EditMask</see> property should be persisted.
        /// </summary>
        /// <returns>Returns a value indicating whether the <see cref="EditMask">EditMask</see> property should be persisted.</returns>
        protected bool ShouldSerializeEditMask()
        {
            // The mask is persisted only when one is set and the host's HasSelection returns
            // false.
            return !control.HasSelection() && editMaskSet != null;
        }

        private void AddLiteralChar(char ch)
        {
            // Writes one literal at the write cursor positionCount and advances it. The caller
            // must already have sized the arrays and set textInfo.
            editBuffer[positionCount] = ch;
            this.uperEditBuffer[positionCount] = textInfo.ToUpper(ch);
            this.conv[positionCount] = 0;
            this.literals[positionCount] = true;
            this.required[positionCount] = false;
            this.optionals[positionCount] = false;
            positionCount++;
        }

        internal void ApplyFields(string editMask)
        {
            // Compiles a regexp edit mask into fields and rebuilds the position arrays from them.
            // The current text is read before parsing, under the old layout, and re-applied
            // afterwards; if it does not fit, the content is reset. Any exception while parsing or
            // rebuilding turns regexp mode off and marks the pattern unrecognized.
            this.regExpMask = editMask;
            string content = this.saveBlanks ? Content : EffectiveText;
            try
            {
                this.fields = InputMaskParser.ParseFields(editMask);
                this.IsRegexpActive = (this.fields.Length != 0);
                // An empty pattern counts as recognized even though it produces no fields.
                IsRegexpPatternRecognized = IsRegexpActive || editMask == "";
                InitEditBuffer();
                if (content != null)
                {
                    try
                    {
                        if (this.saveBlanks)
                        {
                            Content = content;
                        }
                        else
                        {
                            EffectiveText = content;
                        }
                    }
                    catch (Exception) { ResetContent(); }
                }
            }
            catch
            {
                IsRegexpActive = false;
                IsRegexpPatternRecognized = false;
            }
            
        }

        /// <summary>
        /// Indicates whether string comparisons within the mask literals are case-sensitive.
        /// </summary>    
        [C1Description("MaskInfo.CaseSensitive", "Indicates whether string comparisons within the mask literals are case-sensitive.")]
        public bool CaseSensitive
        {
            get
            {
                // While the inherit flag is set, the host's value wins and the local field is
                // ignored.
                if ((this.Inherit & MaskInfoInheritProperties.CaseSensitive) != 0)
                {
                    return control.CaseSensitive;
                }
                return caseSensitive;
            }
            set
            {
                // Storing a value stops inheriting from the host.
                caseSensitive = value;
                this.Inherit &= ~MaskInfoInheritProperties.CaseSensitive;
            }
        }
        /// <summary>
        /// Indicates whether the <see cref="CaseSensitive">CaseSensitive</see> property should be persisted.
        /// </summary>
        /// <returns>Returns a value indicating whether the <see cref="CaseSensitive">CaseSensitive</see> property should be persisted.</returns>
        protected bool ShouldSerializeCaseSensitive()
        {
            // Persisted only when not inheriting and the local value differs from the host's.
            return (this.Inherit & MaskInfoInheritProperties.CaseSensitive) == 0 && this.caseSensitive != control.CaseSensitive;
        }
        /// <summary>
        /// Resets the <see cref="CaseSensitive">CaseSensitive</see> property to its default value.
        /// </summary>
        protected void ResetCaseSensitive()
        {
            // Copies the host value and resumes inheriting it.
            caseSensitive = control.CaseSensitive;
            this.Inherit |= MaskInfoInheritProperties.CaseSensitive;
        }
        /// <summary>
        /// Indicates whether empty strings are interpreted as null values (DbNull).
        /// </summary>
        [C1Description("MaskInfo.EmptyAsNull", "Indicates whether empty strings are interpreted as null values (DbNull).")]
        public bool EmptyAsNull
        {
            get
            {
                // While the inherit flag is set, the host's EmptyAsNull is returned.
                if ((this.Inherit & MaskInfoInheritProperties.EmptyAsNull) != 0)
                {
                    return control.EmptyAsNull;
                }

                return emptyAsNull;
            }
            set
            {
                // Storing a value stops inheriting from the host.
                emptyAsNull = value;
                this.Inherit &= ~MaskInfoInheritProperties.EmptyAsNull;
            }
        }
        /// <summary>
        /// Indicates whether the <see cref="EmptyAsNull">EmptyAsNull</see> property should be persisted.
        /// </summary>
        /// <returns>Returns a value indicating whether the <see cref="EmptyAsNull">EmptyAsNull</see> property should be persisted.</returns>
        protected bool ShouldSerializeEmptyAsNull()
        {
            // Persisted only when not inheriting and the local value differs from the host's.
            return (this.Inherit & MaskInfoInheritProperties.EmptyAsNull) == 0 && this.emptyAsNull != control.EmptyAsNull;
        }
        /// <summary>
        /// Resets the <see cref="EmptyAsNull">EmptyAsNull</see> property to its default value.
        /// </summary>
        protected void ResetEmptyAsNull()
        {
            // Copies the host value and resumes inheriting it.
            emptyAsNull = control.EmptyAsNull;
            this.Inherit |= MaskInfoInheritProperties.EmptyAsNull;
        }
        /// <summary>
        /// Indicates whether a error message shown in the standard message box and/or if an exception occurs.
        /// </summary>
        [C1Description("MaskInfo.ErrorMessage", "Indicates whether a error message shown in the standard message box and/or if an exception occurs.")]
        public string ErrorMessage
        {
            get
            {
                // When inherited, the host's GetPattern result serves as the message.
                if ((this.Inherit & MaskInfoInheritProperties.ErrorMessage) != 0)
                {
                    return control.GetPattern();
                }
                return err_message;
            }
            set
            {
                // null is stored as an empty string, which ThrowPatternException treats as a
                // request for the default message.
                err_message = (value == null ? "" : value);
                this.Inherit &= ~MaskInfoInheritProperties.ErrorMessage;
            }
        }
        /// <summary>
        /// Indicates whether the <see cref="ErrorMessage">ErrorMessage</see> property should be persisted.
        /// </summary>
        /// <returns>Returns a value indicating whether the <see cref="ErrorMessage">ErrorMessage</see> property should be persisted.</returns>
        protected bool ShouldSerializeErrorMessage()
        {
            // A local message is persisted only when it is not empty and not inherited.
            return (this.Inherit & MaskInfoInheritProperties.ErrorMessage) == 0 && !string.IsNullOrEmpty(this.err_message);
        }
        /// <summary>
        /// Resets the <see cref="ErrorMessage">ErrorMessage</see> property to its default value.
        /// </summary>
        protected void ResetErrorMessage()
        {
            // Clears the local text and resumes inheriting from the host.
            err_message = "";
            this.Inherit |= MaskInfoInheritProperties.ErrorMessage;
        }

        /// <summary>
        /// indicates whether the focus automatically moves to the next control when the mask is filled.
        /// </summary>
        [DefaultValue(false)]
        [C1Description("MaskInfo.AutoTabWhenFilled", "indicates whether the focus automatically moves to the next control when the mask is filled.")]
        public bool AutoTabWhenFilled
        {
            get { return this.autoTabWhenFilled; }
            set { this.autoTabWhenFilled = value; }
        }
        /// <summary>
        /// Character displayed on empty mask positions in edit mode.
        /// </summary>
        [DefaultValue('_')]
        [C1Description("MaskInfo.PromptChar", "Character displayed on empty mask positions in edit mode.")]
        public char PromptChar
        {
            get { return promptChar; }
            set
            {
                // Control characters (below space) are rejected.
                if (value < ' ')
                    throw new ArgumentException(Strings.ExceptionMessages.NonPrintablePromptChar);
                if (this.promptChar != value)
                {
                    // When masked text is showing, the content is parsed with the old prompt as
                    // the blank marker, and then redisplayed with the new prompt so existing
                    // prompts are replaced. If parsing fails, the new value is still stored.
                    if (this.IsMaskedMode() && GetEffectiveDisplayMode() != LiteralDisplayMode.FreeFormatEntry && !this.ContentStale)
                    {
                        try
                        {
                            string content = GetContent(this.control.Text, true, true, promptChar);
                            promptChar = value;
                            SetControlText(GetDisplayText(content, false));
                        }
                        catch (Exception)
                        {
                            promptChar = value;
                        }
                    }
                    else
                    {
                        promptChar = value;
                    }
                }
            }
        }
        /// <summary>
        /// Indicates whether the stored text includes literals.
        /// </summary>
        [DefaultValue(true)]
        [C1Description("MaskInfo.SaveLiterals", "Indicates whether the stored text includes literals.")]
        public bool SaveLiterals
        {
            get { return this.saveLiterals; }
            set
            {
                if (this.saveLiterals != value)
                {
                    this.saveLiterals = value;
                    // A change made while masked editing is active calls the host's
                    // DeleteSelection.
                    if (IsMaskedMode() && !this.ContentStale)
                    {
                        this.control.DeleteSelection();
                    }
                }
            }
        }
        /// <summary>
        /// Indicates whether the stored text includes blank positions as <see cref="StoredEmptyChar">StoredEmptyChar</see>.
        /// </summary>
        [DefaultValue(false)]
        [C1Description("MaskInfo.SaveBlanks", "Indicates whether the stored text includes blank positions as StoredEmptyChar.")]
        public bool SaveBlanks
        {
            get { return this.saveBlanks; }
            set
            {
                if (this.saveBlanks != value)
                {
                    this.saveBlanks = value;
                    // A change made while masked editing is active calls the host's
                    // DeleteSelection.
                    if (this.IsMaskedMode() && !this.ContentStale)
                    {
                        this.control.DeleteSelection();
                    }
                }
            }
        }
        /// <summary>
        /// Indicates whether the сharacter stored in empty mask positions.
        /// </summary>
        [DefaultValue('_')]
        [C1Description("MaskInfo.StoredEmptyChar", "Indicates whether the сharacter stored in empty mask positions.")]
        public char StoredEmptyChar
        {
            get { return spacePlace; }
            set
            {
                if (this.spacePlace != value)
                {
                    this.spacePlace = value;
                    // The host's DeleteSelection is called only while blanks are saved, the one
                    // case in which this character appears in stored text.
                    if (this.IsMaskedMode() && this.saveBlanks && !this.ContentStale)
                    {
                        this.control.DeleteSelection();
                    }
                }
            }
        }
        /// <summary>
        /// Literal display method.
        /// </summary>
        [DefaultValue(LiteralDisplayMode.ShowAlways)]
        [C1Description("MaskInfo.ShowLiterals", "Literal display method.")]
        public LiteralDisplayMode ShowLiterals
        {
            get { return this.showLiterals; }
            set
            {
                if (this.showLiterals != value)
                {
                    // Redisplay applies only to a classic or field mask whose text parses. The
                    // plain regexp mask type is always displayed free-format.
                    if(this.editMaskSet != null && !this.ContentStale && this.RegexpMaskType != RegexpMaskType.RegexpMask)
                    {
                        // The content is read under the old mode (blanks expected unless the old
                        // mode is free-format) and rendered under the new one. While the display
                        // is locked, only the host is refreshed.
                        if (!this.DisplayLocked)
                        {
                            try
                            {
                                string content = GetContent(this.control.Text, true, ShowLiterals != LiteralDisplayMode.FreeFormatEntry, promptChar);
                                this.showLiterals = value;
                                SetControlText(GetDisplayText(content, false));
                            }
                            catch (Exception)
                            {
                                this.showLiterals = value;
                            }
                        }
                        else
                        {
                            this.showLiterals = value;
                            control.Update();
                            return;
                        }
                    }
                    else
                    {
                        this.showLiterals = value;
                    }
                }
            }
        }

        internal LiteralDisplayMode GetEffectiveDisplayMode()
        {
            // The plain regexp mask type forces free-format display whatever ShowLiterals holds.
            if (this.IsRegexpActive && this.RegexpMaskType == RegexpMaskType.RegexpMask)
            {
                return LiteralDisplayMode.FreeFormatEntry;
            }
            return ShowLiterals;
        }
        /// <summary>
        /// The collection of user-defined mask characters.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [C1Description("MaskInfo.CustomPlaceholders", "The collection of user-defined mask characters.")]
        public PlaceholderCollection CustomPlaceholders { get; }

        /// <summary>
        /// Indicates whether the <see cref="CustomPlaceholders">CustomPlaceholders</see> property should be persisted.
        /// </summary>
        /// <returns>Returns a value indicating whether the <see cref="CustomPlaceholders">CustomPlaceholders</see> property should be persisted.</returns>
        protected bool ShouldSerializeCustomPlaceholders()
        {
            return  CustomPlaceholders.Count > 0;
        }
        /// <summary>
        /// Resets the <see cref="CustomPlaceholders">CustomPlaceholders</see> property to its default value.
        /// </summary>
        protected void ResetCustomPlaceholders()
        {
            CustomPlaceholders.Clear();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int EditablePositionCount { get; private set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool ContentStale { get { return this.contentStale; } set { this.contentStale = value; } }

        /// <summary>
        /// The content of the masked control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Content
        {
            get
            {
                string controlText = this.control.Text;
                if (this.UsesMaskEditing)
                {
                    try
                    {
                        // Parses the host text into one character per editable position. Literals
                        // are expected, and prompts are expected unless the display is locked or
                        // free-format. On a parse failure the content is marked stale and the raw
                        // host text is returned.
                        return GetContent(controlText, true, !this.DisplayLocked && !(this.GetEffectiveDisplayMode() == LiteralDisplayMode.FreeFormatEntry), promptChar);
                    }
                    catch { ContentStale = true; }
                }
                return controlText;
            }
            set
            {
                // Ignored unless masked editing is active. value is a content string: a shorter
                // one is padded with blanks, and a longer one makes FitStringToLength throw.
                if (IsMaskedMode())
                {
                    SetEffectiveText(GetDisplayText(value, false));
                    ContentStale = false;
                }
            }
        }
        /// <summary>
        /// The displayed content of the masked control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string EffectiveText
        {
            get
            {
                string controlText = this.control.Text;
                if (this.UsesMaskEditing)
                {
                    try
                    {
                        // Normalizes the host text by parsing it and rendering it back with
                        // prompts dropped.
                        return GetDisplayText(GetContent(controlText, true, !this.DisplayLocked && !(this.GetEffectiveDisplayMode() == LiteralDisplayMode.FreeFormatEntry), promptChar), true);
                    }
                    catch { ContentStale = true; }
                }
                return controlText;
            }
            set
            {
                if (IsMaskedMode())
                {
                    // value is display-like text with literals but without prompts. The
                    // backtracking parser matches it, and may leave optional positions empty to
                    // make it fit.
                    SetEffectiveText(GetDisplayText(GetContent(value, true, false, '\0'), false));
                    ContentStale = false;
                }
            }
        }
        /// <summary>
        /// The content of the masked control with stored literals and blanks.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string StoredContent
        {
            get
            {
                string controlText = this.control.Text;
                if (this.UsesMaskEditing)
                {
                    try
                    {                        
                        // Same parse as Content, then rendered in stored form according to
                        // SaveLiterals and SaveBlanks.
                        return GetStoredText(GetContent(controlText, true, !this.DisplayLocked && !(this.GetEffectiveDisplayMode() == LiteralDisplayMode.FreeFormatEntry), promptChar));
                    }
                    catch { ContentStale = true; }
                }
                return controlText;
            }
            set
            {
                if (IsMaskedMode())
                {
                    // Parses value with the stored-form settings, which is the inverse of the
                    // getter.
                    SetEffectiveText(GetDisplayText(GetContent(value, saveLiterals, saveBlanks, spacePlace), false));
                    ContentStale = false;
                }
            }
        }
        /// <summary>
        /// Indicates if the trailing whitespace should be removed in the displayed text in non - DatePattern masks.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TrimEnd { get; set; }
        /// <summary>
        /// Indicates whether prompt characters are replaced with spaces in non - DatePattern masks.        
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ReplacePromptWithSpace { get; set; }
        /// <summary>
        /// Specifies whether the displayed text will contain literals.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool LiteralsRequired { get; set; }

        internal bool DisplayLocked 
        { 
            get { return displayLocked; }
            // Changed only through SetDisplayLocked.
            private set { displayLocked = value; }
        }


        internal bool AutoTabSuspended
        {
            // Reports whether a change is in progress. Setting true drops any pending auto-tab.
            // Setting false performs an auto-tab that the key handlers recorded during the
            // suspension.
            get
            {
                return this.changeInProgress;
            }
            set
            {
                if (value)
                {
                    this.autoTroweled = false;
                }
                else if (this.changeInProgress && this.autoTroweled)
                {
                    this.control.SetEditState(true, false);
                    this.autoTroweled = false;
                }
                this.changeInProgress = value;
            }
        }

        internal bool HasMask
        {
            get
            {
                // True for a classic mask or for any active regexp mask.
                return editMaskSet != null || this.IsRegexpActive;
            }
        }
        internal bool UsesMaskEditing
        {
            get
            {
                // Position-based editing applies to classic masks and to the regexp edit-mask type
                // with fields. The plain regexp type is checked only by validationRegex.
                return editMaskSet != null || ((this.IsRegexpActive) && this.RegexpMaskType == RegexpMaskType.C1RegexpEditMask);
            }
        }
        internal bool CanSkipPositions
        {
            get
            {
                // Skipping positions is allowed by SkipOptional, or whenever a regexp mask is
                // active.
                return this.SkipOptional || this.IsRegexpActive;
            }
        }

        internal bool IsRegexpActive { get; private set; }
        internal bool IsPlainMask => !this.IsRegexpActive;

        /// <summary>
        /// Returns version of the storedContent string formatted corresponding to current EditMask.
        /// </summary>
        /// <param name="storedContent">The sting that will be formatted</param>
        /// <returns>formatted storedContent string</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string FormatStoredContent(string storedContent)
        {
            // Converts stored text (per SaveLiterals, SaveBlanks and StoredEmptyChar) to display
            // text. Without mask editing, the input is returned unchanged.
            if (this.UsesMaskEditing)
            {
                // For a classic mask that begins with whitespace, one space is prepended to
                // non-empty stored text for each space among the first positionCount characters of
                // the mask string, before parsing.
                if (!this.IsRegexpActive && this.editMaskSet.TrimStart() != this.editMaskSet &&
                     !string.IsNullOrEmpty(storedContent))
                {
                    for (int i = 0; i < this.positionCount; i++)
                    {
                        if (this.editMaskSet[i] == ' ')
                        {
                            storedContent = " " + storedContent;
                        }
                    }
                }
                // Blanks are left out of the result while the display is locked.
                return GetDisplayText(GetContent(storedContent, this.saveLiterals, this.saveBlanks, this.spacePlace), this.DisplayLocked);
            }
            return storedContent;
        }

        /// <summary>
        /// Indicates whether masked mode is used.
        /// </summary>
        public bool IsMaskedMode()
        {
            // Requires both a mask and an unlocked display.
            return this.HasMask && !this.DisplayLocked;
        }

        /// <summary>
        /// Resets to default values.
        /// </summary>
        public void Reset()
        {
            // Restores the property defaults and sets Inherit back to All, so inherited properties
            // follow the host again. The classic edit mask and RegexpMaskType are left as they
            // are.
            this.Inherit = MaskInfoInheritProperties.All;
            this.autoTabWhenFilled = false;
            promptChar = '_';
            SkipOptional = true;
            this.saveLiterals = true;
            this.saveBlanks = false;
            CopyWithLiterals = true;
            spacePlace = '_';
            this.showLiterals = LiteralDisplayMode.ShowAlways;
            this.err_message = "";
            CustomPlaceholders.Clear();
            this.regExpMask = "";
            this.IsRegexpActive = false;
        }
        /// <summary>
        /// Resets the content of the masked control.
        /// </summary>
        public void ResetContent()
        {
            if (!IsMaskedMode())
                return;
            // What counts as "empty" depends on the display mode.
            switch (this.GetEffectiveDisplayMode())
            {
                case LiteralDisplayMode.FreeFormatEntry:
                case LiteralDisplayMode.WhenNextStarted:
                    SetEffectiveText("");
                    break;
                // ShowAlways displays the full template with prompts and selects the first
                // editable position.
                case LiteralDisplayMode.ShowAlways:
                    {
                        string displayMask = GetDisplayText("", false);
                        SetEffectiveText(displayMask);
                        if (EditablePositionCount > 0)
                        {
                            this.control.Select(this.s_nCaseConv[0], 1);
                        }
                        break;
                    }
                // WhenPrevFilled displays only the literals before the first editable position,
                // with the caret after them. For example, mask "(000)" displays "(" with the caret
                // at 1. With no editable positions, all literals are displayed.
                case LiteralDisplayMode.WhenPrevFilled:
                    int posNew = this.positionCount;
                    if (this.EditablePositionCount > 0)
                    {
                        posNew = this.s_nCaseConv[0];
                    }
                    if (posNew > 0)
                    {
                        SetEffectiveText(new string(editBuffer, 0, posNew));
                        this.control.Select(posNew, 0);
                    }
                    else
                    {
                        SetEffectiveText("");
                    }
                    break;
            }
            // After a reset the text matches the mask again.
            ContentStale = false;
        }

        /// <summary>
        /// Get the displayed masked content.
        /// </summary>
        /// <param name="content">Content of the masked control.</param>
        /// <param name="skipBlanks">Turn on/off 'skip emty/space positions' option.</param>
        /// <returns>Masked content.</returns>
        public string GetDisplayText(string content, bool skipBlanks)
        {
            // Renders a content string as display text. The content is first padded with blanks to
            // EditablePositionCount; longer content throws.
            if (!this.UsesMaskEditing)
                return content;
            // A mask without editable positions always displays just its literals.
            if (EditablePositionCount == 0)
            {
                return new string(editBuffer, 0, positionCount);
            }
            content = FitStringToLength(content);
            System.Text.StringBuilder s_dest = new StringBuilder(this.positionCount);
            int mode = 0;
            // Mode 2 renders every position. Mode 1 (WhenPrevFilled) renders up to the last filled
            // position plus the literals right after it. Mode 0 (WhenNextStarted, or free-format
            // without SaveBlanks) stops at the last filled position.
            switch (this.GetEffectiveDisplayMode())
            {
                case LiteralDisplayMode.ShowAlways:
                    mode = 2;
                    break;
                case LiteralDisplayMode.FreeFormatEntry:
                    // Free-format never shows prompts; only with SaveBlanks does it still lay out
                    // every position.
                    skipBlanks = true;
                    if (this.saveBlanks)
                    {
                        mode = 2;
                    }
                    break;
                case LiteralDisplayMode.WhenPrevFilled:
                    mode = 1;
                    break;
            }
            if (mode == 2)
            {
                // For example, mask "00/00" with content "12__" (blank '_') and prompt '_' renders
                // "12/__" in mode 2.
                int j = 0, i = 0;
                for (; i < this.positionCount; i++)
                {
                    if (this.literals[i])
                    {
                        s_dest.Append(this.editBuffer[i]);
                    }
                    else
                    {
                        // j walks the editable positions of content while i walks the buffer.
                        if (content[j] != this.spacePlace)
                        {
                            s_dest.Append(content[j]);
                        }
                        else if (!skipBlanks)
                        {
                            s_dest.Append(this.promptChar);
                        }
                        j++;
                    }
                }
            }
            else
            {
                // Trailing blanks are trimmed: posFin is one past the last filled editable
                // position, and rendering stops once that many editable positions have been
                // consumed. For "12__" this yields "12", and mode 1 then adds the "/" to give
                // "12/".
                int j = this.EditablePositionCount - 1;
                for (; j >= 0 && content[j] == this.spacePlace; j--) ;
                int posFin = j + 1;
                int i = 0;
                j = 0;
                while (j < posFin)
                {
                    if (this.literals[i])
                    {
                        s_dest.Append(this.editBuffer[i]);
                    }
                    else
                    {
                        if (content[j] != this.spacePlace)
                        {
                            s_dest.Append(content[j]);
                        }
                        else if (!skipBlanks)
                        {
                            s_dest.Append(this.promptChar);
                        }
                        j++;
                    }
                    i++;
                }
                // When every editable position is filled, all the trailing literals are appended
                // as well.
                if (posFin == EditablePositionCount)
                {
                    s_dest.Append(this.editBuffer, i, this.positionCount - i);
                }
                else if (mode == 1)
                {
                    for (; this.literals[i]; i++)
                    {
                        s_dest.Append(this.editBuffer[i]);
                    }
                }
            }
            return s_dest.ToString();
        }

        /// <summary>
        /// Get stored masked content in user text presentation without literals. 
        /// </summary>
        /// <param name="content">Content of the masked control.</param>
        /// <returns>Stored masked content.</returns>
        public string GetStoredText(string content)
        {
            // Renders content in stored form.
            if (!this.UsesMaskEditing)
                return content;
            if (EditablePositionCount == 0)
            {
                // A mask without editable positions stores its literals only when SaveLiterals is
                // on.
                return this.saveLiterals ? new string(this.editBuffer, 0, this.positionCount) : "";
            }
            content = FitStringToLength(content);
            // Without literals, stored text is the content itself when blanks are kept. Otherwise
            // only the filled characters remain, so "1__2" becomes "12".
            if (!this.saveLiterals)
            {
                if (this.saveBlanks)
                {
                    return content;
                }
                System.Text.StringBuilder s_dest2 = new StringBuilder(content.Length);
                for (int k = 0; k < content.Length; k++)
                {
                    if (content[k] != this.spacePlace)
                    {
                        s_dest2.Append(content[k]);
                    }
                }
                return s_dest2.ToString();
            }
            // With literals, each literal is copied, and each editable position contributes its
            // character, or its blank marker when SaveBlanks is on.
            int end = this.positionCount;
            System.Text.StringBuilder s_dest = new StringBuilder(this.positionCount);
            int i = 0, j = 0;
            for (; i < end; i++)
            {
                if (this.literals[i])
                {
                    s_dest.Append(this.editBuffer[i]);
                }
                else
                {
                    if (this.saveBlanks || content[j] != this.spacePlace)
                    {
                        s_dest.Append(content[j]);
                    }
                    j++;
                }
            }
            string s_sChar = s_dest.ToString();
            NumberFormatInfo s_nf = this.control.CultureInfo.NumberFormat;
            // A result that is only the culture's number decimal separator becomes an empty
            // string. An example is the separator left by an empty "99.99" mask when the number
            // and currency separators match.
            if (s_sChar == s_nf.NumberDecimalSeparator)
            {
                s_sChar = "";
            }
            return s_sChar;
        }

        /// <summary>
        /// Get masked string generated from user input.
        /// </summary>
        /// <param name="text">User input.</param>
        /// <param name="textContainsLiterals">Turns off/on option 'user input contains literals'.</param>
        /// <param name="textContainsBlanks">Turns off/on option 'user input contains blanks'.</param>
        /// <param name="blankCharacter">Input blank represent character.</param>
        /// <returns>Masked string.</returns>
        public string GetContent(string text, bool textContainsLiterals, bool textContainsBlanks, char blankCharacter)
        {
            // Parses text into a content string. The two flags choose one of four parsers, by
            // whether the text carries literal characters and blank markers (blankCharacter).
            if (!this.UsesMaskEditing)
                return text;
            if (EditablePositionCount == 0)
                return "";
            int textLength;
            // Null or empty text yields all blanks, such as "____" for four editable positions.
            if ((textLength = (text == null ? 0 : text.Length)) == 0)
            {
                return new string(this.spacePlace, EditablePositionCount);
            }
            if (textContainsLiterals)
            {
                if (textContainsBlanks)
                {
                    return ProcessTextContainsLiteralsAndBlanks(text, textLength, blankCharacter);
                }
                else
                {
                    return ProcessTextContainsLiterals(text, textLength);
                }
            }
            else
            {
                if (textContainsBlanks)
                {
                    return ProcessTextContainsBlanks(text, textLength, blankCharacter);
                }
                else
                {
                    return ProcessContiniousText(text, textLength);
                }
            }
        }

        /// <summary>
        /// Detetmine whether generated from user input string is fitted for current edit mask.
        /// </summary>
        /// <returns>True if the content of the control is valid.</returns>
        public bool IsValid()
        {
            // Text is always valid without masked editing, and invalid while it is stale.
            if (!this.IsMaskedMode())
            {
                return true;
            }
            if (ContentStale)
            {
                return false;
            }
            string curContent = this.control.Text, displayContent = null;
            if(this.UsesMaskEditing)
            {
                try
                {
                    // A parse failure makes the text invalid.
                    displayContent = GetContent(curContent, true, this.GetEffectiveDisplayMode() != LiteralDisplayMode.FreeFormatEntry, promptChar);
                }
                catch (Exception)
                {
                    return false;
                }
                // CompleteContent rejects empty required positions and right-aligns '!' runs. The
                // possibly rearranged content is written back to the host.
                displayContent = CompleteContent(displayContent);
                if (displayContent != null)
                {
                    SetEffectiveText(GetDisplayText(displayContent, false));
                    return true;
                }
            }else
            {
                try
                {
                    // Plain regexp mode accepts empty text. Otherwise the first match must span
                    // the whole text.
                    if (curContent == "")
                        return true;
                    Match match = validationRegex.Match(curContent);
                    if (match.Success)
                    {
                        if (match.Value == curContent)
                        {
                            SetEffectiveText(curContent);
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                catch (ArgumentException) { return false; }
            }
            return false;
        }
        #endregion ** public

        private string FitStringToLength(String a_strContent)
        {
            // Pads a content string with blanks to EditablePositionCount, so "12" becomes "12__"
            // for four positions. null gives all blanks, and a longer string throws with the
            // content and mask in the message.
            if (a_strContent == null)
            {
                return new string(this.spacePlace, EditablePositionCount);
            }
            int iLen = a_strContent.Length;
            if (iLen < 1 * EditablePositionCount)
            {
                return a_strContent + new string(this.spacePlace, EditablePositionCount - iLen);
            }
            else if (iLen > ((1 * EditablePositionCount)))
            {
                throw new ApplicationException(
                  string.Format(
                    CultureInfo.CurrentCulture, Strings.ExceptionMessages.LongContentError,
                    a_strContent,
                    this.editMaskSet));
            }
            return a_strContent;
        }

        internal void SetDisplayLocked(bool value)
        {
            // Clearing the lock is what enables IsMaskedMode.
            this.DisplayLocked = value;
        }

        internal void ReapplyEditMask()
        {
            // Recompiles the current mask string, which re-reads the host culture's separators and
            // TextInfo. Nothing happens during initialization.
            if (!processing)
                EditMask = editMaskSet;
        }

        internal string StripPlaceholders(string text)
        {
            // Returns only the entered characters of display text. It parses the text (blanks
            // marked by StoredEmptyChar unless free-format), pads it and drops the blanks.
            if (!this.UsesMaskEditing)
                return text;
            if (EditablePositionCount == 0)
                return "";
            text = GetContent(text, true, !(this.GetEffectiveDisplayMode() == LiteralDisplayMode.FreeFormatEntry), this.spacePlace);
            text = FitStringToLength(text);
            System.Text.StringBuilder s_dest = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] != this.spacePlace)
                {
                    s_dest.Append(text[i]);
                }
            }
            return s_dest.ToString();
        }

        private string ProcessTextContainsLiteralsAndBlanks(string text, int textLength, char blankCharacter)
        {
            // Positional parser. Text index i lines up with buffer position i, literal positions
            // are skipped without comparing them, and blankCharacter becomes a blank. Every other
            // character must pass its position's conversion and class check. For example, mask
            // "00/00" with text "1_/3" and blank '_' gives content "1_3_", while a letter at index
            // 0 throws.
            if (textLength > this.positionCount)
            {
                ThrowPatternException(text);
            }
            char[] result = new char[EditablePositionCount];
            int k = 0;
            for (int i = 0; i < textLength; i++)
            {
                if (!this.literals[i])
                {
                    char ch = text[i];
                    if (ch == blankCharacter)
                    {
                        result[k] = this.spacePlace;
                    }
                    else
                    {
                        ch = Convert(ch, this.conv[i]);
                        if (!CheckCharByMask(ch, this.mask[i]))
                        {
                            ThrowPatternException(text);
                        }
                        result[k] = ch;
                    }
                    k++;
                }
            }
            for (; k < EditablePositionCount; k++)
            {
                result[k] = this.spacePlace;
            }
            return new string(result);
        }

        private string ProcessTextContainsLiterals(string text, int textLength)
        {
            if (textLength > this.positionCount)
            {
                ThrowPatternException(text);
            }
            // Parses text that contains literals but no blank markers by depth-first search with
            // backtracking. matchStates caches whether text[t] fits position p (0 unknown, 1 yes,
            // -1 no). candidates and candidateCount list the positions to try for each character,
            // candidateIndex is the one in use (-1 means not yet listed), and placed records the
            // choice.
            int[][] matchStates = new int[textLength][];
            int[][] candidates = new int[textLength][];
            int[] candidateCount = new int[textLength];
            int[] candidateIndex = new int[textLength];
            int[] placed = new int[textLength];
            for (int t = 0; t < textLength; t++)
            {
                matchStates[t] = new int[this.positionCount];
                candidates[t] = new int[this.positionCount];
                candidateIndex[t] = -1;
            }
            string upperText = null;
            bool ignoreCase = !CaseSensitive;
            if (ignoreCase)
            {
                upperText = textInfo.ToUpper(text);
            }
            int depth = 0;
            while (true)
            {
                // Lists the candidate positions for this character, scanning from just after the
                // previous placement. Only optional placeholders can be passed over, so the first
                // literal or required placeholder is the last position considered.
                if (candidateIndex[depth] == -1)
                {
                    char ch = text[depth];
                    candidateCount[depth] = 0;
                    for (int p = depth > 0 ? placed[depth - 1] + 1 : 0; p < this.positionCount; p++)
                    {
                        int state = matchStates[depth][p];
                        if (state == 0)
                        {
                            if (!this.literals[p])
                            {
                                state = CheckCharByMask(Convert(ch, this.conv[p]), this.mask[p]) ? 1 : -1;
                            }
                            else
                            {
                                // A literal matches the same character or, when case-insensitive,
                                // the same culture upper-case form from the prebuilt buffer.
                                state = ch == this.editBuffer[p] || ignoreCase && upperText[depth] == this.uperEditBuffer[p] ? 1 : -1;
                            }
                            matchStates[depth][p] = state;
                        }
                        if (state > 0)
                        {
                            AddCandidate(candidateCount, candidates, depth, p);
                        }
                        if (!this.optionals[p])
                        {
                            break;
                        }
                    }
                }
                // Moves to the next candidate. When none is left it backtracks to the previous
                // character, and if the first character has no position left, the pattern error is
                // thrown.
                candidateIndex[depth]++;
                if (candidateIndex[depth] == candidateCount[depth])
                {
                    if (depth == 0)
                    {
                        ThrowPatternException(text);
                    }
                    candidateIndex[depth] = -1;
                    depth--;
                }
                else
                {
                    placed[depth] = candidates[depth][candidateIndex[depth]];
                    depth++;
                    if (depth == textLength)
                    {
                        break;
                    }
                }
            }
            // Builds the content: placed editable positions get the converted character and all
            // others become blanks. For example, mask "99-00" with text "5-12" places '5' at 0,
            // '-' at 2, '1' at 3 and '2' at 4, giving "5_12".
            int textPos = 0;
            int k = 0;
            char[] result = new char[EditablePositionCount];
            for (int p = 0; p < this.positionCount; p++)
            {
                if (textPos < textLength && placed[textPos] == p)
                {
                    if (!this.literals[p])
                    {
                        result[k++] = Convert(text[textPos], this.conv[p]);
                    }
                    textPos++;
                }
                else if (!this.literals[p])
                {
                    result[k++] = this.spacePlace;
                }
            }
            return new string(result);
        }

        private void AddCandidate(int[] candidateCount, int[][] candidates, int depth, int pos)
        {
            // Appends pos to the candidates for this depth, except inside a run of adjacent
            // editable '!' positions. There pos is inserted just ahead of its predecessor, so a
            // run is tried from its right end: adding positions 3, 4 and 5 of one run yields the
            // order 5, 4, 3.
            int n = candidateCount[depth];
            candidateCount[depth] = n + 1;
            // n > 0 means a smaller candidate already exists, so pos - 1 is a valid index.
            if (n > 0 && !this.literals[pos] && this.required[pos])
            {
                int prev = pos - 1;
                if (!this.literals[prev] && this.required[prev])
                {
                    for (int m = n - 1; m >= 0; m--)
                    {
                        if (candidates[depth][m] == prev)
                        {
                            for (int s = n; s > m; s--)
                            {
                                candidates[depth][s] = candidates[depth][s - 1];
                            }
                            n = m;
                            break;
                        }
                    }
                }
            }
            candidates[depth][n] = pos;
        }

        private string ProcessTextContainsBlanks(string text, int textLength, char blankCharacter)
        {
            // Parser for text that holds only editable characters plus blank markers. Text index k
            // lines up with editable position k, while p walks the buffer past literals. For
            // example, mask "00/00" with text "1_3" gives "1_3_".
            if (textLength > EditablePositionCount)
            {
                ThrowPatternException(text);
            }
            char[] result = new char[EditablePositionCount];
            int k = 0;
            int p = 0;
            while (k < textLength)
            {
                if (!this.literals[p])
                {
                    char ch = text[k];
                    if (ch == blankCharacter)
                    {
                        result[k] = this.spacePlace;
                    }
                    else
                    {
                        ch = Convert(ch, this.conv[p]);
                        if (!CheckCharByMask(ch, this.mask[p]))
                        {
                            ThrowPatternException(text);
                        }
                        result[k] = ch;
                    }
                    k++;
                }
                p++;
            }
            for (; k < EditablePositionCount; k++)
            {
                result[k] = this.spacePlace;
            }
            return new string(result);
        }

        private string ProcessContiniousText(string text, int textLength)
        {
            // Parser for bare text with no literals or blank markers; characters fill editable
            // positions from left to right. An optional position that rejects the current
            // character stays blank, and the same character is tried at the next position. A
            // rejected required position also stays blank but flags a refit, which before the next
            // placement shifts earlier characters right through RefitContent so that position gets
            // filled.
            char[] result = new char[EditablePositionCount];
            char[] source = new char[EditablePositionCount];
            char[] resultCopy = new char[EditablePositionCount];
            char[] sourceCopy = new char[EditablePositionCount];
            // result holds the converted characters and source the characters as given, so a refit
            // can recheck them under other positions' conversions. The copies let a refit run
            // without disturbing the current state.
            bool needRefit = false;
            int t = 0;
            for (int k = 0; k < EditablePositionCount; k++)
            {
                if (t < textLength)
                {
                    if (needRefit)
                    {
                        Array.Copy(result, 0, resultCopy, 0, k);
                        Array.Copy(source, 0, sourceCopy, 0, k);
                        // If the refit fails, this position stays blank and the refit is tried
                        // again at the next position.
                        if (!RefitContent(resultCopy, sourceCopy, k - 1))
                        {
                            result[k] = this.spacePlace;
                            source[k] = this.spacePlace;
                            continue;
                        }
                        // Swaps in the refitted arrays; the old ones become scratch space.
                        char[] swap = result;
                        result = resultCopy;
                        resultCopy = swap;
                        swap = source;
                        source = sourceCopy;
                        sourceCopy = swap;
                        needRefit = false;
                    }
                    // For example, with mask "a0L" and text "1A", '1' fills position 0 and 'A'
                    // fails the required digit at 1. The refit then moves '1' to position 1 and
                    // 'A' fills 2, giving "_1A".
                    char ch = Convert(text[t], this.conv[this.s_nCaseConv[k]]);
                    if (CheckCharByMask(ch, this.mask[this.s_nCaseConv[k]]))
                    {
                        result[k] = ch;
                        source[k] = text[t];
                        t++;
                    }
                    else
                    {
                        result[k] = this.spacePlace;
                        source[k] = this.spacePlace;
                        if (!this.optionals[this.s_nCaseConv[k]])
                        {
                            // If the first position is required and rejects the first character,
                            // the scan ends, and the unconsumed text throws below.
                            if (k == 0)
                            {
                                break;
                            }
                            needRefit = true;
                        }
                    }
                }
                else
                {
                    result[k] = this.spacePlace;
                    source[k] = this.spacePlace;
                }
            }
            // Leftover characters mean the text does not fit the mask.
            if (t < textLength)
            {
                ThrowPatternException(text);
            }
            // Finally right-aligns the characters inside '!' runs.
            ShiftOptionalRight(result, source);
            return new string(result);
        }

        private bool RefitContent(char[] result, char[] source, int last)
        {
            // Re-places the characters found in source before index last into positions up to and
            // including last, working right to left; last is the required position left blank.
            // Blanks in source are skipped, and an optional position that rejects a character
            // stays blank. Placing a character on an optional position pushes a backtrack point.
            // When a required position cannot be filled, the latest point is popped, that optional
            // position is blanked, and the same character moves one position left. Returns false
            // when no arrangement fills every required position.
            int src = last - 1;
            int dst = last;
            int[] srcStack = new int[last];
            int[] dstStack = new int[last];
            int depth = 0;
            while (dst >= 0)
            {
                while (src >= 0 && source[src] == this.spacePlace)
                {
                    src--;
                }
                // Out of characters: the remaining positions must all be optional; otherwise it
                // backtracks or fails.
                if (src < 0)
                {
                    for (; dst >= 0 && this.optionals[this.s_nCaseConv[dst]]; dst--)
                    {
                        result[dst] = this.spacePlace;
                        source[dst] = this.spacePlace;
                    }
                    if (dst < 0)
                    {
                        break;
                    }
                    if (depth > 0)
                    {
                        depth--;
                        src = srcStack[depth];
                        dst = dstStack[depth];
                        result[dst] = this.spacePlace;
                        source[dst] = this.spacePlace;
                        dst--;
                    }
                    else
                    {
                        return false;
                    }
                }
                char ch = Convert(source[src], this.conv[this.s_nCaseConv[dst]]);
                if (CheckCharByMask(ch, this.mask[this.s_nCaseConv[dst]]))
                {
                    result[dst] = ch;
                    source[dst] = source[src];
                    if (this.optionals[this.s_nCaseConv[dst]])
                    {
                        srcStack[depth] = src;
                        dstStack[depth] = dst;
                        depth++;
                    }
                    src--;
                }
                else if (this.optionals[this.s_nCaseConv[dst]])
                {
                    result[dst] = this.spacePlace;
                }
                else if (depth > 0)
                {
                    depth--;
                    src = srcStack[depth];
                    dst = dstStack[depth];
                    result[dst] = this.spacePlace;
                    source[dst] = this.spacePlace;
                }
                else
                {
                    return false;
                }
                dst--;
            }
            return true;
        }

        private void ShiftOptionalRight(char[] result, char[] source)
        {
            // Scanning from the right, moves each filled optional '!' position rightwards as far
            // as adjacent blank '!' positions (no literal in between) accept its character. For
            // example, mask "!90" with content "5_" becomes "_5".
            for (int k = EditablePositionCount - 2; k >= 0; k--)
            {
                if (result[k] != this.spacePlace && this.optionals[this.s_nCaseConv[k]] && this.required[this.s_nCaseConv[k]])
                {
                    int m = k + 1;
                    for (; m < EditablePositionCount &&
                      (this.s_nCaseConv[m] - 1 == this.s_nCaseConv[m - 1] &&
                      (result[m] == this.spacePlace && this.required[this.s_nCaseConv[m]])); m++)
                    {
                        // The character is checked with the target position's conversion and
                        // class.
                        if (!CheckCharByMask(Convert(source[k], this.conv[this.s_nCaseConv[m]]), this.mask[this.s_nCaseConv[m]]))
                        {
                            break;
                        }
                    }
                    m--;
                    if (m > k)
                    {
                        result[m] = result[k];
                        result[k] = this.spacePlace;
                    }
                }
            }
        }

        internal string CompleteContent(string a_sChars)
        {
            // Validates a content string for IsValid and returns a possibly rearranged copy, or
            // null. A blank non-optional position makes it invalid. When an optional position
            // starts a run of adjacent '!' positions, ProccessOptionalOnValid right-aligns the
            // whole run and fails if a required position in it stays empty; checking then resumes
            // after the run.
            char[] target = a_sChars.ToCharArray();
            for (int i = 0; i < EditablePositionCount; i++)
            {
                if (!this.optionals[this.s_nCaseConv[i]])
                {
                    if (a_sChars[i] == this.spacePlace)
                    {
                        return null;
                    }
                }
                else
                {
                    if (this.required[this.s_nCaseConv[i]])
                    {
                        int j = i + 1;
                        for (; j < EditablePositionCount &&
                          (this.s_nCaseConv[j] - 1 == this.s_nCaseConv[j - 1] &&
                          this.required[this.s_nCaseConv[j]]); j++) ;
                        j--;
                        if (i < j)
                        {
                            if (!ProccessOptionalOnValid(target, a_sChars, i, j))
                                return null;
                            i = j;
                        }
                    }
                }
            }
            return new string(target);
        }

        private bool ProccessOptionalOnValid(char[] target, string tmbContent, int start, int end)
        {
            // Right-aligns the characters of content positions start to end into target, with the
            // same backtracking as RefitContent. j_c reads characters from the right and skips
            // blanks, j_c2 is the position being filled, and pos/succ hold the backtrack points
            // pushed at optional positions. For example, run "!99" with content "5_" produces
            // "_5".
            int
              j_c = end,
              j_c2 = end;
            int[] pos = new int[end - start + 1], succ = new int[end - start + 1];
            int currentDepth = 0;
            while (j_c2 >= start)
            {
                while (j_c >= start && tmbContent[j_c] == this.spacePlace)
                {
                    j_c--;
                }
                if (j_c < start)
                {
                    for (; j_c2 >= start && this.optionals[this.s_nCaseConv[j_c2]]; j_c2--)
                    {
                        target[j_c2] = this.spacePlace;
                    }
                    if (j_c2 < start)
                        break;
                    if (currentDepth > 0)
                    {
                        currentDepth--;
                        j_c = pos[currentDepth];
                        j_c2 = succ[currentDepth];
                        target[j_c2] = this.spacePlace;
                        j_c2--;
                    }
                    else
                    {
                        return false;
                    }
                }
                char reformatedCharacter = Convert(tmbContent[j_c], this.conv[this.s_nCaseConv[j_c2]]);
                if (CheckCharByMask(reformatedCharacter, this.mask[this.s_nCaseConv[j_c2]]))
                {
                    target[j_c2] = reformatedCharacter;
                    if (this.optionals[this.s_nCaseConv[j_c2]])
                    {
                        pos[currentDepth] = j_c;
                        succ[currentDepth] = j_c2;
                        currentDepth++;
                    }
                    j_c--;
                }
                else if (this.optionals[this.s_nCaseConv[j_c2]])
                {
                    target[j_c2] = this.spacePlace;
                }
                else if (currentDepth > 0)
                {
                    currentDepth--;
                    j_c = pos[currentDepth];
                    j_c2 = succ[currentDepth];
                    target[j_c2] = this.spacePlace;
                }
                else
                {
                    return false;
                }
                j_c2--;
            }
            return true;
        }
        
        private void SetSelectionParameters(int maxLength)
        {
            // Reads the host selection and scans positions below maxLength (the current text
            // length); groups are runs of editable positions separated by literals. skipLastPos is
            // the last editable position before the selection, enSelStart the first inside it, and
            // selectionCount how many it covers. stSelEnd is the second editable position inside
            // the selection, or else the first after it. stSelStart is the first after it.
            // skipFirstPos marks the previous group's start and jumpPos the next group's start.
            this.selectionStart = this.control.SelectionStart;
            this.selectionLength = this.control.SelectionLength;
            this.selectionCount = 0;
            this.skipLastPos = -1;
            this.enSelStart = -1;
            this.stSelEnd = -1;
            this.stSelStart = -1;
            this.skipFirstPos = -1;
            this.jumpPos = -1;

            // prevStep is the start of the current group and prevStep2 the start of the group
            // before it.
            bool firstNotLiteral = true, skipFirstPosWas = false, jumpPosWas = false;
            int prevStep2 = -1;
            int prevStep = -1;
            int i = 0;
            for (; i < maxLength; i++)
            {
                if (!this.literals[i])
                {
                    if (firstNotLiteral)
                    {
                        firstNotLiteral = false;
                        prevStep = i;
                        if (i > this.selectionStart && !jumpPosWas)
                        {
                            this.jumpPos = i;
                            jumpPosWas = true;
                        }
                    }
                    if (i < this.selectionStart)
                    {
                        this.skipLastPos = i;
                        continue;
                    }
                    if (!skipFirstPosWas)
                    {
                        this.skipFirstPos = prevStep2;
                        skipFirstPosWas = true;
                    }
                    if (i < this.selectionStart + this.selectionLength)
                    {
                        if (this.enSelStart == -1)
                        {
                            this.enSelStart = i;
                        }
                        else if (this.stSelEnd == -1)
                        {
                            this.stSelEnd = i;
                        }
                        this.selectionCount += 1;
                        continue;
                    }
                    // With a bare caret at or before the start of the current group, that start
                    // becomes the Tab target.
                    if (this.selectionLength == 0 && !jumpPosWas
                      && this.selectionStart <= prevStep)
                    {
                        this.jumpPos = prevStep;
                        jumpPosWas = true;
                    }
                    if (this.stSelEnd == -1)
                    {
                        this.stSelEnd = i;
                    }
                    if (this.stSelStart != -1)
                        break;
                    this.stSelStart = i;
                    break;
                }
                if (!firstNotLiteral)
                {
                    firstNotLiteral = true;
                    prevStep2 = prevStep;
                }
            }
            // If the scan ended before the caret, the previous group is chosen by whether the
            // caret sits on a literal or at the end of the mask.
            if (!skipFirstPosWas)
            {
                if (this.selectionStart == this.positionCount || this.literals[this.selectionStart])
                {
                    this.skipFirstPos = prevStep;
                }
                else
                {
                    this.skipFirstPos = prevStep2;
                }
            }
            // If no Tab target lies within the text, the rest of the full mask is searched for the
            // next group start other than the caret position. For example, mask "00/00" with text
            // "12/34" and caret at 1 gives skipLastPos 0, stSelEnd 1 and jumpPos 3.
            if (!jumpPosWas)
            {
                for (; i < this.positionCount; i++)
                {
                    if (this.literals[i])
                    {
                        firstNotLiteral = true;
                    }
                    else if (firstNotLiteral)
                    {
                        if (i != this.selectionStart)
                        {
                            this.jumpPos = i;
                            return;
                        }
                        firstNotLiteral = false;
                    }
                }
            }
        }

        internal void HandleKeyDown(KeyEventArgs e)
        {
            // Handles navigation and deletion keys in masked mode. Other keys, Ctrl or Alt
            // combinations, Shift with anything but Tab, and free-format display are left to the
            // host. Home, End, Up, Down, PageUp and PageDown get only preparatory work and stay
            // unhandled, unless empty text was just reset.
            if (!IsMaskedMode())
                return;
            if (this.ContentStale)
            {
                // Stale text is replaced with the empty template before editing.
                ResetContent();
            }
            Keys keyCode = e.KeyCode;
            if (GetEffectiveDisplayMode() == LiteralDisplayMode.FreeFormatEntry ||
                (e.Modifiers & (Keys.Control | Keys.Alt)) != 0 ||
                (e.Modifiers & Keys.Shift) == Keys.Shift && keyCode != Keys.Tab)
            {
                return;
            }
            switch (keyCode)
            {
                case Keys.Back:
                case Keys.Tab:
                case Keys.Enter:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.Delete:
                    break;
                default:
                    return;
            }
            string text = this.control.Text;
            int length = text.Length;
            // On empty text, Tab leaves the control through the host's SetEditState, forward or
            // (with Shift) backward. Other keys first restore the empty template, unless that
            // template is itself empty (WhenNextStarted).
            if (length == 0)
            {
                if (keyCode == Keys.Tab)
                {
                    if ((e.Modifiers & Keys.Shift) == 0)
                    {
                        this.control.SetEditState(true, true);
                    }
                    else
                    {
                        this.control.SetEditState(false, true);
                    }
                    e.Handled = true;
                    return;
                }
                if (GetEffectiveDisplayMode() != LiteralDisplayMode.WhenNextStarted)
                {
                    ResetContent();
                    this.control.Select(0, 0);
                    text = this.control.Text;
                    length = text.Length;
                    e.Handled = true;
                }
            }
            // In the modes that grow the text, End with the caret at the end of partial text
            // extends the text to the full mask, with prompts in editable positions.
            if (keyCode == Keys.End && length < this.positionCount)
            {
                if (GetEffectiveDisplayMode() == LiteralDisplayMode.WhenPrevFilled || GetEffectiveDisplayMode() == LiteralDisplayMode.WhenNextStarted)
                {
                    this.selectionStart = this.control.SelectionStart;
                    if (this.selectionStart == length)
                    {
                        StringBuilder sb = new StringBuilder(text, this.positionCount);
                        for (; length < this.positionCount; length++)
                        {
                            if (this.literals[length])
                            {
                                sb.Append(this.editBuffer[length]);
                            }
                            else
                            {
                                sb.Append(this.promptChar);
                            }
                        }
                        SetEffectiveText(sb.ToString());
                    }
                }
            }
            if (keyCode == Keys.Home || keyCode == Keys.End || keyCode == Keys.Up || keyCode == Keys.Down || keyCode == Keys.PageUp || keyCode == Keys.PageDown)
            {
                return;
            }
            // Caret targets are computed from the current text length.
            SetSelectionParameters(length);
            if (keyCode == Keys.Left || keyCode == Keys.Right)
            {
                // Left selects the previous editable position, or moves to the start when there is
                // none.
                if (keyCode == Keys.Left)
                {
                    if (this.skipLastPos != -1)
                    {
                        this.control.Select(this.skipLastPos, 1);
                    }
                    else
                    {
                        this.control.Select(0, 0);
                    }
                }
                else if (this.selectionStart < length)
                {
                    // Right inside the text selects the next editable position. For a selection
                    // over several positions, it selects the first one after the selection, or
                    // moves to the end.
                    if (this.selectionLength > 1 && this.selectionCount > 0)
                    {
                        if (this.stSelStart != -1)
                        {
                            this.control.Select(this.stSelStart, 1);
                        }
                        else
                        {
                            this.control.Select(length, 0);
                        }
                    }
                    else if (this.stSelEnd != -1)
                    {
                        this.control.Select(this.stSelEnd, 1);
                    }
                    else
                    {
                        this.control.Select(length, 0);
                    }
                }
                else if (length < this.positionCount &&
                    (GetEffectiveDisplayMode() == LiteralDisplayMode.WhenPrevFilled || GetEffectiveDisplayMode() == LiteralDisplayMode.WhenNextStarted))
                {
                    // Right at the end of growing text extends the text by one position.
                    // WhenPrevFilled adds a prompt and the literals after it. WhenNextStarted adds
                    // the pending literals and a prompt, plus any literals that finish the mask.
                    StringBuilder sb = new StringBuilder(text, this.positionCount);
                    if (GetEffectiveDisplayMode() == LiteralDisplayMode.WhenPrevFilled)
                    {
                        sb.Append(this.promptChar);
                        length++;
                        while (length < this.positionCount && this.literals[length])
                        {
                            sb.Append(this.editBuffer[length]);
                            length++;
                        }
                    }
                    else
                    {
                        while (length < this.positionCount && this.literals[length])
                        {
                            sb.Append(this.editBuffer[length]);
                            length++;
                        }
                        sb.Append(this.promptChar);
                        length++;
                        if (length < this.positionCount)
                        {
                            int p = length;
                            for (; p < this.positionCount && this.literals[p]; p++) ;
                            if (p == this.positionCount)
                            {
                                sb.Append(this.editBuffer, length, p - length);
                                length = p;
                            }
                        }
                    }
                    SetEffectiveText(sb.ToString());
                    this.control.Select(length, 0);
                }
            }
            else if (keyCode == Keys.Delete || keyCode == Keys.Back)
            {
                // Deleting the whole text empties it (Delete) or restores the empty template
                // (Backspace).
                if (this.selectionLength == length)
                {
                    if (keyCode == Keys.Delete)
                    {
                        SetEffectiveText("");
                    }
                    else
                    {
                        ResetContent();
                    }
                }
                else
                {
                    // When the deletion reaches the end of growing text, the text is truncated
                    // instead of filled with prompts. WhenNextStarted also drops literals just
                    // before the cut, and WhenPrevFilled keeps literals that follow it.
                    if (this.selectionStart + this.selectionLength == length)
                    {
                        if (GetEffectiveDisplayMode() == LiteralDisplayMode.WhenNextStarted || GetEffectiveDisplayMode() == LiteralDisplayMode.WhenPrevFilled)
                        {
                            if (keyCode == Keys.Delete && this.selectionCount > 0 ||
                                keyCode == Keys.Back && (this.selectionLength == 0 && this.skipLastPos != -1 || this.selectionCount > 1))
                            {
                                int p = this.selectionStart;
                                if (this.selectionLength == 0)
                                {
                                    p = this.skipLastPos;
                                }
                                if (GetEffectiveDisplayMode() == LiteralDisplayMode.WhenNextStarted)
                                {
                                    p--;
                                    for (; p >= 0 && this.literals[p]; p--) ;
                                    p++;
                                }
                                else
                                {
                                    while (p < length && this.literals[p])
                                    {
                                        p++;
                                    }
                                }
                                SetEffectiveText(text.Substring(0, p));
                                this.control.Select(p, 0);
                                e.Handled = true;
                                return;
                            }
                        }
                    }
                    // Otherwise selected editable characters become prompts, as does a single
                    // filled position under Delete. Backspace blanks the previous editable
                    // position, and Delete blanks the editable position at or after the caret.
                    if (this.selectionCount > 1 || keyCode == Keys.Delete && this.selectionCount == 1 && text[this.selectionStart] != this.promptChar)
                    {
                        char[] chars = text.ToCharArray();
                        for (int k = this.enSelStart; k < this.selectionStart + this.selectionLength; k++)
                        {
                            if (!this.literals[k])
                            {
                                chars[k] = this.promptChar;
                            }
                        }
                        SetEffectiveText(new string(chars));
                        this.control.Select(this.enSelStart, 1);
                    }
                    else if (keyCode == Keys.Back && this.skipLastPos != -1)
                    {
                        char[] chars = text.ToCharArray();
                        chars[this.skipLastPos] = this.promptChar;
                        SetEffectiveText(new string(chars));
                        this.control.Select(this.skipLastPos, 1);
                    }
                    else if (keyCode == Keys.Delete && this.stSelEnd != -1)
                    {
                        char[] chars = text.ToCharArray();
                        chars[this.stSelEnd] = this.promptChar;
                        SetEffectiveText(new string(chars));
                        this.control.Select(this.stSelEnd, 1);
                    }
                }
            }
            else if (keyCode == Keys.Tab)
            {
                // Tab moves to the next group, padding growing text with literals and prompts up
                // to that point. With no next group and the caret before the end, it moves to the
                // end; at the end it leaves the control. Shift+Tab selects the previous group's
                // start or leaves the control backwards.
                if ((e.Modifiers & Keys.Shift) == 0)
                {
                    if (this.jumpPos == -1 && this.selectionStart < this.positionCount)
                    {
                        this.jumpPos = this.positionCount;
                    }
                    if (this.jumpPos == -1)
                    {
                        this.control.SetEditState(true, true);
                    }
                    else
                    {
                        if (this.jumpPos > length)
                        {
                            StringBuilder sb = new StringBuilder(text, this.positionCount);
                            for (; length < this.jumpPos; length++)
                            {
                                if (this.literals[length])
                                {
                                    sb.Append(this.editBuffer[length]);
                                }
                                else
                                {
                                    sb.Append(this.promptChar);
                                }
                            }
                            SetEffectiveText(sb.ToString());
                        }
                        this.control.Select(this.jumpPos, this.jumpPos < length ? 1 : 0);
                    }
                }
                else if (this.skipFirstPos != -1)
                {
                    this.control.Select(this.skipFirstPos, 1);
                }
                else
                {
                    this.control.SetEditState(false, true);
                }
            }
            // Every path reaching this point has acted on the key itself.
            e.Handled = true;
        }

        private bool RefitPrecedingChars(string text, int length, int pos, StringBuilder sb, int end)
        {
            // Keyboard counterpart of RefitContent, working on buffer positions of the display
            // text. It finds the run of '!' positions ending at end, and if the run begins before
            // pos, re-places the entered characters of text[start..pos-1] (prompts skipped)
            // right-aligned into sb positions start to end. Returns false when there is no such
            // run or no arrangement fills the required positions.
            int start = end;
            // required is false on literals, so the run stops at the nearest literal.
            for (; start >= 0 && this.required[start]; start--) ;
            start++;
            if (start < pos)
            {
                int src = pos - 1;
                int dst = end;
                int[] srcStack = new int[end - start];
                int[] dstStack = new int[end - start];
                int depth = 0;
                while (dst >= start)
                {
                    while (src >= start && text[src] == this.promptChar)
                    {
                        src--;
                    }
                    if (src < start)
                    {
                        for (; dst >= start && this.optionals[dst]; dst--)
                        {
                            sb[dst] = this.promptChar;
                        }
                        if (dst < start)
                        {
                            break;
                        }
                        if (depth > 0)
                        {
                            depth--;
                            src = srcStack[depth];
                            dst = dstStack[depth];
                            sb[dst] = this.promptChar;
                            dst--;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    char ch = Convert(text[src], this.conv[dst]);
                    if (CheckCharByMask(ch, this.mask[dst]))
                    {
                        sb[dst] = ch;
                        if (this.optionals[dst])
                        {
                            srcStack[depth] = src;
                            dstStack[depth] = dst;
                            depth++;
                        }
                        src--;
                    }
                    else if (this.optionals[dst])
                    {
                        sb[dst] = this.promptChar;
                    }
                    else if (depth > 0)
                    {
                        depth--;
                        src = srcStack[depth];
                        dst = dstStack[depth];
                        sb[dst] = this.promptChar;
                    }
                    else
                    {
                        return false;
                    }
                    dst--;
                }
                return true;
            }
            return false;
        }

        private bool TrySkipToMatch(string text, int length, char keyChar, int pos)
        {
            // Called when a typed character does not fit position pos. Positions from pos on are
            // turned into prompts until a placeholder accepts the character or a literal run is
            // reached; in a literal run the character must equal one of its literals, with
            // non-matching whitespace literals passed over. Passing a required position means
            // earlier characters must be shifted right through RefitPrecedingChars. The host text
            // is written only when the skip succeeds.
            StringBuilder sb = new StringBuilder(text, this.positionCount);
            // needRefit starts true when pos itself is required.
            bool needRefit = !this.optionals[pos];
            if (pos < length)
            {
                sb[pos] = this.promptChar;
            }
            else
            {
                sb.Append(this.promptChar);
            }
            bool done = false;
            int p = pos + 1;
            for (; p < this.positionCount; p++)
            {
                if (this.literals[p])
                {
                    if (needRefit && !RefitPrecedingChars(text, length, pos, sb, p - 1))
                    {
                        return false;
                    }
                    // For example, with mask "99-00", text "1" and caret at 1, typing '-' works:
                    // position 1 is optional and position 2 is the '-' literal, so the text
                    // becomes "1_-" with the caret after the dash.
                    bool matched = false;
                    do
                    {
                        if (!matched)
                        {
                            if (keyChar == this.editBuffer[p] || !CaseSensitive && textInfo.ToUpper(keyChar) == this.uperEditBuffer[p])
                            {
                                matched = true;
                            }
                            else if (!char.IsWhiteSpace(this.editBuffer[p]))
                            {
                                break;
                            }
                        }
                        if (p >= length)
                        {
                            sb.Append(this.editBuffer[p]);
                        }
                        p++;
                    } while (p < this.positionCount && this.literals[p]);
                    if (!matched)
                    {
                        return false;
                    }
                    SetEffectiveText(sb.ToString());
                    length = sb.Length;
                    if (p < length)
                    {
                        this.control.Select(p, 1);
                    }
                    else
                    {
                        this.control.Select(length, 0);
                    }
                    done = true;
                    break;
                }
                char ch = Convert(keyChar, this.conv[p]);
                if (CheckCharByMask(ch, this.mask[p]))
                {
                    if (!needRefit || RefitPrecedingChars(text, length, pos, sb, p - 1))
                    {
                        if (p < length)
                        {
                            sb[p] = ch;
                        }
                        else
                        {
                            sb.Append(ch);
                        }
                        // After placement, the selection moves to the next editable position; how
                        // much of the mask is appended to the text depends on the display mode.
                        this.stSelEnd = -1;
                        p++;
                        for (int q = p; q < this.positionCount; q++)
                        {
                            if (!this.literals[q])
                            {
                                this.stSelEnd = q;
                                break;
                            }
                        }
                        if (this.stSelEnd == -1)
                        {
                            this.selectionStart = this.positionCount;
                            this.selectionLength = 0;
                            if (p >= length)
                            {
                                sb.Append(this.editBuffer, p, this.positionCount - p);
                            }
                        }
                        else if (this.stSelEnd < length)
                        {
                            this.selectionStart = this.stSelEnd;
                            this.selectionLength = 1;
                        }
                        else if (GetEffectiveDisplayMode() == LiteralDisplayMode.WhenPrevFilled)
                        {
                            this.selectionStart = this.stSelEnd;
                            this.selectionLength = 0;
                            sb.Append(this.editBuffer, p, this.stSelEnd - p);
                        }
                        else if (GetEffectiveDisplayMode() == LiteralDisplayMode.WhenNextStarted)
                        {
                            this.selectionStart = p;
                            this.selectionLength = 0;
                        }
                        SetEffectiveText(sb.ToString());
                        this.control.Select(this.selectionStart, this.selectionLength);
                        done = true;
                        break;
                    }
                }
                // A skipped position is blanked, and if it is required, a refit is needed before
                // the next placement.
                needRefit |= !this.optionals[p];
                if (p < length)
                {
                    sb[p] = this.promptChar;
                }
                else
                {
                    sb.Append(this.promptChar);
                }
            }
            // Reaching the end of the mask triggers the auto-tab, deferred while AutoTabSuspended
            // is set.
            if (done && p == this.positionCount && AutoTabWhenFilled)
            {
                if (!this.AutoTabSuspended)
                {
                    this.control.SetEditState(true, false);
                }
                else
                {
                    this.autoTroweled = true;
                }
            }
            return done;
        }

        internal void HandleKeyPress(KeyPressEventArgs e)
        {
            if (!IsMaskedMode() || GetEffectiveDisplayMode() == LiteralDisplayMode.FreeFormatEntry)
                return;
            // Handled is set before anything else so the host never inserts the character itself;
            // control characters are then ignored.
            e.Handled = true;
            if (e.KeyChar < ' ')
                return;
            string text = this.control.Text;
            int length = text.Length;
            // maxLength is the smaller of the mask length and the host's GetCaretPosition value.
            int maxLength = this.positionCount > this.control.GetCaretPosition() ? this.control.GetCaretPosition() : this.positionCount;
            SetSelectionParameters(length);
            // Typing over the whole text first restores the empty template and, in ShowAlways
            // mode, selects the first editable position.
            if (this.selectionStart == 0 && this.selectionLength == length)
            {
                ResetContent();
                text = this.control.Text;
                length = text.Length;
                if (GetEffectiveDisplayMode() == LiteralDisplayMode.ShowAlways)
                {
                    for (int k = 0; k < length; k++)
                    {
                        if (!this.literals[k])
                        {
                            this.control.Select(k, 1);
                            break;
                        }
                    }
                }
                SetSelectionParameters(length);
            }
            // A bare caret inside the text, or in full text, becomes a one-position selection on
            // the next editable position, so typing overwrites. At the end of full text the key is
            // dropped.
            if (this.selectionLength == 0)
            {
                if (length == maxLength || this.selectionStart < length)
                {
                    if (this.stSelEnd != -1)
                    {
                        this.control.Select(this.stSelEnd, 1);
                    }
                    else
                    {
                        this.control.Select(length, 0);
                        if (length == maxLength)
                            return;
                    }
                    SetSelectionParameters(length);
                }
            }
            if (this.selectionLength > 0)
            {
                // A selection with no editable positions only moves the caret.
                if (this.selectionCount == 0)
                {
                    if (this.stSelEnd != -1)
                    {
                        this.control.Select(this.stSelEnd, 1);
                        return;
                    }
                    this.control.Select(length, 0);
                    return;
                }
                // The character is checked against the first selected editable position. On
                // failure it may skip optional positions, and the selection is cleared either way.
                char ch = Convert(e.KeyChar, this.conv[this.enSelStart]);
                if (!CheckCharByMask(ch, this.mask[this.enSelStart]))
                {
                    if (SkipOptional)
                    {
                        TrySkipToMatch(text, length, e.KeyChar, this.enSelStart);
                    }
                    this.control.ClearSelection();
                    return;
                }
                char[] chars = text.ToCharArray();
                chars[this.enSelStart] = ch;
                // The remaining selected editable positions are reset to prompts.
                if (this.selectionCount > 1)
                {
                    for (int k = this.enSelStart + 1; k < this.selectionStart + this.selectionLength; k++)
                    {
                        if (!this.literals[k])
                        {
                            chars[k] = this.promptChar;
                        }
                    }
                }
                SetEffectiveText(new string(chars));
                if (this.stSelEnd != -1)
                {
                    this.control.Select(this.stSelEnd, 1);
                    return;
                }
                this.control.Select(length, 0);
                // Filling the last position triggers the auto-tab, or records it while suspended.
                if (length == maxLength && AutoTabWhenFilled)
                {
                    if (!this.AutoTabSuspended)
                    {
                        this.control.SetEditState(true, false);
                        return;
                    }
                    this.autoTroweled = true;
                    return;
                }
            }
            else if (GetEffectiveDisplayMode() == LiteralDisplayMode.WhenPrevFilled || GetEffectiveDisplayMode() == LiteralDisplayMode.WhenNextStarted)
            {
                // At the end of growing text, WhenPrevFilled appends the character and the
                // literals that follow it. WhenNextStarted appends pending literals first, then
                // the character, and also the closing literals when only literals remain.
                StringBuilder sb = null;
                bool changed = false;
                if (GetEffectiveDisplayMode() == LiteralDisplayMode.WhenPrevFilled)
                {
                    char ch = Convert(e.KeyChar, this.conv[length]);
                    if (CheckCharByMask(ch, this.mask[length]))
                    {
                        sb = new StringBuilder(text, maxLength);
                        sb.Append(ch);
                        length++;
                        for (; length < maxLength && this.literals[length]; length++)
                        {
                            sb.Append(this.editBuffer[length]);
                        }
                        changed = true;
                    }
                    else if (SkipOptional)
                    {
                        TrySkipToMatch(text, length, e.KeyChar, length);
                    }
                }
                else
                {
                    sb = new StringBuilder(text, maxLength);
                    while (length < this.positionCount && this.literals[length])
                    {
                        sb.Append(this.editBuffer[length]);
                        length++;
                        changed = true;
                    }
                    if (length < maxLength)
                    {
                        char ch = Convert(e.KeyChar, this.conv[length]);
                        if (CheckCharByMask(ch, this.mask[length]))
                        {
                            sb.Append(ch);
                            length++;
                            if (length < maxLength)
                            {
                                int p = length;
                                for (; p < maxLength && this.literals[p]; p++) ;
                                if (p == maxLength)
                                {
                                    sb.Append(this.editBuffer, length, p - length);
                                    length = p;
                                }
                            }
                            changed = true;
                        }
                        else if (SkipOptional)
                        {
                            // A successful skip has already written the text, so the pending
                            // appends are discarded.
                            if (TrySkipToMatch(changed ? sb.ToString() : text, length, e.KeyChar, length))
                            {
                                changed = false;
                            }
                        }
                    }
                }
                if (changed)
                {
                    SetEffectiveText(sb.ToString());
                    this.control.Select(length, 0);
                    if (length == maxLength && AutoTabWhenFilled)
                    {
                        if (!this.AutoTabSuspended)
                        {
                            this.control.SetEditState(true, false);
                            return;
                        }
                        this.autoTroweled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the position arrays from parsed regexp fields. Each literal field adds its
        /// characters as literals. Each character field adds MaxCount editable positions whose mask
        /// code is the field's index in the list, optional beyond MinCount, with no case conversion
        /// or '!' flag. For example, "(" followed by a character field with MinCount 1 and MaxCount
        /// 3 gives one literal and three positions coded 1, the last two optional.
        /// </summary>
        private void InitEditBuffer()
        {

            CultureInfo cur_culture = this.control.CultureInfo;
            textInfo = cur_culture.TextInfo;

            // Only literal and character fields take positions, but every field advances the field
            // index.
            int capacity = 0;

            int i = 0;
            for (; i < fields.Length; i++)
            {
                Field fi = fields[i];
                if (fi is LiteralField)
                {
                    capacity += ((LiteralField)fi).Text.Length;
                }
                else if (fi is CharacterField)
                {
                    capacity += ((CharacterField)fi).MaxCount;
                }
            }


            EditablePositionCount = 0;
            editBuffer = new Char[capacity];
            uperEditBuffer = new Char[capacity];
            literals = new Boolean[capacity];
            mask = new Int32[capacity];
            required = new Boolean[capacity];
            optionals = new Boolean[capacity];
            conv = new Int32[capacity];
            int buf = 0, field = 0;
            foreach (Field fi in fields)
            {
                if (fi is LiteralField)
                {
                    string t = ((LiteralField)fi).Text;
                    char ch;
                    for (i = 0; i < t.Length; i++)
                    {
                        ch = t[i];
                        editBuffer[buf] = ch;
                        this.uperEditBuffer[buf] = textInfo.ToUpper(ch);
                        this.conv[buf] = 0;
                        this.literals[buf] = true;
                        this.required[buf] = false;
                        this.optionals[buf] = false;
                        buf++;
                    }
                }
                else if (fi is CharacterField)
                {
                    CharacterField cf = (CharacterField)fi;
                    for (i = 0; i < cf.MaxCount; i++)
                    {
                        EditablePositionCount++;
                        this.literals[buf] = false;
                        this.mask[buf] = field;
                        this.conv[buf] = 0;
                        this.required[buf] = false;
                        this.optionals[buf] = i >= cf.MinCount;
                        buf++;
                    }
                }
                field++;
            }
            this.positionCount = capacity;
            if (EditablePositionCount > 0)
            {
                s_nCaseConv = new Int32[EditablePositionCount];
                int i1 = 0;
                for (int i2 = 0; i2 < capacity; i2++)
                {
                    if (!this.literals[i2])
                    {
                        s_nCaseConv[i1++] = i2;
                    }
                }
            }
        }

        private char Convert(char a_sSource, int mask)
        {
            // Applies a conv code with the culture's TextInfo: 1 converts to upper case, 0 leaves
            // the character unchanged, and any other value converts to lower case.
            switch (mask)
            {
                case conversionUpper: return textInfo.ToUpper(a_sSource);
                case conversionNone: return a_sSource;
            }
            return textInfo.ToLower(a_sSource);
        }

        private int PlaceDetector(int ind)
        {
            return PlaceDetector(ind, control.Text);
        }

        private int PlaceDetector(int ind, string text)
        {
            // Returns 1 for a plain mask and 0 for a regexp mask; the index and text are not used.
            return this.IsPlainMask ? 1 : 0;
        }

        private bool CheckCharByMask(char chr, int field)
        {
            // Tests a character against a position's class code. With a regexp edit mask, the code
            // is a field index and the field's CharFilter decides, while non-character fields
            // reject everything. Otherwise negative codes are built-in classes and non-negative
            // codes index CustomPlaceholders.
            if (IsRegexpActive && RegexpMaskType == RegexpMaskType.C1RegexpEditMask)
            {
                if (this.fields.Length <= field)
                    return false;
                return this.fields[field] is CharacterField && ((CharacterField)this.fields[field]).CharFilter.IsAllowed(chr);
            }
            else if (field < 0)
            {
                // Width, kana and surrogate tests come from the helper classes. The classic
                // placeholders use the .NET Char tests, so '0' and '9' accept any Unicode decimal
                // digit, and '#' also accepts '+' and '-'.
                switch (field)
                {
                    case maskTypeHalfWidth: //[H]
                        return TextWidthHelper.IsHalfWidthChar(chr);
                    case maskTypeHalfWidthKatakana: //[K]
                        return TextWidthHelper.IsHalfWidthChar(chr) && TextWidthHelper.IsKatakanaChar(chr);
                    case maskTypeFullWidthDigit: //[９]
                        return TextWidthHelper.IsFullWidthChar(chr) && CharHelper.IsDigit(chr);
                    case maskTypeFullWidthKatakana: //[Ｋ]
                        return TextWidthHelper.IsFullWidthChar(chr) && TextWidthHelper.IsKatakanaChar(chr);
                    case maskTypeHiragana: //[Ｊ]
                        return TextWidthHelper.IsHiraganaChar(chr);
                    case maskTypeFullWidth: //[Ｚ]
                        return TextWidthHelper.IsFullWidthChar(chr);
                    case maskTypeHalfWidthBigKatakana: //[N]
                        return TextWidthHelper.IsHalfWidthChar(chr) && TextWidthHelper.IsKatakanaChar(chr) && CharHelper.IsUpperKana(chr);
                    case maskTypeFullWidthBigKatakana: //[Ｎ]
                        return TextWidthHelper.IsFullWidthChar(chr) && TextWidthHelper.IsKatakanaChar(chr) && CharHelper.IsUpperKana(chr);
                    case maskTypeFullWidthBigHiragana: //[Ｇ]
                        return TextWidthHelper.IsFullWidthChar(chr) && TextWidthHelper.IsHiraganaChar(chr) && CharHelper.IsUpperKana(chr);
                    case maskTypeSurrogate: //[Ｔ]
                        return TextWidthHelper.IsSurrogate(chr);
                    case maskTypeInnerDigit: //[0]
                    case maskTypeInnerOptionalDigit: //[9]
                        return Char.IsDigit(chr);
                    case maskTypeInnerDigitOrSign: //[#]
                        return (Char.IsDigit(chr) || chr == '+' || chr == '-');
                    case maskTypeInnerLetter: //[L]
                    case maskTypeInnerOptionalLetter: //[?]
                        return Char.IsLetter(chr);
                    case maskTypeInnerAlphanumeric: //[A]
                    case maskTypeInnerOptionalAlphanumeric: //[a]
                        return Char.IsLetterOrDigit(chr);
                    case maskTypeInnerAny: //[&]
                    case maskTypeInnerAnyOptional: //[C]
                        return true;
                }
                return false;
            }
            // Custom placeholder: membership in LookupChars, inverted through XOR when Excluding
            // is set. With Excluding on, a listed character is rejected and any other is accepted.
            CustomPlaceholder placeholder = CustomPlaceholders[field];
            if (placeholder.CaseSensitive)
            {
                return placeholder.Excluding ^ (placeholder.LookupChars.IndexOf(chr) != -1);
            }

            // The case-insensitive lookup tries the lower-case form first, then the upper-case
            // form.
            string lookupChars = placeholder.LookupChars;
            int index = lookupChars.IndexOf(textInfo.ToLower(chr));
            if (index == -1)
            {
                index = lookupChars.IndexOf(textInfo.ToUpper(chr));
            }
            return placeholder.Excluding ^ (index != -1);
        }

        private void SetEffectiveText(string text)
        {
            // Writes through the host's SetTextValue, and only when the text actually changes.
            if (text != this.control.Text)
            {
                this.control.SetTextValue(text);
            }
        }

        private void SetControlText(string text)
        {
            // Like SetEffectiveText, but uses the host's InsertText; the prompt and display-mode
            // setters use it to re-render the text.
            if (text != this.control.Text)
            {
                this.control.InsertText(text);
            }
        }

        internal void DeleteSelection()
        {
            // Clears the host selection in masked mode. A caret without a selection does nothing,
            // and stale text is reset instead.
            if (!IsMaskedMode())
            {
                return;
            }
            this.selectionLength = control.SelectionLength;
            if (this.selectionLength == 0)
            {
                return;
            }
            if (ContentStale)
            {
                ResetContent();
                return;
            }
            string s_sContent = this.control.Text;
            int s_nContentLength = s_sContent.Length;
            this.selectionStart = control.SelectionStart;
            // Whole-text selections and free-format display simply remove the selected characters.
            if (this.selectionLength == s_nContentLength || GetEffectiveDisplayMode() == LiteralDisplayMode.FreeFormatEntry)
            {
                SetEffectiveText(s_sContent.Remove(this.selectionStart, this.selectionLength));
                control.Select(this.selectionStart, 0);
                return;
            }
            SetSelectionParameters(s_nContentLength);
            // A selection that runs to the end of growing text truncates it, with the same literal
            // rules as Delete in HandleKeyDown. Otherwise selected editable positions become
            // prompts and the first of them is selected.
            if ((this.selectionStart + this.selectionLength == s_nContentLength) && this.selectionCount > 0)
            {
                if (GetEffectiveDisplayMode() == LiteralDisplayMode.WhenNextStarted || GetEffectiveDisplayMode() == LiteralDisplayMode.WhenPrevFilled)
                {
                    int selectionStart1 = this.selectionStart;
                    if (GetEffectiveDisplayMode() == LiteralDisplayMode.WhenNextStarted)
                    {
                        selectionStart1--;
                        for (; selectionStart1 > 0 && this.literals[selectionStart1]; selectionStart1--) ;
                        selectionStart1++;
                    }
                    else
                    {
                        for (; selectionStart1 < s_nContentLength && this.literals[selectionStart1]; selectionStart1++) ;
                    }
                    SetEffectiveText(s_sContent.Substring(0, selectionStart1));
                    control.Select(selectionStart1, 0);
                    return;
                }
            }
            if (this.selectionCount > 0)
            {
                char[] s_sChars = s_sContent.ToCharArray();
                for (int k = this.enSelStart; k < this.selectionStart + this.selectionLength; k++)
                {
                    if (!this.literals[k])
                    {
                        s_sChars[k] = this.promptChar;
                    }
                }
                SetEffectiveText(new string(s_sChars));
                control.Select(this.enSelStart, 1);
            }
        }

        internal void CutSelection()
        {
            // Copy must run first, because DeleteSelection changes the text it reads.
            CopySelection();
            DeleteSelection();
        }

        internal void CopySelection()
        {
            // Copies the selection to the clipboard. In masked editing prompts are dropped, and
            // literals are kept only when CopyWithLiterals is on; otherwise the raw selected text
            // is copied. An empty result is not copied, and clipboard failures are ignored.
            this.selectionLength = control.SelectionLength;
            if (this.selectionLength == 0)
            {
                return;
            }
            string s_sContent = this.control.Text;
            if (!IsMaskedMode() || GetEffectiveDisplayMode() == LiteralDisplayMode.FreeFormatEntry || ContentStale)
            {
                s_sContent = s_sContent.Substring(control.SelectionStart, this.selectionLength);
            }
            else
            {
                // Only the selection start and length captured by SetSelectionParameters are used
                // here.
                SetSelectionParameters(s_sContent.Length);
                System.Text.StringBuilder s_sResultBuffer = new StringBuilder(this.selectionLength);
                bool copyWithLiterals = CopyWithLiterals;
                for (int i = this.selectionStart; i < this.selectionStart + this.selectionLength; i++)
                {
                    if (copyWithLiterals)
                    {
                        if (this.literals[i] || s_sContent[i] != this.promptChar)
                        {
                            s_sResultBuffer.Append(s_sContent[i]);
                        }
                    }
                    else
                    {
                        if (!this.literals[i] && s_sContent[i] != this.promptChar)
                        {
                            s_sResultBuffer.Append(s_sContent[i]);
                        }
                    }
                }
                s_sContent = s_sResultBuffer.ToString();
            }
            if (s_sContent.Length > 0)
            {
                try
                {
                    // The true argument keeps the data on the clipboard after the application
                    // exits.
                    Clipboard.SetDataObject(s_sContent, true);
                }
                catch (Exception) { }
            }
        }
        private void ThrowPatternException(string curString)
        {
            // Throws ApplicationException with ErrorMessage. When that is empty, a formatted
            // default message names the rejected text and the active pattern, which is the regexp
            // mask when one is active.
            string ErrorStrGiven = ErrorMessage;
            string pattern = IsRegexpActive ? regExpMask : editMaskSet;
            if (string.IsNullOrEmpty(ErrorStrGiven))
            {
                ErrorStrGiven = string.Format(
                  CultureInfo.CurrentCulture,
                  Strings.ExceptionMessages.EditMaskError,
                  curString,
                  pattern);
            }
            throw new ApplicationException(ErrorStrGiven);
        }

        private static void ResetShortcutDictionary()
        {
            shortcutDictionary = new Dictionary<string, string>
            {
                { "\\A", "\\u0041-\\u005a" },
                { "\\a", "\\u0061-\\u007a" },
                { "\\D", "\\u0030-\\u0039"},
                { "\\W", "\\u0030-\\u0039\\u0041-\\u005a\\u0061-\\u007a\\uff3f"},
                { "\\Ａ", "\\uff21-\\uff3a" },
                { "\\ａ", "\\uff41-\\uff5a"},
                { "\\Ｄ", "\\uff10-\\uff19" },
                { "\\Ｗ", "\\uff10-\\uff19\\uff21-\\uff3a\\uff41-\\uff5a\\uff3f"},
                { "\\K", "\\uff65-\\uff9f"},
                { "\\Ｋ", "\\u30a0-\\u30ff"},
                { "\\H", "\\u0020-\\u005e\\u0060-\\u10ff\\u1200-\\u2e7f\\u2f00-\\u2fff\\u3200-\\u32ff\\ua000-\\uabff\\ufb00-\\ufe2f\\ufe50-\\ufeff\\uff61-\\uffdf\\uffe8-\\uffff"},
                { "\\Ｊ", "\\u30fc\\u3040-\\u309f"},
                { "\\Ｚ", "\\u1100-\\u11ff\\u2e80-\\u2eff\\u3000-\\u31ff\\u3300-\\u9fff\\uac00-\\ufaff\\ufe30-\\ufe4f\\uff00-\\uff60\\uffe0-\\uffe7"},
                { "\\N", "\\uff65-\\uff66\\uff70-\\uff9f"},
                { "\\Ｎ", "\\u30a2\\u30a4\\u30a6\\u30a8\\u30aa-\\u30c2\\u30c4-\\u30e2\\u30e4\\u30e6\\u30e8-\\u30ed\\u30ef-\\u30f4\\u30f7-\\u30ff" },
                { "\\Ｇ", "\\u3040\\u3042\\u3044\\u3046\\u3048\\u304a-\\u3062\\u3064-\\u3082\\u3084\\u3086\\u3088-\\u308d\\u308f-\\u3094\\u3097-\\u309f\\u30fc" },
                { "\\Ｔ", "\\ud800-\\udfff"}
            };         
        }

        private void SetRegExpMask(string regEspMask)
        {
            // Translates a regexp mask into a .NET regular expression for the plain regexp mask
            // type. Shortcut escapes expand to their class bodies, wrapped in brackets unless
            // already inside a [...] class. A '.' not preceded by a backslash, except at index 0,
            // becomes the literal "\.". Unbalanced square or curly brackets raise a
            // FormatException. Any failure, including an invalid final pattern, leaves regexp mode
            // off and the pattern unrecognized.
            try
            {
                regExpMask = regEspMask;
                // An empty mask turns regexp mode off but counts as recognized.
                if (regEspMask == "")
                {
                    IsRegexpActive = false;
                    IsRegexpPatternRecognized = true;
                    return;
                }
                string pattern = "";
                int shortCounter = 0, figCounter = 0;
                int stringLength = regEspMask.Length;
                int i = 0;
                while (i < stringLength)
                {
                    bool shortcutFounded = false;
                    if (regEspMask[i] == '[')
                    {
                        // A bracket counts toward nesting unless the two characters before it are
                        // both backslashes; at index 0 or 1 it always counts.
                        if (i <= 1 || regEspMask[i - 1] != '\\' || regEspMask[i - 2] != '\\')
                        {
                            shortCounter++;
                        }
                        pattern += regEspMask[i];
                    }
                    else if (regEspMask[i] == ']')
                    {
                        if (i <= 1 || regEspMask[i - 1] != '\\' || regEspMask[i - 2] != '\\')
                        {
                            shortCounter--;
                        }
                        pattern += regEspMask[i];
                    }
                    else if (regEspMask[i] == '{')
                    {
                        if (i <= 1 || regEspMask[i - 1] != '\\' || regEspMask[i - 2] != '\\')
                        {
                            figCounter++;
                        }
                        pattern += regEspMask[i];
                    }
                    else if (regEspMask[i] == '}')
                    {
                        if (i <= 1 || regEspMask[i - 1] != '\\' || regEspMask[i - 2] != '\\')
                        {
                            figCounter--;
                        }
                        pattern += regEspMask[i];
                    }
                    else if (regEspMask[i] == '\\' && i + 1 < stringLength)
                    {
                        // For example, "\D{3}" becomes "[", the \D class body, then "]{3}", while
                        // inside "[\D_]" only the body is inserted.
                        foreach (KeyValuePair<string, string> keyValue in shortcutDictionary)
                        {
                            if (regEspMask.Substring(i, 2) == keyValue.Key)
                            {                                
                                if (shortCounter == 0)
                                {
                                    pattern += "[" + keyValue.Value + "]";
                                }
                                else
                                {
                                    pattern += keyValue.Value;
                                }
                                shortcutFounded = true;
                                break;
                            }
                        }
                        // An unknown escape keeps its backslash, and the next character is then
                        // processed on its own.
                        if (!shortcutFounded)
                        { 
                            pattern += regEspMask[i];                            
                        }
                    }
                    else if (regEspMask[i] == '.' && i >= 1 && regEspMask[i - 1] != '\\')
                    {
                        pattern += "\\.";
                    }
                    else
                    {
                        pattern += regEspMask[i];
                    }
                    if (shortcutFounded)
                    {
                        i += 2;
                    }
                    else
                    {
                        i++;
                    }                   
                    // A closing bracket before its opener fails at once; the remaining imbalance
                    // is checked after the loop.
                    if (shortCounter < 0)
                    {
                        throw new FormatException(
                          string.Format(
                          CultureInfo.CurrentCulture, Strings.ExceptionMessages.RegexpMaskSquareBracketsError,
                          regEspMask));
                    }
                    if (figCounter < 0)
                    {
                        throw new FormatException(
                          string.Format(
                          CultureInfo.CurrentCulture, Strings.ExceptionMessages.RegexpMaskFigureBracketsError,
                          regEspMask));
                    }
                }
                if (shortCounter != 0)
                {
                    throw new FormatException(
                      string.Format(
                      CultureInfo.CurrentCulture, Strings.ExceptionMessages.RegexpMaskSquareBracketsError,
                      regEspMask));
                }
                if (figCounter != 0)
                {
                    throw new FormatException(
                      string.Format(
                      CultureInfo.CurrentCulture, Strings.ExceptionMessages.RegexpMaskFigureBracketsError,
                      regEspMask));
                }
                // The pattern is compiled and tried once on an empty string, and ShowLiterals is
                // then forced to free-format.
                this.validationRegex = new Regex(pattern, RegexOptions.Compiled);
                this.validationRegex.Match("");
                this.IsRegexpActive = true;
                ShowLiterals = LiteralDisplayMode.FreeFormatEntry;
                IsRegexpPatternRecognized = true;
            }
            catch
            {
                IsRegexpActive = false;
                IsRegexpPatternRecognized = false;
            }
        }

        internal bool IsRegexpMaskMode
        {
            get
            {
                // The plain regexp type: validation by validationRegex, with no position-based
                // editing.
                return IsRegexpActive && this.RegexpMaskType == RegexpMaskType.RegexpMask;
            }
        }

        /// <summary>
        /// Type of processing and valdation of the mask in regular expression style
        /// </summary>
        [DefaultValue(RegexpMaskType.RegexpMask)]
        [C1Description("MaskInfo.RegexpMaskType", "Type of processing and valdation of the mask in regular expression style.")]
        public RegexpMaskType RegexpMaskType
        {
            get
            {
                return regexpMaskType;
            }
            set
            {
                // Switching the type parses the stored regexp mask again with the matching parser,
                // but only while a regexp mask is active.
                if (regexpMaskType != value)
                {
                    regexpMaskType = value;
                    if (IsRegexpActive)
                    {
                        if (this.regexpMaskType == RegexpMaskType.RegexpMask)
                        {
                            SetRegExpMask(this.regExpMask);
                        }
                        else
                        {
                            ApplyFields(this.regExpMask);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The edit mask in regexp style with custom keywords.
        /// </summary>
        [C1Description("MaskInfo.RegexpEditMask", "The edit mask in regexp style with custom keywords.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue("")]
        public string RegexpEditMask
        {
            get
            {
                return regExpMask;
            }
            set
            {
                // An unchanged value is ignored; otherwise the mask is parsed by the parser for
                // the current RegexpMaskType.
                if (regExpMask != value)
                {
                    if (this.RegexpMaskType == RegexpMaskType.C1RegexpEditMask)
                    {
                        ApplyFields(value);
                    }
                    else
                    {
                        SetRegExpMask(value);
                    }
                }
            }
        }
    }
}
