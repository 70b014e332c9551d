/*
 * Turns a text value into a stacked barcode bit grid and draws it. MicroPdf417Barcode normalises
 * line breaks, hands the text to MicroPdf417Encoder in Validate, sizes the image from the
 * encoder's RowCount and paints one rectangle per set module. The encoder writes a bit stream into
 * 16-bit words through Add, advancing DataPos. It first writes a packed form of a leading 10/11/17
 * or 90 prefix, then compacts the remaining bytes in numeric, punctuation, mixed or alpha
 * sub-modes, then pads up to a capacity chosen by BreakPoint, which also fixes _rows. Text must be
 * set before Encode, and RowCount holds its default 11 until Encode has run BreakPoint.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using GrapeCity.Documents.Barcode;

namespace GrapeCity.Documents.DataMatrix
{

    /// <summary>
    /// Renderer side: a fixed-size, height-driven barcode whose whole layout comes from the encoder
    /// held in symbol.
    /// </summary>
    class MicroPdf417Barcode : BarCodeRendererBase
    {
        /// <summary>
        /// One encoder per renderer; it keeps per-encode state, so Validate, MeasureSize and
        /// DrawBarcode all read the same encoded result.
        /// </summary>
        readonly MicroPdf417Encoder symbol ;

        /// <summary>
        /// charsPerLine is stored as the encoder's SecurityLevel, which is the selector (2, 3 or 4)
        /// that BreakPoint and ModuleCount switch on. The encoder's encoding is seeded from the
        /// base class so both sides start with the same one.
        /// </summary>
        public MicroPdf417Barcode(int charsPerLine)
        {
            symbol = new MicroPdf417Encoder ();
            symbol.SecurityLevel = charsPerLine ;
            symbol.DefaultEncoding = base.Encoding ;
        }

        /// <summary>
        /// Setting the encoding also pushes it into the encoder. The encoder converts text to bytes
        /// only when Text is set, so a change here takes effect on the next Validate, which sets
        /// Text again.
        /// </summary>
        public override Encoding Encoding
        {
            get{ return base.Encoding ; }
            set{ 
                base.Encoding = value ;
                symbol.DefaultEncoding = base.Encoding ;
            }
        }

        public override bool IsFixedSize
        {
            get{ return true; }
        }

        protected override string EncodeText(string valuePreprocessing)
        {
            if (!string.IsNullOrEmpty(valuePreprocessing))
            {
                return valuePreprocessing.Replace("\r", "").Replace('\n', '\u2000');
            }
            return valuePreprocessing;
        }

        /// <summary>
        /// Turns on Gs1Mode before the base check runs, then encodes immediately. A value outside
        /// the encoder's character set, or one too large for the selected capacity, therefore
        /// raises a BarCodeException here rather than while drawing.
        /// </summary>
        protected override void Validate()
        {
            this.Gs1Mode = true ;
            base.Validate();
            // The setter checks the text against its pattern and converts it to bytes; EncodeGs1
            // reads both the string and the bytes.
            symbol.Text = this.EncodeText(this.Text);
            symbol.mode = EncoderBase.EncodingMode.Byte;
            symbol.Encode();
        }

        /// <summary>
        /// No separate check digit is computed for this symbol; calling this always throws.
        /// </summary>
        protected override void CalculateCheckDigit()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Height grows with the row count chosen during Encode, with each symbol row taking two
        /// module heights. Example with BarHeight 3, Resolution -1 and RowCount 8: moduleRows is
        /// 16, the module size is 3 and the height is 48, so a ScaleFactor of -1 becomes 48. The
        /// returned width is 0.
        /// </summary>
        protected override SizeF MeasureSize()
        {
            int moduleRows = this.symbol.RowCount * 2;
            // maximumWidth is reused here as the module size. It is taken from BarHeight and
            // rescaled from Resolution to TargetResolution when a resolution is set.
            maximumWidth = this.BarHeight;
            if (this.Resolution != -1)
            {
                maximumWidth = maximumWidth * TargetResolution / this.Resolution;
            }
            // Clamp so that a tiny bar height or a large resolution never gives a module smaller
            // than 1.
            if (maximumWidth < 1d)
            {
                maximumWidth = 1d;
            }
            double height = maximumWidth * moduleRows;
            if (this.ScaleFactor == -1d)
            {
                this.ScaleFactor = height;
            }
            // ScaleFactor only grows here: a caller value smaller than the needed height is
            // raised, while a larger one is kept and becomes the reported height.
            if (this.ScaleFactor < height)
            {
                this.ScaleFactor = height;
            }
            // The int cast truncates the height to a whole number.
            return new SizeF(0f, (float)(int)this.ScaleFactor);
        }

        /// <summary>
        /// Paints the encoder's pattern row by row. Each row is ScalePercent(2 * BarHeight) tall,
        /// matching the doubled row count in MeasureSize, and each bit column is
        /// ScalePercent(BarHeight) wide. Only set bits draw a rectangle.
        /// </summary>
        protected override void DrawBarcode(IDrawingDevice device, Color foregroundColor)
        {
            double h = this.ScalePercent(this.BarHeight * 2.0);
            double left = 0;
            double y = 0;
            bool[,] pattern = this.symbol.GetPattern();
            for (int i = 0; i < this.symbol.RowCount; i++)
            {
                // On every row x restarts one module width in from left, so bit column 0 is drawn
                // at an offset of one module.
                double x = left + this.ScalePercent(this.BarHeight);
                double columnCount = this.symbol.GetBitColumnCount();
                for (int j = 0; (double)j < columnCount; j++)
                {
                    if (pattern[i, j])
                    {
                        DrawRectangle(device, foregroundColor, x, y, x + ScalePercent(this.BarHeight), y + h);
                    }
                    x += this.ScalePercent(this.BarHeight);
                }
                y += h;
            }
        }
    }

    /// <summary>
    /// Encoder side: builds the data bit stream for EncoderBase and records the row count chosen
    /// for it. The bit buffer, DataPos, _numericMode and _rows live on the instance and are reset
    /// at the start of each Encode.
    /// </summary>
    class MicroPdf417Encoder : EncoderBase
    {
        /// <summary>
        /// Last accepted text. EncodeGs1 may later replace _data with the bytes of a copy of this
        /// text that has a U+2000 inserted.
        /// </summary>
        private String _value;
        private Byte [] _data;
        /// <summary>
        /// The capacity selector 2, 3 or 4, exposed as SecurityLevel.
        /// </summary>
        private int _dataLength;
        /// <summary>
        /// Bit buffer of 16-bit words, filled most significant bit first by Add. 197 words give
        /// 3152 bits, which is more than the largest capacity of 1184 bits in BreakPoint.
        /// </summary>
        private int[] DATA_MAX_WORDS;

        /// <summary>
        /// In punctuation mode these characters trigger a switch to mixed mode (code 4 in 5 bits).
        /// Mixed mode also uses this set to decide when a long run without any of them justifies
        /// switching away.
        /// </summary>
        private const String alphaDoubleShiftChars = "abcdefghijklmnopqrstuvwxyz!\"%&\'()+:;<=>?_ ";

        /// <summary>
        /// Number of bits written so far. Add advances it, BreakPoint compares it against
        /// capacities, and Vectortoreverse uses it to decide how many bytes to emit.
        /// </summary>
        private int DataPos;

        /// <summary>
        /// Sub-mode the compaction state machines are in. Mixed is handled only by CompactBytes and
        /// Alpha only by CompactTextChars.
        /// </summary>
        private enum TextMode
        {
            Numeric = 0,
            Punctuation = 1,
            Mixed = 2,
            Alpha = 3
        }

        /// <summary>
        /// Byte value the compaction code treats as FNC1. IsNumeric counts it as a digit so that it
        /// can pair with digits in numeric mode, where it takes the value 10.
        /// </summary>
        protected const byte Fnc1Marker = 241; // \u00f1

        /// <summary>
        /// Reads and writes _dataLength, the selector 2, 3 or 4 that BreakPoint and ModuleCount
        /// switch on.
        /// </summary>
        public int SecurityLevel
        {
            get
            {
                return _dataLength;
            }
            set
            {
                _dataLength = value;
            }
        }

        /// <summary>
        /// Row count set by the last BreakPoint call; it stays at 11 until Encode runs.
        /// </summary>
        public int RowCount
        {
            get
            {
                return _rows;
            }
        }

        /// <summary>
        /// Null is treated as empty. Only letters, digits, space, the punctuation in the pattern
        /// and U+2000 are accepted. Anything else throws BadValue and leaves the previous text and
        /// bytes in place.
        /// </summary>
        public string Text
        {
            get
            {
                return _value;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }

                var regExp = "^[A-Za-z0-9!\"%&'()+:;<=>?_ *,-./\u2000]*$";
                if (Regex.IsMatch(value, regExp))
                {
                    _data = BarCodeRendererBase.getEncodedValue(value, DefaultEncoding);
                    _value = value;
                }
                else
                {
                    throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
                }
            }
        }
        /// <summary>
        /// Returns 57, 84 or 101 for the selector 2, 3 or 4, and 0 for any other value.
        /// </summary>
        public int ModuleCount
        {
            get
            {
                switch (this._dataLength)
                {
                    case 2:
                        return 57;
                    case 3:
                        return 84;
                    case 4:
                        return 101;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Default row count before BreakPoint has run; BreakPoint overwrites it with the row count
        /// for the capacity it picks.
        /// </summary>
        private int _rows = 11;

        /// <summary>
        /// Current compaction sub-mode, shared by EncodeGs1, CompactBytes, CompactTextChars and
        /// AddPadding. Each routine continues from the mode the previous one left behind.
        /// </summary>
        private TextMode _numericMode;

        /// <summary>
        /// Starts with selector 4, which has the largest capacities in BreakPoint, and with byte
        /// compaction.
        /// </summary>
        public MicroPdf417Encoder()
        {
            this.DATA_MAX_WORDS = new int[197];
            this.DataPos = 0;
            this._numericMode = TextMode.Numeric;

            this._dataLength = 4;

            this.eccLevel = 0;
            this.securityLevel = 0;
            this.customSecurityLevel = string.Empty;

            this.mode = EncodingMode.Byte;
            this.m_CompactionMode = MicroPDF417SymbolCompactionMode.ByteCompactionMode;
        }


        /// <summary>
        /// Resets the bit buffer, the bit position and the sub-mode so that repeated calls start
        /// from scratch. It then writes the data bits, packs them into bytes, and passes them to
        /// the base Encode together with a codeword chosen from the selector and the row count.
        /// </summary>
        internal override void Encode()
        {
            // Add only ORs bits in, so zero-valued fields depend on this clear. Without it, a
            // second Encode would mix its bits with the old ones.
            Array.Clear(DATA_MAX_WORDS, 0, DATA_MAX_WORDS.Length);
            this.DataPos = 0;
            this._numericMode = TextMode.Numeric;
            EncodeGs1();
            // Only the first DataPos bits are packed, rounded up to whole bytes.
            m_Cdwds = Vectortoreverse(DATA_MAX_WORDS, DataPos);

            // _rows is read only after EncodeGs1 because BreakPoint, which sets it, is reached
            // from the compaction or padding step.
            codeword = this.GetSuitableCodeWord(this._dataLength, this._rows);
            base.Encode();
        }

        /// <summary>
        /// Splits each 16-bit word into its high byte and then its low byte, stopping once count
        /// bits are covered, so the result has ceil(count / 8) bytes. Example: count 20 takes both
        /// bytes of word 0 (20 → 12 → 4) and the high byte of word 1 (4 → -4), then stops, giving 3
        /// bytes. A count of 0 gives an empty array.
        /// </summary>
        private object Vectortoreverse(int[] vec, int count)
        {
            var data = new List<byte>(vec.Length);
            var codewordCount = count;

            for (int i = 0; i < vec.Length; i++)
            {
                if (codewordCount > 0)
                {
                    data.Add((byte)((65280 & vec[i]) >> 8));
                    codewordCount -= 8;
                }
                if (codewordCount <= 0)
                {
                    break;
                }

                data.Add((byte)(255 & vec[i]));
                codewordCount -= 8;
            }

            return data.ToArray();
        }

        /// <summary>
        /// Writes the whole data bit stream. A leading 10, 11 or 17 date/lot prefix, or a leading
        /// 90 prefix, is first packed into a short bit form. Both patterns are anchored at the
        /// start and begin with different digits, so at most one of them applies.
        /// posInPrefixedValue counts the leading characters that packing consumed; the bytes of
        /// _data from there on go through CompactBytes and are then padded.
        /// </summary>
        public void EncodeGs1()
        {
            var value = _value;
            var posInPrefixedValue = 0;

            Match match = null;
            // DateAI is 11 or 17 followed by six digits, or 10 alone. LotNumber is an optional
            // following 10 plus everything up to the next U+2000.
            if ((match = Regex.Match(value, @"^(?<DateAI>(((?<ProductDate>11)|(?<ExpireDate>17))[0-9]{6}|(?<NoDate>10)))(?<LotNumber>(10)[^\u2000]+)?")).Success)
            {
                var dataAI = match.Groups["DateAI"].Value;
                var productDate = match.Groups["ProductDate"].Value;
                var expireDate = match.Groups["ExpireDate"].Value;
                var noDate = match.Groups["NoDate"].Value;
                var lotNumber = match.Groups["LotNumber"].Value;
                // Two-bit flag 10 marking this prefix form.
                Add(2, 2);
                if (!string.IsNullOrEmpty(productDate) || !string.IsNullOrEmpty(expireDate))
                {
                    posInPrefixedValue += 2;
                    var year = int.Parse(dataAI.Substring(posInPrefixedValue, 2));
                    var month = int.Parse(dataAI.Substring(posInPrefixedValue + 2, 2));
                    var day = int.Parse(dataAI.Substring(posInPrefixedValue + 4, 2));
                    // Packs YYMMDD into 16 bits as year*384 + (month-1)*32 + day. Example: 230415
                    // gives 23*384 + 3*32 + 15 = 8943. The largest value, for 991231, is 38399, so
                    // it always fits.
                    var encodedVal19bit = (year * 384) + (month - 1) * 32 + day;
                    Add(encodedVal19bit, 16);
                    posInPrefixedValue += 6;
                    // Place holder to distinguish between product date or expire date
                    Add(string.IsNullOrEmpty(productDate) ? 1 : 0, 1);
                }
                else if (!string.IsNullOrEmpty(noDate)) {
                    // A bare 10 prefix adds a second two-bit flag, 11, after the 10 already
                    // written.
                    Add(0x03, 2);
                    posInPrefixedValue += 2;
                }

                // When a lot number follows a date, only its 10 is skipped and its value is left
                // to the general compaction. When a date has no lot number, the bytes are rebuilt
                // from the text with U+2000 inserted right after the 8-character date prefix, so
                // compaction starts at that separator.
                if (!string.IsNullOrEmpty(lotNumber) && string.IsNullOrEmpty(noDate))
                {
                    posInPrefixedValue += 2;
                }
                else if (!string.IsNullOrEmpty(productDate) || !string.IsNullOrEmpty(expireDate)) {
                    _data = BarCodeRendererBase.getEncodedValue(value.Insert(posInPrefixedValue, '\u2000'.ToString()), DefaultEncoding);    
                }
            }

            // Prefix 90, then an optional 1-3 digit number not starting with 0, one uppercase
            // letter, and then uppercase letters, digits and *,-./. The match stops at the first
            // character outside that set.
            if ((match = Regex.Match(value, @"^(?<AI90>90)(?<AI90Data>(?<Numeric>[1-9][0-9]?[0-9]?)?(?<UpperCase>[A-Z])[0-9A-Z\*,-./]*)")).Success)
            {
                var ai90Data = match.Groups["AI90Data"].Value;
                // Two-bit flag 11 for the 90 form. It is followed by a sub-mode flag, a linkage
                // flag, the number/letter pair and the rest of the data.
                Add(0x03, 2);
                posInPrefixedValue += 2;
                var numeric = match.Groups["Numeric"].Value != string.Empty ? int.Parse(match.Groups["Numeric"].Value) : 0;
                var uppercase = match.Groups["UpperCase"].Value[0];
                var encodedNumericAndUpperCaseVal = match.Groups["Numeric"].Value + match.Groups["UpperCase"].Value;
                // Classifies what follows the number and the letter. The result picks the flag
                // written next and becomes the starting sub-mode for the rest of the field.
                var numericChkResult = CheckNumeric(ai90Data.Substring(encodedNumericAndUpperCaseVal.Length, ai90Data.Length - encodedNumericAndUpperCaseVal.Length));
                // Numeric → 10, Punctuation → 0, Alpha → 11; CheckNumeric never returns Mixed.
                switch (numericChkResult)
                {
                    case TextMode.Numeric:
                        Add(2, 2);
                        break;
                    case TextMode.Punctuation:
                        Add(0, 1);
                        break;
                    case TextMode.Alpha:
                        Add(3, 2);
                        break;
                }

                // Looks at the character right after the 90 match to choose a 1- or 2-bit linkage
                // flag: None and Separator → 0, Serial21 → 10, Serial8004 → 11.
                LinkageType switchCompaction = this.FindNonLatchableCompaction(value, match.Value);
                switch (switchCompaction)
                {
                    case LinkageType.None:
                    case LinkageType.Separator:
                        Add(0, 1);
                        break;
                    case LinkageType.Serial21:
                        Add(2, 2);
                        break;
                    case LinkageType.Serial8004:
                        Add(3, 2);
                        break;
                }

                var alphaVal = FindAlphaVal(uppercase);
                // The short form needs a number below 31, since 11111 in 5 bits is the escape, and
                // a letter from the 16 in FindAlphaVal. Example: 12 and B give 01100 then 0000.
                // Otherwise the encoder writes 11111, the number in 10 bits and the letter minus
                // 'A' in 5 bits: 123 and X give 11111, 0001111011, 10111.
                if (numeric >= 31 || alphaVal == -1)
                {
                    Add(0x1f, 5);
                    Add(numeric, 10);
                    Add(uppercase - 65, 5);
                }
                else
                {
                    Add(numeric, 5);
                    Add(alphaVal, 4);
                }

                // Skips the number and the letter, so posInPrefixedValue now points at the data
                // that CheckNumeric classified.
                posInPrefixedValue += encodedNumericAndUpperCaseVal.Length;

                this._numericMode = numericChkResult;
                // The rest of the 90 data, from after the letter to the end of the match.
                var remainingValForMixed911 = value.Substring(posInPrefixedValue, match.Length - posInPrefixedValue);
                bool lastByte = false;
                if (!string.IsNullOrEmpty(remainingValForMixed911))
                {
                    // With a linkage, a trailing U+2000 is appended so that the separator is
                    // compacted here as well, and the later advance lands past the U+2000 that
                    // follows the match in the text. In Alpha mode with no linkage, the U+2000 is
                    // appended and the position is backed up by one, so the advance lands exactly
                    // at the end of the match.
                    if (switchCompaction != LinkageType.None)
                    {
                        remainingValForMixed911 = remainingValForMixed911 + '\u2000';
                    }
                    else if (this._numericMode == TextMode.Alpha)
                    {
                        remainingValForMixed911 = remainingValForMixed911 + '\u2000';
                        posInPrefixedValue--;
                    }
                    var remainingValData = BarCodeRendererBase.getEncodedValue(remainingValForMixed911, DefaultEncoding);
                    var pos = 0;
                    // Compacts only these bytes, starting from the 90 sub-mode already set. The
                    // returned flag is true when the final byte is reached in numeric mode and is
                    // FNC1. The breakpoint written to pos is not used afterwards. isChecking is
                    // true only when the whole input is the 90 field.
                    lastByte = this.CompactTextChars(0, remainingValData, ref pos, value.Equals(match.Value));
                    posInPrefixedValue += remainingValForMixed911.Length;
                }
                else
                {
                    // Nothing follows the letter, so this counts as a clean ending; with a
                    // linkage, the following U+2000 is skipped.
                    lastByte = true;
                    if (switchCompaction != LinkageType.None)
                    {
                        posInPrefixedValue++;
                    }
                }
                
                // For serial linkages the digits 21 or 8004 are skipped too, since the flag
                // already tells them apart. If the 90 data ended on FNC1, a U+2000 is inserted
                // after those digits and the bytes are rebuilt, so compaction restarts at a
                // separator. Compaction then resumes in numeric mode.
                if (switchCompaction == LinkageType.Serial21 || switchCompaction == LinkageType.Serial8004)
                {
                    posInPrefixedValue += switchCompaction == LinkageType.Serial21 ? 2 : 4;
                    if (lastByte)
                    {
                        _data = BarCodeRendererBase.getEncodedValue(value.Insert(posInPrefixedValue, '\u2000'.ToString()), DefaultEncoding);
                    }
                    this._numericMode = TextMode.Numeric;
                }
                else if (lastByte && switchCompaction != LinkageType.None)
                {
                    // Separator linkage after an FNC1 ending: step back one so that CompactBytes
                    // starts at the U+2000 that follows the match.
                    posInPrefixedValue--;
                }
            }

            var pos00 = 0;
            // No prefix form was written, so a single 0 bit starts the stream.
            if (DataPos == 0)
            {
                Add(0, 1);
            }

            // pos00 stays 0 unless a lone trailing digit was encoded in numeric mode. In that case
            // AddPadding reuses that breakpoint instead of computing one from DataPos.
            CompactBytes(posInPrefixedValue, _data, ref pos00);
            AddPadding(pos00);
        }

        /// <summary>
        /// Maps 16 uppercase letters to 4-bit codes 0-15 for the short 90 form. Any other letter
        /// returns -1, which forces the long form.
        /// </summary>
        private int FindAlphaVal(char ch)
        {
            int alphaVal = -1;

            switch (ch)
            {
                case 'B':
                    alphaVal = 0;
                    break;
                case 'D':
                    alphaVal = 1;
                    break;
                case 'H':
                    alphaVal = 2;
                    break;
                case 'I':
                    alphaVal = 3;
                    break;
                case 'J':
                    alphaVal = 4;
                    break;
                case 'K':
                    alphaVal = 5;
                    break;
                case 'L':
                    alphaVal = 6;
                    break;
                case 'N':
                    alphaVal = 7;
                    break;
                case 'P':
                    alphaVal = 8;
                    break;
                case 'Q':
                    alphaVal = 9;
                    break;
                case 'R':
                    alphaVal = 10;
                    break;
                case 'S':
                    alphaVal = 11;
                    break;
                case 'T':
                    alphaVal = 12;
                    break;
                case 'V':
                    alphaVal = 13;
                    break;
                case 'W':
                    alphaVal = 14;
                    break;
                case 'Z':
                    alphaVal = 15;
                    break;
            }
            return alphaVal;
        }

        /// <summary>
        /// Values are chosen by FindNonLatchableCompaction and turned into flag bits in EncodeGs1.
        /// </summary>
        private enum LinkageType
        {
            None = 0,
            Separator = 1,
            Serial21 = 2,
            Serial8004 = 3,
        }

        private LinkageType FindNonLatchableCompaction(string collector, string prefix)
        {
            int posInPrefixedValue = prefix.Length;
            if (prefix.Equals(collector))
            {
                return LinkageType.None;
            }

            if (collector[posInPrefixedValue] == 8192)
            {
                if (collector.Length - posInPrefixedValue - 1 >= 2)
                {
                    if (collector.Substring(posInPrefixedValue + 1, 2) == "21")
                    {
                        return LinkageType.Serial21;
                    }
                }

                if (collector.Length - posInPrefixedValue - 1 >= 4)
                {
                    if (collector.Substring(posInPrefixedValue + 1, 4) == "8004")
                    {
                        return LinkageType.Serial8004;
                    }
                }

                return LinkageType.Separator;
            }
            return LinkageType.None;
        }

        /// <summary>
        /// Returns Punctuation as soon as any of *,-./ appears. Otherwise it returns Alpha when
        /// uppercase letters outnumber digits and Numeric in every other case, so a tie or an empty
        /// string gives Numeric. Example: "AB1" → Alpha, "A1" → Numeric.
        /// </summary>
        private TextMode CheckNumeric(string value)
        {
            System.Collections.Generic.List<char> numericCharConstact = new System.Collections.Generic.List<char>()
            {
                '*', ',', '-', '.', '/'
            };

            int alphaCharCount = 0;
            int numericCharCount = 0;
            foreach (var ch in value)
            {
                if (numericCharConstact.Contains(ch))
                {
                    return TextMode.Punctuation;
                }

                if (ch >= 'A' && ch <= 'Z')
                {
                    alphaCharCount++;
                }

                if (ch >= '0' && ch <= '9')
                {
                    numericCharCount++;
                }
            }

            if (alphaCharCount > numericCharCount)
            {
                return TextMode.Alpha;
            }
            else
            {
                return TextMode.Numeric;
            }
        }

        /// <summary>
        /// Compaction state machine for the Numeric, Punctuation and Mixed sub-modes, running over
        /// data from start to the end and continuing from _numericMode. Each step either writes a
        /// code and advances start, or writes a latch and changes mode without advancing, so the
        /// same byte is retried in the new mode. breakPointIndex is set only in the
        /// single-trailing-digit case.
        /// </summary>
        private void CompactBytes(int start, byte[] data, ref int breakPointIndex)
        {
            for (var count = data.Length - start; count > 0; count = data.Length - start)
            {
                var currentData = data[start];
                switch (this._numericMode)
                {
                    case TextMode.Numeric:
                        {
                            // One byte left: a digit is encoded according to the room left before
                            // the next capacity. With 4 to 6 bits left it takes 4 bits as digit+1
                            // ('7' → 8) and the rest is zero-filled. With 7 or more it is paired
                            // with FNC1 value 10 in 7 bits ('7' → 11*7+10+8 = 95). With fewer than
                            // 4, the capacity for DataPos+4 is taken and the 7-bit form is
                            // written.
                            if (count == 1)
                            {
                                if (IsNumeric(currentData) && currentData != Fnc1Marker)
                                {
                                    breakPointIndex = BreakPoint(_dataLength, DataPos);
                                    var remainingDataCount = breakPointIndex - DataPos;
                                    if (remainingDataCount >= 4 && remainingDataCount <= 6)
                                    {
                                        var latchVal = currentData - 0x30 + 1;
                                        Add(latchVal, 4);
                                        Add(0, remainingDataCount - 4);
                                    }
                                    else if (remainingDataCount >= 7)
                                    {
                                        var numCwds = 11 * (currentData - 0x30) + 0x0A + 8;
                                        Add(numCwds, 7);
                                    }
                                    else
                                    {
                                        breakPointIndex = BreakPoint(_dataLength, DataPos + 4);
                                        var numCwds = 11 * (currentData - 0x30) + 0x0A + 8;
                                        Add(numCwds, 7);
                                    }

                                    ++start;
                                }
                                else
                                {
                                    // A lone FNC1 or a non-digit: write the 4-bit latch 0000 to
                                    // punctuation mode and retry the byte there.
                                    Add(0, 4);
                                    this._numericMode = TextMode.Punctuation;
                                }
                            }
                            else
                            {
                                // Two numeric bytes form one 7-bit value, 11*left + right + 8,
                                // with FNC1 counting as 10: "42" → 54, and FNC1 then 9 → 127. Two
                                // FNC1s would give 128, which does not fit in 7 bits, so that pair
                                // falls through to the punctuation latch.
                                if (IsNumeric(currentData) && (IsNumeric(data[start + 1])))
                                {
                                    if (!(currentData == Fnc1Marker && data[start + 1] == Fnc1Marker))
                                    {
                                        var left = currentData == Fnc1Marker ? 10 : currentData - 0x30;
                                        ++start;
                                        currentData = data[start];
                                        var right = currentData == Fnc1Marker ? 10 : currentData - 0x30;
                                        ++start;
                                        var numCwds = (11 * left) + right + 8;
                                        Add(numCwds, 7);
                                        continue;
                                    }
                                }
                                Add(0, 4);
                                this._numericMode = TextMode.Punctuation;
                            }
                            break;
                        }
                    case TextMode.Punctuation:
                        {
                            // FNC1 in punctuation mode: 5-bit code 01111, then back to numeric
                            // mode.
                            if (currentData == Fnc1Marker)
                            {
                                Add(0x0F, 5);
                                this._numericMode = TextMode.Numeric;
                                ++start;
                            }
                            else if (currentData >= 0x30 && currentData <= 0x39)
                            {
                                var i = start + 1;
                                for (; i < data.Length && IsNumeric(data[i]); ++i) ;

                                // A run of numeric bytes (FNC1 included) latches to numeric with
                                // 000 only if it is at least 6 long, or at least 4 long and
                                // reaches the end. In "12345A" the digits stay here at 5 bits
                                // each.
                                if (i - start >= 6 || (i - start >= 4 && i == data.Length))
                                {
                                    Add(0, 3);
                                    this._numericMode = TextMode.Numeric;
                                }
                                else
                                {
                                    // Digits map to 5..14 in 5 bits.
                                    Add(currentData - 0x30 + 5, 5);
                                    ++start;
                                }
                            }
                            else if (currentData >= 0x41 && currentData <= 0x5a)
                            {
                                // Uppercase letters map to 32..57 in 6 bits ('A' → 32).
                                Add(currentData - 0x41 + 0x20, 6);
                                ++start;
                            }
                            else if (alphaDoubleShiftChars.IndexOf((char)currentData) != -1)
                            {
                                Add(4, 5);
                                this._numericMode = TextMode.Mixed;
                            }
                            else
                            {
                                // *,-./ map to 58..62 in 6 bits; any other byte is skipped without
                                // writing bits.
                                var pos = "*,-./".IndexOf((char)currentData);
                                if (pos != -1)
                                {
                                    Add(pos + 0x3a, 6);
                                }
                                ++start;
                            }
                            break;
                        }
                    case TextMode.Mixed:
                        {
                            // Mixed mode first checks whether to leave. A run of at least 4
                            // numeric bytes goes to numeric mode (000) if that run, plus any
                            // following bytes outside alphaDoubleShiftChars, reaches the end or
                            // spans more than 10 bytes.
                            if (IsNumeric(currentData))
                            {
                                var i = start + 1;
                                for (; i < data.Length && IsNumeric(data[i]);
                                    ++i) ;

                                if (!(i - start < 4))
                                {
                                    for (; i < data.Length && alphaDoubleShiftChars.IndexOf((char)data[i]) == -1;
                                        ++i) ;

                                    if (i == data.Length || i - start > 10)
                                    {
                                        Add(0, 3);
                                        this._numericMode = TextMode.Numeric;
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                // For a non-digit, more than 10 bytes in a row from here with none
                                // of alphaDoubleShiftChars sends the encoder back to punctuation
                                // mode with 00100.
                                var i = start;
                                for (; i < data.Length && alphaDoubleShiftChars.IndexOf((char)data[i]) == -1;
                                    ++i) ;

                                if (i - start > 10)
                                {
                                    Add(4, 5);
                                    this._numericMode = TextMode.Punctuation;
                                    continue;
                                }
                            }

                            // Mixed codes: FNC1 is 01111 and returns to numeric mode, digits are
                            // 5..14 in 5 bits, uppercase letters are 64..89 in 7 bits and
                            // lowercase letters are 90..115 in 7 bits.
                            if (currentData == Fnc1Marker)
                            {
                                Add(0x0F, 5);
                                this._numericMode = TextMode.Numeric;
                                ++start;
                            }
                            else if (currentData >= 0x30 && currentData <= 0x39)
                            {
                                Add(currentData - 0x30 + 5, 5);
                                ++start;
                            }
                            else if (currentData >= 0x41 && currentData <= 0x5a)
                            {
                                Add(currentData - 0x41 + 0x40, 7);
                                ++start;
                            }
                            else if (currentData >= 0x61 && currentData <= 0x7a)
                            {
                                Add(currentData - 0x61 + 0x5a, 7);
                                ++start;
                            }
                            else
                            {
                                // The 21 listed punctuation marks and space map to 232..252 in 8
                                // bits ('!' → 232, space → 252); unlisted bytes are skipped.
                                var pos =
                                    "!\"%&\'()*+,-./:;<=>?_ ".IndexOf((char)currentData);
                                if (pos != -1)
                                {
                                    Add(pos + 0xe8, 8);
                                }
                                ++start;
                            }
                            break;
                        }

                }
            }
        }

        /// <summary>
        /// Same numeric and punctuation handling as CompactBytes, but with an Alpha sub-mode in
        /// place of Mixed; it is used for the tail of a 90 field. Returns true when the final byte
        /// is reached in numeric mode and is FNC1; that byte is consumed without writing bits.
        /// </summary>
        private bool CompactTextChars(int start, byte[] data, ref int breakPointIndex,
    bool isChecking)
        {
            bool lastByte = false;
            for (var count = data.Length - start; count > 0; count = data.Length - start)
            {
                var currentData = data[start];
                switch (this._numericMode)
                {
                    case TextMode.Numeric:
                        {
                            if (count == 1)
                            {
                                if (IsNumeric(currentData) && currentData != Fnc1Marker)
                                {
                                    breakPointIndex = BreakPoint(_dataLength, DataPos);
                                    var remainingDataCount = breakPointIndex - DataPos;
                                    if (remainingDataCount >= 4 && remainingDataCount <= 6)
                                    {
                                        var latchVal = currentData - 0x30 + 1;
                                        Add(latchVal, 4);
                                        Add(0, remainingDataCount - 4);
                                    }
                                    else if (remainingDataCount >= 7)
                                    {
                                        var numCwds = 11 * (currentData - 0x30) + 0x0A + 8;
                                        Add(numCwds, 7);
                                    }
                                    else
                                    {
                                        breakPointIndex = BreakPoint(_dataLength, DataPos + 4);
                                        var numCwds = 11 * (currentData - 0x30) + 0x0A + 8;
                                        Add(numCwds, 7);
                                    }

                                    ++start;
                                }
                                else if (currentData == Fnc1Marker)
                                {
                                    // A final FNC1 in numeric mode is consumed silently and
                                    // reported through the return value, which EncodeGs1 uses when
                                    // deciding whether to insert a U+2000.
                                    lastByte = true;
                                    ++start;
                                }
                                else
                                {
                                    Add(0, 4);
                                    this._numericMode = TextMode.Punctuation;
                                }
                            }
                            else
                            {
                                if (IsNumeric(currentData) && (IsNumeric(data[start + 1])))
                                {
                                    if (!(currentData == Fnc1Marker && data[start + 1] == Fnc1Marker))
                                    {
                                        var left = currentData == Fnc1Marker ? 10 : currentData - 0x30;
                                        ++start;
                                        currentData = data[start];
                                        var right = currentData == Fnc1Marker ? 10 : currentData - 0x30;
                                        ++start;
                                        var numCwds = (11 * left) + right + 8;
                                        Add(numCwds, 7);
                                        continue;
                                    }
                                }
                                Add(0, 4);
                                this._numericMode = TextMode.Punctuation;
                            }
                            break;
                        }
                    case TextMode.Punctuation:
                        {
                            if (currentData == Fnc1Marker)
                            {
                                Add(0x0F, 5);
                                this._numericMode = TextMode.Numeric;
                                ++start;
                            }
                            else if (currentData >= 0x30 && currentData <= 0x39)
                            {
                                var i = start + 1;
                                for (; i < data.Length && IsNumeric(data[i]); ++i) ;

                                if (i - start >= 6 || (i - start >= 4 && i == data.Length))
                                {
                                    Add(0, 3);
                                    this._numericMode = TextMode.Numeric;
                                }
                                else
                                {
                                    Add(currentData - 0x30 + 5, 5);
                                    ++start;
                                }
                            }
                            else if (currentData >= 0x41 && currentData <= 0x5a)
                            {
                                Add(currentData - 0x41 + 0x20, 6);
                                ++start;
                            }
                            else if (alphaDoubleShiftChars.IndexOf((char)currentData) != -1)
                            {
                                Add(4, 5);
                                this._numericMode = TextMode.Mixed;
                            }
                            else
                            {
                                var pos = "*,-./".IndexOf((char)currentData);
                                if (pos != -1)
                                {
                                    Add(pos + 0x3a, 6);
                                }
                                ++start;
                            }
                            break;
                        }
                    // Alpha mode: digits map to their byte value plus 4 ('0' → 52) in 6 bits, and
                    // uppercase letters map to 0..25 in 5 bits. Other bytes, apart from FNC1, are
                    // skipped without writing bits.
                    case TextMode.Alpha:
                        {
                            if (currentData >= 48 && currentData <= 57)
                            {
                                Add(currentData + 4, 6);
                            }
                            if (currentData >= 65 && currentData <= 90)
                            {
                                Add(currentData - 65, 5);
                            }
                            if (currentData == Fnc1Marker)
                            {
                                // When the whole input is the 90 field and fewer than 5 bits
                                // remain before the capacity, the FNC1 is skipped. Otherwise it
                                // writes 11111 and switches to numeric mode.
                                if (isChecking)
                                {
                                    breakPointIndex = BreakPoint(_dataLength, DataPos);
                                    if (breakPointIndex - DataPos < 5)
                                    {
                                        ++start;
                                        continue;
                                    }
                                }

                                
                                Add(0x1F, 5);
                                this._numericMode = TextMode.Numeric;
                            }
                            ++start;
                            break;

                        }

                }
            }
            return lastByte;
        }

        /// <summary>
        /// Fills the bits from DataPos up to the capacity. A breakPointIndex of 0 means none was
        /// fixed during compaction, so one is computed from DataPos. In numeric mode a 0000 latch,
        /// or as many zeros as fit, comes first. After that 00100 repeats, and the last piece is
        /// its leading bits: 0010, 001, 00 or 0. Example: DataPos 50 with selector 2 in numeric
        /// mode has capacity 56, giving 0000 then 00. Nothing is written when DataPos already
        /// equals the capacity.
        /// </summary>
        private void AddPadding(int breakPointIndex)
        {
            int remainingDataCount = 0;
            if (breakPointIndex == 0)
            {
                breakPointIndex = BreakPoint(_dataLength, DataPos);
            }
            remainingDataCount = breakPointIndex - DataPos;
            if (remainingDataCount > 0)
            {
                while (remainingDataCount > 0)
                {
                    if (this._numericMode == TextMode.Numeric)
                    {
                        this._numericMode = TextMode.Punctuation;
                        if (remainingDataCount >= 4)
                        {
                            Add(0, 4);
                            remainingDataCount -= 4;
                        }
                        else
                        {
                            Add(0, remainingDataCount);
                            remainingDataCount = 0;
                        }
                    }
                    else if (remainingDataCount >= 5)
                    {
                        Add(4, 5);
                        remainingDataCount -= 5;
                    }
                    else if (remainingDataCount == 4)
                    {
                        Add(2, 4);
                        remainingDataCount -= 4;
                    }
                    else if (remainingDataCount == 3)
                    {
                        Add(1, 3);
                        remainingDataCount -= 3;
                    }
                    else
                    {
                        Add(0, remainingDataCount);
                        remainingDataCount = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Picks the smallest capacity in bits that is at least a for the selector, and sets _rows
        /// to the matching row count. The checks run from largest to smallest, so the last one that
        /// holds wins. Example: selector 4 with a = 100 gives 152 bits and 8 rows. Selectors 2 and
        /// 4 throw TooBigValue when a exceeds their top capacity. Any other selector returns 0 and
        /// leaves _rows unchanged.
        /// </summary>
        private int BreakPoint(int columns, int a)
        {
            int breakPointIndex = 0;
            switch (columns)
            {
                // Selector 2: capacities from 56 to 336 bits for 8 to 26 rows.
                case 2:
                    if (a > 336)
                    {
                        throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
                    }
                    else
                    {
                        if (a <= 336)
                        {
                            breakPointIndex = 336;
                            _rows = 26;
                        }
                        if (a <= 296)
                        {
                            breakPointIndex = 296;
                            _rows = 23;
                        }
                        if (a <= 256)
                        {
                            breakPointIndex = 256;
                            _rows = 20;
                        }
                        if (a <= 208)
                        {
                            breakPointIndex = 208;
                            _rows = 17;
                        }
                        if (a <= 160)
                        {
                            breakPointIndex = 160;
                            _rows = 14;
                        }
                        if (a <= 104)
                        {
                            breakPointIndex = 104;
                            _rows = 11;
                        }
                        if (a <= 56)
                        {
                            breakPointIndex = 56;
                            _rows = 8;
                        }
                    }
                    break;
                // Selector 3: capacities from 32 to 768 bits for 6 to 44 rows.
                case 3:
                    if (DataPos > 768)
                    {
                        throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
                    }
                    else
                    {
                        if (a <= 768)
                        {
                            breakPointIndex = 768;
                            _rows = 44;
                        }
                        if (a <= 648)
                        {
                            breakPointIndex = 648;
                            _rows = 38;
                        }
                        if (a <= 536)
                        {
                            breakPointIndex = 536;
                            _rows = 32;
                        }
                        if (a <= 416)
                        {
                            breakPointIndex = 416;
                            _rows = 26;
                        }
                        if (a <= 304)
                        {
                            breakPointIndex = 304;
                            _rows = 20;
                        }
                        if (a <= 208)
                        {
                            breakPointIndex = 208;
                            _rows = 15;
                        }
                        if (a <= 152)
                        {
                            breakPointIndex = 152;
                            _rows = 12;
                        }
                        if (a <= 112)
                        {
                            breakPointIndex = 112;
                            _rows = 10;
                        }
                        if (a <= 72)
                        {
                            breakPointIndex = 72;
                            _rows = 8;
                        }
                        if (a <= 32)
                        {
                            breakPointIndex = 32;
                            _rows = 6;
                        }
                    }
                    break;
                // Selector 4: capacities from 56 to 1184 bits for 4 to 44 rows.
                case 4:
                    if (a > 1184)
                    {
                        throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
                    }
                    else
                    {
                        if (a <= 1184)
                        {
                            breakPointIndex = 1184;
                            _rows = 44;
                        }
                        if (a <= 1016)
                        {
                            breakPointIndex = 1016;
                            _rows = 38;
                        }
                        if (a <= 840)
                        {
                            breakPointIndex = 840;
                            _rows = 32;
                        }
                        if (a <= 672)
                        {
                            breakPointIndex = 672;
                            _rows = 26;
                        }
                        if (a <= 496)
                        {
                            breakPointIndex = 496;
                            _rows = 20;
                        }
                        if (a <= 352)
                        {
                            breakPointIndex = 352;
                            _rows = 15;
                        }
                        if (a <= 264)
                        {
                            breakPointIndex = 264;
                            _rows = 12;
                        }
                        if (a <= 208)
                        {
                            breakPointIndex = 208;
                            _rows = 10;
                        }
                        if (a <= 152)
                        {
                            breakPointIndex = 152;
                            _rows = 8;
                        }
                        if (a <= 96)
                        {
                            breakPointIndex = 96;
                            _rows = 6;
                        }
                        if (a <= 56)
                        {
                            breakPointIndex = 56;
                            _rows = 4;
                        }
                    }
                    break;
            }
            return breakPointIndex;
        }

        /// <summary>
        /// True for the ASCII digits 0-9 and for the FNC1 marker byte.
        /// </summary>
        private bool IsNumeric(byte val)
        {
            return (val >= 48 && val <= 57 || val == Fnc1Marker);
        }

        /// <summary>
        /// Appends the low length bits of val, most significant bit first, across 16-bit words
        /// starting at DataPos. val must fit in length bits, because any higher bits are ORed into
        /// earlier positions of the first word. Example: DataPos 12 and Add(31, 7) put 31 &gt;&gt;
        /// 3 = 3 into the last 4 bits of word 0 and (31 &lt;&lt; 13) &amp; 0xFFFF = 0xE000 into
        /// word 1, and DataPos becomes 19. A length of 0 writes nothing.
        /// </summary>
        private void Add(int val, int length)
        {
            var pos = DataPos / 16;
            var partialCharAtPos = 16 - (DataPos % 16);
            // DataPos moves before the bits are written, so pos and partialCharAtPos must be read
            // from the old value first.
            DataPos += length;

            while (length > 0)
            {
                var remainingLength = length - partialCharAtPos;
                // Throws TooBigValue once writing would go past the 197th word.
                if (pos >= DATA_MAX_WORDS.Length)
                {
                    throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
                }
                // A negative remainingLength means the field ends inside this word, so val is
                // shifted left to line up with it. Otherwise the high part goes here and the rest
                // carries into the next word, which has a full 16 free bits.
                DATA_MAX_WORDS[pos] |= ((remainingLength < 0 ? val << -remainingLength : val >> remainingLength) & 65535);
                length -= partialCharAtPos;
                partialCharAtPos = 16;
                pos += 1;
            }
        }
    }

}
