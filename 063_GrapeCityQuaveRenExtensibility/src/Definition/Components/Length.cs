using System;
using System.Globalization;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Definition.Components
{
	/// <summary>
	/// Defines the units of measure.
	/// </summary>
	[Serializable]
	public struct Length : IComparable
	{
		/// <summary>
		/// An empty length; i.e. a length where the <see cref="IsValid"/> property is false.
		/// </summary>
		public static readonly Length Empty = new Length();

		/// <summary>
		/// A length of 0in.
		/// </summary>
		public static readonly Length Zero = new Length("0in");

		#region Conversion constants
		/// <summary>
		/// There are 20 twips per point.
		/// </summary>
		private const float TWIPSPERPOINT = 1.0f / 0.05f;
		/// <summary>
		/// There are 1440 twips per inch, so 1440 / 2.54 is about 566.93 twips per centimeter.
		/// </summary>
		private const float TWIPSPERCENTIMETER = 1440 / 2.54f;
		/// <summary>
		/// This is about 56.69 twips per millimeter.
		/// </summary>
		private const float TWIPSPERMILLIMETER = TWIPSPERCENTIMETER / 10;
		private const float TWIPSPERINCH = 20 * 72;
		/// <summary>
		/// A pica is 12 points, so it is 240 twips.
		/// </summary>
		private const float TWIPSPERPICA = (1.0f / 0.05f) * 12.0f;
		#endregion

		/// <summary>
		/// Thousands separators and inner whitespace are not allowed, so "1,5cm" is invalid.
		/// Padding around the number is trimmed in Parse.
		/// </summary>
		private const NumberStyles NUMBERSTYLE = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent;

		/// <summary>
		/// Indicates the units of measure.
		/// </summary>
		public enum Unit
		{
			/// <summary>
			/// Represents inch units.
			/// </summary>
			Inches = 0,
			/// <summary>
			/// Represents centimeter units.
			/// </summary>
			Centimeters = 1,
			/// <summary>
			/// Represents millimeter units.
			/// </summary>
			Millimeters = 2,

			/// <summary>
			/// Represents point units.
			/// </summary>
			Points = 3,
			/// <summary>
			/// Represents pica units.
			/// </summary>
			Picas = 4,

			/// <summary>
			/// Represents unknown/invalid source units.
			/// </summary>
			Unknown = 5,
		};

		private static class ValidUnits
		{
			/// <summary>
			/// Suffix lookup ignores case, so "1.5CM" parses as centimeters.
			/// </summary>
			public static readonly IDictionary<string, Unit> Map = new Dictionary<string, Unit>(StringComparer.OrdinalIgnoreCase)
			{
				{"in", Unit.Inches},
				{"cm", Unit.Centimeters},
				{"mm", Unit.Millimeters},
				{"pt", Unit.Points},
				{"pc", Unit.Picas}
			};
		}

		/// <summary>
		/// For version compatibility, the <see cref="ToString()"/> methods and the
		/// cast operators will output cached original length strings if the length
		/// or the unit or both are out of bounds.
		/// All association of long strings with invalid indexes uses this field.
		///
		/// This avoids breaking on version incompatible reports without
		/// forcing the user to default-initialize the unit of measure.
		/// </summary>
		[ThreadStatic]
		private static IDictionary<string, int> _invalidMap;
		/// <summary>
		/// For version compatibility, the <see cref="ToString()"/> methods and the
		/// cast operators will output cached original length strings if the length
		/// or the unit or both are out of bounds.
		/// </summary>
		[ThreadStatic]
		private static List<string> _invalidLengths;

		/// <summary>
		/// Describes the length of the unit of measurement in originalUnit.
		/// </summary>
		private readonly double _length;
		/// <summary>
		/// Describes the unit of measurement.
		/// </summary>
		private readonly Unit _unit;
		/// <summary>
		/// 0: undefined length
		/// 1: valid length
		/// &gt; 1: Index in _invalidMap/_invalidLengths
		/// </summary>
		private readonly int _invalidIdx;
		/// <summary>
		/// Add, Subtract and Multiply round to 6 decimal places so same-unit sums stay tidy. For
		/// example, 0.1cm + 0.2cm gives 0.3cm.
		/// </summary>
		private static readonly int _originalLengthPricision = 6;

		/// <summary>
		/// Converts a string into a length unit of measure.
		/// </summary>
		/// <param name="length">The value is expected to have a unit of measure postfix, e.g. "1.5cm".
		/// Otherwise the value will be treated as invalid.</param>
		public Length(String length)
		{
			// Null, empty or whitespace-only text gives an undefined length (index 0), not an
			// invalid one.
			if (String.IsNullOrEmpty(length) || (length = length.Trim()).Length == 0)
			{
				_invalidIdx = 0;
				_length = 0;
				_unit = Unit.Unknown;
				return;
			}

			// The index is 1 for a valid length. For an invalid one it becomes 2 or more, an index
			// into the per-thread cache.
			_invalidIdx = 1;
			if (!Parse(length, out _length, out _unit))
			{
				_length = 0;
				_unit = Unit.Unknown;
				// The cache is ThreadStatic. It is seeded with two entries so the first stored
				// invalid string gets index 2.
				if (_invalidLengths == null)
				{
					_invalidMap = new Dictionary<string, int>(StringComparer.InvariantCulture) { { String.Empty, 0 } };
					_invalidLengths = new List<string>(2) { String.Empty, String.Empty };
				}
				// Identical invalid text reuses its index, so repeats do not grow the cache. The
				// lookup is case-sensitive.
				if (!_invalidMap.TryGetValue(length, out _invalidIdx))
				{
					_invalidIdx = _invalidLengths.Count;
					_invalidMap.Add(length, _invalidIdx);
					_invalidLengths.Add(length);
				}
			}
		}

		/// <summary>
		/// Converts a number and a units of measure type into a ReportUnit.
		/// </summary>
		/// <param name="originalLength">Raw length of the measurement.</param>
		/// <param name="originalUnit">Type of measurement unit.</param>
		public Length(double originalLength, Unit originalUnit)
		{
			// The unit is not checked. Passing Unit.Unknown gives IsValid true but 0 twips.
			_length = originalLength;
			_unit = originalUnit;
			_invalidIdx = 1;
		}

		/// <summary>
		/// Converts a string into a unit of measure.
		/// </summary>
		/// <param name="value">
		/// A string containing a interic value with an optional sign +/-
		/// and a unit of measure from the set: in, cm, mm, pt, pc.
		/// </param>
		/// <param name="result">
		/// The result of the conversion.
		/// It is assigned only if the method returns true otherwise
		/// it is assigned the default value.
		/// </param>
		/// <returns>
		/// True if the string is an valid length value otherwise false.
		/// </returns>
		public static bool TryParse(string value, out Length result)
		{
			// On failure, result is default(Length), which is undefined. Whitespace-only input
			// returns false.
			result = default(Length);
			var r = new Length(value);
			if (r.IsValid && !r.IsUndefined)
			{
				result = r;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The value goes through text and back. For example, 1440 twips with Unit.Inches gives
		/// "1in".
		/// </summary>
		public static Length FromTwips(float twips, Unit target)
		{
			return new Length(TwipsToString(twips, target));
		}

		public static string TwipsToString(float twips, Unit target)
		{
			double length;
			string unit;
			switch (target)
			{
				case Unit.Centimeters:
					// For example, 1440 twips gives 2.54cm.
					length = twips / TWIPSPERCENTIMETER;
					unit = "cm";
					break;
				case Unit.Millimeters:
					length = twips / TWIPSPERMILLIMETER;
					unit = "mm";
					break;
				case Unit.Picas:
					length = twips / TWIPSPERPICA;
					unit = "pc";
					break;
				case Unit.Points:
					length = twips / TWIPSPERPOINT;
					unit = "pt";
					break;
				// Unknown falls back to inches.
				case Unit.Inches:
				case Unit.Unknown:
					length = twips / TWIPSPERINCH;
					unit = "in";
					break;
				// An out-of-range unit yields a bare number with no suffix, which the Length
				// constructor treats as invalid.
				default:
					length = twips;
					unit = "";
					break;
			}

			// Invariant culture gives a '.' decimal point, matching what Parse expects.
			return length.ToString(CultureInfo.InvariantCulture) + unit;
		}

		private static float ConvertToTwips(double value, Unit unit)
		{
			switch (unit)
			{
				case Unit.Centimeters:
					return (float) (value*TWIPSPERCENTIMETER);
				case Unit.Inches:
					return (float) (value*TWIPSPERINCH);
				case Unit.Millimeters:
					return (float) (value*TWIPSPERMILLIMETER);
				case Unit.Picas:
					return (float) (value*TWIPSPERPICA);
				case Unit.Points:
					return (float) (value*TWIPSPERPOINT);
				case Unit.Unknown:
				default:
					// Unknown or out-of-range units count as 0 twips.
					return 0;
			}
		}

		private static bool Parse(string s, out double value, out Unit unit)
		{
			s = s.Trim();

			value = 0;
			unit = Unit.Unknown;

			// assert s.Length > 2
			if (s.Length < 3)
				return false;

			// fix empty space between number and sign
			if (s[0] == '+' || s[0] == '-')
			{
				// A space after the sign is removed, so "- 2in" becomes "-2in".
				if (s[1] == ' ')
				{
					s = s.Substring(0, 1) + s.Substring(2).Trim();
				}
			}

			// The unit is always the last two characters, so "1.5 inches" is rejected.
			var suffix = s.Substring(s.Length - 2, 2);
			if (!ValidUnits.Map.TryGetValue(suffix, out unit))
				return false;

			// Spaces and underscores between the number and the unit are dropped, so "1.5 cm"
			// parses.
			var num = s.Substring(0, s.Length - 2).Trim(new char[]{' ', '_'});
			return double.TryParse(num, NUMBERSTYLE, CultureInfo.InvariantCulture, out value);
		}

		/// <summary>
		/// The value of the unit of measure.
		/// </summary>
		/// <remarks>
		/// If the length is invalid this property returns 0.
		/// </remarks>
		private float Twips
		{
			get
			{
				// Invalid and undefined lengths count as 0 twips in every comparison and
				// conversion.
				if (!IsValid)
					return 0;

				return ConvertToTwips(_length, _unit);
			}
		}

		/// <summary>
		/// The original length before conversion.
		/// </summary>
		/// <remarks>
		/// If the length is invalid this property returns 0.
		/// </remarks>
		private double OriginalLength
		{
			get
			{
				if (!IsValid)
					return 0;

				return _length;
			}
		}

		/// <summary>
		/// The original unit of measure before conversion.
		/// </summary>
		/// <remarks>
		/// Returns <see cref="Unit.Unknown"/> if length is invalid.
		/// </remarks>
		public Unit OriginalUnit
		{
			get { return _unit; }
		}

		/// <summary>
		/// The original string before conversion.
		/// </summary>
		/// <remarks>
		/// Returns invalid original string on invalid length
		/// otherwise it returns the value of the ToString() method.
		/// </remarks>
		private string OriginalString
		{
			get
			{
				if (!IsValid)
					return InvalidString;
				return ToString();
			}
		}

		private string InvalidString
		{
			get
			{
				return (_invalidLengths != null && _invalidIdx < _invalidLengths.Count) ? _invalidLengths[_invalidIdx] : String.Empty;
			}
		}

		/// <summary>
		/// True if the string passed to the constructor was a valid unit of measure.
		/// </summary>
		public bool IsValid
		{
			get
			{
				// default(Length), and therefore Empty, has index 0, so it is undefined and not
				// valid.
				return _invalidIdx == 1;
			}
		}

		/// <summary>
		/// True if the unit of measure is not set.
		/// A default length such as <see cref="Empty"/> is undefined.
		/// </summary>
		public bool IsUndefined
		{
			get
			{
				return _invalidIdx == 0;
			}
		}

		public int CompareTo(object obj)
		{
			if (obj is Length)
			{
				// Two valid lengths compare by twips. Otherwise their ToString text is compared.
				if (IsValid && ((Length)obj).IsValid)
				{
					return Twips.CompareTo(((Length)obj).Twips);
				}
				// Take care of the case of length strings that are not valid
				return String.Compare(ToString(), ((Length)obj).ToString(CultureInfo.InvariantCulture), StringComparison.InvariantCultureIgnoreCase);
			}

			// Any non-Length, including null, sorts before this length.
			return 1; // otherwise it's larger than nothing
		}

		/// <summary>
		/// Returns the length of the unit of measure as a millimeter.
		/// </summary>
		/// <remarks>
		/// If the length is invalid this method returns zero.
		/// </remarks>
		public float ToMillimeters()
		{
			// A length already in millimeters returns its stored value, avoiding twip rounding.
			// Otherwise 10mm read as centimeters is 566.93 / 566.93 = 1.
			return (OriginalUnit == Unit.Millimeters) ? (float) OriginalLength : Twips / TWIPSPERMILLIMETER;
		}
		/// <summary>
		/// Returns the length of the unit of measure as a inch.
		/// </summary>
		/// <remarks>
		/// If the length is invalid this method returns zero.
		/// </remarks>
		public float ToInches()
		{
			return (OriginalUnit == Unit.Inches) ? (float) OriginalLength : Twips / TWIPSPERINCH;
		}
		/// <summary>
		/// Returns the length of the unit of measure as a centimeter.
		/// </summary>
		/// <remarks>
		/// If the length is invalid this method returns zero.
		/// </remarks>
		public float ToCentimeters()
		{
			return (OriginalUnit == Unit.Centimeters) ? (float) OriginalLength : Twips / TWIPSPERCENTIMETER;
		}
		/// <summary>
		/// Returns the length of the unit of measure as a points.
		/// </summary>
		/// <remarks>
		/// If the length is invalid this method returns zero.
		/// </remarks>
		public float ToPoints()
		{
			return (OriginalUnit == Unit.Points) ? (float) OriginalLength : Twips / TWIPSPERPOINT;
		}
		/// <summary>
		/// Returns the length of the unit of measure as a twips.
		/// </summary>
		/// <remarks>
		/// If the length is invalid this method returns zero.
		/// </remarks>
		public float ToTwips()
		{
			return Twips;
		}
		/// <summary>
		/// Returns the length of the unit of measure as a pica.
		/// </summary>
		/// <remarks>
		/// If the length is invalid this method returns zero.
		/// </remarks>
		public float ToPica()
		{
			return (OriginalUnit == Unit.Picas) ? (float) OriginalLength : Twips / TWIPSPERPICA;
		}

		/// <summary>
		/// Indicates whether a unit of measure is greater then another.
		/// </summary>
		/// <param name="unit1">The unit of measure on the left side of the greater than sign.</param>
		/// <param name="unit2">The unit of measure on the right side of the greater than sign.</param>
		/// <returns>True if unit1 is greater than unit2 otherwise false.</returns>
		public static bool operator >(Length unit1, Length unit2)
		{
			// Relational operators compare twips only, so an invalid length acts as 0. For
			// example, "abc" < "1in" is true.
			return unit1.Twips > unit2.Twips;
		}
		/// <summary>
		/// Indicates whether a unit of measure is greater then or
		/// equal to another.
		/// </summary>
		/// <param name="unit1">The unit of measure on the left side of the greater than or equals sign.</param>
		/// <param name="unit2">The unit of measure on the right side of the greater than or equals sign.</param>
		/// <returns>True if unit1 is greater than or equal to untit2 otherwise false.</returns>
		public static bool operator >=(Length unit1, Length unit2)
		{
			return unit1.Twips >= unit2.Twips;
		}
		/// <summary>
		/// Indicates whether a unit of measure is less then another.
		/// </summary>
		/// <param name="unit1">The unit of measure on the left side of the less than sign.</param>
		/// <param name="unit2">The unit of measure on the right side of the less than sign.</param>
		/// <returns>True if unit1 is less than unit2 otherwise false.</returns>
		public static bool operator <(Length unit1, Length unit2)
		{
			return unit1.Twips < unit2.Twips;
		}
		/// <summary>
		/// Indicates whether a unit of measure is less than or equal to another.
		/// </summary>
		/// <param name="unit1">The unit of measure on the left side of the less than or equals sign.</param>
		/// <param name="unit2">The unit of measure on the right side of the less than or equals sign.</param>
		/// <returns>True if unit1 is less than or equal to unit2 otherwise false.</returns>
		public static bool operator <=(Length unit1, Length unit2)
		{
			return unit1.Twips <= unit2.Twips;
		}
		/// <summary>
		/// Indicates whether a unit of measure is equal to another.
		/// </summary>
		/// <param name="unit1">The unit of measure on the left side of the equals sign.</param>
		/// <param name="unit2">The unit of measure on the right side of the equals sign.</param>
		/// <returns>True if unit1 is equal to unit2 otherwise false.</returns>
		public static bool operator ==(Length unit1, Length unit2)
		{
			// Valid lengths match by twips, so "1in" == "72pt" because both are 1440 twips.
			// Invalid or undefined lengths match by original text, ignoring case.
			if (unit1.IsValid != unit2.IsValid)
				return false;
			if (unit1.IsValid && unit2.IsValid)
				return unit1.Twips == unit2.Twips;
			else
				return String.Equals(unit1.OriginalString, unit2.OriginalString, StringComparison.InvariantCultureIgnoreCase);
		}
		/// <summary>
		/// Indicates whether a unit of measure is not equal to another.
		/// </summary>
		/// <param name="unit1">The unit of measure on the left side of the not equal sign.</param>
		/// <param name="unit2">The unit of measure on the right side of the not equal sign.</param>
		/// <returns>True if unit1 is not equal to unit2 otherwise false.</returns>
		public static bool operator !=(Length unit1, Length unit2)
		{
			// This mirrors == exactly. Keep the two in step.
			if (unit1.IsValid != unit2.IsValid)
				return true;
			if (unit1.IsValid && unit2.IsValid)
				return ! ( unit1.Twips == unit2.Twips );
			else
				return ! String.Equals(unit1.OriginalString, unit2.OriginalString, StringComparison.InvariantCultureIgnoreCase);
		}
		/// <summary>
		/// Indicates whether this instance is equal to the specified object.
		/// </summary>
		/// <param name="obj">
		/// An <see cref="System.Object"/> instance to compare with this instance.
		/// </param>
		/// <returns>
		/// <b>true</b> if the current instance is equal to the specified <see cref="System.Object"/>;
		/// otherwise, <b>false</b>.
		/// </returns>
		public override bool Equals(object obj)
		{
			// This follows the same rules as ==.
			return obj is Length && Equals((Length)obj);
		}

		public int CompareTo(Length other)
		{
			if (IsValid && other.IsValid)
			{
				return Twips.CompareTo(other.Twips);
			}
			// Take care of the case of length strings that are not valid
			return String.Compare(OriginalString, other.OriginalString, StringComparison.InvariantCultureIgnoreCase);
		}

		public bool Equals(Length other)
		{
			// Valid lengths match by twips. Otherwise both must share validity and original text,
			// ignoring case.
			if (IsValid && other.IsValid)
				return Twips == other.Twips;

			return IsValid == other.IsValid && String.Equals(OriginalString, other.OriginalString, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>An 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
			// The twips are truncated, so equal valid lengths hash alike. Every invalid or
			// undefined length hashes to 0.
			return (int) Twips;
		}

		/// <summary>
		/// Instantiates a ReportUnit with a string representing either inches,
		/// centimeters, millimeters, points, or points. Must be "a" or bigger
		/// "cm" or "mm" "pt" or "pc".
		/// </summary>
		public static implicit operator Length(string length)
		{
			// This never throws. Unparsable text gives an invalid Length.
			return new Length(length);
		}
		/// <summary>
		/// Converts a ReportUnit into a string. If the ReportUnit is invalid or
		/// has an unknown unit of measure, this method returns string.Empty.
		/// </summary>
		/// <returns>The string.Empty on invalid length or unit types otherwise the string</returns>
		public static explicit operator string(Length unit)
		{
			return unit.ToString(CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// Converts a ReportUnit into a string representing a value in units of
		/// inches, centimeters, millimeters, points, or points. Entries are rounded
		/// to the nearest 1/1000 of a unit.
		/// </summary>
		/// <returns>string.Empty on invalid length, otherwise</returns>
		public override string ToString()
		{
			return ToString(CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// Converts a ReportUnit into a string of the specified format.
		/// </summary>
		public string ToString(IFormatProvider provider)
		{
			// Output keeps the original unit, for example "1.5cm". Invalid lengths return their
			// cached original text. Undefined lengths fall to the default branch and print "0in".
			if (!IsValid && !IsUndefined)
				return InvalidString;
			switch (OriginalUnit)
			{
				case Unit.Centimeters:
					return ToCentimeters().ToString(provider) + "cm";

				case Unit.Millimeters:
					return ToMillimeters().ToString(provider) + "mm";

				case Unit.Picas:
					return ToPica().ToString(provider) + "pc";

				case Unit.Points:
					return ToPoints().ToString(provider) + "pt";

				default:
					return ToInches().ToString(provider) + "in";
			}
		}

		/// <summary>
		/// Returns a Length that represents the sum of the two unit.
		/// </summary>
		/// <param name="unit1">The first unit in the summation.</param>
		/// <param name="unit2">The second unit in the summation.</param>
		/// <returns>The sum of the two units.</returns>
		/// <remarks>
		/// The original unit type will be preserved in the result if it is the same
		/// for both of the original operands, otherwise the result is converted
		/// into the unit of the first defined operand.
		///
		/// Original lengths of the both operands are preserved as double.
		/// </remarks>
		public static Length operator +(Length unit1, Length unit2)
		{
			return Add(unit1, unit2);
		}
		/// <summary>
		/// Returns a Length that represents the sum of the two unit.
		/// </summary>
		/// <param name="unit1">The first unit in the summation.</param>
		/// <param name="unit2">The second unit in the summation.</param>
		/// <returns>The sum of the two units.</returns>
		/// <remarks>
		/// The original unit type will be preserved in the result if it is the same
		/// for both of the original operands, otherwise the result is converted
		/// into the unit of the first defined operand.
		///
		/// Original lengths of the both operands are preserved as double.
		/// </remarks>
		public static Length Add(Length unit1, Length unit2)
		{
            // With the same defined unit, raw values are added, so 1.1cm + 2.2cm gives 3.3cm.
            // Otherwise twips are summed in the first defined operand's unit, so 1in + 72pt gives
            // 2880 twips, which is "2in".
            if (unit1.OriginalUnit == unit2.OriginalUnit && (unit1.OriginalUnit != Unit.Unknown) && !unit1.IsUndefined && !unit2.IsUndefined)
			{
				var length = Math.Round(unit1.OriginalLength + unit2.OriginalLength, _originalLengthPricision);
				return new Length(length, unit1.OriginalUnit);
			}

			return FromTwips(unit1.Twips + unit2.Twips, unit1.IsUndefined ? unit2.OriginalUnit : unit1.OriginalUnit);
		}

		public static Length Multiply(Length unit, float scale)
		{
			// With a known unit the value scales directly, so 2cm * 1.5 gives 3cm. Otherwise twips
			// are scaled and the result is in inches.
			if (unit.OriginalUnit != Unit.Unknown && !unit.IsUndefined)
			{
				var length = Math.Round(unit.OriginalLength*scale, _originalLengthPricision);
				return new Length(length, unit.OriginalUnit);
			}
			return FromTwips(unit.Twips*scale, Unit.Unknown);
		}

		/// <summary>
		/// Returns a Length that represents the difference of the two units.
		/// </summary>
		/// <param name="unit1">The first unit in the difference.</param>
		/// <param name="unit2">The second unit in the difference.</param>
		/// <returns>The difference between the two units.</returns>
		/// <remarks>
		/// The original unit type will be preserved in the result if it is the same
		/// for both of the original operands, otherwise the result is converted
		/// into the unit of the first defined operand.
		///
		/// Original lengths of the both operands are preserved as double.
		/// </remarks>
		public static Length operator -(Length unit1, Length unit2)
		{
			return Subtract(unit1, unit2);
		}
		/// <summary>
		/// Returns a Length that represents the difference of the two units.
		/// </summary>
		/// <param name="unit1">The first unit in the difference.</param>
		/// <param name="unit2">The second unit in the difference.</param>
		/// <returns>The difference between the two units.</returns>
		/// <remarks>
		/// The original unit type will be preserved in the result if it is the same
		/// for both of the original operands, otherwise the result is converted
		/// into the unit of the first defined operand.
		///
		/// Original lengths of the both operands are preserved as double.
		/// </remarks>
		public static Length Subtract(Length unit1, Length unit2)
		{
            // This uses the same unit rules as Add. For example, 1in - 36pt gives 720 twips, which
            // is "0.5in".
            if (unit1.OriginalUnit == unit2.OriginalUnit && (unit1.OriginalUnit != Unit.Unknown) && !unit1.IsUndefined && !unit2.IsUndefined)
			{
				var length = Math.Round(unit1.OriginalLength - unit2.OriginalLength, _originalLengthPricision);
				return new Length(length, unit1.OriginalUnit);
			}
			return FromTwips(unit1.Twips - unit2.Twips, unit1.IsUndefined ? unit2.OriginalUnit : unit1.OriginalUnit);
		}
	}
}
