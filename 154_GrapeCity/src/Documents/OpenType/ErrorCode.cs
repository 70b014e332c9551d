/*
 * Names 34 int codes in four runs: 0–8, 16–21, 29–31 and 48–63. Numbers between the runs have no
 * name, so a code that comes from elsewhere may match none of these constants.
 */
using System.Security.Cryptography;

namespace GrapeCity.Documents.OpenType
{
    internal static class ErrorCode
    {
        public const int Code0 = 0;
        public const int Code1 = 1;
        public const int Code2 = 2;
        public const int Code3 = 3;
        public const int Code4 = 4;
        public const int Code5 = 5;
        public const int Code6 = 6;
        public const int Code7 = 7;
        public const int Code8 = 8;
        /// <summary>
        /// 16 to 21 are 0x10 to 0x15, six codes sharing the upper nibble 0x10.
        /// </summary>
        public const int Code16 = 16;
        public const int Code17 = 17;
        public const int Code18 = 18;
        public const int Code19 = 19;
        public const int Code20 = 20;
        public const int Code21 = 21;
        /// <summary>
        /// 29 to 31 are 0x1D to 0x1F, the top three values below 0x20.
        /// </summary>
        public const int Code29 = 29;
        public const int Code30 = 30;
        public const int Code31 = 31;
        /// <summary>
        /// 48 to 63 are 0x30 to 0x3F. All sixteen share the upper bits 0x30, so (code &amp; 0xF0)
        /// == 0x30 selects exactly this run.
        /// </summary>
        public const int Code48 = 48;
        public const int Code49 = 49;
        public const int Code50 = 50;
        public const int Code51 = 51;
        public const int Code52 = 52;
        public const int Code53 = 53;
        public const int Code54 = 54;
        public const int Code55 = 55;
        public const int Code56 = 56;
        public const int Code57 = 57;
        public const int Code58 = 58;
        public const int Code59 = 59;
        public const int Code60 = 60;
        public const int Code61 = 61;
        public const int Code62 = 62;
        public const int Code63 = 63;
    }
}
