/*
 * Holds one parsed CSS value as a unit tag plus a single storage field. Constructors and setters
 * store a value only when the unit falls in the range that fits its type, and otherwise leave the
 * value Null. Getters read the storage back only for matching unit ranges, so a mismatched read
 * yields 0 or an empty string. Every unit test here is a range check on the declared order of
 * eCSSUnit, so reordering that enum changes how each value is classified. Lengths are converted to
 * twips or pixels, and equality compares only the part of the storage that the unit selects.
 */
using GrapeCity.QuaveRen.Internal;
using System;
using System.Drawing;
using System.Linq;
using System.Text;
namespace MivoVia
{
	/// <summary>
	/// Being a struct, assignment copies both the unit and the storage, and a default instance
	/// holds the enum's zero value with empty storage.
	/// </summary>
	public struct CSSValue
	{
		internal eCSSUnit m_unit;

		/// <summary>
		/// Storage whose IntValue, FloatValue, StringValue and ColorValue fields are read according
		/// to m_unit; only color values fill two of them at once.
		/// </summary>
		private ca m_value;

		public eCSSUnit Unit
		{
			get
			{
				return m_unit;
			}
			set
			{
				m_unit = value;
			}
		}

		public CSSValue(eCSSUnit aUnit)
		{
			m_unit = aUnit;
			m_value = default(ca);
		}

		public CSSValue(int aValue, eCSSUnit aUnit)
		{
			m_unit = aUnit;
			m_value = default(ca);
			// Only Integer and Enumerated accept an int; new CSSValue(5, eCSSUnit.Percent) falls
			// through and ends up Null holding 0.
			if (aUnit == eCSSUnit.Integer || aUnit == eCSSUnit.Enumerated)
			{
				m_value.IntValue = aValue;
				return;
			}
			m_unit = eCSSUnit.Null;
			m_value.IntValue = 0;
		}

		public CSSValue(float aValue, eCSSUnit aUnit)
		{
			m_unit = aUnit;
			m_value = default(ca);
			// Every unit ordered at or after Percent takes a float, so this check depends on where
			// Percent sits in eCSSUnit.
			if (aUnit >= eCSSUnit.Percent)
			{
				m_value.FloatValue = aValue;
				return;
			}
			m_unit = eCSSUnit.Null;
			m_value.IntValue = 0;
		}

		public CSSValue(string aValue, eCSSUnit aUnit)
		{
			m_unit = aUnit;
			m_value = default(ca);
			if (aUnit >= eCSSUnit.String && aUnit <= eCSSUnit.Url)
			{
				m_value.StringValue = aValue;
				return;
			}
			m_unit = eCSSUnit.Null;
			m_value.IntValue = 0;
		}

		/// <summary>
		/// The unit is not checked here, so the caller must pass a color unit; the source text is
		/// kept beside the color so GetStringValue can return it.
		/// </summary>
		public CSSValue(eCSSUnit eColorUnit, Color aValue, string sOriginalSyntax)
		{
			m_unit = eColorUnit;
			m_value = default(ca);
			m_value.ColorValue = aValue;
			m_value.StringValue = sOriginalSyntax;
		}

		public bool IsColorUnit()
		{
			if (m_unit >= eCSSUnit.Color_Name)
			{
				return m_unit <= eCSSUnit.Color_CSS2;
			}
			return false;
		}

		/// <summary>
		/// IsFixedLengthUnit and IsRelativeLengthUnit test sub-ranges that end at Cicero and at
		/// Pixel, inside this Inch to Pixel range.
		/// </summary>
		public bool IsLengthUnit()
		{
			if (m_unit >= eCSSUnit.Inch)
			{
				return m_unit <= eCSSUnit.Pixel;
			}
			return false;
		}

		public bool IsFixedLengthUnit()
		{
			if (m_unit >= eCSSUnit.Inch)
			{
				return m_unit <= eCSSUnit.Cicero;
			}
			return false;
		}

		public bool IsRelativeLengthUnit()
		{
			if (m_unit >= eCSSUnit.Em)
			{
				return m_unit <= eCSSUnit.Pixel;
			}
			return false;
		}

		public bool IsAngularUnit()
		{
			if (m_unit >= eCSSUnit.Degree)
			{
				return m_unit <= eCSSUnit.Radian;
			}
			return false;
		}

		public bool IsFrequencyUnit()
		{
			if (m_unit >= eCSSUnit.Hertz)
			{
				return m_unit <= eCSSUnit.K_Hertz;
			}
			return false;
		}

		public bool IsTimeUnit()
		{
			if (m_unit >= eCSSUnit.Second)
			{
				return m_unit <= eCSSUnit.Millisecond;
			}
			return false;
		}

		public int GetIntValue()
		{
			switch (m_unit)
			{
			case eCSSUnit.Integer:
			case eCSSUnit.Enumerated:
				return m_value.IntValue;
			default:
				return 0;
			}
		}

