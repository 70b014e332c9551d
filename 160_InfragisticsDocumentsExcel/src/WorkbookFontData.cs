using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// The settings of a font. A setting left at its default (null, Default, or a height of -1)
	/// takes the value of the font it is merged over.
	/// </summary>
	public interface IWorkbookFont
	{
		ExcelDefaultableBoolean Bold { get; set; }

		WorkbookColorInfo ColorInfo { get; set; }

		/// <summary>The height in twips (twentieths of a point); -1 for the default.</summary>
		int Height { get; set; }

		ExcelDefaultableBoolean Italic { get; set; }

		string Name { get; set; }

		ExcelDefaultableBoolean Strikeout { get; set; }

		FontUnderlineStyle UnderlineStyle { get; set; }

		/// <summary>Whether the text is raised or lowered (superscript or subscript).</summary>
		FontSuperscriptSubscriptStyle SuperscriptSubscriptStyle { get; set; }
	}

	/// <summary>How text is underlined.</summary>
	public enum FontUnderlineStyle
	{
		Default,
		None,
		Single,
		Double,
		SingleAccounting,
		DoubleAccounting,
	}

	/// <summary>The settings of a font as the workbook shares them.</summary>
	internal sealed class WorkbookFontData : GenericCacheElement, IWorkbookFont
	{
		private ExcelDefaultableBoolean _bold;
		private WorkbookColorInfo _colorInfo;
		private int _height = -1;
		private ExcelDefaultableBoolean _italic;
		private string _name;
		private ExcelDefaultableBoolean _strikeout;
		private FontUnderlineStyle _underlineStyle;
		private FontSuperscriptSubscriptStyle _superscriptSubscriptStyle;

		internal WorkbookFontData(Workbook workbook)
			: base(workbook)
		{
		}

		public ExcelDefaultableBoolean Bold { get { return _bold; } set { _bold = value; } }

		public WorkbookColorInfo ColorInfo { get { return _colorInfo; } set { _colorInfo = value; } }

		public int Height
		{
			get { return _height; }
			set
			{
				if (value != -1 && (value < 20 || value > 8180))
					throw new ArgumentOutOfRangeException("value", value, Utilities.GetString("LE_ArgumentOutOfRangeException_FontHeight"));
				_height = value;
			}
		}

		public ExcelDefaultableBoolean Italic { get { return _italic; } set { _italic = value; } }

		public string Name { get { return _name; } set { _name = value; } }

		public ExcelDefaultableBoolean Strikeout { get { return _strikeout; } set { _strikeout = value; } }

		public FontUnderlineStyle UnderlineStyle { get { return _underlineStyle; } set { _underlineStyle = value; } }

		public FontSuperscriptSubscriptStyle SuperscriptSubscriptStyle { get { return _superscriptSubscriptStyle; } set { _superscriptSubscriptStyle = value; } }

		/// <summary>True where a setting differs from its default.</summary>
		internal bool HasAnySetting
		{
			get
			{
				return _bold != ExcelDefaultableBoolean.Default || _colorInfo != null || _height != -1
					|| _italic != ExcelDefaultableBoolean.Default || _name != null
					|| _strikeout != ExcelDefaultableBoolean.Default || _underlineStyle != FontUnderlineStyle.Default
					|| _superscriptSubscriptStyle != FontSuperscriptSubscriptStyle.Default;
			}
		}

		internal WorkbookFontData Clone()
		{
			WorkbookFontData clone = new WorkbookFontData(this.Workbook);
			clone.SetFontFormatting(this);
			return clone;
		}

		/// <summary>Copies the settings of the font.</summary>
		internal void SetFontFormatting(IWorkbookFont font)
		{
			_bold = font.Bold;
			_colorInfo = font.ColorInfo;
			_height = font.Height;
			_italic = font.Italic;
			_name = font.Name;
			_strikeout = font.Strikeout;
			_underlineStyle = font.UnderlineStyle;
			_superscriptSubscriptStyle = font.SuperscriptSubscriptStyle;
		}

		/// <summary>
		/// A copy of the font whose settings left at their default are filled by the resolver (the
		/// font of the style the text takes its defaults from); the font itself where there is none.
		/// </summary>
		internal WorkbookFontData ResolvedFontData(IWorkbookFontDefaultsResolver resolver)
		{
			if (resolver == null)
				return this;

			WorkbookFontData resolved = this.Clone();
			resolver.ResolveDefaults(resolved);
			return resolved;
		}

		/// <summary>The index of the font in the styles part being written.</summary>
		internal uint SaveIndex { get; set; }

		internal override bool HasSameData(GenericCacheElement other)
		{
			WorkbookFontData font = other as WorkbookFontData;
			return font != null && _bold == font._bold && object.Equals(_colorInfo, font._colorInfo) && _height == font._height
				&& _italic == font._italic && _name == font._name && _strikeout == font._strikeout && _underlineStyle == font._underlineStyle
				&& _superscriptSubscriptStyle == font._superscriptSubscriptStyle;
		}

		internal override int GetDataHashCode()
		{
			return (_name ?? string.Empty).GetHashCode() ^ _height ^ ((int)_bold << 8) ^ ((int)_italic << 10) ^ ((int)_underlineStyle << 12);
		}
	}

	/// <summary>
	/// A font that an object owns: changes go to a font of its own, and the owner hears of them
	/// through the callback.
	/// </summary>
	internal sealed class WorkbookFontProxy : IWorkbookFont
	{
		internal enum PropertyIds
		{
			Bold,
			ColorInfo,
			Height,
			Italic,
			Name,
			Strikeout,
			UnderlineStyle,
			SuperscriptSubscriptStyle,
		}

		private readonly WorkbookFontData _element;
		private readonly GenericCachedCollection<WorkbookFontData> _collection;
		private Action<PropertyIds> _propertyChanged;

		internal WorkbookFontProxy(WorkbookFontData element, GenericCachedCollection<WorkbookFontData> collection)
		{
			_element = element;
			_collection = collection;
		}

		internal WorkbookFontData Element { get { return _element; } }

		/// <summary>The index of the font in the styles part being written.</summary>
		internal uint SaveIndex { get { return _element.SaveIndex; } }

		/// <summary>Copies the settings of the font into the proxied one.</summary>
		internal void SetFontFormatting(IWorkbookFont font)
		{
			_element.SetFontFormatting(font);
			this.OnChanged(PropertyIds.Name);
		}

		internal void InitPropChangeCallback(Action<PropertyIds> callback)
		{
			_propertyChanged = callback;
		}

		/// <summary>True where a setting of the font differs from its default, so the font is worth saving.</summary>
		internal bool ShouldSerialize()
		{
			return _element.HasAnySetting;
		}

		public ExcelDefaultableBoolean Bold
		{
			get { return _element.Bold; }
			set { if (_element.Bold != value) { _element.Bold = value; this.OnChanged(PropertyIds.Bold); } }
		}

		public WorkbookColorInfo ColorInfo
		{
			get { return _element.ColorInfo; }
			set { if (object.Equals(_element.ColorInfo, value) == false) { _element.ColorInfo = value; this.OnChanged(PropertyIds.ColorInfo); } }
		}

		public int Height
		{
			get { return _element.Height; }
			set { if (_element.Height != value) { _element.Height = value; this.OnChanged(PropertyIds.Height); } }
		}

		public ExcelDefaultableBoolean Italic
		{
			get { return _element.Italic; }
			set { if (_element.Italic != value) { _element.Italic = value; this.OnChanged(PropertyIds.Italic); } }
		}

		public string Name
		{
			get { return _element.Name; }
			set { if (_element.Name != value) { _element.Name = value; this.OnChanged(PropertyIds.Name); } }
		}

		public ExcelDefaultableBoolean Strikeout
		{
			get { return _element.Strikeout; }
			set { if (_element.Strikeout != value) { _element.Strikeout = value; this.OnChanged(PropertyIds.Strikeout); } }
		}

		public FontUnderlineStyle UnderlineStyle
		{
			get { return _element.UnderlineStyle; }
			set { if (_element.UnderlineStyle != value) { _element.UnderlineStyle = value; this.OnChanged(PropertyIds.UnderlineStyle); } }
		}

		public FontSuperscriptSubscriptStyle SuperscriptSubscriptStyle
		{
			get { return _element.SuperscriptSubscriptStyle; }
			set { if (_element.SuperscriptSubscriptStyle != value) { _element.SuperscriptSubscriptStyle = value; this.OnChanged(PropertyIds.SuperscriptSubscriptStyle); } }
		}

		private void OnChanged(PropertyIds propertyId)
		{
			if (_propertyChanged != null)
				_propertyChanged(propertyId);
		}
	}

	/// <summary>The font of one run of a <see cref="FormattedString"/>: the characters from its start on.</summary>
	public sealed class FormattedStringFont : IWorkbookFont
	{
		private readonly FormattedString _owner;
		private readonly int _startIndex;
		private readonly WorkbookFontData _font;

		internal FormattedStringFont(FormattedString owner, int startIndex, WorkbookFontData font)
		{
			_owner = owner;
			_startIndex = startIndex;
			_font = font;
		}

		/// <summary>The index of the first character the font applies to.</summary>
		public int StartIndex { get { return _startIndex; } }

		/// <summary>The font's settings.</summary>
		internal WorkbookFontData Element { get { return _font; } }

		public ExcelDefaultableBoolean Bold { get { return _font.Bold; } set { _font.Bold = value; _owner.OnFormattingChanged(); } }

		public WorkbookColorInfo ColorInfo { get { return _font.ColorInfo; } set { _font.ColorInfo = value; _owner.OnFormattingChanged(); } }

		public int Height { get { return _font.Height; } set { _font.Height = value; _owner.OnFormattingChanged(); } }

		public ExcelDefaultableBoolean Italic { get { return _font.Italic; } set { _font.Italic = value; _owner.OnFormattingChanged(); } }

		public string Name { get { return _font.Name; } set { _font.Name = value; _owner.OnFormattingChanged(); } }

		public ExcelDefaultableBoolean Strikeout { get { return _font.Strikeout; } set { _font.Strikeout = value; _owner.OnFormattingChanged(); } }

		public FontUnderlineStyle UnderlineStyle { get { return _font.UnderlineStyle; } set { _font.UnderlineStyle = value; _owner.OnFormattingChanged(); } }

		public FontSuperscriptSubscriptStyle SuperscriptSubscriptStyle { get { return _font.SuperscriptSubscriptStyle; } set { _font.SuperscriptSubscriptStyle = value; _owner.OnFormattingChanged(); } }
	}

	/// <summary>
	/// Text with runs of fonts, as a cell, a comment or a chart title shows it. The owner
	/// (such as a chart title) gives the font of the text without a run and hears of changes.
	/// </summary>
	public class FormattedString
	{
		private string _unformattedString;
		private readonly List<FormattedStringFont> _formattingRuns = new List<FormattedStringFont>();
		private IFormattedStringOwner _owner;
		private Sheet _sheet;

		public FormattedString(string unformattedString)
		{
			if (unformattedString == null)
				throw new ArgumentNullException("unformattedString");

			_unformattedString = unformattedString;
		}

		/// <summary>The text of a string element read from a package, with a font for each of its runs.</summary>
		internal FormattedString(Workbook workbook, StringElement element)
			: this(element.UnformattedString ?? string.Empty)
		{
			FormattedStringElement formattedElement = element as FormattedStringElement;
			if (formattedElement == null)
				return;

			foreach (FormattingRunBase run in formattedElement.FormattingRuns)
			{
				FormattedStringRun stringRun = run as FormattedStringRun;
				WorkbookFontData font = stringRun != null && stringRun.Font != null ? stringRun.Font.Clone() : new WorkbookFontData(workbook);
				_formattingRuns.Add(new FormattedStringFont(this, run.FirstFormattedCharAbsolute, font));
			}
		}

		/// <summary>The text without its formatting.</summary>
		public string UnformattedString
		{
			get { return _unformattedString; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				if (_unformattedString == value)
					return;

				_unformattedString = value;
				if (_owner != null)
					_owner.OnUnformattedStringChanged(this);
			}
		}

		internal IFormattedStringOwner Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		/// <summary>The sheet whose object shows the text; null when the text is on no sheet.</summary>
		internal Sheet Sheet { get { return _sheet; } }

		internal void SetSheet(Sheet sheet)
		{
			_sheet = sheet;
		}

		/// <summary>The runs of fonts in the order of their start.</summary>
		internal IEnumerable<FormattedStringFont> GetFormattingRuns()
		{
			return _formattingRuns;
		}

		internal void OnFormattingChanged()
		{
			if (_owner != null)
				_owner.OnFormattingChanged();
		}

		public override string ToString()
		{
			return _unformattedString;
		}
	}
}
