/*
 * Provides color helpers for the COLORREF layout. They extract single bytes, convert to hue,
 * lightness and saturation on a 0 to 240 scale, convert to a Lab-style triple and measure the
 * Euclidean distance between such triples. ColorDifference converts only its color argument and
 * takes the other triple ready-made, so one reference triple can be measured against many colors.
 * The class also holds fixed color values, their palette indices and a 56-entry palette table.
 */
using System;

namespace GrapeCity.SpreadBuilder.Style
{
	internal class ColorStuff
	{
		public static byte GetRValue(COLORREF rgb)
		{
			return (byte)rgb.val;
		}

		public static byte GetGValue(COLORREF rgb)
		{
			return (byte)(((ushort)rgb.val) >> 8);
		}

		public static byte GetBValue(COLORREF rgb)
		{
			return ((byte)((rgb.val) >> 16));
		}

		public static void GetHLSFromRGB(COLORREF color, ref byte H, ref byte L, ref byte S)
		{
			byte r = ColorStuff.GetRValue(color);
			byte g = ColorStuff.GetGValue(color);
			byte b = ColorStuff.GetBValue(color);

			byte cMax = (byte)Math.Max(Math.Max(r,g),b);
			byte cMin = (byte)Math.Min(Math.Min(r,g),b);

			// Maps cMax+cMin (0..510) onto 0..240, with the added 255 rounding to nearest; pure
			// red 0xff gives (255*240+255)/510 = 120.
			L = (byte)((((cMax + cMin) * 240) + 255) / 510);

			// Gray has no hue, so S is 0 and H is fixed at 160. Returning here keeps the deltas
			// below from dividing by cMax-cMin = 0.
			if (cMax == cMin)
			{
				S = 0;
				H = 160;
				return;
			}
			// Saturation is divided by cMax+cMin in the darker half and by 510-cMax-cMin in the
			// lighter half; for pure red, (255*240+127)/255 = 240.
			if (L <= 120)
			{
				S = (byte)((((cMax - cMin)*240)+((cMax+cMin)/2))/(cMax+cMin));
			}
			else
			{
				S=(byte)((((cMax - cMin)*240)+((510-cMax-cMin)/2))/(510-cMax-cMin));
			}
			// Each delta is how far a channel sits below the maximum, scaled to 0..40 with
			// rounding. Pure red gives Rdelta 0, Gdelta 40 and Bdelta 40, so H = (40-40+240)%240 =
			// 0.
			short Rdelta = (short)(((((cMax - r)*40)+((cMax-cMin)/2))/(cMax-cMin)));
			short Gdelta = (short)(((((cMax - g)*40)+((cMax-cMin)/2))/(cMax-cMin))); 
			short Bdelta = (short)(((((cMax - b)*40)+((cMax-cMin)/2))/(cMax-cMin))); 

			if(r == cMax)
			{
				H = (byte)((Bdelta - Gdelta + 240) % 240); 
			}
			else if (g == cMax)
			{
				H = (byte)(80 + Rdelta - Bdelta); 
			}
			else
			{
				H = (byte)(160 + Gdelta - Rdelta); 
			}

			if(H < 0)
			{
				H = (byte)(H + 240);
			}

			if(H > 240)
			{
				H = (byte)(H-240);
			}
		}

		public static void GetLabFromRGB(COLORREF color, ref double L, ref double A, ref double B)
		{
			// Channels are normalized to 0..1, then linearized and scaled to 0..100 by GammaRGB
			// and mixed into X, Y, Z. Dividing by the reference white gives about 1 for each when
			// the input is white.
			double R = ((double)ColorStuff.GetRValue(color))/255.0d;
			double G = ((double)ColorStuff.GetGValue(color))/255.0d;
			double Blue = ((double)ColorStuff.GetBValue(color))/255.0d;

			R = GammaRGB(R);
			G = GammaRGB(G);
			Blue = GammaRGB(Blue);

			double X = (R * 0.4124) + (G * 0.3576) + (Blue * 0.1805);
			double Y = (R * 0.2126) + (G * 0.7152) + (Blue * 0.0722);
			double Z = (R * 0.0193) + (G * 0.1192) + (Blue * 0.9505);

			X = X/95.047;
			Y = Y/100.0d;
			Z = Z/108.883;

			X = GammaXYZ(X);
			Y = GammaXYZ(Y);
			Z = GammaXYZ(Z);

			// For black, X, Y and Z are 0 and GammaXYZ turns them into its linear-segment
			// constant, so Math.Sqrt(Y) is never zero here.
			L= 10 * Math.Sqrt(Y); 
			A= 17.5 * (((1.02 * X) - Y) / Math.Sqrt(Y));
			B= 7 * ((Y - (0.847 * Z)) / Math.Sqrt(Y));

		}

		//helper method for color stuff.	
		private static double GammaRGB(double x)
		{
			if(x > 0.04045)
			{
				x = Math.Pow((x + 0.055)/1.055,2.4);
			}
			else
			{
				x = x / 12.92;
			}
			x = x * 100;
			return x;
		}


