/*
 * Keeps the on-screen keyboard's pressed, hover and shift button states in step with the mouse,
 * the timers and the hosting form, and colours and scales its key buttons. Mouse and keyboard
 * input reaches it through low-level Windows hooks and form events. That input updates the shared
 * `_mouseDownButton`, click counters and shift flags that the timer handlers later reset. Layout
 * names such as "Alphabet" or "TwelveButtonsHiragana" key the shared `_keyButtonsDictionary` and
 * `_widthButtonTextDictionary`, and the layout, colour and lookup helpers all read from them.
 * `KeyButton` holds each key's code, text, geometry, colours and state, and redraws itself when
 * its text or state changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using GrapeCity.Win.Core;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Win.MultiTouch;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	internal partial class GcSoftKeyboard : Component, IExtenderProvider
	{
		#region KeyboardForm

		internal partial class KeyboardForm : Form, ISupportAnimation, IAmbience
		{
            /// <summary>
            /// Moves the pressed-key marker to another button (or to none when null). The old
            /// button is reset before the field is reassigned and the new one is pushed after it,
            /// so both resets apply to the right objects. Passing a different button, null
            /// included, clears the hiragana click count, while pressing the same button again
            /// keeps counting.
            /// </summary>
            private void UpdateMouseDownKeyButton(KeyButton keyButton)
            {
                if (keyButton != _mouseDownButton)
                {
                    // Counting only continues while the same key is pressed again and again.
                    _hiraganaClickCount = 0;
                }

                if (CanChangeMouseDownButtonStateToNormal())
                {
                    _mouseDownButton.State = KeyButtonState.Normal;
                }

                _mouseDownButton = keyButton;

                if (CanChangeMouseDownButtonStateToPushed())
                {
                    _mouseDownButton.State = KeyButtonState.Pushed;
                }
            }

            /// <summary>
            /// Points every button in the list back at this form, which gives
            /// `KeyButton.ShowButtonBorder` its `IAmbience` owner to read.
            /// </summary>
            private void SetKeyButtonOwner(List<KeyButton> buttons)
            {
                foreach (KeyButton btn in buttons)
                {
                    btn.Owner = this;
                }
            }

            /// <summary>
            /// Handles mouse movement over the top strip. While a drag is in progress the keyboard
            /// follows the cursor. The button with VKCode -3 shows as pushed only while it is the
            /// pressed button, the left button is down and the cursor is inside the close area.
            /// </summary>
            private void SupportTopSpace(MouseEventArgs e)
            {
                if (_isDraging)
                {
                    DragKeyboard(e.Location);
                }

                if (_mouseDownButton != null && _mouseDownButton.VKCode == -3 && PointInCloseButton(e.Location) && e.Button == MouseButtons.Left)
                {
                    _mouseDownButton.State = KeyButtonState.Pushed;
                }
            }

            private void UpdateShiftButtonState(KeyButtonState state)
            {
                // Only the "Alphabet" button set is searched, so the shift key of any other layout
                // is left alone. A missing shift key is ignored.
                KeyButton shiftBtn = GetKeyButton(_keyButtonsDictionary["Alphabet"], NativeConstants.VK_SHIFT);
                if (shiftBtn != null)
                {
                    shiftBtn.State = state;
                }
            }

            /// <summary>
            /// Unpacks a Win32 lParam holding two 16-bit coordinates. The cast to short
            /// sign-extends the low word and the arithmetic shift keeps the high word's sign. For
            /// example 0x00C80064 gives (100, 200), and a low word of 0xFFF6 gives x = -10, as
            /// happens on monitors left of the primary one.
            /// </summary>
            private static Point MakePoint(int lParam)
            {
                return new Point((short)lParam, lParam >> 16);
            }

            /// <summary>
            /// Maps a layout name to its enum value. Any name other than the three listed,
            /// including the kana layout names, falls through to the kana choice.
            /// </summary>
            private SoftKeyboardLayout GetLayoutType(string name)
            {
                switch (name)
                {
                    case "Alphabet":
                        return GetAlphabetSoftKeyboardLayout();
                    case "Symbol":
                        return GetSymbolSoftKeyboardLayout();
                    case "Numeric":
                        return GetNumericSoftKeyboardLayout();
                    default:
                        return GetKanaSoftKeyboardLayout();
                }
            }

            private SoftKeyboardLayout GetAlphabetSoftKeyboardLayout()
            {
                // The text on this layout's width button decides the variant: the fixed label
                // picks half width and any other text picks full width. The same pattern is used
                // for Symbol and Numeric below.
                if (_widthButtonTextDictionary["Alphabet"] == "半角")
                {
                    return SoftKeyboardLayout.AlphabetHalfWidth;
                }

                return SoftKeyboardLayout.AlphabetFullWidth;
            }

            private SoftKeyboardLayout GetSymbolSoftKeyboardLayout()
            {
                if (_widthButtonTextDictionary["Symbol"] == "半角")
                {
                    return SoftKeyboardLayout.SymbolHalfWidth;
                }

                return SoftKeyboardLayout.SymbolFullWidth;
            }

            private SoftKeyboardLayout GetNumericSoftKeyboardLayout()
            {
                if (_widthButtonTextDictionary["Numeric"] == "半角")
                {
                    return SoftKeyboardLayout.NumericHalfWidth;
                }

                return SoftKeyboardLayout.NumericFullWidth;
            }

            /// <summary>
            /// The kana entry of the text dictionary depends on the input layout: twelve-button by
            /// default, syllabary when KanaInputLayout says so. Its width button text then picks
            /// hiragana, full-width katakana or, for any other text, half-width katakana.
            /// </summary>
            private SoftKeyboardLayout GetKanaSoftKeyboardLayout()
            {
                string name = "TwelveButtonsHiragana";
                if (KanaInputLayout == SoftKeyboardKanaInputLayout.Syllabary)
                {
                    name = "SyllabaryHiragana";
                }

                if (_widthButtonTextDictionary[name] == "かな")
                {
                    return SoftKeyboardLayout.Hiragana;
                }

                if (_widthButtonTextDictionary[name] == "カナ")
                {
                    return SoftKeyboardLayout.KatakanaFullWidth;
                }

                return SoftKeyboardLayout.KatakanaHalfWidth;
            }

            /// <summary>
            /// Returns the bounds of the first screen that contains the point. Points that lie on
            /// no screen, such as a gap between monitors of different sizes, fall back to the
            /// primary screen.
            /// </summary>
            private Rectangle GetScreenBoundsContainsPoint(Point point)
            {
                foreach (Screen screen in Screen.AllScreens)
                {
                    if (screen.Bounds.Contains(point))
                    {
                        return screen.Bounds;
                    }
                }

                return Screen.PrimaryScreen.Bounds;
           }

            /// <summary>
            /// Hit-tests the visible layout in list order, so the first of any overlapping buttons
            /// wins. RectangleF.Contains includes the left and top edges and excludes the right and
            /// bottom ones, so a point on a shared edge belongs to the button to its right or
            /// below. Returns null over empty space.
            /// </summary>
            private KeyButton GetKeyButton(Point location)
            {
                for (int i = 0; i < _currentKeyButtons.Count; i++)
                {
                    RectangleF btnRectangle = new RectangleF(_currentKeyButtons[i].Location, _currentKeyButtons[i].Size);
                    if (btnRectangle.Contains(location))
                    {
                        return _currentKeyButtons[i];
                    }
                }

                return null;
            }

            /// <summary>
            /// Finds the first button in the given list with this virtual-key code, or null. It is
            /// used for looking into layouts that are not currently shown.
            /// </summary>
            private KeyButton GetKeyButton(List<KeyButton> buttons, int vkCode)
            {
                foreach (KeyButton btn in buttons)
                {
                    if (btn.VKCode == vkCode)
                    {
                        return btn;
                    }
                }
                return null;
            }

            /// <summary>
            /// Matches the displayed text exactly (case-sensitive) against the current layout only
            /// and returns the first hit or null.
            /// </summary>
            private KeyButton GetKeyButton(string btnText)
            {
                for (int i = 0; i < _currentKeyButtons.Count; i++)
                {
                    if (_currentKeyButtons[i].Text == btnText)
                    {
                        return _currentKeyButtons[i];
                    }
                }
                return null;
            }

            /// <summary>
            /// Fires once, 1000 ms after it is started, to end the window in which repeated presses
            /// are counted together.
            /// </summary>
            void ShuangKuoHaoTimer_Tick(object sender, EventArgs e)
            {
                _shuangKuoHaoTimer.Stop();
                _shuangKuoHaoClickCount = 0;
            }

            /// <summary>
            /// Polls the IME composition every 100 ms, as a one-shot that has to be restarted. The
            /// early return only happens when the current layout is not kana and the kana input
            /// layout is not twelve-button. Otherwise the change button is enabled only when a
            /// composition exists and its cursor is past the first character. For example "かき" with
            /// the cursor at 2 enables it, and an empty string or cursor 0 disables it.
            /// </summary>
            void ChangeKeyButtonTimer_Tick(object sender, EventArgs e)
            {
                _changeKeyButtonTimer.Stop();

                if (!CurrentLayoutTypeIsKana() && KanaInputLayout != SoftKeyboardKanaInputLayout.TwelveButtons)
                {
                    return;
                }

                string compositionString = KeyboardHelper.GetCompositionString();
                int position = KeyboardHelper.GetCompositionStringCursorPos();

                if (compositionString.Length != 0 && position != 0)
                {
                    MakeChaneButtonEnable();
                }
                else
                {
                    MakeChaneButtonDisable();
                }
            }

            /// <summary>
            /// Each 20 ms tick re-sends the pressed key's code and refreshes the change button, so
            /// a held repeatable key types continuously.
            /// </summary>
            void RepeatIntervalTimer_Tick(object sender, EventArgs e)
            {
                SendMouseDownButtonVKCode();
                UpdateChangeKeyButtonSate();
            }

            /// <summary>
            /// After the 200 ms hold delay, repeating switches to the 20 ms interval timer. The
            /// direct call fires the first repeat at once instead of 20 ms later.
            /// </summary>
            void RepeatDelayTimer_Tick(object sender, EventArgs e)
            {
                _repeatDelayTimer.Stop();

                _repeatIntervalTimer.Start();
                RepeatIntervalTimer_Tick(null, null);
            }

            /// <summary>
            /// After 2000 ms without another press, the hiragana click count resets and the pressed
            /// button, if still set and allowed, returns to Normal.
            /// </summary>
            void HiriganaClickCountTimer_Tick(object sender, EventArgs e)
            {
                _twelveButtonsHiriganaClickCountTimer.Stop();

                _hiraganaClickCount = 0;

                if (_mouseDownButton == null)
                {
                    return;
                }

                if (CanChangeMouseDownButtonStateToNormal())
                {
                    _mouseDownButton.State = KeyButtonState.Normal;
                }
            }

            /// <summary>
            /// Ends the 500 ms window in which shift clicks are counted together.
            /// </summary>
            void ToggleTimer_Tick(object sender, EventArgs e)
            {
                _toggleTimer.Stop();
                _shiftClickCount = 0;
            }

            /// <summary>
            /// Fires 500 ms after a press on a button that has flick alternatives, and replaces the
            /// press with the flick popup. The timer is only stopped when there is such a button,
            /// so otherwise it keeps ticking.
            /// </summary>
            void FlickTimer_Tick(object sender, EventArgs e)
            {
                if (_mouseDownButton != null && _mouseDownButton.FlickButtons.Count > 0)
                {
                    _twelveButtonsHiriganaFlickTimer.Stop();

                    _mouseDownButton.State = KeyButtonState.Normal;
                    _flickForm = new FlickForm(this, _mouseDownButton.FlickButtons);

                    // The popup's corner sits up and left of the button's screen position by one
                    // button size plus a scaled 10 px gap. At scale 1, a 40x40 button at screen
                    // (200,300) gives (150,250).
                    Point anchorPoint = PointToScreen(new Point((int)_mouseDownButton.Location.X, (int)_mouseDownButton.Location.Y));
                    int flickFormOffset = (int)(10f * InternalSizeScale);
                    _flickForm.ShowFlickForm(new Point(anchorPoint.X - (int)_mouseDownButton.Size.Width - flickFormOffset,
                        anchorPoint.Y - (int)_mouseDownButton.Size.Height - flickFormOffset));
                    // Detaches the pressed button now that the popup has taken over the gesture.
                    // Passing null also resets the hiragana click count.
                    UpdateMouseDownKeyButton(null);
                }
            }

            #region EnventHandles

            /// <summary>
            /// Gives the close key a visible border while it is hovered or pushed, and otherwise
            /// blends the border into the keyboard background (the same colour SetCloseButtonColors
            /// starts with). The handler redraws the button itself.
            /// </summary>
            void CloseKeyButton_StateChanged(object sender, EventArgs e)
            {
                KeyButton keyButton = sender as KeyButton;
                if (keyButton == null)
                {
                    return;
                }

                if (keyButton.State == KeyButtonState.Hover || keyButton.State == KeyButtonState.Pushed)
                {
                    keyButton.BorderColor = _softKeyboardColors.ButtonNormalTextColor;
                }
                else
                {
                    keyButton.BorderColor = _softKeyboardColors.KeyboardBackColor;
                }
                keyButton.Draw();
            }

            /// <summary>
            /// Restores the keyboard when the host form becomes active again. This happens only if
            /// it was hidden by Form_Deactivate while visible and an owner control still exists.
            /// Passing -1 (HWND_TOPMOST) with SWP_NOACTIVATE and SW_SHOWNOACTIVATE shows it topmost
            /// without taking focus from the host.
            /// </summary>
            private void Form_Activated(object sender, EventArgs e)
            {
                if (_hideWhenDeactive && !Visible && OwnerControl != null)
                {
                    UnsafeNativeMethods.SetWindowPos(Handle, -1, Location.X, Location.Y, Width, Height, (uint)(NativeConstants.SWP_NOACTIVATE));
                    UnsafeNativeMethods.ShowWindow(Handle, (int)NativeConstants.SW_SHOWNOACTIVATE);
                    _hideWhenDeactive = false;
                }
            }

            /// <summary>
            /// Hides the keyboard when the host form loses activation, except while a GcTextBox
            /// owner has its drop-down open. The deactivation then comes from the drop-down, and
            /// gcTextBox_DropDownClosed repeats the check once it closes.
            /// </summary>
            private void Form_Deactivate(object sender, EventArgs e)
            {
                if (IsGcTextBoxDropDownCausedFormDeactive())
                {
                    return;
                }

                // Remembers whether the keyboard was showing, so Form_Activated only restores a
                // keyboard that was actually hidden here.
                _hideWhenDeactive = Visible;

                InnerHide();
            }

            /// <summary>
            /// True only when the owner is a GcTextBox whose drop-down is currently open. It is
            /// false for a null or any other kind of owner.
            /// </summary>
            private bool IsGcTextBoxDropDownCausedFormDeactive()
            {
                if (OwnerControl == null)
                {
                    return false;
                }

                GcTextBox gcTextBox = OwnerControl as GcTextBox;

                if (gcTextBox == null)
                {
                    return false;
                }

                if (gcTextBox.DroppedDown)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Handler that only unsubscribes itself from the closing form.
            /// </summary>
            private void form_FormClosed(object sender, FormClosedEventArgs e)
            {
                Form form = sender as Form;
                if (form != null)
                {
                    form.FormClosed -= new FormClosedEventHandler(form_FormClosed);
                }
            }

            /// <summary>
            /// Unsubscribes from the disposed control. The keyboard is hidden immediately, with no
            /// animation, only if that control is still the current owner; a former owner being
            /// disposed leaves it alone.
            /// </summary>
            private void OwnerControl_Disposed(object sender, EventArgs e)
            {
                Control ownerControl = sender as Control;
                if (ownerControl != null)
                {
                    ownerControl.Disposed -= new EventHandler(OwnerControl_Disposed);

                    if (ownerControl == OwnerControl)
                    {
                        Hide(0, AnimationMode.None);
                    }
                }
            }

            /// <summary>
            /// Hooks the owner's disposal, its form's activation changes and, for a GcTextBox, its
            /// drop-down closing. Each handler is removed before it is added (removing an absent
            /// delegate does nothing), so calling this repeatedly never subscribes twice.
            /// </summary>
            private void AddEvents()
            {
                if (_ownerControl != null)
                {
                    _ownerControl.Disposed -= new EventHandler(OwnerControl_Disposed);
                    _ownerControl.Disposed += new EventHandler(OwnerControl_Disposed);

                    Form form = _ownerControl.FindForm();
                    if (form != null)
                    {
                        form.Activated -= new EventHandler(Form_Activated);
                        form.Deactivate -= new EventHandler(Form_Deactivate);
                        form.Activated += new EventHandler(Form_Activated);
                        form.Deactivate += new EventHandler(Form_Deactivate);
                    }

                    GcTextBox gcTextBox = OwnerControl as GcTextBox;
                    if (gcTextBox != null)
                    {
                        gcTextBox.DropDownClosed -= new EventHandler(gcTextBox_DropDownClosed);
                        gcTextBox.DropDownClosed += new EventHandler(gcTextBox_DropDownClosed);
                    }
                }
            }

            /// <summary>
            /// Undoes AddEvents. The form is looked up again through FindForm at this point, so it
            /// must be called while the owner still sits on the same form.
            /// </summary>
            private void RemoveEvents()
            {
                if (_ownerControl != null)
                {
                    _ownerControl.Disposed -= new EventHandler(OwnerControl_Disposed);

                    Form form = _ownerControl.FindForm();
                    if (form != null)
                    {
                        form.Activated -= new EventHandler(Form_Activated);
                        form.Deactivate -= new EventHandler(Form_Deactivate);
                    }

                    GcTextBox gcTextBox = OwnerControl as GcTextBox;
                    if (gcTextBox != null)
                    {
                        gcTextBox.DropDownClosed -= new EventHandler(gcTextBox_DropDownClosed);
                    }
                }
            }

            #endregion

            /// <summary>
            /// Sets the intervals and attaches the tick handlers exactly once. The `_timerBeenInit`
            /// guard keeps repeated calls from subscribing handlers again, which would make each
            /// tick run several times.
            /// </summary>
            private void InitTimer()
            {
                if (_timerBeenInit == false)
                {
                    _toggleTimer.Interval = 500;
                    _toggleTimer.Tick += new System.EventHandler(ToggleTimer_Tick);

                    _twelveButtonsHiriganaFlickTimer.Interval = 500;
                    _twelveButtonsHiriganaFlickTimer.Tick += new System.EventHandler(FlickTimer_Tick);

                    _twelveButtonsHiriganaClickCountTimer.Interval = 2000;
                    _twelveButtonsHiriganaClickCountTimer.Tick += new System.EventHandler(HiriganaClickCountTimer_Tick);

                    _repeatDelayTimer.Interval = 200;
                    _repeatDelayTimer.Tick += new System.EventHandler(RepeatDelayTimer_Tick);

                    _repeatIntervalTimer.Interval = 20;
                    _repeatIntervalTimer.Tick += new System.EventHandler(RepeatIntervalTimer_Tick);

                    _changeKeyButtonTimer.Interval = 100;
                    _changeKeyButtonTimer.Tick += new System.EventHandler(ChangeKeyButtonTimer_Tick);

                    _shuangKuoHaoTimer.Interval = 1000;
                    _shuangKuoHaoTimer.Tick += new EventHandler(ShuangKuoHaoTimer_Tick);
                    _timerBeenInit = true;
                }
            }

            /// <summary>
            /// Runs the deactivation that Form_Deactivate skipped while the drop-down was open, but
            /// only if the host form did not regain activation when the drop-down closed.
            /// </summary>
            private void gcTextBox_DropDownClosed(object sender, EventArgs e)
            {
                if (_ownerControl == null)
                {
                    return;
                }

                Form form = OwnerControl.FindForm();

                if (form == null)
                {
                    return;
                }

                if (IsFormActive(form))
                {
                    return;
                }

                Form_Deactivate(form, e);
            }

            /// <summary>
            /// An MDI child counts as active only when its parent is the application's active form
            /// and the child is the parent's active MDI child. Any other form must itself be
            /// Form.ActiveForm. A null form is never active.
            /// </summary>
            internal static bool IsFormActive(Form form)
            {
                if (form == null)
                {
                    return false;
                }

                if (form.IsMdiChild)
                {
                    Form parent = form.MdiParent;
                    return Form.ActiveForm == parent && parent.ActiveMdiChild == form;
                }
                else
                {
                    return Form.ActiveForm == form;
                }
            }

            /// <summary>
            /// Installs system-wide low-level mouse and keyboard hooks (thread id 0). The delegates
            /// are kept in fields so the garbage collector cannot free them while Windows still
            /// calls through them.
            /// </summary>
            private void InstallHook()
            {
                _mouseHockProc = new GrapeCity.Win.Core.HookProc(MouseHookProc);
                _mouseHook = UnsafeNativeMethods.SetWindowsHookEx(HookType.MouseLowLevel, _mouseHockProc, UnsafeNativeMethods.GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName), 0);

                _keyboardHockProc = new GrapeCity.Win.Core.HookProc(KeyboardHookProc);
                _keyboardHook = UnsafeNativeMethods.SetWindowsHookEx(HookType.KeyboardLowLevel, _keyboardHockProc, UnsafeNativeMethods.GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName), 0);
            }

            /// <summary>
            /// Must be paired with InstallHook. It uses the handles that InstallHook stored.
            /// </summary>
            private void UninstallHook()
            {
                UnsafeNativeMethods.UnhookWindowsHookEx(_mouseHook);
                UnsafeNativeMethods.UnhookWindowsHookEx(_keyboardHook);
            }

            /// <summary>
            /// Runs for every mouse event on the desktop. Any non-mouse source marks the keyboard
            /// as touch-driven, and nothing here sets the flag back. Only WM_MOUSEMOVE over a
            /// window other than this keyboard is acted on. Every event is always passed on with
            /// CallNextHookEx.
            /// </summary>
            private nint MouseHookProc(int code, nint wParam, nint lParam)
            {
                if (User32.GetMessageDeviceType() != GrapeCity.Win.MultiTouch.DeviceType.Mouse)
                {
                    ByTouch = true;
                }

                HookCode hookCode = (HookCode)code;
                if (hookCode != HookCode.HC_ACTION)
                {
                    return UnsafeNativeMethods.CallNextHookEx(_mouseHook, code, wParam, lParam);
                }

                int message = (int)wParam;
                GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.MSLLHOOKSTRUCT hookStruct = (GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.MSLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.MSLLHOOKSTRUCT));

                Rectangle screenBounds = RectangleToScreen(ClientRectangle);

                if ((!CanProcessThisMessage(hookStruct.pt)) && message == NativeConstants.WM_MOUSEMOVE)
                {
                    // Dragging off the keyboard while holding shift ends the shift press as a
                    // release would.
                    if (_mouseDown && _mouseDownButton != null && _mouseDownButton.VKCode == NativeConstants.VK_SHIFT)
                    {
                        ProcessShiftButtonUp();
                    }

                    // With no button held, leaving the keyboard clears hover and any leftover
                    // pressed state.
                    if (!_mouseDown)
                    {
                        ClearStateWhenMouseOut();
                    }
                }

                return UnsafeNativeMethods.CallNextHookEx(_mouseHook, code, wParam, lParam);
            }

            /// <summary>
            /// Watches keystrokes from any application. Enter (13) or Space (32) resets the
            /// hiragana click count and restarts the change-key polling, whether the key is pressed
            /// or released. The keystroke itself is always passed on unchanged.
            /// </summary>
            private nint KeyboardHookProc(int code, nint wParam, nint lParam)
            {
                HookCode hookCode = (HookCode)code;
                if (hookCode != HookCode.HC_ACTION)
                {
                    return UnsafeNativeMethods.CallNextHookEx(_keyboardHook, code, wParam, lParam);
                }

                GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.KBDLLHOOKSTRUCT hookStruct = (GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.KBDLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.KBDLLHOOKSTRUCT));

                int message = (int)wParam;

                if (hookStruct.vkCode == 13 || hookStruct.vkCode == 32)
                {
                    _hiraganaClickCount = 0;

                    ForceStartChangeKeyButtonTimer();
                }

                return UnsafeNativeMethods.CallNextHookEx(_keyboardHook, code, wParam, lParam);
            }

            /// <summary>
            /// True only when the topmost window under the screen point is this keyboard form
            /// itself. A child or overlapping window at that point counts as outside.
            /// </summary>
            private bool CanProcessThisMessage(System.Drawing.Point location)
            {
                return UnsafeNativeMethods.WindowFromPoint(location) == Handle;
            }

            /// <summary>
            /// Sends a synthetic key-up for the pressed button's code and then releases the button.
            /// Toggled, disabled and VKCode -1 buttons keep their look. Shift stays pushed while
            /// `_shiftDown` is set, and any other key goes back to Normal.
            /// </summary>
            private void ClearMouseDownButtonState()
            {
                if (_mouseDownButton != null)
                {
                    UnsafeNativeMethods.keybd_event((byte)_mouseDownButton.VKCode, 0, NativeConstants.KEYEVENTF_KEYUP, IntPtr.Zero);

                    if (_mouseDownButton.State != KeyButtonState.Toggled && _mouseDownButton.State != KeyButtonState.Disable && _mouseDownButton.VKCode != -1)
                    {
                        if (((_mouseDownButton.VKCode == NativeConstants.VK_SHIFT) && (!_shiftDown)) ||
                             (_mouseDownButton.VKCode != NativeConstants.VK_SHIFT))
                        {
                            _mouseDownButton.State = KeyButtonState.Normal;
                        }
                    }

                    UpdateMouseDownKeyButton(null);
                }
            }

            /// <summary>
            /// Clears hover before clearing the press, so no button is left highlighted once the
            /// cursor has left the keyboard.
            /// </summary>
            private void ClearStateWhenMouseOut()
            {
                UpdateOldHoverKeyButton(null);

                ClearMouseDownButtonState();
            }

            /// <summary>
            /// Re-applies the current colour scheme to the form and every layout. The four plain
            /// layouts share one rule set, while the twelve-button hiragana layout and its flick
            /// popups have their own.
            /// </summary>
            private void UpdateColors()
            {
                BackColor = _softKeyboardColors.KeyboardBackColor;

                UpdateButtonsColor(_keyButtonsDictionary["Numeric"]);
                UpdateButtonsColor(_keyButtonsDictionary["Symbol"]);
                UpdateButtonsColor(_keyButtonsDictionary["Alphabet"]);
                UpdateButtonsColor(_keyButtonsDictionary["SyllabaryHiragana"]);

                UpdateTwelveButtonsHiraganaButtonsColor();
                UpdateFilckButtonsColor();
            }

            /// <summary>
            /// Checks are made in this order: VKCode -3, special keys, codes 350 to 395, VKCode -2,
            /// everything else. The first match wins, so a repeatable key inside the 350 to 395
            /// range gets special colours rather than hiragana colours.
            /// </summary>
            private void UpdateTwelveButtonsHiraganaButtonsColor()
            {
                List<KeyButton> twelveButtonsHiraganaButtons = _keyButtonsDictionary["TwelveButtonsHiragana"];
                foreach (KeyButton btn in twelveButtonsHiraganaButtons)
                {
                    if (btn.VKCode == -3)
                    {
                        SetCloseButtonColors(btn);
                    }
                    else if (IsSpecialButton(btn))
                    {
                        SetSpecialButtonColors(btn);
                    }
                    else if (IsHiraganaButton(btn))
                    {
                        SetHiraganaButtonColors(btn);
                    }
                    else if (btn.VKCode == -2)
                    {
                        SetChangeButtonColors(btn);
                    }
                    else
                    {
                        SetNormalButtonColors(btn);
                    }
                }
            }

            /// <summary>
            /// Colours the popup background and each alternative of every flick group with the
            /// hiragana palette, so flick choices look like the key they came from.
            /// </summary>
            private void UpdateFilckButtonsColor()
            {
                List<KeyButton> twelveButtonsHiraganaButtons = _keyButtonsDictionary["TwelveButtonsHiragana"];

                foreach (KeyButton btn in twelveButtonsHiraganaButtons)
                {
                    if (btn.FlickButtons.Count != 0)
                    {
                        btn.FlickButtons.BackColor = _softKeyboardColors.FilckFormBackColor;
                        foreach (KeyButton flickBtn in btn.FlickButtons.Buttons)
                        {
                            SetHiraganaButtonColors(flickBtn);
                        }
                    }
                }
            }

            /// <summary>
            /// Only the close and special categories are told apart here. Codes -2 and 350 to 395
            /// get normal colours in these layouts.
            /// </summary>
            private void UpdateButtonsColor(List<KeyButton> buttons)
            {
                foreach (KeyButton btn in buttons)
                {
                    if (btn.VKCode == -3)
                    {
                        SetCloseButtonColors(btn);
                    }
                    else if (IsSpecialButton(btn))
                    {
                        SetSpecialButtonColors(btn);
                    }
                    else
                    {
                        SetNormalButtonColors(btn);
                    }
                }
            }

            /// <summary>
            /// A key is special if it repeats while held, or its code is 0, VK_SHIFT or -1.
            /// </summary>
            private bool IsSpecialButton(KeyButton btn)
            {
                return btn.CanRepeat || btn.VKCode == 0 || btn.VKCode == NativeConstants.VK_SHIFT || btn.VKCode == -1;
            }

            private bool IsHiraganaButton(KeyButton btn)
            {
                // Inclusive range, so 46 codes (350 through 395) count as hiragana keys.
                return btn.VKCode >= 350 && btn.VKCode <= 395;
            }

            /// <summary>
            /// The border matches the keyboard background so it stays invisible until
            /// CloseKeyButton_StateChanged recolours it on hover or push.
            /// </summary>
            private void SetCloseButtonColors(KeyButton btn)
            {
                btn.NormalBackColor = _softKeyboardColors.CloseButtonNormalBackColor;
                btn.NormalTextColor = _softKeyboardColors.CloseButtonNormalTextColor;

                btn.HoverBackColor = _softKeyboardColors.CloseButtonHoverBackColor;
                btn.HoverTextColor = _softKeyboardColors.CloseButtonHoverTextColor;

                btn.PushedBackColor = _softKeyboardColors.ButtonPushedBackColor;
                btn.PushedTextColor = _softKeyboardColors.ButtonPushedTextColor;
                btn.BorderColor = _softKeyboardColors.KeyboardBackColor;
            }

            /// <summary>
            /// Hover colours are not set here, so whatever the button already held stays in effect.
            /// </summary>
            private void SetSpecialButtonColors(KeyButton btn)
            {
                btn.NormalBackColor = _softKeyboardColors.SpecialButtonNormalBackColor;
                btn.NormalTextColor = _softKeyboardColors.SpecialButtonNormalTextColor;

                btn.PushedBackColor = _softKeyboardColors.ButtonPushedBackColor;
                btn.PushedTextColor = _softKeyboardColors.ButtonPushedTextColor;

                btn.ToggledBackColor = _softKeyboardColors.ButtonToggledBackColor;
                btn.ToggledTextColor = _softKeyboardColors.ButtonToggledTextColor;

                btn.BorderColor = _softKeyboardColors.ButtonNormalTextColor;
            }

            private void SetNormalButtonColors(KeyButton btn)
            {
                btn.NormalBackColor = _softKeyboardColors.ButtonNormalBackColor;
                btn.NormalTextColor = _softKeyboardColors.ButtonNormalTextColor;

                btn.PushedBackColor = _softKeyboardColors.ButtonPushedBackColor;
                btn.PushedTextColor = _softKeyboardColors.ButtonPushedTextColor;

                btn.BorderColor = _softKeyboardColors.ButtonNormalTextColor;
            }

            private void SetHiraganaButtonColors(KeyButton btn)
            {
                btn.NormalBackColor = _softKeyboardColors.HiraganaButtonNormalBackColor;
                btn.NormalTextColor = _softKeyboardColors.HiraganaButtonNormalTextColor;

                btn.BufferBackColor = _softKeyboardColors.HiraganaButtonBufferBackColor;
                btn.BufferTextColor = _softKeyboardColors.HiraganaButtonBufferTextColor;

                btn.PushedBackColor = _softKeyboardColors.ButtonPushedBackColor;
                btn.PushedTextColor = _softKeyboardColors.ButtonPushedTextColor;

                btn.BorderColor = _softKeyboardColors.ButtonNormalTextColor;

            }

            /// <summary>
            /// Starts from the normal colours and adds the disabled pair that
            /// ChangeKeyButtonTimer_Tick's enabling and disabling shows.
            /// </summary>
            private void SetChangeButtonColors(KeyButton btn)
            {
                SetNormalButtonColors(btn);

                btn.DisableTextColor = _softKeyboardColors.ButtonDisableTextColor;
                btn.DisableBackColor = _softKeyboardColors.ButtonDisableBackColor;

                btn.BorderColor = _softKeyboardColors.ButtonNormalTextColor;
            }

            /// <summary>
            /// Every scheme change restyles all layouts and repaints the whole form.
            /// </summary>
            private void SoftKeyboardColors_ColorChanged(object sender, EventArgs e)
            {
                UpdateColors();
                Invalidate();
            }

            /// <summary>
            /// Rescales each button from its unscaled template at the same index, so both lists
            /// must be in the same order and the template list must be at least as long. At scale
            /// 1.5, a template at (10,20) with size 40x30 becomes (15,30) with size 60x45. Scaling
            /// from the templates keeps repeated rescaling from compounding.
            /// </summary>
            private void UpdateKeyButtonSize(List<KeyButton> buttons, List<KeyButton> defaultSizeButtons)
            {
                for (int i = 0; i < buttons.Count; i++)
                {
                    buttons[i].Location = new PointF(defaultSizeButtons[i].Location.X * InternalSizeScale, defaultSizeButtons[i].Location.Y * InternalSizeScale);
                    buttons[i].Size = new SizeF(defaultSizeButtons[i].Size.Width * InternalSizeScale, defaultSizeButtons[i].Size.Height * InternalSizeScale);
                }
            }

			/// <summary>
			/// Only raises the flag; nothing here clears it.
			/// </summary>
			internal void ProcessControlGotFocus()
			{
				_forceToInitImeStatus = true;
			}

		}

		#endregion

		#region KeyButton

		internal partial class KeyButton
		{
			/// <summary>
			/// The form that hosts the button. ShowButtonBorder reads it through IAmbience.
			/// </summary>
			Control _owner;
			/// <summary>
			/// Virtual-key code the button sends. Negative values and the 350 to 395 range pick out
			/// special button kinds in the form's colouring and hit logic.
			/// </summary>
			int _vkCode;

			bool _canRepeat;
			bool _hasSimilarSymbol;

			Font _font;

			KeyButtonState _state;

            public int BorderWidth
            {
                get { return _borderWidth; }
                set { _borderWidth = value; }
            }

            public int VKCode
			{
				get { return _vkCode; }
				set { _vkCode = value; }
			}

			/// <summary>
			/// Setting the same text does nothing. Any real change redraws the button at once.
			/// </summary>
			public string Text
			{
				get
				{
					return _text;
				}
				set
				{
					if (_text != value)
					{
						_text = value;

						Draw();
					}
				}
			}

            public string Name
            {
                get 
                {
                    return _name; 
                }
                set 
                {
                    _name = value; 
                }
            }

			public bool CanRepeat
			{
				get
				{
					return _canRepeat;
				}
				set
				{
					_canRepeat = value;
				}
			}

			public bool HasSimilarSymbol
			{
				get
				{
					return _hasSimilarSymbol;
				}
				set
				{
					_hasSimilarSymbol = value;
				}
			}

            public bool AutoChooseBorderColor
            {
                get 
                {
                    return _autoChooseBorderColor;
                }
                set 
                {
                    _autoChooseBorderColor = value;
                }
            }

			/// <summary>
			/// The attribute only informs designers and serializers; it does not initialise
			/// `_state`.
			/// </summary>
			[DefaultValue(KeyButtonState.Normal)]
			public KeyButtonState State
			{
				get
				{
					return _state;
				}
				// Only real changes count. StateChanged subscribers run before the redraw, so they
				// can adjust colours, as the close button's handler does with its border.
				set
				{
					if (_state != value)
					{
						_state = value;

						OnStateChanged(EventArgs.Empty);

						Draw();
					}
				}
			}

			public Control Owner
			{
				get
				{
					return _owner;
				}
				set
				{
					_owner = value;
				}
			}

			public FlickButtons FlickButtons
			{
				get
				{
					return _flickKeyButtons;
				}
			}

			/// <summary>
			/// Changing the position does not redraw or invalidate anything; callers repaint after
			/// moving buttons.
			/// </summary>
			public PointF Location
			{
				get
				{
					return _location;
				}
				set
				{
					if (_location != value)
					{
						_location = value;
					}
				}
			}

			public SizeF Size
			{
				get
				{
					return _size;
				}
				set
				{
					if (_size != value)
					{
						_size = value;
					}
				}
			}

			/// <summary>
			/// A null font falls back to DEFAULTFONT, so setting null restores the default.
			/// </summary>
			public Font Font
			{
				get
				{
					if (_font == null)
					{
						return DEFAULTFONT;
					}
					return _font;
				}
				set
				{
					_font = value;
				}
			}

			public Color NormalTextColor
			{
				get
				{
					return _normalTextColor;
				}
				set
				{
					_normalTextColor = value;
				}
			}

			public Color HoverTextColor
			{
				get
				{
					return _hoverTextColor;
				}
				set
				{
					_hoverTextColor = value;
				}
			}

			public Color PushedTextColor
			{
				get
				{
					return _pushedColor;
				}
				set
				{
					_pushedColor = value;
				}
			}

			public Color BufferTextColor
			{
				get
				{
					return _bufferTextColor;
				}
				set
				{
					_bufferTextColor = value;
				}
			}

			public Color DisableTextColor
			{
				get
				{
					return _disableTextColor;
				}
				set
				{
					_disableTextColor = value;
				}
			}

			public Color ToggledTextColor
			{
				get
				{
					return _toggledTextColor;
				}
				set
				{
					_toggledTextColor = value;
				}
			}

			public Color NormalBackColor
			{
				get
				{
					return _normalBackColor;
				}
				set
				{
					_normalBackColor = value;
				}
			}

			public Color HoverBackColor
			{
				get
				{
					return _hoverBackColor;
				}
				set
				{
					_hoverBackColor = value;
				}
			}

			public Color PushedBackColor
			{
				get
				{
					return _pushedBackColor;
				}
				set
				{
					_pushedBackColor = value;
				}
			}

			public Color BufferBackColor
			{
				get
				{
					return _bufferBackColor;
				}
				set
				{
					_bufferBackColor = value;
				}
			}

			public Color DisableBackColor
			{
				get
				{
					return _disableBackColor;
				}
				set
				{
					_disableBackColor = value;
				}
			}

			public Color ToggledBackColor
			{
				get
				{
					return _toggledBackColor;
				}
				set
				{
					_toggledBackColor = value;
				}
			}

			public Color BorderColor
			{
				get
				{
					return _borderColor;
				}
				set
				{
					_borderColor = value;
				}
			}
            
            /// <summary>
            /// False when the owner is null or does not implement IAmbience. Otherwise the owner's
            /// setting decides.
            /// </summary>
            private bool ShowButtonBorder
            {
                get
                {
                    IAmbience ambience = _owner as IAmbience;

                    return ambience != null && ambience.ShowButtonBorder;
                }
            }
        }

		#endregion
    }
}
