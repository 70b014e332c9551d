using System;
using GrapeCity.Documents.OpenType;

#if SVG_OBJECT_MODEL
using GrapeCity.Documents.Drawing;
using DrawingX = GrapeCity.Documents.Drawing;
#elif FORMATTING
using GrapeCity.Documents.Imaging;
#else

#endif

namespace GrapeCity.Documents.Svg
{
	/// <summary>
	/// Represents a length. Provides several static member values for common lengths.
	/// Provides a conversion between a length and its string representation.
	/// </summary>
	public partial struct SvgLength : IEquatable<SvgLength>
	{
		#region Properties, PUBLIC
		/// <summary>
		/// Gets or sets the value of the length.
		/// </summary>
		public float Value
		{
			get { return _Value; }
			set { _Value = value; }
		}

		/// <summary>
		/// Gets or sets the units in which the length is itself expressed.
		/// </summary>
		public SvgLengthUnits Units
		{
			get { return _Units; }
			set { _Units = value; }
		}
		#endregion

		#region Constructors
		private SvgLength(SvgLengthUnits lengthUnits)
		{
			_Units = lengthUnits;
			_Value = 0;
		}

		/// <summary>
		/// Constructs a length instance.
		/// </summary>
		/// <param name="value">Value of the length.</param>
		/// <param name="units">Units of the length.</param>
		public SvgLength(float value, SvgLengthUnits units = SvgLengthUnits.Number)
		{
			_Units = units;
			_Value = value;
		}
		#endregion

		#region internal methods
		internal float ToPixels(ISvgElement element, SvgPaintType2 dim)
		{
			float value = _Value;
			switch (_Units)
			{
				case SvgLengthUnits.Percentage:
					value *= NumberFormatter.SelectViewportLength(element, dim) * (1 / 100f);
					break;

				case SvgLengthUnits.Em:
					value *= element.Width;
					break;

				case SvgLengthUnits.Ex:
					value *= element.Width * 0.5f;
					break;

				case SvgLengthUnits.Centimeters:
					value *= 37.795277f;
					break;

				case SvgLengthUnits.Millimeters:
					value *= 3.7795277f;
					break;

				case SvgLengthUnits.Inches:
					value *= 96f;
					break;

				case SvgLengthUnits.Points:
					value *= 1.3333334f;
					break;

				case SvgLengthUnits.Picas:
					value *= 16f;
					break;

				case SvgLengthUnits.Auto:
					throw SvgException.UnresolvedLength(this._Units);

				case SvgLengthUnits.Left:
					value = 0;
					break;

				case SvgLengthUnits.Right:
					value = NumberFormatter.SelectViewportLength(element, dim);
					break;

				case SvgLengthUnits.Top:
					value = 0;
					break;

				case SvgLengthUnits.Bottom:
					value = NumberFormatter.SelectViewportLength(element, dim);
					break;

				case SvgLengthUnits.Center:
					value = NumberFormatter.SelectViewportLength(element, dim) * 0.5f;
					break;
				
				case SvgLengthUnits.Larger:
					switch (element.LengthUnit)
					{
						case SvgLengthUnits.XXSmall:
							value = NumberFormatter.ResolveFontSizeUnit(SvgLengthUnits.XSmall, element.Height);
							break;
						case SvgLengthUnits.XSmall:
							value = NumberFormatter.ResolveFontSizeUnit(SvgLengthUnits.Small, element.Height);
							break;
						case SvgLengthUnits.Small:
							value = NumberFormatter.ResolveFontSizeUnit(SvgLengthUnits.Medium, element.Height);
							break;
						case SvgLengthUnits.Medium:
							value =  NumberFormatter.ResolveFontSizeUnit(SvgLengthUnits.Large, element.Height);
							break;
						case SvgLengthUnits.Large:
							value =  NumberFormatter.ResolveFontSizeUnit(SvgLengthUnits.XLarge, element.Height);
							break;
						case SvgLengthUnits.XLarge:
							value =  NumberFormatter.ResolveFontSizeUnit(SvgLengthUnits.XXLarge, element.Height);
							break;
						default:
							value = element.Width * 1.2f;
							break;
					}
					break;

				case SvgLengthUnits.Smaller:
					switch (element.LengthUnit)
					{
						case SvgLengthUnits.XXLarge:
							value = NumberFormatter.ResolveFontSizeUnit(SvgLengthUnits.XLarge, element.Height);
							break;
						case SvgLengthUnits.XLarge:
							value = NumberFormatter.ResolveFontSizeUnit(SvgLengthUnits.Large, element.Height);
							break;
						case SvgLengthUnits.Large:
							value = NumberFormatter.ResolveFontSizeUnit(SvgLengthUnits.Medium, element.Height);
							break;
						case SvgLengthUnits.Medium:
							value =  NumberFormatter.ResolveFontSizeUnit(SvgLengthUnits.Small, element.Height);
							break;
						case SvgLengthUnits.Small:
							value =  NumberFormatter.ResolveFontSizeUnit(SvgLengthUnits.XSmall, element.Height);
							break;
						case SvgLengthUnits.XSmall:
							value =  NumberFormatter.ResolveFontSizeUnit(SvgLengthUnits.XXSmall, element.Height);
							break;
						default:
							value =  element.Width / 1.2f;
							break;
					}
					break;
				case SvgLengthUnits.Number:
				case SvgLengthUnits.Pixels:
					break;

				default:
					value = NumberFormatter.ResolveFontSizeUnit(this._Units, element.Height);
					break;
			}

			return value;
		}

