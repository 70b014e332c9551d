using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Documents.Core;

namespace Infragistics.Documents.Excel
{
	/// <summary>The named cell styles of a workbook; it always holds the Normal style.</summary>
	public class WorkbookStyleCollection : IEnumerable<WorkbookStyle>
	{
		private static IList<WorkbookBuiltInStyle> _presetCellStyles;

		private readonly Workbook _workbook;
		private readonly List<WorkbookStyle> _styles = new List<WorkbookStyle>();
		private readonly WorkbookBuiltInStyle _normalStyle;

		internal WorkbookStyleCollection(Workbook workbook)
		{
			_workbook = workbook;
			_normalStyle = PresetCellStyles[0].Clone(workbook);
			this.Add(_normalStyle);
		}

		/// <summary>The styles Excel has built in, not yet in any workbook.</summary>
		internal static IList<WorkbookBuiltInStyle> PresetCellStyles
		{
			get
			{
				if (_presetCellStyles == null)
				{
					WorksheetCellFormatData normal = new WorksheetCellFormatData(null, WorksheetCellFormatType.StyleFormat);
					normal.SetValue(CellFormatValue.FontName, WorksheetCellFormatData.DefaultFontName);
					normal.SetValue(CellFormatValue.FontHeight, WorksheetCellFormatData.DefaultFontHeight);

					WorksheetCellFormatData hyperlink = new WorksheetCellFormatData(null, WorksheetCellFormatType.StyleFormat);
					hyperlink.SetValue(CellFormatValue.FontColorInfo, new WorkbookColorInfo(WorkbookThemeColorType.Hyperlink));
					hyperlink.SetValue(CellFormatValue.FontUnderlineStyle, FontUnderlineStyle.Single);

					WorksheetCellFormatData followedHyperlink = new WorksheetCellFormatData(null, WorksheetCellFormatType.StyleFormat);
					followedHyperlink.SetValue(CellFormatValue.FontColorInfo, new WorkbookColorInfo(WorkbookThemeColorType.FollowedHyperlink));
					followedHyperlink.SetValue(CellFormatValue.FontUnderlineStyle, FontUnderlineStyle.Single);

					_presetCellStyles = new List<WorkbookBuiltInStyle>
					{
						new WorkbookBuiltInStyle(null, normal, BuiltInStyleType.Normal, 0),
						new WorkbookBuiltInStyle(null, hyperlink, BuiltInStyleType.Hyperlink, 0),
						new WorkbookBuiltInStyle(null, followedHyperlink, BuiltInStyleType.FollowedHyperlink, 0),
					}.AsReadOnly();
				}
				return _presetCellStyles;
			}
		}

		public int Count { get { return _styles.Count; } }

		public WorkbookStyle this[int index] { get { return _styles[index]; } }

		/// <summary>The style of the name, ignoring case; null where there is none.</summary>
		public WorkbookStyle this[string name]
		{
			get
			{
				foreach (WorkbookStyle style in _styles)
				{
					if (StringUtilities.StringCompare(style.Name, name, _workbook.CultureResolved, CompareOptions.IgnoreCase) == 0)
						return style;
				}
				return null;
			}
		}

		/// <summary>The style of cells that have no other.</summary>
		public WorkbookStyle NormalStyle { get { return _normalStyle; } }

		/// <summary>
		/// The built in styles by the names Excel gives them, with their type and outline level:
		/// a file's style of such a name is that built in style.
		/// </summary>
		internal static readonly Dictionary<string, BuiltInStyleInfo> StyleTypesByName = CreateStyleTypesByName();

		private static Dictionary<string, BuiltInStyleInfo> CreateStyleTypesByName()
		{
			Dictionary<string, BuiltInStyleInfo> names = new Dictionary<string, BuiltInStyleInfo>(StringComparer.OrdinalIgnoreCase);
			foreach (BuiltInStyleType type in Enum.GetValues(typeof(BuiltInStyleType)))
			{
				int levels = type == BuiltInStyleType.RowLevel_1 || type == BuiltInStyleType.ColumnLevel_1 ? 7 : 1;
				for (byte level = 0; level < levels; level++)
					names[new WorkbookBuiltInStyle(null, new WorksheetCellFormatData(null, WorksheetCellFormatType.StyleFormat), type, level).Name] = new BuiltInStyleInfo(type, level);
			}
			return names;
		}

		/// <summary>
		/// Adds the style, whose name no other style of the workbook may have. A built in style
		/// the workbook has already (the Normal style) takes the format of the one given.
		/// </summary>
		internal WorkbookStyle Add(WorkbookStyle style)
		{
			if (style == null)
				throw new ArgumentNullException("style");

			WorkbookBuiltInStyle builtInStyle = style as WorkbookBuiltInStyle;
			WorkbookStyle existing = builtInStyle != null ? this.GetBuiltInStyle(builtInStyle.Type) : null;
			if (existing != null && builtInStyle.OutlineLevel == ((WorkbookBuiltInStyle)existing).OutlineLevel)
			{
				if (style.StyleFormatInternal != null)
					existing.StyleFormatInternal.SetFormatting(style.StyleFormatInternal);
				((WorkbookBuiltInStyle)existing).IsCustomized = builtInStyle.IsCustomized;
				return existing;
			}

			this.ValidateNewStyleName(style.Name, "style");
			_styles.Add(style);
			style.OnAddedToCollection();
			return style;
		}

