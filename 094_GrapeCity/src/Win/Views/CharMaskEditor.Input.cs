/*
 * Handles mouse, keyboard and focus input for a character-mask editor whose text lives in a list
 * of CharBoxes, addressed through selection positions that SelectionPositionToCharBoxIndex maps to
 * box indexes. Mouse and key handlers turn events into command objects that execute against this
 * editor, such as navigate, drag, copy, paste and char input. Click-state flags set on mouse down
 * are cleared on mouse up, on lost focus or on capture change. Several methods convert between
 * offsets in Text and selection positions by summing each box's DisplayText length, following
 * InputDirection. The file also computes the caret rectangle, the rendered colors and the per-box
 * recommended value, and keeps child views in step with the CharBoxes collection.
 */
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Win.Spread.InputMan.CellType;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
namespace GrapeCity.Win.Views
{
	using TextChangingEventArgs = GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs;
	internal partial class CharMaskEditor : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control, ITextEditor, IElement, IChaos, ITouchEditor
	{
		/// <summary>
		/// Turns an offset into Text into a selection start. The first loop walks selection
		/// positions from the input-direction start, summing DisplayText lengths until the count
		/// reaches the offset. The second loop then moves the end forward until it covers as many
		/// characters as the current SelectionText or reaches the end of Text, so the selection
		/// keeps its length. Example, left to right with one-char boxes and offset 2: positions 0
		/// and 1 add 1 each, so the walk stops at i = 2. Nothing happens when Text is empty.
		/// </summary>
		internal void SetSelectionStart(int stringSelectionStart)
		{
			// Right to left starts at position CharBoxes.Count and walks down to 0; left to right
			// walks up, with num5 as the step.
			int num = (InputDirection == CharMaskInputDirection.LeftToRight) ? 0 : CharBoxes.Count;
			int num2 = (InputDirection == CharMaskInputDirection.LeftToRight) ? CharBoxes.Count : 0;
			int num3 = num;
			int num4 = num;
			int num5 = (InputDirection == CharMaskInputDirection.LeftToRight) ? 1 : (-1);
			int num6 = 0;
			int length = Text.Length;
			if (length > 0)
			{
				for (int i = num; (InputDirection == CharMaskInputDirection.LeftToRight) ? (i <= num2) : (i >= num2); i += num5)
				{
					// In right-to-left mode num6 counts characters from the end of Text, so the
					// stop test compares the part still on the left, length - num6, with the
					// requested offset.
					if (InputDirection == CharMaskInputDirection.LeftToRight)
					{
						if (num6 >= stringSelectionStart || num6 >= length)
						{
							num3 = i;
							num4 = num6;
							break;
						}
					}
					else if (num6 >= length || length - num6 <= stringSelectionStart)
					{
						num3 = i;
						num4 = length - num6;
						break;
					}
					// The mapping side follows the direction of the walk, so each step adds the
					// box it is about to pass.
					int index = SelectionPositionToCharBoxIndex(i, (InputDirection != CharMaskInputDirection.LeftToRight) ? MappingOption.Left : MappingOption.Right);
					num6 += CharBoxes[index].DisplayText.Length;
				}
				int length2 = SelectionText.Length;
				int num9 = num3;
				int num10 = 0;
				for (int j = num3; j <= CharBoxes.Count; j++)
				{
					if (num4 + num10 >= length || num10 >= length2)
					{
						num9 = j;
						break;
					}
					int index2 = SelectionPositionToCharBoxIndex(j, MappingOption.Right);
					num10 += CharBoxes[index2].DisplayText.Length;
				}
				// Applies both positions as the new selection.
				MouseNavigateCommand command = new MouseNavigateCommand(num3, num9);
				command.Execute(this);
			}
		}

		/// <summary>
		/// Keeps SelectionStart and moves the end forward until the characters counted from
		/// GetSelectionStart reach the requested offset or the end of Text. Example with one-char
		/// boxes, start offset 1 and requested end 3: two boxes are added, so the end lands two
		/// positions after SelectionStart. A request at or before the start offset leaves an empty
		/// selection at SelectionStart.
		/// </summary>
		internal void SetSelectionEnd(int stringSelectionEnd)
		{
			int selectionStart = GetSelectionStart();
			int selectionStart2 = SelectionStart;
			int num = selectionStart2;
			int length = Text.Length;
			int num2 = 0;
			for (int i = selectionStart2; i <= CharBoxes.Count; i++)
			{
				if (selectionStart + num2 >= length || selectionStart + num2 >= stringSelectionEnd)
				{
					num = i;
					break;
				}
				int index = SelectionPositionToCharBoxIndex(i, MappingOption.Right);
				num2 += CharBoxes[index].DisplayText.Length;
			}
			MouseNavigateCommand command = new MouseNavigateCommand(selectionStart2, num);
			command.Execute(this);
		}

