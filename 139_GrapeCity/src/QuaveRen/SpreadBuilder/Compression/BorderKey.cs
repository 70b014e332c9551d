/*
 * Pairs a ushort color with a border line style so that two keys holding the same pair compare
 * equal and hash alike, even when they are separate instances.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal sealed class BorderKey
	{
		public ushort Color;

		public GrapeCity.SpreadBuilder.Style.BorderLineStyle Style;

		public override bool Equals(object obj)
		{
			return Equals(obj as BorderKey);
		}

		public bool Equals(BorderKey other)
		{
			if (other == null)
			{
				return false;
			}
			if ((object)this == other)
			{
				return true;
			}
			if (Color == other.Color)
			{
				return Style == other.Style;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// The style is cast to short before hashing, and its hash is XORed with the color's
			// hash.
			return Color.GetHashCode() ^ ((short)Style).GetHashCode();
		}
	}
}