		/// <summary>Adds a built in style that the workbook's lists of styles don't show.</summary>
		internal WorkbookStyle AddHiddenStyle(WorkbookBuiltInStyle style)
		{
			WorkbookStyle added = this.Add(style);
			added.IsHidden = true;
			return added;
		}

		/// <summary>Adds a style of the workbook's own of the format and name.</summary>
		internal WorkbookStyle AddUserDefinedStyle(IWorksheetCellFormat styleFormat, string name)
		{
			return this.Add(new WorkbookUserDefinedStyle(_workbook, styleFormat, name));
		}

		/// <summary>Adds a style of the workbook's own that its lists of styles don't show.</summary>
		internal WorkbookStyle AddHiddenUserDefinedStyle(WorksheetCellFormatData styleFormat, string name)
		{
			WorkbookStyle added = this.AddUserDefinedStyle(styleFormat, name);
			added.IsHidden = true;
			return added;
		}

		/// <summary>The workbook's built in style of the type; null where it was not added.</summary>
		internal WorkbookStyle GetBuiltInStyle(BuiltInStyleType type)
		{
			foreach (WorkbookStyle style in _styles)
			{
				WorkbookBuiltInStyle builtInStyle = style as WorkbookBuiltInStyle;
				if (builtInStyle != null && builtInStyle.Type == type)
					return builtInStyle;
			}
			return null;
		}

		internal void ValidateNewStyleName(string name, string paramName)
		{
			if (string.IsNullOrEmpty(name) || name.Length > WorkbookStyle.MaxNameLength)
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidStyleName"), paramName);

			if (this[name] != null)
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_StyleNameAlreadyExists", name), paramName);
		}

		/// <summary>A renamed style keeps its place; only its name changed.</summary>
		internal void OnStyleRenamed(WorkbookStyle style, string oldName)
		{
		}

