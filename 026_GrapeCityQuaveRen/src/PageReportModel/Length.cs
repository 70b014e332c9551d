using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Constructs a <b>Length</b> structure with properties and methods that are used to parse 
    /// and interpret length unit strings.
    /// </summary>
    /// <remarks>The value of a length is kept in its original unit; conversions between units go through
    /// <b>Twips</b>, where 20 Twips = 1 Point, 1440 Twips = 1 Inch, 240 Twips = 1 Pica.
    /// There are all together 6 types of length unit (Inch, Centimeter, Millimeter, Point, Pica and undefined).
    /// <b>Unknown</b> means that the original length unit is undefined. </remarks>
    [Serializable]
    public partial struct Length : IComparable
    {
        /// <summary>
        /// One table of invalid strings is shared by all threads and guarded by _invalidLock, so an
        /// index made on one thread reads the same text on another.
        /// </summary>
        private static IDictionary<string, int> _invalidMap;
        private static List<string> _invalidLengths;
        private static readonly object _invalidLock = new object();
        /// <summary>
        /// The magnitude is kept in the unit it was given in, so "2.54cm" stays 2.54 cm and is not
        /// turned into inches.
        /// </summary>
        private readonly double _length;
        private readonly Unit _unit;
        /// <summary>
        /// Meaning of the index: 0 means undefined (empty or whitespace input), 1 means valid, and
        /// 2 or more is a position in _invalidLengths holding the rejected text. The default struct
        /// has 0, so Empty is undefined.
        /// </summary>
        private readonly int _invalidIdx;
        /// <summary>
        /// The number of decimal places used in same-unit Equals, Add, Multiply and Divide. It is
        /// set to 6 in the static constructor.
        /// </summary>
        private static readonly int _originalLengthPricision;

        /// <summary>
        /// Length unit type, 
        /// Inches, Centimeters, Millimeters, Points, Picas or unknown
        /// </summary>
        public enum Unit
        {
            Inches,
            Centimeters,
            Millimeters,
            Points,
            Picas,
            Unknown
        }
        /// <summary>
        /// Unit suffixes are matched ignoring case, so "IN" and "Cm" are accepted.
        /// </summary>
        private static class ValidUnits
        {
            public static readonly IDictionary<string, Length.Unit> Map = 
                new Dictionary<string, Length.Unit>(StringComparer.OrdinalIgnoreCase)
                {
                    { "in", Unit.Inches },
                    { "cm", Unit.Centimeters },
                    { "mm", Unit.Millimeters },
                    { "pt", Unit.Points },
                    { "pc", Unit.Picas },
                };
        }

        //Converstion between units
        private const float TWIPSPERPOINT = 20;
        /// <summary>
        /// These are twips per unit, rounded: 1440 / 2.54 ≈ 566.929 and 1440 / 25.4 ≈ 56.693. A cm
        /// round trip through twips can therefore differ in the last float digits.
        /// </summary>
        private const float TWIPSPERCENTIMETER = 566.92914F;
        private const float TWIPSPERMILLIMETER = 56.692913F;
        private const float TWIPSPERINCH = 1440;
        private const float TWIPSPERPICA = 240;
        /// <summary>
        /// This style allows no thousands separators and no surrounding whitespace. Parse trims the
        /// text before using a style like it.
        /// </summary>
        private const System.Globalization.NumberStyles NUMBERSTYLE = System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowExponent | System.Globalization.NumberStyles.AllowLeadingSign;

        /// <summary>
        /// Initializes a new instance of the <b>Length</b> structure using a string.
        /// </summary>
        /// <param name="length">A string represents the original length unit followed by a 
        /// two-character unit type, such as "0.8in", "2cm" or "2mm".</param>
        /// <remarks>Unit type should be a valid string ("in", "cm", "mm", "pt" or "pc", case insensitive),
        /// otherwise the length is invalid and keeps the original string. 
        /// If the input string is an empty or whitespace string, the length is undefined.
        /// A negative unit string may include a space between the negative sign "-" and the unit magnitude,
        /// such as "- 0.7in" or "- 2pt".</remarks>
        /// <seealso cref="TryParse(string, out Length)"/>
        public Length(string length)
        {
            bool flag;
            flag = string.IsNullOrEmpty(length);
            if (!flag)
            {
                // Trimming happens here, so "  " is treated as undefined and not as invalid.
                flag = (length = length.Trim()).Length == 0;
            }
            if (!flag)
            {
                // Set before parsing; it stays 1 if Parse succeeds.
                this._invalidIdx = 1;
                if (Length.Parse(length, out this._length, out this._unit))
                {
                    return;
                }
                else
                {
                    // An invalid length has magnitude 0 and unit Unknown, so it counts as 0 twips
                    // in comparisons. Only its string tells it apart from others.
                    this._length = 0.0;
                    this._unit = Length.Unit.Unknown;
                    lock (_invalidLock)
                    {
                        if(_invalidLengths == null)
                        {
                            // The table is created lazily on first use. Slots 0 and 1 hold
                            // placeholder empty strings, so the first real invalid string gets index 2
                            // and never collides with the "undefined" or "valid" codes.
                            _invalidMap = new Dictionary<string, int>(StringComparer.InvariantCulture) { { string.Empty, 0 } };
                            _invalidLengths = new List<string> { string.Empty, string.Empty };
                        }
                        // A repeated invalid string reuses its existing index, so equal bad inputs
                        // share one slot and the table grows only by distinct strings.
                        if (_invalidMap.TryGetValue(length, out _invalidIdx))
                            return;
                        // The new index is taken before the map is filled. The string itself is added
                        // at that same position.
                        _invalidIdx = _invalidLengths.Count;
                        _invalidMap.Add(length, _invalidIdx);
                        _invalidLengths.Add(length);
                    }
                }
            }
            else
            {
                // Undefined: null, empty or whitespace input.
                this._invalidIdx = 0;
                this._length = 0;
                this._unit = Unit.Unknown;
                return;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <b>Length</b> using an original length.
        /// </summary>
        /// <param name="originalLength">Original length magnitude.</param>
        /// <param name="originalUnit">Original length unit type.</param>
        /// <remarks>Negative magnitudes are permitted.</remarks>
        public Length(double originalLength, Unit originalUnit)
        {
            // Always valid, even for Unit.Unknown, which then gives 0 twips.
            this._length = originalLength;
            this._unit = originalUnit;
            this._invalidIdx = 1;
        }

        /// <summary>
        /// Converts the specified string representation of a number(s) and a unit to an equivalent 
        /// <b>Length</b> structure.A return value indicates whether the conversion succeeded.
        /// </summary>
        /// <param name="value">A string containing a length unit to convert, 
        /// such as 2in, 30cm, 1pc, etc.</param>
        /// <param name="result">On return,the <b>Length</b> structure number equivalent to the length
        /// contained in s. If the conversion fails, the result contains <b>Empty</b>. The conversion 
        /// fails when the value argument is in a wrong format. see <see cref="Length(string)"/></param>
        /// <returns>True if s was converted successfully, otherwise, false.</returns>
        /// <seealso cref="Length(string)"/>
        public static bool TryParse(string value, out Length result)
        {
            // result is Empty on failure. Both invalid text and empty or whitespace text return
            // false.
            result = Empty;
            Length length = new Length(value);
            if ((length.IsValid && !length.IsUndefined) == false)
                return false;
            result = length;
            return true;
        }

        /// <summary>
        /// Initializes a new-instance of the <b>Length</b> structure using <b>twips</b>
        /// and target designated by the input parameters.
        /// </summary>
        /// <param name="twips">Magnitude of a length in unit twips.</param>
        /// <param name="target">Unit type of the new-instance to be initialized.</param>
        /// <remarks>For the <b>Unknown</b> type the magnitude is converted to inches.</remarks>
        public static Length FromTwips(float twips, Unit target)
        {
            // Converts from twips using the same divisors as ConvertToTwips. 1440 twips with
            // Centimeters gives about 2.54cm.
            switch (target)
            {
                case Unit.Centimeters:
                    return new Length((double)((float)twips / 566.929138f), Unit.Centimeters);
                case Unit.Millimeters:
                    return new Length((double)((float)twips / 56.6929131f), Unit.Millimeters);
                case Unit.Picas:
                    return new Length((double)((float)twips / 240), Unit.Picas);
                case Unit.Points:
                    return new Length((double)((float)twips / 20), Unit.Points);
                case Unit.Inches:
                // Unknown keeps the Unknown unit but its magnitude is in inches. ConvertToTwips
                // turns Unknown into 0, so that value reads back as 0 twips.
                case Unit.Unknown:
                    return new Length((double)((float)twips / 1440), target);
                default:
                    // Reached only for a value outside the enum. The string then has no suffix and
                    // parses as an invalid length.
                    return new Length(TwipsToString(twips, target));
            }
        }

        /// <summary>
        /// Converts a <i>Twips</i> to the representation of a text string.
        /// </summary>
        /// <param name="twips">A magnitude of unit twips.</param>
        /// <param name="target">Target unit type.</param>
        /// <returns>A string represents magnitude of a length followed by unit type.</returns>
        public static string TwipsToString(float twips, Unit target)
        {
            switch (target)
            {
                case Unit.Centimeters:
                    // The invariant culture always uses "." as the decimal point, so Parse reads
                    // the result back on any machine.
                    return ((double)(twips / TWIPSPERCENTIMETER)).ToString
                        (System.Globalization.CultureInfo.InvariantCulture.NumberFormat) + "cm";
                case Unit.Millimeters:
                    return ((double)(twips / TWIPSPERMILLIMETER)).ToString
                        (System.Globalization.CultureInfo.InvariantCulture.NumberFormat) + "mm";
                case Unit.Picas:
                    return ((double)(twips / TWIPSPERPICA)).ToString
                        (System.Globalization.CultureInfo.InvariantCulture.NumberFormat) + "pc";
                case Unit.Points:
                    return ((double)(twips / TWIPSPERPOINT)).ToString
                        (System.Globalization.CultureInfo.InvariantCulture.NumberFormat) + "pt";
                case Unit.Inches:
                case Unit.Unknown:
                    return ((double)(twips / TWIPSPERINCH)).ToString
                        (System.Globalization.CultureInfo.InvariantCulture.NumberFormat) + "in";
                default:
                    // A value outside the enum gives bare twips with no unit suffix.
                    return ((double)twips).ToString
                        (System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        /// <summary>
        /// Gets the unit type of this <b>Length</b> structure.
        /// </summary>
        /// <value>One of the enumeration values.</value>
        public Unit OriginalUnit
        {
            get
            {
                return this._unit;
            }
        }

        #region Private properties
        /// <summary>
        /// Gets the value, in <i>twips</i>, stored in this <b>Length</b> structure.
        /// </summary>
        /// <value>A floating number, denotes magnitude of a length unit, the unit of it is twips.</value>
        private float Twips
        {
            get
            {
                // Invalid lengths count as 0 twips. Undefined ones get 0 from ConvertToTwips
                // because their unit is Unknown.
                if (!IsValid)
                    return 0;
                return Length.ConvertToTwips(this._length, this._unit);
            }
        }

        /// <summary>
        ///  Gets the original length magnitude stored in this <b>Length</b> structure.
        /// </summary>
        /// <value>A floating number, represents a magnitude of a length unit.</value>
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
        /// Gets the original string representation of this <b>Length</b> structure.
        /// </summary>
        /// <value>A string represents a length unit, such as "2in" or "3pc".</value>
        private string OriginalString
        {
            get
            {
                // An invalid length has no number to format, so its original rejected text is
                // returned instead.
                if (!IsValid)
                    return InvalidString;
                return ToString();
            }
        }

        private string InvalidString
        {
            get
            {
                // This is null until any invalid string has been stored, and then gives an
                // empty string.
                if(_invalidLengths != null)                
                   lock (_invalidLock)
                   if (_invalidIdx < _invalidLengths.Count)
                        return _invalidLengths[_invalidIdx];
                return string.Empty;
            }
        }
        #endregion
        /// <summary>
        /// Gets a value that indicates whether the original string representation stored in this
        /// <see cref="Length"/> structure is a valid one.
        /// </summary>
        /// <value>True if the this <see cref="Length"/> structure stores a valid string, false 
        /// if the this <see cref="Length"/> structure stores an invalid string.</value>
        /// <example>The example demonstrates how to check whether a string is valid, an invalid string is
        /// the one represented in the wrong format.
        /// <code>
        /// // Properties that used to interpret length unit strings.
        ///  Length invalidRepresentation = new Length("wrongRepresentation");
        /// 
        /// if (invalidRepresentation.IsValid == false)
        ///     Console.WriteLine("invalid string representation.");
        /// 
        /// //Output: invalid string representation.
        /// </code>
        /// </example>
        public bool IsValid
        {
            get
            {
                // Only index 1 is valid. Undefined (0) is not valid, so IsValid and IsUndefined
                // are never both true.
                return _invalidIdx == 1;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether this length is undefined, that is, it was created from
        /// an empty or whitespace string.
        /// </summary>
        /// <value>True if the length is undefined, otherwise, false.</value>
        public bool IsUndefined
        {
            get
            {
                return _invalidIdx == 0;
            }
        }

        #region Methods toward property OriginalUnit and IsValid

        /// <summary>
        /// Converts the length in the current instance to <i>Millimeter</i>.
        /// </summary>
        /// <returns>If the unit type of current <b>Length</b> instance is <i>Millimeter</i>,
        /// returns its original magnitude, otherwise, returns the magnitude 
        /// converted from <i>twips</i>.</returns>
        /// <example>The example demonstrates how to convert a length unit type to <i>Millimeter</i>.
        /// <code>
        /// // Methods that used for unit conversion.
        /// Length athousandMillimeters = new Length("1000mm");
        /// Console.WriteLine(athousandMillimeters.ToMillimeters());
        /// // Output: 1000
        /// </code>
        /// </example>
        public float ToMillimeters()
        {
            // Returns the stored magnitude when the unit already matches, which avoids twips
            // rounding. Invalid and undefined lengths give 0.
            if (OriginalUnit != Unit.Millimeters)
                return (float)Twips / TWIPSPERMILLIMETER;
            return (float)OriginalLength;
        }

        /// <summary>
        /// Converts the length in the current instance to <i>Inch</i>.
        /// </summary>
        /// <returns>If the unit type of current <b>Length</b> instance is <i>Inch</i>,
        /// returns its original magnitude, otherwise, returns the magnitude 
        /// converted from <i>twips</i>.</returns>
        /// <example>The example displays how to convert a length unit type 
        /// to Inch type <i>in</i>.
        /// <code>
        /// // Methods that used for unit conversion.
        /// Length athousandInches = new Length("1000in");
        /// Console.WriteLine(athousandInches.ToInches());
        /// // Output: 1000
        /// </code>
        /// </example>
        public float ToInches()
        {
            // Unknown lengths give 0 here, because their twips are 0.
            if (OriginalUnit == Unit.Inches)
                return (float)OriginalLength;
            return (float)Twips / TWIPSPERINCH;
        }

        /// <summary>
        /// Converts the length in the current instance to <i>Centimeter</i>.
        /// </summary>
        /// <returns>If the unit type of current <b>Length</b> instance is <i>Centimeter</i>,
        /// returns its original magnitude, otherwise,
        /// returns the magnitude converted from <i>twips</i>.</returns>
        /// <example>The example displays how to convert a length unit type to Centimeter.
        /// <code>
        /// // Methods that used for unit conversion.
        /// Length athousandCentimeters = new Length("1000cm");
        /// Console.WriteLine(athousandCentimeters.ToCentimeters());
        /// // Output: 1000
        /// </code>
        /// </example>
        public float ToCentimeters()
        {
            if (OriginalUnit != Unit.Centimeters)
                return (float)Twips / TWIPSPERCENTIMETER;
            return (float)OriginalLength;
        }

        /// <summary>
        /// Converts the length in the current instance to <i>Point</i>.
        /// </summary>
        /// <returns>If the unit type of current <b>Length</b> instance is <i>Point</i>,
        /// returns its original magnitude, otherwise, returns the magnitude converted from <i>twips</i>.</returns>
        /// <example>The example displays how to convert a length unit type to Point.
        /// <code>
        /// // Methods that used for unit conversion.
        /// Length athousandPoints = new Length("1000pt");
        /// Console.WriteLine(athousandPoints.ToPoints());
        /// // Output: 1000
        /// </code>
        /// </example>
        public float ToPoints()
        {
            if (OriginalUnit != Unit.Points)
                return (float)Twips / TWIPSPERPOINT;
            return (float)OriginalLength;
        }

        /// <summary>
        /// Converts the length in the current instance to <i>twips</i>.
        /// </summary>
        /// <returns>The magnitude of this <b>Length</b> instance in <i>twips</i>.</returns>
        /// <example>The example displays how to convert a length unit type to <i>twips</i>,
        /// 1440 twips = 1 unit of inch.
        /// <code>
        /// // Methods that used for unit conversion.
        /// Length oneInch = new Length("1in");
        /// Console.WriteLine(oneInch.ToTwips());
        /// // Output: 1440
        /// </code>
        /// </example>
        public float ToTwips()
        {
            return (float)Twips;
        }

        /// <summary>
        /// Converts the length in the current instance to Pica.
        /// </summary>
        /// <returns>Returns its original magnitude if the unit type of current <b>Length</b>
        /// instance is Pica; otherwise, returns the magnitude converted from <i>twips</i>.</returns>
        /// <example>
        /// The example displays how to convert a length unit type to Pica, 240 <i>twips</i> =
        /// 1 unit of Pica.
        /// <code>
        /// // Methods that used for unit conversion
        /// Length athousandPicas = new Length("1000pc");
        /// Console.WriteLine(athousandPicas.ToPica());
        /// // Output: 1000
        /// </code>
        /// </example>
        public float ToPica()
        {
            if (OriginalUnit != Unit.Picas)
                return (float)Twips / TWIPSPERPICA;
            return (float)OriginalLength;
        }

        #endregion

        #region Equality
        /// <summary>
        /// Determines whether unit1 is bigger than unit2.
        /// </summary>
        /// <param name="unit1">The first length unit to compare.</param>
        /// <param name="unit2">The second length unit to compare.</param>
        /// <returns>True if the given first length by twips is bigger, false otherwise.</returns>
        /// <example>The example displays two lengths whose
        /// unit type is <i>Pica</i>, but different in magnitude, as you can see,
        /// the magnitudes are compared in unit <i>twips</i>,
        /// the first length is bigger than the second length because the
        /// original first magnitude, 1pc, is 240 <i>twips</i>, the original second
        /// magnitude, 0.8pc, is only 192 <i>twips</i>.
        /// <code>
        /// // Equality
        /// Length firstLength = new Length("1pc"); // 1pc = 240twips
        /// Length secondLength = new Length("0.8pc"); // 0.8pc = 192 twips
        /// 
        /// if (firstLength > secondLength)
        ///     Console.WriteLine("The first length is bigger than the second.");
        /// else
        ///     Console.WriteLine("The first length is NOT bigger than the second.");
        ///     
        /// // Output: The first length is bigger than the second.
        /// </code>
        /// </example>
        public static bool operator >(Length unit1, Length unit2)
        {
            // All ordering operators compare twips only, so an invalid length orders like 0, and
            // "1in" > "2.5cm" is decided by float twips.
            return unit1.Twips > unit2.Twips;
        }

        /// <summary>
        /// Determines whether unit1 is bigger than or equal to unit2.
        /// </summary>
        /// <param name="unit1">The first length unit to compare.</param>
        /// <param name="unit2">The second length unit to compare.</param>
        /// <returns>True if the given first length by twips is bigger or equal to the second length, 
        /// false otherwise.</returns>
        /// <example>The example displays two lengths whose
        /// unit type is inch, but different in magnitude, as you can see,
        /// the magnitudes are compared in unit twips,
        /// the first length is bigger than the second length because the
        /// original first magnitude, 1in, is 1440 twips, the original second
        /// magnitude, 0.9in, is only 1296 twips.
        /// <code>
        /// // Equality of Two Length Units
        /// Length first = new Length("1in"); // 1in = 1440twips
        /// Length second = new Length("0.9in"); // 0.9in = 1296 twips
        /// 
        /// if (first >= second)
        ///     Console.WriteLine("The first length is bigger than the second.");
        /// else
        ///     Console.WriteLine("The first length is NOT bigger than the second.");
        ///     
        /// // Output: The first length is bigger than the second.
        /// </code>
        /// </example>
        public static bool operator >=(Length unit1, Length unit2)
        {
            return unit1.Twips >= unit2.Twips;
        }

        /// <summary>
        /// Determines whether unit1 in unit <i>twips</i> is 
        /// smaller than unit2 in unit <i>twips</i>.
        /// </summary>
        /// <param name="unit1">The first length unit to compare.</param>
        /// <param name="unit2">The second length unit to compare.</param>
        /// <returns>True if the first length is smaller than the second length, 
        /// false otherwise.</returns>
        /// <example>The example displays two lengths whose
        /// unit type is point, but different in magnitude, as you can see,
        /// the magnitudes are compared in unit <i>twips</i>,
        /// the first length is smaller than the second length because the
        /// original first magnitude, 3pt, is 60 <i>twips</i>, the original second
        /// magnitude, 60pt, is 1200 <i>twips</i>.
        /// <code>
        /// // Equality
        /// Length firstLength = new Length("3pt"); // 3pt = 60twips
        /// Length secondLength = new Length("60pt"); // 60pt = 1200twips
        /// 
        /// if (firstLength &lt; secondLength)
        ///     Console.WriteLine("The first length is smaller than the second.");
        /// else
        ///     Console.WriteLine("The first length is NOT smaller than the second.");
        ///     
        /// // Output: The first length is smaller than the second.
        /// </code>
        /// </example>
        public static bool operator <(Length unit1, Length unit2)
        {
            return unit1.Twips < unit2.Twips;
        }

        /// <summary>
        /// Determines whether unit1 is smaller than or equal to unit2.
        /// </summary>
        /// <param name="unit1">The first length unit to compare.</param>
        /// <param name="unit2">The second length unit to compare.</param>
        /// <returns>True if the first length is smaller or equal to the second, false otherwise.</returns>
        /// <example>The example displays two lengths whose
        /// unit type is inches, but different in magnitude, as you can see,
        /// the magnitudes are compared in unit <i>twips</i>,
        /// the first length is smaller than the second length because the
        /// original first magnitude, 30in, is 43200 <i>twips</i>, the original second
        /// magnitude, 60in, is 86400 <i>twips</i>.
        /// <code>
        /// // Equality of Length
        /// Length firstLength = new Length("30in"); // 30in = 43200twips
        /// Length secondLength = new Length("60.0in"); // 60in = 86400twips
        /// 
        /// if (firstLength &lt;= secondLength)
        ///     Console.WriteLine("The first length is smaller than the second.");
        /// else
        ///     Console.WriteLine("The first length is NOT smaller than the second.");
        ///     
        /// // Output: The first length is smaller than the second.
        /// </code>
        /// </example>
        public static bool operator <=(Length unit1, Length unit2)
        {
            return unit1.Twips <= unit2.Twips;
        }

        /// <summary>
        /// Determines whether two Length structures have the same value.
        /// </summary>
        /// <param name="unit1">The length unit to be compared.</param>
        /// <param name="unit2">The length unit compares to the first one</param>
        /// <returns>True if the first length structure has the same value as the other or false if otherwise.</returns>
        /// <example>The example displays the results of comparing two lengths whose
        /// unit type is inch, as you can see,
        /// the first length is equal to the second length because the
        /// original first magnitude, 0.5in, is 720 <i>twips</i>, the original second
        /// magnitude, 0.5in, is also 720 <i>twips</i>.
        /// <code>
        /// // Equality Comparison
        /// Length first = new Length("0.5in"); // 0.5in = 720 twips
        /// Length second = new Length("0.5in"); // 0.5in = 720 twips
        /// 
        /// if (first == second)
        ///     Console.WriteLine("The magnitude of the first length unit is same as the second one.");
        /// else
        ///     Console.WriteLine("The magnitude of the first length unit is NOT the same as the second one.");
        ///     
        /// // Output: The magnitude of the first length unit is same as the second one.
        /// </code>
        /// </example>
        public static bool operator ==(Length unit1, Length unit2)
        {
            // Goes through Equals(Length), which rounds same-unit values to 6 decimals. The !=
            // operator below compares raw twips instead, so for two valid lengths == and != can
            // both be true or both false.
            return unit1.Equals(unit2);
        }

        /// <summary>
        /// Determines whether two Length structures has different magnitude.
        /// </summary>
        /// <param name="unit1">The length unit to be compared.</param>
        /// <param name="unit2">The length unit compare to the first one</param>
        /// <returns>True if the first length structure has a different value than the other or false if otherwise.</returns>
        /// <example>The example displays the results of comparing two lengths whose
        /// unit type is inch, as you can see,
        /// the magnitudes are compared in unit <i>twips</i>,
        /// the first length is different from the second length because the
        /// original first magnitude, 0.5in, is 720 <i>twips</i>, the original second
        /// magnitude, 0.9in, is 1296 <i>twips</i>.
        /// <code>
        /// // Inequality Comparison of Two Lengths
        /// Length first = new Length("0.5in"); // 0.5in = 720 twips
        /// Length second = new Length("0.9in"); // 0.9in = 1296 twips
        /// 
        /// if (first != second)
        ///     Console.WriteLine("The magnitude of the first length unit is NOT the same as the second one.");
        /// else
        ///     Console.WriteLine("The magnitude of the first length unit is same as the second one.");
        ///     
        /// // Output: The magnitude of the first length unit is NOT the same as the second one.
        /// </code>
        /// </example>
        public static bool operator !=(Length unit1, Length unit2)
        {
            // A valid and a non-valid length always differ. Two non-valid lengths are compared by
            // their original text, ignoring case.
            if (unit1.IsValid != unit2.IsValid)
                return true;
            else if (unit1.IsValid && unit2.IsValid)
                return unit1.Twips != unit2.Twips;
            else
                return !string.Equals(unit1.OriginalString, unit2.OriginalString, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Determines whether a specified object is a <b>Length</b> structure that 
        /// has the exact value and unit type as the current one. 
        /// </summary>
        /// <param name="obj">An object to compare to this instance.</param>
        /// <returns>True if the obj has the exact same unit type and value as the current <b>Length</b>
        /// structure; otherwise, false.</returns>
        /// <example>The example demonstrates how to check two <b>Length</b> structures 
        /// whether they have the exact same unit type and value.
        /// <code>
        /// // Equals the current instance
        /// object objectUnit1 = new Length("0.5pc");
        /// object objectUnit2 = new Length("0.5pc");
        /// 
        /// if (objectUnit1.Equals(objectUnit2))
        ///     Console.WriteLine("The second length is equal to the first.");
        /// else
        ///     Console.WriteLine("The second length is NOT equal to the first");
        ///     
        /// // Output: The second length is equal to the first.
        /// </code>
        /// </example>
        public override bool Equals(object obj)
        {
            // Any boxed object that is not a Length, including null, gives false.
            return obj is Length && this.Equals((Length)obj) == true;
        }

        /// <summary>
        /// Compares the number stored in this length structure by <i>twips</i>
        /// to the number supplied.
        /// </summary>
        /// <param name="other">An object to compare to this length structure.</param>
        /// <returns>
        /// A 32-bit signed number that indicates the relative values. The value is zero
        /// if both lengths are equal; less than zero
        /// if the current instance is smaller than other;
        /// greater than zero if the current instance is greater than other.
        /// Invalid lengths are compared by their original strings.</returns>
        public int CompareTo(Length other)
        {
            // Mixing a valid length with an invalid one falls back to comparing strings, the
            // formatted value against the raw text. The order can then differ from the twips
            // order.
            if (IsValid && other.IsValid)
                return Twips.CompareTo(other.Twips);
            else
                return string.Compare(OriginalString, other.OriginalString, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Determines whether this <b>Length</b> structure has the same 
        /// value as another Length structure.
        /// </summary>
        /// <param name="other">The <b>Length</b> structure to compare.</param>
        /// <returns>True if <i>other</i> has the same value as this <b>Length</b> stucture; false otherwise.</returns>
        /// <example>The example demonstrates how to check two <b>Length</b> structures 
        /// whether they represent the exact same unit type and value.
        /// <code>
        /// // Determines whether two Lengths contains the same numeric values
        /// Length unit1 = new Length(0.5, Length.Unit.Picas);
        /// Length unit2 = new Length("0.5pc");
        /// 
        /// if (unit1.Equals(unit2))
        ///    Console.WriteLine("The second length is equal to the first.");
        /// else
        ///    Console.WriteLine("The second length is NOT equal to the first");
        ///    
        /// // Output: The second length is equal to the first.
        /// </code>
        /// </example>
        public bool Equals(Length other)
        {
            if (IsValid)
            {
                if (other.IsValid)
                {
                    // Same known unit: compare magnitudes rounded to 6 decimals. This makes
                    // 0.1+0.2 equal 0.3 and avoids float drift from going through twips.
                    if (OriginalUnit == other.OriginalUnit)
                    {
                        if (OriginalUnit != Unit.Unknown)
                        {
                            return Math.Round(OriginalLength, _originalLengthPricision) == Math.Round(other.OriginalLength, _originalLengthPricision);
                        }
                    }
                    // Different units: compare exact float twips. "1in" and "2.54cm" are not
                    // equal, because 2.54 × 566.92914 is not exactly 1440 in float.
                    return Twips == other.Twips;
                }
            }
            // Two invalid lengths are equal if their rejected texts match ignoring case. Undefined
            // lengths both give "", so they are equal to each other. An undefined length is never
            // equal to an invalid one.
            if (IsValid == other.IsValid)
                return string.Equals(OriginalString, other.OriginalString, StringComparison.InvariantCultureIgnoreCase);
            return false;
        }

        /// <summary>
        /// Returns the hash code for this length structure.
        /// </summary>
        /// <returns>A 32-bit singed integer that denotes the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Truncates twips, so all invalid and undefined lengths hash to 0. Values that are
            // equal under rounding but fall either side of a whole twip can get different hashes.
            return (int)Twips;
        }
        #endregion

        /// <summary>
        /// Defines an implicit conversion of a <b>String</b> to a <b>Length</b> structure.
        /// </summary>
        /// <param name="length">The string that to be converted to a Length structure.</param>
        /// <returns>A <b>Length</b> structure with value given in by the input string.</returns>
        public static implicit operator Length(string length)
        {
            // Any text converts: bad text gives an invalid length, not an exception.
            return new Length(length);
        }

        /// <summary>
        /// Defines an explicit conversion of a <b>Length</b> structure to a <b>String</b>. 
        /// </summary>
        /// <param name="unit">The <b>Length</b> structure that to be converted 
        /// to a Length string.</param>
        /// <returns>A string represents length magnitude followed by unit type.</returns>
        public static explicit operator string(Length unit)
        {
            return unit.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts value of this length structure to its equivalent string representation using 
        /// the invariant <see cref="System.Globalization.CultureInfo"/>.
        /// </summary>
        /// <returns>A string represents a magintude of length followed by <see cref="Unit"/>, 
        /// depands on the current <b>Length</b> instance.
        /// </returns>
        /// <seealso cref="ToString(System.IFormatProvider)"/>
        public override string ToString()
        {
            return ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts value of this length structure to its equivalent string representation using 
        /// the specified format.
        /// </summary>
        /// <param name="provider">The information culture related to the specified format of <b>Length</b>
        /// structure.</param>
        /// <returns>A string represents a magintude and type of length. String type depends on the current
        /// <b>Length</b> instance.</returns>
        /// <example>The example displays the result of conversions under various cultures using method.
        /// <see cref="System.Globalization.CultureInfo"/>.
        /// <code>
        /// double downMillion = 0.3e7; // downMillion = 3,000,000
        /// Length weightOfSomeString = new Length(downMillion, Length.Unit.Points);
        /// 
        /// Console.WriteLine(weightOfSomeString.ToString());
        /// // Output: 3000000pt
        /// Console.WriteLine
        ///     (weightOfSomeString.ToString(new System.Globalization.CultureInfo("fr-FR", false)));
        /// // Output: 3000000pt
        /// </code>
        /// </example>
        public string ToString(IFormatProvider provider)
        {
            // An undefined length has unit Unknown and so formats as "0in"; its state is not kept
            // in the text.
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
                    // Unknown and undefined lengths fall here.
                    var inches = ToInches();
                    return inches.ToString(provider) + "in";
            }
        }

        #region Addition And Substraction of magnitudes

        /// <summary>
        /// Appends a length with a new one,
        /// adding the magnitude of the second to the first.
        /// </summary>
        /// <param name="unit1">The first length unit to be appended.</param>
        /// <param name="unit2">The second length unit to be appended.</param>
        /// <returns>A result of addition of unit1 and unit2 with original unit type of 
        /// unit1.</returns>
        public static Length operator +(Length unit1, Length unit2)
        {
            return Length.Add(unit1, unit2);
        }


        /// <summary>
        /// Appends a length with a new one,
        /// adding the magnitude of the second to the first.
        /// </summary>
        /// <param name="unit1">The first length unit to be appended.</param>
        /// <param name="unit2">The second length unit to be appended.</param>
        /// <returns>A result of addition of unit1 and unit2 with original unit type of 
        /// unit1.</returns>
        public static Length Add(Length unit1, Length unit2)
        {
            // Empty is undefined, so this also returns the other operand for any undefined input,
            // and also for any invalid one, since Equals compares their strings with Empty's "".
            if (unit1 == Empty)
                return unit2;
            if (unit2 == Empty)
                return unit1;
            // Zero is "0in". Any valid length equal to 0 in twips also matches, for example "0cm",
            // so the other operand is returned in its own unit.
            if (unit1 == Zero)
                return unit2;
            if (unit2 == Zero)
                return unit1;

            // Same known unit: add the rounded magnitudes and keep that unit. For example 1.25in +
            // 0.5in gives 1.75in exactly, with no twips round trip.
            if (unit1.OriginalUnit == unit2.OriginalUnit)
                if (unit1.OriginalUnit != Unit.Unknown)
                    if (!unit1.IsUndefined)
                        if (!unit2.IsUndefined)
                            return new Length(Math.Round(unit1.OriginalLength, _originalLengthPricision) + Math.Round(unit2.OriginalLength, _originalLengthPricision), unit1.OriginalUnit);

            // Mixed units: the result takes unit1's unit (or unit2's if unit1 is undefined) and is
            // rebuilt from float twips. For example 1in + 2.54cm gives about 2in.
            return FromTwips(unit1.Twips + unit2.Twips, unit1.IsUndefined ? unit2.OriginalUnit : unit1.OriginalUnit);
        }

        /// <summary>
        /// Scales a length by magnitude size count equal to the times of scale.
        /// </summary>
        /// <param name="unit">A <b>Length</b> structure to be multiplied with.</param>
        /// <param name="scale">A factor that mupltiplies the magnitude of this <b>Length</b> structure.</param>
        /// <returns>A new <b>Length</b> structure that is scaled from <i>unit</i> by factor <i>scale</i>.</returns>
        public static Length Multiply(Length unit, float scale)
        {
            switch (unit.OriginalUnit)
            {

                // An Unknown length scales through twips. Unknown always converts to 0 twips, so
                // the result has magnitude 0.
                case Unit.Unknown:
                    return FromTwips(unit.Twips * scale, Unit.Unknown);
            }
            if (!unit.IsUndefined)
                    return new Length(Math.Round(unit.OriginalLength * scale, _originalLengthPricision), unit.OriginalUnit);
            return FromTwips(unit.Twips * scale, Unit.Unknown);
        }

        /// <summary>
        /// Returns the length contains an opposite magnitude to the given <i>unit</i>.
        /// </summary>
        /// <param name="l">A <b>Length</b> that to be taken the opposite.</param>
        /// <returns>A length contains the same type of unit but opposite magnitude
        /// to the initial one.</returns>
        /// <example>The example displays how to get a negative length of a length.
        /// <code>
        /// // Negation
        /// Length unit = new Length("9in");
        /// Length negativeUnit = - unit;
        /// Console.WriteLine(negativeUnit.ToString());
        /// //Output: -9in
        /// </code>
        /// </example>
        public static Length operator -(Length l)
        {
            // An invalid length has magnitude 0, so negating it gives a valid 0 of unit Unknown,
            // and its original text is lost.
            return new Length(-l.OriginalLength, l.OriginalUnit);
        }

        /// <summary>
        /// Subtracts a length from another one,
        /// subtracts the magnitude of the second from the first.
        /// </summary>
        /// <param name="unit1">The length to subtract from.</param>
        /// <param name="unit2">The length to be subtracted.</param>
        /// <returns>A unit of length. If the <b>Length.OriginalUnit</b> of both
        /// units are the same, the second is subtracted from the first,
        /// otherwise, the subtraction is computed by normalizing both numbers to twips</returns>
        /// <example>The example displays how to subtract a length magnitude from
        /// another one with a same unit type. 
        /// <code>
        /// // Subtraction			
        /// Length length1 = new Length("10in");
        /// Length length2 = new Length("4.2in");
        /// Console.WriteLine((length1 - length2).ToString());
        /// //Output: 5.8in
        /// </code>
        /// </example>
        public static Length operator -(Length unit1, Length unit2)
        {
            return Subtract(unit1, unit2);
        }

        /// <summary>
        /// Subtracts a length from another one,
        /// subtracts the magnitude of the second from the first.
        /// </summary>
        /// <param name="unit1">The length to subtract from.</param>
        /// <param name="unit2">The length to be subtracted.</param>
        /// <returns>A length represents the result of subtracting unit2 from unit1.</returns>
        public static Length Subtract(Length unit1, Length unit2)
        {
            // Unlike Add, an Empty or Zero unit1 is not short-circuited. "0in" - "3in" goes
            // through the same-unit branch and gives -3in.
            if (unit2 == Empty)
                return unit1;
            if (unit2 == Zero)
                return unit1;

            if (unit1.OriginalUnit == unit2.OriginalUnit)
                if (unit1.OriginalUnit != Unit.Unknown)
                    if (!unit1.IsUndefined)
                        if (!unit2.IsUndefined)
                            return new Length(Math.Round(unit1.OriginalLength - unit2.OriginalLength, _originalLengthPricision), unit1.OriginalUnit);

            return FromTwips(unit1.Twips - unit2.Twips, unit1.IsUndefined ? unit2.OriginalUnit : unit1.OriginalUnit);
        }
        #endregion //End of Addition and Substraction

        /// <summary>
        /// Divides a length strucure by another one and rounds the
        /// quotient to six decimal places.
        /// </summary>
        /// <param name="unit1">The dividend.</param>
        /// <param name="unit2">The divisor.</param>
        /// <returns>A fractional number denotes quotent. If the <b>Length.OriginalUnit</b> of both
        /// units are the same, <i>unit1</i> is divided by <i>unit2</i>, 
        /// otherwise, the calculation is computed by normalizing both numbers to twips</returns>
        /// <example>The example displays how to divide a length magnitude by another
        /// with a same unit type. 
        /// <code>
        /// // Division
        /// Length dividend = new Length("15in");
        /// Length divisor = new Length("0.1in");
        /// Console.WriteLine(Length.Divide(dividend, divisor).ToString());
        /// //Output: 150
        /// </code>
        /// </example>
        public static double Divide(Length unit1, Length unit2)
        {
            // Empty and Zero both throw, but a divisor that is not equal to either of them and
            // still has 0 twips (for example an Unknown-unit length) gives infinity or NaN and no
            // exception.
            if (unit2 == Empty)
                throw new DivideByZeroException();
            if (unit2 == Zero)
                throw new DivideByZeroException();

            if (unit1.OriginalUnit == unit2.OriginalUnit)
                if (unit1.OriginalUnit != Unit.Unknown)
                    if (!unit1.IsUndefined)
                        if (!unit2.IsUndefined)
                            return Math.Round(unit1.OriginalLength / unit2.OriginalLength, _originalLengthPricision);

            // Mixed units: the ratio of float twips. For example 1in / 1cm is 1440 / 566.929,
            // about 2.54.
            return Math.Round((double)(unit1.Twips / unit2.Twips), _originalLengthPricision);
        }

        /// <summary>
        /// Gets a value that indicates that this instance has a magnitude of zero.
        /// </summary>
        /// <value>True if a length instance has a magnitude of zero;otherwise, false;</value>
        /// <example>The example displays how to check whether a length has a 
        /// magnitude equal to 0.
        /// <code>
        /// // Properties
        /// Length unit = new Length (0.0, Length.Unit.Centimeters);
        /// 
        /// if (unit.IsZero)
        ///     Console.WriteLine("yes");
        ///  else
        ///     Console.WriteLine("no");
        /// 
        /// //Output: yes
        /// </code>
        /// </example>
        public bool IsZero
        {
            get
            {
                // Invalid lengths report false even though they read as 0. The test is exact zero,
                // not near zero.
                return IsValid && Math.Abs(OriginalLength) < double.Epsilon;
            }

        }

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
                default:
                    // Unknown always gives 0 twips. This is why invalid, undefined and
                    // Unknown-unit lengths all act as 0 in comparisons.
                    return (float)0;
            }
        }

        private static bool Parse(string s, out double value, out Unit unit)
        {
            s = s.Trim();
            value = 0;
            unit = Unit.Unknown;
            // The shortest valid text is one digit plus a two-letter unit, such as "1in".
            if (s.Length < 3)
                return false;
            // Removes the space after a sign, so "- 0.7in" becomes "-0.7in". Only one space is
            // required there; extra spaces are removed by the Trim.
            if ((s[0] == '+' || s[0] == '-') && s[1] == ' ')
                s = s.Substring(0, 1) + s.Substring(2).Trim();                
            // The unit is always the last two characters. The number must come right before it,
            // apart from spaces or underscores that are trimmed.
            string unitString = s.Substring(s.Length - 2, 2);
            if (!ValidUnits.Map.TryGetValue(unitString, out unit))
                return false;
            // The invariant culture is used, so "1,5cm" fails everywhere, and thousands separators
            // are never accepted.
            return double.TryParse(s.Substring(0, s.Length - 2).Trim(new[] {' ', '_'}),
                System.Globalization.NumberStyles.AllowDecimalPoint |
                System.Globalization.NumberStyles.AllowLeadingSign |
                System.Globalization.NumberStyles.AllowExponent,
                System.Globalization.CultureInfo.InvariantCulture,
                out value);
        }

        /// <summary>
        /// The default struct: undefined, unit Unknown, 0 twips.
        /// </summary>
        public static readonly Length Empty = new Length();

        /// <summary>
        /// Built from text, so it depends on the parse path and has unit Inches.
        /// </summary>
        public static readonly Length Zero = new Length("0in");

        static Length()
        {
            _originalLengthPricision = 6;
        }
    }
}
