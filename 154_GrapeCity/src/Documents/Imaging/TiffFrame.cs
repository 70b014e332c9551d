/*
 * Reads one TIFF image directory and decodes its pixels. ReadDirectory loads the directory's raw
 * entries from the reader's stream into a sorted list. ParseDirectory turns them into dimensions,
 * compression, layout, resolution, an ExifProfile and one validation result. The ReadAs methods,
 * ToGcBitmap and ReadRgb check that result, then fetch each strip or tile through the reader's
 * shared StreamReader and decompress it with the CCITT, LZW, Deflate or PackBits routines below.
 * They then undo horizontal differencing and widen samples into the target bitmap. Every file
 * offset is added to the reader's StreamStartPosition, and the CCITT decoders walk Huffman trees
 * that the static constructor builds once.
 */
namespace GrapeCity.Documents.Imaging
{
    using System;
    using System.Buffers;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Runtime.CompilerServices;
    using System.Text;
    using GrapeCity.Documents.Drawing;
    using GrapeCity.Documents.Imaging;
    using GrapeCity.Documents.Imaging.Exif;
    using GrapeCity.Documents.Imaging.Localization;
    using GrapeCity.Documents.OpenType;

    /// <summary>
    /// Represents a single TIFF frame within a TIFF file.
    /// </summary>
    internal class TiffFrame
    {
        #region Constants

        /// <summary>
        /// Same value that HuffmanNode.IsEol tests and that AddCodingMainTable stores in its EOL
        /// leaves, so a leaf holding this value is read as an end-of-line code rather than as a run
        /// length.
        /// </summary>
        private const short EolValue = 4095;
        private const int Mode0 = 0x0;
        private const int Mode1 = 0x1;
        private const int Mode2 = 0x2;
        private const int Mode3 = 0x3;
        private const int Mode4 = 0x4;
        private const int Mode5 = 0x5;
        private const int Mode6 = 0x6;
        private const int Mode7 = 0x7;
        private const int Mode8 = 0x8;
        private const int Mode9 = 0x9;
        private const int Mode10 = 0xa;
        private const int Mode11 = 0xb;
        private const int Mode12 = 0xc;
        private const int Mode13 = 0xd;
        private const int Mode14 = 0xe;
        private const int Mode15 = 0xf;

        internal const int ValueZero = 0x0;
        internal const int ValueOne = 0x1;
        internal const int ValueTwo = 0x2;
        internal const int ValueThree = 0x3;

        internal const int ValueFour = 0x4;
        internal const int ValueFive = 0x5;
        internal const int ValueSix = 0x6;
        internal const int ValueSeven = 0x7;
        internal const int ValueEight = 0x8;
        internal const int ValueNine = 0x9;

        private const int State0 = 0x0;
        private const int State1 = 0x1;
        private const int State2 = 0x2;

        #endregion

        #region Static fields

        // Every code is packed as follows: the 14 low bits hold the code bits (first bit lowest),
        // the next 4 bits hold the code length and the remaining bits hold the decoded value.

        /// <summary>
        /// CCITT 2D mode codes.
        /// </summary>
        internal static readonly int[] VerticalModeValues = new int[]
        {
            65544, 311300, 540673, 835590, 1146928, 1425504, 1622018, 1933328, 2211872, 2524096
        };

        /// <summary>
        /// CCITT uncompressed mode codes.
        /// </summary>
        private static readonly int[] UncompressedValues = new int[]
        {
            16385, 294914, 573444, 851976, 1130512, 1409056, 1704000, 1966272, 2244736, 2507136,
            2785536, 3048192, 3326464, 3589632, 3867648, 4131840
        };

        /// <summary>
        /// CCITT T.4 row mode codes.
        /// </summary>
        private static readonly int[] RowModeValues = new int[]
        {
            16385, 32770, 49156, 65544, 81936, 98336, 114752, 131200, 147712, 164352, 181248
        };

        /// <summary>
        /// CCITT white terminating run length codes.
        /// </summary>
        internal static readonly int[] WhiteTerminatingValues = new int[]
        {
            131244, 360504, 589838, 851969, 1114125, 1376259, 1638407, 1900559, 2179097, 2441221,
            2703388, 2965506, 3244036, 3506224, 3768331, 4030507, 4292629, 4554805, 4833394, 5095448,
            5357576, 5619828, 5881952, 6144016, 6406154, 6668394, 6930532, 7192594, 7454732, 7733312,
            7995584, 8257624, 8519896, 8781896, 9044168, 9306152, 9568424, 9830504, 10092776, 10354708,
            10616980, 10879060, 11141332, 11403316, 11665588, 11927584, 12189856, 12451920, 12714192, 12976202,
            13238474, 13500458, 13762730, 14024740, 14287012, 14549018, 14811290, 15073370, 15335642, 15597650,
            15859922, 16121932, 16384204, 16646188
        };

        /// <summary>
        /// CCITT black terminating run length codes.
        /// </summary>
        internal static readonly int[] BlackTerminatingValues = new int[]
        {
            164784, 311298, 557059, 819201, 1097734, 1376268, 1638404, 1916952, 2195496, 2457608,
            2736144, 2998352, 3260528, 3538976, 3801312, 4079664, 4359072, 4620384, 4882496, 5162800,
            5423280, 5685680, 5949280, 6209696, 6473536, 6734016, 7013680, 7277872, 7537456, 7801648,
            8061280, 8325472, 8586592, 8850784, 9110704, 9374896, 9634480, 9898672, 10159792, 10423984,
            10683232, 10947424, 11208112, 11472304, 11731616, 11995808, 12256928, 12521120, 12780128, 13044320,
            13304992, 13569184, 13828672, 14094016, 14352832, 14618176, 14876992, 15139232, 15403424, 15666496,
            15926080, 16188832, 16451168, 16715360
        };

        /// <summary>
        /// CCITT white makeup run length codes.
        /// </summary>
        internal static readonly int[] WhiteMakeupValues = new int[]
        {
            16859163, 33636361, 50430010, 67223670, 84017260, 100794604, 117571622, 134348966, 151126038, 167903462,
            184696934, 201474406, 218251414, 235028886, 251805782, 268583254, 285360342, 302137814, 318914614, 335692086,
            352469174, 369246646, 386023474, 402800946, 419578034, 436305926, 453132722, 469942400, 486719872, 503498112,
            520291456, 537070720, 553845376, 570624640, 587400832, 604180096, 620954496, 637733760, 654509952, 671289216
        };

        /// <summary>
        /// CCITT black makeup run length codes.
        /// </summary>
        internal static readonly int[] BlackMakeupValues = new int[]
        {
            16942016, 33751344, 50530608, 67308960, 84085952, 100860608, 117639872, 134432448, 151213760, 167987776,
            184769088, 201541184, 218322496, 235096512, 251877824, 268649920, 285431232, 302206400, 318987712, 335759680,
            352540992, 369313088, 386094400, 402869056, 419650368, 436421824, 453203136, 469942400, 486719872, 503498112,
            520291456, 537070720, 553845376, 570624640, 587400832, 604180096, 620954496, 637733760, 654509952, 671289216
        };

        /// <summary>
        /// Tag numbers that ToKnownTag keeps. Any other number becomes ExifTagId.a, and
        /// ReadDirectory drops entries with that id, so FindEntry cannot see a tag outside this set
        /// even when the file holds it.
        /// </summary>
        private static readonly HashSet<int> KnownTags = new HashSet<int>
        {
            254, 255, 256, 257, 258, 259, 262, 263, 264, 265, 266, 269, 270,
            271, 272, 273, 274, 277, 278, 279, 280, 281, 282, 283, 284, 285,
            286, 287, 288, 289, 290, 291, 292, 293, 296, 297, 301, 305, 306,
            315, 316, 317, 318, 319, 320, 321, 322, 323, 324, 325, 326, 327,
            328, 330, 332, 333, 334, 336, 337, 338, 339, 340, 341, 342, 343,
            344, 345, 346, 347, 351, 400, 401, 402, 403, 404, 405, 433, 434,
            435, 512, 513, 514, 515, 517, 518, 519, 520, 521, 529, 530, 531,
            532, 559, 700, 32781, 33432, 34665, 34675, 34732, 34853
        };

        /// <summary>
        /// White run decoding tree.
        /// </summary>
        private static readonly HuffmanNode[] WhiteRunTree;

        /// <summary>
        /// Black run decoding tree.
        /// </summary>
        private static readonly HuffmanNode[] BlackRunTree;

        /// <summary>
        /// Tree for the codes of the uncompressed extension. The two 2D decoders switch to it when
        /// a vertical-mode code decodes to 9. Each leaf value from 0 to 15 then sets how many white
        /// pixels to skip, whether one black pixel follows, and whether the mode ends.
        /// </summary>
        private static readonly HuffmanNode[] UncompressedTree;

        /// <summary>
        /// Tree that DecodeGroup3TwoDimensional uses for the first code of every row. Value 1 sends
        /// the row to 2D coding with VerticalModeTree, 2 sends it to 1D runs with WhiteRunTree, and
        /// 0 throws.
        /// </summary>
        private static readonly HuffmanNode[] RowModeTree;

        /// <summary>
        /// Tree for 2D codes, read by the switch statements of both 2D decoders. Value 0 is the
        /// pass step, 1 starts a horizontal pair of runs, 2 to 8 place the next color change
        /// relative to the reference row, and 9 enters uncompressed mode. It also holds the EOL
        /// codes that DecodeGroup4 counts.
        /// </summary>
        private static readonly HuffmanNode[] VerticalModeTree;
        #endregion

        /// <summary>
        /// Owner of the stream, the shared StreamReader buffer, the start position and the license.
        /// The frame never opens its own stream, so every read here moves the reader's stream
        /// position and overwrites the shared buffer.
        /// </summary>
        private readonly GcTiffReader tiffReader;
        /// <summary>
        /// Raw directory entries, filled and then sorted by ReadDirectory. FindEntry's binary
        /// search depends on that order, so an entry added afterwards would need the list sorted
        /// again.
        /// </summary>
        private readonly List<RawIfdEntry> entries;

        /// <summary>
        /// Per-sample depths, set only when the bits-per-sample entry holds more than two values.
        /// After ReadBitsPerSample swaps the first and third items, index k gives the depth of the
        /// channel written to byte k of each 4-byte output pixel: 0 blue, 1 green, 2 red, 3 alpha,
        /// as ExpandRgb reads it.
        /// </summary>
        private int[]? channelBits;
        private float[]? whitePoint;
        private float[]? primaryChromaticities;
        private ExifProfile? exifProfile;

        // TIFF tag values accessible to the user
        private float dpiX;
        private float dpiY;

        /// <summary>
        /// Rows per strip. ParseDirectory falls back to imageLength when the entry is missing or
        /// not positive, so for a valid frame every strip loop advances by at least one row.
        /// </summary>
        private int rowsPerStrip;
        private int imageLength;
        private int imageWidth;
        /// <summary>
        /// Stays zero for strip layout. The ReadAs methods and ReadRgb compare it with zero to
        /// choose between the strip and the tile paths.
        /// </summary>
        private int tileWidth;
        private int tileLength;

        /// <summary>
        /// Position of this frame in the file; ToImage passes it to Image.CreateTiff.
        /// </summary>
        private readonly int frameIndex;

        private PhotometricInterpretation photometric;
        private TiffCompression compression;
        private TiffOrientation orientation;
        /// <summary>
        /// Outcome of ParseDirectory. The ReadAs methods compare it with zero as Success and
        /// otherwise throw through ThrowValidationError, and the Is properties also require
        /// Success.
        /// </summary>
        private TiffValidationResult validationResult;

        // Internal TIFF properties
        private byte samplesPerPixel;
        /// <summary>
        /// Depth for one-sample frames: 1 to 16 when read from a single-value entry, and 1 when the
        /// entry is missing. The multi-value path fills channelBits and does not touch this field.
        /// </summary>
        private byte bitsPerSample;

        /// <summary>
        /// True when the fill order entry equals 2. ParseDirectory rejects it for every frame
        /// except one-bit gray ones, so only ReadAsBilevelBitmap handles it, passing each loaded
        /// block through PixelOps.fs before decoding.
        /// </summary>
        private bool reverseFillOrder;
        /// <summary>
        /// Set when the predictor entry equals 2. ParseDirectory accepts it only together with
        /// Deflate or LZW.
        /// </summary>
        private bool usePredictor; // Horizontal differencing predictor
        /// <summary>
        /// Stays true unless a single extra sample with value 1 or 2 is present. It decides whether
        /// RGB data has 3 or 4 samples, whether the color map has 3 or 4 channels, and the alpha
        /// mode of the target bitmaps.
        /// </summary>
        private bool opaque; // Opaque bitmap
        private bool premultiplied; // Premultiplied alpha channel
        /// <summary>
        /// Set from bit 0 of the T4 options entry. The Group 3 branches of the bilevel reader use
        /// it to pick the 2D decoder.
        /// </summary>
        private bool twoDimensionalCoding;
        /// <summary>
        /// True when the planar configuration entry equals 2. Only ReadRgb looks at it, decoding
        /// one plane at a time into one byte of every output pixel.
        /// </summary>
        private bool planarSeparate;

        #region Static constructor

        /// <summary>
        /// Builds the five decoding trees once per process. Each tree is a flat node list in which
        /// indices 0 and 1 are the roots reached by a code's first bit, 0 or 1. AddCoding appends
        /// inner nodes for the remaining bits, and the last node reached is overwritten with a
        /// leaf. One list is cleared and reused for every tree, so the two root slots are added
        /// again before each build.
        /// </summary>
        static TiffFrame()
        {
            // Build the white run tree
            var mainCoding = new List<HuffmanNode>(226) { HuffmanNode.EmptyNode, HuffmanNode.EmptyNode };

            // Terminating codes become leaves that end a run. The makeup codes below are flagged,
            // so the decoders keep adding to run until a terminating code arrives.
            foreach (int code in WhiteTerminatingValues)
                AddRleCode(mainCoding, code, false);

            // Makeup leaves carry the zeroChild marker that HuffmanNode.IsEndOfRun tests.
            foreach (int code in WhiteMakeupValues)
                AddRleCode(mainCoding, code, true);

            // Adds EOL codes to the run tree so the 1D decoders can recognise an EOL during run
            // decoding. DecodeModifiedHuffman rejects it, while DecodeGroup3OneDimensional accepts
            // it at the start of a row.
            AddCodingMainTable(mainCoding);

            // ToArray copies the list, so clearing it afterwards leaves WhiteRunTree intact.
            WhiteRunTree = mainCoding.ToArray();
            mainCoding.Clear();

            // Build the black run tree
            mainCoding.Add(HuffmanNode.EmptyNode);
            mainCoding.Add(HuffmanNode.EmptyNode);

            // The black tree is built exactly like the white one, from its own terminating and
            // makeup tables.
            foreach (int code in BlackTerminatingValues)
                AddRleCode(mainCoding, code, false);

            foreach (int code in BlackMakeupValues)
                AddRleCode(mainCoding, code, true);

            // Black runs need the same EOL codes so that an EOL is recognised whichever color is
            // expected next.
            AddCodingMainTable(mainCoding);

            BlackRunTree = mainCoding.ToArray();
            mainCoding.Clear();

            // Build the 2D mode tree
            mainCoding.Add(HuffmanNode.EmptyNode);
            mainCoding.Add(HuffmanNode.EmptyNode);

            // Mode codes share the packed layout, so AddRleCode is reused without the makeup flag.
            // The EOL codes added next let DecodeGroup4 count EOLs while it is in 2D coding.
            foreach (int code in VerticalModeValues)
                AddRleCode(mainCoding, code, false);

            AddCodingMainTable(mainCoding);

            VerticalModeTree = mainCoding.ToArray();
            mainCoding.Clear();

            // Build the uncompressed mode tree
            mainCoding.Add(HuffmanNode.EmptyNode);
            mainCoding.Add(HuffmanNode.EmptyNode);

            // Uncompressed codes use the same packing. Their leaf values 0 to 15 are read by the
            // uncompressed branches of the 2D decoders as step numbers, not as run lengths.
            foreach (int code in UncompressedValues)
                AddRleCode(mainCoding, code, false);

            AddCodingMainTable(mainCoding);

            UncompressedTree = mainCoding.ToArray();
            mainCoding.Clear();

            // Build the row mode tree
            mainCoding.Add(HuffmanNode.EmptyNode);
            mainCoding.Add(HuffmanNode.EmptyNode);

            // Row mode codes come first, and no AddCodingMainTable call follows for this tree. The
            // EOL forms added next end in one extra bit, and their leaf value, 1 or 2, is what
            // DecodeGroup3TwoDimensional reads as the row's coding mode.
            foreach (int code in RowModeValues)
                AddRleCode(mainCoding, code, false);

            // EOL followed by the 1D tag bit
            for (int s = 2048, length = 13; s <= 262144; s <<= 1, length++)
                AddCoding(1, mainCoding, s, length);

            // EOL followed by the 2D tag bit
            for (int s = 6144, length = 13; s <= 786432; s <<= 1, length++)
                AddCoding(2, mainCoding, s, length);

            // This is the last tree, so the list is not cleared again.
            RowModeTree = mainCoding.ToArray();
        }

        /// <summary>
        /// Adds eight EOL leaves with value 4095. Each code is a run of zero bits ending in a
        /// single 1, of length 12 to 19. Codes are stored first bit lowest, so s = 2048 with length
        /// 12 is eleven zeros and then a one. Each doubling of s, with one more length, adds one
        /// leading zero, so up to seven fill bits before an EOL still decode as the same EOL.
        /// </summary>
        private static void AddCodingMainTable(List<HuffmanNode> nodes)
        {
            // EOL codes preceded by any number of fill bits
            for (int s = 2048, length = 12; s <= 262144; s <<= 1, length++)
                AddCoding(4095, nodes, s, length);
        }

        /// <summary>
        /// Unpacks one table entry in the layout given above the tables: the low 14 bits are the
        /// code, bits 14 to 17 the length, and bits 18 and up the value, masked to 12 bits. The
        /// leaf keeps isMakeup so the decoders know whether the run continues.
        /// </summary>
        private static void AddRleCode(List<HuffmanNode> nodes, int packedCode, bool isMakeup)
        {
            // Code and length are handed to the tree walker, which returns the node where the code
            // ends.
            int index = AddCoding(nodes, packedCode & 16383, packedCode >> 14 & 15);

            // The end node is replaced with a leaf carrying the value and the makeup flag.
            nodes[index] = new HuffmanNode(packedCode >> 18 & 4095, isMakeup);
        }

        /// <summary>
        /// Places a leaf holding value at the end of code. It serves the EOL and row-mode codes,
        /// which have no table entry and are not makeup codes.
        /// </summary>
        private static void AddCoding(int value, List<HuffmanNode> nodes, int code, int length)
        {
            var index = AddCoding(nodes, code, length);

            nodes[index] = new HuffmanNode(value, false);
        }

        /// <summary>
        /// Walks or grows the tree along code and returns the node index where the code ends. The
        /// first bit picks root 0 or 1 directly. Each later bit follows ZeroChild or OneChild, and
        /// a missing child, shown by a negative index, is created by appending EmptyNode and
        /// rewriting the parent with the new index. Example: code 0b110 with length 3 on a fresh
        /// list starts at root 0, creates node 2 as its OneChild, then node 3, and returns 3.
        /// </summary>
        private static int AddCoding(List<HuffmanNode> nodes, int code, int length)
        {
            // Bit 0 of code is the first bit of the CCITT code, so it selects the root without any
            // node lookup.
            var index = code & 1;
            code >>= 1;

            // The length is decremented first because the root choice already used one bit; a
            // length of 1 returns the root itself.
            for (length--; length > 0; length--)
            {
                HuffmanNode state = nodes[index];
                int i = code & 1;
                code >>= 1;
                int tmp;

                if (i == 0)
                {
                    tmp = state.ZeroChild;

                    if (tmp < 0)
                    {
                        tmp = nodes.Count;
                        // HuffmanNode is a struct, so the parent is replaced by a copy carrying
                        // the new child index instead of being changed in place. Child indices are
                        // shorts, which limits a tree to 32767 nodes.
                        nodes[index] = new HuffmanNode((short)tmp, state.OneChild);
                        nodes.Add(HuffmanNode.EmptyNode);
                    }
                }
                else
                {
                    tmp = state.OneChild;

                    if (tmp < 0)
                    {
                        tmp = nodes.Count;
                        nodes[index] = new HuffmanNode(state.ZeroChild, (short)tmp);
                        nodes.Add(HuffmanNode.EmptyNode);
                    }
                }

                // The walk moves to the child, whether it already existed or was just appended.
                index = tmp;
            }

            // The caller overwrites this node with a leaf. If another code had already passed
            // through it, its children would be lost, so no code in a set may be a prefix of
            // another.
            return index;
        }

        /// <summary>
        /// Converts 16-bit TIFF tag value identifier into a <see cref="ExifTagId"/> value.
        /// </summary>
        internal static ExifTagId ToKnownTag(int a)
        {
            // Membership in KnownTags decides the result. Known numbers are cast to the enum
            // unchanged, so FindEntry compares ExifTagId values against the raw tag numbers.
            if (!KnownTags.Contains(a))
                return ExifTagId.a; // Unknown tag IDs are treated as no-ops in TIFF.

            return (ExifTagId)a;
        }

        /// <summary>
        /// Field types inside the range a to n keep their number. Anything else maps to a, which
        /// makes ReadDirectory discard the entry.
        /// </summary>
        internal static TiffFieldType ToFieldType(int a)
        {
            if (a >= (int)TiffFieldType.a && a <= (int)TiffFieldType.n)
                return (TiffFieldType)a;
            return TiffFieldType.a;
        }

        internal static TiffCompression ToCompression(int a)
        {
            // Only NoCompression through LZW, plus PackBits and Deflate, survive. Anything else
            // becomes DontCare, which ParseDirectory reports as UnsupportedCompressionScheme and
            // ThrowValidationError words with the raw number from the entry.
            if ((a >= (int) TiffCompression.NoCompression && a <= (int)TiffCompression.LZW)
                || a == (int) TiffCompression.PackBits || a == (int) TiffCompression.Deflate)
            {
                return (TiffCompression) a;
            }

            return TiffCompression.DontCare;
        }

