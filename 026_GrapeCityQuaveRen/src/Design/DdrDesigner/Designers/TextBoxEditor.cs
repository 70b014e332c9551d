namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using GrapeCity.QuaveRen.Design;
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
	using GrapeCity.QuaveRen.Drawing.Gdi.Tools;
	using GrapeCity.QuaveRen.Rendering.Tools;
	using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

	/// <summary>
	/// In-place editor of a text item's value, shown over the item while it is edited (the text
	/// item's counterpart of the input fields' TextEditor). ActualText holds the full expression,
	/// and Text shows its shortened display form.
	/// </summary>
	internal class TextBoxEditor : RichTextBoxFixed
	{
		private bool _validating;
		private readonly TextItemDesigner _designer;
		private readonly IUIService _uiService;
		private bool _isDisposed;
		private ExpressionEvaluator _expressionEvaluator;

		public TextBoxEditor(TextItemDesigner designer)
		{
			ActualText = string.Empty;
			if (designer?.BehaviorService == null)
				throw new ArgumentNullException(nameof(designer));

			_designer = designer;
			_uiService = _designer.Component?.Site?.GetService(typeof(IUIService)) as IUIService;

			// Protected items still get an editor, but it starts hidden.
			if (Utils.IsItemProtected(_designer))
				Visible = false;
			Name = "uiEditor";
			Multiline = true;
			AllowDrop = false;
			BorderStyle = BorderStyle.None;
			ScrollBars = RichTextBoxScrollBars.Both;
			DetectUrls = false;
			SetStyle(ControlStyles.Opaque | ControlStyles.StandardClick | ControlStyles.Selectable
					 | ControlStyles.StandardDoubleClick | ControlStyles.AllPaintingInWmPaint, true);
			_designer.SizeChanged += DesignerSizeChangedHandler;
			// Once focus leaves, the control goes back to user painting.
			LostFocus += (s, e) => SetUserPaint(true);
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_MOUSEWHEEL = 0x020A;
			const int WM_PAINT = 0x000F;
			// Ctrl+wheel saves and closes the editor, then passes the wheel to the surface.
			if (m.Msg == WM_MOUSEWHEEL && (ModifierKeys & Keys.Control) == Keys.Control)
			{
				_designer.DeactivateEditor(ExitType.Save);
				var delta = (short)((m.WParam.ToInt64() >> 16) & 0xFFFF);
				_designer.BehaviorService.PreProcessMouseWheel(new MouseEventArgs(MouseButtons.None, 1, 0, 0, delta));
			}
			else
			{
				base.WndProc(ref m);
				// While the native edit control paints, the borders are drawn on top after it.
				if (m.Msg == WM_PAINT && !GetStyle(ControlStyles.UserPaint))
				{
					using (var graphics = CreateGraphics())
					{
						PerformPaint(_designer, graphics, false, true);
					}
				}
			}
		}

		internal void Activate()
		{
			SetUserPaint(false);
		}

		private void SetUserPaint(bool value)
		{
			SetStyle(ControlStyles.UserPaint, value);
			if (!value)
			{
				_designer.Invalidate(true);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			PerformPaint(_designer, e.Graphics, GetStyle(ControlStyles.UserPaint), true);
		}

		/// <summary>
		/// Draws the item as the surface shows it: with user painting the background and the text,
		/// then the borders. needsTranslate moves from adorner-window to editor coordinates.
		/// </summary>
		internal static void PerformPaint(TextItemDesigner designer, Graphics graphics, bool userPaint, bool needsTranslate)
		{
			if (needsTranslate)
			{
				var adornerLocation = designer.BehaviorService.ControlToAdornerWindow(designer);
				graphics.TranslateTransform(-adornerLocation.X, -adornerLocation.Y);
				graphics.TranslateTransform(0, -designer.GetTopPaddingShift());
			}

			if (userPaint)
				designer.RenderText(graphics);
			Utils.RenderBorders(graphics, designer);
		}

		/// <summary>
		/// Actual value, set by user.
		/// </summary>
		private string ActualText { get; set; }

		/// <summary>
		/// Deletes the selected text, or the character after the caret when nothing is selected.
		/// </summary>
		internal void DeleteSelection()
		{
			if (SelectionLength == 0 && SelectionStart < TextLength)
				Select(SelectionStart, 1);
			SelectedText = string.Empty;
		}

		/// <summary>
		/// Returns true only when the value is invalid and the user chose OK, which keeps the
		/// editor open with all text selected. Otherwise the value is written to the item and
		/// false is returned.
		/// </summary>
		internal bool ValidateValue(bool force)
		{
			if (_validating)
				return false;
			_validating = true;

			SetActualText();
			// With force set, the expression check is skipped and the text is saved as typed.
			if (!force && !Evaluator.IsValid(ExpressionInfo.FromString(ActualText)))
			{
				var message = string.Format(Resources.CommonResources.TextBoxValueErrorMessageFormat, ActualText);
				var dialogResult = _uiService != null
					? _uiService.ShowMessage(message, Resources.CommonResources.TextBoxValueErrorCaption, MessageBoxButtons.OKCancel)
					: MessageBox.Show(message, Resources.CommonResources.TextBoxValueErrorCaption, MessageBoxButtons.OKCancel);
				if (dialogResult == DialogResult.OK)
				{
					Focus();
					SelectAll();
					_validating = false;
					return true;
				}

				// Cancel keeps the item's stored value.
				ActualText = _designer.GetValueExpressionAsString();
			}

			if (ActualText != _designer.GetValueExpressionAsString())
				_designer.SetShadowProperty("Value", ExpressionInfo.FromString(ActualText));
			_validating = false;
			return false;
		}

		protected override void OnLostFocus(EventArgs e)
		{
			if (_isDisposed)
				return;

			// Only valid expressions are shortened for display on blur; invalid text stays as typed.
			SetActualText();
			if (Evaluator.IsValid(ExpressionInfo.FromString(ActualText)))
				SetDisplayText();
			base.OnLostFocus(e);
		}

		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			// Command keys go through OnKeyDown first, so F2, Alt+Enter and Escape are handled
			// before the rich text box acts on them.
			var ke = new KeyEventArgs(keyData);
			OnKeyDown(ke);
			if (ke.Handled)
				return true;
			return base.ProcessCmdKey(ref m, keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if ((e.Modifiers == Keys.Alt && e.KeyCode == Keys.Return) || e.KeyCode == Keys.F2)
			{
				_designer.DeactivateEditor(ExitType.Save);
				e.Handled = true;
			}
			// Escape undoes all typing and closes the editor.
			else if (e.KeyCode == Keys.Escape)
			{
				while (CanUndo)
					Undo();
				_designer.DeactivateEditor(ExitType.Cancel);
				e.Handled = true;
			}
			else
			{
				base.OnKeyDown(e);
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// Focusing the editor makes its report item the only selected component.
			_designer.SelectionService?.SetSelectedComponents(new[] { _designer.ReportItem }, System.ComponentModel.Design.SelectionTypes.Replace);
			base.OnGotFocus(e);
		}

		protected override void OnVScroll(EventArgs e)
		{
			// Repaints so the borders stay correct after scrolling.
			Invalidate();
			base.OnVScroll(e);
		}

		public void SynchEditorWithComponent()
		{
			// While focused, the typed text wins over the item's stored value.
			if (Focused)
				SetActualText();
			else
				ActualText = _designer.GetValueExpressionAsString();

			SetDisplayText();
			BackColor = _designer.GetDesignerBackColor();
			Bounds = _designer.GetRenderingBounds();
			Font = Utils.CreateFontFromComponentStyles(_designer).ToNative();
			SelectionFont = Font;
			ForeColor = _designer.ForeColor;

			// Expressions are always shown left-to-right. Only literal text follows the style's
			// Direction.
			var valueAsString = _designer.GetValueExpressionAsString().Trim();
			if (valueAsString.StartsWith("="))
				RightToLeft = RightToLeft.No;
			else if (Evaluator.EvaluateAsString(_designer.StyleDesigner.ComputedStyle.Direction).ToLower(CultureInfo.InvariantCulture) == "rtl")
				RightToLeft = RightToLeft.Yes;
			else
				RightToLeft = RightToLeft.No;

			// A focused editor paints natively; an unfocused one uses user painting.
			SetUserPaint(!Focused);
		}

		private void SetDisplayText()
		{
			// SetActualText reverses this shortening when the text is read back.
			Text = Utils.ShortenDisplayText(ActualText);
			SetFormatting();
		}

		private void SetActualText()
		{
			ActualText = Utils.ExpandShortenedText(Text);
		}

		/// <summary>
		/// Applies the item's alignment and left and right padding (in twips) to every paragraph,
		/// then restores the user's selection.
		/// </summary>
		private void SetFormatting()
		{
			var textAlign = Evaluator.EvaluateAsString(_designer.StyleDesigner.ComputedStyle.TextAlign);
			ComponentAlignment alignment;
			if (!Enum.TryParse(textAlign, true, out alignment))
				alignment = ComponentAlignment.General;

			var selectionStart = SelectionStart;
			var selectionLength = SelectionLength;
			SelectAll();

			var needSetCenter = false;
			var pf = new NativeMethods.PARAFORMAT2();
			// For General, alignment is sent in a separate message first, and the second message
			// then leaves out PFM_ALIGNMENT.
			if (alignment == ComponentAlignment.General)
			{
				pf.cbSize = Marshal.SizeOf(pf);
				pf.dwMask = NativeMethods.PFM_ALIGNMENT;
				pf.wAlignment = (short)alignment;
				NativeMethods.SendMessage(new HandleRef(this, Handle), NativeMethods.EM_SETPARAFORMAT, 0, ref pf);
				needSetCenter = true;
			}

			pf.cbSize = Marshal.SizeOf(pf);
			pf.dwMask = NativeMethods.PFM_STARTINDENT
				| NativeMethods.PFM_RIGHTINDENT
				| NativeMethods.PFM_SPACEBEFORE
				| NativeMethods.PFM_SPACEAFTER
				| (needSetCenter ? 0 : NativeMethods.PFM_ALIGNMENT);
			pf.wAlignment = (short)alignment;
			pf.dxStartIndent = (int)_designer.Padding.Left;
			pf.dxRightIndent = (int)_designer.Padding.Right;
			NativeMethods.SendMessage(new HandleRef(this, Handle), NativeMethods.EM_SETPARAFORMAT, 0, ref pf);

			SelectionStart = selectionStart;
			SelectionLength = selectionLength;
		}

		private void DesignerSizeChangedHandler(object sender, EventArgs e)
		{
			Bounds = _designer.GetRenderingBounds();
		}

		protected override void Dispose(bool disposing)
		{
			if (_isDisposed)
				return;
			try
			{
				if (disposing)
					_designer.SizeChanged -= DesignerSizeChangedHandler;
				_isDisposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		private ExpressionEvaluator Evaluator
		{
			// Created on first use and bound to the item's ReportItem at that moment.
			get { return _expressionEvaluator ?? (_expressionEvaluator = new ExpressionEvaluator(_designer.ReportItem)); }
		}
	}
}
