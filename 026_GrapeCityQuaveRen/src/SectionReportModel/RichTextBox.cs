using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Text;
using System.Windows.Forms.Design;
using System.Xml;
using DataDynamics.EvviRio;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.SectionReportModel.Listeners;
using GrapeCity.QuaveRen.SectionReportModel.RichText;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Represents a control that displays RTF and HTML data.
	/// </summary>
	[ToolboxItem(false)]
	[DescriptionRes("Desc_RichTextBox")]
	[global::GrapeCity.QuaveRen.Controls.Design.DefaultSize(3F, 1.5F)]
	[ToolboxBitmap(typeof(Resources), "Resources.RichTextBox.bmp")]
	[DefaultProperty("Name")]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportRichEditDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
	[DisplayNameFromResource("RichTextBoxDisplayName")]
	public sealed partial class RichTextBox : ARControl, IControlInternal
	{
		private IRichEditDesignTarget _designTarget;
		private Color _backColor = Color.Transparent;
		private bool _canGrow = true;
		private bool _canShrink;
		private float _bulletIndent = 0.5F;
		private static readonly float DefaultWidth = 3F;
		private static readonly float DefaultHeight = 1.5F;
		private Font _font;
		private Color _foreColor = Color.Black;
		private bool _autoReplaceFields = true;
		private bool _isMultiLine = true;
		private int _maxLength;
		private int _selectionLength;
		private int _selectionStart;
		private const float DefaultBulletIndent = 0.5F;
		private readonly IDictionary<int, RichText> _rtfMap = new Dictionary<int, RichText>();
		private readonly IDictionary<int, string> _htmlMap = new Dictionary<int, string>();
		private string _rtfValueAtReportStart;
		private RichText _evvirio;
		internal bool ConvertHtmlToRtf;
		// Control is defined in inches units
		// For height and width adjustment by twips required
		private const float TwipsPerInch = 1440.0F;
		private IContainingBlock _htmlItem;
		private TextMetricsProvider _metricsProvider;
		private string _html;

		int _currentIdentity;
		int _previousIdentity;
		int _identityCounter;

		/// <summary>
		/// Initializes a new instance of the <see cref="RichTextBox"/> class.
		/// </summary>
		public RichTextBox()
			: base()
		{
			m_size = new SizeF(DefaultWidth, DefaultHeight);
			_font = new Font("Arial", 10);
			_evvirio = new RichText { EnableFields = true };
			// The initial document is registered under identity 0, so Dispose also releases it.
			_rtfMap[_currentIdentity] = _evvirio;
		}

		internal RichText EvviRio => _evvirio;


		/// <summary>
		/// Gets or sets the BackColor of the text box area.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_BackColor")]
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Transparent")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		public Color BackColor
		{
			get
			{
				return _backColor;
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.BackColor = value;
				}

				_backColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the ForeColor of the text box.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_ForeColor")]
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Black")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[Browsable(false)]
		public Color ForeColor
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.ForeColor;
				}

				return _foreColor;
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.ForeColor = value;
					return;
				}

				_foreColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the Font used for this <see cref="RichTextBox"/>.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_Font")]
		[Category("Appearance")]
		[Browsable(false)]
		public Font Font
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.SelectionFont;
				}

				return _font;
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectionFont = value;
					return;
				}

				_font = value;
			}
		}

		/// <summary>
		/// location of bullets relative to the rest of the text in a bulleted list, only useful when rich text box is standalone.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_BulletIndent")]
		[Category("Behavior")]
		[Browsable(false)]
		[DefaultValue(DefaultBulletIndent)]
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
		/// Specifies the maximum number of characters that can be entered into the text box control.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_MaxLength")]
		[Category("Data")]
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
		/// Gets or sets the alignment to apply to the current selection or insertion point.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionAlignment")]
		[Category("Behavior")]
		[Browsable(false)]
		[DefaultValue(TextAlignment.Left)]
		public TextAlignment SelectionAlignment
		{
			get
			{
				if (_designTarget == null)
				{
					return TextAlignment.Left;
				}

				return _designTarget.SelectionAlignment;
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectionAlignment = value;
					return;
				}

				// Without a design target, alignment is applied only to a non-empty selection. The
				// numbers are the codes SetJustify takes: 0 left, 1 center, 2 right, 3 justify.
				if (SelectionLength <= 0)
				{
					return;
				}

				byte justify;

				switch (value)
				{
					case TextAlignment.Right:
						justify = (byte)2;
						break;

					case TextAlignment.Center:
						justify = (byte)1;
						break;

					case TextAlignment.Justify:
						justify = (byte)3;
						break;

					default:
						justify = (byte)0;
						break;
				}

				_evvirio.SetJustify(SelectionStart, SelectionLength, justify);
			}
		}

		/// <summary>
		/// Should be true if this <see cref="RichTextBox"/> is displaying plain text in multiple lines.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_Multiline")]
		[Category("Behavior")]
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
		/// Indicates whether the current selection or insertion point has bullets. 
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionBullet")]
		[Category("Appearance")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
					return;
				}

				int startIndex = _evvirio.GetParagraphStartPosition(SelectionStart);

				if (value)
				{
					// A bullet is a '·' in the Symbol font plus a tab. If the paragraph already
					// starts with '·', only its font is set.
					if ((_evvirio.GetTextLength() == 0) || (_evvirio.GetText(startIndex, 1)[0] != '·'))
					{
						_evvirio.ExternalInsertChar(startIndex, '·');
						_evvirio.ExternalInsertChar(startIndex + 1, '\t');
						_evvirio.SetFontName(startIndex, 2, "Symbol");
					}
					else
					{
						_evvirio.SetFontName(startIndex, 1, "Symbol");
					}

					return;
				}

				if (_evvirio.GetTextLength() < 1)
				{
					return;
				}

				// Check for a bullet at the beginning of the selection.
				if ((_evvirio.GetText(startIndex, 1)[0] == '·') && (_evvirio.GetFontName(startIndex, 1) == "Symbol"))
				{
					// Delete the bullet and the tab after it.
					if (_evvirio.GetTextLength() >= 2 && _evvirio.GetText(startIndex + 1, 1)[0] == '\t')
					{
						_evvirio.ExternalDeleteChars(startIndex, 2);
					}
					else
					{
						_evvirio.ExternalDeleteChars(startIndex, 1);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the baseline position for the current selection or at the insertion point.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionCharOffset")]
		[Category("Behavior")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float SelectionCharOffset
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.SelectionCharOffset;
				}

				var charOffset = _evvirio.GetCharOffset(SelectionStart, SelectionLength);

				if (charOffset == null)
				{
					return 0;
				}

				return (float)charOffset;
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectionCharOffset = value;
					return;
				}

				_evvirio.SetCharOffset(SelectionStart, SelectionLength, value);
			}
		}

		/// <summary>
		/// Gets or sets the ForeColor to apply to the current selection or insertion point.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionColor")]
		[Category("Appearance")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color SelectionColor
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.ForeColor;
				}

				var evvirioColor = _evvirio.GetTextColor(SelectionStart, SelectionLength);

				if (evvirioColor == null)
				{
					return Color.Empty;
				}

				if (evvirioColor is Color)
				{
					return (Color)evvirioColor;
				}

				var c = Color.FromArgb((int)evvirioColor);

				return c.A != 0 ? c : Color.Transparent;
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.ForeColor = value;
					return;
				}

				_evvirio.SetTextColor(SelectionStart, SelectionLength, value);
			}
		}

		/// <summary>
		/// Gets or sets the background color to apply to the current selection or insertion point.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionBackColor")]
		[Category("Appearance")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color SelectionBackColor
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.SelectionBackColor;
				}

				var evvirioColor = _evvirio.GetTextBackColor(SelectionStart, SelectionLength);

				var c = (evvirioColor == null) ? Color.Empty
					: ((evvirioColor is Color) ? (Color)evvirioColor
					 : Color.FromArgb((int)evvirioColor));

				return c.A != 0 ? c : Color.Transparent;
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectionBackColor = value;
					return;
				}

				_evvirio.SetTextBackColor(SelectionStart, SelectionLength, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the current selection is protected in an unsigned saved document (EvviRio only).
		/// This member has been deprecated.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionProtected")]
		[Category("Behavior")]
		[Obsolete("Do not use!", false)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectionProtected
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.SelectionProtected;
				}

				var isprotected = _evvirio.GetProtected(SelectionStart, SelectionLength);

				return (isprotected != null) && ((bool)isprotected);
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectionProtected = value;
					return;
				}


				_evvirio.SetProtected(SelectionStart, SelectionLength, value);
			}
		}

		/// <summary>
		/// Gets or sets the Font to apply to the current selection or insertion point.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionFont")]
		[Category("Appearance")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Font SelectionFont
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.SelectionFont;
				}

				var evvirioFont = _evvirio.GetFont(SelectionStart, SelectionLength);

				return evvirioFont != null ? evvirioFont as Font : Font;
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectionFont = value;
					return;
				}

				_evvirio.SetFont(SelectionStart, SelectionLength, value);
			}
		}

		/// <summary>
		/// Gets or sets the starting point of text selected in the control.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionStart")]
		[Category("Behavior")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionStart
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.SelectionStart;
				}

				return _selectionStart;
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectionStart = value;
					return;
				}

				_selectionStart = value;

				// The start is capped at the text length; negative values are not checked.
				if (_selectionStart > _evvirio.GetTextLength())
				{
					_selectionStart = _evvirio.GetTextLength();
				}
				if ((_selectionStart + _selectionLength) > _evvirio.GetTextLength())
				{
					_selectionLength = _evvirio.GetTextLength() - _selectionStart;
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of characters selected in the control (selection length).
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionLength")]
		[Category("Data")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionLength
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.SelectionLength;
				}

				return _selectionLength;
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectionLength = value;
					return;
				}

				_selectionLength = value;

				// The length is cut so the selection ends at the text end at most. Example: start
				// 8, length 5 on 10 characters gives length 2.
				if ((_selectionStart + _selectionLength) > _evvirio.GetTextLength())
				{
					_selectionLength = _evvirio.GetTextLength() - _selectionStart;
				}
			}
		}

		/// <summary>
		/// Specifies whether the <see cref="RichTextBox"/> will replace fields with values.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_AutoReplaceFields")]
		[Category("Behavior")]
		[DefaultValue(true)]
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
		/// Represents the left indent of the current selection (in inches).
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionIndent")]
		[Category("Appearance")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float SelectionIndent
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.SelectionIndent;
				}

				return (float)_evvirio.GetIndent(RichText.IndentType.Left, SelectionStart);
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectionIndent = value;
					return;
				}

				_evvirio.SetIndent(RichText.IndentType.Left, SelectionStart, SelectionLength, value);
			}
		}

		/// <summary>
		/// Gets or sets the right indent of the current selection, can be negative.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionRightIndent")]
		[Category("Appearance")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float SelectionRightIndent
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.SelectionRightIndent;
				}

				return (float)_evvirio.GetIndent(RichText.IndentType.Right, SelectionStart);
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectionRightIndent = value;
					return;
				}

				_evvirio.SetIndent(RichText.IndentType.Right, SelectionStart, SelectionLength, value);
			}
		}

		/// <summary>
		/// Gets or sets the hanging indent of the current selection, can be negative.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectionHangingIndent")]
		[Category("Appearance")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float SelectionHangingIndent
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.SelectionHangingIndent;
				}

				// The stored hanging indent has the opposite sign of this property, so the setter
				// negates it too.
				return -(float)_evvirio.GetIndent(RichText.IndentType.Hanging, SelectionStart);
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectionHangingIndent = value;
					return;
				}

				_evvirio.SetIndent(RichText.IndentType.Hanging, SelectionStart, SelectionLength, -value);
			}
		}

		/// <summary>
		/// Gets or sets the currently selected text in the control.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_SelectedText")]
		[Localizable(true)]
		[Category("Data")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectedText
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.SelectedText;
				}

				return _evvirio.GetText(_selectionStart, _selectionLength);
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectedText = value;
					return;
				}

				if (value != null)
				{
					_evvirio.SetPosition(_selectionStart);

					if (_selectionLength > 0)
					{
						_evvirio.ExternalDeleteChars(_selectionStart, _selectionLength);
					}

					_evvirio.ExternalInsertString(value);
				}
			}
		}

		/// <summary>
		/// This property holds the current text in this <see cref="RichTextBox"/> control, not including formatting information.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_Text")]
		[Localizable(true)]
		[Browsable(false)]
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Text
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.Text;
				}

				return _evvirio.Text;
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.Text = value;
					return;
				}

				// CRLF pairs become single LF before the text is stored.
				var text = value?.Replace("\r\n", "\n");
				_evvirio.Text = text;

				// Empty text does not clear HTML. With _htmlItem still set, Draw and Render go on
				// showing the HTML.
				if (string.IsNullOrEmpty(value))
				{
					return;
				}

				_html = null;
				_htmlItem = null;
			}
		}

		/// <summary>
		/// This property holds the current rich text in this <see cref="RichTextBox"/> control.
		/// Returns the complete rich text message, including all formatting codes.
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
				{
					return _designTarget.RTF;
				}

				return _evvirio.RTF;
			}

			set
			{
				if (_designTarget != null)
				{
					_designTarget.RTF = value;
					return;
				}

				_evvirio.Clear();
				_evvirio.RTF = value;

				// As with Text, an empty value leaves any loaded HTML in place.
				if (string.IsNullOrEmpty(value))
				{
					return;
				}

				_html = null;
				_htmlItem = null;
			}
		}

		/// <summary>
		/// This property represents the current HTML text of the this <see cref="RichTextBox"/> control.
		/// Returns the complete html-format message, including all formatting codes.
		/// </summary>
		[Browsable(false)]
		[Category("Data")]
		[Localizable(true)]
		public string Html
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.Html;
				}
				else
				{
					return _html;
				}
			}
			set
			{
				if (_designTarget != null)
				{
					_designTarget.Html = value;
					return;
				}

				// Null becomes an empty stream, which LoadHtmlData treats as whitespace and loads
				// as an empty RTF document.
				LoadHtmlData(value == null ? new MemoryStream() : new MemoryStream(Encoding.UTF8.GetBytes(value)));
			}
		}

		/// <summary>
		/// Specifies whether the control can increase its height, beyond its initial height, to accommodate its contents.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_CanGrow")]
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool CanGrow
		{
			get { return _canGrow; }
			set { _canGrow = value; }
		}

		/// <summary>
		/// Specifies whether the control can decrease its height to accommodate its contents.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_CanShrink")]
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool CanShrink
		{
			get { return _canShrink; }
			set { _canShrink = value; }
		}

		/// <summary>
		/// For internal usage.
		/// </summary>
		[Description("Internal use only")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object DesignTarget
		{
			set
			{
				_designTarget = value as IRichEditDesignTarget;
			}
		}

		/// <summary>
		/// The template RTF is captured only once, and only for unbound controls whose text
		/// contains fields. Bound controls, and controls without fields, clear it so
		/// UpdateFieldsValues keeps working on the live document.
		/// </summary>
		internal void PreserveStartValue()
		{
			if (string.IsNullOrEmpty(DataField) && _evvirio.GetFieldsCount() > 0)
			{
				if (string.IsNullOrEmpty(_rtfValueAtReportStart))
				{
					_rtfValueAtReportStart = _evvirio.RTF;
				}
			}
			else
			{
				_rtfValueAtReportStart = null;
			}
		}

		/// <summary>
		/// Each call hands out the next counter value, so identities start at 1 and never repeat;
		/// identity 0 stays reserved for the constructor's initial document.
		/// </summary>
		void IControlInternal.NewIdentity(int cookie)
		{
			_identityCounter++;
			_currentIdentity = _identityCounter;
			OnlyForTests_StateChanged?.Invoke("NewIdentity: " + _currentIdentity);
		}

		internal event Action<string> OnlyForTests_StateChanged;

		internal void UpdateFieldsValues(FieldCollection fCol)
		{
			if (AutoReplaceFields)
			{
				// Each record starts again from the saved template, so fields replaced by one
				// record's values are filled again on the next record instead of keeping the first
				// values.
				if (_rtfValueAtReportStart != null)
				{
					// The fresh document is not added to _rtfMap and not disposed here; QuickSave
					// clones it under the current identity.
					_evvirio = new RichText { EnableFields = true, RTF = _rtfValueAtReportStart };
				}

				_evvirio.UpdateRtfFields(fCol);
			}
		}

		void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
		{
			var g = cache.Graphics;
			var br = new RectangleF(m_location, m_size);
			br.Offset(offsetP);
			var drawRC = controlSite.ToDevice(br);

			br.Inflate(-PADDING * xMultiplier, -PADDING * yMultiplier);

			if (_backColor != Color.Transparent && _backColor != Color.Empty)
			{
				using (var backBrush = new SolidBrush(_backColor))
				{
					g.FillRectangle(backBrush, drawRC);
				}
			}
			if (_htmlItem != null)
			{
				EnsureMeasured();
				var state = g.Save();
				try
				{
					g.IntersectClip(drawRC);

					var matrix = g.Transform;
					var elements = matrix.Elements;

					// The canvas works in inches under the current transform. Dividing the
					// transform offset by DPI times scale turns device pixels back into inches,
					// and the item expects twips. Example: OffsetX 96 at 96 DPI and scale 1 with
					// br.X 0.5 gives (1 + 0.5) * 1440 = 2160 twips.
					_htmlItem.Location = new PointF(
						(matrix.OffsetX / (g.DpiX * elements[0]) + br.X) * TwipsPerInch,
						(matrix.OffsetY / (g.DpiY * elements[3]) + br.Y) * TwipsPerInch);

					var canvas = GraphicsCanvasFactory.Create(g, GraphicsUnit.Inch);

					if (_metricsProvider == null)
						_metricsProvider = new TextMetricsProvider();

					_htmlItem.Draw(new GraphicsRenderContext(new TargetDevice(TargetDeviceKind.All, InteractivityType.BuiltinHyperlinks, null, false, false), canvas, _metricsProvider,
						RenderersFactory.Instance, null, null, true, true, true));

					(canvas as IDisposable)?.Dispose();
				}
				finally
				{
					g.Restore(state);
				}
			}
			else
			{
				_evvirio.Multiline = Multiline;

				var oldClip = g.Save();
				try
				{
					g.IntersectClip(drawRC);
					_evvirio.Render(g, br.Location, m_size.Width, 0, m_size.Height);
				}
				finally
				{
					g.Restore(oldClip);
				}
			}
		}

		void IControlInternal.Render(GraphicsCache cache, Document.Section.Page page, PointF pageOffset, float startPos, float endPos)
		{
			var pageRc = new RectangleF(m_location, m_size);
			pageRc.Offset(pageOffset);

			page.ControlInfoBegin(ControlType.RichText, Name, pageRc);

			var destP = pageOffset + new SizeF(Location) + new SizeF(0, startPos);
			if (BackColor != Color.Transparent && BackColor != Color.Empty && endPos != startPos)
			{
				page.BackColor = BackColor;
				page.FillRect(destP.X, destP.Y, m_size.Width, endPos - startPos);
			}
			destP += new SizeF(PADDING * xMultiplier, PADDING * yMultiplier);

			if (_htmlItem != null)
			{
				EnsureMeasured();

				page.SaveClip();
				page.IntersectClip(destP.X, destP.Y, m_size.Width, endPos - startPos);

				// startPos is subtracted so content already shown on earlier pages moves above the
				// clip, and only the slice from startPos to endPos shows.
				_htmlItem.Location = new PointF(destP.X * TwipsPerInch, (destP.Y - startPos) * TwipsPerInch);

				if (_metricsProvider == null)
					_metricsProvider = new TextMetricsProvider();

				_htmlItem.Draw(new GraphicsRenderContext(new TargetDevice(TargetDeviceKind.All, InteractivityType.BuiltinHyperlinks, null, false, false), new Document.Section.Adapter.RdfCanvasAdapter(page), _metricsProvider,
					RenderersFactory.Instance, null, null, true, true, true));

				page.RestoreClip();
			}
			else
			{
				_evvirio.Multiline = Multiline;

				// Page text state may be left over from controls drawn earlier; it is reset so
				// RenderToPage starts from neutral, left-aligned, word-wrapped settings.
				page.CharacterSpacing = 0;
				page.LineSpacing = 0;
				page.TextAngle = 0;
				page.TextRenderHint = TextRenderHint.None;
				page.VerticalTextAlignment = VerticalTextAlignment.Top;
				page.VerticalText = false;
				page.RightToLeft = false;
				page.TextAlignment = TextAlignment.Left;
				page.WrapMode = WrapMode.WordWrap;

				// About 1/36 inch, or 40 twips, is taken off the width, matching the inset used
				// when HTML content is measured in EnsureMeasured.
				_evvirio.RenderToPage(cache.Graphics, page, destP, m_size.Width - 0.027777778F * xMultiplier, startPos, endPos);
			}
		}

		private SizeF EnsureMeasured()
		{
			// HasSortedChildren is treated as "already laid out". InternalSizeChanged and new
			// loads reset the item so the next call measures it again.
			if (_htmlItem.HasSortedChildren)
			{
				return _htmlItem.Size;
			}

			_htmlItem.Reset();
			// Measurement area in twips after the same 40-twip inset. Example: a 3 x 1.5 inch box
			// with multipliers 1 gives (3 - 0.0278) * 1440 = 4280 by 2120 twips.
			return _htmlItem.Measure(new SizeF((m_size.Width - 0.027777778F * xMultiplier) * TwipsPerInch, (m_size.Height - 0.027777778F * yMultiplier) * TwipsPerInch));
		}

		internal override void InternalSizeChanged()
		{
			if (_htmlItem == null) return;

			_htmlItem.Reset();
		}

		bool IControlInternal.SupportsFlexSize()
		{
			return true;
		}

		bool IControlInternal.FlexSize(GraphicsCache cache, ref SizeF size)
		{
			if (!_canGrow && !_canShrink)
			{
				return false;
			}

			float newHeight;

			if (_htmlItem != null)
			{
				newHeight = EnsureMeasured().Height / TwipsPerInch;
			}
			else
			{
				_evvirio.Multiline = Multiline;
				newHeight = _evvirio.GetFormattedHeight(Size.Width - PADDING * xMultiplier * 2);
			}

			// Compares against the inner height without padding on both sides; when the heights
			// are equal, or the matching flag is off, the size is left unchanged and false is
			// returned.
			if (newHeight < Size.Height - PADDING * yMultiplier * 2)
			{
				if (_canShrink)
				{
					size.Height = newHeight + PADDING * yMultiplier * 2;

					return true;
				}
			}
			else if (newHeight > Size.Height - PADDING * yMultiplier * 2 && _canGrow)
			{
				size.Height = newHeight + PADDING * yMultiplier * 2;

				return true;
			}

			return false;
		}

		bool IControlInternal.CalcCut(ref float pos)
		{
			// HTML content gives no break position, so pos is accepted unchanged.
			if (_htmlItem != null)
				return true;

			// The cut is worked out in content coordinates without the top padding, then the
			// padding is added back so pos stays in control coordinates in inches.
			pos = _evvirio.CalcCut(Size.Width - PADDING * xMultiplier * 2, pos - PADDING * yMultiplier);
			pos = pos + PADDING * yMultiplier; // IN INCHES

			return true;
		}

		bool IControlInternal.CanCut(float pos)
		{
			return true;
		}

		void IControlInternal.SetDefaultBoundValue(object val)
		{
			if (val == null || val is DBNull)
			{
				// Null or DBNull clears both the rich text and the plain text so nothing from the
				// previous record stays.
				RTF = null;
				Text = string.Empty;
				_html = null;
				_htmlItem = null;
				return;
			}

			// A value is taken as HTML only when it starts with "<html>" after leading whitespace,
			// ignoring case; otherwise a leading "{" selects RTF and anything else is plain text.
			if (val is string s && s.TrimStart().StartsWith("<html>", StringComparison.InvariantCultureIgnoreCase))
			{
				Html = s;
				return;
			}

			var str = val.ToString();
			if (str.TrimStart().StartsWith("{"))
			{
				RTF = str;
			}
			else
			{
				Text = str;
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by this <see cref="RichTextBox"/> and optionally releases
		/// the managed resources.
		/// </summary>
		protected override void Dispose(bool bdisposing)
		{
			// Every snapshot in _rtfMap is disposed, including the one _evvirio may point to. A
			// _evvirio created later and not yet saved is not in the map.
			base.Dispose(bdisposing);

			foreach (var richText in _rtfMap.Values)
			{
				richText.Dispose();
			}

			_rtfMap.Clear();
			_htmlMap.Clear();
			_html = null;
			_htmlItem = null;
			_metricsProvider?.Dispose();
			_metricsProvider = null;
		}

		/// <summary>
		/// Determines rich-text type based on file extension.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static RichTextType DetectType(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return RichTextType.Rtf;
			}

			// Only trailing whitespace is trimmed. Unknown or missing extensions are read as RTF.
			var path = fileName.TrimEnd();
			if (path.EndsWith(".html", StringComparison.InvariantCultureIgnoreCase)
				|| path.EndsWith(".htm", StringComparison.InvariantCultureIgnoreCase))
			{
				return RichTextType.Html;
			}

			if (path.EndsWith(".txt", StringComparison.InvariantCultureIgnoreCase))
			{
				return RichTextType.Text;
			}

			return RichTextType.Rtf;
		}

		/// <summary>
		/// This property loads a file
		/// </summary>
		/// <param name="fileName">file name</param>
		[Obsolete("This method has been deprecated. Please use Load(Stream stream, RichTextType type)", false)]
		[DescriptionRes("Desc_RichTextBox_LoadFile")]
		public void LoadFile(string fileName)
		{
			using (var stream = File.OpenRead(fileName))
				Load(stream, DetectType(fileName));
		}

		/// <summary>
		/// This method loads RTF formatted text from an input stream.
		/// </summary>
		/// <param name="stream">the stream to retrieve the RTF text from</param>
		[DescriptionRes("Desc_RichTextBox_LoadFile")]
		[Obsolete("This method has been deprecated. Please use Load(Stream stream, RichTextType type)", false)]
		public void LoadFile(Stream stream)
		{
			Load(stream, RichTextType.Rtf);
		}

		/// <summary>
		/// This method loads formatted text from an input stream.
		/// </summary>
		/// <param name="stream">the stream to retrieve the RTF text from</param>
		/// <param name="type">the type of text to load</param>
		public void Load(Stream stream, RichTextType type)
		{
			if (_designTarget != null)
			{
				_designTarget.LoadFile(stream, type);
				return;
			}

			switch (type)
			{
				case RichTextType.Rtf:
				case RichTextType.Text:
					_evvirio = new RichText { RTBWidth = Size.Width, EnableFields = true, ResourceLocator = ResourceLocator };
					_evvirio.LoadFile(stream);
					_htmlItem = null;
					_html = null;
					break;

				case RichTextType.Html:
					LoadHtmlData(stream);
					break;
			}
		}

		private ResourceLocator ResourceLocator
		{
			get
			{
				var section = m_theReport as SectionReport;
				// While the report is initializing, or is not a section report, the locator comes
				// from the designer site, if there is one.
				if (section == null || section.Initializing)
					return (ResourceLocator)((IComponent)this).Site?.GetService(typeof(ResourceLocator));
				var resLoc = section.ResourceLocator;
				return resLoc ?? (ResourceLocator)((IComponent)this).Site?.GetService(typeof(ResourceLocator));
			}
		}

		/// <summary>
		/// This method is used to replace a text within the RichTextBox with a field with the given name.
		/// </summary>
		/// <param name="fieldName">a stinrg indicating the name of the field to be replaced</param>
		[DescriptionRes("Desc_RichTextBox_InsertField")]
		public void InsertField(string fieldName)
		{
			// Empty or whitespace-only names insert nothing.
			if (string.IsNullOrEmpty(fieldName) || fieldName.Trim().Length == 0)
			{
				return;
			}

			SelectionLength = 0;
			// The field is inserted at the caret as "[!name]", and PrepareFields then turns the
			// marker into a field.
			SelectedText = $"[!{fieldName}]";
			SelectionLength = fieldName.Length;

			_evvirio.PrepareFields();
		}

		/// <summary>
		/// This method is used to replace a certain field with a specified text
		/// </summary>
		/// <param name="fieldName">field name</param>
		/// <param name="replaceText">text to replace field with</param>
		[DescriptionRes("Desc_RichTextBox_ReplaceField")]
		public void ReplaceField(string fieldName, string replaceText)
		{
			if (_evvirio != null)
			{
				_evvirio.ReplaceField(fieldName, replaceText ?? "");
			}
		}

		/// <summary>
		/// Searches the current document for the character set supplied (the chars argument).
		/// </summary>
		/// <param name="characterSet">
		/// Set the chars argument equal to an array of characters containing the characters you want to search for.
		/// The method returns as soon as a match is found with any of the characters in the chars array.
		/// </param>
		/// <returns>Returns the zero-based index value of the character set found or –1 if no characters in the set were found.</returns>
		[DescriptionRes("Desc_RichTextBox_Find")]
		public int Find(char[] characterSet)
		{
			return _evvirio.Find(characterSet);
		}

		/// <summary>
		/// <see cref="int Find(string)"/>
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_Find")]
		public int Find(string str)
		{
			return _evvirio.Find(str, 0);
		}

		/// <summary>
		/// <see cref="int Find(string)"/>
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_Find")]
		public int Find(string str, int start)
		{
			return _evvirio.Find(str, start);
		}

		/// <summary>
		/// Searches the current document for the string (the str argument) at the specified character position with a given search setting.
		/// </summary>
		/// <param name="str">Specifies a string of text to search for in the document.</param>
		/// <param name="start">Specifies a zero-based character index in the text at which to start searching.</param>
		/// <param name="findOptions">Specifies options that determine how the search will be conducted.</param>
		/// <returns>Returns the character index of the search-string match or –1 if the search-string is not found.</returns>
		[DescriptionRes("Desc_RichTextBox_Find")]
		public int Find(string str, int start, FindOptions findOptions)
		{
			return _evvirio.Find(str, start, (RichText.FindOptions)findOptions);
		}

		/// <summary>
		/// Clears everything in the RichTextBox.
		/// </summary>
		[DescriptionRes("Desc_RichTextBox_Clear")]
		public void Clear()
		{
			if (_designTarget != null)
			{
				_designTarget.Clear();
				return;
			}

			_html = null;
			_htmlItem = null;
			_evvirio.Clear();
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void RenderInternal(Document.Section.Page page)
		{
			using (var refGraphics = SafeGraphics.CreateReferenceGraphics())
			{
				using (var cache = new GraphicsCache(refGraphics))
					((IControlInternal)this).Render(cache, page, new PointF(0, 0), 0, Bounds.Height);
			}
		}

		/// <summary>
		/// Write Rich Text Box properties into an XML node.
		/// </summary>
		/// <param name="controlNode">The control node.</param>
		/// <returns>true if it succeeds, false if it fails.</returns>
		protected override bool WriteXml(XmlElement controlNode)
		{
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.RTF");

			if (!base.WriteXml(controlNode))
			{
				return false;
			}

			if (_isMultiLine != true)
			{
				ARUtils.WriteBoolAttr(controlNode, "Multiline", _isMultiLine);
			}

			if (_canGrow != true)
			{
				ARUtils.WriteBoolAttr(controlNode, "CanGrow", _canGrow);
			}

			if (_canShrink != false)
			{
				ARUtils.WriteBoolAttr(controlNode, "CanShrink", _canShrink);
			}

			if (_autoReplaceFields != false)
			{
				ARUtils.WriteBoolAttr(controlNode, "AutoReplaceFields", _autoReplaceFields);
			}

			if (_maxLength != 0)
			{
				ARUtils.WriteI4Attr(controlNode, "MaxLength", _maxLength);
			}

			if (_backColor == Color.Transparent)
			{
				ARUtils.WriteI4Attr(controlNode, "BackStyle", 0);
			}
			else
			{
				ARUtils.WriteI4Attr(controlNode, "BackStyle", 1);
				ARUtils.WriteI4Attr(controlNode, "BackColor", ARUtils.ColorToRGBInt(_backColor));
			}

			string val = _evvirio.RTF;

			if (string.IsNullOrEmpty(val))
			{
				// An empty document is saved as a fixed minimal RTF body, so the Data node always
				// holds a parseable document.
				val = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fnil\\fcharset0 Arial;}}{\\*\\generator Msftedit 5.41.21.2510;}\\viewkind4\\uc1\\pard\\sa200\\sl276\\slmult1\\lang9\\f0\\fs22 \\par}";
				// With HTML content the RTF is derived from the HTML. If that conversion fails,
				// the empty body above is kept and the HTML itself is still written below.
				if (!string.IsNullOrEmpty(_html))
				{
					try
					{
						var rtf = new RichText { RTBWidth = Size.Width, EnableFields = true, ResourceLocator = ResourceLocator, Html = _html };
						val = rtf.RTF;
					}
					catch { }
				}
			}
			char[] content = ARUtils.HexReader.EncodeASCII(val);
			StringBuilder encodedContent = new StringBuilder();
			// ReadXml and LoadRtfData skip these 16 leading characters before decoding.
			encodedContent.Append("0000000000000000");
			encodedContent.Append(content);

			XmlCDataSection dataNode = controlNode.OwnerDocument.CreateCDataSection(encodedContent.ToString());
			XmlNode childNode = controlNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Data", "");
			childNode.AppendChild(dataNode);
			controlNode.AppendChild(childNode);

			// HTML is stored base64-encoded UTF-8. ReadXml prefers this node over Data when both
			// are present.
			if (!string.IsNullOrEmpty(_html))
			{
				XmlNode htmlNode = controlNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Html", "");
				htmlNode.InnerText = Convert.ToBase64String(Encoding.UTF8.GetBytes(_html));
				controlNode.AppendChild(htmlNode);
			}

			return true;
		}

		/// <summary>
		/// Read Rich Text Box properties from the xml node.
		/// </summary>
		/// <param name="controlNode">The control node.</param>
		/// <returns>true if it succeeds, false if it fails.</returns>
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			_isMultiLine = true;
			XmlNames.ReadBool(controlNode, "Multiline", ref _isMultiLine);

			_canGrow = true;
			XmlNames.ReadBool(controlNode, "CanGrow", ref _canGrow);
			_canShrink = false;
			XmlNames.ReadBool(controlNode, "CanShrink", ref _canShrink);

			// A missing attribute here reads as false, while a new instance defaults to true.
			// WriteXml likewise writes the attribute only when it is true.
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
					// BackStyle 1 without a BackColor attribute gives white; any other BackStyle
					// gives transparent.
					_backColor = Color.White;

					if (XmlNames.ReadInt32(controlNode, "BackColor", ref backStyle))
					{
						_backColor = ARUtils.RGBIntToColor(backStyle);
					}
				}
			}

			string hexData = null;
			string html = null;
			foreach (XmlNode childNode in controlNode.ChildNodes)
			{
				if (childNode.Name == "Data")
				{
					hexData = childNode.InnerText;
				}

				if (childNode.Name == "Html")
				{
					html = childNode.InnerText;
				}
			}

			if (!string.IsNullOrEmpty(html))
			{
				LoadHtmlData(new MemoryStream(Convert.FromBase64String(html)));
			}
			else if (!string.IsNullOrEmpty(hexData) && hexData.Length >= 16)
			{
				LoadRtfData(hexData);
			}

			RaiseOnComponentChanged();
			return true;
		}

		/// <summary>
		/// Each call starts a new RichText. The previous one is not disposed here, and it is not
		/// added to the map either.
		/// </summary>
		private void LoadHtmlData(Stream value)
		{
			_evvirio = new RichText { RTBWidth = Size.Width, EnableFields = true, ResourceLocator = ResourceLocator };

			var reader = new StreamReader(value, Encoding.UTF8);
			_html = reader.ReadToEnd();
			// The stream is rewound after reading so the fallbacks below can read it again from
			// the start. This needs a seekable stream.
			value.Position = 0;
			_htmlItem = null;

			// Empty HTML, or a request to convert HTML to RTF, goes straight into the RTF document
			// and leaves _htmlItem null, so later drawing uses the RTF path.
			if (ConvertHtmlToRtf || string.IsNullOrWhiteSpace(_html))
			{
				_evvirio.LoadHtmlStream(value, Encoding.UTF8);
				return;
			}

			try
			{
				if (_metricsProvider == null)
					_metricsProvider = new TextMetricsProvider();

				// If building the layout item fails, or it returns null, the same HTML is loaded
				// as RTF instead.
				_htmlItem = ContainingBlockFactory.Create(_html, ResourceLocator, _metricsProvider, new ImageLocator(ResourceLocator), () => new SizeF(Width * TwipsPerInch, Height * TwipsPerInch));

				if (_htmlItem == null)
				{
					_evvirio.LoadHtmlStream(value, Encoding.UTF8);
				}
			}
			catch (Exception)
			{
				_evvirio.LoadHtmlStream(value, Encoding.UTF8);
			}
		}

		private void LoadRtfData(string hexData)
		{
			// The first 16 characters are a header that is skipped; data shorter than that is
			// ignored.
			if (!string.IsNullOrEmpty(hexData) && hexData.Length >= 16)
			{
				var s = ARUtils.HexReader.ConvertToStream(hexData, 16);
				var chars = new char[s.Length];
				var bytes = new byte[s.Length];
				s.Read(bytes, 0, (int)s.Length);
				for (int i = 0; i < s.Length; i++)
				{
					var c = (char)bytes[i];
					// Zero bytes become spaces so the RTF string has no embedded nulls.
					if (c == 0)
						c = ' ';
					chars[i] = c;
				}

				_evvirio.Clear();
				_evvirio.RTF = new string(chars);
			}
		}

		//notice, _evvirio will be changed, which only RTF could be put into _evvirio
		internal void OnlyForTests_QuickLoad(BinaryReader binReader)
		{
			QuickLoad(binReader);
		}

		// ARCHIVE FORMAT :
		//-- Base archive control info
		//boolean : multiline
		//boolean : canGrow
		//boolean : canShrink
		//boolean : autoReplaceFields
		//4-byte signed int : maxLength
		//4-byte signed int : backColor ARGB
		//4-byte signed int : current control identity
		protected override void QuickSave(BinaryWriter binWriter)
		{
			base.QuickSave(binWriter);
			binWriter.Write(_isMultiLine);
			binWriter.Write(_canGrow);
			binWriter.Write(_canShrink);
			binWriter.Write(_autoReplaceFields);
			binWriter.Write(_maxLength);
			binWriter.Write(_backColor.ToArgb());
			binWriter.Write(_currentIdentity);
			if (_htmlItem != null)
			{
				// HTML content is stored by identity as a string only; it is rewritten when this
				// identity has no entry yet or when the identity changed since the last QuickLoad.
				if (!_htmlMap.ContainsKey(_currentIdentity) || _currentIdentity != _previousIdentity)
				{
					_htmlMap[_currentIdentity] = _html;
				}
				// With HTML loaded, the RTF snapshot map is left alone and the test notification
				// below is not raised.
				return;
			}
			else if (!_rtfMap.ContainsKey(_currentIdentity))
			{
				// A clone is stored rather than _evvirio itself, so later edits to the live
				// document do not alter the saved snapshot for this identity.
				_rtfMap[_currentIdentity] = (RichText)_evvirio.Clone();
			}
			else if (_currentIdentity != _previousIdentity && _rtfMap[_currentIdentity] != _evvirio)
			{
				// The old snapshot is disposed before replacement because the map owns every
				// RichText it holds, and Dispose releases them all.
				_rtfMap[_currentIdentity].Dispose();
				_rtfMap[_currentIdentity] = (RichText)_evvirio.Clone();
			}
			OnlyForTests_StateChanged?.Invoke("QuickSave: " + _currentIdentity);
		}

		//notice, _evvirio will be changed, which only RTF could be put into _evvirio
		//notice, _currentIdentity could be zero after the 1st calling to QuickLoad,
		//so do not call QuickSave if you can not sure _currentIdentity had been allocated.
		internal void OnlyForTests_QuickSave(BinaryWriter binWriter)
		{
			QuickSave(binWriter);
		}

		protected override void QuickLoad(BinaryReader binReader)
		{
			RichText evvirioPrevious = _evvirio;
			OnlyForTests_StateChanged?.Invoke("QuickLoad1: " + _currentIdentity);
			base.QuickLoad(binReader);
			_isMultiLine = binReader.ReadBoolean();
			_canGrow = binReader.ReadBoolean();
			_canShrink = binReader.ReadBoolean();
			_autoReplaceFields = binReader.ReadBoolean();
			_maxLength = binReader.ReadInt32();
			_backColor = Color.FromArgb(binReader.ReadInt32());
			//MARK if the backColor is previously set to Transparent, its Argb value could changed.
			//to keep the color, setting to Transparent before the reading Color back.
			if (_backColor.ToArgb() == Color.Transparent.ToArgb())
			{
				_backColor = Color.Transparent;
			}
			// The identity read next replaces the current one; the old value is kept so the next
			// QuickSave can tell whether this pass moved to a different identity and must
			// re-snapshot.
			_previousIdentity = _currentIdentity;
			_currentIdentity = binReader.ReadInt32();
			// The HTML branch assumes HTML was already loaded before this pass; if no snapshot
			// exists for the identity, or it matches the current HTML, the current item is kept as
			// is.
			if (_htmlItem != null)
			{
				string value;
				if (_htmlMap.TryGetValue(_currentIdentity, out value) && _html != value)
				{
					_html = value;
					_htmlItem = ContainingBlockFactory.Create(value, ResourceLocator, _metricsProvider, new ImageLocator(ResourceLocator), () => new SizeF(Width * TwipsPerInch, Height * TwipsPerInch));
				}
				return;
			}
			else
			{
				// On a hit, _evvirio becomes the stored snapshot object itself, not a copy, so
				// edits made afterwards also change that map entry.
				if (_rtfMap.TryGetValue(_currentIdentity, out var rtfApplied))
				{
					// If no snapshot exists for this identity, _evvirio keeps whatever content it
					// had before the load.
					_evvirio = rtfApplied;
				}
			}
			OnlyForTests_StateChanged?.Invoke("QuickLoad2: " + _currentIdentity);
			if (!ReferenceEquals(_evvirio, evvirioPrevious))
			{
				OnlyForTests_StateChanged?.Invoke("QuickLoad3: evvirio was updated");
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
				{
					return new ImageInfo();
				}

				if (image.Source == ImageSource.External && image.Value is string resName)
				{
					var resource = _resourceLocator.GetResource(new ResourceInfo(resName));

					// The resource stream is read in one call into a buffer of its full length; if
					// no resource value exists, an empty ImageInfo is returned.
					if (resource.Value != null)
					{
						var bytes = new byte[resource.Value.Length];
						resource.Value.Read(bytes, 0, bytes.Length);

						return new ImageInfo(new MemoryStream(bytes), ImageHelper.GetMimeType(bytes));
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

		///<summary>
		/// Defines type of the RTF stream.
		///</summary>
		public enum RichTextStreamType
		{
			PlainText = 0,
			UnicodePlainText = 1,
			RichText = 2,
		}

		///<summary>
		/// Specifies what type of search to perform on the <see cref="RichText"/> control.
		///</summary>
		public enum FindOptions
		{
			None = 0,
			MatchCase = 1,
			Reverse = 2,
			WholeWord = 3,
		}
	}
}
