/*
 * Names 118 int values in two dense runs, 0–94 and 128–150, leaving 95–127 without a name. Every
 * value fits a byte, and bit 7 (128) is set only in the upper run. So (kind & 0x80) != 0 separates
 * the two runs, and kind & 0x7F maps the upper run onto 0–22. A table indexed directly by these
 * constants needs 151 entries, 33 of which no name reaches.
 */
using System.Security.Cryptography;

namespace GrapeCity.Documents.OpenType
{
    internal static class TokenKind
    {
        /// <summary>
        /// Value0 equals default(int), so a kind field that is never assigned reads as Value0.
        /// </summary>
        public const int Value0 = 0;
        public const int Value1 = 1;
        public const int Value2 = 2;
        public const int Value3 = 3;
        public const int Value4 = 4;
        public const int Value5 = 5;
        public const int Value6 = 6;
        public const int Value7 = 7;
        public const int Value8 = 8;
        public const int Value9 = 9;
        public const int Value10 = 10;
        public const int Value11 = 11;
        public const int Value12 = 12;
        public const int Value13 = 13;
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
        public const int Value27 = 27;
        public const int Value28 = 28;
        public const int Value29 = 29;
        public const int Value30 = 30;
        public const int Value31 = 31;
        public const int Value32 = 32;
        public const int Value33 = 33;
        public const int Value34 = 34;
        public const int Value35 = 35;
        public const int Value36 = 36;
        public const int Value37 = 37;
        public const int Value38 = 38;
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
        public const int Value51 = 51;
        public const int Value52 = 52;
        public const int Value53 = 53;
        public const int Value54 = 54;
        public const int Value55 = 55;
        public const int Value56 = 56;
        public const int Value57 = 57;
        public const int Value58 = 58;
        public const int Value59 = 59;
        public const int Value60 = 60;
        public const int Value61 = 61;
        public const int Value62 = 62;
        public const int Value63 = 63;
        public const int Value64 = 64;
        public const int Value65 = 65;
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
        public const int Value76 = 76;
        public const int Value77 = 77;
        public const int Value78 = 78;
        public const int Value79 = 79;
        public const int Value80 = 80;
        public const int Value81 = 81;
        public const int Value82 = 82;
        public const int Value83 = 83;
        public const int Value84 = 84;
        public const int Value85 = 85;
        public const int Value86 = 86;
        public const int Value87 = 87;
        public const int Value88 = 88;
        public const int Value89 = 89;
        public const int Value90 = 90;
        public const int Value91 = 91;
        public const int Value92 = 92;
        public const int Value93 = 93;
        /// <summary>
        /// Value94 ends the lower run. Any value from 95 to 127 matches none of these names, so a
        /// lookup by name finds nothing for it.
        /// </summary>
        public const int Value94 = 94;
        /// <summary>
        /// Value128 starts the upper run at 0x80, and 128 &amp; 0x7F = 0. Value150 is 0x96, which
        /// masks to 22, so the upper run maps onto 23 entries, 0–22.
        /// </summary>
        public const int Value128 = 128;
        public const int Value129 = 129;
        public const int Value130 = 130;
        public const int Value131 = 131;
        public const int Value132 = 132;
        public const int Value133 = 133;
        public const int Value134 = 134;
        public const int Value135 = 135;
        public const int Value136 = 136;
        public const int Value137 = 137;
        public const int Value138 = 138;
        public const int Value139 = 139;
        public const int Value140 = 140;
        public const int Value141 = 141;
        public const int Value142 = 142;
        public const int Value143 = 143;
        public const int Value144 = 144;
        public const int Value145 = 145;
        public const int Value146 = 146;
        public const int Value147 = 147;
        public const int Value148 = 148;
        public const int Value149 = 149;
        /// <summary>
        /// Value150 is the largest value and fits a byte. Converted unchecked to sbyte, however,
        /// every upper-run value turns negative; for example, 128 becomes −128.
        /// </summary>
        public const int Value150 = 150;
    }
}
