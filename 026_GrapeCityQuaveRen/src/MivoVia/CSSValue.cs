/*
 * Holds one parsed CSS value as a unit tag plus a payload, and converts, compares and copies it.
 * CSSValue pairs an eCSSUnit with a ValueData, and the unit decides which ValueData field counts.
 * Constructors, setters and getters check the unit against enum ranges: String..Array for text,
 * Integer or Enumerated for ints, Number or Percent and above for floats, and the colour range for
 * colours. A mismatched unit on input turns the value into Null; on output the getters give 0 or
 * an empty string. ValueData remembers which field was written last, so its ToString prints that
 * one.
 */
using System;
using System.Drawing;
using System.Text;

namespace MivoVia
{
    /// <summary>
    /// Every range check here depends on the declared order of eCSSUnit members, so reordering that
    /// enum changes which values pass each check.
    /// </summary>
    public struct CSSValue
    {
        /// <summary>
        /// Changing the unit alone leaves the payload untouched, so getters then read whatever
        /// field the earlier value wrote, or 0 after Reset.
        /// </summary>
        internal eCSSUnit m_unit;
        /// <summary>
        /// Which field is meaningful is decided by m_unit, not by ValueData's own type tag.
        /// </summary>
        private ValueData m_value;

        /// <summary>
        /// The payload stays default with tag None, so ToString gives an empty string, the same
        /// state the keyword setters leave.
        /// </summary>
        public CSSValue(eCSSUnit aUnit)
        {
            m_unit = aUnit;
            m_value = new ValueData();
        }

        public CSSValue(int aValue, eCSSUnit aUnit)
        {
            m_unit = aUnit;
            m_value = new ValueData();
            if ((eCSSUnit.Integer == aUnit) || (eCSSUnit.Enumerated == aUnit))
            {
                m_value.IntValue = aValue;
            }
            else
            {
                // On a unit other than Integer or Enumerated the value becomes Null; writing
                // IntValue = 0 tags the payload as Int, so ToString returns "0" rather than the
                // empty string Reset would leave.
                m_unit = eCSSUnit.Null;
                m_value.IntValue = 0;
            }
        }

        public CSSValue(float aValue, eCSSUnit aUnit)
        {
            m_unit = aUnit;
            m_value = new ValueData();
            // Float payloads are accepted for any unit at or above Percent, while SetFloatValue
            // and GetFloatValue use Number as the lower bound.
            if (aUnit >= eCSSUnit.Percent)
            {
                m_value.FloatValue = aValue;
            }
            else
            {
                // As with the int constructor, a rejected unit leaves Null with an Int-tagged 0
                // payload.
                m_unit = eCSSUnit.Null;
                m_value.IntValue = 0;
            }
        }

        public CSSValue(string aValue, eCSSUnit aUnit)
        {
            m_unit = aUnit;
            m_value = new ValueData();
            // Both ends of the text range are inclusive; a rejected unit leaves Null with an
            // Int-tagged 0 payload.
            if ((eCSSUnit.String <= aUnit) && (aUnit <= eCSSUnit.Array))
            {
                m_value.StringValue = aValue;
            }
            else
            {
                m_unit = eCSSUnit.Null;
                m_value.IntValue = 0;
            }
        }

        /// <summary>
        /// The unit is not checked, so the caller must pass a colour unit; the source text is kept
        /// for GetStringValue and ToString.
        /// </summary>
        public CSSValue(eCSSUnit eColorUnit, Color aValue, string sOriginalSyntax)
        {
            m_unit = eColorUnit;
            m_value = new ValueData();
            m_value.ColorValue = aValue;
            // This is written after the colour, so the payload's type tag ends as String, and
            // ToString returns this text.
            m_value.StringValue = sOriginalSyntax;
        }

        public eCSSUnit Unit
        {
            get { return m_unit; }
            set { m_unit = value; }
        }

        public bool IsColorUnit()
        {
            return ((eCSSUnit.Color <= m_unit) && (m_unit <= eCSSUnit.SystemKeywordColor));
        }

        public bool IsLengthUnit() // IsLengthUnit(including both Relative and Absolute unit)
        {
            // Absolute and relative lengths form one range from Inch to LastRelativeUnit, which
            // IsFixedLengthUnit and IsRelativeLengthUnit split at Pixel and FirstRelativeUnit.
            return ((eCSSUnit.Inch <= m_unit) && (m_unit <= eCSSUnit.LastRelativeUnit));
        }