		//helper method for color stuff
		private static double GammaXYZ(double x)
		{
			// Uses a cube root above the threshold and a straight line below it, as in the CIE
			// L*a*b* f(t) function.
			if(x > 0.008856)
			{
				return Math.Pow(x,0.3333333333333333);
			}
			else
			{
				return ((7.787 * x) + (0.13793103448275862));
			}
		}

		public static double ColorDifference(double lab_L, double lab_A, double lab_B, COLORREF color1)
		{
			double lab1_L = 0.0d; //low precision
			double lab1_A = 0.0d;
			double lab1_B = 0.0d;

			ColorStuff.GetLabFromRGB(color1,ref lab1_L,ref lab1_A,ref lab1_B);

			// Plain Euclidean distance over the three coordinates; a color measured against its
			// own triple gives 0.
			return Math.Sqrt(Math.Pow(lab1_L - lab_L,2) + Math.Pow(lab1_A - lab_A,2) + Math.Pow(lab1_B - lab_B,2));
		}

		/// <summary>
		/// These values use the COLORREF layout, so red is 0xff in the low byte and blue is
		/// 0xff0000.
		/// </summary>
		public static readonly COLORREF BIFFCOLOR_BLACK = (COLORREF)0x0;
		public static readonly COLORREF BIFFCOLOR_WHITE = (COLORREF)0xffffff;
		public static readonly COLORREF BIFFCOLOR_RED = (COLORREF)0xff;
		public static readonly COLORREF BIFFCOLOR_GREEN = (COLORREF)0xff00;
		public static readonly COLORREF BIFFCOLOR_BLUE = (COLORREF)0xff0000;
		public static readonly COLORREF BIFFCOLOR_YELLOW = (COLORREF)0xffff;
		public static readonly COLORREF BIFFCOLOR_MAGENTA = (COLORREF)0xff00ff;
		public static readonly COLORREF BIFFCOLOR_CYAN = (COLORREF)0xffff00;

		/// <summary>
		/// Palette positions 0 to 7, whose entries in biff8ColorPalette are the eight colors above
		/// in the same order.
		/// </summary>
		public static readonly COLORREF BIFFINDEXCOLOR_BLACK = (COLORREF)0;
		public static readonly COLORREF BIFFINDEXCOLOR_WHITE = (COLORREF)1;
		public static readonly COLORREF BIFFINDEXCOLOR_RED = (COLORREF)2;
		public static readonly COLORREF BIFFINDEXCOLOR_GREEN = (COLORREF)3;
		public static readonly COLORREF BIFFINDEXCOLOR_BLUE = (COLORREF)4;
		public static readonly COLORREF BIFFINDEXCOLOR_YELLOW = (COLORREF)5;
		public static readonly COLORREF BIFFINDEXCOLOR_MAGENTA = (COLORREF)6;
		public static readonly COLORREF BIFFINDEXCOLOR_CYAN = (COLORREF)7;

		public const int STDCOLOR_COUNT = 56;

		/// <summary>
		/// Seven rows of eight give STDCOLOR_COUNT entries. Some colors appear more than once, so a
		/// value can occur at more than one index.
		/// </summary>
		public static readonly COLORREF[] biff8ColorPalette =
		{
			(COLORREF)0x0,			(COLORREF)0xffffff,		(COLORREF)0xff,			(COLORREF)0xff00,		(COLORREF)0xff0000,		(COLORREF)0xffff,		(COLORREF)0xff00ff,		(COLORREF)0xffff00,
			(COLORREF)0x80,			(COLORREF)0x8000,		(COLORREF)0x800000,		(COLORREF)0x8080,		(COLORREF)0x800080,		(COLORREF)0x808000,		(COLORREF)0xc0c0c0,		(COLORREF)0x808080,
			(COLORREF)0xff9999,		(COLORREF)0x663399,		(COLORREF)0xccffff,		(COLORREF)0xffffcc,		(COLORREF)0x660066,		(COLORREF)0x8080ff,		(COLORREF)0xcc6600,		(COLORREF)0xffcccc,
			(COLORREF)0x800000,		(COLORREF)0xff00ff,		(COLORREF)0xffff,		(COLORREF)0xffff00,		(COLORREF)0x800080,		(COLORREF)0x80,			(COLORREF)0x808000,		(COLORREF)0xff0000,
			(COLORREF)0xffcc00,		(COLORREF)0xffffcc,		(COLORREF)0xccffcc,		(COLORREF)0x99ffff,		(COLORREF)0xffcc99,		(COLORREF)0xcc99ff,		(COLORREF)0xff99cc,		(COLORREF)0x99ccff,
			(COLORREF)0xff6633,		(COLORREF)0xcccc33,		(COLORREF)0xcc99,		(COLORREF)0xccff,		(COLORREF)0x99ff,		(COLORREF)0x66ff,		(COLORREF)0x996666,		(COLORREF)0x969696,
			(COLORREF)0x663300,		(COLORREF)0x669933,		(COLORREF)0x3300,		(COLORREF)0x3333,		(COLORREF)0x3399,		(COLORREF)0x663399,		(COLORREF)0x993333,		(COLORREF)0x333333
		};
	}
}
