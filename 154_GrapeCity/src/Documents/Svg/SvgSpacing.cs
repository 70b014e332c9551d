/*
 * Holds a spacing value as a float paired with a unit, where the Normal unit stands for the
 * keyword forms. Parse maps empty text, "normal", "initial" and "none" to the shared Normal
 * instance and "inherit" to null. Any other text has an optional two-letter unit suffix split off
 * before the number is parsed. ToString reverses this through the static suffix table, and Equals
 * treats any two Normal values as equal regardless of their number.
 */
using System;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
	internal struct SvgSpacing : IEquatable<SvgSpacing>
	{
		#region Constants and Fields

		/// <summary>
		/// Unit suffixes indexed by the numeric value of SvgSpacingUnits; filled by the static
		/// constructor and read by ToString.
		/// </summary>
		static readonly string[] index;
		/// <summary>
		/// Keyword value returned by Parse for normal, initial, none and empty input; its Value is
		/// 0.
		/// </summary>
		public static readonly SvgSpacing Normal = new SvgSpacing(SvgSpacingUnits.Normal);

		#endregion

		#region Constructor

		static SvgSpacing()
		{
			// Sizes the table to the number of enum names so every unit value can index it; slot 0
			// stays null because ToString checks for unit 0 before indexing.
			string[] suffixes = new string[Enum.GetNames(typeof(SvgSpacingUnits)).Length];
			suffixes[1] = "em";
			suffixes[2] = "ex";
			suffixes[3] = "px";
			suffixes[4] = "cm";
			suffixes[5] = "mm";
			suffixes[6] = "in";
			suffixes[7] = "pt";
			suffixes[8] = "pc";
			index = suffixes;
		}

		private SvgSpacing(SvgSpacingUnits units)
		{
			Units = units;
			Value = 0;
		}

		public SvgSpacing(float value, SvgSpacingUnits units = SvgSpacingUnits.Pixels)
		{
			Units = units;
			Value = value;
		}

		#endregion

		public SvgSpacingUnits Units { get; set; }

		public float Value { get; set; }

		internal static SvgSpacing? Parse(string s)
		{
			// Case and surrounding whitespace are ignored, so " Normal " is treated like "normal";
			// an empty result is handled as "initial".
			s = s.Trim().ToLowerInvariant();
			if (s.Length == 0)
				s = "initial";
			else if (s == "inherit")
				return null;

			if (s == "normal" || s == "initial" || s == "none")
				return Normal;


			int strLength = s.Length;
			int length = strLength;
			var units = SvgSpacingUnits.Pixels;
			if (strLength > 1)
			{

				// Only inputs of two or more characters can carry a suffix; a final character
				// above 'a' marks a letter, while digits and '.' fall below it and keep the
				// default Pixels unit.
				char c = s[strLength - 1];
				if(c > 'a')
                {
					char c2 = s[strLength - 2];
					bool invalid = false;

					// The last two characters pick the unit, e.g. "2.5em" has c='m', c2='e' and
					// gives Em; any other letter pair, such as "3qq", throws UnknownSpacingUnit.
					if (c2 == 'p')
					{
                        if (c == 'x')
                            units = SvgSpacingUnits.Pixels;
                        else if (c == 't')
                            units = SvgSpacingUnits.Points;
                        else if (c == 'c')
                            units = SvgSpacingUnits.Picas;
                        else
                            invalid = true;
					}
                    else if (c == 'm')
                    {
						if (c2 == 'e')
							units = SvgSpacingUnits.Em;
						else if (c2 == 'm')
							units = SvgSpacingUnits.Millimeters;
						else if (c2 == 'c')
							units = SvgSpacingUnits.Centimeters;
						else
							invalid = true;
					}
					else if(c2 == 'i' && c == 'n')
                    {
						units = SvgSpacingUnits.Inches;
					}
					else if (c2 == 'e' && c == 'x')
					{
						units = SvgSpacingUnits.Ex;
					}
                    else
                    {
						invalid = true;
                    }

                    if (invalid)
                        throw SvgException.UnknownSpacingUnit(s);

                    // Drops the two suffix characters so only the number remains: "2.5em" leaves
                    // strLength 3 and the text "2.5".
                    strLength -= 2;
				}
			}

			// A bare suffix such as "px" leaves strLength 0 and skips number parsing, so Parse
			// returns null, just as it does for "inherit".
			if (strLength != 0)
			{
				if (strLength != length)
					s = s.Substring(0, strLength);
				float num;
				if (!NumberFormatter.TryParse(s, out num))
                {
					throw SvgException.ParseValue(s, nameof(SvgSpacing));
				}

				return new SvgSpacing(num, units);
			}
			return null;
		}

		#region Implementation of IEquatable<SvgSpacing>

		/// <summary>
		/// Values in the Normal unit compare equal whatever their Value; other units need both unit
		/// and Value to match exactly.
		/// </summary>
		public bool Equals(SvgSpacing other)
		{
			var otherUnits = other.Units;
			return otherUnits == Units && (other.Value == Value || otherUnits == SvgSpacingUnits.Normal);
		}
		#endregion

		#region Overrides of ValueType

		public override bool Equals(object obj)
		{
			if(obj is SvgSpacing)
            {
				var v = (SvgSpacing)obj;
				return Equals(v);
            }
			return false;

		}

		public override int GetHashCode()
		{
			// Mixes the unit hash with the value hash rotated left by 5 bits, the top 5 bits
			// wrapping to the bottom.
			uint hash = (uint)Units.GetHashCode();
			uint temp = (uint)Value.GetHashCode();
			hash ^= ((temp << 5) | (temp >> 27));
			return (int)hash;
		}

		public override string ToString()
		{
			string str;
			// A zero Value prints as "normal" in any unit, so 0px reads back through Parse as
			// Normal rather than zero pixels; otherwise 2.5 in Em gives the number text followed
			// by "em".
			if ((int)Units == 0 || Value == 0.0)
			{
				str = "normal";
			}
			else
			{
				str = NumberFormatter.ToString(Value) + index[(int)Units];
			}
			return str;
		}
		#endregion

	}
}
