/*
 * Holds an offset, kana type and alignment, defaulting to 0, fullwidthKatakana and left.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    class PhoneticSettings
    {
        public uint Offset = 0;
        public KanaConversionType Type = KanaConversionType.fullwidthKatakana;
        public HorizontalJustifyMode Alignment = HorizontalJustifyMode.left;
    }
}