		/// <summary>
		/// Returns the offset in Text of the lower end of the selection, or 0 when no box is
		/// selectable. It finds the box of the first input position, or of the first caret position
		/// when the value is full in right-to-left mode. It then backs up over non-inputable boxes
		/// and sums DisplayText lengths up to min(SelectionStart, SelectionEnd), stopping once the
		/// sum reaches the text length.
		/// </summary>
		internal int GetSelectionStart()
		{
			// Only whether some box is selectable matters; the loop stops at the first one, so num
			// ends as 0 or 1.
			int num = 0;
			foreach (CharBox charBox in CharBoxes)
			{
				if (charBox.Selectable)
				{
					num++;
					break;
				}
			}
			if (num <= 0)
			{
				return 0;
			}
			MappingOption option = (InputDirection != CharMaskInputDirection.LeftToRight) ? MappingOption.Left : MappingOption.Right;
			int num2 = CharMaskEditor.NavigateCommand.InputPositionToSelectionPosition(this, int.MinValue, option);
			if (ValueIsFull && InputDirection == CharMaskInputDirection.RightToLeft)
			{
				num2 = CharMaskEditor.NavigateCommand.GetFirstCaretPosition(this);
			}
			int num3 = SelectionPositionToCharBoxIndex(num2, MappingOption.Right);
			// Results of int.MinValue or int.MaxValue fall back to box 0, so the indexing below
			// stays in range.
			if (num3 == int.MinValue || num3 == int.MaxValue)
			{
				num3 = 0;
			}
			// Non-inputable boxes directly before the first input box are included, so their text
			// counts toward the offset.
			while (num3 - 1 >= 0 && !CharBoxes[num3 - 1].Inputable)
			{
				num3--;
			}
			int num4 = num3;
			int num5 = Math.Min(SelectionStart, SelectionEnd);
			int result = 0;
			int length = Text.Length;
			for (int i = num4; i < num5; i++)
			{
				int index = SelectionPositionToCharBoxIndex(i, MappingOption.Right);
				result += CharBoxes[index].DisplayText.Length;
				if (result >= length)
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// A second left click without Ctrl runs the double-click command, unless Shift is held,
		/// and starts the triple-click timer. A further click at the same point while that timer
		/// runs is a triple click. Ctrl+click only sets a flag that the move handler uses. Other
		/// left clicks record the point and move the caret, except when both cease flags are set,
		/// in which case only focus is taken.
		/// </summary>
		protected override void OnPreviewMouseDown(MouseEventArgs e, ElementMessageContext context)
		{
			// Converts to the editor's own coordinates so the point can be compared with the
			// stored _doubleClickPoint.
			Point point = PointContainerToVisual(e.Location);
			if (e.Button == MouseButtons.Left)
			{
				_isLeftButtonClicked = true;
			}
			if ((e.Button & MouseButtons.Left) != 0)
			{
				if ((Container.Keyboard.Modifiers & Keys.Control) == 0)
				{
					if (e.Clicks == 2)
					{
						_isDoubleClick = true;
						// The timer restarts, so the triple-click window counts from this double
						// click.
						if (_tripleClickTimer.Enabled)
						{
							_tripleClickTimer.Stop();
						}
						if ((Container.Keyboard.Modifiers & Keys.Shift) == 0)
						{
							_tripleClickTimer.Start();
							DoubleClickCommand doubleClickCommand = new DoubleClickCommand(_doubleClickPoint);
							doubleClickCommand.Execute(this);
						}
						base.OnPreviewMouseDown(e, context);
						return;
					}
					// The double-click path returns before _doubleClickPoint is updated, so this
					// compares against the point of the earlier single click.
					if ((Container.Keyboard.Modifiers & Keys.Shift) == 0 && _tripleClickTimer.Enabled && _doubleClickPoint == point)
					{
						_isTripleClick = true;
						OnTripleClick(EventArgs.Empty);
						base.OnPreviewMouseDown(e, context);
						return;
					}
				}
				else
				{
					_isCtrlClick = true;
				}
				_doubleClickPoint = point;
				if (_ceaseMouseSelection && __gotFocusByLeftButtonClick)
				{
					if (!context.Handled)
					{
						Focus();
					}
				}
				else
				{
					ProcessMouseLeftButtonClick(_doubleClickPoint);
				}
			}
			// While the container holds capture, this editor becomes the captured element, so
			// later move events reach it for drag selection.
			if (Container.Mouse.Capture)
			{
				Container.Mouse.CapturedElement = this;
			}
			base.OnPreviewMouseDown(e, context);
			// _ceaseMouseSelection applies to one press only. It is cleared here, and capture is
			// released when held, so no drag selection follows.
			if (_ceaseMouseSelection && Capture)
			{
				_ceaseMouseSelection = false;
				Capture = false;
			}
			else
			{
				_ceaseMouseSelection = false;
			}
		}

		/// <summary>
		/// Selects through TripleClickCommand before raising the event, so handlers see the new
		/// selection.
		/// </summary>
		protected virtual void OnTripleClick(EventArgs eventArgs)
		{
			TripleClickCommand command = new TripleClickCommand();
			command.Execute(this);
			RaiseTripleClick(eventArgs);
		}

		/// <summary>
		/// Losing capture ends any click gesture, so all three click-kind flags reset.
		/// </summary>
		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			_isDoubleClick = false;
			_isTripleClick = false;
			_isCtrlClick = false;
			base.OnMouseCaptureChanged(e);
		}

		/// <summary>
		/// Sets the cursor when the pointer is over this editor or one of its direct child views.
		/// While the left button is held with capture, a drag after Ctrl+click selects from the
		/// first to the last caret position, and only when that range is not already selected. Any
		/// other drag moves the end to the pointer through MouseDragCommand, skipped when the
		/// position is unchanged.
		/// </summary>
		protected override void OnPreviewMouseMove(MouseEventArgs e, ElementMessageContext context)
		{
			if (context.Destination == this || (context.Destination is Visual && base.Children.Contains(context.Destination as Visual)))
			{
				if (!context.Handled)
				{
					Container.Mouse.Cursor = Cursor;
				}
			}
			if (_ceaseMouseSelection)
			{
				if (Capture)
				{
					_ceaseMouseSelection = false;
					Capture = false;
				}
			}
			else if (Capture && (Container.Mouse.Buttons & MouseButtons.Left) != 0)
			{
				if (_isCtrlClick)
				{
					if (SelectionStart != CharMaskEditor.NavigateCommand.GetFirstCaretPosition(this) || SelectionEnd != CharMaskEditor.NavigateCommand.GetLastCaretPosition(this))
					{
						MouseNavigateCommand mouseNavigateCommand = new MouseNavigateCommand(int.MinValue, int.MaxValue);
						mouseNavigateCommand.Execute(this);
					}
				}
				else
				{
					Point point = PointContainerToVisual(e.Location);
					int num = PointToSelectionPosition(point);
					if (num != SelectionEnd)
					{
						MouseDragCommand mouseDragCommand = new MouseDragCommand(SelectionStart, num);
						mouseDragCommand.Execute(this);
					}
				}
			}
			base.OnPreviewMouseMove(e, context);
		}

		/// <summary>
		/// Clearing the flag lets OnKeyDown and OnKeyPress handle keys again.
		/// </summary>
		protected override void OnPreviewMouseUp(MouseEventArgs e, ElementMessageContext context)
		{
			if (e.Button == MouseButtons.Left)
			{
				_isLeftButtonClicked = false;
			}
			base.OnPreviewMouseUp(e, context);
		}

		/// <summary>
		/// Keys are ignored while the left button is held after a press on this editor. Insert with
		/// Shift pastes, Insert with Ctrl copies, and Insert alone runs InsertKeyCommand.
		/// Alt+Insert and Ctrl+Shift+Insert go to the base handler only. Up and Down run the same
		/// commands as Left and Right.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if ((Container.Mouse.Buttons & MouseButtons.Left) != 0 && _isLeftButtonClicked)
			{
				return;
			}
			if (e.KeyCode == Keys.Insert)
			{
				if (e.Alt)
				{
					base.OnKeyDown(e);
					return;
				}
				else if (e.Shift && e.Control)
				{
					base.OnKeyDown(e);
					return;
				}
				else if (e.Shift)
				{
					PasteKeyCommand pasteKeyCommand = new PasteKeyCommand();
					pasteKeyCommand.Execute(this);
				}
				else if (e.Control)
				{
					CopyKeyCommand copyKeyCommand = new CopyKeyCommand();
					copyKeyCommand.Execute(this);
				}
				else
				{
					InsertKeyCommand insertKeyCommand = new InsertKeyCommand();
					insertKeyCommand.Execute(this);
				}
			}
			else if (e.KeyCode == Keys.Back)
			{
				// Backspace as a key acts only with Alt alone; a plain backspace is handled in
				// OnKeyPress as the '\b' character.
				if (Container.Keyboard.Modifiers == Keys.Alt)
				{
					BackSpaceKeyCommand backSpaceKeyCommand = new BackSpaceKeyCommand();
					backSpaceKeyCommand.Execute(this);
				}
			}
			else if (e.KeyCode == Keys.Delete)
			{
				// Shift+Delete cuts only when text is selected; in every other case, including
				// Shift+Delete with nothing selected, it deletes.
				if (Container.Keyboard.Modifiers == Keys.Shift && SelectionEnd - SelectionStart != 0)
				{
					CutKeyCommand cutKeyCommand = new CutKeyCommand();
					cutKeyCommand.Execute(this);
				}
				else
				{
					DeleteKeyCommand deleteKeyCommand = new DeleteKeyCommand();
					deleteKeyCommand.Execute(this);
				}
			}
			else if (e.KeyCode == Keys.Left)
			{
				LeftKeyCommand leftKeyCommand = new LeftKeyCommand();
				leftKeyCommand.Execute(this);
			}
			else if (e.KeyCode == Keys.Right)
			{
				RightKeyCommand rightKeyCommand = new RightKeyCommand();
				rightKeyCommand.Execute(this);
			}
			else if (e.KeyCode == Keys.Up)
			{
				LeftKeyCommand leftKeyCommand2 = new LeftKeyCommand();
				leftKeyCommand2.Execute(this);
			}
			else if (e.KeyCode == Keys.Down)
			{
				RightKeyCommand rightKeyCommand2 = new RightKeyCommand();
				rightKeyCommand2.Execute(this);
			}
			else if (e.KeyCode == Keys.Home)
			{
				HomeKeyCommand homeKeyCommand = new HomeKeyCommand();
				homeKeyCommand.Execute(this);
			}
			else if (e.KeyCode == Keys.End)
			{
				EndKeyCommand endKeyCommand = new EndKeyCommand();
				endKeyCommand.Execute(this);
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Backspace and DEL chars, select all, copy, paste, cut and undo chars each run their
		/// command, while tab, line feed and carriage return are swallowed. Copy and cut do nothing
		/// while a password mask is in use, and undo does nothing when the editor is read-only. Any
		/// other char is joined with char messages already queued, so a burst of input is processed
		/// together.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if ((Container.Mouse.Buttons & MouseButtons.Left) != 0 && _isLeftButtonClicked)
			{
				return;
			}
			switch (e.KeyChar)
			{
			case '\b':
			case '\u007f':
			{
				BackSpaceKeyCommand command2 = new BackSpaceKeyCommand();
				command2.Execute(this);
				break;
			}
			case '\u0001':
				SelectAll();
				break;
			case '\u0003':
				if (!UsePassword())
				{
					CopyKeyCommand command3 = new CopyKeyCommand();
					command3.Execute(this);
				}
				break;
			case '\u0016':
			{
				PasteKeyCommand command5 = new PasteKeyCommand();
				command5.Execute(this);
				break;
			}
			case '\u0018':
				if (!UsePassword())
				{
					CutKeyCommand command4 = new CutKeyCommand();
					command4.Execute(this);
				}
				break;
			case '\u001a':
			{
				if (ReadOnly)
				{
					break;
				}
				UndoCommand command = new UndoCommand();
				command.Execute(this);
				break;
			}
			case '\t':
			case '\n':
			case '\r':
				break;
			default:
			{
				// Each ProcessCharKeyInternal call may use several chars and leaves i on the last
				// one used; the loop's i++ then moves past it.
				string text = this.PeekAllInputText(e.KeyChar);
				for (int i = 0; i < text.Length; i++)
				{
					this.ProcessCharKeyInternal(text, ref i);
				}
				break;
			}
			}
			base.OnKeyPress(e);
		}

		/// <summary>
		/// Gathers char messages already queued for the container window, so input that arrives in
		/// a burst becomes one string. It returns the given char alone when the container is not a
		/// window. The scan stops at a special control char, at a non-char message unless the text
		/// ends in a high surrogate, or when a removal fails.
		/// </summary>
		private string PeekAllInputText(char c)
		{
			string text = new string(c, 1);
			string result = text;
			IWin32Window ownerWindow = Container as IWin32Window;
			if (ownerWindow != null)
			{
				GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.MSG lpMsg = default(GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.MSG);
				while (UnsafeNativeMethods.PeekMessage(out lpMsg, ownerWindow.Handle, 256, 258, 0))
				{
					if (lpMsg.Message == 258)
					{
						if (IsSpecialInputChar((char)lpMsg.wParam))
						{
							break;
						}
						text = text + ((char)lpMsg.wParam).ToString();
						// The message is first only looked at; this second peek with flag 1 takes
						// it off the queue, and only then is the longer text kept in result.
						if (!UnsafeNativeMethods.PeekMessage(out lpMsg, ownerWindow.Handle, 256, 258, 1))
						{
							break;
						}
						result = text;
						continue;
					}
					// A trailing high surrogate still needs its low half, so the pending key
					// message is translated and taken to produce that char.
					bool flag = char.IsHighSurrogate(text[text.Length - 1]);
					if (!flag)
					{
						break;
					}
					UnsafeNativeMethods.TranslateMessage(ref lpMsg);
					if (!UnsafeNativeMethods.GetMessage(out lpMsg, ownerWindow.Handle, 256, 258))
					{
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Lists the control chars that OnKeyPress handles itself; they end the peek, so each is
		/// handled by its own key press.
		/// </summary>
		private bool IsSpecialInputChar(char character)
		{
			switch (character)
			{
			case '\u0001':
			case '\u0003':
			case '\b':
			case '\t':
			case '\n':
			case '\r':
			case '\u0016':
			case '\u0018':
			case '\u001a':
			case '\u007f':
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Sends one text element to CharKeyCommand and moves i to its last char; control chars are
		/// skipped. With AutoConvert, a half-width katakana followed by a half-width voiced or
		/// semi-voiced sound mark is sent as a pair. Otherwise StringInfo.GetNextTextElement keeps
		/// surrogate pairs and combining sequences together. Example: "ｶﾞ" at i = 0 sends both
		/// chars and sets i to 1.
		/// </summary>
		private void ProcessCharKeyInternal(string allInputText, ref int i)
		{
			char c = allInputText[i];
			if (!char.IsControl(c))
			{
				string text = c.ToString();
				if (!AutoConvert || !CharHelper.IsKatakana(c) || CharHelper.IsFullWidth(c) || i + 1 >= allInputText.Length)
				{
					text = StringInfo.GetNextTextElement(allInputText, i);
				}
				else
				{
					char c2 = allInputText[i + 1];
					if (c2 == 'ﾞ' || c2 == 'ﾟ')
					{
						text = new string(new char[2]
						{
							c,
							c2
						});
					}
				}
				CharKeyCommand charKeyCommand = new CharKeyCommand(text);
				charKeyCommand.Execute(this);
				i = i + text.Length - 1;
			}
		}

		/// <summary>
		/// Viewport coordinates are view coordinates shifted by Padding; the four converters below
		/// form two inverse pairs and change only their struct copies.
		/// </summary>
		public Point PointViewToViewPort(Point point)
		{
			point.Offset(-Padding.Left, -Padding.Top);
			return point;
		}

		public Point PointViewPortToView(Point point)
		{
			point.Offset(Padding.Left, Padding.Top);
			return point;
		}

		public Rectangle RectangleViewToViewPort(Rectangle rectangle)
		{
			rectangle.Offset(-Padding.Left, -Padding.Top);
			return rectangle;
		}

		public Rectangle RectangleViewPortToView(Rectangle rectangle)
		{
			rectangle.Offset(Padding.Left, Padding.Top);
			return rectangle;
		}

		/// <summary>
		/// Preferred size is the laid-out content size plus the padding on both sides.
		/// </summary>
		protected override Size GetPreferredSize(Size proposedSize)
		{
			return new Size(_logicalSize.Width + Padding.Horizontal, _logicalSize.Height + Padding.Vertical);
		}

		/// <summary>
		/// The caret is refreshed only while focused, but the whole control repaints in every case
		/// to show the colors for the new enabled state.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			if (Focused)
			{
				RefreshCaret();
			}
			Refresh();
			base.OnEnabledChanged(e);
		}

		protected override void OnFocusIn(EventArgs e)
		{
			base.OnFocusIn(e);
			Refresh();
		}

		/// <summary>
		/// Activates the IME helper once per focus gain and places the caret. A repaint is needed
		/// only when HideSelection changes how an existing selection looks.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			if (Focused && !_imeAssistant.IsActive)
			{
				_imeAssistant.Activate();
				RefreshCaret();
			}
			if (HideSelection && SelectionStart != SelectionEnd)
			{
				Refresh();
			}
			base.OnGotFocus(e);
		}

		/// <summary>
		/// Drops the IME helper and the left-button flag, so keys are not blocked after focus
		/// leaves during a press.
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			if (_imeAssistant.IsActive)
			{
				_imeAssistant.Inactivate();
			}
			_isLeftButtonClicked = false;
			if (HideSelection && SelectionStart != SelectionEnd)
			{
				Refresh();
			}
			base.OnLostFocus(e);
		}

		/// <summary>
		/// A default or null cursor is shown as an I-beam.
		/// </summary>
		public override Cursor Cursor
		{
			get
			{
				if (base.Cursor == Cursors.Default || base.Cursor == null)
				{
					return Cursors.IBeam;
				}
				return base.Cursor;
			}
			set
			{
				base.Cursor = value;
			}
		}

		/// <summary>
		/// An empty clipped rectangle, from no selectable box or a caret outside the layout, hides
		/// the caret by clearing its face. Otherwise the IME helper follows the caret and takes the
		/// font of the char box under it, and the selection gripper is shown when the container is
		/// a Control.
		/// </summary>
		public void RefreshCaret()
		{
			Rectangle caretRectangle = GetCaretRectangle();
			caretRectangle.Intersect(GetLayoutBounds());
			if (caretRectangle == Rectangle.Empty)
			{
				ViewCaret.CartPosition = caretRectangle.Location;
				ViewCaret.CaretFace = null;
			}
			else
			{
				ViewCaret.CartPosition = caretRectangle.Location;
				ViewCaret.CaretFace = new BlockCaretFace(caretRectangle.Width, Math.Max(caretRectangle.Height, 0));
				_imeAssistant.Position = caretRectangle.Location;
				_imeAssistant.WorkArea = ClientRectangle;
				IElement element = Visual.HitTest(this, caretRectangle.Location);
				if (element != null)
				{
					CharBox.CharBoxView charBoxView = ((IChaos)element).Query<CharBox.CharBoxView>();
					if (charBoxView != null)
					{
						_imeAssistant.Font = charBoxView.Font;
					}
					if (Container is Control)
					{
						ShowSelectionGripper();
					}
				}
			}
		}

		/// <summary>
		/// flag picks the side of selectionEnd that maps to a box: Right puts a thin caret at the
		/// left edge of the box, Left puts it at the right edge of the box before. flag2 tells
		/// whether the caret may cover a whole box, which happens only in overwrite mode with an
		/// empty selection on a selectable box that has text. Box bounds are shrunk by border
		/// widths and padding.
		/// </summary>
		private Rectangle GetCaretRectangle()
		{
			int num = 0;
			foreach (CharBox charBox in CharBoxes)
			{
				if (charBox.Selectable)
				{
					num++;
					break;
				}
			}
			if (num == 0)
			{
				return Rectangle.Empty;
			}
			bool flag = true;
			int selectionStart = SelectionStart;
			int selectionEnd = SelectionEnd;
			// With no selection, the last caret position and some right-to-left cases attach the
			// caret to the box on the left, as does any forward selection.
			if (selectionStart == selectionEnd)
			{
				if (selectionEnd == CharMaskEditor.NavigateCommand.GetLastCaretPosition(this))
				{
					flag = false;
				}
				if (InputDirection == CharMaskInputDirection.RightToLeft)
				{
					if (InsertMode && selectionEnd != CharMaskEditor.NavigateCommand.GetFirstCaretPosition(this))
					{
						flag = false;
					}
					if (!InsertMode && selectionEnd == CharMaskEditor.NavigateCommand.InputPositionToSelectionPosition(this, CharacterCount, MappingOption.Left))
					{
						flag = false;
					}
				}
			}
			else if (selectionEnd > selectionStart)
			{
				flag = false;
			}
			// Positions past the last box are clamped to CharBoxes.Count before mapping.
			int num2 = SelectionPositionToCharBoxIndex((selectionEnd > CharBoxes.Count) ? CharBoxes.Count : selectionEnd, flag ? MappingOption.Right : MappingOption.Left);
			bool flag2 = true;
			if (num2 == int.MinValue || num2 == int.MaxValue || selectionEnd == CharMaskEditor.NavigateCommand.GetLastCaretPosition(this) || !CharBoxes[num2].Selectable || (InputDirection == CharMaskInputDirection.RightToLeft && !InsertMode && selectionEnd == CharMaskEditor.NavigateCommand.InputPositionToSelectionPosition(this, CharacterCount, MappingOption.Left)))
			{
				flag2 = false;
			}
			Rectangle charBoxBounds = GetCharBoxBounds(num2);
			if (num2 >= 0 && num2 < CharBoxes.Count)
			{
				CharBoxBorder border = CharBoxes[num2].Border;
				Padding padding = CharBoxes[num2].Padding;
				int num3 = border.Left.LineWidth + padding.Left;
				int num4 = border.Right.LineWidth + padding.Right;
				int num5 = border.Top.LineWidth + padding.Top;
				int num6 = border.Bottom.LineWidth + padding.Bottom;
				charBoxBounds.X += num3;
				charBoxBounds.Width -= num3 + num4;
				charBoxBounds.Y += num5;
				charBoxBounds.Height -= num5 + num6;
			}
			if (!flag2 || InsertMode || selectionEnd != selectionStart || CharBoxes[num2].DisplayText == string.Empty)
			{
				if (flag)
				{
					charBoxBounds.Width = 1;
				}
				else
				{
					charBoxBounds.X = charBoxBounds.Right - 1;
					charBoxBounds.Width = 1;
				}
			}
			// Degenerate bounds give Rectangle.Empty, which RefreshCaret treats as a hidden caret.
			if (ComponentRender.IsValidBounds(charBoxBounds))
			{
				return charBoxBounds;
			}
			return Rectangle.Empty;
		}

		/// <summary>
		/// The disabled color comes first, then the active color while focused, then the read-only
		/// color, each used only when set. Transparent goes through a Win32 color value, which has
		/// no alpha, so the result is opaque.
		/// </summary>
		protected override Color GetRenderedForeColor()
		{
			Color foreColor = ForeColor;
			if (!Enabled)
			{
				foreColor = DisabledForeColor;
			}
			else if (ContainsFocus && ActiveForeColor != Color.Empty)
			{
				foreColor = ActiveForeColor;
			}
			else if (ReadOnly && ReadOnlyForeColor != Color.Empty)
			{
				foreColor = ReadOnlyForeColor;
			}
			if (foreColor == Color.Transparent)
			{
				return ColorTranslator.FromWin32(ColorTranslator.ToWin32(foreColor));
			}
			return foreColor;
		}

		/// <summary>
		/// The state is Disabled, or Hot when the container has keyboard focus or a hot element, or
		/// else Normal. The theme passes as null unless it is an Office2007Theme.
		/// </summary>
		protected override Color GetRenderedBackColor()
		{
			object theme = UITheme.CreateTheme(this);
			Office2007Theme office2007Theme = theme as Office2007Theme;
			ComponentState componentState = Enabled ? ((!Container.Keyboard.Focused && Container.Mouse.HotElement == null) ? ComponentState.Normal : ComponentState.Hot) : ComponentState.Disabled;
			Color backColor = BackColor;
			if (componentState != ComponentState.Disabled)
			{
				if (ContainsFocus && ActiveBackColor != Color.Empty)
				{
					backColor = ActiveBackColor;
				}
				else if (ReadOnly && ReadOnlyBackColor != Color.Empty)
				{
					backColor = ReadOnlyBackColor;
				}
				else
				{
					backColor = BackColor;
				}
			}
			return Office2007ThemeHelper.GetEditBackColor(office2007Theme, componentState, backColor, DisabledBackColor);
		}

		/// <summary>
		/// Child boxes paint only inside the layout bounds.
		/// </summary>
		protected override void OnPaintChildElements(PaintContext context, Rectangle clipRectangle)
		{
			clipRectangle.Intersect(GetLayoutBounds());
			context.GdiplusGraphics.IntersectClip(clipRectangle);
			base.OnPaintChildElements(context, clipRectangle);
		}

		/// <summary>
		/// Returns the recommended value's char for an empty input box. It counts inputable boxes
		/// from the start in left-to-right mode, or from the end in right-to-left mode. Example,
		/// right to left with "123" and the second inputable box from the end: num2 = 2, and
		/// Substring(1, 1) gives "2". Out-of-range indexes, non-input boxes, filled boxes and
		/// values that are too short give an empty string.
		/// </summary>
		public string GetCharBoxRecommendedValue(int charBoxIndex)
		{
			if (charBoxIndex < 0 || charBoxIndex >= CharBoxes.Count)
			{
				return string.Empty;
			}
			if (string.IsNullOrEmpty(_recommendedValue))
			{
				return string.Empty;
			}
			InputBox inputBox = CharBoxes[charBoxIndex] as InputBox;
			if (inputBox == null || !string.IsNullOrEmpty(inputBox.InnerText))
			{
				return string.Empty;
			}
			if (InputDirection == CharMaskInputDirection.LeftToRight)
			{
				int num = 0;
				for (int i = 0; i <= charBoxIndex; i++)
				{
					if (CharBoxes[i].Inputable)
					{
						num++;
					}
				}
				if (_recommendedValue.Length < num)
				{
					return string.Empty;
				}
				return _recommendedValue.Substring(num - 1, 1);
			}
			int num2 = 0;
			for (int num3 = CharBoxes.Count - 1; num3 >= charBoxIndex; num3--)
			{
				if (CharBoxes[num3].Inputable)
				{
					num2++;
				}
			}
			if (_recommendedValue.Length < num2)
			{
				return string.Empty;
			}
			return _recommendedValue.Substring(_recommendedValue.Length - num2, 1);
		}

		/// <summary>
		/// Sets Value from RecommendedText and moves the caret to the last position. It raises
		/// KeyExit for char input when the value is full and ExitOnLastChar is set.
		/// </summary>
		public void ApplyRecommendedValue()
		{
			if (CanShowRecommendedValue)
			{
				Value = RecommendedText;
				int lastCaretPosition = CharMaskEditor.NavigateCommand.GetLastCaretPosition(this);
				NavigateCommand command = new NavigateCommand(lastCaretPosition, lastCaretPosition);
				command.Execute(this);
				if (ExitOnLastChar && ValueIsFull)
				{
					RaiseKeyExit(new KeyExitEventArgs(ExitKeys.CharInput));
				}
			}
		}

		/// <summary>
		/// Reassigning the property runs its setter again against the current settings; if that
		/// throws, the recommendation is cleared.
		/// </summary>
		private void UpdateRecommendedValue()
		{
			try
			{
				RecommendedValue = RecommendedValue;
			}
			catch
			{
				RecommendedValue = string.Empty;
			}
		}

		/// <summary>
		/// Validates by briefly assigning the candidate to Value, with _inSetRecommendedValue set,
		/// and keeps the filtered Value as the recommendation. On failure the previous
		/// recommendation is restored and ArgumentException is thrown. The finally block always
		/// restores the old Value and selection.
		/// </summary>
		private void SetRecommendedValue(string value)
		{
			if (value == null)
			{
				value = string.Empty;
			}
			string value2 = Value;
			int selectionStart = SelectionStart;
			int selectionEnd = SelectionEnd;
			string recommendedValue = _recommendedValue;
			try
			{
				_inSetRecommendedValue = true;
				Value = value;
				_recommendedValue = Value;
			}
			catch
			{
				_recommendedValue = recommendedValue;
				throw new ArgumentException(SR.GetString("InvalidArgument", "RecommendedValue", value), "value");
			}
			finally
			{
				Value = value2;
				SelectWithStartEnd(selectionStart, selectionEnd);
				_inSetRecommendedValue = false;
			}
		}

		/// <summary>
		/// Filters the input by format and allowed spaces, or by allowed spaces only when
		/// filterByAllowSpace is true, then filters CR, LF and tab chars. All chars are replaced
		/// only when the result differs from Value. A TextChanging handler can cancel only when
		/// canCancleTextChanging is true. Returns true when chars were set.
		/// </summary>
		private bool SetValue(string value, bool canCancleTextChanging, bool filterByAllowSpace)
		{
			string text = string.Empty;
			text = ((!filterByAllowSpace) ? FilterTextByFormat(FilterTextByAllowSpace(value)) : FilterTextByAllowSpace(value));
			text = FilterSpecialChar(text, '\r', '\n', '\t');
			if (text != Value)
			{
				if (NeedRaiseTextChanging)
				{
					string conversionText;
					// The event fires only when a preview of the change succeeds, and it carries
					// the converted text that the change would produce.
					bool flag = PreviewSetCharsResult(0, CharacterCount, text, out conversionText);
					if (flag)
					{
						TextChangingEventArgs e = new TextChangingEventArgs(false, conversionText);
						OnTextChanging(e);
						if (e.Cancel && canCancleTextChanging)
						{
							return false;
						}
					}
				}
				SetChars(0, CharacterCount, text);
				return true;
			}
			return false;
		}

		private int GetInputBoxCount()
		{
			int num = 0;
			foreach (CharBox charBox in CharBoxes)
			{
				if (charBox.Inputable)
				{
					num++;
				}
			}
			return num;
		}

		internal void InternalNotifyFontChanged()
		{
			OnPropertyChanged(new PropertyChangedEventArgs("Font"));
		}

		/// <summary>
		/// A password mask is in use when UseSystemPassword is set or PasswordChar is not the null
		/// char.
		/// </summary>
		internal bool UsePassword()
		{
			if (!UseSystemPassword && PasswordChar == '\0')
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Mirrors CharBoxes changes in the child views within one layout pass. Any action other
		/// than Add or Remove takes every CharBoxView child away.
		/// </summary>
		private void CharBoxes_CollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			SuspendLayout();
			if (e.Action == CollectionChangeAction.Add)
			{
				base.Children.Add((e.Element as CharBox).InnerView);
			}
			else if (e.Action == CollectionChangeAction.Remove)
			{
				base.Children.Remove((e.Element as CharBox).InnerView);
			}
			else
			{
				for (int num = base.Children.Count - 1; num >= 0; num--)
				{
					if (base.Children[num] is CharBox.CharBoxView)
					{
						base.Children.Remove(base.Children[num]);
					}
				}
			}
			ResumeLayout();
		}

		/// <summary>
		/// Names starting with "Item{" mark collection changes: Text is cached unless a change is
		/// already running, and "Item{Clear}" resets ViewPortOffset. Other names are dotted paths,
		/// and a second part equal to "Text" raises TextChanged.
		/// </summary>
		internal void OnCharBoxCollectionPropertyChanging(PropertyChangedEventArgs e)
		{
			if (e.PropertyName.StartsWith("Item{"))
			{
				if (!_charBoxesChanging)
				{
					_textCache = Text;
				}
				if (e.PropertyName == "Item{Clear}")
				{
					ViewPortOffset = Point.Empty;
				}
			}
			else
			{
				string[] array = e.PropertyName.Split('.');
				if (array[1] == "Text")
				{
					RaiseTextChanged(EventArgs.Empty);
				}
			}
		}
	}
}