        public bool IsFixedLengthUnit() // IsAbsoluteLengthUnit
        {
            return ((eCSSUnit.Inch <= m_unit) && (m_unit <= eCSSUnit.Pixel));
        }

        public bool IsRelativeLengthUnit()
        {
            return ((eCSSUnit.FirstRelativeUnit <= m_unit) && (m_unit <= eCSSUnit.LastRelativeUnit));
        }

        public bool IsAngularUnit()
        {
            return ((eCSSUnit.AngularUnitStart <= m_unit) && (m_unit <= eCSSUnit.AngularUnitEnd));
        }

        public bool IsFrequencyUnit()
        {
            return ((eCSSUnit.FrequencyUnitStart <= m_unit) && (m_unit <= eCSSUnit.FrequencyUnitEnd));
        }

        public bool IsTimeUnit()
        {
            return ((eCSSUnit.TimeUnitStart <= m_unit) && (m_unit <= eCSSUnit.TimeUnitEnd));
        }

        /// <summary>
        /// Any other unit yields 0, so a zero result cannot tell an integer 0 from a wrong unit.
        /// </summary>
        public int GetIntValue()
        {
            if ((eCSSUnit.Integer == m_unit) || (eCSSUnit.Enumerated == m_unit))
            {
                return m_value.IntValue;
            }
            return 0;
        }

        public float GetPercentValue()
        {
            if (eCSSUnit.Percent == m_unit)
            {
                return m_value.FloatValue;
            }
            return 0;
        }

        /// <summary>
        /// Units below Number, Null included, yield 0.
        /// </summary>
        public float GetFloatValue()
        {
            if (m_unit >= eCSSUnit.Number)
            {
                return m_value.FloatValue;
            }
            return 0;
        }

        /// <summary>
        /// Colour units return the original syntax passed with the colour; all other non-text units
        /// give string.Empty, while a text unit returns whatever was stored, null included.
        /// </summary>
        public string GetStringValue()
        {
            if (((eCSSUnit.String <= m_unit) && (m_unit <= eCSSUnit.Array)) ||
               IsColorUnit())
            {
                return m_value.StringValue;
            }
            return string.Empty;
        }

        /// <summary>
        /// The unit is not checked: a non-colour value returns whatever the colour field holds, the
        /// default Color after Reset.
        /// </summary>
        public Color GetColorValue()
        {
            return m_value.ColorValue;
        }

        /// <summary>
        /// Relative units pass IsLengthUnit but reach the default case and return 0, as do
        /// non-length units; only Pixel uses aTwipsPerPixel.
        /// </summary>
        public float GetLengthTwips(float aTwipsPerPixel)
        {
            if (IsLengthUnit())
            {
                switch (m_unit)
                {
                    case eCSSUnit.Inch: return UnitConverter.InchesToTwips(m_value.FloatValue);
                    case eCSSUnit.Foot: return UnitConverter.FeetToTwips(m_value.FloatValue);
                    case eCSSUnit.Mile: return UnitConverter.MilesToTwips(m_value.FloatValue);
                    case eCSSUnit.Millimeter: return UnitConverter.MillimetersToTwips(m_value.FloatValue);
                    case eCSSUnit.Centimeter: return UnitConverter.CentimetersToTwips(m_value.FloatValue);
                    case eCSSUnit.Meter: return UnitConverter.MetersToTwips(m_value.FloatValue);
                    case eCSSUnit.Kilometer: return UnitConverter.KilometersToTwips(m_value.FloatValue);
                    case eCSSUnit.Point: return UnitConverter.FloatPointsToTwips(m_value.FloatValue);
                    case eCSSUnit.Pica: return UnitConverter.PicasToTwips(m_value.FloatValue);
                    case eCSSUnit.Didot: return UnitConverter.DidotsToTwips(m_value.FloatValue);
                    case eCSSUnit.Cicero: return UnitConverter.CicerosToTwips(m_value.FloatValue);
                    case eCSSUnit.Pixel: return UnitConverter.PixelsToTwips(m_value.FloatValue, aTwipsPerPixel);
                    default: break;
                }
            }

            return 0;
        }

