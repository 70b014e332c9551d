/*
 * Executes TrueType hinting bytecode for one font against arrays of glyph-zone and twilight-zone
 * points. The constructor sizes its stack, storage, control values and zones from the font's maxp
 * data and fills a 256-entry opcode dispatch table. It then runs the font program, when present,
 * so that its function and instruction definitions are recorded. Run walks a byte array and
 * dispatches each opcode to a handler; the handler pops operands from the shared stack, reads or
 * changes the graphics state and point arrays, and advances itc. CALL, LOOPCALL and defined
 * instructions recurse into Run with a swapped code array. Acquire and CacheInstance check
 * instances out of and back into a per-font list of weak references, preferring one already set up
 * for the requested ppem.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.Text;
using PointF = System.Drawing.PointF;

namespace GrapeCity.Documents.OpenType
{
    // Processes TrueType instructions.
    internal partial class HintingInterpreter
    {
        /// <summary>
        /// Bits of the flags field. A set zone bit means that zone pointer selects the glyph zone
        /// (zone1), and a clear bit selects the twilight zone (zone0). The freedom bits record
        /// which axes the freedom vector has a non-negligible component on, and they decide which
        /// touched bit arrays a move marks.
        /// </summary>
        const uint FlagFreedomX = 1u;
        const uint FlagFreedomY = 2u;
        const uint FlagZp0 = 16u;
        const uint FlagZp1 = 32u;
        const uint FlagZp2 = 64u;
        /// <summary>
        /// GETINFO reports these two bits when its selector asks for them.
        /// </summary>
        const uint FlagRotated = 256u;
        const uint FlagStretched = 512u;

        // Truetype opcodes
        const int IF_ = 88;
        const int ELSE_ = 27;
        const int EIF_ = 89;
        const int ENDF_ = 45;
        /// <summary>
        /// Push opcodes carry inline operand bytes, so the skip scanners must step over them;
        /// otherwise a data byte equal to IF, EIF or ENDF would be taken for an opcode.
        /// </summary>
        const int NPUSHB_ = 64;
        const int NPUSHW_ = 65;
        /// <summary>
        /// PUSHB000 through PUSHB000 + 7 push one to eight bytes, and PUSHW000 through PUSHW000 + 7
        /// push one to eight words; the scanners derive the operand length from the distance to
        /// these bases.
        /// </summary>
        const int PUSHB000 = 176;
        const int PUSHW000 = 184;
        /// <summary>
        /// This is the upper bound of the push range 176–191: SkipToElseOrEndIf and
        /// SkipToEndFunction treat every opcode from here up as one byte long.
        /// </summary>
        const int MDRP00000_ = 192;

        /// <summary>
        /// Indexed by opcode byte. A null slot means there is no built-in handler, so Run looks the
        /// opcode up in instructionDefs or steps over it.
        /// </summary>
        readonly Action[] opcodeHandlers;
        /// <summary>
        /// Created lazily by IDEF. It maps an opcode that has no built-in handler to the code array
        /// and start offset of its body.
        /// </summary>
        Dictionary<int, Subroutine> instructionDefs;
        /// <summary>
        /// Filled by FDEF and indexed by function number, sized from maxp's MaxFunctionDefs; CALL
        /// and LOOPCALL read it.
        /// </summary>
        readonly Subroutine[] functionDefs;
        /// <summary>
        /// Bytes of the prep table; the constructor only stores them.
        /// </summary>
        readonly byte[] prepCodes;
        /// <summary>
        /// Storage area for RS and WS. A write to an index at or above storageCount is dropped, and
        /// a read from one gives 0.
        /// </summary>
        readonly int[] storage;
        /// <summary>
        /// Unscaled control values from the cvt table, in font units; ScaleCvt derives cvtScaled
        /// from them.
        /// </summary>
        readonly short[] cvtValues;
        readonly float[] cvtSaved;
        /// <summary>
        /// Working control values in pixels after scaling and rounding. RCVT, MIAP and MIRP read
        /// them; WCVTP, WCVTF and the DELTAC instructions change them.
        /// </summary>
        readonly float[] cvtScaled;
        readonly int storageCount;
        /// <summary>
        /// Number of control values, zero when the font has no cvt table. Every control value
        /// access compares its index against this count.
        /// </summary>
        readonly int cvtCount;
        /// <summary>
        /// Raw pointer to the current glyph-zone coordinates. Access through it has no bounds
        /// check, so handlers pass indexes through CheckPoint before dereferencing.
        /// </summary>
        unsafe PointF* zone1;
        /// <summary>
        /// The same kind of raw pointer for the current twilight-zone coordinates.
        /// </summary>
        unsafe PointF* zone0;
        /// <summary>
        /// Interpreter stack sized from maxp's MaxStackElements; _stackPointer indexes its top
        /// element.
        /// </summary>
        readonly int[] stack;
        readonly PointF[] zone1Points;
        readonly PointF[] zone0Points;
        /// <summary>
        /// Glyph-zone coordinates before instructions moved them. MDRP, MIRP, IP, MD1, GC1, the
        /// shift instructions and IUP measure from these.
        /// </summary>
        readonly PointF[] zone1Original;
        /// <summary>
        /// MSIRP, MIAP and MIRP write the twilight originals when they place a twilight point.
        /// </summary>
        readonly PointF[] zone0Original; // "twilight"
        /// <summary>
        /// One bit per glyph-zone point, changed by FLIPPT, FLIPRGON and FLIPRGOFF.
        /// </summary>
        readonly uint[] onCurveFlags;
        /// <summary>
        /// One bit per glyph-zone point, set when an instruction moves the point while the freedom
        /// vector has an X component. IUP1 interpolates the X of every point whose bit is clear
        /// from the points whose bit is set.
        /// </summary>
        readonly uint[] touchedX;
        /// <summary>
        /// The Y counterpart of touchedX, read by IUP0.
        /// </summary>
        readonly uint[] touchedY;
        // Variables that will be set when instructions execute
        Vector2 pv, fv, dpv;
        /// <summary>
        /// Glyph whose contours SHC, IUP and SHZ walk; it supplies contour start and end points and
        /// the point count.
        /// </summary>
        GlyphLoader.GlyphBase glyph;
        byte[] codes;
        /// <summary>
        /// itc is the index of the opcode being executed in codes. _stackPointer is the index of
        /// the top stack element, -1 when the stack is empty. loop is the repeat count set by SLOOP
        /// and reset to 1 by each instruction that consumes it. ifDepth counts open IF blocks.
        /// </summary>
        int itc, _stackPointer, loop, ifDepth;
        uint flags;
        /// <summary>
        /// Reference points 0, 1 and 2, as point indexes into whichever zone the instruction that
        /// reads them selects.
        /// </summary>
        int _rp0, _rp1, _rp2;
        /// <summary>
        /// Graphics-state distances in pixels: the minimum distance kept by MDRP and MIRP, and the
        /// two cut-ins that decide whether a control value or the single width replaces a measured
        /// distance. singleWidthValue is the single width itself.
        /// </summary>
        float minDistance, cvtCutIn, singleWidthCutIn, singleWidthValue;
        /// <summary>
        /// DELTA instructions act at ppem values counted from deltaBase, plus 16 or 32 for the
        /// second and third variants, and move in steps of 1/2^deltaShift pixel.
        /// </summary>
        int deltaBase, deltaShift;
        /// <summary>
        /// Parameters for SuperRound, filled by SetSuperRound.
        /// </summary>
        float roundPeriod, roundPhase, roundThreshold;
        float savedRoundPeriod, savedRoundPhase, savedRoundThreshold;
        /// <summary>
        /// Current rounding function. RTG, RTHG and the other round-state instructions swap it, and
        /// every rounded distance and ROUND result goes through it.
        /// </summary>
        Func<float, float> roundLogic;
        Func<float, float> savedRoundLogic;
        float savedMinDistance, savedCvtCutIn, savedSingleWidthCutIn, savedSingleWidthValue;
        int savedDeltaBase, savedDeltaShift;
        /// <summary>
        /// Multiplier from font units to pixels, applied to cvt values and to the WCVTF and SSW
        /// operands.
        /// </summary>
        float scale;
        readonly int twilightCount;
        readonly int unitsPerEm;
        int ppem;
        /// <summary>
        /// The FLIP instructions add this to point numbers before indexing onCurveFlags.
        /// </summary>
        int pointOffset;
        /// <summary>
        /// Set by Invalidate and by INSTCTRL; IsInvalidated reports it.
        /// </summary>
        bool invalidated;
        /// <summary>
        /// Set or cleared by INSTCTRL selector bit 1.
        /// </summary>
        bool ignoreCvtParameters;
        /// <summary>
        /// When true, MIRP gives the control value the sign of the measured original distance.
        /// </summary>
        bool autoFlip;
        bool savedAutoFlip;

        /// <summary>
        /// Checks an interpreter out of the font's list of weak references, removing its entry
        /// under the font lock. The list is scanned from the end. A live instance whose Ppem equals
        /// the request is taken as is; otherwise the live entry with the lowest index is taken and
        /// re-initialised for the new ppem. Returns null when the list is missing or holds no live
        /// instance.
        /// </summary>
        internal static HintingInterpreter Acquire(Font font, int ppem)
        {
            HintingInterpreter instance = null;

            bool suitableInstanceFound = false;
            // The font object itself is the lock that guards HintCache, and CacheInstance takes
            // the same lock.
            lock (font)
            {
                List<WeakReference> r = font.HintCache;
                if (r != null)
                {
                    int last = r.Count - 1;
                    int m = -1;
                    // Walking down from the end, each live instance overwrites m and instance, so
                    // without a ppem match the loop ends holding the lowest-indexed live entry.
                    // Example: live entries at 1 and 4 with ppem 12 and 20, request 16. Entry 4 is
                    // seen first, entry 1 then replaces it, and entry 1 is taken.
                    for (int i = last; i >= 0; --i)
                    {
                        var value = r[i].Target as HintingInterpreter;
                        if (value != null)
                        {
                            m = i;
                            instance = value;
                            if (value.Ppem == ppem)
                            {
                                suitableInstanceFound = true;
                                break;
                            }
                        }
                    }
                    // Removes entry m in constant time by moving the last element into its slot,
                    // so list order is not kept. Dead entries passed over stay in the list for
                    // CacheInstance to prune.
                    if (m >= 0)
                    {
                        if (m < last)
                        {
                            r[m] = r[last];
                        }
                        r.RemoveAt(last);
                    }
                }
            }

            // Re-initialisation runs outside the lock, because the instance is no longer reachable
            // through the list. If it throws, the instance is still returned but marked
            // invalidated, which IsInvalidated reports.
            if (instance != null && !suitableInstanceFound)
            {
                try
                {
                    instance.Initialize(ppem);
                }
                catch (Exception)
                {
                    instance.Invalidate();
                }
            }

            return instance;
        }

        /// <summary>
        /// Returns this instance to the font's list as a weak reference, so the garbage collector
        /// can still reclaim it. Nothing is added when the font has hinting disabled. Once the list
        /// holds 8 or more entries, dead references are compacted away before the add, so the list
        /// only grows past 8 while its entries are alive.
        /// </summary>
        internal void CacheInstance(Font font)
        {
            lock (font)
            {
                if (font.EnableHinting)
                {
                    List<WeakReference> r = font.HintCache;
                    if (r == null)
                    {
                        r = new List<WeakReference>();
                        font.HintCache = r;
                    }
                    else if (r.Count >= 8)
                    {
                        // Prune dead entries
                        var last = r.Count - 1;
                        // last marks the last live slot and j the old end. Each dead slot below
                        // last is filled with the entry at last, and last then skips back over
                        // dead entries, so live entries end up in 0..last. Example: 8 entries with
                        // 2 and 7 dead. last falls to 6, slot 2 takes entry 6, last becomes 5, and
                        // RemoveRange(6, 2) leaves 6 entries before the add.
                        var j = last;
                        while (last >= 0 && !r[last].IsAlive)
                        {
                            last--;
                        }
                        for (var i = 0; i < last; i++)
                        {
                            if (!r[i].IsAlive)
                            {
                                r[i] = r[last];
                                last--;
                                while (last >= 0 && !r[last].IsAlive)
                                {
                                    last--;
                                }
                            }
                        }
                        // Drops the tail from last + 1 through j; when every entry was dead, last
                        // is -1 and the whole list is cleared.
                        if (last < j)
                        {
                            r.RemoveRange(last + 1, j - last);
                        }
                    }
                    // The new entry goes at the end, where Acquire's backward scan sees it first.
                    r.Add(new WeakReference(this));
                }
            }
        }

        /// <summary>
        /// Allocates all per-font state from the font tables and runs the font program when one is
        /// present. Any instance built here keeps its arrays for its whole life; only
        /// ppem-dependent values change later.
        /// </summary>
        internal HintingInterpreter(FontTables tables)
        {
            var font = tables.Font;
            // When maxp has not been loaded yet, maxp, fpgm, cvt and prep are loaded together
            // before any of them is read.
            if (tables.MaxpData == null)
            {
                tables.LoadTables(new TableTag[] { TableTag.maxp, TableTag.fpgm, TableTag.cvt, TableTag.prep });
            }
            else if (tables.FpgmData == null && font.HasCpalTable)
            {
                tables.LoadTables(new TableTag[] { TableTag.fpgm, TableTag.cvt, TableTag.prep });
            }
            else if (tables.CvtData == null && font.HasCmapSubstituteTable)
            {
                tables.LoadTables(new TableTag[] { TableTag.cvt, TableTag.prep });
            }
            else if (tables.PrepData == null && font.HasSvgTable)
            {
                tables.LoadTables(new TableTag[] { TableTag.prep });
            }

            // Stack, storage and function table sizes come straight from maxp. A program that goes
            // beyond them raises IndexOutOfRangeException from the array.
            MaxProfileTable mp = tables.MaxpData;
            functionDefs = new Subroutine[mp.MaxFunctionDefs];
            stack = new int[mp.MaxStackElements];
            storageCount = mp.MaxStorage;
            storage = new int[storageCount];

            unitsPerEm = tables.Font.UnitsPerEm;

            // Without a cvt table the control value arrays stay null and cvtCount stays 0. The
            // checks against cvtCount then make non-negative indexes read as 0 and make writes do
            // nothing.
            if (tables.CvtData != null)
            {
                cvtValues = tables.CvtData.ControlValues;
                int count = cvtValues.Length;
                cvtCount = count;
                cvtSaved = new float[count];
                cvtScaled = new float[count];
            }

            FontTable table = tables.PrepData;
            if (table != null)
            {
                prepCodes = table.Bytes;
            }

            // The twilight zone is sized by maxp's MaxTwilightPoints.
            int pointCount = mp.MaxTwilightPoints;
            zone0Original = new PointF[pointCount];
            zone0Points = new PointF[pointCount];
            twilightCount = pointCount;

            // The glyph zone must hold the largest simple or composite glyph, with four extra
            // slots beyond that; the three bit arrays cover the same count.
            pointCount = Math.Max(mp.MaxPoints, mp.MaxCompositePoints) + 4;
            zone1Original = new PointF[pointCount];
            zone1Points = new PointF[pointCount];
            onCurveFlags = PixelOps.CreateBitArray(pointCount);
            touchedX = PixelOps.CreateBitArray(pointCount);
            touchedY = PixelOps.CreateBitArray(pointCount);

            // Dispatch table: slot n holds the handler for opcode n. Slots left null (40, 123,
            // 131, 132 and 143–175) fall through to the instructionDefs lookup in Run.
            var handlers = new Action[256];
            opcodeHandlers = handlers;
            handlers[0] = SVTCA0;
            handlers[1] = SVTCA1;
            handlers[2] = SPVTCA0;
            handlers[3] = SPVTCA1;
            handlers[4] = SFVTCA0;
            handlers[5] = SFVTCA1;
            handlers[6] = SPVTL0;
            handlers[7] = SPVTL1;
            handlers[8] = SFVTL0;
            handlers[9] = SFVTL1;
            handlers[10] = SPVFS;
            handlers[11] = SFVFS;
            handlers[12] = GPV;
            handlers[13] = GFV;
            handlers[14] = SFVTPV;
            handlers[15] = ISECT;
            handlers[16] = SRP0;
            handlers[17] = SRP1;
            handlers[18] = SRP2;
            handlers[19] = SZP0;
            handlers[20] = SZP1;
            handlers[21] = SZP2;
            handlers[22] = SZPS;
            handlers[23] = SLOOP;
            handlers[24] = RTG;
            handlers[25] = RTHG;
            handlers[26] = SMD;
            handlers[27] = ELSE;
            handlers[28] = JMPR;
            handlers[29] = SCVTCI;
            handlers[30] = SSWCI;
            handlers[31] = SSW;
            handlers[32] = DUP;
            handlers[33] = POP;
            handlers[34] = CLEAR;
            handlers[35] = SWAP;
            handlers[36] = DEPTH;
            handlers[37] = CINDEX;
            handlers[38] = MINDEX;
            handlers[39] = ALIGNPTS;
            handlers[41] = UTP;
            handlers[42] = LOOPCALL;
            handlers[43] = CALL;
            handlers[44] = FDEF;
            handlers[45] = ENDF;
            handlers[46] = MDAP0;
            handlers[47] = MDAP1;
            handlers[48] = IUP0;
            handlers[49] = IUP1;
            handlers[50] = SHP0;
            handlers[51] = SHP1;
            handlers[52] = SHC0;
            handlers[53] = SHC1;
            handlers[54] = SHZ0;
            handlers[55] = SHZ1;
            handlers[56] = SHPIX;
            handlers[57] = IP;
            handlers[58] = MSIRP0;
            handlers[59] = MSIRP1;
            handlers[60] = ALIGNRP;
            handlers[61] = RTDG;
            handlers[62] = MIAP0;
            handlers[63] = MIAP1;
            handlers[64] = NPUSHB;
            handlers[65] = NPUSHW;
            handlers[66] = WS;
            handlers[67] = RS;
            handlers[68] = WCVTP;
            handlers[69] = RCVT;
            handlers[70] = GC0;
            handlers[71] = GC1;
            handlers[72] = SCFS;
            handlers[73] = MD0;
            handlers[74] = MD1;
            handlers[75] = MPPEM;
            handlers[76] = MPS;
            handlers[77] = FLIPON;
            handlers[78] = FLIPOFF;
            handlers[79] = DEBUG;
            handlers[80] = LT;
            handlers[81] = LTEQ;
            handlers[82] = GT;
            handlers[83] = GTEQ;
            handlers[84] = EQ;
            handlers[85] = NEQ;
            handlers[86] = ODD;
            handlers[87] = EVEN;
            handlers[88] = IF;
            handlers[89] = EIF;
            handlers[90] = AND;
            handlers[91] = OR;
            handlers[92] = NOT;
            handlers[93] = DELTAP1;
            handlers[94] = SDB;
            handlers[95] = SDS;
            handlers[96] = ADD;
            handlers[97] = SUB;
            handlers[98] = DIV;
            handlers[99] = MUL;
            handlers[100] = ABS;
            handlers[101] = NEG;
            handlers[102] = FLOOR;
            handlers[103] = CEILING;
            // The low two bits of ROUND and NROUND select a distance type. Opcodes 104–106 pass 0,
            // 1 and 2; 107 shares ROUND0's handler, as 111 shares NROUND0's.
            handlers[104] = ROUND0;
            handlers[105] = ROUND1;
            handlers[106] = ROUND2;
            handlers[107] = ROUND0;
            handlers[108] = NROUND0;
            handlers[109] = NROUND1;
            handlers[110] = NROUND2;
            handlers[111] = NROUND0;
            handlers[112] = WCVTF;
            handlers[113] = DELTAP2;
            handlers[114] = DELTAP3;
            handlers[115] = DELTAC1;
            handlers[116] = DELTAC2;
            handlers[117] = DELTAC3;
            handlers[118] = SROUND;
            handlers[119] = S45ROUND;
            handlers[120] = JROT;
            handlers[121] = JROF;
            handlers[122] = ROFF;
            handlers[124] = RUTG;
            handlers[125] = RDTG;
            handlers[126] = SANGW;
            handlers[127] = AA;
            handlers[128] = FLIPPT;
            handlers[129] = FLIPRGON;
            handlers[130] = FLIPRGOFF;
            handlers[133] = SCANCTRL;
            handlers[134] = SDPVTL0;
            handlers[135] = SDPVTL1;
            handlers[136] = GETINFO;
            handlers[137] = IDEF;
            handlers[138] = ROLL;
            handlers[139] = MAX;
            handlers[140] = MIN;
            handlers[141] = SCANTYPE;
            handlers[142] = INSTCTRL;
            // PUSHB1–PUSHB8 and PUSHW1–PUSHW8 are unrolled by count, so each handler knows its
            // operand length without decoding the opcode.
            handlers[176] = PUSHB1;
            handlers[177] = PUSHB2;
            handlers[178] = PUSHB3;
            handlers[179] = PUSHB4;
            handlers[180] = PUSHB5;
            handlers[181] = PUSHB6;
            handlers[182] = PUSHB7;
            handlers[183] = PUSHB8;
            handlers[184] = PUSHW1;
            handlers[185] = PUSHW2;
            handlers[186] = PUSHW3;
            handlers[187] = PUSHW4;
            handlers[188] = PUSHW5;
            handlers[189] = PUSHW6;
            handlers[190] = PUSHW7;
            handlers[191] = PUSHW8;
            // MDRP (192–223) and MIRP (224–255) encode, from high bit to low, set-rp0,
            // keep-minimum-distance, round and a two-bit distance type, as the method names spell
            // out. A distance type of 3 reuses the type-0 method: 195 (binary 11000011) maps to
            // MDRP00000.
            handlers[192] = MDRP00000;
            handlers[193] = MDRP00001;
            handlers[194] = MDRP00010;
            handlers[195] = MDRP00000;
            handlers[196] = MDRP00100;
            handlers[197] = MDRP00101;
            handlers[198] = MDRP00110;
            handlers[199] = MDRP00100;
            handlers[200] = MDRP01000;
            handlers[201] = MDRP01001;
            handlers[202] = MDRP01010;
            handlers[203] = MDRP01000;
            handlers[204] = MDRP01100;
            handlers[205] = MDRP01101;
            handlers[206] = MDRP01110;
            handlers[207] = MDRP01100;
            handlers[208] = MDRP10000;
            handlers[209] = MDRP10001;
            handlers[210] = MDRP10010;
            handlers[211] = MDRP10000;
            handlers[212] = MDRP10100;
            handlers[213] = MDRP10101;
            handlers[214] = MDRP10110;
            handlers[215] = MDRP10100;
            handlers[216] = MDRP11000;
            handlers[217] = MDRP11001;
            handlers[218] = MDRP11010;
            handlers[219] = MDRP11000;
            handlers[220] = MDRP11100;
            handlers[221] = MDRP11101;
            handlers[222] = MDRP11110;
            handlers[223] = MDRP11100;
            handlers[224] = MIRP00000;
            handlers[225] = MIRP00001;
            handlers[226] = MIRP00010;
            handlers[227] = MIRP00000;
            handlers[228] = MIRP00100;
            handlers[229] = MIRP00101;
            handlers[230] = MIRP00110;
            handlers[231] = MIRP00100;
            handlers[232] = MIRP01000;
            handlers[233] = MIRP01001;
            handlers[234] = MIRP01010;
            handlers[235] = MIRP01000;
            handlers[236] = MIRP01100;
            handlers[237] = MIRP01101;
            handlers[238] = MIRP01110;
            handlers[239] = MIRP01100;
            handlers[240] = MIRP10000;
            handlers[241] = MIRP10001;
            handlers[242] = MIRP10010;
            handlers[243] = MIRP10000;
            handlers[244] = MIRP10100;
            handlers[245] = MIRP10101;
            handlers[246] = MIRP10110;
            handlers[247] = MIRP10100;
            handlers[248] = MIRP11000;
            handlers[249] = MIRP11001;
            handlers[250] = MIRP11010;
            handlers[251] = MIRP11000;
            handlers[252] = MIRP11100;
            handlers[253] = MIRP11101;
            handlers[254] = MIRP11110;
            handlers[255] = MIRP11100;

            // The font program runs only after the dispatch table is complete, because Run
            // dispatches through it. Its FDEF and IDEF instructions fill functionDefs and
            // instructionDefs, which later programs call into. Graphics state is reset first so
            // that the program starts from the defaults.
            table = tables.FpgmData;
            if (table != null)
            {
                ResetGraphicsState();
                BeginProgram(table.Bytes);
                Run(0);
            }
        }

        internal int Ppem
        {
            get { return ppem; }
        }

        internal float Scale
        {
            get { return scale; }
        }

        internal PointF[] Zone1OriginalPoints
        {
            get { return zone1Points; }
        }

        internal uint[] TouchFlags
        {
            get { return onCurveFlags; }
        }

        internal bool IsInvalidated
        {
            get { return invalidated; }
        }

        /// <summary>
        /// Marks the instance as unusable; Acquire calls this when re-initialisation throws.
        /// </summary>
        internal void Invalidate()
        {
            invalidated = true;
        }

        /// <summary>
        /// Checks a point index against the glyph zone (glyphZone true) or the twilight zone and
        /// returns it unchanged. The unsigned comparison also rejects negative indexes: -1 becomes
        /// a huge value and throws IndexOutOfRangeException. Handlers call it before dereferencing
        /// zone0 or zone1, which are raw pointers without bounds checks.
        /// </summary>
        int CheckPoint(bool glyphZone, int index)
        {
            if ((uint)index >= (uint)(glyphZone ? zone1Points.Length : zone0Points.Length))
            {
                throw new IndexOutOfRangeException();
            }
            return index;
        }

        /// <summary>
        /// Each of these properties reads or writes one bit of flags. The zone properties select
        /// zone1 when true and zone0 when false.
        /// </summary>
        bool Zp0IsGlyph
        {
            get { return (flags & FlagZp0) != 0u; }
            set
            {
                if (value)
                    flags |= FlagZp0;
                else
                    flags &= ~FlagZp0;
            }
        }

        bool Zp1IsGlyph
        {
            get { return (flags & FlagZp1) != 0u; }
            set
            {
                if (value)
                    flags |= FlagZp1;
                else
                    flags &= ~FlagZp1;
            }
        }

        bool Zp2IsGlyph
        {
            get { return (flags & FlagZp2) != 0u; }
            set
            {
                if (value)
                    flags |= FlagZp2;
                else
                    flags &= ~FlagZp2;
            }
        }

        /// <summary>
        /// Every instruction that sets fv also sets these two bits, so they follow fv; a move marks
        /// touchedX or touchedY only for the axes whose bit is set.
        /// </summary>
        bool FreedomHasX
        {
            get { return (flags & FlagFreedomX) != 0u; }
            set
            {
                if (value)
                    flags |= FlagFreedomX;
                else
                    flags &= ~FlagFreedomX;
            }
        }

        bool FreedomHasY
        {
            get { return (flags & FlagFreedomY) != 0u; }
            set
            {
                if (value)
                    flags |= FlagFreedomY;
                else
                    flags &= ~FlagFreedomY;
            }
        }

        /// <summary>
        /// Fills cvtScaled with each control value times scale, rounded by RoundF26Dot6. The first
        /// loop handles eight values per pass and the second the remaining count modulo eight; 13
        /// values take one pass of eight, then five single steps. It reads scale, so scale must be
        /// set before the call.
        /// </summary>
        unsafe void ScaleCvt()
        {
            int count = cvtCount;
            float factor = scale;
            fixed (short* source = cvtValues)
            {
                fixed (float* target = cvtScaled)
                {
                    short* s = source;
                    float* d = target;
                    for (; count >= 8; count -= 8)
                    {
                        d[0] = PixelOps.RoundF26Dot6(factor * s[0]);
                        d[1] = PixelOps.RoundF26Dot6(factor * s[1]);
                        d[2] = PixelOps.RoundF26Dot6(factor * s[2]);
                        d[3] = PixelOps.RoundF26Dot6(factor * s[3]);
                        d[4] = PixelOps.RoundF26Dot6(factor * s[4]);
                        d[5] = PixelOps.RoundF26Dot6(factor * s[5]);
                        d[6] = PixelOps.RoundF26Dot6(factor * s[6]);
                        d[7] = PixelOps.RoundF26Dot6(factor * s[7]);
                        s += 8;
                        d += 8;
                    }
                    for (; count != 0; count--)
                    {
                        *d = PixelOps.RoundF26Dot6(factor * *s);
                        s++;
                        d++;
                    }
                }
            }
        }

        /// <summary>
        /// Restores the graphics-state values that persist across programs. The defaults are: round
        /// to grid, minimum distance 1 pixel, control value cut-in 1.0625 pixels (17/16), single
        /// width 0 with cut-in 0, delta base 9, delta shift 3 (steps of 1/8 pixel) and auto flip
        /// on. BeginProgram resets vectors, zone pointers, reference points and the loop count
        /// instead.
        /// </summary>
        void ResetGraphicsState()
        {
            roundLogic = RoundToGrid;
            minDistance = 1f;
            cvtCutIn = 1.0625f;
            singleWidthCutIn = 0f;
            singleWidthValue = 0f;
            deltaBase = 9;
            deltaShift = 3;
            autoFlip = true;
        }

        /// <summary>
        /// Prepares per-program state before Run. It empties the stack (-1), sets loop to 1 with no
        /// open IF, puts all three zone pointers on the glyph zone, all three vectors along X and
        /// all reference points at 0, and stores the code array to run. Rounding, cut-ins and the
        /// other graphics state stay as ResetGraphicsState or earlier programs left them.
        /// </summary>
        void BeginProgram(byte[] codes)
        {
            ifDepth = 0;
            _stackPointer = -1;
            loop = 1;
            flags = FlagFreedomX | FlagZp0 | FlagZp1 | FlagZp2;
            pv = Vector2.UnitX;
            fv = Vector2.UnitX;
            dpv = Vector2.UnitX;
            _rp0 = 0;
            _rp1 = 0;
            _rp2 = 0;
            this.codes = codes;
        }

        /// <summary>
        /// Executes from start until itc leaves the code array. Each handler advances itc itself:
        /// plain instructions by one, pushes past their operands, jumps by their offset.
        /// </summary>
        void Run(int start)
        {
            itc = start;
            byte[] codes = this.codes;
            uint length = (uint)codes.Length;
            // The unsigned comparison also stops on a negative itc. This is how ENDF, which sets
            // itc to -1, ends the Run started by CALL, LOOPCALL or a defined instruction.
            while ((uint)itc < length)
            {
                int op = codes[itc];
                Action handler = opcodeHandlers[op];
                if (handler != null)
                {
                    handler();
                }
                else
                {
                    // A user-defined instruction runs like CALL. The body's code array is swapped
                    // in and executed by a nested Run; afterwards the caller's array is restored
                    // and execution resumes after the opcode byte.
                    Subroutine definition;
                    if (instructionDefs != null && instructionDefs.TryGetValue(op, out definition))
                    {
                        this.codes = definition.Code;
                        int returnAddress = itc;
                        Run(definition.StartOffset);
                        this.codes = codes;
                        itc = returnAddress + 1;
                    }
                    else
                    {
                        // An opcode with neither a handler nor a definition is stepped over as a
                        // single byte.
                        itc++;
                    }
                }
            }
        }

        /// <summary>
        /// Moves a point along fv so that its projection onto pv becomes the current roundLogic
        /// result, then rounds both coordinates with RoundPoint. When pv has no Y component and fv
        /// no X component, the vectors are perpendicular and no move can change the projection, so
        /// the point is returned as is.
        /// </summary>
        PointF SnapToGrid(PointF point)
        {
            float vx = pv.X;
            float vy = pv.Y;
            float pvRatio = 0f;
            bool hasPvY = false;
            if (vy >= 0.0001f || vy <= -0.0001f)
            {
                pvRatio = vx / vy;
                hasPvY = true;
            }
            float fx = fv.X;
            float fvRatio = 0f;
            bool hasFvX = false;
            if (fx >= 0.0001f || fx <= -0.0001f)
            {
                fvRatio = fv.Y / fx;
                hasFvX = true;
            }
            // The projection relies on |p|² − |p − v|² = 2 p·v − |v|², so for a unit pv the value
            // (p2 − d2 + 1)/2 is the dot product p·v. Example: p = (3, 4) and pv = (1, 0) give d2
            // = 4 + 16 = 20 and p2 = 25, so (25 − 20 + 1)/2 = 3.
            if (hasPvY | hasFvX)
            {
                float dx = point.X - vx;
                float dy = point.Y - vy;
                float d2 = dx * dx + dy * dy;
                float p2 = point.X * point.X + point.Y * point.Y;
                float projection = roundLogic((p2 - d2 + 1f) * 0.5f);
                float tx = vx * projection;
                float ty = vy * projection;
                // Three cases put the point where its projection equals the target (tx, ty is the
                // target along pv). When pv lies along X, X is set directly and Y slides by fv's
                // slope. When fv lies along Y, X is kept and Y is solved for. Otherwise the line
                // through the point with fv's slope is intersected with the target line. Example:
                // pv = fv = (1, 0), point (2.3, 5), round to grid gives 2, so the result is (2,
                // 5).
                if (!hasPvY)
                {
                    point.Y += (tx - point.X) * fvRatio;
                    point.X = tx;
                }
                else if (!hasFvX)
                {
                    point.Y = (tx - point.X) * pvRatio + ty;
                }
                else
                {
                    // A near-zero denominator means fv is perpendicular to pv, and the point is
                    // left where it was.
                    float denom = fvRatio + pvRatio;
                    if (denom >= 0.0001f || denom <= -0.0001f)
                    {
                        float offset = point.Y - point.X * fvRatio;
                        point.X = (pvRatio * tx + ty - offset) / denom;
                        point.Y = point.X * fvRatio + offset;
                    }
                }
                point = PixelOps.RoundPoint(point);
            }
            return point;
        }

        /// <summary>
        /// Rounding off (ROFF): the value passes through unchanged.
        /// </summary>
        static float RoundOff(float value)
        {
            return value;
        }

        /// <summary>
        /// Nearest integer with halves away from zero, since the cast truncates toward zero: 1.5 →
        /// 2, −1.5 → −2, 2.4 → 2.
        /// </summary>
        static float RoundToGrid(float value)
        {
            return (int)(value >= 0f ? value + 0.5f : value - 0.5f);
        }

        /// <summary>
        /// The integer part plus one half, with the sign of the value: 1.2 → 1.5, 2.9 → 2.5, −1.2 →
        /// −1.5, and 0 → 0.5.
        /// </summary>
        static float RoundToHalfGrid(float value)
        {
            return (int)value + (value >= 0f ? 0.5f : -0.5f);
        }

        /// <summary>
        /// Truncation toward zero, so negative values move up: 1.7 → 1, −1.7 → −1.
        /// </summary>
        static float RoundDownToGrid(float value)
        {
            return (int)value;
        }

        /// <summary>
        /// Away from zero to the next integer. Adding 0.9999 rather than 1 keeps exact integers
        /// fixed: 1.0 → 1, 1.01 → 2, −1.2 → −2.
        /// </summary>
        static float RoundUpToGrid(float value)
        {
            return (int)(value >= 0f ? value + 0.9999f : value - 0.9999f);
        }

        /// <summary>
        /// Nearest multiple of 0.5 with ties away from zero: 1.2 → (int)2.9 = 2 → 1.0, and 1.3 →
        /// (int)3.1 = 3 → 1.5.
        /// </summary>
        static float RoundToDoubleGrid(float value)
        {
            return (int)(value >= 0f ? value * 2f + 0.5f : value * 2f - 0.5f) * 0.5f;
        }

        /// <summary>
        /// Rounds onto the lattice phase + k × period, choosing k by truncating (value + threshold
        /// − phase)/period; negative values mirror this and the result stays on the value's side of
        /// zero. Example with period 1, phase 0.5 and threshold 0.5: 1.3 → k = 1 → 1.5, 0.2 → k = 0
        /// → 0.5, and −1.3 → k = −1 → −1.5.
        /// </summary>
        float SuperRound(float value)
        {
            if (value >= 0f)
            {
                int num = (int)((value + roundThreshold - roundPhase) / roundPeriod);
                value = roundPeriod * num + roundPhase;
                if (value < 0f)
                {
                    value = roundPhase;
                }
            }
            else
            {
                int num2 = -(int)((roundThreshold - roundPhase - value) / roundPeriod);
                value = roundPeriod * num2 - roundPhase;
                if (value > 0f)
                {
                    value = -roundPhase;
                }
            }
            return value;
        }

        /// <summary>
        /// Decodes the three SROUND or S45ROUND fields into roundPeriod, roundPhase and
        /// roundThreshold, each as a multiple of the base period (√2 for the 45-degree form,
        /// otherwise 1). Period code 0 halves the base, 2 doubles it, and 1 or 3 keep it.
        /// </summary>
        void SetSuperRound(int period, int phase, int threshold, bool is45Degrees = false)
        {
            float num = is45Degrees ? SQRT2 : 1f;
            if (period == 0)
                num *= 0.5f;
            else if (period == 2)
                num *= 2f;

            roundPeriod = num;

            // Phase code n gives n quarters of the period.
            switch (phase)
            {
                case 1:
                    roundPhase = num * 0.25f;
                    break;
                case 2:
                    roundPhase = num * 0.5f;
                    break;
                case 3:
                    roundPhase = num * 0.75f;
                    break;
                default:
                    roundPhase = 0f;
                    break;
            }

            // Threshold code 0 uses just under a full period, so any positive fraction rounds up.
            // Codes 1–15 give (code − 4)/8 periods, from −3/8 to 11/8. Example: SROUND 0x48 gives
            // period 1, phase 0 and threshold 1/2, which acts like round to grid: 1.4 → trunc(1.9)
            // = 1.
            switch (threshold)
            {
                case 0:
                    roundThreshold = num * 0.9999f;
                    break;
                case 1:
                    roundThreshold = num * -0.375f;
                    break;
                case 2:
                    roundThreshold = num * -0.25f;
                    break;
                case 3:
                    roundThreshold = num * -0.125f;
                    break;
                case 4:
                    roundThreshold = 0f;
                    break;
                case 5:
                    roundThreshold = num * 0.125f;
                    break;
                case 6:
                    roundThreshold = num * 0.25f;
                    break;
                case 7:
                    roundThreshold = num * 0.375f;
                    break;
                case 8:
                    roundThreshold = num * 0.5f;
                    break;
                case 9:
                    roundThreshold = num * 0.625f;
                    break;
                case 10:
                    roundThreshold = num * 0.75f;
                    break;
                case 11:
                    roundThreshold = num * 0.875f;
                    break;
                case 12:
                    roundThreshold = num;
                    break;
                case 13:
                    roundThreshold = num * 1.125f;
                    break;
                case 14:
                    roundThreshold = num * 1.25f;
                    break;
                case 15:
                    roundThreshold = num * 1.375f;
                    break;
            }
        }

        /// <summary>
        /// Shared body of DELTAP1–3. The top of the stack holds the pair count n, and below it lie
        /// n pairs, each a point index above an argument byte; all 2n + 1 entries are popped
        /// whether or not anything matches. An argument applies when its high nibble equals ppem −
        /// deltaBase − rangeOffset, and its low nibble selects a step count. Points are taken from
        /// zone pointer 0.
        /// </summary>
        unsafe void DeltaPoint(int rangeOffset)
        {
            int[] s = stack;
            int sp = _stackPointer;
            int count = s[sp];
            int relativePpem = ppem - deltaBase - rangeOffset;
            // Outside the 16 ppem sizes this variant covers, the pairs are only popped; the
            // unsigned test also rejects sizes below the range. Example: ppem 12 with deltaBase 9
            // gives 3 for DELTAP1, so arguments 0x30–0x3F apply; for DELTAP2 the result is −13 and
            // nothing moves.
            if ((uint)relativePpem >= 16u)
            {
                sp -= count * 2;
            }
            else
            {
                float vx = pv.X;
                float vy = pv.Y;
                float pvRatio = 0f;
                bool hasPvY = false;
                if (vy >= 0.0001f || vy <= -0.0001f)
                {
                    pvRatio = vx / vy;
                    hasPvY = true;
                }
                float fx = fv.X;
                float fvRatio = 0f;
                bool hasFvX = false;
                if (fx >= 0.0001f || fx <= -0.0001f)
                {
                    fvRatio = fv.Y / fx;
                    hasFvX = true;
                }
                // moveX and moveY form the displacement along fv that raises the projection on pv
                // by exactly one pixel, found with the same three cases as SnapToGrid. It is then
                // scaled down to one delta step.
                if (hasPvY | hasFvX)
                {
                    relativePpem <<= 4;
                    float moveX, moveY;
                    if (!hasPvY)
                    {
                        moveX = vx;
                        moveY = vx * fvRatio;
                    }
                    else if (!hasFvX)
                    {
                        moveX = 0f;
                        moveY = vx * pvRatio + vy;
                    }
                    else
                    {
                        float denom = fvRatio + pvRatio;
                        if (denom >= 0.0001f || denom <= -0.0001f)
                        {
                            moveX = (pvRatio * vx + vy) / denom;
                            moveY = moveX * fvRatio;
                        }
                        else
                        {
                            moveX = 0f;
                            moveY = 0f;
                        }
                    }
                    // Example: deltaShift 3 gives a step of 1/8 pixel. Argument 0x3A has low
                    // nibble 10, whose table value is 3, so the point moves 3/8 pixel along fv.
                    float step = 1f / (1 << deltaShift);
                    moveX *= step;
                    moveY *= step;
                    PointF* zone;
                    bool touchX = false;
                    bool touchY = false;
                    if (Zp0IsGlyph)
                    {
                        zone = zone1;
                        touchX = FreedomHasX;
                        touchY = FreedomHasY;
                    }
                    else
                    {
                        zone = zone0;
                    }
                    for (int i = 0; i < count; i++)
                    {
                        sp -= 2;
                        int argument = s[sp];
                        // Comparing the masked high nibble with relativePpem << 4 selects the
                        // pairs for this ppem without shifting each argument.
                        if ((argument & 240) == relativePpem)
                        {
                            int index = CheckPoint(Zp0IsGlyph, s[sp + 1]);
                            if (touchX)
                            {
                                PixelOps.SetBit(touchedX, index);
                            }
                            if (touchY)
                            {
                                PixelOps.SetBit(touchedY, index);
                            }
                            PointF point = zone[index];
                            float amount = PPEMFix72MultiplierFix8[argument & 15];
                            // Both coordinates are rounded with RoundF26Dot6 after the move.
                            zone[index] = new PointF(PixelOps.RoundF26Dot6(point.X + moveX * amount), PixelOps.RoundF26Dot6(point.Y + moveY * amount));
                        }
                    }
                }
                else
                {
                    sp -= count * 2;
                }
            }
            _stackPointer = sp - 1;
            itc++;
        }

        /// <summary>
        /// Shared body of DELTAC1–3, with the same stack layout and ppem test as DeltaPoint. Here
        /// each matching pair names a control value index, and the step (table value ×
        /// 1/2^deltaShift pixel) is added to cvtScaled directly. Indexes at or above cvtCount are
        /// skipped, and all 2n + 1 entries are popped either way.
        /// </summary>
        void DeltaCvt(int rangeOffset)
        {
            int[] s = stack;
            int sp = _stackPointer;
            int count = s[sp];
            int relativePpem = ppem - deltaBase - rangeOffset;
            if ((uint)relativePpem < 16u)
            {
                relativePpem <<= 4;
                float step = 1f / (1 << deltaShift);
                for (int i = 0; i < count; i++)
                {
                    sp -= 2;
                    int argument = s[sp];
                    if ((argument & 240) == relativePpem)
                    {
                        int index = s[sp + 1];
                        if (index < cvtCount)
                        {
                            cvtScaled[index] = PixelOps.RoundF26Dot6(PPEMFix72MultiplierFix8[argument & 15] * step + cvtScaled[index]);
                        }
                    }
                }
            }
            else
            {
                sp -= count * 2;
            }
            _stackPointer = sp - 1;
            itc++;
        }

        /// <summary>
        /// Scans forward from the opcode after itc for the ELSE (when stopAtElse) or EIF that
        /// closes the innermost open IF. It counts nested IF/EIF pairs and steps over push operands
        /// so that data bytes are never read as opcodes. itc ends just past the found opcode, or at
        /// the end of the code when none is found, which ends Run.
        /// </summary>
        void SkipToElseOrEndIf(bool stopAtElse)
        {
            byte[] codes = this.codes;
            int length = codes.Length;
            int i = itc + 1;
            // depth starts at ifDepth, which IF has already raised. A nested IF raises depth and
            // its EIF lowers it, so only an ELSE or EIF seen while depth equals ifDepth belongs to
            // this IF.
            int depth = ifDepth;
            while (i < length)
            {
                int op = codes[i];
                if (op == EIF_)
                {
                    // Reaching the matching EIF closes the block, so ifDepth drops here. Stopping
                    // at ELSE leaves the block open for the EIF handler to close later.
                    if (depth == ifDepth)
                    {
                        ifDepth--;
                        break;
                    }
                    depth--;
                    i++;
                }
                else if (op == ELSE_)
                {
                    if (stopAtElse && depth == ifDepth)
                    {
                        break;
                    }
                    i++;
                }
                else if (op == IF_)
                {
                    depth++;
                    i++;
                }
                else if (op == NPUSHB_)
                {
                    // NPUSHB spans a count byte plus that many bytes, and NPUSHW a count byte plus
                    // twice that many; NPUSHB with count 3 spans 5 bytes in all.
                    i += codes[i + 1] + 2;
                }
                else if (op == NPUSHW_)
                {
                    i += codes[i + 1] * 2 + 2;
                }
                else if (op < PUSHB000 || op >= MDRP00000_)
                {
                    i++;
                }
                else if (op >= PUSHW000)
                {
                    // PUSHWn spans the opcode plus 2n bytes, where n = op − 183; opcode 185 (two
                    // words) spans 5 bytes.
                    i += (op - PUSHW000 + 1) * 2 + 1;
                }
                else
                {
                    // PUSHBn spans the opcode plus n bytes, where n = op − 175; opcode 178 (three
                    // bytes) spans 4 bytes.
                    i += op - PUSHB000 + 2;
                }
            }
            itc = Math.Min(length, i + 1);
        }

        /// <summary>
        /// Moves itc past the ENDF that closes the FDEF or IDEF body beginning after itc, using the
        /// same operand skipping as SkipToElseOrEndIf. depth starts at −1 and rises inside IF
        /// blocks, so an ENDF nested in an IF is not taken as the end.
        /// </summary>
        void SkipToEndFunction()
        {
            byte[] codes = this.codes;
            int length = codes.Length;
            int i = itc + 1;
            int depth = -1;
            while (i < length)
            {
                int op = codes[i];
                if (op == IF_)
                {
                    depth++;
                    i++;
                }
                else if (op == EIF_)
                {
                    depth--;
                    i++;
                }
                else if (op == NPUSHB_)
                {
                    i += codes[i + 1] + 2;
                }
                else if (op == NPUSHW_)
                {
                    i += codes[i + 1] * 2 + 2;
                }
                else if (op == ENDF_)
                {
                    if (depth < 0)
                    {
                        break;
                    }
                    i++;
                }
                else if (op < PUSHB000 || op >= MDRP00000_)
                {
                    i++;
                }
                else if (op >= PUSHW000)
                {
                    i += (op - PUSHW000 + 1) * 2 + 1;
                }
                else
                {
                    i += op - PUSHB000 + 2;
                }
            }
            itc = Math.Min(length, i + 1);
        }

        /// <summary>
        /// Pushes the number of bytes given by the count byte, as unsigned values with the first
        /// byte deepest, and leaves itc on the byte after the last operand. A count of 0 pushes
        /// nothing and moves itc by two.
        /// </summary>
        void NPUSHB()
        {
            int[] S = stack;
            byte[] P = codes;
            int stackPointer = _stackPointer + 1;
            int I = itc + 1;
            int count = P[I];
            I++;
            for (int i = 0; i < count; i++)
            {
                S[stackPointer] = P[I];
                I++;
                stackPointer++;
            }
            _stackPointer = stackPointer - 1;
            itc = I;
        }

        /// <summary>
        /// Works like NPUSHB, but each operand is a big-endian 16-bit word read as signed: bytes
        /// 0xFF 0xFE give 0xFFFE, which is pushed as −2.
        /// </summary>
        void NPUSHW()
        {
            int[] S = stack;
            byte[] P = codes;
            int stackPointer = _stackPointer + 1;
            int I = itc + 1;
            int count = P[I];
            I++;
            for (int i = 0; i < count; i++)
            {
                ushort n = (ushort)((P[I] << 8) + P[I + 1]);
                S[stackPointer] = (short)n;
                I += 2;
                stackPointer++;
            }
            _stackPointer = stackPointer - 1;
            itc = I;
        }

        /// <summary>
        /// PUSHB1–PUSHB8 push their fixed number of operand bytes as unsigned values in code order
        /// and move itc past them.
        /// </summary>
        void PUSHB1()
        {
            var stackPointer = _stackPointer + 1;
            var I = itc + 1;
            stack[stackPointer] = codes[I];
            _stackPointer = stackPointer;
            itc = I + 1;
        }

        /// <summary>
        /// The byte at itc + 1 goes deeper than the one at itc + 2, so the last operand in the code
        /// ends on top.
        /// </summary>
        void PUSHB2()
        {
            var stackPointer = _stackPointer;
            var I = itc;
            var P = codes;
            var S = stack;
            S[stackPointer + 1] = P[I + 1];
            S[stackPointer + 2] = P[I + 2];
            _stackPointer = stackPointer + 2;
            itc = I + 3;
        }

        void PUSHB3()
        {
            var stackPointer = _stackPointer;
            var I = itc;
            var P = codes;
            var S = stack;
            S[stackPointer + 1] = P[I + 1];
            S[stackPointer + 2] = P[I + 2];
            S[stackPointer + 3] = P[I + 3];
            _stackPointer = stackPointer + 3;
            itc = I + 4;
        }

        void PUSHB4()
        {
            var stackPointer = _stackPointer;
            var I = itc;
            var P = codes;
            var S = stack;
            S[stackPointer + 1] = P[I + 1];
            S[stackPointer + 2] = P[I + 2];
            S[stackPointer + 3] = P[I + 3];
            S[stackPointer + 4] = P[I + 4];
            _stackPointer = stackPointer + 4;
            itc = I + 5;
        }

        void PUSHB5()
        {
            var stackPointer = _stackPointer;
            var I = itc;
            var P = codes;
            var S = stack;
            S[stackPointer + 1] = P[I + 1];
            S[stackPointer + 2] = P[I + 2];
            S[stackPointer + 3] = P[I + 3];
            S[stackPointer + 4] = P[I + 4];
            S[stackPointer + 5] = P[I + 5];
            _stackPointer = stackPointer + 5;
            itc = I + 6;
        }

        void PUSHB6()
        {
            var stackPointer = _stackPointer;
            var I = itc;
            var P = codes;
            var S = stack;
            S[stackPointer + 1] = P[I + 1];
            S[stackPointer + 2] = P[I + 2];
            S[stackPointer + 3] = P[I + 3];
            S[stackPointer + 4] = P[I + 4];
            S[stackPointer + 5] = P[I + 5];
            S[stackPointer + 6] = P[I + 6];
            _stackPointer = stackPointer + 6;
            itc = I + 7;
        }

        void PUSHB7()
        {
            var stackPointer = _stackPointer;
            var I = itc;
            var P = codes;
            var S = stack;
            S[stackPointer + 1] = P[I + 1];
            S[stackPointer + 2] = P[I + 2];
            S[stackPointer + 3] = P[I + 3];
            S[stackPointer + 4] = P[I + 4];
            S[stackPointer + 5] = P[I + 5];
            S[stackPointer + 6] = P[I + 6];
            S[stackPointer + 7] = P[I + 7];
            _stackPointer = stackPointer + 7;
            itc = I + 8;
        }

        void PUSHB8()
        {
            var stackPointer = _stackPointer;
            var I = itc;
            var P = codes;
            var S = stack;
            S[stackPointer + 1] = P[I + 1];
            S[stackPointer + 2] = P[I + 2];
            S[stackPointer + 3] = P[I + 3];
            S[stackPointer + 4] = P[I + 4];
            S[stackPointer + 5] = P[I + 5];
            S[stackPointer + 6] = P[I + 6];
            S[stackPointer + 7] = P[I + 7];
            S[stackPointer + 8] = P[I + 8];
            _stackPointer = stackPointer + 8;
            itc = I + 9;
        }

        /// <summary>
        /// Words are big-endian and sign-extended through the short cast, as in NPUSHW.
        /// </summary>
        void PUSHW1()
        {
            var stackPointer = _stackPointer + 1;
            var P = codes;
            var I = itc;
            ushort n = (ushort)((P[I + 1] << 8) + P[I + 2]);
            stack[stackPointer] = (short)n;
            _stackPointer = stackPointer;
            itc = I + 3;
        }

        void PUSHW2()
        {
            var stackPointer = _stackPointer;
            var I = itc;
            var P = codes;
            var S = stack;
            ushort n = (ushort)((P[I + 1] << 8) + P[I + 2]);
            S[stackPointer + 1] = (short)n;
            n = (ushort)((P[I + 3] << 8) + P[I + 4]);
            S[stackPointer + 2] = (short)n;
            _stackPointer = stackPointer + 2;
            itc = I + 5;
        }

        void PUSHW3()
        {
            var stackPointer = _stackPointer;
            var I = itc;
            var P = codes;
            var S = stack;
            ushort n = (ushort)((P[I + 1] << 8) + P[I + 2]);
            S[stackPointer + 1] = (short)n;
            n = (ushort)((P[I + 3] << 8) + P[I + 4]);
            S[stackPointer + 2] = (short)n;
            n = (ushort)((P[I + 5] << 8) + P[I + 6]);
            S[stackPointer + 3] = (short)n;
            _stackPointer = stackPointer + 3;
            itc = I + 7;
        }

        void PUSHW4()
        {
            var stackPointer = _stackPointer;
            var I = itc;
            var P = codes;
            var S = stack;
            ushort n = (ushort)((P[I + 1] << 8) + P[I + 2]);
            S[stackPointer + 1] = (short)n;
            n = (ushort)((P[I + 3] << 8) + P[I + 4]);
            S[stackPointer + 2] = (short)n;
            n = (ushort)((P[I + 5] << 8) + P[I + 6]);
            S[stackPointer + 3] = (short)n;
            n = (ushort)((P[I + 7] << 8) + P[I + 8]);
            S[stackPointer + 4] = (short)n;
            _stackPointer = stackPointer + 4;
            itc = I + 9;
        }

        void PUSHW5()
        {
            var stackPointer = _stackPointer;
            var I = itc;
            var P = codes;
            var S = stack;
            ushort n = (ushort)((P[I + 1] << 8) + P[I + 2]);
            S[stackPointer + 1] = (short)n;
            n = (ushort)((P[I + 3] << 8) + P[I + 4]);
            S[stackPointer + 2] = (short)n;
            n = (ushort)((P[I + 5] << 8) + P[I + 6]);
            S[stackPointer + 3] = (short)n;
            n = (ushort)((P[I + 7] << 8) + P[I + 8]);
            S[stackPointer + 4] = (short)n;
            n = (ushort)((P[I + 9] << 8) + P[I + 10]);
            S[stackPointer + 5] = (short)n;
            _stackPointer = stackPointer + 5;
            itc = I + 11;
        }

        void PUSHW6()
        {
            var stackPointer = _stackPointer;
            var I = itc;
            var P = codes;
            var S = stack;
            ushort n = (ushort)((P[I + 1] << 8) + P[I + 2]);
            S[stackPointer + 1] = (short)n;
            n = (ushort)((P[I + 3] << 8) + P[I + 4]);
            S[stackPointer + 2] = (short)n;
            n = (ushort)((P[I + 5] << 8) + P[I + 6]);
            S[stackPointer + 3] = (short)n;
            n = (ushort)((P[I + 7] << 8) + P[I + 8]);
            S[stackPointer + 4] = (short)n;
            n = (ushort)((P[I + 9] << 8) + P[I + 10]);
            S[stackPointer + 5] = (short)n;
            n = (ushort)((P[I + 11] << 8) + P[I + 12]);
            S[stackPointer + 6] = (short)n;
            _stackPointer = stackPointer + 6;
            itc = I + 13;
        }

        void PUSHW7()
        {
            var stackPointer = _stackPointer;
            var I = itc;
            var P = codes;
            var S = stack;
            ushort n = (ushort)((P[I + 1] << 8) + P[I + 2]);
            S[stackPointer + 1] = (short)n;
            n = (ushort)((P[I + 3] << 8) + P[I + 4]);
            S[stackPointer + 2] = (short)n;
            n = (ushort)((P[I + 5] << 8) + P[I + 6]);
            S[stackPointer + 3] = (short)n;
            n = (ushort)((P[I + 7] << 8) + P[I + 8]);
            S[stackPointer + 4] = (short)n;
            n = (ushort)((P[I + 9] << 8) + P[I + 10]);
            S[stackPointer + 5] = (short)n;
            n = (ushort)((P[I + 11] << 8) + P[I + 12]);
            S[stackPointer + 6] = (short)n;
            n = (ushort)((P[I + 13] << 8) + P[I + 14]);
            S[stackPointer + 7] = (short)n;
            _stackPointer = stackPointer + 7;
            itc = I + 15;
        }

        /// <summary>
        /// Eight words occupy 16 operand bytes, so itc moves 17 bytes in all.
        /// </summary>
        void PUSHW8()
        {
            var stackPointer = _stackPointer;
            var i = itc;
            var codes = this.codes;
            var stack = this.stack;
            var Pn1 = (ushort)((codes[i + 1] << 8) + codes[i + 2]);
            stack[stackPointer + 1] = (short)Pn1;
            Pn1 = (ushort)((codes[i + 3] << 8) + codes[i + 4]);
            stack[stackPointer + 2] = (short)Pn1;
            Pn1 = (ushort)((codes[i + 5] << 8) + codes[i + 6]);
            stack[stackPointer + 3] = (short)Pn1;
            Pn1 = (ushort)((codes[i + 7] << 8) + codes[i + 8]);
            stack[stackPointer + 4] = (short)Pn1;
            Pn1 = (ushort)((codes[i + 9] << 8) + codes[i + 10]);
            stack[stackPointer + 5] = (short)Pn1;
            Pn1 = (ushort)((codes[i + 11] << 8) + codes[i + 12]);
            stack[stackPointer + 6] = (short)Pn1;
            Pn1 = (ushort)((codes[i + 13] << 8) + codes[i + 14]);
            stack[stackPointer + 7] = (short)Pn1;
            Pn1 = (ushort)((codes[i + 15] << 8) + codes[i + 16]);
            stack[stackPointer + 8] = (short)Pn1;
            _stackPointer = stackPointer + 8;
            itc = i + 17;
        }

        /// <summary>
        /// Replaces the index on top with the stored value; an index at or above storageCount reads
        /// as 0.
        /// </summary>
        void RS()
        {
            var storagePosition = stack[_stackPointer];
            stack[_stackPointer] = storagePosition < storageCount ? storage[storagePosition] : 0;
            itc++;
        }

        /// <summary>
        /// The top entry is the value and the one below it the storage index. Both are popped, and
        /// a write to an index at or above storageCount is dropped.
        /// </summary>
        void WS()
        {
            int[] stack = this.stack;
            var stackPointer = _stackPointer;
            var store = stack[stackPointer - 1];
            if (store < storageCount)
            {
                storage[store] = stack[stackPointer];
            }
            _stackPointer = stackPointer - 2;
            itc++;
        }

        /// <summary>
        /// Writes a pixel distance, given in 26.6 form on top, to the scaled control value named by
        /// the entry below it; both are popped.
        /// </summary>
        void WCVTP()
        {
            var stackPointer = _stackPointer - 2;
            var storePosition = stack[stackPointer + 1];
            if (storePosition < cvtCount)
            {
                cvtScaled[storePosition] = PixelOps.FromF26Dot6(stack[stackPointer + 2]);
            }
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Takes the value in font units and scales and rounds it as ScaleCvt does, so it matches
        /// values loaded from the cvt table.
        /// </summary>
        void WCVTF()
        {
            var stackPointer = _stackPointer - 2;
            var storePosition = stack[stackPointer + 1];
            if (storePosition < cvtCount)
            {
                cvtScaled[storePosition] = PixelOps.RoundF26Dot6(scale * stack[stackPointer + 2]);
            }
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Replaces the control value index on top with the scaled value in 26.6 form; an index at
        /// or above cvtCount gives 0.
        /// </summary>
        void RCVT()
        {
            var index = stack[_stackPointer];
            stack[_stackPointer] = index < cvtCount ? PixelOps.ToF26Dot6(cvtScaled[index]) : 0;
            itc++;
        }

        /// <summary>
        /// Opcode 0 puts all three vectors on the Y axis and records that fv moves only Y; opcode 1
        /// below does the same for X.
        /// </summary>
        void SVTCA0()
        {
            pv = Vector2.UnitY;
            fv = Vector2.UnitY;
            dpv = Vector2.UnitY;
            FreedomHasX = false;
            FreedomHasY = true;
            itc++;
        }

        void SVTCA1()
        {
            pv = Vector2.UnitX;
            fv = Vector2.UnitX;
            dpv = Vector2.UnitX;
            FreedomHasX = true;
            FreedomHasY = false;
            itc++;
        }

        /// <summary>
        /// Sets pv and dpv and leaves fv and the freedom bits alone.
        /// </summary>
        void SPVTCA0()
        {
            pv = Vector2.UnitY;
            dpv = Vector2.UnitY;
            itc++;
        }

        void SPVTCA1()
        {
            pv = Vector2.UnitX;
            dpv = Vector2.UnitX;
            itc++;
        }

        /// <summary>
        /// Changes only fv and its axis bits.
        /// </summary>
        void SFVTCA0()
        {
            fv = Vector2.UnitY;
            FreedomHasX = false;
            FreedomHasY = true;
            itc++;
        }

        void SFVTCA1()
        {
            fv = Vector2.UnitX;
            FreedomHasX = true;
            FreedomHasY = false;
            itc++;
        }

        /// <summary>
        /// Pops two point numbers, p2 on top (zone pointer 2) and p1 below it (zone pointer 1).
        /// Sets pv and dpv to the unit vector from p2 to p1 in current coordinates, each component
        /// rounded to 2.14. Example: p1 (3, 4) and p2 (0, 0) give (0.6, 0.8).
        /// </summary>
        unsafe void SPVTL0()
        {
            int[] s = stack;
            int stackPointer = _stackPointer - 2;
            int p1 = CheckPoint(Zp1IsGlyph, s[stackPointer + 1]);
            int p2 = CheckPoint(Zp2IsGlyph, s[stackPointer + 2]);
            PointF a = Zp1IsGlyph ? zone1[p1] : zone0[p1];
            PointF b = Zp2IsGlyph ? zone1[p2] : zone0[p2];
            float dx = a.X - b.X;
            float dy = a.Y - b.Y;
            float length = (float)Math.Sqrt(dx * dx + dy * dy);
            pv = new Vector2(PixelOps.RoundF2Dot14(dx / length), PixelOps.RoundF2Dot14(dy / length));
            dpv = pv;
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Uses the same points, but the vector is turned a quarter turn counterclockwise: (b.Y −
        /// a.Y, a.X − b.X). For p1 (3, 4) and p2 (0, 0) that is (−0.8, 0.6).
        /// </summary>
        unsafe void SPVTL1()
        {
            int[] s = stack;
            int stackPointer = _stackPointer - 2;
            int p1 = CheckPoint(Zp1IsGlyph, s[stackPointer + 1]);
            int p2 = CheckPoint(Zp2IsGlyph, s[stackPointer + 2]);
            PointF a = Zp1IsGlyph ? zone1[p1] : zone0[p1];
            PointF b = Zp2IsGlyph ? zone1[p2] : zone0[p2];
            float dx = b.Y - a.Y;
            float dy = a.X - b.X;
            float length = (float)Math.Sqrt(dx * dx + dy * dy);
            pv = new Vector2(PixelOps.RoundF2Dot14(dx / length), PixelOps.RoundF2Dot14(dy / length));
            dpv = pv;
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Uses the same line as SPVTL0 but sets fv. The freedom axis bits are then derived from
        /// fv's components with a 0.0001 tolerance, so a diagonal line sets both bits.
        /// </summary>
        unsafe void SFVTL0()
        {
            int[] s = stack;
            int stackPointer = _stackPointer - 2;
            int p1 = CheckPoint(Zp1IsGlyph, s[stackPointer + 1]);
            int p2 = CheckPoint(Zp2IsGlyph, s[stackPointer + 2]);
            PointF a = Zp1IsGlyph ? zone1[p1] : zone0[p1];
            PointF b = Zp2IsGlyph ? zone1[p2] : zone0[p2];
            float dx = a.X - b.X;
            float dy = a.Y - b.Y;
            float length = (float)Math.Sqrt(dx * dx + dy * dy);
            fv = new Vector2(PixelOps.RoundF2Dot14(dx / length), PixelOps.RoundF2Dot14(dy / length));
            float component = fv.X;
            FreedomHasX = component >= 0.0001f || component <= -0.0001f;
            component = fv.Y;
            FreedomHasY = component >= 0.0001f || component <= -0.0001f;
            _stackPointer = stackPointer;
            itc++;
        }

        unsafe void SFVTL1()
        {
            int[] s = stack;
            int stackPointer = _stackPointer - 2;
            int p1 = CheckPoint(Zp1IsGlyph, s[stackPointer + 1]);
            int p2 = CheckPoint(Zp2IsGlyph, s[stackPointer + 2]);
            PointF a = Zp1IsGlyph ? zone1[p1] : zone0[p1];
            PointF b = Zp2IsGlyph ? zone1[p2] : zone0[p2];
            float dx = b.Y - a.Y;
            float dy = a.X - b.X;
            float length = (float)Math.Sqrt(dx * dx + dy * dy);
            fv = new Vector2(PixelOps.RoundF2Dot14(dx / length), PixelOps.RoundF2Dot14(dy / length));
            float component = fv.X;
            FreedomHasX = component >= 0.0001f || component <= -0.0001f;
            component = fv.Y;
            FreedomHasY = component >= 0.0001f || component <= -0.0001f;
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Copies pv into fv and derives the axis bits; dpv is left unchanged.
        /// </summary>
        void SFVTPV()
        {
            fv = pv;
            float component = pv.X;
            FreedomHasX = component >= 0.0001f || component <= -0.0001f;
            component = pv.Y;
            FreedomHasY = component >= 0.0001f || component <= -0.0001f;
            itc++;
        }

        /// <summary>
        /// Sets pv from the current positions, as SPVTL0 does. When both zone pointers select the
        /// glyph zone, dpv comes from the same points' original positions; otherwise dpv equals pv.
        /// </summary>
        unsafe void SDPVTL0()
        {
            int[] s = stack;
            int stackPointer = _stackPointer - 2;
            int p1 = CheckPoint(Zp1IsGlyph, s[stackPointer + 1]);
            int p2 = CheckPoint(Zp2IsGlyph, s[stackPointer + 2]);
            PointF a = Zp1IsGlyph ? zone1[p1] : zone0[p1];
            PointF b = Zp2IsGlyph ? zone1[p2] : zone0[p2];
            float dx = a.X - b.X;
            float dy = a.Y - b.Y;
            float length = (float)Math.Sqrt(dx * dx + dy * dy);
            pv = new Vector2(PixelOps.RoundF2Dot14(dx / length), PixelOps.RoundF2Dot14(dy / length));
            if (Zp1IsGlyph && Zp2IsGlyph)
            {
                PointF originalA = zone1Original[p1];
                PointF originalB = zone1Original[p2];
                dx = originalA.X - originalB.X;
                dy = originalA.Y - originalB.Y;
                length = (float)Math.Sqrt(dx * dx + dy * dy);
                dpv = new Vector2(PixelOps.RoundF2Dot14(dx / length), PixelOps.RoundF2Dot14(dy / length));
            }
            else
            {
                dpv = pv;
            }
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// The perpendicular form: both vectors are turned a quarter turn, as in SPVTL1.
        /// </summary>
        unsafe void SDPVTL1()
        {
            int[] s = stack;
            int stackPointer = _stackPointer - 2;
            int p1 = CheckPoint(Zp1IsGlyph, s[stackPointer + 1]);
            int p2 = CheckPoint(Zp2IsGlyph, s[stackPointer + 2]);
            PointF a = Zp1IsGlyph ? zone1[p1] : zone0[p1];
            PointF b = Zp2IsGlyph ? zone1[p2] : zone0[p2];
            float dx = b.Y - a.Y;
            float dy = a.X - b.X;
            float length = (float)Math.Sqrt(dx * dx + dy * dy);
            pv = new Vector2(PixelOps.RoundF2Dot14(dx / length), PixelOps.RoundF2Dot14(dy / length));
            if (Zp1IsGlyph && Zp2IsGlyph)
            {
                PointF originalA = zone1Original[p1];
                PointF originalB = zone1Original[p2];
                dx = originalB.Y - originalA.Y;
                dy = originalA.X - originalB.X;
                length = (float)Math.Sqrt(dx * dx + dy * dy);
                dpv = new Vector2(PixelOps.RoundF2Dot14(dx / length), PixelOps.RoundF2Dot14(dy / length));
            }
            else
            {
                dpv = pv;
            }
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Pops y (top) and x as 2.14 values and normalises them, so (1, 1) and (2, 2) give the
        /// same vector of about (0.7071, 0.7071).
        /// </summary>
        void SPVFS()
        {
            int stackPointer = _stackPointer - 2;
            float x = PixelOps.FromF2Dot14(stack[stackPointer + 1]);
            float y = PixelOps.FromF2Dot14(stack[stackPointer + 2]);
            float length = (float)Math.Sqrt(x * x + y * y);
            pv = new Vector2(PixelOps.RoundF2Dot14(x / length), PixelOps.RoundF2Dot14(y / length));
            dpv = pv;
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Does the same for fv, then derives the axis bits.
        /// </summary>
        void SFVFS()
        {
            int stackPointer = _stackPointer - 2;
            float x = PixelOps.FromF2Dot14(stack[stackPointer + 1]);
            float y = PixelOps.FromF2Dot14(stack[stackPointer + 2]);
            float length = (float)Math.Sqrt(x * x + y * y);
            fv = new Vector2(PixelOps.RoundF2Dot14(x / length), PixelOps.RoundF2Dot14(y / length));
            float component = fv.X;
            FreedomHasX = component >= 0.0001f || component <= -0.0001f;
            component = fv.Y;
            FreedomHasY = component >= 0.0001f || component <= -0.0001f;
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Pushes pv's x and then its y in 2.14 form, so y ends on top; GFV does the same for fv.
        /// </summary>
        void GPV()
        {
            var stackPointer = _stackPointer;
            stack[stackPointer + 1] = PixelOps.ToF2Dot14(pv.X);
            stack[stackPointer + 2] = PixelOps.ToF2Dot14(pv.Y);
            _stackPointer = stackPointer + 2;
            itc++;
        }

        void GFV()
        {
            var stackPointer = _stackPointer;
            stack[stackPointer + 1] = PixelOps.ToF2Dot14(fv.X);
            stack[stackPointer + 2] = PixelOps.ToF2Dot14(fv.Y);
            _stackPointer = stackPointer + 2;
            itc++;
        }

        /// <summary>
        /// SRP0–SRP2 pop a point number into a reference point without checking it; CheckPoint runs
        /// when an instruction later uses the point.
        /// </summary>
        void SRP0()
        {
            _rp0 = stack[_stackPointer];
            _stackPointer--;
            itc++;
        }

        void SRP1()
        {
            _rp1 = stack[_stackPointer];
            _stackPointer--;
            itc++;
        }

        void SRP2()
        {
            _rp2 = stack[_stackPointer];
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// Only the value 1 selects the glyph zone; 0 and any other value select the twilight zone.
        /// </summary>
        void SZP0()
        {
            Zp0IsGlyph = stack[_stackPointer] == 1;
            _stackPointer--;
            itc++;
        }

        void SZP1()
        {
            Zp1IsGlyph = stack[_stackPointer] == 1;
            _stackPointer--;
            itc++;
        }

        void SZP2()
        {
            Zp2IsGlyph = stack[_stackPointer] == 1;
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// Sets all three zone pointers from a single popped value.
        /// </summary>
        void SZPS()
        {
            if (stack[_stackPointer] == 1)
            {
                flags |= FlagZp0 | FlagZp1 | FlagZp2;
            }
            else
            {
                flags &= ~(FlagZp0 | FlagZp1 | FlagZp2);
            }
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// The round-state instructions only swap roundLogic, which lasts across programs until
        /// changed again.
        /// </summary>
        void RTHG()
        {
            roundLogic = RoundToHalfGrid;
            itc++;
        }

        void RTG()
        {
            roundLogic = RoundToGrid;
            itc++;
        }

        void RTDG()
        {
            roundLogic = RoundToDoubleGrid;
            itc++;
        }

        void RDTG()
        {
            roundLogic = RoundDownToGrid;
            itc++;
        }

        void RUTG()
        {
            roundLogic = RoundUpToGrid;
            itc++;
        }

        void ROFF()
        {
            roundLogic = RoundOff;
            itc++;
        }

        /// <summary>
        /// Splits the popped value into period (bits 7–6), phase (bits 5–4) and threshold (bits
        /// 3–0), then switches rounding to SuperRound.
        /// </summary>
        void SROUND()
        {
            var n = stack[_stackPointer];
            SetSuperRound((n & 192) >> 6, (n & 48) >> 4, n & 15, false);
            roundLogic = SuperRound;
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// Uses √2 instead of 1 as the base period.
        /// </summary>
        void S45ROUND()
        {
            var n = stack[_stackPointer];
            SetSuperRound((n & 192) >> 6, (n & 48) >> 4, n & 15, true);
            roundLogic = SuperRound;
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// The count is consumed by the next FLIPPT, SHP, SHPIX, ALIGNRP or IP, each of which
        /// resets it to 1.
        /// </summary>
        void SLOOP()
        {
            loop = stack[_stackPointer];
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// The minimum distance arrives in 26.6 form and is stored in pixels.
        /// </summary>
        void SMD()
        {
            minDistance = PixelOps.FromF26Dot6(stack[_stackPointer]);
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// Pops a value (top) and a selector. Selector bit 0 copies value bit 0 into invalidated,
        /// which IsInvalidated reports, and selector bit 1 copies value bit 1 into
        /// ignoreCvtParameters. Other bits have no effect.
        /// </summary>
        void INSTCTRL()
        {
            int stackPointer = _stackPointer - 2;
            int selector = stack[stackPointer + 1];
            int value = stack[stackPointer + 2];
            if ((selector & 1) != 0)
            {
                invalidated = (value & 1) != 0;
            }
            if ((selector & 2) != 0)
            {
                ignoreCvtParameters = (value & 2) != 0;
            }
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// The operand is popped and has no other effect; SCANTYPE, SANGW, DEBUG and AA below
        /// behave the same way.
        /// </summary>
        void SCANCTRL()
        {
            _stackPointer--;
            itc++;
        }

        void SCANTYPE()
        {
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// Cut-in values arrive in 26.6 form.
        /// </summary>
        void SCVTCI()
        {
            cvtCutIn = PixelOps.FromF26Dot6(stack[_stackPointer]);
            _stackPointer--;
            itc++;
        }

        void SSWCI()
        {
            singleWidthCutIn = PixelOps.FromF26Dot6(stack[_stackPointer]);
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// The single width arrives in font units and is scaled and rounded like a control value.
        /// </summary>
        void SSW()
        {
            singleWidthValue = PixelOps.RoundF26Dot6(scale * stack[_stackPointer]);
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// Auto flip affects only MIRP.
        /// </summary>
        void FLIPON()
        {
            autoFlip = true;
            itc++;
        }

        void FLIPOFF()
        {
            autoFlip = false;
            itc++;
        }

        void SANGW()
        {
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// The value is stored as given and used by DeltaPoint and DeltaCvt. For example, SDS 2
        /// makes delta steps of 1/4 pixel.
        /// </summary>
        void SDB()
        {
            deltaBase = stack[_stackPointer];
            _stackPointer--;
            itc++;
        }

        void SDS()
        {
            deltaShift = stack[_stackPointer];
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// Replaces the point number on top (zone pointer 2) with the projection of the point's
        /// current position onto pv, in 26.6 form.
        /// </summary>
        unsafe void GC0()
        {
            int index = CheckPoint(Zp2IsGlyph, stack[_stackPointer]);
            PointF point = Zp2IsGlyph ? zone1[index] : zone0[index];
            float dx = point.X - pv.X;
            float dy = point.Y - pv.Y;
            float d2 = dx * dx + dy * dy;
            float p2 = point.X * point.X + point.Y * point.Y;
            stack[_stackPointer] = PixelOps.ToF26Dot6((p2 - d2 + 1f) * 0.5f);
            itc++;
        }

        /// <summary>
        /// Uses the original position and dpv instead.
        /// </summary>
        void GC1()
        {
            int index = stack[_stackPointer];
            PointF point = Zp2IsGlyph ? zone1Original[index] : zone0Original[index];
            float dx = point.X - dpv.X;
            float dy = point.Y - dpv.Y;
            float d2 = dx * dx + dy * dy;
            float p2 = point.X * point.X + point.Y * point.Y;
            stack[_stackPointer] = PixelOps.ToF26Dot6((p2 - d2 + 1f) * 0.5f);
            itc++;
        }

        /// <summary>
        /// Pops a 26.6 value (top) and a point number in zone pointer 2, then moves the point along
        /// fv until its projection onto pv equals the value. Nothing moves if fv is perpendicular
        /// to pv. Example: pv = fv = (1, 0) and value 3.0 turn point (1.5, 2) into (3, 2).
        /// </summary>
        unsafe void SCFS()
        {
            int[] s = stack;
            int stackPointer = _stackPointer - 2;
            int index = CheckPoint(Zp2IsGlyph, s[stackPointer + 1]);
            float value = PixelOps.FromF26Dot6(s[stackPointer + 2]);
            float vx = pv.X;
            float vy = pv.Y;
            float pvRatio = 0f;
            bool hasPvY = false;
            if (vy >= 0.0001f || vy <= -0.0001f)
            {
                pvRatio = vx / vy;
                hasPvY = true;
            }
            float fx = fv.X;
            float fvRatio = 0f;
            bool hasFvX = false;
            if (fx >= 0.0001f || fx <= -0.0001f)
            {
                fvRatio = fv.Y / fx;
                hasFvX = true;
            }
            if (hasPvY | hasFvX)
            {
                PointF* zone;
                if (Zp2IsGlyph)
                {
                    zone = zone1;
                    if (FreedomHasX)
                    {
                        PixelOps.SetBit(touchedX, index);
                    }
                    if (FreedomHasY)
                    {
                        PixelOps.SetBit(touchedY, index);
                    }
                }
                else
                {
                    zone = zone0;
                }
                PointF point = zone[index];
                float tx = vx * value;
                float ty = vy * value;
                if (!hasPvY)
                {
                    point.Y += (tx - point.X) * fvRatio;
                    point.X = tx;
                }
                else if (!hasFvX)
                {
                    point.Y = (tx - point.X) * pvRatio + ty;
                }
                else
                {
                    float denom = fvRatio + pvRatio;
                    if (denom >= 0.0001f || denom <= -0.0001f)
                    {
                        float offset = point.Y - point.X * fvRatio;
                        point.X = (pvRatio * tx + ty - offset) / denom;
                        point.Y = point.X * fvRatio + offset;
                    }
                }
                zone[index] = PixelOps.RoundPoint(point);
            }
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Pops two point numbers, p1 on top (zone pointer 1) and p2 below it (zone pointer 0).
        /// Pushes the current projection of p2 minus that of p1 onto pv, in 26.6 form. When pv lies
        /// on an axis, the coordinate difference is used directly with that axis's sign. Example:
        /// pv = (0, −1), p1 at Y 10 and p2 at Y 4 give 10 − 4 = 6.
        /// </summary>
        unsafe void MD0()
        {
            int[] s = stack;
            int stackPointer = _stackPointer - 1;
            int p2 = CheckPoint(Zp0IsGlyph, s[stackPointer]);
            int p1 = CheckPoint(Zp1IsGlyph, s[stackPointer + 1]);
            PointF a = Zp1IsGlyph ? zone1[p1] : zone0[p1];
            PointF b = Zp0IsGlyph ? zone1[p2] : zone0[p2];
            float vx = pv.X;
            float vy = pv.Y;
            float distance;
            if (vx < 0.0001f && vx > -0.0001f)
            {
                distance = vy >= 0f ? b.Y - a.Y : a.Y - b.Y;
            }
            else if (vy < 0.0001f && vy > -0.0001f)
            {
                distance = vx >= 0f ? b.X - a.X : a.X - b.X;
            }
            else
            {
                float dx = a.X - vx;
                float dy = a.Y - vy;
                float d2 = dx * dx + dy * dy;
                float p2Square = a.X * a.X + a.Y * a.Y;
                float projectionA = (p2Square - d2 + 1f) * 0.5f;
                dx = b.X - vx;
                dy = b.Y - vy;
                d2 = dx * dx + dy * dy;
                p2Square = b.X * b.X + b.Y * b.Y;
                float projectionB = (p2Square - d2 + 1f) * 0.5f;
                distance = projectionB - projectionA;
            }
            s[stackPointer] = PixelOps.ToF26Dot6(distance);
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Takes the same measurement on original positions along dpv.
        /// </summary>
        void MD1()
        {
            int[] s = stack;
            int stackPointer = _stackPointer - 1;
            int p2 = s[stackPointer];
            int p1 = s[stackPointer + 1];
            PointF a = Zp1IsGlyph ? zone1Original[p1] : zone0Original[p1];
            PointF b = Zp0IsGlyph ? zone1Original[p2] : zone0Original[p2];
            float vx = dpv.X;
            float vy = dpv.Y;
            float distance;
            if (vx < 0.0001f && vx > -0.0001f)
            {
                distance = vy >= 0f ? b.Y - a.Y : a.Y - b.Y;
            }
            else if (vy < 0.0001f && vy > -0.0001f)
            {
                distance = vx >= 0f ? b.X - a.X : a.X - b.X;
            }
            else
            {
                float dx = a.X - vx;
                float dy = a.Y - vy;
                float d2 = dx * dx + dy * dy;
                float p2Square = a.X * a.X + a.Y * a.Y;
                float projectionA = (p2Square - d2 + 1f) * 0.5f;
                dx = b.X - vx;
                dy = b.Y - vy;
                d2 = dx * dx + dy * dy;
                p2Square = b.X * b.X + b.Y * b.Y;
                float projectionB = (p2Square - d2 + 1f) * 0.5f;
                distance = projectionB - projectionA;
            }
            s[stackPointer] = PixelOps.ToF26Dot6(distance);
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Pushes ppem as a plain integer.
        /// </summary>
        void MPPEM()
        {
            _stackPointer++;
            stack[_stackPointer] = ppem;
            itc++;
        }

        /// <summary>
        /// Pushes ppem × 0.75 after adding one half and truncating: 14 → 11, and 16 → 12.5 → 12.
        /// </summary>
        void MPS()
        {
            _stackPointer++;
            stack[_stackPointer] = (int)(ppem * 0.75f + 0.5f);
            itc++;
        }

        /// <summary>
        /// Toggles the on-curve bit of loop points popped from the stack, each offset by
        /// pointOffset. When zone pointer 0 is the twilight zone, the points are only popped. loop
        /// returns to 1 either way.
        /// </summary>
        void FLIPPT()
        {
            int[] s = stack;
            int stackPointer = _stackPointer;
            if (Zp0IsGlyph)
            {
                for (int i = 0; i < loop; i++)
                {
                    PixelOps.ToggleBit(onCurveFlags, s[stackPointer] + pointOffset);
                    stackPointer--;
                }
            }
            else
            {
                stackPointer -= loop;
            }
            loop = 1;
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Pops a last point (top) and a first point, then sets the on-curve bit for every point
        /// from first to last inclusive; when first is greater than last nothing changes. FLIPRGOFF
        /// below clears the bits instead.
        /// </summary>
        void FLIPRGON()
        {
            int stackPointer = _stackPointer - 2;
            int first = stack[stackPointer + 1];
            for (int end = stack[stackPointer + 2] + 1, i = first; i < end; i++)
            {
                PixelOps.SetBit(onCurveFlags, i + pointOffset);
            }
            _stackPointer = stackPointer;
            itc++;
        }

        void FLIPRGOFF()
        {
            int stackPointer = _stackPointer - 2;
            int first = stack[stackPointer + 1];
            for (int end = stack[stackPointer + 2] + 1, i = first; i < end; i++)
            {
                PixelOps.ClearBit(onCurveFlags, i + pointOffset);
            }
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Uses rp2 in zone pointer 1 as the reference, while SHP1 uses rp1 in zone pointer 0. The
        /// reference's current and original positions give the shift that ShiftPoints applies.
        /// </summary>
        unsafe void SHP0()
        {
            PointF current, original;
            CheckPoint(Zp1IsGlyph, _rp2);
            if (Zp1IsGlyph)
            {
                current = zone1[_rp2];
                original = zone1Original[_rp2];
            }
            else
            {
                current = zone0[_rp2];
                original = zone0Original[_rp2];
            }
            ShiftPoints(current.X, current.Y, original.X, original.Y);
        }

        unsafe void SHP1()
        {
            PointF current, original;
            CheckPoint(Zp0IsGlyph, _rp1);
            if (Zp0IsGlyph)
            {
                current = zone1[_rp1];
                original = zone1Original[_rp1];
            }
            else
            {
                current = zone0[_rp1];
                original = zone0Original[_rp1];
            }
            ShiftPoints(current.X, current.Y, original.X, original.Y);
        }

        /// <summary>
        /// Measures how far the reference has moved along pv (current projection minus original
        /// projection) and moves each of loop points popped from the stack (zone pointer 2) along
        /// fv by that projected distance. Example: pv = fv = (0, 1), reference original Y 10 and
        /// current Y 12 give a shift of 2, so a point at Y 5 goes to 7. The points are popped and
        /// loop reset even when nothing moves.
        /// </summary>
        unsafe void ShiftPoints(float currentX, float currentY, float originalX, float originalY)
        {
            PointF* zone;
            bool touchX = false;
            bool touchY = false;
            if (Zp2IsGlyph)
            {
                zone = zone1;
                touchX = FreedomHasX;
                touchY = FreedomHasY;
            }
            else
            {
                zone = zone0;
            }
            int[] s = stack;
            int stackPointer = _stackPointer;
            float vx = pv.X;
            float vy = pv.Y;
            float pvRatio = 0f;
            bool hasPvY = false;
            if (vy >= 0.0001f || vy <= -0.0001f)
            {
                pvRatio = vx / vy;
                hasPvY = true;
            }
            float fx = fv.X;
            float fvRatio = 0f;
            bool hasFvX = false;
            if (fx >= 0.0001f || fx <= -0.0001f)
            {
                fvRatio = fv.Y / fx;
                hasFvX = true;
            }
            if (hasPvY | hasFvX)
            {
                float dx = currentX - vx;
                float dy = currentY - vy;
                float d2 = dx * dx + dy * dy;
                float p2 = currentX * currentX + currentY * currentY;
                float shift = (p2 - d2 + 1f) * 0.5f;
                dx = originalX - vx;
                dy = originalY - vy;
                d2 = dx * dx + dy * dy;
                p2 = originalX * originalX + originalY * originalY;
                shift -= (p2 - d2 + 1f) * 0.5f;
                for (int i = 0; i < loop; i++)
                {
                    int index = CheckPoint(Zp2IsGlyph, s[stackPointer]);
                    if (touchX)
                    {
                        PixelOps.SetBit(touchedX, index);
                    }
                    if (touchY)
                    {
                        PixelOps.SetBit(touchedY, index);
                    }
                    PointF point = zone[index];
                    dx = point.X - vx;
                    dy = point.Y - vy;
                    d2 = dx * dx + dy * dy;
                    p2 = point.X * point.X + point.Y * point.Y;
                    // The target projection is the point's current projection plus the shift; the
                    // point is placed on it with the same three cases SnapToGrid uses.
                    float target = (p2 - d2 + 1f) * 0.5f + shift;
                    float tx = vx * target;
                    float ty = vy * target;
                    if (!hasPvY)
                    {
                        point.Y += (tx - point.X) * fvRatio;
                        point.X = tx;
                    }
                    else if (!hasFvX)
                    {
                        point.Y = (tx - point.X) * pvRatio + ty;
                    }
                    else
                    {
                        float denom = fvRatio + pvRatio;
                        if (denom >= 0.0001f || denom <= -0.0001f)
                        {
                            float offset = point.Y - point.X * fvRatio;
                            point.X = (pvRatio * tx + ty - offset) / denom;
                            point.Y = point.X * fvRatio + offset;
                        }
                    }
                    zone[index] = PixelOps.RoundPoint(point);
                    stackPointer--;
                }
            }
            else
            {
                stackPointer -= loop;
            }
            _stackPointer = stackPointer;
            loop = 1;
            itc++;
        }

        /// <summary>
        /// Pops a contour number. The contour is shifted only when zone pointer 2 is the glyph
        /// zone, by the movement of rp2 in zone pointer 1. A reference in the glyph zone is
        /// excluded from the move, since it may belong to the contour; a twilight reference has no
        /// index in the contour, so −1 excludes nothing.
        /// </summary>
        unsafe void SHC0()
        {
            if (Zp2IsGlyph)
            {
                PointF current, original;
                CheckPoint(Zp1IsGlyph, _rp2);
                int excluded;
                if (Zp1IsGlyph)
                {
                    excluded = _rp2;
                    current = zone1[excluded];
                    original = zone1Original[excluded];
                }
                else
                {
                    excluded = -1;
                    current = zone0[_rp2];
                    original = zone0Original[_rp2];
                }
                ShiftContour(current.X, current.Y, original.X, original.Y, excluded);
            }
            _stackPointer--;
            itc++;
        }

        unsafe void SHC1()
        {
            if (Zp2IsGlyph)
            {
                PointF current, original;
                CheckPoint(Zp0IsGlyph, _rp1);
                int excluded;
                if (Zp0IsGlyph)
                {
                    excluded = _rp1;
                    current = zone1[excluded];
                    original = zone1Original[excluded];
                }
                else
                {
                    excluded = -1;
                    current = zone0[_rp1];
                    original = zone0Original[_rp1];
                }
                ShiftContour(current.X, current.Y, original.X, original.Y, excluded);
            }
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// Moves every point of contour stack[_stackPointer] except excluded along fv by the
        /// reference's projected movement, marking touched bits for each freedom axis. It reads the
        /// contour number without popping it; SHC0 and SHC1 pop it.
        /// </summary>
        unsafe void ShiftContour(float currentX, float currentY, float originalX, float originalY, int excluded)
        {
            float vx = pv.X;
            float vy = pv.Y;
            float dx = currentX - vx;
            float dy = currentY - vy;
            float d2 = dx * dx + dy * dy;
            float p2 = currentX * currentX + currentY * currentY;
            float shift = (p2 - d2 + 1f) * 0.5f;
            dx = originalX - vx;
            dy = originalY - vy;
            d2 = dx * dx + dy * dy;
            p2 = originalX * originalX + originalY * originalY;
            shift -= (p2 - d2 + 1f) * 0.5f;
            float pvRatio = 0f;
            bool hasPvY = false;
            if (vy >= 0.0001f || vy <= -0.0001f)
            {
                pvRatio = vx / vy;
                hasPvY = true;
            }
            float fx = fv.X;
            float fvRatio = 0f;
            bool hasFvX = false;
            if (fx >= 0.0001f || fx <= -0.0001f)
            {
                fvRatio = fv.Y / fx;
                hasFvX = true;
            }
            if (hasPvY | hasFvX)
            {
                // Contour ranges come from glyph, with inclusive start and end point indexes.
                GlyphLoader.ContourRange contour = glyph.Contours[stack[_stackPointer]];
                int end = contour.endPoint + 1;
                bool touchX = FreedomHasX;
                bool touchY = FreedomHasY;
                for (int index = contour.startPoint; index < end; index++)
                {
                    if (index != excluded)
                    {
                        if (touchX)
                        {
                            PixelOps.SetBit(touchedX, index);
                        }
                        if (touchY)
                        {
                            PixelOps.SetBit(touchedY, index);
                        }
                        PointF point = zone1[index];
                        dx = point.X - vx;
                        dy = point.Y - vy;
                        d2 = dx * dx + dy * dy;
                        p2 = point.X * point.X + point.Y * point.Y;
                        float target = (p2 - d2 + 1f) * 0.5f + shift;
                        float tx = vx * target;
                        float ty = vy * target;
                        if (!hasPvY)
                        {
                            point.Y += (tx - point.X) * fvRatio;
                            point.X = tx;
                        }
                        else if (!hasFvX)
                        {
                            point.Y = (tx - point.X) * pvRatio + ty;
                        }
                        else
                        {
                            float denom = fvRatio + pvRatio;
                            if (denom >= 0.0001f || denom <= -0.0001f)
                            {
                                float offset = point.Y - point.X * fvRatio;
                                point.X = (pvRatio * tx + ty - offset) / denom;
                                point.Y = point.X * fvRatio + offset;
                            }
                        }
                        zone1[index] = PixelOps.RoundPoint(point);
                    }
                }
            }
        }

        /// <summary>
        /// Uses rp2 in zone pointer 1 as the reference, while SHZ1 uses rp1 in zone pointer 0;
        /// ShiftZone does the moving.
        /// </summary>
        unsafe void SHZ0()
        {
            PointF current, original;
            CheckPoint(Zp1IsGlyph, _rp2);
            if (Zp1IsGlyph)
            {
                current = zone1[_rp2];
                original = zone1Original[_rp2];
            }
            else
            {
                current = zone0[_rp2];
                original = zone0Original[_rp2];
            }
            ShiftZone(current.X, current.Y, original.X, original.Y);
        }

        unsafe void SHZ1()
        {
            PointF current, original;
            CheckPoint(Zp0IsGlyph, _rp1);
            if (Zp0IsGlyph)
            {
                current = zone1[_rp1];
                original = zone1Original[_rp1];
            }
            else
            {
                current = zone0[_rp1];
                original = zone0Original[_rp1];
            }
            ShiftZone(current.X, current.Y, original.X, original.Y);
        }

        /// <summary>
        /// Pops a zone number. A nonzero value shifts the first PointCount + 2 glyph-zone points
        /// and marks them touched for each freedom axis; zero shifts every twilight point. Each
        /// point moves along fv so that its projection grows by the reference's movement.
        /// </summary>
        unsafe void ShiftZone(float currentX, float currentY, float originalX, float originalY)
        {
            float vx = pv.X;
            float vy = pv.Y;
            float pvRatio = 0f;
            bool hasPvY = false;
            if (vy >= 0.0001f || vy <= -0.0001f)
            {
                pvRatio = vx / vy;
                hasPvY = true;
            }
            float fx = fv.X;
            float fvRatio = 0f;
            bool hasFvX = false;
            if (fx >= 0.0001f || fx <= -0.0001f)
            {
                fvRatio = fv.Y / fx;
                hasFvX = true;
            }
            if (hasPvY | hasFvX)
            {
                PointF* zone;
                int count;
                bool touchX = false;
                bool touchY = false;
                if (stack[_stackPointer] != 0)
                {
                    zone = zone1;
                    count = glyph.PointCount + 2;
                    touchX = FreedomHasX;
                    touchY = FreedomHasY;
                }
                else
                {
                    zone = zone0;
                    count = zone0Points.Length;
                }
                float dx = currentX - vx;
                float dy = currentY - vy;
                float d2 = dx * dx + dy * dy;
                float p2 = currentX * currentX + currentY * currentY;
                float shift = (p2 - d2 + 1f) * 0.5f;
                dx = originalX - vx;
                dy = originalY - vy;
                d2 = dx * dx + dy * dy;
                p2 = originalX * originalX + originalY * originalY;
                shift -= (p2 - d2 + 1f) * 0.5f;
                for (int index = 0; index < count; index++)
                {
                    if (touchX)
                    {
                        PixelOps.SetBit(touchedX, index);
                    }
                    if (touchY)
                    {
                        PixelOps.SetBit(touchedY, index);
                    }
                    PointF point = zone[index];
                    dx = point.X - vx;
                    dy = point.Y - vy;
                    d2 = dx * dx + dy * dy;
                    p2 = point.X * point.X + point.Y * point.Y;
                    float target = (p2 - d2 + 1f) * 0.5f + shift;
                    float tx = vx * target;
                    float ty = vy * target;
                    if (!hasPvY)
                    {
                        point.Y += (tx - point.X) * fvRatio;
                        point.X = tx;
                    }
                    else if (!hasFvX)
                    {
                        point.Y = (tx - point.X) * pvRatio + ty;
                    }
                    else
                    {
                        float denom = fvRatio + pvRatio;
                        if (denom >= 0.0001f || denom <= -0.0001f)
                        {
                            float offset = point.Y - point.X * fvRatio;
                            point.X = (pvRatio * tx + ty - offset) / denom;
                            point.Y = point.X * fvRatio + offset;
                        }
                    }
                    zone[index] = PixelOps.RoundPoint(point);
                }
            }
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// Pops a 26.6 amount (top) and then loop point numbers in zone pointer 2, adding amount ×
        /// fv to each point directly; there is no projection onto pv. Example: fv = (0, 1) and
        /// amount 0.5 raise each point's Y by 0.5 pixel.
        /// </summary>
        unsafe void SHPIX()
        {
            int[] s = stack;
            int stackPointer = _stackPointer - 1;
            float amount = PixelOps.FromF26Dot6(s[stackPointer + 1]);
            float moveX = fv.X * amount;
            float moveY = fv.Y * amount;
            PointF* zone;
            bool touchX = false;
            bool touchY = false;
            if (Zp2IsGlyph)
            {
                zone = zone1;
                touchX = FreedomHasX;
                touchY = FreedomHasY;
            }
            else
            {
                zone = zone0;
            }
            for (int i = 0; i < loop; i++)
            {
                int index = CheckPoint(Zp2IsGlyph, s[stackPointer]);
                if (touchX)
                {
                    PixelOps.SetBit(touchedX, index);
                }
                if (touchY)
                {
                    PixelOps.SetBit(touchedY, index);
                }
                PointF point = zone[index];
                zone[index] = new PointF(PixelOps.RoundF26Dot6(point.X + moveX), PixelOps.RoundF26Dot6(point.Y + moveY));
                stackPointer--;
            }
            loop = 1;
            _stackPointer = stackPointer;
            itc++;
        }

        void MSIRP0()
        {
            MSIRP(false);
        }

        void MSIRP1()
        {
            MSIRP(true);
        }

        /// <summary>
        /// Pops a 26.6 distance (top) and a point number in zone pointer 1. Moves the point along
        /// fv so that its projection equals rp0's current projection (zone pointer 0) plus the
        /// distance. Afterwards rp1 takes the old rp0 and rp2 the point; with setRp0, rp0 becomes
        /// the point too.
        /// </summary>
        unsafe void MSIRP(bool setRp0)
        {
            int[] s = stack;
            int stackPointer = _stackPointer - 2;
            int index = CheckPoint(Zp1IsGlyph, s[stackPointer + 1]);
            float distance = PixelOps.FromF26Dot6(s[stackPointer + 2]);
            CheckPoint(Zp0IsGlyph, _rp0);
            PointF reference = Zp0IsGlyph ? zone1[_rp0] : zone0[_rp0];
            float vx = pv.X;
            float vy = pv.Y;
            float pvRatio = 0f;
            bool hasPvY = false;
            if (vy >= 0.0001f || vy <= -0.0001f)
            {
                pvRatio = vx / vy;
                hasPvY = true;
            }
            float fx = fv.X;
            float fvRatio = 0f;
            bool hasFvX = false;
            if (fx >= 0.0001f || fx <= -0.0001f)
            {
                fvRatio = fv.Y / fx;
                hasFvX = true;
            }
            if (hasPvY | hasFvX)
            {
                PointF* zone;
                if (Zp1IsGlyph)
                {
                    zone = zone1;
                    if (FreedomHasX)
                    {
                        PixelOps.SetBit(touchedX, index);
                    }
                    if (FreedomHasY)
                    {
                        PixelOps.SetBit(touchedY, index);
                    }
                }
                else
                {
                    zone = zone0;
                }
                float dx = reference.X - vx;
                float dy = reference.Y - vy;
                float d2 = dx * dx + dy * dy;
                float p2 = reference.X * reference.X + reference.Y * reference.Y;
                distance += (p2 - d2 + 1f) * 0.5f;
                float tx = vx * distance;
                float ty = vy * distance;
                PointF point = zone[index];
                if (!hasPvY)
                {
                    point.Y += (tx - point.X) * fvRatio;
                    point.X = tx;
                }
                else if (!hasFvX)
                {
                    point.Y = (tx - point.X) * pvRatio + ty;
                }
                else
                {
                    float denom = fvRatio + pvRatio;
                    if (denom >= 0.0001f || denom <= -0.0001f)
                    {
                        float offset = point.Y - point.X * fvRatio;
                        point.X = (pvRatio * tx + ty - offset) / denom;
                        point.Y = point.X * fvRatio + offset;
                    }
                }
                zone[index] = PixelOps.RoundPoint(point);
                // A twilight point also takes the placed position as its original, so later
                // measurements on original positions use it.
                if (!Zp1IsGlyph)
                {
                    zone0Original[index] = zone[index];
                }
            }
            // The reference points are updated even when fv is perpendicular to pv and nothing
            // moved.
            _rp1 = _rp0;
            _rp2 = index;
            if (setRp0)
            {
                _rp0 = index;
            }
            _stackPointer = stackPointer;
            itc++;
        }

        void MDAP0()
        {
            MDAP(false);
        }

        void MDAP1()
        {
            MDAP(true);
        }

        /// <summary>
        /// Pops a point number in zone pointer 0 and makes it both rp0 and rp1. A glyph-zone point
        /// is marked touched for each freedom axis. With round, the point is snapped with
        /// SnapToGrid in either zone; without it the point stays put but still counts as touched
        /// for IUP.
        /// </summary>
        unsafe void MDAP(bool round)
        {
            int index = CheckPoint(Zp0IsGlyph, stack[_stackPointer]);
            _rp0 = index;
            _rp1 = index;
            if (Zp0IsGlyph)
            {
                if (FreedomHasX)
                {
                    PixelOps.SetBit(touchedX, index);
                }
                if (FreedomHasY)
                {
                    PixelOps.SetBit(touchedY, index);
                }
                if (round)
                {
                    zone1[index] = SnapToGrid(zone1[index]);
                }
            }
            else if (round)
            {
                zone0[index] = SnapToGrid(zone0[index]);
            }
            _stackPointer--;
            itc++;
        }

        void MIAP0()
        {
            MIAP(false);
        }

        void MIAP1()
        {
            MIAP(true);
        }

        /// <summary>
        /// Pops a control value index (top) and a point number in zone pointer 0, makes the point
        /// rp0 and rp1, and places it so that its projection onto pv equals the control value. An
        /// index at or above cvtCount gives 0.
        /// </summary>
        unsafe void MIAP(bool round)
        {
            int[] s = stack;
            int stackPointer = _stackPointer - 2;
            int index = CheckPoint(Zp0IsGlyph, s[stackPointer + 1]);
            _rp0 = index;
            _rp1 = index;
            float vx = pv.X;
            float vy = pv.Y;
            int cvtIndex = s[stackPointer + 2];
            float cvtValue = cvtIndex < cvtCount ? cvtScaled[cvtIndex] : 0f;
            float distance = cvtValue;
            // For a rounded glyph-zone point, the control value replaces the point's current
            // projection only when it lies within cvtCutIn of it. Example: cut-in 1.0625,
            // projection 5.3 and control value 5.0 give |5.0 − 5.3| ≤ cut-in, so 5.0 is used and
            // rounds to 5.
            if (Zp0IsGlyph & round)
            {
                PointF current = zone1[index];
                float dx = current.X - vx;
                float dy = current.Y - vy;
                float d2 = dx * dx + dy * dy;
                float p2 = current.X * current.X + current.Y * current.Y;
                distance = (p2 - d2 + 1f) * 0.5f;
                if (Math.Abs(cvtValue - distance) <= cvtCutIn)
                {
                    distance = cvtValue;
                }
            }
            // unrounded keeps the distance before rounding, for the twilight original set below.
            float unrounded = distance;
            if (round)
            {
                distance = roundLogic(distance);
            }
            float pvRatio = 0f;
            bool hasPvY = false;
            if (vy >= 0.0001f || vy <= -0.0001f)
            {
                pvRatio = vx / vy;
                hasPvY = true;
            }
            float fx = fv.X;
            float fvRatio = 0f;
            bool hasFvX = false;
            if (fx >= 0.0001f || fx <= -0.0001f)
            {
                fvRatio = fv.Y / fx;
                hasFvX = true;
            }
            if (hasPvY | hasFvX)
            {
                float tx = vx * distance;
                float ty = vy * distance;
                if (Zp0IsGlyph)
                {
                    if (FreedomHasX)
                    {
                        PixelOps.SetBit(touchedX, index);
                    }
                    if (FreedomHasY)
                    {
                        PixelOps.SetBit(touchedY, index);
                    }
                    PointF point = zone1[index];
                    if (!hasPvY)
                    {
                        point.Y += (tx - point.X) * fvRatio;
                        point.X = tx;
                    }
                    else if (!hasFvX)
                    {
                        point.Y = (tx - point.X) * pvRatio + ty;
                    }
                    else
                    {
                        float denom = fvRatio + pvRatio;
                        if (denom >= 0.0001f || denom <= -0.0001f)
                        {
                            float offset = point.Y - point.X * fvRatio;
                            point.X = (pvRatio * tx + ty - offset) / denom;
                            point.Y = point.X * fvRatio + offset;
                        }
                    }
                    zone1[index] = PixelOps.RoundPoint(point);
                }
                else
                {
                    // A twilight point is placed from the origin, not from its old position: it
                    // goes to the point on the fv line through (0, 0) with the target projection.
                    // Its original is the same construction using the unrounded distance. Example:
                    // pv = fv = (1, 0), control value 2.3 and round to grid give current (2, 0)
                    // and original about (2.3, 0).
                    PointF target;
                    if (!hasPvY)
                    {
                        target = new PointF(tx, tx * fvRatio);
                    }
                    else if (!hasFvX)
                    {
                        target = new PointF(0f, tx * pvRatio + ty);
                    }
                    else
                    {
                        float denom = fvRatio + pvRatio;
                        if (denom >= 0.0001f || denom <= -0.0001f)
                        {
                            float x = (pvRatio * tx + ty) / denom;
                            target = new PointF(x, x * fvRatio);
                        }
                        else
                        {
                            target = new PointF(0f, 0f);
                        }
                    }
                    target = PixelOps.RoundPoint(target);
                    zone0[index] = target;
                    if (distance != unrounded)
                    {
                        tx = vx * unrounded;
                        ty = vy * unrounded;
                        if (!hasPvY)
                        {
                            target = new PointF(tx, tx * fvRatio);
                        }
                        else if (!hasFvX)
                        {
                            target = new PointF(0f, tx * pvRatio + ty);
                        }
                        else
                        {
                            float denom = fvRatio + pvRatio;
                            if (denom >= 0.0001f || denom <= -0.0001f)
                            {
                                float x = (pvRatio * tx + ty) / denom;
                                target = new PointF(x, x * fvRatio);
                            }
                            else
                            {
                                target = new PointF(0f, 0f);
                            }
                        }
                        target = PixelOps.RoundPoint(target);
                    }
                    zone0Original[index] = target;
                }
            }
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Each name encodes the setRp0, keepMinDistance and round bits and then the two-bit
        /// distance type, matching the opcode's low five bits.
        /// </summary>
        void MDRP00000() { MDRP(false, false, false, 0); }
        void MDRP00001() { MDRP(false, false, false, 1); }
        void MDRP00010() { MDRP(false, false, false, 2); }
        void MDRP00100() { MDRP(false, false, true, 0); }
        void MDRP00101() { MDRP(false, false, true, 1); }
        void MDRP00110() { MDRP(false, false, true, 2); }
        void MDRP01000() { MDRP(false, true, false, 0); }
        void MDRP01001() { MDRP(false, true, false, 1); }
        void MDRP01010() { MDRP(false, true, false, 2); }
        void MDRP01100() { MDRP(false, true, true, 0); }
        void MDRP01101() { MDRP(false, true, true, 1); }
        void MDRP01110() { MDRP(false, true, true, 2); }
        void MDRP10000() { MDRP(true, false, false, 0); }
        void MDRP10001() { MDRP(true, false, false, 1); }
        void MDRP10010() { MDRP(true, false, false, 2); }
        void MDRP10100() { MDRP(true, false, true, 0); }
        void MDRP10101() { MDRP(true, false, true, 1); }
        void MDRP10110() { MDRP(true, false, true, 2); }
        void MDRP11000() { MDRP(true, true, false, 0); }
        void MDRP11001() { MDRP(true, true, false, 1); }
        void MDRP11010() { MDRP(true, true, false, 2); }
        void MDRP11100() { MDRP(true, true, true, 0); }
        void MDRP11101() { MDRP(true, true, true, 1); }
        void MDRP11110() { MDRP(true, true, true, 2); }

        /// <summary>
        /// Pops a point number in zone pointer 1 and keeps its original distance from rp0 (zone
        /// pointer 0). The distance is measured between original positions along dpv, adjusted,
        /// then laid off from rp0's current projection along pv, and the point moves along fv to
        /// reach it. rp1 becomes the old rp0 and rp2 the point; with setRp0, rp0 becomes the point
        /// too.
        /// </summary>
        unsafe void MDRP(bool setRp0, bool keepMinDistance, bool round, int distanceType)
        {
            PointF reference, point;
            PointF* pointZone, referenceZone;
            CheckPoint(Zp0IsGlyph, _rp0);
            if (Zp0IsGlyph)
            {
                referenceZone = zone1;
                reference = zone1Original[_rp0];
            }
            else
            {
                referenceZone = zone0;
                reference = zone0Original[_rp0];
            }
            int index = CheckPoint(Zp1IsGlyph, stack[_stackPointer]);
            bool touchX = false;
            bool touchY = false;
            if (Zp1IsGlyph)
            {
                pointZone = zone1;
                point = zone1Original[index];
                touchX = FreedomHasX;
                touchY = FreedomHasY;
            }
            else
            {
                pointZone = zone0;
                point = zone0Original[index];
            }
            float vx = dpv.X;
            float vy = dpv.Y;
            float dx = point.X - vx;
            float dy = point.Y - vy;
            float d2 = dx * dx + dy * dy;
            float p2 = point.X * point.X + point.Y * point.Y;
            float distance = (p2 - d2 + 1f) * 0.5f;
            dx = reference.X - vx;
            dy = reference.Y - vy;
            d2 = dx * dx + dy * dy;
            p2 = reference.X * reference.X + reference.Y * reference.Y;
            distance -= (p2 - d2 + 1f) * 0.5f;
            // The sign is taken before any adjustment, so a distance rounded or cut to 0 still
            // gets the minimum distance in its original direction; an original distance of exactly
            // 0 counts as positive.
            bool negative = distance <= -0.0001f;
            // Single width cut-in: a distance within singleWidthCutIn of the single width, taken
            // with the distance's sign, is replaced by that width. Example: width 1, cut-in 0.25
            // and distance −0.9 make the width −1, and |−0.9 + 1| < 0.25, so −1 is used.
            if (singleWidthCutIn > 0f)
            {
                float width = singleWidthValue;
                if (width * distance < 0f)
                {
                    width = -width;
                }
                if (Math.Abs(distance - width) < singleWidthCutIn)
                {
                    distance = width;
                }
            }
            if (round)
            {
                distance = roundLogic(distance);
            }
            // Example: round to grid turns 0.3 into 0, and a minimum distance of 1 makes it 1, or
            // −1 if the original distance was negative.
            if (keepMinDistance && Math.Abs(distance) < minDistance)
            {
                distance = negative ? -minDistance : minDistance;
            }
            vx = pv.X;
            vy = pv.Y;
            float pvRatio = 0f;
            bool hasPvY = false;
            if (vy >= 0.0001f || vy <= -0.0001f)
            {
                pvRatio = vx / vy;
                hasPvY = true;
            }
            float fx = fv.X;
            float fvRatio = 0f;
            bool hasFvX = false;
            if (fx >= 0.0001f || fx <= -0.0001f)
            {
                fvRatio = fv.Y / fx;
                hasFvX = true;
            }
            if (hasPvY | hasFvX)
            {
                // The reference is read again from the current zone, because the adjusted distance
                // is laid off from rp0's current projection. Example: an original distance of 1.3
                // rounds to 1, and rp0's current projection of 10 gives a target of 11.
                reference = referenceZone[_rp0];
                dx = reference.X - vx;
                dy = reference.Y - vy;
                d2 = dx * dx + dy * dy;
                p2 = reference.X * reference.X + reference.Y * reference.Y;
                distance += (p2 - d2 + 1f) * 0.5f;
                float tx = vx * distance;
                float ty = vy * distance;
                if (touchX)
                {
                    PixelOps.SetBit(touchedX, index);
                }
                if (touchY)
                {
                    PixelOps.SetBit(touchedY, index);
                }
                point = pointZone[index];
                if (!hasPvY)
                {
                    point.Y += (tx - point.X) * fvRatio;
                    point.X = tx;
                }
                else if (!hasFvX)
                {
                    point.Y = (tx - point.X) * pvRatio + ty;
                }
                else
                {
                    float denom = fvRatio + pvRatio;
                    if (denom >= 0.0001f || denom <= -0.0001f)
                    {
                        float offset = point.Y - point.X * fvRatio;
                        point.X = (pvRatio * tx + ty - offset) / denom;
                        point.Y = point.X * fvRatio + offset;
                    }
                }
                pointZone[index] = PixelOps.RoundPoint(point);
            }
            _rp1 = _rp0;
            _rp2 = index;
            if (setRp0)
            {
                _rp0 = index;
            }
            _stackPointer--;
            itc++;
        }

        void MIRP00000() { MIRP(false, false, false, 0); }
        void MIRP00001() { MIRP(false, false, false, 1); }
        void MIRP00010() { MIRP(false, false, false, 2); }
        void MIRP00100() { MIRP(false, false, true, 0); }
        void MIRP00101() { MIRP(false, false, true, 1); }
        void MIRP00110() { MIRP(false, false, true, 2); }
        void MIRP01000() { MIRP(false, true, false, 0); }
        void MIRP01001() { MIRP(false, true, false, 1); }
        void MIRP01010() { MIRP(false, true, false, 2); }
        void MIRP01100() { MIRP(false, true, true, 0); }
        void MIRP01101() { MIRP(false, true, true, 1); }
        void MIRP01110() { MIRP(false, true, true, 2); }
        void MIRP10000() { MIRP(true, false, false, 0); }
        void MIRP10001() { MIRP(true, false, false, 1); }
        void MIRP10010() { MIRP(true, false, false, 2); }
        void MIRP10100() { MIRP(true, false, true, 0); }
        void MIRP10101() { MIRP(true, false, true, 1); }
        void MIRP10110() { MIRP(true, false, true, 2); }
        void MIRP11000() { MIRP(true, true, false, 0); }
        void MIRP11001() { MIRP(true, true, false, 1); }
        void MIRP11010() { MIRP(true, true, false, 2); }
        void MIRP11100() { MIRP(true, true, true, 0); }
        void MIRP11101() { MIRP(true, true, true, 1); }
        void MIRP11110() { MIRP(true, true, true, 2); }

        /// <summary>
        /// Pops a control value index (top) and a point number in zone pointer 1, then places the
        /// point at rp0's current projection plus a distance based on the control value, moving it
        /// along fv. An index at or above cvtCount gives 0. rp1, rp2 and rp0 are updated as in
        /// MDRP.
        /// </summary>
        unsafe void MIRP(bool setRp0, bool keepMinDistance, bool round, int distanceType)
        {
            PointF reference;
            PointF* referenceZone;
            CheckPoint(Zp0IsGlyph, _rp0);
            if (Zp0IsGlyph)
            {
                referenceZone = zone1;
                reference = zone1Original[_rp0];
            }
            else
            {
                referenceZone = zone0;
                reference = zone0Original[_rp0];
            }
            int[] s = stack;
            int stackPointer = _stackPointer - 2;
            int index = CheckPoint(Zp1IsGlyph, s[stackPointer + 1]);
            float vx, vy, dx, dy, d2, p2;
            int cvtIndex = s[stackPointer + 2];
            float cvtValue = cvtIndex < cvtCount ? cvtScaled[cvtIndex] : 0f;
            float distance = cvtValue;
            // When both zone pointers select the same zone and rounding or auto flip is on, the
            // original distance from rp0 is measured along dpv, and auto flip gives the control
            // value that distance's sign. Without rounding the control value is used; with
            // rounding it is used only within cvtCutIn of the measurement, and otherwise the
            // measurement is kept. When the zones differ, the control value is used as is.
            if (Zp1IsGlyph == Zp0IsGlyph)
            {
                if (round || autoFlip)
                {
                    PointF original = Zp1IsGlyph ? zone1Original[index] : zone0Original[index];
                    vx = dpv.X;
                    vy = dpv.Y;
                    dx = original.X - vx;
                    dy = original.Y - vy;
                    d2 = dx * dx + dy * dy;
                    p2 = original.X * original.X + original.Y * original.Y;
                    distance = (p2 - d2 + 1f) * 0.5f;
                    dx = reference.X - vx;
                    dy = reference.Y - vy;
                    d2 = dx * dx + dy * dy;
                    p2 = reference.X * reference.X + reference.Y * reference.Y;
                    distance -= (p2 - d2 + 1f) * 0.5f;
                    if (autoFlip && cvtValue * distance < 0f)
                    {
                        cvtValue = -cvtValue;
                    }
                    // Example: control value 1.5, measured 1.7 and cut-in 1.0625 give a difference
                    // of 0.2 ≤ cut-in, so 1.5 is kept, and round to grid then makes it 2.
                    if (!round || Math.Abs(cvtValue - distance) <= cvtCutIn)
                    {
                        distance = cvtValue;
                    }
                }
            }
            bool negative = distance <= -0.0001f;
            if (singleWidthCutIn > 0f)
            {
                float width = singleWidthValue;
                if (width * distance < 0f)
                {
                    width = -width;
                }
                if (Math.Abs(distance - width) < singleWidthCutIn)
                {
                    distance = width;
                }
            }
            // unrounded is the distance before rounding and minimum distance; it is used for a
            // twilight point's original.
            float unrounded = distance;
            if (round)
            {
                distance = roundLogic(distance);
            }
            if (keepMinDistance && Math.Abs(distance) < minDistance)
            {
                distance = negative ? -minDistance : minDistance;
            }
            vx = pv.X;
            vy = pv.Y;
            float pvRatio = 0f;
            bool hasPvY = false;
            if (vy >= 0.0001f || vy <= -0.0001f)
            {
                pvRatio = vx / vy;
                hasPvY = true;
            }
            float fx = fv.X;
            float fvRatio = 0f;
            bool hasFvX = false;
            if (fx >= 0.0001f || fx <= -0.0001f)
            {
                fvRatio = fv.Y / fx;
                hasFvX = true;
            }
            if (hasPvY | hasFvX)
            {
                reference = referenceZone[_rp0];
                dx = reference.X - vx;
                dy = reference.Y - vy;
                d2 = dx * dx + dy * dy;
                p2 = reference.X * reference.X + reference.Y * reference.Y;
                float referenceProjection = (p2 - d2 + 1f) * 0.5f;
                distance += referenceProjection;
                float tx = vx * distance;
                float ty = vy * distance;
                if (Zp1IsGlyph)
                {
                    if (FreedomHasX)
                    {
                        PixelOps.SetBit(touchedX, index);
                    }
                    if (FreedomHasY)
                    {
                        PixelOps.SetBit(touchedY, index);
                    }
                    PointF point = zone1[index];
                    if (!hasPvY)
                    {
                        point.Y += (tx - point.X) * fvRatio;
                        point.X = tx;
                    }
                    else if (!hasFvX)
                    {
                        point.Y = (tx - point.X) * pvRatio + ty;
                    }
                    else
                    {
                        float denom = fvRatio + pvRatio;
                        if (denom >= 0.0001f || denom <= -0.0001f)
                        {
                            float offset = point.Y - point.X * fvRatio;
                            point.X = (pvRatio * tx + ty - offset) / denom;
                            point.Y = point.X * fvRatio + offset;
                        }
                    }
                    zone1[index] = PixelOps.RoundPoint(point);
                }
                else
                {
                    // A twilight point is placed from the origin along fv at the target
                    // projection, as MIAP does. Its original uses the unrounded distance plus
                    // rp0's projection, so it differs from the current position only when rounding
                    // or the minimum distance changed the distance.
                    PointF target;
                    if (!hasPvY)
                    {
                        target = new PointF(tx, tx * fvRatio);
                    }
                    else if (!hasFvX)
                    {
                        target = new PointF(0f, tx * pvRatio + ty);
                    }
                    else
                    {
                        float denom = fvRatio + pvRatio;
                        if (denom >= 0.0001f || denom <= -0.0001f)
                        {
                            float x = (pvRatio * tx + ty) / denom;
                            target = new PointF(x, x * fvRatio);
                        }
                        else
                        {
                            target = new PointF(0f, 0f);
                        }
                    }
                    target = PixelOps.RoundPoint(target);
                    zone0[index] = target;
                    unrounded += referenceProjection;
                    if (unrounded != distance)
                    {
                        tx = vx * unrounded;
                        ty = vy * unrounded;
                        if (!hasPvY)
                        {
                            target = new PointF(tx, tx * fvRatio);
                        }
                        else if (!hasFvX)
                        {
                            target = new PointF(0f, tx * pvRatio + ty);
                        }
                        else
                        {
                            float denom = fvRatio + pvRatio;
                            if (denom >= 0.0001f || denom <= -0.0001f)
                            {
                                float x = (pvRatio * tx + ty) / denom;
                                target = new PointF(x, x * fvRatio);
                            }
                            else
                            {
                                target = new PointF(0f, 0f);
                            }
                        }
                        target = PixelOps.RoundPoint(target);
                    }
                    zone0Original[index] = target;
                }
            }
            _rp1 = _rp0;
            _rp2 = index;
            if (setRp0)
            {
                _rp0 = index;
            }
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Moves each of loop points popped from the stack (zone pointer 1) along fv until its
        /// projection onto pv equals rp0's current projection (zone pointer 0). Example: pv = fv =
        /// (0, 1) and rp0 at Y 8 give every point Y 8 with its X unchanged.
        /// </summary>
        unsafe void ALIGNRP()
        {
            float vx = pv.X;
            float vy = pv.Y;
            float pvRatio = 0f;
            bool hasPvY = false;
            if (vy >= 0.0001f || vy <= -0.0001f)
            {
                pvRatio = vx / vy;
                hasPvY = true;
            }
            float fx = fv.X;
            float fvRatio = 0f;
            bool hasFvX = false;
            if (fx >= 0.0001f || fx <= -0.0001f)
            {
                fvRatio = fv.Y / fx;
                hasFvX = true;
            }
            int[] s = stack;
            int stackPointer = _stackPointer;
            if (hasPvY | hasFvX)
            {
                PointF* zone;
                bool touchX = false;
                bool touchY = false;
                if (Zp1IsGlyph)
                {
                    zone = zone1;
                    touchX = FreedomHasX;
                    touchY = FreedomHasY;
                }
                else
                {
                    zone = zone0;
                }
                CheckPoint(Zp0IsGlyph, _rp0);
                PointF reference = Zp0IsGlyph ? zone1[_rp0] : zone0[_rp0];
                float dx = reference.X - vx;
                float dy = reference.Y - vy;
                float d2 = dx * dx + dy * dy;
                float p2 = reference.X * reference.X + reference.Y * reference.Y;
                float target = (p2 - d2 + 1f) * 0.5f;
                float tx = vx * target;
                float ty = vy * target;
                for (int i = 0; i < loop; i++)
                {
                    int index = CheckPoint(Zp1IsGlyph, s[stackPointer]);
                    if (touchX)
                    {
                        PixelOps.SetBit(touchedX, index);
                    }
                    if (touchY)
                    {
                        PixelOps.SetBit(touchedY, index);
                    }
                    PointF point = zone[index];
                    if (!hasPvY)
                    {
                        point.Y += (tx - point.X) * fvRatio;
                        point.X = tx;
                    }
                    else if (!hasFvX)
                    {
                        point.Y = (tx - point.X) * pvRatio + ty;
                    }
                    else
                    {
                        float denom = fvRatio + pvRatio;
                        if (denom >= 0.0001f || denom <= -0.0001f)
                        {
                            float offset = point.Y - point.X * fvRatio;
                            point.X = (pvRatio * tx + ty - offset) / denom;
                            point.Y = point.X * fvRatio + offset;
                        }
                    }
                    zone[index] = PixelOps.RoundPoint(point);
                    stackPointer--;
                }
            }
            else
            {
                stackPointer -= loop;
            }
            loop = 1;
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Pops five values: b1 (top) and b0 in zone pointer 0, a1 and a0 in zone pointer 1, then
        /// the point to move in zone pointer 2. The point goes to the intersection of lines a0–a1
        /// and b0–b1, rounded with RoundF26Dot6. A glyph-zone point is marked touched on both axes
        /// whatever fv is.
        /// </summary>
        unsafe void ISECT()
        {
            int[] s = stack;
            int stackPointer = _stackPointer - 5;
            PointF* zoneA = Zp1IsGlyph ? zone1 : zone0;
            PointF* zoneB = Zp0IsGlyph ? zone1 : zone0;
            PointF a0 = zoneA[CheckPoint(Zp1IsGlyph, s[stackPointer + 2])];
            PointF a1 = zoneA[CheckPoint(Zp1IsGlyph, s[stackPointer + 3])];
            PointF b0 = zoneB[CheckPoint(Zp0IsGlyph, s[stackPointer + 4])];
            PointF b1 = zoneB[CheckPoint(Zp0IsGlyph, s[stackPointer + 5])];
            bool useMiddle = false;
            float dax = a0.X - a1.X;
            float day = a0.Y - a1.Y;
            float dbx = b0.X - b1.X;
            float dby = b0.Y - b1.Y;
            float determinant = dax * dby - day * dbx;
            float x = 0f;
            float y = 0f;
            // Nearly parallel lines give no usable intersection, so the point goes to the average
            // of the four endpoints.
            if (Math.Abs(determinant) < 0.0001f)
            {
                useMiddle = true;
            }
            else
            {
                // The intersection is found with the two lines' cross products. Example: a0 (0,
                // 0), a1 (2, 2), b0 (0, 2) and b1 (2, 0) give determinant −8, crossA 0 and crossB
                // −4, so the point is (1, 1).
                float crossA = a0.X * a1.Y - a1.X * a0.Y;
                float crossB = b0.X * b1.Y - b1.X * b0.Y;
                x = (crossA * dbx - crossB * dax) / determinant;
                y = (crossA * dby - crossB * day) / determinant;
                float lengthA = dax * dax + day * day;
                float lengthB = dbx * dbx + dby * dby;
                float ex = x - a0.X;
                float ey = y - a0.Y;
                float toA0 = ex * ex + ey * ey;
                ex = x - a1.X;
                ey = y - a1.Y;
                float toA1 = ex * ex + ey * ey;
                ex = x - b0.X;
                ey = y - b0.Y;
                float toB0 = ex * ex + ey * ey;
                ex = x - b1.X;
                ey = y - b1.Y;
                // The intersection lies on both lines. Comparing its squared distance to each
                // endpoint with each segment's squared length keeps it only when it falls within
                // both segments; otherwise the four-point average is used.
                if (toA0 > lengthA || toA1 > lengthA || toB0 > lengthB || ex * ex + ey * ey > lengthB)
                {
                    useMiddle = true;
                }
            }
            if (useMiddle)
            {
                x = (a0.X + a1.X + b0.X + b1.X) * 0.25f;
                y = (a0.Y + a1.Y + b0.Y + b1.Y) * 0.25f;
            }
            int index = CheckPoint(Zp2IsGlyph, s[stackPointer + 1]);
            PointF* zone;
            if (Zp2IsGlyph)
            {
                zone = zone1;
                PixelOps.SetBit(touchedX, index);
                PixelOps.SetBit(touchedY, index);
            }
            else
            {
                zone = zone0;
            }
            zone[index] = new PointF(PixelOps.RoundF26Dot6(x), PixelOps.RoundF26Dot6(y));
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Pops two point numbers, p2 on top (zone pointer 0) and p1 (zone pointer 1), and moves
        /// both along fv to the midpoint of their projections onto pv; projections 3 and 5 both
        /// become 4. Glyph-zone points are marked touched for each freedom axis.
        /// </summary>
        unsafe void ALIGNPTS()
        {
            int[] s = stack;
            int stackPointer = _stackPointer - 2;
            int p1 = CheckPoint(Zp1IsGlyph, s[stackPointer + 1]);
            int p2 = CheckPoint(Zp0IsGlyph, s[stackPointer + 2]);
            float vx = pv.X;
            float vy = pv.Y;
            float pvRatio = 0f;
            bool hasPvY = false;
            if (vy >= 0.0001f || vy <= -0.0001f)
            {
                pvRatio = vx / vy;
                hasPvY = true;
            }
            float fx = fv.X;
            float fvRatio = 0f;
            bool hasFvX = false;
            if (fx >= 0.0001f || fx <= -0.0001f)
            {
                fvRatio = fv.Y / fx;
                hasFvX = true;
            }
            if (hasPvY | hasFvX)
            {
                PointF* zoneA;
                if (Zp1IsGlyph)
                {
                    if (FreedomHasX)
                    {
                        PixelOps.SetBit(touchedX, p1);
                    }
                    if (FreedomHasY)
                    {
                        PixelOps.SetBit(touchedY, p1);
                    }
                    zoneA = zone1;
                }
                else
                {
                    zoneA = zone0;
                }
                PointF* zoneB;
                if (Zp0IsGlyph)
                {
                    if (FreedomHasX)
                    {
                        PixelOps.SetBit(touchedX, p2);
                    }
                    if (FreedomHasY)
                    {
                        PixelOps.SetBit(touchedY, p2);
                    }
                    zoneB = zone1;
                }
                else
                {
                    zoneB = zone0;
                }
                PointF a = zoneA[p1];
                PointF b = zoneB[p2];
                float dx = a.X - vx;
                float dy = a.Y - vy;
                float d2 = dx * dx + dy * dy;
                float sq = a.X * a.X + a.Y * a.Y;
                float projectionA = (sq - d2 + 1f) * 0.5f;
                dx = b.X - vx;
                dy = b.Y - vy;
                d2 = dx * dx + dy * dy;
                sq = b.X * b.X + b.Y * b.Y;
                float projectionB = (sq - d2 + 1f) * 0.5f;
                float middle = (projectionA + projectionB) * 0.5f;
                float tx = vx * middle;
                float ty = vy * middle;
                if (!hasPvY)
                {
                    a.Y += (tx - a.X) * fvRatio;
                    a.X = tx;
                    b.Y += (tx - b.X) * fvRatio;
                    b.X = tx;
                }
                else if (!hasFvX)
                {
                    a.Y = (tx - a.X) * pvRatio + ty;
                    b.Y = (tx - b.X) * pvRatio + ty;
                }
                else
                {
                    float denom = fvRatio + pvRatio;
                    if (denom >= 0.0001f || denom <= -0.0001f)
                    {
                        float offset = a.Y - a.X * fvRatio;
                        a.X = (pvRatio * tx + ty - offset) / denom;
                        a.Y = a.X * fvRatio + offset;
                        offset = b.Y - b.X * fvRatio;
                        b.X = (pvRatio * tx + ty - offset) / denom;
                        b.Y = b.X * fvRatio + offset;
                    }
                }
                zoneA[p1] = PixelOps.RoundPoint(a);
                zoneB[p2] = PixelOps.RoundPoint(b);
            }
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Interpolates loop points (zone pointer 2) between rp1 (zone pointer 0) and rp2 (zone
        /// pointer 1). Each point keeps the relative position along dpv that it had between the
        /// references' originals, scaled to the references' current span along pv, and moves along
        /// fv to that projection.
        /// </summary>
        unsafe void IP()
        {
            float vx = pv.X;
            float vy = pv.Y;
            float dvx = dpv.X;
            float dvy = dpv.Y;
            PointF current1, current2, original1;
            CheckPoint(Zp0IsGlyph, _rp1);
            CheckPoint(Zp1IsGlyph, _rp2);
            if (Zp0IsGlyph)
            {
                current1 = zone1[_rp1];
                original1 = zone1Original[_rp1];
            }
            else
            {
                current1 = zone0[_rp1];
                original1 = zone0Original[_rp1];
            }
            PointF original2;
            if (Zp1IsGlyph)
            {
                current2 = zone1[_rp2];
                original2 = zone1Original[_rp2];
            }
            else
            {
                current2 = zone0[_rp2];
                original2 = zone0Original[_rp2];
            }
            float dx = current1.X - vx;
            float dy = current1.Y - vy;
            float d2 = dx * dx + dy * dy;
            float p2 = current1.X * current1.X + current1.Y * current1.Y;
            float currentProjection1 = (p2 - d2 + 1f) * 0.5f;
            dx = current2.X - vx;
            dy = current2.Y - vy;
            d2 = dx * dx + dy * dy;
            p2 = current2.X * current2.X + current2.Y * current2.Y;
            float currentProjection2 = (p2 - d2 + 1f) * 0.5f;
            dx = original1.X - dvx;
            dy = original1.Y - dvy;
            d2 = dx * dx + dy * dy;
            p2 = original1.X * original1.X + original1.Y * original1.Y;
            float originalProjection1 = (p2 - d2 + 1f) * 0.5f;
            dx = original2.X - dvx;
            dy = original2.Y - dvy;
            d2 = dx * dx + dy * dy;
            p2 = original2.X * original2.X + original2.Y * original2.Y;
            float originalProjection2 = (p2 - d2 + 1f) * 0.5f;
            bool hasPvY = false;
            bool hasFvX = false;
            float pvRatio = 0f;
            if (vy >= 0.0001f || vy <= -0.0001f)
            {
                pvRatio = vx / vy;
                hasPvY = true;
            }
            float fx = fv.X;
            float fvRatio = 0f;
            if (fx >= 0.0001f || fx <= -0.0001f)
            {
                fvRatio = fv.Y / fx;
                hasFvX = true;
            }
            int[] s = stack;
            int stackPointer = _stackPointer;
            // When either span is below 0.0001 no ratio can be formed, so the points are popped
            // without moving.
            if ((hasPvY | hasFvX) && Math.Abs(currentProjection1 - currentProjection2) > 0.0001f && Math.Abs(originalProjection1 - originalProjection2) > 0.0001f)
            {
                PointF* zone;
                PointF[] originals;
                bool touchX = false;
                bool touchY = false;
                if (Zp2IsGlyph)
                {
                    zone = zone1;
                    originals = zone1Original;
                    touchX = FreedomHasX;
                    touchY = FreedomHasY;
                }
                else
                {
                    zone = zone0;
                    originals = zone0Original;
                }
                // Example: rp1 with original 0 and current 0, and rp2 with original 10 and current
                // 12, give ratio 1.2. A point at original 5 goes to 6, and one at original 15 goes
                // to 18, since points outside the span are extrapolated by the same ratio.
                float ratio = (currentProjection2 - currentProjection1) / (originalProjection2 - originalProjection1);
                for (int i = 0; i < loop; i++)
                {
                    int index = s[stackPointer];
                    PointF original = originals[index];
                    dx = original.X - dvx;
                    dy = original.Y - dvy;
                    d2 = dx * dx + dy * dy;
                    p2 = original.X * original.X + original.Y * original.Y;
                    float originalProjection = (p2 - d2 + 1f) * 0.5f;
                    float target = (originalProjection - originalProjection1) * ratio + currentProjection1;
                    float tx = vx * target;
                    float ty = vy * target;
                    if (touchX)
                    {
                        PixelOps.SetBit(touchedX, index);
                    }
                    if (touchY)
                    {
                        PixelOps.SetBit(touchedY, index);
                    }
                    PointF point = zone[index];
                    if (!hasPvY)
                    {
                        point.Y += (tx - point.X) * fvRatio;
                        point.X = tx;
                    }
                    else if (!hasFvX)
                    {
                        point.Y = (tx - point.X) * pvRatio + ty;
                    }
                    else
                    {
                        float denom = fvRatio + pvRatio;
                        if (denom >= 0.0001f || denom <= -0.0001f)
                        {
                            float offset = point.Y - point.X * fvRatio;
                            point.X = (pvRatio * tx + ty - offset) / denom;
                            point.Y = point.X * fvRatio + offset;
                        }
                    }
                    zone[index] = PixelOps.RoundPoint(point);
                    stackPointer--;
                }
            }
            else
            {
                stackPointer -= loop;
            }
            loop = 1;
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Pops a point number. For a glyph-zone point (zone pointer 0), clears its touched bit on
        /// each freedom axis so that IUP treats it as untouched again.
        /// </summary>
        void UTP()
        {
            if (Zp0IsGlyph)
            {
                int index = stack[_stackPointer];
                if (FreedomHasX)
                {
                    PixelOps.ClearBit(touchedX, index);
                }
                if (FreedomHasY)
                {
                    PixelOps.ClearBit(touchedY, index);
                }
            }
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// IUP's rule for one coordinate between two touched reference points, each given as an
        /// original and current pair. A value outside the original range shifts with the nearer
        /// reference, and a value inside it is linearly interpolated between the references'
        /// current positions. The references may come in either order.
        /// </summary>
        static float InterpolateCoordinate(float value, float original1, float current1, float original2, float current2)
        {
            float range = original2 - original1;
            if (range > 0.0001f)
            {
                if (value < original1)
                {
                    return value + (current1 - original1);
                }
                if (value > original2)
                {
                    return value + (current2 - original2);
                }
                // Example: references 10→11 and 20→24 map value 15 to 5 × 13 / 10 + 11 = 17.5,
                // value 5 to 6, and value 25 to 29.
                return (value - original1) * (current2 - current1) / range + current1;
            }
            if (range < -0.0001f)
            {
                if (value < original2)
                {
                    return value + (current2 - original2);
                }
                if (value > original1)
                {
                    return value + (current1 - original1);
                }
                return (value - original2) * (current2 - current1) / range + current2;
            }
            // When both references have nearly the same original coordinate, no ratio exists, so
            // the value just shifts with the reference on its side.
            if (range < 0f)
            {
                return value + (value < original2 ? current2 - original2 : current1 - original1);
            }
            return value + (value > original2 ? current2 - original2 : current1 - original1);
        }

        /// <summary>
        /// Interpolates untouched points along Y in every contour of the glyph, with touchedY
        /// deciding which points serve as references. It acts only when zone pointer 2 is the glyph
        /// zone.
        /// </summary>
        unsafe void IUP0()
        {
            if (Zp2IsGlyph)
            {
                foreach (GlyphLoader.ContourRange contour in glyph.Contours)
                {
                    int start = contour.startPoint;
                    int last = contour.endPoint;
                    int end = last + 1;
                    int firstTouched = -1;
                    int lastTouched = -1;
                    float current, original;
                    for (int i = start; i < end; i++)
                    {
                        if (PixelOps.GetBit(touchedY, i))
                        {
                            lastTouched = i;
                            if (firstTouched < 0)
                            {
                                firstTouched = i;
                            }
                        }
                    }
                    // A contour with no touched point is left alone, and one with a single touched
                    // point moves entirely by that point's displacement.
                    if (firstTouched >= 0)
                    {
                        current = zone1[firstTouched].Y;
                        original = zone1Original[firstTouched].Y;
                        if (firstTouched == lastTouched)
                        {
                            float shift = current - original;
                            for (int i = start; i < end; i++)
                            {
                                if (i != firstTouched)
                                {
                                    zone1[i].Y = PixelOps.RoundF26Dot6(zone1Original[i].Y + shift);
                                }
                            }
                        }
                        else
                        {
                            // Walks from the first to the last touched point, keeping the most
                            // recent touched point as the lower reference; each untouched point
                            // looks ahead for the next touched one. The look-ahead always stops by
                            // lastTouched, which is touched.
                            for (int i = firstTouched + 1; i < lastTouched; i++)
                            {
                                if (PixelOps.GetBit(touchedY, i))
                                {
                                    current = zone1[i].Y;
                                    original = zone1Original[i].Y;
                                }
                                else
                                {
                                    int next = i + 1;
                                    while (!PixelOps.GetBit(touchedY, next))
                                    {
                                        next++;
                                    }
                                    float value = InterpolateCoordinate(zone1Original[i].Y, original, current, zone1Original[next].Y, zone1[next].Y);
                                    zone1[i].Y = PixelOps.RoundF26Dot6(value);
                                }
                            }
                            // Points after the last touched one wrap round the contour, so they
                            // lie between the last touched point and the first, and those two are
                            // the references.
                            if (lastTouched < last)
                            {
                                current = zone1[lastTouched].Y;
                                original = zone1Original[lastTouched].Y;
                                float firstCurrent = zone1[firstTouched].Y;
                                float firstOriginal = zone1Original[firstTouched].Y;
                                for (int i = lastTouched + 1; i < end; i++)
                                {
                                    float value = InterpolateCoordinate(zone1Original[i].Y, original, current, firstOriginal, firstCurrent);
                                    zone1[i].Y = PixelOps.RoundF26Dot6(value);
                                }
                            }
                            // Points before the first touched one lie on the same wrapped stretch
                            // and use the same pair of references.
                            if (firstTouched > start)
                            {
                                current = zone1[lastTouched].Y;
                                original = zone1Original[lastTouched].Y;
                                float firstCurrent = zone1[firstTouched].Y;
                                float firstOriginal = zone1Original[firstTouched].Y;
                                for (int i = start; i < firstTouched; i++)
                                {
                                    float value = InterpolateCoordinate(zone1Original[i].Y, original, current, firstOriginal, firstCurrent);
                                    zone1[i].Y = PixelOps.RoundF26Dot6(value);
                                }
                            }
                        }
                    }
                }
            }
            itc++;
        }

        /// <summary>
        /// The X counterpart of IUP0: it reads touchedX and changes only X coordinates.
        /// </summary>
        unsafe void IUP1()
        {
            if (Zp2IsGlyph)
            {
                foreach (GlyphLoader.ContourRange contour in glyph.Contours)
                {
                    int start = contour.startPoint;
                    int last = contour.endPoint;
                    int end = last + 1;
                    int firstTouched = -1;
                    int lastTouched = -1;
                    float current, original;
                    for (int i = start; i < end; i++)
                    {
                        if (PixelOps.GetBit(touchedX, i))
                        {
                            lastTouched = i;
                            if (firstTouched < 0)
                            {
                                firstTouched = i;
                            }
                        }
                    }
                    if (firstTouched >= 0)
                    {
                        current = zone1[firstTouched].X;
                        original = zone1Original[firstTouched].X;
                        if (firstTouched == lastTouched)
                        {
                            float shift = current - original;
                            for (int i = start; i < end; i++)
                            {
                                if (i != firstTouched)
                                {
                                    zone1[i].X = PixelOps.RoundF26Dot6(zone1Original[i].X + shift);
                                }
                            }
                        }
                        else
                        {
                            for (int i = firstTouched + 1; i < lastTouched; i++)
                            {
                                if (PixelOps.GetBit(touchedX, i))
                                {
                                    current = zone1[i].X;
                                    original = zone1Original[i].X;
                                }
                                else
                                {
                                    int next = i + 1;
                                    while (!PixelOps.GetBit(touchedX, next))
                                    {
                                        next++;
                                    }
                                    float value = InterpolateCoordinate(zone1Original[i].X, original, current, zone1Original[next].X, zone1[next].X);
                                    zone1[i].X = PixelOps.RoundF26Dot6(value);
                                }
                            }
                            if (lastTouched < last)
                            {
                                current = zone1[lastTouched].X;
                                original = zone1Original[lastTouched].X;
                                float firstCurrent = zone1[firstTouched].X;
                                float firstOriginal = zone1Original[firstTouched].X;
                                for (int i = lastTouched + 1; i < end; i++)
                                {
                                    float value = InterpolateCoordinate(zone1Original[i].X, original, current, firstOriginal, firstCurrent);
                                    zone1[i].X = PixelOps.RoundF26Dot6(value);
                                }
                            }
                            if (firstTouched > start)
                            {
                                current = zone1[lastTouched].X;
                                original = zone1Original[lastTouched].X;
                                float firstCurrent = zone1[firstTouched].X;
                                float firstOriginal = zone1Original[firstTouched].X;
                                for (int i = start; i < firstTouched; i++)
                                {
                                    float value = InterpolateCoordinate(zone1Original[i].X, original, current, firstOriginal, firstCurrent);
                                    zone1[i].X = PixelOps.RoundF26Dot6(value);
                                }
                            }
                        }
                    }
                }
            }
            itc++;
        }

        /// <summary>
        /// DELTAP1–3 cover ppem ranges starting at deltaBase, deltaBase + 16 and deltaBase + 32.
        /// </summary>
        void DELTAP1()
        {
            DeltaPoint(0);
        }

        void DELTAP2()
        {
            DeltaPoint(16);
        }

        void DELTAP3()
        {
            DeltaPoint(32);
        }

        /// <summary>
        /// DELTAC1–3 apply the same ppem ranges to control values.
        /// </summary>
        void DELTAC1()
        {
            DeltaCvt(0);
        }

        void DELTAC2()
        {
            DeltaCvt(16);
        }

        void DELTAC3()
        {
            DeltaCvt(32);
        }

        void DUP()
        {
            var stackPointer = _stackPointer + 1;
            stack[stackPointer] = stack[_stackPointer];
            _stackPointer = stackPointer;
            itc++;
        }

        void POP()
        {
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// −1 is the empty-stack position.
        /// </summary>
        void CLEAR()
        {
            _stackPointer = -1;
            itc++;
        }

        void SWAP()
        {
            var stackPointer = _stackPointer;
            var s = stack;
            var temp = s[stackPointer];
            s[stackPointer] = s[stackPointer - 1];
            s[stackPointer - 1] = temp;
            itc++;
        }

        /// <summary>
        /// Pushes the number of elements before the push: with _stackPointer at 2 (three elements)
        /// it pushes 3.
        /// </summary>
        void DEPTH()
        {
            var stackPointer = _stackPointer + 1;
            stack[stackPointer] = stackPointer;
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Replaces k on top with a copy of the element k places below it: stack a, b, c, 2 becomes
        /// a, b, c, b, and k = 1 copies c.
        /// </summary>
        void CINDEX()
        {
            var stackPointer = _stackPointer;
            var stack = this.stack;
            stack[stackPointer] = stack[stackPointer - stack[stackPointer]];
            itc++;
        }

        /// <summary>
        /// Pops k and moves the k-th element from the top to the top, shifting the ones above it
        /// down: a, b, c, 2 becomes a, c, b. With k = 1 the element is already on top, so only k is
        /// removed.
        /// </summary>
        void MINDEX()
        {
            var stackPointer = _stackPointer;
            var stack = this.stack;
            var stackIndex = stackPointer - stack[stackPointer];
            --stackPointer;
            if (stackIndex < stackPointer)
            {
                int old = stack[stackIndex];
                for (var i = stackIndex; i < stackPointer; i++)
                {
                    stack[i] = stack[i + 1];
                }

                stack[stackPointer] = old;
            }

            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Moves the third element from the top to the top: a, b, c becomes b, c, a.
        /// </summary>
        void ROLL()
        {
            var stack = this.stack;
            var stackPointer = _stackPointer - 2;
            var first = stack[stackPointer];
            stack[stackPointer] = stack[stackPointer + 1];
            stack[stackPointer + 1] = stack[stackPointer + 2];
            stack[stackPointer + 2] = first;
            itc++;
        }

        /// <summary>
        /// Pops the condition. A nonzero value continues at the next opcode, and zero skips to just
        /// after the matching ELSE or EIF. ifDepth is raised first so that SkipToElseOrEndIf can
        /// match this IF.
        /// </summary>
        void IF()
        {
            ifDepth++;
            if (stack[_stackPointer] != 0)
            {
                itc++;
            }
            else
            {
                SkipToElseOrEndIf(true);
            }
            _stackPointer--;
        }

        /// <summary>
        /// Reaching ELSE in normal flow means the true branch has ended, so execution skips to just
        /// after the matching EIF, which closes the block. An ELSE with no open IF is stepped over.
        /// </summary>
        void ELSE()
        {
            if (ifDepth > 0)
            {
                SkipToElseOrEndIf(false);
                return;
            }
            itc++;
        }

        /// <summary>
        /// Closes one open IF; an EIF with no open IF leaves ifDepth at 0.
        /// </summary>
        void EIF()
        {
            if (ifDepth > 0)
            {
                ifDepth--;
            }
            itc++;
        }

        /// <summary>
        /// Pops a condition (top) and an offset. When the condition is nonzero, itc moves by the
        /// offset relative to the JROT opcode itself; otherwise it moves to the next opcode.
        /// </summary>
        void JROT()
        {
            var stack = this.stack;
            var stackPointer = _stackPointer - 2;
            _stackPointer = stackPointer;
            if (stack[stackPointer + 2] != 0)
            {
                itc += stack[stackPointer + 1];
                return;
            }
            itc++;
        }

        /// <summary>
        /// Jumps by the popped offset, counted from the JMPR opcode; a target outside the code
        /// array ends Run.
        /// </summary>
        void JMPR()
        {
            itc += stack[_stackPointer];
            _stackPointer--;
        }

        /// <summary>
        /// Jumps when the condition is zero, with the same operand order as JROT.
        /// </summary>
        void JROF()
        {
            var stack = this.stack;
            var stackPointer = _stackPointer - 2;
            _stackPointer = stackPointer;
            if (stack[stackPointer + 2] == 0)
            {
                itc += stack[stackPointer + 1];
                return;
            }
            itc++;
        }

        /// <summary>
        /// Each comparison pops e2 (top) and e1 and pushes 1 when e1 compared with e2 holds, else
        /// 0; here 3 then 5 gives 3 &lt; 5 → 1.
        /// </summary>
        void LT()
        {
            var stackPointer = _stackPointer - 1;
            var stack = this.stack;
            stack[stackPointer] = stack[stackPointer] < stack[stackPointer + 1] ? 1 : 0;
            _stackPointer = stackPointer;
            itc++;
        }

        void LTEQ()
        {
            var stackPointer = _stackPointer - 1;
            var stack = this.stack;
            stack[stackPointer] = stack[stackPointer] <= stack[stackPointer + 1] ? 1 : 0;
            _stackPointer = stackPointer;
            itc++;
        }

        void GT()
        {
            var stackPointer = _stackPointer - 1;
            var stack = this.stack;
            stack[stackPointer] = stack[stackPointer] > stack[stackPointer + 1] ? 1 : 0;
            _stackPointer = stackPointer;
            itc++;
        }

        void GTEQ()
        {
            var stackPointer = _stackPointer - 1;
            var stack = this.stack;
            stack[stackPointer] = stack[stackPointer] >= stack[stackPointer + 1] ? 1 : 0;
            _stackPointer = stackPointer;
            itc++;
        }

        void EQ()
        {
            var stackPointer = _stackPointer - 1;
            var stack = this.stack;
            stack[stackPointer] = stack[stackPointer] == stack[stackPointer + 1] ? 1 : 0;
            _stackPointer = stackPointer;
            itc++;
        }

        void NEQ()
        {
            var stackPointer = _stackPointer - 1;
            var stack = this.stack;
            stack[stackPointer] = stack[stackPointer] != stack[stackPointer + 1] ? 1 : 0;
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// Converts the 26.6 value to pixels, rounds it with the current round state, and pushes 1
        /// when the result is odd. The ±0.00005 nudge counters float error before the cast
        /// truncates, so 2.99999 counts as 3. Example under round to grid: 2.7 → 3 → 1, and 1.5 → 2
        /// → 0.
        /// </summary>
        void ODD()
        {
            float roundPad = roundLogic(PixelOps.FromF26Dot6(stack[_stackPointer]));
            var total = (int)(roundPad >= 0f ? roundPad + 5e-05f : roundPad - 5e-05f);
            stack[_stackPointer] = (total & 1) != 0 ? 1 : 0;
            itc++;
        }

        /// <summary>Tests if a number is even. The even function rounds the value
        /// using the current rounding state (but does not alter the current
        /// round state). It then determines if this number is even.</summary>
        void EVEN()
        {
            float roundPad = roundLogic(PixelOps.FromF26Dot6(stack[_stackPointer]));
            var total = (int)(roundPad >= 0f ? roundPad + 5e-05f : roundPad - 5e-05f);
            // Example under round to half grid: 2.0 rounds to 2.5, the cast gives 2, and 1 is
            // pushed.
            stack[_stackPointer] = (total & 1) == 0 ? 1 : 0;
            itc++;
        }

        /// <summary>
        /// Any nonzero value counts as true, and the result is always 0 or 1.
        /// </summary>
        void AND()
        {
            var stackPointer = _stackPointer - 1;
            var stack = this.stack;
            stack[stackPointer] = (stack[stackPointer] == 0 || stack[stackPointer + 1] == 0) ? 0 : 1;
            _stackPointer = stackPointer;
            itc++;
        }

        void OR()
        {
            var stackPointer = _stackPointer - 1;
            var stack = this.stack;
            stack[stackPointer] = (stack[stackPointer] == 0 && stack[stackPointer + 1] == 0) ? 0 : 1;
            _stackPointer = stackPointer;
            itc++;
        }

        void NOT()
        {
            stack[_stackPointer] = stack[_stackPointer] == 0 ? 1 : 0;
            itc++;
        }

        /// <summary>
        /// Pops e2 (top) and e1 and pushes e1 + e2; SUB pushes e1 − e2.
        /// </summary>
        void ADD()
        {
            var p = _stackPointer - 1;
            stack[p] += stack[p + 1];
            _stackPointer = p;
            itc++;
        }

        void SUB()
        {
            var stackPointer = _stackPointer - 1;
            stack[stackPointer] -= stack[stackPointer + 1];
            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// 26.6 division: e1 is widened and shifted left six bits before dividing by e2, so the
        /// quotient keeps six fraction bits. Example: 128 (2.0) / 64 (1.0) → 8192 / 64 = 128. A
        /// zero divisor yields 0.
        /// </summary>
        void DIV()
        {
            var stackPointer = _stackPointer - 1;
            var s = stack;
            var divisor = s[stackPointer + 1];
            if (divisor != 0)
            {
                s[stackPointer] = (int)(((long)s[stackPointer] << 6) / divisor);
            }
            else
            {
                s[stackPointer] = 0;
            }

            _stackPointer = stackPointer;
            itc++;
        }

        /// <summary>
        /// 26.6 multiplication in 64 bits, with the product shifted right six bits: 128 (2.0) × 192
        /// (3.0) = 24576 → 384 (6.0).
        /// </summary>
        void MUL()
        {
            var stackPointer = _stackPointer - 1;
            var s = stack;
            long a = s[stackPointer];
            a *= s[stackPointer + 1];
            s[stackPointer] = (int)(a >> 6);
            _stackPointer = stackPointer;
            itc++;
        }

        void ABS()
        {
            stack[_stackPointer] = Math.Abs(stack[_stackPointer]);
            itc++;
        }

        void NEG()
        {
            stack[_stackPointer] = -stack[_stackPointer];
            itc++;
        }

        /// <summary>
        /// Clearing the low six bits floors a 26.6 value toward minus infinity: 100 → 64, and −1 →
        /// −64.
        /// </summary>
        void FLOOR()
        {
            stack[_stackPointer] = stack[_stackPointer] & -64;
            itc++;
        }

        /// <summary>
        /// Adds 63 and clears the low six bits: 65 → 128, and 64 stays 64. Values from 2147483584
        /// up are not incremented, because adding 63 would overflow, so they are only floored.
        /// </summary>
        void CEILING()
        {
            var n = stack[_stackPointer];
            if (n < 2147483584)
            {
                n += 63;
            }

            stack[_stackPointer] = n & -64;
            itc++;
        }

        void MAX()
        {
            var stackPointer = _stackPointer - 1;
            var S = stack;
            var n = S[stackPointer];
            var n2 = S[stackPointer + 1];
            S[stackPointer] = n >= n2 ? n : n2;
            _stackPointer = stackPointer;
            itc++;
        }

        void MIN()
        {
            var stackPointer = _stackPointer - 1;
            var S = stack;
            var n = S[stackPointer];
            var n2 = S[stackPointer + 1];
            S[stackPointer] = n < n2 ? n : n2;
            _stackPointer = stackPointer;
            itc++;
        }

        void ROUND0()
        {
            Round(0);
        }

        void ROUND1()
        {
            Round(1);
        }

        void ROUND2()
        {
            Round(2);
        }

        /// <summary>
        /// Converts from 26.6, applies the current roundLogic and converts back; under round to
        /// grid, 1.4 becomes 1.
        /// </summary>
        void Round(int distanceType)
        {
            float value = PixelOps.FromF26Dot6(stack[_stackPointer]);
            stack[_stackPointer] = PixelOps.ToF26Dot6(roundLogic(value));
            itc++;
        }

        void NROUND0()
        {
            NoRound(0);
        }

        void NROUND1()
        {
            NoRound(1);
        }

        void NROUND2()
        {
            NoRound(2);
        }

        /// <summary>
        /// NROUND leaves the value on the stack unchanged.
        /// </summary>
        void NoRound(int distanceType)
        {
            itc++;
        }

        /// <summary>
        /// Pops a function number and records the current code array, with the offset after FDEF,
        /// as the function's body. It then skips to after the matching ENDF, so the body is not
        /// executed now. A number outside functionDefs throws from the array.
        /// </summary>
        void FDEF()
        {
            int functionIndex = stack[_stackPointer];
            functionDefs[functionIndex] = new Subroutine(codes, itc + 1);
            _stackPointer--;
            SkipToEndFunction();
        }

        /// <summary>
        /// −1 read as unsigned exceeds every code length, so the Run loop executing this body stops
        /// and its caller resumes.
        /// </summary>
        void ENDF()
        {
            itc = -1;
        }

        /// <summary>
        /// Runs the function body in a nested Run over the body's own code array, then restores the
        /// caller's array and continues after CALL. A function keeps the array of the program that
        /// defined it, which is why codes is swapped.
        /// </summary>
        void CALL()
        {
            Subroutine function = functionDefs[stack[_stackPointer]];
            _stackPointer--;
            byte[] storeCodes = codes;
            codes = function.Code;
            int returnAddress = itc;
            Run(function.StartOffset);
            codes = storeCodes;
            itc = returnAddress + 1;
        }

        /// <summary>
        /// Pops a function number (top) and a count, then runs the body count times; a count of 0
        /// or less runs nothing.
        /// </summary>
        void LOOPCALL()
        {
            int[] s = stack;
            int stackPointer = _stackPointer - 2;
            _stackPointer = stackPointer;
            int returnAddress = itc;
            byte[] storeCodes = codes;
            Subroutine function = functionDefs[s[stackPointer + 2]];
            codes = function.Code;
            int start = function.StartOffset;
            for (int count = s[stackPointer + 1], i = 0; i < count; i++)
            {
                Run(start);
            }
            codes = storeCodes;
            itc = returnAddress + 1;
        }

        /// <summary>
        /// Pops an opcode and records the body that follows as its definition, but only for opcodes
        /// with no built-in handler; a definition for a built-in opcode is not recorded. Either
        /// way, itc moves past the matching ENDF.
        /// </summary>
        void IDEF()
        {
            int op = stack[_stackPointer];
            _stackPointer--;
            if (opcodeHandlers[op] == null)
            {
                if (instructionDefs == null)
                {
                    instructionDefs = new Dictionary<int, Subroutine>();
                }
                instructionDefs[op] = new Subroutine(codes, itc + 1);
            }
            SkipToEndFunction();
        }

        void DEBUG()
        {
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// Replaces the selector on top with a result built from its bits. Bit 0 gives 35, bit 1
        /// ORs in 256 when FlagRotated is set, and bit 2 ORs in 512 when FlagStretched is set.
        /// </summary>
        void GETINFO()
        {
            int selector = stack[_stackPointer];
            int result = (selector & 1) != 0 ? 35 : 0;
            if ((selector & 2) != 0 && (flags & FlagRotated) != 0u)
            {
                result |= 256;
            }
            if ((selector & 4) != 0 && (flags & FlagStretched) != 0u)
            {
                result |= 512;
            }
            stack[_stackPointer] = result;
            itc++;
        }

        void AA()
        {
            _stackPointer--;
            itc++;
        }

        /// <summary>
        /// Base period for S45ROUND.
        /// </summary>
        static readonly float SQRT2 = (float)Math.Sqrt(2d);

        /// <summary>
        /// Maps the low nibble of a DELTA argument to a step count: 0–7 give −8 to −1 and 8–15 give
        /// 1 to 8, so no value gives a zero step.
        /// </summary>
        static readonly float[] PPEMFix72MultiplierFix8 = new float[] {
          -8f, -7f, -6f, -5f, -4f, -3f, -2f, -1f, 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f
        };

        /// <summary>
        /// A function or instruction body: the code array it lives in and the offset of its first
        /// opcode after FDEF or IDEF.
        /// </summary>
        class Subroutine
        {
            internal byte[] Code;
            internal int StartOffset;

            internal Subroutine(byte[] code, int startOffset)
            {
                Code = code;
                StartOffset = startOffset;
            }
        }
    }
}
