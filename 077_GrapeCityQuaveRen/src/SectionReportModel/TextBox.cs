/*
 * Implements a report text box control that keeps a raw Value and a displayed Text, and turns one
 * into the other with OutputFormat and a resolved culture. It draws that text on a design surface
 * (Draw) or into a page (Render). FlexSize measures the text to grow or shrink the height and
 * caches a horizontal condense ratio in _scaleX, which Render then reuses; setters that change
 * text layout reset that cache to zero. CalcCut and CanCut snap page breaks to whole text lines.
 * State is saved two ways: a flag-prefixed binary stream, where QuickSave and QuickLoad must
 * handle the values in the same order, and XML attributes that are written only when they differ
 * from their defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Xml;

using MivoVia;

using GrapeCity.QuaveRen.Card;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors;
using GrapeCity.QuaveRen.General;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;

using SizeF = System.Drawing.SizeF;

using GrapeCity.QuaveRen.Drawing.Gdi;

using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// ARTextBox control.
	/// </summary>
	[ToolboxItem(false)]
	[DefaultProperty("Text")]
	[ToolboxBitmap(typeof(Resources), "Resources.TextBox.bmp")]
	[DescriptionRes("Desc_TextBox")]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.TextEditDesigner, " + AssemblyRef.Design, typeof(IDesigner))]
	[DisplayNameFromResource("TextBoxDisplayName")]
	[DefaultSize(1f, 0.2f)]
	public sealed class TextBox : ARControl, IControlInternal, ISupportInitialize
	{
		#region Flags
		/// <summary>
		/// Each member is a distinct bit. QuickSave sets a bit for every optional value it writes,
		/// and QuickLoad tests the same bit to learn whether that value follows in the stream. A
		/// new member needs matching write and read steps at the same position in both methods.
		/// </summary>
		[Flags]
		private enum QuickSaveFlags : uint
		{
			TEXT = 0x00000001,
			STYLE = 0x00000002,
			COUNTNULLVALS = 0x00000004,
			CLASSNAME = 0x00000010,
			DISTINCTFIELD = 0x00000020,
			HYPERLINK = 0x00000040,
			MULTILINE = 0x00000080,
			OUTPUTFORMAT = 0x00000100,
			SUMMARYFUNC = 0x00000200,
			SUMMARYGROUP = 0x00000400,
			SUMMARYRUNNING = 0x00000800,
			SUMMARYTYPE = 0x00001000,
			VALUE = 0x00002000,
			CHARACTERSPACING = 0x00004000,
			LINESPACING = 0x00008000,
			PADDING = 0x00010000,
			CURRENCYCULTURE = 0x00020000,
			MINCONDENSERATE = 0x00040000,
			SCALEX = 0x00080000,
			RTL = 0x00100000
		}
		#endregion

		#region Fields

		/// <summary>
		/// Defaults shared by the property attributes and by both saved forms; a value equal to its
		/// default is not written to either the binary stream or the XML.
		/// </summary>
		const bool MultiLineDefault = true;
		const bool RightToLeftDefault = false;
		const bool CanGrowDefault = true;
		const bool CanShrinkDefault = false;
		const bool ShrinkToFitDefault = false;
		const string DefaultClassName = "Normal";
		/// <summary>
		/// Also the upper bound accepted by MinCondenseRate. Shrink-to-fit and vertical text apply
		/// only when the rate equals this value.
		/// </summary>
		const int MinCondenseRateDefault = 100;

		/// <summary>
		/// Flag that CanShrink has been applied.
		/// </summary>
		bool _canShrinkApplied;

		/// <summary>
		/// True between BeginInit and EndInit. While it is set, CharacterSpacing stores its value
		/// in _initCharacterSpacing instead of checking it against the control width.
		/// </summary>
		bool _initializing;
		/// <summary>
		/// Style proxy behind Style, the colors, font, alignment, wrapping, vertical text and
		/// shrink-to-fit. The constructor binds it to the global style sheet and SetStyleSheet can
		/// rebind it.
		/// </summary>
		readonly StyleSheetRuleProxy _style;//慣習により Style と名付けられているが文字通り CSS なので注意。スタイル文は完全な形で保持する。
		/// <summary>
		/// Kept apart from the proxy so the name survives a style-sheet change. ClassName returns
		/// it while the proxy's parent is the global sheet, and SetStyleSheet and EndInit push it
		/// back into the proxy.
		/// </summary>
		string _className = DefaultClassName; //CSS ClassName for the field.

		float _characterSpacing;
		int _minCondenseRate = MinCondenseRateDefault;
		/// <summary>
		/// -1 marks that no value arrived during initialization. EndInit still passes it to the
		/// CharacterSpacing setter, whose range check rejects a negative value, so
		/// _characterSpacing keeps its current value.
		/// </summary>
		float _initCharacterSpacing = -1f;
		float _lineSpacing;
		PaddingEx _padding = PaddingEx.Empty;

		string _outputFormat;	//書式

		bool _isMultiLine = MultiLineDefault;

		bool _isRightToLeft;
		bool _canGrow = CanGrowDefault;
		bool _canShrink;

		bool _doCountNullValues;	// サマリ計算時に NULL 値もカウントすべきかどうか

		SummaryType _summaryType;
		SummaryFunc _summaryFunc;
		SummaryRunning _summaryRunning;

		string _summaryGroupName;
		string _distinctFieldName;

		/// <summary>
		/// Captured once when the type is initialized, so a later change of the thread culture does
		/// not alter it. It seeds both culture fields and is the currency culture QuickLoad
		/// restores when none was saved.
		/// </summary>
		static readonly System.Globalization.CultureInfo DEFAULT_CULTURE = System.Globalization.CultureInfo.CurrentCulture;
		string _hyperLink = "";
		/// <summary>
		/// Starts as the captured default but can become null after loading or assignment; null
		/// makes GetCurrentCulture fall back to the report or thread culture.
		/// </summary>
		System.Globalization.CultureInfo _cultureInfo = DEFAULT_CULTURE;
		System.Globalization.CultureInfo _currencyCulture = DEFAULT_CULTURE;

		/// <summary>
		/// Calendar name that GetCurrentCulture applies through SetCalendar.
		/// </summary>
		string _calendar;

		string _text; //テキスト文字列
		/// <summary>
		/// Reused by FlexSize across calls. Each call clears its formatted flag and reassigns every
		/// layout input before measuring.
		/// </summary>
		GrapeCity.QuaveRen.Drawing.Gdi.RText _rText;	//描画用サロゲート
		/// <summary>
		/// Setting Value rewrites Text, so Text can differ from the value's ToString() once
		/// OutputFormat applies.
		/// </summary>
		object _value;	//書式変換前の Value。


		/// <summary>
		/// Cached horizontal condense ratio; zero means not yet computed. FlexSize stores the ratio
		/// it measured with, and Render computes one only while it is still zero. The shown setters
		/// for text, font, wrapping, spacing and multiline reset it so the next layout recomputes
		/// it.
		/// </summary>
		float _scaleX;
		#endregion

		#region Constructors

		/// <summary>
		/// Creates new instance of ARTextBox control.
		/// </summary>
		public TextBox()
		{
			// The proxy starts on the global style sheet; the ClassName getter relies on that
			// comparison to decide whether to return the local _className.
			_style = new StyleSheetRuleProxy();
			_style.SetStyleSheet(SectionReport.GlobalStyleSheet);
			// Matches the DefaultSize attribute of 1 by 0.2.
			m_size = new SizeF(1f, 0.2f);
		}
		#endregion

		#region Properties

		#region Layout

		/// <summary>
		/// Gets or sets character spacing between each character in Points.
		/// </summary>
		[DescriptionRes("Desc_TextBox_CharacterSpacing")]
		[Category("Appearance")]
		[DefaultValue(0.0f)]
		public float CharacterSpacing
		{
			get
			{
				return _characterSpacing;
			}
			set
			{
				// During initialization the value is only stored. EndInit replays it through this
				// setter after _initializing is cleared, so the width check below runs then.
				if (_initializing)
				{
					_initCharacterSpacing = value;
				}
				else
				{
					// Accepts 0 up to the control width expressed in points; a value outside that
					// range is ignored and the old spacing stays. Example: a width of 1.5 gives a
					// limit of 108, so 120 is rejected.
					var width = this.Bounds.Width;
					float propertyWidth = width * 72;
					if (value >= 0 && value <= propertyWidth)
					{
						_characterSpacing = value;
					}
				}
				// Runs even when the value was rejected or deferred, so the next layout recomputes
				// the condense ratio.
				_scaleX = 0;
			}
		}

		[Category("Behavior")]
		[DefaultValue(MinCondenseRateDefault)]
		[DescriptionRes("Desc_MinCondenseRate")]
		public int MinCondenseRate
		{
			get { return _minCondenseRate; }
			set
			{
				// Accepts 10 through 100 inclusive; 9 or 101 throws.
				if (value < 10 || value > MinCondenseRateDefault)
				{
					throw new Exception(Resources.MinCondenseRate_ValidationError);
				}
				_minCondenseRate = value;
			}
		}

		/// <summary>
		/// Gets or sets line spacing between each line in Points. If LineSpacing is 0, the line spacing is the default value of the Font.
		/// </summary>
		[DescriptionRes("Desc_Label_LineSpacing")]
		[Category("Appearance")]
		[DefaultValue(0.0f)]
		public float LineSpacing
		{
			get
			{
				return _lineSpacing;
			}
			set
			{
				// Same rule as CharacterSpacing, but checked against the control height in points:
				// a height of 0.25 allows 0 to 18, and other values are ignored. This setter has
				// no deferral during initialization.
				var grapelineSpacin = this.Bounds.Height * 72;
				float propertyLinespacing = grapelineSpacin;
				if (value >= 0 && value <= propertyLinespacing)
				{
					_lineSpacing = value;
				}
				_scaleX = 0;
			}
		}

		/// <summary>
		/// Gets or sets padding within control.
		/// </summary>
		[DescriptionRes("Desc_TextBox_Padding")]
		[Category("Layout")]
		[DefaultValue(typeof(PaddingEx), "0, 0, 0, 0")]
		[TypeConverter(typeof(PaddingEx.PaddingExConverter))]
		public PaddingEx Padding
		{
			get { return _padding; }
			set
			{
				if (_padding != value)
				{
					_padding = DataDynamics.Utility.LayoutUtils.ClampNegativePaddingToZero(value);
				}
			}
		}
		#endregion

		#region Data

		/// <summary>
		/// Gets or sets the text associated with the control.
		/// </summary>
		[DescriptionRes("Desc_TextBox_Text")]
		[DefaultValue("")]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[Localizable(true)]
		[Category("Data")]
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				// Only an actual change invalidates the cached condense ratio; assigning the same
				// string again keeps it.
				if (_text != value)
					_scaleX = 0;

				_text = value;
			}
		}

		/// <summary>
		/// Gets or sets the hyperlink associated with the control.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		[DescriptionRes("Desc_TextBox_HyperLink")]
		[Category("Data")]
		public string HyperLink
		{
			get
			{
				return _hyperLink;
			}
			set
			{
				_hyperLink = value;
			}
		}

		/// <summary>
		/// Gets or sets whether null values are counted in summaries.
		/// </summary>
		/// <remarks>
		/// This property is valid only if <see cref="SummaryType"/> is specified to other than SummaryType.None.
		/// </remarks>
		[Category("Data")]
		[DefaultValue(false)]
		[DescriptionRes("Desc_TextBox_CountNullValues")]
		public bool CountNullValues
		{
			get
			{
				return _doCountNullValues;
			}
			set
			{
				_doCountNullValues = value;
			}
		}
		#endregion

		#region Appearance

		/// <summary>
		/// Gets or sets a format string used to format <see cref="Value"/> explicitly set to the <see cref="Text"/> property.
		/// </summary>
		[Category("Appearance")]
		[Localizable(true)]
		[Editor("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.OutputFormatTypeEditor, " + AssemblyRef.Design, typeof(UITypeEditor))]
		[DefaultValue(null)]
		[DescriptionRes("Desc_TextBox_OutputFormat")]
		public string OutputFormat
		{
			get
			{
				return _outputFormat;
			}
			set
			{
				_outputFormat = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the <see cref="Text"/> should be treated as single line text or multi-line.
		/// </summary>
		[DescriptionRes("Desc_TextBox_MultiLine")]
		[Category("Behavior")]
		[DefaultValue(MultiLineDefault)]
		public bool MultiLine
		{
			get
			{
				return _isMultiLine;
			}
			set
			{
				_isMultiLine = value;
				_scaleX = 0;
			}
		}

		/// <summary>
		/// Determines whether to display the text as languages that read from right to left.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(RightToLeftDefault)]
		[DescriptionRes("Desc_Label_RightToLeft")]
		public bool RightToLeft
		{
			get { return _isRightToLeft; }
			set
			{
				_isRightToLeft = value;
			}
		}

		/// <summary>
		/// Specifies whether the height of the control should be increased to accommodate the data in the text box.
		/// </summary>
		[DescriptionRes("Desc_TextBox_CanGrow")]
		[Category("Behavior")]
		[DefaultValue(CanGrowDefault)]
		public bool CanGrow
		{
			get { return _canGrow; }
			set
			{
				_canGrow = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the control may be reduced in height to accommodate its contents.
		/// </summary>
		[Category("Behavior")]
		[DescriptionRes("Desc_TextBox_CanShrink")]
		[DefaultValue(CanShrinkDefault)]
		public bool CanShrink
		{
			get
			{
				return _canShrink;
			}
			set
			{
				_canShrink = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the text string will shirink to fit to the size of the control.
		/// </summary>
		[DescriptionRes("Desc_TextBox_ShrinkToFit")]
		[Category("Behavior")]
		[DefaultValue(ShrinkToFitDefault)]
		public bool ShrinkToFit
		{
			get
			{
				// Backed by the proxy rather than a field; any proxy value other than True reads
				// as false.
				return _style.ShrinkToFit == ddShrinkToFitTypes.True;
			}
			set
			{
				_style.ShrinkToFit = value ? ddShrinkToFitTypes.True : ddShrinkToFitTypes.False;
			}
		}
		#endregion

		#region Summary

		/// <summary>
		/// Gets or sets the mode of running data summarization.
		/// </summary>
		[DescriptionRes("Desc_TextBox_SummaryType")]
		[DefaultValue(SummaryType.None)]
		[LocalizedCategory("Category_Summary")]
		public SummaryType SummaryType
		{
			get
			{
				return _summaryType;
			}
			set
			{
				_summaryType = value;
			}
		}

		/// <summary>
		/// Gets or sets which functions will be executed to <see cref="Value"/> of control.
		/// </summary>
		/// <remarks>
		/// The default setting is <see cref="SummaryFunc.Sum"/>
		/// </remarks>
		[DescriptionRes("Desc_TextBox_SummaryFunc")]
		[LocalizedCategory("Category_Summary")]
		[DefaultValue(SummaryFunc.Sum)]
		public SummaryFunc SummaryFunc
		{
			get
			{
				return _summaryFunc;
			}
			set
			{
				_summaryFunc = value;
			}
		}

		/// <summary>
		/// Gets or sets summaries over entire report or per section.
		/// </summary>
		/// <remarks>
		/// The default setting is None.
		/// </remarks>
		[DescriptionRes("Desc_TextBox_SummaryRunning")]
		[DefaultValue(SummaryRunning.None)]
		[LocalizedCategory("Category_Summary")]
		public SummaryRunning SummaryRunning
		{
			get
			{
				return _summaryRunning;
			}
			set
			{
				_summaryRunning = value;
			}
		}


		#endregion

		/// <summary>
		/// Gets or sets summary group name to compute produce summary value.
		/// </summary>
		/// <remarks>
		/// You should specify group name here.
		/// </remarks>
		[Localizable(true)]
		[LocalizedCategory("Category_Summary")]
		[DescriptionRes("Desc_TextBox_SummaryGroup")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.SummaryGroupConverter, " + AssemblyRef.Design + "")]
		[DefaultValue(null)]
		public string SummaryGroup
		{
			get
			{
				return _summaryGroupName;
			}
			set
			{
				_summaryGroupName = value;
			}
		}

		/// <summary>
		/// Gets or sets field name to distinct summary rows.
		/// </summary>
		[Localizable(true)]
		[LocalizedCategory("Category_Summary")]
		[DescriptionRes("Desc_TextBox_DistinctField")]
		[DefaultValue(null)]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFieldNameConverter, " + AssemblyRef.Design + "")]
		public string DistinctField
		{
			get
			{
				return _distinctFieldName;
			}
			set
			{
				_distinctFieldName = value;
			}
		}

		#region Style

		/// <summary>
		/// Specifies the CSS style attributes of the ARTextBox control.
		/// </summary>
		[DescriptionRes("Desc_TextBox_Style")]
		[Category("Appearance")]
		[DefaultValue("")]
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string Style
		{
			get
			{
				// Full CSS text of the proxy. ForeColor, BackColor, Font, alignment and wrapping
				// read and write the same proxy and are hidden from designer serialization, so
				// this string is what QuickSave and WriteXml persist for them.
				return this._style.CSSText;
			}
			set
			{
				if (this._style.CSSText != value)
				{
					this._style.CSSText = value;
				}
			}
		}

		/// <summary>
		/// Specifies the foreground color of the control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter," + AssemblyRef.Design)]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, " + AssemblyRef.Design, typeof(UITypeEditor))]
		[DefaultValue(typeof(Color), "Black")]
		[Category("Appearance")]
		[DescriptionRes("Desc_TextBox_ForeColor")]
		public Color ForeColor
		{
			get { return _style.ForeColor; }
			set { _style.ForeColor = value; }
		}

		/// <summary>
		/// Specifies the background color of the control.
		/// </summary>
		[DescriptionRes("Desc_TextBox_BackColor")]
		[DefaultValue(typeof(Color), "Transparent")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, " + AssemblyRef.Design, typeof(UITypeEditor))]
		[Category("Appearance")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter," + AssemblyRef.Design)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color BackColor
		{
			get { return _style.BackColor; }
			set { _style.BackColor = value; }
		}

		/// <summary>
		/// Specifies the font used to display text in the control.
		/// </summary>
		[DescriptionRes("Desc_TextBox_Font")]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Font Font
		{
			get { return _style.Font; }
			// A new font changes measured widths, so the cached condense ratio is cleared.
			set { _style.Font = value; _scaleX = 0; }
		}

		/// <summary>
		/// Determines whether to display the text as vertical string.
		/// </summary>
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionRes("Desc_TextBox_VerticalText")]
		[Category("Appearance")]
		public bool VerticalText
		{
			get { return _style.DdVerticalFont == ddVerticalFontStyles.True; }
			set { _style.DdVerticalFont = value ? ddVerticalFontStyles.True : ddVerticalFontStyles.False; }
		}

		/// <summary>
		/// Determines whether text is wrapped.
		/// </summary>
		[DefaultValue(true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Do not use this property, use WrapMode instead")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool WordWrap
		{
			get
			{
				// Bridge onto WrapMode: true maps to WordWrap and false to NoWrap, and CharWrap
				// reads back as false.
				return (this.WrapMode == GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap);
			}
			set
			{
				this.WrapMode = value ? GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap : GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap;
			}
		}

		/// <summary>
		/// Determines whether text is wrapped.
		/// </summary>
		[DefaultValue(GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("Appearance")]
		[DescriptionRes("Desc_TextBox_WrapMode")]
		public GrapeCity.QuaveRen.Drawing.WrapMode WrapMode
		{
			get
			{
				// Reads the proxy's wrap mode first. Inherit falls back to the white-space
				// setting, giving NoWrap only when white-space is NoWrap and WordWrap otherwise.
				// Any unlisted proxy value also reads as WordWrap.
				if (_style != null)
				{
					switch (this._style.WrapMode)
					{
						case ddWrapModeTypes.NoWrap:
							return GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap;
						case ddWrapModeTypes.CharWrap:
							return GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap;
						case ddWrapModeTypes.Inherit:
							return this._style.WhiteSpace != ddWhiteSpaceTypes.NoWrap ? GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap : GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap;
						default:
							return GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap;
					}
				}
				return GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap;
			}
			set
			{
				if (_style != null)
				{
					// Writes both proxy settings so the getter's Inherit fallback cannot
					// contradict the chosen mode. NoWrap sets both to NoWrap; CharWrap and
					// WordWrap reset white-space to Inherit so an earlier NoWrap there does not
					// win.
					switch (value)
					{
						case GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap:
							this._style.WhiteSpace = ddWhiteSpaceTypes.NoWrap;
							this._style.WrapMode = ddWrapModeTypes.NoWrap;
							break;
						case GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap:
							this._style.WhiteSpace = ddWhiteSpaceTypes.Inherit;
							this._style.WrapMode = ddWrapModeTypes.CharWrap;
							break;
						case GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap:
							this._style.WhiteSpace = ddWhiteSpaceTypes.Inherit;
							this._style.WrapMode = ddWrapModeTypes.Inherit;
							break;
						default:
							this._style.WhiteSpace = ddWhiteSpaceTypes.Inherit;
							this._style.WrapMode = ddWrapModeTypes.Inherit;
							break;
					}
				}
				_scaleX = 0;
			}
		}

		/// <summary>
		/// Gets or sets vertical alignment for text.
		/// </summary>
		[Category("Appearance")]
		[DescriptionRes("Desc_TextBox_VerticalAlignment")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Top)]
		public GrapeCity.QuaveRen.Drawing.VerticalTextAlignment VerticalAlignment
		{
			get
			{
				return ARControl.VAlignCSSToCanvas(_style.VerticalAlign);
			}
			set
			{
				_style.VerticalAlign = ARControl.VAlignCanvasToCSS(value);
			}
		}

		/// <summary>
		/// Gets or sets TextAlignment style parameter.
		/// This point determines text alignment inside TextBox control.
		/// </summary>
		[Category("Appearance")]
		[DescriptionRes("Desc_TextBox_Alignment")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(GrapeCity.QuaveRen.Drawing.TextAlignment.Left)]
		public GrapeCity.QuaveRen.Drawing.TextAlignment Alignment
		{
			get
			{
				return ARControl.AlignCSSToCanvas(_style.TextAlign);
			}
			set
			{
				this._style.TextAlign = ARControl.AlignCanvasToCSS(value);
			}
		}

		/// <summary>
		/// Gets or sets justification setting of text block.
		/// </summary>
		[DefaultValue(GrapeCity.QuaveRen.Drawing.TextJustify.Auto)]
		[DescriptionRes("Desc_TextBox_Justify")]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GrapeCity.QuaveRen.Drawing.TextJustify TextJustify
		{
			get
			{
				return ARControl.JustifyCSSToCanvas(_style.TextJustify);
			}
			set
			{
				this._style.TextJustify = ARControl.JustifyCanvasToCSS(value);
			}
		}

		#endregion
		#endregion

		#region IControlInternal Members

		bool IControlInternal.SupportsFlexSize()
		{
			return true;
		}

		/// <summary>
		/// Set by FlexSize when the last measurement kept or reduced the height with CanShrink on;
		/// Render reads it to skip shrink-to-fit scaling for that box.
		/// </summary>
		internal bool CanShrinkApplied
		{
			get { return _canShrinkApplied; }
		}

		bool IControlInternal.FlexSize(GraphicsCache cache, ref SizeF size)
		{
			// Shrink-to-fit at the default condense rate keeps the design height, so no flexible
			// sizing is reported and size is left untouched.
			if (ShrinkToFit && MinCondenseRate == MinCondenseRateDefault)
			{
				//ShrinkToFit シュリンクはコンテンツを切らないが、見栄えが悪いので、自動拡張・自動縮小しない。
				return false;
			}
			// With neither growing nor shrinking allowed, size is left untouched and false tells
			// the caller nothing changed.
			if (!_canGrow && !_canShrink)
			{
				return false;
			}

			SizeF largest = SizeF.Empty;
			// Empty or null text measures as zero. With CanShrink on, the height collapses to 0,
			// because insets and padding are only added in the other branch; with CanGrow alone
			// the height is unchanged.
			if (string.IsNullOrEmpty(Text))
			{
				largest = new SizeF(0, 0);
			}
			else
			{
				if (_rText == null)
				{
					_rText = new GrapeCity.QuaveRen.Drawing.Gdi.RText(RText.NormalizeLineFeeds(Text), Font, ForeColor);
				}
				// The reused RText has its formatted flag cleared and every input reassigned, so
				// nothing from an earlier call carries into this measurement.
				_rText.m_bFormatted = false;
				_rText.Text = RText.NormalizeLineFeeds(Text);
				_rText.Font = Font;
				_rText.TextColor = ForeColor;
				_rText.MultiLine = MultiLine;
				_rText.WrapMode = WrapMode;
				_rText.Kinsoku = Kinsoku;
				// Spacing is held in points and divided by 72, the same conversion applied to the
				// insets and padding below.
				_rText.CharacterSpacing = CharacterSpacing / 72f;
				_rText.LineSpacing = LineSpacing / 72f;
				// The available width is the given width less twice xMultiplier and the horizontal
				// padding, all in points. The paragraph is then measured at that width divided by
				// the ratio. Example: width 2, xMultiplier 0 and padding 36 give 1.5; a ratio of
				// 0.75 measures at 2.
				var scaleX = Controls.TextControlHelper.CalcScaleX(cache, _rText, size.Width - ((2f * xMultiplier + Padding.Horizontal) / 72.0f), MinCondenseRate);
				largest = _rText.GetParagraphSize(cache, (size.Width - ((2f * xMultiplier + Padding.Horizontal) / 72.0f)) / scaleX);
				// Insets and padding are added back, so the result is an outer size comparable
				// with m_size.
				largest.Width = largest.Width + (2f * xMultiplier + Padding.Horizontal) / 72.0f;
				largest.Height = largest.Height + (2f * yMultiplier + Padding.Vertical) / 72.0f;
				//推定される縮小率を保存しておく。描画時には、推定した文字列はの置き場は決まっているので、 dsiplay table 構築時の計算手順が再度、描画時の形式で form する保証はない。
				//つまり描画が行われる時に、文字列が含める領域に収まるように、縮小率を決定する必要がある。
				if (!string.IsNullOrEmpty(Text))
				{
					_scaleX = scaleX;
				}
			}

			// Shrinking counts when the measured height does not exceed the current height;
			// growing counts only when it is larger. Example: with a current height of 0.2 and
			// CanGrow, a measured 0.5 sets size.Height to 0.5 and returns true. With CanShrink,
			// 0.15 sets 0.15, and an equal height also returns true.
			_canShrinkApplied = largest.Height <= this.m_size.Height && _canShrink;
			bool feasible = (largest.Height > this.m_size.Height && _canGrow) || _canShrinkApplied;
			if (feasible)
			{
				size.Height = largest.Height;
			}
			return feasible;
		}
		#endregion

		#region ClassName
		/// <summary>
		/// Gets or sets a ClassName. The ClassName has a priority over inline styles.
		/// </summary>
		[Localizable(true)]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportClassNameConverter," + AssemblyRef.Design + "")]
		[DescriptionRes("Desc_TextBox_ClassName")]
		[Category("Appearance")]
		[DefaultValue(DefaultClassName)]
		public string ClassName
		{
			get
			{
				// While the proxy is on the global style sheet the locally kept name is returned.
				// After SetStyleSheet binds another sheet, the proxy's own name is reported.
				return (this._style.ParentStyleSheet == SectionReport.GlobalStyleSheet) ? this._className : this._style.ClassName;
			}
			set
			{
				// Compares against the getter, so whether this returns early depends on which
				// sheet is active.
				if (this.ClassName == value)
				{
					return;
				}
				// Assigning null stores Normal locally but passes null to the proxy, so the two
				// differ until SetStyleSheet or EndInit copies the local name back.
				this._className = value ?? DefaultClassName;
				this._style.ClassName = value;
			}
		}

		/// <summary>
		/// Reapplies the class name styles to the control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void RefreshStyles()
		{
			// Setting an empty name first gets past the setter's equality check, so assigning the
			// original name again pushes it to the proxy even though it did not change.
			string localName = ClassName;
			ClassName = string.Empty;
			ClassName = localName;
		}
		#endregion

		#region Methods
		#region Property Value

		/// <summary>
		/// Gets or sets the value associated with the control. This value determines the text displayed in the control.
		/// </summary>
		/// <value>A <see cref="System.Object"/> that represents the value associated with the control.</value>
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionRes("Desc_TextBox_Value")]
		[Browsable(false)]
		public object Value
		{
			get
			{
				return _value;
			}
			set
			{
				// The raw value is kept and Text is rebuilt from it. Without OutputFormat the
				// value's ToString() is used, and null gives null Text. With a format, the value
				// is passed to DDFormat.Format together with GetCurrentCulture().
				_value = value;
				if (_value == null)
				{
					if (string.IsNullOrEmpty(_outputFormat))
					{
						this.Text = null;
					}
					else
					{
						// Null with a format is still formatted: the cast leaves _value null and
						// the formatter receives null.
						_value = value as DBNull;
						this.Text = DataDynamics.JaldaFen.DDFormat.Format(_value, _outputFormat, GetCurrentCulture());
					}
					return;
				}
				if (string.IsNullOrEmpty(_outputFormat))
				{
					this.Text = value.ToString();
					return;
				}

				// A string that parses as a double in the current culture is formatted as a
				// number; any other string is shown as it is. Example: with format "#,##0",
				// "1234.5" goes through the formatter while "abc" stays "abc". Value keeps the
				// original string either way.
				if (_value is string)
				{
					string sVal = _value as string;
					try
					{
						double nVal = 0f;
						if (double.TryParse(sVal, System.Globalization.NumberStyles.Float, GetCurrentCulture(), out nVal))
						{
							this.Text = DataDynamics.JaldaFen.DDFormat.Format(nVal, _outputFormat, GetCurrentCulture());
						}
						else
						{
							this.Text = sVal;
						}
					}
					catch (System.Exception)
					{
						this.Text = sVal;
					}
				}
				else if (_value is DateTime)
				{
					this.Text = DataDynamics.JaldaFen.DDFormat.Format(_value, _outputFormat, GetCurrentCulture());
				}
				else if (value is DBNull)
				{
					if (string.IsNullOrEmpty(_outputFormat))
					{
						this.Text = null;
					}
					else
					{
						_value = value;
						this.Text = DataDynamics.JaldaFen.DDFormat.Format(_value, _outputFormat, GetCurrentCulture());
					}
				}
				else
				{
					this.Text = DataDynamics.JaldaFen.DDFormat.Format(_value, _outputFormat, GetCurrentCulture());
				}
			}
		}

		/// <summary>
		/// The bound default goes through the Value setter, so Text is reformatted as well.
		/// </summary>
		void IControlInternal.SetDefaultBoundValue(object val)
		{
			this.Value = val;
		}

		/// <summary>
		/// Tests whether the provided value can be saved using binary serialization.
		/// </summary>
		private static bool IsTypeCodeSupported(object Value, out TypeCode typeCode)
		{
			// Null returns false with TypeCode.Empty. Otherwise only the listed codes pass: the
			// numeric primitives, Boolean, Char, DateTime, DBNull, Decimal and String. A type
			// whose code is Object, such as TimeSpan or a byte array, is rejected, and QuickSave
			// then leaves Value out.
			typeCode = TypeCode.Empty;

			if (Value == null)
				return false;

			typeCode = Type.GetTypeCode(Value.GetType());

			switch (typeCode)
			{
				case TypeCode.Boolean:
				case TypeCode.Byte:
				case TypeCode.Char:
				case TypeCode.DateTime:
				case TypeCode.DBNull:
				case TypeCode.Decimal:
				case TypeCode.Double:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.SByte:
				case TypeCode.Single:
				case TypeCode.String:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64:
					return true;
			}

			return false;
		}

		private static void WriteVariantValue(BinaryWriter writer, object val, TypeCode typeCode)
		{
			// Each value is prefixed by its TypeCode as an Int16 so ReadVariantValue knows which
			// payload follows; DBNull writes the code alone.
			writer.Write((System.Int16)typeCode);

			switch (typeCode)
			{
				case TypeCode.Boolean:
					writer.Write((bool)val);
					break;
				case TypeCode.Byte:
					writer.Write((byte)val);
					break;
				case TypeCode.Char:
					writer.Write((char)val);
					break;
				case TypeCode.DateTime:
					// DateTime is stored as seven Int32 parts from year to millisecond, so Kind
					// and ticks finer than a millisecond are not kept.
					DateTime dateTime = (DateTime)val;
					writer.Write(dateTime.Year);
					writer.Write(dateTime.Month);
					writer.Write(dateTime.Day);
					writer.Write(dateTime.Hour);
					writer.Write(dateTime.Minute);
					writer.Write(dateTime.Second);
					writer.Write(dateTime.Millisecond);
					break;
				case TypeCode.Decimal:
					writer.Write((decimal)val);
					break;
				case TypeCode.Double:
					writer.Write((double)val);
					break;
				case TypeCode.Int16:
					writer.Write((Int16)val);
					break;
				case TypeCode.Int32:
					writer.Write((Int32)val);
					break;
				case TypeCode.Int64:
					writer.Write((Int64)val);
					break;
				case TypeCode.SByte:
					writer.Write((sbyte)val);
					break;
				case TypeCode.Single:
					writer.Write((float)val);
					break;
				case TypeCode.String:
					writer.Write((string)val);
					break;
				case TypeCode.UInt16:
					writer.Write((System.UInt16)val);
					break;
				case TypeCode.UInt32:
					writer.Write((System.UInt32)val);
					break;
				case TypeCode.UInt64:
					writer.Write((System.UInt64)val);
					break;
			}
		}

		private static object ReadVariantValue(BinaryReader reader)
		{
			// Mirrors WriteVariantValue; an unknown code returns null without reading a payload.
			TypeCode typeCode = (TypeCode)reader.ReadInt16();

			switch (typeCode)
			{
				case TypeCode.Boolean:
					return reader.ReadBoolean();
				case TypeCode.Byte:
					return reader.ReadByte();
				case TypeCode.Char:
					return reader.ReadChar();
				case TypeCode.DateTime:
					int year = reader.ReadInt32();
					int month = reader.ReadInt32();
					int day = reader.ReadInt32();

					int hour = reader.ReadInt32();
					int minute = reader.ReadInt32();
					int second = reader.ReadInt32();
					int millisecond = reader.ReadInt32();
					// Rebuilds the date from the seven parts in write order; the result has
					// DateTimeKind.Unspecified.
					return new DateTime(year, month, day, hour, minute, second, millisecond);
				case TypeCode.DBNull:
					return DBNull.Value;
				case TypeCode.Decimal:
					return reader.ReadDecimal();
				case TypeCode.Double:
					return reader.ReadDouble();
				case TypeCode.Int16:
					return reader.ReadInt16();
				case TypeCode.Int32:
					return reader.ReadInt32();
				case TypeCode.Int64:
					return reader.ReadInt64();
				case TypeCode.SByte:
					return reader.ReadSByte();
				case TypeCode.Single:
					return reader.ReadSingle();
				case TypeCode.String:
					return reader.ReadString();
				case TypeCode.UInt16:
					return reader.ReadUInt16();
				case TypeCode.UInt32:
					return reader.ReadUInt32();
				case TypeCode.UInt64:
					return reader.ReadUInt64();
				default: return null;
			}
		}
		#endregion Property Value

		#region Properties Serialization

		/// <summary>
		/// Serializes only properties changed for current control.
		/// </summary>
		/// <param name="binWriter">The writer to use to serialize the data.</param>
		protected override void QuickSave(BinaryWriter binWriter)
		{
			QuickSaveFlags usedFlags = 0;

			// The base writes its state first, and QuickLoad reads the base part before the flag
			// word in the same order.
			base.QuickSave(binWriter);

			if (_doCountNullValues)
				usedFlags |= QuickSaveFlags.COUNTNULLVALS;

			if (!string.IsNullOrEmpty(_text))
				usedFlags |= QuickSaveFlags.TEXT;

			TypeCode typeCode = TypeCode.Empty;
			// The typeCode found here is reused below when the value is written.
			if (_value != null && IsTypeCodeSupported(_value, out typeCode))
			{
				usedFlags |= QuickSaveFlags.VALUE;
			}

			var style = this._style.CSSText;
			if (style.Length != 0)
				usedFlags |= QuickSaveFlags.STYLE;

			// Uses the ClassName property, so the saved name depends on which style sheet is
			// active; Normal and empty names are left out.
			var className = this.ClassName;
			if (className != null && className != DefaultClassName && className.Length != 0)
				usedFlags |= QuickSaveFlags.CLASSNAME;

			if (!string.IsNullOrEmpty(_distinctFieldName))
				usedFlags |= QuickSaveFlags.DISTINCTFIELD;

			if (!string.IsNullOrEmpty(_hyperLink))
				usedFlags |= QuickSaveFlags.HYPERLINK;

			if (_isMultiLine != MultiLineDefault)
				usedFlags |= QuickSaveFlags.MULTILINE;

			if (!string.IsNullOrEmpty(_outputFormat))
				usedFlags |= QuickSaveFlags.OUTPUTFORMAT;

			if (_summaryFunc != SummaryFunc.Sum)
				usedFlags |= QuickSaveFlags.SUMMARYFUNC;

			if (!string.IsNullOrEmpty(_summaryGroupName))
				usedFlags |= QuickSaveFlags.SUMMARYGROUP;

			if (_summaryRunning != SummaryRunning.None)
				usedFlags |= QuickSaveFlags.SUMMARYRUNNING;

			if (_summaryType != SummaryType.None)
				usedFlags |= QuickSaveFlags.SUMMARYTYPE;

			if (_characterSpacing != 0)
				usedFlags |= QuickSaveFlags.CHARACTERSPACING;

			if (MinCondenseRate != MinCondenseRateDefault)
				usedFlags |= QuickSaveFlags.MINCONDENSERATE;

			if (_lineSpacing != 0)
				usedFlags |= QuickSaveFlags.LINESPACING;

			if (_padding != PaddingEx.Empty)
				usedFlags |= QuickSaveFlags.PADDING;

			if (_isRightToLeft)
				usedFlags |= QuickSaveFlags.RTL;

			// Currency culture starts as the captured default, so this bit is set unless the
			// culture was assigned null.
			if (_currencyCulture != null)
				usedFlags |= QuickSaveFlags.CURRENCYCULTURE;

			// A cached condense ratio is persisted, and Render uses it without computing a new one
			// because it is nonzero.
			if (_scaleX != 0)
				usedFlags |= QuickSaveFlags.SCALEX;

			// The flag word comes before all optional values. The order of the writes below is the
			// stream format and must match QuickLoad exactly.
			binWriter.Write((UInt32)usedFlags);

			if ((usedFlags & QuickSaveFlags.TEXT) != 0)
				binWriter.Write(_text);

			if ((usedFlags & QuickSaveFlags.STYLE) != 0)
				binWriter.Write(style);

			if ((usedFlags & QuickSaveFlags.CLASSNAME) != 0)
				binWriter.Write(className);

			if ((usedFlags & QuickSaveFlags.DISTINCTFIELD) != 0)
				binWriter.Write(_distinctFieldName);

			if ((usedFlags & QuickSaveFlags.HYPERLINK) != 0)
				binWriter.Write(_hyperLink);

			if ((usedFlags & QuickSaveFlags.MULTILINE) != 0)
				binWriter.Write(_isMultiLine);

			if ((usedFlags & QuickSaveFlags.OUTPUTFORMAT) != 0)
				binWriter.Write(_outputFormat);

			if ((usedFlags & QuickSaveFlags.RTL) != 0)
				binWriter.Write(_isRightToLeft);

			// Summary values form a block: inside it each is written only if its own bit is set,
			// in the order function, type, running, group.
			if ((usedFlags & (QuickSaveFlags.SUMMARYFUNC | QuickSaveFlags.SUMMARYGROUP | QuickSaveFlags.SUMMARYRUNNING | QuickSaveFlags.SUMMARYTYPE)) != 0)
			{
				if ((usedFlags & QuickSaveFlags.SUMMARYFUNC) != 0)
					binWriter.Write((Byte)_summaryFunc);

				if ((usedFlags & QuickSaveFlags.SUMMARYTYPE) != 0)
					binWriter.Write((byte)_summaryType);

				if ((usedFlags & QuickSaveFlags.SUMMARYRUNNING) != 0)
					binWriter.Write((byte)_summaryRunning);

				if ((usedFlags & QuickSaveFlags.SUMMARYGROUP) != 0)
					binWriter.Write(_summaryGroupName);
			}

			if ((usedFlags & QuickSaveFlags.VALUE) != 0)
				WriteVariantValue(binWriter, _value, typeCode);

			if ((usedFlags & QuickSaveFlags.CHARACTERSPACING) != 0)
				binWriter.Write(_characterSpacing);

			if ((usedFlags & QuickSaveFlags.MINCONDENSERATE) != 0)
				binWriter.Write(_minCondenseRate);

			if ((usedFlags & QuickSaveFlags.LINESPACING) != 0)
				binWriter.Write(_lineSpacing);

			if ((usedFlags & QuickSaveFlags.PADDING) != 0)
				Controls.TextControlHelper.WritePaddingBinary(binWriter, _padding);

			// Cultures are stored by LCID, so QuickLoad recreates them through the CultureInfo
			// constructor.
			if ((usedFlags & QuickSaveFlags.CURRENCYCULTURE) != 0)
				binWriter.Write(_currencyCulture.LCID);

			if ((usedFlags & QuickSaveFlags.SCALEX) != 0)
				binWriter.Write(_scaleX);

			// The formatting culture is always written last, with -1 standing for null.
			binWriter.Write(_cultureInfo != null ? _cultureInfo.LCID : -1);
		}

		/// <summary>
		/// Loads properties from saved data.
		/// </summary>
		/// <param name="binReader">The reader that contains the serialized data.</param>
		protected override void QuickLoad(BinaryReader binReader)
		{
			QuickSaveFlags usesFlags;
			// Reads the base part, then the flag word, then each optional value in QuickSave's
			// order.
			base.QuickLoad(binReader);

			usesFlags = (QuickSaveFlags)binReader.ReadUInt32();

			_doCountNullValues = ((usesFlags & QuickSaveFlags.COUNTNULLVALS) != 0);

			if ((usesFlags & QuickSaveFlags.TEXT) != 0)
				_text = binReader.ReadString();
			else
				_text = null;

			// Style and ClassName go through their setters so the proxy is updated, and Style is
			// applied before ClassName.
			if ((usesFlags & QuickSaveFlags.STYLE) != 0)
				this.Style = binReader.ReadString();
			else
				this.Style = "";

			if ((usesFlags & QuickSaveFlags.CLASSNAME) != 0)
				this.ClassName = binReader.ReadString();
			else
				this.ClassName = DefaultClassName;

			if ((usesFlags & QuickSaveFlags.DISTINCTFIELD) != 0)
				_distinctFieldName = binReader.ReadString();
			else
				_distinctFieldName = null;

			if ((usesFlags & QuickSaveFlags.HYPERLINK) != 0)
				_hyperLink = binReader.ReadString();
			else
				_hyperLink = null;

			if ((usesFlags & QuickSaveFlags.MULTILINE) != 0)
				_isMultiLine = binReader.ReadBoolean();
			else
				_isMultiLine = MultiLineDefault;

			if ((usesFlags & QuickSaveFlags.OUTPUTFORMAT) != 0)
				_outputFormat = binReader.ReadString();
			else
				_outputFormat = null;

			if ((usesFlags & QuickSaveFlags.RTL) != 0)
				_isRightToLeft = binReader.ReadBoolean();
			else
				_isRightToLeft = RightToLeftDefault;

			if ((usesFlags & (QuickSaveFlags.SUMMARYFUNC | QuickSaveFlags.SUMMARYGROUP | QuickSaveFlags.SUMMARYRUNNING | QuickSaveFlags.SUMMARYTYPE)) != 0)
			{
				if ((usesFlags & QuickSaveFlags.SUMMARYFUNC) != 0)
					_summaryFunc = (SummaryFunc)binReader.ReadByte();
				else
					_summaryFunc = SummaryFunc.Sum;

				if ((usesFlags & QuickSaveFlags.SUMMARYTYPE) != 0)
					_summaryType = (SummaryType)binReader.ReadByte();
				else
					_summaryType = SummaryType.None;

				if ((usesFlags & QuickSaveFlags.SUMMARYRUNNING) != 0)
					_summaryRunning = (SummaryRunning)binReader.ReadByte();
				else
					_summaryRunning = SummaryRunning.None;

				if ((usesFlags & QuickSaveFlags.SUMMARYGROUP) != 0)
					_summaryGroupName = binReader.ReadString();
			}
			else
			{
				_summaryType = SummaryType.None;
				_summaryFunc = SummaryFunc.Sum;
				_summaryRunning = SummaryRunning.None;
				_summaryGroupName = null;
			}

			if ((usesFlags & QuickSaveFlags.VALUE) != 0)
				_value = ReadVariantValue(binReader);
			else
				_value = null;

			if ((usesFlags & QuickSaveFlags.CHARACTERSPACING) != 0)
				_characterSpacing = binReader.ReadSingle();
			else
				_characterSpacing = 0;

			if ((usesFlags & QuickSaveFlags.MINCONDENSERATE) != 0)
				_minCondenseRate = binReader.ReadInt32();
			else
				_minCondenseRate = MinCondenseRateDefault;

			if ((usesFlags & QuickSaveFlags.LINESPACING) != 0)
				_lineSpacing = binReader.ReadSingle();
			else
				_lineSpacing = 0;


			// Padding goes through its setter, so the same clamp as the property applies.
			this.Padding = ((usesFlags & QuickSaveFlags.PADDING) != 0) ? Controls.TextControlHelper.ReadPadding(binReader) : PaddingEx.Empty;

			// When the bit is absent, the captured default culture is restored rather than null.
			CurrencyCulture = ((usesFlags & QuickSaveFlags.CURRENCYCULTURE) != 0)
				? new System.Globalization.CultureInfo(binReader.ReadInt32())
				: DEFAULT_CULTURE;

			if ((usesFlags & QuickSaveFlags.SCALEX) != 0)
				_scaleX = binReader.ReadSingle();
			else
				_scaleX = 0;

			int lcid = binReader.ReadInt32(); //_cultureInfo
			// The trailing Int32 is always present; -1 restores a null culture, so
			// GetCurrentCulture falls back to the report or thread culture.
			_cultureInfo = lcid == -1 ? null : new System.Globalization.CultureInfo(lcid);
		}
		#endregion Properties Serialization

		#region IControlInternal Members

		void IControlInternal.SetStyleSheet(StyleSheet sheet)
		{
			// Binding a new sheet and then reassigning the locally kept name is what makes the
			// ClassName getter read the proxy's name when the new sheet is not the global one.
			this._style.SetStyleSheet(sheet);
			this._style.ClassName = _className;
		}

		RectangleF GetTextRect(RectangleF outRect)
		{
			// Shrinks the rectangle on each side by the xMultiplier and yMultiplier insets
			// converted from points; padding is not removed here. Example: insets of 3.6 points
			// shrink a width of 1 to 0.9.
			outRect.Inflate(-xMultiplier / 72f, -yMultiplier / 72f);
			return outRect;
		}

		/// <summary>
		/// Design-surface painting: a background fill, then a temporary RText formatted and
		/// rendered into the inset rectangle. Unlike Render, it does not use _scaleX or
		/// shrink-to-fit.
		/// </summary>
		void IControlInternal.Draw(GrapeCity.QuaveRen.Controls.Design.IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
		{
			Graphics g = cache.Graphics;

			RectangleF nativeBoundsF = new RectangleF(m_location, m_size);
			nativeBoundsF.Offset(offsetP);
			controlSite.ToDeviceF(nativeBoundsF);
			System.Drawing.Rectangle nativeBounds = controlSite.ToDevice(nativeBoundsF);

			// Both Transparent and Empty skip the fill.
			if (BackColor != System.Drawing.Color.Transparent && BackColor != Color.Empty)
			{
				g.FillRectangle(new SolidBrush(BackColor), nativeBounds);
			}

			if (_text == null)
				return; // Padding, CanGrow に関わらず、ここで終了です。表示文字が null ならそもそも文字は表示されませんよ

			RText tmpText = new RText(RText.NormalizeLineFeeds(_text), this.Font, ForeColor);
			tmpText.Padding = this.Padding.ToGdiPadding();
			tmpText.Alignment = Alignment;
			tmpText.VertAlignment = VerticalAlignment;
			tmpText.TextJustify = TextJustify;
			tmpText.MultiLine = MultiLine;
			tmpText.WrapMode = WrapMode;
			tmpText.Kinsoku = this.Kinsoku;
			tmpText.RightToLeft = this._isRightToLeft;
			tmpText.CharacterSpacing = CharacterSpacing / 72f;
			// Vertical text is applied only at the default condense rate.
			if (MinCondenseRate == MinCondenseRateDefault)
				tmpText.VerticalText = this.VerticalText;
			tmpText.LineSpacing = _lineSpacing / 72f;

			RectangleF textRectF = nativeBoundsF;
			textRectF = GetTextRect(textRectF);
			// Formatting at the inset width yields the lines that decide the single-line Justify
			// rule and the skip-code offset below.
			tmpText.FormatText(cache, textRectF.Width);

			string[] lines = tmpText.GetLines();
			if (lines == null)
				lines = new string[0];

			//1行で Justify したとき、Left 寄せが優先される仕様があったため、IDEの見た目とレンダリング結果を合わせるために左寄せにしている。
			//ただし、JustifyALl( DistributeAllLine ) 時には正しく右端に割り付けるため、この指定を除外している。
			if (lines.Length == 1 && Alignment == GrapeCity.QuaveRen.Drawing.TextAlignment.Justify && TextJustify != GrapeCity.QuaveRen.Drawing.TextJustify.DistributeAllLines)
			{
				tmpText.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Left;
			}

			//テキストフォーマットは描画時に再計算されるので、見た目の形成中は再計算させない。
			tmpText.m_bFormatted = false;

			// Can shift X for a single-line formatted value; otherwise the rectangle comes back
			// unchanged.
			textRectF = GetTextRectWithSkipCode(lines, textRectF, cache);

			tmpText.Render(cache, textRectF);
		}


		/// <summary>
		/// Calculate the proper cut position for the control.
		/// </summary>
		/// <param name="pos">Suggested position for the control cut.</param>
		/// <returns>True if found, false if not found</returns>
		/// <remarks>
		/// <para>
		/// CalcCut and CanCut are designed to work together to allow control cut calculations
		/// on a per-control basis.  The main report generation algorithm will generate a target
		/// section cut, and then pass that target (called pos below) to CalcCut for each control.
		/// The responsibility of CalcCut is to determine a valid cut position for each control that
		/// may be located near the target.  It should make a best effort to be as close to the requested
		/// position, but legal combination are less then ideal (for example, if TextBox controls only
		/// render whole individual lines when they have a vertical border along their right or left
		/// edges, CalcCut shouldn't break text slightly above the border)
		/// </para>
		/// <para>
		/// After CalcCut is called for all controls, it is then that CanCut is called for all control,
		/// with the position determined by CalcCut as the "pos" value.  If CanRender returns true for
		/// all controls, then the secition will be rendered into that cut location.  Otherwise,
		/// CalcCut is called for all controls again with a lower target position, and CanCut tested
		/// once more.
		/// </para>
		/// <para>
		/// The system merely lowers the suggested cut position by a special amount that means that this
		/// system will work even when page sizes are smaller than a control size, so there is no danger
		/// of an infinite loop.  However, it can potentially lead to large numbers of iterations, which
		/// is why the system has been optimized so heavily.
		/// </para>
		/// </remarks>
		bool IControlInternal.CalcCut(ref float pos)
		{
			// Lines start below the top inset and padding, converted from points.
			float topYPos = 0;
			topYPos = (yMultiplier + Padding.Top) / 72f;
			// For middle alignment the line positions depend on centering, so the text is measured
			// with MeasureCharacterRanges, using a centered StringFormat, on a reference graphics.
			if (VerticalAlignment == GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Middle)
			{
				using (var refGraphics = SafeGraphics.CreateReferenceGraphics())
				{
					float dpiX = refGraphics.DpiX;
					float dpiY = refGraphics.DpiY;
					StringFormat clonedFormat = StringFormat.GenericDefault.Clone() as StringFormat;
					clonedFormat.LineAlignment = StringAlignment.Center;
					Region[] regions = new Region[0];
					if (!string.IsNullOrEmpty(Text))
					{
						//Region.GetBounds( Graphics ) は利用すると挙動がおかしくなるので、利用しない方が良い。
						//挙動の違いを吸収するために、Native の DPI を元に文字列の配置座標も計算するようにしている。
						clonedFormat.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, Text.Length - 1) });
						// The layout rectangle is the control size scaled to pixels with the
						// reference DPI; bounds are divided back by dpiY below.
						regions = refGraphics.MeasureCharacterRanges(Text, Font, RectangleF.FromLTRB(0, 0, Width * dpiX, Height * dpiY), clonedFormat);
					}
					Region prevRegion = null;
					if (regions.Length != 0)
					{
						// If even the first region ends below pos, no cut above pos exists for
						// this control and false is returned.
						RectangleF characterRectF = regions[0].GetBounds(refGraphics);
						if (characterRectF.Bottom / dpiY + topYPos > pos)
							return false;

						// Walks the regions and moves pos to the bottom of the last one that fits;
						// if all of them fit, pos is left unchanged and true is returned.
						foreach (var region in regions)
						{
							characterRectF = region.GetBounds(refGraphics);
							if (characterRectF.Bottom / dpiY + topYPos > pos)
							{
								pos = prevRegion.GetBounds(refGraphics).Bottom / dpiY + topYPos;
								return true;
							}
							prevRegion = region;
						}
					}
					// NOTE: 一番下の文字列が Bounds に収まっている可能性が高いので見つからなくても true を返す
					return true;
				}
			}
			else
			{
				// Other alignments snap down to a whole number of lines, lines = truncate((pos -
				// top) / lineHeight). Example: pos 1.0, top 0.05 and line height 0.2 give 4 lines
				// and pos 0.85. When less than one line fits, pos becomes 0 and false is returned.
				float lineHeight = CalcLineHeight(Font);
				int lines = (int)((pos - topYPos) / lineHeight);
				if (lines == 0)
				{
					pos = 0;
					return false;
				}

				pos = lines * lineHeight + topYPos;
				return true;
			}
		}

		/// <summary>
		/// Determine if this control can be cut exactly at the supplied position.
		/// </summary>
		/// <param name="pos">The position to be tested.</param>
		/// <returns>True if this control can be cut exactly at the supplied position.</returns>
		/// <remarks>
		/// <para>See see CalcCut for a description of the puprose of this routine.</para>
		/// <para>Also note that perfect values are not necessary, as floating point round-off errors
		/// in the CalcCut algorithm could lead to a position that isn't really perfect, but is close
		/// enough.  To make sure that this doesn't cause us to get out of whatever section is being cut,
		/// provide a very small tolerance (e.g., 0.00001).</para>
		/// </remarks>
		bool IControlInternal.CanCut(float pos)
		{
			// Any position below the control's height can always be cut.
			if (pos > Height)
			{
				return true;
			}
			// Repeats the line snapping of CalcCut and accepts pos only if snapping moves it by
			// less than 0.00001. Example: with top 0.05 and line height 0.2, 0.85 passes, while
			// 0.9 snaps to 0.85 and fails.
			float lineHeight = CalcLineHeight(Font);
			float topYPos = (this.yMultiplier + Padding.Top) / 72.0f;

			int lines = (int)((pos - topYPos) / lineHeight);
			float pos2;
			if (lines == 0)
			{
				pos2 = 0;
			}
			else
			{
				pos2 = lines * lineHeight + topYPos;
			}
			if (Math.Abs(pos2 - pos) < 0.00001)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Line height in the same units as Height. The family's line spacing over its em height
		/// gives a ratio, which is multiplied by the font size in points over 72; LineSpacing
		/// converted from points is added. Example: a ratio of 1.2 at 12 points with LineSpacing 0
		/// gives 0.2.
		/// </summary>
		private float CalcLineHeight(System.Drawing.Font f)
		{
			System.Drawing.Font localFont = f;
			System.Drawing.FontFamily localFontFamily = localFont.FontFamily;
			float totalLineSpacing = (float)(localFontFamily.GetLineSpacing(localFont.Style));
			float lineSpacing = localFont.SizeInPoints;
			return totalLineSpacing / localFontFamily.GetEmHeight(localFont.Style) * (float)(lineSpacing / 72.0f) + this._lineSpacing / 72.0f;
		}

		void IControlInternal.Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos)
		{
			RectangleF outRect = RectangleF.Empty;
			outRect.X = this.m_location.X + pageOffset.X;
			// outRect covers only the slice from startPos to endPos, for the control-info record
			// and the background fill, while the text rectangle below uses the full control
			// bounds.
			outRect.Y = this.m_location.Y + pageOffset.Y + startPos;
			outRect.Width = this.m_size.Width;
			outRect.Height = endPos - startPos;
			page.ControlInfoBegin(ControlType.Textbox, this.Name, outRect);

			page.BackColor = this.BackColor;
			if (BackColor != System.Drawing.Color.Transparent && BackColor != Color.Empty && this.m_size.Height != 0.0f)
			{
				page.FillRect(outRect);
			}

			// From here on null text is treated as empty, and the field itself is updated.
			_text = _text ?? string.Empty;

			page.TextAngle = 0;
			page.ForeColor = ForeColor;

			// The format, raw value and both cultures travel to the page alongside the drawn text
			// whenever TextInfoItem.Create returns an item.
			var textInfoItem = TextInfoItem.Create(_outputFormat, _value, GetCurrentCulture(), _currencyCulture);
			if (textInfoItem != null)
				page.WriteTextInfo(textInfoItem);

			RText tmpText = new RText(RText.NormalizeLineFeeds(_text), this.Font, ForeColor);
			tmpText.Padding = this.Padding.ToGdiPadding();
			tmpText.Alignment = Alignment;
			tmpText.VertAlignment = VerticalAlignment;
			tmpText.TextJustify = TextJustify;
			tmpText.MultiLine = MultiLine;
			tmpText.TextAngle = 0;
			tmpText.WrapMode = WrapMode;
			tmpText.Kinsoku = this.Kinsoku;
			tmpText.CharacterSpacing = CharacterSpacing / 72f;
			tmpText.LineSpacing = LineSpacing / 72.0f;

			RectangleF rect = new RectangleF(pageOffset.X + this.m_location.X,
				pageOffset.Y + this.m_location.Y,
				this.m_size.Width, this.m_size.Height);
			rect = GetTextRect(rect);
			// Reuses the ratio cached by FlexSize or an earlier Render. Only when it is zero is
			// one computed, from the inset width less the horizontal padding.
			if (_scaleX == 0)
			{
				_scaleX = Controls.TextControlHelper.CalcScaleX(cache, tmpText, rect.Width - (Padding.Horizontal / 72.0f), MinCondenseRate);
			}
			Font scaleFont = this.Font;
			TextRenderHint oldTextRenderHint = page.TextRenderHint;

			// Shrink-to-fit applies only to horizontal text at the default condense rate, and only
			// when FlexSize did not already shrink the box. It adds the Autoshrink hint and
			// formats with a font reduced to fit the rectangle.
			if (ShrinkToFit && !VerticalText && !_canShrinkApplied && MinCondenseRate == MinCondenseRateDefault)
			{
				page.TextRenderHint |= TextRenderHint.Autoshrink;
				scaleFont = tmpText.FormatTextShrinkToFit(cache, tmpText.Font, rect.Width, rect.Height);
				tmpText.Font = scaleFont;
			}
			else
			{
				/* 縮小外組時、Dpix と DpiY が違うフォント表示でも大丈夫なように修正した */
				GrapeCity.QuaveRen.Drawing.Gdi.RText.PaddingEx textPadding = tmpText.Padding;
				// Otherwise the text is laid out at the width divided by the ratio, with left and
				// right padding scaled the same way, and the original padding is restored
				// afterward. Example: width 2 and ratio 0.8 lay out at 2.5, and a left padding of
				// 10 becomes 12 after truncating 12.5.
				tmpText.Padding = new PaddingEx((int)((float)textPadding.Left / _scaleX), textPadding.Top, (int)((float)textPadding.Right / _scaleX), textPadding.Bottom).ToGdiPadding();
				tmpText.FormatText(cache, rect.Width / _scaleX);
				tmpText.Padding = textPadding;
			}
			string[] textLines = tmpText.GetLines();
			// The page draws with the reduced font when shrink-to-fit ran, and with the control
			// font otherwise.
			page.Font = scaleFont;
			if (textLines == null)
				textLines = new string[0];

			//1行で Justify したとき、Left 寄せが優先される仕様があったため、IDEの見た目とレンダリング結果を合わせるために左寄せにしている。
			//ただし、JustifyALl( DistributeAllLine ) 時には正しく右端に割り付けるため、この指定を除外している。
			if (textLines.Length == 1 && Alignment == GrapeCity.QuaveRen.Drawing.TextAlignment.Justify && TextJustify != GrapeCity.QuaveRen.Drawing.TextJustify.DistributeAllLines)
			{
				page.TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Left;
			}
			else
			{
				page.TextAlignment = Alignment;

				if (Alignment == GrapeCity.QuaveRen.Drawing.TextAlignment.Justify)
				{
					page.TextJustify = TextJustify;
				}

			}

			/* ~~~~~~
			 * 複数行テキストコントロールの垂直方向の切り出しを抑制する
			 * ～ 1行毎レンダリングするため、切り出しが非常に多くなり、描画パフォーマンスが非常に下がる。
			 * その辺に割くリソースが見つからないので、切る。
			 * ~~~~~*/
			if (textLines.Length > 2)
				page.SetTextBoundsRange(startPos, endPos);

			/* テキストフォーマットのための整形と
			 * TextJustify = DistributeAllLines の時に分けて整形する。(整形の静的メソッドによる挙動の差を吸収する)
			 */
			string[] logicalTextLines = null;
			// For justified output, the page gets the logical lines from GetLogicalLines(0) as its
			// text and the formatted lines as a separate argument.
			if (page.TextAlignment == GrapeCity.QuaveRen.Drawing.TextAlignment.Justify)
			{
				logicalTextLines = textLines;
				textLines = tmpText.GetLogicalLines(0);
			}

			page.VerticalTextAlignment = this.VerticalAlignment;
			page.RightToLeft = this._isRightToLeft;
			page.WrapMode = this.WrapMode;
			if (MinCondenseRate == MinCondenseRateDefault)
			{
				page.VerticalText = this.VerticalText;
			}
			// Current page values are saved so they can be put back after drawing, and each is
			// assigned only when it differs.
			float cacheCharacterSpacing = page.CharacterSpacing;
			float cacheLineSpacing = page.LineSpacing;
			float cacheScaleX = page.ScaleX;

			float newCharacterSpacing = this.CharacterSpacing / 72f;
			float newLineSpacing = this.LineSpacing / 72f;
			var cachePadding = page.Padding;
			if (cacheCharacterSpacing != newCharacterSpacing)
				page.CharacterSpacing = newCharacterSpacing;
			if (cacheLineSpacing != newLineSpacing)
				page.LineSpacing = newLineSpacing;
			if (cacheScaleX != _scaleX)
				page.ScaleX = _scaleX;
			if (cachePadding != Padding)
				page.Padding = Padding;
			// The skip-code offset is computed from the lines actually passed to the page, which
			// are the logical lines in the justified case.
			rect = GetTextRectWithSkipCode(textLines, rect, cache);
			if (!string.IsNullOrEmpty(_hyperLink))
				page.DrawTextFallback(textLines, rect.Left, rect.Top, rect.Width, rect.Height, _hyperLink, logicalTextLines);
			else
				page.DrawTextFallback(textLines, rect.Left, rect.Top, rect.Width, rect.Height, logicalTextLines);
			// Restores only what differs; page.VerticalText is then set to false whatever it was
			// before this call.
			if (cacheCharacterSpacing != page.CharacterSpacing)
				page.CharacterSpacing = cacheCharacterSpacing;
			if (cacheLineSpacing != page.LineSpacing)
				page.LineSpacing = cacheLineSpacing;
			if (cacheScaleX != _scaleX)
				page.ScaleX = cacheScaleX;
			if (cachePadding != this.Padding)
				page.Padding = cachePadding;
			page.VerticalText = false;

			ResetTextRenderHint(page, oldTextRenderHint);
		}

		/// <summary>
		/// Restores the render hint only under the same condition that added Autoshrink in Render;
		/// _canShrinkApplied does not change in between, so both checks agree.
		/// </summary>
		private void ResetTextRenderHint(Page page, TextRenderHint oldTextRenderHint)
		{
			if (ShrinkToFit && !VerticalText
				&& !_canShrinkApplied && MinCondenseRate == MinCondenseRateDefault)
			{
				page.TextRenderHint = oldTextRenderHint;
			}
		}

		/// <summary>
		/// スキップコードを考慮して、テキスト矩形の X 位置を補正する。
		/// </summary>
		private RectangleF GetTextRectWithSkipCode(string[] lines, RectangleF rectF, GraphicsCache cache)
		{
			//二行以上の時、右寄せなので、位置が異なる場合がありえる。
			//また、文字幅をオーバーしているので、計算するだけ無駄。
			//VerticalText だと X と Y の値が入れ替わるので、考えなくてよい。
			//数値文字が Null の時も同様に該当しない。
			//Right To Left となったとき、印刷時/プレビュー時/StringFormat縦方向の計算時 に左右の出力が正しくレンダリングされない(MWD-6859)。
			//この問題は StringFormatFlags.DirectionRightToLeft によって発生しているが、値を変更してもレンダリングに影響がないので、
			//この設定を除外する。なおエディタには RightToLeft が設定されないことに注意。
			if (_value == null || lines == null || lines.Length != 1 || VerticalText || this._isRightToLeft || (Alignment == GrapeCity.QuaveRen.Drawing.TextAlignment.Justify && TextJustify == GrapeCity.QuaveRen.Drawing.TextJustify.DistributeAllLines))
				return rectF;
			// An empty OutputFormat or an empty line also leaves the rectangle as it is.
			string outputFormat = OutputFormat;
			if (string.IsNullOrEmpty(outputFormat))
				return rectF;

			string line = lines[0];
			if (string.IsNullOrEmpty(line))
				return rectF;

			float dpiX = cache.Graphics.DpiX;
			float logicalCharacterSpacing = GetLogicalCharSpacingInch(cache.DpiX, this._characterSpacing / 72f);

			float boundsWidth = rectF.Width;
			var actualLayoutArea = new SizeF(rectF.Width, rectF.Height);
			// The measured width includes character spacing between text elements; text that
			// already fills or overflows the bounds is not shifted.
			float singleLineWidth = MeasureSingleLineString(cache, line, Font, actualLayoutArea, logicalCharacterSpacing).Width;
			if (singleLineWidth >= boundsWidth)
				return rectF;

			var format = GetCurrentCulture();

			IDictionary<int, string> skipCodes;
			// The value is formatted again only to obtain the skip-code map, and the formatted
			// string is discarded.
			DataDynamics.JaldaFen.DDFormat.Format(_value, outputFormat, format, out skipCodes);
			if (skipCodes == null || skipCodes.Count == 0)
				return rectF;

			// The measuring format is a clone of the cache's, set to far alignment and black-box
			// fitting, and disposed once the offset is computed.
			using (var formatForMeasure = (StringFormat) cache.StringFormat.Clone())
			{
				formatForMeasure.Alignment = StringAlignment.Far;
				formatForMeasure.FormatFlags |= StringFormatFlags.FitBlackBox;

				rectF.X += DataDynamics.Utility.GraphicsUtility.GetXOffsetForSkipCode(skipCodes, line, cache.Graphics, formatForMeasure, Alignment, Font, logicalCharacterSpacing, singleLineWidth, boundsWidth);
			}

			return rectF;
		}

		private static float GetLogicalCharSpacingPixel(float characterSpacing, float dpiX)
		{
			// Character spacing in inches times DPI, floored to whole pixels: 0.05 at 96 DPI gives
			// 4.8, so 4.
			return (float)Math.Floor(characterSpacing * dpiX);
		}

		/// <summary>Logical の文字間隔をインチに再計算する。</summary>
		private static float GetLogicalCharSpacingInch(float dpiX, float characterSpacingInch)
		{
			return GetLogicalCharSpacingPixel(dpiX, characterSpacingInch) / dpiX;
		}

		private static SizeF MeasureSingleLineString(GraphicsCache cache, string text, Font font, SizeF layoutArea, float characterSpacing)
		{
			// Measures in device pixels. The layout area is scaled by the cache DPI and measured
			// without wrapping or clipping and with trailing spaces; the result is scaled back and
			// widened by spacing for each gap between text elements. Example: "12345" has four
			// gaps, adding 4 times characterSpacing.
			using (var format = (StringFormat) cache.StringFormat.Clone())
			{
				format.FormatFlags |= StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces
					| StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
				float dpiX = cache.DpiX;
				float dpiY = cache.DpiY;
				layoutArea = new SizeF(layoutArea.Width * dpiX, layoutArea.Height * dpiY);
				var measureRect = cache.Graphics.MeasureString(text, font, layoutArea, format);
				return new SizeF(GetCharSpaceCount(text) * characterSpacing + (measureRect.Width / dpiX), (measureRect.Height / dpiY));
			}
		}

		internal static int GetCharPlaces(string text)
		{
			// Null or empty text gives 0.
			if (string.IsNullOrEmpty(text))
				return 0;
			//DesignerText のクリップ処理の後の時には文字列中に改行が含まれているので、除外する。
			text = text.Replace("\n", "");
			return System.Globalization.StringInfo.ParseCombiningCharacters(text).Length;
		}

		internal static int GetCharSpaceCount(string text)
		{
			// Gaps between elements are one fewer than the count and never below zero, so a single
			// character adds no spacing.
			int charCount = GetCharPlaces(text);
			if (charCount > 0)
				--charCount;
			return charCount;
		}
		#endregion

        #region IPersistable Members

        /// <summary>
        /// Writes an RPX document node completely describing the contents of this control.
        /// </summary>
        /// <param name="controlNode">The XML node that represents the control being saved.</param>
        /// <returns>True if saved properly.</returns>
        protected override bool WriteXml(XmlElement controlNode)
		{
			// The type attribute is written before the base attributes; if the base write fails,
			// none of this control's own state is added.
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.Field");
			if (!base.WriteXml(controlNode))
				return false;

			// Text and OutputFormat are written whenever they are non-null, so an empty string
			// stays distinct from a missing one; HyperLink is written only when it is non-empty.
			if (_text != null)
				ARUtils.WriteStringAttr(controlNode, "Text", _text);

			if (!string.IsNullOrEmpty(_hyperLink))
				ARUtils.WriteStringAttr(controlNode, "HyperLink", _hyperLink);

			if (_outputFormat != null)
				ARUtils.WriteStringAttr(controlNode, "OutputFormat", _outputFormat);

			// Cultures are written by Name here, unlike the LCID that QuickSave uses.
			if (_currencyCulture != null)
				ARUtils.WriteStringAttr(controlNode, "CurrencyCulture", _currencyCulture.Name);

			if (_calendar != null)
				ARUtils.WriteStringAttr(controlNode, "calendar", _calendar);

			if (_isMultiLine != MultiLineDefault)
				ARUtils.WriteBoolAttr(controlNode, "Multiline", _isMultiLine);

			if (_canGrow != CanGrowDefault)
				ARUtils.WriteBoolAttr(controlNode, "CanGrow", _canGrow);

			if (_canShrink != CanShrinkDefault)
				ARUtils.WriteBoolAttr(controlNode, "CanShrink", _canShrink);

			if (_isRightToLeft != RightToLeftDefault)
				ARUtils.WriteBoolAttr(controlNode, "RightToLeft", _isRightToLeft);

			if (ClassName != DefaultClassName)
				ARUtils.WriteStringAttr(controlNode, "ClassName", this.ClassName);

			var style = this._style.CSSText;
			if (!string.IsNullOrEmpty(style))
				ARUtils.WriteStringAttr(controlNode, "Style", style);

			if (_summaryType != SummaryType.None)
				ARUtils.WriteI4Attr(controlNode, "SummaryType", (int)_summaryType);

			if (_summaryFunc != SummaryFunc.Sum)
				ARUtils.WriteI4Attr(controlNode, "SummaryFunc", (int)_summaryFunc);

			if (_summaryRunning != SummaryRunning.None)
				ARUtils.WriteI4Attr(controlNode, "SummaryRunning", (int)_summaryRunning);

			if (_summaryGroupName != null)
				ARUtils.WriteStringAttr(controlNode, "SummaryGroup", _summaryGroupName);

			if (_distinctFieldName != null)
				ARUtils.WriteStringAttr(controlNode, "SummaryDistinct", _distinctFieldName);

			if (_doCountNullValues)
				ARUtils.WriteBoolAttr(controlNode, "CountNullValues", _doCountNullValues);

			if (_characterSpacing != 0)
				ARUtils.WriteSingleAttr(controlNode, "CharacterSpacing", _characterSpacing);

			if (MinCondenseRate != MinCondenseRateDefault)
				ARUtils.WriteSingleAttr(controlNode, "MinCondenseRate", _minCondenseRate);

			if (_lineSpacing != 0)
				ARUtils.WriteSingleAttr(controlNode, "LineSpacing", _lineSpacing);

			Controls.TextControlHelper.WritePaddingXml(controlNode, Padding);

			if (_cultureInfo != null)
				ARUtils.WriteStringAttr(controlNode, "culture", _cultureInfo.Name);
			return true;
		}

		/// <summary>
		/// Reads the contents of this control from an RPX document node.
		/// </summary>
		/// <param name="controlNode">The XML node that represents the control being loaded.</param>
		/// <returns>True if loaded properly.</returns>
		protected override bool ReadXml(XmlNode controlNode)
		{
			// Even when the base read fails, the change notification is raised before returning
			// false.
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			// Fields are reset to defaults before each ref read, so values from an earlier load do
			// not carry over when the helpers find no attribute.
			this._text = null;
			XmlNames.ReadString(controlNode, "Text", ref this._text);

			this._hyperLink = "";
			XmlNames.ReadString(controlNode, "HyperLink", ref this._hyperLink);

			this._outputFormat = null;
			XmlNames.ReadString(controlNode, "OutputFormat", ref this._outputFormat);

			string currencyStr = "";
			// A missing or empty CurrencyCulture gives null here, whereas QuickLoad falls back to
			// the captured default culture.
			this._currencyCulture = (XmlNames.ReadString(controlNode, "CurrencyCulture", ref currencyStr) && !string.IsNullOrEmpty(currencyStr))
				? new System.Globalization.CultureInfo(currencyStr)
				: null;

			XmlNames.ReadString(controlNode, "calendar", ref this._calendar);

			this._isMultiLine = MultiLineDefault;
			XmlNames.ReadBool(controlNode, "Multiline", ref this._isMultiLine);

			this._canGrow = CanGrowDefault;
			XmlNames.ReadBool(controlNode, "CanGrow", ref this._canGrow);

			this._canShrink = CanShrinkDefault;
			XmlNames.ReadBool(controlNode, "CanShrink", ref this._canShrink);

			this._isRightToLeft = RightToLeftDefault;
			XmlNames.ReadBool(controlNode, "RightToLeft", ref this._isRightToLeft);

			// i4val is shared, and each enum is assigned only when its read reports success.
			int i4val = 0;

			this._summaryType = SummaryType.None;
			if (XmlNames.ReadInt32(controlNode, "SummaryType", ref i4val))
				this._summaryType = (SummaryType)i4val;

			this._summaryFunc = SummaryFunc.Sum;
			if (XmlNames.ReadInt32(controlNode, "SummaryFunc", ref i4val))
				this._summaryFunc = (SummaryFunc)i4val;

			this._summaryRunning = SummaryRunning.None;
			if (XmlNames.ReadInt32(controlNode, "SummaryRunning", ref i4val))
				this._summaryRunning = (SummaryRunning)i4val;

			this._summaryGroupName = null;
			XmlNames.ReadString(controlNode, "SummaryGroup", ref this._summaryGroupName);

			this._distinctFieldName = null;
			XmlNames.ReadString(controlNode, "SummaryDistinct", ref this._distinctFieldName);

			// ClassName and Style are read into locals and applied only after BackColor has been
			// set.
			string className = null;
			XmlNames.ReadString(controlNode, "ClassName", ref className);

			string style = null;
			XmlNames.ReadString(controlNode, "Style", ref style);


			bool nonColorBackStyle = false;
			// A BackStyle of 1 gives an opaque background: White, unless a BackColor attribute
			// supplies an RGB integer. Any other BackStyle means transparent, and without
			// BackStyle the background starts transparent.
			if (XmlNames.ReadInt32(controlNode, "BackStyle", ref i4val))
			{
				if (i4val == 1)
				{
					BackColor = System.Drawing.Color.White;
					if (XmlNames.ReadInt32(controlNode, "BackColor", ref i4val))
						BackColor = ARUtils.RGBIntToColor(i4val);
				}
				else
				{
					BackColor = System.Drawing.Color.Transparent;
					nonColorBackStyle = true;
				}
			}
			else
			{
				BackColor = System.Drawing.Color.Transparent;
			}

			// The class name and CSS text are applied after BackColor, so a background in the
			// Style string can replace the color set above.
			this.ClassName = className;
			if (style != null)
				this._style.CSSText = style;

			// A BackStyle other than 1 is applied again after the style, so the background stays
			// transparent.
			if (nonColorBackStyle == true)
				BackColor = System.Drawing.Color.Transparent;

			_doCountNullValues = false;
			XmlNames.ReadBool(controlNode, "CountNullValues", ref _doCountNullValues);


			XmlNames.ReadSingle(controlNode, "CharacterSpacing", ref _characterSpacing);
			XmlNames.ReadInt32(controlNode, "MinCondenseRate", ref _minCondenseRate);
			XmlNames.ReadSingle(controlNode, "LineSpacing", ref _lineSpacing);
			this.Padding = Controls.TextControlHelper.ReadPadding(controlNode);

			string id = null;
			this._cultureInfo = null;
			// A missing culture attribute leaves the culture null.
			if (XmlNames.ReadString(controlNode, "culture", ref id))
			{
				this._cultureInfo = new System.Globalization.CultureInfo(id);
			}

			RaiseOnComponentChanged();
			return true;
		}
		#endregion
		#endregion

		#region CultureInfo

		/// <summary>
		/// Gets or sets <see cref="System.Globalization.CultureInfo"/> for formatting purposes.
		/// </summary>
		/// <exception cref="ArgumentException">Thrown when the value is neutral culture.</exception>
		[DescriptionRes("CulturePropertyDescription")]
		[Category("Data")]
		[Localizable(true)]
		[DefaultValue(null)]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CultureStringConverter, " + AssemblyRef.Design + "")]
		public System.Globalization.CultureInfo Culture
		{
			get
			{
				return _cultureInfo;
			}
			set
			{
				// A neutral culture throws. While either the current or the new culture is null,
				// the value is always stored and Value is reassigned so Text is reformatted;
				// between two non-null cultures this happens only when their LCIDs differ.
				if (_cultureInfo == null || value == null)
				{
					if (value != null && value.IsNeutralCulture)
					{
						throw new ArgumentException(Resources.ERROR_INVALID_CULTURE);
					}
					_cultureInfo = value;
					this.Value = _value; //表示に反映
				}
				else
				{
					if (value != null && value.LCID != _cultureInfo.LCID)
					{
						_cultureInfo = value;
						this.Value = _value; //表示に反映
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the calendar name used to perform calendar calculation (eg. Japanese calendar in Japanese culture)
		/// </summary>
		[DefaultValue(null)]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CalendarConverter, " + AssemblyRef.Design + "")]
		[DescriptionRes("CalendarPropertyDescription")]
		[Category("Data")]
		[Localizable(true)]
		public string Calendar
		{
			get { return _calendar; }
			set
			{
				_calendar = value;
			}
		}

		/// <summary>
		/// Gets or sets the culture used for currency formatting.
		/// </summary>
		[Browsable(false)]
		[Localizable(true)]
		[EditorBrowsable(EditorBrowsableState.Never)] //7.0j では隠す
		[Category("Data")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CultureStringConverter, " + AssemblyRef.Design + "")]
		[DefaultValue(null)]
		public System.Globalization.CultureInfo CurrencyCulture
		{
			get { return _currencyCulture; }
			set
			{
				if (value != _currencyCulture)
				{
					_currencyCulture = value;
				}
			}
		}

		private System.Globalization.CultureInfo GetCurrentCulture()
		{
			// Resolution order: the control's own culture, then the report's current culture when
			// the owner is a SectionReport, then a clone of the thread's current culture.
			// SetCalendar then applies the Calendar name to the result.
			var cultureInfo = _cultureInfo;
			if (cultureInfo == null && m_theReport is SectionReport)
			{
				cultureInfo = ((SectionReport)m_theReport).GetCurrentCulture();
			}
			return
				 (cultureInfo ?? (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone())
					 .SetCalendar(_calendar);
		}
		#endregion

		private bool Kinsoku
		{
			get
			{
				// An explicit proxy setting wins; Auto gives true for every wrap mode except
				// CharWrap.
				if (_style.Kinsoku != ddKinsokuTypes.Auto)
				{
					return (_style.Kinsoku == ddKinsokuTypes.True);
				}
				else
				{
					return (this.WrapMode != GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap);
				}
			}
		}


		void ISupportInitialize.BeginInit()
		{
			_initializing = true;
		}

		void ISupportInitialize.EndInit()
		{
			// Only the first EndInit after BeginInit acts. It pushes the class name to the proxy,
			// sends the deferred CharacterSpacing through its validating setter, and replaces a
			// ForeColor equal to Color.FromArgb(0, 0, 0) with Color.Empty. Color equality also
			// compares the named state, so Color.Black does not match.
			if (_initializing)
			{
				_initializing = false;
				_style.ClassName = _className;
				CharacterSpacing = _initCharacterSpacing;
				Color defaultColor = Color.FromArgb(0, 0, 0);
				if (ForeColor == defaultColor)
				{
					ForeColor = Color.Empty;
				}
			}
		}


	}
}