        /// <summary>
        /// Values a through e are kept and anything else becomes f. ParseDirectory also starts from
        /// f when the entry is missing, so both cases end in UnsupportedPhotometricInterpretation.
        /// </summary>
        internal static PhotometricInterpretation ToPhotometric(int a)
        {
            if (a >= (int) PhotometricInterpretation.a && a <= (int) PhotometricInterpretation.e)
                return (PhotometricInterpretation) a;
            return PhotometricInterpretation.f;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Stores only the owner, the index and an empty entry list. Nothing else is usable until
        /// ReadDirectory has run with the stream positioned at this frame's directory.
        /// </summary>
        internal TiffFrame(GcTiffReader a, int b)
        {
            tiffReader = a;
            frameIndex = b;
            entries = new List<RawIfdEntry>();
        }
        #endregion

        #region Public properties

        public GcTiffReader Reader => tiffReader;
        public int FrameIndex => frameIndex;
        public int ImageLength => imageLength;
        public int ImageWidth => imageWidth;
        public float DpiX => dpiX;
        public float DpiY => dpiY;
        public bool Opaque => opaque;
        public TiffOrientation Orientation => orientation;
        /// <summary>
        /// Null unless the white point entry passed ParseDirectory's count and type checks.
        /// </summary>
        public float[]? WhitePoint => whitePoint;
        public float[]? PrimaryChromaticities => primaryChromaticities;

        /// <summary>
        /// Created by ParseDirectory. The ReadAs methods clone it by default, so a returned bitmap
        /// does not share this instance, while ToImage passes it on without cloning.
        /// </summary>
        public ExifProfile? ExifProfile
        {
            get => exifProfile;
            set => exifProfile = value;
        }

        /// <summary>
        /// True only for one-bit frames with photometric a, b or e and a successful validation.
        /// ReadAsBilevelBitmap applies the same photometric and depth checks before decoding.
        /// </summary>
        public bool IsBilevelBitmap
        {
            get
            {
                // Bilevel interpretations
                if (bitsPerSample == 1)
                {
                    // Supported interpretations only
                    if (photometric == PhotometricInterpretation.a || photometric == PhotometricInterpretation.b || photometric == PhotometricInterpretation.e)
                            if (validationResult == TiffValidationResult.Success) return true;
                }

                // Any other depth, photometric value or failed validation falls through to false.
                return false;
            }
        }

        /// <summary>
        /// Same photometric and validation checks as IsBilevelBitmap, but for depths above one. RGB
        /// and indexed frames fail the photometric test.
        /// </summary>
        public bool IsGrayscaleBitmap
        {
            get
            {
                // Grayscale interpretations
                if (bitsPerSample > 1)
                {
                    // Supported interpretations only
                    if (photometric == PhotometricInterpretation.a || photometric == PhotometricInterpretation.b || photometric == PhotometricInterpretation.e)
                            if (validationResult == TiffValidationResult.Success) return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Indexed frames need photometric d and the exact depth. Depths other than 4 or 8 already
        /// fail validation with UnsupportedIndexedFormat.
        /// </summary>
        public bool IsIndexed4bppBitmap => photometric == PhotometricInterpretation.d && bitsPerSample == 4 && validationResult == TiffValidationResult.Success;

        public bool IsIndexed8bppBitmap => photometric == PhotometricInterpretation.d && bitsPerSample == 8 && validationResult == TiffValidationResult.Success;

        /// <summary>
        /// Each text property calls ReadString on every access. It returns an empty string when the
        /// entry is missing, and throws ObjectDisposedException once the reader is disposed
        /// whenever the entry exists.
        /// </summary>
        public string Artist => ReadString(ExifTagId.ao);

        public string Copyright => ReadString(ExifTagId.cs);

        public string DateTime => ReadString(ExifTagId.an);

        public string HostComputer => ReadString(ExifTagId.ap);

        public string ImageDescription => ReadString(ExifTagId.n);

        public string Make => ReadString(ExifTagId.o);

        public string Model => ReadString(ExifTagId.p);

        public string Software => ReadString(ExifTagId.am);
        /// <summary>
        /// Same test as the one the ReadAs methods make before decoding, so a false value means
        /// they throw.
        /// </summary>
        public bool IsValid => validationResult == TiffValidationResult.Success;
        public TiffValidationResult ValidationResult => validationResult;
        #endregion
        #region Public read functions

        /// <summary>
        /// Decodes a one-bit frame into a BilevelBitmap, strip by strip or tile by tile. It returns
        /// null when the photometric value is not a, b or e or the depth is above one, and throws
        /// for invalid frames and a disposed reader. The bitmap rows are packed eight pixels per
        /// byte and padded to a whole byte, the stride every copy below uses.
        /// </summary>
        public unsafe BilevelBitmap? ReadAsBilevelBitmap(bool cloneExif = true)
        {
            // Any stored error, including one found late in ParseDirectory, becomes an exception
            // here before the stream is touched.
            if (validationResult != 0)
                ThrowValidationError();

            // Interpreted colors mode
            bool whiteIsZero = false, blackIsZero = false;

            // Photometric e sets whiteIsZero and a sets blackIsZero. b sets neither flag, and any
            // other value returns null.
            if (photometric == PhotometricInterpretation.e)
                whiteIsZero = true;
            else if (photometric == PhotometricInterpretation.a)
                blackIsZero = true;
            else if (photometric != PhotometricInterpretation.b)
                return null;

            // Indexed images are not supported
            if (bitsPerSample > 1)
                return null;

            // Checked only after the cheap field tests, so a frame of the wrong kind still returns
            // null on a disposed reader.
            if (tiffReader.IsDisposed)
                throw new ObjectDisposedException(tiffReader.GetType().ToString());

            // All blocks are read through the reader's single stream and buffer. bias turns the
            // file-relative offsets from the directory into stream positions.
            Stream s = tiffReader.Stream;
            long bias = tiffReader.StreamStartPosition;
            BufferReader decoder = tiffReader.StreamReader;

            int w = imageWidth, h = imageLength;
            // The bitmap is created at full image size, and every strip or tile is then decoded
            // into its pixel memory in place.
            var bitmap = new BilevelBitmap(w, h, false, whiteIsZero, blackIsZero, dpiX, dpiY)
            {
                ExifProfile = cloneExif ? exifProfile?.Clone() : exifProfile,
                ff_ = tiffReader.License
            };

            // In the strip path the buffer stays null except for Deflate, because the other
            // decoders write straight into the bitmap rows. The tile path always allocates one.
            byte[]? buffer = null;
            int[]? lzwStringTable = null;
            var c = compression;

            // One 4096-entry string table is allocated per call and reused for every strip or
            // tile. DecodeLzw resets its own counters and only reads entries it wrote during the
            // same call, so stale entries are harmless.
            if (c == TiffCompression.LZW)
                lzwStringTable = new int[4096];

            // A zero tile width selects strips; ParseDirectory leaves tileWidth at 0 when no tile
            // entries are present.
            if (tileWidth == 0)
            {
                // Strip
                uint[] stripOffsets = ReadStripOffsets(s, decoder);
                // The byte counts come from an entry that ParseDirectory requires for strip
                // layout, so for a valid frame FindEntry cannot return null here.
                int[] stripCounts = ReadCounts(s, decoder, ExifTagId.u);

                // Rows per strip
                int stripSize = rowsPerStrip;

                // For compressed formats the buffer is full strip
                if (c == TiffCompression.Deflate)
                    buffer = new byte[((w + 7) >> 3) * stripSize];

                // j carries the row count of the current strip out of the loop body so that the
                // loop header can advance stripY by it.
                int j;

                // Runs until every image row is covered, not until the offset array ends, and i
                // indexes offsets and counts in step. Example: 100 rows with rowsPerStrip 32 give
                // strips of 32, 32, 32 and 4 rows at stripY 0, 32, 64 and 96.
                for (int i = 0, stripY = 0; h > 0; stripY += j, i++)
                {
                    // The last strip is shorter whenever the height is not a multiple of
                    // rowsPerStrip.
                    j = Math.Min(stripSize, h);
                    h -= j;

                    // Each strip is sought by absolute position because the palette, ICC and
                    // earlier block reads leave the stream elsewhere.
                    s.Seek(bias + stripOffsets[i], SeekOrigin.Begin);
                    int l = stripCounts[i];

                    // Exactly l bytes of the strip are loaded into the shared buffer, and
                    // DataPointer addresses them.
                    decoder.LoadFrom(s, l);
                    byte* outData = decoder.DataPointer;

                    // Reversed fill order
                    if (reverseFillOrder)
                        PixelOps.fs(outData, l);

                    // Output starts at the strip's first row. Rows lie contiguously in the bitmap,
                    // so the decoders write past the end of one row straight into the next.
                    byte* outPtr = bitmap.c(stripY);

                    switch (c)
                    {
                        // Raw bits
                        case TiffCompression.NoCompression:
                        {
                            // Eight pixels per byte, each row padded: w = 10 gives 2 bytes per
                            // row, so a 4-row strip copies 8 bytes.
                            int rowStride = ((w + 7) >> 3) * j;

                            // Copies at most l bytes, so a strip whose byte count is shorter than
                            // its rows leaves the rest of those rows as the bitmap already held
                            // them.
                            Buffer.MemoryCopy(outData, outPtr, rowStride, Math.Min(l, rowStride));
                            break;
                        }

                        // Modified Huffman RLE
                        case TiffCompression.CCITT_1D:
                            // The CCITT decoders receive the strip's row count and the width in
                            // pixels. They pack one bit per pixel with rows padded to whole bytes,
                            // matching the bitmap stride.
                            DecodeModifiedHuffman(outData, outPtr, l, j, w);
                            break;

                        // T4
                        case TiffCompression.Group_3_Fax:
                            // The T4 options bit read by ParseDirectory picks the decoder. Both
                            // decoders keep their state local, so each strip starts without a
                            // reference row.
                            if (!twoDimensionalCoding)
                                DecodeGroup3OneDimensional(outData, outPtr, l, j, w);
                            else
                                DecodeGroup3TwoDimensional(outData, outPtr, l, j, w);
                            break;

                        // T6 2D
                        case TiffCompression.Group_4_Fax:
                            // Group 4 data in each strip is decoded independently, and the strip's
                            // first row has no reference row.
                            DecodeGroup4(outData, outPtr, l, j, w);
                            break;

                        // LZW
                        case TiffCompression.LZW:
                            // LZW output goes straight into the bitmap, so the predictor is undone
                            // in place afterwards. DecodeLzw does not know the strip size; it
                            // stops at the end-of-information code or at the end of the input.
                            DecodeLzw(outData, outPtr, l, lzwStringTable!);

                            if (usePredictor)
                                UndoPredictor1(outPtr, j, w);
                            break;

                        // Zip
                        case TiffCompression.Deflate:
                        {
                            // Deflate needs an intermediate buffer because Inflate writes into a
                            // managed array. The buffer holds a full strip, and rowStride is
                            // smaller for a short last strip.
                            int rowStride = ((w + 7) >> 3) * j;

                            // Only rowStride bytes are requested, so a short last strip does not
                            // need a full strip of input.
                            Inflate(outData, buffer!, l, rowStride);

                            // Pinning lets the pointer-based predictor and copy code work on the
                            // managed buffer just as on direct bitmap output.
                            fixed (byte* decompressed = buffer)
                            {
                                if (usePredictor)
                                    UndoPredictor1(decompressed, j, w);

                                // Copies exactly the rows of this strip into the bitmap after the
                                // predictor has run on the buffer.
                                Buffer.MemoryCopy(decompressed, outPtr, rowStride, rowStride);
                            }

                            break;
                        }

                        // PackBits
                        case TiffCompression.PackBits:
                            // PackBits expands straight into the bitmap and consumes exactly l
                            // input bytes.
                            UnpackBits(outData, outPtr, l);
                            break;

                        // Not reached for a validated frame: ToCompression maps every other value
                        // to DontCare, and that fails validation before decoding starts.
                        default:
                            ThrowUnexpectedData();
                            break;
                    }
                }
            }
            else
            {
                // Tile
                uint[] tileOffsets = ReadTileOffsets(s, decoder);
                // Tile offsets and counts are indexed in step, and tiles are read in the order of
                // the offset array.
                int[] tileCounts = ReadCounts(s, decoder, ExifTagId.ay);

                int tileWidth = this.tileWidth;
                int tileHeight = tileLength;

                // Tiles across times tiles down, each rounded up. Example: a 1000 x 700 image with
                // 256 x 256 tiles gives 4 x 3 = 12 tiles, the right and bottom ones reaching past
                // the image.
                int tileCount = ((w + tileWidth - 1) / tileWidth) * ((h + tileHeight - 1) / tileHeight);

                // Already validated
                if (tileCount != tileOffsets.Length)
                    ThrowUnexpectedData();

                // The tile width becomes bytes per tile row. ParseDirectory requires a multiple of
                // 8 pixels, so the division is exact. A 256-pixel tile has 32-byte rows, and the
                // decoders below get the pixel width back as tileWidth << 3.
                tileWidth >>= 3;

                // For compressed formats the buffer is full tile
                buffer = new byte[tileWidth * tileHeight];

                // The buffer stays pinned for the whole tile loop because TilePredictor keeps the
                // raw tilePos pointer it was constructed with.
                fixed (byte* tile = buffer)
                {
                    byte* tilePos = tile;
                    // The writer gets the tile buffer and tile size, plus the bitmap memory with
                    // its byte stride and height. CopyTiles is called once after each tile has
                    // been decoded into the shared buffer.
                    var dataWriter = new TilePredictor(tilePos, tileWidth, tileHeight, bitmap.t, (w + 7) >> 3, h);

                    // [per tile]
                    for (int i = 0; i < tileCount; i++)
                    {
                        // Each tile is sought individually, since the offsets need not be in file
                        // order.
                        s.Seek(bias + tileOffsets[i], SeekOrigin.Begin);
                        int l = tileCounts[i];

                        decoder.LoadFrom(s, l);
                        byte* outData = decoder.DataPointer;

                        // Reversed fill order
                        if (reverseFillOrder)
                            PixelOps.fs(outData, l);

                        switch (c)
                        {
                            case TiffCompression.NoCompression:
                                // The count passed is capped by both l and the tile buffer's
                                // length.
                                PixelOps.fy(outData, tilePos, Math.Min(l, buffer.Length));
                                break;

                            // Modified Huffman RLE
                            case TiffCompression.CCITT_1D:
                                // Each tile decodes as an independent CCITT image of tileHeight
                                // rows and tileWidth << 3 pixels.
                                DecodeModifiedHuffman(outData, tilePos, l, tileHeight, tileWidth << 3);
                                break;

                            // T4
                            case TiffCompression.Group_3_Fax:
                                if (!twoDimensionalCoding)
                                    DecodeGroup3OneDimensional(outData, tilePos, l, tileHeight, tileWidth << 3);
                                else
                                    DecodeGroup3TwoDimensional(outData, tilePos, l, tileHeight, tileWidth << 3);
                                break;

                            // T6 2D
                            case TiffCompression.Group_4_Fax:
                                DecodeGroup4(outData, tilePos, l, tileHeight, tileWidth << 3);
                                break;

                            // LZW
                            case TiffCompression.LZW:
                                // LZW writes into the tile buffer. The predictor is undone there
                                // over the pixel width before the tile is handed on.
                                DecodeLzw(outData, tilePos, l, lzwStringTable!);

                                if (usePredictor)
                                    UndoPredictor1(tilePos, tileHeight, tileWidth << 3);
                                break;

                            // Zip
                            case TiffCompression.Deflate:
                                // Deflate fills one whole tile of tileHeight rows of tileWidth
                                // bytes.
                                Inflate(outData, buffer, l, tileHeight * tileWidth);

                                if (usePredictor)
                                    UndoPredictor1(tilePos, tileHeight, tileWidth << 3);
                                break;

                            // PackBits
                            case TiffCompression.PackBits:
                                UnpackBits(outData, tilePos, l);
                                break;

                            default:
                                ThrowUnexpectedData();
                                break;
                        }

                        // Called before the next tile overwrites the shared buffer, so anything
                        // the writer needs from this tile must be taken now.
                        dataWriter.CopyTiles();
                    }
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Decodes a frame of 2 to 16 bits per sample into an 8-bit GrayscaleBitmap. Depth 8 is
        /// copied or decompressed straight into the bitmap. Every other depth is first decompressed
        /// into a packed buffer and then widened through a BitReader to one byte per pixel, so the
        /// bitmap always has w bytes per row. Returns null for non-gray photometric values and for
        /// one-bit frames.
        /// </summary>
        public unsafe GrayscaleBitmap? ReadAsGrayscaleBitmap(bool cloneExif = true)
        {
            if (validationResult != 0)
                ThrowValidationError();

            // Interpreted colors mode
            bool whiteIsZero = false, blackIsZero = false;

            if (photometric == PhotometricInterpretation.e)
                whiteIsZero = true;
            else if (photometric == PhotometricInterpretation.a)
                blackIsZero = true;
            else if (photometric != PhotometricInterpretation.b)
                return null;

            // v is the stored depth. ExpandSamples widens depths below 8 and keeps the top 8 bits
            // of deeper ones.
            int v = bitsPerSample;

            // Bilevel bitmaps are not supported
            if (v == 1)
                return null;

            // The disposed check follows the cheap field tests, so a frame of the wrong kind still
            // returns null.
            if (tiffReader.IsDisposed)
                throw new ObjectDisposedException(tiffReader.GetType().ToString());

            Stream s = tiffReader.Stream;
            long bias = tiffReader.StreamStartPosition;
            BufferReader decoder = tiffReader.StreamReader;

            int w = imageWidth, h = imageLength;
            // The bitmap is allocated at full size before any block is read; strips and tiles fill
            // it in place.
            var bitmap = new GrayscaleBitmap(w, h, whiteIsZero, blackIsZero, dpiX, dpiY)
            {
                ExifProfile = cloneExif ? exifProfile?.Clone() : exifProfile,
                License = tiffReader.License
            };

            byte[]? buffer = null;
            int[]? lzwStringTable = null;
            // LZW gets its string table once per call, as in the bilevel reader.
            var c = compression;

            if (c == TiffCompression.LZW)
                lzwStringTable = new int[4096];

            if (tileWidth == 0)
            {
                // Strip
                uint[] stripOffsets = ReadStripOffsets(s, decoder);
                int[] stripCounts = ReadCounts(s, decoder, ExifTagId.u);

                // Rows per strip
                int stripSize = rowsPerStrip;

                // For compressed formats the buffer is full strip
                if (c == TiffCompression.Deflate || v != 8 && c != TiffCompression.NoCompression)
                    buffer = new byte[(int) (((long) stripSize * w * v + 7) >> 3)];

                // The buffer above holds one whole strip of packed samples, computed in long so
                // that the bit count cannot overflow int. For 16 rows of 1000 pixels at 12 bits it
                // is (16 * 1000 * 12 + 7) >> 3 = 24000 bytes. Depth 8 with LZW or PackBits needs
                // no buffer, since those write straight into the bitmap.
                int i = 0, j;

                if (v == 8)
                {
                    // Depth 8 has one byte per pixel on both sides, so a strip's j * w bytes are
                    // decoded straight into the bitmap rows.
                    for (int stripY = 0; h > 0; stripY += j, i++)
                    {
                        // [per strip]
                        j = Math.Min(stripSize, h);
                        h -= j;

                        s.Seek(bias + stripOffsets[i], SeekOrigin.Begin);
                        int l = stripCounts[i];

                        decoder.LoadFrom(s, l);
                        byte* outData = decoder.DataPointer;
                        // Bitmap rows are w bytes apart and contiguous, so j rows form one j * w
                        // byte block.
                        byte* outPtr = bitmap.GetRowPointer(stripY);

                        switch (c)
                        {
                            // Raw bits
                            case TiffCompression.NoCompression:
                            {
                                // One byte per pixel: a 4-row strip of 10 pixels copies at most 40
                                // bytes.
                                int rowStride = j * w;

                                Buffer.MemoryCopy(outData, outPtr, rowStride, Math.Min(l, rowStride));
                                break;
                            }

                            // LZW
                            case TiffCompression.LZW:
                                // UndoPredictor8 works row by row over w-byte rows, matching the
                                // bitmap stride.
                                DecodeLzw(outData, outPtr, l, lzwStringTable!);

                                if (usePredictor)
                                    UndoPredictor8(outPtr, j, w);
                                break;

                            // Zip
                            case TiffCompression.Deflate:
                            {
                                int rowStride = j * w;

                                // The Deflate buffer was sized for a full strip; only this strip's
                                // j * w bytes are inflated.
                                Inflate(outData, buffer!, l, rowStride);

                                fixed (byte* decompressed = buffer)
                                {
                                    if (usePredictor)
                                        UndoPredictor8(decompressed, j, w);

                                    Buffer.MemoryCopy(decompressed, outPtr, rowStride, rowStride);
                                }

                                break;
                            }

                            // PackBits
                            case TiffCompression.PackBits:
                                // PackBits output for 8-bit data is already in bitmap layout.
                                UnpackBits(outData, outPtr, l);
                                break;

                            default:
                                ThrowUnexpectedData();
                                break;
                        }
                    }
                }
                else
                {
                    // One BitReader serves every strip; SetBuffer points it at each strip's packed
                    // data.
                    var unpacker = new BitReader();

                    for (int stripY = 0; h > 0; stripY += j, i++)
                    {
                        // [per strip]
                        j = Math.Min(stripSize, h);
                        // u is the number of samples in this strip. ExpandSamples writes exactly u
                        // bytes at step 1, whatever the packed size of the strip.
                        int u = j * w;
                        h -= j;

                        s.Seek(bias + stripOffsets[i], SeekOrigin.Begin);
                        int l = stripCounts[i];

                        decoder.LoadFrom(s, l);
                        byte* outData = decoder.DataPointer;
                        byte* outPtr = bitmap.GetRowPointer(stripY);

                        switch (c)
                        {
                            // Raw bits
                            case TiffCompression.NoCompression:
                                // Uncompressed samples are widened straight from the loaded strip
                                // data, with no copy.
                                unpacker.SetBuffer(outData);

                                // Reads u samples as one continuous bit stream; no padding is
                                // skipped at row ends.
                                ExpandSamples(unpacker, outPtr, 1, v, u);
                                break;

                            // LZW
                            case TiffCompression.LZW:
                            {
                                // LZW decodes into the packed buffer first, because the bitmap
                                // only has room for the widened 8-bit samples.
                                fixed (byte* decompressed = buffer)
                                {
                                    DecodeLzw(outData, decompressed, l, lzwStringTable!);

                                    unpacker.SetBuffer(decompressed);

                                    // With the predictor, the differences are summed at the stored
                                    // depth before widening. Summing after scaling to 8 bits would
                                    // give different values for any depth other than 8.
                                    if (usePredictor)
                                        ExpandSamplesWithPredictor(unpacker, outPtr, 1, v, j, w);
                                    else
                                        ExpandSamples(unpacker, outPtr, 1, v, u);
                                }

                                break;
                            }

                            // Zip
                            case TiffCompression.Deflate:
                            {
                                // The Deflate output size is the packed size of this strip: 4 rows
                                // of 10 pixels at 4 bits give (40 * 4 + 7) >> 3 = 20 bytes.
                                int decompressedSize = (int) (((long) u * v + 7) >> 3);

                                Inflate(outData, buffer!, l, decompressedSize);

                                fixed (byte* decompressed = buffer)
                                {
                                    // The BitReader reads the inflated data from the start of the
                                    // pinned buffer.
                                    unpacker.SetBuffer(decompressed);

                                    if (usePredictor)
                                        ExpandSamplesWithPredictor(unpacker, outPtr, 1, v, j, w);
                                    else
                                        ExpandSamples(unpacker, outPtr, 1, v, u);
                                }

                                break;
                            }

                            // PackBits
                            case TiffCompression.PackBits:
                            {
                                fixed (byte* decompressed = buffer)
                                {
                                    // PackBits also expands into the packed buffer, because its
                                    // output is still at the stored depth.
                                    UnpackBits(outData, decompressed, l);
                                    unpacker.SetBuffer(decompressed);

                                    ExpandSamples(unpacker, outPtr, 1, v, u);
                                }

                                break;
                            }

                            default:
                                ThrowUnexpectedData();
                                break;
                        }
                    }
                }
            }
            else
            {
                // Tile
                uint[] tileOffsets = ReadTileOffsets(s, decoder);
                int[] tileCounts = ReadCounts(s, decoder, ExifTagId.ay);

                int tileWidth = this.tileWidth;
                int tileHeight = tileLength;

                // Same tile grid as the bilevel reader; the offset count must match it.
                int tileCount = ((w + tileWidth - 1) / tileWidth) * ((h + tileHeight - 1) / tileHeight);

                // Already validated
                if (tileCount != tileOffsets.Length)
                    ThrowUnexpectedData();

                // Packed bytes per tile row, rounded up: a 256-pixel tile at 12 bits needs 384
                // bytes, and at 4 bits 128.
                int rowStride = (int) (((long) tileWidth * v + 7) >> 3);
                buffer = new byte[tileHeight * rowStride];

                fixed (byte* tile = buffer)
                {
                    byte* tilePos = tile;

                    // 8-bit tiles are handled as bytes. Other depths go through SampleUnpacker,
                    // which reads from the packed tile buffer.
                    if (v == 8)
                    {
                        // For 8-bit tiles the buffer row stride equals tileWidth, and the bitmap
                        // stride equals the image width.
                        var dataWriter = new TilePredictor(tilePos, tileWidth, tileHeight, bitmap.fm_, w, h);

                        // [per tile]
                        for (int i = 0; i < tileCount; i++)
                        {
                            s.Seek(bias + tileOffsets[i], SeekOrigin.Begin);
                            int l = tileCounts[i];

                            decoder.LoadFrom(s, l);
                            byte* outData = decoder.DataPointer;

                            switch (c)
                            {
                                case TiffCompression.NoCompression:
                                    // The count is capped by both l and the tile buffer's length,
                                    // as in the other tile readers.
                                    PixelOps.fy(outData, tilePos, Math.Min(l, buffer.Length));
                                    break;

                                case TiffCompression.LZW:
                                    // LZW and Deflate decode into the tile buffer, and the
                                    // predictor is undone there before the tile is handed on.
                                    DecodeLzw(outData, tilePos, l, lzwStringTable!);

                                    if (usePredictor)
                                        UndoPredictor8(tilePos, tileHeight, tileWidth);
                                    break;

                                case TiffCompression.Deflate:
                                    Inflate(outData, buffer, l, tileHeight * tileWidth);

                                    if (usePredictor)
                                        UndoPredictor8(tilePos, tileHeight, tileWidth);
                                    break;

                                case TiffCompression.PackBits:
                                    UnpackBits(outData, tilePos, l);
                                    break;

                                default:
                                    ThrowUnexpectedData();
                                    break;
                            }

                            dataWriter.CopyTiles();
                        }
                    }
                    else
                    {
                        var unpacker = new BitReader();
                        // SampleUnpacker receives the depth, tile size, bitmap memory, image size
                        // and a pixel step of 1. The predictor flag goes to UnpackRow instead of
                        // the packed buffer being processed first.
                        var dataWriter = new SampleUnpacker(unpacker, v, tileWidth, tileHeight, bitmap.fm_, w, h, 1);

                        // [per tile]
                        for (int i = 0; i < tileCount; i++)
                        {
                            s.Seek(bias + tileOffsets[i], SeekOrigin.Begin);
                            int l = tileCounts[i];

                            decoder.LoadFrom(s, l);
                            byte* outData = decoder.DataPointer;

                            switch (c)
                            {
                                case TiffCompression.NoCompression:
                                    // Raw packed tiles are copied into the tile buffer so that
                                    // every compression leaves the same buffer layout for the
                                    // unpacker.
                                    PixelOps.fy(outData, tilePos, Math.Min(l, buffer.Length));
                                    break;

                                case TiffCompression.LZW:
                                    DecodeLzw(outData, tilePos, l, lzwStringTable!);
                                    break;

                                case TiffCompression.Deflate:
                                    // Deflate output for a packed tile is tileHeight rows of
                                    // rowStride bytes.
                                    Inflate(outData, buffer, l, tileHeight * rowStride);
                                    break;

                                case TiffCompression.PackBits:
                                    UnpackBits(outData, tilePos, l);
                                    break;

                                default:
                                    ThrowUnexpectedData();
                                    break;
                            }

                            // Prepare the data to be read
                            unpacker.SetBuffer(tilePos);
                            // Called once per tile, right after the BitReader has been pointed at
                            // the tile's start, so each tile begins reading at its first bit.
                            dataWriter.UnpackRow(usePredictor);
                        }
                    }
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Decodes a 4-bit palette frame into an Indexed4bppBitmap, two pixels per byte, with rows
        /// padded to a whole byte. The palette and ICC profile are read before any pixel data, and
        /// both reads move the shared stream, which is one reason every strip or tile read seeks
        /// first.
        /// </summary>
        public unsafe Indexed4bppBitmap? ReadAsIndexed4bppBitmap(bool cloneExif = true)
        {
            if (validationResult != 0)
                ThrowValidationError();

            // Returns null rather than throwing when the frame is valid but is not a 4-bit palette
            // image.
            if (photometric != PhotometricInterpretation.d || bitsPerSample != 4)
                return null;

            if (tiffReader.IsDisposed)
                throw new ObjectDisposedException(tiffReader.GetType().ToString());

            Stream s = tiffReader.Stream;
            long bias = tiffReader.StreamStartPosition;
            BufferReader decoder = tiffReader.StreamReader;

            // ReadPalette needs the color map entry, whose presence ParseDirectory checks for
            // photometric d.
            PaletteEntry[] palette = ReadPalette(s, decoder);
            int w = imageWidth, h = imageLength;

            // opaque and premultiplied come from the extra samples entry and describe the alpha of
            // the palette that ReadPalette fills.
            var bitmap = new Indexed4bppBitmap(palette, w, h, opaque, premultiplied, false, dpiX, dpiY)
            {
                ExifProfile = cloneExif ? exifProfile?.Clone() : exifProfile,
                IccProfileData = ReadIccProfile(s),
                License = tiffReader.License
            };

            // As in the other readers, the buffer is only needed for Deflate strips and for tiles.
            byte[]? buffer = null;
            int[]? lzwStringTable = null;
            var c = compression;

            if (c == TiffCompression.LZW)
                lzwStringTable = new int[4096];

            if (tileWidth == 0)
            {
                // Strip
                uint[] stripOffsets = ReadStripOffsets(s, decoder);
                int[] stripCounts = ReadCounts(s, decoder, ExifTagId.u);

                // Rows per strip
                int stripSize = rowsPerStrip;

                // For compressed formats the buffer is full strip
                if (c == TiffCompression.Deflate)
                    buffer = new byte[((w + 1) >> 1) * stripSize];

                int j;

                for (int i = 0, stripY = 0; h > 0; stripY += j, i++)
                {
                    j = Math.Min(stripSize, h);
                    h -= j;

                    s.Seek(bias + stripOffsets[i], SeekOrigin.Begin);
                    int l = stripCounts[i];

                    decoder.LoadFrom(s, l);
                    byte* outData = decoder.DataPointer;
                    byte* outPtr = bitmap.GetRowPointer(stripY);

                    switch (c)
                    {
                        // Raw bits
                        case TiffCompression.NoCompression:
                        {
                            // Two pixels per byte, each row padded: w = 5 gives 3 bytes per row,
                            // so a 2-row strip copies at most 6 bytes.
                            int rowStride = ((w + 1) >> 1) * j;

                            Buffer.MemoryCopy(outData, outPtr, rowStride, Math.Min(l, rowStride));
                            break;
                        }

                        // LZW
                        case TiffCompression.LZW:
                            // LZW output lands in bitmap layout directly, so the predictor runs in
                            // place.
                            DecodeLzw(outData, outPtr, l, lzwStringTable!);

                            // UndoPredictor4 handles both nibbles of each byte and the half-filled
                            // last byte of odd-width rows.
                            if (usePredictor)
                                UndoPredictor4(outPtr, j, w);
                            break;

                        // Zip
                        case TiffCompression.Deflate:
                        {
                            int rowStride = ((w + 1) >> 1) * j;

                            // Only this strip's packed rows are inflated into the full-strip
                            // buffer.
                            Inflate(outData, buffer!, l, rowStride);

                            fixed (byte* decompressed = buffer)
                            {
                                if (usePredictor)
                                    UndoPredictor4(decompressed, j, w);

                                Buffer.MemoryCopy(decompressed, outPtr, rowStride, rowStride);
                            }

                            break;
                        }

                        // PackBits
                        case TiffCompression.PackBits:
                            // PackBits output is already two pixels per byte, in bitmap layout.
                            UnpackBits(outData, outPtr, l);
                            break;

                        default:
                            ThrowUnexpectedData();
                            break;
                    }
                }
            }
            else
            {
                // Tile
                uint[] tileOffsets = ReadTileOffsets(s, decoder);
                int[] tileCounts = ReadCounts(s, decoder, ExifTagId.ay);

                int tileWidth = this.tileWidth;
                int tileHeight = tileLength;

                // Same tile grid formula as the other readers.
                int tileCount = ((w + tileWidth - 1) / tileWidth) * ((h + tileHeight - 1) / tileHeight);

                // Already validated
                if (tileCount != tileOffsets.Length)
                    ThrowUnexpectedData();

                // Tile width in bytes, two pixels per byte: a 256-pixel tile has 128-byte rows.
                // The predictor gets the pixel width back as tileWidth << 1.
                tileWidth >>= 1;

                // For compressed formats the buffer is full tile
                buffer = new byte[tileWidth * tileHeight];

                fixed (byte* tile = buffer)
                {
                    byte* tilePos = tile;
                    // The bitmap side uses (w + 1) >> 1 bytes per row, matching the strip copies.
                    var dataWriter = new TilePredictor(tilePos, tileWidth, tileHeight, bitmap.PixelDataPointer, (w + 1) >> 1, h);

                    // [per tile]
                    for (int i = 0; i < tileCount; i++)
                    {
                        s.Seek(bias + tileOffsets[i], SeekOrigin.Begin);
                        int l = tileCounts[i];

                        decoder.LoadFrom(s, l);
                        byte* outData = decoder.DataPointer;

                        switch (c)
                        {
                            case TiffCompression.NoCompression:
                                PixelOps.fy(outData, tilePos, Math.Min(l, buffer.Length));
                                break;

                            case TiffCompression.LZW:
                                DecodeLzw(outData, tilePos, l, lzwStringTable!);

                                if (usePredictor)
                                    UndoPredictor4(tilePos, tileHeight, tileWidth << 1);
                                break;

                            case TiffCompression.Deflate:
                                // Deflate fills tileHeight rows of tileWidth bytes, already
                                // converted to bytes above.
                                Inflate(outData, buffer, l, tileHeight * tileWidth);

                                if (usePredictor)
                                    UndoPredictor4(tilePos, tileHeight, tileWidth << 1);
                                break;

                            case TiffCompression.PackBits:
                                UnpackBits(outData, tilePos, l);
                                break;

                            default:
                                ThrowUnexpectedData();
                                break;
                        }

                        dataWriter.CopyTiles();
                    }
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Decodes an 8-bit palette frame into an Indexed8bppBitmap with one byte per pixel. Apart
        /// from the stride and the predictor routine, it follows the same strip and tile paths as
        /// the 4-bit reader.
        /// </summary>
        public unsafe Indexed8bppBitmap? ReadAsIndexed8bppBitmap(bool cloneExif = true)
        {
            if (validationResult != 0)
                ThrowValidationError();

            if (photometric != PhotometricInterpretation.d || bitsPerSample != 8)
                return null;

            if (tiffReader.IsDisposed)
                throw new ObjectDisposedException(tiffReader.GetType().ToString());

            Stream s = tiffReader.Stream;
            long bias = tiffReader.StreamStartPosition;
            BufferReader decoder = tiffReader.StreamReader;

            // Palette and ICC reads happen before any strip seek, as in the 4-bit reader.
            PaletteEntry[] palette = ReadPalette(s, decoder);
            int w = imageWidth, h = imageLength;

            var bitmap = new Indexed8bppBitmap(palette, w, h, opaque, premultiplied, dpiX, dpiY)
            {
                ExifProfile = cloneExif ? exifProfile?.Clone() : exifProfile,
                IccProfileData = ReadIccProfile(s),
                License = tiffReader.License
            };

            byte[]? buffer = null;
            int[]? lzwStringTable = null;
            var c = compression;

            if (c == TiffCompression.LZW)
                lzwStringTable = new int[4096];

            if (tileWidth == 0)
            {
                // Strip
                uint[] stripOffsets = ReadStripOffsets(s, decoder);
                int[] stripCounts = ReadCounts(s, decoder, ExifTagId.u);

                // Rows per strip
                int stripSize = rowsPerStrip;

                // For compressed formats the buffer is full strip
                if (c == TiffCompression.Deflate)
                    buffer = new byte[stripSize * w];

                int j;

                for (int i = 0, stripY = 0; h > 0; stripY += j, i++)
                {
                    j = Math.Min(stripSize, h);
                    h -= j;

                    s.Seek(bias + stripOffsets[i], SeekOrigin.Begin);
                    int l = stripCounts[i];

                    decoder.LoadFrom(s, l);
                    byte* outData = decoder.DataPointer;
                    // One byte per pixel, so j rows of this strip occupy j * w bytes from this
                    // pointer.
                    byte* outPtr = bitmap.RowPointer(stripY);

                    switch (c)
                    {
                        // Raw bits
                        case TiffCompression.NoCompression:
                        {
                            int rowStride = j * w;

                            Buffer.MemoryCopy(outData, outPtr, rowStride, Math.Min(l, rowStride));
                            break;
                        }

                        // LZW
                        case TiffCompression.LZW:
                            DecodeLzw(outData, outPtr, l, lzwStringTable!);

                            // UndoPredictor8 treats each of the j rows as w bytes, so palette
                            // indices are differenced like gray levels.
                            if (usePredictor)
                                UndoPredictor8(outPtr, j, w);
                            break;

                        // Zip
                        case TiffCompression.Deflate:
                        {
                            int rowStride = j * w;

                            // Only j * w bytes are inflated, even though the buffer holds a full
                            // strip.
                            Inflate(outData, buffer!, l, rowStride);

                            fixed (byte* decompressed = buffer)
                            {
                                if (usePredictor)
                                    UndoPredictor8(decompressed, j, w);

                                Buffer.MemoryCopy(decompressed, outPtr, rowStride, rowStride);
                            }

                            break;
                        }

                        // PackBits
                        case TiffCompression.PackBits:
                            UnpackBits(outData, outPtr, l);
                            break;

                        default:
                            ThrowUnexpectedData();
                            break;
                    }
                }
            }
            else
            {
                // Tile
                uint[] tileOffsets = ReadTileOffsets(s, decoder);
                int[] tileCounts = ReadCounts(s, decoder, ExifTagId.ay);

                int tileWidth = this.tileWidth;
                int tileHeight = tileLength;

                int tileCount = ((w + tileWidth - 1) / tileWidth) * ((h + tileHeight - 1) / tileHeight);

                // Already validated
                if (tileCount != tileOffsets.Length)
                    ThrowUnexpectedData();

                // For compressed formats the buffer is full tile
                buffer = new byte[tileWidth * tileHeight];

                fixed (byte* tile = buffer)
                {
                    byte* tilePos = tile;
                    // Tile rows are tileWidth bytes here, since each pixel is one byte, so no
                    // width conversion happens as in the 1- and 4-bit readers.
                    var dataWriter = new TilePredictor(tilePos, tileWidth, tileHeight, bitmap.PixelData, w, h);

                    // [per tile]
                    for (int i = 0; i < tileCount; i++)
                    {
                        s.Seek(bias + tileOffsets[i], SeekOrigin.Begin);
                        int l = tileCounts[i];

                        decoder.LoadFrom(s, l);
                        byte* outData = decoder.DataPointer;

                        switch (c)
                        {
                            case TiffCompression.NoCompression:
                                PixelOps.fy(outData, tilePos, Math.Min(l, buffer.Length));
                                break;

                            case TiffCompression.LZW:
                                DecodeLzw(outData, tilePos, l, lzwStringTable!);

                                if (usePredictor)
                                    UndoPredictor8(tilePos, tileHeight, tileWidth);
                                break;

                            case TiffCompression.Deflate:
                                // A tile of tileHeight by tileWidth bytes is inflated into the
                                // tile buffer and then differenced there.
                                Inflate(outData, buffer, l, tileHeight * tileWidth);

                                if (usePredictor)
                                    UndoPredictor8(tilePos, tileHeight, tileWidth);
                                break;

                            case TiffCompression.PackBits:
                                UnpackBits(outData, tilePos, l);
                                break;

                            default:
                                ThrowUnexpectedData();
                                break;
                        }

                        dataWriter.CopyTiles();
                    }
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Creates a GcBitmap carrying the reader's license and fills it through the overload
        /// below, cloning the EXIF profile.
        /// </summary>
        public GcBitmap ToGcBitmap()
        {
            var bmp = new GcBitmap {LicenseState = tiffReader.License};
            ToGcBitmap(bmp, true);
            return bmp;
        }

        /// <summary>
        /// Fills an existing GcBitmap from this frame. RGB frames go through ReadRgb. Gray, bilevel
        /// and palette frames are first decoded into their own bitmap type and then converted, and
        /// the using block disposes the intermediate bitmap. Every photometric value that passes
        /// validation is covered by the switch.
        /// </summary>
        public void ToGcBitmap(GcBitmap bmp, bool cloneExif)
        {
            if (bmp == null)
                throw new ArgumentNullException("bmp");

            // Validation is checked before the disposed state, so an invalid frame reports its
            // validation error first.
            if (validationResult != 0)
                ThrowValidationError();

            if (tiffReader.IsDisposed)
                throw new ObjectDisposedException(tiffReader.GetType().ToString());

            switch (photometric)
            {
                case PhotometricInterpretation.c:
                    ReadRgb(bmp, cloneExif);
                    break;

                case PhotometricInterpretation.a:
                case PhotometricInterpretation.b:
                case PhotometricInterpretation.e:
                    // The depth chooses between the bilevel and the gray reader; only one-bit
                    // frames take the bilevel path.
                    if (bitsPerSample == 1)
                    {
                        // cloneExif applies when the intermediate bitmap is built, and the
                        // conversion call then passes false.
                        using (var tmpBitmap = ReadAsBilevelBitmap(cloneExif)) tmpBitmap.ToGcBitmap(bmp, false);
                    }
                    else
                    {
                        using (var tmpBitmap = ReadAsGrayscaleBitmap(cloneExif)) tmpBitmap.ToGcBitmap(bmp, false);
                    }

                    break;

                case PhotometricInterpretation.d:
                    // Depth 4 takes the 4-bit reader; every other depth that passed validation
                    // here is 8.
                    if (bitsPerSample == 4)
                    {
                        using (var tmpBitmap = ReadAsIndexed4bppBitmap(cloneExif)) tmpBitmap.ToGcBitmap(bmp, false);
                    }
                    else
                    {
                        using (var tmpBitmap = ReadAsIndexed8bppBitmap(cloneExif)) tmpBitmap.ToGcBitmap(bmp, false);
                    }

                    break;
            }
        }

        /// <summary>
        /// Creates an Image that refers to this frame by index, size, resolution and EXIF profile
        /// instead of decoding pixels. binding decides whether the image refers to the reader's
        /// file path, shares its stream, or holds a copy of the file bytes.
        /// </summary>
        public GrapeCity.Documents.Drawing.Image ToImage(ImageBinding binding = ImageBinding.FilePath)
        {
            var reader = tiffReader;

            if (reader.IsDisposed)
                throw new ObjectDisposedException(reader.GetType().ToString());

            GrapeCity.Documents.Drawing.Image image = GrapeCity.Documents.Drawing.Image.CreateTiff(frameIndex, imageWidth, imageLength, dpiX, dpiY, exifProfile);

            if (binding == ImageBinding.FilePath)
            {
                // FilePath binding needs the reader to know a path, and throws when it is null.
                if (reader.FilePath == null)
                    throw new Exception(Strings.NoFilePathSpecified);

                image.FilePath = reader.FilePath;
            }
            else if (binding == ImageBinding.Stream)
            {
                // The image shares the reader's stream object and start position, so both read
                // from the same stream.
                image.Stream = reader.Stream;
                image.StreamStartPosition = reader.StreamStartPosition;

                // When the reader owns its stream, every image bound this way shares one
                // ReferenceCounter stored on the reader. The counter is created on first use and
                // incremented once per image, and the image is marked as owning the stream as
                // well.
                if (reader.OwnStream)
                {
                    image.OwnStream = true;

                    var holder = reader.Lease;
                    if (holder == null)
                    {
                        holder = new ReferenceCounter();
                        reader.Lease = holder;
                    }

                    holder.Increment();
                    image.StreamRefCount = holder;
                }
            }
            else if (binding == ImageBinding.InMemoryData)
            {
                // Bytes are cached through a weak reference on the reader. Several images built
                // with InMemoryData share one array while it is alive, and the stream is read
                // again only after the array has been collected.
                var weakRef = reader.CachedBytes;

                if (weakRef == null || !weakRef.TryGetTarget(out byte[]? data))
                {
                    var s = reader.Stream;
                    // Length from the start position to the end of the stream, cast to int, so the
                    // whole file portion must fit in one array.
                    int l = (int) (s.Length - reader.StreamStartPosition);

                    s.Seek(reader.StreamStartPosition, SeekOrigin.Begin);
                    data = BitFlags.bi(s, l);

                    // A new weak reference replaces any cleared one, so the next call can reuse
                    // this array.
                    reader.CachedBytes = new WeakReference<byte[]>(data);
                }

                image.InMemoryData = data;
            }
            else
                throw new ArgumentException(Strings.UnknownImageBinding, "binding");

            // Binding is recorded on the image after the matching source has been set.
            image.Binding = binding;
            return image;
        }
        #endregion

        #region Internal functions

        #region Read TIFF file and frame

        /// <summary>
        /// Reads one image directory from the stream's current position: a 2-byte entry count, then
        /// 12 bytes per entry and the 4-byte offset of the next directory, all loaded at once. Each
        /// kept entry holds its tag, type, count and a 32-bit value that is either the data itself
        /// or an offset. Entries with unknown tags or types are dropped. Returns the next directory
        /// offset and leaves the frame parsed and validated.
        /// </summary>
        internal uint ReadDirectory(BufferReader buffer)
        {
            var tags = entries;

            buffer.LoadFrom(tiffReader.Stream, 2);
            // No Seek precedes this read, so the caller must have placed the stream at the
            // directory start.
            int entryCount = buffer.ReadUInt16();

            // Load the entries and the offset of the next IFD
            buffer.LoadFrom(tiffReader.Stream, entryCount * 12 + 4);

            // Read tags
            for (int i = 0; i < entryCount; i++)
            {
                // Fields are read in the order of the 12-byte layout: 2-byte tag, 2-byte type,
                // 4-byte count, then 4 bytes of value or offset. Every branch below consumes
                // exactly those last 4 bytes, so the next entry starts aligned.
                var tag = ToKnownTag(buffer.ReadUInt16());
                var fieldType = ToFieldType(buffer.ReadUInt16());
                int count = buffer.ReadInt32();
                uint inLineValue;

                switch (fieldType)
                {
                    case TiffFieldType.d: // 2 bytes
                    case TiffFieldType.i: // 2 bytes

                        // A single 2-byte value sits in the first half of the 4 value bytes, and
                        // the padding is skipped. Type i is read signed and sign-extends into the
                        // uint, so -1 becomes 0xFFFFFFFF.
                        if (count == 1)
                        {
                            inLineValue = (uint) (fieldType == TiffFieldType.d ? buffer.ReadUInt16() : buffer.ReadInt16());
                            buffer.Position += sizeof(ushort);
                        }
                        else if (count == 2)
                        {
                            // Two 2-byte values are packed with the first in the low half and the
                            // second in the high half; ReadCounts and ReadStripOffsets split them
                            // back in that order.
                            inLineValue = (uint) buffer.ReadUInt16();
                            inLineValue |= (uint) (buffer.ReadUInt16() << sizeof(ushort) * 8);
                        }
                        else
                        {
                            // Offset
                            inLineValue = buffer.ReadUInt32();
                        }

                        break;

                    case TiffFieldType.b: // 1 byte
                    case TiffFieldType.c:
                    case TiffFieldType.g:
                    case TiffFieldType.h:

                        // One-byte types pack up to four values low byte first, the first value in
                        // bits 0 to 7. Larger counts leave an offset. Example: bytes 0x41 0x42
                        // 0x00 with count 3 give 0x00004241, which ReadString turns back into
                        // characters.
                        switch (count)
                        {
                            case 1:
                                inLineValue = (uint) buffer.ReadByte();
                                buffer.Position += 3;
                                break;

                            case 2:
                                inLineValue = (uint) buffer.ReadByte();
                                inLineValue |= (uint) (buffer.ReadByte() << 8);
                                buffer.Position += 2;
                                break;

                            case 3:
                                inLineValue = (uint) buffer.ReadByte();
                                inLineValue |= (uint) (buffer.ReadByte() << 8);
                                inLineValue |= (uint) (buffer.ReadByte() << 16);
                                buffer.Position += 1;
                                break;

                            case 4:
                                inLineValue = (uint) buffer.ReadByte();
                                inLineValue |= (uint) (buffer.ReadByte() << 8);
                                inLineValue |= (uint) (buffer.ReadByte() << 16);
                                inLineValue |= (uint) (buffer.ReadByte() << 24);
                                break;

                            default:
                                inLineValue = buffer.ReadUInt32();
                                break;
                        }

                        break;

                    // All other types keep the 4 raw bytes, read in the file's byte order.
                    default:
                        inLineValue = buffer.ReadUInt32();
                        break;
                }

                // An entry is dropped when either its tag or its type is unknown.
                if (tag != ExifTagId.a && fieldType != TiffFieldType.a)
                    tags.Add(new RawIfdEntry(tag, fieldType, count, inLineValue));
            }

            // Sorting will be used by the Find function
            tags.Sort();

            // Read next IFD inline offset
            uint nextIfd = buffer.ReadUInt32();

            // Set the Ifd
            ParseDirectory(buffer);

            // nextIfd was taken from the buffer before ParseDirectory reloaded it and moved the
            // stream for resolution and other values, so the caller must seek to nextIfd itself.
            return nextIfd;
        }

        /// <summary>
        /// Derives every frame property from the sorted entries and leaves one
        /// TiffValidationResult. Dimension, photometric and compression errors are assigned
        /// unconditionally, so a later one replaces an earlier one. The predictor, extra samples,
        /// depth and layout checks apply only while the result is still Success, so among them the
        /// first failure wins. Values stored elsewhere in the file are read by seeking the stream
        /// and reloading the shared buffer.
        /// </summary>
        private void ParseDirectory(BufferReader buffer)
        {
            var s = tiffReader.Stream;

            // Parsing
            var id = TiffValidationResult.Success;

            // The entry under ExifTagId.e gives imageLength and the one under ExifTagId.d gives
            // imageWidth. The cast to int turns values at or above 2^31 negative, which the check
            // below reports as a zero-sized frame.
            var entry = FindEntry(ExifTagId.e);

            if (entry != null)
                imageLength = (int) entry.h;

            entry = FindEntry(ExifTagId.d);

            if (entry != null)
                imageWidth = (int) entry.h;

            // A missing dimension entry leaves the field at 0 and lands here as well.
            if (imageLength <= 0 || imageWidth <= 0)
                id = TiffValidationResult.ZeroSizedTiffFrame;

            PhotometricInterpretation interpretation = PhotometricInterpretation.f;

            entry = FindEntry(ExifTagId.h);

            if (entry != null)
                interpretation = ToPhotometric((int) entry.h);

            // Stored even when unsupported, so ThrowValidationError can report the raw value from
            // the entry.
            photometric = interpretation;

            if (interpretation == PhotometricInterpretation.f)
                id = TiffValidationResult.UnsupportedPhotometricInterpretation;

            // Parse planar configuration
            entry = FindEntry(ExifTagId.z);

            // Only the value 2 means separate planes; any other value, or no entry, keeps the
            // interleaved layout.
            if (entry != null)
                planarSeparate = entry.h == 2U;

            // Parse compression
            var compression = TiffCompression.NoCompression;

            entry = FindEntry(ExifTagId.g);

            if (entry != null)
                compression = ToCompression((int) entry.h);

            // Stored even when it maps to DontCare; decoding never uses it because validation has
            // failed.
            this.compression = compression;

            if (compression == TiffCompression.DontCare)
                id = TiffValidationResult.UnsupportedCompressionScheme;

            // Parse prediction
            entry = FindEntry(ExifTagId.aq);

            if (entry != null)
            {
                // Only the value 2 turns on horizontal differencing. It is valid only with Deflate
                // and LZW; with any other scheme the frame fails unless an earlier error was
                // already recorded.
                usePredictor = entry.h == 2U;

                if (usePredictor && compression != TiffCompression.Deflate && compression != TiffCompression.LZW &&
                    id == TiffValidationResult.Success)
                    id = TiffValidationResult.UnsupportedDifferencingPredictor;
            }

            // Parse T4 options
            entry = FindEntry(ExifTagId.ah);

            // Only bit 0 of the options is used; the other bits are ignored.
            if (entry != null)
                twoDimensionalCoding = (entry.h & 1U) != 0;

            // Parse X resolution
            entry = FindEntry(ExifTagId.x);

            // A missing resolution, or a type other than f, defaults to 96. Otherwise the value is
            // one 8-byte rational at the entry's offset.
            if (entry == null || entry.f != TiffFieldType.f)
                dpiX = 96;
            else
            {
                s.Seek(tiffReader.StreamStartPosition + entry.h, SeekOrigin.Begin);
                buffer.LoadFrom(s, 8);

                dpiX = buffer.ReadRational();
            }

            // Parse Y resolution
            entry = FindEntry(ExifTagId.y);

            if (entry == null || entry.f != TiffFieldType.f)
                dpiY = 96;
            else
            {
                s.Seek(tiffReader.StreamStartPosition + entry.h, SeekOrigin.Begin);
                buffer.LoadFrom(s, 8);

                dpiY = buffer.ReadRational();
            }

            // Convert centimeters to inches
            entry = FindEntry(ExifTagId.aj);

            // Unit value 3 scales both axes by 2.54, so 118.11 per centimeter becomes about 300
            // dpi. The default 96 is scaled too when the unit says centimeters.
            if (entry != null && entry.h == 3)
            {
                dpiX *= 2.54f;
                dpiY *= 2.54f;
            }

            // Parse orientation
            entry = FindEntry(ExifTagId.r);

            if (entry != null)
            {
                // Values 1 to 8 map to the eight TiffOrientation members. Anything else leaves
                // orientation at its default, which CreateExifProfile then skips.
                switch (entry.h)
                {
                    case 1:
                        orientation = TiffOrientation.TopLeft;
                        break;

                    case 2:
                        orientation = TiffOrientation.TopRight;
                        break;

                    case 3:
                        orientation = TiffOrientation.BottomRight;
                        break;

                    case 4:
                        orientation = TiffOrientation.BottomLeft;
                        break;

                    case 5:
                        orientation = TiffOrientation.LeftTop;
                        break;

                    case 6:
                        orientation = TiffOrientation.RightTop;
                        break;

                    case 7:
                        orientation = TiffOrientation.RightBottom;
                        break;

                    case 8:
                        orientation = TiffOrientation.LeftBottom;
                        break;
                }
            }

            // Parse White point
            entry = FindEntry(ExifTagId.ar);

            // Requires g to be 2 and the type to be f; the two rationals take 16 bytes at the
            // offset.
            if (entry != null && entry.g == 2 && entry.f == TiffFieldType.f)
            {
                s.Seek(tiffReader.StreamStartPosition + entry.h, SeekOrigin.Begin);
                buffer.LoadFrom(s, 16);

                whitePoint = new float[2];
                whitePoint[0] = buffer.ReadRational();
                whitePoint[1] = buffer.ReadRational();
            }

            // Parse Chromaticities
            entry = FindEntry(ExifTagId.@as);

            // Six rationals of type f, 48 bytes. The array is assigned to primaryChromaticities
            // before the six values are read into it.
            if (entry != null && entry.g == 6 && entry.f == TiffFieldType.f)
            {
                s.Seek(tiffReader.StreamStartPosition + entry.h, SeekOrigin.Begin);
                buffer.LoadFrom(s, 48);

                var c = new float[6];
                primaryChromaticities = c;

                for (int i = 0; i < 6; i++)
                    c[i] = buffer.ReadRational();
            }

            // Create the Exif profile and load main tags
            CreateExifProfile();

            // Sub directory pointers
            entry = FindEntry(ExifTagId.ct);

            // The profile must exist before these sub-directory reads, which call into it.
            // CreateExifProfile runs after resolution, orientation, white point and chromaticities
            // because it copies those fields.
            if (entry != null)
            {
                // The pointer is followed only for types e and n. The sub-directory gets its own
                // BufferReader2 with the main buffer's byte order instead of the shared
                // StreamReader.
                if (entry.f == TiffFieldType.e || entry.f == TiffFieldType.n)
                {
                    using (var subBuffer = new BufferReader2())
                    {
                        subBuffer.BigEndian = buffer.BigEndian;

                        var list = new List<ExifValue>(50);
                        long bias = tiffReader.StreamStartPosition;

                        // After exifProfile.z returns, every ExifValue in list gets ReadData with
                        // the stream, the sub buffer and bias.
                        exifProfile!.z(s, subBuffer, list, bias, entry.h);

                        for (int i = 0; i < list.Count; i++)
                            list[i].ReadData(s, subBuffer, bias);
                    }
                }
            }

            entry = FindEntry(ExifTagId.cw);

            if (entry != null)
            {
                // Same handling for the second sub-directory pointer, through exifProfile.ab.
                if (entry.f == TiffFieldType.e || entry.f == TiffFieldType.n)
                {
                    using (var subBuffer = new BufferReader2())
                    {
                        subBuffer.BigEndian = buffer.BigEndian;

                        var list = new List<ExifValue>(30);
                        long bias = tiffReader.StreamStartPosition;

                        exifProfile!.ab(s, subBuffer, list, bias, entry.h);

                        for (int i = 0; i < list.Count; i++)
                            list[i].ReadData(s, subBuffer, bias);
                    }
                }
            }

            // Parse extra samples:
            // 00 is unspecified
            // 01 associated alpha (pre-multiplied)
            // 02 unassociated alpha
            opaque = true;

            entry = FindEntry(ExifTagId.bi);

            // Any extra samples entry other than a single value 1 or 2 fails validation, so images
            // with more than one extra channel are rejected rather than decoded without alpha.
            if (entry != null && entry.g > 0)
            {
                // The image contains a single alpha field
                if (entry.g == 1 && (entry.h == 1 || entry.h == 2))
                {
                    opaque = false;
                    // Set alpha mode
                    premultiplied = entry.h == 1;
                }
                else if (id == TiffValidationResult.Success)
                    id = TiffValidationResult.UnexpectedExtraSamples;
            }

            // Parse samples per pixel
            entry = FindEntry(ExifTagId.s);

            // Defaults to one sample; the byte cast keeps only the low 8 bits of the value.
            if (entry != null)
                samplesPerPixel = (byte) entry.h;
            else
                samplesPerPixel = 1;

            // Parse bits per sample
            if (!ReadBitsPerSample(s, buffer) && id == TiffValidationResult.Success)
                id = TiffValidationResult.UnexpectedBitsPerSample;

            // Parse fill order
            entry = FindEntry(ExifTagId.l);

            // Fill order is read last, after the depth, because the validation below combines the
            // two.
            if (entry != null)
                reverseFillOrder = entry.h == 2U;

            // Now validate

            if (id == TiffValidationResult.Success)
            {
                // CCITT can't handle multiple samples per pixel
                if ((compression == TiffCompression.CCITT_1D ||
                     compression == TiffCompression.Group_3_Fax ||
                     compression == TiffCompression.Group_4_Fax) &&
                    (bitsPerSample > 1 || samplesPerPixel > 1))
                {
                    // CCITT data is one bit per pixel, so deeper or multi-sample images are
                    // rejected before the photometric checks.
                    id = TiffValidationResult.IncompatibleCompressionScheme;
                }
                else
                {
                    // Rules by photometric value: the gray values need one sample, RGB needs 3
                    // samples when opaque and 4 with alpha, and indexed needs one sample of 4 or 8
                    // bits plus a color map. Reversed fill order is allowed only for one-bit gray
                    // frames.
                    switch (interpretation)
                    {
                        case PhotometricInterpretation.a:
                        case PhotometricInterpretation.b:
                        case PhotometricInterpretation.e:
                            // Grayscale
                            if (samplesPerPixel != 1)
                                id = TiffValidationResult.MoreThanOneSamplePerPixel;
                            else if (bitsPerSample > 1 && reverseFillOrder)
                                id = TiffValidationResult.UnsupportedFillOrder;
                            break;

                        case PhotometricInterpretation.c:
                            // RGB(A)
                            if ((opaque && samplesPerPixel != 3) || (!opaque && samplesPerPixel != 4))
                                id = TiffValidationResult.UnsupportedRGBFormat;
                            else if (reverseFillOrder)
                                id = TiffValidationResult.UnsupportedFillOrder;
                            break;

                        case PhotometricInterpretation.d:
                            // Indexed
                            if (samplesPerPixel != 1)
                                id = TiffValidationResult.MoreThanOneSamplePerPixel;
                            else if (bitsPerSample != 4 && bitsPerSample != 8)
                                id = TiffValidationResult.UnsupportedIndexedFormat;
                            else if (reverseFillOrder)
                                id = TiffValidationResult.UnsupportedFillOrder;
                            else if (FindEntry(ExifTagId.at) == null)
                                id = TiffValidationResult.MissingColorMap;
                            break;
                    }
                }
            }

            // Parse tile width
            entry = FindEntry(ExifTagId.av);

            if (entry != null)
                tileWidth = (int) entry.h;

            // Parse tile length
            entry = FindEntry(ExifTagId.aw);

            if (entry != null)
                tileLength = (int) entry.h;

            // Parse arrangement information
            if (tileWidth <= 0 && tileLength <= 0)
            {
                // Strip
                entry = FindEntry(ExifTagId.t);

                // No rows-per-strip entry means a single strip holding the whole image.
                if (entry == null)
                    rowsPerStrip = imageLength;
                else
                {
                    rowsPerStrip = (int) entry.h;

                    if (0 >= rowsPerStrip)
                        rowsPerStrip = imageLength;
                }

                // Validate necessities
                if ((FindEntry(ExifTagId.q) == null || FindEntry(ExifTagId.u) == null) && id == TiffValidationResult.Success)
                    id = TiffValidationResult.NoStripOffsetsOrByteCounts;
            }
            else if (id == TiffValidationResult.Success)
            {
                // Tile

                // Validate tile sizes
                if (tileWidth <= 0 || tileLength <= 0)
                    id = TiffValidationResult.ZeroSizedFrameTile;
                else if ((tileWidth & 7) != 0)
                    id = TiffValidationResult.TileWidthIsNotMultipleOf16;
                // Validate necessities
                else if (FindEntry(ExifTagId.ax) == null || FindEntry(ExifTagId.ay) == null)
                    id = TiffValidationResult.NoTileOffsetsOrByteCounts;
            }

            // Tile checks run only when no earlier error exists. A frame with only one tile
            // dimension set fails with ZeroSizedFrameTile, and the width must be a multiple of 8
            // pixels, which the bilevel tile reader's >> 3 relies on.
            validationResult = id;
        }

        /// <summary>
        /// Builds a fresh ExifProfile from the parsed resolution, orientation and color values and
        /// from the text entries. Resolution is always given in inches because ParseDirectory has
        /// already converted centimeter values.
        /// </summary>
        private void CreateExifProfile()
        {
            var profile = new ExifProfile();

            if (orientation != 0)
                profile.Orientation = (ExifOrientation) orientation;

            profile.XResolution = dpiX;
            profile.YResolution = dpiY;
            profile.ResolutionUnit = ExifResolutionUnit.Inches;

            if (whitePoint != null)
                profile.WhitePoint = whitePoint;

            if (primaryChromaticities != null)
                profile.PrimaryChromaticities = primaryChromaticities;

            // A date string that the profile rejects with ArgumentException leaves DateTimeRaw
            // unassigned instead of failing the whole directory.
            try
            {
                profile.DateTimeRaw = ReadString(ExifTagId.an);
            }
            catch (ArgumentException)
            {
            }

            profile.ImageDescription = ReadString(ExifTagId.n);
            profile.Make = ReadString(ExifTagId.o);
            profile.Model = ReadString(ExifTagId.p);
            profile.Software = ReadString(ExifTagId.am);
            profile.Artist = ReadString(ExifTagId.ao);
            profile.Copyright = ReadString(ExifTagId.cs);

            exifProfile = profile;
        }

        /// <summary>
        /// Returns the text of a string entry, or an empty string when the tag is absent. When g is
        /// below 5, the characters come from the inline value h, low byte first, and the last byte
        /// is dropped as the terminator. Longer strings are loaded from the offset in h and passed
        /// to ReadAsciiString with the full length g.
        /// </summary>
        private string ReadString(ExifTagId a)
        {
            var field = FindEntry(a);

            if (field == null)
                return string.Empty;

            if (tiffReader.IsDisposed)
                throw new ObjectDisposedException(tiffReader.GetType().ToString());

            Stream s;
            BufferReader dec;

            if (field.g < 5)
            {
                // Convert the value in the offset to a string
                var sb = new StringBuilder();
                // Example: g = 3 with h = 0x00004241 appends 'A' and then 'B'; g = 0 gives l = -1
                // and an empty string.
                int l = field.g - 1;
                uint off = field.h;

                for (int i = 0; i < l; i++)
                {
                    sb.Append((char) (off & 0xFF));
                    off >>= sizeof(byte) * 8;
                }

                return sb.ToString();
            }

            s = tiffReader.Stream;
            dec = tiffReader.StreamReader;

            // The string is stored at the offset
            s.Seek(tiffReader.StreamStartPosition + field.h, SeekOrigin.Begin);
            dec.LoadFrom(s, field.g);
            return dec.ReadAsciiString(field.g);
        }

        /// <summary>
        /// Sets bitsPerSample or channelBits, and returns false when the depth entry does not fit
        /// samplesPerPixel. A missing entry means one bit, but only for one-sample frames.
        /// Otherwise the number of values must equal samplesPerPixel and each value must be 1 to
        /// 16.
        /// </summary>
        private bool ReadBitsPerSample(Stream a, BufferReader b)
        {
            var field = FindEntry(ExifTagId.f);

            if (field == null)
            {
                // Default to 1
                if (samplesPerPixel == 1)
                    bitsPerSample = 1;
                else
                    return false;
            }
            else
            {
                int l = field.g;

                if (l != samplesPerPixel)
                    return false;

                // Single value
                if (l == 1)
                {
                    bitsPerSample = (byte) field.h;

                    if (bitsPerSample < 1 || bitsPerSample > 16)
                        return false;
                }
                // Values stored at the offset
                else if (l > 2)
                {
                    // Three or more 2-byte depths do not fit in 4 bytes, so they are read from the
                    // offset.
                    a.Seek(tiffReader.StreamStartPosition + field.h, SeekOrigin.Begin);
                    b.LoadFrom(a, l * sizeof(ushort));

                    channelBits = new int[l];

                    for (int i = 0; i < l; i++)
                    {
                        int x = b.ReadUInt16();
                        channelBits[i] = x;

                        if (x < 1 || x > 16)
                            return false;
                    }

                    // Swapping the first and third depths puts the first stored sample at index 2
                    // and the third at index 0. ExpandRgb and the planar loops use that order when
                    // they write red at byte 2 and blue at byte 0 of each pixel.
                    int t = channelBits[0];
                    channelBits[0] = channelBits[2];
                    channelBits[2] = t;
                }
            }

            return true;
        }

        /// <summary>
        /// Decodes an RGB or RGBA frame into GcBitmap a, cloning EXIF when b is set. Output pixels
        /// are 4 bytes, with blue, green, red and alpha at offsets 0 to 3. Interleaved 8-bit data
        /// is handed to PixelOps helpers. Other depths are bit-unpacked by ExpandRgb or
        /// ExpandSamples. Separate planes are decoded for channel 2, 1, 0 and then 3, each written
        /// to its own byte of every pixel.
        /// </summary>
        private unsafe void ReadRgb(GcBitmap a, bool b)
        {
            Stream s = tiffReader.Stream;
            long bias = tiffReader.StreamStartPosition;
            BufferReader decoder = tiffReader.StreamReader;

            int w = imageWidth;
            bool isOpaque = opaque;
            bool planar = planarSeparate;

            // The target is sized and given its alpha mode before any strip is written.
            a.CreateImage(w, imageLength, isOpaque, dpiX, dpiY);
            a.ExifProfile = b ? exifProfile?.Clone() : exifProfile;
            a.IccProfileData = ReadIccProfile(s);

            byte[]? buffer = null;
            int[]? lzwStringTable = null;
            // Bytes per decoded 8-bit pixel: one for a single plane, three or four when
            // interleaved.
            int requiredChannelCount = planar ? 1 : isOpaque ? 3 : 4;

            int channelCount = 0, maxChannelWidth = 0;
            bool variate = false;

            // channelCount becomes the sum of the depths, that is, the bits per interleaved pixel:
            // 5-6-5 gives 16, with maxChannelWidth 6. Any depth other than 8 sets variate and
            // sends decoding through bit unpacking.
            for (int i = 0; i < samplesPerPixel; i++)
            {
                var bits = channelBits![i];
                channelCount += bits;

                if (maxChannelWidth < bits)
                    maxChannelWidth = bits;

                if (bits != 8)
                    variate = true;
            }

            // Separate planes don't write the alpha channel of an opaque image, so preset it
            if (planar && isOpaque)
                a.Clear(uint.MaxValue, null);

            var c = compression;

            if (c == TiffCompression.LZW)
                lzwStringTable = new int[4096];

            if (tileWidth == 0)
            {
                // Strip
                uint[] stripOffsets = ReadStripOffsets(s, decoder);
                int[] stripCounts = ReadCounts(s, decoder, ExifTagId.u);

                // Rows per strip
                int stripSize = rowsPerStrip;

                // For compressed formats the buffer is full strip
                if (c != TiffCompression.NoCompression)
                {
                    // 8-bit data needs stripSize * w bytes per plane, or per channel byte when
                    // interleaved. Other depths need the packed bit count of one strip, of the
                    // widest plane or of whole pixels. Example: 16 rows of 100 pixels at 5-6-5
                    // interleaved give (16 * 100 * 16 + 7) >> 3 = 3200 bytes.
                    if (!variate)
                        buffer = new byte[stripSize * w * requiredChannelCount];
                    else
                        buffer = new byte[(int) (((long) stripSize * w * (planar ? maxChannelWidth : channelCount) + 7) >> 3)];
                }

                // i indexes strips across all planes. With separate planes the offset array holds
                // every strip of the first plane, then the next, so i keeps counting through each
                // pass of the outer loop.
                int i = 0;

                // Planes are stored red, green, blue, then alpha
                int channel = 2;

                // Interleaved data takes one pass and separate planes one pass per plane, with h
                // reset to the full height at the start of each pass.
                while (true)
                {
                    int h = imageLength;

                    if (!variate)
                    {
                        int j;

                        for (int stripY = 0; h > 0; stripY += j, i++)
                        {
                            // [per strip]
                            j = Math.Min(stripSize, h);
                            // u is the number of pixels in this strip. Every sample count below is
                            // u: for one plane, or u whole pixels when interleaved.
                            int u = j * w;
                            h -= j;

                            // Start of this strip's rows in the 4-byte pixel memory; planar writes
                            // add channel to reach that channel's byte.
                            byte* outPtr = (byte*) a.GetRowPointer(stripY);

                            s.Seek(bias + stripOffsets[i], SeekOrigin.Begin);
                            int l = stripCounts[i];

                            decoder.LoadFrom(s, l);
                            byte* outData = decoder.DataPointer;

                            switch (c)
                            {
                                case TiffCompression.NoCompression:
                                    // Raw data is used straight from the loaded strip, so
                                    // uncompressed frames never allocate the buffer.
                                    if (planar)
                                        PixelOps.cf(outData, outPtr + channel, u);
                                    else
                                        PixelOps.ck(outData, outPtr, u, isOpaque);
                                    break;

                                // LZW
                                case TiffCompression.LZW:
                                {
                                    fixed (byte* decompressed = buffer)
                                    {
                                        // LZW output goes to the strip buffer because the decoded
                                        // layout differs from the 4-byte target pixels.
                                        DecodeLzw(outData, decompressed, l, lzwStringTable!);

                                        if (planar)
                                        {
                                            if (usePredictor)
                                                PixelOps.cg(decompressed, outPtr + channel, j, w);
                                            else
                                                PixelOps.cf(decompressed, outPtr + channel, u);
                                        }
                                        else
                                        {
                                            if (usePredictor)
                                                PixelOps.cl(decompressed, outPtr, j, w, isOpaque);
                                            else
                                                PixelOps.ck(decompressed, outPtr, u, isOpaque);
                                        }
                                    }
                                }
                                break;

                                // Zip
                                case TiffCompression.Deflate:
                                {
                                    // Deflate output holds u pixels of requiredChannelCount bytes:
                                    // 16 rows of 100 interleaved RGBA pixels give 6400 bytes.
                                    Inflate(outData, buffer!, l, u * requiredChannelCount);

                                    fixed (byte* decompressed = buffer)
                                    {
                                        if (planar)
                                        {
                                            if (usePredictor)
                                                PixelOps.cg(decompressed, outPtr + channel, j, w);
                                            else
                                                PixelOps.cf(decompressed, outPtr + channel, u);
                                        }
                                        else
                                        {
                                            if (usePredictor)
                                                PixelOps.cl(decompressed, outPtr, j, w, isOpaque);
                                            else
                                                PixelOps.ck(decompressed, outPtr, u, isOpaque);
                                        }
                                    }
                                }
                                break;

                                // PackBits
                                case TiffCompression.PackBits:
                                {
                                    fixed (byte* decompressed = buffer)
                                    {
                                        // PackBits also fills the strip buffer, and the same
                                        // layout conversion follows.
                                        UnpackBits(outData, decompressed, l);

                                        if (planar)
                                            PixelOps.cf(decompressed, outPtr + channel, u);
                                        else
                                            PixelOps.ck(decompressed, outPtr, u, isOpaque);
                                    }
                                }
                                break;

                                default:
                                    // Already validated
                                    ThrowUnexpectedData();
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // A fresh BitReader for the unpacking path; SetBuffer points it at each
                        // strip's data.
                        var unpacker = new BitReader();

                        // Bits per pixel of the unpacked data
                        int sampleBits = planar ? channelBits![channel] : channelCount;
                        int j;

                        for (int stripY = 0; h > 0; stripY += j, i++)
                        {
                            // [per strip]
                            j = Math.Min(stripSize, h);
                            int u = j * w;
                            h -= j;

                            byte* outPtr = (byte*) a.GetRowPointer(stripY);

                            s.Seek(bias + stripOffsets[i], SeekOrigin.Begin);
                            int l = stripCounts[i];

                            decoder.LoadFrom(s, l);
                            byte* outData = decoder.DataPointer;

                            switch (c)
                            {
                                case TiffCompression.NoCompression:
                                {
                                    // Prepare the data to be read
                                    unpacker.SetBuffer(outData);

                                    if (planar)
                                        ExpandSamples(unpacker, outPtr + channel, 4, sampleBits, u);
                                    else
                                        ExpandRgb(unpacker, outPtr, channelBits!, u, isOpaque);
                                }
                                break;

                                // LZW
                                case TiffCompression.LZW:
                                {
                                    fixed (byte* decompressed = buffer)
                                    {
                                        // The BitReader starts at the beginning of the LZW output
                                        // for every strip.
                                        DecodeLzw(outData, decompressed, l, lzwStringTable!);
                                        unpacker.SetBuffer(decompressed);

                                        if (planar)
                                        {
                                            if (usePredictor)
                                                ExpandSamplesWithPredictor(unpacker, outPtr + channel, 4, sampleBits, j, w);
                                            else
                                                ExpandSamples(unpacker, outPtr + channel, 4, sampleBits, u);
                                        }
                                        else
                                        {
                                            // Interleaved data with the predictor keeps a running
                                            // sum per channel across each row.
                                            if (usePredictor)
                                                ExpandRgbWithPredictor(unpacker, outPtr, channelBits!, j, w, isOpaque);
                                            else
                                                ExpandRgb(unpacker, outPtr, channelBits!, u, isOpaque);
                                        }
                                    }
                                }
                                break;

                                // Zip
                                case TiffCompression.Deflate:
                                {
                                    // Packed size of this strip: u samples of sampleBits bits,
                                    // rounded up to whole bytes.
                                    int decompressedSize = (int) (((long) u * sampleBits + 7) >> 3);

                                    Inflate(outData, buffer!, l, decompressedSize);

                                    fixed (byte* decompressed = buffer)
                                    {
                                        unpacker.SetBuffer(decompressed);

                                        if (planar)
                                        {
                                            if (usePredictor)
                                                ExpandSamplesWithPredictor(unpacker, outPtr + channel, 4, sampleBits, j, w);
                                            else
                                                ExpandSamples(unpacker, outPtr + channel, 4, sampleBits, u);
                                        }
                                        else
                                        {
                                            if (usePredictor)
                                                ExpandRgbWithPredictor(unpacker, outPtr, channelBits!, j, w, isOpaque);
                                            else
                                                ExpandRgb(unpacker, outPtr, channelBits!, u, isOpaque);
                                        }
                                    }
                                }
                                break;

                                // PackBits
                                case TiffCompression.PackBits:
                                {
                                    fixed (byte* decompressed = buffer)
                                    {
                                        // PackBits output stays packed and is unpacked from the
                                        // start of the buffer.
                                        UnpackBits(outData, decompressed, l);

                                        // Prepare the data to be read
                                        unpacker.SetBuffer(decompressed);

                                        if (planar)
                                            ExpandSamples(unpacker, outPtr + channel, 4, sampleBits, u);
                                        else
                                            ExpandRgb(unpacker, outPtr, channelBits!, u, isOpaque);
                                    }
                                }
                                break;

                                default:
                                    // Already validated
                                    ThrowUnexpectedData();
                                    break;
                            }
                        }
                    }

                    // Interleaved data needs one pass. Planar data steps through channels 2, 1 and
                    // 0, then 3 only when the image has alpha.
                    if (!planar)
                        break;

                    if (channel == 2)
                        channel = 1;
                    else if (channel == 1)
                        channel = 0;
                    else if (channel == 0 && !isOpaque)
                        channel = 3;
                    else
                        break;
                }
            }
            else
            {
                // Tile
                uint[] tileOffsets = ReadTileOffsets(s, decoder);
                int[] tileCounts = ReadCounts(s, decoder, ExifTagId.ay);

                int tileWidth = this.tileWidth;
                int tileHeight = tileLength;
                int h = imageLength;

                // Same tile grid as the other readers, counted for one plane.
                int tileCount = ((w + tileWidth - 1) / tileWidth) * ((h + tileHeight - 1) / tileHeight);

                // Interleaved tiles hold every channel, so the offset count must equal the tile
                // count; planar tiles repeat the grid once per sample.
                if (!planar)
                {
                    // Already validated
                    if (tileCount != tileOffsets.Length)
                        ThrowUnexpectedData();

                    if (!variate)
                    {
                        // 8-bit interleaved tiles are kept at requiredChannelCount bytes per pixel
                        // and passed to RgbPixelReader together with the predictor flag, so no
                        // predictor runs on the buffer first.
                        buffer = new byte[tileHeight * tileWidth * requiredChannelCount];

                        fixed (byte* tile = buffer)
                        {
                            byte* tilePos = tile;
                            // The reader keeps the pinned tilePos pointer, so the buffer must stay
                            // fixed and in place for the whole loop.
                            var dataWriter = new RgbPixelReader(tilePos, tileWidth, tileHeight, a.PixelPointer, w, h, isOpaque);

                            // [per tile]
                            for (int i = 0; i < tileCount; i++)
                            {
                                s.Seek(bias + tileOffsets[i], SeekOrigin.Begin);
                                int l = tileCounts[i];

                                decoder.LoadFrom(s, l);
                                byte* outData = decoder.DataPointer;

                                switch (c)
                                {
                                    case TiffCompression.NoCompression:
                                        PixelOps.fy(outData, tilePos, Math.Min(l, buffer.Length));
                                        break;

                                    case TiffCompression.LZW:
                                        DecodeLzw(outData, tilePos, l, lzwStringTable!);
                                        break;

                                    case TiffCompression.Deflate:
                                        // Deflate fills one whole tile of requiredChannelCount
                                        // bytes per pixel.
                                        Inflate(outData, buffer, l, tileHeight * tileWidth * requiredChannelCount);
                                        break;

                                    case TiffCompression.PackBits:
                                        UnpackBits(outData, tilePos, l);
                                        break;

                                    default:
                                        // Already validated
                                        ThrowUnexpectedData();
                                        break;
                                }

                                // Called after each tile is decoded, before the next one
                                // overwrites the buffer.
                                dataWriter.ReadTile(usePredictor);
                            }
                        }
                    }
                    else
                    {
                        // Packed bytes per tile row for interleaved pixels: a 64-pixel tile at 16
                        // bits per pixel needs 128 bytes.
                        int tileStride = (int) (((long) tileWidth * channelCount + 7) >> 3);

                        buffer = new byte[tileHeight * tileStride];

                        fixed (byte* tile = buffer)
                        {
                            byte* tilePos = tile;
                            var unpacker = new BitReader();
                            // PixelWriter receives the BitReader, the per-channel depths, the
                            // total bits per pixel, the tile size, the destination and the alpha
                            // flag.
                            var dataWriter = new PixelWriter(unpacker, channelBits!, channelCount, tileWidth, tileHeight, a.PixelPointer, w, h, isOpaque);

                            // [per tile]
                            for (int i = 0; i < tileCount; i++)
                            {
                                s.Seek(bias + tileOffsets[i], SeekOrigin.Begin);
                                int l = tileCounts[i];

                                decoder.LoadFrom(s, l);
                                byte* outData = decoder.DataPointer;

                                switch (c)
                                {
                                    case TiffCompression.NoCompression:
                                        PixelOps.fy(outData, tilePos, Math.Min(l, buffer.Length));
                                        break;

                                    case TiffCompression.LZW:
                                        DecodeLzw(outData, tilePos, l, lzwStringTable!);
                                        break;

                                    case TiffCompression.Deflate:
                                        Inflate(outData, buffer, l, tileHeight * tileStride);
                                        break;

                                    case TiffCompression.PackBits:
                                        UnpackBits(outData, tilePos, l);
                                        break;

                                    default:
                                        // Already validated
                                        ThrowUnexpectedData();
                                        break;
                                }

                                // Prepare the data to be read
                                unpacker.SetBuffer(tilePos);
                                // Called once per tile, right after the BitReader is set to the
                                // tile start.
                                dataWriter.WritePixels(usePredictor);
                            }
                        }
                    }
                }
                else
                {
                    // Already validated
                    if (tileCount * samplesPerPixel != tileOffsets.Length)
                        ThrowUnexpectedData();

                    // Planar tiles: all tiles of one plane precede the next plane in the offset
                    // array, so i runs through tileCount tiles per channel pass.
                    if (!variate)
                    {
                        // Every tile holds a single channel
                        buffer = new byte[tileHeight * tileWidth];

                        fixed (byte* tile = buffer)
                        {
                            byte* tilePos = tile;
                            var dataWriter = new PixelToBytesReader(tilePos, tileWidth, tileHeight, a.PixelPointer, w, h);
                            int i = 0;
                            int channel = 2;

                            while (true)
                            {
                                // Called once per plane, before any of that plane's tiles.
                                dataWriter.SetChannelOffset(channel);

                                // [per tile]
                                for (int tileX = 0; tileX < tileCount; tileX++)
                                {
                                    s.Seek(bias + tileOffsets[i], SeekOrigin.Begin);
                                    int l = tileCounts[i];

                                    decoder.LoadFrom(s, l);
                                    byte* outData = decoder.DataPointer;

                                    switch (c)
                                    {
                                        case TiffCompression.NoCompression:
                                            PixelOps.fy(outData, tilePos, Math.Min(l, buffer.Length));
                                            break;

                                        case TiffCompression.LZW:
                                            DecodeLzw(outData, tilePos, l, lzwStringTable!);
                                            break;

                                        case TiffCompression.Deflate:
                                            // A planar 8-bit tile is one byte per pixel,
                                            // tileHeight by tileWidth bytes.
                                            Inflate(outData, buffer, l, tileHeight * tileWidth);
                                            break;

                                        case TiffCompression.PackBits:
                                            UnpackBits(outData, tilePos, l);
                                            break;

                                        default:
                                            // Already validated
                                            ThrowUnexpectedData();
                                            break;
                                    }

                                    // The predictor flag is passed per tile; the buffer itself is
                                    // not differenced beforehand.
                                    dataWriter.CopyTile(usePredictor);

                                    i++;
                                }

                                if (channel == 2)
                                    channel = 1;
                                else if (channel == 1)
                                    channel = 0;
                                else if (channel == 0 && !isOpaque)
                                    channel = 3;
                                else
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Buffer large enough for a tile of the widest channel
                        buffer = new byte[(int) (((long) tileHeight * tileWidth * maxChannelWidth + 7) >> 3)];

                        // The buffer fits a tile of the widest plane, so planes with fewer bits
                        // reuse it with room to spare.
                        fixed (byte* tile = buffer)
                        {
                            byte* tilePos = tile;
                            var unpacker = new BitReader();
                            // The pixel step of 4 makes each plane land on one byte of the 4-byte
                            // target pixels.
                            var dataWriter = new SampleUnpacker(unpacker, maxChannelWidth, tileWidth, tileHeight, (byte*) a.PixelPointer, w, h, 4);
                            int i = 0;
                            int channel = 2;

                            while (true)
                            {
                                // Each plane may have its own depth, so SetLayout updates channel
                                // and bits before that plane's tiles.
                                int bits = channelBits![channel];

                                dataWriter.SetLayout(channel, bits);

                                // [per tile]
                                for (int tileX = 0; tileX < tileCount; tileX++)
                                {
                                    s.Seek(bias + tileOffsets[i], SeekOrigin.Begin);
                                    int l = tileCounts[i];

                                    decoder.LoadFrom(s, l);
                                    byte* outData = decoder.DataPointer;

                                    switch (c)
                                    {
                                        case TiffCompression.NoCompression:
                                            PixelOps.fy(outData, tilePos, Math.Min(l, buffer.Length));
                                            break;

                                        case TiffCompression.LZW:
                                            DecodeLzw(outData, tilePos, l, lzwStringTable!);
                                            break;

                                        case TiffCompression.Deflate:
                                            // Deflate output of one planar tile: tileHeight *
                                            // tileWidth samples at this plane's depth, rounded up
                                            // to bytes.
                                            Inflate(outData, buffer, l, (int) (((long) tileHeight * tileWidth * bits + 7) >> 3));
                                            break;

                                        case TiffCompression.PackBits:
                                            UnpackBits(outData, tilePos, l);
                                            break;

                                        default:
                                            // Already validated
                                            ThrowUnexpectedData();
                                            break;
                                    }

                                    // Prepare the data to be read
                                    unpacker.SetBuffer(tilePos);
                                    // The unpacker starts from the tile's first bit for every
                                    // tile.
                                    dataWriter.UnpackRow(usePredictor);

                                    i++;
                                }

                                if (channel == 2)
                                    channel = 1;
                                else if (channel == 1)
                                    channel = 0;
                                else if (channel == 0 && !isOpaque)
                                    channel = 3;
                                else
                                    break;
                            }
                        }
                    }
                }
            }

            // Convert premultiplied alpha if the file stores it
            if (!isOpaque && premultiplied)
                a.ConvertFromPremultipliedAlpha();
        }
        #endregion

        #region Copy functions

        /// <summary>
        /// Undoes horizontal differencing on b rows of c bytes starting at a, each row on its own:
        /// every byte after the first adds the decoded byte before it, modulo 256. Example: 10, 5,
        /// 250 becomes 10, 15, 9. The pointer runs straight through all rows, so they must be
        /// contiguous with no padding.
        /// </summary>
        private static unsafe void UndoPredictor8(byte* a, int b, int c)
        {
            int sum;

            for (int i = 0; i < b; i++)
            {
                // The first byte of a row is stored as is and seeds the running sum.
                sum = *a;
                byte* rowEnd = a + c;
                a++;

                for (; a < rowEnd; a++)
                {
                    sum = (*a + sum) & 0xFF;
                    *a = (byte) sum;
                }
            }
        }

        /// <summary>
        /// Undoes differencing for 4-bit samples packed two per byte, high nibble first, over b
        /// rows of c samples. The running sum is kept modulo 16 and restarts at zero each row.
        /// Example: a 3-sample row stored as 0x12 0x30 holds differences 1, 2, 3 and becomes 0x13
        /// 0x60, that is, samples 1, 3, 6. An odd last sample fills only the high nibble and clears
        /// the low one.
        /// </summary>
        private static unsafe void UndoPredictor4(byte* a, int b, int c)
        {
            for (int i = 0; i < b; i++)
            {
                int sum = 0;
                int remaining = c;

                for (; remaining >= 2; remaining -= 2)
                {
                    int value = *a;
                    // Adding the whole byte and masking with 0x0F adds only its low nibble,
                    // because the high nibble lands above the mask.
                    sum += value >> 4;
                    int high = (sum << 4) & 0xF0;
                    sum = (sum + value) & 0x0F;
                    *a = (byte) (high | sum);
                    a++;
                }

                if (remaining > 0)
                {
                    *a = (byte) ((*a + (sum << 4)) & 0xF0);
                    a++;
                }
            }
        }

        /// <summary>
        /// Undoes differencing on 1-bit samples. Each decoded bit is the previous decoded bit plus
        /// the stored bit, modulo 2, which equals their XOR. Bits run from the most significant end
        /// of each byte. Example: a row starting with byte 0x80 decodes to 0xFF, because the one
        /// set bit flips the color and every following zero keeps it.
        /// </summary>
        private static unsafe void UndoPredictor1(byte* a, int b, int c)
        {
            for (int i = 0; i < b; i++)
            {
                int previous = 0;
                int remaining = c;

                for (; remaining >= 8; remaining -= 8)
                {
                    int value = *a;
                    // At the start of a byte, the decoded bit 0 of the previous byte moves up to
                    // bit 7 and is added to the stored bit 7. Each later step shifts the decoded
                    // bit one place right and adds the stored bit there, and the mask drops any
                    // carry.
                    previous = ((previous << 7) + value) & 0x80;
                    int result = previous;
                    previous = ((previous >> 1) + value) & 0x40;
                    result |= previous;
                    previous = ((previous >> 1) + value) & 0x20;
                    result |= previous;
                    previous = ((previous >> 1) + value) & 0x10;
                    result |= previous;
                    previous = ((previous >> 1) + value) & 0x08;
                    result |= previous;
                    previous = ((previous >> 1) + value) & 0x04;
                    result |= previous;
                    previous = ((previous >> 1) + value) & 0x02;
                    result |= previous;
                    previous = ((previous >> 1) + value) & 0x01;
                    result |= previous;
                    *a = (byte) result;
                    a++;
                }

                // Rows whose width is not a multiple of 8 decode only the remaining high bits of
                // the last byte, and its pad bits come out zero.
                if (remaining > 0)
                {
                    int value = *a;
                    int mask = 0x80;
                    previous = ((previous << 7) + value) & mask;
                    int result = previous;
                    remaining--;

                    for (; remaining > 0; remaining--)
                    {
                        mask >>= 1;
                        previous = ((previous >> 1) + value) & mask;
                        result |= previous;
                    }

                    *a = (byte) result;
                    a++;
                }
            }
        }

        /// <summary>
        /// Reads e samples of d bits from BitReader a and writes each as one byte at b, stepping c
        /// bytes between outputs: 1 for gray, 4 for one channel of 4-byte pixels. Depths below 8
        /// are widened by repeating their bit pattern, so the largest value maps to 255. Depths of
        /// 8 and more keep their top 8 bits.
        /// </summary>
        private static unsafe void ExpandSamples(BitReader a, byte* b, int c, int d, int e)
        {
            byte* stop = b + (e * c);

            switch (d)
            {
                case 1:
                    while (b < stop)
                    {
                        // One bit spreads to all eight: 1 becomes 0xFF and 0 stays 0.
                        int value = a.ReadBits(1);
                        value |= value << 1;
                        value |= value << 2;
                        *b = (byte) ((value << 4) | value);
                        b += c;
                    }
                    break;

                case 2:
                    while (b < stop)
                    {
                        // Two bits repeat four times: 2 (10) becomes 10101010 = 170.
                        int value = a.ReadBits(2);
                        value |= value << 2;
                        *b = (byte) ((value << 4) | value);
                        b += c;
                    }
                    break;

                case 3:
                    while (b < stop)
                    {
                        // Three bits fill eight by repetition: 5 (101) becomes 10110110 = 182, and
                        // 7 becomes 255.
                        int value = a.ReadBits(3);
                        *b = (byte) ((value << 5) | (value << 2) | (value >> 1));
                        b += c;
                    }
                    break;

                case 4:
                    while (b < stop)
                    {
                        int value = a.ReadBits(4);
                        *b = (byte) ((value << 4) | value);
                        b += c;
                    }
                    break;

                case 5:
                    while (b < stop)
                    {
                        // Five bits: 31 gives 248 | 7 = 255, and 16 gives 128 | 4 = 132.
                        int value = a.ReadBits(5);
                        *b = (byte) ((value << 3) | (value >> 2));
                        b += c;
                    }
                    break;

                case 6:
                    while (b < stop)
                    {
                        int value = a.ReadBits(6);
                        *b = (byte) ((value << 2) | (value >> 4));
                        b += c;
                    }
                    break;

                case 7:
                    while (b < stop)
                    {
                        int value = a.ReadBits(7);
                        *b = (byte) ((value << 1) | (value >> 6));
                        b += c;
                    }
                    break;

                default:
                {
                    // shift is 0 for 8 bits; a 12-bit 0xABC keeps 0xAB.
                    int shift = d - 8;

                    while (b < stop)
                    {
                        *b = (byte) (a.ReadBits(d) >> shift);
                        b += c;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Same widening as ExpandSamples, but over e rows of f samples with horizontal
        /// differencing undone. Every sample after the first in a row adds the previous sum, masked
        /// to the stored depth before widening. Rows follow one another in the bit stream with no
        /// padding skipped.
        /// </summary>
        private static unsafe void ExpandSamplesWithPredictor(BitReader a, byte* b, int c, int d, int e, int f)
        {
            switch (d)
            {
                case 1:
                {
                    for (int i = 0; i < e; i++)
                    {
                        int currentValue = a.ReadBits(1);

                        int expanded = (currentValue << 1) | currentValue;
                        expanded |= expanded << 2;
                        *b = (byte) ((expanded << 4) | expanded);
                        b += c;

                        for (int j = 1; j < f; j++)
                        {
                            // The sum wraps at the sample depth, so for one bit it is an XOR with
                            // the previous sample.
                            currentValue = (currentValue + a.ReadBits(1)) & 1;

                            expanded = (currentValue << 1) | currentValue;
                            expanded |= expanded << 2;
                            *b = (byte) ((expanded << 4) | expanded);
                            b += c;
                        }
                    }

                    break;
                }

                case 2:
                {
                    for (int i = 0; i < e; i++)
                    {
                        int currentValue = a.ReadBits(2);
                        *b = (byte) ((currentValue << 6) | (currentValue << 4) | (currentValue << 2) | currentValue);
                        b += c;

                        for (int j = 1; j < f; j++)
                        {
                            // Sums wrap at 2 bits: 3 plus 2 gives 1.
                            currentValue = (currentValue + a.ReadBits(2)) & 3;
                            *b = (byte) ((currentValue << 6) | (currentValue << 4) | (currentValue << 2) | currentValue);
                            b += c;
                        }
                    }

                    break;
                }

                case 3:
                {
                    for (int i = 0; i < e; i++)
                    {
                        int currentValue = a.ReadBits(3);
                        *b = (byte) ((currentValue << 5) | (currentValue << 2) | (currentValue >> 1));
                        b += c;

                        for (int j = 1; j < f; j++)
                        {
                            currentValue = (currentValue + a.ReadBits(3)) & 7;
                            *b = (byte) ((currentValue << 5) | (currentValue << 2) | (currentValue >> 1));
                            b += c;
                        }
                    }

                    break;
                }

                case 4:
                {
                    for (int i = 0; i < e; i++)
                    {
                        int currentValue = a.ReadBits(4);
                        *b = (byte) ((currentValue << 4) | currentValue);
                        b += c;

                        for (int j = 1; j < f; j++)
                        {
                            currentValue = (currentValue + a.ReadBits(4)) & 0xF;
                            *b = (byte) ((currentValue << 4) | currentValue);
                            b += c;
                        }
                    }

                    break;
                }

                case 5:
                {
                    for (int i = 0; i < e; i++)
                    {
                        int currentValue = a.ReadBits(5);
                        *b = (byte) ((currentValue << 3) | (currentValue >> 2));
                        b += c;

                        for (int j = 1; j < f; j++)
                        {
                            currentValue = (currentValue + a.ReadBits(5)) & 0x1F;
                            *b = (byte) ((currentValue << 3) | (currentValue >> 2));
                            b += c;
                        }
                    }

                    break;
                }

                case 6:
                {
                    for (int i = 0; i < e; i++)
                    {
                        int currentValue = a.ReadBits(6);
                        *b = (byte) ((currentValue << 2) | (currentValue >> 4));
                        b += c;

                        for (int j = 1; j < f; j++)
                        {
                            currentValue = (currentValue + a.ReadBits(6)) & 0x3F;
                            *b = (byte) ((currentValue << 2) | (currentValue >> 4));
                            b += c;
                        }
                    }

                    break;
                }

                case 7:
                {
                    for (int i = 0; i < e; i++)
                    {
                        int currentValue = a.ReadBits(7);
                        *b = (byte) ((currentValue << 1) | (currentValue >> 6));
                        b += c;

                        for (int j = 1; j < f; j++)
                        {
                            currentValue = (currentValue + a.ReadBits(7)) & 0x7F;
                            *b = (byte) ((currentValue << 1) | (currentValue >> 6));
                            b += c;
                        }
                    }

                    break;
                }

                default:
                {
                    // Bit depths longer than 8
                    int shift = d - 8;

                    for (int i = 0; i < e; i++)
                    {
                        int currentValue = a.ReadBits(d);
                        *b = (byte) (currentValue >> shift);
                        b += c;

                        for (int j = 1; j < f; j++)
                        {
                            // Sums wrap at 16 bits rather than at d, and the shift and byte cast
                            // then keep bits shift through shift + 7.
                            currentValue = (currentValue + a.ReadBits(d)) & 0xFFFF;
                            *b = (byte) (currentValue >> shift);
                            b += c;
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Unpacks d interleaved pixels, reading red, green, blue and then alpha at the depths in c
        /// (indices 2, 1, 0, 3). It writes 4-byte pixels with blue at offset 0 and red at 2. Each
        /// value passes through PixelOps.cj with its depth before it is stored. e marks an opaque
        /// image, whose alpha bytes are set to 255 without reading any bits.
        /// </summary>
        private static unsafe void ExpandRgb(BitReader a, byte* b, int[] c, int d, bool e)
        {
            byte* stop = b + (d << 2);

            int redBits = c[2];
            int greenBits = c[1];
            int blueBits = c[0];

            if (e)
            {
                for (; b < stop; b += 4)
                {
                    b[2] = (byte) PixelOps.cj(a.ReadBits(redBits), redBits);
                    b[1] = (byte) PixelOps.cj(a.ReadBits(greenBits), greenBits);
                    *b = (byte) PixelOps.cj(a.ReadBits(blueBits), blueBits);
                    b[3] = 0xFF; // Default opaque
                }
            }
            else
            {
                // Alpha bits follow blue in every pixel when the image is not opaque.
                int alphaBits = c[3];

                for (; b < stop; b += 4)
                {
                    b[2] = (byte) PixelOps.cj(a.ReadBits(redBits), redBits);
                    b[1] = (byte) PixelOps.cj(a.ReadBits(greenBits), greenBits);
                    *b = (byte) PixelOps.cj(a.ReadBits(blueBits), blueBits);
                    b[3] = (byte) PixelOps.cj(a.ReadBits(alphaBits), alphaBits);
                }
            }
        }

        /// <summary>
        /// Interleaved RGB or RGBA with horizontal differencing: d rows of e pixels, each channel
        /// keeping its own running sum wrapped to its depth by the mask. Example: 5-bit red gives
        /// mask 0x1F, so 30 + 3 wraps to 1.
        /// </summary>
        private static unsafe void ExpandRgbWithPredictor(BitReader a, byte* b, int[] c, int d, int e, bool f)
        {
            int redBits = c[2];
            int greenBits = c[1];
            int blueBits = c[0];

            int redMask = 0xFFFF >> (16 - redBits);
            int greenMask = 0xFFFF >> (16 - greenBits);
            int blueMask = 0xFFFF >> (16 - blueBits);

            if (f)
            {
                for (int y = 0; y < d; y++)
                {
                    // The first pixel of a row is stored as is and seeds the per-channel sums.
                    int red = a.ReadBits(redBits);
                    int green = a.ReadBits(greenBits);
                    int blue = a.ReadBits(blueBits);

                    *b = (byte) PixelOps.cj(blue, blueBits);
                    b[1] = (byte) PixelOps.cj(green, greenBits);
                    b[2] = (byte) PixelOps.cj(red, redBits);
                    b[3] = 0xFF;
                    b += 4;

                    for (int x = 1; x < e; x++)
                    {
                        red = (a.ReadBits(redBits) + red) & redMask;
                        green = (a.ReadBits(greenBits) + green) & greenMask;
                        blue = (a.ReadBits(blueBits) + blue) & blueMask;

                        *b = (byte) PixelOps.cj(blue, blueBits);
                        b[1] = (byte) PixelOps.cj(green, greenBits);
                        b[2] = (byte) PixelOps.cj(red, redBits);
                        b[3] = 0xFF;
                        b += 4;
                    }
                }
            }
            else
            {
                int alphaBits = c[3];
                int alphaMask = 0xFFFF >> (16 - alphaBits);

                for (int y = 0; y < d; y++)
                {
                    int red = a.ReadBits(redBits);
                    int green = a.ReadBits(greenBits);
                    int blue = a.ReadBits(blueBits);
                    int alpha = a.ReadBits(alphaBits);

                    *b = (byte) PixelOps.cj(blue, blueBits);
                    b[1] = (byte) PixelOps.cj(green, greenBits);
                    b[2] = (byte) PixelOps.cj(red, redBits);
                    b[3] = (byte) PixelOps.cj(alpha, alphaBits);
                    b += 4;

                    for (int x = 1; x < e; x++)
                    {
                        red = (a.ReadBits(redBits) + red) & redMask;
                        green = (a.ReadBits(greenBits) + green) & greenMask;
                        blue = (a.ReadBits(blueBits) + blue) & blueMask;
                        alpha = (a.ReadBits(alphaBits) + alpha) & alphaMask;

                        *b = (byte) PixelOps.cj(blue, blueBits);
                        b[1] = (byte) PixelOps.cj(green, greenBits);
                        b[2] = (byte) PixelOps.cj(red, redBits);
                        b[3] = (byte) PixelOps.cj(alpha, alphaBits);
                        b += 4;
                    }
                }
            }
        }

        /// <summary>
        /// Decodes Modified Huffman data, c bytes at a, into d rows of e pixels at b: one bit per
        /// pixel, black as 1 and white as 0, each row padded to a byte. Every row starts with a
        /// white run and on a fresh input byte, because the bit position is reset per row. Makeup
        /// codes add to run until a terminating code ends it. EOL codes are rejected, and running
        /// out of input throws.
        /// </summary>
        private static unsafe void DecodeModifiedHuffman(byte* a, byte* b, int c, int d, int e)
        {
            byte* inEnd = a + c;

            for (int y = 0; y < d; y++)
            {
                int position = 0;
                int partialBits = 0;
                int partial = 0;
                int bitIndex = 0;
                int current = 0;
                int run = 0;
                HuffmanNode[] table = WhiteRunTree;
                bool white = true;

                while (position < e)
                {
                    HuffmanNode node = HuffmanNode.EmptyNode;
                    bool started = false;

                    // Walks the tree one input bit at a time, most significant bit of each byte
                    // first, until a leaf with RunLength at least 0 is reached. EmptyNode's -1
                    // forces at least one bit to be read.
                    while (node.RunLength < 0)
                    {
                        if (bitIndex == 0)
                        {
                            if (a >= inEnd)
                                ThrowUnexpectedData();

                            current = *a;
                            a++;
                        }

                        int bit = (current >> (7 - bitIndex)) & 1;
                        bitIndex++;

                        if (bitIndex == 8)
                            bitIndex = 0;

                        if (started)
                            node = table[bit == 0 ? node.ZeroChild : node.OneChild];
                        else
                        {
                            node = table[bit];
                            started = true;
                        }
                    }

                    if (node.IsEol)
                        ThrowUnexpectedData();
                    else
                    {
                        // run accumulates makeup values until the terminating code adds the rest.
                        run += node.RunLength;

                        // Makeup codes only add to run; the run is written and the color switched
                        // only when a terminating code follows.
                        if (!node.IsEndOfRun)
                        {
                            position += run;

                            // A run that passes the row width throws; position equal to e ends the
                            // row loop.
                            if (position > e)
                                ThrowUnexpectedData();

                            if (white)
                            {
                                WriteWhiteRun(ref b, ref run, ref partialBits, ref partial);

                                table = BlackRunTree;
                                white = false;
                            }
                            else
                            {
                                WriteBlackRun(ref b, ref run, ref partialBits, ref partial);

                                table = WhiteRunTree;
                                white = true;
                            }
                        }
                    }
                }

                // Writes the partly filled last byte so the next row starts on a byte boundary of
                // the output.
                if (partialBits > 0)
                {
                    *b = (byte) partial;
                    b++;
                }
            }
        }

        /// <summary>
        /// Decodes one-dimensional Group 3 data like DecodeModifiedHuffman, with two differences.
        /// The bit position and current byte carry over between rows, so input rows are not
        /// byte-aligned. EOL codes, with up to seven fill bits before them, are accepted where a
        /// row begins.
        /// </summary>
        private static unsafe void DecodeGroup3OneDimensional(byte* a, byte* b, int c, int d, int e)
        {
            int bitIndex = 0;
            int current = 0;
            byte* inEnd = a + c;

            for (int y = 0; y < d; y++)
            {
                int position = 0;
                int partialBits = 0;
                int partial = 0;
                int run = 0;
                HuffmanNode[] table = WhiteRunTree;
                bool white = true;

                while (position < e)
                {
                    HuffmanNode node = HuffmanNode.EmptyNode;
                    bool started = false;

                    while (node.RunLength < 0)
                    {
                        if (bitIndex == 0)
                        {
                            if (a >= inEnd)
                                ThrowUnexpectedData();

                            current = *a;
                            a++;
                        }

                        int bit = (current >> (7 - bitIndex)) & 1;
                        bitIndex++;

                        if (bitIndex == 8)
                            bitIndex = 0;

                        if (started)
                            node = table[bit == 0 ? node.ZeroChild : node.OneChild];
                        else
                        {
                            node = table[bit];
                            started = true;
                        }
                    }

                    // An EOL between runs, or after a makeup code, throws; at the start of a row
                    // it is simply skipped.
                    if (node.IsEol)
                    {
                        // EOL is only allowed at the start of a row
                        if (position != 0 || run != 0)
                            ThrowUnexpectedData();
                    }
                    else
                    {
                        run += node.RunLength;

                        if (!node.IsEndOfRun)
                        {
                            position += run;

                            if (position > e)
                                ThrowUnexpectedData();

                            if (white)
                            {
                                WriteWhiteRun(ref b, ref run, ref partialBits, ref partial);

                                table = BlackRunTree;
                                white = false;
                            }
                            else
                            {
                                WriteBlackRun(ref b, ref run, ref partialBits, ref partial);

                                table = WhiteRunTree;
                                white = true;
                            }
                        }
                    }
                }

                if (partialBits > 0)
                {
                    *b = (byte) partial;
                    b++;
                }
            }
        }

        /// <summary>
        /// Appends a white run of run pixels to the packed output. White pixels are zero bits, so
        /// the unfinished byte only advances its bit count, and full bytes are written as zero,
        /// eight at a time and then singly. On return run is 0 and partialBits holds the pixels
        /// already placed in the unfinished byte. Example: partialBits 5 with run 12 completes that
        /// byte with 3 pixels, writes one zero byte and leaves partialBits 1.
        /// </summary>
        private static unsafe void WriteWhiteRun(ref byte* b, ref int run, ref int partialBits, ref int partial)
        {
            if (run > 0)
            {
                if (partialBits != 0)
                {
                    int free = 8 - partialBits;

                    // A short run that fits into the unfinished byte needs no write at all.
                    if (run < free)
                    {
                        partialBits += run;
                        run = 0;
                    }
                    else
                    {
                        run -= free;

                        *b = (byte) partial;
                        b++;

                        partialBits = 0;
                        partial = 0;
                    }
                }

                if (run > 0)
                {
                    for (; run >= 8 * 8; run -= 8 * 8)
                    {
                        *b = 0;
                        b[1] = 0;
                        b[2] = 0;
                        b[3] = 0;
                        b[4] = 0;
                        b[5] = 0;
                        b[6] = 0;
                        b[7] = 0;
                        b += 8;
                    }

                    for (; run >= 8; run -= 8)
                    {
                        *b = 0;
                        b++;
                    }

                    partialBits = run;
                    run = 0;
                }
            }
        }

        /// <summary>
        /// Appends a black run, setting bits from the most significant end. It first fills the
        /// unfinished byte bit by bit, then writes 0xFF bytes, and keeps any remainder as the high
        /// bits of partial. Example: partialBits 3 with run 11 sets the five low bits of partial
        /// and writes it, then leaves run 6 as partial 0xFC with partialBits 6.
        /// </summary>
        private static unsafe void WriteBlackRun(ref byte* b, ref int run, ref int partialBits, ref int partial)
        {
            if (run > 0)
            {
                if (partialBits != 0)
                {
                    // The mask starts at the first free bit: with partialBits 3 it is 1 << 4, bit
                    // 4 of the byte.
                    int mask = 1 << (7 - partialBits);
                    do
                    {
                        partial |= mask;
                        mask >>= 1;

                        run--;
                        partialBits++;

                        if (partialBits == 8)
                        {
                            *b = (byte) partial;
                            b++;

                            partialBits = 0;
                            partial = 0;
                            // Leaving the loop here hands the rest of the run to the full-byte
                            // loops below.
                            break;
                        }
                    } while (run > 0);
                }

                if (run > 0)
                {
                    for (; run >= 8 * 8; run -= 8 * 8)
                    {
                        *b = 0xFF;
                        b[1] = 0xFF;
                        b[2] = 0xFF;
                        b[3] = 0xFF;
                        b[4] = 0xFF;
                        b[5] = 0xFF;
                        b[6] = 0xFF;
                        b[7] = 0xFF;
                        b += 8;
                    }

                    for (; run >= 8; run -= 8)
                    {
                        *b = 0xFF;
                        b++;
                    }

                    if (run > 0)
                    {
                        partialBits = run;
                        partial = (0xFF << (8 - run)) & 0xFF;
                        run = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Decodes two-dimensional Group 3 data into d rows of e pixels. Each row starts with a
        /// row-mode code that picks 1D runs or 2D coding. 2D coding places color changes relative
        /// to the previously decoded row, kept in previous, which is null for the first row. Only
        /// bits that turn black are ever written, so the output area must hold zero bits
        /// beforehand. The input bit position continues across rows.
        /// </summary>
        private static unsafe void DecodeGroup3TwoDimensional(byte* a, byte* b, int c, int d, int e)
        {
            byte* inEnd = a + c;
            int lineByteWidth = (e + 7) >> 3;
            PixelOps.fp(b, lineByteWidth * d, false);

            byte* previous = null;
            int bitIndex = 0, current = 0;

            for (int y = 0; y < d; y++)
            {
                HuffmanNode[] table = RowModeTree;
                int position = 0;
                int run = 0;
                // a0 is the current change position; -1 means before the first pixel, so the first
                // change search starts from pixel 0.
                int a0 = -1;
                bool black = false, uncompressed = false, twoDimensional = false, oneDimensional = false;
                bool expectRowMode = true;
                bool firstHorizontalRun = false, secondHorizontalRun = false;

                // The non-short-circuit OR keeps the loop running for the second run of a
                // horizontal pair even when the first run reached the row end, so a trailing
                // zero-length run is still consumed.
                while (position < e | secondHorizontalRun)
                {
                    HuffmanNode node = HuffmanNode.EmptyNode;
                    bool started = false;

                    while (node.RunLength < 0)
                    {
                        if (bitIndex == 0)
                        {
                            if (a >= inEnd)
                                ThrowUnexpectedData();

                            current = *a;
                            a++;
                        }

                        int bit = (current >> (7 - bitIndex)) & 1;
                        bitIndex++;

                        if (bitIndex == 8)
                            bitIndex = 0;

                        if (started)
                            node = table[bit == 0 ? node.ZeroChild : node.OneChild];
                        else
                        {
                            node = table[bit];
                            started = true;
                        }
                    }

                    // An EOL leaf in the middle of a row throws.
                    if (node.IsEol)
                        ThrowUnexpectedData();
                    else if (oneDimensional)
                    {
                        // 1D rows decode like Modified Huffman, but black spans are painted with
                        // SetBit and white ones are left untouched.
                        run += node.RunLength;

                        if (!node.IsEndOfRun)
                        {
                            int start = position;
                            position += run;
                            run = 0;

                            if (position > e)
                                ThrowUnexpectedData();

                            if (black)
                            {
                                for (; start < position; start++)
                                    SetBit(b, start);

                                table = WhiteRunTree;
                                black = false;
                            }
                            else
                            {
                                table = BlackRunTree;
                                black = true;
                            }
                        }
                    }
                    else if (twoDimensional)
                    {
                        int target = a0;
                        bool nextBlack = black;

                        // Vertical-mode values: 0 moves a0 to b2 with the color unchanged, and 1
                        // starts a horizontal pair. 2 puts the next change at b1, the first change
                        // on the reference row past a0 toward the opposite color. 3 to 5 put it 1
                        // to 3 pixels right of b1, and 6 to 8 put it 1 to 3 pixels left, which
                        // must stay past a0. 9 switches to uncompressed mode.
                        switch (node.RunLength)
                        {
                            case 0:
                                target = FindNextBlackChange(previous, a0, e, black);
                                break;

                            case 1:
                                twoDimensional = false;
                                firstHorizontalRun = true;
                                table = black ? BlackRunTree : WhiteRunTree;
                                break;

                            case 2:
                                target = FindNextColorChange(previous, a0, e, black);
                                nextBlack = !black;
                                break;

                            case 3:
                                target = FindNextColorChange(previous, a0, e, black) + 1;
                                nextBlack = !black;
                                break;

                            case 4:
                                target = FindNextColorChange(previous, a0, e, black) + 2;
                                nextBlack = !black;
                                break;

                            case 5:
                                target = FindNextColorChange(previous, a0, e, black) + 3;
                                nextBlack = !black;
                                break;

                            case 6:
                                target = FindNextColorChange(previous, a0, e, black) - 1;

                                if (target <= a0)
                                    ThrowUnexpectedData();

                                nextBlack = !black;
                                break;

                            case 7:
                                target = FindNextColorChange(previous, a0, e, black) - 2;

                                if (target <= a0)
                                    ThrowUnexpectedData();

                                nextBlack = !black;
                                break;

                            case 8:
                                target = FindNextColorChange(previous, a0, e, black) - 3;

                                if (target <= a0)
                                    ThrowUnexpectedData();

                                nextBlack = !black;
                                break;

                            case 9:
                                uncompressed = true;
                                twoDimensional = false;
                                table = UncompressedTree;
                                break;
                        }

                        // A horizontal step at the start of a row leaves target at -1 and is
                        // skipped here. Otherwise a0 ends at target either way, and the pixels
                        // crossed are painted when the current color is black.
                        if (target >= 0)
                        {
                            if (!black)
                            {
                                a0 = target;
                            }
                            else
                            {
                                if (a0 < 0)
                                    a0 = 0;

                                for (; a0 < target; a0++)
                                    SetBit(b, a0);
                            }

                            position = target;
                            black = nextBlack;
                        }
                    }
                    else
                    {
                        // At the start of each row, the first code selects the mode: 1 for 2D
                        // coding and 2 for 1D runs; 0 throws.
                        if (expectRowMode)
                        {
                            expectRowMode = false;

                            switch (node.RunLength)
                            {
                                case 0:
                                    ThrowUnexpectedData();
                                    break;

                                case 1:
                                    twoDimensional = true;
                                    table = VerticalModeTree;
                                    break;

                                case 2:
                                    oneDimensional = true;
                                    table = WhiteRunTree;
                                    break;
                            }

                            continue;
                        }

                        // Uncompressed-mode values: 0 to 4 skip that many white pixels and set one
                        // black pixel, and 5 skips five white pixels. 6 to 15 leave the mode after
                        // skipping (value - 6) / 2 white pixels, with even values continuing white
                        // and odd values black.
                        if (uncompressed)
                        {
                            int skip = 0;
                            int setBits = 0;

                            switch (node.RunLength)
                            {
                                case 0:
                                    setBits = 1;
                                    break;

                                case 1:
                                    setBits = 1;
                                    skip = 1;
                                    break;

                                case 2:
                                    setBits = 1;
                                    skip = 2;
                                    break;

                                case 3:
                                    setBits = 1;
                                    skip = 3;
                                    break;

                                case 4:
                                    setBits = 1;
                                    skip = 4;
                                    break;

                                case 5:
                                    skip = 5;
                                    break;

                                case 6:
                                    uncompressed = false;
                                    black = false;
                                    break;

                                case 7:
                                    uncompressed = false;
                                    black = true;
                                    break;

                                case 8:
                                    skip = 1;
                                    uncompressed = false;
                                    black = false;
                                    break;

                                case 9:
                                    skip = 1;
                                    uncompressed = false;
                                    black = true;
                                    break;

                                case 10:
                                    skip = 2;
                                    uncompressed = false;
                                    black = false;
                                    break;

                                case 11:
                                    skip = 2;
                                    uncompressed = false;
                                    black = true;
                                    break;

                                case 12:
                                    skip = 3;
                                    uncompressed = false;
                                    black = false;
                                    break;

                                case 13:
                                    skip = 3;
                                    uncompressed = false;
                                    black = true;
                                    break;

                                case 14:
                                    skip = 4;
                                    uncompressed = false;
                                    black = false;
                                    break;

                                case 15:
                                    skip = 4;
                                    uncompressed = false;
                                    black = true;
                                    break;
                            }

                            position += skip;

                            // The skip and the black pixel must stay inside the row.
                            if (position + setBits > e)
                                ThrowUnexpectedData();

                            if (setBits > 0)
                            {
                                SetBit(b, position);
                                position++;
                            }

                            // Leaving uncompressed mode resumes 2D coding with a0 at the current
                            // position.
                            if (!uncompressed)
                            {
                                twoDimensional = true;
                                a0 = position;
                            }
                        }
                        else
                        {
                            run += node.RunLength;

                            if (!node.IsEndOfRun)
                            {
                                int start = position;
                                position += run;
                                run = 0;

                                if (position > e)
                                    ThrowUnexpectedData();

                                if (black)
                                {
                                    for (; start < position; start++)
                                        SetBit(b, start);
                                }

                                // The first run of a horizontal pair switches to the other color's
                                // tree. The second run ends the pair, restores the vertical-mode
                                // tree and sets a0 to the end of both runs.
                                if (firstHorizontalRun)
                                {
                                    firstHorizontalRun = false;
                                    secondHorizontalRun = true;

                                    if (black)
                                    {
                                        black = false;
                                        table = WhiteRunTree;
                                    }
                                    else
                                    {
                                        black = true;
                                        table = BlackRunTree;
                                    }
                                }
                                else
                                {
                                    secondHorizontalRun = false;
                                    twoDimensional = true;
                                    black = !black;
                                    table = VerticalModeTree;
                                    a0 = position;
                                }
                            }
                        }
                    }
                }

                // The row just written becomes the reference row for the next one; output rows are
                // lineByteWidth bytes apart.
                previous = b;
                b += lineByteWidth;
            }
        }

        /// <summary>
        /// Decodes Group 4 data into d rows of e pixels using only 2D coding against the previous
        /// row, with no row-mode codes. Uncompressed mode and the EOL count persist across rows.
        /// Two EOL codes end decoding early, and the remaining rows keep whatever the output held.
        /// As in the Group 3 2D decoder, only black bits are written.
        /// </summary>
        private static unsafe void DecodeGroup4(byte* a, byte* b, int c, int d, int e)
        {
            byte* inEnd = a + c;
            int lineByteWidth = (e + 7) >> 3;
            PixelOps.fp(b, lineByteWidth * d, false);

            byte* previous = null;
            int bitIndex = 0, current = 0;

            // Counted over the whole call, not per row, so two EOLs anywhere end decoding.
            int eolCount = 0;
            bool uncompressed = false;

            for (int y = 0; y < d; y++)
            {
                int position = 0;
                int run = 0;

                // A row that begins while uncompressed mode is still active starts with the
                // uncompressed tree.
                HuffmanNode[] table = uncompressed ? UncompressedTree : VerticalModeTree;

                int a0 = -1;
                bool black = false;
                bool twoDimensional = !uncompressed;
                bool firstHorizontalRun = false, secondHorizontalRun = false;

                while (position < e | secondHorizontalRun)
                {
                    HuffmanNode node = HuffmanNode.EmptyNode;
                    bool started = false;

                    while (node.RunLength < 0)
                    {
                        if (bitIndex == 0)
                        {
                            if (a >= inEnd)
                                ThrowUnexpectedData();

                            current = *a;
                            a++;
                        }

                        int bit = (current >> (7 - bitIndex)) & 1;
                        bitIndex++;

                        if (bitIndex == 8)
                            bitIndex = 0;

                        if (started)
                            node = table[bit == 0 ? node.ZeroChild : node.OneChild];
                        else
                        {
                            node = table[bit];
                            started = true;
                        }
                    }

                    // A single EOL is ignored, and decoding continues with the next code.
                    if (node.IsEol)
                    {
                        // Two EOL codes end the data
                        eolCount++;
                        if (eolCount == 2)
                            return;
                    }
                    else if (twoDimensional)
                    {
                        // The same vertical-mode rules as the Group 3 2D decoder, with target
                        // defaulting to a0.
                        int target = a0;
                        bool nextBlack = black;

                        switch (node.RunLength)
                        {
                            case 0:
                                target = FindNextBlackChange(previous, a0, e, black);
                                break;

                            case 1:
                                twoDimensional = false;
                                firstHorizontalRun = true;
                                table = black ? BlackRunTree : WhiteRunTree;
                                break;

                            case 2:
                                target = FindNextColorChange(previous, a0, e, black);
                                nextBlack = !black;
                                break;

                            case 3:
                                target = FindNextColorChange(previous, a0, e, black) + 1;
                                nextBlack = !black;
                                break;

                            case 4:
                                target = FindNextColorChange(previous, a0, e, black) + 2;
                                nextBlack = !black;
                                break;

                            case 5:
                                target = FindNextColorChange(previous, a0, e, black) + 3;
                                nextBlack = !black;
                                break;

                            case 6:
                                target = FindNextColorChange(previous, a0, e, black) - 1;

                                if (target <= a0)
                                    ThrowUnexpectedData();

                                nextBlack = !black;
                                break;

                            case 7:
                                target = FindNextColorChange(previous, a0, e, black) - 2;

                                if (target <= a0)
                                    ThrowUnexpectedData();

                                nextBlack = !black;
                                break;

                            case 8:
                                target = FindNextColorChange(previous, a0, e, black) - 3;

                                if (target <= a0)
                                    ThrowUnexpectedData();

                                nextBlack = !black;
                                break;

                            case 9:
                                uncompressed = true;
                                twoDimensional = false;
                                table = UncompressedTree;
                                break;
                        }

                        // A horizontal step at row start leaves target at -1; otherwise a0 reaches
                        // target, painting black spans on the way.
                        if (target >= 0)
                        {
                            if (!black)
                            {
                                a0 = target;
                            }
                            else
                            {
                                if (a0 < 0)
                                    a0 = 0;

                                for (; a0 < target; a0++)
                                    SetBit(b, a0);
                            }

                            position = target;
                            black = nextBlack;
                        }
                    }
                    else if (uncompressed)
                    {
                        int skip = 0;
                        int setBits = 0;

                        switch (node.RunLength)
                        {
                            case 0:
                                setBits = 1;
                                break;

                            case 1:
                                setBits = 1;
                                skip = 1;
                                break;

                            case 2:
                                setBits = 1;
                                skip = 2;
                                break;

                            case 3:
                                setBits = 1;
                                skip = 3;
                                break;

                            case 4:
                                setBits = 1;
                                skip = 4;
                                break;

                            case 5:
                                skip = 5;
                                break;

                            case 6:
                                uncompressed = false;
                                black = false;
                                break;

                            case 7:
                                uncompressed = false;
                                black = true;
                                break;

                            case 8:
                                skip = 1;
                                uncompressed = false;
                                black = false;
                                break;

                            case 9:
                                skip = 1;
                                uncompressed = false;
                                black = true;
                                break;

                            case 10:
                                skip = 2;
                                uncompressed = false;
                                black = false;
                                break;

                            case 11:
                                skip = 2;
                                uncompressed = false;
                                black = true;
                                break;

                            case 12:
                                skip = 3;
                                uncompressed = false;
                                black = false;
                                break;

                            case 13:
                                skip = 3;
                                uncompressed = false;
                                black = true;
                                break;

                            case 14:
                                skip = 4;
                                uncompressed = false;
                                black = false;
                                break;

                            case 15:
                                skip = 4;
                                uncompressed = false;
                                black = true;
                                break;
                        }

                        // Skipped pixels stay white, since the output is only ever set, never
                        // cleared.
                        position += skip;

                        if (position + setBits > e)
                            ThrowUnexpectedData();

                        if (setBits > 0)
                        {
                            SetBit(b, position);
                            position++;
                        }

                        if (!uncompressed)
                        {
                            twoDimensional = true;
                            a0 = position;
                        }
                    }
                    else
                    {
                        // Runs inside a horizontal pair accumulate makeup values until a
                        // terminating code.
                        run += node.RunLength;

                        if (!node.IsEndOfRun)
                        {
                            int start = position;
                            position += run;
                            run = 0;

                            if (position > e)
                                ThrowUnexpectedData();

                            if (black)
                            {
                                for (; start < position; start++)
                                    SetBit(b, start);
                            }

                            if (firstHorizontalRun)
                            {
                                firstHorizontalRun = false;
                                secondHorizontalRun = true;

                                if (black)
                                {
                                    black = false;
                                    table = WhiteRunTree;
                                }
                                else
                                {
                                    black = true;
                                    table = BlackRunTree;
                                }
                            }
                            else
                            {
                                secondHorizontalRun = false;
                                twoDimensional = true;
                                black = !black;
                                table = VerticalModeTree;
                                a0 = position;
                            }
                        }
                    }
                }

                // The finished row becomes the reference row for the next one.
                previous = b;
                b += lineByteWidth;
            }
        }

        /// <summary>
        /// Sets pixel b in a packed row, with bit 7 of each byte as the leftmost pixel: b = 10 sets
        /// 0x20 in byte 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe void SetBit(byte* a, int b)
        {
            byte* p = a + (b >> 3);
            *p = (byte) (*p | (1 << (7 - (b & 7))));
        }

        /// <summary>
        /// Reads pixel b with the same bit order as SetBit.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe bool GetBit(byte* a, int b)
        {
            return (a[b >> 3] & (1 << (7 - (b & 7)))) != 0;
        }

        /// <summary>
        /// Returns the first index after b whose color differs from d, starting the search at b +
        /// 1; a b at or past c is returned unchanged.
        /// </summary>
        internal static unsafe int SkipRunOfColor(byte* a, int b, int c, bool d)
        {
            if (b < c)
            {
                b++;

                while (b < c && GetBit(a, b) == d)
                    b++;
            }

            return b;
        }

        /// <summary>
        /// Finds b1 on reference row a: the first pixel of the color opposite to d that follows a
        /// run of color d, searching from a0 = b within c pixels. A null row means no reference and
        /// yields c. For a0 below zero it returns the first black pixel. Example: row 0 0 1 1 0 (1
        /// is black), a0 0 and d white: the white run ends at 2, so 2 is returned.
        /// </summary>
        internal static unsafe int FindNextColorChange(byte* a, int b, int c, bool d)
        {
            if (a == null)
                return c;

            if (b < 0)
            {
                for (b = 0; b < c && !GetBit(a, b); b++)
                    ;

                return b;
            }

            if (b < c)
            {
                // When a0 sits on the opposite color, that run is crossed first so that the change
                // returned comes after a run of color d.
                if (GetBit(a, b) != d)
                {
                    b++;

                    while (b < c && GetBit(a, b) != d)
                        b++;
                }

                while (b < c && GetBit(a, b) == d)
                    b++;
            }

            return b;
        }

        /// <summary>
        /// Finds b2: like FindNextColorChange, then it skips the following run of the other color
        /// and returns where that run ends. For a0 below zero it skips the leading white, then the
        /// first black run. Example: row 0 0 1 1 0, a0 0, d white: b1 is 2 and the black run ends
        /// at 4.
        /// </summary>
        internal static unsafe int FindNextBlackChange(byte* a, int b, int c, bool d)
        {
            if (a == null)
                return c;

            if (b < 0)
            {
                b = 0;

                while (b < c && !GetBit(a, b))
                    b++;

                while (b < c && GetBit(a, b))
                    b++;

                return b;
            }

            if (b < c)
            {
                if (GetBit(a, b) != d)
                {
                    b++;

                    while (b < c && GetBit(a, b) != d)
                        b++;
                }

                while (b < c && GetBit(a, b) == d)
                    b++;

                while (b < c && GetBit(a, b) != d)
                    b++;
            }

            return b;
        }
        #endregion

        #region Loading functions

        /// <summary>
        /// Expands PackBits data of c bytes from a into b. A header byte from 0 to 127 copies the
        /// next n + 1 bytes, -1 to -127 repeats the next byte 1 - n times, and -128 is skipped.
        /// Example: FE AA gives AA three times, and 02 01 02 03 copies three bytes. b must have
        /// room for all expanded bytes; the loop stops only when the input count reaches zero.
        /// </summary>
        private static unsafe void UnpackBits(byte* a, byte* b, int c)
        {
            sbyte ch; // To make sign
            int i;
            byte repeatedByte;

            while (c > 0)
            {
                ch = (sbyte) *a;

                // Literal run of ch + 1 bytes
                if (ch >= 0)
                {
                    a++;
                    // c drops by the header byte plus the n + 1 copied bytes.
                    c -= ch + 2;

                    for (i = ch + 1; i >= 8; i -= 8)
                    {
                        *b = *a;
                        b[1] = a[1];
                        b[2] = a[2];
                        b[3] = a[3];
                        b[4] = a[4];
                        b[5] = a[5];
                        b[6] = a[6];
                        b[7] = a[7];
                        a += 8;
                        b += 8;
                    }

                    for (byte* stop = a + i; a < stop; a++, b++)
                        *b = *a;
                }
                // Repeat the next byte -ch + 1 times
                else if (ch != -128)
                {
                    repeatedByte = a[1];
                    a += 2;
                    // A repeat run consumes exactly two input bytes, the header and the repeated
                    // byte.
                    c -= sizeof(ushort);

                    for (i = -ch + 1; i >= 8; i -= 8)
                    {
                        *b = repeatedByte;
                        b[1] = repeatedByte;
                        b[2] = repeatedByte;
                        b[3] = repeatedByte;
                        b[4] = repeatedByte;
                        b[5] = repeatedByte;
                        b[6] = repeatedByte;
                        b[7] = repeatedByte;
                        b += 8;
                    }

                    for (int j = 0; j < i; j++, b++)
                        *b = repeatedByte;
                }
                else
                {
                    a++;
                    c--;
                }
            }
        }

        /// <summary>
        /// Decompresses zlib-wrapped Deflate data, c bytes at a, into b with d bytes wanted. The
        /// first header byte must name method 8, and the second must not ask for a preset
        /// dictionary. The 2-byte header and the 4-byte trailer are then cut off, leaving c - 6
        /// bytes of raw Deflate for DeflateStream, which is passed to BitFlags.bj with b, 0 and d.
        /// </summary>
        private static unsafe void Inflate(byte* a, byte[] b, int c, int d)
        {
            // ZLib header: the compression method must be Deflate and no preset dictionary is supported
            if ((*a & 0x0F) != 0x08 || (a[1] & 0x20) != 0)
                ThrowUnexpectedData();

            using (var str = new UnmanagedMemoryStream(a + 2, c - 6))
            using (var ds = new DeflateStream(str, CompressionMode.Decompress, true))
                BitFlags.bj(ds, b, 0, d);
        }

        /// <summary>
        /// Decodes TIFF LZW data, c bytes at a, into b, using d as a 4096-entry string table. Codes
        /// are read most significant bit first, starting at 9 bits; 256 clears the table, and 257
        /// or the end of input ends decoding. Each table entry packs the prefix code in the high 16
        /// bits and the appended byte in the low bits. A string is rebuilt by following prefixes
        /// back to a literal, writing backwards and then reversing in place.
        /// </summary>
        private static unsafe void DecodeLzw(byte* a, byte* b, int c, int[] d)
        {
            fixed (int* stringTable = d)
            {
                const int clearCode = 256;
                const int eoiCode = 257;
                const int firstCode = 258;

                int code = 0;
                int nextCode = firstCode;
                int bitCount = 0;
                int codeBits = 9;

                byte* inEnd = a + c;

                int bitIndex = 0;
                int previousCode = -1;
                int current = 0;

                while (true)
                {
                    // Every eighth bit triggers loading the next input byte; bitIndex is reset so
                    // the shift below always picks bits 7 down to 0.
                    if ((bitIndex & 7) == 0)
                    {
                        bitIndex = 0;

                        if (a >= inEnd)
                            break;

                        current = *a;
                        a++;
                    }

                    // Bits are shifted into code one at a time until codeBits have arrived.
                    code = (code << 1) | ((current >> (7 - bitIndex)) & 1);
                    bitIndex++;
                    bitCount++;

                    if (bitCount != codeBits)
                        continue;

                    if (code >= firstCode)
                    {
                        if (code < nextCode)
                        {
                            int thisCode = code;
                            code = stringTable[code];

                            // first is the prefix code. The walk stops when it is a literal below
                            // 258, so that literal is the first byte of the string.
                            int first = code >> 16;
                            byte* start = b;

                            // The string is written backwards first
                            while (first >= firstCode)
                            {
                                *b = (byte) code;
                                b++;
                                code = stringTable[first];
                                first = code >> 16;
                            }

                            *b = (byte) code;
                            b[1] = (byte) first;
                            b++;

                            byte* last = b;
                            b++;

                            // Reversing start to last turns the backwards write into the real
                            // string. Example: code 259 = (258 << 16) | 'C' with 258 = ('A' << 16)
                            // | 'B' writes C, B, A and reverses it to ABC.
                            for (; start < last; start++, last--)
                            {
                                byte tmp = *start;
                                *start = *last;
                                *last = tmp;
                            }

                            // The new entry is the previous string plus this string's first byte.
                            stringTable[nextCode] = (previousCode << 16) | first;
                            nextCode++;

                            // Code width grows when nextCode reaches 511, 1023 and 2047, one code
                            // before each power of two, and stays at 12 bits until a clear code.
                            switch (nextCode)
                            {
                                case 2 * 256 - 1:
                                    codeBits = 10;
                                    break;

                                case 4 * 256 - 1:
                                    codeBits = 11;
                                    break;

                                case 8 * 256 - 1:
                                    codeBits = 12;
                                    break;
                            }

                            previousCode = thisCode;
                        }
                        else if (code == nextCode)
                        {
                            int first;

                            if (previousCode < 256)
                            {
                                *b = (byte) previousCode;
                                b[1] = (byte) previousCode;
                                first = previousCode;
                                b += 2;
                            }
                            else
                            {
                                code = stringTable[previousCode];
                                first = code >> 16;
                                byte* start = b;

                                while (first >= firstCode)
                                {
                                    *b = (byte) code;
                                    b++;
                                    code = stringTable[first];
                                    first = code >> 16;
                                }

                                *b = (byte) code;
                                b[1] = (byte) first;
                                b[2] = (byte) first;

                                // last points at the prefix's literal byte; the duplicated first
                                // byte at b[2] is the appended byte and stays outside the reverse.
                                byte* last = b + 1;
                                b += 3;

                                for (; start < last; start++, last--)
                                {
                                    byte tmp = *start;
                                    *start = *last;
                                    *last = tmp;
                                }
                            }

                            stringTable[nextCode] = (previousCode << 16) | first;
                            previousCode = nextCode;
                            nextCode++;

                            switch (nextCode)
                            {
                                case 2 * 256 - 1:
                                    codeBits = 10;
                                    break;

                                case 4 * 256 - 1:
                                    codeBits = 11;
                                    break;

                                case 8 * 256 - 1:
                                    codeBits = 12;
                                    break;
                            }
                        }
                        else
                            ThrowUnexpectedData();
                    }
                    else if (code < clearCode)
                    {
                        // A literal also adds an entry, except for the first code after a clear,
                        // when there is no previous string.
                        if (previousCode >= 0)
                        {
                            stringTable[nextCode] = (previousCode << 16) | code;
                            nextCode++;

                            switch (nextCode)
                            {
                                case 2 * 256 - 1:
                                    codeBits = 10;
                                    break;

                                case 4 * 256 - 1:
                                    codeBits = 11;
                                    break;

                                case 8 * 256 - 1:
                                    codeBits = 12;
                                    break;
                            }
                        }

                        previousCode = code;
                        *b = (byte) code;
                        b++;
                    }
                    else if (code == clearCode)
                    {
                        // Clear resets the width and the next code. Old table entries stay in
                        // memory but are rewritten before they can be referenced.
                        previousCode = -1;
                        nextCode = firstCode;
                        codeBits = 9;
                    }
                    else if (code == eoiCode)
                        break;

                    bitCount = 0;
                    code = 0;
                }
            }
        }
        #endregion

        #region Tiff properties loading functions

        /// <summary>
        /// Returns the ICC profile bytes from the entry under ExifTagId.cu. Returns null when the
        /// entry is missing or of another type, or when its g value is below 128 or at least
        /// 50,000,000.
        /// </summary>
        private byte[]? ReadIccProfile(Stream a)
        {
            var field = FindEntry(ExifTagId.cu);

            if (field != null)
            {
                if (field.f == TiffFieldType.h || field.f == TiffFieldType.b)
                {
                    int l = field.g;

                    if (l >= 128 && l < 50000000)
                    {
                        a.Seek(tiffReader.StreamStartPosition + field.h, SeekOrigin.Begin);
                        return BitFlags.bi(a, l);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the palette from the color map entry. The entry stores every value of the first
        /// channel, then the second and the third, and for non-opaque images a fourth. The values
        /// are read in the file's byte order and interleaved into the entries, four 16-bit slots
        /// per entry, and opaque images get 65535 in the fourth slot. The entry must be of type d,
        /// and its g must divide evenly by 3 or by 4.
        /// </summary>
        private unsafe PaletteEntry[] ReadPalette(Stream a, BufferReader b)
        {
            var field = FindEntry(ExifTagId.at);
            int channelCount = opaque ? 3 : 4;

            // Example: an opaque map with g = 768 gives 256 entries, and g = 769 fails the
            // divisibility check and throws.
            int elementCount = field!.g / channelCount;

            if (elementCount * channelCount != field.g || field.f != TiffFieldType.d)
                ThrowUnexpectedData();

            var palette = new PaletteEntry[elementCount];

            a.Seek(tiffReader.StreamStartPosition + field.h, SeekOrigin.Begin);
            // The whole map, g 16-bit values, is loaded at once, and each channel is then taken in
            // turn from the buffer.
            b.LoadFrom(a, field.g * sizeof(ushort));

            fixed (PaletteEntry* pallette = palette)
            {
                ushort* pallettePtr = (ushort*) pallette;
                byte* ptr = b.ReadBytesPointer(elementCount * sizeof(ushort));
                int i = elementCount;

                // First channel
                if (b.BigEndian)
                {
                    for (; i > 0; i--)
                    {
                        *pallettePtr = (ushort) BufferReader.ReadUInt16BigEndian(ptr);
                        ptr += sizeof(ushort);
                        // The pointer is a ushort*, so adding sizeof(float), which is 4, moves a
                        // whole entry of four 16-bit slots.
                        pallettePtr += sizeof(float);
                    }
                }
                else
                {
                    for (; i > 0; i--)
                    {
                        *pallettePtr = (ushort) BufferReader.ReadUInt16LittleEndian(ptr);
                        ptr += sizeof(ushort);
                        pallettePtr += sizeof(float);
                    }
                }

                // Starting one slot further places the second channel in slot 1 of every entry.
                pallettePtr = (ushort*) pallette + 1;
                ptr = b.ReadBytesPointer(elementCount * sizeof(ushort));
                i = elementCount;

                // Second channel
                if (b.BigEndian)
                {
                    for (; i > 0; i--)
                    {
                        *pallettePtr = (ushort) BufferReader.ReadUInt16BigEndian(ptr);
                        ptr += sizeof(ushort);
                        pallettePtr += sizeof(float);
                    }
                }
                else
                {
                    for (; i > 0; i--)
                    {
                        *pallettePtr = (ushort) BufferReader.ReadUInt16LittleEndian(ptr);
                        ptr += sizeof(ushort);
                        pallettePtr += sizeof(float);
                    }
                }

                pallettePtr = (ushort*) pallette + 2;
                ptr = b.ReadBytesPointer(elementCount * sizeof(ushort));
                i = elementCount;

                // Third channel
                if (b.BigEndian)
                {
                    for (; i > 0; i--)
                    {
                        *pallettePtr = (ushort) BufferReader.ReadUInt16BigEndian(ptr);
                        ptr += sizeof(ushort);
                        pallettePtr += sizeof(float);
                    }
                }
                else
                {
                    for (; i > 0; i--)
                    {
                        *pallettePtr = (ushort) BufferReader.ReadUInt16LittleEndian(ptr);
                        ptr += sizeof(ushort);
                        pallettePtr += sizeof(float);
                    }
                }

                // Alpha channel
                pallettePtr = (ushort*) pallette + 3;
                // Slot 3 is filled either from the map's fourth channel or with a constant.
                i = elementCount;

                if (!opaque)
                {
                    ptr = b.ReadBytesPointer(elementCount * sizeof(ushort));

                    if (b.BigEndian)
                    {
                        for (; i > 0; i--)
                        {
                            *pallettePtr = (ushort) BufferReader.ReadUInt16BigEndian(ptr);
                            ptr += sizeof(ushort);
                            pallettePtr += sizeof(float);
                        }
                    }
                    else
                    {
                        for (; i > 0; i--)
                        {
                            *pallettePtr = (ushort) BufferReader.ReadUInt16LittleEndian(ptr);
                            ptr += sizeof(ushort);
                            pallettePtr += sizeof(float);
                        }
                    }
                }
                else
                {
                    // Fully opaque since all zero would make the palette fully transparent
                    for (; i > 0; i--)
                    {
                        *pallettePtr = ushort.MaxValue;
                        pallettePtr += sizeof(float);
                    }
                }
            }

            return palette;
        }

        /// <summary>
        /// Reads the values of an offset or count array entry. A single value is inline in h. Two
        /// 16-bit values are unpacked from h, low half first, the way ReadDirectory packed them.
        /// Anything larger is read from the offset in h: 16-bit values for type d and 32-bit values
        /// for every other type.
        /// </summary>
        private int[] ReadCounts(Stream a, BufferReader b, ExifTagId c)
        {
            var field = FindEntry(c);
            int fieldCount = field!.g;
            var array = new int[fieldCount];

            // Values stored inline
            if (fieldCount == 1)
                array[0] = (int) field.h;
            else if (fieldCount == 2 && field.f == TiffFieldType.d)
            {
                array[0] = (int) (field.h & 0xFFFF);
                array[1] = (int) (field.h >> 16);
            }
            else
            {
                // The values lie at the offset in h, relative to the stream start.
                a.Seek(tiffReader.StreamStartPosition + field.h, SeekOrigin.Begin);

                // Short or long value array
                if (field.f == TiffFieldType.d)
                {
                    b.LoadFrom(a, fieldCount * sizeof(ushort));

                    for (int i = 0; i < fieldCount; i++)
                        array[i] = b.ReadUInt16();
                }
                else
                {
                    b.LoadFrom(a, fieldCount * sizeof(uint));

                    for (int i = 0; i < fieldCount; i++)
                        array[i] = (int) b.ReadUInt32();
                }
            }

            return array;
        }

        /// <summary>
        /// Same layout rules as ReadCounts, applied to the strip offsets entry. The values are kept
        /// as uint so that offsets above int range survive until bias is added.
        /// </summary>
        private uint[] ReadStripOffsets(Stream a, BufferReader b)
        {
            var field = FindEntry(ExifTagId.q);
            int fieldCount = field!.g;
            var array = new uint[fieldCount];

            // Values stored inline
            if (fieldCount == 1)
                array[0] = field.h;
            else if (fieldCount == 2 && field.f == TiffFieldType.d)
            {
                array[0] = field.h & 0xFFFF;
                array[1] = field.h >> 16;
            }
            else
            {
                a.Seek(tiffReader.StreamStartPosition + field.h, SeekOrigin.Begin);

                // Short or long value array
                if (field.f == TiffFieldType.d)
                {
                    b.LoadFrom(a, fieldCount * sizeof(ushort));

                    for (int i = 0; i < fieldCount; i++)
                        array[i] = (uint) b.ReadUInt16();
                }
                else
                {
                    b.LoadFrom(a, fieldCount * sizeof(uint));

                    for (int i = 0; i < fieldCount; i++)
                        array[i] = b.ReadUInt32();
                }
            }

            return array;
        }

        /// <summary>
        /// Reads tile offsets: one value inline, otherwise a 32-bit array at the offset, without
        /// the two-inline 16-bit case of the strip reader.
        /// </summary>
        private uint[] ReadTileOffsets(Stream a, BufferReader b)
        {
            var field = FindEntry(ExifTagId.ax);
            int offsetCount = field!.g;

            var offsets = new uint[offsetCount];

            // Single value stored inline
            if (offsetCount == 1)
                offsets[0] = field.h;
            else
            {
                a.Seek(tiffReader.StreamStartPosition + field.h, SeekOrigin.Begin);
                b.LoadFrom(a, offsetCount * sizeof(uint));

                for (int i = 0; i < offsetCount; i++)
                    offsets[i] = b.ReadUInt32();
            }

            return offsets;
        }
        #endregion

        #region Assistant

        /// <summary>
        /// Binary search for the first entry whose e is not less than a, followed by a check for an
        /// exact match. The list must be in ascending e order, which ReadDirectory's Sort call has
        /// to provide. low + max &gt;&gt; 1 parses as (low + max) &gt;&gt; 1. Example: e values
        /// 256, 257, 259 and a = 258 end with low = 2, and since 259 differs the result is null.
        /// </summary>
        private RawIfdEntry? FindEntry(ExifTagId a)
        {
            var items = entries;

            // Binary search
            int low = 0;
            int max = items.Count - 1;

            while (low <= max)
            {
                int half = low + max >> 1;

                if (items[half].e < a)
                {
                    low = half + 1;
                    continue;
                }

                max = half - 1;
            }

            if (low < items.Count)
            {
                var tiffField = items[low];

                if (tiffField.e == a)
                    return tiffField;
            }

            return null;
        }

        /// <summary>
        /// Turns validationResult into an exception with a localized message. Some messages are
        /// formatted with the photometric value, the tile width, the bits per sample or the raw
        /// entry value. An unsupported compression without its entry, and any result not listed,
        /// fall through to the generic unexpected-data exception.
        /// </summary>
        private void ThrowValidationError()
        {
            var id = validationResult;

            switch (id)
            {
                case TiffValidationResult.IncompatibleCompressionScheme:
                    throw new Exception(Strings.IncompatibleCompressionScheme);

                case TiffValidationResult.MissingColorMap:
                    throw new Exception(Strings.MissingColorMap);

                case TiffValidationResult.MoreThanOneSamplePerPixel:
                    // The message shows the parsed photometric value that failed the sample-count
                    // rule.
                    var interpretation = photometric;
                    throw new Exception(string.Format(Strings.MoreThanOneSamplePerPixel, interpretation));

                case TiffValidationResult.NoStripOffsetsOrByteCounts:
                    throw new Exception(Strings.NoStripOffsetsOrByteCounts);

                case TiffValidationResult.NoTileOffsetsOrByteCounts:
                    throw new Exception(Strings.NoTileOffsetsOrByteCounts);

                case TiffValidationResult.TileWidthIsNotMultipleOf16:
                    int width = tileWidth;
                    throw new Exception(string.Format(Strings.TileWidthIsNotMultipleOf16, width));

                case TiffValidationResult.UnexpectedBitsPerSample:
                    throw new Exception(Strings.UnexpectedBitsPerSample);

                case TiffValidationResult.UnexpectedExtraSamples:
                    throw new Exception(Strings.UnexpectedExtraSamples);

                case TiffValidationResult.UnsupportedCompressionScheme:
                    var compressionEntry = FindEntry(ExifTagId.g);

                    if (compressionEntry != null)
                    {
                        uint value = compressionEntry.h;
                        throw new Exception(string.Format(Strings.UnsupportedCompressionScheme, value));
                    }

                    break;

                case TiffValidationResult.UnsupportedDifferencingPredictor:
                    throw new Exception(Strings.UnsupportedDifferencingPredictor);

                case TiffValidationResult.UnsupportedFillOrder:
                    throw new Exception(Strings.UnsupportedFillOrder);

                case TiffValidationResult.UnsupportedIndexedFormat:
                    int bits = bitsPerSample;
                    throw new Exception(string.Format(Strings.UnsupportedIndexedFormat, bits));

                case TiffValidationResult.UnsupportedPhotometricInterpretation:
                    var field = FindEntry(ExifTagId.h);

                    if (field != null)
                    {
                        uint idi = field.h;
                        throw new Exception(string.Format(Strings.UnsupportedPhotometricInterpretation, idi));
                    }
                    else
                        throw new Exception(string.Format(Strings.UnsupportedPhotometricInterpretation, -1));

                case TiffValidationResult.UnsupportedRGBFormat:
                    throw new Exception(Strings.UnsupportedRGBFormat);

                case TiffValidationResult.ZeroSizedFrameTile:
                    throw new Exception(Strings.ZeroSizedFrameTile);

                case TiffValidationResult.ZeroSizedTiffFrame:
                    throw new Exception(Strings.ZeroSizedTiffFrame);
            }

            ThrowUnexpectedData();
        }

        /// <summary>
        /// Single throw point for corrupt or inconsistent data, shared by every decoder.
        /// </summary>
        private static void ThrowUnexpectedData()
        {
            throw new Exception(Strings.UnexpectedTiffData);
        }

        #endregion

        #endregion

        /// <summary>
        /// A node of a CCITT code decoding tree.
        /// </summary>
        private struct HuffmanNode
        {
            private readonly short runLength; // Decoded value, -1 for inner nodes
            private readonly short zeroChild; // Index of the child for bit 0, -2 marks a makeup code
            private readonly short oneChild; // Index of the child for bit 1

            // Inner node
            internal HuffmanNode(short a, short b)
            {
                // Inner nodes keep -1 as their value, so the decoders keep reading bits while
                // RunLength is negative.
                runLength = -1;
                zeroChild = a;
                oneChild = b;
            }

            // Leaf node
            internal HuffmanNode(int a, bool b)
            {
                // AddRleCode masks values to 12 bits, so the short cast keeps them intact. A
                // leaf's oneChild is -1, and its zeroChild is -2 for makeup codes and -1
                // otherwise.
                runLength = (short) a;

                if (b)
                    zeroChild = -2;
                else
                    zeroChild = -1;

                oneChild = -1;
            }

            // Whether the code is a makeup code that the following code continues
            internal bool IsEndOfRun => zeroChild == -2;

            // Whether the code is an EOL
            internal bool IsEol => runLength == 4095;

            internal int RunLength => runLength;

            internal short ZeroChild => zeroChild;

            internal short OneChild => oneChild;

            /// <summary>
            /// Built by the inner-node constructor, so EmptyNode has no value and no children.
            /// AddCoding treats its negative children as missing, and each decode loop starts from
            /// it so that at least one bit is read. Being a struct, it is copied on every use.
            /// </summary>
            internal static HuffmanNode EmptyNode = new HuffmanNode(-1, -1);
        }
    }
}
