/*
 * Builds QR Code symbols on top of QRCodeEngine by supplying a 40-row version table and overriding
 * three steps: padding the codeword stream, drawing the fixed patterns, and placing data bits. The
 * constructor hands the table to the base through iErrorLevels. The current row, iErrorInfo, and
 * the ErrorLevel index then drive every override. AddPaddingCodewords fills out iCodes.
 * DrawFunctionPatterns paints fixed modules into Base and marks reserved modules in invalid.
 * PlaceDataBits skips every module marked in invalid while it snakes interleaved codewords into
 * dataBits, so it depends on that reservation having been done on the same map.
 */
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    #region Define QrCode
    /// <summary>
    /// QR-specific engine that supplies the version table and the padding, pattern and placement
    /// rules the base class calls through its overrides.
    /// </summary>
    internal class QrCodeSymbol : QRCodeEngine
    {
        #region Define content
        /// <summary>
        /// One row per version, 40 in all, in step with GetMaxVersion. Each row carries four
        /// ErrorInfo entries, which the overrides pick by casting ErrorLevel to int, and a trailing
        /// byte array of module coordinates. The first row's trailing array is empty, so no 5x5
        /// patterns are drawn for it.
        /// </summary>
        private static VersionBlockInfo[] Versions = new VersionBlockInfo[]
        {
            new VersionBlockInfo(0, 26, new VersionBlockInfo.ErrorInfo((short)1,(short)26, (short)19),   new VersionBlockInfo.ErrorInfo((short)1,(short)26, (short)16),   new VersionBlockInfo.ErrorInfo((short)1,(short)26, (short)13),  new VersionBlockInfo.ErrorInfo((short)1,(short)26, (short)9),   new byte[0]),
            new VersionBlockInfo(0, 44, new VersionBlockInfo.ErrorInfo((short)1,(short)44, (short)34),   new VersionBlockInfo.ErrorInfo((short)1,(short)44, (short)28),   new VersionBlockInfo.ErrorInfo((short)1,(short)44, (short)22),  new VersionBlockInfo.ErrorInfo((short)1,(short)44, (short)16),  new byte[] { 6, 18 }),
            new VersionBlockInfo(0, 70, new VersionBlockInfo.ErrorInfo((short)1,(short)70, (short)55),   new VersionBlockInfo.ErrorInfo((short)1,(short)70, (short)44),   new VersionBlockInfo.ErrorInfo((short)2,(short)35, (short)17),  new VersionBlockInfo.ErrorInfo((short)2,(short)35, (short)13),  new byte[] { 6, 22 }),
            new VersionBlockInfo(0, 100,new VersionBlockInfo.ErrorInfo((short)1,(short)100,(short)80),   new VersionBlockInfo.ErrorInfo((short)2,(short)50, (short)32),   new VersionBlockInfo.ErrorInfo((short)2,(short)50, (short)24),  new VersionBlockInfo.ErrorInfo((short)4,(short)25, (short)9),   new byte[] { 6, 26 }),
            new VersionBlockInfo(0, 134,new VersionBlockInfo.ErrorInfo((short)1,(short)134,(short)108),  new VersionBlockInfo.ErrorInfo((short)2,(short)67, (short)43),   new VersionBlockInfo.ErrorInfo((short)2,(short)33, (short)15, (short)2), new VersionBlockInfo.ErrorInfo((short)2,(short)33, (short)11, (short)2), new byte[] { 6, 30 }),
            new VersionBlockInfo(0, 172,new VersionBlockInfo.ErrorInfo((short)2,(short)86, (short)68),   new VersionBlockInfo.ErrorInfo((short)4,(short)43, (short)27),   new VersionBlockInfo.ErrorInfo((short)4,(short)43, (short)19),  new VersionBlockInfo.ErrorInfo((short)4,(short)43, (short)15),  new byte[] { 6, 34 }),
            new VersionBlockInfo(31892,196, new VersionBlockInfo.ErrorInfo((short)2,(short)98, (short)78),   new VersionBlockInfo.ErrorInfo((short)4,(short)49, (short)31),   new VersionBlockInfo.ErrorInfo((short)2,(short)32, (short)14, (short)4), new VersionBlockInfo.ErrorInfo((short)4,(short)39, (short)13, (short)1), new byte[] { 6, 22, 38 }),
            new VersionBlockInfo(34236,242, new VersionBlockInfo.ErrorInfo((short)2,(short)121,(short)97),   new VersionBlockInfo.ErrorInfo((short)2,(short)60, (short)38, (short)2), new VersionBlockInfo.ErrorInfo((short)4,(short)40, (short)18, (short)2), new VersionBlockInfo.ErrorInfo((short)4,(short)40, (short)14, (short)2), new byte[] { 6, 24, 42 }),
            new VersionBlockInfo(39577,292, new VersionBlockInfo.ErrorInfo((short)2,(short)146,(short)116),  new VersionBlockInfo.ErrorInfo((short)3,(short)58, (short)36, (short)2), new VersionBlockInfo.ErrorInfo((short)4,(short)36, (short)16, (short)4), new VersionBlockInfo.ErrorInfo((short)4,(short)36, (short)12, (short)4), new byte[] { 6, 26, 46 }),
            new VersionBlockInfo(42195,346, new VersionBlockInfo.ErrorInfo((short)2,(short)86, (short)68, (short)2), new VersionBlockInfo.ErrorInfo((short)4,(short)69, (short)43, (short)1), new VersionBlockInfo.ErrorInfo((short)6,(short)43, (short)19, (short)2), new VersionBlockInfo.ErrorInfo((short)6,(short)43, (short)15, (short)2), new byte[] { 6, 28, 50 }),
            new VersionBlockInfo(48118,404, new VersionBlockInfo.ErrorInfo((short)4,(short)101,(short)81),   new VersionBlockInfo.ErrorInfo((short)1,(short)80, (short)50, (short)4), new VersionBlockInfo.ErrorInfo((short)4,(short)50, (short)22, (short)4), new VersionBlockInfo.ErrorInfo((short)3,(short)36, (short)12, (short)8), new byte[] { 6, 30, 54 }),
            new VersionBlockInfo(51042,466, new VersionBlockInfo.ErrorInfo((short)2,(short)116,(short)92, (short)2), new VersionBlockInfo.ErrorInfo((short)6,(short)58, (short)36, (short)2), new VersionBlockInfo.ErrorInfo((short)4,(short)46, (short)20, (short)6), new VersionBlockInfo.ErrorInfo((short)7,(short)42, (short)14, (short)4), new byte[] { 6, 32, 58 }),
            new VersionBlockInfo(55367,532, new VersionBlockInfo.ErrorInfo((short)4,(short)133,(short)107),  new VersionBlockInfo.ErrorInfo((short)8, (short)59, (short)37, (short)1), new VersionBlockInfo.ErrorInfo((short)8,(short)44, (short)20, (short)4), new VersionBlockInfo.ErrorInfo((short)12,(short)33, (short)11, (short)4), new byte[] { 6, 34, 62 }),
            new VersionBlockInfo(58893,581, new VersionBlockInfo.ErrorInfo((short)3,(short)145,(short)115, (short)1), new VersionBlockInfo.ErrorInfo((short)4,(short)64, (short)40, (short)5), new VersionBlockInfo.ErrorInfo((short)11,(short)36, (short)16, (short)5), new VersionBlockInfo.ErrorInfo((short)11,(short)36, (short)12, (short)5), new byte[] { 6, 26, 46, 66 }),
            new VersionBlockInfo(63784,655, new VersionBlockInfo.ErrorInfo((short)5, (short)109, (short)87, (short)1), new VersionBlockInfo.ErrorInfo((short)5, (short)65, (short)41, (short)5), new VersionBlockInfo.ErrorInfo((short)5, (short)54, (short)24, (short)7), new VersionBlockInfo.ErrorInfo((short)11, (short)36, (short)12, (short)7), new byte[] { 6, 26, 48, 70 }),
            new VersionBlockInfo(68472,733, new VersionBlockInfo.ErrorInfo((short)5,(short)122,(short)98,  (short)1), new VersionBlockInfo.ErrorInfo((short)7, (short)73, (short)45, (short)3), new VersionBlockInfo.ErrorInfo((short)15,(short)43, (short)19, (short)2), new VersionBlockInfo.ErrorInfo((short)3, (short)45, (short)15, (short)13), new byte[] { 6, 26, 50, 74 }),
            new VersionBlockInfo(70749,815, new VersionBlockInfo.ErrorInfo((short)1,(short)135,(short)107,  (short)5), new VersionBlockInfo.ErrorInfo((short)10,(short)74, (short)46,  (short)1), new VersionBlockInfo.ErrorInfo((short)1, (short)50, (short)22,  (short)15), new VersionBlockInfo.ErrorInfo((short)2,(short)42, (short)14,  (short)17), new byte[] { 6, 30, 54, 78 }),
            new VersionBlockInfo(76311,901, new VersionBlockInfo.ErrorInfo((short)5,(short)150,(short)120,  (short)1), new VersionBlockInfo.ErrorInfo((short)9,(short)69, (short)43,  (short)4), new VersionBlockInfo.ErrorInfo((short)17, (short)50, (short)22,  (short)1), new VersionBlockInfo.ErrorInfo((short)2,(short)42, (short)14,  (short)19), new byte[] { 6, 30, 56, 82 }),
            new VersionBlockInfo(79154,991, new VersionBlockInfo.ErrorInfo((short)3,(short)141,(short)113,  (short)4), new VersionBlockInfo.ErrorInfo((short)3,(short)70, (short)44, (short)11), new VersionBlockInfo.ErrorInfo((short)17, (short)47, (short)21,  (short)4), new VersionBlockInfo.ErrorInfo((short)9,(short)39, (short)13,  (short)16), new byte[] { 6, 30, 58, 86 }),
            new VersionBlockInfo(84390,1085,new VersionBlockInfo.ErrorInfo((short)3,(short)135,(short)107,  (short)5), new VersionBlockInfo.ErrorInfo((short)3,(short)67, (short)41, (short)13), new VersionBlockInfo.ErrorInfo((short)15,(short)54, (short)24,  (short)5), new VersionBlockInfo.ErrorInfo((short)15,(short)43, (short)15,  (short)10), new byte[] { 6, 34, 62, 90 }),
            new VersionBlockInfo(87683,1156,new VersionBlockInfo.ErrorInfo((short)4,(short)144,(short)116,  (short)4), new VersionBlockInfo.ErrorInfo((short)17, (short)68, (short)42), new VersionBlockInfo.ErrorInfo((short)17, (short)50, (short)22,  (short)6), new VersionBlockInfo.ErrorInfo((short)19,(short)46, (short)16,  (short)6), new byte[] { 6, 28, 50, 72, 94 }),
            new VersionBlockInfo(92361,1258,new VersionBlockInfo.ErrorInfo((short)2,(short)139,(short)111,  (short)7), new VersionBlockInfo.ErrorInfo((short)17, (short)74, (short)46), new VersionBlockInfo.ErrorInfo((short)7, (short)54, (short)24,  (short)16), new VersionBlockInfo.ErrorInfo((short)34,(short)37, (short)13),  new byte[] { 6, 26, 50, 74, 98 }),
            new VersionBlockInfo(96236,1364,new VersionBlockInfo.ErrorInfo((short)4,(short)151,(short)121,  (short)5), new VersionBlockInfo.ErrorInfo((short)4, (short)75, (short)47, (short)14), new VersionBlockInfo.ErrorInfo((short)11,(short)54, (short)24,  (short)14), new VersionBlockInfo.ErrorInfo((short)16,(short)45, (short)15,  (short)14), new byte[] { 6, 30, 54, 78, 102 }),
            new VersionBlockInfo(102084,1474,new VersionBlockInfo.ErrorInfo((short)6,(short)147,(short)117,  (short)4), new VersionBlockInfo.ErrorInfo((short)6, (short)73, (short)45, (short)14), new VersionBlockInfo.ErrorInfo((short)11,(short)54, (short)24,  (short)16), new VersionBlockInfo.ErrorInfo((short)30,(short)46, (short)16,  (short)2), new byte[] { 6, 28, 54, 80, 106 }),
            new VersionBlockInfo(102881,1588,new VersionBlockInfo.ErrorInfo((short)8,(short)132,(short)106,  (short)4), new VersionBlockInfo.ErrorInfo((short)8, (short)75, (short)47, (short)13), new VersionBlockInfo.ErrorInfo((short)7, (short)54, (short)24,  (short)22), new VersionBlockInfo.ErrorInfo((short)22,(short)45, (short)15,  (short)13), new byte[] { 6, 32, 58, 84, 110 }),
            new VersionBlockInfo(110507,1706,new VersionBlockInfo.ErrorInfo((short)10,(short)142,(short)114,  (short)2), new VersionBlockInfo.ErrorInfo((short)19,(short)74, (short)46,  (short)4), new VersionBlockInfo.ErrorInfo((short)28, (short)50, (short)22,  (short)6), new VersionBlockInfo.ErrorInfo((short)33,(short)46, (short)16,  (short)4), new byte[] { 6, 30, 58, 86, 114 }),
            new VersionBlockInfo(110734,1828,new VersionBlockInfo.ErrorInfo((short)8,(short)152,(short)122,  (short)4), new VersionBlockInfo.ErrorInfo((short)22,(short)73, (short)45,  (short)3), new VersionBlockInfo.ErrorInfo((short)8,(short)53, (short)23, (short)26), new VersionBlockInfo.ErrorInfo((short)12,(short)45, (short)15, (short)28), new byte[] { 6, 34, 62, 90, 118 }),
            new VersionBlockInfo(117786,1921,new VersionBlockInfo.ErrorInfo((short)3,(short)147,(short)117, (short)10), new VersionBlockInfo.ErrorInfo((short)3,(short)73, (short)45, (short)23), new VersionBlockInfo.ErrorInfo((short)4,(short)54, (short)24, (short)31), new VersionBlockInfo.ErrorInfo((short)11,(short)45, (short)15, (short)31), new byte[] { 6, 26, 50, 74, 98, 122 }),
            new VersionBlockInfo(119615,2051,new VersionBlockInfo.ErrorInfo((short)7,(short)146,(short)116,  (short)7), new VersionBlockInfo.ErrorInfo((short)21,(short)73, (short)45,  (short)7), new VersionBlockInfo.ErrorInfo((short)1, (short)53, (short)23, (short)37), new VersionBlockInfo.ErrorInfo((short)19,(short)45, (short)15, (short)26), new byte[] { 6, 30, 54, 78, 102, 126 }),
            new VersionBlockInfo(126325,2185,new VersionBlockInfo.ErrorInfo((short)5,(short)145,(short)115, (short)10), new VersionBlockInfo.ErrorInfo((short)19,(short)75, (short)47, (short)10), new VersionBlockInfo.ErrorInfo((short)15,(short)54, (short)24, (short)25), new VersionBlockInfo.ErrorInfo((short)23,(short)45, (short)15, (short)25), new byte[] { 6, 26, 52, 78, 104, 130 }),
            new VersionBlockInfo(127568,2323,new VersionBlockInfo.ErrorInfo((short)13,(short)145,(short)115,  (short)3), new VersionBlockInfo.ErrorInfo((short)2, (short)74, (short)46, (short)29), new VersionBlockInfo.ErrorInfo((short)42,(short)54, (short)24,  (short)1), new VersionBlockInfo.ErrorInfo((short)23,(short)45, (short)15, (short)28), new byte[] { 6, 30, 56, 82, 108, 134 }),
            new VersionBlockInfo(133589,2465,new VersionBlockInfo.ErrorInfo((short)17,(short)145,(short)115),  new VersionBlockInfo.ErrorInfo((short)10,(short)74, (short)46, (short)23), new VersionBlockInfo.ErrorInfo((short)10,(short)54, (short)24, (short)35), new VersionBlockInfo.ErrorInfo((short)19,(short)45, (short)15, (short)35), new byte[] { 6, 34, 60, 86, 112, 138 }),
            new VersionBlockInfo(136944,2611,new VersionBlockInfo.ErrorInfo((short)17,(short)145,(short)115,  (short)1), new VersionBlockInfo.ErrorInfo((short)14,(short)74, (short)46, (short)21), new VersionBlockInfo.ErrorInfo((short)29,(short)54, (short)24, (short)19), new VersionBlockInfo.ErrorInfo((short)11,(short)45, (short)15, (short)46), new byte[] { 6, 30, 58, 86, 114, 142 }),
            new VersionBlockInfo(141498,2761,new VersionBlockInfo.ErrorInfo((short)13,(short)145,(short)115,  (short)6), new VersionBlockInfo.ErrorInfo((short)14,(short)74, (short)46, (short)23), new VersionBlockInfo.ErrorInfo((short)44,(short)54, (short)24,  (short)7), new VersionBlockInfo.ErrorInfo((short)59,(short)46, (short)16,  (short)1), new byte[] { 6, 34, 62, 90, 118, 146 }),
            new VersionBlockInfo(145311,2876,new VersionBlockInfo.ErrorInfo((short)12,(short)151,(short)121,  (short)7), new VersionBlockInfo.ErrorInfo((short)12,(short)75, (short)47, (short)26), new VersionBlockInfo.ErrorInfo((short)39,(short)54, (short)24, (short)14), new VersionBlockInfo.ErrorInfo((short)22,(short)45, (short)15, (short)41), new byte[] { 6, 30, 54, 78, 102, 126, 150 }),
            new VersionBlockInfo(150283,3034,new VersionBlockInfo.ErrorInfo((short)6,(short)151,(short)121,  (short)14), new VersionBlockInfo.ErrorInfo((short)6,(short)75, (short)47,  (short)34), new VersionBlockInfo.ErrorInfo((short)46,(short)54, (short)24, (short)10), new VersionBlockInfo.ErrorInfo((short)2, (short)45, (short)15,  (short)64), new byte[] { 6, 24, 50, 76, 102, 128, 154 }),
            new VersionBlockInfo(152622,3196,new VersionBlockInfo.ErrorInfo((short)17,(short)152,(short)122,  (short)4), new VersionBlockInfo.ErrorInfo((short)29,(short)74, (short)46, (short)14), new VersionBlockInfo.ErrorInfo((short)49,(short)54, (short)24, (short)10), new VersionBlockInfo.ErrorInfo((short)24,(short)45, (short)15, (short)46), new byte[] { 6, 28, 54, 80, 106, 132, 158 }),
            new VersionBlockInfo(158308,3362,new VersionBlockInfo.ErrorInfo((short)4,(short)152,(short)122, (short)18), new VersionBlockInfo.ErrorInfo((short)13,(short)74, (short)46, (short)32), new VersionBlockInfo.ErrorInfo((short)48,(short)54, (short)24, (short)14), new VersionBlockInfo.ErrorInfo((short)42,(short)45, (short)15, (short)32), new byte[] { 6, 32, 58, 84, 110, 136, 162 }),
            new VersionBlockInfo(161089,3532,new VersionBlockInfo.ErrorInfo((short)20,(short)147,(short)117,  (short)4), new VersionBlockInfo.ErrorInfo((short)40,(short)75, (short)47, (short)7), new VersionBlockInfo.ErrorInfo((short)43,(short)54, (short)24, (short)22), new VersionBlockInfo.ErrorInfo((short)10,(short)45, (short)15, (short)67), new byte[] { 6, 26, 54, 82, 110, 138, 166 }),
            new VersionBlockInfo(167017,3706,new VersionBlockInfo.ErrorInfo((short)19,(short)148,(short)118,  (short)6), new VersionBlockInfo.ErrorInfo((short)18,(short)75, (short)47, (short)31), new VersionBlockInfo.ErrorInfo((short)34,(short)54, (short)24, (short)34), new VersionBlockInfo.ErrorInfo((short)20,(short)45, (short)15, (short)61), new byte[] { 6, 30, 58, 86, 114, 142, 170 })
        };
        #endregion

        /// <summary>
        /// Installs the static table as the base's per-version data, so every instance shares the
        /// same rows.
        /// </summary>
        public QrCodeSymbol()
        {
            iErrorLevels = Versions;
            MaxCodes = 21522;
        }

        /// <summary>
        /// Upper bound used by the base when choosing a version; it matches the 40 rows in
        /// Versions.
        /// </summary>
        protected override int GetMaxVersion()
        {
            return 40;
        }

        /// <summary>
        /// Completes the data codeword stream after the base has written the encoded bits, then
        /// fills the unused byte slots with alternating pad bytes.
        /// </summary>
        protected override void AddPaddingCodewords()
        {
            // The base's padding runs first, so Position already reflects every bit written before
            // the terminator and pad bytes below are added.
            base.AddPaddingCodewords();

            // Selects the error-level entry of the current version row; its DataCount sets the bit
            // capacity checked below.
            VersionBlockInfo.ErrorInfo info = iErrorInfo.ErrorInfos[(int)ErrorLevel];
            // The four terminator bits are only written when Position plus four stays strictly
            // below DataCount * 8. For example, with DataCount 19 (152 bits) and Position 100, 104
            // < 152, so four zero bits are appended.
            int startPosition = Position + 4;
            int maxPosition = info.DataCount * 8;
            if (startPosition < maxPosition)
            {
                SetBitValues(0, 4);
            }
            // Converts the bit position to bytes used, rounding up a partial byte. Position 85
            // gives 10 + 1 = 11 bytes, and Position 88 gives exactly 11.
            int fillBitCount = Position / 8 + (Position % 8 == 0 ? 0 : 1);
            // Remaining byte slots are iErrorInfo.EccCount less info.EccCount less the bytes
            // already used. With 26, 7 and 11, that leaves 8 pad bytes. A negative result means
            // the data already overruns and is reported as TooBigValue.
            int count = iErrorInfo.EccCount - info.EccCount - fillBitCount;
            if (count < 0)
            {
                throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
            }
            for (int i = 0; i < count; i++)
            {
                // Pad bytes alternate starting with 236 at even i, written from the first free
                // byte onward, so 8 slots give 236,17,236,17,236,17,236,17.
                iCodes[fillBitCount++] = i % 2 == 0 ? (byte)236 : (byte)17;
            }
        }

        /// <summary>
        /// Paints the fixed modules into Base and records every module that data must not use in
        /// invalid. PlaceDataBits later consults invalid to skip these positions.
        /// </summary>
        protected override void DrawFunctionPatterns(int ModuleCount, byte[,] Base, byte[,] invalid)
        {
            // Draws the corner pattern at three corners. The ModuleCount - 7 offsets place a
            // 7-module pattern flush with the far edge; the fourth corner stays free.
            SetBitData(Base, 0, 0);
            SetBitData(Base, 0, ModuleCount - 7);
            SetBitData(Base, ModuleCount - 7, 0);
            //时间线
            Base[8, ModuleCount - 8] = 1;
            // Sets every second module from index 8 up to ModuleCount - 9 on index 6 in both
            // directions. Starting at the even index 8 gives the alternating dark/light timing
            // lines; the skipped modules stay 0.
            for (int i = 8; i < ModuleCount - 8; i += 2)
            {
                Base[i, 6] = Base[6, i] = 1;
            }

            // Every ordered pair of the row's coordinates gets a 5x5 pattern, offset by -2 so it
            // is centred on the coordinate. The one empty array gives no patterns.
            byte[] blocks = iErrorInfo.BlockPos;
            for (int j = 0; j < blocks.Length; j++)
            {
                for (int k = 0; k < blocks.Length; k++)
                {
                    // Skips the three pairs that would land on the corner patterns: first with
                    // first, first with last, and last with first. For {6, 18}, only (18, 18) is
                    // drawn, at 16, 16.
                    if (j == 0 && (k == 0 || k == blocks.Length - 1) ||
                        k == 0 && j == blocks.Length - 1)
                    {
                        continue;
                    }
                    SetBitData_Add5(Base, blocks[k] - 2, blocks[j] - 2);
                    // Marks the same 5x5 area reserved so no data bit is written over the pattern.
                    SetInValidBit(invalid, blocks[k] - 2, blocks[j] - 2, 5, 5, 1);
                }
            }

            //保留区域1
            SetInValidBit(invalid, 0, 0, 9, 9, 1);
            // Reserves the strips around the two far-corner patterns, together with the 9x9 area
            // at the origin reserved just above. The timing lines are then reserved between index
            // 8 and ModuleCount - 8, so each of these areas is skipped during placement.
            SetInValidBit(invalid, 0, ModuleCount - 8, 9, 8, 1);
            SetInValidBit(invalid, ModuleCount - 8, 0, 8, 9, 1);
            SetInValidBit(invalid, 8, 6, ModuleCount - 16, 1, 1);
            SetInValidBit(invalid, 6, 8, 1, ModuleCount - 16, 1);

            // Rows with a nonzero Num get two more reserved 3x6 and 6x3 areas beside the
            // far-corner patterns; rows with Num 0 leave those modules free for data.
            if (iErrorInfo.Num != 0)
            {
                SetInValidBit(invalid, ModuleCount - 11, 0, 3, 6, 1);
                SetInValidBit(invalid, 0, ModuleCount - 11, 6, 3, 1);
            }
        }

        /// <summary>
        /// Interleaves the codewords of all blocks and lays their bits into dataBits along a
        /// two-module-wide zigzag, starting at the far corner. It then marks every module left on
        /// the path as invalid. blocks holds each block's start offset in codes and is changed in
        /// place.
        /// </summary>
        protected override void PlaceDataBits(int ModuleCount, byte[] codes, int[] blocks, byte[,] invalid, byte[,] dataBits)
        {
            //数据区域
            VersionBlockInfo.ErrorInfo info = iErrorInfo.ErrorInfos[(int)ErrorLevel];
            // round picks the column of the current pair: 0 is x and 1 is x - 1. round1 is the
            // byte index within each block. k is the block being read.
            int round = 0;
            int round1 = 0;
            int k = 0;
            // Placement starts at the far corner, moving toward index 0 with mask = -1; mask flips
            // sign at each edge.
            int x = ModuleCount - 1, y = x;
            int mask = -1;
            // The data phase runs to the longer data length: DataCount2 when a second block group
            // exists, otherwise DataCount1.
            int maxRound = info.DataCount2 == 0 ? info.DataCount1 : info.DataCount2;
            int round1End = 0;
            for (int j = 0; j < codes.Length; j++)
            {
                // Takes byte round1 of block k, so one byte is taken from each block in turn. For
                // two blocks starting at 0 and 15, the order is 0, 15, 1, 16, 2, 17 and so on.
                byte code = codes[blocks[k++] + round1];
                if (k >= blocks.Length)
                {
                    round1++;
                    if (round1 < maxRound)
                    {
                        // Once round1 reaches DataCount1, only blocks from index BlockCount1
                        // onward still have data bytes, so the cycle restarts there instead of at
                        // block 0.
                        k = round1 >= info.DataCount1 ? info.BlockCount1 : 0;
                    }
                    else if (round1 < round1End)
                    {
                        k = 0;
                    }
                    else
                    {
                        // The data phase has ended. Block offsets are advanced past each block's
                        // data so that round1 counts again from 0 over the bytes after the data.
                        // maxRound is set to 0 so the first branch can no longer match.
                        k = round1 = maxRound = 0;
                        round1End = info.BlockSize1 - info.DataCount1;
                        for (int i = 0; i < info.BlockCount1; i++)
                        {
                            blocks[i] += info.DataCount1;
                        }
                        for (int i = 0; i < info.BlockCount2; i++)
                        {
                            blocks[i + info.BlockCount1] += info.DataCount2;
                        }
                    }
                }

                // Writes the byte most significant bit first. A reserved module decrements i, so
                // the same bit is retried at the next free module and no bit is lost.
                for (int i = 0; i < 8; i++)
                {
                    if (invalid[x - round, y] == 1)
                    {
                        i--;
                    }
                    else
                    {
                        dataBits[x - round, y] = (byte)((code & (0x80 >> i)) == 0 ? 0 : 1);
                    }
                    // After both modules of the pair are visited, the path steps one position
                    // along y in the mask direction.
                    round += 1;
                    if (round == 2)
                    {
                        round = 0;
                        y += mask;
                        // Leaving the grid reverses direction, restarts y at the edge it left
                        // from, and moves two modules over to the next column pair.
                        if (y < 0 || y >= ModuleCount)
                        {
                            if (mask == -1)
                            {
                                mask = 1;
                                y = 0;
                            }
                            else
                            {
                                mask = -1;
                                y = ModuleCount - 1;
                            }
                            x = x - 2;
                            // Index 6 holds the vertical timing line, so the pair shifts to 5 and
                            // 4. From a 21-module start at 20, the pairs run 20/19 down to 8/7,
                            // then 5/4, 3/2 and 1/0.
                            if (x == 6)
                            {
                                x--;
                            }
                        }
                    }
                }
            }

            // After the last codeword, the rest of the zigzag is marked invalid with the same
            // stepping rules. The loop ends when x drops below 0 after the 1/0 pair.
            while (x >= 0)
            {
                invalid[x - round, y] = 1;
                round += 1;
                if (round != 2)
                {
                    continue;
                }
                round = 0;
                y += mask;
                if (y >= 0 && y < ModuleCount)
                {
                    continue;
                }
                if (mask == -1)
                {
                    mask = 1;
                    y = 0;
                }
                else
                {
                    mask = -1;
                    y = ModuleCount - 1;
                }
                x = x - 2;
                if (x == 6)
                {
                    x--;
                }
            }
        }
    }
    #endregion
}