        /// <summary>
        /// Pixel returns the stored number unchanged, so 12px gives 12; absolute units go through
        /// twips first; EM, EN, XHeight, CapHeight and Char give 0.
        /// </summary>
        public float GetLengthPixels(float aPixelsPerTwip)
        {
            var fTwips = 0.0f;
            if (IsLengthUnit())
            {
                switch (m_unit)
                {
                    case eCSSUnit.Inch: fTwips = UnitConverter.InchesToTwips(m_value.FloatValue); break;
                    case eCSSUnit.Foot: fTwips = UnitConverter.FeetToTwips(m_value.FloatValue); break;
                    case eCSSUnit.Mile: fTwips = UnitConverter.MilesToTwips(m_value.FloatValue); break;
                    case eCSSUnit.Millimeter: fTwips = UnitConverter.MillimetersToTwips(m_value.FloatValue); break;
                    case eCSSUnit.Centimeter: fTwips = UnitConverter.CentimetersToTwips(m_value.FloatValue); break;
                    case eCSSUnit.Meter: fTwips = UnitConverter.MetersToTwips(m_value.FloatValue); break;
                    case eCSSUnit.Kilometer: fTwips = UnitConverter.KilometersToTwips(m_value.FloatValue); break;
                    case eCSSUnit.Point: fTwips = UnitConverter.FloatPointsToTwips(m_value.FloatValue); break;
                    case eCSSUnit.Pica: fTwips = UnitConverter.PicasToTwips(m_value.FloatValue); break;
                    case eCSSUnit.Didot: fTwips = UnitConverter.DidotsToTwips(m_value.FloatValue); break;
                    case eCSSUnit.Cicero: fTwips = UnitConverter.CicerosToTwips(m_value.FloatValue); break;
                    case eCSSUnit.Pixel:
                        return m_value.FloatValue;
                    case eCSSUnit.EM:
                    case eCSSUnit.EN:
                    case eCSSUnit.XHeight:
                    case eCSSUnit.CapHeight:
                    case eCSSUnit.Char:
                        return 0.0f;
                    default:
                        return 0.0f;
                }
            }
            else
            {
                return 0.0f;
            }

            // Only absolute units other than Pixel reach here; every other branch has already
            // returned.
            fTwips = UnitConverter.TwipsToPixels(fTwips, aPixelsPerTwip);
            return fTwips;
        }

        /// <summary>
        /// Reset runs first, so a rejected unit leaves Null with an untagged payload whose ToString
        /// is "", unlike the int constructor.
        /// </summary>
        public void SetIntValue(int aValue, eCSSUnit aUnit)
        {
            Reset();
            if ((eCSSUnit.Integer == aUnit) || (eCSSUnit.Enumerated == aUnit))
            {
                m_unit = aUnit;
                m_value.IntValue = aValue;
            }
        }

        /// <summary>
        /// No unit check is needed because the unit is always set to Percent.
        /// </summary>
        public void SetPercentValue(float aValue)
        {
            Reset();
            m_unit = eCSSUnit.Percent;
            m_value.FloatValue = aValue;
        }

        /// <summary>
        /// A fresh ValueData clears every field and sets the tag to None, dropping any earlier
        /// string or colour.
        /// </summary>
        public void Reset()
        {
            m_unit = eCSSUnit.Null;
            m_value = new ValueData();
        }

        public void SetFloatValue(float aValue, eCSSUnit aUnit)
        {
            Reset();
            if (aUnit >= eCSSUnit.Number)
            {
                m_unit = aUnit;
                m_value.FloatValue = aValue;
            }
        }

        public void SetStringValue(string aValue, eCSSUnit aUnit)
        {
            Reset();
            if ((eCSSUnit.String <= aUnit) && (aUnit <= eCSSUnit.Array))
            {
                m_unit = aUnit;
                m_value.StringValue = aValue;
            }
        }

        /// <summary>
        /// As in the colour constructor, the unit is not checked, and the original syntax becomes
        /// the string payload.
        /// </summary>
        public void SetColorValue(eCSSUnit eColorUnit, Color aValue, string sOriginalSyntax)
        {
            Reset();
            m_unit = eColorUnit;
            m_value.ColorValue = aValue;
            m_value.StringValue = sOriginalSyntax;
        }

        /// <summary>
        /// Auto, Inherit, None and Normal carry no payload; only the unit is set after the payload
        /// is cleared.
        /// </summary>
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

        /// <summary>
        /// Appending the enum prints its member name; the payload prints through
        /// ValueData.ToString.
        /// </summary>
        public string ToDebugString()
        {
            var sb = new StringBuilder();
            sb.Append("Unit=[");
            sb.Append(m_unit);
            sb.Append("] Value=[");
            sb.Append(m_value);
            sb.Append("]");
            return sb.ToString();
        }

        /// <summary>
        /// Only the payload is printed, without the unit, so 12 pixels and the plain number 12 both
        /// print "12".
        /// </summary>
        public override string ToString()
        {
            return m_value.ToString();
        }

