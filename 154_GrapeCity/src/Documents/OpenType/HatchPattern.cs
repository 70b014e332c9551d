/*
 * Builds and serves 8x8 one-bit tile tables, one per HatchStyle value, and turns them into colors
 * for a HatchBrush. The static constructor fills the raw table once, then derives a mapped copy of
 * each tile through PixelOps.ikv and a bitwise complement of that mapped copy, which the two
 * static getters return. An instance picks the raw tile for a brush's style and answers per-pixel
 * color queries, wrapping coordinates every 8 pixels. BuildPixelColors expands the same raw tile
 * into a full 64-color tile in one pass.
 */
using System;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Each instance is immutable once built; the tables it reads are filled before any member is
    /// reached, because the static constructor runs first.
    /// </summary>
    internal class HatchPattern
    {
        /// <summary>
        /// The brush's foreground as a packed 32-bit value from ToArgb; it is used where a tile bit
        /// is clear.
        /// </summary>
        private readonly uint foreColor;

        /// <summary>
        /// The brush's background as a packed 32-bit value; it is used where a tile bit is set.
        /// </summary>
        private readonly uint backColor;

        /// <summary>
        /// The shared raw tile for the brush's style, stored by reference and not copied, so it
        /// must never be written to.
        /// </summary>
        private readonly byte[] pattern;

        /// <summary>
        /// Raw tiles indexed by the integer value of HatchStyle; each holds 8 bytes, row 0 first,
        /// with bit n of a byte giving column n.
        /// </summary>
        private static readonly byte[][] patterns;

        /// <summary>
        /// Fills all three tables in one place so the mapped and inverted tables are always derived
        /// from the finished raw table.
        /// </summary>
        static HatchPattern()
        {
            // The table length follows the enum, while entries 0 through 68 are filled below, so a
            // style's integer value is used directly as its index.
            int count = Enum.GetValues(typeof(HatchStyle)).Length;
            // The local alias and the static field refer to one array, so each assignment below
            // fills the static table.
            byte[][] source = patterns = new byte[count][];
            source[0] = new byte[]
            {
                240, 255, 255, 255, 15, 255, 255, 255
            };
            source[1] = new byte[]
            {
                254, 254, 254, 254, 239, 239, 239, 239
            };
            source[2] = new byte[]
            {
                255, 255, 238, 221, 187, 119, 255, 255
            };
            source[3] = new byte[]
            {
                153, 204, 102, 51, 153, 204, 102, 51
            };
            source[4] = new byte[]
            {
                153, 0, 102, 0, 153, 0, 102, 0
            };
            source[5] = new byte[]
            {
                204, 153, 51, 102, 204, 153, 51, 102
            };
            source[6] = new byte[]
            {
                0, 0, 255, 255, 0, 0, 255, 255
            };
            source[7] = new byte[]
            {
                51, 153, 204, 102, 51, 153, 204, 102
            };
            source[8] = new byte[]
            {
                204, 204, 204, 204, 204, 204, 204, 204
            };
            source[9] = new byte[]
            {
                153, 153, 102, 102, 153, 153, 102, 102
            };
            source[10] = new byte[]
            {
                127, 191, 223, 239, 231, 219, 189, 126
            };
            source[11] = new byte[]
            {
                255, 247, 239, 247, 255, 254, 127, 254
            };
            source[12] = new byte[]
            {
                254, 255, 255, 255, 239, 255, 255, 255
            };
            source[13] = new byte[]
            {
                254, 255, 239, 255, 254, 255, 239, 255
            };
            source[14] = new byte[]
            {
                238, 255, 187, 255, 238, 255, 187, 255
            };
            source[15] = new byte[]
            {
                238, 187, 238, 187, 238, 187, 238, 187
            };
            source[16] = new byte[]
            {
                221, 170, 119, 170, 221, 170, 119, 170
            };
            source[17] = new byte[]
            {
                170, 85, 170, 117, 170, 85, 170, 87
            };
            source[18] = new byte[]
            {
                170, 85, 170, 85, 170, 85, 170, 85
            };
            source[19] = new byte[]
            {
                136, 85, 34, 85, 136, 85, 34, 85
            };
            source[20] = new byte[]
            {
                17, 68, 17, 68, 17, 68, 17, 68
            };
            source[21] = new byte[]
            {
                17, 0, 68, 0, 17, 0, 68, 0
            };
            source[22] = new byte[]
            {
                8, 0, 128, 0, 8, 0, 128, 0
            };
            source[23] = new byte[]
            {
                0, 0, 0, 16, 0, 0, 0, 1
            };
            source[24] = new byte[]
            {
                254, 255, 187, 255, 239, 255, 187, 255
            };
            source[25] = new byte[]
            {
                170, 255, 254, 255, 254, 255, 254, 255
            };
            source[26] = new byte[]
            {
                153, 51, 102, 204, 153, 51, 102, 204
            };
            source[27] = new byte[]
            {
                255, 0, 0, 255, 255, 0, 0, 255
            };
            source[28] = new byte[]
            {
                0, 254, 254, 254, 0, 239, 239, 239
            };
            source[29] = new byte[]
            {
                240, 240, 240, 240, 15, 15, 15, 15
            };
            source[30] = new byte[]
            {
                114, 243, 63, 39, 228, 252, 207, 78
            };
            source[31] = new byte[]
            {
                0, 254, 254, 254, 254, 254, 254, 254
            };
            source[32] = new byte[]
            {
                238, 119, 187, 221, 238, 119, 187, 221
            };
            source[33] = new byte[]
            {
                170, 221, 170, 119, 170, 221, 170, 119
            };
            source[34] = new byte[]
            {
                187, 119, 238, 221, 187, 119, 238, 221
            };
            source[35] = new byte[]
            {
                238, 221, 187, 119, 238, 221, 187, 119
            };
            source[36] = new byte[]
            {
                187, 187, 0, 187, 187, 187, 0, 187
            };
            source[37] = new byte[]
            {
                0, 255, 255, 255, 0, 255, 255, 255
            };
            source[38] = new byte[]
            {
                255, 255, 0, 255, 255, 255, 0, 255
            };
            source[39] = new byte[]
            {
                187, 221, 238, 119, 187, 221, 238, 119
            };
            source[40] = new byte[]
            {
                238, 238, 238, 238, 238, 238, 238, 238
            };
            source[41] = new byte[]
            {
                187, 187, 187, 187, 187, 187, 187, 187
            };
            source[42] = new byte[]
            {
                255, 0, 255, 0, 255, 0, 255, 0
            };
            source[43] = new byte[]
            {
                85, 85, 85, 85, 85, 85, 85, 85
            };
            source[44] = new byte[]
            {
                190, 221, 235, 247, 235, 221, 190, 127
            };
            source[45] = new byte[]
            {
                255, 221, 255, 119, 255, 221, 255, 119
            };
            source[46] = new byte[]
            {
                119, 221, 119, 221, 119, 221, 119, 221
            };
            source[47] = new byte[]
            {
                85, 170, 85, 170, 85, 170, 85, 170
            };
            source[48] = new byte[]
            {
                255, 253, 255, 223, 255, 253, 255, 223
            };
            source[49] = new byte[]
            {
                68, 17, 68, 17, 68, 17, 68, 17
            };
            source[50] = new byte[]
            {
                170, 85, 170, 85, 240, 240, 240, 240
            };
            source[51] = new byte[]
            {
                63, 222, 237, 243, 207, 191, 127, 127
            };
            source[52] = new byte[]
            {
                255, 255, 119, 187, 221, 238, 255, 255
            };
            source[53] = new byte[]
            {
                102, 153, 153, 102, 102, 153, 153, 102
            };
            source[54] = new byte[]
            {
                254, 239, 253, 191, 247, 127, 251, 223
            };
            source[55] = new byte[]
            {
                0, 238, 238, 238, 0, 238, 238, 238
            };
            source[56] = new byte[]
            {
                247, 227, 193, 128, 193, 227, 247, 255
            };
            source[57] = new byte[]
            {
                127, 191, 223, 239, 247, 251, 253, 254
            };
            source[58] = new byte[]
            {
                254, 253, 251, 247, 239, 223, 191, 127
            };
            source[59] = new byte[]
            {
                0, 255, 255, 255, 255, 255, 255, 255
            };
            source[60] = new byte[]
            {
                254, 254, 254, 254, 254, 254, 254, 254
            };
            source[61] = new byte[]
            {
                17, 110, 14, 14, 17, 230, 224, 224
            };
            source[62] = new byte[]
            {
                0, 153, 0, 102, 0, 153, 0, 102
            };
            source[63] = new byte[]
            {
                153, 153, 153, 153, 153, 153, 153, 153
            };
            source[64] = new byte[]
            {
                255, 231, 91, 252, 255, 231, 91, 252
            };
            source[65] = new byte[]
            {
                238, 213, 187, 93, 238, 215, 187, 117
            };
            source[66] = new byte[]
            {
                124, 248, 241, 227, 199, 143, 31, 62
            };
            source[67] = new byte[]
            {
                62, 31, 143, 199, 227, 241, 248, 124
            };
            source[68] = new byte[]
            {
                126, 189, 219, 231, 126, 189, 219, 231
            };
            // The mapped table is built only from the raw table, after every raw entry is in
            // place.
            byte[][] mapped = new byte[count][];
            mappedPatterns = mapped;
            invertedPatterns = new byte[count][];
            for (int i = 0; i < count; i++)
            {
                byte[] rows = source[i];
                // Each row byte is replaced by the PixelOps.ikv entry at that byte's index; the
                // row order stays the same.
                mapped[i] = new byte[]
                {
                    PixelOps.ikv[rows[0]],
                    PixelOps.ikv[rows[1]],
                    PixelOps.ikv[rows[2]],
                    PixelOps.ikv[rows[3]],
                    PixelOps.ikv[rows[4]],
                    PixelOps.ikv[rows[5]],
                    PixelOps.ikv[rows[6]],
                    PixelOps.ikv[rows[7]]
                };
                // The inversion works on the mapped row, not the raw one.
                rows = mapped[i];
                // The complement swaps set and clear bits, so for example a mapped row of 0x0F
                // becomes 0xF0; the cast keeps only the low 8 bits.
                invertedPatterns[i] = new byte[]
                {
                    (byte)~rows[0],
                    (byte)~rows[1],
                    (byte)~rows[2],
                    (byte)~rows[3],
                    (byte)~rows[4],
                    (byte)~rows[5],
                    (byte)~rows[6],
                    (byte)~rows[7]
                };
            }
        }

        /// <summary>
        /// Mapped tiles indexed the same way as the raw table, and filled by the static
        /// constructor.
        /// </summary>
        private static readonly byte[][] mappedPatterns;

        /// <summary>
        /// Bitwise complements of the mapped tiles, in the same order.
        /// </summary>
        private static readonly byte[][] invertedPatterns;

        /// <summary>
        /// Returns the shared array itself, so every caller gets the same instance and a change by
        /// one caller would affect all later callers.
        /// </summary>
        internal static byte[] GetMappedPattern(HatchStyle style)
        {
            return mappedPatterns[(int)style];
        }

        /// <summary>
        /// Like GetMappedPattern, returns the shared stored array and not a copy.
        /// </summary>
        internal static byte[] GetInvertedPattern(HatchStyle style)
        {
            return invertedPatterns[(int)style];
        }

        /// <summary>
        /// Captures both colors when the instance is built, so later changes to the brush are not
        /// seen by this instance.
        /// </summary>
        internal HatchPattern(HatchBrush brush)
        {
            // The signed result of ToArgb is reinterpreted as unsigned; the bits are kept as they
            // are.
            foreColor = (uint)brush.ForeColor.ToArgb();
            backColor = (uint)brush.BackColor.ToArgb();
            pattern = patterns[(int)brush.Style];
        }

        /// <summary>
        /// Any integer coordinates are accepted; the masks wrap both axes to 0..7, and negative
        /// values wrap through two's complement, so -1 acts as 7.
        /// </summary>
        internal uint GetPixelColor(int x, int y)
        {
            // Row y & 7 and bit x & 7 are tested; for x = 10 and y = 3, row 3 is read and tested
            // with mask 1 << 2 = 4.
            if ((pattern[y & 7] & 1 << (x & 7)) == 0)
            {
                return foreColor;
            }
            return backColor;
        }

        /// <summary>
        /// Gives the same tile as calling GetPixelColor for x and y in 0..7, stored row-major, so
        /// pixel (x, y) lands at index y * 8 + x.
        /// </summary>
        internal static uint[] BuildPixelColors(HatchBrush brush, bool convert)
        {
            uint fore = (uint)brush.ForeColor.ToArgb();
            uint back = (uint)brush.BackColor.ToArgb();
            // When convert is set, PixelOps.ga is applied to both colors before the tile is
            // filled, so every one of the 64 entries uses the changed values.
            if (convert)
            {
                fore = PixelOps.ga(fore);
                back = PixelOps.ga(back);
            }
            // Reads the raw tile, not the mapped or inverted one.
            byte[] rows = patterns[(int)brush.Style];
            // One entry for each of the 8 x 8 tile cells.
            uint[] pixels = new uint[64];
            int index = 0;
            for (int row = 0; row < 8; row++)
            {
                int bits = rows[row];
                int mask = 1;
                // Columns run from the least significant bit up, with the mask doubling each step:
                // 1, 2, 4 and so on up to 128.
                for (int column = 0; column < 8; column++)
                {
                    // A set bit chooses the background, as in GetPixelColor; for example row 1,
                    // column 5 tests mask 32 and writes index 13.
                    pixels[index] = ((bits & mask) != 0) ? back : fore;
                    index++;
                    mask <<= 1;
                }
            }
            return pixels;
        }
    }
}
