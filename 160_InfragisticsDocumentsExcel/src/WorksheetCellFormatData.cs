using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
	#region Enums

	/// <summary>The settings of a cell format, one bit each.</summary>
	[Flags]
	public enum CellFormatValue
	{
		Alignment = 1 << 0,
		BottomBorderColorInfo = 1 << 1,
		BottomBorderStyle = 1 << 2,
		Fill = 1 << 3,
		FontBold = 1 << 4,
		FontColorInfo = 1 << 5,
		FontHeight = 1 << 6,
		FontItalic = 1 << 7,
		FontName = 1 << 8,
		FontStrikeout = 1 << 9,
		FontUnderlineStyle = 1 << 10,
		FormatString = 1 << 11,
		Indent = 1 << 12,
		LeftBorderColorInfo = 1 << 13,
		LeftBorderStyle = 1 << 14,
		Locked = 1 << 15,
		RightBorderColorInfo = 1 << 16,
		RightBorderStyle = 1 << 17,
		Rotation = 1 << 18,
		ShrinkToFit = 1 << 19,
		Style = 1 << 20,
		TopBorderColorInfo = 1 << 21,
		TopBorderStyle = 1 << 22,
		VerticalAlignment = 1 << 23,
		WrapText = 1 << 24,
		FormatOptions = 1 << 25,
		_EndValue = 1 << 26,
	}

	/// <summary>The groups of settings a format applies over its style.</summary>
	[Flags]
	public enum WorksheetCellFormatOptions
	{
		None = 0,
		ApplyNumberFormatting = 1,
		ApplyAlignmentFormatting = 2,
		ApplyFontFormatting = 4,
		ApplyBorderFormatting = 8,
		ApplyFillFormatting = 16,
		ApplyProtectionFormatting = 32,
		All = ApplyNumberFormatting | ApplyAlignmentFormatting | ApplyFontFormatting | ApplyBorderFormatting | ApplyFillFormatting | ApplyProtectionFormatting,
	}

	/// <summary>The line of a cell's border.</summary>
	public enum CellBorderLineStyle
	{
		Default,
		None,
		Thin,
		Medium,
		Dashed,
		Dotted,
		Thick,
		Double,
		Hair,
		MediumDashed,
		DashDot,
		MediumDashDot,
		DashDotDot,
		MediumDashDotDot,
		SlantedDashDot,
	}

	/// <summary>How wide a border line draws.</summary>
	internal enum BorderThickness
	{
		None,
		Thin,
		Medium,
		Thick,
	}

	/// <summary>What a cell format is used for.</summary>
	internal enum WorksheetCellFormatType
	{
		CellFormat,
		DifferentialFormat,
		StyleFormat,
	}

	#endregion // Enums

	/// <summary>The format of a cell, a row, a column, a style or a conditional format.</summary>
	public interface IWorksheetCellFormat
	{
		CellBorderLineStyle BottomBorderStyle { get; set; }

		CellFill Fill { get; set; }

		/// <summary>The number format, such as "0.00" or "yyyy-mm-dd"; null for the style's.</summary>
		string FormatString { get; set; }

		WorksheetCellFormatOptions FormatOptions { get; set; }

		WorkbookStyle Style { get; set; }

		CellBorderLineStyle TopBorderStyle { get; set; }

		/// <summary>Takes all the settings of another format.</summary>
		void SetFormatting(IWorksheetCellFormat source);
	}

	/// <summary>
	/// The settings of a cell format, as the workbook shares them between the cells, rows and
	/// columns that hold the same format. A setting that is not held takes the value of the
	/// format's style, and then the workbook's default.
	/// </summary>
	internal sealed class WorksheetCellFormatData : GenericCacheElementEx, IWorksheetCellFormat
	{
		#region Constants

		internal const string DefaultFontName = "Calibri";
		internal const int DefaultFontHeight = 220;
		internal const string GeneralFormatString = "General";

		#endregion // Constants

		#region Member Variables

		private readonly Dictionary<CellFormatValue, object> _values = new Dictionary<CellFormatValue, object>();
		private WorksheetCellFormatType _type;
		private Action<WorksheetCellFormatOptions> _valueChangeCallback;

		#endregion // Member Variables

		#region Constructor

		internal WorksheetCellFormatData(Workbook workbook, WorksheetCellFormatType type)
			: base(workbook)
		{
			_type = type;
		}

		#endregion // Constructor

		#region Properties

		internal WorksheetCellFormatType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		/// <summary>Called with the group of the setting after each change, as a style hears of changes to its format.</summary>
		internal Action<WorksheetCellFormatOptions> ValueChangeCallback
		{
			get { return _valueChangeCallback; }
			set { _valueChangeCallback = value; }
		}

		/// <summary>True where the format holds no setting of its own.</summary>
		internal bool IsEmpty { get { return _values.Count == 0; } }

		public CellBorderLineStyle BottomBorderStyle
		{
			get { return (CellBorderLineStyle)this.GetValue(CellFormatValue.BottomBorderStyle); }
			set { this.SetValue(CellFormatValue.BottomBorderStyle, value); }
		}

		public CellFill Fill
		{
			get { return (CellFill)this.GetValue(CellFormatValue.Fill); }
			set { this.SetValue(CellFormatValue.Fill, value); }
		}

		public string FormatString
		{
			get { return (string)this.GetValue(CellFormatValue.FormatString); }
			set { this.SetValue(CellFormatValue.FormatString, value); }
		}

		public WorksheetCellFormatOptions FormatOptions
		{
			get
			{
				object value;
				if (_values.TryGetValue(CellFormatValue.FormatOptions, out value))
					return (WorksheetCellFormatOptions)value;

				// The groups with a setting of their own apply over the style.
				WorksheetCellFormatOptions options = WorksheetCellFormatOptions.None;
				foreach (CellFormatValue key in _values.Keys)
					options |= GetAssociatedFormatOption(key);
				return options;
			}
			set
			{
				// Groups no longer applied give up their settings.
				foreach (CellFormatValue key in new List<CellFormatValue>(_values.Keys))
				{
					WorksheetCellFormatOptions option = GetAssociatedFormatOption(key);
					if (option != WorksheetCellFormatOptions.None && (value & option) == 0)
						_values.Remove(key);
				}

				this.SetValue(CellFormatValue.FormatOptions, value);
			}
		}

		public WorkbookStyle Style
		{
			get { return (WorkbookStyle)this.GetValue(CellFormatValue.Style); }
			set { this.SetValue(CellFormatValue.Style, value); }
		}

		public CellBorderLineStyle TopBorderStyle
		{
			get { return (CellBorderLineStyle)this.GetValue(CellFormatValue.TopBorderStyle); }
			set { this.SetValue(CellFormatValue.TopBorderStyle, value); }
		}

		#endregion // Properties

		#region Resolved values

		/// <summary>The style's format, where the format has a style.</summary>
		private WorksheetCellFormatData StyleFormat
		{
			get
			{
				WorkbookStyle style = this.Style;
				if (style == null && _type == WorksheetCellFormatType.CellFormat && this.Workbook != null)
					style = this.Workbook.Styles.NormalStyle;

				return style != null && style.StyleFormatInternal != this ? style.StyleFormatInternal : null;
			}
		}

		private object GetResolvedValue(CellFormatValue value)
		{
			object result;
			if (_values.TryGetValue(value, out result))
				return result;

			WorksheetCellFormatData styleFormat = this.StyleFormat;
			return styleFormat != null ? styleFormat.GetResolvedValue(value) : null;
		}

		internal string FontNameResolved
		{
			get { return (string)this.GetResolvedValue(CellFormatValue.FontName) ?? DefaultFontName; }
		}

		internal int FontHeightResolved
		{
			get
			{
				object height = this.GetResolvedValue(CellFormatValue.FontHeight);
				return height is int && (int)height > 0 ? (int)height : DefaultFontHeight;
			}
		}

		internal ExcelDefaultableBoolean FontBoldResolved
		{
			get { return ResolveBoolean(this.GetResolvedValue(CellFormatValue.FontBold)); }
		}

		internal ExcelDefaultableBoolean FontItalicResolved
		{
			get { return ResolveBoolean(this.GetResolvedValue(CellFormatValue.FontItalic)); }
		}

		internal ExcelDefaultableBoolean FontStrikeoutResolved
		{
			get { return ResolveBoolean(this.GetResolvedValue(CellFormatValue.FontStrikeout)); }
		}

		internal FontUnderlineStyle FontUnderlineStyleResolved
		{
			get
			{
				object style = this.GetResolvedValue(CellFormatValue.FontUnderlineStyle);
				return style is FontUnderlineStyle && (FontUnderlineStyle)style != FontUnderlineStyle.Default ? (FontUnderlineStyle)style : FontUnderlineStyle.None;
			}
		}

		/// <summary>The fill the cell shows; no fill where neither the format nor its style has one.</summary>
		internal CellFill FillResolved
		{
			get { return (CellFill)this.GetResolvedValue(CellFormatValue.Fill) ?? CellFill.NoColor; }
		}

		/// <summary>The font color the cell shows; null for the automatic color.</summary>
		internal WorkbookColorInfo FontColorInfoResolved
		{
			get { return this.GetResolvedValue(CellFormatValue.FontColorInfo) as WorkbookColorInfo; }
		}

		internal string FormatStringResolved
		{
			get { return (string)this.GetResolvedValue(CellFormatValue.FormatString) ?? GeneralFormatString; }
		}

		/// <summary>The number of the resolved number format among the workbook's formats.</summary>
		internal int FormatStringIndexResolved
		{
			get { return this.Workbook != null ? this.Workbook.Formats.GetFormatIndex(this.FormatStringResolved) : 0; }
		}

		private static ExcelDefaultableBoolean ResolveBoolean(object value)
		{
			return value is ExcelDefaultableBoolean && (ExcelDefaultableBoolean)value != ExcelDefaultableBoolean.Default
				? (ExcelDefaultableBoolean)value : ExcelDefaultableBoolean.False;
		}

		#endregion // Resolved values

		#region Methods

		/// <summary>The format's own value of the setting; the setting's default where it has none.</summary>
		internal object GetValue(CellFormatValue value)
		{
			object result;
			if (_values.TryGetValue(value, out result))
				return result;

			return GetDefaultValue(value);
		}

		/// <summary>Sets the setting; its default value takes the setting away.</summary>
		internal void SetValue(CellFormatValue value, object newValue)
		{
			object oldValue = this.GetValue(value);
			if (IsValueDefault(value, newValue))
				_values.Remove(value);
			else
				_values[value] = newValue;

			if (_valueChangeCallback != null && object.Equals(oldValue, newValue) == false)
				_valueChangeCallback(GetAssociatedFormatOption(value));
		}

		/// <summary>The value a setting has when it is not set.</summary>
		internal static object GetDefaultValue(CellFormatValue value)
		{
			switch (value)
			{
				case CellFormatValue.BottomBorderStyle:
				case CellFormatValue.LeftBorderStyle:
				case CellFormatValue.RightBorderStyle:
				case CellFormatValue.TopBorderStyle: return CellBorderLineStyle.Default;
				case CellFormatValue.FontBold:
				case CellFormatValue.FontItalic:
				case CellFormatValue.FontStrikeout:
				case CellFormatValue.Locked:
				case CellFormatValue.ShrinkToFit:
				case CellFormatValue.WrapText: return ExcelDefaultableBoolean.Default;
				case CellFormatValue.FontHeight: return -1;
				case CellFormatValue.FontUnderlineStyle: return FontUnderlineStyle.Default;
				case CellFormatValue.Indent: return -1;
				case CellFormatValue.Rotation: return -1;
				case CellFormatValue.FormatOptions: return WorksheetCellFormatOptions.None;
				default: return null;
			}
		}

		internal static bool IsValueDefault(CellFormatValue value, object settingValue)
		{
			return object.Equals(GetDefaultValue(value), settingValue);
		}

		/// <summary>The group of settings a setting belongs to.</summary>
		internal static WorksheetCellFormatOptions GetAssociatedFormatOption(CellFormatValue value)
		{
			switch (value)
			{
				case CellFormatValue.FormatString:
					return WorksheetCellFormatOptions.ApplyNumberFormatting;

				case CellFormatValue.Alignment:
				case CellFormatValue.Indent:
				case CellFormatValue.Rotation:
				case CellFormatValue.ShrinkToFit:
				case CellFormatValue.VerticalAlignment:
				case CellFormatValue.WrapText:
					return WorksheetCellFormatOptions.ApplyAlignmentFormatting;

				case CellFormatValue.FontBold:
				case CellFormatValue.FontColorInfo:
				case CellFormatValue.FontHeight:
				case CellFormatValue.FontItalic:
				case CellFormatValue.FontName:
				case CellFormatValue.FontStrikeout:
				case CellFormatValue.FontUnderlineStyle:
					return WorksheetCellFormatOptions.ApplyFontFormatting;

				case CellFormatValue.BottomBorderColorInfo:
				case CellFormatValue.BottomBorderStyle:
				case CellFormatValue.LeftBorderColorInfo:
				case CellFormatValue.LeftBorderStyle:
				case CellFormatValue.RightBorderColorInfo:
				case CellFormatValue.RightBorderStyle:
				case CellFormatValue.TopBorderColorInfo:
				case CellFormatValue.TopBorderStyle:
					return WorksheetCellFormatOptions.ApplyBorderFormatting;

				case CellFormatValue.Fill:
					return WorksheetCellFormatOptions.ApplyFillFormatting;

				case CellFormatValue.Locked:
					return WorksheetCellFormatOptions.ApplyProtectionFormatting;

				default:
					return WorksheetCellFormatOptions.None;
			}
		}

		void IWorksheetCellFormat.SetFormatting(IWorksheetCellFormat source)
		{
			this.SetFormatting(source);
		}

		/// <summary>Copies the settings of another format.</summary>
		internal void SetFormatting(IWorksheetCellFormat source)
		{
			WorksheetCellFormatData data = source as WorksheetCellFormatData;
			if (data == null)
			{
				WorksheetCellFormatProxy proxy = source as WorksheetCellFormatProxy;
				data = proxy != null ? proxy.Element : null;
			}

			_values.Clear();
			if (data != null)
			{
				foreach (KeyValuePair<CellFormatValue, object> pair in data._values)
					_values.Add(pair.Key, pair.Value);
				return;
			}

			this.BottomBorderStyle = source.BottomBorderStyle;
			this.Fill = source.Fill;
			this.FormatString = source.FormatString;
			this.Style = source.Style;
			this.TopBorderStyle = source.TopBorderStyle;
		}

		/// <summary>A copy that no cell shares yet.</summary>
		internal WorksheetCellFormatData CloneInternal()
		{
			return this.CloneInternal(this.Workbook);
		}

		/// <summary>
		/// A copy for the workbook. A copy into another workbook keeps its style only where the
		/// style is a built in one, or where keepSourceFormatting asks for the style's settings.
		/// </summary>
		internal WorksheetCellFormatData CloneInternal(Workbook workbook, bool keepSourceFormatting = false)
		{
			WorksheetCellFormatData clone = new WorksheetCellFormatData(workbook, _type);
			foreach (KeyValuePair<CellFormatValue, object> pair in _values)
				clone._values.Add(pair.Key, pair.Value);

			WorkbookStyle style = this.Style;
			if (style != null && workbook != null && style.Workbook != workbook)
			{
				clone._values.Remove(CellFormatValue.Style);
				if (keepSourceFormatting)
				{
					foreach (KeyValuePair<CellFormatValue, object> pair in style.StyleFormatInternal._values)
					{
						if (clone._values.ContainsKey(pair.Key) == false)
							clone._values.Add(pair.Key, pair.Value);
					}
				}
			}

			return clone;
		}

		/// <summary>Releases one reference held on the format; returns the collection it was shared through.</summary>
		internal GenericCachedCollection<WorksheetCellFormatData> ReleaseEx()
		{
			return this.ReleaseEx<WorksheetCellFormatData>();
		}

		/// <summary>The format is no longer used by the sheet that held it: its reference is released.</summary>
		internal void OnUnrooted()
		{
			this.ReleaseEx<WorksheetCellFormatData>();
		}

		/// <summary>True where the other format holds the same values.</summary>
		internal bool EqualsInternal(WorksheetCellFormatData other)
		{
			return object.ReferenceEquals(this, other) || this.HasSameData(other);
		}

		internal override bool HasSameData(GenericCacheElement other)
		{
			WorksheetCellFormatData format = other as WorksheetCellFormatData;
			if (format == null || format._type != _type || format._values.Count != _values.Count)
				return false;

			foreach (KeyValuePair<CellFormatValue, object> pair in _values)
			{
				object otherValue;
				if (format._values.TryGetValue(pair.Key, out otherValue) == false || object.Equals(pair.Value, otherValue) == false)
					return false;
			}
			return true;
		}

		internal override int GetDataHashCode()
		{
			int hash = (int)_type;
			foreach (KeyValuePair<CellFormatValue, object> pair in _values)
				hash ^= (int)pair.Key ^ (pair.Value != null ? pair.Value.GetHashCode() : 0);
			return hash;
		}

		#endregion // Methods
	}

	/// <summary>How a cell is filled behind its contents.</summary>
	public abstract class CellFill
	{
		internal CellFill()
		{
		}

		/// <summary>A fill of one color.</summary>
		public static CellFill CreateSolidFill(WorkbookColorInfo color)
		{
			if (color == null)
				throw new ArgumentNullException("color");

			return new CellFillPattern(color, null, FillPatternStyle.Solid);
		}

		/// <summary>No fill: the cell shows its background.</summary>
		public static CellFill NoColor
		{
			get { return new CellFillPattern(null, null, FillPatternStyle.None); }
		}
	}

	/// <summary>The patterns a cell can be filled with.</summary>
	public enum FillPatternStyle
	{
		None,
		Solid,
		Gray50percent,
		Gray75percent,
		Gray25percent,
		HorizontalStripe,
		VerticalStripe,
		ReverseDiagonalStripe,
		DiagonalStripe,
		DiagonalCrosshatch,
		ThickDiagonalCrosshatch,
		ThinHorizontalStripe,
		ThinVerticalStripe,
		ThinReverseDiagonalStripe,
		ThinDiagonalStripe,
		ThinHorizontalCrosshatch,
		ThinDiagonalCrosshatch,
		Gray12percent,
		Gray6percent,
	}

	/// <summary>A fill of a pattern drawn in one color over another.</summary>
	public sealed class CellFillPattern : CellFill
	{
		private readonly WorkbookColorInfo _backgroundColorInfo;
		private readonly WorkbookColorInfo _patternColorInfo;
		private readonly FillPatternStyle _patternStyle;

		public CellFillPattern(WorkbookColorInfo backgroundColorInfo, WorkbookColorInfo patternColorInfo, FillPatternStyle patternStyle)
		{
			_backgroundColorInfo = backgroundColorInfo;
			_patternColorInfo = patternColorInfo;
			_patternStyle = patternStyle;
		}

		public WorkbookColorInfo BackgroundColorInfo { get { return _backgroundColorInfo; } }

		public WorkbookColorInfo PatternColorInfo { get { return _patternColorInfo; } }

		public FillPatternStyle PatternStyle { get { return _patternStyle; } }

		public override bool Equals(object obj)
		{
			CellFillPattern other = obj as CellFillPattern;
			return other != null && other._patternStyle == _patternStyle
				&& object.Equals(other._backgroundColorInfo, _backgroundColorInfo) && object.Equals(other._patternColorInfo, _patternColorInfo);
		}

		public override int GetHashCode()
		{
			return (int)_patternStyle ^ (_backgroundColorInfo != null ? _backgroundColorInfo.GetHashCode() : 0);
		}
	}
}
