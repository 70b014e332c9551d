/*
 * Represents a length as a float paired with a unit type and converts between units by way of
 * inches. TryParse reads text such as "12.5pt" by splitting the trailing letters off as a suffix
 * and looking them up in _map. ToString writes the value in invariant culture followed by the
 * suffix from _unitTypes, so the two round-trip. The static Convert overloads cover pixels at a
 * given DPI to a unit, a unit to pixels, and unit to unit, and the instance Convert uses the last;
 * the implicit operators let a Unit and its text be used interchangeably.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Documents.Common
{
    /// <summary>
    /// Represents sizes of elements in GrapeCity Documents.
    /// </summary>
    internal struct Unit
    {
        #region static

        /// <summary>
        /// Zero is zero document units; it equals the struct's default value, since Document is the
        /// enum's first member.
        /// </summary>
        public static readonly Unit Zero = new Unit(0, UnitTypeEnum.Document);

        /// <summary>
        /// Each ...PerInch constant is how many of that unit make one inch; every conversion
        /// divides by the source's constant and multiplies by the target's.
        /// </summary>
        public const float MmPerInch = 25.4f;

        /// <summary>
        /// Document Units Per Inch
        /// </summary>
        public const float DocumentUnitsPerInch = 300;

        public const float PointsPerInch = 72;

        /// <summary>
        /// Twips per Inch
        /// </summary>
        public const float TwipsPerInch = 1440;

        public const float PicaPerInch = 6;

        public const float CmPerInch = 2.54f;

        /// <summary>
        /// Display per inch.
        /// </summary>
        public const float DisplayPerInch = 75;

        public const float DipPerInch = 96;

        /// <summary>
        /// Indexed by the integer value of UnitTypeEnum, so the order here must match the enum's
        /// declaration order: index 0 is "doc" for Document, index 9 is "dip" for Dip.
        /// </summary>
        private static readonly string[] _unitTypes = new string[]
        {
            "doc",
            "in",
            "mm",
            "pc",
            "pt",
            "tw",
            "inhs",
            "dsp",
            "cm",
            "dip"
        };

        /// <summary>
        /// Maps lowercase suffixes to unit types for parsing; it is filled once by the static
        /// constructor and then only read.
        /// </summary>
        private static readonly Dictionary<string, UnitTypeEnum> _map = new Dictionary<string, UnitTypeEnum>();

        static Unit()
        {
            // Dictionary.Add throws on a repeated key, so each suffix can be registered once; the
            // keys are the same strings as in _unitTypes.
            _map.Add("doc", UnitTypeEnum.Document);
            _map.Add("in", UnitTypeEnum.Inch);
            _map.Add("mm", UnitTypeEnum.Mm);
            _map.Add("pc", UnitTypeEnum.Pica);
            _map.Add("pt", UnitTypeEnum.Point);
            _map.Add("tw", UnitTypeEnum.Twip);
            _map.Add("inhs", UnitTypeEnum.InHs);
            _map.Add("dsp", UnitTypeEnum.Display);
            _map.Add("cm", UnitTypeEnum.Cm);
            _map.Add("dip", UnitTypeEnum.Dip);
        }

        private static string ToStringParseException = "String [{0}] does not represent an instance of type [{1}].";

        #endregion

        private float value;
        private UnitTypeEnum unitType;

        #region constructor

        public Unit(string str)
        {
            // Both fields are written through TryParse's out parameters; if parsing fails the
            // constructor throws, so no half-parsed Unit is returned.
            if (!TryParse(str, out value, out unitType))
            {
                throw new Exception(string.Format(ToStringParseException, str, typeof(Unit)));
            }
        }

        public Unit(float value, UnitTypeEnum unitType)
        {
            this.value = value;
            this.unitType = unitType;
        }

        #endregion

        #region public methods

        public override string ToString()
        {
            // Invariant culture keeps the decimal point a dot whatever the current culture, e.g.
            // 12.5 in Point gives "12.5pt", which TryParse reads back.
            return value.ToString(CultureInfo.InvariantCulture) + UnitTypeToString(unitType);
        }

        /// <summary>
        /// Converts the value to another unit type.
        /// </summary>
        public float Convert(UnitTypeEnum to)
        {
            return Convert(value, unitType, to);
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets the value.
        /// </summary>
        public float Value
        {
            get { return value; }
        }

        /// <summary>
        /// Gets the UnitType
        /// </summary>
        public UnitTypeEnum Units
        {
            get { return unitType; }
        }

        #endregion

        #region public helpers

        /// <summary>
        /// Tries to convert a string to UnitType.
        /// </summary>
        public static bool StringToUnitType(string s, ref UnitTypeEnum value)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }
            // Lowercasing makes suffixes case-insensitive, so "PT" and "Pt" both resolve to Point.
            s = s.ToLower();
            return _map.TryGetValue(s, out value);
        }

        public static string UnitTypeToString(UnitTypeEnum value)
        {
            // An enum value outside 0 to 9 indexes past the array and throws
            // IndexOutOfRangeException.
            return _unitTypes[(int)value];
        }

        #endregion

        #region implicit operators

        public static implicit operator string (Unit value)
        {
            return value.ToString();
        }

        public static implicit operator Unit(string value)
        {
            // Throws when the text is not a valid unit string, so an implicit conversion from a
            // string can raise an exception.
            return new Unit(value);
        }

        #endregion

        #region TryParse

        public static bool TryParse(string s, out float value, out UnitTypeEnum units)
        {
            value = 0;
            units = UnitTypeEnum.Document;

            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            // Walks backward over trailing letters so that i ends on the last character of the
            // number; for "12.5pt" i stops at index 3, giving number "12.5" and suffix "pt".
            int i = s.Length - 1;
            while (i >= 0 && char.IsLetter(s, i))
            {
                i--;
            }

            // Text made only of letters has no number part.
            if (i < 0)
            {
                return false;
            }

            // NumberStyles.Any permits surrounding whitespace, a sign and an exponent, so "12 pt"
            // parses: i stops at the space and "12 " is accepted.
            if (!float.TryParse(s.Substring(0, i + 1), NumberStyles.Any, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }

            // A bare number such as "12" leaves an empty suffix, which StringToUnitType rejects,
            // so a unit suffix is always required.
            if (!StringToUnitType(s.Substring(i + 1), ref units))
            {
                return false;
            }

            return true;
        }

        public static bool TryParse(string s, out Unit unit)
        {
            if (TryParse(s, out float v, out UnitTypeEnum t))
            {
                unit = new Unit(v, t);
                return true;
            }
            else
            {
                unit = Zero;
                return false;
            }
        }

        #endregion

        #region Parse

        public static Unit Parse(string s)
        {
            if (TryParse(s, out Unit result))
            {
                return result;
            }
            else
            {
                // Thrown as a plain Exception with the same message format as the string
                // constructor.
                throw new Exception(string.Format(ToStringParseException, s, typeof(Unit)));
            }
        }

        #endregion

        #region Convert

        /// <summary>
        /// Converts a value from pixels to another unit type.
        /// </summary>
        public static float Convert(float value, float fromDpi, UnitTypeEnum to)
        {
            // Infinite values pass through unchanged. fromDpi is not checked; float division by
            // zero yields infinity or NaN rather than throwing.
            if (Double.IsPositiveInfinity(value) || Double.IsNegativeInfinity(value))
            {
                return value;
            }
            switch (to)
            {
                case UnitTypeEnum.Document:
                    // value / fromDpi is the length in inches, scaled by the target's units per
                    // inch; e.g. 150 pixels at 96 DPI to Point gives 150 * 72 / 96 = 112.5.
                    return value * DocumentUnitsPerInch / fromDpi;
                case UnitTypeEnum.Inch:
                    return value / fromDpi;
                case UnitTypeEnum.InHs:
                    return value * 100 / fromDpi;
                case UnitTypeEnum.Mm:
                    return value * MmPerInch / fromDpi;
                case UnitTypeEnum.Pica:
                    return value * PicaPerInch / fromDpi;
                case UnitTypeEnum.Point:
                    return value * PointsPerInch / fromDpi;
                case UnitTypeEnum.Twip:
                    return value * TwipsPerInch / fromDpi;
                case UnitTypeEnum.Display:
                    return value * DisplayPerInch / fromDpi;
                case UnitTypeEnum.Cm:
                    return value * CmPerInch / fromDpi;
                case UnitTypeEnum.Dip:
                    return value * DipPerInch / fromDpi;
                default:
                    // Reached only for an integer cast to UnitTypeEnum outside the declared
                    // members.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Converts a value from another unit type to pixels.
        /// </summary>
        public static float Convert(float value, UnitTypeEnum from, float toDpi)
        {
            if (Double.IsPositiveInfinity(value) || Double.IsNegativeInfinity(value))
            {
                return value;
            }
            switch (from)
            {
                case UnitTypeEnum.Document:
                    // Inverse of the overload above: divide by the source's units per inch to get
                    // inches, then multiply by the DPI; e.g. 72 points at 96 DPI give 72 / 72 * 96
                    // = 96 pixels.
                    return value / DocumentUnitsPerInch * toDpi;
                case UnitTypeEnum.Inch:
                    return value * toDpi;
                case UnitTypeEnum.InHs:
                    return value / 100 * toDpi;
                case UnitTypeEnum.Mm:
                    return value / MmPerInch * toDpi;
                case UnitTypeEnum.Pica:
                    return value / PicaPerInch * toDpi;
                case UnitTypeEnum.Point:
                    return value / PointsPerInch * toDpi;
                case UnitTypeEnum.Twip:
                    return value / TwipsPerInch * toDpi;
                case UnitTypeEnum.Display:
                    return value / DisplayPerInch * toDpi;
                case UnitTypeEnum.Cm:
                    return value / CmPerInch * toDpi;
                case UnitTypeEnum.Dip:
                    return value / DipPerInch * toDpi;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Converts a value from another unit type to another type.
        /// </summary>
        public static float Convert(float value, UnitTypeEnum from, UnitTypeEnum to)
        {
            // Identical units return the input exactly, skipping two float operations that could
            // introduce rounding.
            if (from == to || Double.IsPositiveInfinity(value) || Double.IsNegativeInfinity(value))
            {
                return value;
            }
            // Converts through inches as a common base, so each unit needs one case per switch
            // rather than one per pair; e.g. 10 mm becomes 10 / 25.4 ≈ 0.3937 in, then 0.3937 * 72
            // ≈ 28.35 pt.
            float inInch = 0;
            switch (from)
            {
                case UnitTypeEnum.Document:
                    inInch = value / DocumentUnitsPerInch;
                    break;
                case UnitTypeEnum.Inch:
                    inInch = value;
                    break;
                case UnitTypeEnum.InHs:
                    inInch = value / 100;
                    break;
                case UnitTypeEnum.Mm:
                    inInch = value / MmPerInch;
                    break;
                case UnitTypeEnum.Pica:
                    inInch = value / PicaPerInch;
                    break;
                case UnitTypeEnum.Point:
                    inInch = value / PointsPerInch;
                    break;
                case UnitTypeEnum.Twip:
                    inInch = value / TwipsPerInch;
                    break;
                case UnitTypeEnum.Display:
                    inInch = value / DisplayPerInch;
                    break;
                case UnitTypeEnum.Cm:
                    inInch = value / CmPerInch;
                    break;
                case UnitTypeEnum.Dip:
                    inInch = value / DipPerInch;
                    break;
                default:
                    throw new ArgumentException();
            }
            switch (to)
            {
                case UnitTypeEnum.Document:
                    return inInch * DocumentUnitsPerInch;
                case UnitTypeEnum.Inch:
                    return inInch;
                case UnitTypeEnum.InHs:
                    return inInch * 100;
                case UnitTypeEnum.Mm:
                    return inInch * MmPerInch;
                case UnitTypeEnum.Pica:
                    return inInch * PicaPerInch;
                case UnitTypeEnum.Point:
                    return inInch * PointsPerInch;
                case UnitTypeEnum.Twip:
                    return inInch * TwipsPerInch;
                case UnitTypeEnum.Display:
                    return inInch * DisplayPerInch;
                case UnitTypeEnum.Cm:
                    return inInch * CmPerInch;
                case UnitTypeEnum.Dip:
                    return inInch * DipPerInch;
                default:
                    throw new ArgumentException();
            }
        }

        #endregion
    }

    /// <summary>
    /// Represents the unit type.
    /// </summary>
    internal enum UnitTypeEnum
    {
        /// <summary>
        /// Declaration order fixes the numeric values 0 to 9 that UnitTypeToString uses to index
        /// _unitTypes, so inserting or reordering a member changes the suffix each one gets.
        /// </summary>
        Document,
        Inch,
        Mm,
        Pica,
        Point,
        Twip,
        InHs,
        Display,
        Cm,
        Dip,
    }
}
