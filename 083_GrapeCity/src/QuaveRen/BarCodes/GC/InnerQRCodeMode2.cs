/*
 * Lays out a QR-style symbol for up to 40 sizes by supplying a per-version capacity table and the
 * Mode 2 steps to the InnerQRCode base class. MakeCode runs the base MakeCode, then adds a short
 * zero terminator and alternating pad bytes up to the data capacity, or throws when the data does
 * not fit. SetBaseBits draws the position, timing and alignment patterns into Base and flags the
 * reserved regions in invalid. SetDataBits then walks the free cells in two-cell-wide zigzag
 * strips, writing the data and error-correction bytes of all blocks interleaved. SetDataBits
 * relies on the invalid map that SetBaseBits fills, and all three read m_VersionInfo and
 * ErrorLevel, which are not set in this class.
 */
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
    internal class InnerQRCodeMode2 : InnerQRCode
    {
        /// <summary>
        /// Every instance shares the same static table; the format mask goes into an inherited
        /// field unchanged, and its bit pattern is given in the trailing comment.
        /// </summary>
        public InnerQRCodeMode2() {
            m_VersionInfoDatas = VersionInfo_Datas;
            m_FormatMask = 0x5412;// 101 0100 0001 0010
        }

        /// <summary>
        /// The limit of 40 matches the 40 entries in VersionInfo_Datas.
        /// </summary>
        protected override int GetMaxVersion() {
            return 40;
        }

        protected override void MakeCode() {
            base.MakeCode();
            // Errors holds one ErrorInfo per error level, indexed by the enum's integer value.
            VersionInfo.ErrorInfo ecInfo = m_VersionInfo.Errors[(int)ErrorLevel];
            // Four zero bits are added only when they fit strictly below the data capacity; with
            // DataCount 19 (152 bits), a 100-bit stream grows to 104, while a 148-bit stream gets
            // none because 152 < 152 is false.
            if (PutBitsCount + 4 < ecInfo.DataCount * 8)
                PutBits(0, 4);
            // Rounds the bit count up to whole bytes, so 104 bits give 13 and 105 bits give 14; a
            // partly filled last byte counts as used.
            int length = PutBitsCount / 8 +
                (PutBitsCount % 8 == 0 ? 0 : 1);
            // count is the number of free bytes between the written data and the error-correction
            // area; for example AllCount 26, EccCount 7 and length 13 leave 6.
            int count = m_VersionInfo.AllCount
                - ecInfo.EccCount - length;
            // A negative count means the data already reaches into the error-correction bytes, so
            // the input cannot fit this version and level.
            if (count < 0)
                throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
            // Padding starts at the first unused byte and alternates 0xEC and 0x11, beginning with
            // 0xEC; 6 free bytes become EC 11 EC 11 EC 11.
            for (int i = 0; i < count; i++)
                m_Code[length++] = (byte)(i % 2 == 0 ? 0xec : 0x11);
        }
        /// <summary>
        /// Base receives the fixed dark patterns and invalid receives 1 for every cell that
        /// SetDataBits must skip; both use the same two coordinates.
        /// </summary>
        protected override void SetBaseBits(int ModuleCount, byte[,] Base, byte[,] invalid) {
            //set position detective mark
            SetPosMark(Base, 0, 0);
            SetPosMark(Base, 0, ModuleCount - 7);
            SetPosMark(Base, ModuleCount - 7, 0);
            // A single dark cell set apart from the patterns.
            Base[8, ModuleCount - 8] = 1;// dark pixel
            // Only even indices from 8 to ModuleCount - 9 are set, giving alternating dark cells
            // along index 6 in both directions; odd cells are not touched here.
            for (int i = 8; i < ModuleCount - 8; i += 2) // See. JIS0510, p23, (detail 1)
                Base[i, 6] = Base[6, i] = 1;

            // Every pair of these coordinates is a candidate centre; a mark is drawn 5 by 5 with
            // its corner 2 cells before the centre, so both loops cover all pairs.
            byte[] array = m_VersionInfo.Alignments;
            for (int j = 0; j < array.Length; j++)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    // These three pairs would land on the position marks; for {6, 18} the only
                    // remaining pair is (18, 18), drawn from 16, 16, and an empty list places no
                    // mark.
                    if (j == 0 && (i == 0 || i == array.Length - 1))
                        continue;/*left top,right top*/
                    if (i == 0 && j == array.Length - 1)
                        continue;/*left bottom*/
                    SetAlignmentMark(Base, array[i] - 2, array[j] - 2);
                    // The whole 5 by 5 square is reserved, including its light cells.
                    SetRect(invalid, array[i] - 2, array[j] - 2, 5, 5, 1);
                }
            }
            //set format Info region
            SetRect(invalid, 0, 0, 9, 9, 1);
            // The top-left region is 9 by 9; the other two start at ModuleCount - 8, one cell
            // before their 7-wide mark, so they are 8 deep on the edge side.
            SetRect(invalid, 0, ModuleCount - 8, 9, 8, 1);
            SetRect(invalid, ModuleCount - 8, 0, 8, 9, 1);
            //set timing mark
            SetRect(invalid, 8, 6, ModuleCount - 16, 1, 1);
            // The timing strips are reserved only between the corner regions, from 8 through
            // ModuleCount - 9.
            SetRect(invalid, 6, 8, 1, ModuleCount - 16, 1);
            //set version info region
            if (m_VersionInfo.VersionData != 0)
            {
                // Two 3 by 6 blocks mirrored across the diagonal; they are not reserved when
                // VersionData is zero.
                SetRect(invalid, ModuleCount - 11, 0, 3, 6, 1);
                SetRect(invalid, 0, ModuleCount - 11, 6, 3, 1);
            }
        }
        /// <summary>
        /// blocks holds each block's starting offset into codes and is advanced in place when the
        /// error-correction bytes begin, so the caller's array is changed by this call.
        /// </summary>
        protected override void SetDataBits(int ModuleCount, byte[] codes, int[] blocks, byte[,] invalid, byte[,] dataBits) {
            VersionInfo.ErrorInfo ecInfo = m_VersionInfo.Errors[(int)ErrorLevel];
            // x picks which cell of the current two-wide strip is used: the first index is
            // currentY - x, so 0 is the higher cell and 1 the lower.
            int x = 0;
            int blockID = 0, codeID = 0, startID;
            // The walk starts at the far corner [ModuleCount - 1, ModuleCount - 1] and moves
            // toward lower second indices while dir is -1.
            int currentX = ModuleCount - 1, currentY = currentX;
            int dir = -1;

            // maxDataCount is the data length of the second block group, or DataCount1 when that
            // group has no data bytes.
            int maxDataCount = ecInfo.DataCount2 == 0 ? ecInfo.DataCount1 : ecInfo.DataCount2;
            // startID stays 0 during the data phase, so the codeID < startID branch cannot be
            // taken until the error-correction phase.
            startID = 0;
            for (int a = 0; a < codes.Length; a++)
            {
                // Bytes are read across blocks: byte codeID of each block in turn, so with two
                // blocks starting at 0 and 15 the order is codes[0], codes[15], codes[1],
                // codes[16], and so on.
                byte cc = codes[blocks[blockID++] + codeID];
                if (blockID >= blocks.Length)
                {
                    codeID++;
                    // Once codeID reaches DataCount1, only second-group blocks have bytes left, so
                    // the round restarts at BlockCount1; two 15-byte and two 16-byte blocks give
                    // four bytes per round for codeID 0 to 14, then two for codeID 15.
                    if (codeID < maxDataCount)
                        blockID = (codeID >= ecInfo.DataCount1) ? ecInfo.BlockCount1 : 0;
                    else if (codeID < startID)
                        blockID = 0;
                    else
                    {
                        // Data phase done: startID becomes the per-block error-correction length
                        // (BlockSize1 - DataCount1), and every offset is moved past its block's
                        // data so the same reading pattern now takes the error-correction bytes;
                        // maxDataCount 0 sends later rounds through the codeID < startID branch.
                        blockID = codeID = maxDataCount = startID = 0;
                        startID = ecInfo.BlockSize1 - ecInfo.DataCount1;
                        for (int i = 0; i < ecInfo.BlockCount1; i++)
                            blocks[i] += ecInfo.DataCount1;
                        for (int i = 0; i < ecInfo.BlockCount2; i++)
                            blocks[i + ecInfo.BlockCount1] += ecInfo.DataCount2;
                    }
                }
                // Bits are written most significant first; on a reserved cell b is stepped back so
                // the same bit lands on the next free cell.
                for (int b = 0; b < 8; b++)
                {
                    if (invalid[currentY - x, currentX] == 1)
                        b--;
                    else
                        dataBits[currentY - x, currentX] = (byte)((cc & (0x80 >> b)) == 0 ? 0 : 1);
                    x++;
                    // After both cells of the strip are visited, the walk moves one cell along the
                    // second index in the direction dir.
                    if (x == 2)
                    {
                        x = 0;
                        currentX += dir;
                        // At an edge the direction reverses and the strip moves two cells down the
                        // first index.
                        if (currentX < 0 || ModuleCount <= currentX)
                        {
                            if (dir == -1)
                            {
                                dir = 1;
                                currentX = 0;
                            }
                            else
                            {
                                dir = -1;
                                currentX = ModuleCount - 1;
                            }
                            currentY -= 2;
                            // A strip at 6 would cover 6 and 5, so it becomes 5 and 4 and index 6
                            // is never visited; with 21 cells the strips start at 20, 18, ..., 8,
                            // 5, 3, 1.
                            if (currentY == 6)
                                currentY--;/* skip timing detective strip*/
                        }
                    }
                }
            }//for(int a=0;a<codes.Length;a++)
            // Cells the walk reaches after the last byte are flagged 1 in invalid, whether or not
            // they were already reserved; the loop ends when the strip start drops below 0, as in
            // 1 to -1.
            while (currentY >= 0)
            {
                invalid[currentY - x, currentX] = unchecked((byte)1);//invalid cell
                x++;
                if (x == 2)
                {
                    x = 0;
                    currentX += dir;
                    // Uses the same edge handling as the placement loop, so the remaining cells
                    // follow the identical path.
                    if (currentX < 0 || ModuleCount <= currentX)
                    {
                        if (dir == -1)
                        {
                            dir = 1;
                            currentX = 0;
                        }
                        else
                        {
                            dir = -1;
                            currentX = ModuleCount - 1;
                        }
                        currentY -= 2;
                        if (currentY == 6)
                            currentY--;/* skip timing detective strip*/
                    }
                }
            }
        }

        /// <summary>
        /// Entries are listed by increasing size, 40 in all; each has four ErrorInfo values, one
        /// per ErrorLevel index used in MakeCode and SetDataBits, and a trailing coordinate array
        /// growing from none to seven values, while the first argument is 0 for the first six
        /// entries.
        /// </summary>
        static VersionInfo[] VersionInfo_Datas = new VersionInfo[]{
            new VersionInfo(0,		26, new VersionInfo.ErrorInfo((short)1, (short)26, (short)19), new VersionInfo.ErrorInfo((short)1, (short)26, (short)16), new VersionInfo.ErrorInfo((short)1, (short)26, (short)13), new VersionInfo.ErrorInfo((short)1, (short)26, (short)9), new byte[]{}),
            new VersionInfo(0,		44, new VersionInfo.ErrorInfo((short)1, (short)44, (short)34), new VersionInfo.ErrorInfo((short)1, (short)44, (short)28), new VersionInfo.ErrorInfo((short)1, (short)44, (short)22), new VersionInfo.ErrorInfo((short)1, (short)44, (short)16), new byte[]{6, 18}),
            new VersionInfo(0,		70, new VersionInfo.ErrorInfo((short)1, (short)70, (short)55), new VersionInfo.ErrorInfo((short)1, (short)70, (short)44), new VersionInfo.ErrorInfo((short)2, (short)35, (short)17), new VersionInfo.ErrorInfo((short)2, (short)35, (short)13), new byte[]{6, 22}),
            new VersionInfo(0,		100, new VersionInfo.ErrorInfo((short)1, (short)100, (short)80), new VersionInfo.ErrorInfo((short)2, (short)50, (short)32), new VersionInfo.ErrorInfo((short)2, (short)50, (short)24), new VersionInfo.ErrorInfo((short)4, (short)25, (short)9), new byte[]{6, 26}),
            new VersionInfo(0,		134, new VersionInfo.ErrorInfo((short)1, (short)134, (short)108), new VersionInfo.ErrorInfo((short)2, (short)67, (short)43), new VersionInfo.ErrorInfo((short)2, (short)33, (short)15, (short)2), new VersionInfo.ErrorInfo((short)2, (short)33, (short)11, (short)2), new byte[]{6, 30}),
            new VersionInfo(0,		172, new VersionInfo.ErrorInfo((short)2, (short)86, (short)68), new VersionInfo.ErrorInfo((short)4, (short)43, (short)27), new VersionInfo.ErrorInfo((short)4, (short)43, (short)19), new VersionInfo.ErrorInfo((short)4, (short)43, (short)15), new byte[]{6, 34}),
            new VersionInfo(31892,	196, new VersionInfo.ErrorInfo((short)2, (short)98, (short)78), new VersionInfo.ErrorInfo((short)4, (short)49, (short)31), new VersionInfo.ErrorInfo((short)2, (short)32, (short)14, (short)4), new VersionInfo.ErrorInfo((short)4, (short)39, (short)13, (short)1), new byte[]{6, 22, 38}),
            new VersionInfo(34236,	242, new VersionInfo.ErrorInfo((short)2, (short)121, (short)97), new VersionInfo.ErrorInfo((short)2, (short)60, (short)38, (short)2), new VersionInfo.ErrorInfo((short)4, (short)40, (short)18, (short)2), new VersionInfo.ErrorInfo((short)4, (short)40, (short)14, (short)2), new byte[]{6, 24, 42}),
            new VersionInfo(39577,	292, new VersionInfo.ErrorInfo((short)2, (short)146, (short)116), new VersionInfo.ErrorInfo((short)3, (short)58, (short)36, (short)2), new VersionInfo.ErrorInfo((short)4, (short)36, (short)16, (short)4), new VersionInfo.ErrorInfo((short)4, (short)36, (short)12, (short)4), new byte[]{6, 26, 46}),
            new VersionInfo(42195,	346, new VersionInfo.ErrorInfo((short)2, (short)86, (short)68, (short)2), new VersionInfo.ErrorInfo((short)4, (short)69, (short)43, (short)1), new VersionInfo.ErrorInfo((short)6, (short)43, (short)19, (short)2), new VersionInfo.ErrorInfo((short)6, (short)43, (short)15, (short)2), new byte[]{6, 28, 50}),
            new VersionInfo(48118,	404, new VersionInfo.ErrorInfo((short)4, (short)101, (short)81), new VersionInfo.ErrorInfo((short)1, (short)80, (short)50, (short)4), new VersionInfo.ErrorInfo((short)4, (short)50, (short)22, (short)4), new VersionInfo.ErrorInfo((short)3, (short)36, (short)12, (short)8), new byte[]{6, 30, 54}),
            new VersionInfo(51042,	466, new VersionInfo.ErrorInfo((short)2, (short)116, (short)92, (short)2), new VersionInfo.ErrorInfo((short)6, (short)58, (short)36, (short)2), new VersionInfo.ErrorInfo((short)4, (short)46, (short)20, (short)6), new VersionInfo.ErrorInfo((short)7, (short)42, (short)14, (short)4), new byte[]{6, 32, 58}),
            new VersionInfo(55367,	532, new VersionInfo.ErrorInfo((short)4, (short)133, (short)107), new VersionInfo.ErrorInfo((short)8, (short)59, (short)37, (short)1), new VersionInfo.ErrorInfo((short)8, (short)44, (short)20, (short)4), new VersionInfo.ErrorInfo((short)12, (short)33, (short)11, (short)4), new byte[]{6, 34, 62}),
            new VersionInfo(58893,	581, new VersionInfo.ErrorInfo((short)3, (short)145, (short)115, (short)1), new VersionInfo.ErrorInfo((short)4, (short)64, (short)40, (short)5), new VersionInfo.ErrorInfo((short)11, (short)36, (short)16, (short)5), new VersionInfo.ErrorInfo((short)11, (short)36, (short)12, (short)5), new byte[]{6, 26, 46, 66}),
            new VersionInfo(63784,	655, new VersionInfo.ErrorInfo((short)5, (short)109, (short)87, (short)1), new VersionInfo.ErrorInfo((short)5, (short)65, (short)41, (short)5), new VersionInfo.ErrorInfo((short)5, (short)54, (short)24, (short)7), new VersionInfo.ErrorInfo((short)11, (short)36, (short)12, (short)7), new byte[]{6, 26, 48, 70}),
            new VersionInfo(68472,	733, new VersionInfo.ErrorInfo((short)5, (short)122, (short)98, (short)1), new VersionInfo.ErrorInfo((short)7, (short)73, (short)45, (short)3), new VersionInfo.ErrorInfo((short)15, (short)43, (short)19, (short)2), new VersionInfo.ErrorInfo((short)3, (short)45, (short)15, (short)13), new byte[]{6, 26, 50, 74}),
            new VersionInfo(70749,	815, new VersionInfo.ErrorInfo((short)1, (short)135, (short)107, (short)5), new VersionInfo.ErrorInfo((short)10, (short)74, (short)46, (short)1), new VersionInfo.ErrorInfo((short)1, (short)50, (short)22, (short)15), new VersionInfo.ErrorInfo((short)2, (short)42, (short)14, (short)17), new byte[]{6, 30, 54, 78}),
            new VersionInfo(76311,	901, new VersionInfo.ErrorInfo((short)5, (short)150, (short)120, (short)1), new VersionInfo.ErrorInfo((short)9, (short)69, (short)43, (short)4), new VersionInfo.ErrorInfo((short)17, (short)50, (short)22, (short)1), new VersionInfo.ErrorInfo((short)2, (short)42, (short)14, (short)19), new byte[]{6, 30, 56, 82}),
            new VersionInfo(79154,	991, new VersionInfo.ErrorInfo((short)3, (short)141, (short)113, (short)4), new VersionInfo.ErrorInfo((short)3, (short)70, (short)44, (short)11), new VersionInfo.ErrorInfo((short)17, (short)47, (short)21, (short)4), new VersionInfo.ErrorInfo((short)9, (short)39, (short)13, (short)16), new byte[]{6, 30, 58, 86}),
            new VersionInfo(84390,	1085, new VersionInfo.ErrorInfo((short)3, (short)135, (short)107, (short)5), new VersionInfo.ErrorInfo((short)3, (short)67, (short)41, (short)13), new VersionInfo.ErrorInfo((short)15, (short)54, (short)24, (short)5), new VersionInfo.ErrorInfo((short)15, (short)43, (short)15, (short)10), new byte[]{6, 34, 62, 90}),
            new VersionInfo(87683,	1156, new VersionInfo.ErrorInfo((short)4, (short)144, (short)116, (short)4), new VersionInfo.ErrorInfo((short)17, (short)68, (short)42), new VersionInfo.ErrorInfo((short)17, (short)50, (short)22, (short)6), new VersionInfo.ErrorInfo((short)19, (short)46, (short)16, (short)6), new byte[]{6, 28, 50, 72, 94}),
            new VersionInfo(92361,	1258, new VersionInfo.ErrorInfo((short)2, (short)139, (short)111, (short)7), new VersionInfo.ErrorInfo((short)17, (short)74, (short)46), new VersionInfo.ErrorInfo((short)7, (short)54, (short)24, (short)16), new VersionInfo.ErrorInfo((short)34, (short)37, (short)13), new byte[]{6, 26, 50, 74, 98}),
            new VersionInfo(96236,	1364, new VersionInfo.ErrorInfo((short)4, (short)151, (short)121, (short)5), new VersionInfo.ErrorInfo((short)4, (short)75, (short)47, (short)14), new VersionInfo.ErrorInfo((short)11, (short)54, (short)24, (short)14), new VersionInfo.ErrorInfo((short)16, (short)45, (short)15, (short)14), new byte[]{6, 30, 54, 78, 102}),
            new VersionInfo(102084,	1474, new VersionInfo.ErrorInfo((short)6, (short)147, (short)117, (short)4), new VersionInfo.ErrorInfo((short)6, (short)73, (short)45, (short)14), new VersionInfo.ErrorInfo((short)11, (short)54, (short)24, (short)16), new VersionInfo.ErrorInfo((short)30, (short)46, (short)16, (short)2), new byte[]{6, 28, 54, 80, 106}),
            new VersionInfo(102881,	1588, new VersionInfo.ErrorInfo((short)8, (short)132, (short)106, (short)4), new VersionInfo.ErrorInfo((short)8, (short)75, (short)47, (short)13), new VersionInfo.ErrorInfo((short)7, (short)54, (short)24, (short)22), new VersionInfo.ErrorInfo((short)22, (short)45, (short)15, (short)13), new byte[]{6, 32, 58, 84, 110}),
            new VersionInfo(110507,	1706, new VersionInfo.ErrorInfo((short)10, (short)142, (short)114, (short)2), new VersionInfo.ErrorInfo((short)19, (short)74, (short)46, (short)4), new VersionInfo.ErrorInfo((short)28, (short)50, (short)22, (short)6), new VersionInfo.ErrorInfo((short)33, (short)46, (short)16, (short)4), new byte[]{6, 30, 58, 86, 114}),
            new VersionInfo(110734,	1828, new VersionInfo.ErrorInfo((short)8, (short)152, (short)122, (short)4), new VersionInfo.ErrorInfo((short)22, (short)73, (short)45, (short)3), new VersionInfo.ErrorInfo((short)8, (short)53, (short)23, (short)26), new VersionInfo.ErrorInfo((short)12, (short)45, (short)15, (short)28), new byte[]{6, 34, 62, 90, 118}),
            new VersionInfo(117786,	1921, new VersionInfo.ErrorInfo((short)3, (short)147, (short)117, (short)10), new VersionInfo.ErrorInfo((short)3, (short)73, (short)45, (short)23), new VersionInfo.ErrorInfo((short)4, (short)54, (short)24, (short)31), new VersionInfo.ErrorInfo((short)11, (short)45, (short)15, (short)31), new byte[]{6, 26, 50, 74, 98, 122}),
            new VersionInfo(119615,	2051, new VersionInfo.ErrorInfo((short)7, (short)146, (short)116, (short)7), new VersionInfo.ErrorInfo((short)21, (short)73, (short)45, (short)7), new VersionInfo.ErrorInfo((short)1, (short)53, (short)23, (short)37), new VersionInfo.ErrorInfo((short)19, (short)45, (short)15, (short)26), new byte[]{6, 30, 54, 78, 102, 126}),
            new VersionInfo(126325,	2185, new VersionInfo.ErrorInfo((short)5, (short)145, (short)115, (short)10), new VersionInfo.ErrorInfo((short)19, (short)75, (short)47, (short)10), new VersionInfo.ErrorInfo((short)15, (short)54, (short)24, (short)25), new VersionInfo.ErrorInfo((short)23, (short)45, (short)15, (short)25), new byte[]{6, 26, 52, 78, 104, 130}),
            new VersionInfo(127568,	2323, new VersionInfo.ErrorInfo((short)13, (short)145, (short)115, (short)3), new VersionInfo.ErrorInfo((short)2, (short)74, (short)46, (short)29), new VersionInfo.ErrorInfo((short)42, (short)54, (short)24, (short)1), new VersionInfo.ErrorInfo((short)23, (short)45, (short)15, (short)28), new byte[]{6, 30, 56, 82, 108, 134}),
            new VersionInfo(133589,	2465, new VersionInfo.ErrorInfo((short)17, (short)145, (short)115), new VersionInfo.ErrorInfo((short)10, (short)74, (short)46, (short)23), new VersionInfo.ErrorInfo((short)10, (short)54, (short)24, (short)35), new VersionInfo.ErrorInfo((short)19, (short)45, (short)15, (short)35), new byte[]{6, 34, 60, 86, 112, 138}),
            new VersionInfo(136944,	2611, new VersionInfo.ErrorInfo((short)17, (short)145, (short)115, (short)1), new VersionInfo.ErrorInfo((short)14, (short)74, (short)46, (short)21), new VersionInfo.ErrorInfo((short)29, (short)54, (short)24, (short)19), new VersionInfo.ErrorInfo((short)11, (short)45, (short)15, (short)46), new byte[]{6, 30, 58, 86, 114, 142}),
            new VersionInfo(141498,	2761, new VersionInfo.ErrorInfo((short)13, (short)145, (short)115, (short)6), new VersionInfo.ErrorInfo((short)14, (short)74, (short)46, (short)23), new VersionInfo.ErrorInfo((short)44, (short)54, (short)24, (short)7), new VersionInfo.ErrorInfo((short)59, (short)46, (short)16, (short)1), new byte[]{6, 34, 62, 90, 118, 146}),
            new VersionInfo(145311,	2876, new VersionInfo.ErrorInfo((short)12, (short)151, (short)121, (short)7), new VersionInfo.ErrorInfo((short)12, (short)75, (short)47, (short)26), new VersionInfo.ErrorInfo((short)39, (short)54, (short)24, (short)14), new VersionInfo.ErrorInfo((short)22, (short)45, (short)15, (short)41), new byte[]{6, 30, 54, 78, 102, 126, 150}),
            new VersionInfo(150283,	3034, new VersionInfo.ErrorInfo((short)6, (short)151, (short)121, (short)14), new VersionInfo.ErrorInfo((short)6, (short)75, (short)47, (short)34), new VersionInfo.ErrorInfo((short)46, (short)54, (short)24, (short)10), new VersionInfo.ErrorInfo((short)2, (short)45, (short)15, (short)64), new byte[]{6, 24, 50, 76, 102, 128, 154}),
            new VersionInfo(152622,	3196, new VersionInfo.ErrorInfo((short)17, (short)152, (short)122, (short)4), new VersionInfo.ErrorInfo((short)29, (short)74, (short)46, (short)14), new VersionInfo.ErrorInfo((short)49, (short)54, (short)24, (short)10), new VersionInfo.ErrorInfo((short)24, (short)45, (short)15, (short)46), new byte[]{6, 28, 54, 80, 106, 132, 158}),
            new VersionInfo(158308,	3362, new VersionInfo.ErrorInfo((short)4, (short)152, (short)122, (short)18), new VersionInfo.ErrorInfo((short)13, (short)74, (short)46, (short)32), new VersionInfo.ErrorInfo((short)48, (short)54, (short)24, (short)14), new VersionInfo.ErrorInfo((short)42, (short)45, (short)15, (short)32), new byte[]{6, 32, 58, 84, 110, 136, 162}),
            new VersionInfo(161089,	3532, new VersionInfo.ErrorInfo((short)20, (short)147, (short)117, (short)4), new VersionInfo.ErrorInfo((short)40, (short)75, (short)47, (short)7), new VersionInfo.ErrorInfo((short)43, (short)54, (short)24, (short)22), new VersionInfo.ErrorInfo((short)10, (short)45, (short)15, (short)67), new byte[]{6, 26, 54, 82, 110, 138, 166}),
            new VersionInfo(167017,	3706, new VersionInfo.ErrorInfo((short)19, (short)148, (short)118, (short)6), new VersionInfo.ErrorInfo((short)18, (short)75, (short)47, (short)31), new VersionInfo.ErrorInfo((short)34, (short)54, (short)24, (short)34), new VersionInfo.ErrorInfo((short)20, (short)45, (short)15, (short)61), new byte[]{6, 30, 58, 86, 114, 142, 170}),
        };
    }
}
