/*
 * Turns a checked text value into the bit stream that the MicroPDF417 base encodes, and sizes the
 * symbol from the bit count. CCB_Value validates the characters and keeps a byte copy. CodeConv
 * runs GenerateBinaryString, packs the bits into bytes for Value, picks SymbolVersion from the
 * column and row counts and then hands over to the base. GenerateBinaryString resets the shared
 * bit buffer and mode, writes a compressed prefix for a leading date/lot or AI (90) group,
 * compacts the rest and pads it to the chosen capacity. PutBits is the only writer of
 * _binaryString and _putBitsCount, and GetPurposeSymbolSize sets _symbolRow as a side effect.
 */
using System;
using System.Collections.Generic;

using System.Text.RegularExpressions;

using System.Drawing.Imaging;

using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
  internal class InnerCCBCore : InnerMicroPDF417Core
  {
    /// <summary>
    /// The numeric values also serve as bit patterns in PutBits calls. For example, ISO646 (2) in 2
    /// bits writes 10, Alpha (3) in 2 bits writes 11, and Numeric (0) in 1 bit writes 0.
    /// </summary>
    private enum ENC_MODE { Numeric, Alphanumeric, ISO646, Alpha };
    /// <summary>
    /// Tells which AI, if any, follows an AI (90) group after a '\x2000' separator. AI21 and AI8004
    /// get their own 2-bit codes, so their digits need not be encoded.
    /// </summary>
    private enum AIFollowAI90 { None, Other, AI21, AI8004 }

    #region Fields(Private)

    private string _ccbValue;
    /// <summary>
    /// Stays 11 until GetPurposeSymbolSize picks a capacity and stores its row count here.
    /// </summary>
    private int _symbolRow = 11;
    private int _symbolColumn;
    private byte[] _ccbSymbol;
    private ENC_MODE _encMode;
    /// <summary>
    /// Packed 16 bits per int, most significant bit first. 197 words hold 3152 bits, above the
    /// largest capacity of 1184 bits.
    /// </summary>
    private int[] _binaryString = new int[197];   
    /// <summary>
    /// Total bits written; PutBits derives the word index and the free bits from it.
    /// </summary>
    private int _putBitsCount = 0;

    #endregion

    #region Property

    public int Column
    {
      get { return _symbolColumn; }
      set { _symbolColumn = value; }
    }

    public int Row
    {
      get { return _symbolRow; }
    }

    /// <summary>
    /// Gets or sets a value to be encoded.
    /// </summary>
    public string CCB_Value
    {
      get { return _ccbValue; }
      set
      {
        // Null is stored as empty. The pattern admits digits, letters, the listed punctuation,
        // space and '\x2000'; anything else throws BadValue. The byte copy uses the Encoding in
        // effect at this moment.
        if (value == null)
          value = string.Empty;
        string patCCB = @"^[A-Za-z0-9!""%&'()+:;<=>?_ *,-./\u2000]*$";
        if (Regex.IsMatch(value, patCCB))
        {
          _ccbSymbol = InnerBarCodeBase.StringToByteArray(value, Encoding);
          _ccbValue = value;
        }
        else
          throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
      }
    }

    /// <summary>                                                                              
    /// Gets the width of this symbol.
    /// </summary>
    /// <returns>Width(Number of modules).</returns>
    public int ComponentWidth
    {
      get
      {
        // Module widths for 2, 3 or 4 columns; any other column count gives 0.
        switch (_symbolColumn)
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

    #endregion

    #region Constructor(Public)
    /// <summary>
    /// The constructor.
    /// </summary>
    public InnerCCBCore()
      : base()
    {
      _binaryString = new int[197];
      _putBitsCount = 0;

      _encMode = ENC_MODE.Numeric;
      _symbolColumn = 4;
      SegmentCount = 0;
      SegmentIndex = 0;
      OptionInformation = string.Empty;
      LinkageStatus = Linkage.L920;
      CompactionMode = MicroPDF417SymbolCompactionMode.ByteCompactionMode;
    }
    #endregion


    #region Method(Public,Internal)
    /// <summary>                               
    /// The process for drawing the barcode symbol.
    /// </summary>
    internal override void CodeConv()
    {
      // Order matters: GenerateBinaryString sets _symbolRow through GetPurposeSymbolSize, and
      // GetCustomSymbolVersion reads it next.
      GenerateBinaryString();
      Value = ConvertBinaryString(_binaryString, _putBitsCount);
      SymbolVersion = GetCustomSymbolVersion(_symbolColumn, _symbolRow);
      base.CodeConv();
    }
    #endregion


    #region ConvertBinaryString

    /// <summary>
    /// Emits the high byte, then the low byte, of each word until putBits bits are covered, so the
    /// byte count is putBits/8 rounded up. For example, 56 bits give three full words plus the high
    /// byte of the fourth: 7 bytes.
    /// </summary>
    private object ConvertBinaryString(int[] binaryString, int putBits)
    {
      List<byte> buff = new List<byte>();
      int bitsCount = putBits;
      for (int i = 0; i < binaryString.Length; i++)
      {
        if (bitsCount > 0)
        {
          // HighByte
          buff.Add((byte)((binaryString[i] & 0xff00) >> 8));
          bitsCount -= 8;
        }
        if (bitsCount <= 0)
        {
          break;
        }
        // LowByte
        buff.Add((byte)(binaryString[i] & 0xff));
        bitsCount -= 8;
      }
      return buff.ToArray();
    }
    #endregion

    #region GenerateBinaryString

    public void GenerateBinaryString()
    {
      // ★対象CCBテキストを取得
      string ccbVal = _ccbValue;
      // The buffer must start zeroed because PutBits ORs bits into it. The mode restarts as
      // Numeric.
      _binaryString = new int[197];
      _putBitsCount = 0;
      _encMode = ENC_MODE.Numeric;
      // ★パースして各データを格納

      int ccbValPos = 0;
      Match m = null;
      // Both prefix patterns are anchored at the start. This one needs 11, 17 or 10 first and the
      // AI (90) one needs 90, so at most one prefix block runs.
      if ((m = Regex.Match(ccbVal, @"^(?<DateAI>(((?<ProductDate>11)|(?<ExpireDate>17))[0-9]{6}|(?<NoDate>10)))(?<LotNumber>(10)[^\u2000]+)?")).Success)
      {
        string dateAI = m.Groups["DateAI"].Value;
        string productDate = m.Groups["ProductDate"].Value;
        string expireDate = m.Groups["ExpireDate"].Value;
        string noDate = m.Groups["NoDate"].Value;
        string lotNumber = m.Groups["LotNumber"].Value;

        // 1.ペイロードにData Identifier AI (11), (17), (10)のいずれかが含まれているかを判別する。
        // Data Identifier AI (11), (17), (10)が含まれている場合
        // 2.Data Identifier AIを符号化し、ロジックシーケンスに書き込む（AI/Data Structure参照）
        PutBits((int)ENC_MODE.ISO646, 2);
        if (!string.IsNullOrEmpty(productDate) || !string.IsNullOrEmpty(expireDate))
        {
          ccbValPos += 2;
          // 3.年月日を 年×384＋(月－1)×32＋日 として16ビットに符号化する。
          int year = int.Parse(dateAI.Substring(ccbValPos, 2));
          int month = int.Parse(dateAI.Substring(ccbValPos + 2, 2));
          int day = int.Parse(dateAI.Substring(ccbValPos + 4, 2));
          // Example: year 5, month 2, day 3 give 5×384 + 1×32 + 3 = 1955. The largest input,
          // 99/12/31, gives 38399, which still fits in 16 bits.
          int x = year * 384 + (month - 1) * 32 + day;
          PutBits(x, 16);
          ccbValPos += 6;
          // 4.AI (17)の場合は1、AI (11)の場合は0を書き込む。
          PutBits(string.IsNullOrEmpty(productDate) ? 1 : 0, 1);
        }
        else if (!string.IsNullOrEmpty(noDate))
        {
          // Data Identifier AIのみが存在する場合（10）
          PutBits((int)ENC_MODE.Alpha, 2);
          // The AI (10) digits are implied by the flags 10 then 11, so they are skipped.
          ccbValPos += 2;
        }
        // A lot number after a date skips its own AI (10) digits, leaving ccbValPos at the lot
        // data. With a date but no lot, an FNC1 is inserted into the byte copy right after the
        // date, so the general compaction writes it first.
        if (!string.IsNullOrEmpty(lotNumber) && string.IsNullOrEmpty(noDate))
        {
          ccbValPos += 2;
        }
        else if (!string.IsNullOrEmpty(productDate) || !string.IsNullOrEmpty(expireDate))
        {
          // 7.CCB Data Identifier AIsを符号化した場合、その後には[FNC1]文字が必要である。
          _ccbSymbol = InnerBarCodeBase.StringToByteArray(ccbVal.Insert(ccbValPos, '\x2000'.ToString()), Encoding);
        }
      }
      #region CCB AI90
      #region 8.以下の規定の通り、残りのDataを符号化する（各文字の詳細はAI/Data Structure参照）
      // （1）AI (90)
      // AI (90)の符号化には、「Initial AI」及び「Element string」の２種類の処理のどちらを行っているかの識別子が必要になる。
      // （2）AI (90)の直後の文字Xを判別し、大文字のアルファベット（A～Z）の場合英字N、数字（0～9）の場合数字Nとおいて
      //    次に続くData Element Stringと対応しているAIを判別する。
      if ((m = Regex.Match(ccbVal, @"^(?<AI90>90)(?<AI90Data>(?<Numeric>[1-9][0-9]?[0-9]?)?(?<UpperCase>[A-Z])[0-9A-Z\*,-./]*)")).Success)
      {
        string AI90Data = m.Groups["AI90Data"].Value;
        // The AI (90) group is flagged by 11, and its two digits are then skipped.
        PutBits((int)ENC_MODE.Alpha, 2);
        ccbValPos += 2;
        // This is the optional 1–3 digit number (no leading zero) before the capital letter; it is
        // 0 when absent.
        int Numeric = (m.Groups["Numeric"].Value != string.Empty) ? int.Parse(m.Groups["Numeric"].Value) : 0;
        char UpperCase = m.Groups["UpperCase"].Value[0];

        string matchStr = m.Groups["Numeric"].Value + m.Groups["UpperCase"].Value;

        // The scheme is chosen from the data after the number and letter. It is flagged as 10 for
        // Numeric, 0 for Alphanumeric and 11 for Alpha.
        ENC_MODE encMode = GetAI90EncodationScheme(AI90Data.Substring(matchStr.Length, AI90Data.Length - matchStr.Length));
        // 「Element string」AIs の "AI-Identifier"の次のdataが数と見なせる場合
        switch (encMode)
        {
          case ENC_MODE.Numeric:
            PutBits((int)ENC_MODE.ISO646, 2);
            break;

          // 「Element string」AIs の "AI-Identifier"の次のdataが数または英字以外の場合
          case ENC_MODE.Alphanumeric:
            PutBits((int)ENC_MODE.Numeric, 1);
            break;

          // 「Element string」AIs の "AI-Identifier"の次のdataが英字と見なせる得る場合
          case ENC_MODE.Alpha:
            PutBits((int)ENC_MODE.Alpha, 2);
            break;
        }

        // The following AI adds 0 for none or another AI, 10 for AI (21) and 11 for AI (8004).
        AIFollowAI90 followPurpose = GetPurposeAIFollowedAI90(ccbVal, m.Value);
        switch (followPurpose)
        {
          case AIFollowAI90.None:
          case AIFollowAI90.Other:
            PutBits(0, 1);
            break;

          case AIFollowAI90.AI21:
            PutBits(2, 2);
            break;

          case AIFollowAI90.AI8004:
            PutBits(3, 2);
            break;
        }

        // A number under 31 with one of the 16 listed letters takes 5 + 4 bits; for example, 3 and
        // 'H' write 3 then 2. Otherwise 31 escapes to a 10-bit number and a 5-bit letter; for
        // example, 45 and 'X' write 31, 45, 23.
        int specialUpperCase = GetSpecialUpperCaseValue(UpperCase);
        if (Numeric >= 31 || specialUpperCase == -1)
        {
          PutBits(31, 5);
          PutBits(Numeric, 10);
          PutBits(UpperCase - 0x41, 5);
        }
        else
        {
          PutBits(Numeric, 5);
          PutBits(specialUpperCase, 4);
        }
        ccbValPos += matchStr.Length;
        _encMode = encMode;
        // This is the rest of the AI (90) match after the number and letter.
        string tmpAI90Data = ccbVal.Substring(ccbValPos, m.Length - ccbValPos);
        bool hasAllAI90Element = false;
        if (!string.IsNullOrEmpty(tmpAI90Data))
        {
          // An FNC1 is appended when another AI follows or when the group ends in Alpha mode. With
          // a following AI, it stands for the separator already in ccbVal, so adding its length
          // below also steps over that separator. In the Alpha case ccbValPos is lowered by one,
          // so the net advance ends at the end of the match.
          if (followPurpose != AIFollowAI90.None)
          {
            tmpAI90Data = tmpAI90Data + '\x2000';
          }
          else if (_encMode == ENC_MODE.Alpha)
          {
            tmpAI90Data = tmpAI90Data + '\x2000';
            ccbValPos--;
          }
          byte[] tmpSymbolData = InnerBarCodeBase.StringToByteArray(tmpAI90Data, Encoding);
          int dataSize = 0;

          // Returns true only when the compaction reached a trailing FNC1 in Numeric mode and
          // consumed it without writing bits. A true result means the separator still has to be
          // written by the general pass.
          hasAllAI90Element = GeneralPurposeDataCompactionAI90(0, tmpSymbolData, ref dataSize, ccbVal.Equals(m.Value));
          ccbValPos = ccbValPos + tmpAI90Data.Length;
        }
        else
        {
          // With no data left, nothing wrote the separator either, so it is still pending; a
          // following AI makes ccbValPos step over it.
          hasAllAI90Element = true;
          if (followPurpose != AIFollowAI90.None)
          {
            ccbValPos += 1;
          }
        }

        #region (13) CCB AI (90)のうちAI8004ないしAI (21)が含まれている場合の該当ペア分符号化を行う

        if (followPurpose == AIFollowAI90.AI21 || followPurpose == AIFollowAI90.AI8004)
        {
          // The 21 or 8004 digits are implied by the 2-bit code and skipped. If the separator
          // before them is still pending, an FNC1 is inserted at the new position in the byte
          // copy, so the general pass starts with it in Numeric mode.
          ccbValPos += (followPurpose == AIFollowAI90.AI21) ? 2 : 4;
          if (hasAllAI90Element)
          {
            _ccbSymbol = InnerBarCodeBase.StringToByteArray(ccbVal.Insert(ccbValPos, '\x2000'.ToString()), Encoding);
          }
          _encMode = ENC_MODE.Numeric;
        }
        else if (hasAllAI90Element && followPurpose != AIFollowAI90.None)
        {
          // For another AI, ccbValPos steps back onto the pending separator so that the general
          // pass encodes it.
          ccbValPos -= 1;
        }
        #endregion
      }
      #endregion
      #endregion

      int purposeSymbolSize = 0;
      // With no prefix written, a single 0 bit flags plain data.
      if (_putBitsCount == 0)
      {
        PutBits((int)ENC_MODE.Numeric, 1);
      }
      // Compaction goes on from ccbValPos over _ccbSymbol, which may hold an inserted FNC1, in
      // whatever mode the prefix left. purposeSymbolSize is set only when a lone last digit forces
      // a capacity choice; otherwise GeneratePad computes it.
      GeneralPurposeDataCompaction(ccbValPos, _ccbSymbol, ref purposeSymbolSize);
      GeneratePad(purposeSymbolSize);
    }
    #endregion
    #region GetSpecialUpperCaseValue

    /// <summary>
    /// Maps 16 letters to 0–15 for the short 4-bit form. Any other letter gives −1, which forces
    /// the long form.
    /// </summary>
    private int GetSpecialUpperCaseValue(char UpperCase)
    {
      int n = -1;
      switch (UpperCase)
      {
        case 'B':
          n = 0;
          break;
        case 'D':
          n = 1;
          break;
        case 'H':
          n = 2;
          break;
        case 'I':
          n = 3;
          break;
        case 'J':
          n = 4;
          break;
        case 'K':
          n = 5;
          break;
        case 'L':
          n = 6;
          break;
        case 'N':
          n = 7;
          break;
        case 'P':
          n = 8;
          break;
        case 'Q':
          n = 9;
          break;
        case 'R':
          n = 10;
          break;
        case 'S':
          n = 11;
          break;
        case 'T':
          n = 12;
          break;
        case 'V':
          n = 13;
          break;
        case 'W':
          n = 14;
          break;
        case 'Z':
          n = 15;
          break;
      }
      return n;
    }
    #endregion

    #region GetPurposeAIFollowedAI90

    private AIFollowAI90 GetPurposeAIFollowedAI90(string strVal, string AI90FullStr)
    {
      // The result is None when the match is the whole value or when the character after it isn't
      // '\x2000'. The length checks keep Substring inside the string.
      int strvalpos = AI90FullStr.Length;
      if (AI90FullStr.Equals(strVal))
      {
        return AIFollowAI90.None;
      }
      else if (strVal[strvalpos] == 0x2000)
      {
        if (strVal.Length - strvalpos - 1 >= 2 && strVal.Substring(strvalpos + 1, 2) == "21")
        {
          return AIFollowAI90.AI21;
        }
        else if (strVal.Length - strvalpos - 1 >= 4 && strVal.Substring(strvalpos + 1, 4) == "8004")
        {
          return AIFollowAI90.AI8004;
        }
        else
        {
          return AIFollowAI90.Other;
        }
      }
      return AIFollowAI90.None;
    }
    #endregion

    #region GetAI90EncodationScheme

    /// <summary>
    /// The first *, comma, -, . or / returns Alphanumeric at once. Otherwise more capitals than
    /// digits gives Alpha, while ties and the empty string give Numeric; for example, "AB1" gives
    /// Alpha and "A12" gives Numeric.
    /// </summary>
    private ENC_MODE GetAI90EncodationScheme(string ai90Str)
    {
      int upperCaseCount = 0;
      int numericCount = 0;
      List<char> specialChrs = new List<char>() { '*', ',', '-', '.', '/' };
      foreach (char tmp in ai90Str)
      {
        if (specialChrs.Contains(tmp))
        {
          return ENC_MODE.Alphanumeric;
        }
        else if (tmp >= 'A'
          && tmp <= 'Z')
        {
          upperCaseCount++;
        }
        else if (tmp >= '0'
          && tmp <= '9')
        {
          numericCount++;
        }
      }
      return (upperCaseCount > numericCount) ? ENC_MODE.Alpha : ENC_MODE.Numeric;
    }
    #endregion

    #region GeneralPurposeDataCompaction

    /// <summary>
    /// This is a mode state machine over data from pos. Each pass reads one byte and either writes
    /// it in the current mode, or writes a latch and changes _encMode without consuming, so the
    /// next pass reads the same byte again. IsNumeric counts FNC1 (0xF0), which stands for 10 in
    /// digit pairs.
    /// </summary>
    private void GeneralPurposeDataCompaction(int pos, byte[] data, ref int purposeSymbolSize)
    {
      while (true)
      {
        int len = data.Length - pos;
        if (len <= 0)
        {
          break;
        }
        byte ch = data[pos];
        switch (_encMode)
        {
          case ENC_MODE.Numeric:
            // A lone last byte with 4–6 bits free before the capacity goes as digit + 1 in 4 bits,
            // plus zero fill. With 7 or more free bits it pairs with an FNC1 value (11×d + 18, so
            // 7 gives 95). With fewer than 4, the next larger capacity is taken and the 7-bit form
            // is used. A lone FNC1 latches to Alphanumeric instead.
            if (len == 1)
            {
              if (IsNumeric(ch) && ch != 0xF0)
              {
                purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount);
                int pad = purposeSymbolSize - _putBitsCount;
                if (pad >= 4 && pad <= 6)
                {
                  int v = ch - '0' + 1;
                  PutBits(v, 4);
                  PutBits(0, (pad - 4));
                }
                else if (pad >= 7)
                {
                  int v = 11 * (ch - '0') + 10 + 8;
                  PutBits(v, 7);
                }
                else
                {
                  purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount + 4);
                  int v = 11 * (ch - '0') + 10 + 8;
                  PutBits(v, 7);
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
              // Two numeric bytes make one 7-bit value, 11×a + b + 8, with FNC1 as 10; for
              // example, "12" gives 21 and 1 with FNC1 gives 29. A pair of FNC1s, or any
              // non-numeric byte, latches to Alphanumeric with 0000.
              if (IsNumeric(ch) && IsNumeric(data[pos + 1])
                && !(ch == 0xF0 && data[pos + 1] == 0xF0))
              {
                int tmp1 = (ch == 0xf0) ? 10 : (ch - '0');
                pos++;
                ch = data[pos];
                int tmp2 = (ch == 0xf0) ? 10 : (ch - '0');
                pos++;
                int v = 11 * tmp1 + tmp2 + 8;
                PutBits(v, 7);
              }
              else
              {
                PutBits(0, 4);
                _encMode = ENC_MODE.Alphanumeric;
              }
            }
            break;

          case ENC_MODE.Alphanumeric:
            // FNC1 writes 15 in 5 bits and returns to Numeric.
            if (ch == 0xF0)
            {
              PutBits(15, 5);
              _encMode = ENC_MODE.Numeric;
              pos++;
            }
            else if (ch >= 0x30 && ch <= 0x39)
            {
              // A numeric run of six or more bytes, or of four or more reaching the end of data,
              // latches to Numeric with 000. Shorter runs are written one digit at a time as d + 5
              // in 5 bits.
              int k = pos + 1;
              for (; k < data.Length && IsNumeric(data[k]); ++k)
              {
              }
              if ((k - pos >= 6) || (k - pos >= 4) && k == data.Length)
              {
                PutBits(0, 3);
                _encMode = ENC_MODE.Numeric;
              }
              else
              {
                PutBits((ch - '0' + 5), 5);
                pos++;
              }
            }
            else if (ch >= 'A' && ch <= 'Z')
            {
              // Capitals take 6 bits counting from 32; for example, 'C' gives 34.
              PutBits((ch - 'A' + 32), 6);
              pos++;
            }
            else if (ONLY_ISO646.IndexOf((char)ch) != -1)
            {
              // Lower case and punctuation outside *,-./ need ISO646, latched with 00100 without
              // consuming the byte.
              PutBits(4, 5);
              _encMode = ENC_MODE.ISO646;
            }
            else
            {
              // *,-./ take 6 bits counting from 58. A byte outside every set here is consumed
              // without output.
              int i = "*,-./".IndexOf((char)ch);
              if (i != -1)
              {
                PutBits(i + 58, 6);
              }
              pos++;
            }
            break;

          case ENC_MODE.ISO646:
            // Before writing, ISO646 looks ahead. Four or more numeric bytes, followed by a
            // stretch that has no ISO646-only character and reaches the end or spans more than ten
            // bytes, latch to Numeric with 000. A non-digit starting more than ten bytes free of
            // ISO646-only characters latches to Alphanumeric with 00100. Each break leaves only
            // the switch, so the loop re-reads the byte in the new mode.
            if (IsNumeric(ch))
            {
              int k = pos + 1;
              for (; k < data.Length && IsNumeric(data[k]); ++k)
              {
              }
              if ((k - pos >= 4))
              {
                for (; k < data.Length && ONLY_ISO646.IndexOf((char)data[k]) == -1; k++)
                {
                }
                if (k == data.Length || k - pos > 10)
                {
                  PutBits(0, 3);
                  _encMode = ENC_MODE.Numeric;
                  break;
                }
              }
            }
            else
            {
              int l = pos;
              for (; l < data.Length && ONLY_ISO646.IndexOf((char)data[l]) == -1; l++)
              {
              }
              if ((l - pos > 10))
              {
                PutBits(4, 5);
                _encMode = ENC_MODE.Alphanumeric;
                break;
              }
            }

            if (ch == 0xF0)
            {
              PutBits(15, 5);
              _encMode = ENC_MODE.Numeric;
              pos++;
            }
            else if (ch >= 0x30 && ch <= 0x39)
            {
              PutBits((ch - '0' + 5), 5);
              pos++;
            }
            else if (ch >= 'A' && ch <= 'Z')
            {
              // Capitals take 7 bits from 64, lower case 7 bits from 90, and the listed
              // punctuation 8 bits from 232; for example, 'a' gives 90 and '!' gives 232.
              PutBits((ch - 'A' + 64), 7);
              pos++;
            }
            else if (ch >= 'a' && ch <= 'z')
            {
              PutBits((ch - 'a' + 90), 7);
              pos++;
            }
            else
            {
              int i = "!\"%&'()*+,-./:;<=>?_ ".IndexOf((char)ch);
              if (i != -1)
              {
                PutBits(i + 232, 8);
              }
              pos++;
            }
            break;
        }
      }
    }
    #endregion

    #region GeneralPurposeDataCompactionAI90

    /// <summary>
    /// This is the same state machine as GeneralPurposeDataCompaction, used only for AI (90) data.
    /// A lone trailing FNC1 in Numeric mode is consumed without bits and reported through the
    /// return value, and an Alpha mode is added.
    /// </summary>
    private bool GeneralPurposeDataCompactionAI90(int pos, byte[] data, ref int purposeSymbolSize, bool allIsAI90Element)
    {
      bool hasAllAI90Element = false;
      while (true)
      {
        int len = data.Length - pos;
        if (len <= 0)
        {
          break;
        }
        byte ch = data[pos];
        switch (_encMode)
        {
          case ENC_MODE.Numeric:
            if (len == 1)
            {
              if (IsNumeric(ch) && ch != 0xF0)
              {
                purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount);
                int pad = purposeSymbolSize - _putBitsCount;
                if (pad >= 4 && pad <= 6)
                {
                  int v = ch - '0' + 1;
                  PutBits(v, 4);
                  PutBits(0, (pad - 4));
                }
                else if (pad >= 7)
                {
                  int v = 11 * (ch - '0') + 10 + 8;
                  PutBits(v, 7);
                }
                else
                {
                  purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount + 4);
                  int v = 11 * (ch - '0') + 10 + 8;
                  PutBits(v, 7);
                }
                pos++;
              }
              else if (ch == 0xF0)
              {
                hasAllAI90Element = true;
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
              if (IsNumeric(ch) && IsNumeric(data[pos + 1])
                && !(ch == 0xF0 && data[pos + 1] == 0xF0))
              {
                int tmp1 = (ch == 0xf0) ? 10 : (ch - '0');
                pos++;
                ch = data[pos];
                int tmp2 = (ch == 0xf0) ? 10 : (ch - '0');
                pos++;
                int v = 11 * tmp1 + tmp2 + 8;
                PutBits(v, 7);
              }
              else
              {
                PutBits(0, 4);
                _encMode = ENC_MODE.Alphanumeric;
              }
            }
            break;

          case ENC_MODE.Alphanumeric:
            if (ch == 0xF0)
            {
              PutBits(15, 5);
              _encMode = ENC_MODE.Numeric;
              pos++;
            }
            else if (ch >= 0x30 && ch <= 0x39)
            {
              int k = pos + 1;
              for (; k < data.Length && IsNumeric(data[k]); ++k)
              {
              }
              if ((k - pos >= 6) || (k - pos >= 4) && k == data.Length)
              {
                PutBits(0, 3);
                _encMode = ENC_MODE.Numeric;
              }
              else
              {
                PutBits((ch - '0' + 5), 5);
                pos++;
              }
            }
            else if (ch >= 'A' && ch <= 'Z')
            {
              PutBits((ch - 'A' + 32), 6);
              pos++;
            }
            else if (ONLY_ISO646.IndexOf((char)ch) != -1)
            {
              PutBits(4, 5);
              _encMode = ENC_MODE.ISO646;
            }
            else
            {
              int i = "*,-./".IndexOf((char)ch);
              if (i != -1)
              {
                PutBits(i + 58, 6);
              }
              pos++;
            }
            break;

          case ENC_MODE.Alpha:
            // In Alpha mode, digits take 6 bits as byte + 4 (so '0', 0x30, gives 52) and capitals
            // take 5 bits from 0. FNC1 writes 31 and returns to Numeric. If the whole value is
            // this group and fewer than 5 bits remain in the capacity, the FNC1 is dropped
            // instead.
            if (ch >= 0x30 && ch <= 0x39) // 0x30=0, 0x39=9
            {
              PutBits((ch + 4), 6);
            }
            if (ch >= 0x41 && ch <= 0x5A) // 0x41=A, 0x5A=Z // bwp(-65)
            {
              PutBits((ch - 0x41), 5);
            }
            if (ch == 0xF0)
            {
              if (allIsAI90Element)
              {
                purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount);
                if (purposeSymbolSize - _putBitsCount < 5)
                {
                  pos++;
                  continue;
                }
              }
              PutBits(31, 5);
              _encMode = ENC_MODE.Numeric;
            }
            pos++;
            break;
        }
      }
      return hasAllAI90Element;
    }
    #endregion

    #region GeneratePad

    /// <summary>
    /// A purposeSymbolSize of 0 means no compaction step chose a capacity, so it is computed from
    /// the bits written.
    /// </summary>
    private void GeneratePad(int purposeSymbolSize)
    {
      int pad = 0;
      if (purposeSymbolSize == 0)
      {
        purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount);
      }
      pad = purposeSymbolSize - _putBitsCount;

      if (pad > 0)
      {
        while (pad > 0)
        {
          // In Numeric mode, 0000 (or whatever bits remain) is written first and the mode turns to
          // Alphanumeric. After that, 00100 repeats, ending with 0010 for 4 bits, 001 for 3, or
          // zeros. For example, 13 bits in Alphanumeric give 00100 00100 001.
          if (_encMode == ENC_MODE.Numeric)
          {
            _encMode = ENC_MODE.Alphanumeric;
            if (pad >= 4)
            {
              PutBits(0, 4);
              pad -= 4;
            }
            else
            {
              PutBits(0, pad);
              pad = 0;
            }
          }
          else if (pad >= 5)
          {
            PutBits(0x04, 5);
            pad -= 5;
          }
          else if (pad == 4)
          {
            PutBits(0x02, 4);
            pad -= 4;
          }
          else if (pad == 3)
          {
            PutBits(0x01, 3);
            pad -= 3;
          }
          else
          {
            PutBits(0, pad);
            pad = 0;
          }
        }
      }
    }
    #endregion


    #region GetPurposeSymbolSize

    /// <summary>
    /// The cascading ifs keep the smallest capacity not below putBitsCount and store its row count;
    /// for example, 100 bits at 4 columns give 152 bits and 8 rows. Going past the largest capacity
    /// throws TooBigValue, and an unlisted column count returns 0 and keeps the row. Each capacity
    /// is a multiple of 8, so padded output fills whole bytes.
    /// </summary>
    private int GetPurposeSymbolSize(int symbolColumn, int putBitsCount)
    {
      int purposeSymbolSize = 0;
      switch (symbolColumn)
      {
        case 2:
          if (putBitsCount > 336)
          {
            throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
          }
          if (putBitsCount <= 336)
          {
            purposeSymbolSize = 336;
            _symbolRow = 26;
          }
          if (putBitsCount <= 296)
          {
            purposeSymbolSize = 296;
            _symbolRow = 23;
          }
          if (putBitsCount <= 256)
          {
            purposeSymbolSize = 256;
            _symbolRow = 20;
          }
          if (putBitsCount <= 208)
          {
            purposeSymbolSize = 208;
            _symbolRow = 17;
          }
          if (putBitsCount <= 160)
          {
            purposeSymbolSize = 160;
            _symbolRow = 14;
          }
          if (putBitsCount <= 104)
          {
            purposeSymbolSize = 104;
            _symbolRow = 11;
          }
          if (putBitsCount <= 56)
          {
            purposeSymbolSize = 56;
            _symbolRow = 8;
          }
          break;

        case 3:
          if (putBitsCount > 768)
          {
            throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
          }
          if (putBitsCount <= 768)
          {
            purposeSymbolSize = 768;
            _symbolRow = 44;
          }
          if (putBitsCount <= 648)
          {
            purposeSymbolSize = 648;
            _symbolRow = 38;
          }
          if (putBitsCount <= 536)
          {
            purposeSymbolSize = 536;
            _symbolRow = 32;
          }
          if (putBitsCount <= 416)
          {
            purposeSymbolSize = 416;
            _symbolRow = 26;
          }
          if (putBitsCount <= 304)
          {
            purposeSymbolSize = 304;
            _symbolRow = 20;
          }
          if (putBitsCount <= 208)
          {
            purposeSymbolSize = 208;
            _symbolRow = 15;
          }
          if (putBitsCount <= 152)
          {
            purposeSymbolSize = 152;
            _symbolRow = 12;
          }
          if (putBitsCount <= 112)
          {
            purposeSymbolSize = 112;
            _symbolRow = 10;
          }
          if (putBitsCount <= 72)
          {
            purposeSymbolSize = 72;
            _symbolRow = 8;
          }
          if (putBitsCount <= 32)
          {
            purposeSymbolSize = 32;
            _symbolRow = 6;
          }
          break;

        case 4:
          if (putBitsCount > 1184)
          {
            throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
          }
          if (putBitsCount <= 1184)
          {
            purposeSymbolSize = 1184;
            _symbolRow = 44;
          }
          if (putBitsCount <= 1016)
          {
            purposeSymbolSize = 1016;
            _symbolRow = 38;
          }
          if (putBitsCount <= 840)
          {
            purposeSymbolSize = 840;
            _symbolRow = 32;
          }
          if (putBitsCount <= 672)
          {
            purposeSymbolSize = 672;
            _symbolRow = 26;
          }
          if (putBitsCount <= 496)
          {
            purposeSymbolSize = 496;
            _symbolRow = 20;
          }
          if (putBitsCount <= 352)
          {
            purposeSymbolSize = 352;
            _symbolRow = 15;
          }
          if (putBitsCount <= 264)
          {
            purposeSymbolSize = 264;
            _symbolRow = 12;
          }
          if (putBitsCount <= 208)
          {
            purposeSymbolSize = 208;
            _symbolRow = 10;
          }
          if (putBitsCount <= 152)
          {
            purposeSymbolSize = 152;
            _symbolRow = 8;
          }
          if (putBitsCount <= 96)
          {
            purposeSymbolSize = 96;
            _symbolRow = 6;
          }
          if (putBitsCount <= 56)
          {
            purposeSymbolSize = 56;
            _symbolRow = 4;
          }
          break;
      }
      return purposeSymbolSize;
    }
    #endregion

    #region IsNumeric

    private bool IsNumeric(byte ch)
    {
      // 0xF0 is the FNC1 byte and counts as numeric here.
      return ch >= 0x30 && ch <= 0x39 || ch == 0xF0;
    }
    #endregion

    #region PutBits

    /// <summary>
    /// Appends the low len bits of val, most significant first. pos is the current word and rem its
    /// free bits; each pass shifts val so its next bits land in that word, then ORs them in. For
    /// example, with 14 bits written, PutBits(5, 3) puts 10 in the last two bits of word 0 and 1 in
    /// the top bit of word 1. val must fit in len bits, or its higher bits are ORed in too.
    /// </summary>
    private void PutBits(int val, int len)
    {
      int pos = _putBitsCount / 16;
      int rem = 16 - _putBitsCount % 16;
      _putBitsCount += len;
      while (len > 0)
      {
        int lenshift = len - rem;
        if (pos >= _binaryString.Length)
        {
          // Writing past the end of the buffer throws TooBigValue.
          throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
        }
        _binaryString[pos] |= ((lenshift < 0) ? val << -lenshift : val >> lenshift) & 0xFFFF;
        len -= rem;
        rem = 16;
        ++pos;
      }
    }
    #endregion

    #region Const

    /// <summary>
    /// Characters that only ISO646 mode can write: lower case letters, space and punctuation other
    /// than *,-./.
    /// </summary>
    const string ONLY_ISO646 = @"abcdefghijklmnopqrstuvwxyz!""%&'()+:;<=>?_ ";
    #endregion

    protected const byte FNC1 = 0xF0;
  }
}
