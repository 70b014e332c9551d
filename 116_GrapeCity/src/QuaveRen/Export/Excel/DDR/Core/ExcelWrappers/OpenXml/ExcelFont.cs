/*
 * Describes an immutable font whose equality and hash depend on its visible attributes, not on its
 * Index. Two fonts built at different indexes with the same settings therefore compare equal. The
 * hash is computed once in the constructor from the get-only properties.
 */
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
	internal sealed class ExcelFont : IFont
	{
		private readonly int _hashCode;

		public ExcelFont()
			: this(new ExcelFontInfo(), 0)
		{
		}

		public ExcelFont(ExcelFontInfo fontInfo, int index)
		{
			Bold = fontInfo.Bold;
			Italic = fontInfo.Italic;
			Strikethrough = fontInfo.Strikethrough;
			// DoubleUnderline takes precedence over Underline when both are set.
			Underline = fontInfo.DoubleUnderline ? UnderlineValues.Double :
				fontInfo.Underline ? UnderlineValues.Single : UnderlineValues.None;
			Color = fontInfo.Color;
			FontStyle = fontInfo.FontStyle;
			Size = fontInfo.Size;
			Index = index;

			_hashCode = CalculateHashCode();
		}

		public bool Bold { get; }

		public bool Italic { get; }

		public bool Strikethrough { get; }

		public UnderlineValues Underline { get; }

		public System.Drawing.Color Color { get; }

		public string FontStyle { get; }

		public double Size { get; }

		public int Index { get; }

		public override bool Equals(object obj)
		{
			if (!(obj is IFont other))
				return false;
			return Equals(other);
		}

		private bool Equals(IFont other)
		{
			return Bold == other.Bold &&
					Italic == other.Italic &&
					Strikethrough == other.Strikethrough &&
					Underline == other.Underline &&
					Color.Equals(other.Color) &&
					FontStyle == other.FontStyle &&
					Size.Equals(other.Size);
		}

		/// <summary>
		/// Combines the property hashes by multiplying the running value by 397 and XORing in the
		/// next hash.
		/// </summary>
		private int CalculateHashCode()
		{
			return
				((((((Bold.GetHashCode() * 397 ^
				Italic.GetHashCode()) * 397 ^
				Strikethrough.GetHashCode()) * 397 ^
				Underline.GetHashCode()) * 397 ^
				Color.GetHashCode()) * 397 ^
				FontStyle.GetHashCode()) * 397 ^
				Size.GetHashCode());
		}

		public override int GetHashCode()
		{
			return _hashCode;
		}
	}
}
