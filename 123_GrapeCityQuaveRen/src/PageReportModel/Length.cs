using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a length in Inches, Centimeters, Millimeters, Points (1/72 of an inch) or Picas (= 1/6 of an inch).
	/// </summary>
	[Serializable]
	public struct Length : IComparable
	{
		/// <summary>
		/// One table of invalid strings is shared by all threads and guarded by _invalidLock, so an
		/// index made on one thread reads the same text on another.
		/// </summary>
		private static IDictionary<string, int> _invalidMap;

		private static List<string> _invalidLengths;
		private static readonly object _invalidLock = new object();

		/// <summary>
		/// Gets a value that represents an empty size.
		/// </summary>
		public static readonly Length Empty;
		/// <summary>
		/// Number of decimal places used to round same-unit results in Equals, Add, Subtract,
		/// Multiply, Divide and DivideBy.
		/// </summary>
		private static readonly int _originalLengthPricision;
		public static readonly Length Zero = new Length("0in");
		/// <summary>
		/// Represents one or more unit of measures.
		/// </summary>
		public enum Unit
		{
			/// <summary>
			/// The unit specified in a length is in inch.
			/// </summary>
			Inches,
			/// <summary>
			/// The unit specified in a length is in Centimeters.
			/// </summary>
			Centimeters,
			/// <summary>
			/// The unit specified in a length is in Millimeter.
			/// </summary>
			Millimeters,
			///<summary>
			/// The unit specified in a length is in Points. (Pt = 1/72 of Inch)
			///</summary>
			Points,
			///<summary>
			///The unit specified in a length is in Picas. (1/6 of Inch)
			///</summary>
			Picas,
			/// <summary>
			/// The unit specified in a length is unknown.
			/// </summary>
			Unknown,
			/// <summary>
			/// Inches under the singular name the later layout and map code (124, 083) reads
			/// </summary>
			Inch = Inches,
			/// <summary>
			/// Points under the singular name the later code reads.
			/// </summary>
			Point = Points,
			/// <summary>
			/// Picas under the singular name the later code reads.
			/// </summary>
			Pica = Picas,
			/// <summary>
			/// Centimeters under the short name the later map code reads.
			/// </summary>
			Cm = Centimeters,
			/// <summary>
			/// Millimeters under the short name the later map code reads.
			/// </summary>
			Mm = Millimeters
		}

		/// <summary>
		/// Unit suffixes are matched without regard to case, so "10IN" and "10in" both parse as
		/// inches.
		/// </summary>
		private static class ValidUnits
		{
			public static readonly IDictionary<string, Unit> Map = new Dictionary<string, Unit>(StringComparer.OrdinalIgnoreCase) { { "in", Unit.Inches }, { "cm", Unit.Centimeters }, { "mm", Unit.Millimeters }, { "pt", Unit.Points }, { "pc", Unit.Picas } };
		}

		/// <summary>
		/// Fills a cache of point strings from "0pt" to "1000pt" so that whole point values up to
		/// 1000 reuse one string instead of allocating a new one each time.
		/// </summary>
		static Length()
		{
			_originalLengthPricision = 6;
			Empty = new Length();
			Points = new string[1001];
			for (int idx = Points.Length - 1; idx >= 0; idx--)
			{
				Points[idx] = $"{idx}pt";
			}
		}
		#region for ReportDesigner
		/// <summary>
		/// Initialize a new instance of <see cref="Length"/> class with specified string.
		/// </summary>
		/// <param name="length">
		/// A string identifying the length. It is composed of a %number specification followed by a two-character specification of a length unit type. For example "10in" is 10 inches.
		/// </param>
		public Length(string length)
		{
			// A null, empty or all-blank string gives an undefined length, with index 0, which is
			// different from a string that fails to parse.
			if (String.IsNullOrEmpty(length) || (length = length.Trim()).Length == 0)
			{
				_invalidIdx = 0;

				_length = 0;

				OriginalUnit = Unit.Unknown;
				return;
			}
			// Index 1 marks a valid length. It is overwritten below only if parsing fails.
			_invalidIdx = 1;
			if (!Parse(length, out _length, out Unit unit))
			{
				_length = 0;
				OriginalUnit = Unit.Unknown;

				// The lists are seeded so that index 0 means undefined and index 1 means valid.
				// Stored invalid strings therefore start at index 2.
				lock (_invalidLock)
				{
					if (_invalidLengths == null)
					{
						_invalidMap = new Dictionary<string, int>(StringComparer.InvariantCulture) { { string.Empty, 0 } };
						_invalidLengths = new List<string> { string.Empty, string.Empty };
					}

					// The same invalid text always reuses its first index, so the table grows only by
					// distinct strings.
					if (!_invalidMap.TryGetValue(length, out _invalidIdx))
					{
						_invalidIdx = _invalidLengths.Count;
						_invalidMap.Add(length, _invalidIdx);

						_invalidLengths.Add(length);
					}
				}
			}
			else
			{
				OriginalUnit = unit;
			}
		}
		/// <summary>
		/// Intializes a new instance of <see cref="Length"/> class with a specific length and a unit.
		/// </summary>
		/// <param name="originalLength">The specified length. </param>
		/// <param name="originalUnit">The specified unit. </param>
		public Length(double originalLength, Unit originalUnit)
		{
			_length = originalLength;

			OriginalUnit = originalUnit;

			// A length built from a number and a unit is always marked valid, even when the unit
			// is Unknown.
			_invalidIdx = 1;
		}
		/// <summary>
		/// Converts the specified string into a corresponding <see cref="Length"/> value.
		/// </summary>
		/// <param name="value">A string that contains a number followed by a unit of measure.</param>
		public static bool TryParse(string value, out Length result)
		{
			result = new Length();
			Length length = new Length(value);
			if (length.IsValid && !length.IsUndefined)
			{
				result = length;
				return true;
			}
			return false;
		}
		#endregion for ReportDesigner

		/// <summary>
		/// The result keeps the requested unit. Unknown is measured in inches, so 2880 twips
		/// becomes 2 with unit Unknown.
		/// </summary>
		/// <summary>
		/// A length of the given twips, held in inches.
		/// </summary>
		public static Length FromTwips(float twips) => FromTwips(twips, Unit.Inches);

		public static Length FromTwips(float twips, Unit target)
		{
			switch (target)
			{
				case Unit.Inches:
				case Unit.Unknown:
					return new Length(twips / TWIPSPERINCH, target);
				case Unit.Centimeters:
					return new Length(twips / TWIPSPERCENTIMETER, target);
				case Unit.Millimeters:
					return new Length(twips / TWIPSPERMILLIMETER, target);
				case Unit.Picas:
					return new Length(twips / TWIPSPERPICA, target);
				case Unit.Points:
					return new Length(twips / TWIPSPERPOINT, target);
			}
			// Reached only for enum values outside the declared set, which go through the string
			// path instead.
			return new Length(TwipsToString(twips, target));
		}

		/// <summary>
		/// Formats with the invariant culture, so the decimal separator is always '.'. For example,
		/// 2880 twips in Inches gives "2in".
		/// </summary>
		public static string TwipsToString(float twips, Unit target)
		{
			double number;
			string unit;
			switch (target)
			{
				case Unit.Inches:
				case Unit.Unknown:
					number = twips / TWIPSPERINCH;
					unit = "in";
					break;
				case Unit.Centimeters:
					number = twips / TWIPSPERCENTIMETER;
					unit = "cm";
					break;
				case Unit.Millimeters:
					number = twips / TWIPSPERMILLIMETER;
					unit = "mm";
					break;
				case Unit.Picas:
					number = twips / TWIPSPERPICA;
					unit = "pc";
					break;
				case Unit.Points:
					number = twips / TWIPSPERPOINT;
					int index = (int)number;
					// Only whole point values from 0 to 1000 hit the cache. 200 twips is 10 points
					// and returns the cached "10pt", while 210 twips gives "10.5pt".
					if (index == number && index >= 0 && index < Points.Length)
					{
						return Points[index];
					}
					unit = "pt";
					break;
				// Values outside the enum are written as the raw twip number with no unit suffix.
				default:
					number = twips;
					unit = "";
					break;
			}
			return number.ToString(CultureInfo.InvariantCulture) + unit;
		}

		private static readonly string[] Points;

		/// <summary>
		/// Twips are the common scale for comparison and for arithmetic across units. Unknown maps
		/// to 0.
		/// </summary>
		private static float ConvertToTwips(double value, Unit unit)
		{
			switch (unit)
			{
				case Unit.Centimeters:
					return (float)(value * TWIPSPERCENTIMETER);
				case Unit.Inches:
					return (float)(value * TWIPSPERINCH);
				case Unit.Millimeters:
					return (float)(value * TWIPSPERMILLIMETER);
				case Unit.Picas:
					return (float)(value * TWIPSPERPICA);
				case Unit.Points:
					return (float)(value * TWIPSPERPOINT);
				default: //Unknown
					return 0;
			}
		}

		/// <summary>
		/// Expects a number followed by a two-letter unit, as in "2.5cm". Anything shorter than
		/// three characters cannot hold both and fails at once.
		/// </summary>
		private static bool Parse(string s, out double value, out Unit unit)
		{
			s = s.Trim();
			value = 0;
			unit = Unit.Unknown;
			if (s.Length < 3)
				return false;
			// Accepts a sign separated from the number by spaces, so "- 3in" is read as "-3in".
			if ((s[0] == '+' || s[0] == '-') && s[1] == ' ')
				s = s.Substring(0, 1) + s.Substring(2).Trim();
			string unitText = s.Substring(s.Length - 2, 2);
			if (!ValidUnits.Map.TryGetValue(unitText, out unit))
				return false;
			// Spaces and underscores around the number are trimmed. Thousands separators are not
			// accepted, and parsing always uses the invariant culture.
			return double.TryParse(s.Substring(0, s.Length - 2).Trim(' ', '_'), NUMBERSTYLE, CultureInfo.InvariantCulture, out value);
		}
		private const float TWIPSPERPOINT = 20.0f;
		/// <summary>
		/// 1440 twips per inch divided by 2.54 cm per inch. A millimetre is a tenth of this.
		/// </summary>
		private const float TWIPSPERCENTIMETER = 566.92914f;
		private const float TWIPSPERMILLIMETER = 56.692913f;
		private const float TWIPSPERINCH = 1440f;
		private const float TWIPSPERPICA = 240f;
		private const NumberStyles NUMBERSTYLE = NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowLeadingSign;
		private readonly double _length;      //original length

		/// <summary>
		/// Gets the original unit.
		/// </summary>
		/// <value>The original unit.</value>
		public Unit OriginalUnit { get; }

		private float Twips
		{
			get
			{
				// Invalid and undefined lengths count as 0 twips in every comparison and
				// conversion.
				if (!IsValid)
					return 0;
				return ConvertToTwips(_length, OriginalUnit);
			}
		}

		private double OriginalLength
		{
			get
			{
				if (!IsValid)
					return 0;
				return _length;
			}
		}

		private string OriginalString
		{
			get
			{
				// An invalid length round-trips its original text, while valid lengths are
				// reformatted.
				if (!IsValid)
					return InvalidString;
				return ToString();
			}
		}
		//invalid
		private readonly int _invalidIdx;
		//we use index of invalid lengths list as "id" of invalid string because int is smaller than string ref type
		private string InvalidString
		{
			get
			{
				if (_invalidLengths != null)
				{
					lock (_invalidLock)
					if (_invalidIdx < _invalidLengths.Count)
						return _invalidLengths[_invalidIdx];
				}
				return string.Empty;
			}
		}
		/// <summary>
		/// true if this length is a valid length
		/// </summary>
		public bool IsValid => _invalidIdx == 1;
		/// <summary>
		/// True if length was not specified explicity
		/// </summary>
		public bool IsUndefined => _invalidIdx == 0;

		/// <summary>
		/// true if this length is a valid length equal to zero
		/// </summary>
		public bool IsZero => IsValid && Math.Abs(_length) < double.Epsilon;

		public int CompareTo(object obj)
		{
			if (obj is Length)
			{
				if (IsValid && ((Length)obj).IsValid)
					return Twips.CompareTo(((Length)obj).Twips);
				return string.Compare(ToString(), ((Length)obj).ToString(CultureInfo.InvariantCulture), StringComparison.InvariantCultureIgnoreCase);
			}
			return 1;
		}
		/// <summary>
		/// Converts the unit to millimeters.
		/// </summary>
		/// <returns>Returns the unit in millimeters.</returns>
		public float ToMillimeters()
		{
			// When the value is already in the target unit it is returned directly, which avoids
			// the float rounding of a twip round trip. The same holds for the other To methods.
			if (OriginalUnit != Unit.Millimeters)
				return Twips / TWIPSPERMILLIMETER;
			return (float)OriginalLength;
		}
		/// <summary>
		/// Converts the unit to inches.
		/// </summary>
		/// <returns>Returns the unit in inches.</returns>
		public float ToInches()
		{
			if (OriginalUnit != Unit.Inches)
				return Twips / TWIPSPERINCH; //1 inch = 1440 TWIPS
			return (float)OriginalLength;
		}
		/// <summary>
		/// Converts the unit to centimeters.
		/// </summary>
		/// <returns>Returns the unit in centimeters.</returns>
		public float ToCentimeters()
		{
			if (OriginalUnit != Unit.Centimeters)
				return Twips / TWIPSPERCENTIMETER; //1 centimeter = 566.929 TWIPS
			return (float)OriginalLength;
		}
		/// <summary>
		/// Converts the unit to points.
		/// </summary>
		/// <returns>Returns the unit in points.</returns>
		public float ToPoints()
		{
			if (OriginalUnit != Unit.Points)
				return Twips / 20;//1 point = 20 TWIPSS
			return (float)OriginalLength;
		}
		/// <summary>
		/// Converts the unit to twips.
		/// </summary>
		/// <returns>Returns the unit in twips.</returns>
		public float ToTwips()
		{
			return Twips;
		}
		/// <summary>
		/// Converts the unit to pica.
		/// </summary>
		/// <returns>Returns the unit in pica.</returns>
		public float ToPica()
		{
			if (OriginalUnit != Unit.Picas)
				return Twips / TWIPSPERPICA;//1 pica = 240 TWIPS
			return (float)OriginalLength;
		}


		#region Compare
		/// <summary>
		/// Determines whether a specified instance of <see cref="Length"/> is greater than another specified <see cref="Length"/>.
		/// </summary>
		/// <returns><b>true</b> if <i>unit1</i> is greater than <i>unit2</i> ; otherwise, <b>false</b>.</returns>
		/// <param name="unit1">A <see cref="Length"/>.</param>
		/// <param name="unit2">A <see cref="Length"/>.</param>
		public static bool operator >(Length unit1, Length unit2)
		{
			// Uses twips only, so invalid and undefined lengths behave as 0 here.
			return unit1.Twips > unit2.Twips;

		}

		/// <summary>
		/// Determines whether a specified instance of <see cref="Length"/> is greater than another specified <see cref="Length"/>.
		/// </summary>
		/// <returns><b>true</b> if <i>unit1</i> greater than or equal to <i>unit2</i> ; otherwise, <b>false</b>.</returns>
		/// <param name="unit1">A <see cref="Length"/>.</param>
		/// <param name="unit2">A <see cref="Length"/>.</param>
		public static bool operator >=(Length unit1, Length unit2)
		{
			return unit1.Twips >= unit2.Twips;
		}

		/// <summary>
		/// Determines whether a specified instance of <see cref="Length"/> is less than another specified <see cref="Length"/>.
		/// </summary>
		/// <returns><b>true</b> if <i>unit1</i> is less than <i>unit2</i> ; otherwise, <b>false</b>.</returns>
		/// <param name="unit1">A <see cref="Length"/> object.</param>
		/// <param name="unit2">A <see cref="Length"/> object.</param>
		public static bool operator <(Length unit1, Length unit2)
		{
			return unit1.Twips < unit2.Twips;

		}

		/// <summary>
		/// Determines whether a specified instance of <see cref="Length"/> is less than another specified <see cref="Length"/>.
		/// </summary>
		/// <returns><b>true</b> if <i>unit1</i> is less than or equal to <i>unit2</i> ; otherwise, <b>false</b>.</returns>
		/// <param name="unit1">A <see cref="Length"/></param>
		/// <param name="unit2">A <see cref="Length"/></param>
		public static bool operator <=(Length unit1, Length unit2)
		{
			return unit1.Twips <= unit2.Twips;
		}

		/// <summary>
		/// Determines whether two specified instances of <see cref="Length"/> are equal.
		/// </summary>
		/// <returns><b>true</b> if <i>unit1</i> and <i>unit2</i> are equal; otherwise, <b>false</b>.</returns>
		/// <param name="unit1">A <see cref="Length"/></param>
		/// <param name="unit2">A <see cref="Length"/></param>
		public static bool operator ==(Length unit1, Length unit2)
		{
			return unit1.Equals(unit2);

		}

		/// <summary>
		/// Determines whether two specified instances of <see cref="Length"/> are not equal.
		/// </summary>
		/// <returns><b>true</b> if <i>unit1</i> and <i>unit2</i> are not equal; otherwise, <b>false</b>.</returns>
		/// <param name="unit1">A <see cref="Length"/></param>
		/// <param name="unit2">A <see cref="Length"/></param>
		public static bool operator !=(Length unit1, Length unit2)
		{
			if (unit1.IsValid != unit2.IsValid)
				return true;
			if (unit1.IsValid)
				return unit1.Twips != unit2.Twips;
			// Two invalid lengths are equal when their original texts match, ignoring case.
			return !string.Equals(unit1.OriginalString, unit2.OriginalString, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Determines whether two specified instances of <see cref="Length"/> are equal.
		/// </summary>
		/// <returns><b>true</b> if this objects and <i>obj</i> are equal; otherwise, <b>false</b>.</returns>
		/// <param name="obj">A <see cref="Length"/></param>
		public override bool Equals(object obj)
		{
			return obj is Length && Equals((Length)obj);
		}
		public int CompareTo(Length other)
		{
			if (IsValid && other.IsValid)
				return Twips.CompareTo(other.Twips);
			return string.Compare(OriginalString, other.OriginalString, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Same-unit lengths compare after rounding to 6 decimal places. Mixed units compare float
		/// twips: 1in and 2.54cm are both about 1440 twips.
		/// </summary>
		public bool Equals(Length other)
		{
			if (IsValid && other.IsValid)
			{
				if (OriginalUnit == other.OriginalUnit && OriginalUnit != Unit.Unknown)
					return Math.Round(OriginalLength, _originalLengthPricision) == Math.Round(other.OriginalLength, _originalLengthPricision);
				return Twips == other.Twips;
			}
			// A valid length never equals an invalid one. Invalid lengths compare by text,
			// ignoring case.
			return IsValid == other.IsValid && string.Equals(OriginalString, other.OriginalString, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Return the hash of the Length
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			// Uses whole twips, so lengths of equal size in different units hash alike.
			return (int)Twips;
		}
		#endregion

		/// <summary>
		/// Converts a string to length
		/// </summary>
		/// <param name="length">the string specifying the <see cref="Length"/></param>
		/// <returns>A <see cref="Length"/></returns>
		public static implicit operator Length(string length)
		{
			return new Length(length);
		}

		/// <summary>
		/// Converts a length to a string 
		/// </summary>
		/// <param name="unit">A <see cref="Length"/></param>
		/// <returns>A string</returns>
		public static explicit operator string(Length unit)
		{
			return unit.ToString(CultureInfo.InvariantCulture);
		}

		public override string ToString()
		{
			// The three-part format drops trailing zeros and always prints zero as "0". For
			// example, 2.50cm prints as "2.5cm".
			return ToString("0.#########;-0.#########;0", CultureInfo.InvariantCulture);
		}

		public string ToString(IFormatProvider provider)
		{
			return ToString("0.#########;-0.#########;0", provider);
		}

		private string ToString(string numberFormat, IFormatProvider provider)
		{
			switch (OriginalUnit)
			{
				case Unit.Centimeters:
					return ToCentimeters().ToString(numberFormat, provider) + "cm";
				case Unit.Millimeters:
					return ToMillimeters().ToString(numberFormat, provider) + "mm";
				case Unit.Picas:
					return ToPica().ToString(numberFormat, provider) + "pc";
				case Unit.Points:
					float length = Twips / TWIPSPERPOINT;
					int index = (int)length;
					// Points use the same cache as TwipsToString, so 10pt returns the shared
					// "10pt" string.
					if (index == length && index >= 0 && index < Points.Length)
					{
						return Points[index];
					}
					return length.ToString(numberFormat, provider) + "pt";
				// Unknown lengths are written as inches.
				default: //Inches or Unknown
					return ToInches().ToString(numberFormat, provider) + "in";
			}
		}
		#region arithmetics
		/// <summary>
		/// Adds two lengths together and stores the result the calling length.
		/// </summary>
		/// <param name="unit1">The first length.</param>
		/// <param name="unit2">The second length.</param>
		/// <returns>A length equal to the sum of both lengths.</returns>
		public static Length operator +(Length unit1, Length unit2)
		{
			return Add(unit1, unit2);
		}

		/// <summary>
		/// Adds two lengths together and stores the result the calling length.
		/// </summary>
		/// <param name="unit1">The first length.</param>
		/// <param name="unit2">The second length.</param>
		/// <returns>A length equal to the sum of both lengths.</returns>
		public static Length Add(Length unit1, Length unit2)
		{
			// An undefined or zero operand returns the other one unchanged, which keeps its unit
			// and, if invalid, its text.
			if (unit1 == Empty)
			{
				return unit2;
			}
			if (unit2 == Empty)
			{
				return unit1;
			}
			if (unit1 == Zero)
			{
				return unit2;
			}
			if (unit2 == Zero)
			{
				return unit1;
			}
			// With the same known unit, each operand is rounded to 6 places and added directly.
			// For example, 1.5in + 2in = 3.5in.
			if (unit1.OriginalUnit == unit2.OriginalUnit && unit1.OriginalUnit != Unit.Unknown && !unit1.IsUndefined && !unit2.IsUndefined)
				return new Length(Math.Round(unit1.OriginalLength, _originalLengthPricision) + Math.Round(unit2.OriginalLength, _originalLengthPricision), unit1.OriginalUnit);
			// Mixed units are added in twips and expressed in the first operand's unit. 1in + 72pt
			// = 1440 + 1440 twips, which gives 2in.
			return FromTwips(unit1.Twips + unit2.Twips, unit1.IsUndefined ? unit2.OriginalUnit : unit1.OriginalUnit);
		}

		public static Length Multiply(Length unit, float scale)
		{
			// A known unit scales directly, so 2cm * 1.5 = 3cm. Other lengths go through twips.
			if (unit.OriginalUnit != Unit.Unknown && !unit.IsUndefined)
				return new Length(Math.Round(unit.OriginalLength * scale, _originalLengthPricision), unit.OriginalUnit);
			return FromTwips(unit.Twips * scale, Unit.Unknown);
		}

		public static Length operator -(Length l)
		{
			// Keeps the unit, and the result is always marked valid. An invalid or undefined
			// source gives -0 in its unit.
			return new Length(-l.OriginalLength, l.OriginalUnit);
		}
		/// <summary>
		/// Subtract a length from another.
		/// </summary>
		/// <param name="unit1">The first length.</param>
		/// <param name="unit2">The second length.</param>
		/// <returns>A length is equal to the difference of both lengths.</returns>
		public static Length operator -(Length unit1, Length unit2)
		{
			return Subtract(unit1, unit2);
		}

		/// <summary>
		/// Subtract a length from another.
		/// </summary>
		/// <param name="unit1">The first length.</param>
		/// <param name="unit2">The second length.</param>
		/// <returns>A length is equal to the difference of both lengths.</returns>
		public static Length Subtract(Length unit1, Length unit2)
		{
			// Subtracting an undefined or zero length returns the first operand unchanged.
			if (unit2 == Empty)
			{
				return unit1;
			}
			if (unit2 == Zero)
			{
				return unit1;
			}
			if (unit1.OriginalUnit == unit2.OriginalUnit && unit1.OriginalUnit != Unit.Unknown && !unit1.IsUndefined && !unit2.IsUndefined)
				return new Length(Math.Round(unit1.OriginalLength - unit2.OriginalLength, _originalLengthPricision), unit1.OriginalUnit);
			// Mixed units subtract in twips and take the first defined operand's unit. 2in - 36pt
			// = 2880 - 720 twips, which gives 1.5in.
			return FromTwips(unit1.Twips - unit2.Twips, unit1.IsUndefined ? unit2.OriginalUnit : unit1.OriginalUnit);
		}

		/// <summary>
		/// Divides this length by another returning the result.
		/// </summary>
		/// <param name="unit1">The first length.</param>
		/// <param name="unit2">The second length.</param>
		/// <returns>A length equal to this length's units</returns>
		public static double Divide(Length unit1, Length unit2)
		{
			// A zero or undefined divisor throws rather than returning infinity.
			if (unit2 == Empty || unit2 == Zero)
			{
				throw new DivideByZeroException();
			}
			if (unit1.OriginalUnit == unit2.OriginalUnit && unit1.OriginalUnit != Unit.Unknown && !unit1.IsUndefined && !unit2.IsUndefined)
				return Math.Round(unit1.OriginalLength / unit2.OriginalLength, _originalLengthPricision);
			// Mixed units divide by twips, so 1in / 36pt = 1440 / 720 = 2.
			return Math.Round(unit1.Twips / unit2.Twips, _originalLengthPricision);
		}

		/// <summary>
		/// Divides this length by another returning the result.
		/// </summary>
		/// <param name="unit">The length.</param>
		/// <param name="divisor">The number to divide the length by.</param>
		/// <returns>A length equal to this length's units</returns>
		public static Length DivideBy(Length unit, float divisor)
		{
			// Only an exact zero divisor throws.
			if (divisor == 0)
			{
				throw new DivideByZeroException();
			}
			// An undefined length divided gives Zero rather than staying undefined.
			if (unit.IsUndefined)
				return Zero;
			// The result is expressed in the source unit, with Unknown becoming inches. For
			// example, 6in / 3 = 2880 twips, which gives 2in.
			return FromTwips((float)Math.Round(unit.Twips / divisor, _originalLengthPricision), unit.OriginalUnit == Unit.Unknown ? Unit.Inches : unit.OriginalUnit);
		}
		#endregion
	}
}
