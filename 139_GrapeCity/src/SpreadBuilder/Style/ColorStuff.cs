/*
 * Color helpers for the BIFF palette. COLORREF packs a color as 0x00BBGGRR, with red in the low
 * byte and blue in bits 16–23, and its implicit conversions move between that form, a plain uint
 * and System.Drawing.Color. ColorStuff pulls the channels out of that layout, converts them to
 * integer HLS or to a Lab-style space, and measures the Euclidean distance in that space between a
 * precomputed Lab triple and a COLORREF. The 56-entry biff8ColorPalette uses the same layout and
 * lists the eight named colors first.
 */
using System;

namespace GrapeCity.SpreadBuilder.Style
{
    internal class ColorStuff
    {
        public const int STDCOLOR_COUNT = 56;

        /// <summary>
        /// The byte cast keeps only the low byte of val and ignores the upper 24 bits.
        /// </summary>
        public static byte GetRValue(COLORREF rgb)
        {
            return (byte)rgb.val;
        }
        /// <summary>
        /// The UInt16 cast keeps the low two bytes, and shifting right by 8 then leaves green.
        /// </summary>
        public static byte GetGValue(COLORREF rgb)
        {
            return (byte)(((UInt16)rgb.val) >> 8);
        }
        /// <summary>
        /// Shifting by 16 leaves blue plus any top byte, and the byte cast drops the top byte.
        /// </summary>
        public static byte GetBValue(COLORREF rgb)
        {
            return (byte)(rgb.val >> 16);
        }
        /// <summary>
        /// Produces integer HLS on a 240 scale, rounding each division by adding half the divisor
        /// first. Red 0x0000FF traces as cMax 255 and cMin 0, L = 61455 / 510 = 120, S = 61327 /
        /// 255 = 240, Rdelta 0 with Gdelta and Bdelta 40, and H = (40 − 40 + 240) % 240 = 0.
        /// </summary>
        public static void GetHLSFromRGB(COLORREF color, ref byte H, ref byte L, ref byte S)
        {
            // I: R in 0..255, G in 0..255, B in 0..255 -> L in 0..255, S in 0..255, H in 0..239 
            // Convert Screen RGB to Screen HLS 
            Int16 R, G, B;
            // get R, G, and B out of DWORD 
            R = GetRValue(color);
            G = GetGValue(color);
            B = GetBValue(color);
            // calculate lightness 
            Byte cMax = (Byte)Math.Max(Math.Max(R, G), B);
            Byte cMin = (Byte)Math.Min(Math.Min(R, G), B);
            // Because cMax + cMin is at most 510, L runs from 0 to 240, and adding 255 rounds
            // halves up.
            L = (byte)(((cMax + cMin) * 240 + 255) / 510);
            // r=g=b --> achromatic case 
            if (cMax == cMin)
            {
                // saturation 
                S = 0;
                // hue 
                H = 160; //(HSLMAX*2/3)
            }
            else
            {
                // chromatic case 
                // saturation 
                if (L <= 120)
                {
                    // The two branches divide by cMax + cMin or by 510 − cMax − cMin, and neither
                    // is zero here because the chromatic case has cMax > cMin.
                    S = (byte)(((cMax - cMin) * (int)240 + (cMax + cMin) / 2) / (cMax + cMin));
                }
                else
                {
                    S = (byte)(((cMax - cMin) * (int)240 + (2 * 255 - cMax - cMin) / 2) / (2 * 255 - cMax - cMin));
                }
                // hue 
                Int16 Rdelta = (Int16)(((cMax - R) * (int)40 + (cMax - cMin) / 2) / (cMax - cMin));
                Int16 Gdelta = (Int16)(((cMax - G) * (int)40 + (cMax - cMin) / 2) / (cMax - cMin));
                Int16 Bdelta = (Int16)(((cMax - B) * (int)40 + (cMax - cMin) / 2) / (cMax - cMin));
                // The hue sector starts at 0, 80 or 160 depending on which channel is largest; a
                // tie goes to red first, then green.
                if (R == cMax)
                {
                    H = (byte)((Bdelta - Gdelta + 240) % 240);
                }
                else if (G == cMax)
                {
                    H = (byte)(80 + Rdelta - Bdelta);
                }
                else
                {
                    H = (byte)(160 + Gdelta - Rdelta);
                }
                if (H < 0) { H = (byte)(H + 240); };
                if (H > 240) { H = (byte)(H - 240); }
            }
        }

