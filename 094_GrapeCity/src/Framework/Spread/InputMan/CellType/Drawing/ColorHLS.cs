/*
 * Converts RGB colors to hue, luminosity and saturation on a 0..240 scale and back, using integer
 * arithmetic with rounding terms added before each division. The constructor stores the three
 * components, and ToRGB or GrayScale rebuild a color from the stored hue and luminosity with a
 * caller-chosen saturation.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	using System;
	using System.Drawing;

	internal struct ColorHLS
	{
		private const int Range = 240;
		private const int HLSMax = 240;
		private const int RGBMax = 255;
		/// <summary>
		/// Hue 160 stored for grays, where max equals min; HueToRGB also uses it as the end of its
		/// falling segment.
		/// </summary>
		private const int Undefined = ((HLSMax * 2) / 3);

		private int _hue;
		private int _saturation;
		private int _luminosity;

		public ColorHLS(Color color)
		{
			int r, g, b;

			r = color.R;
			g = color.G;
			b = color.B;

			int max = Math.Max(Math.Max(r, g), b);
			int min = Math.Min(Math.Min(r, g), b);
			int result = max + min;

			// For pure red (255,0,0): luminosity (255*240+255)/510 = 120, saturation 240, dr 0, dg
			// and db 40, so hue = db - dg = 0.
			_luminosity = ((result * HLSMax + RGBMax) / (2 * RGBMax));

			int div = max - min;
			if (div == 0)
			{
				_saturation = 0;
				_hue = Undefined;
				return;
			}

			if (_luminosity <= (HLSMax / 2))
				_saturation = ((div * HLSMax + (result / 2)) / result);
			else
				_saturation = ((div * HLSMax + ((2 * RGBMax - result) / 2)) / (2 * RGBMax - result));

			int dr = (((max - r) * (HLSMax / 6)) + (div / 2)) / div;
			int dg = (((max - g) * (HLSMax / 6)) + (div / 2)) / div;
			int db = (((max - b) * (HLSMax / 6)) + (div / 2)) / div;

			if (r == max)
				_hue = db - dg;
			else if (g == max)
				_hue = (HLSMax / 3) + dr - db;
			else
				_hue = ((2 * HLSMax) / 3) + dg - dr;

			if (_hue < 0)
				_hue += HLSMax;
			if (_hue > HLSMax)
				_hue -= HLSMax;
		}

		public int Hue
		{
			get
			{
				return _hue;
			}
		}

		public int Saturation
		{
			get
			{
				return _saturation;
			}
		}

		public int Luminosity
		{
			get
			{
				return _luminosity;
			}
		}

		public Color ToRGB(int saturation)
		{
			return ColorFromHLS(Hue, Luminosity, saturation);
		}

		public Color ColorFromHLS(int hue, int luminosity, int saturation)
		{
			byte r, g, b;
			int magic1, magic2;

			// Zero saturation maps luminosity straight to a gray level, e.g. 120 becomes 127.
			if (saturation == 0)
			{
				byte vLum = (byte)((luminosity * RGBMax) / HLSMax);
				b = vLum;
				g = vLum;
				r = vLum;
			}
			else
			{
				if (luminosity <= (HLSMax / 2))
					magic2 = (luminosity * (HLSMax + saturation) + (HLSMax / 2)) / HLSMax;
				else
					magic2 =
						luminosity + saturation - ((luminosity * saturation) + (HLSMax / 2)) / HLSMax;

				magic1 = 2 * luminosity - magic2;

				r = (byte)(((HueToRGB(magic1, magic2, hue + (HLSMax / 3)) * RGBMax) + (HLSMax / 2)) / HLSMax);
				g = (byte)(((HueToRGB(magic1, magic2, hue) * RGBMax) + (HLSMax / 2)) / HLSMax);
				b = (byte)(((HueToRGB(magic1, magic2, hue - (HLSMax / 3)) * RGBMax) + (HLSMax / 2)) / HLSMax);
			}

			Color retVal = Color.FromArgb(r, g, b);
			return retVal;
		}

		public static Color GrayScale(Color color, int saturation)
		{
			ColorHLS scheme = new ColorHLS(color);
			return scheme.ToRGB(saturation);
		}

		/// <summary>
		/// Piecewise linear channel curve over a hue wrapped into range: rising from n1 to n2 below
		/// 40, flat at n2 below 120, falling back below 160, then n1.
		/// </summary>
		private int HueToRGB(int n1, int n2, int hue)
		{
			if (hue < 0)
				hue += HLSMax;
			if (hue > HLSMax)
				hue -= HLSMax;

			if (hue < (HLSMax / 6))
				return (n1 + (((n2 - n1) * hue + (HLSMax / 12)) / (HLSMax / 6)));
			if (hue < (HLSMax / 2))
				return (n2);
			if (hue < Undefined)
				return (n1 + (((n2 - n1) * (Undefined - hue) + (HLSMax / 12)) / (HLSMax / 6)));
			return (n1);
		}
	}
}