        /// <summary>
        /// The branch order matters: strings, then integers, then colours, then percentages, and everything else
        /// falls through to the float setter. That last path clears units below Number, such as
        /// Null, and leaves them Null.
        /// </summary>
        public void CopyFrom(CSSValue aSource)
        {
            Reset();
            if ((eCSSUnit.String <= aSource.Unit) && (aSource.Unit <= eCSSUnit.Array))
            {
                SetStringValue(aSource.GetStringValue(), aSource.Unit);
            }
            else if ((eCSSUnit.Integer <= aSource.Unit) && (aSource.Unit <= eCSSUnit.Enumerated))
            {
                SetIntValue(aSource.GetIntValue(), aSource.Unit);
            }
            else if (aSource.IsColorUnit())
            {
                // Colours copy both the Color and the original syntax string read back through
                // GetStringValue.
                SetColorValue(aSource.Unit, aSource.GetColorValue(), aSource.GetStringValue());
            }
            else if (eCSSUnit.Percent == aSource.Unit)
            {
                SetPercentValue(aSource.GetPercentValue());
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
                if (null == obj)
                {
                    return false;
                }
                CSSValue val;
                try
                {
                    // Unboxing an object that is not a CSSValue throws, and the catch turns that
                    // into false.
                    val = (CSSValue) obj;
                }
                catch (Exception)
                {
                    return false;
                }
                // Units must match exactly before any payload is compared.
                if (val.Unit != Unit)
                {
                    return false;
                }
                if ((eCSSUnit.String <= Unit) && (Unit <= eCSSUnit.Array))
                {
                    if (GetStringValue() != val.GetStringValue())
                    {
                        return false;
                    }
                }
                else if ((eCSSUnit.Integer <= Unit) && (Unit <= eCSSUnit.Enumerated))
                {
                    if (GetIntValue() != val.GetIntValue())
                    {
                        return false;
                    }
                }
                else if (IsColorUnit())
                {
                    // Only the Color values are compared; the original syntax strings are not.
                    if (GetColorValue() != val.GetColorValue())
                    {
                        return false;
                    }
                }
                else if (eCSSUnit.Percent == Unit)
                {
                    if (GetPercentValue() != val.GetPercentValue())
                    {
                        return false;
                    }
                }
                else if (GetFloatValue() != val.GetFloatValue())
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

        /// <summary>
        /// The result comes from Equals, which compares the unit first and then the payload for
        /// that unit's kind.
        /// </summary>
        public static bool operator ==(CSSValue valA, CSSValue valB)
        {
            if (null == (object)valA)
            {
                if (null == (object)valB)
                {
                    return true;
                }
                return false;
            }
            return valA.Equals(valB);
        }

        public static bool operator !=(CSSValue valA, CSSValue valB)
        {
            if (null == (object)valA)
            {
                if (null == (object)valB)
                {
                    return false;
                }
                return true;
            }
            return !valA.Equals(valB);
        }

        /// <summary>
        /// Combines the unit's hash and the payload struct's hash with XOR.
        /// </summary>
        public override int GetHashCode()
        {
            return m_unit.GetHashCode() ^ m_value.GetHashCode();
        }
    }

    /// <summary>
    /// Each property setter records in m_currentType the kind written last; other fields keep
    /// earlier values, and getters return their field whatever the tag says. Only ToString reads
    /// the tag.
    /// </summary>
    internal struct ValueData
    {
        private enum eDType
        {
            None,
            Int,
            Float,
            String,
            Color
        }

        private int m_int;
        private float m_float;
        private string m_string;
        private Color m_color;
        /// <summary>
        /// Defaults to None, so a new ValueData prints as the empty string.
        /// </summary>
        private eDType m_currentType;

        public int IntValue
        {
            get { return m_int; }
            set { m_currentType = eDType.Int; m_int = value; }
        }

        public float FloatValue
        {
            get { return m_float; }
            set { m_currentType = eDType.Float; m_float = value; }
        }

        public string StringValue
        {
            get { return m_string; }
            set { m_currentType = eDType.String; m_string = value; }
        }

        public Color ColorValue
        {
            get { return m_color; }
            set { m_currentType = eDType.Color; m_color = value; }
        }

        public override string ToString()
        {
            switch (m_currentType)
            {
                // A Color tag prints the stored syntax text, not the Color itself.
                case eDType.Color:
                    return m_string;
                case eDType.Float:
                    return m_float.ToString();
                case eDType.Int:
                    return m_int.ToString();
                case eDType.String:
                    return m_string;
                case eDType.None:
                default:
                    return "";
            }
        }
    }
}