        /// <summary>
        /// The channels, scaled to 0–1, are linearized, mixed into X, Y and Z, divided by 95.047,
        /// 100 and 108.883, passed through GammaXYZ and finally combined into L, A and B. White
        /// gives Y = 1.0 and so L = 10.
        /// </summary>
        public static void GetLabFromRGB(COLORREF color, ref double L, ref double A, ref double B)
        {
            double R = (double)GetRValue(color) / 0xFF;
            double G = (double)GetGValue(color) / 0xFF;
            double bval = (double)GetBValue(color) / 0xFF;

            R = GammaRGB(R);
            G = GammaRGB(G);
            bval = GammaRGB(bval);

            double X = 0.4124 * R + 0.3576 * G + 0.1805 * bval;
            double Y = 0.2126 * R + 0.7152 * G + 0.0722 * bval;
            double Z = 0.0193 * R + 0.1192 * G + 0.9505 * bval;

            X /= 95.047;
            Y /= 100.0;
            Z /= 108.883;

            X = GammaXYZ(X);
            Y = GammaXYZ(Y);
            Z = GammaXYZ(Z);


            // GammaXYZ never returns less than 16/116 for input that is not negative, so √Y is
            // never zero here, even for black.
            L = 10.0 * Math.Sqrt(Y);
            A = 17.5 * ((1.02 * X - Y) / Math.Sqrt(Y));
            B = 7.0 * ((Y - 0.847 * Z) / Math.Sqrt(Y));
        }

        /// <summary>
        /// Applies the sRGB curve (linear at or below 0.04045, power 2.4 above it), then scales by
        /// 100 so the matrix output lands on a 0–100 scale.
        /// </summary>
        private static double GammaRGB(double x)
        {
            if (x > 0.04045)
                x = Math.Pow((x + 0.055) / 1.055, 2.4);
            else
                x = x / 12.92;
            x *= 100.0;
            return x;
        }

        /// <summary>
        /// Takes the cube root above 0.008856 and otherwise uses the linear segment 7.787x +
        /// 16/116.
        /// </summary>
        private static double GammaXYZ(double x)
        {
            if (x > 0.008856)
                x = Math.Pow(x, 1.0 / 3.0);
            else
                x = 7.787 * x + 16.0 / 116.0;

            return x;
        }

        /// <summary>
        /// The reference color arrives already in Lab, so only color1 is converted on each call;
        /// the result is 0 when color1 converts to exactly that triple.
        /// </summary>
        public static double ColorDifference(double lab_L, double lab_A, double lab_B, COLORREF color1)
        {
            double color1_L = 0, color1_A = 0, color1_B = 0;
            GetLabFromRGB(color1, ref color1_L, ref color1_A, ref color1_B);
            return Math.Sqrt(
                Math.Pow(color1_L - lab_L, 2) +
                Math.Pow(color1_A - lab_A, 2) +
                Math.Pow(color1_B - lab_B, 2)
            );
        }

        /// <summary>
        /// Because of the 0x00BBGGRR layout, red is 0x0000FF and blue is 0xFF0000.
        /// </summary>
        public static readonly COLORREF BIFFCOLOR_BLACK = new COLORREF(0x000000);
        public static readonly COLORREF BIFFCOLOR_WHITE = new COLORREF(0xFFFFFF);
        public static readonly COLORREF BIFFCOLOR_RED = new COLORREF(0x0000FF);
        public static readonly COLORREF BIFFCOLOR_GREEN = new COLORREF(0x00FF00);
        public static readonly COLORREF BIFFCOLOR_BLUE = new COLORREF(0xFF0000);
        public static readonly COLORREF BIFFCOLOR_YELLOW = new COLORREF(0x00FFFF);
        public static readonly COLORREF BIFFCOLOR_MAGENTA = new COLORREF(0xFF00FF);
        public static readonly COLORREF BIFFCOLOR_CYAN = new COLORREF(0xFFFF00);

        /// <summary>
        /// These hold the indexes 0–7 rather than RGB values, and they match the positions of the
        /// eight named colors at the start of biff8ColorPalette.
        /// </summary>
        public static readonly COLORREF BIFFINDEXCOLOR_BLACK = new COLORREF(0x00);
        public static readonly COLORREF BIFFINDEXCOLOR_WHITE = new COLORREF(0x01);
        public static readonly COLORREF BIFFINDEXCOLOR_RED = new COLORREF(0x02);
        public static readonly COLORREF BIFFINDEXCOLOR_GREEN = new COLORREF(0x03);
        public static readonly COLORREF BIFFINDEXCOLOR_BLUE = new COLORREF(0x04);
        public static readonly COLORREF BIFFINDEXCOLOR_YELLOW = new COLORREF(0x05);
        public static readonly COLORREF BIFFINDEXCOLOR_MAGENTA = new COLORREF(0x06);
        public static readonly COLORREF BIFFINDEXCOLOR_CYAN = new COLORREF(0x07);