		internal float ToAbsolutePixels()
		{
			float res = _Value;
			switch (_Units)
			{
				case SvgLengthUnits.Percentage:
					res = -1f;
					break;

				case SvgLengthUnits.Em:
					res = res * 16;
					break;

				case SvgLengthUnits.Ex:
					res = res * 8;
					break;

				case SvgLengthUnits.Centimeters:
					res = res * 37.795277f;
					break;

				case SvgLengthUnits.Millimeters:
					res = res * 3.7795277f;
					break;

				case SvgLengthUnits.Inches:
					res = res * 96f;
					break;

				case SvgLengthUnits.Points:
					res = res * 1.3333334f;
					break;

				case SvgLengthUnits.Picas:
					res = res * 16;
					break;

				case SvgLengthUnits.Number:
					break;

				case SvgLengthUnits.Pixels:
					break;

				default:
					res = -1f;
					break;
			}

			return res;
		}

		internal float ToPixelsOf(float reference)
		{
			float res = _Value;

			switch (_Units)
			{
				case SvgLengthUnits.Percentage:
					res *= (reference * 0.01f);
					break;

				case SvgLengthUnits.Em:
					res = res * 16;
					break;

				case SvgLengthUnits.Ex:
					res = res * 8;
					break;

				case SvgLengthUnits.Centimeters:
					res = res * 37.795277f;
					break;

				case SvgLengthUnits.Millimeters:
					res = res * 3.7795277f;
					break;

				case SvgLengthUnits.Inches:
					res = res * 96f;
					break;

				case SvgLengthUnits.Points:
					res = res * 1.3333334f;
					break;

				case SvgLengthUnits.Picas:
					res = res * 16;
					break;

				case SvgLengthUnits.Number:
					break;

				case SvgLengthUnits.Pixels:
					break;

				default:
					res = -1f;
					break;
			}

			return res;
		}

		internal bool IsAbsolute()
		{
			return (int)_Units < (int)SvgLengthUnits.Auto;
		}

		internal bool IsAbsoluteOrAuto()
		{
			return (int)_Units <= (int)SvgLengthUnits.Auto;
		}

		internal bool AllowsFlags(SvgUnitFlags dims)
		{
			if ((int)_Units < (int)SvgLengthUnits.Auto)
				return true;

			switch (_Units)
			{
				case SvgLengthUnits.Auto:
					return (dims & SvgUnitFlags.Auto) != 0;
				case SvgLengthUnits.Left:
				case SvgLengthUnits.Right:
					return (dims & SvgUnitFlags.Width) != 0;
				case SvgLengthUnits.Top:
				case SvgLengthUnits.Bottom:
					return (dims & SvgUnitFlags.Height) != 0;
				case SvgLengthUnits.Center:
					return (dims & SvgUnitFlags.Both) != 0;
				default:
					return (dims & SvgUnitFlags.Dimension) != 0;
			}
		}
		#endregion

		#region Internal static members

