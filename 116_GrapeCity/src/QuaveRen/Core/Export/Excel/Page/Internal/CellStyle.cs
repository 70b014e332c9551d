/*
 * Stores an immutable cell format copied from a StyleInfo at construction: font, fill, borders,
 * alignment, rotation, indent, wrapping, reading order and number format index. Two styles are
 * equal when their font, fill and border objects share the same Index values and all other fields
 * match. The style's own Index takes no part in equality or hashing. The hash is packed from those
 * same fields once and cached, which holds because every field is readonly.
 */
using System.Diagnostics.CodeAnalysis;
using DocumentFormat.OpenXml.Spreadsheet;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal sealed class CellStyle : ICellStyle
	{
		private readonly int _hashCode;
		private readonly int _index;
		private readonly IFont2 _font;
		private readonly IFill _fill;
		private readonly ICellBorders _cellBorders;
		private readonly VerticalAlignmentValues _verticalAlignment;
		private readonly HorizontalAlignmentValues _horizontalAlignment;
		private readonly int _textRotation;
		private readonly int _indent;
		private readonly bool _wrapText;
		private readonly int _readingOrder;
		private readonly int _numberFormatIndex;

		/// <summary>
		/// Builds a style from only font, fill and borders, with index 0 and the StyleInfo defaults
		/// for every other field.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public CellStyle(IFont2 font, IFill fill, ICellBorders cellBorders) : this(new StyleInfo
		{
			Font = font,
			Fill = fill,
			CellBorders = cellBorders
		}, 0)
		{
		}

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public CellStyle(StyleInfo styleInfo, int index)
		{
			_font = styleInfo.Font;
			_fill = styleInfo.Fill;
			_cellBorders = styleInfo.CellBorders;
			_verticalAlignment = styleInfo.VerticalAlignment;
			_horizontalAlignment = styleInfo.HorizontalAlignment;
			_textRotation = styleInfo.TextRotation;
			_indent = styleInfo.Indent;
			_wrapText = styleInfo.WrapText;
			_readingOrder = styleInfo.ReadingOrder;
			_numberFormatIndex = styleInfo.NumberFormatIndex;
			_index = index;
			_hashCode = CalculateHashCode();
		}

		public int NumberFormatIndex => _numberFormatIndex;

		public IFont2 Font => _font;

		public IFill Fill => _fill;

		public ICellBorders CellBorders => _cellBorders;

		public VerticalAlignmentValues VerticalAlignment => _verticalAlignment;

		public HorizontalAlignmentValues HorizontalAlignment => _horizontalAlignment;

		public int TextRotation => _textRotation;

		public int Indent => _indent;

		public bool WrapText => _wrapText;

		public int ReadingOrder => _readingOrder;

		/// <summary>
		/// True as soon as any setting differs from bottom, general, zero rotation and indent, no
		/// wrap and reading order 0.
		/// </summary>
		public bool ApplyAlignment => (VerticalAlignment != VerticalAlignmentValues.Bottom) ||
									  (HorizontalAlignment != HorizontalAlignmentValues.General) ||
									  (TextRotation != 0) ||
									  (Indent != 0) ||
									  WrapText ||
									  (ReadingOrder != 0);

		public int Index => _index;

		public override bool Equals(object obj) => obj is CellStyle other && EqualsImpl(other);

		/// <summary>
		/// Compares font, fill and borders by Index only, so two distinct font objects with the
		/// same Index count as the same font.
		/// </summary>
		private bool EqualsImpl(ICellStyle other)
		{
			if (Font.Index != other.Font.Index)
			{
				return false;
			}
			if (Fill.Index != other.Fill.Index)
			{
				return false;
			}
			if (CellBorders.Index != other.CellBorders.Index)
			{
				return false;
			}
			return VerticalAlignment == other.VerticalAlignment &&
				HorizontalAlignment == other.HorizontalAlignment &&
				TextRotation == other.TextRotation &&
				Indent == other.Indent &&
				WrapText == other.WrapText &&
				ReadingOrder == other.ReadingOrder &&
				NumberFormatIndex == other.NumberFormatIndex;
		}

		private int CalculateHashCode()
		{
			// Each index keeps only its low 5 bits, so a font Index of 33 contributes 33 & 31 = 1.
			// The parts then sit in disjoint bit bands: the indexes at 0–19, indent at 20–23,
			// vertical alignment at 24–25, horizontal alignment at 26–28, and single bits at 29,
			// 30 and 31. Because the bands do not overlap, the additions act like a bitwise or.
			var fontHashCode = Font.Index & 0b1_1111;
			var fillHashCode = Fill.Index & 0b1_1111;
			var bordersHashCode = CellBorders.Index & 0b1_1111;
			var numberFormatHashCode = NumberFormatIndex & 0b1_1111;
			int result =
				fontHashCode +
				(fillHashCode << 5) +
				(bordersHashCode << 10) +
				(numberFormatHashCode << 15) +
				((Indent & 0b1111) << 20) +
				((VerticalAlignment.GetHashCode() & 0b11) << 24) +
				((HorizontalAlignment.GetHashCode() & 0b111) << 26) +
				((TextRotation > 0 ? 1 : 0) << 29) +
				((WrapText ? 1 : 0) << 30) +
				((ReadingOrder & 0b1) << 31);
			return result;
		}

		public override int GetHashCode() => _hashCode;
	}
}
