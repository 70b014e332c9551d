namespace C1.Util
{
    using System;
    using System.IO;
    using System.Text;

    internal partial class FontSubSet
    {
        /// <summary> 
        /// Binary reader using big endian byte order.
        /// </summary>
        public partial class BigEndianBinaryReader : BinaryReader
        {
            internal Encoding Encoding
            {
                get { return a; }
                set { a = value; }
            }
                
            /// <summary>
            /// Base disposal runs only while b is false. When b is true, BinaryReader.Dispose is
            /// never reached, so the underlying stream stays open after this reader is disposed.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (!b)
                    base.Dispose(disposing);
            }

            public override short ReadInt16()
            {
                // C# evaluates operands left to right, so the first byte read always becomes the
                // high byte. For bytes 0x12 0x34 the result is 0x1234 (4660). The sum is computed
                // as int and then truncated, so 0xFF 0xFE gives -2.
                return (short) ((ReadByte() << 8) + ReadByte());
            }

            public override int ReadInt32()
            {
                // Each byte is promoted to int before shifting. A first byte of 0x80 or more lands
                // in the sign bit and gives a negative result, as two's complement requires. For
                // 0xFF 0xFF 0xFF 0xFE the result is -2. Running out of stream makes ReadByte throw
                // EndOfStreamException partway through the value.
                return (ReadByte() << 24) + (ReadByte() << 16) + (ReadByte() << 8) + ReadByte();
            }

            public override long ReadInt64()
            {
                // The high word is read first and shifted into the upper 32 bits. The low word is
                // unsigned, so it widens to long without sign extension and cannot disturb the
                // high half. For 00 00 00 01 00 00 00 02 the result is 0x100000002.
                return ((long) ReadUInt32() << 32) + (ReadUInt32() & 0xFFFFFFFF);
            }

            public override UInt16 ReadUInt16()
            {
                // The arithmetic happens in int and is then narrowed, so 0xFF 0xFE gives 65534
                // rather than a negative value.
                return (UInt16) ((ReadByte() << 8) + ReadByte());
            }

            public override UInt32 ReadUInt32()
            {
                // Each byte is cast to UInt32 before shifting, so a first byte of 0x80 or more
                // never goes through a signed int. 0x80 0x00 0x00 0x00 gives 2147483648.
                return ((UInt32) ReadByte() << 24) + ((UInt32) ReadByte() << 16) + ((UInt32) ReadByte() << 8) + ReadByte();
            }

            public override UInt64 ReadUInt64()
            {
                // Two big-endian 32-bit reads, high word first. Bytes FF FF FF FF 00 00 00 01 give
                // 0xFFFFFFFF00000001.
                return ((UInt64) ReadUInt32() << 32) + (ReadUInt32() & 0xFFFFFFFF);
            }

            public override char ReadChar()
            {
                // The char is read as one big-endian UTF-16 code unit of exactly two bytes. The
                // Encoding property plays no part here, and surrogate pairs come back as two
                // separate chars.
                return (char) ((ReadByte() << 8) + ReadByte());
            }

            public override char[] ReadChars(int count)
            {
                // This consumes exactly 2 * count bytes. A negative count throws when the array is
                // allocated. A count of zero returns an empty array without reading anything.
                char[] chars = new char[count];
                // Chars are read one at a time, so a stream that ends early throws before the
                // array is returned instead of returning a shorter array.
                for (int i = 0; i < count; i++) chars[i] = ReadChar();
                return chars;
            }

            /// <summary>
            /// The four bytes are assembled big-endian into an int, and its bits are then
            /// reinterpreted as a float with no numeric conversion. For example, 3F 80 00 00 gives
            /// 1.0f.
            /// </summary>
            public override Single ReadSingle()
            {
                // IEEE 754 floating point: big endian encoding not supported by CLR.
                return BitConverter.Int32BitsToSingle(ReadInt32());
            }

            /// <summary>
            /// Same approach with eight bytes: 3F F0 00 00 00 00 00 00 gives 1.0.
            /// </summary>
            public override Double ReadDouble()
            {
                // IEEE 754 floating point: big endian encoding not supported by CLR.
                return BitConverter.Int64BitsToDouble(ReadInt64());
            }
        }

        /// <summary>
        /// Implementation to allow writing using big endian byte order
        /// </summary>
        public class BigEndianBinaryWriter : BinaryWriter
        {
            /// <summary>
            /// Encoding.Default is UTF-8 on .NET 8. This field only holds a copy of the encoding
            /// and changing it does not alter what the base writer was constructed with.
            /// </summary>
            Encoding _encoding = Encoding.Default;

            /// <inheritdoc />
            public BigEndianBinaryWriter(Stream stream) : base(stream) { }

            /// <inheritdoc />
            public BigEndianBinaryWriter(Stream stream, Encoding encoding) : base(stream, encoding)
            {
                // The constructor keeps the encoding passed to the base writer so the Encoding
                // property reports it.
                _encoding = encoding;
            }

            /// <summary>
            /// The setter assigns only the local field. The base BinaryWriter keeps the encoding it
            /// was constructed with.
            /// </summary>
            internal Encoding Encoding
            {
                get { return _encoding; }
                set { _encoding = value; }
            }

            /// <inheritdoc />
            public override void Write(short value)
            {
                // The high byte is written first. For example, 0x1234 produces 12 34, and -2
                // produces FF FE, because the arithmetic shift keeps the sign and the byte cast
                // keeps only the low 8 bits.
                Write((byte) (value >> 8));
                Write((byte) (value & 0xFF));
            }

            /// <inheritdoc />
            public override void Write(int value)
            {
                // The value is split into two 16-bit halves, high half first, each written
                // big-endian by Write(short). For example, 0x01020304 produces 01 02 03 04. The
                // cast of the low half may go negative, which is harmless because only its bit
                // pattern is written.
                Write((short) (value >> 16));
                Write((short) (value & 0xFFFF));
            }

            /// <inheritdoc />
            public override void Write(long value)
            {
                // Same split at 32 bits: the high int goes first, then the low int, giving eight
                // bytes in big-endian order.
                Write((int) (value >> 32));
                Write((int) (value & 0xFFFFFFFF));
            }

            /// <inheritdoc />
            public override void Write(string value)
            {
                // The chars go through the base Write(char[]), so they are encoded with the
                // writer's encoding and no length prefix is written, unlike
                // BinaryWriter.Write(string). A reader must know the byte count by other means. A
                // null value throws on ToCharArray. An empty string writes nothing.
                Write(value.ToCharArray());
            }
        }

        /// <summary>
        /// Flag bits encoded with the code points.
        /// </summary>
        [Flags]
        public enum CodePointFlags : ushort
        {
            /// <summary>
            /// No bit is set.
            /// </summary>
            None = 0,

            /// <summary>
            /// If this is set then it is OK to break font glyph runs at this code point or
            /// drop it during a line break.
            /// </summary>
            GraphemeStart = 0x0001,

            /// <summary>
            /// "X Indicates that the character is the first character of a word".
            /// </summary>
            WordStart = 0x0002,

            // The following sideways bits define directions of both the input character
            // and resulting glyph(s). Used for vertical text (Chinese).
            //
            /// <summary>
            /// "S1 Indicates that the character rotates clockwise in vertical text".
            /// </summary>
            Sideways = 0x0004,

            /// <summary>
            /// "U1 Indicates that the resulting glyph is upright in vertical text
            /// if the character has been transformed (via the vrt2 feature)."
            /// </summary>
            UprightIfTransformed = 0x0008,

            /// <summary>
            /// "Indicates that the resulting glyph rotates clockwise in vertical text
            /// if the character has not been transformed (via the vrt2 feature)."
            /// The value of this mask is 0x000C.
            /// </summary>
            SidewaysIfNotTransformed = 0x000C,

            // The following bits define how white space is handled or how a glyph 
            // could act as "white space".
            
            /// <summary>
            /// "W Indicates a visible or invisible white space glyph
            /// where appropriate in tabular text."
            /// </summary>
            Whitespace = 0x0010,

            /// <summary>
            /// "Ta tab character in tabular text. The relative offset indicates
            /// a horizontal advance of (offset * element tab size)
            /// where the element tab size is tab size multiplied by the text size
            /// set on the displaying canvas;
            /// if negative, move left rather than right (for right to left text)."
            /// </summary>
            Tabulation = 0x0020,

            /// <summary>
            /// A sloppy definition of white space : this flag is set if the bit 0x0010
            /// or 0x0020 is set. The value of this mask equals 0x0030. 
            /// </summary>
            TabOrWhitespace = 0x0010 | 0x0020,

            /// <summary>
            /// "Indicates an object."
            /// </summary>
            InlineObject = 0x0040,

            /// <summary>
            /// "This character indicates a potential line break location. Used for East Asian breaking."
            /// </summary>
            SoftHyphen = 0x0080,

            /// <summary>
            /// Bits 0x0100 and 0x0200 indicate breaking rules. This named constant 
            /// translates to no bits being set.
            /// </summary>
            MayNotBreak = 0x0000,

            /// <summary>
            /// Combine with <see cref="BreakAfterMask"/>
            /// </summary>
            CanBreak = 0x0100,

            /// <summary>
            /// Combine with <see cref="BreakAfterMask"/>
            /// </summary>
            MustBreak = 0x0200,

            /// <summary>
            /// This mask equals 0x0300.
            /// </summary>
            BreakAfterMask = MayNotBreak | CanBreak | MustBreak,

            // The following width definition is mainly used for Chinese versus Latin, i.e.
            // the following assumes normal kerning within both Chinese and Latin "areas".
            
            /// <summary>
            /// "A Indicates an ambiguous code point, 
            /// but is treated like a Latin character in Asian locales."
            /// </summary>
            AmbiguousWidth = 0x0000,

            /// <summary>
            /// "N Indicates the resulting glyph is narrow. A custom layout would set negative kerning
            /// to compensate for the surrounding width before and after the character, if it needs
            /// to be treated the same for vertical text as Chinese."
            /// A Latin character after a Chinese punctuation mark is narrower because of this loose
            /// area (the extra space has a Chinese size). This bit is used to produce the correct 
            /// amount of kerning.
            /// </summary>
            Narrow = 0x4000,

            /// <summary>
            /// "W Indicates the resulting glyph is wide.
            /// This would be used for kana and CJK characters and
            /// any other code points that will not overlap because of kerning."
            /// </summary>
            Wide = 0x8000,

            /// <summary>
            /// "F Indicates the resulting glyph is fixed width."
            /// </summary>
            NeutralWidth = Narrow | Wide,

            /// <summary>
            /// This mask equals 0xC000.
            /// </summary>
            WidthMask = Narrow | Wide
        }

        /// <summary>
        /// OpenType feature tag defined with <see href="http://www.microsoft.com/typography/otspec/featuretags.htm"/>.
        /// </summary>
        public enum FeatureTag
        {
            /// <summary>
            /// The <see cref="FeatureTag"/> code word wasn't found in the catalog.
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// Access all alternates
            /// </summary>
            aalt,
            
            /// <summary>
            /// Above-base forms
            /// </summary>
            abvf,
            
            /// <summary>
            /// Above-base mark positioning
            /// </summary>
            abvm,
            
            /// <summary>
            /// Above-base substitutions
            /// </summary>
            abvs,
            
            /// <summary>
            /// Alternative fractions
            /// </summary>
            afrc,
            
            /// <summary>
            /// Akhands
            /// </summary>
            akhn,

            /// <summary>
            /// Below-base forms
            /// </summary>
            blwf,
            
            /// <summary>
            /// Below-base mark positioning
            /// </summary>
            blwm,
            
            /// <summary>
            /// Below-base substitutions
            /// </summary>
            blws,
            
            /// <summary>
            /// Contextual Alternates.
            /// </summary>
            calt,

            /// <summary>
            /// Case-Sensitive Forms.
            /// </summary>
            @case,

            /// <summary>
            /// Glyph Composition / Decomposition.
            /// </summary>
            ccmp,
            
            /// <summary>
            /// Conjunct Form After Ro
            /// </summary>
            cfar,
            
            /// <summary>
            /// Conjunct Forms
            /// </summary>
            cjct,
            
            /// <summary>
            /// Contextual ligatures.
            /// </summary>
            clig,
            
            /// <summary>
            /// Centered CJK Punctuation.
            /// </summary>
            cpct,
            
            /// <summary>
            /// Capital Spacing.
            /// </summary>
            cpsp,
            
            /// <summary>
            /// Contextual Swash.
            /// </summary>
            cswh,
            
            /// <summary>
            /// Cursive positioning.
            /// </summary>
            curs,

            /// <summary>
            /// Character Variant 1.
            /// </summary>
            cv01,

            /// <summary>
            /// Character Variant 2.
            /// </summary>
            cv02,

            /// <summary>
            /// Character Variant 3.
            /// </summary>
            cv03,

            /// <summary>
            /// Character Variant 4.
            /// </summary>
            cv04,

            /// <summary>
            /// Character Variant 5.
            /// </summary>
            cv05,

            /// <summary>
            /// Character Variant 6.
            /// </summary>
            cv06,

            /// <summary>
            /// Character Variant 7.
            /// </summary>
            cv07,

            /// <summary>
            /// Character Variant 8.
            /// </summary>
            cv08,

            /// <summary>
            /// Character Variant 9.
            /// </summary>
            cv09,

            /// <summary>
            /// Character Variant 10.
            /// </summary>
            cv10,

            /// <summary>
            /// Character Variant 11.
            /// </summary>
            cv11,

            /// <summary>
            /// Character Variant 12.
            /// </summary>
            cv12,

            /// <summary>
            /// Character Variant 13.
            /// </summary>
            cv13,

            /// <summary>
            /// Character Variant 14.
            /// </summary>
            cv14,

            /// <summary>
            /// Character Variant 15.
            /// </summary>
            cv15,

            /// <summary>
            /// Character Variant 16.
            /// </summary>
            cv16,

            /// <summary>
            /// Character Variant 17.
            /// </summary>
            cv17,

            /// <summary>
            /// Character Variant 18.
            /// </summary>
            cv18,

            /// <summary>
            /// Character Variant 19.
            /// </summary>
            cv19,

            /// <summary>
            /// Character Variant 20.
            /// </summary>
            cv20,

            /// <summary>
            /// Character Variant 21.
            /// </summary>
            cv21,

            /// <summary>
            /// Character Variant 22.
            /// </summary>
            cv22,

            /// <summary>
            /// Character Variant 23.
            /// </summary>
            cv23,

            /// <summary>
            /// Character Variant 24.
            /// </summary>
            cv24,

            /// <summary>
            /// Character Variant 25.
            /// </summary>
            cv25,

            /// <summary>
            /// Character Variant 26.
            /// </summary>
            cv26,

            /// <summary>
            /// Character Variant 27.
            /// </summary>
            cv27,

            /// <summary>
            /// Character Variant 28.
            /// </summary>
            cv28,

            /// <summary>
            /// Character Variant 29.
            /// </summary>
            cv29,

            /// <summary>
            /// Character Variant 30.
            /// </summary>
            cv30,

            /// <summary>
            /// Character Variant 31.
            /// </summary>
            cv31,

            /// <summary>
            /// Character Variant 32.
            /// </summary>
            cv32,

            /// <summary>
            /// Character Variant 33.
            /// </summary>
            cv33,

            /// <summary>
            /// Character Variant 34.
            /// </summary>
            cv34,

            /// <summary>
            /// Character Variant 35.
            /// </summary>
            cv35,

            /// <summary>
            /// Character Variant 36.
            /// </summary>
            cv36,

            /// <summary>
            /// Character Variant 37.
            /// </summary>
            cv37,

            /// <summary>
            /// Character Variant 38.
            /// </summary>
            cv38,

            /// <summary>
            /// Character Variant 39.
            /// </summary>
            cv39,

            /// <summary>
            /// Character Variant 40.
            /// </summary>
            cv40,

            /// <summary>
            /// Character Variant 41.
            /// </summary>
            cv41,

            /// <summary>
            /// Character Variant 42.
            /// </summary>
            cv42,

            /// <summary>
            /// Character Variant 43.
            /// </summary>
            cv43,

            /// <summary>
            /// Character Variant 44.
            /// </summary>
            cv44,

            /// <summary>
            /// Character Variant 45.
            /// </summary>
            cv45,

            /// <summary>
            /// Character Variant 46.
            /// </summary>
            cv46,

            /// <summary>
            /// Character Variant 47.
            /// </summary>
            cv47,

            /// <summary>
            /// Character Variant 48.
            /// </summary>
            cv48,

            /// <summary>
            /// Character Variant 49.
            /// </summary>
            cv49,

            /// <summary>
            /// Character Variant 50.
            /// </summary>
            cv50,

            /// <summary>
            /// Character Variant 51.
            /// </summary>
            cv51,

            /// <summary>
            /// Character Variant 52.
            /// </summary>
            cv52,

            /// <summary>
            /// Character Variant 53.
            /// </summary>
            cv53,

            /// <summary>
            /// Character Variant 54.
            /// </summary>
            cv54,

            /// <summary>
            /// Character Variant 55.
            /// </summary>
            cv55,

            /// <summary>
            /// Character Variant 56.
            /// </summary>
            cv56,

            /// <summary>
            /// Character Variant 57.
            /// </summary>
            cv57,

            /// <summary>
            /// Character Variant 58.
            /// </summary>
            cv58,

            /// <summary>
            /// Character Variant 59.
            /// </summary>
            cv59,

            /// <summary>
            /// Character Variant 60.
            /// </summary>
            cv60,

            /// <summary>
            /// Character Variant 61.
            /// </summary>
            cv61,

            /// <summary>
            /// Character Variant 62.
            /// </summary>
            cv62,

            /// <summary>
            /// Character Variant 63.
            /// </summary>
            cv63,

            /// <summary>
            /// Character Variant 64.
            /// </summary>
            cv64,

            /// <summary>
            /// Character Variant 65.
            /// </summary>
            cv65,

            /// <summary>
            /// Character Variant 66.
            /// </summary>
            cv66,

            /// <summary>
            /// Character Variant 67.
            /// </summary>
            cv67,

            /// <summary>
            /// Character Variant 68.
            /// </summary>
            cv68,

            /// <summary>
            /// Character Variant 69.
            /// </summary>
            cv69,

            /// <summary>
            /// Character Variant 70.
            /// </summary>
            cv70,

            /// <summary>
            /// Character Variant 71.
            /// </summary>
            cv71,

            /// <summary>
            /// Character Variant 72.
            /// </summary>
            cv72,

            /// <summary>
            /// Character Variant 73.
            /// </summary>
            cv73,

            /// <summary>
            /// Character Variant 74.
            /// </summary>
            cv74,

            /// <summary>
            /// Character Variant 75.
            /// </summary>
            cv75,

            /// <summary>
            /// Character Variant 76.
            /// </summary>
            cv76,

            /// <summary>
            /// Character Variant 77.
            /// </summary>
            cv77,

            /// <summary>
            /// Character Variant 78.
            /// </summary>
            cv78,

            /// <summary>
            /// Character Variant 79.
            /// </summary>
            cv79,

            /// <summary>
            /// Character Variant 80.
            /// </summary>
            cv80,

            /// <summary>
            /// Character Variant 81.
            /// </summary>
            cv81,

            /// <summary>
            /// Character Variant 82.
            /// </summary>
            cv82,

            /// <summary>
            /// Character Variant 83.
            /// </summary>
            cv83,

            /// <summary>
            /// Character Variant 84.
            /// </summary>
            cv84,

            /// <summary>
            /// Character Variant 85.
            /// </summary>
            cv85,

            /// <summary>
            /// Character Variant 86.
            /// </summary>
            cv86,

            /// <summary>
            /// Character Variant 87.
            /// </summary>
            cv87,

            /// <summary>
            /// Character Variant 88.
            /// </summary>
            cv88,

            /// <summary>
            /// Character Variant 89.
            /// </summary>
            cv89,

            /// <summary>
            /// Character Variant 90.
            /// </summary>
            cv90,

            /// <summary>
            /// Character Variant 91.
            /// </summary>
            cv91,

            /// <summary>
            /// Character Variant 92.
            /// </summary>
            cv92,

            /// <summary>
            /// Character Variant 93.
            /// </summary>
            cv93,

            /// <summary>
            /// Character Variant 94.
            /// </summary>
            cv94,

            /// <summary>
            /// Character Variant 95.
            /// </summary>
            cv95,

            /// <summary>
            /// Character Variant 96.
            /// </summary>
            cv96,

            /// <summary>
            /// Character Variant 97.
            /// </summary>
            cv97,

            /// <summary>
            /// Character Variant 98.
            /// </summary>
            cv98,

            /// <summary>
            /// Character Variant 99.
            /// </summary>
            cv99,
            
            /// <summary>
            /// Petite Capitals From Capitals
            /// </summary>
            c2pc,
            
            /// <summary>
            /// Small Capitals From Capitals
            /// </summary>
            c2sc,

            /// <summary>
            /// Distances.
            /// </summary>
            dist,

            /// <summary>
            /// Discretionary ligatures.
            /// </summary>
            dlig,
            
            /// <summary>
            /// Denominators
            /// </summary>
            dnom,
            
            /// <summary>
            /// Dotless forms.
            /// </summary>
            dtls,
           
            /// <summary>
            /// Expert Forms.
            /// </summary>
            expt,

            /// <summary>
            /// Final glyph on line alternates.
            /// </summary>
            falt,
            
            /// <summary>
            /// Terminal Forms #2
            /// </summary>
            fin2,
            
            /// <summary>
            /// Terminal Forms #3
            /// </summary>
            fin3,
            
            /// <summary>
            /// Terminal Forms
            /// </summary>
            fina,
            
            /// <summary>
            /// Flattened accent forms
            /// </summary>
            flac,
            
            /// <summary>
            /// Fractions
            /// </summary>
            frac,
            
            /// <summary>
            /// Full Widths
            /// </summary>
            fwid,

            /// <summary>
            /// Half Forms
            /// </summary>
            half,
            
            /// <summary>
            /// Halant Forms
            /// </summary>
            haln,
            
            /// <summary>
            /// Alternate Half Widths
            /// </summary>
            halt,
            
            /// <summary>
            /// Historical forms
            /// </summary>
            hist,
            
            /// <summary>
            /// Horizontal Kana Alternates
            /// </summary>
            hkna,
            
            /// <summary>
            /// Historical Ligatures
            /// </summary>
            hlig,
            
            /// <summary>
            /// Hangul
            /// </summary>
            hngl,
            
            /// <summary>
            /// Hojo Kanji Forms
            /// </summary>
            hojo,
            
            /// <summary>
            /// Half Widths
            /// </summary>
            hwid,
            
            /// <summary>
            /// Initial Forms
            /// </summary>
            init,
            
            /// <summary>
            /// Isolated forms
            /// </summary>
            isol,
            
            /// <summary>
            /// Italics.
            /// </summary>
            ital,
            
            /// <summary>
            /// Justification Alternates
            /// </summary>
            jalt,
            
            /// <summary>
            /// JIS78 Forms
            /// </summary>
            jp78,
            
            /// <summary>
            /// JIS83 Forms
            /// </summary>
            jp83,
            
            /// <summary>
            /// JIS90 Forms
            /// </summary>
            jp90,
            
            /// <summary>
            /// JIS2004 Forms
            /// </summary>
            jp04,
            
            /// <summary>
            /// Kerning
            /// </summary>
            kern,
            
            /// <summary>
            /// Left bounds
            /// </summary>
            lfbd,
            
            /// <summary>
            /// Standard Ligatures
            /// </summary>
            liga,
            
            /// <summary>
            /// Leading Jamo Forms
            /// </summary>
            ljmo,
            
            /// <summary>
            /// Lining figures
            /// </summary>
            lnum,
            
            /// <summary>
            /// Localized forms
            /// </summary>
            locl,
            
            /// <summary>
            /// Left-to-right glyph alternates
            /// </summary>
            ltra,
            
            /// <summary>
            /// Left-to-right mirrored forms
            /// </summary>
            ltrm,
            
            /// <summary>
            /// Mark positioning
            /// </summary>
            mark,

            /// <summary>
            /// Medial Forms #2
            /// </summary>
            med2,

            /// <summary>
            /// Medial Contextual Forms
            /// </summary>
            medi,
            
            /// <summary>
            /// Mathematical greek
            /// </summary>
            mgrk,
            
            /// <summary>
            /// Mark to mark positioning
            /// </summary>
            mkmk,

            /// <summary>
            /// Mark positioning via substitution
            /// </summary>
            mset,

            /// <summary>
            /// Alternate annotation forms
            /// </summary>
            nalt,

            /// <summary>
            /// NLC Kanji forms
            /// </summary>
            nlck,

            /// <summary>
            /// Nukta forms
            /// </summary>
            nukt,

            /// <summary>
            /// Numerator
            /// </summary>
            numr,

            /// <summary>
            /// Oldstyle figures
            /// </summary>
            onum,

            /// <summary>
            /// Optical bounds
            /// </summary>
            opbd,

            /// <summary>
            /// Ordinals
            /// </summary>
            ordn,

            /// <summary>
            /// Ornaments
            /// </summary>
            ornm,

            /// <summary>
            /// Proportional alternate widths
            /// </summary>
            palt,

            /// <summary>
            /// Petite capitals
            /// </summary>
            pcap,

            /// <summary>
            /// Proportional kana
            /// </summary>
            pkna,

            /// <summary>
            /// Proportional figures
            /// </summary>
            pnum,

            /// <summary>
            /// Pre-base letter forms
            /// </summary>
            pref,

            /// <summary>
            /// Pre-base glyph substitution
            /// </summary>
            pres,

            /// <summary>
            /// Post-base letter forms
            /// </summary>
            pstf,

            /// <summary>
            /// Post-base glyph substitution
            /// </summary>
            psts,

            /// <summary>
            /// Proportional widths
            /// </summary>
            pwid,

            /// <summary>
            /// Quarter widths
            /// </summary>
            qwid,

            /// <summary>
            /// Randomize
            /// </summary>
            rand,

            /// <summary>
            /// Required contextual alternates
            /// </summary>
            rclt,

            /// <summary>
            /// Rakar forms
            /// </summary>
            rkrf,

            /// <summary>
            /// Required ligatures
            /// </summary>
            rlig,

            /// <summary>
            /// Reph forms
            /// </summary>
            rphf,

            /// <summary>
            /// Right bounds
            /// </summary>
            rtbd,

            /// <summary>
            /// Right-to-left alternates
            /// </summary>
            rtla,

            /// <summary>
            /// Right-to-left mirrored forms
            /// </summary>
            rtlm,

            /// <summary>
            /// Ruby notation forms
            /// </summary>
            ruby,

            /// <summary>
            /// Required variation alternates
            /// </summary>
            rvrn,

            /// <summary>
            /// Stylistic Alternates.
            /// </summary>
            salt,

            /// <summary>
            /// Scientific inferiors
            /// </summary>
            sinf,

            /// <summary>
            /// Optical size
            /// </summary>
            size,

            /// <summary>
            /// Small capitals
            /// </summary>
            smcp,

            /// <summary>
            ///Simplified forms
            /// </summary>
            smpl,

            /// <summary>
            /// Stylistic Set 1.
            /// </summary>
            ss01,

            /// <summary>
            /// Stylistic Set 2.
            /// </summary>
            ss02,

            /// <summary>
            /// Stylistic Set 3.
            /// </summary>
            ss03,

            /// <summary>
            /// Stylistic Set 4.
            /// </summary>
            ss04,

            /// <summary>
            /// Stylistic Set 5.
            /// </summary>
            ss05,

            /// <summary>
            /// Stylistic Set 6.
            /// </summary>
            ss06,

            /// <summary>
            /// Stylistic Set 7.
            /// </summary>
            ss07,

            /// <summary>
            /// Stylistic Set 8.
            /// </summary>
            ss08,

            /// <summary>
            /// Stylistic Set 9.
            /// </summary>
            ss09,

            /// <summary>
            /// Stylistic Set 10.
            /// </summary>
            ss10,

            /// <summary>
            /// Stylistic Set 11.
            /// </summary>
            ss11,

            /// <summary>
            /// Stylistic Set 12.
            /// </summary>
            ss12,

            /// <summary>
            /// Stylistic Set 13.
            /// </summary>
            ss13,

            /// <summary>
            /// Stylistic Set 14.
            /// </summary>
            ss14,

            /// <summary>
            /// Stylistic Set 15.
            /// </summary>
            ss15,

            /// <summary>
            /// Stylistic Set 16.
            /// </summary>
            ss16,

            /// <summary>
            /// Stylistic Set 17.
            /// </summary>
            ss17,

            /// <summary>
            /// Stylistic Set 18.
            /// </summary>
            ss18,

            /// <summary>
            /// Stylistic Set 19.
            /// </summary>
            ss19,

            /// <summary>
            /// Stylistic Set 20.
            /// </summary>
            ss20,

            /// <summary>
            /// Math script style alternates
            /// </summary>
            ssty,

            /// <summary>
            /// Stretching glyph decomposition
            /// </summary>
            stch,

            /// <summary>
            /// Subscript
            /// </summary>
            subs,

            /// <summary>
            /// Superscript
            /// </summary>
            sups,

            /// <summary>
            /// Swash
            /// </summary>
            swsh,

            /// <summary>
            /// Titling
            /// </summary>
            titl,

            /// <summary>
            /// Trailing Jamo Forms
            /// </summary>
            tjmo,

            /// <summary>
            /// Traditional name forms
            /// </summary>
            tnam,

            /// <summary>
            /// Tabular figures
            /// </summary>
            tnum,

            /// <summary>
            /// Traditional forms
            /// </summary>
            trad,

            /// <summary>
            /// Third widths
            /// </summary>
            twid,

            /// <summary>
            /// Unicase
            /// </summary>
            unic,

            /// <summary>
            /// Alternate vertical metrics
            /// </summary>
            valt,

            /// <summary>
            /// Vattu variants
            /// </summary>
            vatu,

            /// <summary>
            /// Vertical writing
            /// </summary>
            vert,

            /// <summary>
            /// Alternate vertical half metrics
            /// </summary>
            vhal,

            /// <summary>
            /// Vowel Jamo Forms
            /// </summary>
            vjmo,

            /// <summary>
            /// Vertical Kana alternates
            /// </summary>
            vkna,

            /// <summary>
            /// Vertical Kerning
            /// </summary>
            vkrn,

            /// <summary>
            /// Proportional alternate vertical metrics
            /// </summary>
            vpal,

            /// <summary>
            /// Vertical alternates and rotation
            /// </summary>
            vrt2,

            /// <summary>
            /// Vertical alternates for rotation
            /// </summary>
            vrtr,

            /// <summary>
            /// Slashed zero
            /// </summary>
            zero
        }

        /// <summary>
        /// OpenType language system tag defined with <see href="http://www.microsoft.com/typography/otspec/languagetags.htm"/>.
        /// </summary>
        public enum Language : short
        {
            /// <summary>
            /// Members have implicit values counting up from 0, so Default is 0. Inserting or
            /// reordering members shifts every later value, which breaks any stored or
            /// table-indexed value.
            /// </summary>
            Default,
            Abaza,
            Abkhazian,
            Acholi,
            Achi,
            Adyghe,
            Afrikaans,
            Afar,
            Agaw,
            Aiton,
            Akan,
            Alsatian,
            Altai,
            Amharic,
            AngloSaxon,
            PhoneticAmerican,
            Arabic,
            Aragonese,
            Aari,
            Rakhine,
            Assamese,
            Asturian,
            Athapaskan,
            Avar,
            Awadhi,
            Aymara,
            Torki,
            Azerbaijani,
            Badaga,
            Banda,
            Baghelkhandi,
            Balkar,
            Balinese,
            Bavarian,
            Baule,
            BatakToba,
            Berber,
            Bench,
            BibleCree,
            Bandjalang,
            Belarusian,
            Bemba,
            Bengali,
            Haryanvi,
            Bagri,
            Bulgarian,
            Bhili,
            Bhojpuri,
            Bikol,
            Bilen,
            Bislama,
            Kanauji,
            Blackfoot,
            Baluchi,
            PaoKaren,
            /// <summary>
            /// The name is kept as it stands. Its position still fixes the numeric value of every
            /// member after it.
            /// </summary>
            XXXXX,
            Balti,
            Bambara,
            Bamileke,
            Bosnian,
            BishnupriyaManipuri,
            Breton,
            Brahui,
            BrajBhasha,
            Burmese,
            Bodo,
            Bashkir,
            Burushaski,
            Beti,
            BatakSimalungun,
            Bugis,
            Medumba,
            Kaqchikel,
            Catalan,
            ZamboangaChavacano,
            Cebuano,
            Chechen,
            ChahaGurage,
            Chattisgarhi,
            Chichewa,
            Chukchi,
            Chuukese,
            Choctaw,
            Chipewyan,
            Cherokee,
            Chamorro,
            Chuvash,
            Cheyenne,
            Chiga,
            WesternCham,
            EasternCham,
            Comorian,
            Coptic,
            Cornish,
            Corsican,
            Creoles,
            Cree,
            Carrier,
            CrimeanTatar,
            Kashubian,
            ChurchSlavonic,
            Czech,
            Chittagonian,
            SanBlasKuna,
            Danish,
            Dargwa,
            Dayi,
            WoodsCree,
            German,
            DogriProper,
            Dogri,
            Dhangu,
            DivehiDeprecated,
            Dimli,
            Divehi,
            Zarma,
            Djambarrpuyngu,
            Dangme,
            Dan,
            Dinka,
            Dari,
            Dhuwal,
            Dungan,
            Dzongkha,
            Ebira,
            EasternCree,
            Edo,
            Efik,
            Greek,
            EasternManinkakan,
            English,
            Erzya,
            Spanish,
            CentralYupik,
            Estonian,
            Basque,
            Evenki,
            Even,
            Ewe,
            FrenchAntillean,
            Fang,
            Persian,
            Fanti,
            Finnish,
            Fijian,
            DutchFlemish,
            Fefe,
            ForestNenets,
            Fon,
            Faroese,
            French,
            CajunFrench,
            Frisian,
            Friulian,
            Arpitan,
            Futa,
            Fulah,
            NigerianFulfulde,
            Ga,
            ScottishGaelic,
            Gagauz,
            Galician,
            Garshuni,
            Garhwali,
            Geez,
            Githabul,
            Gilyak,
            Kiribati,
            KpelleGuinea,
            Gilaki,
            Gumuz,
            Gumatj,
            Gogo,
            Gondi,
            Greenlandic,
            Garo,
            Guarani,
            Wayuu,
            Gupapuyngu,
            Gujarati,
            Gusii,
            Haitian,
            Halam,
            Harauti,
            Hausa,
            Hawaiian,
            Haya,
            Hazaragi,
            HammerBanna,
            Herero,
            Hiligaynon,
            Hindi,
            HighMari,
            Hmong,
            HiriMotu,
            Hindko,
            Ho,
            Harari,
            Croatian,
            Hungarian,
            Armenian,
            ArmenianEast,
            Iban,
            Ibibio,
            Igbo,
            Ijo,
            Ido,
            Interlingue,
            Ilokano,
            Interlingua,
            Indonesian,
            Ingush,
            Inuktitut,
            Inupiat,
            PhoneticIPA,
            Irish,
            IrishTraditional,
            Icelandic,
            InariSami,
            Italian,
            Hebrew,
            JamaicanCreole,
            Japanese,
            Javanese,
            Lojban,
            Krymchak,
            Yiddish,
            Ladino,
            Jula,
            Kabardian,
            Kabyle,
            Kachchi,
            Kalenjin,
            Kannada,
            Karachay,
            Georgian,
            Kazakh,
            Makonde,
            Kabuverdianu,
            Kebena,
            Kekchi,
            KhutsuriGeorgian,
            Khakass,
            KhantyKazim,
            Khmer,
            KhantyShurishkar,
            KhamtiShan,
            KhantyVakhi,
            Khowar,
            Kikuyu,
            Kyrgyz,
            Kisii,
            Kirmanjki,
            SouthernKiwai,
            EasternPwoKaren,
            Kokni,
            Kalmyk,
            Kamba,
            Kumaoni,
            Komo,
            Komso,
            KhorasaniTurkic,
            Kanuri,
            Kodagu,
            KoreanOldHangul,
            Konkani,
            Kikongo,
            Komi,
            Kongo,
            KomiPermyak,
            Korean,
            Kosraean,
            KomiZyrian,
            Kpelle,
            Krio,
            Karakalpak,
            Karelian,
            Karaim,
            Karen,
            Koorete,
            Kashmiri,
            Ripuarian,
            Khasi,
            KildinSami,
            SgawKaren,
            Kuanyama,
            Kui,
            Kulvi,
            Kumyk,
            Kurdish,
            Kurukh,
            Kuy,
            Koryak,
            WesternKayah,
            Ladin,
            Lahuli,
            Lak,
            Lambani,
            Lao,
            Latin,
            Laz,
            LCree,
            Ladakhi,
            Lezgi,
            Ligurian,
            Limburgish,
            Lingala,
            Lisu,
            Lampung,
            Laki,
            LowMari,
            Limbu,
            Lombard,
            Lomwe,
            Loma,
            Luri,
            LowerSorbian,
            LuleSami,
            Lithuanian,
            Luxembourgish,
            LubaLulua,
            LubaKatanga,
            Ganda,
            Luyia,
            Luo,
            Latvian,
            Madura,
            Magahi,
            Marshallese,
            Majang,
            Makhuwa,
            Malayalam,
            Mam,
            Mansi,
            Mapudungun,
            Marathi,
            Marwari,
            Mbundu,
            Mbo,
            Manchu,
            MooseCree,
            Mende,
            Mandar,
            Mekan,
            Meru,
            Morisyen,
            Minangkabau,
            Mizo,
            Macedonian,
            Makasar,
            Kituba,
            Male,
            Malagasy,
            Malinke,
            MalayalamReformed,
            Malay,
            Mandinka,
            Mongolian,
            Manipuri,
            Maninka,
            Manx,
            Mohawk,
            Moksha,
            Moldavian,
            Mon,
            Moroccan,
            Mossi,
            Maori,
            Maithili,
            Maltese,
            Mundari,
            Muscogee,
            Mirandese,
            HmongDaw,
            Mayan,
            Mazanderani,
            NagaAssamese,
            Nahuatl,
            Nanai,
            Neapolitan,
            Naskapi,
            Nauruan,
            Navajo,
            NCree,
            Ndebele,
            Ndau,
            Ndonga,
            LowSaxon,
            Nepali,
            Newari,
            Ngbaka,
            Nagari,
            NorwayHouseCree,
            Nisi,
            Niuean,
            Nyankole,
            NKo,
            Dutch,
            Nimadi,
            Nogai,
            Norwegian,
            Novial,
            NorthernSami,
            NorthernSotho,
            NorthernTai,
            Esperanto,
            Nyamwezi,
            NorwegianNynorsk,
            MbembeTigon,
            Occitan,
            OjiCree,
            Ojibway,
            Odia,
            Oromo,
            Ossetian,
            PalestinianAramaic,
            Pangasinan,
            Pali,
            Pampangan,
            Punjabi,
            Palpa,
            Papiamento,
            Pashto,
            Palauan,
            Bouyei,
            Picard,
            PennsylvaniaGerman,
            PolytonicGreek,
            Phake,
            Norfolk,
            Filipino,
            Palaung,
            Polish,
            Piemontese,
            WesternPanjabi,
            Pocomchi,
            Pohnpeian,
            Provencal,
            Portuguese,
            WesternPwoKaren,
            Chin,
            Quiche,
            QuechuaBolivia,
            Quechua,
            QuechuaEcuador,
            QuechuaPeru,
            Rajasthani,
            Rarotongan,
            RussianBuriat,
            RCree,
            Rejang,
            Riang,
            Tarifit,
            Ritarungo,
            Arakwal,
            Romansh,
            VlaxRomani,
            Romanian,
            Romany,
            Rusyn,
            Rotuman,
            Kinyarwanda,
            Rundi,
            Aromanian,
            Russian,
            Sadri,
            Sanskrit,
            Sasak,
            Santali,
            Sayisi,
            Sicilian,
            Scots,
            Sekota,
            Selkup,
            OldIrish,
            Sango,
            Samogitian,
            Tachelhit,
            Shan,
            Sibe,
            Sidamo,
            SilteGurage,
            SkoltSami,
            Slovak,
            NorthSlavey,
            Slavey,
            Slovenian,
            Somali,
            Samoan,
            Sena,
            Shona,
            Sindhi,
            Sinhala,
            Soninke,
            SodoGurage,
            Songe,
            SouthernSotho,
            Albanian,
            Serbian,
            Sardinian,
            Saraiki,
            Serer,
            SouthSlavey,
            SouthernSami,
            SaterlandFrisian,
            Sukuma,
            Sundanese,
            Suri,
            Svan,
            Swedish,
            SwadayaAramaic,
            Swahili,
            Swati,
            Sutu,
            UpperSaxon,
            Sylheti,
            Syriac,
            SyriacEstrangela,
            SyriacWestern,
            SyriacEastern,
            Silesian,
            Tabasaran,
            Tajiki,
            Tamil,
            Tatar,
            THCree,
            DehongDai,
            Telugu,
            Tetum,
            Tagalog,
            Tongan,
            Tigre,
            Tigrinya,
            Thai,
            Tahitian,
            Tibetan,
            Tiv,
            Turkmen,
            Tamashek,
            Temne,
            Tswana,
            TundraNenets,
            Tonga,
            Todo,
            Toma,
            TokPisin,
            Turkish,
            Tsonga,
            TuroyoAramaic,
            Tulu,
            Tumbuka,
            Tuvin,
            Tuvalu,
            Twi,
            Tay,
            Tamazight,
            Tzotzil,
            Udmurt,
            Ukrainian,
            Umbundu,
            Urdu,
            UpperSorbian,
            Uyghur,
            Uzbek,
            Venetian,
            Venda,
            Vietnamese,
            Volapuk,
            Voro,
            Wa,
            Wagdi,
            WarayWaray,
            WestCree,
            Welsh,
            Walloon,
            Wolof,
            Mewati,
            Lu,
            Xhosa,
            Minjangbal,
            Soga,
            KpelleLiberia,
            Sakha,
            Yao,
            Yapese,
            Yoruba,
            YCree,
            YiClassic,
            YiModern,
            Zealandic,
            StandardMoroccanTamazigh,
            Zhuang,
            ChineseHongKongSAR,
            ChinesePhonetic,
            ChineseSimplified,
            ChineseTraditional,
            Zande,
            Zulu,
            Zazaki
        }

        /// <summary>
        /// OpenType script tag defined with <see href="http://www.microsoft.com/typography/otspec/scripttags.htm"/>.
        /// </summary>
        public enum ScriptTag : short
        {
            /// <summary>
            /// Values are implicit and sequential from 0 (Unknown = 0, DFLT = 1). Member order
            /// therefore defines the numeric value, and adding a tag anywhere but the end renumbers
            /// the rest.
            /// </summary>
            Unknown,
            DFLT,
            adlm,
            aghb,
            ahom,
            arab,
            armi,
            armn,
            avst,
            bali,
            bamu,
            bass,
            batk,
            beng,
            bhks,
            bng2,
            bopo,
            brah,
            brai,
            bugi,
            buhd,
            byzm,
            cakm,
            cans,
            cari,
            cham,
            cher,
            copt,
            cprt,
            cyrl,
            dev2,
            deva,
            dsrt,
            dupl,
            egyp,
            elba,
            ethi,
            geor,
            gjr2,
            glag,
            goth,
            gran,
            grek,
            gujr,
            gur2,
            guru,
            hang,
            hani,
            hano,
            hatr,
            hebr,
            hluw,
            hmng,
            hung,
            ital,
            jamo,
            java,
            kali,
            kana,
            khar,
            khmr,
            khoj,
            knd2,
            knda,
            kthi,
            lana,
            lao,
            latn,
            lepc,
            limb,
            lina,
            linb,
            lisu,
            lyci,
            lydi,
            mahj,
            mand,
            mani,
            marc,
            math,
            mend,
            merc,
            mero,
            mlm2,
            mlym,
            modi,
            mong,
            mroo,
            mtei,
            mult,
            musc,
            mym2,
            mymr,
            narb,
            nbat,
            newa,
            nko,
            ogam,
            olck,
            orkh,
            ory2,
            orya,
            osge,
            osma,
            palm,
            pauc,
            perm,
            phag,
            phli,
            phlp,
            phnx,
            plrd,
            prti,
            rjng,
            runr,
            samr,
            sarb,
            saur,
            sgnw,
            shaw,
            shrd,
            sidd,
            sind,
            sinh,
            sora,
            sund,
            sylo,
            syrc,
            tagb,
            takr,
            tale,
            talu,
            taml,
            tang,
            tavt,
            tel2,
            telu,
            tfng,
            tglg,
            thaa,
            thai,
            tibt,
            tirh,
            tml2,
            ugar,
            vai,
            wara,
            xpeo,
            xsux,
            yi
        }

        /// <summary>
        /// Extra 'text decorations' recorded with the code points
        /// </summary>
        [Flags]
        public enum TextDecorations : byte
        {
            /// <summary>
            /// These are flag bits, so both can be set at once: Strikethrough | Underline is 0x03.
            /// </summary>
            None = 0,
            Strikethrough = 0x01,
            Underline = 0x02,
        }

        /// <summary>
        /// The struct holds two plain ints. As a struct it is copied on assignment, so changing a
        /// copy does not change the original.
        /// </summary>
        private struct ValuePair
        {
            public int First;
            public int Second;
        }

        /// <summary>
        /// The numbers match the OpenType GPOS lookup type values 1 through 9, so a UInt16 read
        /// from the font can be cast directly. Value 0 has no name here.
        /// </summary>
        private enum PositioningLookupType : UInt16
        {
            Single = 1,
            Pair = 2,
            Cursive = 3,
            MarkToBase = 4,
            MarkToLigature = 5,
            MarkToMark = 6,
            Context = 7,
            ChainedContext = 8,
            /// <summary>
            /// In OpenType, an Extension lookup wraps another lookup type whose subtable sits at a
            /// 32-bit offset, and the wrapped type must be resolved before use.
            /// </summary>
            Extension = 9,
        }

        /// <summary>
        /// This has the same layout as ValuePair but is a separate type, so the two cannot be
        /// assigned to each other.
        /// </summary>
        private struct IndexPair
        {
            public int First;
            public int Second;
        }

        /// <summary>
        /// The values match the OpenType GDEF glyph class definitions. A glyph not listed in the
        /// class table reads as 0, which is Unassigned.
        /// </summary>
        internal enum GlyphClass : byte
        {
            Unassigned = 0,
            Base = 1,
            Ligature = 2,
            Mark = 3,
            Component = 4,
        }
    }
}