		public float GetPercentValue()
		{
			if (m_unit == eCSSUnit.Percent)
			{
				return m_value.FloatValue;
			}
			return 0f;
		}

		public float GetFloatValue()
		{
			// Returns the stored float for every unit ordered at or after Number, not only for
			// Number itself.
			if (m_unit >= eCSSUnit.Number)
			{
				return m_value.FloatValue;
			}
			return 0f;
		}

		public string GetStringValue()
		{
			if (m_unit >= eCSSUnit.String && m_unit <= eCSSUnit.Url)
			{
				return m_value.StringValue;
			}
			// Color values keep their original syntax text in the string slot, so that text is
			// returned here too.
			if (IsColorUnit())
			{
				return m_value.StringValue;
			}
			return string.Empty;
		}

		public Color GetColorValue()
		{
			// No unit check: a value that is not a color returns whatever ColorValue the storage
			// holds.
			return m_value.ColorValue;
		}

		public float GetLengthTwips(float aTwipsPerPixel)
		{
			if (IsLengthUnit())
			{
				switch (m_unit)
				{
				case eCSSUnit.Inch:
					return ce.InchesToTwips(m_value.FloatValue);
				case eCSSUnit.Foot:
					return ce.FeetToTwips(m_value.FloatValue);
				case eCSSUnit.Mile:
					return ce.MilesToTwips(m_value.FloatValue);
				case eCSSUnit.Millimeter:
					return ce.MillimetersToTwips(m_value.FloatValue);
				case eCSSUnit.Centimeter:
					return ce.CentimetersToTwips(m_value.FloatValue);
				case eCSSUnit.Meter:
					return ce.MetersToTwips(m_value.FloatValue);
				case eCSSUnit.Kilometer:
					return ce.KilometersToTwips(m_value.FloatValue);
				case eCSSUnit.Point:
					return ce.FloatPointsToTwips(m_value.FloatValue);
				case eCSSUnit.Pica:
					return ce.PicasToTwips(m_value.FloatValue);
				case eCSSUnit.Didot:
					return ce.DidotsToTwips(m_value.FloatValue);
				case eCSSUnit.Cicero:
					return ce.CicerosToTwips(m_value.FloatValue);
				case eCSSUnit.Pixel:
					// Pixel is the only case that needs the caller's scale factor.
					return ce.PixelsToTwips(m_value.FloatValue, aTwipsPerPixel);
				}
			}
			// Reached for units outside the length range and for length units with no case above,
			// such as Em, which all give 0.
			return 0f;
		}

		public float GetLengthPixels(float aPixelsPerTwip)
		{
			float num = 0f;
			if (IsLengthUnit())
			{
				switch (m_unit)
				{
				case eCSSUnit.Inch:
					num = ce.InchesToTwips(m_value.FloatValue);
					break;
				case eCSSUnit.Foot:
					num = ce.FeetToTwips(m_value.FloatValue);
					break;
				case eCSSUnit.Mile:
					num = ce.MilesToTwips(m_value.FloatValue);
					break;
				case eCSSUnit.Millimeter:
					num = ce.MillimetersToTwips(m_value.FloatValue);
					break;
				case eCSSUnit.Centimeter:
					num = ce.CentimetersToTwips(m_value.FloatValue);
					break;
				case eCSSUnit.Meter:
					num = ce.MetersToTwips(m_value.FloatValue);
					break;
				case eCSSUnit.Kilometer:
					num = ce.KilometersToTwips(m_value.FloatValue);
					break;
				case eCSSUnit.Point:
					num = ce.FloatPointsToTwips(m_value.FloatValue);
					break;
				case eCSSUnit.Pica:
					num = ce.PicasToTwips(m_value.FloatValue);
					break;
				case eCSSUnit.Didot:
					num = ce.DidotsToTwips(m_value.FloatValue);
					break;
				case eCSSUnit.Cicero:
					num = ce.CicerosToTwips(m_value.FloatValue);
					break;
				case eCSSUnit.Pixel:
					// A Pixel value is already in pixels, so it skips the twips round trip.
					return m_value.FloatValue;
				// Length units with no case here, such as Em, give 0.
				default:
					return 0f;
				}
				// Each unit other than Pixel is first turned into twips, then scaled by
				// aPixelsPerTwip.
				num = ce.TwipsToPixels(num, aPixelsPerTwip);
				return num;
			}
			return 0f;
		}

		public void SetIntValue(int aValue, eCSSUnit aUnit)
		{
			// Reset runs first, so an unsupported unit leaves the value Null instead of keeping
			// the old contents.
			Reset();
			switch (aUnit)
			{
			case eCSSUnit.Integer:
			case eCSSUnit.Enumerated:
				m_unit = aUnit;
				m_value.IntValue = aValue;
				break;
			}
		}

