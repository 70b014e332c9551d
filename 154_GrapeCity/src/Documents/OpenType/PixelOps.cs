using System;
using System.Drawing;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Pixel, colour and blend helpers of the bitmap renderer. Pixels are 32-bit ARGB values
    /// (0xAARRGGBB) with straight (not premultiplied) colour unless a name says otherwise; the
    /// float forms used by the blend and composite operations hold alpha and colour in 0..1.
    /// Several members are other names of one operation, as their callers know them.
    /// </summary>
    internal static unsafe partial class PixelOps
    {
        /// <summary>Blends a source colour (in r, g, b) with a backdrop colour, all straight 0..1.</summary>
        internal delegate void BlendOperation(ref float r, ref float g, ref float b, float dr, float dg, float db);

        /// <summary>
        /// Porter-Duff compositing: takes straight source and backdrop values and leaves
        /// premultiplied colour and the result alpha in the source arguments.
        /// </summary>
        internal delegate void csc(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db);

        #region tables

        /// <summary>Byte value to 0..1.</summary>
        internal static readonly float[] iks = CreateUnitTable();

        /// <summary>Other name of <see cref="iks"/>.</summary>
        internal static readonly float[] ByteToUnit = iks;

        /// <summary>Byte with its bit order reversed (bit 7 becomes bit 0).</summary>
        internal static readonly byte[] ikv = CreateReversedBits();

        /// <summary>Opaque grey pixel for each byte value.</summary>
        internal static readonly uint[] ikw = CreateGrayTable();

        /// <summary>Bit mask of pixel x &amp; 7 in a 1-bit row, most significant bit first.</summary>
        internal static readonly byte[] ikx = { 0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01 };

        /// <summary>Bit mask of pixel x &amp; 7 in a 1-bit row, least significant bit first.</summary>
        internal static readonly byte[] ikz = { 0x01, 0x02, 0x04, 0x08, 0x10, 0x20, 0x40, 0x80 };

        private static float[] CreateUnitTable()
        {
            var t = new float[256];
            for (int i = 0; i < 256; i++)
                t[i] = i / 255f;
            return t;
        }

        private static byte[] CreateReversedBits()
        {
            var t = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                int v = 0;
                for (int b = 0; b < 8; b++)
                    if ((i & (1 << b)) != 0)
                        v |= 0x80 >> b;
                t[i] = (byte)v;
            }
            return t;
        }

        private static uint[] CreateGrayTable()
        {
            var t = new uint[256];
            for (uint i = 0; i < 256; i++)
                t[i] = 0xff000000u | (i << 16) | (i << 8) | i;
            return t;
        }

        #endregion

        #region channel helpers

        private static uint A(uint c) => c >> 24;
        private static uint R(uint c) => (c >> 16) & 0xff;
        private static uint G(uint c) => (c >> 8) & 0xff;
        private static uint B(uint c) => c & 0xff;

        private static uint Pack(float a, float r, float g, float b)
        {
            return ((uint)ClampByte(a) << 24) | ((uint)ClampByte(r) << 16) | ((uint)ClampByte(g) << 8) | (uint)ClampByte(b);
        }

        private static int ClampByte(float v)
        {
            int i = (int)(v + 0.5f);
            return i < 0 ? 0 : i > 255 ? 255 : i;
        }

        /// <summary>Splits a straight ARGB pixel into alpha and colour, each 0..1.</summary>
        internal static void aj(uint c, out float a, out float r, out float g, out float b)
        {
            a = iks[A(c)];
            r = iks[R(c)];
            g = iks[G(c)];
            b = iks[B(c)];
        }

        /// <summary>Packs premultiplied 0..1 values into a straight ARGB pixel.</summary>
        private static uint FromPremultiplied(float a, float r, float g, float b)
        {
            if (a <= 0f)
                return 0x00ffffff;
            float k = 255f / a;
            return Pack(a * 255f, r * k, g * k, b * k);
        }

        /// <summary>True when the colour paints anything (alpha above zero).</summary>
        internal static bool IsVisible(uint color) => (color & 0xff000000) != 0;

        /// <summary>Other name of <see cref="IsVisible"/>.</summary>
        internal static bool cb(uint color) => IsVisible(color);

        internal static bool IsOpaque(uint color) => (color & 0xff000000) == 0xff000000;

        internal static bool IsFullyOpaque(uint color) => IsOpaque(color);

        internal static bool PixelIsOpaque(uint color) => IsOpaque(color);

        internal static bool PixelIsOpaque(Color color) => color.A == 255;

        /// <summary>A pixel with partial alpha, whose colour would change if premultiplied.</summary>
        internal static bool WithoutPremultiplication(uint color)
        {
            uint a = A(color);
            return a == 0xff || a == 0;
        }

        /// <summary>True when a pixel left over from a coverage pass carries any value.</summary>
        internal static bool UsageMakesValue(uint color) => IsVisible(color);

        /// <summary>Scales the colour's alpha by a coverage byte (0..255).</summary>
        internal static uint ApplyOpacity(uint color, byte coverage)
        {
            uint a = (A(color) * coverage + 127) / 255;
            return (a << 24) | (color & 0xffffff);
        }

        internal static uint CombineArgb(uint color, byte coverage) => ApplyOpacity(color, coverage);

        internal static uint ApplyMask(uint color, byte coverage) => ApplyOpacity(color, coverage);

        internal static uint MulAlpha(uint color, byte coverage) => ApplyOpacity(color, coverage);

        internal static uint MultiplyAlpha(uint color, byte coverage) => ApplyOpacity(color, coverage);

        internal static uint Norm(uint color, byte coverage) => ApplyOpacity(color, coverage);

        /// <summary>Other name of <see cref="ApplyOpacity(uint, byte)"/>.</summary>
        internal static uint v(uint color, byte coverage) => ApplyOpacity(color, coverage);

        /// <summary>Scales alpha by a 0..1 factor.</summary>
        internal static uint ApplyOpacity(uint color, float factor)
        {
            return ((uint)ClampByte(A(color) * factor) << 24) | (color & 0xffffff);
        }

        /// <summary>Premultiplies a straight pixel.</summary>
        internal static uint Premultiply(uint c)
        {
            uint a = A(c);
            if (a == 0xff)
                return c;
            return (a << 24) | (((R(c) * a + 127) / 255) << 16) | (((G(c) * a + 127) / 255) << 8) | ((B(c) * a + 127) / 255);
        }

        /// <summary>Turns a premultiplied pixel back into a straight one.</summary>
        internal static uint Unpremultiply(uint c)
        {
            uint a = A(c);
            if (a == 0xff)
                return c;
            if (a == 0)
                return 0;
            uint r = Math.Min(255u, (R(c) * 255 + a / 2) / a);
            uint g = Math.Min(255u, (G(c) * 255 + a / 2) / a);
            uint b = Math.Min(255u, (B(c) * 255 + a / 2) / a);
            return (a << 24) | (r << 16) | (g << 8) | b;
        }

        /// <summary>Premultiplies one pixel (background colours of premultiplied bitmaps).</summary>
        internal static uint ga(uint c) => Premultiply(c);

        /// <summary>Premultiplies count pixels in place.</summary>
        internal static void fz(uint* p, int count)
        {
            for (uint* end = p + count; p < end; p++)
                *p = Premultiply(*p);
        }

        /// <summary>Turns count premultiplied pixels back into straight ones in place.</summary>
        internal static void gb(uint* p, int count)
        {
            for (uint* end = p + count; p < end; p++)
                *p = Unpremultiply(*p);
        }

        /// <summary>The colour-map entry (16-bit channels) of a straight ARGB palette colour.</summary>
        internal static Imaging.PaletteEntry cu(uint color)
            => new Imaging.PaletteEntry((int)((color >> 16) & 0xFF) * 257, (int)((color >> 8) & 0xFF) * 257, (int)(color & 0xFF) * 257, (int)(color >> 24) * 257);

        /// <summary>The colour-map entry of a transparent index: the colour with alpha 0.</summary>
        internal static Imaging.PaletteEntry ct(uint color)
            => new Imaging.PaletteEntry((int)((color >> 16) & 0xFF) * 257, (int)((color >> 8) & 0xFF) * 257, (int)(color & 0xFF) * 257, 0);

        /// <summary>Swaps red and blue in count palette entries (file order BGR to ARGB) and makes them opaque.</summary>
        internal static void cp(uint* colors, int count)
        {
            for (int i = 0; i < count; i++)
            {
                uint c = colors[i];
                colors[i] = 0xff000000u | (B(c) << 16) | (G(c) << 8) | R(c);
            }
        }

        internal static void cp(uint[] colors, int count)
        {
            fixed (uint* p = colors)
                cp(p, count);
        }

        /// <summary>Linear interpolation between two colours (t from 0 to 1), channel by channel.</summary>
        internal static uint LerpColor(uint c0, uint c1, float t)
        {
            if (t <= 0f) return c0;
            if (t >= 1f) return c1;
            return Pack(A(c0) + (A(c1) - (float)A(c0)) * t, R(c0) + (R(c1) - (float)R(c0)) * t,
                G(c0) + (G(c1) - (float)G(c0)) * t, B(c0) + (B(c1) - (float)B(c0)) * t);
        }

        /// <summary>Scales an n-bit sample to 0..255.</summary>
        internal static int ScaleToByte(uint value, int bits)
        {
            if (bits >= 8)
                return (int)(value >> (bits - 8));
            uint max = (1u << bits) - 1;
            return max == 0 ? 0 : (int)((value * 255 + max / 2) / max);
        }

        internal static int ScaleToByte(int value, int bits) => ScaleToByte((uint)value, bits);

        /// <summary>Other name of <see cref="ScaleToByte(uint, int)"/>.</summary>
        internal static int cj(uint value, int bits) => ScaleToByte(value, bits);

        internal static int cj(int value, int bits) => ScaleToByte((uint)value, bits);

        #endregion

        #region normal blending (straight colour)

        /// <summary>Source over an opaque backdrop with a coverage of 0..1.</summary>
        internal static uint OpaqueBlend(uint backdrop, uint color, float coverage)
        {
            float sa = A(color) / 255f * coverage;
            float ia = 1f - sa;
            return 0xff000000u | ((uint)ClampByte(R(color) * sa + R(backdrop) * ia) << 16) |
                ((uint)ClampByte(G(color) * sa + G(backdrop) * ia) << 8) | (uint)ClampByte(B(color) * sa + B(backdrop) * ia);
        }

        /// <summary>Source over a backdrop that may be transparent, with a coverage of 0..1.</summary>
        internal static uint StraightBlend(uint backdrop, uint color, float coverage)
        {
            float sa = A(color) / 255f * coverage;
            float da = A(backdrop) / 255f;
            float oa = sa + da * (1f - sa);
            if (oa <= 0f)
                return 0x00ffffff;
            float dk = da * (1f - sa);
            return Pack(oa * 255f, (R(color) * sa + R(backdrop) * dk) / oa, (G(color) * sa + G(backdrop) * dk) / oa, (B(color) * sa + B(backdrop) * dk) / oa);
        }

        internal static uint GetOpaque(uint backdrop, uint color) => OpaqueBlend(backdrop, color, 1f);

        internal static uint GetSemiTransparent(uint backdrop, uint color) => StraightBlend(backdrop, color, 1f);

        internal static uint NormalOp(uint backdrop, uint color) => OpaqueBlend(backdrop, color, 1f);

        internal static uint NormalOpNonOpaque(uint backdrop, uint color) => StraightBlend(backdrop, color, 1f);

        internal static uint GetOpaque(uint backdrop, uint color, float coverage) => OpaqueBlend(backdrop, color, coverage);

        internal static uint GetSemiTransparent(uint backdrop, uint color, float coverage) => StraightBlend(backdrop, color, coverage);

        internal static uint NormalOp(uint backdrop, uint color, float coverage) => OpaqueBlend(backdrop, color, coverage);

        internal static uint NormalOpNonOpaque(uint backdrop, uint color, float coverage) => StraightBlend(backdrop, color, coverage);

        internal static uint NormalBlend(uint backdrop, uint color) => OpaqueBlend(backdrop, color, 1f);

        internal static uint NormalCoverageBlend(uint backdrop, uint color, float coverage) => OpaqueBlend(backdrop, color, coverage);

        internal static uint NormalNormBlend(uint backdrop, uint color) => StraightBlend(backdrop, color, 1f);

        internal static uint NormalCoverageNormBlend(uint backdrop, uint color, float coverage) => StraightBlend(backdrop, color, coverage);

        /// <summary>Full coverage over an opaque backdrop.</summary>
        internal static uint by(uint backdrop, uint color) => OpaqueBlend(backdrop, color, 1f);

        /// <summary>Partial coverage over an opaque backdrop.</summary>
        internal static uint bx(uint backdrop, uint color, float coverage) => OpaqueBlend(backdrop, color, coverage);

        /// <summary>Full coverage over a backdrop that may be transparent.</summary>
        internal static uint bw(uint backdrop, uint color) => StraightBlend(backdrop, color, 1f);

        /// <summary>Partial coverage over a backdrop that may be transparent.</summary>
        internal static uint bv(uint backdrop, uint color, float coverage) => StraightBlend(backdrop, color, coverage);

        internal static uint BlendOpaqueWithOpaqueWithUsagesValueUnmultiplied(uint backdrop, uint color) => OpaqueBlend(backdrop, color, 1f);

        internal static uint BlendOpaqueWithOverlayWithUsagesValueUnmultiplied(uint backdrop, uint color) => StraightBlend(backdrop, color, 1f);

        internal static uint BlendPixelExactOpaqueWithOpaque(uint backdrop, uint color, float coverage) => OpaqueBlend(backdrop, color, coverage);

        internal static uint BlendPixelExactOverlayWithOpaque(uint backdrop, uint color, float coverage) => StraightBlend(backdrop, color, coverage);

        /// <summary>A pixel that a clearing pass leaves: opaque white on an opaque target, else transparent.</summary>
        internal static uint ClearOp(uint backdrop, bool opaque) => opaque ? 0xffffffffu : 0x00ffffffu;

        internal static uint GetCleared(uint backdrop, bool opaque) => ClearOp(backdrop, opaque);

        internal static uint cc(uint backdrop, bool opaque) => ClearOp(backdrop, opaque);

        /// <summary>Keeps the backdrop, forcing it opaque when the target is opaque.</summary>
        internal static uint SaveBlendOpaqueWithTransparent(uint backdrop, bool opaque) => opaque ? backdrop | 0xff000000u : backdrop;

        internal static uint CreateOpaque(uint backdrop, bool opaque) => opaque ? backdrop | 0xff000000u : backdrop;

        /// <summary>Multiplies two opaque pixels channel by channel (masking by a colour).</summary>
        internal static uint PixelMultiply(uint a, uint b)
        {
            return (((A(a) * A(b) + 127) / 255) << 24) | (((R(a) * R(b) + 127) / 255) << 16) | (((G(a) * G(b) + 127) / 255) << 8) | ((B(a) * B(b) + 127) / 255);
        }

        internal static uint OpaqueMultiply(uint pixel, bool opaque) => opaque ? pixel | 0xff000000u : pixel;

        /// <summary>Filters a pixel by a mask pixel: the alpha is multiplied, the colour kept.</summary>
        internal static uint PixelFilter(uint pixel, uint mask)
        {
            return (((A(pixel) * A(mask) + 127) / 255) << 24) | (pixel & 0xffffff);
        }

        internal static uint PixelMul(uint pixel, uint mask, float coverage) => ApplyOpacity(PixelMultiply(pixel, mask), coverage);

        internal static uint PixelFilterAlpha(uint pixel, uint mask, float coverage) => ApplyOpacity(PixelFilter(pixel, mask), coverage);

        #endregion

        #region blend modes

        internal static BlendOperation GetBlendOperation(BlendMode mode)
        {
            switch (mode)
            {
                case BlendMode.Multiply: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { r *= dr; g *= dg; b *= db; };
                case BlendMode.Screen: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { r = Screen(dr, r); g = Screen(dg, g); b = Screen(db, b); };
                case BlendMode.Overlay: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { r = HardLight(r, dr); g = HardLight(g, dg); b = HardLight(b, db); };
                case BlendMode.Darken: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { r = Math.Min(r, dr); g = Math.Min(g, dg); b = Math.Min(b, db); };
                case BlendMode.Lighten: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { r = Math.Max(r, dr); g = Math.Max(g, dg); b = Math.Max(b, db); };
                case BlendMode.ColorDodge: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { r = ColorDodge(dr, r); g = ColorDodge(dg, g); b = ColorDodge(db, b); };
                case BlendMode.ColorBurn: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { r = ColorBurn(dr, r); g = ColorBurn(dg, g); b = ColorBurn(db, b); };
                case BlendMode.HardLight: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { r = HardLight(dr, r); g = HardLight(dg, g); b = HardLight(db, b); };
                case BlendMode.SoftLight: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { r = SoftLight(dr, r); g = SoftLight(dg, g); b = SoftLight(db, b); };
                case BlendMode.Difference: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { r = Math.Abs(dr - r); g = Math.Abs(dg - g); b = Math.Abs(db - b); };
                case BlendMode.Exclusion: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { r = dr + r - 2 * dr * r; g = dg + g - 2 * dg * g; b = db + b - 2 * db * b; };
                case BlendMode.Hue: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { SetSat(ref r, ref g, ref b, Sat(dr, dg, db)); SetLum(ref r, ref g, ref b, Lum(dr, dg, db)); };
                case BlendMode.Saturation: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { float s = Sat(r, g, b); r = dr; g = dg; b = db; SetSat(ref r, ref g, ref b, s); SetLum(ref r, ref g, ref b, Lum(dr, dg, db)); };
                case BlendMode.Color: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { SetLum(ref r, ref g, ref b, Lum(dr, dg, db)); };
                case BlendMode.Luminosity: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { float l = Lum(r, g, b); r = dr; g = dg; b = db; SetLum(ref r, ref g, ref b, l); };
                default: return (ref float r, ref float g, ref float b, float dr, float dg, float db) => { };
            }
        }

        internal static BlendOperation GetBlendFunc(BlendMode mode) => GetBlendOperation(mode);

        internal static BlendOperation GetBlendFuncBetween(BlendMode mode) => GetBlendOperation(mode);

        internal static BlendOperation ak(BlendMode mode) => GetBlendOperation(mode);

        private static float Screen(float cb, float cs) => cb + cs - cb * cs;

        private static float HardLight(float cb, float cs) => cs <= 0.5f ? cb * 2 * cs : Screen(cb, 2 * cs - 1);

        private static float ColorDodge(float cb, float cs)
        {
            if (cb == 0f) return 0f;
            if (cs >= 1f) return 1f;
            return Math.Min(1f, cb / (1f - cs));
        }

        private static float ColorBurn(float cb, float cs)
        {
            if (cb >= 1f) return 1f;
            if (cs <= 0f) return 0f;
            return 1f - Math.Min(1f, (1f - cb) / cs);
        }

        private static float SoftLight(float cb, float cs)
        {
            if (cs <= 0.5f)
                return cb - (1 - 2 * cs) * cb * (1 - cb);
            float d = cb <= 0.25f ? ((16 * cb - 12) * cb + 4) * cb : (float)Math.Sqrt(cb);
            return cb + (2 * cs - 1) * (d - cb);
        }

        private static float Lum(float r, float g, float b) => 0.3f * r + 0.59f * g + 0.11f * b;

        private static float Sat(float r, float g, float b) => Math.Max(r, Math.Max(g, b)) - Math.Min(r, Math.Min(g, b));

        private static void SetLum(ref float r, ref float g, ref float b, float l)
        {
            float d = l - Lum(r, g, b);
            r += d; g += d; b += d;
            float lum = Lum(r, g, b);
            float n = Math.Min(r, Math.Min(g, b));
            float x = Math.Max(r, Math.Max(g, b));
            if (n < 0f)
            {
                r = lum + (r - lum) * lum / (lum - n);
                g = lum + (g - lum) * lum / (lum - n);
                b = lum + (b - lum) * lum / (lum - n);
            }
            if (x > 1f)
            {
                r = lum + (r - lum) * (1 - lum) / (x - lum);
                g = lum + (g - lum) * (1 - lum) / (x - lum);
                b = lum + (b - lum) * (1 - lum) / (x - lum);
            }
        }

        private static void SetSat(ref float r, ref float g, ref float b, float s)
        {
            float max = Math.Max(r, Math.Max(g, b));
            float min = Math.Min(r, Math.Min(g, b));
            if (max > min)
            {
                r = (r - min) * s / (max - min);
                g = (g - min) * s / (max - min);
                b = (b - min) * s / (max - min);
            }
            else
            {
                r = g = b = 0f;
            }
        }

        #endregion

        #region Porter-Duff composites (straight in, premultiplied out)

        /// <summary>Clear.</summary>
        internal static void bg(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db)
        {
            sa = sr = sg = sb = 0f;
        }

        /// <summary>Copy.</summary>
        internal static void bh(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db)
        {
            sr *= sa; sg *= sa; sb *= sa;
        }

        /// <summary>Bounded copy: the source where it has alpha, the backdrop elsewhere.</summary>
        internal static void bi(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db)
        {
            if (sa > 0f)
            {
                sr *= sa; sg *= sa; sb *= sa;
            }
            else
            {
                sa = da; sr = dr * da; sg = dg * da; sb = db * da;
            }
        }

        /// <summary>Destination.</summary>
        internal static void bj(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db)
        {
            sa = da; sr = dr * da; sg = dg * da; sb = db * da;
        }

        private static void Combine(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db, float fs, float fd)
        {
            float ra = sa * fs + da * fd;
            sr = sr * sa * fs + dr * da * fd;
            sg = sg * sa * fs + dg * da * fd;
            sb = sb * sa * fs + db * da * fd;
            sa = ra;
        }

        /// <summary>Source over.</summary>
        internal static void bk(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db) => Combine(ref sa, ref sr, ref sg, ref sb, da, dr, dg, db, 1f, 1f - sa);

        /// <summary>Destination over.</summary>
        internal static void bl(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db) => Combine(ref sa, ref sr, ref sg, ref sb, da, dr, dg, db, 1f - da, 1f);

        /// <summary>Source in.</summary>
        internal static void bm(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db) => Combine(ref sa, ref sr, ref sg, ref sb, da, dr, dg, db, da, 0f);

        /// <summary>Destination in.</summary>
        internal static void bn(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db) => Combine(ref sa, ref sr, ref sg, ref sb, da, dr, dg, db, 0f, sa);

        /// <summary>Source out.</summary>
        internal static void bo(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db) => Combine(ref sa, ref sr, ref sg, ref sb, da, dr, dg, db, 1f - da, 0f);

        /// <summary>Destination out.</summary>
        internal static void bp(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db) => Combine(ref sa, ref sr, ref sg, ref sb, da, dr, dg, db, 0f, 1f - sa);

        /// <summary>Source atop.</summary>
        internal static void bq(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db) => Combine(ref sa, ref sr, ref sg, ref sb, da, dr, dg, db, da, 1f - sa);

        /// <summary>Destination atop.</summary>
        internal static void br(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db) => Combine(ref sa, ref sr, ref sg, ref sb, da, dr, dg, db, 1f - da, sa);

        /// <summary>Xor.</summary>
        internal static void bs(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db) => Combine(ref sa, ref sr, ref sg, ref sb, da, dr, dg, db, 1f - da, 1f - sa);

        /// <summary>Lighter (plus), clamped.</summary>
        internal static void bt(ref float sa, ref float sr, ref float sg, ref float sb, float da, float dr, float dg, float db)
        {
            Combine(ref sa, ref sr, ref sg, ref sb, da, dr, dg, db, 1f, 1f);
            sa = Math.Min(1f, sa);
            sr = Math.Min(sa, sr); sg = Math.Min(sa, sg); sb = Math.Min(sa, sb);
        }

        #endregion

        #region whole-bitmap colour operations

        internal static void AdjustBrightness(uint* p, int count, int brightness)
        {
            for (uint* end = p + count; p < end; p++)
            {
                uint c = *p;
                *p = (c & 0xff000000) | ((uint)ClampByte(R(c) + brightness) << 16) | ((uint)ClampByte(G(c) + brightness) << 8) | (uint)ClampByte(B(c) + brightness);
            }
        }

        internal static void AdjustContrast(uint* p, int count, float factor)
        {
            for (uint* end = p + count; p < end; p++)
            {
                uint c = *p;
                *p = (c & 0xff000000) | ((uint)ClampByte((R(c) - 128f) * factor + 128f) << 16) | ((uint)ClampByte((G(c) - 128f) * factor + 128f) << 8) | (uint)ClampByte((B(c) - 128f) * factor + 128f);
            }
        }

        internal static void AdjustBrightnessContrast(uint* p, int count, int brightness, float factor)
        {
            for (uint* end = p + count; p < end; p++)
            {
                uint c = *p;
                *p = (c & 0xff000000) | ((uint)ClampByte((R(c) + brightness - 128f) * factor + 128f) << 16) |
                    ((uint)ClampByte((G(c) + brightness - 128f) * factor + 128f) << 8) | (uint)ClampByte((B(c) + brightness - 128f) * factor + 128f);
            }
        }

        /// <summary>Applies a 5x4 colour matrix (rows R, G, B, A, offset) to count pixels.</summary>
        internal static void ApplyColorMatrix(uint* p, Imaging.ColorMatrix5x4 m, int count)
        {
            for (uint* end = p + count; p < end; p++)
            {
                uint c = *p;
                float r = R(c) / 255f, g = G(c) / 255f, b = B(c) / 255f, a = A(c) / 255f;
                float nr = r * m.M11 + g * m.M21 + b * m.M31 + a * m.M41 + m.M51;
                float ng = r * m.M12 + g * m.M22 + b * m.M32 + a * m.M42 + m.M52;
                float nb = r * m.M13 + g * m.M23 + b * m.M33 + a * m.M43 + m.M53;
                float na = r * m.M14 + g * m.M24 + b * m.M34 + a * m.M44 + m.M54;
                *p = Pack(na * 255f, nr * 255f, ng * 255f, nb * 255f);
            }
        }

        internal static void dh(uint* p, Imaging.ColorMatrix5x4 m, int count) => ApplyColorMatrix(p, m, count);

        internal static void AssertValidValue(float value)
        {
            if (float.IsNaN(value) || float.IsInfinity(value))
                throw new ArgumentOutOfRangeException(nameof(value));
        }

        /// <summary>Refuses a matrix with a NaN or infinite element.</summary>
        internal static void AssertValidValue(System.Numerics.Matrix3x2 value)
        {
            AssertValidValue(value.M11);
            AssertValidValue(value.M12);
            AssertValidValue(value.M21);
            AssertValidValue(value.M22);
            AssertValidValue(value.M31);
            AssertValidValue(value.M32);
        }

        #endregion
    }
}
