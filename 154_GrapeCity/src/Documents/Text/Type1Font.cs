/*
 * Loads an Adobe Type 1 font program by running it through the PostScript interpreter, then reads
 * the resulting font dictionary for the font matrix scale, underline metrics, encoding, Private
 * subroutines and the CharStrings. Every glyph is decrypted and interpreted once during
 * construction: the nested Type1CharString decodes charstring bytes into operands and operators
 * and drives a GlyphInterpreter that records moves, lines and cubic curves as a segment list, from
 * which a bounding box is taken. Interpretation reads back into the font for Subrs, OtherSubrs
 * and, for seac composites, other glyphs found through a built-in standard encoding, so those
 * tables must be filled before any glyph is built. The finished font exposes its tables and
 * metrics and keeps two independent, lazily made cache objects.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// An Adobe Type 1 font.
  /// </summary>
  public class Type1Font
  {
    /// <summary>
    /// NaN means FontInfo had no UnderlinePosition; ParseDictionary overwrites it only when the key
    /// is present, and the thickness below follows the same rule.
    /// </summary>
    private float _underlinePosition = float.NaN;
    /// <summary>
    /// Thickness of the standard underline, measured in units in which the glyph coordinates are expressed.
    /// </summary>
    private float _underlineThickness = float.NaN;
    /// <summary>
    /// Scale of glyph space units.
    /// </summary>
    private float _glyphSpaceScale = 0.001f;
    /// <summary>
    /// Y-axis inverted scale of glyph space units.
    /// </summary>
    private float _glyphSpaceInvScale = -0.001f;

    /// <summary>
    /// The names of glyphs which are indexed by character codes used by the font.
    /// </summary>
    private string[] _encoding;

    /// <summary>
    /// Indexes of glyphs which are indexed by glyph names.
    /// </summary>
    private Dictionary<string, ushort> _charStrings;

    /// <summary>
    /// Glyphs which are indexed by integer numbers.
    /// </summary>
    private Type1CharString[] _glyphs;

    /// <summary>
    /// Subroutines.
    /// </summary>
    private Type1CharString[] _subroutines;

    /// <summary>
    /// Other subroutines.
    /// </summary>
    private PsObjectValue[] _otherSubrs;

    /// <summary>
    /// Fixed 256-entry table from code to glyph name, filled by the static constructor; in this
    /// class it is read only by the seac operator to find base and accent glyphs by code,
    /// independent of the font's own Encoding.
    /// </summary>
    private static readonly string[] StandardEncoding = new string[256];
    
    /// <summary>
    /// Gets the encoding vector.
    /// </summary>
    internal string[] EncodingNames { get { return _encoding; } }

    /// <summary>The glyph programs, by glyph id.</summary>
    internal Type1CharString[] CharStrings => _glyphs;

    /// <summary>The glyph ids by glyph name.</summary>
    internal Dictionary<string, ushort> GlyphIds => _charStrings;

    // The names the renderers and the PDF Type 1 font read the font by: encoding (l), glyph ids
    // (m), glyphs (n), glyph space scales (s, t; y is flipped) and the glyph cache (u, b).
    internal string[] l => _encoding;
    internal Dictionary<string, ushort> m => _charStrings;
    internal Type1CharString[] n => _glyphs;
    internal float s => _glyphSpaceScale;
    internal float t => _glyphSpaceInvScale;

    /// <summary>
    /// Backing field for u and b; it stays null until a factory result from b is stored, and it is
    /// separate from the utag cache used by GetOrCreateCache.
    /// </summary>
    private object _glyphCache;

    /// <summary>The glyph cache of the font, null until one is made by <see cref="b"/>.</summary>
    internal object u => _glyphCache;

    /// <summary>The glyph cache, made by the factory on first use (one per font, shared by threads).</summary>
    internal object b(System.Func<object> factory)
    {
      // The null check avoids calling the factory once a cache exists; two threads passing it
      // together may both call the factory, but CompareExchange stores only the first result and
      // the other object is dropped.
      if (_glyphCache == null)
        System.Threading.Interlocked.CompareExchange(ref _glyphCache, factory(), null);
      // Reading the field again, rather than returning the factory's result, gives every caller
      // the stored object. A factory that returns null leaves the field null, so the next call
      // runs the factory again.
      return _glyphCache;
    }

    /// <summary>
    /// Parses a Type 1 font program.
    /// </summary>
    internal Type1Font(byte[] data, int start, int count)
    {
      // The program must begin with two fixed byte values; any other header is rejected before the
      // interpreter runs.
      if (data[0] != 0x25 || data[1] != 0x21)
        ErrorThrower.ThrowError12();

      // A fresh interpreter per font; it runs the program so the font's definitions land in its
      // dictionaries, and the same context is reused later to bind OtherSubrs and to interpret
      // every glyph.
      var postScriptDecoder = new PostScriptContext();
      postScriptDecoder.Execute(data, 0, start, count);
      var postScriptObject = PsObjectValue.NullValue;
      // Only the first entry, in the dictionary's enumeration order, is taken as the font
      // dictionary; the loop breaks at once, so later entries are ignored. An empty dictionary
      // leaves NullValue, which fails the type check below.
      foreach (var elem in postScriptDecoder.SecondaryDictionaryProperty.Entries)
      {
        postScriptObject = elem.Value;
        break;
      }

      if (postScriptObject.ObjectType != PsObjectType.Dictionary)
        ErrorThrower.ThrowError12();

      // Fills every font table and builds all glyph outlines, so malformed dictionary content
      // surfaces as an exception from the constructor.
      ParseDictionary(postScriptDecoder, postScriptObject);
      // CharStrings and Encoding are required: without either key its field stays null and the
      // font is rejected. FontMatrix, FontInfo, Subrs and OtherSubrs are optional.
      if (_glyphs == null || _encoding == null)
        ErrorThrower.ThrowError12();
    }

    /// <summary>
    /// Runs once, before the class is first used, and builds StandardEncoding.
    /// </summary>
    static Type1Font()
    {
      // Assign the unused character slots to .notdef.
      string[] encoding = StandardEncoding;
      // Control codes 0 to 31 and codes 127 to 255 start as .notdef; the assignments below name
      // codes 32 to 126 and selected upper codes, so an upper code not named, such as 176, stays
      // .notdef.
      for (int i = 0; i < 32; i++)
        encoding[i] = ".notdef";
      for (int i = 127; i < encoding.Length; i++)
        encoding[i] = ".notdef";
      encoding[32] = "space";
      encoding[33] = "exclam";
      encoding[34] = "quotedbl";
      encoding[35] = "numbersign";
      encoding[36] = "dollar";
      encoding[37] = "percent";
      encoding[38] = "ampersand";
      encoding[39] = "quoteright";
      encoding[40] = "parenleft";
      encoding[41] = "parenright";
      encoding[42] = "asterisk";
      encoding[43] = "plus";
      encoding[44] = "comma";
      encoding[45] = "hyphen";
      encoding[46] = "period";
      encoding[47] = "slash";
      encoding[48] = "zero";
      encoding[49] = "one";
      encoding[50] = "two";
      encoding[51] = "three";
      encoding[52] = "four";
      encoding[53] = "five";
      encoding[54] = "six";
      encoding[55] = "seven";
      encoding[56] = "eight";
      encoding[57] = "nine";
      encoding[58] = "colon";
      encoding[59] = "semicolon";
      encoding[60] = "less";
      encoding[61] = "equal";
      encoding[62] = "greater";
      encoding[63] = "question";
      encoding[64] = "at";
      encoding[65] = "A";
      encoding[66] = "B";
      encoding[67] = "C";
      encoding[68] = "D";
      encoding[69] = "E";
      encoding[70] = "F";
      encoding[71] = "G";
      encoding[72] = "H";
      encoding[73] = "I";
      encoding[74] = "J";
      encoding[75] = "K";
      encoding[76] = "L";
      encoding[77] = "M";
      encoding[78] = "N";
      encoding[79] = "O";
      encoding[80] = "P";
      encoding[81] = "Q";
      encoding[82] = "R";
      encoding[83] = "S";
      encoding[84] = "T";
      encoding[85] = "U";
      encoding[86] = "V";
      encoding[87] = "W";
      encoding[88] = "X";
      encoding[89] = "Y";
      encoding[90] = "Z";
      encoding[91] = "bracketleft";
      encoding[92] = "backslash";
      encoding[93] = "bracketright";
      encoding[94] = "asciicircum";
      encoding[95] = "underscore";
      encoding[96] = "quoteleft";
      encoding[97] = "a";
      encoding[98] = "b";
      encoding[99] = "c";
      encoding[100] = "d";
      encoding[101] = "e";
      encoding[102] = "f";
      encoding[103] = "g";
      encoding[104] = "h";
      encoding[105] = "i";
      encoding[106] = "j";
      encoding[107] = "k";
      encoding[108] = "l";
      encoding[109] = "m";
      encoding[110] = "n";
      encoding[111] = "o";
      encoding[112] = "p";
      encoding[113] = "q";
      encoding[114] = "r";
      encoding[115] = "s";
      encoding[116] = "t";
      encoding[117] = "u";
      encoding[118] = "v";
      encoding[119] = "w";
      encoding[120] = "x";
      encoding[121] = "y";
      encoding[122] = "z";
      encoding[123] = "braceleft";
      encoding[124] = "bar";
      encoding[125] = "braceright";
      encoding[126] = "asciitilde";
      encoding[161] = "exclamdown";
      encoding[162] = "cent";
      encoding[163] = "sterling";
      encoding[164] = "fraction";
      encoding[165] = "yen";
      encoding[166] = "florin";
      encoding[167] = "section";
      encoding[168] = "currency";
      encoding[169] = "quotesingle";
      encoding[170] = "quotedblleft";
      encoding[171] = "guillemotleft";
      encoding[172] = "guilsinglleft";
      encoding[173] = "guilsinglright";
      encoding[174] = "fi";
      encoding[175] = "fl";
      encoding[177] = "endash";
      encoding[178] = "dagger";
      encoding[179] = "daggerdbl";
      encoding[180] = "periodcentered";
      encoding[182] = "paragraph";
      encoding[183] = "bullet";
      encoding[184] = "quotesinglbase";
      encoding[185] = "quotedblbase";
      encoding[186] = "quotedblright";
      encoding[187] = "guillemotright";
      encoding[188] = "ellipsis";
      encoding[189] = "perthousand";
      encoding[191] = "questiondown";
      encoding[193] = "grave";
      encoding[194] = "acute";
      encoding[195] = "circumflex";
      encoding[196] = "tilde";
      encoding[197] = "macron";
      encoding[198] = "breve";
      encoding[199] = "dotaccent";
      encoding[200] = "dieresis";
      encoding[202] = "ring";
      encoding[203] = "cedilla";
      encoding[205] = "hungarumlaut";
      encoding[206] = "ogonek";
      encoding[207] = "caron";
      encoding[208] = "emdash";
      encoding[225] = "AE";
      encoding[227] = "ordfeminine";
      encoding[232] = "Lslash";
      encoding[233] = "Oslash";
      encoding[234] = "OE";
      encoding[235] = "ordmasculine";
      encoding[241] = "ae";
      encoding[245] = "dotlessi";
      encoding[248] = "lslash";
      encoding[249] = "oslash";
      encoding[250] = "oe";
      encoding[251] = "germandbls";
    }

    /// <summary>
    /// An Adobe Type 1 Character String.
    /// </summary>
    internal class Type1CharString
    {
      /// <summary>
      /// Nesting limit for callsubr: ExecuteSubroutine throws once SubrDepth exceeds it, which
      /// stops subroutines that keep calling themselves.
      /// </summary>
      private const int Type1CsMaxCallStack = 10;
      private const int Charstring2MaxCallStack = 24;

      /// <summary>
      /// Decrypted charstring bytes; ReadGlyph uses Bytes as the buffer, Type as the offset of the
      /// first code in it and Length as the number of code bytes.
      /// </summary>
      private readonly StringObject _placeholder;

      /// <summary>
      /// Side bearing and advance are written by hsbw or sbw while the glyph runs; they stay 0 for
      /// a glyph whose program uses neither.
      /// </summary>
      private float _originX;
      private float _originY;
      private float _advanceX;
      private float _advanceY;

      /// <summary>
      /// Segments needed to draw this glyph.
      /// </summary>
      private FloatPair[] _commands;

      /// <summary>
      /// Bounding box of the recorded segments, filled by CalculateGlyphBounding; it stays all zero
      /// for a glyph that records no segments.
      /// </summary>
      private float _xMin;
      private float _yMin;
      private float _xMax;
      private float _yMax;

      /// <summary>
      /// Only stores the bytes; nothing is interpreted until BuildPath, or until another glyph
      /// calls into this one as a subroutine or seac part.
      /// </summary>
      internal Type1CharString(StringObject placeholder)
      {
        _placeholder = placeholder;
      }

      /// <summary>
      /// Interprets the glyph from a zero origin with a new GlyphInterpreter, keeps the recorded
      /// segments and computes the bounds. A repeated call replaces the segments and rewrites the
      /// metrics set by hsbw or sbw.
      /// </summary>
      internal void BuildPath(Type1Font executingFont, PostScriptContext postScriptDecoder)
      {
        var context = new GlyphInterpreter(executingFont, postScriptDecoder);
        ReadGlyph(context, 0f, 0f);
        // An empty segment array is still stored but skips the bounds calculation, which needs at
        // least one segment.
        var glyphShape = context.Segments.ToArray();
        if (glyphShape.Length != 0)
          CalculateGlyphBounding(glyphShape);
        _commands = glyphShape;
      }

      /// <summary>
      /// Horizontal side bearing of the glyph.
      /// </summary>
      public float OriginX => _originX;

      /// <summary>
      /// Vertical side bearing of the glyph.
      /// </summary>
      public float OriginY => _originY;

      /// <summary>
      /// Displacement of the current horizontal position after rendering the glyph.
      /// </summary>
      public float AdvanceX => _advanceX;

      /// <summary>
      /// Displacement of the current vertical position after rendering the glyph.
      /// </summary>
      public float AdvanceY => _advanceY;

      /// <summary>
      /// Gets the segments needed to draw this glyph.
      /// </summary>
      public FloatPair[] Segments => _commands;

      /// <summary>
      /// Minimum x-coordinate of the glyph.
      /// </summary>
      public float MinX { get { return _xMin; } private set { _xMin = value; } }

      /// <summary>
      /// Minimum y-coordinate of the glyph.
      /// </summary>
      public float MinY { get { return _yMin; } private set { _yMin = value; } }

      /// <summary>
      /// Maximum x-coordinate of the glyph.
      /// </summary>
      public float MaxX { get { return _xMax; } private set { _xMax = value; } }

      /// <summary>
      /// Maximum y-coordinate of the glyph.
      /// </summary>
      public float MaxY { get { return _yMax; } private set { _yMax = value; } }

      // The glyph's bounds by the names the PDF font reads them (t, u: min x, y; v, w: max x, y).
      internal float t => _xMin;
      internal float u => _yMin;
      internal float v => _xMax;
      internal float w => _yMax;

      /// <summary>
      /// Takes First as x and Second as y of every segment and keeps the extremes; curve segments
      /// are built from six values but only their First and Second enter the box, so it covers
      /// recorded points rather than the exact curve.
      /// </summary>
      private void CalculateGlyphBounding(FloatPair[] glyphShape)
      {
        // Seeds the extremes with the first segment so the loop can start at index 1. Example:
        // segments at (0,0), (500,700) and (250,-10) give x 0 to 500 and y -10 to 700.
        FloatPair shape = glyphShape[0];
        float xMin = shape.First;
        float yMin = shape.Second;
        float xMax = xMin;
        float yMax = yMin;
        for (int i = 1; i < glyphShape.Length; i++)
        {
          shape = glyphShape[i];
          // Find the minimum and maximum vertexes.
          xMin = System.Math.Min(xMin, shape.First);
          xMax = System.Math.Max(xMax, shape.First);
          yMin = System.Math.Min(yMin, shape.Second);
          yMax = System.Math.Max(yMax, shape.Second);
        }
        MinX = xMin;
        MaxX = xMax;
        MinY = yMin;
        MaxY = yMax;
      }

      /// <summary>
      /// Pins the byte buffer so the decoder can walk raw pointers; wx and wy shift the glyph's
      /// start point and are non-zero only when this glyph is drawn as a seac accent.
      /// </summary>
      private unsafe void ReadGlyph(GlyphInterpreter context, float wx, float wy)
      {
        fixed (byte* bp1 = _placeholder.Bytes)
        {
          // Type serves as the offset of the first code byte within Bytes, and the end pointer is
          // that start plus Length.
          byte* gp0 = bp1 + _placeholder.Type;
          ReadCharacterString(context, gp0, gp0 + _placeholder.Length, wx, wy);
        }
      }

      /// <summary>
      /// Runs this charstring as a subroutine of the caller's context, sharing its operand list,
      /// current point and segments. The caller raises SubrDepth before the call, so with a limit
      /// of 10 ten nested calls run and the eleventh throws.
      /// </summary>
      private unsafe bool ExecuteSubroutine(GlyphInterpreter context)
      {
        if (context.SubrDepth > Type1CsMaxCallStack) // prevent infinite recursion
          ErrorThrower.ThrowErrorInt02(Type1CsMaxCallStack);
        fixed (byte* bp1 = _placeholder.Bytes)
        {
          byte* gp0 = bp1 + _placeholder.Type;
          // Subroutines start with no offset; true means endchar or seac finished the whole glyph
          // inside the subroutine, false means return or the end of its bytes.
          return ReadCharacterString(context, gp0, gp0 + _placeholder.Length, 0f, 0f);
        }
      }

      /// <summary>
      /// Main decoder loop. Each byte is either an operand, appended to the shared operand list, or
      /// an operator looked up in _commandType1 or, after byte 12, in _escapeCommand. Returns true
      /// when the glyph is finished by endchar or seac and false on return or when the bytes run
      /// out, which tells a calling callsubr whether to continue.
      /// </summary>
      private unsafe bool ReadCharacterString(GlyphInterpreter context, byte* codes, byte* end, float wx, float wy)
      {
        PostScriptContext postScriptDecoder = context.Document;
        NodeList charStringStack = context.Operands;
        // A number or escape cut off by the end of the bytes breaks the loop and returns false
        // instead of reading past end.
        while ((long)codes < (long)end)
        {
          float x;
          float y;
          int code = *codes;
          CharOperator command = null;
          if (code < 32)
          {
            // Byte 12 prefixes a two-byte operator; second bytes of 34 and above, and those with a
            // null table entry, leave command null, so nothing runs and the operands stay on the
            // list.
            if (code == 12)
            {
              // When code is 12 (escape)
              if (end - codes < 2)
                break;
              code = codes[1];
              if (code < 34)
                command = _escapeCommand[code];
              codes += 2;
            }
            else if (code != 0)
            {
              // When code is 1 to 31 except for 12
              command = _commandType1[code];
              codes += 1;
            }
            else
            {
              // Byte 0 has no operator here and is pushed as the operand 0.
              charStringStack.AddLast(new IntNode(0));
              codes += 1;
              continue;
            }
          }
          else if (code <= 246)
          {
            // When code is 32 to 246
            charStringStack.AddLast(new IntNode(code - 139));
            // Single bytes 32 to 246 encode -107 to 107 as code - 139: 32 gives -107, 139 gives 0,
            // 246 gives 107.
            codes += 1;
            continue;
          }
          else if (code <= 250)
          {
            // When code is 247 to 250
            if (end - codes < 2)
              break;
            // Two bytes give 108 to 1131 as (code - 247) * 256 + next + 108, so 247,0 gives 108
            // and 250,255 gives 3 * 256 + 255 + 108 = 1131.
            charStringStack.AddLast(new IntNode((code - 247) * 256 + codes[1] + 108));
            codes += 2;
            continue;
          }
          else if (code <= 254)
          {
            // When code is 251 to 254
            if (end - codes < 2)
              break;
            // Mirror of the previous range, -108 to -1131: 251,0 gives -108 and 254,255 gives
            // -1131.
            charStringStack.AddLast(new IntNode(-(code - 251) * 256 - codes[1] - 108));
            codes += 2;
            continue;
          }
          else
          {
            // When code is 255
            if (end - codes < 5)
              break;
            // Byte 255 is followed by a four-byte big-endian signed integer, pushed as is.
            charStringStack.AddLast(new IntNode(BigEndian.ReadInt32(codes + 1)));
            codes += 5;
            continue;
          }

          // A null command, from an unassigned byte, does nothing and leaves its operands on the
          // list for a later operator.
          if (command != null)
          {
            // Too few operands throws; extra operands are allowed, and most operators discard
            // whatever remains with Clear.
            if (charStringStack.Count < command.ArgCount)
              ErrorThrower.ThrowType1TokenError(command.Operator, command.ArgCount, charStringStack.Count);
            switch (command.Operator)
            {
              case Type1Token.Endchar:
                // Endchar ends the glyph, and through the true result every enclosing subroutine
                // call as well.
                charStringStack.Clear();
                return true;
              // Hsbw fixes the advance and left side bearing and puts the current point at the
              // side bearing, shifted by wx for an accent, with y at wy.
              case Type1Token.Hsbw:
                _advanceX = charStringStack.PopFirstFloat();
                _originX = charStringStack.PopFirstFloat();
                context.SetCurrentPoint(_originX + wx, wy);
                charStringStack.Clear();
                break;
              // Seac draws a composite: the base glyph at the origin, then the accent offset by
              // adx - asb plus the base glyph's own side bearing, with ady as the y shift.
              // Example: asb 20, adx 100 and a base side bearing of 30 start the accent at 110
              // plus its own side bearing.
              case Type1Token.Seac:
              {
                int accentCode = charStringStack.PopFirstInt();
                int baseCode = charStringStack.PopFirstInt();
                float ady = charStringStack.PopFirstFloat();
                float adx = charStringStack.PopFirstFloat();
                float asb = charStringStack.PopFirstFloat();
                charStringStack.Clear();
                Type1Font font = context.Font;
                float baseSideBearing = asb;
                // The codes index StandardEncoding, not the font's Encoding; a base glyph missing
                // from the font is skipped and its side bearing falls back to asb.
                if (font.GlyphIndexByName.TryGetValue(StandardEncoding[baseCode], out ushort baseIndex))
                {
                  Type1CharString baseGlyph = font.Glyphs[baseIndex];
                  baseGlyph.ReadGlyph(context, 0f, 0f);
                  baseSideBearing = baseGlyph.OriginX;
                }
                if (font.GlyphIndexByName.TryGetValue(StandardEncoding[accentCode], out ushort accentIndex))
                {
                  // Clears the pending-move and last-point state so a pending move left by the
                  // base glyph emits no joining line and TrimMoves treats the accent as not yet
                  // drawn.
                  context.ResetPending();
                  font.Glyphs[accentIndex].ReadGlyph(context, adx - asb + baseSideBearing, ady);
                }
                // Seac is final: any bytes after it in the composite are not read.
                return true;
              }
              // Sbw is the two-axis form of hsbw: it sets both side bearings and advances and puts
              // the current point at the side-bearing point, offset by (wx, wy).
              case Type1Token.Sbw:
                _advanceY = charStringStack.PopFirstFloat();
                _advanceX = charStringStack.PopFirstFloat();
                _originY = charStringStack.PopFirstFloat();
                _originX = charStringStack.PopFirstFloat();
                context.SetCurrentPoint(_originX + wx, _originY + wy);
                charStringStack.Clear();
                break;
              // Closepath adds no closing segment; it only resets the pending-move and last-point
              // flags.
              case Type1Token.Closepath:
                context.ResetPending();
                charStringStack.Clear();
                break;
              // Relative operators add their deltas to the current point and then record a segment
              // there; the ToCurrent methods read CurrentX and CurrentY.
              case Type1Token.Hlineto:
                context.CurrentX += charStringStack.PopFirstFloat();
                context.LineToCurrent();
                charStringStack.Clear();
                break;
              case Type1Token.Hmoveto:
                context.CurrentX += charStringStack.PopFirstFloat();
                context.MoveToCurrent();
                charStringStack.Clear();
                break;
              // Hvcurveto starts horizontal and ends vertical: from (x, y) the controls are
              // (x+dx1, y) and (x+dx1+dx2, y+dy2), ending at (x+dx1+dx2, y+dy2+d), d being the
              // first popped value parked in CurrentY. From (0,0) with dx1 10, dx2 5, dy2 5 and d
              // 10 this gives (10,0), (15,5) and end (15,15).
              case Type1Token.Hvcurveto:
              {
                x = context.CurrentX;
                y = context.CurrentY;
                context.CurrentY = charStringStack.PopFirstFloat();
                float dy2 = charStringStack.PopFirstFloat();
                float dx2 = charStringStack.PopFirstFloat();
                float dx1 = charStringStack.PopFirstFloat();
                context.CurrentX += dx1 + dx2;
                context.CurrentY += dy2 + y;
                dx2 += dx1 + x;
                dy2 += y;
                dx1 += x;
                context.CurveToCurrent(dx1, y, dx2, dy2);
                charStringStack.Clear();
              }
                break;
              case Type1Token.Rlineto:
                context.CurrentY += charStringStack.PopFirstFloat();
                context.CurrentX += charStringStack.PopFirstFloat();
                context.LineToCurrent();
                charStringStack.Clear();
                break;
              case Type1Token.Rmoveto:
                context.CurrentY += charStringStack.PopFirstFloat();
                context.CurrentX += charStringStack.PopFirstFloat();
                context.MoveToCurrent();
                charStringStack.Clear();
                break;
              // Turns three relative vectors into absolute points: first control = current + (dx1,
              // dy1), second control = first + (dx2, dy2), end = second + the first two popped
              // values, parked in CurrentY and CurrentX. From (10,20) with (5,0), (5,5) and (0,5)
              // this gives (15,20), (20,25) and (20,30).
              case Type1Token.Rrcurveto:
              {
                x = context.CurrentX;
                y = context.CurrentY;
                context.CurrentY = charStringStack.PopFirstFloat();
                context.CurrentX = charStringStack.PopFirstFloat();
                float dy2 = charStringStack.PopFirstFloat();
                float dx2 = charStringStack.PopFirstFloat();
                float dy1 = charStringStack.PopFirstFloat();
                float dx1 = charStringStack.PopFirstFloat();
                context.CurrentX += dx1 + dx2 + x;
                context.CurrentY += dy1 + dy2 + y;
                dx2 += dx1 + x;
                dy2 += dy1 + y;
                dx1 += x;
                dy1 += y;
                context.CurveToCurrent(dx1, dy1, dx2, dy2);
                charStringStack.Clear();
              }
                break;
              // Vhcurveto starts vertical and ends horizontal: from (x, y) the controls are (x,
              // y+dy1) and (x+dx2, y+dy1+dy2), ending at (x+dx2+d, y+dy1+dy2), d being the first
              // popped value parked in CurrentX.
              case Type1Token.Vhcurveto:
              {
                x = context.CurrentX;
                y = context.CurrentY;
                context.CurrentX = charStringStack.PopFirstFloat();
                float dy2 = charStringStack.PopFirstFloat();
                float dx2 = charStringStack.PopFirstFloat();
                float dy1 = charStringStack.PopFirstFloat();
                context.CurrentX += dx2 + x;
                context.CurrentY += dy1 + dy2;
                dx2 += x;
                dy2 += dy1 + y;
                dy1 += y;
                context.CurveToCurrent(x, dy1, dx2, dy2);
                charStringStack.Clear();
              }
                break;
              case Type1Token.Vlineto:
                context.CurrentY += charStringStack.PopFirstFloat();
                context.LineToCurrent();
                charStringStack.Clear();
                break;
              case Type1Token.Vmoveto:
                context.CurrentY += charStringStack.PopFirstFloat();
                context.MoveToCurrent();
                charStringStack.Clear();
                break;
              // Hints do not change the recorded outline, so their operands are dropped.
              case Type1Token.Hstem:
              case Type1Token.Vstem:
              case Type1Token.DotSection:
              case Type1Token.VStem3:
              case Type1Token.HStem3:
                charStringStack.Clear();
                break;
              // Div replaces its two operands with their quotient as a float, which later
              // operators read like any other operand; the operand popped first is the divisor.
              case Type1Token.Div:
              {
                ListNode divisor = charStringStack.PopFirst();
                ListNode dividend = charStringStack.PopFirst();
                charStringStack.AddLast(new FloatNode(dividend.Value / divisor.Value));
              }
                break;
              // CallOtherSubr requires OtherSubrs and an index in range, then moves count operands
              // from the charstring list onto the PostScript operand stack, where following pop
              // operators fetch them back. Nodes that are neither float nor int are consumed but
              // not pushed.
              case Type1Token.CallOtherSubr:
              {
                PsObjectValue[] otherSubrs = context.Font.OtherSubrs;
                if (otherSubrs == null)
                  ErrorThrower.ThrowError03();
                int index = charStringStack.PopFirstInt();
                if (index < 0 || index >= otherSubrs.Length)
                  ErrorThrower.ThrowError19();
                int count = charStringStack.PopFirstInt();
                OperandStack operandStack = postScriptDecoder.OperandStackProperty;
                for (int i = 0; i < count; i++)
                {
                  ListNode node = charStringStack.PopFirst();
                  if (node is FloatNode floatNode)
                    operandStack.Push(new PsObjectValue(floatNode.Value));
                  else if (node is IntNode intNode)
                    operandStack.Push(new PsObjectValue(intNode.IntValue));
                }
              }
                break;
              // Callsubr runs a subroutine inline on the same context and counts the depth; if the
              // subroutine ended the glyph, the true result unwinds this level too, otherwise the
              // depth is restored and decoding continues after the call.
              case Type1Token.Callsubr:
              {
                Type1CharString[] subrs = context.Font.Subrs;
                if (subrs == null)
                  ErrorThrower.ThrowError03();
                int index = charStringStack.PopFirstInt();
                if (index < 0 || index >= subrs.Length)
                  ErrorThrower.ThrowError19();
                context.SubrDepth++;
                if (subrs[index].ExecuteSubroutine(context))
                  return true;
                context.SubrDepth--;
              }
                break;
              // Pop moves one number back from the PostScript operand stack; a value of another
              // type is popped and dropped.
              case Type1Token.Pop:
              {
                PsObjectValue value = postScriptDecoder.OperandStackProperty.Pop();
                if (value.ObjectType == PsObjectType.Real)
                  charStringStack.AddLast(new FloatNode(value.GetReal()));
                else if (value.ObjectType == PsObjectType.Integer)
                  charStringStack.AddLast(new IntNode(value.GetInt()));
              }
                break;
              // Return ends only the current subroutine; the caller resumes after its callsubr.
              case Type1Token.Return:
                return false;
              // Setcurrentpoint drops trailing moves and marks a pending move, so the next line or
              // curve first joins the last drawn point to the context's current point when they
              // differ. Its two operands and the PostScript stack are discarded.
              case Type1Token.SetCurrentPointOp:
                context.TrimMoves();
                postScriptDecoder.OperandStackProperty.Clear();
                charStringStack.Clear();
                break;
              default:
                break;
            }
          }
        }

        // Running out of bytes without endchar counts as an ordinary end, as for a subroutine
        // without return.
        return false;
      }

      /// <summary>
      /// Operator table for single bytes 0 to 31, indexed by byte value; null slots are ignored,
      /// and slot 12 is never read because byte 12 is handled as an escape first. ArgCount is the
      /// minimum number of operands required.
      /// </summary>
      private static readonly CharOperator[] _commandType1 = new CharOperator[]
      {
        null,
        new CharOperator { Operator = Type1Token.Hstem, ArgCount = 2 },
        null,
        new CharOperator { Operator = Type1Token.Vstem, ArgCount = 2 },
        new CharOperator { Operator = Type1Token.Vmoveto, ArgCount = 1 },
        new CharOperator { Operator = Type1Token.Rlineto, ArgCount = 2 },
        new CharOperator { Operator = Type1Token.Hlineto, ArgCount = 1 },
        new CharOperator { Operator = Type1Token.Vlineto, ArgCount = 1 },
        new CharOperator { Operator = Type1Token.Rrcurveto, ArgCount = 6 },
        new CharOperator { Operator = Type1Token.Closepath, ArgCount = 0 },
        new CharOperator { Operator = Type1Token.Callsubr, ArgCount = 1 },
        new CharOperator { Operator = Type1Token.Return, ArgCount = 0 },
        null,
        new CharOperator { Operator = Type1Token.Hsbw, ArgCount = 2 },
        new CharOperator { Operator = Type1Token.Endchar, ArgCount = 0 },
        null,
        null,
        null,
        null,
        null,
        null,
        new CharOperator { Operator = Type1Token.Rmoveto, ArgCount = 2 },
        new CharOperator { Operator = Type1Token.Hmoveto, ArgCount = 1 },
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        new CharOperator { Operator = Type1Token.Vhcurveto, ArgCount = 4 },
        new CharOperator { Operator = Type1Token.Hvcurveto, ArgCount = 4 },
      };

      /// <summary>
      /// Operators that follow the escape byte 12, indexed by the second byte 0 to 33; null entries
      /// are skipped by the decoder.
      /// </summary>
      private static readonly CharOperator[] _escapeCommand = new CharOperator[]
      {
        new CharOperator { Operator = Type1Token.DotSection, ArgCount = 0 },
        new CharOperator { Operator = Type1Token.VStem3, ArgCount = 6 },
        new CharOperator { Operator = Type1Token.HStem3, ArgCount = 6 },
        null,
        null,
        null,
        new CharOperator { Operator = Type1Token.Seac, ArgCount = 5 },
        new CharOperator { Operator = Type1Token.Sbw, ArgCount = 4 },
        null,
        null,
        null,
        null,
        new CharOperator { Operator = Type1Token.Div, ArgCount = 2 },
        null,
        null,
        null,
        new CharOperator { Operator = Type1Token.CallOtherSubr, ArgCount = 2 },
        new CharOperator { Operator = Type1Token.Pop, ArgCount = 0 },
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        new CharOperator { Operator = Type1Token.SetCurrentPointOp, ArgCount = 2 },
      };

      /// <summary>
      /// Pairs a token with the minimum operand count checked before dispatch.
      /// </summary>
      internal class CharOperator
      {
        public Type1Token Operator;
        public int ArgCount;
      }

      /// <summary>
      /// Per-glyph interpreter state: the operand list, current point and recorded segments, plus
      /// flags that let setcurrentpoint become a joining line. It also implements the PostScript
      /// context's path-renderer interface through the overloads that take explicit points.
      /// </summary>
      private class GlyphInterpreter : PostScriptContext.IPathRenderer
      {
        public Type1Font Font;
        public PostScriptContext Document;
        public NodeList Operands;
        public List<FloatPair> Segments;
        public float CurrentX;
        public float CurrentY;
        /// <summary>
        /// End point of the last line or curve, which FlushPendingMove uses to decide whether a
        /// joining line is needed.
        /// </summary>
        public float LastX;
        public float LastY;
        /// <summary>
        /// Callsubr nesting depth, raised before each subroutine run and checked against
        /// Type1CsMaxCallStack.
        /// </summary>
        public int SubrDepth;
        /// <summary>
        /// Set by TrimMoves; the next line or curve calls FlushPendingMove first.
        /// </summary>
        public bool PendingMove;
        /// <summary>
        /// True once a line or curve has been recorded since the last ResetPending; TrimMoves does
        /// nothing while it is false.
        /// </summary>
        public bool HasLast;

        public GlyphInterpreter(Type1Font font, PostScriptContext document)
        {
          Font = font;
          Document = document;
          // Operand list shared by the glyph and every subroutine and seac part it runs.
          Operands = new NodeList(24);
          Segments = new List<FloatPair>();
        }

        /// <summary>
        /// Used by hsbw and sbw; mirroring the point into the PostScript context keeps the position
        /// FlushPendingMove reads in step with CurrentX and CurrentY.
        /// </summary>
        public void SetCurrentPoint(float x, float y)
        {
          CurrentX = x;
          CurrentY = y;
          Document.CurrentPointProperty = new Vector2(CurrentX, CurrentY);
        }

        /// <summary>
        /// A move right after another move is merged: the code assigns the new point to that last
        /// move instead of appending another, so only the final position of consecutive moves is
        /// kept. Any pending move is cleared because this explicit move supersedes it.
        /// </summary>
        public void MoveToCurrent()
        {
          int last = Segments.Count - 1;
          if (last >= 0 && Segments[last] is Offset2 move)
          {
            move.First = CurrentX;
            move.Second = CurrentY;
          }
          else
          {
            Segments.Add(new Offset2(CurrentX, CurrentY));
          }
          Document.CurrentPointProperty = new Vector2(CurrentX, CurrentY);
          PendingMove = false;
        }

        /// <summary>
        /// Explicit-point variant for the renderer interface; it sets the current point and merges
        /// moves like MoveToCurrent but does not update the PostScript context's current point.
        /// </summary>
        public void MoveTo(float x, float y)
        {
          CurrentX = x;
          CurrentY = y;
          int last = Segments.Count - 1;
          if (last >= 0 && Segments[last] is Offset2 move)
          {
            move.First = x;
            move.Second = y;
          }
          else
          {
            Segments.Add(new Offset2(x, y));
          }
          PendingMove = false;
        }

        /// <summary>
        /// Emits the joining line first when a setcurrentpoint is pending, then the line to the
        /// current point, and records that point as the last drawn one.
        /// </summary>
        public void LineToCurrent()
        {
          if (PendingMove)
            FlushPendingMove();
          Segments.Add(new Extent(CurrentX, CurrentY));
          Document.CurrentPointProperty = new Vector2(CurrentX, CurrentY);
          RememberLast();
        }

        /// <summary>
        /// Explicit-point line for the renderer interface, with the same pending handling but
        /// without writing the PostScript current point.
        /// </summary>
        public void LineTo(float x, float y)
        {
          CurrentX = x;
          CurrentY = y;
          if (PendingMove)
            FlushPendingMove();
          Segments.Add(new Extent(x, y));
          RememberLast();
        }

        /// <summary>
        /// Records a cubic curve with two control points ending at the current point, which the
        /// caller sets beforehand.
        /// </summary>
        public void CurveToCurrent(float x1, float y1, float x2, float y2)
        {
          if (PendingMove)
            FlushPendingMove();
          Segments.Add(new FloatRect(x1, y1, x2, y2, CurrentX, CurrentY));
          Document.CurrentPointProperty = new Vector2(CurrentX, CurrentY);
          RememberLast();
        }

        /// <summary>
        /// Renderer-interface curve: stores the end point as the current point, flushes any pending
        /// move, then records the curve.
        /// </summary>
        public void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
        {
          CurrentX = x3;
          CurrentY = y3;
          if (PendingMove)
            FlushPendingMove();
          Segments.Add(new FloatRect(x1, y1, x2, y2, x3, y3));
          RememberLast();
        }

        /// <summary>
        /// Called by closepath and before a seac accent; it forgets both the pending move and the
        /// last drawn point.
        /// </summary>
        public void ResetPending()
        {
          PendingMove = false;
          HasLast = false;
        }

        /// <summary>
        /// Acts only after something has been drawn: removes the run of moves at the end of the
        /// list and sets PendingMove. Example: line, move, move becomes just the line.
        /// </summary>
        public void TrimMoves()
        {
          if (HasLast)
          {
            for (int i = Segments.Count - 1; i >= 0 && Segments[i] is Offset2; i--)
              Segments.RemoveAt(i);
            PendingMove = true;
          }
        }

        /// <summary>
        /// Adds a line from the last drawn point to the PostScript current point unless they nearly
        /// coincide, which needs a squared distance of at least 0.5. From (100,0), a point at
        /// (100,0.5) gives 0.25 and adds nothing, while (101,0) gives 1 and adds a line.
        /// </summary>
        private void FlushPendingMove()
        {
          Vector2 point = Document.CurrentPointProperty.Value;
          float dx = point.X - LastX;
          float dy = point.Y - LastY;
          if (dx * dx + dy * dy >= 0.5f)
            Segments.Add(new Extent(point.X, point.Y));
          PendingMove = false;
        }

        /// <summary>
        /// Records the end of a drawn segment for FlushPendingMove and enables TrimMoves.
        /// </summary>
        private void RememberLast()
        {
          LastX = CurrentX;
          LastY = CurrentY;
          HasLast = true;
        }
      }

      /// <summary>
      /// Token values only name operators and differ from the charstring byte codes, which the two
      /// tables map onto them; Hstem is 0 here but byte 1 in the stream.
      /// </summary>
      internal enum Type1Token
      {
        Hstem = 0,
        Vstem = 1,
        Vmoveto = 2,
        Rlineto = 3,
        Hlineto = 4,
        Vlineto = 5,
        Rrcurveto = 6,
        Closepath = 7,
        Callsubr = 8,
        Return = 9,
        Hsbw = 10,
        Endchar = 11,
        Rmoveto = 12,
        Hmoveto = 13,
        Vhcurveto = 14,
        Hvcurveto = 15,
        DotSection = 16,
        VStem3 = 17,
        HStem3 = 18,
        Seac = 19,
        Sbw = 20,
        Div = 21,
        CallOtherSubr = 22,
        Pop = 23,
        SetCurrentPointOp = 24,
      }
    }

    /// <summary>
    /// The same array as CharStrings and n; the decoder uses this name for seac lookups.
    /// </summary>
    internal Type1CharString[] Glyphs => _glyphs;

    internal Dictionary<string, ushort> GlyphIndexByName => _charStrings;

    /// <summary>
    /// Null when Private has no Subrs; callsubr then throws.
    /// </summary>
    internal Type1CharString[] Subrs => _subroutines;

    /// <summary>
    /// Reads the font dictionary in a fixed order: FontMatrix, FontInfo, Encoding, then Private
    /// with lenIV, Subrs and OtherSubrs, and last CharStrings. Private must be read before
    /// CharStrings because glyph decryption needs lenIV and glyph building calls Subrs and
    /// OtherSubrs. Missing optional keys keep their defaults.
    /// </summary>
    private void ParseDictionary(PostScriptContext decoder, PsObjectValue dictionary)
    {
      Dictionary<PsObject, PsObjectValue> map = ((DictionaryObject)dictionary.Value).Entries;
      // Only element 3 of the matrix, its y scale, is read, and only when it is a real; an integer
      // value or a missing key keeps 0.001.
      if (map.TryGetValue(decoder.FindName("FontMatrix"), out PsObjectValue value))
      {
        PsObjectValue xx = null;
        if (value.Value is ArrayObject arrayValue)
          xx = arrayValue.Elements[3];
        else if (value.Value is ProcedureObject arrayValue2)
          xx = arrayValue2.Elements[3];
        if (xx != null && xx.Value is RealObject real)
        {
          // The stored scale is made positive and the inverse takes the opposite sign of the
          // matrix value: 0.001 gives 0.001 and -0.001, while -0.001 gives 0.001 and 0.001.
          _glyphSpaceScale = real.Value;
          _glyphSpaceInvScale = -_glyphSpaceScale;
          if (_glyphSpaceScale < 0)
            _glyphSpaceScale = _glyphSpaceInvScale;
        }
      }

      // FontInfo must be a dictionary when present, or the cast throws; missing underline keys
      // leave NaN.
      if (map.TryGetValue(decoder.FindName("FontInfo"), out PsObjectValue fontInfo))
      {
        Dictionary<PsObject, PsObjectValue> fontInfoDict = ((DictionaryObject)fontInfo.Value).Entries;
        if (fontInfoDict.TryGetValue(decoder.FindName("UnderlinePosition"), out PsObjectValue ulp))
          _underlinePosition = ulp.GetNumber();
        if (fontInfoDict.TryGetValue(decoder.FindName("UnderlineThickness"), out PsObjectValue ult))
          _underlineThickness = ult.GetNumber();
      }

      // f, len and start are reused for each array read below; Type and Offset serve as the length
      // and first index of the array's window into Elements.
      PsObjectValue[] f = null;

      int len = 0;
      int start = 0;
      // Every element in the Encoding window must hold a name, or the cast throws; the window
      // length sets the number of codes.
      if (map.TryGetValue(decoder.FindName("Encoding"), out PsObjectValue enc))
      {
        if (enc.Value is ArrayObject arrayValue)
        {
          f = arrayValue.Elements;
          len = arrayValue.Type;
          start = arrayValue.Offset;
        }
        else if (enc.Value is ProcedureObject arrayValue2)
        {
          f = arrayValue2.Elements;
          len = arrayValue2.Type;
          start = arrayValue2.Offset;
        }
        else
        {
          ErrorThrower.ThrowError12();
        }
        _encoding = new string[len];
        for (int i = 0; i < len; i++)
          _encoding[i] = ((NameObject)f[start + i].Value).ToString();
      }

      // Lead-in length passed to DecryptSegment unless Private sets lenIV; it applies to both
      // Subrs and CharStrings.
      int lenIV = 4;

      if (map.TryGetValue(decoder.FindName("Private"), out PsObjectValue priv))
      {
        Dictionary<PsObject, PsObjectValue> privateDict = ((DictionaryObject)priv.Value).Entries;
        if (privateDict.TryGetValue(decoder.FindName("lenIV"), out PsObjectValue lenIVObject))
          lenIV = lenIVObject.GetInt();
        if (privateDict.TryGetValue(decoder.FindName("Subrs"), out PsObjectValue subrs))
        {
          if (subrs.Value is ArrayObject arrayValue)
          {
            f = arrayValue.Elements;
            len = arrayValue.Type;
            start = arrayValue.Offset;
          }
          else if (subrs.Value is ProcedureObject arrayValue2)
          {
            f = arrayValue2.Elements;
            len = arrayValue2.Type;
            start = arrayValue2.Offset;
          }
          else
          {
            ErrorThrower.ThrowError12();
          }
          // Subroutines are decrypted now but not interpreted; they run only when a glyph calls
          // them. Each element must be a string.
          _subroutines = new Type1CharString[len];
          for (int i = 0; i < len; i++)
          {
            var name = (StringObject)f[start + i].Value;
            _subroutines[i] = new Type1CharString(PsScanner.DecryptSegment(name, lenIV));
          }
        }
        if(privateDict.TryGetValue(decoder.FindName("OtherSubrs"), out PsObjectValue otherSubrs))
        {
          if (otherSubrs.Value is ArrayObject arrayValue)
          {
            f = arrayValue.Elements;
            len = arrayValue.Type;
            start = arrayValue.Offset;
          }
          else if (otherSubrs.Value is ProcedureObject arrayValue2)
          {
            f = arrayValue2.Elements;
            len = arrayValue2.Type;
            start = arrayValue2.Offset;
          }
          else
          {
            ErrorThrower.ThrowError12();
          }
          // Slots whose element is not a procedure stay null. Each procedure is pushed, the bind
          // operator runs on it, and the value left on top of the operand stack is stored.
          _otherSubrs = new PsObjectValue[len];
          var executionStack = decoder.OperandStackProperty;
          for (int i = 0; i < len; i++)
          {
            PsObjectValue element = f[start + i];
            if (element.ObjectType != PsObjectType.Procedure)
              continue;
            executionStack.Push(element);
            BindOperator.BindOperatorInstance.Execute(decoder);
            _otherSubrs[i] = executionStack.Pop();
          }
        }
      }

      if (map.TryGetValue(decoder.FindName("CharStrings"), out PsObjectValue cs))
      {
        Dictionary<PsObject, PsObjectValue> charStringsDict = ((DictionaryObject)cs.Value).Entries;
        // Glyph ids follow the enumeration order of the CharStrings dictionary; the name map and
        // the glyph list are filled together, so id n in one is index n in the other. Add throws
        // if two keys give the same name string.
        _charStrings = new Dictionary<string, ushort>(charStringsDict.Count);
        var list = new List<Type1CharString>();
        foreach (KeyValuePair<PsObject, PsObjectValue> pair in charStringsDict)
        {
          var name = (NameObject)pair.Key;
          var str = (StringObject)pair.Value.Value;
          _charStrings.Add(name.ToString(), (ushort)list.Count);
          list.Add(new Type1CharString(PsScanner.DecryptSegment(str, lenIV)));
        }
        // _glyphs is assigned before any glyph is built because seac inside BuildPath looks up
        // other glyphs through Glyphs.
        _glyphs = list.ToArray();

        var glyphs = _glyphs;
        var interpCtx = decoder.OperandStackProperty;
        // The font dictionary is pushed and begin makes it current for the whole of glyph
        // building; end pops it after the last glyph.
        interpCtx.Push(dictionary);
        BeginOperator.Instance.Execute(decoder);
        for (int i = 0; i < glyphs.Length; i++)
        {
          glyphs[i].BuildPath(this, decoder);
          // Clears the PostScript operand stack between glyphs so values left by one glyph's
          // CallOtherSubr are not popped by the next.
          interpCtx.Clear();
        }
        EndOperator.EndOperatorInstance.Execute(decoder);
      }
    }

    /// <summary>
    /// Description: Underline position for this typeface. Glyph space units.
    /// </summary>
    internal float UnderlinePosition => _underlinePosition;

    /// <summary>
    /// Description: Suggested underline thickness for this typeface. Glyph space units.
    /// </summary>
    internal float UnderlineThickness => _underlineThickness;

    /// <summary>
    /// Scale of glyph space units. Usually 1/1000.
    /// </summary>
    internal float MatrixScale => _glyphSpaceScale;

    /// <summary>
    /// Y axis inverted scale of glyph space units. Usually -1/1000.
    /// </summary>
    internal float MatrixScaleNegative => _glyphSpaceInvScale;

    /// <summary>
    /// Null when Private has no OtherSubrs; callothersubr then throws.
    /// </summary>
    internal PsObjectValue[] OtherSubrs => _otherSubrs;

    /// <summary>
    /// Backing field for the second cache, independent of _glyphCache.
    /// </summary>
    private object utag;

    internal object Cache => utag;

    /// <summary>
    /// Returns the cache, making it under a lock on this font: the check and the factory call both
    /// run inside the lock, so concurrent first callers run the factory once and share its result.
    /// A null result is not kept, so the next call runs the factory again.
    /// </summary>
    internal object GetOrCreateCache(System.Func<object> obj)
    {
      object newTag = null;
      lock (this) // For a thread-safe cache.
      {
        newTag = utag;
        if (newTag == null)
        {
          utag = newTag = obj();
        }
      }
      return newTag;
    }
  }
}
