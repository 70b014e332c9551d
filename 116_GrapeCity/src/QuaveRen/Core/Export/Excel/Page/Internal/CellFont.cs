/*
 * Immutable font description for an exported cell: family, size, style flags and color. Equality
 * compares every field, and the hash combines the same fields. Default gives 10-point black Arial
 * with no styling.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
#pragma warning disable CA1815 // Override equals and operator equals on value types
	internal struct CellFont
	{
		#region Instance members and initialization
		public readonly string FontFamily;
		public readonly float FontSize;
		public readonly bool Bold;
		public readonly bool Italic;
		public readonly bool Underline;
		public readonly bool DoubleUnderline;
		public readonly bool Strikethrough;
		public readonly Color Color;

		public CellFont(string fontFamily, float fontSize, bool bold, bool italic, bool underline, bool doubleUnderline, bool strikethrough, Color color)
		{
			this.FontFamily = fontFamily;
			this.FontSize = fontSize;
			this.Bold = bold;
			this.Italic = italic;
			this.Underline = underline;
			this.DoubleUnderline = doubleUnderline;
			this.Strikethrough = strikethrough;
			this.Color = color;
		}

		public override int GetHashCode()
		{
			// Each flag adds 1 or 2 in its own slot at bits 4, 8, 12, 16 and 20; Bold true adds
			// 1<<4 = 16, and Bold false adds 32. A null family hashes like an empty one.
			return (this.FontFamily ?? string.Empty).GetHashCode()
				^ this.FontSize.GetHashCode()
				^ (Bold ? 1 : 2) << 4
				^ (Italic ? 1 : 2) << 8
				^ (Underline ? 1 : 2) << 12
				^ (Strikethrough ? 1 : 2) << 16
				^ (DoubleUnderline ? 1 : 2) << 20
				^ Color.ToArgb();
		}

		public override bool Equals(object obj)
		{
			var other = (CellFont)obj;
			// Family names compare with string ==, which is ordinal and case-sensitive. Color
			// compares by ARGB, so named and unnamed colors with equal channels match.
			return other.FontFamily == FontFamily
				&& other.FontSize == FontSize
				&& other.Bold == Bold
				&& other.Italic == Italic
				&& other.Underline == Underline
				&& other.DoubleUnderline == DoubleUnderline
				&& other.Strikethrough == Strikethrough
				&& other.Color.ToArgb() == Color.ToArgb();
		}
		#endregion

		public static CellFont Default
		{
			// A new instance is built on each read.
			get { return new CellFont("Arial", 10, false, false, false, false, false, Color.Black); }
		}
	}
#pragma warning restore CA1815 // Override equals and operator equals on value types
}
