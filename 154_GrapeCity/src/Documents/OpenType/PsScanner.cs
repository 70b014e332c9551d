/*
 * Tokenizes PostScript text held in unmanaged memory and decrypts its encrypted segments in place.
 * ReadToken, ReadLine, ReadBytes, ReadHexBytes and ReadByteToken share one cursor: each loads the
 * scan pointer and remaining byte count from the PostScriptContext, advances them and stores them
 * back, so these calls can be mixed and each resumes where the last stopped. ReadToken skips
 * whitespace and comments and dispatches on the first byte to the string readers or to fixed
 * operator tokens. Otherwise it tries integer, radix and real parsing before falling back to a
 * name lookup through the context. DecryptEexec and DecryptSegment undo a rolling 16-bit key
 * cipher, malformed input is reported through ErrorThrower with PostScript error codes, and
 * PsTokenNode is a plain doubly linked holder for tokens.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
  /// <summary>
  /// All members are static; the scanning state lives in the PostScriptContext passed to the Read
  /// methods.
  /// </summary>
  internal static class PsScanner
  {
    private const int LineFeed = 10;

    private const int FormFeed = 12;

    private const int CarriageReturn = 13;

    private const int Space = 32;

    private const int Backspace = 8;

    private const int Tab = 9;

    private const int NulChar = 0;

    private const int Tilde = 126;

    private const int Slash = 47;

    private const int LessThan = 60;

    private const int GreaterThan = 62;

    private const int EscapeN = 110;

    private const int EscapeT = 116;

    private const int EscapeR = 114;

    private const int EscapeB = 98;

    private const int EscapeF = 102;

    private const int LetterZ = 122;

    private const int OpenParen = 40;

    private const int CloseParen = 41;

    private const int OpenBrace = 123;

    private const int CloseBrace = 125;

    private const int OpenBracket = 91;

    private const int CloseBracket = 93;

    private const int Backslash = 92;

    private const int Minus = 45;

    private const int Plus = 43;

    private const int Period = 46;

    private const int LowerE = 101;

    private const int UpperE = 69;

    private const int Percent = 37;

    private const int Hash = 35;

    private const int EexecHeaderC1 = 99;

    private const int EexecHeaderU = 117;

    private const int EexecHeaderR1 = 114;

    private const int EexecHeaderR2 = 114;

    private const int EexecHeaderE1 = 101;

    private const int EexecHeaderN = 110;

    private const int EexecHeaderT = 116;

    private const int EexecHeaderF = 102;

    private const int EexecHeaderI = 105;

    private const int EexecHeaderL = 108;

    private const int EexecHeaderE2 = 101;

    private const int EexecHeaderE3 = 101;

    private const int EexecHeaderE4 = 101;

    private const int EexecHeaderX = 120;

    private const int EexecHeaderE5 = 101;

    private const int EexecHeaderC2 = 99;

    internal const int HeaderLength = 18;

    /// <summary>
    /// Reads bytes 0 through 16 of data without a length check, so the caller must guarantee at
    /// least 17 readable bytes. Byte 11 is not compared, so any byte passes there. The method
    /// returns true only when all sixteen compared bytes match the EexecHeader letters.
    /// </summary>
    internal static unsafe bool IsEexecHeader(Byte* data)
    {
      if (*data == 99 && data[1] == PsScanner.EexecHeaderU && data[7] == PsScanner.EexecHeaderF && data[8] == PsScanner.EexecHeaderI && data[13] == 101 && data[14] == PsScanner.EexecHeaderX && data[15] == 101 && data[16] == 99 && data[2] == 114 && data[3] == 114 && data[4] == 101 && data[5] == PsScanner.EexecHeaderN && data[6] == PsScanner.EexecHeaderT && data[9] == PsScanner.EexecHeaderL && data[10] == 101 && data[12] == 101)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Decrypts length bytes starting at data + offset in place and returns offset plus the number
    /// of plaintext bytes written, which is the end index of the plaintext in the original buffer.
    /// The first four cipher bytes, or eight hex digits in hex form, only seed the key and produce
    /// no output, so the plaintext starts at data + offset. Each step outputs the cipher byte XOR
    /// the key's high byte, then sets key to (cipher + key) * 52845 + 22719 masked to 16 bits.
    /// </summary>
    internal static unsafe Int32 DecryptEexec(Byte* data, Int32 offset, Int32 length)
    {
      data = data + offset;
      Byte* output = data;
      Int32 end = offset;
      Int32 key = 55665;
      // Fewer than four bytes cannot hold the seed, so nothing is decrypted and offset is returned
      // unchanged.
      if (length < 4)
      {
        return end;
      }
      // If any of the first four bytes is not a hex digit, the data is treated as binary;
      // otherwise it is treated as hex text. Hex input of eight bytes or fewer matches neither
      // branch and returns offset.
      if (!PsScanner.IsHexDigit(*data) || !PsScanner.IsHexDigit(data[1]) || !PsScanner.IsHexDigit(data[2]) || !PsScanner.IsHexDigit(data[3]))
      {
        for (Int32 i = 0; i < 4; i = i + 1)
        {
          key = ((Int32)(*data) + key) * 52845 + 22719 & 65535;
          data++;
        }
        // Example: binary input of length 10 leaves 6 cipher bytes after the seed, so the method
        // returns offset + 6.
        length = length - 4;
        while (length > 0)
        {
          length--;
          end++;
          Int32 cipher = (Int32)(*data);
          *output = (Byte)(cipher ^ key >> 8);
          key = (cipher + key) * 52845 + 22719 & 65535;
          data++;
          output++;
        }
      }
      else if (length > 8)
      {
        // Eight hex digits, read as four pairs, supply the four seed bytes.
        for (Int32 i = 0; i < 4; i = i + 1)
        {
          Int32 seed = PsScanner.HexPairToByte((Int32)(*data), (Int32)(data[1]));
          key = (seed + key) * 52845 + 22719 & 65535;
          data = data + 2;
        }
        length = length - 8;
        while (length > 0)
        {
          Int32 current = (Int32)(*data);
          // Comments and whitespace between hex pairs are skipped and produce no output; length
          // counts raw input bytes, not plaintext bytes.
          if (current == 37)
          {
            data = PsScanner.SkipComment(data, ref length);
          }
          else if (PsScanner.IsWhitespace(current))
          {
            data++;
            length--;
          }
          else
          {
            length--;
            Int32 high = current;
            Int32 low;
            if (length == 0)
            {
              low = 0;
            }
            else
            {
              low = (Int32)(data[1]);
            }
            Int32 cipher = PsScanner.HexPairToByte(high, low);
            // Each output byte consumes two input bytes: one decrement before the pair is read and
            // one after.
            length--;
            end++;
            data = data + 2;
            *output = (Byte)(cipher ^ key >> 8);
            key = (cipher + key) * 52845 + 22719 & 65535;
            output++;
          }
        }
      }
      return end;
    }

    /// <summary>
    /// Decrypts source in place with a rolling key seeded with 4330. The first skip bytes only
    /// advance the key, and each later byte is written back skip positions closer to the start.
    /// Skip larger than Length raises RangeCheck, and skip equal to Length returns
    /// StringObject.Empty.
    /// </summary>
    internal static unsafe StringObject DecryptSegment(StringObject source, Int32 skip)
    {
      Int32 remaining = source.Length - skip;
      if (remaining < 0)
      {
        ErrorThrower.ThrowPsError(PsError.RangeCheck);
      }
      if (remaining == 0)
      {
        return StringObject.Empty;
      }
      // The result shares source.Bytes with length Length - skip; for example, a 10-byte source
      // with skip 4 yields a 6-byte string holding the plaintext.
      Int32 length = remaining;
      fixed (Byte* bytes = source.Bytes)
      {
        // source.Type serves as the start offset into Bytes, both for reading here and for the
        // returned string.
        Byte* input = bytes + source.Type;
        Byte* output = input;
        Int32 key = 4330;
        for (Int32 i = 0; i < skip; i = i + 1)
        {
          key = ((Int32)(*input) + key) * 52845 + 22719 & 65535;
          input++;
        }
        while (remaining != 0)
        {
          Int32 cipher = (Int32)(*input);
          *output = (Byte)(cipher ^ key >> 8);
          key = (cipher + key) * 52845 + 22719 & 65535;
          input++;
          output++;
          remaining--;
        }
      }
      return new StringObject(source.Bytes, source.Type, length);
    }

    /// <summary>
    /// Reads one token at the context's cursor and stores the advanced cursor back. Returns null
    /// when only whitespace and comments remain, and also in the few zero-length cases noted below.
    /// </summary>
    internal static unsafe PsObjectValue ReadToken(PostScriptContext context)
    {
      PsObjectValue token = null;
      Byte* ptr = context.ScanPointerProperty;
      Int32 remaining = context.BytesRemainingProperty;
      ptr = PsScanner.SkipWhitespaceAndComments(ptr, ref remaining);
      // At end of input the cursor is still committed past the skipped whitespace, so later calls
      // do not rescan it.
      if (remaining == 0)
      {
        context.ScanPointerProperty = ptr;
        context.BytesRemainingProperty = 0;
        return token;
      }
      Int32 ch = *ptr;
      ptr++;
      remaining--;
      Boolean isLiteralName = false;
      Boolean isImmediate = false;
      Boolean complete = false;
      switch (ch)
      {
        case 40:
          // An opening parenthesis as the very last byte produces no string; control falls to the
          // name scan with zero length, which leaves token null.
          if (remaining != 0)
          {
            ptr = PsScanner.ReadLiteralString(ptr, ref remaining, out token);
            complete = true;
            break;
          }
          break;
        case 41:
          ErrorThrower.ThrowPsError(PsError.SyntaxError);
          break;
        case 47:
          // A single slash makes a literal name. A double slash makes an immediately evaluated
          // name only while CurrentProcedureProperty is set; otherwise the text after the two
          // slashes is scanned as an ordinary executable name or number.
          if (remaining == 0 || *ptr != 47)
          {
            isLiteralName = true;
          }
          else
          {
            isImmediate = context.CurrentProcedureProperty != null;
            ptr++;
            remaining--;
          }
          break;
        case 60:
          if (remaining != 0)
          {
            // After a less-than sign, a second less-than gives the dictionary-start operator, a
            // tilde starts an ASCII85 string, and anything else is hex string content.
            ch = *ptr;
            if (ch == 60)
            {
              ptr++;
              remaining--;
              token = new PsObjectValue(DictStartOperator.Instance, PsTokenType.Executable);
              complete = true;
              break;
            }
            if (ch == 126)
            {
              // The tilde is consumed by passing ptr + 1 and decrementing remaining here, so
              // ReadAscii85String starts at the first encoded byte.
              remaining--;
              ptr = PsScanner.ReadAscii85String(ptr + 1, ref remaining, out token);
              complete = true;
              break;
            }
            ptr = PsScanner.ReadHexString(ptr, ref remaining, out token);
            complete = true;
            break;
          }
          break;
        case 62:
          // A double greater-than gives the dictionary-end operator. A lone greater-than followed
          // by more input is a syntax error, and one at the very end leaves token null.
          if (remaining != 0)
          {
            if (*ptr == 62)
            {
              ptr++;
              remaining--;
              token = new PsObjectValue(DictEndOperator.Instance, PsTokenType.Executable);
              complete = true;
              break;
            }
            ErrorThrower.ThrowPsError(PsError.SyntaxError);
          }
          break;
        case 91:
          token = new PsObjectValue(ArrayStartOperator.Instance, PsTokenType.Executable);
          complete = true;
          break;
        case 93:
          token = new PsObjectValue(ArrayEndOperator.Instance, PsTokenType.Executable);
          complete = true;
          break;
        case 123:
          // Braces yield marker tokens that carry NullObject, typed ProcStart or ProcEnd, rather
          // than operator objects.
          token = new PsObjectValue(NullObject.Instance, PsTokenType.ProcStart);
          complete = true;
          break;
        case 125:
          token = new PsObjectValue(NullObject.Instance, PsTokenType.ProcEnd);
          complete = true;
          break;
        default:
          // Any other byte is a regular character; stepping back one byte puts it at the start of
          // the run scanned below.
          ptr--;
          remaining++;
          break;
      }
      if (!complete)
      {
        // Collects the run of regular characters up to whitespace, a delimiter or the end of
        // input; length becomes the run's byte count.
        Byte* start = ptr;
        Int32 length = remaining;
        while (remaining != 0)
        {
          ch = *ptr;
          if (PsScanner.IsWhitespace(ch) || PsScanner.IsDelimiter(ch))
          {
            break;
          }
          remaining--;
          ptr++;
        }
        length = length - remaining;
        // An empty run yields the empty literal name after a lone slash. Every other zero-length
        // case leaves token null: a trailing parenthesis, less-than or greater-than, or a double
        // slash followed by a delimiter.
        if (length == 0)
        {
          if (isLiteralName)
          {
            token = new PsObjectValue(context.FindName(null, 0));
          }
        }
        else if (isLiteralName)
        {
          token = new PsObjectValue(context.FindNameFromBytes(start, length));
        }
        else if (isImmediate)
        {
          token = new PsObjectValue(context.FindNameFromBytes(start, length), PsTokenType.ImmediatelyEvaluated);
        }
        else
        {
          Int32 intValue;
          // The integer form is tried first and then the radix form such as 16#FF; only if both
          // fail is the run parsed as a real, and text that is none of these becomes an executable
          // name. For example, 2147483648 fails the integer range check and the radix form, so it
          // becomes a real.
          if (PsScanner.TryParseInteger(start, length, out intValue) || PsScanner.TryParseRadix(start, length, out intValue))
          {
            token = new PsObjectValue(intValue);
          }
          else
          {
            Single realValue;
            if (PsScanner.TryParseReal(start, length, out realValue))
            {
              token = new PsObjectValue(realValue);
            }
            else
            {
              token = new PsObjectValue(context.FindNameFromBytes(start, length), PsTokenType.Executable);
            }
          }
        }
      }
      // Consumes exactly one whitespace byte after the token, treating CR LF as one, so a
      // following raw read such as ReadBytes or ReadLine starts right after that separator. A
      // delimiter that ended a run is not consumed.
      if (remaining != 0 && PsScanner.IsWhitespace(*ptr))
      {
        remaining--;
        if (*ptr == 13 && remaining != 0 && ptr[1] == 10)
        {
          remaining--;
          ptr++;
        }
        ptr++;
      }
      context.ScanPointerProperty = ptr;
      context.BytesRemainingProperty = remaining;
      return token;
    }

    /// <summary>
    /// Reads bytes from the cursor up to a line end (LF, CR or CR LF), decodes backslash escapes,
    /// and copies the result into buffer at offset. On entry count is the space available; on exit
    /// it is the number of bytes stored. Returns true when a line end was found and false when
    /// input ran out first.
    /// </summary>
    internal static unsafe Boolean ReadLine(PostScriptContext context, Byte[] buffer, Int32 offset, ref Int32 count)
    {
      Byte* ptr = context.ScanPointerProperty;
      Int32 remaining = context.BytesRemainingProperty;
      List<Byte> bytes = new List<Byte>();
      Boolean lineEnded = false;
      Int32 length;
      while (remaining != 0 && !lineEnded)
      {
        Int32 ch = (Int32)(*ptr);
        ptr++;
        remaining--;
        switch (ch)
        {
          case 10:
            lineEnded = true;
            continue;
          case 13:
            // CR LF counts as a single line end, and both bytes are consumed.
            if (remaining != 0 && *ptr == 10)
            {
              ptr++;
              remaining--;
            }
            lineEnded = true;
            continue;
        }
        // A backslash at the very end of input is dropped.
        if (ch == 92)
        {
          if (remaining == 0)
          {
            continue;
          }
          ch = (Int32)(*ptr);
          ptr++;
          remaining--;
          switch (ch)
          {
            // A backslash followed by a line end is a continuation: nothing is stored and the line
            // goes on.
            case 10:
              continue;
            case 13:
              if (remaining == 0 || *ptr != 10)
              {
                continue;
              }
              ptr++;
              remaining--;
              continue;
            // An escaped n ends the line just as a real line feed does. An escaped r also ends it,
            // and swallows an immediately following escaped n, so the pair counts once.
            case 110:
              lineEnded = true;
              continue;
            case 114:
              if (remaining > 1 && *ptr == 92 && ptr[1] == 110)
              {
                ptr = ptr + 2;
                remaining = remaining - 2;
              }
              lineEnded = true;
              continue;
            case 116:
              bytes.Add(9);
              continue;
            case 98:
              bytes.Add(8);
              continue;
            case 102:
              bytes.Add(12);
              continue;
            case 40:
            case 41:
            case 92:
              bytes.Add((Byte)ch);
              continue;
            // Unknown escapes drop both the backslash and the character. Up to three octal digits
            // are read and the low 8 bits kept: \101 gives 65, and \777 (511) gives 255.
            default:
              if (ch >= 56 || ch < 48)
              {
                continue;
              }
              Int32 octal = ch - 48;
              if (remaining > 0 && *ptr < 56 && *ptr >= 48)
              {
                octal = octal << 3 | (Int32)(*ptr - 48);
                ptr++;
                remaining--;
                if (remaining > 0 && *ptr < 56 && *ptr >= 48)
                {
                  octal = octal << 3 | (Int32)(*ptr - 48);
                  ptr++;
                  remaining--;
                }
              }
              bytes.Add((Byte)octal);
              continue;
          }
        }
        else
        {
          bytes.Add((Byte)ch);
        }
      }
      length = bytes.Count;
      // RangeCheck is raised before the cursor is stored, so on overflow the context still points
      // at the start of the line.
      if (count < length)
      {
        ErrorThrower.ThrowPsError(PsError.RangeCheck);
      }
      bytes.CopyTo(buffer, offset);
      context.ScanPointerProperty = ptr;
      context.BytesRemainingProperty = remaining;
      count = length;
      return lineEnded;
    }

    /// <summary>
    /// Copies raw bytes with no decoding, clamped to what remains, and advances the cursor by the
    /// amount copied. Returns that amount, so 0 means end of input; buffer must have room for count
    /// bytes.
    /// </summary>
    internal static unsafe Int32 ReadBytes(PostScriptContext context, Byte* buffer, Int32 count)
    {
      Byte* ptr = context.ScanPointerProperty;
      Int32 remaining = context.BytesRemainingProperty;
      if (remaining < count)
      {
        count = remaining;
      }
      UInt64 size = (UInt64)count;
      Buffer.MemoryCopy(ptr, buffer, size, size);
      context.ScanPointerProperty = ptr + count;
      context.BytesRemainingProperty = remaining - count;
      return count;
    }

    /// <summary>
    /// Decodes hex digit pairs into buffer until count bytes are produced or input runs out. Every
    /// byte that is not a hex digit, including whitespace and the greater-than sign, is skipped
    /// silently. Returns the number of bytes written.
    /// </summary>
    internal static unsafe Int32 ReadHexBytes(PostScriptContext context, Byte* buffer, Int32 count)
    {
      Byte* ptr = context.ScanPointerProperty;
      Int32 remaining = context.BytesRemainingProperty;
      Int32 read = 0;
      Int32 high = 0;
      Boolean hasHigh = false;
      while (read < count && remaining != 0)
      {
        Int32 digit = (Int32)(*ptr);
        ptr++;
        remaining--;
        if (digit < 58 && digit >= 48)
        {
          digit = digit - 48;
        }
        else if (digit >= 65 && digit < 71)
        {
          digit = digit - 55;
        }
        else
        {
          if (digit < 97 || digit >= 103)
          {
            continue;
          }
          digit = digit - 87;
        }
        if (hasHigh)
        {
          *buffer = (Byte)(high << 4 | digit);
          buffer++;
          read++;
          hasHigh = false;
        }
        else
        {
          high = digit;
          hasHigh = true;
        }
      }
      // An odd final digit becomes the high nibble of one more byte with a zero low nibble, so
      // input ABC gives AB and C0. This happens only when input ran out, so read is still below
      // count and the write stays inside buffer.
      if (hasHigh)
      {
        *buffer = (Byte)(high << 4);
        read++;
      }
      context.ScanPointerProperty = ptr;
      context.BytesRemainingProperty = remaining;
      return read;
    }

    /// <summary>
    /// Returns the next raw byte as an integer token from 0 to 255 and advances the cursor by one;
    /// returns null at end of input.
    /// </summary>
    internal static unsafe PsObjectValue ReadByteToken(PostScriptContext context)
    {
      Int32 remaining = context.BytesRemainingProperty;
      if (remaining == 0)
      {
        return null;
      }
      Byte* ptr = context.ScanPointerProperty;
      context.ScanPointerProperty = ptr + 1;
      context.BytesRemainingProperty = remaining - 1;
      return new PsObjectValue((Int32)(*ptr));
    }

    /// <summary>
    /// Accepts an optional sign followed by decimal digits that fill all length bytes; any other
    /// byte, or a lone sign, fails. length must be at least 1, because the first byte is read
    /// unconditionally.
    /// </summary>
    internal static unsafe Boolean TryParseInteger(Byte* text, Int32 length, out Int32 value)
    {
      value = 0;
      Int32 ch = (Int32)(*text);
      Boolean negative = false;
      if (ch == 45 || ch == 43)
      {
        length--;
        if (length == 0)
        {
          return false;
        }
        text++;
        negative = ch == 45;
      }
      Int64 number = 0L;
      Int32 left;
      do
      {
        ch = (Int32)(*text);
        if (ch < 58 && ch >= 48)
        {
          ch = ch - 48;
          number = number * 10L;
          number = number + ch;
          // Accumulation stops past 3,000,000,000, which is outside the Int32 range for either
          // sign and keeps the Int64 from overflowing on long digit runs; the exact range check
          // follows the loop.
          if (number > 3000000000L)
          {
            return false;
          }
        }
        else
        {
          return false;
        }
        text++;
        left = length - 1;
        length = left;
      }
      while (left != 0);
      // The negative range reaches one further: -2147483648 parses, while 2147483648 fails.
      if (negative)
      {
        number = -number;
        if (number < -2147483648L)
        {
          return false;
        }
      }
      else if (number > 2147483647L)
      {
        return false;
      }
      value = (Int32)number;
      return true;
    }

    /// <summary>
    /// Parses a sign, digits with at most one point, and an optional E or e exponent with its own
    /// optional sign. The mantissa collects every digit as an integer, and each digit after the
    /// point lowers fractionDigits by one; the value is the mantissa scaled by 10 to the power
    /// exponent + fractionDigits. Example: 1.5e2 gives mantissa 15, fractionDigits -1 and exponent
    /// 2, so 15 × 10 = 150.
    /// </summary>
    internal static unsafe Boolean TryParseReal(Byte* text, Int32 length, out Single value)
    {
      value = 0f;
      Int32 ch = (Int32)(*text);
      Boolean negative = false;
      if (ch == 45 || ch == 43)
      {
        length--;
        if (length == 0)
        {
          return false;
        }
        text++;
        negative = ch == 45;
      }
      Int64 mantissa = 0L;
      Int32 exponent = 0;
      Int32 fractionDigits = 0;
      Boolean seenPoint = false;
      Boolean seenDigit = false;
      Boolean expectExponent = false;
      Boolean inExponent = false;
      Boolean negativeExponent = false;
      Int32 left;
      do
      {
        ch = (Int32)(*text);
        if (ch == 46)
        {
          // A second point, or a point after an exponent marker, fails.
          if (seenPoint || expectExponent || inExponent)
          {
            return false;
          }
          seenPoint = true;
        }
        else if (ch == 69 || ch == 101)
        {
          // An exponent marker needs at least one mantissa digit before it, so e5 and .e5 fail and
          // end up as names.
          if (!seenDigit)
          {
            return false;
          }
          expectExponent = true;
        }
        else if (ch == 45 || ch == 43)
        {
          // A sign inside the number is accepted only directly after E or e, and only once.
          if (!expectExponent || inExponent)
          {
            return false;
          }
          negativeExponent = ch == 45;
          inExponent = true;
        }
        else if (ch < 58 && ch >= 48)
        {
          ch = ch - 48;
          if (expectExponent || inExponent)
          {
            exponent = exponent * 10 + ch;
            inExponent = true;
            expectExponent = false;
            // Exponent values above 60 raise LimitCheck instead of failing quietly.
            if (exponent > 60)
            {
              ErrorThrower.ThrowPsError(PsError.LimitCheck);
            }
          }
          else
          {
            mantissa = mantissa * 10L + (Int64)ch;
            // A mantissa above 9×10^17 makes the text not a real, and ReadToken then treats it as
            // a name.
            if (mantissa > 900000000000000000L)
            {
              return false;
            }
            seenDigit = true;
            if (seenPoint)
            {
              fractionDigits--;
            }
          }
        }
        else
        {
          return false;
        }
        text++;
        left = length - 1;
        length = left;
      }
      while (left != 0);
      // At least one digit is required, and an exponent marker with no digits, such as 1e or 1e-,
      // fails.
      if (!seenDigit || expectExponent)
      {
        return false;
      }
      if (negativeExponent)
      {
        exponent = -exponent;
      }
      exponent = exponent + fractionDigits;
      Double result = (Double)mantissa;
      // Scales by repeated multiplication or division by ten in double precision; results outside
      // the float range raise LimitCheck rather than becoming infinity.
      while (exponent > 0)
      {
        result = result * 10.0;
        exponent--;
      }
      while (exponent < 0)
      {
        result = result / 10.0;
        exponent++;
      }
      if (negative)
      {
        result = -result;
      }
      if (result < -3.4028234663852886E+38 || result > 3.4028234663852886E+38)
      {
        ErrorThrower.ThrowPsError(PsError.LimitCheck);
      }
      value = (Single)result;
      return true;
    }

    /// <summary>
    /// Parses base#digits, where the base is one or two decimal digits from 2 to 36 and the digits
    /// are 0-9 followed by letters of either case for 10-35. Example: 8#777 gives 511, and
    /// 16#FFFFFFFF gives -1 because the unsigned result is reinterpreted as Int32 bits.
    /// </summary>
    internal static unsafe Boolean TryParseRadix(Byte* text, Int32 length, out Int32 value)
    {
      value = 0;
      UInt32 ch = (UInt32)(*text);
      // Requires at least three bytes, a leading decimal digit, and a hash at index 1 or 2; the
      // length test comes first, so text[2] is readable.
      if (length < 3 || ch >= 58U || ch < 48U || text[1] != 35 && text[2] != 35)
      {
        return false;
      }
      text++;
      length--;
      UInt32 radix = ch - 48U;
      ch = (UInt32)(*text);
      if (ch != 35U)
      {
        if (ch >= 58U || ch < 48U)
        {
          return false;
        }
        text++;
        length--;
        radix = radix * 10U + ch - 48U;
      }
      text++;
      length--;
      // A base outside 2 to 36, or nothing after the hash, fails; for example, 1#0 and 16# both
      // fail.
      if (radix < 2U || radix > 36U || length == 0)
      {
        return false;
      }
      UInt64 number = 0UL;
      UInt32 bits;
      Int32 left;
      do
      {
        ch = (UInt32)(*text);
        UInt32 digit;
        if (ch < 58U && ch >= 48U)
        {
          digit = ch - 48U;
        }
        else if (ch >= 65U && ch < 91U)
        {
          digit = ch - 55U;
        }
        else if (ch >= 97U && ch < 123U)
        {
          digit = ch - 87U;
        }
        else
        {
          digit = UInt32.MaxValue;
        }
        // Non-alphanumeric characters get UInt32.MaxValue, so this single test rejects them
        // together with digits too large for the base.
        if (digit >= radix)
        {
          return false;
        }
        text++;
        number = number * (UInt64)radix + (UInt64)digit;
        // Values wider than 32 bits raise LimitCheck rather than returning false.
        if (number > 4294967295UL)
        {
          ErrorThrower.ThrowPsError(PsError.LimitCheck);
        }
        left = length - 1;
        length = left;
      }
      while (left != 0);
      bits = (UInt32)number;
      value = *(Int32*)(&bits);
      return true;
    }

    /// <summary>
    /// Reads a hex string body starting just after the less-than sign, up to and including the
    /// greater-than sign, and skips whitespace and % comments. Non-hex characters raise SyntaxError
    /// through HexPairToByte. A missing closing sign consumes the rest of input without error, and
    /// count is set to what remains.
    /// </summary>
    private static unsafe Byte* ReadHexString(Byte* data, ref Int32 count, out PsObjectValue result)
    {
      List<Byte> bytes = new List<Byte>();
      Int32 left = count;
      Int32 high = 0;
      Boolean hasHigh = false;
      while (left != 0)
      {
        Int32 ch = (Int32)(*data);
        if (ch == 37)
        {
          data = PsScanner.SkipComment(data, ref left);
        }
        else
        {
          data++;
          left--;
          if (ch == 62)
          {
            break;
          }
          if (!PsScanner.IsWhitespace(ch))
          {
            if (!hasHigh)
            {
              high = ch;
              hasHigh = true;
            }
            else
            {
              bytes.Add(PsScanner.HexPairToByte(high, ch));
              hasHigh = false;
            }
          }
        }
      }
      // An odd digit count is padded with a zero digit, so <ABC> gives AB and C0.
      if (hasHigh)
      {
        bytes.Add(PsScanner.HexPairToByte(high, 48));
      }
      count = left;
      result = new PsObjectValue(new StringObject(bytes.ToArray()));
      return data;
    }

    /// <summary>
    /// Decodes an ASCII85 body that starts after the opening pair and must end with tilde and
    /// greater-than; whitespace and % comments are skipped. Each group of five characters from ! to
    /// u is a base-85 number, each character minus 33, written as four big-endian bytes. A z at a
    /// group boundary stands for four zero bytes.
    /// </summary>
    private static unsafe Byte* ReadAscii85String(Byte* data, ref Int32 count, out PsObjectValue result)
    {
      List<Byte> bytes = new List<Byte>();
      Int32 left = count;
      Int64 group = 0L;
      Int32 groupCount = 0;
      UInt32 word;
      while (left != 0)
      {
        Int32 ch = (Int32)(*data);
        if (ch == 37)
        {
          data = PsScanner.SkipComment(data, ref left);
        }
        else
        {
          data++;
          left--;
          // A tilde not followed by greater-than is a syntax error. Reaching the end without the
          // terminator is not, and the bytes decoded so far are returned.
          if (ch == 126)
          {
            if (left != 0 && *data == 62)
            {
              data++;
              left--;
              break;
            }
            ErrorThrower.ThrowPsError(PsError.SyntaxError);
          }
          // A z in the middle of a group is a syntax error.
          if (ch == 122)
          {
            if (groupCount == 0)
            {
              bytes.Add(0);
              bytes.Add(0);
              bytes.Add(0);
              bytes.Add(0);
              continue;
            }
            ErrorThrower.ThrowPsError(PsError.SyntaxError);
          }
          if (!PsScanner.IsWhitespace(ch))
          {
            if (ch >= 33 && ch < 118)
            {
              group = group * 85L + (Int64)ch - 33L;
              groupCount++;
              if (groupCount == 5)
              {
                // Five base-85 digits can reach 85^5 - 1, which is above 2^32 - 1, so groups that
                // do not fit four bytes are rejected.
                if (group > 4294967295L)
                {
                  ErrorThrower.ThrowPsError(PsError.SyntaxError);
                }
                word = (UInt32)group;
                bytes.Add((Byte)(word >> 24));
                bytes.Add((Byte)(word >> 16));
                bytes.Add((Byte)(word >> 8));
                bytes.Add((Byte)word);
                group = 0L;
                groupCount = 0;
              }
            }
            else
            {
              ErrorThrower.ThrowPsError(PsError.SyntaxError);
            }
          }
        }
      }
      // A trailing partial group of n characters is completed as if padded with digits of value 84
      // and yields n - 1 bytes; one lone character cannot form a byte and is an error. Since
      // 614125 is 85^3 and 7225 is 85^2, group * 85^k + 85^k - 1 appends k digits of 84.
      switch (groupCount)
      {
        case 1:
          ErrorThrower.ThrowPsError(PsError.SyntaxError);
          break;
        case 2:
          group = group * 614125L + 614124L;
          if (group > 4294967295L)
          {
            ErrorThrower.ThrowPsError(PsError.SyntaxError);
          }
          word = (UInt32)group;
          bytes.Add((Byte)(word >> 24));
          break;
        case 3:
          group = group * 7225L + 7224L;
          if (group > 4294967295L)
          {
            ErrorThrower.ThrowPsError(PsError.SyntaxError);
          }
          word = (UInt32)group;
          bytes.Add((Byte)(word >> 24));
          bytes.Add((Byte)(word >> 16));
          break;
        case 4:
          group = group * 85L + 84L;
          if (group > 4294967295L)
          {
            ErrorThrower.ThrowPsError(PsError.SyntaxError);
          }
          word = (UInt32)group;
          bytes.Add((Byte)(word >> 24));
          bytes.Add((Byte)(word >> 16));
          bytes.Add((Byte)(word >> 8));
          break;
      }
      count = left;
      result = new PsObjectValue(new StringObject(bytes.ToArray()));
      return data;
    }

    /// <summary>
    /// Reads a literal string body starting after the opening parenthesis up to its matching close.
    /// Unescaped parentheses nest: depth counts them and they are kept, so (a(b)c) yields a(b)c. A
    /// raw CR or CR LF is stored as one LF. Escapes follow the same table as ReadLine, except that
    /// escaped n and r store a line feed instead of ending the line. An unterminated string
    /// consumes the rest of input without error.
    /// </summary>
    private static unsafe Byte* ReadLiteralString(Byte* data, ref Int32 count, out PsObjectValue result)
    {
      List<Byte> bytes = new List<Byte>();
      Int32 left = count;
      Int32 depth = 0;
      Boolean closed = false;
      while (left != 0 && !closed)
      {
        Int32 ch = (Int32)(*data);
        data++;
        left--;
        switch (ch)
        {
          case 41:
            if (depth == 0)
            {
              closed = true;
              break;
            }
            depth--;
            bytes.Add((Byte)ch);
            break;
          case 40:
            depth++;
            bytes.Add((Byte)ch);
            break;
          case 92:
            if (left != 0)
            {
              ch = (Int32)(*data);
              data++;
              left--;
              switch (ch)
              {
                case 10:
                  break;
                case 13:
                  if (left != 0 && *data == 10)
                  {
                    data++;
                    left--;
                  }
                  break;
                case 110:
                  bytes.Add(10);
                  break;
                case 114:
                  // An escaped r followed by an escaped n stores a single line feed for the pair.
                  if (left > 1 && *data == 92 && data[1] == 110)
                  {
                    data = data + 2;
                    left = left - 2;
                  }
                  bytes.Add(10);
                  break;
                case 116:
                  bytes.Add(9);
                  break;
                case 98:
                  bytes.Add(8);
                  break;
                case 102:
                  bytes.Add(12);
                  break;
                case 40:
                case 41:
                case 92:
                  bytes.Add((Byte)ch);
                  break;
                default:
                  if (ch < 56 && ch >= 48)
                  {
                    Int32 octal = ch - 48;
                    if (left > 0 && *data < 56 && *data >= 48)
                    {
                      octal = octal << 3 | (Int32)(*data - 48);
                      data++;
                      left--;
                      if (left > 0 && *data < 56 && *data >= 48)
                      {
                        octal = octal << 3 | (Int32)(*data - 48);
                        data++;
                        left--;
                      }
                    }
                    bytes.Add((Byte)octal);
                  }
                  break;
              }
            }
            break;
          case 10:
            bytes.Add(10);
            break;
          case 13:
            if (left != 0 && *data == 10)
            {
              data++;
              left--;
            }
            bytes.Add(10);
            break;
          default:
            bytes.Add((Byte)ch);
            break;
        }
      }
      count = left;
      result = new PsObjectValue(new StringObject(bytes.ToArray()));
      return data;
    }

    /// <summary>
    /// The ten bytes that end a name or number run: % ( ) / &lt; &gt; [ ] { }.
    /// </summary>
    private static Boolean IsDelimiter(Int32 ch)
    {
      switch (ch)
      {
        case 37:
        case 40:
        case 41:
        case 47:
        case 60:
        case 62:
        case 91:
        case 93:
        case 123:
        case 125:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Accepts 0-9, A-F and a-f.
    /// </summary>
    private static Boolean IsHexDigit(Int32 ch)
    {
      if (ch >= 58 || ch < 48)
      {
        if (ch < 65 || ch >= 71)
        {
          return ch >= 97 && ch < 103;
        }
      }
      return true;
    }

    /// <summary>
    /// Combines two hex digit characters into one byte, high nibble first, so A and 0 give 0xA0;
    /// any non-hex character raises SyntaxError.
    /// </summary>
    private static Byte HexPairToByte(Int32 high, Int32 low)
    {
      Int32 value;
      if (high < 58 && high >= 48)
      {
        value = high - 48 << 4;
      }
      else if (high >= 65 && high < 71)
      {
        value = high - 55 << 4;
      }
      else if (high >= 97 && high < 103)
      {
        value = high - 87 << 4;
      }
      else
      {
        ErrorThrower.ThrowPsError(PsError.SyntaxError);
        value = 0;
      }
      if (low < 58 && low >= 48)
      {
        value |= low - 48;
      }
      else if (low >= 65 && low < 71)
      {
        value |= low - 55;
      }
      else if (low >= 97 && low < 103)
      {
        value |= low - 87;
      }
      else
      {
        ErrorThrower.ThrowPsError(PsError.SyntaxError);
      }
      return (Byte)value;
    }

    /// <summary>
    /// True for NUL, tab, LF, FF, CR and space; backspace and vertical tab do not count as
    /// whitespace.
    /// </summary>
    internal static Boolean IsWhitespace(Int32 ch)
    {
      if (ch == 32)
      {
        return true;
      }
      return ch < 14 && (ch >= 12 || ch == 9 || ch == 10 || ch == 0);
    }

    /// <summary>
    /// Advances past any mix of whitespace and % comments and stores the remaining count back; the
    /// whitespace test is the same as in IsWhitespace.
    /// </summary>
    private static unsafe Byte* SkipWhitespaceAndComments(Byte* data, ref Int32 count)
    {
      Int32 left = count;
      while (left != 0)
      {
        Int32 ch = (Int32)(*data);
        if (ch == 32 || ch < 14 && (ch >= 12 || ch == 9 || ch == 10 || ch == 0))
        {
          data++;
          left--;
        }
        else
        {
          if (ch != 37)
          {
            break;
          }
          data = PsScanner.SkipComment(data, ref left);
        }
      }
      count = left;
      return data;
    }

    /// <summary>
    /// Must be called with data on the percent sign and count at least 1. Skips that sign and the
    /// rest of the line, stopping after the LF, FF, CR or CR LF that ends it, or at end of input.
    /// </summary>
    private static unsafe Byte* SkipComment(Byte* data, ref Int32 count)
    {
      data++;
      Int32 left = count - 1;
      while (left != 0)
      {
        left--;
        Int32 ch = (Int32)(*data);
        data++;
        if (ch == 12 || ch == 10)
        {
          break;
        }
        if (ch == 13)
        {
          if (left == 0 || *data != 10)
          {
            break;
          }
          data++;
          left--;
          break;
        }
      }
      count = left;
      return data;
    }

  }

  /// <summary>
  /// A doubly linked list node wrapping one token. The properties only store references, so callers
  /// must set Next and Previous on both neighbors to keep the links consistent.
  /// </summary>
  internal class PsTokenNode
  {
    private PsObjectValue token;

    private PsTokenNode next;

    private PsTokenNode previous;

    internal PsTokenNode(PsObjectValue token)
    {
      this.Token = token;
    }

    public PsObjectValue Token
    {
      get
      {
        return this.token;
      }

      set
      {
        this.token = value;
      }

    }

    public PsTokenNode Next
    {
      get
      {
        return this.next;
      }

      set
      {
        this.next = value;
      }

    }

    public PsTokenNode Previous
    {
      get
      {
        return this.previous;
      }

      set
      {
        this.previous = value;
      }

    }
  }
}
