using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.GraphicsRendering;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Tools;
using RichTextImpl = DataDynamics.EvviRio.RichText;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Summary description for RichTextBox.
	/// </summary>
	[DefaultProperty("Name")]
	[DisplayNameFromResource("RichTextBoxDisplayName")]
	[DefaultSize(3.0f, 1.5f)]
	[DescriptionRes("Desc_RichTextBox")]
	[ToolboxBitmap(typeof(Resources), "Resources.RichTextBox.bmp")]
	[ToolboxItem(false)]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportRichEditDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
	public sealed class RichTextBox : ARControl, IControlInternal
	{
		#region Predefined Settings
		private bool _autoReplaceFields = true;
		private Color _backColor = Color.Transparent;
		private bool _canGrow = true;
		private bool _canShrink;
		private const float DefaultWidth = 3.0f;
		private const float DefaultHeight = 1.5f;
		private const float DefaultBulletIndent = 0.5f;
		private const float TwipsPerInch = 1440f;
		private System.Drawing.Font _font;
		private Color _foreColor = Color.Black;
		private bool _isMultiLine = true;
		private int _maxLength;
		private int _selectionLength;
		private int _selectionStart;
		private string _rtfValueAtReportStart;
		#endregion

		#region Member Variables
		// The design-time editing target, if any
		private IRichEditDesignTarget _designTarget;

		// The actual RTB implementation (created at drawing time)
		private RichTextImpl _evvirio;
		internal bool ConvertHtmlToRtf;
		private IContainingBlock _htmlItem;

		// HTML support variables
		private TextMetricsProvider _metricsProvider;
		private string _html;
		private float _bulletIndent = 0.5f;

		// The map of all RtfBoxes produced during the report generation
		private readonly System.Collections.Generic.IDictionary<int, RichTextImpl> _rtfMap = new System.Collections.Generic.Dictionary<int, RichTextImpl>();

		// The map of all HTML strings produced during the report generation; it's used when HTML is rendered in native mode
		private readonly System.Collections.Generic.IDictionary<int, string> _htmlMap = new System.Collections.Generic.Dictionary<int, string>();
		private int _currentIdentity, _previousIdentity, _identityCounter;

		#endregion

		#region Public: Constructors
		/// <summary>
		/// Create an instance of the RichTextBox control.
		/// </summary>
		public RichTextBox()
		{
			this.m_size = new SizeF(DefaultWidth, DefaultHeight);
			_font = new System.Drawing.Font("Arial", 10);
			_evvirio = new RichTextImpl();
			_evvirio.EnableFields = true;
			_rtfMap[_currentIdentity] = _evvirio;
		}
		#endregion

		#region Public: Properties

		#region Properties w/o designer support yet

		internal RichTextImpl EvviRio => _evvirio;
		#endregion

		/// <summary>
		/// Gets or sets the background color of the RichTextBox.
		/// </summary>
		[DefaultValue(typeof(Color), "Transparent")]
		[DescriptionRes("Desc_RichTextBox_BackColor")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[Category("Appearance")]
		public Color BackColor
		{
			get
			{
				return _backColor;
			}
			set
			{
				if (_designTarget != null)
					_designTarget.BackColor = value;
				_backColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the foreground color of the text displayed by the control.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_ForeColor")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[Browsable(false)]
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Black")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public Color ForeColor
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.ForeColor;
				return _foreColor;
			}
			set
			{
				if (_designTarget != null)
					_designTarget.ForeColor = value;
				else
					_foreColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the font of the text displayed by the control.
		/// </summary>
		[Category("Appearance")]
		[DescriptionRes("Desc_RichTextBox_Font")]
		[Browsable(false)]
		public System.Drawing.Font Font
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionFont;
				return _font;
			}
			set
			{
				if (_designTarget != null)
					_designTarget.SelectionFont = value;
				else
					_font = value;
			}
		}

		/// <summary>
		/// Sets or gets value defining the indentation of the list items from the text.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_BulletIndent")]
		[Category("Behavior")]
		[Browsable(false)]
		[DefaultValue(0.5f)]
		public float BulletIndent
		{
			get
			{
				return _bulletIndent;
			}
			set
			{
				_bulletIndent = value;
			}
		}

		/// <summary>
		/// Max length of text in the control.
		/// </summary>
		[Category("Data")]
		[DescriptionRes("Desc_RichTextBox_MaxLength")]
		[DefaultValue(0)]
		public int MaxLength
		{
			get
			{
				return _maxLength;
			}
			set
			{
				_maxLength = value;
				if (_maxLength < 0)
				{
					_maxLength = 0;
				}
			}
		}

		/// <summary>
		/// Gets the alignment to apply to the current selection.
		/// </summary>
		[DefaultValue(typeof(TextAlignment), "Left")]
		[Category("Behavior")]
		[DescriptionRes("Desc_RichTextBox_SelectionAlignment")]
		[Browsable(false)]
		public TextAlignment SelectionAlignment
		{
			get
			{
				if (_designTarget == null)
					return TextAlignment.Left;
				return _designTarget.SelectionAlignment;
			}
			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectionAlignment = value;
				}
				else
				{
					// Without a design target, alignment applies only to a non-empty selection.
					// The engine expects the codes 0 left, 1 center, 2 right and 3 justify.
					if (SelectionLength <= 0)
						return;
					byte alignment;
					switch (value)
					{
						case TextAlignment.Right:
							alignment = 2;
							break;
						case TextAlignment.Center:
							alignment = 1;
							break;
						case TextAlignment.Justify:
							alignment = 3;
							break;
						default:
							alignment = 0;
							break;
					}
					_evvirio.SetJustify(SelectionStart, SelectionLength, alignment);
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this is a multiline text box.
		/// </summary>
		[Category("Behavior")]
		[DescriptionRes("Desc_RichTextBox_Multiline")]
		[DefaultValue(true)]
		public bool Multiline
		{
			get
			{
				return _isMultiLine;
			}
			set
			{
				_isMultiLine = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that determines whether the currently
		/// selected text is formatted as a bulleted list.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionBullet")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("Appearance")]
		[Browsable(false)]
		public bool SelectionBullet
		{
			get
			{
				return _designTarget != null && _designTarget.SelectionBullet;
			}
			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectionBullet = value;
				}
				else
				{
					var pos = _evvirio.GetParagraphStartPosition(SelectionStart);

					if (value)
					{
						// A bullet is a U+00B7 character in the Symbol font followed by a tab at
						// the paragraph start. It is inserted only if it is not already there.
						// Removal checks for the same pair and deletes the tab only when it
						// follows the bullet.
						if (_evvirio.GetTextLength() == 0 || _evvirio.GetText(pos, 1)[0] != 0xb7)
						{
							_evvirio.ExternalInsertChar(pos, '\u00B7');
							_evvirio.ExternalInsertChar(pos + 1, '\t');
							_evvirio.SetFontName(pos, 2, "Symbol");
						}
						else
						{
							_evvirio.SetFontName(pos, 1, "Symbol");
						}
					}
					else
					{
						if (_evvirio.GetTextLength() < 1)
							return;
						if (_evvirio.GetText(pos, 1)[0] == 0xb7 &&
							_evvirio.GetFontName(pos, 1) == "Symbol")
						{
							if (_evvirio.GetTextLength() >= 2 && _evvirio.GetText(pos + 1, 1)[0] == '\t')
							{
								_evvirio.ExternalDeleteChars(pos, 2);
							}
							else
							{
								_evvirio.ExternalDeleteChars(pos, 1);
							}
						}
					}

				}
			}
		}

		/// <summary>
		/// Gets or sets the vertical offset of the control to which the text is anchored.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionCharOffset")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Behavior")]
		public float SelectionCharOffset
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionCharOffset;
				object val = _evvirio.GetCharOffset(SelectionStart, SelectionLength);
				if (val == null)
					return 0;
				return (float) val;
			}
			set
			{
				if (_designTarget != null)
					_designTarget.SelectionCharOffset = value;
				else
					_evvirio.SetCharOffset(SelectionStart, SelectionLength, value);
			}
		}

		/// <summary>
		/// Gets or sets the color of the selected text.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionColor")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Appearance")]
		public Color SelectionColor
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.ForeColor;
				object val = _evvirio.GetTextColor(SelectionStart, SelectionLength);
				if (val == null)
					return Color.Empty;
				if (val is Color)
					return (Color) val;
				// The engine can return an int ARGB value. A value with zero alpha is reported as
				// Transparent.
				var color = Color.FromArgb((int) val);
				return color.A != 0 ? color : Color.Transparent;
			}
			set
			{
				if (_designTarget != null)
					_designTarget.ForeColor = value;
				else
					_evvirio.SetTextColor(SelectionStart, SelectionLength, value);
			}
		}

		/// <summary>
		/// Gets or sets the background color of the selected text.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionBackColor")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Appearance")]
		public Color SelectionBackColor
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionBackColor;
				object val = _evvirio.GetTextBackColor(SelectionStart, SelectionLength);
				var color = val == null
					? Color.Empty
					: (val is Color
						? (Color) val
						: Color.FromArgb((int) val));
				return color.A != 0 ? color : Color.Transparent;
			}
			set
			{
				if (_designTarget != null)
					_designTarget.SelectionBackColor = value;
				else
					_evvirio.SetTextBackColor(SelectionStart, SelectionLength, value);
			}
		}

		/// <summary>
		/// Gets or sets the value whether the text will be protected from editing
		/// </summary>
		[Obsolete("Do not use!",false)]
		[Category("Behavior")]
		[DescriptionRes("Desc_RichTextBox_SelectionProtected")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectionProtected
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionProtected;
				object val = _evvirio.GetProtected(SelectionStart, SelectionLength);
				return val != null && (bool) val;
			}
			set
			{
				if (_designTarget != null)
					_designTarget.SelectionProtected = value;
				else
					_evvirio.SetProtected(SelectionStart, SelectionLength, value);
			}
		}

		/// <summary>
		/// Gets or sets the font of the current text selection or insertion point.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionFont")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Appearance")]
		public System.Drawing.Font SelectionFont
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionFont;
				object val = _evvirio.GetFont(SelectionStart, SelectionLength);
				if (val != null)
					return val as System.Drawing.Font;
				return Font;
			}
			set
			{
				if (_designTarget != null)
					_designTarget.SelectionFont = value;
				else
					_evvirio.SetFont(SelectionStart, SelectionLength, value);
			}
		}

		/// <summary>
		/// Gets or sets the 0-based index of the first character of current text selection.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionStart")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Behavior")]
		public int SelectionStart
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionStart;
				return _selectionStart;
			}
			set
			{
				if (_designTarget != null)
					_designTarget.SelectionStart = value;
				else
				{
					// The selection start is clamped to the text length, and the length is clamped
					// so that the selection ends at the text end. Negative values are not clamped.
					_selectionStart = value;
					if (_selectionStart > _evvirio.GetTextLength())
						_selectionStart = _evvirio.GetTextLength();
					if (_selectionStart + _selectionLength > _evvirio.GetTextLength())
						_selectionLength = _evvirio.GetTextLength() - _selectionStart;
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of characters selected in the text box.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionLength")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Data")]
		public int SelectionLength
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionLength;
				return _selectionLength;
			}
			set
			{
				if (_designTarget != null)
					_designTarget.SelectionLength = value;
				else
				{
					_selectionLength = value;
					int len = _evvirio.GetTextLength();
					if (_selectionStart + _selectionLength > len)
						_selectionLength = len - _selectionStart;
				}
			}
		}

		/// <summary>
		/// Gets or sets the value whether the fields in RichTextBox will be computed.
		/// </summary>
		[DefaultValue(true)]
		[DescriptionRes("Desc_RichTextBox_AutoReplaceFields")]
		[Category("Behavior")]
		public bool AutoReplaceFields
		{
			get
			{
				return _autoReplaceFields;
			}
			set
			{
				_autoReplaceFields = value;
			}
		}

		/// <summary>
		/// Gets or sets the indentation of the current selection, range, or insertion point.
		/// </summary>
		[Browsable(false)]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionRes("Desc_RichTextBox_SelectionIndent")]
		public float SelectionIndent
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionIndent;
				return (float) _evvirio.GetIndent(RichTextImpl.IndentType.Left, SelectionStart);
			}
			set
			{
				if (_designTarget != null)
					_designTarget.SelectionIndent = value;
				else
					_evvirio.SetIndent(RichTextImpl.IndentType.Left, SelectionStart, SelectionLength, value);
			}
		}

		/// <summary>
		/// Gets or sets the right indent distance (in inches) from the right edge of the RichTextBox control to the text.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("Appearance")]
		[Browsable(false)]
		[DescriptionRes("Desc_RichTextBox_SelectionRightIndent")]
		public float SelectionRightIndent
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionRightIndent;
				return (float) _evvirio.GetIndent(RichTextImpl.IndentType.Right, SelectionStart);
			}
			set
			{
				if (_designTarget != null)
					_designTarget.SelectionRightIndent = value;
				else
					_evvirio.SetIndent(RichTextImpl.IndentType.Right, SelectionStart, SelectionLength,
										value);
			}
		}

		/// <summary>
		/// Gets or sets the indent distance (in inches) from the left edge of the first line of text
		/// in the control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionRes("Desc_RichTextBox_SelectionHangingIndent")]
		[Browsable(false)]
		[Category("Appearance")]
		public float SelectionHangingIndent
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionHangingIndent;
				// The engine stores the hanging indent with the opposite sign, so it is negated
				// both when read and when written.
				return -(float) _evvirio.GetIndent(RichTextImpl.IndentType.Hanging, SelectionStart);
			}
			set
			{
				if (_designTarget != null)
					_designTarget.SelectionHangingIndent = value;
				else
					_evvirio.SetIndent(RichTextImpl.IndentType.Hanging, SelectionStart, SelectionLength, -value);
			}
		}

		/// <summary>
		/// Gets or sets the currently selected text in the control.
		/// </summary>
		[Localizable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Data")]
		[DescriptionRes("Desc_RichTextBox_SelectedText")]
		public string SelectedText
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectedText;
				return _evvirio.GetText(_selectionStart, _selectionLength);
			}
			set
			{
				if (_designTarget != null)
					_designTarget.SelectedText = value;
				else if (value != null)
				{
					_evvirio.SetPosition(_selectionStart);
					if (_selectionLength > 0)
						_evvirio.ExternalDeleteChars(_selectionStart, _selectionLength);
					_evvirio.ExternalInsertString(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the plain text of the current.
		/// </summary>
		[Localizable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionRes("Desc_RichTextBox_Text")]
		[Category("Data")]
		[Browsable(false)]
		public string Text
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.Text;
				return _evvirio.Text;
			}
			set
			{
				if (_designTarget != null)
					_designTarget.Text = value;
				else
				{
					// CRLF pairs are reduced to LF before the text is handed to the engine.
					// Non-empty text or RTF drops the HTML content, while empty values leave it in
					// place.
					var replacedText = value?.Replace("\r\n", "\n");
					_evvirio.Text = replacedText;
					if (!string.IsNullOrEmpty(value))
					{
						_html = null;
						_htmlItem = null;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a string that represents the current RTF (Rich Text Formatted) content of the control.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_RTF")]
		[Localizable(true)]
		[Browsable(false)]
		[Category("Data")]
		public string RTF
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.RTF;
				return _evvirio.RTF;
			}
			set
			{
				if (_designTarget != null)
					_designTarget.RTF = value;
				else
				{
					_evvirio.Clear();
					_evvirio.RTF = value;
					if (!string.IsNullOrEmpty(value))
					{
						_html = null;
						_htmlItem = null;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a string that represents the HTML of the control.
		/// </summary>
		[Localizable(true)]
		[Category("Data")]
		[Browsable(false)]
		public string Html
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.Html;
				return _html;
			}
			set
			{
				if (_designTarget != null)
					_designTarget.Html = value;
				else
				{
					LoadHtmlData(value == null ? new MemoryStream() : new MemoryStream(Encoding.UTF8.GetBytes(value)));
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating that the layout can grow to accomodate the data of this control.
		/// </summary>
		[Category("Behavior")]
		[DescriptionRes("Desc_RichTextBox_CanGrow")]
		[DefaultValue(true)]
		public bool CanGrow
		{
			get
			{
				return _canGrow;
			}
			set
			{
				_canGrow = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating that the layout can shrink to fit the data.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_CanShrink")]
		[Category("Behavior")]
		[DefaultValue(false)]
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

		#endregion

		#region Public: Internal properties

		/// <summary>
		/// Internal property providing design-time service.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[System.ComponentModel.Description("Internal use only")]
		public object DesignTarget
		{
			set => _designTarget = value as IRichEditDesignTarget;
		}

		#endregion Public: Internal properties

		#region Internal: Helper methods

		internal void PreserveStartValue()
		{
			// The start RTF is captured only when the control is not bound to a data field and its
			// text contains fields. The first capture is kept, so repeated calls do not overwrite
			// the template with text whose fields have already been replaced.
			if (string.IsNullOrEmpty(DataField) && _evvirio.GetFieldsCount() > 0)
			{
				if (string.IsNullOrEmpty(_rtfValueAtReportStart))
					_rtfValueAtReportStart = _evvirio.RTF;
			}
			else
				_rtfValueAtReportStart = null;
		}

		#endregion

		#region Internal: Implementation of IControlInternal

		void IControlInternal.NewIdentity(int cookie)
		{
			// Identities come from a counter that only ever increases, so every new identity is
			// distinct from all earlier keys in the layout caches. The cookie argument is not
			// used.
			_identityCounter++;
			_currentIdentity = _identityCounter;
			if (OnlyForTests_StateChanged != null)
				OnlyForTests_StateChanged("NewIdentity: " + _currentIdentity);
		}

		internal event Action<string> OnlyForTests_StateChanged;

		#region Overrides

		internal void UpdateFieldsValues(FieldCollection fCol)
		{
			if (AutoReplaceFields)
			{
				// Reloading is there to avoid cumulative effect (once a field was replaced with its value
				// it can't be replaced on next page with new value)
				if (_rtfValueAtReportStart != null)
				{
					// Field replacement changes the text in place, so a page that reused the same
					// engine would keep the values from the previous record. Reloading the RTF
					// captured at report start gives each record fresh field placeholders.
					_evvirio = new RichTextImpl();
					_evvirio.EnableFields = true;

					_evvirio.RTF = _rtfValueAtReportStart;
				}
				_evvirio.UpdateRtfFields(fCol);
			}

		}

		// draw the RtfBox to the device (inside designer)
		void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
		{
			var g = cache.Graphics;

			RectangleF pRect = new RectangleF(m_location, m_size);
			pRect.Offset(offsetP);

			Rectangle drawRect = controlSite.ToDevice(pRect);

			// Adjust the region using the padding
			pRect.Inflate(-(PADDING * xMultiplier), -(PADDING * yMultiplier));

			if (_backColor != Color.Transparent && _backColor != Color.Transparent && _backColor != Color.Empty)
			{
				g.FillRectangle(new SolidBrush(_backColor), drawRect);
			}

			if (_htmlItem != null)
			{
				EnsureMeasured();

				var saveState = g.Save();
				try
				{
					g.IntersectClip(drawRect);

					var t = g.Transform;
					var mtx = t.Elements;
					// The HTML layout works in twips, 1440 per inch, and must be given an absolute
					// position. The graphics offset is in device pixels, so it is divided by the
					// DPI times the scale factor from the matrix to get inches, then added to the
					// control position. For example, an OffsetX of 96 at 96 DPI and scale 1 adds 1
					// inch, which is 1440 twips.
					_htmlItem.Location = new PointF(
						(t.OffsetX / (g.DpiX * mtx[0]) + pRect.X) * 1440,
						(t.OffsetY / (g.DpiY * mtx[3]) + pRect.Y) * 1440
					);
					var canvas = GrapeCity.QuaveRen.Drawing.Gdi.GraphicsCanvasFactory.Create(g, GraphicsUnit.Inch);
					if (_metricsProvider == null)
						_metricsProvider = new GrapeCity.QuaveRen.Drawing.Gdi.TextMetricsProvider();
					_htmlItem.Draw(new GraphicsRenderContext(
						new TargetDevice(PageReportModel.TargetDeviceKind.All, InteractivityType.BuiltinHyperlinks, (SupportedPageInfo) null, false, false),
						canvas,
						_metricsProvider,
						RenderersFactory.Instance,
						null,
						null,
						true,
						true,
						true));

					if (canvas is IDisposable otherDisposable)
						otherDisposable.Dispose();
				}
				finally
				{
					g.Restore(saveState);
				}

			}
			else
			{
				_evvirio.Multiline = Multiline;

				// clip the graph state to the rectangle and restore at the end
				var state = g.Save();
				try
				{
					g.IntersectClip(drawRect);
					_evvirio.Render(g, pRect.Location, m_size.Width, 0, m_size.Height);
				}
				finally
				{
					g.Restore(state);
				}
			}
		}

		// render this RtfBox to GrapeCity.QuaveRen.Document (report generation and page export)
		void IControlInternal.Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos)
		{
			RectangleF rect = new RectangleF(m_location, m_size);
			rect.Offset(pageOffset);
			page.ControlInfoBegin(ControlType.RichText, Name, rect);

			var pRect = new PointF(pageOffset.X + Location.X, pageOffset.Y + Location.Y + startPos);
			// The fill covers only the part of the control that falls on this page. An empty
			// slice, where endPos equals startPos, draws nothing.
			if (BackColor != Color.Transparent && BackColor != Color.Empty && endPos != startPos)
			{
				page.BackColor = BackColor;
				page.FillRect(pRect.X, pRect.Y, m_size.Width, endPos - startPos);
			}

			// Adjust the region using the padding
			pRect = pRect + new SizeF(PADDING * xMultiplier, PADDING * yMultiplier);
			
			if (_htmlItem != null)
			{
				EnsureMeasured();

				page.SaveClip();
				page.IntersectClip(pRect.X, pRect.Y, m_size.Width, endPos - startPos);

				// Subtracting startPos shifts the layout upward by the part already printed on
				// earlier pages. The clip set above then shows only the slice from startPos to
				// endPos.
				_htmlItem.Location = new PointF(pRect.X * 1440, (pRect.Y - startPos) * 1440);
				if (_metricsProvider == null)
					_metricsProvider = new GrapeCity.QuaveRen.Drawing.Gdi.TextMetricsProvider();
				_htmlItem.Draw(new GraphicsRenderContext(
					new TargetDevice(PageReportModel.TargetDeviceKind.All, InteractivityType.BuiltinHyperlinks, (SupportedPageInfo) null, false, false),
					new Document.Section.Adapter.RdfCanvasAdapter(page),
					_metricsProvider,
					RenderersFactory.Instance,
					null,
					null,
					true,
					true,
					true));

				page.RestoreClip();
			}
			else
			{
				// ensure no text layout properties left from the last text layout
				page.CharacterSpacing = 0f;
				page.LineSpacing = 0f;
				page.TextAngle = 0;
				page.TextRenderHint = TextRenderHint.None;
				page.VerticalTextAlignment = VerticalTextAlignment.Top;
				page.VerticalText = false;
				page.RightToLeft = false;
				page.TextAlignment = TextAlignment.Left;
				page.WrapMode = WrapMode.WordWrap;

				_evvirio.Multiline = Multiline;
				// subtract 2 points to give space for the rendering
				_evvirio.RenderToPage(cache.Graphics, page, pRect,
					m_size.Width - PADDING * xMultiplier * 2, startPos, endPos);
			}
		}

		SizeF EnsureMeasured()
		{
			// A layout that already has sorted children counts as measured and returns its size.
			// Otherwise it is reset and measured against the control size less the padding on both
			// sides, converted to twips. For example, a width of 3 inches with no padding measures
			// against 4320 twips.
			if (_htmlItem.HasSortedChildren)
				return _htmlItem.Size;
			_htmlItem.Reset();
			return _htmlItem.Measure(new SizeF(
				(m_size.Width - PADDING * xMultiplier * 2) * 1440,
				(m_size.Height - PADDING * yMultiplier * 2) * 1440
			));
		}

		internal override void InternalSizeChanged()
		{
			if (_htmlItem == null)
				return;
			_htmlItem.Reset();
		}

		bool IControlInternal.SupportsFlexSize()
		{
			return true;
		}

		// When appropriate, adjust the height to the desired height
		bool IControlInternal.FlexSize(GraphicsCache cache, ref SizeF size)
		{
			if (!_canGrow && !_canShrink)
				return false;

			float fh;

			if (_htmlItem != null)
			{
				fh = EnsureMeasured().Height / 1440f;
			}
			else
			{
				_evvirio.Multiline = Multiline;
				fh = _evvirio.GetFormattedHeight(
					// subtract 2 points to give space for the rendering
					Size.Width - PADDING * xMultiplier * 2);
			} 
			// The height is compared with the inner height less the padding. It shrinks only when
			// CanShrink is set and grows only when CanGrow is set. An equal height, or a change
			// that is not allowed, returns false and leaves size untouched. Heights are in inches,
			// so a twip measurement is divided by 1440.
			if (fh < Size.Height - PADDING * yMultiplier * 2)
			{
				if (_canShrink)
				{
					size.Height = fh + PADDING * yMultiplier * 2;
					return true;
				}
			}
			else if (fh > Size.Height - PADDING * yMultiplier * 2)
			{
				if (_canGrow)
				{
					size.Height = fh + PADDING * yMultiplier * 2;
					return true;
				}
			}
			return false;
		} // CalcSize

		bool IControlInternal.CalcCut(ref float pos)
		{
			if (_htmlItem != null)
			{
				return true;
			}

			// The engine works in the inner area, so the page break position is moved into inner
			// coordinates before the call and moved back after it. HTML content reports that it
			// can break at any position without adjusting pos.
			pos = _evvirio.CalcCut(Size.Width - PADDING * xMultiplier * 2, pos - PADDING * yMultiplier);
			pos = pos + PADDING * yMultiplier;
			return true;
		} // CalcCut

		bool IControlInternal.CanCut(float pos)
		{
			return true;
		}

		void IControlInternal.SetDefaultBoundValue(object val)
		{
			if (val == null || val is System.DBNull)
			{
				RTF = null;
				Text = String.Empty;
			}
			else
			{
				if (val is string strVal)
				{
					// A string whose first non-blank text is "<html>", in any letter case, is
					// loaded as HTML. A string that starts with "{" is loaded as RTF, and anything
					// else as plain text. Null and DBNull clear both the RTF and the text.
					if (strVal.TrimStart().StartsWith("<html>", StringComparison.InvariantCultureIgnoreCase))
						Html = strVal;
					else
					{
						string textVal = val.ToString();
						if (textVal.TrimStart().StartsWith("{"))
							RTF = textVal;
						else
							Text = textVal;
					}
				}
				else
				{
					string textVal = val.ToString();
					if (textVal.TrimStart().StartsWith("{"))
						RTF = textVal;
					else
						Text = textVal;
				}
			}
		}

		/// <summary>
		/// Release Unmanaged resources
		/// </summary>
		/// <param name="bdisposing">full or part disposing</param>
		protected override void Dispose(bool bdisposing)
		{
			// Every engine held in the identity cache is disposed, which includes the initial one
			// registered in the constructor.
			base.Dispose(bdisposing);
			foreach (var evvirio in _rtfMap.Values)
			{
				evvirio.Dispose();
			}
			_rtfMap.Clear();
			_htmlMap.Clear();
			_html = null;
			_htmlItem = null;
			if (_metricsProvider != null)
				_metricsProvider.Dispose();
			_metricsProvider = null;
		} // Dispose

		#endregion // Overrides

		#endregion

		#region Public: Methods

		/// <summary>
		/// Returns the type of the file content depending on an extension of a file name.
		/// </summary>
		/// <returns>The type of the file content</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static RichTextType DetectType(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				return RichTextType.Rtf;
			
			// Only the extension decides the type, with trailing spaces ignored and letter case
			// ignored. An empty name, or any other extension, means RTF.
			var fileNameLowerTrimmed = fileName.TrimEnd().ToLowerInvariant();
			if (fileNameLowerTrimmed.EndsWith(".html") || fileNameLowerTrimmed.EndsWith(".htm"))
				return RichTextType.Html;
			if (fileNameLowerTrimmed.EndsWith(".txt"))
				return RichTextType.Text;
			return RichTextType.Rtf;
		}

		/// <summary>
		/// Loads the contents of a file into the RichTextBox control.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_LoadFile")]
		[Obsolete("This method has been deprecated. Please use Load(Stream stream, RichTextType type)")]
		public void LoadFile(string fileName)
		{
			using (var stream = File.OpenRead(fileName))
			{
				Load(stream, DetectType(fileName));
			}
		}

		/// <summary>
		/// Loads the contents of a stream into the RichTextBox control.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_LoadFile")]
		[Obsolete("This method has been deprecated. Please use Load(Stream stream, RichTextType type)")]
		public void LoadFile(Stream stream)
		{
			Load(stream, RichTextType.Rtf);
		}

		/// <summary>
		/// Loads the contents of a stream of specified type into the RichTextBox control.
		/// </summary>
		public void Load(Stream stream, RichTextType type)
		{
			if (_designTarget != null)
				_designTarget.LoadFile(stream, type);
			else
			{
				switch (type)
				{
					case RichTextType.Rtf:
					case RichTextType.Text:
						// Loading creates a fresh engine and drops any HTML, so RTF or text
						// content replaces HTML content entirely.
						_evvirio = new RichTextImpl();
						_evvirio.RTBWidth = this.Size.Width;
						_evvirio.EnableFields = true;
						_evvirio.ResourceLocator = ResourceLocator;
						_evvirio.LoadFile(stream);
						_htmlItem = null;
						_html = null;
						break;
					case RichTextType.Html:
						LoadHtmlData(stream);
						break;
				}
			}
		}

		ResourceLocator ResourceLocator
		{
			get
			{
				var sectionReport = m_theReport as SectionReport;
				// While the report is initializing, or when the control has no section report, the
				// resource locator comes from the component site. The site is also used when the
				// report has no locator of its own.
				if (sectionReport == null || sectionReport.Initializing)
					return (ResourceLocator)((System.ComponentModel.IComponent) this).Site?.GetService(typeof(ResourceLocator));

				var resourceLocator = sectionReport.ResourceLocator;
				if (resourceLocator == null)
					resourceLocator = (ResourceLocator)((System.ComponentModel.IComponent) this).Site?.GetService(typeof(ResourceLocator));
				return resourceLocator;
			}
		}

		/// <summary>
		/// Inserts a Field into the text box at the current selection point.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_InsertField")]
		public void InsertField(string fieldName)
		{
			if (string.IsNullOrEmpty(fieldName) || fieldName.Trim().Length == 0)
				return;
			SelectionLength = 0;
			// The field is inserted as "[!name]" at the selection start, replacing nothing,
			// because SelectionLength is set to 0 first.
			SelectedText = String.Format("[!{0}]", fieldName);
			SelectionLength = fieldName.Length;
			_evvirio.PrepareFields();
		}

		/// <summary>
		/// Replaces a Field in the text box
		/// </summary>
		/// <param name="fieldName">Field Name</param>
		/// <param name="replaceText">Text To Replace</param>
		[DescriptionRes("Desc_RichTextBox_ReplaceField")]
		public void ReplaceField(string fieldName, string replaceText)
		{
			if (_evvirio != null)
				_evvirio.ReplaceField(fieldName, replaceText ?? "");
		}


		/// <summary>
		/// Finds the first instance of the specified string.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_Find")]
		public int Find(char[] characterSet)
		{
			return _evvirio.Find(characterSet);
		}

		/// <summary>
		/// Finds the first instance of the specified string.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_Find")]
		public int Find(string str)
		{
			return _evvirio.Find(str, 0);
		}

		/// <summary>
		/// Finds the first instance of the specified string starting at the character with the specified 0-based index.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_Find")]
		public int Find(string str, int start)
		{
			return _evvirio.Find(str, start);
		}

		/// <summary>
		/// Finds the first instance of the specified string meeting the specified search criteria, starting at the character with the specified 0-based index.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_Find")]
		public int Find(string str, int start, FindOptions findOptions)
		{
			return _evvirio.Find(str, start, (RichTextImpl.FindOptions) findOptions);
		}

		/// <summary>
		/// Clears the contents of the control.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_Clear")]
		public void Clear()
		{
			if (_designTarget != null)
				_designTarget.Clear();
			else
			{
				_html = null;
				_htmlItem = null;
				_evvirio.Clear();
			}
		}
		#endregion // Public: Methods

		#region Public: Internal methods

		/// <summary>
		/// Render RichTextBox to the document. Internal use only.
		/// </summary>
		/// <param name="page">The Page of the document.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void RenderInternal(Page page)
		{
			using (var graphics = SafeGraphics.CreateReferenceGraphics())
			using (var graphCache = new GraphicsCache(graphics))
			{
				((IControlInternal)this).Render(graphCache, page, new PointF(), 0, this.Bounds.Height);
			}
		}
		#endregion

		#region Public: Serialization helpers

		/// <summary>
		/// Write the control to an XML node.
		/// </summary>
		/// <param name="controlNode"></param>
		/// <returns></returns>
		protected override bool WriteXml(XmlElement controlNode)
		{
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.RTF");

			if (!base.WriteXml(controlNode))
				return false;

			if (!_isMultiLine)
				ARUtils.WriteBoolAttr(controlNode, "Multiline", _isMultiLine);
			if (!_canGrow)
				ARUtils.WriteBoolAttr(controlNode, "CanGrow", _canGrow);
			if (_canShrink)
				ARUtils.WriteBoolAttr(controlNode, "CanShrink", _canShrink);
			// AutoReplaceFields is written only when it is true, because ReadXml resets it to
			// false when the attribute is missing. Multiline and CanGrow are written only when
			// false, and CanShrink only when true, for the same reason.
			if (_autoReplaceFields)
				ARUtils.WriteBoolAttr(controlNode, "AutoReplaceFields", _autoReplaceFields);
			if (_maxLength != 0)
				ARUtils.WriteI4Attr(controlNode, "MaxLength", _maxLength);
			if (_backColor == Color.Transparent)
				ARUtils.WriteI4Attr(controlNode, "BackStyle", 0);
			else
			{
				ARUtils.WriteI4Attr(controlNode, "BackStyle", 1);
				ARUtils.WriteI4Attr(controlNode, "BackColor", ARUtils.ColorToRGBInt(_backColor));
			}

			// When the engine holds no RTF, a minimal default document is written. If HTML is
			// present, it is converted to RTF so the Data block still carries usable content. A
			// failed conversion leaves the default document in place. The HTML is also written
			// separately in Base64 below.
			string rtfValue = _evvirio.RTF;
			if (string.IsNullOrEmpty(rtfValue))
			{
				rtfValue = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fnil\fcharset0 Arial;}}{\*\generator Msftedit 5.41.21.2510;}\viewkind4\uc1\pard\sa200\sl276\slmult1\lang9\f0\fs22 \par}";
				// We should convert HTMLRichText into RTF here
				if (!string.IsNullOrEmpty(_html))
				{
					try
					{
						var rtb = new RichTextImpl();
						var size = this.Size;
						rtb.RTBWidth = size.Width;
						rtb.EnableFields = true;
						rtb.ResourceLocator = ResourceLocator;
						rtb.Html = _html;
						rtfValue = rtb.RTF;
					}
					catch { }  // when something bad happen ignore, there is nothing we can do to tie.
				}
			}
			char[] rtfData = ARUtils.HexReader.EncodeASCII(rtfValue);
			StringBuilder dataRaw = new StringBuilder();
			// The Data block starts with 16 characters, and ReadXml and LoadRtfData skip exactly
			// 16. Changing this prefix length would break reading saved reports.
			dataRaw.Append("0000000000000000");
			dataRaw.Append(rtfData);

			XmlCDataSection data = controlNode.OwnerDocument.CreateCDataSection(dataRaw.ToString());
			XmlNode dataNode = controlNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Data", "");
			dataNode.AppendChild(data);
			controlNode.AppendChild(dataNode);

			if (!string.IsNullOrEmpty(_html))
			{
				XmlNode htmlNode = controlNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Html", "");
				htmlNode.InnerText = Convert.ToBase64String(Encoding.UTF8.GetBytes(_html));
				controlNode.AppendChild(htmlNode);
			}

			return true;
		} // WriteXml

		/// <summary>
		/// Read an XML node.
		/// </summary>
		/// <param name="controlNode"></param>
		/// <returns></returns>
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			// Each field is reset to its serialization default before it is read, because a
			// missing attribute leaves the ref value unchanged. Without the reset, values from a
			// control read earlier would carry over.
			_isMultiLine = true;
			XmlNames.ReadBool(controlNode, "Multiline", ref _isMultiLine);
			_canGrow = true;
			XmlNames.ReadBool(controlNode, "CanGrow", ref _canGrow);
			_canShrink = false;
			XmlNames.ReadBool(controlNode, "CanShrink", ref _canShrink);
			_autoReplaceFields = false;
			XmlNames.ReadBool(controlNode, "AutoReplaceFields", ref _autoReplaceFields);
			_maxLength = 0;
			XmlNames.ReadInt32(controlNode, "MaxLength", ref _maxLength);

			int backStyle = 0;
			_backColor = Color.Transparent;
			if (XmlNames.ReadInt32(controlNode, "BackStyle", ref backStyle))
			{
				if (backStyle == 1)
				{
					// BackStyle 1 without a BackColor attribute falls back to white. A missing
					// BackStyle or any other value means transparent.
					_backColor = Color.White;
					if (XmlNames.ReadInt32(controlNode, "BackColor", ref backStyle))
						_backColor = ARUtils.RGBIntToColor(backStyle);
				}
			}
			// search for data block and html block
			string dataValue = null;
			string htmlValue = null;
			foreach (XmlNode node in controlNode.ChildNodes)
			{
				if (node.Name == "Data")
					dataValue = node.InnerText;
				if (node.Name == "Html")
					htmlValue = node.InnerText;
			}

			// The HTML block takes priority over Data, since both are written when HTML exists.
			// Data shorter than 16 characters is only the prefix and is ignored.
			if (!string.IsNullOrEmpty(htmlValue))
			{
				LoadHtmlData(new MemoryStream(Convert.FromBase64String(htmlValue)));
			}
			else if (!string.IsNullOrEmpty(dataValue))
			{
				if (dataValue.Length >= 16)
					LoadRtfData(dataValue);
			}
			RaiseOnComponentChanged();
			return true;
		} // ReadXml

		private void LoadHtmlData(Stream value)
		{
			_evvirio = new RichTextImpl();
			_evvirio.RTBWidth = this.Size.Width;
			_evvirio.EnableFields = true;
			_evvirio.ResourceLocator = ResourceLocator;

			// The stream is rewound after it has been read into _html, so the fallback loaders can
			// read it again from the start. Empty HTML, or the ConvertHtmlToRtf setting, always
			// goes through the RTF engine. A failed or null native layout also falls back to it.
			_html = new StreamReader(value, Encoding.UTF8).ReadToEnd();
			value.Position = 0;
			_htmlItem = null;

			if (ConvertHtmlToRtf || string.IsNullOrWhiteSpace(_html))
			{
				_evvirio.LoadHtmlStream(value, Encoding.UTF8);
			}
			else
			{
				try
				{
					if (_metricsProvider == null)
						_metricsProvider = new GrapeCity.QuaveRen.Drawing.Gdi.TextMetricsProvider();

					_htmlItem = ContainingBlockFactory.Create(
						_html,
						ResourceLocator,
						_metricsProvider,
						new ImageLocator(ResourceLocator),
						() => new SizeF((float) (Width * 1440), (float) (Height * 1440))
						);
					if (_htmlItem == null)
						_evvirio.LoadHtmlStream(value, Encoding.UTF8);
				}
				catch (Exception)
				{
					_evvirio.LoadHtmlStream(value, Encoding.UTF8);
				}
			}
		}

		private sealed class ImageLocator : IImageLocatorService
		{
			private readonly ResourceLocator _resourceLocator;

			public ImageLocator(ResourceLocator resourceLocator)
			{
				_resourceLocator = resourceLocator;
			}

			ImageInfo IImageLocatorService.GetImageData(ILayoutArea area, bool useCache)
			{
				return new ImageInfo();
			}

			ImageInfo IImageLocatorService.GetImageData(IImage image, bool useCache)
			{
				if (_resourceLocator == null || image == null)
					return new ImageInfo();

				if (image.Source == ImageSource.External)
				{
					var resKey = image.Value as string;
					if (resKey != null)
					{
						var result = _resourceLocator.GetResource(new ResourceInfo(resKey));
						// The whole resource is copied into memory so the image stream stays
						// independent of the resource stream. The MIME type is taken from the
						// bytes themselves.
						if (result.Value != null)
						{
							var data = new byte[result.Value.Length];
							result.Value.Read(data, 0, data.Length);
							return new ImageInfo(
								new MemoryStream(data),
								GrapeCity.QuaveRen.Rendering.Image.ImageHelper.GetMimeType(data));
						}
					}
				}


				return new ImageInfo();
			}

			ImageInfo IImageLocatorService.GetImageData(IStyle style, bool useCache)
			{
				return new ImageInfo();
			}

			string IImageLocatorService.GetImageKey(ILayoutArea area)
			{
				return string.Empty;
			}

			string IImageLocatorService.GetImageKey(IImage image)
			{
				return string.Empty;
			}

			string IImageLocatorService.GetImageKey(IStyle style)
			{
				return string.Empty;
			}
		}

		private void LoadRtfData(string hexData)
		{
			if (!string.IsNullOrEmpty(hexData))
			{
				if (hexData.Length >= 16)
				{
					Stream s = ARUtils.HexReader.ConvertToStream(hexData, 16);

					char[] chars = new char[s.Length];
					byte[] bytes = new byte[s.Length];

					s.Read(bytes, 0, (int) s.Length);

					for (int idx = 0; idx < s.Length; idx++)
					{
						char ch = (char) bytes[idx];
						// Zero bytes are replaced with spaces so the RTF string contains no NUL
						// characters. Each byte maps directly to one char, so the content is read
						// as single-byte text.
						if (ch == '\0')
							ch = ' ';

						chars[idx] = ch;
					}
					_evvirio.Clear();
					_evvirio.RTF = new string(chars);
				}
			}
		} // LoadRtfData

		/// <summary>
		/// Internal method for quick save of an RTF control
		/// </summary>
		/// <param name="binWriter"></param>
		protected override void QuickSave(BinaryWriter binWriter)
		{
			base.QuickSave(binWriter);

			binWriter.Write(_isMultiLine);

			binWriter.Write(_canGrow);
			binWriter.Write(_canShrink);
			binWriter.Write(_autoReplaceFields);

			binWriter.Write(_maxLength);
			binWriter.Write(_backColor.ToArgb());

			// write the current identity and cache the layout if it's not in the cache yet
			binWriter.Write(_currentIdentity);
			if (_htmlItem != null)
			{
				// A layout that came from HTML caches the HTML text per identity, not a clone of
				// the rich-text engine, and returns before the test hook is raised. The entry is
				// overwritten when the identity changed since the last load, so a page refers to
				// the HTML that was current when it was saved.
				if (!_htmlMap.ContainsKey(_currentIdentity) || _currentIdentity != _previousIdentity)
				{
					_htmlMap[_currentIdentity] = _html;
				}
				return;
			}
			else
			{
				// Each identity keeps its own clone of the engine, so later field updates on the
				// live instance do not change what an earlier saved identity will reload. A
				// replaced clone is disposed before it is overwritten, so only the clones held in
				// the map need disposing.
				if (!_rtfMap.ContainsKey(_currentIdentity))
				{
					// The text isn't exactly RTF because it doesn't contain fields.
					// it must be cloned, otherwise the whole thing is spoiled
					_rtfMap[_currentIdentity] = (RichTextImpl) _evvirio.Clone();
				}
				else if (_currentIdentity != _previousIdentity && _rtfMap[_currentIdentity] != _evvirio)
				{
					_rtfMap[_currentIdentity].Dispose();
					_rtfMap[_currentIdentity] = (RichTextImpl) _evvirio.Clone();
				}
			}

			if (OnlyForTests_StateChanged != null)
				OnlyForTests_StateChanged("QuickSave: " + _currentIdentity);
		}

		internal void OnlyForTests_QuickSave(BinaryWriter binWriter) => QuickSave(binWriter);

		/// <summary>
		/// Internal method for quick load of an RTF control
		/// </summary>
		/// <param name="binReader"></param>
		protected override void QuickLoad(BinaryReader binReader)
		{
			var before = _evvirio;
			if (OnlyForTests_StateChanged != null)
				OnlyForTests_StateChanged("QuickLoad1: " + _currentIdentity);
			base.QuickLoad(binReader);

			_isMultiLine = binReader.ReadBoolean();

			_canGrow = binReader.ReadBoolean();
			_canShrink = binReader.ReadBoolean();
			_autoReplaceFields = binReader.ReadBoolean();

			_maxLength = binReader.ReadInt32();

			_backColor = Color.FromArgb(binReader.ReadInt32());
			// A colour read back from its ARGB value is not equal to the named Transparent colour
			// under ==, so it is mapped back here. Without this, the transparency checks in
			// drawing and WriteXml would treat it as a real colour and fill the background.
			if (_backColor.ToArgb() == Color.Transparent.ToArgb())         // for some reason these two are not considered equal with ==
				_backColor = Color.Transparent;

			// read the new identity
			_previousIdentity = _currentIdentity;
			// The identity written by QuickSave selects which cached layout QuickLoad restores.
			// The previous identity is kept so the next QuickSave can tell whether the cached
			// entry belongs to an older layout and must be refreshed.
			_currentIdentity = binReader.ReadInt32();

			// update RTB
			if (_htmlItem != null)
			{
				string html;
				// The HTML layout is rebuilt only when the cached HTML differs from the current
				// one, which avoids re-parsing when consecutive loads share the same content. An
				// identity with no cached entry keeps the current layout.
				if (_htmlMap.TryGetValue(_currentIdentity, out html) && _html != html)
				{
					_html = html;
					_htmlItem = ContainingBlockFactory.Create(
						html,
						ResourceLocator,
						_metricsProvider,
						new ImageLocator(ResourceLocator),
						() => new SizeF((float) (Width * 1440), (float) (Height * 1440))
						);
				}
				return;
			}
			else
			{
				RichTextImpl newRtb;
				// we can not get an item that isn't in the cache
				if (_rtfMap.TryGetValue(_currentIdentity, out newRtb))
					_evvirio = newRtb;
			}

			if(OnlyForTests_StateChanged != null)
			{
				OnlyForTests_StateChanged("QuickLoad2: " + _currentIdentity);
				if (_evvirio != before)
					OnlyForTests_StateChanged("QuickLoad3: evvirio was updated");
			}
		}

		internal void OnlyForTests_QuickLoad(BinaryReader binReader) => QuickLoad(binReader);

		#endregion

		#region Public: Nested types

		/// <summary>
		/// Options for searching text in the control.
		/// </summary>
		public enum FindOptions
		{
			None = 0,
			MatchCase = 1,
			Reverse = 2,
			WholeWord = 3,
		}

		/// <summary>
		/// Kinds of stream content.
		/// </summary>
		public enum RichTextStreamType
		{
			PlainText = 0,
			UnicodePlainText = 1,
			RichText = 2,
		}

		#endregion
	}
}
