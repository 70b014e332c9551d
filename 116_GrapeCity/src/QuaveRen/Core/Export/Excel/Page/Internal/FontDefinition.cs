/*
 * Stores an immutable font description copied from a FontInfo2, with a stored index, equality over
 * every font attribute and a hash computed once in the constructor. The index is left out of both
 * equality and the hash, so equal fonts stored at different indexes compare equal.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using DocumentFormat.OpenXml.Spreadsheet;
using Color = System.Drawing.Color;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal sealed class FontDefinition : IFont2
	{
		private readonly int _hashCode;
		private readonly bool _bold;
		private readonly bool _italic;
		private readonly bool _strikethrough;
		private readonly UnderlineValues _underline;
		private readonly Color _color;
		private readonly string _name;
		private readonly double _size;
		private readonly int _index;

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public FontDefinition() : this(new FontInfo2(), 0)
		{
		}

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public FontDefinition(FontInfo2 fontInfo, int index)
		{
			_bold = fontInfo.Bold;
			_italic = fontInfo.Italic;
			_strikethrough = fontInfo.Strikethrough;
			// Double underline takes precedence, so when both DoubleUnderline and Underline are
			// set the result is Double.
			_underline = fontInfo.DoubleUnderline
				? UnderlineValues.Double
				: fontInfo.Underline
					? UnderlineValues.Single
					: UnderlineValues.None;
			_color = fontInfo.Color;
			_name = fontInfo.FontStyle;
			_size = fontInfo.Size;
			_index = index;
			_hashCode = CalculateHashCode();
		}

		public bool Bold => _bold;

		public bool Italic => _italic;

		public bool Strikethrough => _strikethrough;
		
		public UnderlineValues Underline => _underline;

		public Color Color => _color;

		public string FontStyle => _name;

		public double Size => _size;

		public int Index => _index;

		/// <summary>
		/// Accepts any IFont2 implementation, not only FontDefinition. It checks the boolean fields
		/// and underline before color, name and size.
		/// </summary>
		public override bool Equals(object obj) => obj is IFont2 other && EqualsImpl(other);

		private bool EqualsImpl(IFont2 other)
		{
			if (Bold != other.Bold)
			{
				return false;
			}
			if (Italic != other.Italic)
			{
				return false;
			}
			if (Strikethrough != other.Strikethrough)
			{
				return false;
			}
			if (Underline != other.Underline)
			{
				return false;
			}
			if (!Color.Equals(other.Color))
			{
				return false;
			}
			if (FontStyle != other.FontStyle)
			{
				return false;
			}
			return Size.Equals(other.Size);
		}

		/// <summary>
		/// Combines the seven attributes with the multiply-by-397-and-xor pattern over the same
		/// fields EqualsImpl compares, so equal fonts give equal hashes.
		/// </summary>
		private int CalculateHashCode() => (((((Bold.GetHashCode()*397 ^ Italic.GetHashCode())*397 ^ Strikethrough.GetHashCode())*397 ^ Underline.GetHashCode())*397 ^ Color.GetHashCode())*397 ^ FontStyle.GetHashCode())*397 ^ Size.GetHashCode();

		public override int GetHashCode() => _hashCode;
	}
}
