/*
 * Wraps a 32-bit color value with red in the low byte, green in the next and blue in the third,
 * and converts implicitly to and from uint and System.Drawing.Color. Converting from Color drops
 * alpha, and converting back always gives an opaque Color. Equality and hashing use only the
 * stored value.
 */
using System;
using System.Drawing;

namespace GrapeCity.SpreadBuilder.Style
{
	internal struct COLORREF
	{
		public COLORREF(uint colorInt)
		{
			val = colorInt;
		}

		public static implicit operator uint(COLORREF cRef)
		{
			return cRef.val;
		}

		public static implicit operator COLORREF(uint iColor)
		{
			return new COLORREF(iColor);
		}

		public static implicit operator COLORREF(System.Drawing.Color oColor)
		{
			int retVal = 0;
			// Example: R=0x12, G=0x34, B=0x56 gives 0x563412, with blue shifted highest and red
			// left in the low byte.
			retVal =  oColor.B << 16;
			retVal |= oColor.G << 8;
			retVal |= oColor.R << 0;
			return new COLORREF((uint)retVal);
		}

		public static implicit operator Color(COLORREF cRef)
		{
			return System.Drawing.Color.FromArgb(ColorStuff.GetRValue(cRef), ColorStuff.GetGValue(cRef),  ColorStuff.GetBValue(cRef));
		}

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
            return (obj is COLORREF) && Equals((COLORREF)obj);
        }

        public bool Equals(COLORREF other)
        {
            return other.val.Equals(this.val);
        }

        public override int GetHashCode()
        {
            return this.val.GetHashCode();
        }

		public uint val;
	}
}
