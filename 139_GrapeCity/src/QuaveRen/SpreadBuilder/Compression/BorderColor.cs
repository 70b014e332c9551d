/*
 * Holds a border color as one packed 32-bit value, with implicit conversions to and from uint and
 * System.Drawing.Color. Equality, the == and != operators and hashing all compare only that packed
 * value.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal struct BorderColor
	{
		public uint val;

		public BorderColor(uint colorInt)
		{
			val = colorInt;
		}

		public static implicit operator uint(BorderColor cRef)
		{
			return cRef.val;
		}

		public static implicit operator BorderColor(uint iColor)
		{
			return new BorderColor(iColor);
		}

		public static implicit operator BorderColor(Color oColor)
		{
			// Red goes in the low byte, green in the next and blue in the third, and alpha is
			// dropped, so Color.FromArgb(255, 0, 0) packs to 0x0000FF.
			return new BorderColor((uint)(0 | (oColor.B << 16) | (oColor.G << 8) | oColor.R));
		}

		public static implicit operator Color(BorderColor cRef)
		{
			int g = GrapeCity.SpreadBuilder.Style.ColorStuff.GetGValue(cRef.val);
			int r = GrapeCity.SpreadBuilder.Style.ColorStuff.GetRValue(cRef.val);
			int b = GrapeCity.SpreadBuilder.Style.ColorStuff.GetBValue(cRef.val);
			// FromArgb with three channels returns an opaque color, so the round trip never keeps
			// the original alpha.
			return Color.FromArgb(r, g, b);
		}

		public static bool operator ==(BorderColor colA, BorderColor colB)
		{
			return colA.Equals(colB);
		}

		public static bool operator !=(BorderColor colA, BorderColor colB)
		{
			return !colA.Equals(colB);
		}

		public override bool Equals(object obj)
		{
			return obj is BorderColor && Equals((BorderColor)obj);
		}

		public bool Equals(BorderColor other)
		{
			return other.val.Equals(val);
		}

		public override int GetHashCode()
		{
			return val.GetHashCode();
		}
	}
}
