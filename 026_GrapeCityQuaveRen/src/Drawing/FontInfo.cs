using System;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Drawing
{
	/// <summary>
	/// Defines encapsulated font info.
	/// </summary>
	public sealed class FontInfo
	{
		private const string DefaultFontFamily = "Arial";
		private const float DefaultFontSize = 10;
		private const FontStyle DefaultFontStyle = FontStyle.Normal;
		private const FontWeight DefaultFontWeight = FontWeight.Normal;
		private const FontDecoration DefaultFontDecoration = FontDecoration.None;

		/// <summary>
		/// Defines the font family.
		/// </summary>
		public readonly string Family;
		/// <summary>
		/// Defines the font size in points.
		/// </summary>
		public readonly float Size;
		/// <summary>
		/// Defines the font weight.
		/// </summary>
		public readonly FontWeight Weight;
		/// <summary>
		/// Defines the font style.
		/// </summary>
		public readonly FontStyle Style;
		/// <summary>
		/// Defines the font decoration.
		/// </summary>
		public readonly FontDecoration Decoration;

		/// <summary>
		/// Creates default font info (Arial 10pt).
		/// </summary>
		private FontInfo()
		{
			// Defaults are set here so every public constructor starts from a complete font and
			// overrides only what it receives.
			Family = DefaultFontFamily;
			Size = DefaultFontSize;
			Style = DefaultFontStyle;
			Weight = DefaultFontWeight;
			Decoration = DefaultFontDecoration;
		}

		/// <summary>
		/// Creates font info defined with container family, size, style, weight and decoration.
		/// </summary>
		/// <param name="familyName">Font family name.</param>
		/// <param name="size">Font size in points.</param>
		/// <param name="style">Font style.</param>
		/// <param name="weight">Font weight.</param>
		/// <param name="decoration">Font decoration.</param>
		public FontInfo(string familyName, float size, FontStyle style, FontWeight weight, FontDecoration decoration)
			: this(familyName, size)
		{
			// These assignments overwrite the defaults set by the parameterless constructor, which
			// always runs first through the chained call.
			Style = style;
			Weight = weight;
			Decoration = decoration;
		}

		/// <summary>
		/// Creates font info defined with font size in points.
		/// </summary>
		/// <param name="familyName">Font family name.</param>
		/// <param name="size">Font size in points.</param>
		public FontInfo(string familyName, float size)
			: this()
		{
			// A null family falls back to Arial; an empty string is kept as given.
			Family = familyName ?? DefaultFontFamily;
			// A size that truncates to zero, such as 0.5 or -0.9, falls back to 10pt, so
			// fractional sizes below 1 are never kept.
			Size = (int)(size) == 0 ? DefaultFontSize : size;
		}

		/// <summary>
		/// Creates font info defined with font size in points, font style, font weight and font decoration.
		/// </summary>
		/// <param name="familyName">Font family name.</param>
		/// <param name="size">Font size in points.</param>
		/// <param name="style">Font style type.</param>
		/// <param name="weight">Font weight type.</param>
		/// <param name="decoration">Font decoraion type.</param>
		public FontInfo(string familyName, float size, string style, string weight, string decoration)
			: this(familyName, size)
		{
			Style = StyleParsers.ParseFontStyle(style);
			Weight = StyleParsers.ParseFontWeight(weight);
			Decoration = StyleParsers.ParseFontDecoration(decoration);
		}

		#region Object overridings
		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <param name="other">An object to compare with this object.</param>
		/// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
		private bool Equals(FontInfo other)
		{
			// Sizes are compared exactly as floats, so 10 and 10.0001 are unequal.
			return string.Equals(Family, other.Family) && Size.Equals(other.Size) && Style == other.Style && Weight == other.Weight && Decoration == other.Decoration;
		}

		/// <summary>
		/// Serves as the default hash function.
		/// </summary>
		public override int GetHashCode()
		{
			// Shifts of negative weights may overflow; unchecked keeps this from throwing.
			unchecked
			{
				// Each field is shifted into its own byte range to spread bits; Size contributes
				// only its integer part, so 10.2 and 10.7 hash alike, which equality still tells
				// apart.
				return (Family.GetHashCode() ^ (int)Size ^ ((byte)Style << 8) ^ ((short)Weight << 16) ^
					((byte)Decoration << 24));
			}
		}

		/// <summary>
		///  Determines whether the specified System.Object is equal to the current System.Object.
		/// </summary>
		/// <param name="other">The System.Object to compare with the current System.Object.</param>
		/// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
		public override bool Equals(object other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			// Because the class is sealed, a plain type test is enough and no subclass can break
			// symmetry.
			return other is FontInfo && Equals((FontInfo)other);
		}

		/// <summary>
		/// Returns a string that represents the current object font object.
		/// </summary>
		/// <returns>A string that represents the current object font object.</returns>
		public override string ToString()
		{
			// Weight is left out, so two fonts differing only in weight print the same text.
			return string.Format("{0}, {1}pt, {2}, {3}", Family, Size, Style, Decoration);
		}

		#endregion

	}
}
