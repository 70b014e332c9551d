/*
 * Maps OpenType tags, held as 32-bit unsigned integers, to and from the ScriptTag, LangSysTag,
 * FeatureTag, BaselineTag, SbixTag and TableTag enums, and parses the big-endian script,
 * language-system, feature, lookup-header, coverage and class-definition structures found in font
 * layout data. The static constructor fills one array per enum, indexed by the enum's numeric
 * value. For scripts, language systems and features it also builds a reverse dictionary. The
 * Get…Tag methods index those arrays; the reverse methods use the dictionaries, a linear scan or a
 * binary search. ReadScripts and ReadFeatures walk lists of 6-byte records and pass each record's
 * table pointer to ScriptRecord or FeatureRecord, which in turn build LangSysRecord and
 * FeatureParams objects, while CoverageTable and ClassDefTable expand their compact formats into
 * flat arrays at construction time.
 */
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
    // OpenType tables
    // https://learn.microsoft.com/en-us/typography/opentype/spec/
    internal static partial class OpenTypeTags
    {
        // OpenType Scripts
        // https://learn.microsoft.com/en-us/typography/opentype/spec/scripttags
        private static readonly uint[] scriptTags;
        /// <summary>
        /// Reverse map from a tag value to its ScriptTag member. It is built in the static
        /// constructor from every scriptTags entry after slot 0 and read only by GetScript.
        /// </summary>
        private static readonly Dictionary<uint, ScriptTag> scriptsByTag;

        /// <summary>
        /// Returns the array slot at the enum's numeric value, so no hashing is involved. Slot 0 is
        /// never assigned and reads as zero. An enum value at or past the array length throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal static uint GetScriptTag(ScriptTag script)
        {
            return scriptTags[(int)script];
        }

        /// <summary>
        /// Reverse of GetScriptTag. A tag missing from the table yields ScriptTag.Unknown instead
        /// of an exception, so ReadScripts can still build a record for a script this table does
        /// not list.
        /// </summary>
        internal static ScriptTag GetScript(uint tag)
        {
            // Starts from Unknown so that a failed TryGetValue leaves the fallback in place.
            var v = ScriptTag.Unknown;
            if (scriptsByTag.TryGetValue(tag, out var scr))
            {
                v = scr;
            }
            return v;
        }

        /// <summary>
        /// Runs once, before first use of any member of the class, and fills every lookup array and
        /// dictionary. Each array is sized from its enum's name count, so array index equals enum
        /// value only while the enum members are numbered 0, 1, 2 and so on without gaps. A
        /// repeated value in the script, language-system or feature array would make Dictionary.Add
        /// throw here, and that surfaces as a TypeInitializationException on any later use of the
        /// class.
        /// </summary>
        static OpenTypeTags()
        {
            // One slot per ScriptTag member. Slot 0 is never written below and keeps the zero that
            // new uint[] supplies.
            scriptTags = new uint[Enum.GetNames(typeof(ScriptTag)).Length];
            // Each value is a four-byte OpenType tag read as a single big-endian uint, the same
            // form ReadScripts gets from BigEndian.ReadUInt32. That lets font data compare
            // directly against these values.
            scriptTags[1] = 1145457748;
            scriptTags[2] = 1633971309;
            scriptTags[3] = 1634166882;
            scriptTags[4] = 1634234221;
            scriptTags[5] = 1634885986;
            scriptTags[6] = 1634889065;
            scriptTags[7] = 1634889070;
            scriptTags[8] = 1635152756;
            scriptTags[9] = 1650551913;
            scriptTags[10] = 1650552181;
            scriptTags[11] = 1650553715;
            scriptTags[12] = 1650553963;
            scriptTags[13] = 1650814567;
            scriptTags[14] = 1651010419;
            scriptTags[15] = 1651402546;
            scriptTags[16] = 1651470447;
            scriptTags[17] = 1651663208;
            scriptTags[18] = 1651663209;
            scriptTags[19] = 1651861353;
            scriptTags[20] = 1651861604;
            scriptTags[21] = 1652128365;
            scriptTags[22] = 1667328877;
            scriptTags[23] = 1667329651;
            scriptTags[24] = 1667330665;
            scriptTags[25] = 1667785069;
            scriptTags[26] = 1667786098;
            scriptTags[27] = 1667789427;
            scriptTags[28] = 1668247668;
            scriptTags[29] = 1668312430;
            scriptTags[30] = 1668313716;
            scriptTags[31] = 1668903532;
            scriptTags[32] = 1684370994;
            scriptTags[33] = 1684371041;
            scriptTags[34] = 1684627819;
            scriptTags[35] = 1685022578;
            scriptTags[36] = 1685287540;
            scriptTags[37] = 1685418092;
            scriptTags[38] = 1701280112;
            scriptTags[39] = 1701601889;
            scriptTags[40] = 1701607789;
            scriptTags[41] = 1702127721;
            scriptTags[42] = 1734700914;
            scriptTags[43] = 1735029298;
            scriptTags[44] = 1735156071;
            scriptTags[45] = 1735356007;
            scriptTags[46] = 1735356013;
            scriptTags[47] = 1735357544;
            scriptTags[48] = 1735549294;
            scriptTags[49] = 1735550315;
            scriptTags[50] = 1735748210;
            scriptTags[51] = 1735750194;
            scriptTags[52] = 1735750261;
            scriptTags[53] = 1751215719;
            scriptTags[54] = 1751215721;
            scriptTags[55] = 1751215727;
            scriptTags[56] = 1751217266;
            scriptTags[57] = 1751474802;
            scriptTags[58] = 1751938423;
            scriptTags[59] = 1752002151;
            scriptTags[60] = 1752002160;
            scriptTags[61] = 1752526439;
            scriptTags[62] = 1769234796;
            scriptTags[63] = 1784769903;
            scriptTags[64] = 1784772193;
            scriptTags[65] = 1801546857;
            scriptTags[66] = 1801547361;
            scriptTags[67] = 1802002802;
            scriptTags[68] = 1802005874;
            scriptTags[69] = 1802006378;
            scriptTags[70] = 1802073203;
            scriptTags[71] = 1802396722;
            scriptTags[72] = 1802396769;
            scriptTags[73] = 1802791017;
            scriptTags[74] = 1818324577;
            scriptTags[75] = 1818324768;
            scriptTags[76] = 1818326126;
            scriptTags[77] = 1818587235;
            scriptTags[78] = 1818848610;
            scriptTags[79] = 1818848865;
            scriptTags[80] = 1818848866;
            scriptTags[81] = 1818850165;
            scriptTags[82] = 1819894633;
            scriptTags[83] = 1819894889;
            scriptTags[84] = 1835100266;
            scriptTags[85] = 1835101025;
            scriptTags[86] = 1835101796;
            scriptTags[87] = 1835101801;
            scriptTags[88] = 1835102819;
            scriptTags[89] = 1835103336;
            scriptTags[90] = 1835361382;
            scriptTags[91] = 1835363940;
            scriptTags[92] = 1835364963;
            scriptTags[93] = 1835364975;
            scriptTags[94] = 1835822386;
            scriptTags[95] = 1835825517;
            scriptTags[96] = 1836016745;
            scriptTags[97] = 1836019303;
            scriptTags[98] = 1836216175;
            scriptTags[99] = 1836344681;
            scriptTags[100] = 1836412020;
            scriptTags[101] = 1836413795;
            scriptTags[102] = 1836674354;
            scriptTags[103] = 1836674418;
            scriptTags[104] = 1851879012;
            scriptTags[105] = 1851880034;
            scriptTags[106] = 1851941236;
            scriptTags[107] = 1852143457;
            scriptTags[108] = 1852534560;
            scriptTags[109] = 1853057141;
            scriptTags[110] = 1869046125;
            scriptTags[111] = 1869374315;
            scriptTags[112] = 1869769576;
            scriptTags[113] = 1869773106;
            scriptTags[114] = 1869773153;
            scriptTags[115] = 1869834085;
            scriptTags[116] = 1869835617;
            scriptTags[117] = 1869965170;
            scriptTags[118] = 1885432941;
            scriptTags[119] = 1885435235;
            scriptTags[120] = 1885696621;
            scriptTags[121] = 1885888871;
            scriptTags[122] = 1885891689;
            scriptTags[123] = 1885891696;
            scriptTags[124] = 1885892216;
            scriptTags[125] = 1886155364;
            scriptTags[126] = 1886549097;
            scriptTags[127] = 1919577703;
            scriptTags[128] = 1919903847;
            scriptTags[129] = 1920298610;
            scriptTags[130] = 1935764850;
            scriptTags[131] = 1935766114;
            scriptTags[132] = 1935766898;
            scriptTags[133] = 1936158327;
            scriptTags[134] = 1936220535;
            scriptTags[135] = 1936224868;
            scriptTags[136] = 1936286820;
            scriptTags[137] = 1936289380;
            scriptTags[138] = 1936289384;
            scriptTags[139] = 1936680804;
            scriptTags[140] = 1936680815;
            scriptTags[141] = 1936683617;
            scriptTags[142] = 1936685423;
            scriptTags[143] = 1937075812;
            scriptTags[144] = 1937337455;
            scriptTags[145] = 1937338979;
            scriptTags[146] = 1952540514;
            scriptTags[147] = 1952541554;
            scriptTags[148] = 1952541797;
            scriptTags[149] = 1952541813;
            scriptTags[150] = 1952542060;
            scriptTags[151] = 1952542311;
            scriptTags[152] = 1952544372;
            scriptTags[153] = 1952803890;
            scriptTags[154] = 1952803957;
            scriptTags[155] = 1952869991;
            scriptTags[156] = 1952935015;
            scriptTags[157] = 1952997729;
            scriptTags[158] = 1952997737;
            scriptTags[159] = 1953063540;
            scriptTags[160] = 1953067624;
            scriptTags[161] = 1953328178;
            scriptTags[162] = 1953395553;
            scriptTags[163] = 1953461359;
            scriptTags[164] = 1969709426;
            scriptTags[165] = 1986095392;
            scriptTags[166] = 1986622568;
            scriptTags[167] = 2002874977;
            scriptTags[168] = 2003003503;
            scriptTags[169] = 2020631919;
            scriptTags[170] = 2020832632;
            scriptTags[171] = 2036693609;
            scriptTags[172] = 2036932640;
            scriptTags[173] = 2053205602;

            // Same count that sized scriptTags, so the loop below covers every assigned slot.
            int scriptCount = Enum.GetNames(typeof(ScriptTag)).Length;
            // Capacity is one less than the member count because slot 0 is not added.
            scriptsByTag = new Dictionary<uint, ScriptTag>(scriptCount - 1);
            // Starting at 1 keeps the unassigned zero slot out of the dictionary.
            for (int i = 1; i < scriptCount; ++i)
            {
                // Key is the tag and value is the enum member at that index. Add, unlike the
                // indexer, throws on a repeated tag instead of silently keeping the later member.
                scriptsByTag.Add(scriptTags[i], (ScriptTag)(short)i);
            }

            // Language systems follow the same pattern as scripts: an array sized by LangSysTag's
            // member count, with slot 0 left at zero.
            int num = Enum.GetNames(typeof(LangSysTag)).Length;
            langSysTags = new uint[num];
            // These values are not in one ascending order across the whole table. The order does
            // not matter, because reverse lookup goes through langSysByTag rather than a search.
            langSysTags[1] = 1094861088;
            langSysTags[2] = 1094863648;
            langSysTags[3] = 1094928416;
            langSysTags[4] = 1094930976;
            langSysTags[5] = 1094998304;
            langSysTags[6] = 1095125792;
            langSysTags[7] = 1095127584;
            langSysTags[8] = 1095194400;
            langSysTags[9] = 1095323424;
            langSysTags[10] = 1095450912;
            langSysTags[11] = 1095521056;
            langSysTags[12] = 1095521312;
            langSysTags[13] = 1095583776;
            langSysTags[14] = 1095649056;
            langSysTags[15] = 1095782472;
            langSysTags[16] = 1095909664;
            langSysTags[17] = 1095911200;
            langSysTags[18] = 1095911712;
            langSysTags[19] = 1095912224;
            langSysTags[20] = 1095978272;
            langSysTags[21] = 1095980064;
            langSysTags[22] = 1096042528;
            langSysTags[23] = 1096176160;
            langSysTags[24] = 1096237344;
            langSysTags[25] = 1096371488;
            langSysTags[26] = 1096434208;
            langSysTags[27] = 1096434976;
            langSysTags[28] = 1111573536;
            langSysTags[29] = 1111573552;
            langSysTags[30] = 1111574304;
            langSysTags[31] = 1111575584;
            langSysTags[32] = 1111576096;
            langSysTags[33] = 1111577120;
            langSysTags[34] = 1111577888;
            langSysTags[35] = 1111638816;
            langSysTags[36] = 1111642656;
            langSysTags[37] = 1111705632;
            langSysTags[38] = 1111708192;
            langSysTags[39] = 1111775520;
            langSysTags[40] = 1111837728;
            langSysTags[41] = 1111837984;
            langSysTags[42] = 1111838240;
            langSysTags[43] = 1111966496;
            langSysTags[44] = 1111970080;
            langSysTags[45] = 1111970336;
            langSysTags[46] = 1112033568;
            langSysTags[47] = 1112035104;
            langSysTags[48] = 1112099616;
            langSysTags[49] = 1112099872;
            langSysTags[50] = 1112101664;
            langSysTags[51] = 1112164896;
            langSysTags[52] = 1112229408;
            langSysTags[53] = 1112295712;
            langSysTags[54] = 1112296224;
            langSysTags[55] = 1112296992;
            langSysTags[56] = 1112298528;
            langSysTags[57] = 1112359456;
            langSysTags[58] = 1112362016;
            langSysTags[59] = 1112494880;
            langSysTags[60] = 1112561952;
            langSysTags[61] = 1112687904;
            langSysTags[62] = 1112688672;
            langSysTags[63] = 1112688928;
            langSysTags[64] = 1112689952;
            langSysTags[65] = 1112692768;
            langSysTags[66] = 1112754208;
            langSysTags[67] = 1112754976;
            langSysTags[68] = 1112820000;
            langSysTags[69] = 1112822560;
            langSysTags[70] = 1112885024;
            langSysTags[71] = 1113151008;
            langSysTags[72] = 1128352544;
            langSysTags[73] = 1128354848;
            langSysTags[74] = 1128418080;
            langSysTags[75] = 1128612384;
            langSysTags[76] = 1128809760;
            langSysTags[77] = 1128810272;
            langSysTags[78] = 1128810528;
            langSysTags[79] = 1128810784;
            langSysTags[80] = 1128811296;
            langSysTags[81] = 1128811312;
            langSysTags[82] = 1128812320;
            langSysTags[83] = 1128812576;
            langSysTags[84] = 1128813088;
            langSysTags[85] = 1128808736;
            langSysTags[86] = 1128813856;
            langSysTags[87] = 1128814880;
            langSysTags[88] = 1128744736;
            langSysTags[89] = 1128939808;
            langSysTags[90] = 1128942880;
            langSysTags[91] = 1129140768;
            langSysTags[92] = 1129271328;
            langSysTags[93] = 1129271840;
            langSysTags[94] = 1129272096;
            langSysTags[95] = 1129336864;
            langSysTags[96] = 1129465120;
            langSysTags[97] = 1129468448;
            langSysTags[98] = 1129468960;
            langSysTags[99] = 1129529888;
            langSysTags[100] = 1129532448;
            langSysTags[101] = 1129535776;
            langSysTags[102] = 1129596704;
            langSysTags[103] = 1129663264;
            langSysTags[104] = 1145130528;
            langSysTags[105] = 1145131552;
            langSysTags[106] = 1145133088;
            langSysTags[107] = 1145262624;
            langSysTags[108] = 1145394464;
            langSysTags[109] = 1145524000;
            langSysTags[110] = 1145524768;
            langSysTags[111] = 1145587488;
            langSysTags[112] = 1145591328;
            langSysTags[113] = 1145655584;
            langSysTags[114] = 1145656864;
            langSysTags[115] = 1145721376;
            langSysTags[116] = 1145721392;
            langSysTags[117] = 1145980704;
            langSysTags[118] = 1145981472;
            langSysTags[119] = 1145981728;
            langSysTags[120] = 1146243360;
            langSysTags[121] = 1146440224;
            langSysTags[122] = 1146441248;
            langSysTags[123] = 1146768928;
            langSysTags[124] = 1161972000;
            langSysTags[125] = 1162039840;
            langSysTags[126] = 1162104608;
            langSysTags[127] = 1162234144;
            langSysTags[128] = 1162628128;
            langSysTags[129] = 1162693408;
            langSysTags[130] = 1162757920;
            langSysTags[131] = 1163024928;
            langSysTags[132] = 1163087904;
            langSysTags[133] = 1163089184;
            langSysTags[134] = 1163151648;
            langSysTags[135] = 1163219232;
            langSysTags[136] = 1163283232;
            langSysTags[137] = 1163284000;
            langSysTags[138] = 1163347232;
            langSysTags[139] = 1178684960;
            langSysTags[140] = 1178684976;
            langSysTags[141] = 1178685984;
            langSysTags[142] = 1178686496;
            langSysTags[143] = 1179209248;
            langSysTags[144] = 1179273504;
            langSysTags[145] = 1179403552;
            langSysTags[146] = 1179471904;
            langSysTags[147] = 1179534624;
            langSysTags[148] = 1179602464;
            langSysTags[149] = 1179603744;
            langSysTags[150] = 1179795744;
            langSysTags[151] = 1179796256;
            langSysTags[152] = 1179797792;
            langSysTags[153] = 1179798560;
            langSysTags[154] = 1179799584;
            langSysTags[155] = 1179926816;
            langSysTags[156] = 1179995168;
            langSysTags[157] = 1179997728;
            langSysTags[158] = 1195459616;
            langSysTags[159] = 1195459872;
            langSysTags[160] = 1195460384;
            langSysTags[161] = 1195461664;
            langSysTags[162] = 1195463200;
            langSysTags[163] = 1195464480;
            langSysTags[164] = 1195727392;
            langSysTags[165] = 1195984928;
            langSysTags[166] = 1195985952;
            langSysTags[167] = 1195985968;
            langSysTags[168] = 1196118048;
            langSysTags[169] = 1196182304;
            langSysTags[170] = 1196251680;
            langSysTags[171] = 1196314144;
            langSysTags[172] = 1196377888;
            langSysTags[173] = 1196379680;
            langSysTags[174] = 1196576288;
            langSysTags[175] = 1196576544;
            langSysTags[176] = 1196769568;
            langSysTags[177] = 1196770080;
            langSysTags[178] = 1196770848;
            langSysTags[179] = 1196771872;
            langSysTags[180] = 1196775968;
            langSysTags[181] = 1212238112;
            langSysTags[182] = 1212238880;
            langSysTags[183] = 1212240416;
            langSysTags[184] = 1212241184;
            langSysTags[185] = 1212241696;
            langSysTags[186] = 1212242208;
            langSysTags[187] = 1212242464;
            langSysTags[188] = 1212304928;
            langSysTags[189] = 1212502560;
            langSysTags[190] = 1212763168;
            langSysTags[191] = 1212763680;
            langSysTags[192] = 1213022496;
            langSysTags[193] = 1213025824;
            langSysTags[194] = 1213026080;
            langSysTags[195] = 1213088800;
            langSysTags[196] = 1213145120;
            langSysTags[197] = 1213352224;
            langSysTags[198] = 1213355552;
            langSysTags[199] = 1213550112;
            langSysTags[200] = 1213809952;
            langSysTags[201] = 1213809968;
            langSysTags[202] = 1229078816;
            langSysTags[203] = 1229079072;
            langSysTags[204] = 1229082400;
            langSysTags[205] = 1229606688;
            langSysTags[206] = 1229213472;
            langSysTags[207] = 1229735200;
            langSysTags[208] = 1229737760;
            langSysTags[209] = 1229865248;
            langSysTags[210] = 1229866016;
            langSysTags[211] = 1229866784;
            langSysTags[212] = 1229870368;
            langSysTags[213] = 1229998880;
            langSysTags[214] = 1230000200;
            langSysTags[215] = 1230129440;
            langSysTags[216] = 1230132256;
            langSysTags[217] = 1230195744;
            langSysTags[218] = 1230196000;
            langSysTags[219] = 1230258464;
            langSysTags[220] = 1230459424;
            langSysTags[221] = 1245793568;
            langSysTags[222] = 1245793824;
            langSysTags[223] = 1245795872;
            langSysTags[224] = 1245859616;
            langSysTags[225] = 1245926432;
            langSysTags[226] = 1246316832;
            langSysTags[227] = 1247101984;
            langSysTags[228] = 1247104032;
            langSysTags[229] = 1262567968;
            langSysTags[230] = 1262567984;
            langSysTags[231] = 1262568224;
            langSysTags[232] = 1262570528;
            langSysTags[233] = 1262571040;
            langSysTags[234] = 1262572064;
            langSysTags[235] = 1262572576;
            langSysTags[236] = 1262574112;
            langSysTags[237] = 1262765344;
            langSysTags[238] = 1262829856;
            langSysTags[239] = 1262830112;
            langSysTags[240] = 1262832416;
            langSysTags[241] = 1262961952;
            langSysTags[242] = 1263026464;
            langSysTags[243] = 1263029024;
            langSysTags[244] = 1263029536;
            langSysTags[245] = 1263031072;
            langSysTags[246] = 1263031328;
            langSysTags[247] = 1263031840;
            langSysTags[248] = 1263032096;
            langSysTags[249] = 1263094560;
            langSysTags[250] = 1263096352;
            langSysTags[251] = 1263096608;
            langSysTags[252] = 1263097120;
            langSysTags[253] = 1263158304;
            langSysTags[254] = 1263161376;
            langSysTags[255] = 1263226400;
            langSysTags[256] = 1263291680;
            langSysTags[257] = 1263354400;
            langSysTags[258] = 1263357472;
            langSysTags[259] = 1263357728;
            langSysTags[260] = 1263358752;
            langSysTags[261] = 1263360544;
            langSysTags[262] = 1263424032;
            langSysTags[263] = 1263485984;
            langSysTags[264] = 1263487008;
            langSysTags[265] = 1263487776;
            langSysTags[266] = 1263488544;
            langSysTags[267] = 1263488288;
            langSysTags[268] = 1263488560;
            langSysTags[269] = 1263489056;
            langSysTags[270] = 1263489568;
            langSysTags[271] = 1263489824;
            langSysTags[272] = 1263491616;
            langSysTags[273] = 1263553568;
            langSysTags[274] = 1263683872;
            langSysTags[275] = 1263684384;
            langSysTags[276] = 1263684640;
            langSysTags[277] = 1263684896;
            langSysTags[278] = 1263685152;
            langSysTags[279] = 1263686688;
            langSysTags[280] = 1263749152;
            langSysTags[281] = 1263749168;
            langSysTags[282] = 1263749408;
            langSysTags[283] = 1263750432;
            langSysTags[284] = 1263752992;
            langSysTags[285] = 1263878432;
            langSysTags[286] = 1263880480;
            langSysTags[287] = 1263881248;
            langSysTags[288] = 1263881504;
            langSysTags[289] = 1263882784;
            langSysTags[290] = 1263883552;
            langSysTags[291] = 1263884576;
            langSysTags[292] = 1264143136;
            langSysTags[293] = 1264145696;
            langSysTags[294] = 1279345696;
            langSysTags[295] = 1279346720;
            langSysTags[296] = 1279347488;
            langSysTags[297] = 1279348000;
            langSysTags[298] = 1279348512;
            langSysTags[299] = 1279349792;
            langSysTags[300] = 1279351328;
            langSysTags[301] = 1279480352;
            langSysTags[302] = 1279544096;
            langSysTags[303] = 1279613472;
            langSysTags[304] = 1279871520;
            langSysTags[305] = 1279872288;
            langSysTags[306] = 1279872544;
            langSysTags[307] = 1279873824;
            langSysTags[308] = 1279938592;
            langSysTags[309] = 1280002336;
            langSysTags[310] = 1280131360;
            langSysTags[311] = 1280131616;
            langSysTags[312] = 1280134944;
            langSysTags[313] = 1280136992;
            langSysTags[314] = 1280265504;
            langSysTags[315] = 1280459552;
            langSysTags[316] = 1280524832;
            langSysTags[317] = 1280527648;
            langSysTags[318] = 1280591904;
            langSysTags[319] = 1280596512;
            langSysTags[320] = 1280655648;
            langSysTags[321] = 1280655904;
            langSysTags[322] = 1280657184;
            langSysTags[323] = 1280657440;
            langSysTags[324] = 1280659232;
            langSysTags[325] = 1280723232;
            langSysTags[326] = 1296122912;
            langSysTags[327] = 1296123680;
            langSysTags[328] = 1296123936;
            langSysTags[329] = 1296124448;
            langSysTags[330] = 1296124704;
            langSysTags[331] = 1296124960;
            langSysTags[332] = 1296125216;
            langSysTags[333] = 1296125472;
            langSysTags[334] = 1296125984;
            langSysTags[335] = 1296126496;
            langSysTags[336] = 1296127776;
            langSysTags[337] = 1296191008;
            langSysTags[338] = 1296191264;
            langSysTags[339] = 1296255008;
            langSysTags[340] = 1296257568;
            langSysTags[341] = 1296319776;
            langSysTags[342] = 1296323104;
            langSysTags[343] = 1296387616;
            langSysTags[344] = 1296388640;
            langSysTags[345] = 1296450848;
            langSysTags[346] = 1296649760;
            langSysTags[347] = 1296652832;
            langSysTags[348] = 1296778272;
            langSysTags[349] = 1296781856;
            langSysTags[350] = 1296783136;
            langSysTags[351] = 1296844064;
            langSysTags[352] = 1296844576;
            langSysTags[353] = 1296846368;
            langSysTags[354] = 1296847392;
            langSysTags[355] = 1296849184;
            langSysTags[356] = 1296974880;
            langSysTags[357] = 1296975648;
            langSysTags[358] = 1296976160;
            langSysTags[359] = 1296976672;
            langSysTags[360] = 1296980000;
            langSysTags[361] = 1297041440;
            langSysTags[362] = 1297042208;
            langSysTags[363] = 1297042464;
            langSysTags[364] = 1297042976;
            langSysTags[365] = 1297044000;
            langSysTags[366] = 1297044256;
            langSysTags[367] = 1297238304;
            langSysTags[368] = 1297369120;
            langSysTags[369] = 1297371936;
            langSysTags[370] = 1297436192;
            langSysTags[371] = 1297437472;
            langSysTags[372] = 1297566752;
            langSysTags[373] = 1297569568;
            langSysTags[374] = 1297698336;
            langSysTags[375] = 1297763872;
            langSysTags[376] = 1312900896;
            langSysTags[377] = 1312901152;
            langSysTags[378] = 1312902688;
            langSysTags[379] = 1312903200;
            langSysTags[380] = 1312903968;
            langSysTags[381] = 1312904480;
            langSysTags[382] = 1312904736;
            langSysTags[383] = 1313034784;
            langSysTags[384] = 1313096224;
            langSysTags[385] = 1313096480;
            langSysTags[386] = 1313097504;
            langSysTags[387] = 1313100576;
            langSysTags[388] = 1313165344;
            langSysTags[389] = 1313167136;
            langSysTags[390] = 1313292576;
            langSysTags[391] = 1313296928;
            langSysTags[392] = 1313358624;
            langSysTags[393] = 1313428256;
            langSysTags[394] = 1313428768;
            langSysTags[395] = 1313557536;
            langSysTags[396] = 1313558304;
            langSysTags[397] = 1313621024;
            langSysTags[398] = 1313817888;
            langSysTags[399] = 1313818400;
            langSysTags[400] = 1313821216;
            langSysTags[401] = 1313822240;
            langSysTags[402] = 1314082080;
            langSysTags[403] = 1314082592;
            langSysTags[404] = 1314144544;
            langSysTags[405] = 1314148128;
            langSysTags[406] = 1314475296;
            langSysTags[407] = 1314475552;
            langSysTags[408] = 1314537760;
            langSysTags[409] = 1329809696;
            langSysTags[410] = 1329812000;
            langSysTags[411] = 1330266656;
            langSysTags[412] = 1330792736;
            langSysTags[413] = 1330794272;
            langSysTags[414] = 1330860832;
            langSysTags[415] = 1346453792;
            langSysTags[416] = 1346455328;
            langSysTags[417] = 1346456608;
            langSysTags[418] = 1346456864;
            langSysTags[419] = 1346457120;
            langSysTags[420] = 1346457632;
            langSysTags[421] = 1346457648;
            langSysTags[422] = 1346458400;
            langSysTags[423] = 1346458912;
            langSysTags[424] = 1346585376;
            langSysTags[425] = 1346585632;
            langSysTags[426] = 1346650912;
            langSysTags[427] = 1346851360;
            langSysTags[428] = 1346915104;
            langSysTags[429] = 1346979872;
            langSysTags[430] = 1346980896;
            langSysTags[431] = 1347176224;
            langSysTags[432] = 1347177248;
            langSysTags[433] = 1347244832;
            langSysTags[434] = 1347306016;
            langSysTags[435] = 1347373088;
            langSysTags[436] = 1347374624;
            langSysTags[437] = 1347571488;
            langSysTags[438] = 1347700512;
            langSysTags[439] = 1347899168;
            langSysTags[440] = 1363758624;
            langSysTags[441] = 1364542240;
            langSysTags[442] = 1364543520;
            langSysTags[443] = 1364548128;
            langSysTags[444] = 1364609312;
            langSysTags[445] = 1364674592;
            langSysTags[446] = 1380010528;
            langSysTags[447] = 1380012576;
            langSysTags[448] = 1380078880;
            langSysTags[449] = 1380143648;
            langSysTags[450] = 1380272672;
            langSysTags[451] = 1380532512;
            langSysTags[452] = 1380533792;
            langSysTags[453] = 1380537376;
            langSysTags[454] = 1380669216;
            langSysTags[455] = 1380799264;
            langSysTags[456] = 1380800800;
            langSysTags[457] = 1380928800;
            langSysTags[458] = 1380931872;
            langSysTags[459] = 1381194016;
            langSysTags[460] = 1381256480;
            langSysTags[461] = 1381318944;
            langSysTags[462] = 1381322272;
            langSysTags[463] = 1381322784;
            langSysTags[464] = 1381323552;
            langSysTags[465] = 1396786208;
            langSysTags[466] = 1396788768;
            langSysTags[467] = 1396790048;
            langSysTags[468] = 1396790304;
            langSysTags[469] = 1396791584;
            langSysTags[470] = 1396919840;
            langSysTags[471] = 1396920096;
            langSysTags[472] = 1397050144;
            langSysTags[473] = 1397050400;
            langSysTags[474] = 1397178656;
            langSysTags[475] = 1397182240;
            langSysTags[476] = 1397183264;
            langSysTags[477] = 1397246240;
            langSysTags[478] = 1397247520;
            langSysTags[479] = 1397309984;
            langSysTags[480] = 1397310496;
            langSysTags[481] = 1397311264;
            langSysTags[482] = 1397445408;
            langSysTags[483] = 1397446944;
            langSysTags[484] = 1396921120;
            langSysTags[485] = 1397506336;
            langSysTags[486] = 1397511712;
            langSysTags[487] = 1397574688;
            langSysTags[488] = 1397575456;
            langSysTags[489] = 1397637408;
            langSysTags[490] = 1397637424;
            langSysTags[491] = 1397638176;
            langSysTags[492] = 1397639200;
            langSysTags[493] = 1397639968;
            langSysTags[494] = 1397704480;
            langSysTags[495] = 1397706784;
            langSysTags[496] = 1397707808;
            langSysTags[497] = 1397836064;
            langSysTags[498] = 1397899808;
            langSysTags[499] = 1397900320;
            langSysTags[500] = 1397902112;
            langSysTags[501] = 1397903904;
            langSysTags[502] = 1397967904;
            langSysTags[503] = 1397968160;
            langSysTags[504] = 1398034720;
            langSysTags[505] = 1398098720;
            langSysTags[506] = 1398099488;
            langSysTags[507] = 1398100512;
            langSysTags[508] = 1398161696;
            langSysTags[509] = 1398162720;
            langSysTags[510] = 1398227232;
            langSysTags[511] = 1398229792;
            langSysTags[512] = 1398233632;
            langSysTags[513] = 1398297632;
            langSysTags[514] = 1398297888;
            langSysTags[515] = 1398361120;
            langSysTags[516] = 1398362656;
            langSysTags[517] = 1398362693;
            langSysTags[518] = 1398362698;
            langSysTags[519] = 1398362702;
            langSysTags[520] = 1398426656;
            langSysTags[521] = 1413562912;
            langSysTags[522] = 1413564960;
            langSysTags[523] = 1413565728;
            langSysTags[524] = 1413567520;
            langSysTags[525] = 1413698080;
            langSysTags[526] = 1413760032;
            langSysTags[527] = 1413827616;
            langSysTags[528] = 1413829664;
            langSysTags[529] = 1413958688;
            langSysTags[530] = 1413959200;
            langSysTags[531] = 1413960224;
            langSysTags[532] = 1413962016;
            langSysTags[533] = 1414021408;
            langSysTags[534] = 1414026272;
            langSysTags[535] = 1414087200;
            langSysTags[536] = 1414092320;
            langSysTags[537] = 1414221088;
            langSysTags[538] = 1414350880;
            langSysTags[539] = 1414352416;
            langSysTags[540] = 1414414624;
            langSysTags[541] = 1414415648;
            langSysTags[542] = 1414416160;
            langSysTags[543] = 1414480928;
            langSysTags[544] = 1414480944;
            langSysTags[545] = 1414547744;
            langSysTags[546] = 1414679328;
            langSysTags[547] = 1414743840;
            langSysTags[548] = 1414873376;
            langSysTags[549] = 1414876448;
            langSysTags[550] = 1414876192;
            langSysTags[551] = 1414878752;
            langSysTags[552] = 1414941728;
            langSysTags[553] = 1415006496;
            langSysTags[554] = 1415141920;
            langSysTags[555] = 1415204128;
            langSysTags[556] = 1415204640;
            langSysTags[557] = 1430539552;
            langSysTags[558] = 1430999584;
            langSysTags[559] = 1431126560;
            langSysTags[560] = 1431454752;
            langSysTags[561] = 1431519776;
            langSysTags[562] = 1431914272;
            langSysTags[563] = 1431978528;
            langSysTags[564] = 1447379744;
            langSysTags[565] = 1447382560;
            langSysTags[566] = 1447646240;
            langSysTags[567] = 1448037408;
            langSysTags[568] = 1448234784;
            langSysTags[569] = 1463885856;
            langSysTags[570] = 1463895840;
            langSysTags[571] = 1463898656;
            langSysTags[572] = 1464029728;
            langSysTags[573] = 1464159264;
            langSysTags[574] = 1464618528;
            langSysTags[575] = 1464616480;
            langSysTags[576] = 1465142560;
            langSysTags[577] = 1480737824;
            langSysTags[578] = 1481134880;
            langSysTags[579] = 1481261600;
            langSysTags[580] = 1481590560;
            langSysTags[581] = 1481655584;
            langSysTags[582] = 1497451296;
            langSysTags[583] = 1497452320;
            langSysTags[584] = 1497452576;
            langSysTags[585] = 1497514272;
            langSysTags[586] = 1497584160;
            langSysTags[587] = 1497973536;
            langSysTags[588] = 1497976096;
            langSysTags[589] = 1514488096;
            langSysTags[590] = 1514620960;
            langSysTags[591] = 1514684704;
            langSysTags[592] = 1514686496;
            langSysTags[593] = 1514688544;
            langSysTags[594] = 1514689312;
            langSysTags[595] = 1514689568;
            langSysTags[596] = 1515078688;
            langSysTags[597] = 1515539488;
            langSysTags[598] = 1515864352;
            // Loop counter for filling the reverse language-system map. It starts at 1 for the
            // same reason as the script loop.
            int k = 1;
            // Capacity excludes slot 0, matching the number of entries the loop adds.
            var dict = new Dictionary<uint, LangSysTag>(num - 1);
            // The dictionary is stored in the static field before it is filled. This all runs
            // inside the type initializer, so other threads cannot read the field until the
            // constructor finishes.
            langSysByTag = dict;
            while (k < num)
            {
                // Adds tag to LangSysTag for slot k. A repeated tag in langSysTags would throw
                // here.
                dict.Add(langSysTags[k], (LangSysTag)(short)k);
                ++k;
            }

            // Feature tags use the same array-plus-dictionary scheme, sized by FeatureTag's member
            // count.
            int featureCount = Enum.GetNames(typeof(FeatureTag)).Length;
            featureTags = new uint[featureCount];
            featureTags[1] = 1633774708u;
            featureTags[2] = 1633842790u;
            featureTags[3] = 1633842797u;
            featureTags[4] = 1633842803u;
            featureTags[5] = 1634103907u;
            featureTags[6] = 1634429038u;
            featureTags[7] = 1651275622u;
            featureTags[8] = 1651275629u;
            featureTags[9] = 1651275635u;
            featureTags[10] = 1667329140u;
            featureTags[11] = 1667330917u;
            featureTags[12] = 1667460464u;
            featureTags[13] = 1667654002u;
            featureTags[14] = 1667916660u;
            featureTags[15] = 1668049255u;
            featureTags[16] = 1668309876u;
            featureTags[17] = 1668313968u;
            featureTags[18] = 1668511592u;
            featureTags[19] = 1668641395u;
            featureTags[20] = 1668689969u;
            featureTags[21] = 1668689970u;
            featureTags[22] = 1668689971u;
            featureTags[23] = 1668689972u;
            featureTags[24] = 1668689973u;
            featureTags[25] = 1668689974u;
            featureTags[26] = 1668689975u;
            featureTags[27] = 1668689976u;
            featureTags[28] = 1668689977u;
            featureTags[29] = 1668690224u;
            featureTags[30] = 1668690225u;
            featureTags[31] = 1668690226u;
            featureTags[32] = 1668690227u;
            featureTags[33] = 1668690228u;
            featureTags[34] = 1668690229u;
            featureTags[35] = 1668690230u;
            featureTags[36] = 1668690231u;
            featureTags[37] = 1668690232u;
            featureTags[38] = 1668690233u;
            featureTags[39] = 1668690480u;
            featureTags[40] = 1668690481u;
            featureTags[41] = 1668690482u;
            featureTags[42] = 1668690483u;
            featureTags[43] = 1668690484u;
            featureTags[44] = 1668690485u;
            featureTags[45] = 1668690486u;
            featureTags[46] = 1668690487u;
            featureTags[47] = 1668690488u;
            featureTags[48] = 1668690489u;
            featureTags[49] = 1668690736u;
            featureTags[50] = 1668690737u;
            featureTags[51] = 1668690738u;
            featureTags[52] = 1668690739u;
            featureTags[53] = 1668690740u;
            featureTags[54] = 1668690741u;
            featureTags[55] = 1668690742u;
            featureTags[56] = 1668690743u;
            featureTags[57] = 1668690744u;
            featureTags[58] = 1668690745u;
            featureTags[59] = 1668690992u;
            featureTags[60] = 1668690993u;
            featureTags[61] = 1668690994u;
            featureTags[62] = 1668690995u;
            featureTags[63] = 1668690996u;
            featureTags[64] = 1668690997u;
            featureTags[65] = 1668690998u;
            featureTags[66] = 1668690999u;
            featureTags[67] = 1668691000u;
            featureTags[68] = 1668691001u;
            featureTags[69] = 1668691248u;
            featureTags[70] = 1668691249u;
            featureTags[71] = 1668691250u;
            featureTags[72] = 1668691251u;
            featureTags[73] = 1668691252u;
            featureTags[74] = 1668691253u;
            featureTags[75] = 1668691254u;
            featureTags[76] = 1668691255u;
            featureTags[77] = 1668691256u;
            featureTags[78] = 1668691257u;
            featureTags[79] = 1668691504u;
            featureTags[80] = 1668691505u;
            featureTags[81] = 1668691506u;
            featureTags[82] = 1668691507u;
            featureTags[83] = 1668691508u;
            featureTags[84] = 1668691509u;
            featureTags[85] = 1668691510u;
            featureTags[86] = 1668691511u;
            featureTags[87] = 1668691512u;
            featureTags[88] = 1668691513u;
            featureTags[89] = 1668691760u;
            featureTags[90] = 1668691761u;
            featureTags[91] = 1668691762u;
            featureTags[92] = 1668691763u;
            featureTags[93] = 1668691764u;
            featureTags[94] = 1668691765u;
            featureTags[95] = 1668691766u;
            featureTags[96] = 1668691767u;
            featureTags[97] = 1668691768u;
            featureTags[98] = 1668691769u;
            featureTags[99] = 1668692016u;
            featureTags[100] = 1668692017u;
            featureTags[101] = 1668692018u;
            featureTags[102] = 1668692019u;
            featureTags[103] = 1668692020u;
            featureTags[104] = 1668692021u;
            featureTags[105] = 1668692022u;
            featureTags[106] = 1668692023u;
            featureTags[107] = 1668692024u;
            featureTags[108] = 1668692025u;
            featureTags[109] = 1668692272u;
            featureTags[110] = 1668692273u;
            featureTags[111] = 1668692274u;
            featureTags[112] = 1668692275u;
            featureTags[113] = 1668692276u;
            featureTags[114] = 1668692277u;
            featureTags[115] = 1668692278u;
            featureTags[116] = 1668692279u;
            featureTags[117] = 1668692280u;
            featureTags[118] = 1668692281u;
            featureTags[119] = 1664249955u;
            featureTags[120] = 1664250723u;
            featureTags[121] = 1684632436u;
            featureTags[122] = 1684826471u;
            featureTags[123] = 1684959085u;
            featureTags[124] = 1685351539u;
            featureTags[125] = 1702391924u;
            featureTags[126] = 1717660788u;
            featureTags[127] = 1718185522u;
            featureTags[128] = 1718185523u;
            featureTags[129] = 1718185569u;
            featureTags[130] = 1718378851u;
            featureTags[131] = 1718772067u;
            featureTags[132] = 1719101796u;
            featureTags[133] = 1751215206u;
            featureTags[134] = 1751215214u;
            featureTags[135] = 1751215220u;
            featureTags[136] = 1751741300u;
            featureTags[137] = 1751871073u;
            featureTags[138] = 1751935335u;
            featureTags[139] = 1752065900u;
            featureTags[140] = 1752132207u;
            featureTags[141] = 1752656228u;
            featureTags[142] = 1768843636u;
            featureTags[143] = 1769172844u;
            featureTags[144] = 1769234796u;
            featureTags[145] = 1784769652u;
            featureTags[146] = 1785739064u;
            featureTags[147] = 1785739315u;
            featureTags[148] = 1785739568u;
            featureTags[149] = 1785737268u;
            featureTags[150] = 1801810542u;
            featureTags[151] = 1818649188u;
            featureTags[152] = 1818847073u;
            featureTags[153] = 1818914159u;
            featureTags[154] = 1819178349u;
            featureTags[155] = 1819239276u;
            featureTags[156] = 1819570785u;
            featureTags[157] = 1819570797u;
            featureTags[158] = 1835102827u;
            featureTags[159] = 1835361330u;
            featureTags[160] = 1835361385u;
            featureTags[161] = 1835496043u;
            featureTags[162] = 1835756907u;
            featureTags[163] = 1836279156u;
            featureTags[164] = 1851878516u;
            featureTags[165] = 1852597099u;
            featureTags[166] = 1853188980u;
            featureTags[167] = 1853189490u;
            featureTags[168] = 1869509997u;
            featureTags[169] = 1869636196u;
            featureTags[170] = 1869767790u;
            featureTags[171] = 1869770349u;
            featureTags[172] = 1885432948u;
            featureTags[173] = 1885561200u;
            featureTags[174] = 1886088801u;
            featureTags[175] = 1886287213u;
            featureTags[176] = 1886545254u;
            featureTags[177] = 1886545267u;
            featureTags[178] = 1886614630u;
            featureTags[179] = 1886614643u;
            featureTags[180] = 1886873956u;
            featureTags[181] = 1903651172u;
            featureTags[182] = 1918987876u;
            featureTags[183] = 1919118452u;
            featureTags[184] = 1919644262u;
            featureTags[185] = 1919707495u;
            featureTags[186] = 1919969382u;
            featureTags[187] = 1920229988u;
            featureTags[188] = 1920232545u;
            featureTags[189] = 1920232557u;
            featureTags[190] = 1920295545u;
            featureTags[191] = 1920365166u;
            featureTags[192] = 1935764596u;
            featureTags[193] = 1936289382u;
            featureTags[194] = 1936292453u;
            featureTags[195] = 1936548720u;
            featureTags[196] = 1936552044u;
            featureTags[197] = 1936928817u;
            featureTags[198] = 1936928818u;
            featureTags[199] = 1936928819u;
            featureTags[200] = 1936928820u;
            featureTags[201] = 1936928821u;
            featureTags[202] = 1936928822u;
            featureTags[203] = 1936928823u;
            featureTags[204] = 1936928824u;
            featureTags[205] = 1936928825u;
            featureTags[206] = 1936929072u;
            featureTags[207] = 1936929073u;
            featureTags[208] = 1936929074u;
            featureTags[209] = 1936929075u;
            featureTags[210] = 1936929076u;
            featureTags[211] = 1936929077u;
            featureTags[212] = 1936929078u;
            featureTags[213] = 1936929079u;
            featureTags[214] = 1936929080u;
            featureTags[215] = 1936929081u;
            featureTags[216] = 1936929328u;
            featureTags[217] = 1936946297u;
            featureTags[218] = 1937007464u;
            featureTags[219] = 1937072755u;
            featureTags[220] = 1937076339u;
            featureTags[221] = 1937208168u;
            featureTags[222] = 1953068140u;
            featureTags[223] = 1953131887u;
            featureTags[224] = 1953390957u;
            featureTags[225] = 1953396077u;
            featureTags[226] = 1953653092u;
            featureTags[227] = 1953982820u;
            featureTags[228] = 1970170211u;
            featureTags[229] = 1986096244u;
            featureTags[230] = 1986098293u;
            featureTags[231] = 1986359924u;
            featureTags[232] = 1986552172u;
            featureTags[233] = 1986686319u;
            featureTags[234] = 1986752097u;
            featureTags[235] = 1986753134u;
            featureTags[236] = 1987076460u;
            featureTags[237] = 1987212338u;
            featureTags[238] = 1987212402u;
            featureTags[239] = 2053468783u;
            // Capacity excludes slot 0, which the loop below skips.
            var featureDict = new Dictionary<uint, FeatureTag>(featureCount - 1);
            featuresByTag = featureDict;
            for (int i = 1; i < featureCount; ++i)
            {
                // No intermediate short cast here, unlike the script and language loops. The enum
                // member produced is still the one whose value equals i.
                featureDict.Add(featureTags[i], (FeatureTag)i);
            }

            // Baselines, sbix entries and tables get no reverse dictionary. GetBaseline and
            // GetSbix scan their arrays linearly, and GetTable binary-searches tableTags.
            baselineTags = new uint[Enum.GetNames(typeof(BaselineTag)).Length];
            baselineTags[1] = 1751215719u;
            baselineTags[2] = 1768121954u;
            baselineTags[3] = 1768121972u;
            baselineTags[4] = 1768187247u;
            baselineTags[5] = 1768191088u;
            baselineTags[6] = 1835103336u;
            baselineTags[7] = 1919905134u;

            // Only slots 1 to 4 are assigned. Any further SbixTag members would read as zero.
            sbixTags = new uint[Enum.GetNames(typeof(SbixTag)).Length];
            sbixTags[1] = 1785751328u;
            sbixTags[2] = 1886283552u;
            sbixTags[3] = 1953064550u;
            sbixTags[4] = 1685418085u;

            // Must stay ascending from slot 1 onward, because GetTable binary-searches this array.
            // A tag inserted out of order would make lookups near it return Unknown.
            tableTags = new uint[Enum.GetNames(typeof(TableTag)).Length];
            tableTags[1] = 1111577413u;
            tableTags[2] = 1128416340u;
            tableTags[3] = 1128418371u;
            tableTags[4] = 1128678944u;
            tableTags[5] = 1128678962u;
            tableTags[6] = 1129270354u;
            tableTags[7] = 1129333068u;
            tableTags[8] = 1161970772u;
            tableTags[9] = 1161972803u;
            tableTags[10] = 1161974595u;
            tableTags[11] = 1195656518u;
            tableTags[12] = 1196445523u;
            tableTags[13] = 1196643650u;
            tableTags[14] = 1246975046u;
            tableTags[15] = 1280594760u;
            tableTags[16] = 1296388679u;
            tableTags[17] = 1330851634u;
            tableTags[18] = 1398163232u;
            tableTags[19] = 1447316824u;
            tableTags[20] = 1448038983u;
            tableTags[21] = 1668112752u;
            tableTags[22] = 1668707360u;
            tableTags[23] = 1718642541u;
            tableTags[24] = 1734439792u;
            tableTags[25] = 1735162214u;
            tableTags[26] = 1751412088u;
            tableTags[27] = 1751474532u;
            tableTags[28] = 1751672161u;
            tableTags[29] = 1752003704u;
            tableTags[30] = 1801810542u;
            tableTags[31] = 1819239265u;
            tableTags[32] = 1835104368u;
            tableTags[33] = 1851878757u;
            tableTags[34] = 1886352244u;
            tableTags[35] = 1886545264u;
            tableTags[36] = 1935829368u;
            tableTags[37] = 1986553185u;
            tableTags[38] = 1986884728u;
            // Slots 39 to 45 hold uint.MaxValue, the largest uint. They keep the ascending order
            // GetTable needs, and a lookup can match one of them only if the tag it searches for
            // is itself uint.MaxValue.
            tableTags[39] = uint.MaxValue;
            tableTags[40] = uint.MaxValue;
            tableTags[41] = uint.MaxValue;
            tableTags[42] = uint.MaxValue;
            tableTags[43] = uint.MaxValue;
            tableTags[44] = uint.MaxValue;
            tableTags[45] = uint.MaxValue;
        }

        // OpenType Language (Script) Systems
        // https://learn.microsoft.com/en-us/typography/opentype/spec/languagetags
        private static readonly uint[] langSysTags;
        /// <summary>
        /// Reverse map for language-system tags, filled in the static constructor and read by
        /// GetLangSys.
        /// </summary>
        private static readonly Dictionary<uint, LangSysTag> langSysByTag;

        /// <summary>
        /// Direct index by enum value, like GetScriptTag. The same zero-slot and out-of-range
        /// behaviour applies.
        /// </summary>
        internal static uint GetLangSysTag(LangSysTag langSys)
        {
            return langSysTags[(int)langSys];
        }

        /// <summary>
        /// A miss returns LangSysTag.Default rather than an Unknown member. An unlisted language
        /// system therefore carries the same tag that ScriptRecord gives to a script's default
        /// language system.
        /// </summary>
        internal static LangSysTag GetLangSys(uint tag)
        {
            // Default is the fallback that survives when TryGetValue fails.
            var v = LangSysTag.Default;
            if (langSysByTag.TryGetValue(tag, out var lan))
            {
                v = lan;
            }
            return v;
        }

        /// <summary>
        /// Converts by numeric value alone, through short. It yields the matching member only while
        /// Language and LangSysTag declare corresponding members at the same numeric positions.
        /// </summary>
        internal static LangSysTag ToLangSysTag(Language language)
        {
            return (LangSysTag)(short)language;
        }

        // OpenType Features
        // https://learn.microsoft.com/en-us/typography/opentype/spec/featuretags
        private static readonly uint[] featureTags;
        /// <summary>
        /// Reverse map for feature tags, filled in the static constructor and read by GetFeature.
        /// </summary>
        private static readonly Dictionary<uint, FeatureTag> featuresByTag;

        /// <summary>
        /// Direct index by enum value. A member past the assigned slots reads as zero, and a value
        /// past the array length throws.
        /// </summary>
        internal static uint GetFeatureTag(FeatureTag feature)
        {
            return featureTags[(int)feature];
        }

        /// <summary>
        /// A miss returns FeatureTag.Unknown. ReadFeatures still builds a FeatureRecord for it, but
        /// FeatureRecord parses no parameters for that tag.
        /// </summary>
        internal static FeatureTag GetFeature(uint tag)
        {
            // Unknown stays in place when the tag is absent from featuresByTag.
            var v = FeatureTag.Unknown;
            if (featuresByTag.TryGetValue(tag, out var fea))
            {
                v = fea;
            }
            return v;
        }

        /// <summary>
        /// Direct index by enum value, with the same zero-slot behaviour as the other Get…Tag
        /// methods.
        /// </summary>
        internal static uint GetBaselineTag(BaselineTag baseline)
        {
            return baselineTags[(int)baseline];
        }

        /// <summary>
        /// Linear search, since baselineTags has no reverse dictionary. It returns the first slot
        /// whose value equals tag, or Unknown if none does.
        /// </summary>
        internal static BaselineTag GetBaseline(uint tag)
        {
            uint[] arr = baselineTags;
            // Starts at 1, so slot 0 never matches. Searching for zero returns Unknown unless a
            // later slot also holds zero.
            for (int i = 1; i < arr.Length; ++i)
            {
                if (arr[i] == tag)
                {
                    return (BaselineTag)i;
                }
            }
            // Reached only when no slot from 1 upward matched.
            return BaselineTag.Unknown;
        }

        /// <summary>
        /// Assigned only in the static constructor. The array's length is BaselineTag's member
        /// count.
        /// </summary>
        private static readonly uint[] baselineTags;

        /// <summary>
        /// Direct index by enum value into sbixTags.
        /// </summary>
        internal static uint GetSbixTag(SbixTag sbix)
        {
            return sbixTags[(int)sbix];
        }

        /// <summary>
        /// Linear scan from slot 1, like GetBaseline. The first slot whose value equals tag wins.
        /// </summary>
        internal static SbixTag GetSbix(uint tag)
        {
            uint[] arr = sbixTags;
            for (int i = 1; i < arr.Length; ++i)
            {
                if (arr[i] == tag)
                {
                    return (SbixTag)i;
                }
            }
            // No slot from 1 upward matched.
            return SbixTag.Unknown;
        }

        /// <summary>
        /// Filled in the static constructor. Slots past 4 stay zero if SbixTag has more members.
        /// </summary>
        private static readonly uint[] sbixTags;

        /// <summary>
        /// For the slots that hold uint.MaxValue, this returns uint.MaxValue rather than a tag
        /// found in fonts.
        /// </summary>
        internal static uint GetTableTag(TableTag table)
        {
            return tableTags[(int)table];
        }

        /// <summary>
        /// Binary search for tag over tableTags, which needs the ascending order set up in the
        /// static constructor. It returns the enum member at the matching slot, or Unknown when the
        /// slot the search lands on holds a different value.
        /// </summary>
        internal static TableTag GetTable(uint tag)
        {
            // Searches slots 1 through Length−1, leaving out slot 0, which holds zero and would
            // break the ascending order.
            int lo = 1, hi = tableTags.Length - 1;
            unsafe
            {
                // Pins tableTags for the duration of the block so the array can be read through a
                // pointer. The garbage collector cannot move it while it is fixed.
                fixed (uint* coll = tableTags)
                {
                    // Lower-bound search: each step keeps the first slot whose value is not below
                    // tag inside lo to hi. The loop ends when the two meet.
                    while (lo < hi)
                    {
                        // Example: with lo 1 and hi 9, mid is 5. If coll[5] is below tag the range
                        // becomes 6 to 9; otherwise it becomes 1 to 5.
                        int mid = (lo + hi) / 2;
                        if (coll[mid] < tag)
                            lo = mid + 1;
                        else
                            hi = mid;
                    }
                    // The loop only finds the first slot not below tag. This equality test decides
                    // between a real match and Unknown; a tag above every entry ends on the last
                    // slot and fails this test.
                    if (coll[hi] == tag)
                        return (TableTag)hi;
                }
            }

            // Reached when the slot found holds a different value from tag.
            return TableTag.Unknown;
        }

        /// <summary>
        /// Ascending array of table tags, filled in the static constructor and searched by
        /// GetTable.
        /// </summary>
        private static readonly uint[] tableTags;

        /// <summary>
        /// Counts every slot, including the unused slot 0 and the uint.MaxValue slots. It is
        /// therefore TableTag's member count, not the number of distinct real table tags.
        /// </summary>
        internal static int TableCount
        {
            get { return tableTags.Length; }
        }

        /// <summary>
        /// Parses a script list that starts at data: a uint16 record count, then 6-byte records,
        /// each a 4-byte tag and a 2-byte offset. Offsets are measured from the start of the list.
        /// One ScriptRecord is built per record, with unknown tags mapped to ScriptTag.Unknown
        /// instead of being dropped.
        /// </summary>
        internal static unsafe ScriptRecord[] ReadScripts(byte* data)
        {
            // A count of zero yields an empty array and the loop does not run.
            int num = BigEndian.ReadUInt16AsInt32(data);
            ScriptRecord[] arr = new ScriptRecord[num];
            // Keeps the list start, because record offsets are relative to it and not to the
            // record itself.
            byte* p = data;
            // Moves past the 2-byte count to the first record.
            data = (data + 2);
            for (int i = 0; i < num; ++i)
            {
                // The record's first four bytes are the tag, converted to the enum by GetScript.
                var scr = OpenTypeTags.GetScript(BigEndian.ReadUInt32(data));
                // The offset sits 4 bytes into the record. Example: the second record starts at
                // byte 8 of the list, its offset is read at byte 12, and a value of 26 points the
                // ScriptRecord at list start plus 26.
                arr[i] = new ScriptRecord(p + BigEndian.ReadUInt16AsInt32(data + 4), scr);
                // Each record is 6 bytes: a 4-byte tag plus a 2-byte offset.
                data = (data + 6);
            }
            return arr;
        }

        /// <summary>
        /// Same walk as ReadScripts, over a feature list: a uint16 count, then 6-byte
        /// tag-and-offset records whose offsets are relative to the list start. Unlisted tags
        /// become FeatureTag.Unknown.
        /// </summary>
        internal static unsafe FeatureRecord[] ReadFeatures(byte* data)
        {
            // Zero records gives an empty array.
            int num = BigEndian.ReadUInt16AsInt32(data);
            FeatureRecord[] arr = new FeatureRecord[num];
            // List start, the base that each record's offset is added to.
            byte* p = data;
            data = (data + 2);
            for (int i = 0; i < num; ++i)
            {
                // Tag from the first four bytes of the record.
                var fea = OpenTypeTags.GetFeature(BigEndian.ReadUInt32(data));
                // Offset from bytes 4 and 5 of the record, added to the list start to locate the
                // feature table.
                arr[i] = new FeatureRecord(p + BigEndian.ReadUInt16AsInt32(data + 4), fea);
                data = (data + 6);
            }
            return arr;
        }

        /// <summary>
        /// Fixed 8-byte record held field by field. The constructor reads it from raw memory, Write
        /// emits it again through a FontWriter, and Compare orders two records byte field by byte
        /// field.
        /// </summary>
        internal class AdjustmentRecord
        {
            /// <summary>
            /// Matches the eight bytes the constructor reads and the capacity Write requests.
            /// </summary>
            internal const int RecordSize = 8;
            internal byte leadingValue;
            internal byte secondValue;
            internal sbyte offsetX;
            internal sbyte offsetY;
            internal byte thirdValue;
            internal sbyte lowDelta;
            internal sbyte highDelta;
            internal byte trailingValue;

            /// <summary>
            /// Reads bytes 0 to 7 at data with no bounds check, so the caller must supply eight
            /// readable bytes. Bytes 2, 3, 5 and 6 are reinterpreted as signed, so a stored 0xFF
            /// becomes −1.
            /// </summary>
            internal unsafe AdjustmentRecord(byte* data)
            {
                this.leadingValue = *data;
                this.secondValue = data[1];
                this.offsetX = *(sbyte*)(data + 2);
                this.offsetY = *(sbyte*)(data + 3);
                this.thirdValue = data[4];
                this.lowDelta = *(sbyte*)(data + 5);
                this.highDelta = *(sbyte*)(data + 6);
                this.trailingValue = data[7];
            }

            /// <summary>
            /// Writes the eight fields in the order the constructor read them, at the same signed
            /// or unsigned width.
            /// </summary>
            internal void Write(FontWriter writer)
            {
                // Requests room for all eight bytes before the individual writes.
                writer.EnsureCapacityAhead(8);
                writer.WriteByte(this.leadingValue);
                writer.WriteByte(this.secondValue);
                writer.WriteSByte(this.offsetX);
                writer.WriteSByte(this.offsetY);
                writer.WriteByte(this.thirdValue);
                writer.WriteSByte(this.lowDelta);
                writer.WriteSByte(this.highDelta);
                writer.WriteByte(this.trailingValue);
            }

            /// <summary>
            /// Orders records lexicographically by field, in byte order. Its signature fits
            /// Comparison&lt;AdjustmentRecord&gt;, so it can be passed to a sort, and null sorts
            /// before any record.
            /// </summary>
            internal static int Compare(AdjustmentRecord x, AdjustmentRecord y)
            {
                // Reference equality. It also covers both arguments being null, which returns 0.
                if (x == y)
                {
                    return 0;
                }

                // A null x with a non-null y sorts first.
                if (x == null)
                {
                    return -1;
                }

                // A non-null x sorts after a null y.
                if (y == null)
                {
                    return 1;
                }

                if (x.leadingValue != y.leadingValue)
                {
                    // Byte fields are promoted to int before subtracting, so the difference cannot
                    // overflow. For example, 3 minus 5 gives −2.
                    return x.leadingValue - y.leadingValue;
                }

                if (x.secondValue != y.secondValue)
                {
                    return x.secondValue - y.secondValue;
                }

                if (x.offsetX != y.offsetX)
                {
                    // Signed fields compare by their signed value. An offsetX of −3 against 2
                    // gives −5, so negative offsets sort before positive ones.
                    return x.offsetX - y.offsetX;
                }

                if (x.offsetY != y.offsetY)
                {
                    return x.offsetY - y.offsetY;
                }

                if (x.thirdValue != y.thirdValue)
                {
                    return x.thirdValue - y.thirdValue;
                }

                if (x.lowDelta != y.lowDelta)
                {
                    return x.lowDelta - y.lowDelta;
                }

                if (x.highDelta != y.highDelta)
                {
                    return x.highDelta - y.highDelta;
                }

                // The last field decides. The result is 0 only when all eight fields are equal.
                return x.trailingValue - y.trailingValue;
            }
        }

        /// <summary>
        /// Five-byte record with the same leading layout as AdjustmentRecord, but without the third
        /// value and the two deltas.
        /// </summary>
        internal class ShortAdjustmentRecord
        {
            /// <summary>
            /// Matches the five bytes read and the capacity Write requests.
            /// </summary>
            internal const int RecordSize = 5;
            internal byte firstValue;
            internal byte secondValue;
            internal sbyte offsetX;
            internal sbyte offsetY;
            internal byte trailingValue;

            /// <summary>
            /// Reads bytes 0 to 4 at data with no bounds check. Bytes 2 and 3 are signed.
            /// </summary>
            internal unsafe ShortAdjustmentRecord(byte* data)
            {
                this.firstValue = *data;
                this.secondValue = data[1];
                this.offsetX = *(sbyte*)(data + 2);
                this.offsetY = *(sbyte*)(data + 3);
                this.trailingValue = data[4];
            }

            /// <summary>
            /// Emits the five fields in the constructor's read order and widths.
            /// </summary>
            internal void Write(FontWriter writer)
            {
                // Reserves the full five bytes before writing.
                writer.EnsureCapacityAhead(5);
                writer.WriteByte(this.firstValue);
                writer.WriteByte(this.secondValue);
                writer.WriteSByte(this.offsetX);
                writer.WriteSByte(this.offsetY);
                writer.WriteByte(this.trailingValue);
            }
        }

        /// <summary>
        /// Twelve-byte record made almost entirely of signed bytes. It is read from memory and
        /// written back unchanged through Write.
        /// </summary>
        internal class ExtendedAdjustmentRecord
        {
            /// <summary>
            /// Matches the twelve bytes read and the capacity Write requests.
            /// </summary>
            internal const int RecordSize = 12;
            private readonly sbyte leadingX;
            private readonly sbyte leadingY;
            private readonly byte kind;
            private readonly sbyte deltaX1;
            private readonly sbyte deltaY1;
            private readonly sbyte deltaX2;
            private readonly sbyte deltaY2;
            private readonly sbyte deltaX3;
            private readonly sbyte deltaY3;
            private readonly sbyte deltaX4;
            private readonly sbyte deltaY4;
            private readonly sbyte trailingDelta;

            /// <summary>
            /// Reads bytes 0 to 11 at data with no bounds check. Every byte except byte 2 is taken
            /// as signed.
            /// </summary>
            internal unsafe ExtendedAdjustmentRecord(byte* data)
            {
                this.leadingX = *(sbyte*)data;
                this.leadingY = *(sbyte*)(data + 1);
                // Byte 2 is the only unsigned field in this record.
                this.kind = data[2];
                this.deltaX1 = *(sbyte*)(data + 3);
                this.deltaY1 = *(sbyte*)(data + 4);
                this.deltaX2 = *(sbyte*)(data + 5);
                this.deltaY2 = *(sbyte*)(data + 6);
                this.deltaX3 = *(sbyte*)(data + 7);
                this.deltaY3 = *(sbyte*)(data + 8);
                this.deltaX4 = *(sbyte*)(data + 9);
                this.deltaY4 = *(sbyte*)(data + 10);
                this.trailingDelta = *(sbyte*)(data + 11);
            }

            /// <summary>
            /// Writes the twelve fields back in the constructor's read order.
            /// </summary>
            internal void Write(FontWriter writer)
            {
                // Reserves all twelve bytes before the writes.
                writer.EnsureCapacityAhead(12);
                writer.WriteSByte(this.leadingX);
                writer.WriteSByte(this.leadingY);
                writer.WriteByte(this.kind);
                writer.WriteSByte(this.deltaX1);
                writer.WriteSByte(this.deltaY1);
                writer.WriteSByte(this.deltaX2);
                writer.WriteSByte(this.deltaY2);
                writer.WriteSByte(this.deltaX3);
                writer.WriteSByte(this.deltaY3);
                writer.WriteSByte(this.deltaX4);
                writer.WriteSByte(this.deltaY4);
                writer.WriteSByte(this.trailingDelta);
            }
        }

        // https://docs.microsoft.com/en-us/typography/opentype/spec/chapter2#slocTbl
        public class ScriptRecord
        {
            /// <summary>
            /// Null when the script table's default offset is zero.
            /// </summary>
            private readonly LangSysRecord defaultLangSys;
            /// <summary>
            /// Language-system records in the order they appear in the file. It is empty rather
            /// than null when none are read.
            /// </summary>
            private readonly LangSysRecord[] langSysRecords;
            private readonly ScriptTag tag;

            /// <summary>
            /// Parses a script table at data. At +0 is the offset to the default language system,
            /// at +2 the record count, and from +4 come 6-byte records, each a 4-byte tag and a
            /// 2-byte offset. Every offset is measured from the start of this script table.
            /// </summary>
            internal unsafe ScriptRecord(byte* data, ScriptTag tag)
            {
                this.tag = tag;
                // An offset of zero means no default language system, and the field stays null.
                int num = BigEndian.ReadUInt16AsInt32(data);
                if (num != 0)
                {
                    // The default language system is tagged LangSysTag.Default, the same value
                    // GetLangSys returns for unlisted tags.
                    this.defaultLangSys = new LangSysRecord(data + num, LangSysTag.Default);
                }
                // Number of language-system records that follow.
                int num2 = BigEndian.ReadUInt16AsInt32(data + 2);
                // A count of 40 or more produces an empty list and the records are not read at
                // all.
                if (num2 >= 40)
                {
                    // Empty array, so LangSysRecords never returns null.
                    this.langSysRecords = new LangSysRecord[0];
                    return;
                }
                this.langSysRecords = new LangSysRecord[num2];
                // Script table start, the base for each record's offset.
                byte* p = data;
                // Skips the 2-byte default offset and the 2-byte count to reach the first record.
                data = (data + 4);
                for (int i = 0; i < num2; ++i)
                {
                    // Tag from the first four bytes of the record. Unlisted tags become
                    // LangSysTag.Default.
                    var lan = OpenTypeTags.GetLangSys(BigEndian.ReadUInt32(data));
                    // The offset at bytes 4 and 5 of the record is added to the script table
                    // start.
                    this.langSysRecords[i] = new LangSysRecord(p + BigEndian.ReadUInt16AsInt32(data + 4), lan);
                    // Advances one 6-byte record.
                    data = (data + 6);
                }
            }

            /// <summary>
            /// The script (writing system) this script table represents.
            /// </summary>
            public ScriptTag Tag
            {
                get { return this.tag; }
            }

            /// <summary>
            /// The default language system of this script, or null if there is none (which is unusual).
            /// </summary>
            public LangSysRecord DefaultLangSys
            {
                get { return this.defaultLangSys; }
            }

            /// <summary>
            /// The supported language systems of this script.
            /// If the request language is unsupported, the default language should be used for default features.
            /// </summary>
            public LangSysRecord[] LangSysRecords
            {
                // Returns the stored array itself, so changes made by a caller show through in
                // this record.
                get { return this.langSysRecords; }
            }
        }

        // https://docs.microsoft.com/en-us/typography/opentype/spec/chapter2#sloctbl
        public class LangSysRecord
        {
            /// <summary>
            /// Indices into the font's feature list, copied in file order.
            /// </summary>
            private readonly ushort[] featureIndices;
            /// <summary>
            /// −1 when the file holds 0xFFFF, the marker for no required feature.
            /// </summary>
            private readonly int requiredFeatureIndex;
            private readonly LangSysTag tag;

            /// <summary>
            /// Parses a language-system table at data. The first two bytes are skipped; the
            /// required feature index is at +2, the feature count at +4, and uint16 feature indices
            /// follow from +6.
            /// </summary>
            internal unsafe LangSysRecord(byte* data, LangSysTag tag)
            {
                this.tag = tag;
                // Required feature index, read as an unsigned 16-bit value.
                int num = BigEndian.ReadUInt16AsInt32(data + 2);
                // 65535 (0xFFFF) is turned into −1 so callers can test for a negative value. Any
                // other value is kept as is.
                this.requiredFeatureIndex = ((num == 65535) ? -1 : num);
                // Number of feature indices. Zero gives an empty array.
                int num2 = BigEndian.ReadUInt16AsInt32(data + 4);
                this.featureIndices = new ushort[num2];
                // Moves to the first feature index.
                data = (data + 6);
                for (int i = 0; i < num2; i++)
                {
                    // i << 1 turns the entry number into a byte offset, two bytes per index. Entry
                    // 3, for example, is read at +6.
                    this.featureIndices[i] = BigEndian.ReadUInt16BigEndian(data, i << 1);
                }
            }

            /// <summary>
            /// The language this language system table represents.
            /// </summary>
            public LangSysTag Tag
            {
                get { return this.tag; }
            }

            /// <summary>
            /// The required feature in font's global feature list, 
            /// or -1 if there is no required feature.
            /// </summary>
            public int RequiredFeatureIndex
            {
                get { return this.requiredFeatureIndex; }
            }

            /// <summary>
            /// Features enabled for this language system, in ascending order.
            /// </summary>
            public ushort[] FeatureIndices
            {
                // Returns the stored array, not a copy.
                get { return this.featureIndices; }
            }
        }

        public class FeatureRecord
        {
            /// <summary>
            /// Null unless the tag falls in one of the two ranges the constructor parses and the
            /// offset is non-zero.
            /// </summary>
            private readonly FeatureParams featureParams;
            /// <summary>
            /// Lookup indices in file order.
            /// </summary>
            private readonly ushort[] lookupIndices;
            private readonly FeatureTag tag;

            /// <summary>
            /// Parses a feature table at data. At +0 is the parameters offset, measured from the
            /// feature table start; at +2 the lookup count; and from +4 the uint16 lookup indices.
            /// </summary>
            internal unsafe FeatureRecord(byte* data, FeatureTag tag)
            {
                this.tag = tag;
                // A zero offset means no parameters, and featureParams stays null.
                int num = BigEndian.ReadUInt16AsInt32(data);
                if (num != 0)
                {
                    // A range test on enum values, which relies on cv01 to cv99 being consecutive
                    // members of FeatureTag. Tags outside both tested ranges get no parameters
                    // even when the offset is non-zero.
                    if (tag >= FeatureTag.cv01 && tag <= FeatureTag.cv99)
                    {
                        // Parameters for the cv01 to cv99 range are read with the
                        // SizeFeatureParams layout.
                        this.featureParams = new SizeFeatureParams(data + num);
                    }
                    else if (tag >= FeatureTag.ss01 && tag <= FeatureTag.ss20)
                    {
                        // Relies on ss01 to ss20 being consecutive enum members. Their parameters
                        // use the StylisticSetParams layout.
                        this.featureParams = new StylisticSetParams(data + num);
                    }
                }
                // Lookup count. Zero gives an empty array.
                int num2 = BigEndian.ReadUInt16AsInt32(data + 2);
                this.lookupIndices = new ushort[num2];
                // Skips the 2-byte parameters offset and the 2-byte count.
                data = (data + 4);
                for (int i = 0; i < num2; i++)
                {
                    // Two bytes per lookup index, so entry i is read at byte offset 2·i.
                    this.lookupIndices[i] = BigEndian.ReadUInt16BigEndian(data, i << 1);
                }
            }

            /// <summary>
            /// The feature for this table.
            /// </summary>
            public FeatureTag Tag
            {
                get { return this.tag; }
            }

            /// <summary>
            /// Feature parameters (null if there are none).
            /// </summary>
            public FeatureParams FeatureParams
            {
                get { return this.featureParams; }
            }

            /// <summary>
            /// Lookups used for this feature, in ascending order.
            /// </summary>
            public ushort[] LookupIndices
            {
                // Returns the stored array, not a copy.
                get { return this.lookupIndices; }
            }
        }

        // https://docs.microsoft.com/en-us/typography/opentype/spec/chapter2#feature-table
        public class FeatureParams
        {
            /// <summary>
            /// Base type with no data of its own. Callers test the runtime type, SizeFeatureParams
            /// or StylisticSetParams, to read the values.
            /// </summary>
            public FeatureParams()
            {
            }
        }
        // https://docs.microsoft.com/en-us/typography/opentype/spec/features_ae#-cv01-cv99

        public class SizeFeatureParams : FeatureParams
        {
            /// <summary>
            /// Null when the count at +12 is zero, not an empty array.
            /// </summary>
            private readonly int[] rangeValues;
            private readonly int subfamilyId;
            private readonly ushort subfamilyNameId;
            private readonly ushort designSize;
            private readonly ushort minSize;
            private readonly ushort maxSize;

            /// <summary>
            /// Reads the parameters block at data. The first two bytes are skipped; five uint16
            /// values sit at +2 through +11, a count is at +12, and 3-byte entries follow from +14.
            /// </summary>
            internal unsafe SizeFeatureParams(byte* data)
            {
                this.designSize = BigEndian.ReadUInt16BigEndian(data + 2);
                this.minSize = BigEndian.ReadUInt16BigEndian(data + 4);
                this.maxSize = BigEndian.ReadUInt16BigEndian(data + 6);
                // Read as int, while the neighbouring fields are kept as ushort. Either way the
                // value is in the range 0 to 65535.
                this.subfamilyId = BigEndian.ReadUInt16AsInt32(data + 8);
                this.subfamilyNameId = BigEndian.ReadUInt16BigEndian(data + 10);
                // Entry count for the 3-byte values that follow.
                int num = BigEndian.ReadUInt16AsInt32(data + 12);
                if (num > 0)
                {
                    this.rangeValues = new int[num];
                    // First 3-byte entry. With a count of 2, the entries occupy bytes 14–16 and
                    // 17–19.
                    data = (data + 14);
                    for (int i = 0; i < num; i++)
                    {
                        // A 3-byte big-endian value is at most 16777215, so it fits in int without
                        // turning negative.
                        this.rangeValues[i] = (int)BigEndian.ReadUInt24AsInt32(data);
                        // Advances by the 3-byte entry width.
                        data = (data + 3);
                    }
                }
            }

            /// <summary>
            /// Null when the block held no entries.
            /// </summary>
            public int[] RangeValues
            {
                get { return this.rangeValues; }
            }

            public int SubfamilyId
            {
                get { return this.subfamilyId; }
            }

            public ushort SubfamilyNameId
            {
                get { return this.subfamilyNameId; }
            }

            public ushort DesignSize
            {
                get { return this.designSize; }
            }

            public ushort MinSize
            {
                get { return this.minSize; }
            }

            public ushort MaxSize
            {
                get { return this.maxSize; }
            }
        }

        public class StylisticSetParams : FeatureParams
        {
            private readonly ushort stylisticSetNameId;

            /// <summary>
            /// Reads only the uint16 at +2. The first two bytes are skipped.
            /// </summary>
            internal unsafe StylisticSetParams(byte* data)
            {
                this.stylisticSetNameId = BigEndian.ReadUInt16BigEndian(data + 2);
            }

            /// <summary>
            /// Reference name ID.
            /// </summary>
            public ushort StylisticSetNameId
            {
                get { return this.stylisticSetNameId; }
            }
        }

        public abstract partial class LookupHeader
        {
            /// <summary>
            /// Bit masks within the lookup flag word. The properties below test the same values: 1,
            /// 2, 4, 8 and 16.
            /// </summary>
            private const int RightToLeftFlag = 1;
            private const int IgnoreBaseGlyphsFlag = 2;
            private const int IgnoreLigaturesFlag = 4;
            private const int IgnoreMarksFlag = 8;
            /// <summary>
            /// 1 &lt;&lt; 4 is 16, the bit the constructor checks before reading the mark filtering
            /// set.
            /// </summary>
            private const int UseMarkFilteringSetFlag = 1 << 4;
            private readonly int lookupType;
            /// <summary>
            /// Raw 16-bit flag word. Bits 0–4 are the booleans below, and the high byte is
            /// MarkAttachmentType.
            /// </summary>
            private readonly int flags;
            /// <summary>
            /// Stays zero unless the flags have bit 16 set when the lookup is parsed, or a value is
            /// passed to the second constructor.
            /// </summary>
            private readonly ushort markFilteringSet;

            /// <summary>
            /// Parses a lookup header at data. The first two bytes are not read here, since the
            /// type arrives as a parameter. Flags are at +2, the subtable count at +4, and an array
            /// of 2-byte subtable offsets starts at +6. ReadSubtables receives the lookup start,
            /// the first offset and the count before markFilteringSet is assigned.
            /// </summary>
            internal unsafe LookupHeader(byte* data, int lookupType)
            {
                this.lookupType = lookupType;
                // Flag word, kept whole so the individual bits can be tested later.
                this.flags = BigEndian.ReadUInt16BigEndian(data + 2);
                // Subtable count. It also locates the mark filtering set, which follows the offset
                // array.
                int num = BigEndian.ReadUInt16AsInt32(data + 4);
                this.ReadSubtables(data, data + 6, num);
                // The mark filtering set is present only when bit 16 is set. Otherwise the field
                // keeps its default of zero.
                if ((this.flags & 16) != 0)
                {
                    // Steps past the 6 header bytes and 2 bytes per subtable offset. With 3
                    // subtables, the set is read at +12.
                    data += (num << 1) + 6;
                    this.markFilteringSet = BigEndian.ReadUInt16BigEndian(data);
                }
            }

            /// <summary>
            /// Builds a header from values already in memory, without reading any bytes or
            /// subtables.
            /// </summary>
            internal LookupHeader(int lookupType, int flags, ushort markFilteringSet)
            {
                this.lookupType = lookupType;
                this.flags = flags;
                this.markFilteringSet = markFilteringSet;
            }

            public int LookupType
            {
                get { return this.lookupType; }
            }

            /// <summary>
            /// Raw flag word, exposed only inside the assembly.
            /// </summary>
            internal int Flags
            {
                get { return this.flags; }
            }

            public bool RightToLeft
            {
                // Tests bit 1 of the flag word.
                get { return (this.flags & 1) != 0; }
            }

            public bool IgnoreBaseGlyphs
            {
                // Tests bit 2.
                get { return (this.flags & 2) != 0; }
            }

            public bool IgnoreLigatures
            {
                // Tests bit 4.
                get { return (this.flags & 4) != 0; }
            }

            public bool IgnoreMarks
            {
                // Tests bit 8.
                get { return (this.flags & 8) != 0; }
            }

            public bool UseMarkFilteringSet
            {
                // Tests bit 16, the same bit that controls whether the constructor read
                // MarkFilteringSet.
                get { return (this.flags & 16) != 0; }
            }

            public int MarkAttachmentType
            {
                // The high byte of the flags. For example, flags 0x0308 give 3 here, and
                // IgnoreMarks is also true because bit 8 is set.
                get { return this.flags >> 8; }
            }

            public ushort MarkFilteringSet
            {
                // Only meaningful when UseMarkFilteringSet is true; otherwise it is zero.
                get { return this.markFilteringSet; }
            }
        }

        /// <summary>
        /// Holds a glyph coverage table as a flat list of glyph ids plus a bitmap over the span
        /// from the lowest to the highest id. Contains answers from the bitmap alone.
        /// GetCoverageIndex uses the bitmap to reject absent glyphs, then finds the position by
        /// binary search when the list is ascending, or by a linear scan when it is not.
        /// </summary>
        public class CoverageTable
        {
            /// <summary>
            /// Covered glyphs in file order. A glyph's coverage index is its position here.
            /// </summary>
            private readonly ushort[] glyphs;
            /// <summary>
            /// One bit per glyph id from firstGlyph through firstGlyph + range − 1, packed 32 to a
            /// uint.
            /// </summary>
            private readonly uint[] bits;
            /// <summary>
            /// The smallest covered glyph id, which maps to bit 0 of the bitmap.
            /// </summary>
            private readonly int firstGlyph;
            /// <summary>
            /// Span of the bitmap: highest id minus lowest id plus one. It is zero when nothing is
            /// covered.
            /// </summary>
            private readonly int range;
            private readonly int count;
            /// <summary>
            /// True when the ids never decrease in file order. For format 2, only range start ids
            /// are compared.
            /// </summary>
            private readonly bool isSorted;

            /// <summary>
            /// Reads format 1 (a uint16 count and a list of glyph ids) or format 2 (a uint16 range
            /// count and 6-byte start, end and start-index records). Ranges are expanded into the
            /// same flat list. Any other format leaves the table empty: glyphs null, count 0, range
            /// 0.
            /// </summary>
            internal unsafe CoverageTable(byte* data)
            {
                ushort[] array = null;
                int num = 0;
                int num2 = BigEndian.ReadUInt16AsInt32(data);
                // Assumed true until a value smaller than the one before it turns up.
                this.isSorted = true;
                if (num2 == 1)
                {
                    // Glyph count for format 1.
                    num = BigEndian.ReadUInt16AsInt32(data + 2);
                    array = new ushort[num];
                    // Skips the 2-byte format and the 2-byte count.
                    data += 4;
                    ushort num3 = 0;
                    for (int i = 0; i < num; ++i)
                    {
                        ushort num4 = BigEndian.ReadUInt16BigEndian(data, i << 1);
                        array[i] = num4;
                        // Only a strict decrease clears the flag. Repeated ids keep the list
                        // counted as sorted.
                        if (num4 < num3)
                        {
                            this.isSorted = false;
                        }
                        num3 = num4;
                    }
                }
                else if (num2 == 2)
                {
                    // Number of range records for format 2.
                    int num5 = BigEndian.ReadUInt16AsInt32(data + 2);
                    data += 4;
                    // Keeps the first range so that the second pass can reread the records.
                    byte* ptr = data;
                    int num6 = 0;
                    // First pass only sizes the list and checks that the start ids ascend. The
                    // start-index field at +4 of each record is never read.
                    for (int j = 0; j < num5; ++j)
                    {
                        int num7 = BigEndian.ReadUInt16AsInt32(data);
                        if (num7 < num6)
                        {
                            this.isSorted = false;
                        }
                        num6 = num7;
                        int num8 = BigEndian.ReadUInt16AsInt32(data + 2);
                        // Each range adds end − start + 1 ids. Ranges 10–12 and 20–20 give 3 + 1 =
                        // 4.
                        num += num8 - num7 + 1;
                        data += 6;
                    }
                    // Sized from the first pass, so the second pass fills it exactly.
                    array = new ushort[num];
                    int num9 = 0;
                    // Back to the first range record.
                    data = ptr;
                    for (int k = 0; k < num5; ++k)
                    {
                        ushort num10 = BigEndian.ReadUInt16BigEndian(data);
                        int num11 = BigEndian.ReadUInt16AsInt32(data + 2);
                        data += 6;
                        // l counts down from end − start to 0, giving end − start + 1 ids. For
                        // range 10–12 it writes 10, 11 and 12.
                        for (int l = num11 - (int)num10; l >= 0; --l)
                        {
                            array[num9++] = num10++;
                        }
                    }
                }
                // For an unrecognised format, array is still null and num is 0, so the table
                // covers nothing.
                this.glyphs = array;
                this.count = num;
                // Skipped when nothing is covered. The bitmap then stays null, and range 0 makes
                // Contains fail before it is touched.
                if (num > 0)
                {
                    this.firstGlyph = array[0];
                    if (this.isSorted)
                    {
                        // For an ascending list the span is last minus first plus one. For [5, 7,
                        // 9] that is 9 − 5 + 1 = 5.
                        this.range = (int)(array[num - 1] - this.firstGlyph + 1);
                    }
                    else
                    {
                        // Unsorted lists need a full pass to find the true minimum and maximum.
                        // The minimum replaces firstGlyph.
                        int num12 = (int)this.firstGlyph;
                        for (int m = 1; m < num; ++m)
                        {
                            int num13 = (int)array[m];
                            if (num13 < this.firstGlyph)
                            {
                                this.firstGlyph = num13;
                            }
                            if (num12 < num13)
                            {
                                num12 = num13;
                            }
                        }
                        // For ids [9, 5, 7] this gives a minimum of 5, a maximum of 9 and a range
                        // of 5.
                        this.range = num12 - (int)this.firstGlyph + 1;
                    }
                    // Rounds up to whole 32-bit words. A range of 5 needs 1 word, and a range of
                    // 33 needs 2.
                    this.bits = new uint[(this.range + 31) / 32];
                    for (int n = 0; n < array.Length; ++n)
                    {
                        // The bit position is the id's distance from firstGlyph. For [5, 7, 9],
                        // bits 0, 2 and 4 are set.
                        CoreUtilities.SetBit(this.bits, (int)array[n] - (int)this.firstGlyph);
                    }
                }
            }

            public int Count
            {
                // Number of covered ids, including repeats. It matches the length of Glyphs when
                // that is not null.
                get { return this.count; }
            }

            public ushort[] Glyphs
            {
                // Null for an unrecognised format; otherwise the ids in file order.
                get { return this.glyphs; }
            }

            /// <summary>
            /// Works out the glyph's offset from firstGlyph, rejects it if outside the span, then
            /// tests its bit. With firstGlyph 5 and range 5, glyph 7 checks bit 2, while glyph 4
            /// (−1) and glyph 10 (5) are rejected before the bitmap is read.
            /// </summary>
            public bool Contains(ushort glyph)
            {
                int num = (int)glyph - (int)this.firstGlyph;
                return num >= 0 && num < this.range && CoreUtilities.GetBit(this.bits, num);
            }

            /// <summary>
            /// Returns the glyph's position in Glyphs, or −1 when it is not covered.
            /// </summary>
            public unsafe int GetCoverageIndex(ushort glyph)
            {
                int num = (int)glyph - (int)this.firstGlyph;
                // The bitmap test comes first, so an uncovered glyph returns −1 without any
                // search.
                if (num >= 0 && num < this.range && CoreUtilities.GetBit(this.bits, num))
                {
                    // For an ascending list, a lower-bound binary search finds the glyph. Since
                    // the bitmap has already confirmed it is present, the search ends on its first
                    // occurrence.
                    if (this.isSorted)
                    {
                        int hi = this.count - 1;
                        fixed (ushort* ptr = this.glyphs)
                        {
                            ushort* ptr2 = ptr;
                            int lo = 0;
                            int num2 = (int)glyph;
                            while (lo < hi)
                            {
                                // Midpoint of lo and hi. For [5, 7, 9] and glyph 9: lo 0, hi 2,
                                // mid 1; 7 < 9 so lo becomes 2, the loop ends, and 2 is returned.
                                int num3 = lo + hi >> 1;
                                if (ptr2[num3] < num2)
                                {
                                    lo = num3 + 1;
                                }
                                else
                                {
                                    hi = num3;
                                }
                            }
                        }
                        // hi now points at the first entry not below glyph, which the bitmap test
                        // proved is the glyph itself.
                        return hi;
                    }
                    // Unsorted lists fall back to a linear scan that returns the first match.
                    ushort[] array = this.glyphs;
                    int num4 = (int)glyph;
                    for (int i = 0; i < array.Length; i++)
                    {
                        if ((int)array[i] == num4)
                        {
                            return i;
                        }
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// Maps glyph ids to class values through two parallel arrays: Glyphs holds the ids and
        /// Classes holds the class at the same position. GetClass finds a glyph's position by
        /// binary search over Glyphs.
        /// </summary>
        public class ClassDefTable
        {
            /// <summary>
            /// Glyph ids, one per entry. The binary search in GetClass relies on their order.
            /// </summary>
            private readonly ushort[] glyphs;
            /// <summary>
            /// Class value for the glyph at the same position in glyphs.
            /// </summary>
            private readonly ushort[] classes;
            /// <summary>
            /// Number of entries. It stays 0, with both arrays null, when nothing is kept.
            /// </summary>
            private readonly int count;

            /// <summary>
            /// Reads format 1 (start glyph, count, one class per glyph) or format 2 (6-byte start,
            /// end and class records). When includeZeroClass is false, glyphs of class 0 are left
            /// out. Any other format leaves the table empty.
            /// </summary>
            internal unsafe ClassDefTable(byte* data, bool includeZeroClass)
            {
                ushort[] array = null;
                ushort[] array2 = null;
                // Format number. Only 1 and 2 are handled.
                int num = BigEndian.ReadUInt16AsInt32(data);
                if (num == 1)
                {
                    // Format 1 start glyph. Each class value that follows belongs to the next
                    // glyph id.
                    ushort num2 = BigEndian.ReadUInt16BigEndian(data + 2);
                    // Number of class values in the format 1 list.
                    int num3 = BigEndian.ReadUInt16AsInt32(data + 4);
                    data += 6;
                    int num4 = 0;
                    // Keeping class 0 keeps every entry, so no counting pass is needed.
                    if (includeZeroClass)
                    {
                        num4 = num3;
                    }
                    else
                    {
                        // Counting pass that sizes the arrays to the non-zero classes only.
                        for (int i = 0; i < num3; i++)
                        {
                            if (BigEndian.ReadUInt16AsInt32(data, i << 1) != 0)
                            {
                                num4++;
                            }
                        }
                    }
                    // Nothing kept means both arrays stay null and count stays 0.
                    if (num4 > 0)
                    {
                        this.count = num4;
                        array = new ushort[num4];
                        array2 = new ushort[num4];
                        int num5 = 0;
                        for (int j = 0; j < num3; j++)
                        {
                            ushort num6 = BigEndian.ReadUInt16BigEndian(data, j << 1);
                            // Entries with class 0 are skipped unless includeZeroClass is set.
                            if (includeZeroClass || num6 != 0)
                            {
                                array[num5] = num6;
                                array2[num5] = num2;
                                num5++;
                            }
                            // The glyph id advances for every list entry, including skipped ones,
                            // so later ids stay correct. Start 50 with classes [0, 2, 0, 1] and no
                            // zero class gives glyphs [51, 53] and classes [2, 1].
                            num2 += 1;
                        }
                    }
                }
                else if (num == 2)
                {
                    // Number of format 2 range records.
                    int num7 = BigEndian.ReadUInt16AsInt32(data + 2);
                    data += 4;
                    int num8 = 0;
                    byte* ptr = data;
                    for (int k = 0; k < num7; k++)
                    {
                        // The class is at +4 of each record. Ranges of class 0 are skipped in the
                        // count unless includeZeroClass is set.
                        if (includeZeroClass || BigEndian.ReadUInt16AsInt32(data + 4) != 0)
                        {
                            int num9 = BigEndian.ReadUInt16AsInt32(data);
                            int num10 = BigEndian.ReadUInt16AsInt32(data + 2);
                            // If any counted range has a start above its end, the total is reset
                            // to 0 and the table ends up empty.
                            if (num9 > num10)
                            {
                                num8 = 0;
                                break;
                            }
                            // Each range adds end − start + 1 entries. Ranges 10–12 and 15–15 give
                            // 4.
                            num8 += num10 - num9 + 1;
                        }
                        data += 6;
                    }
                    if (num8 > 0)
                    {
                        this.count = num8;
                        array = new ushort[num8];
                        array2 = new ushort[num8];
                        int num11 = 0;
                        // Rewinds to the first range for the filling pass.
                        data = ptr;
                        for (int l = 0; l < num7; l++)
                        {
                            // Class value for the whole range.
                            ushort num12 = BigEndian.ReadUInt16BigEndian(data + 4);
                            if (includeZeroClass || num12 != 0)
                            {
                                ushort num13 = BigEndian.ReadUInt16BigEndian(data);
                                // Expands the range one glyph at a time. Range 10–12 with class 3
                                // appends glyphs 10, 11 and 12, each with class 3.
                                for (int m = BigEndian.ReadUInt16AsInt32(data + 2) - (int)num13; m >= 0; m--)
                                {
                                    array[num11] = num12;
                                    array2[num11] = num13;
                                    num13 += 1;
                                    num11++;
                                }
                            }
                            data += 6;
                        }
                    }
                }
                // Local array2 holds the glyph ids and array holds the class values. They are
                // stored accordingly.
                this.glyphs = array2;
                this.classes = array;
            }

            public int Count
            {
                // Zero when the format was unrecognised or nothing was kept.
                get { return this.count; }
            }

            public ushort[] Glyphs
            {
                // Null when the table is empty.
                get { return glyphs; }
            }

            public ushort[] Classes
            {
                // Null when the table is empty; otherwise parallel to Glyphs.
                get { return classes; }
            }

            /// <summary>
            /// Returns the glyph's position in Glyphs, which indexes Classes, or −1 when the glyph
            /// is absent or the table is empty. The search assumes Glyphs ascends: format 1 builds
            /// it that way, and format 2 does so when its ranges appear in ascending order in the
            /// data.
            /// </summary>
            public unsafe int GetClass(ushort glyph)
            {
                int num = this.count - 1;
                // An empty table gives num = −1 and goes straight to returning −1.
                if (num >= 0)
                {
                    fixed (ushort* ptr = glyphs)
                    {
                        // Despite its name, this is the lower end of the search window.
                        int hi = 0;
                        ushort* ptr2 = ptr;
                        while (hi < num)
                        {
                            // Midpoint. For glyphs [10, 11, 12] and glyph 12: window 0 to 2, mid
                            // 1, 11 < 12 so the low end moves to 2, and the window closes on
                            // position 2.
                            int num2 = hi + num >> 1;
                            if (ptr2[num2] < glyph)
                            {
                                hi = num2 + 1;
                            }
                            else
                            {
                                num = num2;
                            }
                        }
                        // The search only finds the first id not below glyph. This check confirms
                        // that it is the glyph itself.
                        if (ptr2[num] == glyph)
                        {
                            return num;
                        }
                    }
                }
                return -1;
            }
        }
    }
}