		public void SetPercentValue(float aValue)
		{
			Reset();
			m_unit = eCSSUnit.Percent;
			m_value.FloatValue = aValue;
		}

		public void Reset()
		{
			m_unit = eCSSUnit.Null;
			m_value = default(ca);
		}

		public void SetFloatValue(float aValue, eCSSUnit aUnit)
		{
			Reset();
			// Units ordered before Number are refused, and the value stays Null after the Reset
			// above.
			if (aUnit >= eCSSUnit.Number)
			{
				m_unit = aUnit;
				m_value.FloatValue = aValue;
			}
		}

		public void SetStringValue(string aValue, eCSSUnit aUnit)
		{
			Reset();
			if (aUnit >= eCSSUnit.String && aUnit <= eCSSUnit.Url)
			{
				m_unit = aUnit;
				m_value.StringValue = aValue;
			}
		}

		public void SetColorValue(eCSSUnit eColorUnit, Color aValue, string sOriginalSyntax)
		{
			Reset();
			// As in the matching constructor, the unit is not validated.
			m_unit = eColorUnit;
			m_value.ColorValue = aValue;
			m_value.StringValue = sOriginalSyntax;
		}

		public void SetAutoValue()
		{
			Reset();
			m_unit = eCSSUnit.Auto;
		}

		public void SetInheritValue()
		{
			Reset();
			m_unit = eCSSUnit.Inherit;
		}

		public void SetNoneValue()
		{
			Reset();
			m_unit = eCSSUnit.None;
		}

		public void SetNormalValue()
		{
			Reset();
			m_unit = eCSSUnit.Normal;
		}

		public string ToDebugString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("Unit=[");
			stringBuilder.Append(m_unit.ToString());
			stringBuilder.Append("] Value=[");
			stringBuilder.Append(m_value.ToString());
			stringBuilder.Append("]");
			return stringBuilder.ToString();
		}

		public override string ToString()
		{
			return m_value.ToString();
		}

		public void CopyFrom(CSSValue aSource)
		{
			Reset();
			// The source unit picks which getter and setter pair carries the value. Anything that
			// is not a string, integer or color goes through the float path, where SetFloatValue
			// leaves the copy Null if the unit is ordered before Number.
			if (aSource.Unit >= eCSSUnit.String && aSource.Unit <= eCSSUnit.Url)
			{
				SetStringValue(aSource.GetStringValue(), aSource.Unit);
			}
			else if (aSource.Unit >= eCSSUnit.Integer && aSource.Unit <= eCSSUnit.Enumerated)
			{
				SetIntValue(aSource.GetIntValue(), aSource.Unit);
			}
			else if (aSource.IsColorUnit())
			{
				SetColorValue(aSource.Unit, aSource.GetColorValue(), aSource.GetStringValue());
			}
			else
			{
				SetFloatValue(aSource.GetFloatValue(), aSource.Unit);
			}
		}

		public override bool Equals(object obj)
		{
			try
			{
				if (obj == null)
				{
					return false;
				}
				// Unboxing throws for an object that is not a CSSValue; the catch below turns that
				// into false.
				CSSValue cSSValue = (CSSValue)obj;
				if (Unit != cSSValue.Unit)
				{
					return false;
				}
				if (Unit >= eCSSUnit.String && Unit <= eCSSUnit.Url)
				{
					if (GetStringValue() != cSSValue.GetStringValue())
					{
						return false;
					}
				}
				else if (Unit >= eCSSUnit.Integer && Unit <= eCSSUnit.Enumerated)
				{
					if (GetIntValue() != cSSValue.GetIntValue())
					{
						return false;
					}
				}
				else if (IsColorUnit())
				{
					// Only the Color is compared, not the original syntax text, so two spellings
					// that produced the same Color and unit count as equal.
					if (GetColorValue() != cSSValue.GetColorValue())
					{
						return false;
					}
				}
				else if (GetFloatValue() != cSSValue.GetFloatValue())
				{
					return false;
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static bool operator ==(CSSValue valA, CSSValue valB)
		{
			if ((object)valA == null)
			{
				if ((object)valB == null)
				{
					return true;
				}
				return false;
			}
			// Both operators defer to Equals, so they follow the same comparison that depends on
			// the unit.
			return valA.Equals(valB);
		}

		public static bool operator !=(CSSValue valA, CSSValue valB)
		{
			if ((object)valA == null)
			{
				if ((object)valB == null)
				{
					return false;
				}
				return true;
			}
			return !valA.Equals(valB);
		}

		public override int GetHashCode()
		{
			// Mixes the unit with the whole storage, including fields that Equals ignores for that
			// unit.
			return m_unit.GetHashCode() ^ m_value.GetHashCode();
		}
	}
}
