/*
 * Bundles a font's attributes as mutable public fields and gives them value equality. Equals
 * compares every field, the == and != operators route through it, and GetHashCode XORs the same
 * fields, so specs that are equal also hash alike. Clone makes a separate instance with the same
 * values.
 */
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal class FontSpec
	{
		public byte underlineStyle;

		public bool bShadow;

		public bool bOutline;

		public ushort colorIndex;

		public ushort superSubscript;

		public ushort lfHeight;

		public ushort lfWeight;

		public ushort lfCharSet;

		public string lfFaceName;

		public bool lfItalic;

		public bool lfStrikeOut;

		public FontSpec Clone()
		{
			// The copy is shallow: the face-name string is shared, but every other field is a
			// value, so assigning fields on the clone leaves the original unchanged.
			return new FontSpec
			{
				underlineStyle = underlineStyle,
				bShadow = bShadow,
				bOutline = bOutline,
				colorIndex = colorIndex,
				superSubscript = superSubscript,
				lfHeight = lfHeight,
				lfWeight = lfWeight,
				lfCharSet = lfCharSet,
				lfFaceName = lfFaceName,
				lfItalic = lfItalic,
				lfStrikeOut = lfStrikeOut
			};
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as FontSpec);
		}

		public static bool operator ==(FontSpec valA, FontSpec valB)
		{
			// Two nulls are equal, and a null left operand with a non-null right one is not. A
			// non-null left operand defers to Equals, which returns false when the right operand
			// is null.
			if ((object)valA == null && (object)valB == null)
			{
				return true;
			}
			if ((object)valA != null)
			{
				return valA.Equals(valB);
			}
			return false;
		}

		public static bool operator !=(FontSpec valA, FontSpec valB)
		{
			return !(valA == valB);
		}

		public override int GetHashCode()
		{
			// lfFaceName must be non-null here, or the call throws. The byte and ushort fields
			// widen to int before the XOR.
			return underlineStyle ^ bShadow.GetHashCode() ^ bOutline.GetHashCode() ^ colorIndex ^ superSubscript ^ lfHeight ^ lfWeight ^ lfCharSet ^ lfFaceName.GetHashCode() ^ lfItalic.GetHashCode() ^ lfStrikeOut.GetHashCode();
		}

		public bool Equals(FontSpec other)
		{
			if ((object)other == null)
			{
				return false;
			}
			if ((object)this == other)
			{
				return true;
			}
			// The face name is compared first, ordinally and case-sensitively, so "Arial" and
			// "arial" differ. A null face name on the other spec throws here.
			if (!other.lfFaceName.Equals(lfFaceName))
			{
				return false;
			}
			if (!other.lfHeight.Equals(lfHeight))
			{
				return false;
			}
			if (!other.lfWeight.Equals(lfWeight))
			{
				return false;
			}
			if (!other.lfItalic.Equals(lfItalic))
			{
				return false;
			}
			if (!other.underlineStyle.Equals(underlineStyle))
			{
				return false;
			}
			if (!other.bShadow.Equals(bShadow))
			{
				return false;
			}
			if (!other.bOutline.Equals(bOutline))
			{
				return false;
			}
			if (!other.colorIndex.Equals(colorIndex))
			{
				return false;
			}
			if (!other.lfStrikeOut.Equals(lfStrikeOut))
			{
				return false;
			}
			if (!other.superSubscript.Equals(superSubscript))
			{
				return false;
			}
			if (!other.lfCharSet.Equals(lfCharSet))
			{
				return false;
			}
			return true;
		}
	}
}
