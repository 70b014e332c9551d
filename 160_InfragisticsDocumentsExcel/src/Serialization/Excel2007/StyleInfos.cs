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

		/// <summary>The border element of a format's own border settings.</summary>
		public static BorderInfo FromFormat(WorksheetCellFormatData format)
		{
			BorderInfo border = new BorderInfo();
			SetSide(border.left, format, CellFormatValue.LeftBorderStyle, CellFormatValue.LeftBorderColorInfo);
			SetSide(border.right, format, CellFormatValue.RightBorderStyle, CellFormatValue.RightBorderColorInfo);
			SetSide(border.top, format, CellFormatValue.TopBorderStyle, CellFormatValue.TopBorderColorInfo);
			SetSide(border.bottom, format, CellFormatValue.BottomBorderStyle, CellFormatValue.BottomBorderColorInfo);
			return border;
		}

		private static void SetSide(BorderStyleInfo side, WorksheetCellFormatData format, CellFormatValue styleValue, CellFormatValue colorValue)
		{
			side.BorderStyle = (CellBorderLineStyle)format.GetValue(styleValue);
			ColorInfo color = ColorInfo.FromColorInfo((WorkbookColorInfo)format.GetValue(colorValue));
			if (color != null)
			{
				side.ColorInfo.Auto = color.Auto;
				side.ColorInfo.RGB = color.RGB;
				side.ColorInfo.Theme = color.Theme;
				side.ColorInfo.Tint = color.Tint;
			}
		}
	}

	/// <summary>A fill element: a pattern or a gradient.</summary>
	internal sealed class FillInfo
	{
		public PatternFillInfo PatternFill { get; set; }

		public GradientFillInfo GradientFill { get; set; }

		/// <summary>
		/// The cell fill of the element: its pattern in the foreground colour over the
		/// background colour (a solid fill shows the foreground colour); no fill without a pattern.
		/// </summary>
		public CellFill ToCellFill(Serialization.WorkbookLoadManager loadManager)
		{
			if (this.PatternFill == null || this.PatternFill.PatternStyle == FillPatternStyle.None)
				return CellFill.NoColor;

			WorkbookColorInfo pattern = this.PatternFill.ForegroundColor == null ? null : this.PatternFill.ForegroundColor.ResolveColorInfo(loadManager);
			WorkbookColorInfo background = this.PatternFill.BackgroundColor == null ? null : this.PatternFill.BackgroundColor.ResolveColorInfo(loadManager);
			if (this.PatternFill.PatternStyle == FillPatternStyle.Solid)
				return new CellFillPattern(pattern, null, FillPatternStyle.Solid);
			return new CellFillPattern(background, pattern, this.PatternFill.PatternStyle);
		}

		/// <summary>The fill element of a cell fill.</summary>
		public static FillInfo FromCellFill(CellFill fill)
		{
			CellFillPattern patternFill = fill as CellFillPattern;
			PatternFillInfo info = new PatternFillInfo { PatternStyle = patternFill == null ? FillPatternStyle.None : patternFill.PatternStyle };
			if (patternFill != null && patternFill.PatternStyle == FillPatternStyle.Solid)
				info.ForegroundColor = ColorInfo.FromColorInfo(patternFill.BackgroundColorInfo);
			else if (patternFill != null)
			{
				info.ForegroundColor = ColorInfo.FromColorInfo(patternFill.PatternColorInfo);
				info.BackgroundColor = ColorInfo.FromColorInfo(patternFill.BackgroundColorInfo);
			}
			return new FillInfo { PatternFill = info };
		}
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

namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	using System.Collections.Generic;
	using System.Drawing;
	using Infragistics.Documents.Excel.Serialization;

	/// <summary>
	/// An xf element of cellXfs or cellStyleXfs: the fonts, fills, borders and number format it
	/// takes by index, its alignment and protection, and the groups it applies over its style.
	/// </summary>
	internal sealed class FormatInfo
	{
		public WorksheetCellFormatOptions FormatOptions { get; set; }

		public uint? BorderId { get; set; }

		public uint? FillId { get; set; }

		public uint? FontId { get; set; }

		public uint? NumFmtId { get; set; }

		public uint? CellStyleXfId { get; set; }

		public bool PivotButton { get; set; }

		public bool QuotePrefix { get; set; }

		public AlignmentInfo Alignment { get; set; }

		public ProtectionInfo Protection { get; set; }

		/// <summary>The format the xf was read into.</summary>
		public WorksheetCellFormatData FormatDataObject { get; set; }

		/// <summary>
		/// The format of the xf: a style format for cellStyleXfs, else a cell format of the style
		/// its xfId names. Only the groups it applies are set, all of them where it inherits all
		/// values (the Normal style's format).
		/// </summary>
		public WorksheetCellFormatData CreateWorksheetCellFormatData(WorkbookLoadManagerExcel2007 loadManager, bool isStyleXf, bool inheritAllValues)
		{
			Workbook workbook = loadManager.Workbook;
			WorksheetCellFormatData format = workbook.CreateNewWorksheetCellFormatInternal(isStyleXf ? WorksheetCellFormatType.StyleFormat : WorksheetCellFormatType.CellFormat);
			WorksheetCellFormatOptions options = inheritAllValues ? WorksheetCellFormatOptions.All : this.FormatOptions;

			if ((options & WorksheetCellFormatOptions.ApplyNumberFormatting) != 0 && this.NumFmtId != null)
				format.FormatString = workbook.Formats[(int)this.NumFmtId.Value];

			if ((options & WorksheetCellFormatOptions.ApplyFontFormatting) != 0 && this.FontId != null && this.FontId.Value < loadManager.Fonts.Count)
				SetFont(format, loadManager.Fonts[(int)this.FontId.Value]);

			if ((options & WorksheetCellFormatOptions.ApplyFillFormatting) != 0 && this.FillId != null && this.FillId.Value < loadManager.Fills.Count)
				format.Fill = loadManager.Fills[(int)this.FillId.Value].ToCellFill(loadManager);

			if ((options & WorksheetCellFormatOptions.ApplyBorderFormatting) != 0 && this.BorderId != null && this.BorderId.Value < loadManager.Borders.Count)
				SetBorder(format, loadManager.Borders[(int)this.BorderId.Value], loadManager);

			if ((options & WorksheetCellFormatOptions.ApplyAlignmentFormatting) != 0 && this.Alignment != null)
				SetAlignment(format, this.Alignment);

			if ((options & WorksheetCellFormatOptions.ApplyProtectionFormatting) != 0 && this.Protection != null && this.Protection.Locked != null)
				format.SetValue(CellFormatValue.Locked, this.Protection.Locked.Value ? ExcelDefaultableBoolean.True : ExcelDefaultableBoolean.False);

			WorkbookStyle style;
			if (isStyleXf == false && this.CellStyleXfId != null && loadManager.StylesByCellStyleXfId.TryGetValue((int)this.CellStyleXfId.Value, out style))
				format.Style = style;

			return format;
		}

		internal static void SetFont(WorksheetCellFormatData format, IWorkbookFont font)
		{
			format.SetValue(CellFormatValue.FontName, font.Name);
			format.SetValue(CellFormatValue.FontHeight, font.Height);
			format.SetValue(CellFormatValue.FontBold, font.Bold);
			format.SetValue(CellFormatValue.FontItalic, font.Italic);
			format.SetValue(CellFormatValue.FontStrikeout, font.Strikeout);
			format.SetValue(CellFormatValue.FontUnderlineStyle, font.UnderlineStyle);
			format.SetValue(CellFormatValue.FontColorInfo, font.ColorInfo);
		}

		internal static void SetBorder(WorksheetCellFormatData format, BorderInfo border, WorkbookLoadManagerExcel2007 loadManager)
		{
			SetBorderSide(format, border.Left, CellFormatValue.LeftBorderStyle, CellFormatValue.LeftBorderColorInfo, loadManager);
			SetBorderSide(format, border.Right, CellFormatValue.RightBorderStyle, CellFormatValue.RightBorderColorInfo, loadManager);
			SetBorderSide(format, border.Top, CellFormatValue.TopBorderStyle, CellFormatValue.TopBorderColorInfo, loadManager);
			SetBorderSide(format, border.Bottom, CellFormatValue.BottomBorderStyle, CellFormatValue.BottomBorderColorInfo, loadManager);
		}

		private static void SetBorderSide(WorksheetCellFormatData format, BorderStyleInfo side, CellFormatValue styleValue, CellFormatValue colorValue, WorkbookLoadManagerExcel2007 loadManager)
		{
			format.SetValue(styleValue, side.BorderStyle == CellBorderLineStyle.Default ? CellBorderLineStyle.None : side.BorderStyle);
			if (side.ColorInfo.IsDefault == false)
				format.SetValue(colorValue, side.ColorInfo.ResolveColorInfo(loadManager));
		}

		internal static void SetAlignment(WorksheetCellFormatData format, AlignmentInfo alignment)
		{
			format.SetValue(CellFormatValue.Alignment, alignment.Horizontal);
			format.SetValue(CellFormatValue.VerticalAlignment, alignment.Vertical);
			format.SetValue(CellFormatValue.Indent, (int)(alignment.Indent ?? 0));
			format.SetValue(CellFormatValue.Rotation, (int)(alignment.TextRotation ?? 0));
			format.SetValue(CellFormatValue.WrapText, alignment.WrapText ? ExcelDefaultableBoolean.True : ExcelDefaultableBoolean.False);
			format.SetValue(CellFormatValue.ShrinkToFit, alignment.ShrinkToFit ? ExcelDefaultableBoolean.True : ExcelDefaultableBoolean.False);
		}

		/// <summary>The alignment element of a format's own alignment settings; null where it has none.</summary>
		internal static AlignmentInfo GetAlignment(WorksheetCellFormatData format)
		{
			if ((format.FormatOptions & WorksheetCellFormatOptions.ApplyAlignmentFormatting) == 0)
				return null;

			object horizontal = format.GetValue(CellFormatValue.Alignment);
			object vertical = format.GetValue(CellFormatValue.VerticalAlignment);
			int indent = (int)format.GetValue(CellFormatValue.Indent);
			int rotation = (int)format.GetValue(CellFormatValue.Rotation);
			return new AlignmentInfo
			{
				Horizontal = horizontal is HorizontalCellAlignment ? (HorizontalCellAlignment)horizontal : HorizontalCellAlignment.General,
				Vertical = vertical is VerticalCellAlignment ? (VerticalCellAlignment)vertical : VerticalCellAlignment.Bottom,
				Indent = indent > 0 ? (uint?)indent : null,
				TextRotation = rotation > 0 ? (uint?)rotation : null,
				WrapText = (ExcelDefaultableBoolean)format.GetValue(CellFormatValue.WrapText) == ExcelDefaultableBoolean.True,
				ShrinkToFit = (ExcelDefaultableBoolean)format.GetValue(CellFormatValue.ShrinkToFit) == ExcelDefaultableBoolean.True,
			};
		}

		/// <summary>The protection element of a format's own lock setting; null where it has none.</summary>
		internal static ProtectionInfo GetProtection(WorksheetCellFormatData format)
		{
			ExcelDefaultableBoolean locked = (ExcelDefaultableBoolean)format.GetValue(CellFormatValue.Locked);
			if (locked == ExcelDefaultableBoolean.Default)
				return null;
			return new ProtectionInfo { Locked = locked == ExcelDefaultableBoolean.True };
		}
	}

	/// <summary>
	/// A dxf element: a differential format (of a conditional format, a filter or a table style
	/// area) with the parts of a format it holds.
	/// </summary>
	internal sealed class DxfInfo
	{
		public DxfInfo()
		{
		}

		/// <summary>The elements of a differential format to be written.</summary>
		public DxfInfo(WorkbookSaveManagerExcel2007 saveManager, WorksheetCellFormatData dxf)
		{
			WorksheetCellFormatOptions options = dxf.FormatOptions;
			if ((options & WorksheetCellFormatOptions.ApplyFontFormatting) != 0)
			{
				WorkbookFontData font = new WorkbookFontData(saveManager.Workbook);
				font.Name = (string)dxf.GetValue(CellFormatValue.FontName);
				int height = (int)dxf.GetValue(CellFormatValue.FontHeight);
				if (height > 0)
					font.Height = height;
				font.Bold = (ExcelDefaultableBoolean)dxf.GetValue(CellFormatValue.FontBold);
				font.Italic = (ExcelDefaultableBoolean)dxf.GetValue(CellFormatValue.FontItalic);
				font.Strikeout = (ExcelDefaultableBoolean)dxf.GetValue(CellFormatValue.FontStrikeout);
				font.UnderlineStyle = (FontUnderlineStyle)dxf.GetValue(CellFormatValue.FontUnderlineStyle);
				font.ColorInfo = (WorkbookColorInfo)dxf.GetValue(CellFormatValue.FontColorInfo);
				this.Font = font;
			}

			string formatString = (string)dxf.GetValue(CellFormatValue.FormatString);
			if (formatString != null)
				this.NumberFormat = new SerializationNumberFormatInfo { FormatId = (uint)saveManager.Workbook.Formats.GetFormatIndex(formatString), FormatCode = formatString };

			CellFill fill = (CellFill)dxf.GetValue(CellFormatValue.Fill);
			if (fill != null)
				this.Fill = FillInfo.FromCellFill(fill);

			this.Alignment = FormatInfo.GetAlignment(dxf);
			if ((options & WorksheetCellFormatOptions.ApplyBorderFormatting) != 0)
				this.Border = BorderInfo.FromFormat(dxf);
			this.Protection = FormatInfo.GetProtection(dxf);
		}

		public AlignmentInfo Alignment { get; set; }

		public BorderInfo Border { get; set; }

		public FillInfo Fill { get; set; }

		public WorkbookFontData Font { get; set; }

		/// <summary>The colour element of the dxf's font, resolved when the dxf ends.</summary>
		public ColorInfo FontColorInfo { get; set; }

		public SerializationNumberFormatInfo NumberFormat { get; set; }

		public ProtectionInfo Protection { get; set; }

		/// <summary>The differential format of what the dxf element held.</summary>
		public WorksheetCellFormatData ToCellFormat(WorkbookLoadManagerExcel2007 loadManager)
		{
			WorksheetCellFormatData format = loadManager.Workbook.CreateNewWorksheetCellFormatInternal(WorksheetCellFormatType.DifferentialFormat);
			if (this.Font != null)
			{
				if (this.FontColorInfo != null && this.FontColorInfo.IsDefault == false)
					this.Font.ColorInfo = this.FontColorInfo.ResolveColorInfo(loadManager);
				if (this.Font.Name != null)
					format.SetValue(CellFormatValue.FontName, this.Font.Name);
				format.SetValue(CellFormatValue.FontBold, this.Font.Bold);
				format.SetValue(CellFormatValue.FontItalic, this.Font.Italic);
				format.SetValue(CellFormatValue.FontStrikeout, this.Font.Strikeout);
				format.SetValue(CellFormatValue.FontUnderlineStyle, this.Font.UnderlineStyle);
				format.SetValue(CellFormatValue.FontColorInfo, this.Font.ColorInfo);
			}
			if (this.NumberFormat != null)
				format.FormatString = this.NumberFormat.FormatCode;
			if (this.Fill != null)
				format.Fill = this.Fill.ToCellFill(loadManager);
			if (this.Border != null)
				FormatInfo.SetBorder(format, this.Border, loadManager);
			if (this.Alignment != null)
				FormatInfo.SetAlignment(format, this.Alignment);
			if (this.Protection != null && this.Protection.Locked != null)
				format.SetValue(CellFormatValue.Locked, this.Protection.Locked.Value ? ExcelDefaultableBoolean.True : ExcelDefaultableBoolean.False);
			return format;
		}
	}

	internal sealed partial class ColorInfo
	{
		/// <summary>The colour element of a colour; null for none.</summary>
		public static ColorInfo FromColorInfo(WorkbookColorInfo colorInfo)
		{
			if (colorInfo == null)
				return null;
			ColorInfo info = new ColorInfo { Tint = colorInfo.Tint ?? 0 };
			if (colorInfo.IsAutomatic)
				info.Auto = true;
			else if (colorInfo.Color != null)
				info.RGB = new ST_UnsignedIntHex(unchecked((uint)colorInfo.Color.Value.ToArgb()));
			else if (colorInfo.ThemeColorType != null)
				info.Theme = (uint)colorInfo.ThemeColorType.Value;
			return info;
		}

		/// <summary>The font whose colour element this is.</summary>
		public WorkbookFontData FontDataObject { get; set; }

		/// <summary>
		/// The colour the element gives: automatic, an ARGB value, a theme colour with its tint,
		/// or a colour of the workbook's palette (64 and above are the system's, automatic).
		/// </summary>
		public WorkbookColorInfo ResolveColorInfo(WorkbookLoadManager loadManager)
		{
			double? tint = this.Tint == 0 ? (double?)null : this.Tint;
			if (this.Auto == true)
				return WorkbookColorInfo.Automatic;
			if (this.RGB != null)
				return new WorkbookColorInfo(Color.FromArgb(unchecked((int)((uint)this.RGB.Value | 0xFF000000u))), null, tint, false, false);
			if (this.Theme != null)
				return tint == null ? new WorkbookColorInfo((WorkbookThemeColorType)this.Theme.Value) : new WorkbookColorInfo((WorkbookThemeColorType)this.Theme.Value, tint.Value);
			if (this.Indexed != null && this.Indexed.Value < 64)
				return new WorkbookColorInfo(loadManager.Workbook.Palette.GetColorAtAbsoluteIndex((int)this.Indexed.Value), null, tint, false, false);
			return this.Indexed != null ? WorkbookColorInfo.Automatic : null;
		}
	}
}
