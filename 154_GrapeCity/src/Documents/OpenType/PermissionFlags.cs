/*
 * Int bit flags, plus multi-bit masks and lettered aliases over the same bits. Bits 0–4 and 8–26
 * have single-bit names, while bits 5–7 exist only as the Mask224 field. Test a mask with (value &
 * mask) == expected, because HasFlag on a mask is true only when all of its bits are set.
 */
using System;

namespace GrapeCity.Documents.OpenType
{
    [Flags]
    internal enum PermissionFlags
    {
        None = 0,
        Flag1 = 1,
        Flag2 = 2,
        Flag4 = 4,
        Flag8 = 8,
        Flag16 = 16,
        /// <summary>
        /// Mask24 is Flag8 | Flag16, the two highest of the low single bits.
        /// </summary>
        Mask24 = 24,
        Mask224 = 224,
        Flag256 = 256,
        Flag512 = 512,
        Flag1024 = 1024,
        Flag2048 = 2048,
        Flag4096 = 4096,
        Flag8192 = 8192,
        Flag16384 = 16384,
        Flag32768 = 32768,
        Mask49152 = 32768 + 16384,
        Flag65536 = 65536,
        Flag131072 = 131072,
        Flag262144 = 262144,
        Flag524288 = 524288,
        Flag1048576 = 1048576,
        Flag2097152 = 2097152,
        Flag4194304 = 4194304,
        Flag8388608 = 8388608,
        Flag16777216 = 16777216,
        Flag33554432 = 33554432,
        Flag67108864 = 67108864,
        Mask63162879 = 63162879,
        Mask63950847 = 63950847,
        /// <summary>
        /// Mask182275 is b|c|l|o|p|r, that is 1 + 2 + 2048 + 16384 + 32768 + 131072. Mask183811
        /// adds 512 and 1024, the j and k bits.
        /// </summary>
        Mask182275 = 182275,
        Mask183811 = 183811,
        Mask30212124 = 30212124,
        // The names the text format's callers use; the single bits go in the order of the letters
        // (the vertical position pair o|p is Mask49152, the glyph widths field h is Mask224).
        b = Flag1, c = Flag2, d = Flag4, e = Flag8, f = Flag16, h = Mask224,
        i = Flag256, j = Flag512, k = Flag1024, l = Flag2048, m = Flag4096, n = Flag8192,
        o = Flag16384, p = Flag32768, q = Flag65536, r = Flag131072, s = Flag262144, t = Flag524288,
        u = Flag1048576, v = Flag2097152, w = Flag4194304, x = Flag8388608, y = Flag16777216,
        /// <summary>
        /// ab (bit 27) and DisableAutomaticBaseline (bit 28) have no Flag name. When several names
        /// share one value, Enum.ToString may print any one of them.
        /// </summary>
        z = Flag33554432, aa = Flag67108864, ab = 134217728,
        Subscript = o, Superscript = p, VerticalPositionMask = Mask49152,
        LocalFontBaselineOffset = q, DisableAutomaticBaseline = 268435456,
    }
}
