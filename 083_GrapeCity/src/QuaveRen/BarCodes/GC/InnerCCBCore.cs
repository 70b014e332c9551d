/*
 * Turns a validated component value into a packed bit stream and passes it to the MicroPDF417 base
 * encoder. GenerateBinaryString first writes a compressed prefix when the value starts with a
 * date/lot element or a 90 element. It then runs general-purpose compaction over the remaining
 * bytes, switching among numeric, alphanumeric, ISO646 and alpha modes, and pads up to the
 * smallest capacity for the chosen column count. Every writer appends through PutBits to the
 * shared _binaryString and _putBitsCount, and each capacity lookup sets _symbolRow as a side
 * effect. CCB_Value and Column must be set before CodeConv, which needs that row before it can
 * pick the symbol version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
    /// <summary>
    /// Holds the whole encoding state for one component in fields shared by all steps, so each
    /// CodeConv call rebuilds the buffer from _ccbValue and the instance encodes one value at a
    /// time.
    /// </summary>
    internal class InnerCCBCore : InnerMicroPDF417Core
    {
        //Appendix 1, Table 1 i.e page 307

        //Character Set
        private const string ONLY_ISO646 = "abcdefghijklmnopqrstuvwxyz!\"%&'()+:;<=>?_ ";

        /// <summary>
        /// IsNumeric counts this byte as a digit so that numeric mode can pair it with a real
        /// digit, using the value 10.
        /// </summary>
        protected const Byte FNC1 = 0xF0; /* value for FNC1 in Text,Num and Byte codeWords */

        #region private fields

        /// <summary>
        /// Raw text as accepted by the CCB_Value setter; GenerateBinaryString reads its element
        /// strings from here.
        /// </summary>
        private string _ccbValue;
        /// <summary>
        /// Bytes that are actually compacted. The setter fills it, and GenerateBinaryString may
        /// replace it with a copy that has a separator inserted, so compaction offsets refer to
        /// this array.
        /// </summary>
        private byte[] _ccbSymbol;

        /// <summary>
        /// Only 2, 3 and 4 have capacities and widths; any other value gives capacity 0 and width
        /// 0.
        /// </summary>
        private int _symbolColumn;
        /// <summary>
        /// Overwritten by every GetPurposeSymbolSize call, so after encoding it holds the row count
        /// for the last capacity chosen.
        /// </summary>
        private int _symbolRow = 11;


        /// <summary>
        /// Current compaction mode, carried from the prefix step into general compaction and then
        /// into padding, which decides its first pad bits from it.
        /// </summary>
        private ENC_MODE _encMode; //Encodation scheme

        /// <summary>
        /// 197 sixteen-bit words, filled MSB-first by PutBits, for a limit of 3152 bits.
        /// </summary>
        private int[] _binaryString;
        /// <summary>
        /// Number of bits written so far; it is both the write cursor for PutBits and the length
        /// used when converting to bytes.
        /// </summary>
        private int _putBitsCount;
        #endregion

        #region public methods

        /// <summary>
        /// Not validated here; an unsupported value only shows up later as width 0 and capacity 0.
        /// </summary>
        public int Column
        {
            get { return _symbolColumn; }
            set { _symbolColumn = value; }
        }

        /// <summary>
        /// Meaningful only after encoding, because GetPurposeSymbolSize is what sets it.
        /// </summary>
        public int Row
        {
            get { return _symbolRow; }
        }

        /// <summary>
        /// The setter accepts only the listed characters plus U+2000, which the encoder treats as
        /// the separator between element strings.
        /// </summary>
        public string CCB_Value
        {
            get { return _ccbValue; }
            set
            {
                #region SYNTAX
                // A null value is stored as the empty string, so later steps never see null.
                if (value == null)
                    value = string.Empty;
                string strRegExp = @"^[A-Za-z0-9!""%&'()+:;<=>?_ *,-./" + '\u2000' + "]*$";
                // On a match, both the text and its byte form are stored together; on a mismatch,
                // neither field changes and BadValue is thrown.
                if (Regex.IsMatch(value, strRegExp))
                {
                    _ccbSymbol = StringToByteArray(value, Encoding);
                    _ccbValue = value;
                }
                else
                {
                    throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
                }
                #endregion
            }
        }

        /// <summary>
        /// Fixed width per column count: 2 gives 57, 3 gives 84 and 4 gives 101.
        /// </summary>
        public int ComponentWidth
        {
            get
            {
                switch (_symbolColumn)
                {
                    case 2:
                        return 57;
                    case 3:
                        return 84;
                    case 4:
                        return 101;
                    default:
                        // Every other column count returns 0.
                        return 0;
                }
            }
        }
        #endregion

        #region ctor
        /// <summary>
        /// Default constructor
        /// </summary>
        public InnerCCBCore()
        {
            // Initial buffer; GenerateBinaryString allocates a fresh zeroed one on each run,
            // because PutBits only ORs bits in and never clears them.
            _binaryString = new int[197];
            _putBitsCount = 0;

            _encMode = ENC_MODE.Numeric;
            // Defaults to four columns, which has the largest capacity table (up to 1184 bits).
            _symbolColumn = 4;

            SegmentCount = 0;
            SegmentIndex = 0;
            OptionInformation = string.Empty;
            
            // Fixes the linkage and compaction settings the base class uses for this component.
            LinkageStatus = Linkage.L920; //Appendix 1
            CompactionMode = MicroPDF417SymbolCompactionMode.ByteCompactionMode;
        }
        #endregion

        #region override

        /// <summary>
        /// Converts the value to a byte array
        /// </summary>
        internal override void CodeConv()
        {
            // Must run first: it fills the bit buffer and, through GetPurposeSymbolSize, sets
            // _symbolRow.
            GenerateBinaryString();

            Value = ConvertBinaryString(_binaryString, _putBitsCount);

            // Uses the row chosen while padding, so moving this above GenerateBinaryString would
            // use a stale row.
            SymbolVersion = GetCustomSymbolVersion(_symbolColumn, _symbolRow);

            base.CodeConv();
        }

        /// <summary>
        /// Splits each 16-bit word into its high byte and then its low byte, stopping once putBits
        /// bits are covered, so it returns ceil(putBits / 8) bytes. For example, 20 bits give the
        /// high and low bytes of word 0 and the high byte of word 1, which is 3 bytes; 0 bits give
        /// an empty array.
        /// </summary>
        private object ConvertBinaryString(int[] binaryString, int putBits)
        {
            var bytes = new List<byte>();
            var putBitsCount = putBits;
            for (int i = 0; i < binaryString.Length; i++)
            {
                if (putBitsCount > 0)
                {
                    //high byte
                    bytes.Add((byte)((binaryString[i] & 0xFF00) >> 8));
                    putBitsCount -= 8;
                }
                // The check sits between the two halves so that an odd number of bytes ends after
                // a high byte.
                if (putBitsCount <= 0) break;
                //low byte
                bytes.Add((byte)(binaryString[i] & 0xFF));
                putBitsCount -= 8;
            }
            return bytes.ToArray();
        }


        /// <summary>
        /// Alpha is chosen only for AI90 data, and only GeneralPurposeDataCompactionAI90 handles
        /// it.
        /// </summary>
        enum ENC_MODE
        {
            Numeric,
            Alphanumeric,
            ISO646,
            Alpha
        }
        #endregion

        #region CCB process

        /// <summary>
        /// Resets the buffer, the bit count and the mode, then writes at most one prefix, because
        /// the two prefix patterns need different leading digits (11/17/10 versus 90). offset then
        /// tells general compaction where in _ccbSymbol to resume.
        /// </summary>
        public void GenerateBinaryString()
        {
            string content = _ccbValue;
            // A new zeroed array is needed because PutBits ORs into the existing words.
            _binaryString = new int[197];
            _putBitsCount = 0;
            _encMode = ENC_MODE.Numeric;
            int offset = 0;
            Match m = null;

            #region Four Step
            #region     AI00,01,02,90なし
            // Matches a leading 11 or 17 element with six digits, or a bare 10, followed
            // optionally by 10 and lot characters up to a separator.
            if ((m =
                    Regex.Match(content,
                                "^" +
                                @"(?<DateAI>(((?<ProductDate>11)|(?<ExpireDate>17))[0-9]{6}|(?<NoDate>10)))" +
                                @"(?<LotNumber>(10)[^" + '\u2000' + "]+)?"
                               )).Success)
            {
                string DateAI = m.Groups["DateAI"].Value;
                string ProductDate = m.Groups["ProductDate"].Value;
                string ExpireDate = m.Groups["ExpireDate"].Value;
                string NoDate = m.Groups["NoDate"].Value;
                string Lot = m.Groups["LotNumber"].Value;

                //LinkageFlag
                PutBits(0x02, 2);

                // A date element is packed into 16 bits, after the 2-bit linkage flag 10.
                if (!string.IsNullOrEmpty(ProductDate) || !string.IsNullOrEmpty(ExpireDate))
                {
                    #region Table3(P308)
                    offset += 2;
                    // offset is 2 here, so the three digit pairs are read just after the two-digit
                    // AI.
                    int YY = int.Parse(DateAI.Substring(offset, 2));
                    int MM = int.Parse(DateAI.Substring(offset + 2, 2));
                    int DD = int.Parse(DateAI.Substring(offset + 4, 2));

                    // Packs the fields as YY*384 + (MM-1)*32 + DD. For YY=12, MM=4 and DD=9 this
                    // gives 4608 + 96 + 9 = 4713, which fits in 16 bits for every YY up to 99.
                    int table3 = (YY * 384) + ((MM - 1) * 32) + DD;

                    PutBits(table3, 16);
                    // This leaves offset at 8, past the AI and its six digits.
                    offset += 2 + 4; //YYMMDD

                    // One flag bit tells the two date AIs apart: 0 for 11 and 1 for 17.
                    PutBits(string.IsNullOrEmpty(ProductDate) ? 0x01 : 0x00, 1);
                    #endregion
                }
                else if (!string.IsNullOrEmpty(NoDate))
                {
                    // A bare 10 element gets the 2-bit code 11 instead of a date, and only its AI
                    // is skipped.
                    PutBits(0x03, 2);
                    offset += 2;
                }

                // When a lot follows a date, its 10 AI is skipped and compaction starts on the lot
                // characters.
                if (!string.IsNullOrEmpty(Lot) && string.IsNullOrEmpty(NoDate))
                    offset += 2; //LOT
                else
                {
                    // A date with no lot gets a separator inserted right after the date digits, so
                    // compaction starts by encoding that separator.
                    if (!string.IsNullOrEmpty(ProductDate) || !string.IsNullOrEmpty(ExpireDate))
                        _ccbSymbol = StringToByteArray(content.Insert(offset,
                                                                      ('\u2000').ToString()),
                                                       Encoding);
                }
            }
            #endregion

            #region     AI90あり
            // Matches 90, an optional number from 1 to 999 without a leading zero, one uppercase
            // letter, and then any run of digits, capitals and the five symbols *,-./.
            if ((m =
                    Regex.Match(content,
                                
                                @"^(?<AI90>90)" +
                                @"(?<AI90Data>(?<Numeric>[1-9][0-9]?[0-9]?)?(?<UpperCase>[A-Z])[0-9A-Z\*,-./]*)"
                               )).Success)
            {
                string AI90 = m.Groups["AI90"].Value; //AI90 has '90'
                string AI90Data = m.Groups["AI90Data"].Value;

                //LinkageFlag
                PutBits(0x3, 2);
                // offset now points past 90, at the optional number.
                offset += 2;

                // When the number is absent, it is encoded as 0.
                int numeric = m.Groups["Numeric"].Value != string.Empty ? int.Parse(m.Groups["Numeric"].Value) : 0; //納入者独自定義符号
                char UpperCase = char.Parse(m.Groups["UpperCase"].Value); //社内プロセス管理記号

                // This is the number and letter exactly as written, so its length is how far to
                // advance in the text.
                string strAI90 = m.Groups["Numeric"].Value + m.Groups["UpperCase"].Value;
                // The mode is chosen only from the data after the number and letter.
                ENC_MODE ai90EncodationScheme = GetAI90EncodationScheme(AI90Data.Substring(strAI90.Length,
                                                                                            AI90Data.Length -
                                                                                            strAI90.Length));

                // Writes the mode code: numeric 10, alphanumeric 0, alpha 11.
                switch (ai90EncodationScheme)
                {
                    case ENC_MODE.Numeric:
                        PutBits(0x2, 2);
                        break;
                    case ENC_MODE.Alphanumeric:
                        PutBits(0x0, 1);
                        break;
                    case ENC_MODE.Alpha:
                        PutBits(0x3, 2);
                        break;
                }

                // Decides from the text after the AI90 match whether another element follows, and
                // whether it is 21 or 8004, which get short codes.
                AIFollowAI90 aiFollowAI90 = GetPurposeAIFollowedAI90(content, m.Value);
                // Writes the following-AI code: a single 0 for none or other, 10 for 21 and 11 for
                // 8004.
                switch (aiFollowAI90)
                {
                    case AIFollowAI90.None:
                    case AIFollowAI90.Other:
                        PutBits(0x00, 1);
                        break;
                    case AIFollowAI90.AI21:
                        PutBits(0x2, 2);
                        break;
                    case AIFollowAI90.AI8004:
                        PutBits(0x3, 2);
                        break;
                }

                // Only the 16 letters in the table have a 4-bit code; any other letter gives -1.
                int specialUpperCaseValue = GetSpecialUpperCaseValue(UpperCase);
                // Long form: an escape of 11111, then the number in 10 bits (999 fits within
                // 1023), then the letter as 0 to 25 in 5 bits. The short form is 5 bits for the
                // number plus 4 bits for the letter; for example, 12 and K give 01100 and 0101.
                if (numeric >= 31 || specialUpperCaseValue == -1)
                {
                    //AI90符号化方式	5
                    PutBits(0x1F, 5);
                    //納入者独自定義符号			10
                    PutBits(numeric, 10);
                    //社内プロセス管理記号		5
                    PutBits(UpperCase - 'A', 5);
                }
                else
                {
                    //納入者独自定義符号			5
                    PutBits(numeric, 5);

                    //社内プロセス管理記号		4
                    PutBits(specialUpperCaseValue, 4);
                }

                // offset now points at the first AI90 data character after the letter.
                offset += strAI90.Length;
                _encMode = ai90EncodationScheme;

                // This is the rest of the matched AI90 data, which is empty when the element ends
                // at the letter.
                string strNext = content.Substring(offset, m.Length - offset);
                bool putBitsForAI90 = false; //need put bits for AI90
                if (!string.IsNullOrEmpty(strNext))
                {
                    // A separator is appended so the compactor encodes the end of this element
                    // before the next AI.
                    if (aiFollowAI90 != AIFollowAI90.None)
                        strNext = strNext + ('\u2000');
                    else
                    {
                        // In alpha mode the separator is appended even at the end of the value,
                        // and offset is reduced by one so that adding strNext.Length still lands
                        // on the end of the match.
                        if (_encMode == ENC_MODE.Alpha)
                        {
                            strNext = strNext + ('\u2000');
                            offset--;
                        }
                    }
                    byte[] bytes = StringToByteArray(strNext, Encoding);

                    int c = 0;
                    // Compacts the AI90 data alone, starting at 0 of the new byte array. The
                    // result is true only when numeric mode ends on a final FNC1 byte and skips it
                    // without writing bits.
                    putBitsForAI90 = GeneralPurposeDataCompactionAI90(0, bytes, ref c, content.Equals(m.Value));
                    offset += strNext.Length;
                }
                else
                {
                    // With no trailing data, nothing is compacted, so the boundary to the next
                    // element is left to the separator handling below.
                    putBitsForAI90 = true;
                    if (aiFollowAI90 != AIFollowAI90.None)
                        offset++;
                }

                // The 21 and 8004 AIs are already implied by the 2-bit code, so their digits are
                // skipped in the text and general compaction restarts in numeric mode.
                if (aiFollowAI90 == AIFollowAI90.AI21 || aiFollowAI90 == AIFollowAI90.AI8004)
                {
                    // For example, the text 9012K, then a separator, then 21ABC: offset goes from
                    // 5 to 6 past the separator, then to 8. A separator is inserted there so
                    // compaction starts by encoding it.
                    offset += (aiFollowAI90 == AIFollowAI90.AI21 ? 2 : 4);
                    if (putBitsForAI90)
                        _ccbSymbol =
                            StringToByteArray(
                                content.Insert(offset, ('\u2000').ToString()),
                                Encoding);

                    _encMode = ENC_MODE.Numeric;
                }
                else
                {
                    // For another AI, offset steps back onto the separator so general compaction
                    // encodes it before that AI's digits.
                    if (putBitsForAI90 && aiFollowAI90 != AIFollowAI90.None)
                        offset--;
                }
            }
            #endregion

            #endregion

            #region Case C

            // Set by the compactor only when it sizes the last single digit; otherwise it stays 0
            // and GeneratePad looks the capacity up itself.
            int purposeSymbolSize = 0;

            // With no prefix written, a single 0 bit starts the stream. Compaction then resumes at
            // offset in the current mode, and padding follows.
            if (_putBitsCount == 0)
                PutBits(0, 1);

            //GS1 General Purpose Data Compaction
            GeneralPurposeDataCompaction(offset, _ccbSymbol, ref purposeSymbolSize);

            //Pad
            GeneratePad(purposeSymbolSize);

            #endregion
        }

        #region private fields

        #region 表12 社内プロセス管理記号が4bitの場合
        /// <summary>
        /// Maps the 16 letters allowed in the 4-bit form to 0 through 15 in alphabetical order;
        /// every other letter gives -1, which forces the long form.
        /// </summary>
        private int GetSpecialUpperCaseValue(char UpperCase)
        {
            int result = -1;
            switch (UpperCase)
            {
                case 'B':
                    result = 0;
                    break;
                case 'D':
                    result = 1;
                    break;
                case 'H':
                    result = 2;
                    break;
                case 'I':
                    result = 3;
                    break;
                case 'J':
                    result = 4;
                    break;
                case 'K':
                    result = 5;
                    break;
                case 'L':
                    result = 6;
                    break;
                case 'N':
                    result = 7;
                    break;
                case 'P':
                    result = 8;
                    break;
                case 'Q':
                    result = 9;
                    break;
                case 'R':
                    result = 10;
                    break;
                case 'S':
                    result = 11;
                    break;
                case 'T':
                    result = 12;
                    break;
                case 'V':
                    result = 13;
                    break;
                case 'W':
                    result = 14;
                    break;
                case 'Z':
                    result = 15;
                    break;
            }

            return result;
        }
        #endregion

        /// <summary>
        /// None means the value ends or goes on without a separator; Other means a separator is
        /// followed by some AI other than 21 or 8004.
        /// </summary>
        enum AIFollowAI90
        {
            None,
            Other,
            AI21,
            AI8004,
        }

        /// <summary>
        /// Looks at the character just after the AI90 match. It returns AI21 or AI8004 when a
        /// separator is followed by those digits, Other for any other text after a separator, and
        /// None otherwise.
        /// </summary>
        private AIFollowAI90 GetPurposeAIFollowedAI90(string strVal, string AI90FullStr)
        {
            int startIndex = AI90FullStr.Length;

            // Handles the case where the match is the whole value, so the index below is always
            // inside the string.
            if (AI90FullStr.Equals(strVal))
                return AIFollowAI90.None;
            // Each length test keeps Substring inside the string when the text after the separator
            // is short.
            if (strVal[startIndex] == '\u2000')
            {
                if ((strVal.Length - startIndex - 1) >= 2 && (strVal.Substring(startIndex + 1, 2) == "21"))
                    return AIFollowAI90.AI21;

                if ((strVal.Length - startIndex - 1) >= 4 && (strVal.Substring(startIndex + 1, 4) == "8004"))
                    return AIFollowAI90.AI8004;
                return AIFollowAI90.Other;
            }

            return AIFollowAI90.None;
        }

        /// <summary>
        /// Picks the compaction mode for the AI90 data after the number and letter. Any of the five
        /// symbols forces alphanumeric; otherwise alpha wins only when capitals outnumber digits.
        /// For example, AB1 gives alpha, while A1 and the empty string give numeric.
        /// </summary>
        private ENC_MODE GetAI90EncodationScheme(string ai90Str)
        {
            #region TABLE6  // 概略フロー図P57

            int alphaCountUpper = 0;
            int alphaCountLower = 0;

            List<char> listSpecialChar = new List<char>() { '*', ',', '-', '.', '/' };
            foreach (char ch in ai90Str)
            {
                // Returns at the first symbol, without counting the rest.
                if (listSpecialChar.Contains(ch))
                {
                    return ENC_MODE.Alphanumeric;
                }

                if (ch >= 'A' && ch <= 'Z')
                    alphaCountUpper++;
                if (ch >= '0' && ch <= '9')
                    alphaCountLower++;
            }


            // A tie goes to numeric.
            if (alphaCountUpper > alphaCountLower)
                return ENC_MODE.Alpha;
            else
                return ENC_MODE.Numeric;

            #endregion
        }

        /// <summary>
        /// Consumes data from pos to the end according to _encMode. Each pass either writes one or
        /// two characters and advances pos, or writes a latch code and changes mode without
        /// advancing, so the next pass reads the same byte in the new mode.
        /// </summary>
        private void GeneralPurposeDataCompaction(int pos, byte[] data, ref int purposeSymbolSize)
        {
            // When pos is already at or past the end, the loop does not run and nothing is
            // written.
            int count = data.Length - pos;

            #region Table 4
            while (count > 0)
            {
                byte ch = data[pos];

                switch (_encMode)
                {
                    #region Table 5 Numeric
                    case ENC_MODE.Numeric: //Numeric
                        // The last byte cannot form a pair, so its encoding depends on how many
                        // bits the current capacity still has.
                        if (count == 1)
                        {
                            if (IsNumeric(ch) && ch != FNC1)
                            {
                                purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount);
                                int remainBit = purposeSymbolSize - _putBitsCount;
                                // With 4 to 6 bits left, the digit takes the 4-bit form d+1 and
                                // the rest is filled with zeros, so the symbol does not grow; a 5,
                                // for example, is written as 0110.
                                if (remainBit >= 4 && remainBit <= 6)
                                {
                                    int DigitValue = ch - '0' + 1;
                                    PutBits(DigitValue, 4);
                                    PutBits(0, remainBit - 4);
                                }
                                else if (remainBit >= 7)
                                {
                                    // This is the 7-bit pair form with FNC1 (value 10) as the
                                    // second digit; a 3, for example, gives 33+10+8 = 51.
                                    int DigitValue = ((11 * (ch - '0')) + 10) + 8;
                                    PutBits(DigitValue, 7);
                                }
                                else
                                {
                                    // With fewer than 4 bits left, the capacity is looked up again
                                    // with 4 more bits so the next size up is selected, and then
                                    // the 7-bit form is written.
                                    purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount + 4);
                                    int DigitValue = ((11 * (ch - '0')) + 10) + 8;
                                    PutBits(DigitValue, 7);
                                }
                                pos++;
                            }
                            else
                            {
                                PutBits(0, 4);
                                _encMode = ENC_MODE.Alphanumeric;
                            }
                        }
                        else
                        {
                            // Both bytes must be digits or FNC1 to form a pair; otherwise a 4-bit
                            // 0000 latches to alphanumeric.
                            if (IsNumeric(ch) && IsNumeric(data[pos + 1]))
                            {
                                // Two FNC1 bytes in a row are not paired, so a pair value never
                                // goes above 127 and always fits in 7 bits.
                                if (!(ch == FNC1 && data[pos + 1] == FNC1))
                                {
                                    int digitOne = ch == FNC1 ? 10 : ch - '0';
                                    pos++;

                                    ch = data[pos];
                                    int digitTwo = ch == FNC1 ? 10 : ch - '0';
                                    pos++;

                                    // Pair value = 11*d1 + d2 + 8. For 4 and 7 this is 44+7+8 =
                                    // 59; for 9 and FNC1 it is 99+10+8 = 117.
                                    int DigitValue =
                                        ((11 * digitOne) + digitTwo) + 8;
                                    PutBits(DigitValue, 7);
                                }
                                else
                                {
                                    PutBits(0x0, 4);
                                    _encMode = ENC_MODE.Alphanumeric;
                                }
                            }
                            else
                            {
                                PutBits(0x0, 4);
                                _encMode = ENC_MODE.Alphanumeric;
                            }
                        }
                        break;
                    #endregion

                    #region Table 6 Alphanumeric
                    case ENC_MODE.Alphanumeric: //Alphanumeric
                        // In alphanumeric mode, FNC1 is written as the 5-bit 01111 and also
                        // switches back to numeric.
                        if (ch == FNC1)
                        {
                            PutBits(0x0F, 5);
                            _encMode = ENC_MODE.Numeric;
                            pos++;
                        }
                        else if ('0' <= ch && ch <= '9')
                        {
                            // Counts the run of digits or FNC1 bytes that starts here.
                            int p = pos + 1;
                            for (; p < data.Length && IsNumeric(data[p]); p++)
                                ;

                            // Returns to numeric only when it pays off: a run of at least 6, or at
                            // least 4 that reaches the end of the data.
                            if (((p - pos) >= 6) ||
                                ((p - pos) >= 4 && p == data.Length))
                            {
                                // The 3-bit latch 000 does not advance pos, so the digits are then
                                // taken as numeric pairs.
                                PutBits(0x0, 3);
                                _encMode = ENC_MODE.Numeric;
                            }
                            else
                            {
                                //'0' or '1' ~ '5' or '9'
                                PutBits(ch - '0' + 5, 5);
                                pos++;
                            }
                        }
                        else if ('A' <= ch && ch <= 'Z')
                        {
                            //'A' ~ 'Z'
                            PutBits(ch - 'A' + 32, 6);
                            pos++;
                        }
                        else if (ONLY_ISO646.IndexOf((char)ch) != -1)
                        {
                            // A character found only in the ISO646 set is preceded by the 5-bit
                            // latch 00100, and the same byte is encoded again in ISO646 mode.
                            PutBits(0x4, 5);
                            _encMode = ENC_MODE.ISO646;
                        }
                        else
                        {
                            // The symbols *,-./ map to the 6-bit values 58 to 62 in that order.
                            int index = "*,-./".IndexOf((char)ch);
                            if (index != -1)
                            {
                                //'*' ',' '-' '.' '/'
                                PutBits(index + 58, 6);
                            }
                            pos++;
                        }
                        break;
                    #endregion

                    #region Table 7 ISO/IEC8859-1
                    case ENC_MODE.ISO646: //ISO/IEC8859-1
                        // In ISO646 mode, a numeric run of 4 or more is a candidate for latching
                        // straight to numeric.
                        if (IsNumeric(ch))
                        {
                            int p = pos + 1;
                            for (; p < data.Length && IsNumeric(data[p]); p++)
                                ; //まず開始をひと続きの数字で始まるかをチェック

                            // After the digits, the scan goes on over characters outside the
                            // ISO646-only set. The latch happens when that scan reaches the end or
                            // covers more than 10 bytes.
                            if ((p - pos) >= 4)
                            {
                                for (; p < data.Length && ONLY_ISO646.IndexOf((char)data[p]) == -1; p++)
                                    ;

                                if (p == data.Length || (p - pos) > 10)
                                {
                                    PutBits(0x0, 3);
                                    _encMode = ENC_MODE.Numeric;

                                    break;
                                }
                            }
                        }
                        else
                        {
                            // For a non-digit, the scan counts bytes from here that alphanumeric
                            // mode could also encode; more than 10 makes the latch back to
                            // alphanumeric with 00100 worthwhile.
                            int p = pos;
                            for (; p < data.Length && ONLY_ISO646.IndexOf((char)data[p]) == -1; p++)
                                ;

                            // A byte found only in the ISO646 set stops the scan at once, leaving
                            // a count of 0, so that byte stays in ISO646.
                            if ((p - pos) > 10)
                            {
                                PutBits(0x4, 5);
                                _encMode = ENC_MODE.Alphanumeric;

                                break;
                            }
                        }

                        // FNC1 reaches this point only when the scan above did not latch, and it
                        // is then written as 01111 with a return to numeric mode.
                        if (ch == FNC1)
                        {
                            PutBits(0x0F, 5);
                            _encMode = ENC_MODE.Numeric;
                            pos++;
                        }
                        else if ('0' <= ch && ch <= '9')
                        {
                            PutBits(ch - '0' + 5, 5);
                            pos++;
                        }
                        else if ('A' <= ch && ch <= 'Z')
                        {
                            // Capital letters take 7 bits, from 64 for A to 89 for Z.
                            PutBits(ch - 'A' + 64, 7);
                            pos++;
                        }
                        else if ('a' <= ch && ch <= 'z')
                        {
                            // Lowercase letters take 7 bits, from 90 for a to 115 for z.
                            PutBits(ch - 'a' + 90, 7);
                            pos++;
                        }
                        else
                        {
                            // Punctuation and space take 8 bits, starting at 232 for the first
                            // character of this list.
                            int index = "!\"%&\'()*+,-./:;<=>?_ ".IndexOf((char)ch);
                            if (index != -1)
                            {
                                PutBits(index + 232, 8);
                            }
                            pos++;
                        }
                        break;
                        #endregion
                }

                // pos is recomputed after every pass, so passes that only latch do not consume
                // input.
                count = data.Length - pos;
            }
            #endregion
        }


        //非数字コードビットストリームが始まったときのフラグを返す
        private bool GeneralPurposeDataCompactionAI90(int pos, byte[] data, ref int purposeSymbolSize,
                                                      bool allIsAI90Element)
        {
            #region Table 4

            #region Table 8.Alpha Set characters of ANSI/HR1-201615-5.【注2】P23 のTable4でALPHAしか残らない場合のDEC16(値15)

            // Same numeric and alphanumeric rules as GeneralPurposeDataCompaction, with two
            // differences: a final lone FNC1 in numeric mode is skipped and reported through
            // isfnc1, and there is an alpha mode for AI90 data. Callers pass their own byte array
            // starting at 0.
            bool isfnc1 = false;

            int count = data.Length - pos;

            while (count > 0)
            {
                byte ch = data[pos];

                switch (_encMode)
                {
                    #region Numeric
                    case ENC_MODE.Numeric: //Numeric
                        if (count == 1)
                        {
                            if (IsNumeric(ch) && ch != FNC1)
                            {
                                purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount);
                                int remainBit = purposeSymbolSize - _putBitsCount;
                                if (remainBit >= 4 && remainBit <= 6)
                                {
                                    int DigitValue = ch - '0' + 1;
                                    PutBits(DigitValue, 4);
                                    PutBits(0, remainBit - 4);
                                }
                                else if (remainBit >= 7)
                                {
                                    int DigitValue = ((11 * (ch - '0')) + 10) + 8;
                                    PutBits(DigitValue, 7);
                                }
                                else
                                {
                                    purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount + 4);
                                    int DigitValue = ((11 * (ch - '0')) + 10) + 8;
                                    PutBits(DigitValue, 7);
                                }
                                pos++;
                            }
                            else
                            {
                                // Unlike the general compactor, a final FNC1 here writes no bits;
                                // the caller uses the returned flag to insert a separator into
                                // _ccbSymbol instead.
                                if (ch == FNC1)
                                {
                                    isfnc1 = true;
                                    pos++;
                                }
                                else
                                {
                                    PutBits(0x0, 4);
                                    _encMode = ENC_MODE.Alphanumeric;
                                }
                            }
                        }
                        else
                        {
                            if (IsNumeric(ch) && IsNumeric(data[pos + 1]))
                            {
                                if (!(ch == FNC1 && data[pos + 1] == FNC1))
                                {
                                    int digitOne = ch == FNC1 ? 10 : ch - '0';
                                    pos++;

                                    ch = data[pos];
                                    int digitTwo = ch == FNC1 ? 10 : ch - '0';
                                    pos++;

                                    int DigitValue =
                                        ((11 * digitOne) + digitTwo) + 8;
                                    PutBits(DigitValue, 7);
                                }
                                else
                                {
                                    PutBits(0x0, 4);
                                    _encMode = ENC_MODE.Alphanumeric;
                                }
                            }
                            else
                            {
                                PutBits(0x0, 4);
                                _encMode = ENC_MODE.Alphanumeric;
                            }
                        }
                        break;
                    #endregion

                    #region Alphanumeric
                    case ENC_MODE.Alphanumeric: //Alphanumeric
                        if (ch == FNC1)
                        {
                            PutBits(0x0F, 5); //change numeric mode
                            _encMode = ENC_MODE.Numeric;
                            pos++;
                        }
                        else if ('0' <= ch && ch <= '9')
                        {
                            //change Numeric mode for with at least 4 consecutive Numeric Characters
                            int p = pos + 1;
                            for (; p < data.Length && IsNumeric(data[p]); p++)
                                ;

                            if (((p - pos) >= 6) ||
                                ((p - pos) >= 4 && p == data.Length))
                            {
                                PutBits(0x0, 3);
                                _encMode = ENC_MODE.Numeric;
                            }
                            else
                            {
                                //'0' or '1' ~ '5' or '9'
                                PutBits(ch - '0' + 5, 5);
                                pos++;
                            }
                        }
                        else if ('A' <= ch && ch <= 'Z')
                        {
                            //'A' ~ 'Z'
                            PutBits(ch - 'A' + 32, 6);
                            pos++;
                        }
                        else if (ONLY_ISO646.IndexOf((char)ch) != -1)
                        {
                            PutBits(0x4, 5);
                            _encMode = ENC_MODE.ISO646;
                        }
                        else
                        {
                            int index = "*,-./".IndexOf((char)ch);
                            if (index != -1)
                            {
                                //'*' ',' '-' '.' '/'
                                PutBits(index + 58, 6);
                            }
                            pos++;
                        }
                        break;
                    #endregion

                    #region Table 8 Alpha
                    // Alpha mode writes each character once and then always advances pos at the
                    // bottom; bytes that are not digits, capitals or FNC1 are passed over without
                    // bits.
                    case ENC_MODE.Alpha: //Alpha
                        if ('0' <= ch && ch <= '9')
                        {
                            // This uses the raw ASCII code, so the digits 0 to 9 become the 6-bit
                            // values 52 to 61.
                            PutBits(ch + 4, 6);
                        }
                        if ('A' <= ch && ch <= 'Z')
                        {
                            // Capitals take 5 bits, from 0 for A to 25 for Z.
                            PutBits(ch - 'A', 5);
                        }
                        if (ch == FNC1)
                        {
                            // When the value is only this AI90 element and fewer than 5 bits are
                            // left, the final FNC1 is dropped, so the symbol does not have to
                            // grow.
                            if (allIsAI90Element)
                            {
                                purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount);
                                var remainSize = purposeSymbolSize - _putBitsCount;
                                //Table 8 
                                //FNC1は5bitで符号化
                                //FNC1がOriginal Message Reference Characterの場合には1040までの最大値になるので、ここからFNC1を10bitで処理しても間に合わない。
                                //よって5bit。
                                if (remainSize < 5)
                                {
                                    pos++;
                                    break;
                                }
                            }
                            // 11111 ends alpha mode and switches back to numeric.
                            PutBits(0x1F, 5); //change numeric mode
                            _encMode = ENC_MODE.Numeric;
                        }
                        pos++;
                        break;
                        #endregion
                }

                count = data.Length - pos;
            }
            #endregion

            #endregion

            // True only if numeric mode skipped a final FNC1 as described above.
            return isfnc1;
        }

        /// <summary>
        /// Fills the stream up to the capacity chosen for the current bit count. For example, 23
        /// bits left in numeric mode give 0000 and then 00100 three times, leaving 4 bits, which
        /// get 0010.
        /// </summary>
        private void GeneratePad(int purposeSymbolSize)
        {
            int putBits = 0;
            // A capacity of 0 means the compactor never sized the symbol, so it is looked up here,
            // which also sets _symbolRow.
            if (purposeSymbolSize == 0)
            {
                purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount);
            }
            putBits = purposeSymbolSize - _putBitsCount;

            if (putBits > 0)
            {
                while (putBits > 0)
                {
                    // Numeric mode first gets the 4-bit 0000 latch, or as many zero bits as fit.
                    if (_encMode == ENC_MODE.Numeric)
                    {
                        _encMode = ENC_MODE.Alphanumeric;

                        if (putBits >= 4)
                        {
                            PutBits(0x00, 4);
                            putBits -= 4;
                        }
                        else
                        {
                            PutBits(0x00, putBits);
                            putBits = 0;
                        }

                        continue;
                    }

                    // Repeats the 5-bit 00100. Tails of 4 and 3 bits get 0010 and 001, and any
                    // shorter tail gets zeros.
                    if (putBits >= 5)
                    {
                        PutBits(0x04, 5);
                        putBits -= 5;
                    }
                    else if (putBits == 4)
                    {
                        PutBits(0x02, 4);
                        putBits -= 4;
                    }
                    else if (putBits == 3)
                    {
                        PutBits(0x01, 3);
                        putBits -= 3;
                    }
                    else
                    {
                        PutBits(0x00, putBits);
                        putBits = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the smallest capacity in bits that holds putBitsCount for the given column
        /// count, and records its row count in _symbolRow. The tests run from largest to smallest,
        /// so the last one that holds wins; for example, 4 columns and 200 bits give 208 bits and
        /// 10 rows.
        /// </summary>
        private int GetPurposeSymbolSize(int symbolColumn, int putBitsCount)
        {
            int result = 0;

            // Any other column count returns 0 and leaves _symbolRow unchanged.
            switch (symbolColumn)
            {
                case 2:
                    // A count above the largest capacity throws TooBigValue instead of returning a
                    // size.
                    if (putBitsCount > 336) throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
                    if (putBitsCount <= 336)
                    {
                        result = 336;
                        _symbolRow = 26;
                    }

                    if (putBitsCount <= 296)
                    {
                        result = 296;
                        _symbolRow = 23;
                    }

                    if (putBitsCount <= 256)
                    {
                        result = 256;
                        _symbolRow = 20;
                    }

                    if (putBitsCount <= 208)
                    {
                        result = 208;
                        _symbolRow = 17;
                    }

                    if (putBitsCount <= 160)
                    {
                        result = 160;
                        _symbolRow = 14;
                    }

                    if (putBitsCount <= 104)
                    {
                        result = 104;
                        _symbolRow = 11;
                    }
                    if (putBitsCount <= 56)
                    {
                        result = 56;
                        _symbolRow = 8;
                    }
                    break;
                case 3:
                    if (_putBitsCount > 768) throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
                    if (putBitsCount <= 768)
                    {
                        result = 768;
                        _symbolRow = 44;
                    }
                    if (putBitsCount <= 648)
                    {
                        result = 648;
                        _symbolRow = 38;
                    }
                    if (putBitsCount <= 536)
                    {
                        result = 536;
                        _symbolRow = 32;
                    }
                    if (putBitsCount <= 416)
                    {
                        result = 416;
                        _symbolRow = 26;
                    }
                    if (putBitsCount <= 304)
                    {
                        result = 304;
                        _symbolRow = 20;
                    }
                    if (putBitsCount <= 208)
                    {
                        result = 208;
                        _symbolRow = 15;
                    }
                    if (putBitsCount <= 152)
                    {
                        result = 152;
                        _symbolRow = 12;
                    }
                    if (putBitsCount <= 112)
                    {
                        result = 112;
                        _symbolRow = 10;
                    }
                    if (putBitsCount <= 72)
                    {
                        result = 72;
                        _symbolRow = 8;
                    }
                    if (putBitsCount <= 32)
                    {
                        result = 32;
                        _symbolRow = 6;
                    }
                    break;
                case 4:
                    if (putBitsCount > 1184) throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
                    if (putBitsCount <= 1184)
                    {
                        result = 1184;
                        _symbolRow = 44;
                    }
                    if (putBitsCount <= 1016)
                    {
                        result = 1016;
                        _symbolRow = 38;
                    }
                    if (putBitsCount <= 840)
                    {
                        result = 840;
                        _symbolRow = 32;
                    }
                    if (putBitsCount <= 672)
                    {
                        result = 672;
                        _symbolRow = 26;
                    }
                    if (putBitsCount <= 496)
                    {
                        result = 496;
                        _symbolRow = 20;
                    }
                    if (putBitsCount <= 352)
                    {
                        result = 352;
                        _symbolRow = 15;
                    }
                    if (putBitsCount <= 264)
                    {
                        result = 264;
                        _symbolRow = 12;
                    }
                    if (putBitsCount <= 208)
                    {
                        result = 208;
                        _symbolRow = 10;
                    }
                    if (putBitsCount <= 152)
                    {
                        result = 152;
                        _symbolRow = 8;
                    }
                    if (putBitsCount <= 96)
                    {
                        result = 96;
                        _symbolRow = 6;
                    }
                    if (putBitsCount <= 56)
                    {
                        result = 56;
                        _symbolRow = 4;
                    }
                    break;
            }
            // Callers subtract the bit count from this to get the bits still free.
            return result;
        }

        /// <summary>
        /// FNC1 counts as numeric so that digit-run scans and numeric pairs treat it like a digit.
        /// </summary>
        private bool IsNumeric(byte ch)
        {
            return (('0' <= ch && ch <= '9') || ch == FNC1);
        }

        //コードセットとビットパターンを内部のバイナリバッファの位置にセットする
        private void PutBits(int val, int len)
        {
            // i is the word being written, and p is how many low bits of that word are still free.
            int i = _putBitsCount / 16;
            // For example, at count 14, p is 2.
            int p = 16 - _putBitsCount % 16; // 左詰め (rest of free　ビットストリーム)
            _putBitsCount += len;
            while (len > 0)
            {
                int n = len - p;
                // Writing past the last of the 197 words throws TooBigValue; _putBitsCount has
                // already been raised at this point.
                if (i >= _binaryString.Length) throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
                // When len fits in the free bits, val is shifted left into place; otherwise its
                // top bits go here and the rest go to the next words. The 65535 mask drops bits
                // already written. For example, at count 14, writing 101 puts 10 in word 0 and
                // 0x8000 in word 1. val must fit in len bits, or its extra high bits would OR into
                // earlier positions.
                _binaryString[i] |= (n < 0 ? val << (-n) : val >> n) & 65535;
                len -= p;
                // Every word after the first starts empty, so all 16 bits are free.
                p = 16;
                i++;
            }
        }
        #endregion
        #endregion
    }
}