        /// <summary>
        /// Holds 56 entries, matching STDCOLOR_COUNT, and some values appear more than once.
        /// </summary>
        public static readonly COLORREF[] biff8ColorPalette =
        {
            BIFFCOLOR_BLACK, BIFFCOLOR_WHITE, BIFFCOLOR_RED, BIFFCOLOR_GREEN, BIFFCOLOR_BLUE, BIFFCOLOR_YELLOW, BIFFCOLOR_MAGENTA, 
            BIFFCOLOR_CYAN, (COLORREF)0x000080, (COLORREF)0x008000, (COLORREF)0x800000, (COLORREF)0x008080, (COLORREF)0x800080, 
            (COLORREF)0x808000, (COLORREF)0xC0C0C0, (COLORREF)0x808080, (COLORREF)0xFF9999, (COLORREF)0x663399, (COLORREF)0xCCFFFF, 
            (COLORREF)0xFFFFCC, (COLORREF)0x660066, (COLORREF)0x8080FF, (COLORREF)0xCC6600, (COLORREF)0xFFCCCC, (COLORREF)0x800000, 
            (COLORREF)0xFF00FF, (COLORREF)0x00FFFF, (COLORREF)0xFFFF00, (COLORREF)0x800080, (COLORREF)0x000080, (COLORREF)0x808000, 
            (COLORREF)0xFF0000, (COLORREF)0xFFCC00, (COLORREF)0xFFFFCC, (COLORREF)0xCCFFCC, (COLORREF)0x99FFFF, (COLORREF)0xFFCC99, 
            (COLORREF)0xCC99FF, (COLORREF)0xFF99CC, (COLORREF)0x99CCFF, (COLORREF)0xFF6633, (COLORREF)0xCCCC33, (COLORREF)0x00CC99, 
            (COLORREF)0x00CCFF, (COLORREF)0x0099FF, (COLORREF)0x0066FF, (COLORREF)0x996666, (COLORREF)0x969696, (COLORREF)0x663300, 
            (COLORREF)0x669933, (COLORREF)0x003300, (COLORREF)0x003333, (COLORREF)0x003399, (COLORREF)0x663399, (COLORREF)0x993333, (COLORREF)0x333333
        };

    }

    /// <summary>
    /// Equality and hashing use val alone, all 32 bits of it.
    /// </summary>
    internal struct COLORREF
    {
        public uint val;

        public COLORREF(uint colorInt)
        {
            this.val = colorInt;
        }

        public static implicit operator uint(COLORREF cRef)
        {
            return cRef.val;
        }

        public static implicit operator COLORREF(uint iColor)
        {
            return new COLORREF(iColor);
        }

        /// <summary>
        /// The alpha channel is dropped, and R goes to the low byte.
        /// </summary>
        public static implicit operator COLORREF(System.Drawing.Color oColor)
        {
            return new COLORREF((uint)(((uint)oColor.B) << 0x10 | ((uint)oColor.G) << 0x08 | oColor.R));
        }

        /// <summary>
        /// FromArgb with three arguments sets alpha to 255, so a round trip through COLORREF makes
        /// any color opaque.
        /// </summary>
        public static implicit operator System.Drawing.Color(COLORREF cRef)
        {
            return System.Drawing.Color.FromArgb(
                ColorStuff.GetRValue(cRef),
                ColorStuff.GetGValue(cRef),
                ColorStuff.GetBValue(cRef)
                );
        }

        /// <summary>
        /// Compares all 32 bits of val, including the top byte that the channel getters ignore, so
        /// two values with the same RGB can still compare unequal.
        /// </summary>
        public static bool operator ==(COLORREF colA, COLORREF colB)
        {
            return colA.Equals(colB);
        }

        public static bool operator !=(COLORREF colA, COLORREF colB)
        {
            return !colA.Equals(colB);
        }

        public override bool Equals(object obj)
        {
            return (obj is COLORREF) ? Equals((COLORREF)obj) : false;
        }

        public bool Equals(COLORREF other)
        {
            return other.val.Equals(this.val);
        }

        public override int GetHashCode()
        {
            return val.GetHashCode();
        }
    }
}
