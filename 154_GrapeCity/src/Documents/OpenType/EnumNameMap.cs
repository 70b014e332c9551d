/*
 * Gives int names to every value from 0 through 122 with no gaps, plus 46 lettered aliases such as
 * Value4B and Value59G that repeat an existing value. That makes 169 names for 123 distinct
 * numbers, and one number can have up to seven names. Because the range is dense, an array of
 * length 123 indexed by these constants has a slot for every one. As const fields they can also
 * serve as switch case labels.
 */
using System.Security.Cryptography;

namespace GrapeCity.Documents.OpenType
{
    internal static class EnumNameMap
    {
        /// <summary>
        /// Value0 equals default(int), so an int field that is never assigned compares equal to it.
        /// </summary>
        public const int Value0 = 0;
        public const int Value1 = 1;
        public const int Value2 = 2;
        public const int Value3 = 3;
        public const int Value4 = 4;
        /// <summary>
        /// Value4B and Value4C both equal Value4. A switch cannot list two of these names as
        /// separate case labels, because C# rejects duplicate case values at compile time. One case
        /// already matches all three names.
        /// </summary>
        public const int Value4B = 4;
        public const int Value4C = 4;
        public const int Value5 = 5;
        public const int Value5B = 5;
        public const int Value6 = 6;
        public const int Value6B = 6;
        public const int Value7 = 7;
        public const int Value8 = 8;
        public const int Value9 = 9;
        /// <summary>
        /// Value9B, Value9C and Value9D make four names for 9.
        /// </summary>
        public const int Value9B = 9;
        public const int Value9C = 9;
        public const int Value9D = 9;
        public const int Value10 = 10;
        public const int Value11 = 11;
        public const int Value12 = 12;
        public const int Value13 = 13;
        public const int Value13B = 13;
        public const int Value14 = 14;
        public const int Value15 = 15;
        public const int Value16 = 16;
        public const int Value17 = 17;
        public const int Value18 = 18;
        public const int Value19 = 19;
        public const int Value20 = 20;
        public const int Value21 = 21;
        public const int Value22 = 22;
        public const int Value23 = 23;
        public const int Value24 = 24;
        public const int Value25 = 25;
        public const int Value26 = 26;
        public const int Value26B = 26;
        public const int Value27 = 27;
        public const int Value28 = 28;
        public const int Value29 = 29;
        public const int Value29B = 29;
        public const int Value29C = 29;
        public const int Value30 = 30;
        public const int Value31 = 31;
        public const int Value31B = 31;
        public const int Value32 = 32;
        public const int Value33 = 33;
        public const int Value34 = 34;
        public const int Value35 = 35;
        public const int Value36 = 36;
        public const int Value37 = 37;
        /// <summary>
        /// Value37 and Value38 each have four names, the base name plus B, C and D. Comparing
        /// against any of the four gives the same result.
        /// </summary>
        public const int Value37B = 37;
        public const int Value37C = 37;
        public const int Value37D = 37;
        public const int Value38 = 38;
        public const int Value38B = 38;
        public const int Value38C = 38;
        public const int Value38D = 38;
        public const int Value39 = 39;
        public const int Value40 = 40;
        public const int Value41 = 41;
        public const int Value42 = 42;
        public const int Value43 = 43;
        public const int Value44 = 44;
        public const int Value45 = 45;
        public const int Value46 = 46;
        public const int Value47 = 47;
        public const int Value48 = 48;
        public const int Value49 = 49;
        public const int Value50 = 50;
        public const int Value50B = 50;
        public const int Value51 = 51;
        public const int Value51B = 51;
        public const int Value52 = 52;
        public const int Value53 = 53;
        public const int Value54 = 54;
        public const int Value55 = 55;
        public const int Value56 = 56;
        public const int Value57 = 57;
        public const int Value58 = 58;
        public const int Value59 = 59;
        /// <summary>
        /// Value59 through Value59G form the largest group: seven names for the single number 59.
        /// </summary>
        public const int Value59B = 59;
        public const int Value59C = 59;
        public const int Value59D = 59;
        public const int Value59E = 59;
        public const int Value59F = 59;
        public const int Value59G = 59;
        public const int Value60 = 60;
        public const int Value61 = 61;
        public const int Value61B = 61;
        public const int Value61C = 61;
        public const int Value62 = 62;
        public const int Value63 = 63;
        public const int Value64 = 64;
        public const int Value65 = 65;
        /// <summary>
        /// Aliases sit directly after their base name, so the values never decrease from one line
        /// to the next.
        /// </summary>
        public const int Value65B = 65;
        public const int Value66 = 66;
        public const int Value67 = 67;
        public const int Value68 = 68;
        public const int Value69 = 69;
        public const int Value70 = 70;
        public const int Value71 = 71;
        public const int Value72 = 72;
        public const int Value73 = 73;
        public const int Value74 = 74;
        public const int Value75 = 75;
        public const int Value75B = 75;
        public const int Value75C = 75;
        public const int Value76 = 76;
        public const int Value77 = 77;
        public const int Value78 = 78;
        public const int Value79 = 79;
        public const int Value80 = 80;
        public const int Value80B = 80;
        public const int Value81 = 81;
        public const int Value82 = 82;
        public const int Value83 = 83;
        public const int Value83B = 83;
        public const int Value84 = 84;
        /// <summary>
        /// 84 also has four names: Value84 and Value84B to Value84D.
        /// </summary>
        public const int Value84B = 84;
        public const int Value84C = 84;
        public const int Value84D = 84;
        public const int Value85 = 85;
        public const int Value86 = 86;
        public const int Value87 = 87;
        public const int Value88 = 88;
        public const int Value88B = 88;
        public const int Value88C = 88;
        public const int Value89 = 89;
        public const int Value90 = 90;
        public const int Value90B = 90;
        public const int Value91 = 91;
        public const int Value91B = 91;
        public const int Value92 = 92;
        public const int Value93 = 93;
        public const int Value94 = 94;
        public const int Value95 = 95;
        public const int Value96 = 96;
        public const int Value97 = 97;
        public const int Value98 = 98;
        public const int Value99 = 99;
        public const int Value100 = 100;
        public const int Value101 = 101;
        public const int Value101B = 101;
        public const int Value101C = 101;
        public const int Value102 = 102;
        public const int Value103 = 103;
        public const int Value104 = 104;
        public const int Value105 = 105;
        public const int Value106 = 106;
        public const int Value107 = 107;
        public const int Value108 = 108;
        public const int Value109 = 109;
        public const int Value110 = 110;
        public const int Value110B = 110;
        public const int Value111 = 111;
        public const int Value112 = 112;
        public const int Value113 = 113;
        public const int Value114 = 114;
        public const int Value115 = 115;
        public const int Value116 = 116;
        public const int Value117 = 117;
        public const int Value118 = 118;
        public const int Value119 = 119;
        public const int Value120 = 120;
        public const int Value121 = 121;
        public const int Value121B = 121;
        public const int Value121C = 121;
        public const int Value122 = 122;
        /// <summary>
        /// Value122B repeats 122, the top of the range. A new distinct value would be 123 and would
        /// lengthen any table sized to this range.
        /// </summary>
        public const int Value122B = 122;
    }
}