		/// <summary>
		/// Parses a string into <see cref="SvgLength"/> instance.
		/// </summary>
		/// <param name="token">The string to parse.</param>
		/// <returns>
		/// A <see cref="SvgLength"/> instance representing the specified string
		/// or <see langword="null"/> if the <c>token</c> parameter represents
		/// the value of a non-animatable CSS property such as <c>none</c> or equals
		/// to <c>inherit</c>.
		/// </returns>
		internal static SvgLength? Parse(string token)
		{
			token = token.Trim().ToLowerInvariant();
			switch (token)
			{
				case "auto":
					return Auto;
				case "none":
				case "inherit":
					return null;
				case "left":
					return Left;
				case "right":
					return Right;
				case "top":
					return Top;
				case "bottom":
					return Bottom;
				case "center":
					return Center;
				case "xx-small":
					return XXSmall;
				case "x-small":
					return XSmall;
				case "small":
					return Small;
				case "medium":
					return Medium;
				case "large":
					return Large;
				case "x-large":
					return XLarge;
				case "xx-large":
					return XXLarge;
				case "larger":
					return Larger;
				case "smaller":
					return Smaller;

				default:
					{
						int st = token.Length;
						int ed = st;

						var unknownUnits = SvgLengthUnits.Number;
						if (st > 1)
						{
							char lastChar = token[st - 1];
							if (lastChar == '%')
							{
								unknownUnits = SvgLengthUnits.Percentage;
								--st;
							}
							else
							if (lastChar > 'a')
							{
								char c = token[st - 2];
								bool invalid = false;
								if (c == 'p')
								{
									if (lastChar == 'x')
										unknownUnits = SvgLengthUnits.Pixels;
									else
									if (lastChar == 't')
										unknownUnits = SvgLengthUnits.Points;
									else
									if (lastChar == 'c')
										unknownUnits = SvgLengthUnits.Picas;
									else
										invalid = true;
								}
								else
								if (lastChar == 'm')
								{
									if (c == 'e')
										unknownUnits = SvgLengthUnits.Em;
									else
									if (c == 'm')
										unknownUnits = SvgLengthUnits.Millimeters;
									else
									if (c == 'c')
										unknownUnits = SvgLengthUnits.Centimeters;
									else
										invalid = true;
								}
								else
								if (c == 'i' && lastChar == 'n')
									unknownUnits = SvgLengthUnits.Inches;
								else
								if (c == 'e' && lastChar == 'x')
									unknownUnits = SvgLengthUnits.Ex;
								else
									invalid = true;
								if (invalid)
									throw SvgException.UnknownLengthUnit(token);
								st -= 2;
							}
						}

						if (st != 0)
						{
							if (st != ed) // Remove the suffix
								token = token.Substring(0, st);
							float value;
							if (!NumberFormatter.TryParseFloat(token, out value))
							{ throw SvgException.ParseValue(token, nameof(SvgLength)); }

							return new SvgLength(value, unknownUnits);
						}
					}

					return null;
			}
		}
		#endregion

		#region IEquatable<SvgLength> & Object.Equals() Overrides
		/// <summary>
		/// Compares this instance with another instance. Does not
		/// assume an anaimatable value.
		/// </summary>
		/// <param name="other">
		/// A <see cref="SvgLength"/> instance to compare with this instance.
		/// </param>
		/// <returns>
		/// <c>true</c> if the instances represents equal lengths.
		/// <c>false</c> otherwise (e.g., represents different lengths).
		/// </returns>
		public bool Equals(SvgLength other)
		{
			return other._Units == _Units && other._Value == _Value;
		}

		/// <summary>
		/// Compares this instance with another object reference.
		/// </summary>
		/// <param name="obj">
		/// A possibly null reference to an instance of a reference type.
		/// </param>
		/// <returns>
		/// <c>true</c> if the reference points to a <see cref="SvgLength"/> instance
		/// representing this instance's length.
		/// <c>false</c> if the reference is <c>null</c> or does not point
		/// to a <see cref="SvgLength"/> instance.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (obj is SvgLength)
			{
				var value = (SvgLength)obj;
				return Equals(value);
			}
			else
				return false;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				uint hash = (uint)_Units.GetHashCode();
				uint hash2 = (uint)_Value.GetHashCode();

				hash ^= hash2 << 5 | hash2 >> 27;

