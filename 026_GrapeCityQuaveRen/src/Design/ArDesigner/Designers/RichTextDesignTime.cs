/*
 * Hosts an in-place Windows Forms rich text editor on a designer surface so a report RichTextBox
 * control's RTF or HTML can be edited directly. SetTarget records the report control, the host
 * surface and the control's bounds. Activate then builds an HTML-highlighting or RTF editor,
 * copies the control's colors, limits and content into it, adds it to the surface, hooks its
 * events and binds itself as the control's DesignTarget. While active, the formatting, clipboard,
 * alignment and caret members forward to the editor and raise SelectionChanged or RTFTextChanged
 * for listeners. Deactivate writes the edited text back through BehaviorsImpl.SetProperty before
 * tearing the editor down, while DeactivateImmediate tears it down without saving.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.SectionReportModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using IRichEditDesignTarget = GrapeCity.QuaveRen.Controls.Design.IRichEditDesignTarget;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	[ComVisible(false)]
	internal class RichTextDesignTime : IRichEditDesignTarget
	{
		/// <summary>
		/// Win32 key message and virtual-key codes, sent straight to the editor handle to simulate
		/// key presses for caret movement and Delete.
		/// </summary>
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_KEYUP = 0x0101;
		private const int VK_LEFT = 0x25;
		private const int VK_UP = 0x26;
		private const int VK_RIGHT = 0x27;
		private const int VK_DOWN = 0x28;
		private const int VK_DELETE = 0x2E;
		/// <summary>
		/// Rich edit message (WM_USER + 58) that GetFontState sends to read the selection's
		/// character format.
		/// </summary>
		private const int EM_GETCHARFORMAT = 0x0400 + 58;
		/// <summary>
		/// Each CFM mask bit selects which attribute the query should report, and the matching CFE
		/// effect bit tells whether that attribute is on.
		/// </summary>
		private const int CFM_BOLD = 0x1;
		private const int CFE_BOLD = 0x1;
		private const int CFM_ITALIC = 0x2;
		private const int CFE_ITALIC = 0x2;
		private const int CFM_UNDERLINE = 0x4;
		private const int CFE_UNDERLINE = 0x4;

		/// <summary>
		/// Looked up lazily by EUDService from the report control's site.
		/// </summary>
		private IARDesignerService _endUserDesignerService;
		private SectionReportModel.RichTextBox _arControl;
		private System.Windows.Forms.Control _surface;
		private System.Windows.Forms.RichTextBox _editor;
		/// <summary>
		/// Set by Activate and LoadFile; decides whether Deactivate saves the editor's Text into
		/// Html or its Rtf into RTF.
		/// </summary>
		private RichTextType _type;	//record current layout type
		/// <summary>
		/// Bounds used both to place the editor and to invalidate the surrounding area on
		/// activation and close.
		/// </summary>
		private Rectangle _controlRect;
		/// <summary>
		/// Cached on each editor SelectionChanged event, so CanEditCopy and the SelectionLength
		/// getter reflect the last reported selection, not a value set since then.
		/// </summary>
		private int _selectionLength;
		private bool _isActive;	//the flag of control-activated
		/// <summary>
		/// Stays null, and the lookup is retried on the next access, while the control is null or
		/// has no site.
		/// </summary>
		internal IARDesignerService EUDService
		{
			get
			{
				if (_endUserDesignerService == null)
				{
					IComponent control = _arControl;
					if (control != null)
					{
						if (control.Site != null)
							_endUserDesignerService = control.Site.GetService(typeof(IARDesignerService)) as IARDesignerService;
					}
				}
				return _endUserDesignerService;
			}
		}

		/// <summary>
		/// Must run before Activate, which dereferences _arControl and _surface; the link back from
		/// the control to this object is made at the end of Activate through DesignTarget.
		/// </summary>
		public void SetTarget(GrapeCity.QuaveRen.SectionReportModel.RichTextBox arControl, System.Windows.Forms.Control surface, Rectangle controlRect)
		{
			//attach bidirectional relationship
			_arControl = arControl;
			_surface = surface;
			_controlRect = controlRect;
		}

		internal ARControl Control
		{
			get { return _arControl; }
		}

		/// <summary>
		/// This value shows if control-activated
		/// </summary>
		public bool IsActive
		{
			get { return _isActive; }
		}

		/// <summary>
		/// Applied to the editor only when Activate runs, so calling SetZoom on an active editor
		/// leaves its current zoom unchanged.
		/// </summary>
		float _zoomVal = 1f;

		/// <summary>
		/// designer zoom value
		/// </summary>
		/// <param name="value"></param>
		public void SetZoom(float value)
		{
			_zoomVal = value;
		}

		/// <summary>
		/// Font value-changed handler that applies the control's Font to the editor's current
		/// selection; RemoveFontChangedHandler detaches it.
		/// </summary>
		private void RTFFontPropChanged(object sender, EventArgs e)
		{
			if (_arControl == null)
				return;
			_editor.SelectionFont = _arControl.Font;
		}

		/// <summary>
		/// active the rich edit
		/// </summary>
		public void Activate(GrapeCity.QuaveRen.SectionReportModel.RichTextType type)
		{
			// CloseDesignSurface, reached through Deactivate, nulls _arControl and _surface, so
			// they are saved first and restored to let the same target be activated again after
			// the old edit is saved.
			if (_isActive)
			{
				SectionReportModel.RichTextBox arControl = _arControl;
				System.Windows.Forms.Control surface = _surface;
				Deactivate();
				_arControl = arControl;
				_surface = surface;
			}
			if (type == RichTextType.Html)
			{
				_editor = new HtmlSyntaxRichTextBox();
				_editor.Font = SystemFonts.MenuFont;
				_editor.Text = _arControl.Html;
				// Highlighting is posted twice to the UI queue with DoEvents between, so Highlight
				// runs only after Activate has returned and pending messages for the new editor
				// have been processed.
				_surface.BeginInvoke(
					new MethodInvoker(() =>
					{
						Application.DoEvents();
						_surface.BeginInvoke(
							new MethodInvoker(() =>
							{
								((HtmlSyntaxRichTextBox)_editor).Highlight();
							}));
					}));
			}
			else
			{
				//also can be used for plain text
				_editor = new RichTextBoxFixed();
				_editor.Rtf = _arControl.RTF;
			}
			_type = type;
			((IRichEditDesignTarget)this).BackColor = _arControl.BackColor;
			_editor.SelectionColor = _arControl.ForeColor;
			Rectangle controlBounds = _controlRect;
			_editor.Multiline = _arControl.Multiline;
			_editor.MaxLength = _arControl.MaxLength;
			_editor.Location = controlBounds.Location;
			_editor.HideSelection = false;
			_editor.Size = controlBounds.Size;
			_surface.Controls.Add(_editor);
			_editor.BorderStyle = BorderStyle.None;
			// Multiplies by the horizontal DPI to get device pixels; for example, 0.25 at 96 dpi
			// gives 24.
			_editor.BulletIndent = (int)(DataDynamics.Globalization.Globals.dpiX * _arControl.BulletIndent);
			// Content is loaded again after sizing and border setup; Html mode also resets the
			// font to the menu font first.
			if (type == RichTextType.Html)
			{
				_editor.Font = SystemFonts.MenuFont;
				_editor.Text = _arControl.Html;
			}
			else
			{
				_editor.Rtf = _arControl.RTF;
			}
			_editor.MouseUp += OnRTFMouseUp;
			_editor.SelectionChanged += OnRTFSelectionChanged;
			_editor.TextChanged += OnRTFTextChanged;
			_editor.Protected += OnRTFProtected;
			_editor.KeyDown += OnRTFKeyDown;
			//for arrow keys operation
			Rectangle r = controlBounds;
			// Grows the invalidated area by 16 pixels on every side, e.g. a 100x20 rectangle at
			// (10,10) becomes 132x52 at (-6,-6).
			r.Inflate(16, 16);
			_surface.Invalidate(r);
			_editor.ZoomFactor = _zoomVal;
			_editor.Show();
			_editor.Focus();
			// Set before OnSelectionChanged so that listeners see the editor as active.
			_isActive = true;	//have been activated
			OnSelectionChanged();

			//bind this instance to controls
			_arControl.DesignTarget = this;
		}

		/// <summary>
		/// Unlike IsActive, this checks only that an editor object exists.
		/// </summary>
		internal bool IsActivated()
		{
			return _editor != null;
		}

		public System.Windows.Forms.RichTextBox EditBox
		{
			get
			{
				return _editor;
			}
		}
		/// <summary>
		/// The attached RichTextControl has changed its ForeColor, we should sync its RTF
		/// </summary>
		public void SyncRTFForeColor()
		{
			_editor.SelectionColor = _arControl.ForeColor;
		}

		/// <summary>
		/// Show context menu on demand
		/// </summary>
		/// <param name="e"></param>
		private void OnRTFMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				ShowContextMenu(new Point(e.X, e.Y));
			}
		}

		/// <summary>
		/// Does nothing for a control that is null or unsited; the EUD service may set
		/// cancelShowMenu to suppress the menu, and the point is converted from editor client
		/// coordinates to screen coordinates before showing it.
		/// </summary>
		private void ShowContextMenu(Point pt)
		{
			IComponent control = _arControl;
			if (control == null || control.Site == null)
			{
				return;
			}
			bool cancelShowMenu = false;
			//notice EUD
			if (EUDService != null)
				EUDService.OnContextMenuOpen(_arControl, ContextMenuTypes.RichText, ref cancelShowMenu);

			if (control.Site.GetService(typeof(IMenuCommandService)) is IMenuCommandService menuService && cancelShowMenu == false)
			{
				pt = _editor.PointToScreen(pt);
				menuService.ShowContextMenu(ReportDesigner.ARMenuCommands.SelectedRtfMenu, pt.X, pt.Y);
			}
		}

		/// <summary>
		/// Show context menu using keyborad
		/// </summary>
		/// <param name="e"></param>
		private void OnRTFKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Apps: // Keys.Apps is the context menu launching key.
					// The keyboard path passes (0,0), so the menu opens at the editor's top-left
					// corner.
					ShowContextMenu(new Point());
					break;
			}
		}

		/// <summary>
		/// Notify RichTextDesignTimeManager that the selection has changed
		/// </summary>
		public event EventHandler SelectionChanged;

		/// <summary>
		/// Notify RichTextDesignTimeManager that the text has changed
		/// </summary>
		public event EventHandler RTFTextChanged;

		/// <summary>
		/// Prevent user from editing protected text
		/// </summary>
		/// <param name="e"></param>
		private void OnRTFProtected(object sender, EventArgs e)
		{
			// Clears protection on the current selection when the editor reports an attempt to
			// change protected text; OnRTFSelectionChanged does the same on every selection
			// change.
			_editor.SelectionProtected = false;
		}

		private void OnRTFTextChanged(object sender, EventArgs e)
		{
			if (RTFTextChanged != null)
				RTFTextChanged(this, EventArgs.Empty);
		}

		private void OnRTFSelectionChanged(object sender, EventArgs e)
		{
			this._editor.SelectionProtected = false;
			// Caches the length for CanEditCopy and the SelectionLength getter.
			this._selectionLength = this._editor.SelectionLength;
			OnSelectionChanged();
		}

		/// <summary>
		/// //Update design time indicator such as SmartDialog
		/// </summary>
		private void OnSelectionChanged()
		{
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Deactivate the RichText
		/// </summary>
		public void Deactivate()
		{
			// The Font handler is detached even when the editor is not active.
			RemoveFontChangedHandler();
			if (!_isActive)
				return;

			if (_type == RichTextType.Html)
			{
				// In Html mode the editor's plain Text is the markup, so it is stored into the
				// Html property.
				string newHtml = _editor.Text;
				_arControl.DesignTarget = null;
				BehaviorsImpl.SetProperty(_arControl, "Html", newHtml);
				CloseDesignSurface();
				return;
			}

			string newVal = _editor.Rtf;
			// NUL characters in the RTF are replaced with spaces before it is stored.
			if (newVal != null)
				newVal = newVal.Replace('\0', ' ');
			_arControl.DesignTarget = null;
			BehaviorsImpl.SetProperty(_arControl, "RTF", newVal);
			CloseDesignSurface();
		}

		/// <summary>
		/// Deactive the RichText immediately, won't update the RTF/Html values 
		/// </summary>
		public void DeactivateImmediate()
		{
			RemoveFontChangedHandler();
			if (!_isActive)
				return;
			CloseDesignSurface();
		}
		/// <summary>
		/// _isActive is briefly cleared while the handler is removed and then restored to its prior
		/// value.
		/// </summary>
		private void RemoveFontChangedHandler()
		{
			//Remove font changed handler
			if (_arControl != null)
			{
				bool oldIsActive = _isActive;
				_isActive = false;
				TypeDescriptor.GetProperties(_arControl)["Font"].RemoveValueChanged(_arControl, RTFFontPropChanged);
				_isActive = oldIsActive;
			}
		}
		/// <summary>
		/// The _isActive guard makes repeated calls no-ops. SelectionChanged is raised while
		/// _isActive is still true but DesignTarget is already null. The editor's handlers are
		/// unhooked and it is removed from the surface before the fields are nulled.
		/// </summary>
		private void CloseDesignSurface()
		{
			if (!_isActive)
				return;

			_arControl.DesignTarget = null;
			OnSelectionChanged();
			_isActive = false;

			_editor.MouseUp -= OnRTFMouseUp;
			_editor.SelectionChanged -= OnRTFSelectionChanged;
			_editor.TextChanged -= OnRTFTextChanged;
			_editor.Protected -= OnRTFProtected;
			_editor.KeyDown -= OnRTFKeyDown;
			_surface.Controls.Remove(_editor);
			Rectangle r = _controlRect;
			r.Inflate(16, 16); //for ArrowKey operations
			_surface.Invalidate(r);

			// After this, the members that check _editor become no-ops, and SetTarget is needed
			// again before the next Activate.
			_editor = null;
			_surface = null;
			_arControl = null;
		}

		/// <summary>
		/// insert dynamic field
		/// </summary>
		/// <param name="fieldName"></param>
		public void InsertField(string fieldName)
		{
			if (!_isActive || _editor == null)
				return;

			// Names that are empty or only whitespace are ignored; otherwise "Name" is inserted as
			// "[!Name]" in place of the selection.
			if (string.IsNullOrEmpty(fieldName) || fieldName.Trim().Length == 0)
				return;

			int selStart = _editor.SelectionStart;
			_editor.SelectedText = "[!" + fieldName + "]";
			_editor.SelectionStart = selStart;
			_editor.SelectionLength = fieldName.Length;
		}

		public string GetSelFontSize()
		{
			float size = 0;
			size = _editor.GetSelFontSize();
			// A value of -1 from the editor is reported as null to the caller.
			if (size == -1)
			{
				return null;
			}
			// Divides by 20, e.g. 240 becomes 12.
			size /= 20.0f;
			return size.ToString();
		}

		public void SetSelFontSize(string val)
		{
			if (_editor == null)
				return;
			// Convert.ToSingle parses with the current culture and throws FormatException on
			// non-numeric input.
			_editor.SetSelFontSize(Convert.ToSingle(val));
		}

		public string GetSelFontName()
		{
			return _editor.GetSelFontName();
		}

		public void SetSelFontName(string newName)
		{
			_editor.SetSelFontName(newName);
		}

		public void ToggleSelBold()
		{
			_editor.ToggleSelectionBold();
			// Raised explicitly so that listeners can refresh bold, italic or underline state
			// after a toggle.
			OnSelectionChanged();
		}

		public void ToggleSelItalic()
		{
			_editor.ToggleSelectionItalic();
			OnSelectionChanged();
		}

		public void ToggleSelUnderline()
		{
			_editor.ToggleSelectionUnderline();
			OnSelectionChanged();
		}

		public bool ParagraphBullet
		{
			get { return _editor.SelectionBullet; }
		}

		public void ToggleBullet()
		{
			_editor.SelectionBullet = !_editor.SelectionBullet;
		}

		public void Indent()
		{
			int iIndent = _editor.SelectionIndent;
			// Each step adds 16 to the editor's SelectionIndent.
			iIndent += 16;
			_editor.SelectionIndent = iIndent;
		}

		public void Outdent()
		{
			int iIndent = _editor.SelectionIndent;
			iIndent -= 16;
			// Clamped at zero, e.g. an indent of 10 becomes -6 and then 0.
			if (iIndent < 0)
				iIndent = 0;
			_editor.SelectionIndent = iIndent;
		}

		/// <summary>
		/// Sends EM_GETCHARFORMAT with wParam 1 to read the selection's format, using the ANSI or
		/// wide CHARFORMAT layout to match the system character size. If the rich edit clears the
		/// mask bit because the attribute varies across the selection, the result is false, just as
		/// when the attribute is off or there is no editor.
		/// </summary>
		private bool GetFontState(int mask, int effect)
		{
			if (_editor == null)
				return false;

			if (Marshal.SystemDefaultCharSize == 1)
			{
				NativeMethods.CHARFORMATA cf = new NativeMethods.CHARFORMATA();
				cf.dwMask = mask;
				UnsafeNativeMethods.SendMessage(new HandleRef(null, _editor.Handle), EM_GETCHARFORMAT,
					1, cf);
				if ((cf.dwMask & mask) != 0)
					return (cf.dwEffects & effect) != 0;
			}
			else
			{
				NativeMethods.CHARFORMATW cf = new NativeMethods.CHARFORMATW();
				cf.dwMask = mask;
				UnsafeNativeMethods.SendMessage(new HandleRef(null, _editor.Handle), EM_GETCHARFORMAT,
					1, cf);
				if ((cf.dwMask & mask) != 0)
					return (cf.dwEffects & effect) != 0;
			}
			return false;
		}

		public bool IsHtml
		{
			get { return _type == RichTextType.Html; }
		}

		public bool FontBold
		{
			get { return GetFontState(CFM_BOLD, CFE_BOLD); }
		}

		public bool FontItalic
		{
			get { return GetFontState(CFM_ITALIC, CFE_ITALIC); }
		}

		public bool FontUnderline
		{
			get { return GetFontState(CFM_UNDERLINE, CFE_UNDERLINE); }
		}

		/// <summary>
		/// Maps Left to 0, Right to 1, Center to 2 and anything else to -1; note that Right and
		/// Center are not in enum order.
		/// </summary>
		public int GetSelAlignment()
		{
			switch (_editor.SelectionAlignment)
			{
				case HorizontalAlignment.Left:
					return 0;
				case HorizontalAlignment.Center:
					return 2;
				case HorizontalAlignment.Right:
					return 1;
			}
			return -1;
		}

		public void SetSelAlignment(Drawing.TextAlignment alignment)
		{
			switch (alignment)
			{
				case Drawing.TextAlignment.Left:
					_editor.SelectionAlignment = HorizontalAlignment.Left;
					break;
				case Drawing.TextAlignment.Center:
					_editor.SelectionAlignment = HorizontalAlignment.Center;
					break;
				case Drawing.TextAlignment.Right:
					_editor.SelectionAlignment = HorizontalAlignment.Right;
					break;
				case Drawing.TextAlignment.Justify:
					// HorizontalAlignment has no justify member, so the paragraph alignment value
					// 4 is set through the extension instead.
					DDRichTextBoxExtension.SetAlignment(_editor, 4);
					break;
			}
		}

		/// <summary>
		/// Returns true if any format on the clipboard is one the editor can paste; false when the
		/// clipboard or the editor is missing.
		/// </summary>
		public bool CanEditPaste()
		{
			IDataObject obj = Clipboard.GetDataObject();
			if (obj == null)
				return false;
			string[] names = obj.GetFormats();
			if (names == null)
				return false;
			if (_editor == null)
				return false;
			foreach (var name in names)
			{
				if (_editor.CanPaste(DataFormats.GetFormat(name)))
					return true;
			}
			return false;
		}

		public void SelectAll()
		{
			if (_editor != null)
				_editor.SelectAll();
		}

		public void EditPaste()
		{
			if (_editor == null)
				return;
			_editor.Paste();
		}

		public bool CanEditCopy()
		{
			// Uses the cached selection length, so CanEditDelete gives the same answer.
			return _selectionLength != 0;
		}

		public void EditCopy()
		{
			if (_editor == null)
				return;
			_editor.Copy();
		}

		public void EditCut()
		{
			if (_editor == null)
				return;
			_editor.Cut();
		}

		public bool CanEditDelete()
		{
			return CanEditCopy();
		}

		public void EditDelete()
		{
			if (_editor == null)
				return;
			// With a selection, the selected text is removed; with none, a simulated Delete
			// key-down removes the character after the caret.
			if (_editor.SelectionLength > 0)
				_editor.SelectedText = string.Empty;
			else
				DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WM_KEYDOWN, VK_DELETE, 0);
		}

		#region IRichEditDesignTarget Members
		Color IRichEditDesignTarget.BackColor
		{
			get
			{
				return _editor.BackColor;
			}
			set
			{
				// Any non-opaque color becomes White, e.g. Color.Transparent (alpha 0) is shown as
				// White.
				_editor.BackColor = value.A != 255 ? Color.White : value;
			}
		}
		Color IRichEditDesignTarget.ForeColor
		{
			get
			{
				return _editor.SelectionColor;
			}
			set
			{
				_editor.SelectionColor = value;
			}
		}
		Font IRichEditDesignTarget.SelectionFont
		{
			get
			{
				return _editor.SelectionFont;
			}
			set
			{
				_editor.SelectionFont = value;
			}
		}
		string IRichEditDesignTarget.RTF
		{
			get
			{
				return _editor.Rtf;
			}
			set
			{
				_editor.Rtf = value;
			}
		}
		string IRichEditDesignTarget.SelectedText
		{
			get
			{
				return _editor.SelectedText;
			}
			set
			{
				_editor.SelectedText = value;
			}
		}
		Drawing.TextAlignment IRichEditDesignTarget.SelectionAlignment
		{
			get
			{
				// Justify and any other unlisted value read back as Left, and the setter ignores
				// Justify.
				switch (_editor.SelectionAlignment)
				{
					case HorizontalAlignment.Center:
						return Drawing.TextAlignment.Center;
					case HorizontalAlignment.Right:
						return Drawing.TextAlignment.Right;
					default:
						return Drawing.TextAlignment.Left;
				}
			}
			set
			{
				switch (value)
				{
					case Drawing.TextAlignment.Left:
						_editor.SelectionAlignment = HorizontalAlignment.Left;
						break;
					case Drawing.TextAlignment.Right:
						_editor.SelectionAlignment = HorizontalAlignment.Right;
						break;
					case Drawing.TextAlignment.Center:
						_editor.SelectionAlignment = HorizontalAlignment.Center;
						break;
				}
			}
		}
		bool IRichEditDesignTarget.SelectionBullet
		{
			get
			{
				return _editor.SelectionBullet;
			}
			set
			{
				_editor.SelectionBullet = value;
			}
		}
		float IRichEditDesignTarget.SelectionCharOffset
		{
			get
			{
				// Interface values are scaled by 72 to and from the editor's integer values, e.g.
				// 0.5 sets 36 and 36 reads back as 0.5; the cast truncates, so 0.01 sets 0.
				return (float)_editor.SelectionCharOffset / 72;
			}
			set
			{
				_editor.SelectionCharOffset = (int)(value * 72);
			}
		}
		float IRichEditDesignTarget.SelectionHangingIndent
		{
			get
			{
				return (float)_editor.SelectionHangingIndent / 72;
			}
			set
			{
				_editor.SelectionHangingIndent = (int)(value * 72);
			}
		}
		float IRichEditDesignTarget.SelectionIndent
		{
			get
			{
				return (float)_editor.SelectionIndent / 72;
			}
			set
			{
				_editor.SelectionIndent = (int)(value * 72);
			}
		}
		float IRichEditDesignTarget.SelectionRightIndent
		{
			get
			{
				return (float)_editor.SelectionRightIndent / 72;
			}
			set
			{
				_editor.SelectionRightIndent = (int)(value * 72);
			}
		}
		int IRichEditDesignTarget.SelectionStart
		{
			get
			{
				return _editor.SelectionStart;
			}
			set
			{
				_editor.SelectionStart = value;
			}
		}
		Color IRichEditDesignTarget.SelectionBackColor
		{
			get
			{
				return _editor.SelectionBackColor;
			}
			set
			{
				_editor.SelectionBackColor = value.A != 255 ? Color.White : value;
			}
		}
		int IRichEditDesignTarget.SelectionLength
		{
			get
			{
				// Returns the cached length, while the setter writes to the editor directly; the
				// cache updates only when the editor raises SelectionChanged.
				return _selectionLength;
			}
			set
			{
				_editor.SelectionLength = value;
			}
		}
		bool IRichEditDesignTarget.SelectionProtected
		{
			get
			{
				return _editor.SelectionProtected;
			}
			set
			{
				_editor.SelectionProtected = value;
			}
		}
		string IRichEditDesignTarget.Text
		{
			get
			{
				return _editor.Text;
			}
			set
			{
				_editor.Text = value;
			}
		}
		string IRichEditDesignTarget.Html
		{
			get
			{
				// Html and Text both read and write the same editor Text.
				return _editor.Text;
			}
			set
			{
				_editor.Text = value;
			}
		}
		void IRichEditDesignTarget.Clear()
		{
			if (_editor == null)
				return;
			_editor.Clear();
		}
		/// <summary>
		/// Also switches _type, which changes what Deactivate saves. Rtf loads as rich text, and
		/// every other type, Html included, loads as plain text.
		/// </summary>
		void IRichEditDesignTarget.LoadFile(Stream stream, RichTextType type) 
		{
			if (_editor == null)
				return;
			_type = type;
			_editor.LoadFile(stream, type == RichTextType.Rtf ? RichTextBoxStreamType.RichText : RichTextBoxStreamType.PlainText);
		}
		#endregion

		/// <summary>
		/// scroll up the content for one line
		/// through simulating SendKey 
		/// -----------
		/// consider having some difference with Richtextbox, here using SendMsg()
		/// </summary>
		internal void KeyPressUp()
		{
			if (_editor == null)
				return;
			// Both key-down and key-up are sent so that the editor sees one full press and moves
			// the caret one step.
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WM_KEYDOWN, VK_UP, 0);
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WM_KEYUP, VK_UP, 0);
		}

		/// <summary>
		///  scroll down the content for one line
		/// through simulating SendKey 
		/// -----------
		/// consider having some difference with Richtextbox, here using SendMsg()
		/// </summary>
		internal void KeyPressDown()
		{
			if (_editor == null)
				return;
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WM_KEYDOWN, VK_DOWN, 0);
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WM_KEYUP, VK_DOWN, 0);
		}

		/// <summary>
		///  scroll left the content for one line
		/// through simulating SendKey 
		/// -----------
		/// consider having some difference with Richtextbox, here using SendMsg()
		/// </summary>
		internal void KeyPressLeft()
		{
			if (_editor == null)
				return;
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WM_KEYDOWN, VK_LEFT, 0);
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WM_KEYUP, VK_LEFT, 0);
		}

		/// <summary>
		///  scroll right the content for one line
		/// through simulating SendKey 
		/// -----------
		/// consider having some difference with Richtextbox, here using SendMsg()
		/// </summary>
		internal void KeyPressRight()
		{
			if (_editor == null)
				return;
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WM_KEYDOWN, VK_RIGHT, 0);
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WM_KEYUP, VK_RIGHT, 0);
		}

		internal void EditUndo()
		{
			if (_editor == null)
				return;
			_editor.Undo();
		}

		internal void EditRedo()
		{
			if (_editor == null)
				return;
			_editor.Redo();
		}

		private delegate void UpdateCommand<StateType>(CommandID commandID, StateType state);
	}
}
