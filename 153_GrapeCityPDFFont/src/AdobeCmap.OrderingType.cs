using System;

namespace GrapeCity.PDF.Font
{
    public partial class AdobeCmap
    {
        /// <summary>
        /// Which map or script a character belongs to. The low bits are flags that can be combined
        /// (ASCII and the four Adobe CJK character collections); each script is a value of its own
        /// above them, so a script never tests true against a flag.
        /// </summary>
        [Flags]
        public enum OrderingType
        {
            Ascii = 0x1,
            Japan1 = 0x2,
            CNS1 = 0x4,
            GB1 = 0x8,
            Korea1 = 0x10,

            Armenian = 0x100,
            Hebrew = 0x200,
            Arabic = 0x300,
            Devanagari = 0x400,
            Bengali = 0x500,
            Gurmukhi = 0x600,
            Gujarati = 0x700,
            Oriya = 0x800,
            Tamil = 0x900,
            Telugu = 0xA00,
            Kannada = 0xB00,
            Malayalam = 0xC00,
            Sinhala = 0xD00,
            Thai = 0xE00,
            Lao = 0xF00,
            Tibetan = 0x1000,
            Myanmar = 0x1100,
            Georgian = 0x1200,
            Ethiopic = 0x1300,
            Khmer = 0x1400,
            Mongolian = 0x1500,
            Arabic_Urdu = 0x1600,
        }

        /// <summary>
        /// Adobe-CNS1 to CID map; like the other collections its map data is empty here.
        /// </summary>
        internal partial class AdobeCmapCNS1 : AdobeCmapBase
        {
            internal AdobeCmapCNS1() : base("")
            {
            }
        }
    }
}