				return (int)hash;
			}
		}
		#endregion

		#region ToString()

		/// <summary>
		/// Returns a string containing an invariant-culture textual representation
		/// of this length.
		/// </summary>
		/// <returns>
		/// A string containing an invariant-culture textual representation
		/// of this length.
		/// </returns>
		public override string ToString()
		{
			string s;
			switch (_Units)
			{
				case SvgLengthUnits.Number:
					s = NumberFormatter.FormatFloat(_Value);
					break;
				case SvgLengthUnits.Auto:
				case SvgLengthUnits.Left:
				case SvgLengthUnits.Right:
				case SvgLengthUnits.Top:
				case SvgLengthUnits.Bottom:
				case SvgLengthUnits.Center:
				case SvgLengthUnits.XXSmall:
				case SvgLengthUnits.XSmall:
				case SvgLengthUnits.Small:
				case SvgLengthUnits.Medium:
				case SvgLengthUnits.Large:
				case SvgLengthUnits.XLarge:
				case SvgLengthUnits.XXLarge:
				case SvgLengthUnits.Larger:
				case SvgLengthUnits.Smaller:
					s = _LengthNamesAsText[(int)_Units];
					break;

				default:
					s = NumberFormatter.FormatFloat(_Value) + _LengthNamesAsText[(int)_Units];
					break;
			}
			return s;
		}
		#endregion

		#region Static members
		private static readonly string[] _LengthNamesAsText = new string[]
		{"", "%",  "em", "ex", "px", "cm",   "mm",       "in",     "pt",     "pc",
		 "auto", "left", "right", "top", "bottom", "center", "xx-small", "x-small", "small", "medium", "large", "x-large", "xx-large", "larger", "smaller"};

		/// <summary>
		/// Represents a zero length with <c>number</c> units.
		/// </summary>
		public static readonly SvgLength Zero = new SvgLength(SvgLengthUnits.Number);

		/// <summary>
		/// Represents length of one
		/// pixel number.
		/// </summary>
		public static readonly SvgLength OnePixel = new SvgLength(1, SvgLengthUnits.Pixels);

		/// <summary>
		/// Represents <c>100%</c>.
		/// </summary>
		public static readonly SvgLength Percent100 = new SvgLength(100, SvgLengthUnits.Percentage);

		/// <summary>
		/// Represents <c>50%</c>.
		/// </summary>
		public static readonly SvgLength Percent50 = new SvgLength(50, SvgLengthUnits.Percentage);

		/// <summary>
		/// Represents <c>auto</c> as used to specify width and height of the outermost SVG elements.
		/// </summary>
		public static readonly SvgLength Auto = new SvgLength(SvgLengthUnits.Auto);

		/// <summary>
		/// Represents <c>left</c>.
		/// </summary>
		public static readonly SvgLength Left = new SvgLength(SvgLengthUnits.Left);

		/// <summary>
		/// Represents <c>right</c>.
		/// </summary>
		public static readonly SvgLength Right = new SvgLength(SvgLengthUnits.Right);

		/// <summary>
		/// Represents <c>top</c>.
		/// </summary>
		public static readonly SvgLength Top = new SvgLength(SvgLengthUnits.Top);

		/// <summary>
		/// Represents <c>bottom</c>.
		/// </summary>
		public static readonly SvgLength Bottom = new SvgLength(SvgLengthUnits.Bottom);

		/// <summary>
		/// Represents <c>center</c>.
		/// </summary>
		public static readonly SvgLength Center = new SvgLength(SvgLengthUnits.Center);

		/// <summary>
		/// Represents <c>xx-small</c>.
		/// </summary>
		public static readonly SvgLength XXSmall = new SvgLength(SvgLengthUnits.XXSmall);

		/// <summary>
		/// Represents <c>x-small</c> for font size.
		/// </summary>
		public static readonly SvgLength XSmall = new SvgLength(SvgLengthUnits.XSmall);

		/// <summary>
		/// Represents <c>small</c>.
		/// </summary>
		public static readonly SvgLength Small = new SvgLength(SvgLengthUnits.Small);

		/// <summary>
		/// Represents <c>medium</c>.
		/// </summary>
		public static readonly SvgLength Medium = new SvgLength(SvgLengthUnits.Medium);

		/// <summary>
		/// Represents <c>large</c>.
		/// </summary>
		public static readonly SvgLength Large = new SvgLength(SvgLengthUnits.Large);

		/// <summary>
		/// Represents <c>x-large</c>.
		/// </summary>
		public static readonly SvgLength XLarge = new SvgLength(SvgLengthUnits.XLarge);

		/// <summary>
		/// Represents <c>xx-large</c>.
		/// </summary>
		public static readonly SvgLength XXLarge = new SvgLength(SvgLengthUnits.XXLarge);

		/// <summary>
		/// Represents <c>larger</c>.
		/// </summary>
		public static readonly SvgLength Larger = new SvgLength(SvgLengthUnits.Larger);

		/// <summary>
		/// Represents <c>smaller</c>.
		/// </summary>
		public static readonly SvgLength Smaller = new SvgLength(SvgLengthUnits.Smaller);

		internal static readonly SvgLength Three = new SvgLength(3,SvgLengthUnits.Number); 

		private SvgLengthUnits _Units;
		private float _Value;
		#endregion
	}
}
