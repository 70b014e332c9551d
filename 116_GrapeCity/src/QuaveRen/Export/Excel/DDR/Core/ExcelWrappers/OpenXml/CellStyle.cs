/*
 * Holds an immutable cell format built from a mutable CellStyleInfo plus an index, so that
 * identical formats can be recognised and shared. A CellStyleInfo is filled in first and passed to
 * the constructor, which copies every field and computes the hash once. Equality compares the
 * font, fill and borders by their Index values rather than their contents. It also compares the
 * alignment, rotation, indent, wrap, reading order and number format fields.
 */
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
	/// <summary>
	/// Mutable staging object for a style. Font, Fill and CellBorders start as new default
	/// instances, so an info whose components are left unset still has non-null values.
	/// </summary>
	internal sealed class CellStyleInfo
	{
		public IFont Font { get; set; } = new ExcelFont();

		public IFill Fill { get; set; } = new Fill();

		public ICellBorders CellBorders { get; set; } = new CellBorders();

		public VerticalAlignmentValues VerticalAlignment;

		public HorizontalAlignmentValues HorizontalAlignment;

		public int TextRotation;

		public int NumberFormatIndex;

		public int Indent;

		public bool WrapText;
		public int ReadingOrder;
	}

	internal sealed class CellStyle : ICellStyle
	{
		private readonly int _hashCode;

		/// <summary>
		/// Builds a style with default alignment and number format, at index 0.
		/// </summary>
		public CellStyle(IFont font, IFill fill, ICellBorders cellBorders)
			: this(new CellStyleInfo { Font = font, Fill = fill, CellBorders = cellBorders }, 0)
		{
		}

		public CellStyle(CellStyleInfo styleInfo, int index)
		{
			Font = styleInfo.Font;
			Fill = styleInfo.Fill;
			CellBorders = styleInfo.CellBorders;
			VerticalAlignment = styleInfo.VerticalAlignment;
			HorizontalAlignment = styleInfo.HorizontalAlignment;
			TextRotation = styleInfo.TextRotation;
			Indent = styleInfo.Indent;
			WrapText = styleInfo.WrapText;
			ReadingOrder = styleInfo.ReadingOrder;
			NumberFormatIndex = styleInfo.NumberFormatIndex;
			Index = index;

			// The hash is computed only after every field has been copied, and it is then cached.
			// The style's own properties are get-only, so they cannot later disagree with it.
			_hashCode = CalculateHashCode();
		}

		public int NumberFormatIndex { get; }

		public IFont Font { get; }

		public IFill Fill { get; }

		public ICellBorders CellBorders { get; }

		public VerticalAlignmentValues VerticalAlignment { get; }

		public HorizontalAlignmentValues HorizontalAlignment { get; }

		public int TextRotation { get; }

		public int Indent { get; }

		public bool WrapText { get; }
		public int ReadingOrder { get; }

		/// <summary>
		/// True as soon as any alignment field differs from Bottom, General, zero or false. For
		/// example, Indent 1 with everything else at its default makes it true.
		/// </summary>
		public bool ApplyAlignment =>
			VerticalAlignment != VerticalAlignmentValues.Bottom ||
			HorizontalAlignment != HorizontalAlignmentValues.General ||
			TextRotation != 0 ||
			Indent != 0 ||
			WrapText ||
			ReadingOrder != 0;

		public int Index { get; }

		public override bool Equals(object obj)
		{
			if (!(obj is CellStyle other))
				return false;
			return Equals(other);
		}

		private bool Equals(ICellStyle other)
		{
			return Font.Index == other.Font.Index &&
					Fill.Index == other.Fill.Index &&
					CellBorders.Index == other.CellBorders.Index &&
					VerticalAlignment == other.VerticalAlignment &&
					HorizontalAlignment == other.HorizontalAlignment &&
					TextRotation == other.TextRotation &&
					Indent == other.Indent &&
					WrapText == other.WrapText &&
					ReadingOrder == other.ReadingOrder &&
					NumberFormatIndex == other.NumberFormatIndex;
		}

		/// <summary>
		/// Packs masked low bits of each field into separate bit ranges. Font, fill, border and
		/// number format indexes take five bits each, indent four, vertical alignment two,
		/// horizontal alignment three, and rotation, wrap and reading order one each. Font index 3
		/// and fill index 2, with everything else zero, give 3 + (2 &lt;&lt; 5) = 67. Styles equal
		/// under Equals always hash alike, while different styles may collide.
		/// </summary>
		private int CalculateHashCode()
		{
			var fontIndexHash = Font.Index & 31;
			var backgroundExcelFillIndexHash = Fill.Index & 31;
			var borderIndexHash = CellBorders.Index & 31;
			var numberFormatIndexHash = NumberFormatIndex & 31;
			var indentHash = Indent & 15;

			var verticalAlignmentHash = VerticalAlignment.GetHashCode() & 3;
			var horizontalAlignmentHash = HorizontalAlignment.GetHashCode() & 7;
			var textRotationHash = TextRotation > 0 ? 1 : 0;
			var wrapTextHash = WrapText ? 1 : 0;
			var readingOrderHash = ReadingOrder & 1;

			return fontIndexHash +
					(backgroundExcelFillIndexHash << 5) +
					(borderIndexHash << 10) +
					(numberFormatIndexHash << 15) +
					(indentHash << 20) +
					(verticalAlignmentHash << 24) +
					(horizontalAlignmentHash << 26) +
					(textRotationHash << 29) +
					(wrapTextHash << 30) +
					(readingOrderHash << 31);
		}

		public override int GetHashCode()
		{
			return _hashCode;
		}
	}
}
