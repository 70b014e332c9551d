using System.Collections.Generic;
using Infragistics.Documents.OfficeOpenXml.Excel;

namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	/// <summary>A side of a border as the styles part gives it: its line and colour.</summary>
	internal sealed class BorderStyleInfo
	{
		private readonly ColorInfo colorInfo = new ColorInfo();

		public CellBorderLineStyle BorderStyle { get; set; }

		public ColorInfo ColorInfo { get { return this.colorInfo; } }

		/// <summary>True where the side has no line of its own.</summary>
		public bool IsDefault
		{
			get { return (this.BorderStyle == CellBorderLineStyle.Default || this.BorderStyle == CellBorderLineStyle.None) && this.colorInfo.IsDefault; }
		}
	}

	/// <summary>A border element: its sides and the diagonal lines it shows.</summary>
	internal sealed class BorderInfo
	{
		private readonly BorderStyleInfo left = new BorderStyleInfo();
		private readonly BorderStyleInfo right = new BorderStyleInfo();
		private readonly BorderStyleInfo top = new BorderStyleInfo();
		private readonly BorderStyleInfo bottom = new BorderStyleInfo();
		private readonly BorderStyleInfo diagonal = new BorderStyleInfo();
		private readonly BorderStyleInfo horizontal = new BorderStyleInfo();
		private readonly BorderStyleInfo vertical = new BorderStyleInfo();

		public BorderInfo()
		{
			this.Outline = true;
		}

		public bool DiagonalUp { get; set; }

		public bool DiagonalDown { get; set; }

		public bool Outline { get; set; }

		public BorderStyleInfo Left { get { return this.left; } }

		public BorderStyleInfo Right { get { return this.right; } }

		public BorderStyleInfo Top { get { return this.top; } }

		public BorderStyleInfo Bottom { get { return this.bottom; } }

		public BorderStyleInfo Diagonal { get { return this.diagonal; } }

		public BorderStyleInfo Horizontal { get { return this.horizontal; } }

		public BorderStyleInfo Vertical { get { return this.vertical; } }
	}

	/// <summary>A fill element: a pattern or a gradient.</summary>
	internal sealed class FillInfo
	{
		public PatternFillInfo PatternFill { get; set; }

		public GradientFillInfo GradientFill { get; set; }
	}

	internal sealed class PatternFillInfo
	{
		public FillPatternStyle PatternStyle { get; set; }

		public ColorInfo ForegroundColor { get; set; }

		public ColorInfo BackgroundColor { get; set; }
	}

	internal sealed class GradientFillInfo
	{
		private readonly List<StopInfo> stops = new List<StopInfo>();

		public ST_GradientType FillType { get; set; }

		public double Degree { get; set; }

		public double Left { get; set; }

		public double Right { get; set; }

		public double Top { get; set; }

		public double Bottom { get; set; }

		public List<StopInfo> Stops { get { return this.stops; } }
	}

	/// <summary>A stop of a gradient: where it stands (0 to 1) and its colour.</summary>
	internal sealed class StopInfo
	{
		public double Position { get; set; }

		public ColorInfo ColorInfo { get; set; }
	}

	/// <summary>The alignment element of a format.</summary>
	internal sealed class AlignmentInfo
	{
		public AlignmentInfo()
		{
			this.Horizontal = HorizontalCellAlignment.General;
			this.Vertical = VerticalCellAlignment.Bottom;
		}

		public HorizontalCellAlignment Horizontal { get; set; }

		public VerticalCellAlignment Vertical { get; set; }

		public uint? TextRotation { get; set; }

		public bool WrapText { get; set; }

		public uint? Indent { get; set; }

		public int? RelativeIndent { get; set; }

		public bool JustifyLastLine { get; set; }

		public bool ShrinkToFit { get; set; }

		public uint? ReadingOrder { get; set; }

		/// <summary>True where every value is the schema's default, so no element is written.</summary>
		public bool IsDefault
		{
			get
			{
				return (this.Horizontal == HorizontalCellAlignment.General || this.Horizontal == HorizontalCellAlignment.Default)
					&& (this.Vertical == VerticalCellAlignment.Bottom || this.Vertical == VerticalCellAlignment.Default)
					&& (this.TextRotation ?? 0) == 0 && this.WrapText == false && (this.Indent ?? 0) == 0
					&& (this.RelativeIndent ?? 0) == 0 && this.JustifyLastLine == false && this.ShrinkToFit == false
					&& (this.ReadingOrder ?? 0) == 0;
			}
		}
	}

	/// <summary>The protection element of a format: whether the cell is locked and its formula hidden.</summary>
	internal sealed class ProtectionInfo
	{
		public bool? Locked { get; set; }

		public bool? Hidden { get; set; }

		/// <summary>Locked and shown are the defaults.</summary>
		public bool IsDefault
		{
			get { return (this.Locked ?? true) && (this.Hidden ?? false) == false; }
		}
	}

	/// <summary>A cellStyle element: a named style and the style format (cellStyleXfs) it uses.</summary>
	internal sealed class StyleInfo
	{
		public int CellStyleXfId { get; set; }

		public string Name { get; set; }

		public uint? BuiltinId { get; set; }

		public uint? OutlineStyle { get; set; }

		public bool Hidden { get; set; }

		public bool CustomBuiltin { get; set; }
	}

	/// <summary>A numFmt element: the number of a number format and its code.</summary>
	internal sealed class SerializationNumberFormatInfo
	{
		public uint FormatId { get; set; }

		public string FormatCode { get; set; }
	}
}
