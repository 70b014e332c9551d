using GrapeCity.Documents.OpenType;
using System;

namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// Represents an SVG angle, defined by a <see cref="Value"/> and <see cref="Units"/>.
    /// </summary>
    internal struct SvgAngle: IEquatable<SvgAngle>
    {
        /// <summary>
        /// Constant, zero angle, no units specied.
        /// </summary>
        public static readonly SvgAngle Zero = new SvgAngle(0, SvgAngleUnits.Unspecified);

        /// <summary>
        /// Constant, auto.
        /// </summary>
        public static readonly SvgAngle Auto = new SvgAngle(0, SvgAngleUnits.Auto);

        /// <summary>
        /// Constant, auto-start-reverse.
        /// </summary>
        public static readonly SvgAngle AutoStartReverse = new SvgAngle(0, SvgAngleUnits.AutoStartReverse);

        private SvgAngleUnits _svgAngleUnits;
        private float _value;

        /// <summary>
        /// Constructs a new SvgAngle instance.
        /// </summary>
        /// <param name="value">The angle value.</param>
        /// <param name="units">The angle units.</param>
        public SvgAngle(float value, SvgAngleUnits units = SvgAngleUnits.Unspecified)
        {
            _svgAngleUnits = units;
            _value = value;
        }

        /// <summary>
        /// Gets or sets the angle units.
        /// </summary>
        public SvgAngleUnits Units
        {
            get { return _svgAngleUnits; }
            set { _svgAngleUnits = value; }
        }
        
        /// <summary>
        /// gets or sets the angle value.
        /// </summary>
        public float Value
        {
            get { return _value; }
            set { _value = value; }
        }
      

        internal float ToRadians()
        {
            float value = _value;

            switch (_svgAngleUnits)
            {
                case SvgAngleUnits.Unspecified:
                case SvgAngleUnits.Degrees:
                    // The factor is pi/180 in single precision, so 180 degrees gives about
                    // 3.1415927. Unspecified units are taken as degrees.
                    value *= 0.017453292f;
                    break;
                
                case SvgAngleUnits.Gradians:
                    // The factor is pi/200, so 200 grad gives pi.
                    value *= 0.015707964f;
                    break;

                case SvgAngleUnits.Radians:
                    break; // leave as is

                default:
                    // Auto and auto-start-reverse have no numeric value, so they cannot be
                    // converted.
                    throw SvgException.UnresolvedAngle(_svgAngleUnits);
            }

            return value;
        }

        internal bool IsBasicUnit()
        {
            return _svgAngleUnits != SvgAngleUnits.Auto && _svgAngleUnits != SvgAngleUnits.AutoStartReverse;
        }

        internal bool AllowsFlags(SvgUnitFlags validationRules)
        {
            // Auto values pass only when the flags allow them; every other unit always passes.
            return _svgAngleUnits != SvgAngleUnits.Auto && _svgAngleUnits != SvgAngleUnits.AutoStartReverse || 
                ((validationRules & SvgUnitFlags.AllowAutoOrAutoReverse) != 0);
        }

        internal static SvgAngle? Parse(string text)
        {
            // Unit names and keywords are matched without regard to case or surrounding spaces.
            text = text.Trim().ToLowerInvariant();

            if (text == "auto")
            {
                return SvgAngle.Auto;
            }
            else if (text == "auto-start-reverse")
            {
                return SvgAngle.AutoStartReverse;
            }

            var numLength = text.Length;
            var length = numLength;
            SvgAngleUnits units = SvgAngleUnits.Unspecified;

            // Suffixes are checked only when there is more than three characters of text, so a
            // bare "deg" or "rad" is read as a plain number, fails to parse and throws.
            if (numLength > 3)
            {
                char c2, c1, c0;

                if (
                    (c1 = text[numLength - 2]) == 'a' &&
                    (c2 = text[numLength - 1]) == 'd' &&
                    (c0 = text[numLength - 3]) == 'r'
                    )
                {
                    // When the text ends in "rad", a 'g' just before it means gradians, so
                    // "10grad" leaves "10" and "10rad" leaves "10".
                    var first = text[numLength - 4];
                    if (first == 'g')
                    {
                        units = SvgAngleUnits.Gradians;
                        numLength -= 4;
                    }
                    else
                    {
                        units = SvgAngleUnits.Radians;
                        numLength -= 3;
                    }
                }
                else if (
                    (c1 = text[numLength - 2]) == 'e' &&
                    (c2 = text[numLength - 1]) == 'g' &&
                    (c0 = text[numLength - 3]) == 'd'
                    )
                {
                    units = SvgAngleUnits.Degrees;
                    numLength -= 3;
                }
            }

            // Empty or whitespace-only input returns null instead of throwing.
            if (numLength != 0)
            {
                string numStr;
                if (numLength != length)
                {
                    numStr = text.Substring(0, numLength);
                }
                else
                {
                    numStr = text;
                }

                if (!NumberFormatter.TryParse(numStr, out float value))
                {
                    throw SvgException.ParseValue(numStr, nameof(SvgAngle));
                }

                return new SvgAngle(value, units);
            }

            return null;
        }

        /// <summary>
        /// Tests whether this SvgAngle object is semantically equal to another object.
        /// </summary>
        /// <param name="other">The object to compare with this SvgAngle object.</param>
        /// <returns>True if they're equal, or false otherwise.</returns>
        public bool Equals(SvgAngle other)
        {
            return other._svgAngleUnits == _svgAngleUnits &&
                   other._value == _value;
        }

        /// <summary>
        /// Tests whether this SvgAngle object is equal to another object.
        /// </summary>
        /// <param name="obj">The object to compare with this SvgAngle object.</param>
        /// <returns>True if they're equal, or false otherwise.</returns>
        public override bool Equals(Object obj)
        {
            return obj is SvgAngle && Equals((SvgAngle)obj);
        }

        /// <summary>
        /// Gets the hashcode of this SvgAngle object.
        /// </summary>
        /// <returns>The hashcode.</returns>
        public override int GetHashCode()
        {
            uint hash = (uint)_svgAngleUnits.GetHashCode();
            uint num6 = (uint)_value.GetHashCode();
            // The value hash is rotated left by 5 bits before XOR, so that units and value do not
            // cancel each other out.
            hash = hash ^ ((num6 << 5) | (num6 >> 27));
            return (int)hash;
        }

        /// <summary>
        /// Returns a text representation of this SvgAngle object.
        /// </summary>
        /// <returns>A string containing the text representation.</returns>
        public override string ToString()
        {
            var units = _svgAngleUnits;

            if (units == SvgAngleUnits.Auto)
            {
                return "auto";
            }
            if (units == SvgAngleUnits.AutoStartReverse)
            {
                return "auto-start-reverse";
            }

            string str = NumberFormatter.Format(_value);

            if (units == SvgAngleUnits.Degrees)
            {
                return str + "deg";
            }
            if (units == SvgAngleUnits.Radians)
            {
                return str + "rad";
            }
            if (units == SvgAngleUnits.Gradians)
            {
                return str + "grad";
            }

            // Unspecified units print as the bare number, which Parse reads back as Unspecified.
            return str;
        }       
    }
}
