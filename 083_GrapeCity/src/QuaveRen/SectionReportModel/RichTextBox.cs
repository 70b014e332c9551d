/*
 * Wraps a rich-text engine as a report control that is edited at design time, bound to data,
 * drawn, measured for growth and page breaks, and saved to XML or a binary snapshot. When a
 * design-time editor is attached through DesignTarget, most properties forward to it; otherwise
 * they act on the current engine instance over the SelectionStart/SelectionLength range.
 * PreserveStartValue snapshots RTF that contains fields so UpdateFieldsValues can rebuild from it
 * on each pass. QuickSave and QuickLoad pair the saved state with an identity key, and keep cloned
 * engine instances per identity in a map that Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Summary description for RichtextBox.
	/// </summary>
	[DescriptionRes("Desc_RichTextBox")]
	[ToolboxBitmap(typeof(Resources), "Resources.RichTextBox.bmp")]
	[DisplayNameFromResource("RichTextBoxDisplayName")]
	[DefaultProperty("Name")]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportRichEditDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
	[Controls.Design.DefaultSize(3f, 1.5f)]
	[ToolboxItem(true)]
	public sealed class RichTextBox : ARControl, Controls.IControlInternal
	{
		/// <summary>
		/// Design-time editor; when non-null, most properties read and write through it instead of
		/// the engine, so their values depend on which side is active.
		/// </summary>
		private IRichEditDesignTarget _designTarget;

		private bool _canShrink;
		private Color _backColor = Color.Transparent;
		private bool _autoReplaceFields = true;
		private Font _font;
		private int _maxLength;
		private bool _canGrow = true;
		private int _selectionLength;
		private int _selectionStart;
		/// <summary>
		/// RTF captured by PreserveStartValue; when non-null, UpdateFieldsValues rebuilds the
		/// engine from it before replacing fields.
		/// </summary>
		private string _rtfValueAtReportStart;
		private float _bulletIndent = DefaultBulletIndent;
		private Color _foreColor = Color.Black;
		private const float DefaultWidth = 3f;
		private const float DefaultHeight = 1.5f;
		private const float DefaultBulletIndent = 0.5f;
		private bool _isMultiLine = true;
		/// <summary>
		/// The engine instance all non-designer members work on; Load, UpdateFieldsValues and
		/// QuickLoad can swap it for another instance.
		/// </summary>
		private DataDynamics.EvviRio.RichText _evvirio;
		/// <summary>
		/// Engine instances keyed by identity, filled by the constructor and QuickSave, read by
		/// QuickLoad, and disposed by Dispose.
		/// </summary>
		private readonly IDictionary<int, DataDynamics.EvviRio.RichText> _rtfMap = new Dictionary<int, DataDynamics.EvviRio.RichText>();
		/// <summary>
		/// Identity whose engine state is current; QuickSave writes it and QuickLoad replaces it
		/// with the stored value.
		/// </summary>
		private int _currentIdentity;
		/// <summary>
		/// Identity that was current before the last QuickLoad; QuickSave compares it with the
		/// current one to decide whether to refresh the cached clone.
		/// </summary>
		private int _previousIdentity;
		/// <summary>
		/// Source of new identities; each NewIdentity call increments it, so identities start at 1
		/// and identity 0 belongs to the constructor's instance.
		/// </summary>
		private int _identityCounter;

		public RichTextBox()
		{
			m_size = new SizeF(DefaultWidth, DefaultHeight);
			_font = new Font("Arial", 10.0f);
			_evvirio = new DataDynamics.EvviRio.RichText();
			_evvirio.EnableFields = true;
			// Registers the initial engine under identity 0 so QuickLoad can return to it and
			// Dispose releases it.
			_rtfMap[_currentIdentity] = _evvirio;
		}

		[DefaultValue(typeof(Color), "Transparent")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[Category("Appearance")]
        [DescriptionRes("Desc_RichTextBox_BackColor")]
		public Color BackColor
		{
			get { return _backColor; }
			set
			{
				// The local field is always updated as well, because Draw, Render and WriteXml
				// read _backColor directly.
				if (_designTarget != null)
					_designTarget.BackColor = value;
				_backColor = value;
			}
		}

		[Browsable(false)]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[DefaultValue(typeof(Color), "Black")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[Category("Appearance")]
        [DescriptionRes("Desc_RichTextBox_ForeColor")]
		public Color ForeColor
		{
			get
			{
				// Unlike BackColor, the value lives in only one place: the designer when attached,
				// otherwise the field.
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

		[DescriptionRes("Desc_RichTextBox_Font")]
		[Category("Appearance")]
		[Browsable(false)]
		public Font Font
		{
			get
			{
				// With a designer attached, the control font is the font of the editor's current
				// selection.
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

		[DescriptionRes("Desc_RichTextBox_BulletIndent")]
		[Browsable(false)]
		[DefaultValue(DefaultBulletIndent)]
		[Category("Behavior")]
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

		[Category("Data")]
		[DefaultValue(0)]
		[DescriptionRes("Desc_RichTextBox_MaxLength")]
		public int MaxLength
		{
			get
			{
				return _maxLength;
			}
			set
			{
				_maxLength = value;
				// Negative values are clamped, so MaxLength is never below 0; for example, setting
				// -5 stores 0.
				if (_maxLength < 0)
					_maxLength = 0;
			}
		}


		[Category("Behavior")]
		[DefaultValue(typeof (TextAlignment), "Left")]
		[Browsable(false)]
		[DescriptionRes("Desc_RichTextBox_SelectionAlignment")]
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
					return;
				}
				// Without a designer, an empty selection makes the setter do nothing.
				if (SelectionLength <= 0)
					return;
				byte align;
				// Maps the alignment to the engine's byte code: Left and any other value give 0,
				// Right 1, Center 2, Justify 3.
				switch (value)
				{
					case TextAlignment.Center:
						align = 2;
						break;
					case TextAlignment.Right:
						align = 1;
						break;
					case TextAlignment.Justify:
						align = 3;
						break;
					default:
						align = 0;
						break;
				}
				_evvirio.SetJustify(SelectionStart, SelectionLength, align);
			}
		}

		[DefaultValue(true)]
		[DescriptionRes("Desc_RichTextBox_Multiline")]
		[Category("Behavior")]
		public bool Multiline
		{
			get {return _isMultiLine;}
			set {_isMultiLine = value;}
		}

		[Browsable(false)]
		[Category("Appearance")]
		[DescriptionRes("Desc_RichTextBox_SelectionBullet")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectionBullet
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionBullet;
				return false;
			}
			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectionBullet = value;
					return;
				}
				// Bullets are placed at the start of the paragraph containing SelectionStart, not
				// at the selection itself.
				int bulletStart = _evvirio.GetParagraphStartPosition(SelectionStart);
				if (value)
				{
					// Inserts the bullet character and a tab and gives both the Symbol font,
					// unless the paragraph already begins with a bullet; in that case only the
					// bullet's font is reset to Symbol.
					if (_evvirio.GetTextLength() == 0 || _evvirio.GetText(bulletStart, 1)[0] != '\u00B7')
					{
						_evvirio.ExternalInsertChar(bulletStart, '\u00B7');	//insert bullet
						_evvirio.ExternalInsertChar(bulletStart + 1, '\t');	// insert tab
						_evvirio.SetFontName(bulletStart, 2, "Symbol");			// set symbol font
					}
					else
						_evvirio.SetFontName(bulletStart, 1, "Symbol");
				}
				else
				{
					// Removal only happens when the paragraph starts with a bullet in the Symbol
					// font; the following tab is removed with it when present, giving 2 characters
					// deleted instead of 1.
					if (_evvirio.GetTextLength() < 1)
						return;
					if (_evvirio.GetText(bulletStart, 1)[0] == '\u00B7')
					{
						string ss = _evvirio.GetFontName(bulletStart, 1);
						if (ss == "Symbol")
						{
							if (_evvirio.GetTextLength() >= 2 && _evvirio.GetText(bulletStart + 1, 1)[0] == '\t')
								_evvirio.ExternalDeleteChars(bulletStart, 2);
							else
								_evvirio.ExternalDeleteChars(bulletStart, 1);
						}
					}
				}
			}
		}

		[Category("Behavior")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionRes("Desc_RichTextBox_SelectionCharOffset")]
		public float SelectionCharOffset
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionCharOffset;
				object offset = _evvirio.GetCharOffset(SelectionStart, SelectionLength);
				// A null result from the engine is reported as a zero offset.
				if (offset == null)
					return 0;
				return (float)offset;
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

		[Browsable(false)]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionRes("Desc_RichTextBox_SelectionColor")]
		public Color SelectionColor
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.ForeColor;
				// The engine can return null, a Color, or an int holding an ARGB value; an ARGB
				// value with zero alpha is returned as Transparent.
				object color = _evvirio.GetTextColor(SelectionStart, SelectionLength);
				if (color == null)
					return Color.Empty;
				if (color is Color)
					return (Color)color;
				Color aColor = Color.FromArgb((int)color);
				return aColor.A != 0 ? aColor : Color.Transparent;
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

		[DescriptionRes("Desc_RichTextBox_SelectionBackColor")]
		[Category("Appearance")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color SelectionBackColor
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionBackColor;
				object color = _evvirio.GetTextBackColor(SelectionStart, SelectionLength);
				// Null maps to Color.Empty, whose alpha is 0, so the final check returns
				// Transparent both for null and for any zero-alpha color.
				Color result = color == null
								   ? Color.Empty
								   : color is Color ? (Color)color : Color.FromArgb((int)color);
				return result.A != 0 ? result : Color.Transparent;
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

		[DescriptionRes("Desc_RichTextBox_SelectionProtected")]
		[Obsolete("Do not use!")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("Behavior")]
		public bool SelectionProtected
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionProtected;
				// A null result from the engine reads as not protected.
				object isProtected = _evvirio.GetProtected(SelectionStart, SelectionLength);
				if (isProtected != null)
					return (bool)isProtected;
				return false;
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

		[Category("Appearance")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionRes("Desc_RichTextBox_SelectionFont")]
		public Font SelectionFont
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionFont;
				object font = _evvirio.GetFont(SelectionStart, SelectionLength);
				// Falls back to the control Font when the engine has no font for the range.
				if (font != null)
					return font as Font;
				return Font;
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

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("Behavior")]
		[DescriptionRes("Desc_RichTextBox_SelectionStart")]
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
					_selectionStart = value;
					// Clamps the start to the text length, then trims the length so the range ends
					// at the text end; with 10 characters and a length of 5, setting 8 gives start
					// 8 and length 2, and setting 15 gives start 10 and length 0.
					if (_selectionStart > _evvirio.GetTextLength())
						_selectionStart = _evvirio.GetTextLength();
					if (_selectionStart + _selectionLength > _evvirio.GetTextLength())
						_selectionLength = _evvirio.GetTextLength() - _selectionStart;
				}
			}
		}

		[Browsable(false)]
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionRes("Desc_RichTextBox_SelectionLength")]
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
					int textLength = _evvirio.GetTextLength();
					// Trims the length to the text end; with 10 characters and start 7, setting 6
					// stores 3.
					if (_selectionStart + _selectionLength > textLength)
						_selectionLength = textLength - _selectionStart;
				}
			}
		}

		[DefaultValue(true)]
		[Category("Behavior")]
		[DescriptionRes("Desc_RichTextBox_AutoReplaceFields")]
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
				return (float)_evvirio.GetIndent(DataDynamics.EvviRio.RichText.IndentType.Left, SelectionStart);
			}
			set
			{
				if (_designTarget != null)
					_designTarget.SelectionIndent = value;
				else
					_evvirio.SetIndent(DataDynamics.EvviRio.RichText.IndentType.Left, SelectionStart, SelectionLength, value);
			}
		}

		[Browsable(false)]
		[Category("Appearance")]
		[DescriptionRes("Desc_RichTextBox_SelectionRightIndent")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float SelectionRightIndent
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionRightIndent;
				return (float)_evvirio.GetIndent(DataDynamics.EvviRio.RichText.IndentType.Right, SelectionStart);
			}
			set
			{
				if (_designTarget != null)
					_designTarget.SelectionRightIndent = value;
				else
					_evvirio.SetIndent(DataDynamics.EvviRio.RichText.IndentType.Right, SelectionStart, SelectionLength, value);
			}
		}

		[Category("Appearance")]
		[DescriptionRes("Desc_RichTextBox_SelectionHangingIndent")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public float SelectionHangingIndent
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectionHangingIndent;
				return -(float)_evvirio.GetIndent(DataDynamics.EvviRio.RichText.IndentType.Hanging, SelectionStart);
			}
			set
			{
				if (_designTarget != null)
					_designTarget.SelectionHangingIndent = value;
				else
					_evvirio.SetIndent(DataDynamics.EvviRio.RichText.IndentType.Hanging, SelectionStart, SelectionLength, -value);
			}
		}

		[Browsable(false)]
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionRes("Desc_RichTextBox_SelectedText")]
		[Localizable(true)]
		public string SelectedText
		{
			get
			{
				if (_designTarget != null)
					return _designTarget.SelectedText;
				// Reads the stored selection fields directly rather than the SelectionStart and
				// SelectionLength properties.
				return _evvirio.GetText(_selectionStart, _selectionLength);
			}
			set
			{
				if (_designTarget != null)
				{
					_designTarget.SelectedText = value;
					return;
				}
				// A null value leaves the text unchanged; otherwise the selection is deleted and
				// the value is inserted where it started.
				if (value != null)
				{
					_evvirio.SetPosition(_selectionStart);
					if (_selectionLength > 0)
						_evvirio.ExternalDeleteChars(_selectionStart, _selectionLength);
					_evvirio.ExternalInsertString(value);
				}
			}
		}

		[Category("Data")]
		[DescriptionRes("Desc_RichTextBox_Text")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Localizable(true)]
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
				{
					_designTarget.Text = value;
					return;
				}
				string s = value;
				// Carriage-return/line-feed pairs are reduced to line feeds before reaching the
				// engine, so "a\r\nb" is stored as "a\nb".
				if (s != null)
					s = s.Replace("\r\n", "\n");
				_evvirio.Text = s;
			}
		}

		[Browsable(false)]
		[Localizable(true)]
		[DescriptionRes("Desc_RichTextBox_RTF")]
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
					// Clears before assigning so no earlier content survives the new RTF.
					_evvirio.Clear();
					_evvirio.RTF = value;
				}
			}
		}

		[Browsable(false)]
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(true)]
		public string Html
		{
			get
			{
				return _evvirio.Html;
			}
			// HTML is always parsed by the engine, even with a designer attached; the result is
			// then copied to the designer as RTF.
			set
			{
				// Gives the engine the control width and the site's resource locator before
				// parsing.
				_evvirio.RTBWidth = Size.Width;
				_evvirio.Clear();
				_evvirio.ResourceLocator = ResourceLocator;
				_evvirio.Html = value;
				if (_designTarget != null)
					_designTarget.RTF = _evvirio.RTF;
			}
		}

		[DefaultValue(true)]
		[Category("Behavior")]
		[DescriptionRes("Desc_RichTextBox_CanGrow")]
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


		[Description("Internal use only")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object DesignTarget
		{
			// Any object that is not an IRichEditDesignTarget, including null, detaches the
			// designer.
			set { _designTarget = value as IRichEditDesignTarget; }
		}

		internal void PreserveStartValue()
		{
			// A snapshot is only kept when the control is unbound and its text holds fields; a
			// non-empty snapshot is kept across calls, and any other case clears it.
			if (string.IsNullOrEmpty(DataField) && _evvirio.GetFieldsCount() > 0)
			{
				if (!string.IsNullOrEmpty(_rtfValueAtReportStart)) return;
				_rtfValueAtReportStart = _evvirio.RTF;
			}
			else
				_rtfValueAtReportStart = null;
		}

		void Controls.IControlInternal.NewIdentity(int cookie)
		{
			// The new identity comes from the internal counter; the cookie argument does not
			// affect it.
			_identityCounter++;
			_currentIdentity = _identityCounter;
		}

		internal void UpdateFieldsValues(FieldCollection fCol)
		{
			// Nothing happens when AutoReplaceFields is false.
			if (AutoReplaceFields)
			{
				// Rebuilding from the snapshot lets each pass replace field placeholders in the
				// original text instead of in text already filled by an earlier pass.
				if (_rtfValueAtReportStart != null)
				{
					_evvirio = new DataDynamics.EvviRio.RichText();
					_evvirio.EnableFields = true;
					_evvirio.RTF = _rtfValueAtReportStart;
				}
				_evvirio.UpdateRtfFields(fCol);
			}
		}

		void Controls.IControlInternal.Draw(Controls.Design.IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
		{
			// Design-time drawing: the device rectangle is used for the background fill and the
			// clip, and the padded inner rectangle gives the text origin.
			Graphics g = cache.Graphics;
			RectangleF rect = new RectangleF(m_location, m_size);
			rect.Offset(offsetP);
			Rectangle deviceRect = controlSite.ToDevice(rect);

			rect.Inflate(-(PADDING * xMultiplier), -(PADDING * yMultiplier));

			if (_backColor != Color.Transparent && _backColor != Color.Transparent && _backColor != Color.Empty)
				g.FillRectangle(new SolidBrush(_backColor), deviceRect);

			_evvirio.Multiline = Multiline;
			// The graphics state is saved and restored so the clip set here does not carry over to
			// later drawing.
			System.Drawing.Drawing2D.GraphicsState gs = g.Save();
			g.IntersectClip(deviceRect);
			_evvirio.Render(g, rect.Location, m_size.Width, 0, m_size.Height);
			g.Restore(gs);
		}

		/// <summary>
		/// Renders the vertical slice from startPos to endPos of the control onto the page, placing
		/// it relative to pageOffset.
		/// </summary>
		void Controls.IControlInternal.Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos)
		{
			RectangleF rect = new RectangleF(m_location, m_size);
			rect.Offset(pageOffset);
			page.ControlInfoBegin(ControlType.RichText, Name, rect);

			// The top-left corner moves down by startPos, so a control split over pages continues
			// where the previous slice ended.
			PointF ptLeftTop = pageOffset + new SizeF(Location) + new SizeF(0.0f, startPos);

			// The background is only filled for a non-empty slice with a visible color.
			if (BackColor != Color.Transparent && BackColor != Color.Empty && endPos != startPos)
			{
				page.BackColor = BackColor;
				page.FillRect(ptLeftTop.X, ptLeftTop.Y, m_size.Width, endPos - startPos);
			}
			ptLeftTop += new SizeF(PADDING * xMultiplier, PADDING * yMultiplier);
			
			_evvirio.Multiline = Multiline;
			
			// Resets the page's text settings to fixed defaults so settings left by earlier
			// controls do not affect this output.
			page.CharacterSpacing = 0;
			page.LineSpacing = 0;
			page.TextAngle = 0;
			page.TextRenderHint = TextRenderHint.None;
			page.VerticalTextAlignment = VerticalTextAlignment.Top;
			page.VerticalText = false;
			page.RightToLeft = false;
			page.TextAlignment = TextAlignment.Left;
			page.WrapMode = WrapMode.WordWrap;

			// The render width is the control width less 2.0f / 72 scaled by xMultiplier.
			_evvirio.RenderToPage(cache.Graphics, page, ptLeftTop, m_size.Width - 2.0f / 72 * xMultiplier, startPos, endPos);
		}

		bool Controls.IControlInternal.SupportsFlexSize()
		{
			return true;
		}

		bool Controls.IControlInternal.FlexSize(GraphicsCache cache, ref SizeF size)
		{
			// Returns false without measuring when the control can neither grow nor shrink.
			if (!_canGrow && !_canShrink)
				return false;

			_evvirio.Multiline = Multiline;
			// Measures the formatted text at the width inside both side paddings and compares it
			// with the height inside the top and bottom paddings; suppose the padding term is 0.05
			// and Height is 1.5, so the inner height is 1.4: a measured 2.0 with CanGrow gives
			// 2.1, a measured 0.6 with CanShrink gives 0.7, and a measured 1.4 returns false.
			float calculatedHeight = _evvirio.GetFormattedHeight(Size.Width - 2.0f * PADDING * xMultiplier);
			if (calculatedHeight < Size.Height - 2 * PADDING * yMultiplier)
			{
				if (_canShrink)
				{			
					size.Height = calculatedHeight + 2 * PADDING * yMultiplier;
					return true;
				}
			}
			else if (calculatedHeight > Size.Height - 2 * PADDING * yMultiplier)
			{
				if (_canGrow)
				{
					size.Height = calculatedHeight + 2 * PADDING * yMultiplier;
					return true;
				}
			}
			return false;
		}

		bool Controls.IControlInternal.CalcCut(ref float pos)
		{
			// Shifts pos into content coordinates by removing the top padding, lets the engine
			// pick the break position, then adds the padding back.
			pos = _evvirio.CalcCut(Size.Width - 2.0f * PADDING * xMultiplier, pos - PADDING * yMultiplier);
			pos += PADDING * yMultiplier;
			return true;
		}

		bool Controls.IControlInternal.CanCut(float pos)
		{
			return true;
		}

		void Controls.IControlInternal.SetDefaultBoundValue(object val)
		{
			// Null or DBNull clears both RTF and plain text.
			if (val == null || val is DBNull)
			{
				RTF = null;
				Text = string.Empty;
			}
			else
			{
				string sVal = val as string;
				// A string whose first non-blank characters are "<html>", in any case, is loaded
				// as HTML; otherwise text starting with "{" after leading blanks is loaded as RTF
				// and anything else as plain text, so "  {\rtf1}" becomes RTF and "Total: 5"
				// becomes Text.
				if (sVal != null && sVal.TrimStart().StartsWith(@"<html>", StringComparison.InvariantCultureIgnoreCase))
				{
					Html = sVal;
					return;
				}
				string xVal = val.ToString();
				if (xVal.TrimStart().StartsWith("{"))
					RTF = xVal;
				else
					Text = xVal;
			}
		}

		protected override void Dispose(bool bdisposing)
		{
			base.Dispose(bdisposing);
			// Disposes every engine instance held in the map and empties it.
			foreach (var obj in _rtfMap.Values)
				obj.Dispose();
			_rtfMap.Clear();
		}

		#region Implementation
		/// <summary>
		/// Determines rich-text type based on file extension.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static RichTextType DetectType(string fileName)
		{
			// Trailing whitespace is trimmed before the extension check; ".html" and ".htm" give
			// Html, ".txt" gives Text, and null, empty or any other name gives Rtf.
			if (string.IsNullOrEmpty(fileName))
			{
				return RichTextType.Rtf;
			}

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

		[DescriptionRes("Desc_RichTextBox_LoadFile")]
		[Obsolete("This method has been deprecated. Please use Load(Stream stream, RichTextType type)")]
		public void LoadFile(string fileName)
		{
			// An empty or null name returns without loading; the type is chosen by the same
			// extension rules as DetectType.
			if (String.IsNullOrEmpty(fileName))
				return;
			RichTextType type = RichTextType.Rtf;
			string fileLink = fileName.TrimEnd();
			if (fileLink.EndsWith(".html", StringComparison.InvariantCultureIgnoreCase) || fileLink.EndsWith(".htm", StringComparison.InvariantCultureIgnoreCase))
				type = RichTextType.Html;
			else if (fileLink.EndsWith(".txt", StringComparison.InvariantCultureIgnoreCase))
				type = RichTextType.Text;
			using (Stream fileStream = File.OpenRead(fileName))
				Load(fileStream, type);
		}

		[Obsolete("This method has been deprecated. Please use Load(Stream stream, RichTextType type)")]
		[DescriptionRes("Desc_RichTextBox_LoadFile")]
		public void LoadFile(Stream stream)
		{
			Load(stream, RichTextType.Rtf);
		}

		internal void Load(Stream stream, Encoding encoding, RichTextType type)
		{
			// The designer only takes RTF, so HTML or text is first loaded into a temporary
			// engine, saved to a memory stream and rewound to the start before the designer reads
			// it.
			if (_designTarget != null)
			{
				if (type == RichTextType.Rtf)
					_designTarget.LoadFile(stream, RichTextType.Rtf);
				else
				{
					using (DataDynamics.EvviRio.RichText evviRio = CreateRichText(stream, encoding, type))
					{
						using (Stream tempStream = new MemoryStream())
						{
							evviRio.SaveFile(tempStream);
							tempStream.Seek(0, SeekOrigin.Begin);
							_designTarget.LoadFile(tempStream, RichTextType.Rtf);
						}
					}
				}
			}
			else
				_evvirio = CreateRichText(stream, encoding, type);
		}

		/// <summary>
		/// Builds an engine with the control width, fields enabled and the site's resource locator;
		/// HTML goes through LoadHtmlStream with the given encoding, and every other type through
		/// LoadFile.
		/// </summary>
		private DataDynamics.EvviRio.RichText CreateRichText(Stream stream, Encoding encoding, RichTextType type)
		{
			DataDynamics.EvviRio.RichText res = new DataDynamics.EvviRio.RichText();
			res.RTBWidth = Size.Width;
			res.EnableFields = true;
			res.ResourceLocator = ResourceLocator;
			if (type == RichTextType.Html)
				res.LoadHtmlStream(stream, encoding);
			else
				res.LoadFile(stream);
			return res;
		}

		/// <summary>
		/// Looks up the resource locator among the site's services; an unsited control yields null.
		/// </summary>
		private GrapeCity.QuaveRen.ResourceLocator ResourceLocator
		{
			get {
				ISite site = ((IComponent)this).Site;
				if (site == null)
					return null;
				return site.GetService(typeof (GrapeCity.QuaveRen.ResourceLocator)) as
					GrapeCity.QuaveRen.ResourceLocator;
			}
		}

		public void Load(Stream stream, RichTextType type)
		{
			// Passes a null encoding to the internal overload.
			Load(stream, null, type);
		}

		[DescriptionRes("Desc_RichTextBox_InsertField")]
		public void InsertField(string fieldName)
		{
			// Null, empty or whitespace-only names are ignored.
			if (String.IsNullOrEmpty(fieldName) || (fieldName.Trim().Length == 0))
				return;

			// Collapses the selection so the placeholder is inserted at SelectionStart without
			// deleting text; for "Total" the inserted text is "[!Total]".
			SelectionLength = 0;
			SelectedText = string.Format("[!{0}]", fieldName);
			SelectionLength = fieldName.Length;
			_evvirio.PrepareFields();
		}

		[DescriptionRes("Desc_RichTextBox_ReplaceField")]
		public void ReplaceField(string fieldName, string replaceText)
		{
			// A null replacement text is passed to the engine as an empty string.
			if (_evvirio != null)
				_evvirio.ReplaceField(fieldName, replaceText ?? string.Empty);
		}

		[DescriptionRes("Desc_RichTextBox_Find")]
		public int Find(char[] characterSet)
		{
			return _evvirio.Find(characterSet);
		}

		[DescriptionRes("Desc_RichTextBox_Find")]
		public int Find(string str)
		{
			return _evvirio.Find(str, 0);
		}

		[DescriptionRes("Desc_RichTextBox_Find")]
		public int Find(string str, int start)
		{
			return _evvirio.Find(str, start);
		}

		[DescriptionRes("Desc_RichTextBox_Find")]
		public int Find(string str, int start, FindOptions findOptions)
		{
			// WholeWord is mapped by name to the engine's WholeWord; every other value is cast
			// numerically to the engine's FindOptions.
			return _evvirio.Find(str, start, findOptions == FindOptions.WholeWord ? DataDynamics.EvviRio.RichText.FindOptions.WholeWord : (DataDynamics.EvviRio.RichText.FindOptions)findOptions);
		}

		[DescriptionRes("Desc_RichTextBox_Clear")]
		public void Clear()
		{
			// With a designer attached only the designer is cleared, not the engine.
			if (_designTarget != null)
			{
				_designTarget.Clear();
				return;
			}
			_evvirio.Clear();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void RenderInternal(Page page)
		{
			
			// Renders the whole control height from the page origin, using a reference graphics
			// object and a cache created and disposed here.
			using (Graphics temp = DataDynamics.QuaveRen.SafeGraphics.CreateReferenceGraphics())
			{
				using (GraphicsCache cache = new GraphicsCache(temp))
				{
					((Controls.IControlInternal)this).Render(cache, page, new PointF(0, 0), 0, Bounds.Height);
				}
			}
		}

		/// <summary>
		/// WholeWord is 0x3, the same bits as MatchCase combined with Reverse, so it is recognized
		/// by exact value in Find.
		/// </summary>
		public enum FindOptions
		{
			None = 0x0,
			MatchCase = 0x1,
			Reverse = 0x2,
			WholeWord = 0x3,
		}

		public enum RichTextStreamType
		{
			PlainText = 0,
			UnicodePlainText = 1,
			RichText = 2,
		}

		#endregion

		#region Report writing/reading

		protected override bool WriteXml(XmlElement controlNode)
		{
			// The Type attribute is written before the base attributes; when the base writer
			// fails, the method returns false and writes nothing more.
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.RTF");

			if (!base.WriteXml(controlNode))
				return false;

			// Boolean and numeric attributes are only written when they differ from the defaults
			// ReadXml assumes, so Multiline and CanGrow appear when false, CanShrink and
			// AutoReplaceFields when true, and MaxLength when non-zero.
			if (!_isMultiLine)
				ARUtils.WriteBoolAttr(controlNode, "Multiline", _isMultiLine);
			if (!_canGrow)
				ARUtils.WriteBoolAttr(controlNode, "CanGrow", _canGrow);
			if (_canShrink)
				ARUtils.WriteBoolAttr(controlNode, "CanShrink", _canShrink);
			if (_autoReplaceFields)
				ARUtils.WriteBoolAttr(controlNode, "AutoReplaceFields", _autoReplaceFields);
			if (_maxLength != 0)
				ARUtils.WriteI4Attr(controlNode, "MaxLength", _maxLength);
			// BackStyle 0 marks a transparent background; any other color writes BackStyle 1 along
			// with the color.
			if (_backColor == Color.Transparent)
				ARUtils.WriteI4Attr(controlNode, "BackStyle", 0);
			else
			{
				ARUtils.WriteI4Attr(controlNode, "BackStyle", 1);
				ARUtils.WriteI4Attr(controlNode, "BackColor", ARUtils.ColorToRGBInt(_backColor));
			}

			string rtf = _evvirio.RTF;
			if (rtf.Length != 0)
			{
				// The encoded RTF is stored in a Data element as CDATA, after a 16-character
				// prefix that ReadXml skips.
				char[] val = ARUtils.HexReader.EncodeASCII(rtf);
				StringBuilder sbVal = new StringBuilder();
				sbVal.Append("0000000000000000");
				sbVal.Append(val);

				XmlCDataSection cData = controlNode.OwnerDocument.CreateCDataSection(sbVal.ToString());
				XmlNode dataNode = controlNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Data", "");
				dataNode.AppendChild(cData);
				controlNode.AppendChild(dataNode);
			}

			return true;
		}

		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				// Change notification is raised on failure as well as on success.
				RaiseOnComponentChanged();
				return false;
			}

			// Each field is first set to the value it has when its attribute is absent, since the
			// Read helpers leave the ref value untouched when they find nothing.
			_isMultiLine = true;
			XmlNames.ReadBool(controlNode, "Multiline", ref _isMultiLine);

			_canGrow = true;
			XmlNames.ReadBool(controlNode, "CanGrow", ref _canGrow);

			_canShrink = false;
			XmlNames.ReadBool(controlNode, "CanShrink", ref _canShrink);

			// A missing attribute means false here, matching WriteXml, which writes the attribute
			// only when it is true.
			_autoReplaceFields = false;
			XmlNames.ReadBool(controlNode, "AutoReplaceFields", ref _autoReplaceFields);

			_maxLength = 0;
			XmlNames.ReadInt32(controlNode, "MaxLength", ref _maxLength);

			int i4 = 0;
			_backColor = Color.Transparent;
			if (XmlNames.ReadInt32(controlNode, "BackStyle", ref i4) && i4 == 1)
			{
				// BackStyle 1 without a BackColor attribute gives White; any other BackStyle gives
				// Transparent.
				_backColor = Color.White;
				if (XmlNames.ReadInt32(controlNode, "BackColor", ref i4))
					_backColor = ARUtils.RGBIntToColor(i4);
			}

			string code = controlNode.InnerText;
			// Content of 16 characters or fewer holds no RTF, so the existing text is kept.
			if (String.IsNullOrEmpty(code) || code.Length <= 16)
				return true;

			// Converts the text after the 16-character prefix back to bytes, maps each byte to one
			// char and turns NUL bytes into spaces before loading the result as RTF.
			Stream stream = ARUtils.HexReader.ConvertToStream(code, 16);
			char[] rtfBytes = new char[stream.Length];
			byte[] bytes = new byte[stream.Length];

			stream.Read(bytes, 0, (int)stream.Length);
			for (int i = 0; i < stream.Length; ++i)
			{
				char ch = (char)bytes[i];
				if (ch == '\0')
					ch = ' ';
				rtfBytes[i] = ch;
			}

			_evvirio.Clear();
			_evvirio.RTF = new string(rtfBytes);

			RaiseOnComponentChanged();
			return true;
		}

		/// <summary>
		/// Writes the settings in a fixed order that QuickLoad reads back in the same order,
		/// followed by the current identity.
		/// </summary>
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
			// Stores a clone of the engine under the current identity the first time it is seen;
			// when the identity has changed since the last QuickLoad and the stored instance is
			// not the live one, the old clone is disposed and replaced.
			if (!_rtfMap.ContainsKey(_currentIdentity))
				_rtfMap[_currentIdentity] = (DataDynamics.EvviRio.RichText) _evvirio.Clone();
			else if (_currentIdentity != _previousIdentity && _rtfMap[_currentIdentity] != _evvirio)
			{
				_rtfMap[_currentIdentity].Dispose();
				_rtfMap[_currentIdentity] = (DataDynamics.EvviRio.RichText)_evvirio.Clone();
			}
		}

		protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);
			_isMultiLine = binReader.ReadBoolean();
			_canGrow = binReader.ReadBoolean();
			_canShrink = binReader.ReadBoolean();
			_autoReplaceFields = binReader.ReadBoolean();
			_maxLength = binReader.ReadInt32();
			_backColor = Color.FromArgb(binReader.ReadInt32());
			// A value equal to Transparent's ARGB is turned back into the named Transparent color,
			// so comparisons with Color.Transparent elsewhere still match.
			if (_backColor.ToArgb() == Color.Transparent.ToArgb())
				_backColor = Color.Transparent;
			// Keeps the previous identity for QuickSave, then switches the engine to the clone
			// stored for the loaded identity; with no stored clone, the current engine stays in
			// place.
			_previousIdentity = _currentIdentity;
			_currentIdentity = binReader.ReadInt32();

			DataDynamics.EvviRio.RichText evviRio;
			if (_rtfMap.TryGetValue(_currentIdentity, out evviRio))
				_evvirio = evviRio;
		}

		#endregion
	}
}
