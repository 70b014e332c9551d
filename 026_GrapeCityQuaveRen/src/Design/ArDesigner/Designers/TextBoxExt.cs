/*
 * Hosts a borderless multiline WinForms TextBox as an in-place editor for one report control. It
 * forwards the box's events to listeners as FontChanged, AlignmentChanged, LostFocus, TextChanged
 * and SelectionChanged, with the wrapper as sender. Most properties pass straight through to the
 * box. Justify is the exception: the box cannot show it, so it is kept in a flag. A back color
 * that is not fully opaque is replaced by white. Right-click or the Apps key first lets the
 * designer service veto the context menu, then shows it through the menu command service. The
 * _suppressLostFocus flag keeps the box's Leave from being reported while alignment or text events
 * are being raised.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using SRM = GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Drawing;
using System.Runtime.InteropServices;
using FontStyle = System.Drawing.FontStyle;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	/// <summary>
	/// Raises SelectionChanged only after the base handler has run, so listeners read the caret and
	/// selection as the box has just updated them.
	/// </summary>
	internal sealed class SelectionTextBox : TextBox
	{
		public event EventHandler SelectionChanged;

		/// <summary>
		/// Fires only while the left button is held, which covers drag-selection; plain hover moves
		/// are ignored.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if ((e.Button == MouseButtons.Left) && (SelectionChanged != null))
			{
				SelectionChanged(this, EventArgs.Empty);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left && SelectionChanged != null)
			{
				SelectionChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Every key down fires, including keys that do not change the selection.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (SelectionChanged != null)
			{
				SelectionChanged(this, EventArgs.Empty);
			}
		}
	}

	internal sealed class TextBoxExt : IDisposable
	{
		internal class AlignmentChangedEventArgs : EventArgs
		{
			private readonly TextAlignment _alignment;

			public AlignmentChangedEventArgs(TextAlignment alignment)
			{
				_alignment = alignment;
			}

			public TextAlignment Alignment
			{
				get { return _alignment; }
			}
		}

		public event EventHandler SelectionChanged;
		#region Private Fields 

		/// <summary>
		/// Standard Win32 WM_KEYDOWN/WM_KEYUP message codes and virtual-key codes for the arrow
		/// keys and Delete. Delete and the KeyPress methods use them to send keystrokes to the
		/// box's window handle.
		/// </summary>
		private const int WmKeyDown = 0x0100;
		private const int WmKeyUp = 0x0101;
		private const int VkLeft = 0x25;
		private const int VkUp = 0x26;
		private const int VkRight = 0x27;
		private const int VkDown = 0x28;
		private const int VkDelete = 0x2E;

		private readonly SRM.ARControl _control;
		private readonly SelectionTextBox _editor;
		/// <summary>
		/// While true, Leave from the box is not passed on as LostFocus. It is set from outside
		/// through SuppressLostFocus, and briefly by the TextAlignment setter and OnTextChanged.
		/// </summary>
		private bool _suppressLostFocus;
		/// <summary>
		/// Remembers Justify, which HorizontalAlignment cannot express; meanwhile the box itself
		/// shows the text left-aligned.
		/// </summary>
		private bool _textAlignmentEqualsToJustify; 

		#endregion Private Fields 

		#region Public Events 

		public event EventHandler FontChanged;

		public event EventHandler<AlignmentChangedEventArgs> AlignmentChanged;

		public event EventHandler LostFocus;

		public event EventHandler TextChanged;



		#endregion Public Events 

		private void OnSelectionChanged(object sender, EventArgs eventArgs)
		{
			if (SelectionChanged != null)
			{
				SelectionChanged(this, EventArgs.Empty);
			}
		}

		internal SelectionTextBox Box
		{
			get { return _editor; }
		}

		#region Public Properties 

		public bool SuppressLostFocus
		{
			get { return _suppressLostFocus; }
			set { _suppressLostFocus = value; }
		}

		public string Text
		{
			get { return _editor.Text; }
			set { _editor.Text = value; }
		}

		public RectangleF Bounds
		{
			get { return _editor.Bounds; }
			// Rounds to whole pixels, e.g. X 10.4 gives 10 and Width 20.6 gives 21; the getter
			// returns the rounded values.
			set { _editor.Bounds = Rectangle.Round(value); }
		}

		public bool WordWrap
		{
			get { return _editor.WordWrap; }
			set { _editor.WordWrap = value; }
		}

		public Font Font
		{
			get { return _editor.Font; }
			set { _editor.Font = value; }
		}

		public Color ForeColor
		{
			get { return _editor.ForeColor; }
			set { _editor.ForeColor = value; }
		}

		public Color BackColor
		{
			get { return _editor.BackColor; }
			// Any alpha below 255 shows white. For example, FromArgb(128, 255, 0, 0) is stored as
			// White, and the getter then returns White rather than the value that was set.
			set { _editor.BackColor = value.A != 255 ? Color.White : value; }
		}

		public bool RightToLeft
		{
			get { return _editor.RightToLeft == System.Windows.Forms.RightToLeft.Yes; }
			set { _editor.RightToLeft = value ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No; }
		}

		public TextAlignment TextAlignment
		{
			get
			{
				// The Justify flag wins over whatever the box's TextAlign holds, which is Left in
				// that case.
				if (_textAlignmentEqualsToJustify)
					return TextAlignment.Justify;

				switch (_editor.TextAlign)
				{
					case HorizontalAlignment.Left:
						return TextAlignment.Left;
					case HorizontalAlignment.Right:
						return TextAlignment.Right;
					case HorizontalAlignment.Center:
						return TextAlignment.Center;
					default:
						return TextAlignment.Left;
				}
			}
			set
			{
				// Set while AlignmentChanged handlers run, so focus moves they cause are not
				// reported as LostFocus; it is cleared again afterwards.
				_suppressLostFocus = true;
				// Cleared first so that setting any value other than Justify drops an earlier
				// Justify.
				_textAlignmentEqualsToJustify = false;
				switch (value)
				{
					case TextAlignment.Justify:
						_textAlignmentEqualsToJustify = true;
						_editor.TextAlign = HorizontalAlignment.Left;
						break;
					case TextAlignment.Left:
						_editor.TextAlign = HorizontalAlignment.Left;
						break;
					case TextAlignment.Right:
						_editor.TextAlign = HorizontalAlignment.Right;
						break;
					case TextAlignment.Center:
						_editor.TextAlign = HorizontalAlignment.Center;
						break;
					default:
						_editor.TextAlign = HorizontalAlignment.Left;
						break;
				}
				OnAlignmentChanged(value);
				_suppressLostFocus = false;
			}
		}
		#endregion Public Properties 

		#region Constructors 

		public TextBoxExt(SRM.ARControl control)
		{
			_control = control;
			// The empty strip replaces the box's built-in menu; the real menu is shown by
			// ShowContextMenu on right mouse-up.
			_editor = new SelectionTextBox
				{
					BorderStyle = BorderStyle.None,
					Multiline = true,
					ContextMenuStrip = new ContextMenuStrip()
				};

			_editor.MouseUp += OnMouseUp;
			_editor.Leave += OnLostFocus;
			_editor.TextChanged += OnTextChanged;
			_editor.KeyDown += OnKeyDown;
			_editor.SelectionChanged += OnSelectionChanged;
		}
		#endregion Constructors 

		#region Public Methods 

		public void Dispose()
		{
			_editor.MouseUp -= OnMouseUp;
			_editor.Leave -= OnLostFocus;
			_editor.TextChanged -= OnTextChanged;
			_editor.KeyDown -= OnKeyDown;
			_editor.SelectionChanged -= OnSelectionChanged;

			// The box is disposed only when its window handle has been created.
			if (this._editor.IsHandleCreated)
				this._editor.Dispose();

		}

		/// <summary>
		/// Looks the service up through the control's site. It returns default(T) when the control
		/// is not an IComponent or has no site.
		/// </summary>
		private T GetService<T>()
		{
			var component = _control as System.ComponentModel.IComponent;
			if (component != null && component.Site != null)
			{
				return (T)component.Site.GetService(typeof(T));
			}
			return default(T);
		}

		public void ToggleFontStyle(FontStyle style)
		{
			// Toggles all the given flags together. If any one of them is set, all are cleared.
			// For example, Bold|Underline on a Bold font gives Regular, while Bold on an Italic
			// font gives Bold|Italic.
			FontStyle origStyle = Font.Style;
			if ((origStyle & style) > 0)
			{
				origStyle = origStyle & ~style;
			}
			else
			{
				origStyle = origStyle | style;
			}
			Font = new Font(Font, origStyle);
			OnFontChanged();
		}

		/// <summary>
		/// Selects the text in the editing field.
		/// </summary>
		public void SelectAll()
		{
			_editor.SelectAll();
			if (SelectionChanged != null)
			{
				SelectionChanged(this, EventArgs.Empty);
			}
		}

		public void Undo()
		{
			if (_editor.CanUndo)
			{
				_editor.Undo();
			}
		}

		public void Redo()
		{
		}

		public void Cut()
		{
			_editor.Cut();
		}

		public void Copy()
		{
			_editor.Copy();
		}

		public void Paste()
		{
			_editor.Paste();
		}

		public void Delete()
		{
			// Sends only a key-down for Delete, so the box deletes the selection, or the character
			// after the caret, as if the key were pressed. Reading Handle creates the window if
			// needed.
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WmKeyDown, VkDelete, 0);
		}

		internal void KeyPressUp()
		{
			// A down/up pair simulates one full key press, moving the caret up a line; the other
			// KeyPress methods do the same for their keys.
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WmKeyDown, VkUp, 0);
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WmKeyUp, VkUp, 0);
		}

		internal void KeyPressDown()
		{
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WmKeyDown, VkDown, 0);
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WmKeyUp, VkDown, 0);
		}

		internal void KeyPressLeft()
		{
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WmKeyDown, VkLeft, 0);
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WmKeyUp, VkLeft, 0);
		}

		internal void KeyPressRight()
		{
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WmKeyDown, VkRight, 0);
			DDRichTextBoxExtension.SendMessage2(new HandleRef(_editor, _editor.Handle), WmKeyUp, VkRight, 0);
		}
		#endregion Public Methods 

		#region Internal Properties 

		internal bool HasSelection
		{
			// False when there is only a caret with nothing selected.
			get { return _editor.SelectionLength > 0; }
		}

		#endregion Internal Properties 

		#region Private Methods 

		private void OnFontChanged()
		{
			if (FontChanged != null)
				FontChanged(this, EventArgs.Empty);
		}

		private void OnAlignmentChanged(TextAlignment alignment)
		{
			var handler = AlignmentChanged;
			if (handler != null)
				handler(this, new AlignmentChangedEventArgs(alignment));
		}

		private void OnLostFocus(object sender, EventArgs e)
		{
			if (_suppressLostFocus)
				return;

			if (LostFocus != null)
				LostFocus(this, e);

		}

		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The point is in the box's client coordinates; ShowContextMenu converts it to
				// screen coordinates.
				ShowContextMenu(new Point(e.X, e.Y));
			}
		}

		private void ShowContextMenu(Point pt)
		{
			// The designer service can set cancel through ref to veto the menu. Without that
			// service, the menu still shows whenever the menu command service exists.
			bool cancel = false;
			var des = GetService<IARDesignerService>();
			if (des != null)
			{
				des.OnContextMenuOpen(_control, ContextMenuTypes.RichText, ref cancel);
			}
			var ms = GetService<IMenuCommandService>();
			if (ms != null && !cancel)
			{
				pt = _editor.PointToScreen(pt);
				ms.ShowContextMenu(ARMenuCommands.SelectedScriptEditorMenu, pt.X, pt.Y);
			}
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Apps)
			{// Context menu was opened via keyboard
				// With no mouse position available, the menu opens at the box's top-left client
				// corner.
				ShowContextMenu(new Point());
			}
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			// Handlers may move focus while updating the model; suppression keeps that from being
			// reported as LostFocus.
			_suppressLostFocus = true;
			if (TextChanged != null)
			{
				TextChanged(this, e);
			}
			_suppressLostFocus = false;
		}
		#endregion Private Methods 
	}
}
