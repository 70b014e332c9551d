/*
 * Provides the in-place rich-text box that edits a report item's value on the design surface,
 * driven by a TextEditorController that supplies the designer, style and value expression.
 * SynchEditorWithComponent pulls the value, colors, bounds, font, alignment and direction from the
 * controller. ValidateValue checks the edited text with a lazily built ExpressionEvaluator and
 * pushes it back through the controller. The displayed Text may be a shortened form of ActualText,
 * and SetDisplayText and SetActualText convert between the two through Utils. While inactive the
 * box keeps UserPaint on; Activate turns it off so the native control paints itself and the item's
 * borders are drawn over it.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	using GrapeCity.QuaveRen.Design;
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Globalization;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
	using GrapeCity.QuaveRen.Drawing.Gdi.Tools;
	using GrapeCity.QuaveRen.Rendering.Tools;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	using GrapeCity.Enterprise.Data.Expressions;

	internal class TextEditor : RichTextBoxFixed
	{
		/// <summary>
		/// Set while ValidateValue runs, so a nested call returns false straight away.
		/// </summary>
		private bool _validating;
		private readonly TextEditorController _textController;
		private readonly IUIService uiService;
		private bool _isDisposed;
		/// <summary>
		/// Created on first use of Evaluator for the controller's report item.
		/// </summary>
		private ExpressionEvaluator expressionEvaluator;

		public TextEditor(TextEditorController textController)
		{
			ActualText = string.Empty;
			// A null controller, or a designer without a BehaviorService, is rejected, because
			// painting and mouse-wheel forwarding both use the BehaviorService.
			if (textController?.Designer.BehaviorService == null)
				throw new ArgumentNullException("textBoxDesigner");

			_textController = textController;

			if (_textController.Designer.Component?.Site != null)
				uiService = _textController.Designer.Component.Site.GetService(typeof(IUIService)) as IUIService;
			else
				uiService = null;

			// Protected items still get an editor, but it is hidden.
			if (Utils.IsItemProtected(_textController.Designer))
				Visible = false;
			Name = "uiEditor";
			Multiline = true;
			AllowDrop = false;
			BorderStyle = BorderStyle.None;
			ScrollBars = RichTextBoxScrollBars.Both;
			DetectUrls = false;
			SetStyle(ControlStyles.Opaque | ControlStyles.StandardClick | ControlStyles.Selectable
					 | ControlStyles.StandardDoubleClick | ControlStyles.AllPaintingInWmPaint, true);
			// Keeps Bounds in step with the designer when it resizes; Dispose removes this
			// handler.
			_textController.Designer.SizeChanged += DesignerSizeChangedHandler;
			// Leaving focus puts the control back in UserPaint mode, the inactive state.
			LostFocus += (s, e) =>
			{
				SetUserPaint(true);
			};
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_MOUSEWHEEL = 0x020A;
			const int WM_PAINT = 0x000F;
			// Ctrl+wheel never reaches the text box. The edit is saved and the editor closed, then
			// the wheel delta, the high word of WParam, goes to the BehaviorService.
			if (m.Msg == WM_MOUSEWHEEL && (ModifierKeys & Keys.Control) == Keys.Control)
			{
				_textController.DeactivateEditor(ExitType.Save);
				var delta = NativeMethods.HiWord(m.WParam);
				_textController.Designer.BehaviorService.PreProcessMouseWheel(new MouseEventArgs(MouseButtons.None, 1, 0, 0, delta));
			}
			else
			{
				base.WndProc(ref m);
				// After the native control has painted itself (UserPaint off), the item's borders
				// are drawn on top with a fresh Graphics.
				if (m.Msg == WM_PAINT && !GetStyle(ControlStyles.UserPaint))
				{
					using (var graphics = CreateGraphics())
					{
						PerformPaint(_textController, graphics, GetStyle(ControlStyles.UserPaint), true);
					}
				}
			}
		}

		internal void Activate()
		{
			SetUserPaint(false);
		}

		/// <summary>
		/// Turning UserPaint off invalidates the designer and its child controls, so the surface
		/// repaints around the live control.
		/// </summary>
		private void SetUserPaint(bool value)
		{
			SetStyle(ControlStyles.UserPaint, value);
			if (!value)
			{
				_textController.Designer.Invalidate(true);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			PerformPaint(_textController, e.Graphics, GetStyle(ControlStyles.UserPaint), true);
		}

		/// <summary>
		/// needsTranslate shifts the Graphics by the designer's adorner-window offset plus the
		/// controller's top padding shift. For example, an adorner location of (40, 25) and a shift
		/// of 3 move the origin by (-40, -28), so borders laid out in adorner coordinates land
		/// inside this control.
		/// </summary>
		private static void PerformPaint(TextEditorController textEditor, Graphics graphics, bool userPaint, bool needsTranslate)
		{
			if (needsTranslate)
			{
				var adornerLocation = textEditor.Designer.BehaviorService.ControlToAdornerWindow(textEditor.Designer);
				graphics.TranslateTransform(-adornerLocation.X, -adornerLocation.Y);

				var topPadding = textEditor.GetTopPaddingShift();
				graphics.TranslateTransform(0, -topPadding);
			}

			// Render only background and borders,
			// because the content will be rendered in the TextBox.
			Utils.RenderBorders(graphics, textEditor.Designer);
		}

		/// <summary>
		/// Actual value, set by user.
		/// </summary>
		private string ActualText
		{
			get;
			set;
		}

		/// <summary>
		/// Returns true only when the text is invalid and the user picks OK; the text is then
		/// selected for correction and the component is left unchanged. Otherwise the text is
		/// written to the component and false is returned; after Cancel, the controller's current
		/// value is written instead. force skips the check.
		/// </summary>
		internal bool ValidateValue(bool force)
		{
			if (_validating)
				return false;
			_validating = true;

			if (_textController == null)
				return false;

			SetActualText();
			if (!force && !Evaluator.IsValid(ExpressionInfo.FromString(ActualText)))
			{
				DialogResult dialogResult;
				if (uiService != null)
				{
					dialogResult = uiService.ShowMessage(
						string.Format(Resources.CommonResources.TextBoxValueErrorMessageFormat, ActualText),
						Resources.CommonResources.TextBoxValueErrorCaption,
						MessageBoxButtons.OKCancel);
				}
				else
				{
					dialogResult = MessageBox.Show(
						string.Format(Resources.CommonResources.TextBoxValueErrorMessageFormat, ActualText),
						Resources.CommonResources.TextBoxValueErrorCaption,
						MessageBoxButtons.OKCancel);
				}
				if (dialogResult == DialogResult.OK)
				{
					Focus();
					SelectAll();
					_validating = false;
					return true;
				}

				// Cancel.
				ActualText = _textController.GetValueExpressionAsString();
			}

			_textController.SynchComponentWithEditor(ActualText);
			_validating = false;
			return false;
		}

		protected override void OnLostFocus(EventArgs e)
		{
			if (_isDisposed)
				return;

			SetActualText();
			var expr = ExpressionInfo.FromString(ActualText);
			// Only a valid expression is shortened again for display; an invalid one stays exactly
			// as typed.
			if (Evaluator.IsValid(expr))
				SetDisplayText();
			base.OnLostFocus(e);
		}

		/// <summary>
		/// Command keys go through OnKeyDown first, so Apps, F2, Alt+Enter and Escape are handled
		/// before the base RichTextBox processing.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			KeyEventArgs ke = new KeyEventArgs(keyData);
			OnKeyDown(ke);
			if (ke.Handled)
				return true;
			return base.ProcessCmdKey(ref m, keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// The Apps key opens the context menu at the client origin (0, 0).
			if (e.KeyCode == Keys.Apps)
			{
				ShowContextMenu(new Point());

				e.Handled = true;
			}
			// Alt + Enter OR F2
			else if ((e.Modifiers == Keys.Alt && e.KeyCode == Keys.Return)
				|| (e.KeyCode == Keys.F2)
				)
			{
				_textController.DeactivateEditor(ExitType.Save);
				e.Handled = true;
			}

			// Escape deactivates the editor and undo all text.
			else if (e.KeyCode == Keys.Escape)
			{
				// undo all.
				while (CanUndo)
					Undo();
				// Cancel is reported only after every undo step has rolled the text back.
				_textController.DeactivateEditor(ExitType.Cancel);
				e.Handled = true;
			}
			else
			{
				base.OnKeyDown(e);
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// If the item is already selected and its glyph cannot be moved, the selection frame
			// area is invalidated; the item then becomes the only selected component.
			if (_textController.Designer.IsComponentSelected
				&& !_textController.Designer.ControlGlyph.Behavior.CanMoveGlyph(_textController.Designer.ControlGlyph))
			{
				InvalidateSelectionFrame();
			}

			if (_textController.Designer.SelectionService != null)
			{
				_textController.Designer.SelectionService.SetSelectedComponents(new[] { _textController.Designer.ReportItem }, SelectionTypes.Replace);
			}
			base.OnGotFocus(e);
		}

		protected override void OnVScroll(EventArgs e)
		{
			// Repaints the whole control on vertical scroll so the borders drawn over the text are
			// redrawn.
			Invalidate();
			base.OnVScroll(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
				ShowContextMenu(new Point(e.X, e.Y));

			base.OnMouseUp(e);
		}

		private void ShowContextMenu(Point point)
		{
			// The menu appears only when the glyph exists, the report item is sited and the site
			// offers a CoreUIService; point is in client coordinates and is converted to screen
			// coordinates.
			if (_textController.Designer.ControlGlyph != null && _textController.Designer.ReportItem != null && _textController.Designer.ReportItem.Site != null)
			{
				var uiService = _textController.Designer.ReportItem.Site.GetService(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.CoreUIService)) as GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.CoreUIService;

				if (uiService != null)
					uiService.ShowContextMenu(_textController.Designer.ReportItem, _textController.Designer.ControlGlyph.UIContext, this.PointToScreen(point));
			}
		}

		#region OLE object handling
		/// <summary>
		/// COM declaration of the rich edit OLE callback; because the interface is IUnknown-based,
		/// member order must follow the native vtable layout.
		/// </summary>
		[ComImport]
		[Guid("00020D03-0000-0000-C000-000000000046")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		private interface IRichEditOleCallback
		{
			[PreserveSig]
			uint GetNewStorage(IntPtr lplpstg);
			[PreserveSig]
			uint GetInPlaceContext(IntPtr lplpFrame, IntPtr lplpDoc, IntPtr lpFrameInfo);
			[PreserveSig]
			uint ShowContainerUI([In, MarshalAs(UnmanagedType.Bool)] bool fShow);
			[PreserveSig]
			uint QueryInsertObject(IntPtr lpclsid, IntPtr lpstg, int cp);
			[PreserveSig]
			uint DeleteObject(IntPtr lpoleobj);
			[PreserveSig]
			uint QueryAcceptData(IntPtr dataObject, ref ushort lpcfFormat, uint reco, int fReally, IntPtr hMetaPict);
			[PreserveSig]
			uint ContextSensitiveHelp([In, MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
			[PreserveSig]
			uint GetClipboardData(IntPtr lpchrg, uint reco, IntPtr lplpdataobj);
			[PreserveSig]
			uint GetDragDropEffect([In, MarshalAs(UnmanagedType.Bool)] bool fDrag, uint grfKeyState, IntPtr pdwEffects);
			[PreserveSig]
			uint GetContextMenu(ushort seltype, IntPtr lpoleobj, IntPtr lpchrg, IntPtr lphmenu);
		}

		/// <summary>
		/// Declines every callback with E_NOTIMPL except QueryAcceptData, which accepts incoming
		/// data and requests the plain-text clipboard format.
		/// </summary>
		private sealed class RichEditOleCallback : IRichEditOleCallback
		{
			public RichEditOleCallback()
			{
			}

			uint IRichEditOleCallback.ContextSensitiveHelp(bool fEnterMode)
			{
				return NativeMethods.E_NOTIMPL;
			}

			uint IRichEditOleCallback.DeleteObject(IntPtr lpoleobj)
			{
				return NativeMethods.E_NOTIMPL;
			}

			uint IRichEditOleCallback.GetClipboardData(IntPtr lpchrg, uint reco, IntPtr lplpdataobj)
			{
				return NativeMethods.E_NOTIMPL;
			}

			uint IRichEditOleCallback.GetContextMenu(ushort seltype, IntPtr lpoleobj, IntPtr lpchrg, IntPtr lphmenu)
			{
				return NativeMethods.E_NOTIMPL;
			}

			uint IRichEditOleCallback.GetDragDropEffect(bool fDrag, uint grfKeyState, IntPtr pdwEffects)
			{
				return NativeMethods.E_NOTIMPL;
			}

			uint IRichEditOleCallback.GetInPlaceContext(IntPtr lplpFrame, IntPtr lplpDoc, IntPtr lpFrameInfo)
			{
				return NativeMethods.E_NOTIMPL;
			}

			uint IRichEditOleCallback.GetNewStorage(IntPtr lplpstg)
			{
				return NativeMethods.E_NOTIMPL;
			}

			uint IRichEditOleCallback.QueryAcceptData(IntPtr dataObject, ref ushort lpcfFormat, uint reco, int fReally, IntPtr hMetaPict)
			{
				// Determine data format.
				lpcfFormat = (ushort)DataFormats.GetFormat(DataFormats.Text).Id;

				return NativeMethods.S_OK;
			}

			uint IRichEditOleCallback.QueryInsertObject(IntPtr lpclsid, IntPtr lpstg, int cp)
			{
				return NativeMethods.E_NOTIMPL;
			}

			uint IRichEditOleCallback.ShowContainerUI(bool fShow)
			{
				return NativeMethods.E_NOTIMPL;
			}
		}

		/// <summary>
		/// Supplies the callback above to the RichTextBox base.
		/// </summary>
		protected override object CreateRichEditOleCallback()
		{
			return new RichEditOleCallback();
		}
		#endregion

		/// <summary>
		/// While the box is focused, the typed text is kept and only re-read into ActualText;
		/// otherwise the controller's value expression replaces it. Display text, colors, bounds,
		/// font and paragraph formatting then follow the component's style.
		/// </summary>
		public void SynchEditorWithComponent()
		{
			if (_textController == null)
				return;

			if (Focused)
				SetActualText();
			else
				ActualText = _textController.GetValueExpressionAsString();

			SetDisplayText();
			BackColor = _textController.Designer.GetDesignerBackColor();

			Bounds = _textController.GetRenderingBounds();

			Font = Utils.CreateFontFromComponentStyles(_textController.Designer).ToNative();
			SelectionFont = Font;

			ForeColor = _textController.Style.Color.ToColor();

			// TextAlign is parsed case-insensitively into ComponentAlignment, and a name with no
			// matching member makes Enum.Parse throw.
			var alignment = (ComponentAlignment)Enum.Parse(typeof(ComponentAlignment), _textController.Style.TextAlign, true);
			SetFormatting(alignment, _textController.Style.PaddingLeft.ToTwips(), _textController.Style.PaddingRight.ToTwips());
			// Value expressions always display left to right; otherwise the Direction style is
			// evaluated, and "rtl" in any letter case switches to right-to-left.
			if (IsValueExpression())
				RightToLeft = RightToLeft.No;
			else if (Evaluator.EvaluateAsString(_textController.Designer.ReportItem.Style.Direction).ToLower(CultureInfo.InvariantCulture) == "rtl")
				RightToLeft = RightToLeft.Yes;
			else
				RightToLeft = RightToLeft.No;

			// A focused editor keeps native painting, and an unfocused one returns to UserPaint.
			SetUserPaint(!Focused);
		}

		/// <summary>
		/// Puts the shortened form of ActualText into Text, then reapplies paragraph formatting to
		/// the new content.
		/// </summary>
		private void SetDisplayText()
		{
			var displayText = Utils.ShortenDisplayText(ActualText);
			Text = displayText;

			if (_textController != null)
			{
				var alignment = (ComponentAlignment)Enum.Parse(typeof(ComponentAlignment), _textController.Style.TextAlign, true);
				SetFormatting(alignment, _textController.Style.PaddingLeft.ToTwips(), _textController.Style.PaddingRight.ToTwips());
			}
		}

		private void SetActualText()
		{
			ActualText = Utils.ExpandShortenedText(Text);
		}

		private void InvalidateSelectionFrame()
		{
			var bodyGlyph = _textController.Designer.ControlGlyph as GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ControlBodyGlyph;

			if (bodyGlyph != null)
			{
				_textController.Designer.BehaviorService.Invalidate(bodyGlyph.GetSelectionFrameBounds());
			}
		}

		/// <summary>
		/// Applies alignment and left/right indents in twips to all of the text through
		/// EM_SETPARAFORMAT, then restores the caller's selection. For General, a first message
		/// sets the alignment alone, and the second leaves PFM_ALIGNMENT out of its mask. Space
		/// before and after are in the mask but stay zero, since those fields are never assigned.
		/// </summary>
		private void SetFormatting(ComponentAlignment alignment, float leftPadding, float rightPadding)
		{
			var selectionStart = SelectionStart;
			var selectionLength = SelectionLength;

			// Select the whole text to apply alignment.
			SelectAll();

			var needSetCenter = false;
			var pf = new NativeMethods.PARAFORMAT2();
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
			// Padding arrives already in twips and is truncated; for example, 0.1 inch is 144
			// twips.
			pf.dxStartIndent = (int)leftPadding;
			pf.dxRightIndent = (int)rightPadding;
			NativeMethods.SendMessage(new HandleRef(this, Handle), NativeMethods.EM_SETPARAFORMAT, 0, ref pf);

			// restore selection
			SelectionStart = selectionStart;
			SelectionLength = selectionLength;
		}

		/// <summary>
		/// True when the trimmed value starts with "=", for example "=1+1".
		/// </summary>
		private bool IsValueExpression()
		{
			var valueAsString = _textController.GetValueExpressionAsString().Trim();
			return (valueAsString.Length > 0 && valueAsString.StartsWith("="));
		}

		private void DesignerSizeChangedHandler(object sender, EventArgs e)
		{
			if (_textController == null)
				return;
			Bounds = _textController.GetRenderingBounds();
		}

		protected override void Dispose(bool disposing)
		{
			// Repeated calls return at once, and the finally block makes base.Dispose run even if
			// unsubscribing throws.
			if (_isDisposed)
				return;
			try
			{
				if (disposing && _textController != null)
				{
					_textController.Designer.SizeChanged -= DesignerSizeChangedHandler;
				}
				_isDisposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		internal ExpressionEvaluator Evaluator
		{
			// Built once per editor, for the report item current at first access.
			get { return expressionEvaluator ?? (expressionEvaluator = new ExpressionEvaluator(_textController.Designer.ReportItem)); }
		}
	}
}