		public IEnumerator<WorkbookStyle> GetEnumerator()
		{
			return _styles.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	/// <summary>The styles Excel has built in, numbered as the file formats number them.</summary>
	internal enum BuiltInStyleType
	{
		Normal = 0,
		RowLevel_1 = 1,
		ColumnLevel_1 = 2,
		Comma = 3,
		Currency = 4,
		Percent = 5,
		Comma0 = 6,
		Currency0 = 7,
		Hyperlink = 8,
		FollowedHyperlink = 9,
	}

	/// <summary>The kinds of styles.</summary>
	internal enum StyleCategory
	{
		BuiltIn,
		Custom,
	}

	/// <summary>A style Excel has built in, such as Normal or Hyperlink.</summary>
	internal sealed class WorkbookBuiltInStyle : WorkbookStyle
	{
		private readonly BuiltInStyleType _type;
		private readonly byte _outlineLevel;
		private readonly WorksheetCellFormatData _presetFormat;

		internal WorkbookBuiltInStyle(Workbook workbook, WorksheetCellFormatData styleFormat, BuiltInStyleType type, byte outlineLevel)
			: base(workbook, styleFormat)
		{
			_type = type;
			_outlineLevel = outlineLevel;
			_presetFormat = styleFormat;
		}

		internal BuiltInStyleType Type { get { return _type; } }

		internal byte OutlineLevel { get { return _outlineLevel; } }

		/// <summary>True where the workbook changed the settings Excel gives the style.</summary>
		internal bool IsCustomized { get; set; }

		/// <summary>The style for the workbook, with a format of its own.</summary>
		internal WorkbookBuiltInStyle Clone(Workbook workbook)
		{
			return new WorkbookBuiltInStyle(workbook, _presetFormat.CloneInternal(workbook), _type, _outlineLevel);
		}

		internal override StyleCategory Category { get { return StyleCategory.BuiltIn; } }

		public override bool IsBuiltIn { get { return true; } }

		internal override bool IsNormalStyle { get { return _type == BuiltInStyleType.Normal; } }

		/// <summary>The name Excel gives the built in style.</summary>
		public override string Name
		{
			get
			{
				switch (_type)
				{
					case BuiltInStyleType.RowLevel_1: return "RowLevel_" + (_outlineLevel + 1).ToString(CultureInfo.InvariantCulture);
					case BuiltInStyleType.ColumnLevel_1: return "ColLevel_" + (_outlineLevel + 1).ToString(CultureInfo.InvariantCulture);
					case BuiltInStyleType.Comma0: return "Comma [0]";
					case BuiltInStyleType.Currency0: return "Currency [0]";
					case BuiltInStyleType.FollowedHyperlink: return "Followed Hyperlink";
					default: return _type.ToString();
				}
			}
			set { throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_CannotRenameBuiltInStyle")); }
		}

		/// <summary>The style takes back the settings Excel gives it.</summary>
		public override void Reset()
		{
			this.StyleFormatInternal.SetFormatting(_presetFormat);
		}

		internal override bool ShouldSaveIn2007 { get { return this.IsNormalStyle || base.ShouldSaveIn2007; } }

		internal override bool ShouldSaveIn2003 { get { return this.IsNormalStyle || base.ShouldSaveIn2003; } }
	}

	/// <summary>
	/// The number formats of a workbook by their numbers: the formats Excel has built in
	/// (numbers below 164) and those the workbook adds.
	/// </summary>
	internal sealed class WorkbookFormatCollection
	{
		internal const int FirstCustomFormatIndex = 164;

		// The built in formats of the file formats, by number.
		private static readonly Dictionary<int, string> BuiltInFormats = new Dictionary<int, string>
		{
			{ 0, "General" }, { 1, "0" }, { 2, "0.00" }, { 3, "#,##0" }, { 4, "#,##0.00" }, { 9, "0%" }, { 10, "0.00%" },
			{ 11, "0.00E+00" }, { 12, "# ?/?" }, { 13, "# ??/??" }, { 14, "m/d/yyyy" }, { 15, "d-mmm-yy" }, { 16, "d-mmm" },
			{ 17, "mmm-yy" }, { 18, "h:mm AM/PM" }, { 19, "h:mm:ss AM/PM" }, { 20, "h:mm" }, { 21, "h:mm:ss" }, { 22, "m/d/yyyy h:mm" },
			{ 37, "#,##0 ;(#,##0)" }, { 38, "#,##0 ;[Red](#,##0)" }, { 39, "#,##0.00;(#,##0.00)" }, { 40, "#,##0.00;[Red](#,##0.00)" },
			{ 45, "mm:ss" }, { 46, "[h]:mm:ss" }, { 47, "mmss.0" }, { 48, "##0.0E+0" }, { 49, "@" },
		};

		private readonly Workbook _workbook;
		private readonly Dictionary<int, string> _customFormats = new Dictionary<int, string>();
		private readonly Dictionary<int, CalcEngine.ValueFormatter> _formatters = new Dictionary<int, CalcEngine.ValueFormatter>();

		internal WorkbookFormatCollection(Workbook workbook)
		{
			_workbook = workbook;
		}

		/// <summary>The format of the number; null for a number no format has.</summary>
		internal string this[int index]
		{
			get
			{
				string format;
				if (BuiltInFormats.TryGetValue(index, out format) || _customFormats.TryGetValue(index, out format))
					return format;
				return null;
			}
		}

		/// <summary>The number of the format, adding the format where the workbook has none like it.</summary>
		internal int GetFormatIndex(string format)
		{
			foreach (KeyValuePair<int, string> pair in BuiltInFormats)
			{
				if (string.Equals(pair.Value, format, StringComparison.OrdinalIgnoreCase))
					return pair.Key;
			}

			foreach (KeyValuePair<int, string> pair in _customFormats)
			{
				if (pair.Value == format)
					return pair.Key;
			}

			int index = FirstCustomFormatIndex + _customFormats.Count;
			_customFormats.Add(index, format);
			return index;
		}

		/// <summary>Adds a format with its number, as a file numbers it.</summary>
		internal void Add(int index, string format)
		{
			if (BuiltInFormats.ContainsKey(index) == false)
				_customFormats[index] = format;
			_formatters.Remove(index);
		}

		/// <summary>Adds a format read from a file under the number the file gives it.</summary>
		internal void AddLoadedFormat(int index, string format)
		{
			this.Add(index, format);
		}

		/// <summary>
		/// The number of a format a differential format (dxf) names. The dxfs' number formats share
		/// the workbook's numbering, so the number stays.
		/// </summary>
		internal static uint FromDxfIndex(uint dxfFormatId)
		{
			return dxfFormatId;
		}

		/// <summary>The number a differential format (dxf) writes for a format of the workbook.</summary>
		internal static uint ToDxfIndex(uint formatId)
		{
			return formatId;
		}

		/// <summary>The formatter of the format of the number, made once.</summary>
		internal CalcEngine.ValueFormatter GetValueFormatter(int index)
		{
			CalcEngine.ValueFormatter formatter;
			if (_formatters.TryGetValue(index, out formatter) == false)
			{
				formatter = new CalcEngine.ValueFormatter(_workbook, this[index] ?? BuiltInFormats[0], _workbook.CultureResolved);
				_formatters.Add(index, formatter);
			}
			return formatter;
		}
	}

	/// <summary>
	/// The text of the workbook's cells, each kept once with the number of cells that hold it,
	/// as the file formats store cell text.
	/// </summary>
	internal sealed class SharedStringTable
	{
		private readonly Dictionary<string, int> _counts = new Dictionary<string, int>(StringComparer.Ordinal);

		internal int Count { get { return _counts.Count; } }

		internal void AddReference(string text)
		{
			int count;
			_counts.TryGetValue(text, out count);
			_counts[text] = count + 1;
		}

		/// <summary>A cell gave up the text; text no cell holds leaves the table.</summary>
		internal void Release(string text)
		{
			int count;
			if (_counts.TryGetValue(text, out count) == false)
				return;

			if (count <= 1)
				_counts.Remove(text);
			else
				_counts[text] = count - 1;
		}
	}
}
