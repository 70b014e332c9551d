/*
 * Builds the key list for the symbol layout of the soft keyboard form, and adds the helpers the
 * form uses to rescale fonts and key sizes, keep Caps Lock in step with the mouse, decide key
 * states during mouse down, up and hover, drag the form, and name the current layout. Every layout
 * is first laid out in a coordinate space starting at y = 5 and then shifted down by
 * _topSpaceHeight, so positions and the stored default form size both carry that offset. The key
 * lists live in _keyButtonsDictionary under the names "Symbol", "Alphabet", "Numeric",
 * "TwelveButtonsHiragana" and "SyllabaryHiragana", which is also what GetCurrentLayoutString
 * returns. Font rescaling has a fixed order: CreateFont disposes the four shared fonts and makes
 * new ones, then UpdateFontSize reassigns them to every key in every list. Mouse handling shares
 * _mouseDownButton and _oldHoverKeyButton, and the width key (VKCode -1) both drives the IME mode
 * and is kept out of push and release handling.
 */
using GrapeCity.Win.Core;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Represents a soft keyboard built-in GcInputMan component.
    /// </summary>
    internal partial class GcSoftKeyboard : Component, IExtenderProvider
    {
        #region 内部类
        ///<summary>
        ///软键盘窗体
        ///</summary>
        internal partial class KeyboardForm : Form, ISupportAnimation, IAmbience
        {
            /// <summary>
            /// 创建符号键盘的键帽
            /// </summary>
            private List<KeyButton> CreateSymbolKeyboard()
            {
                // The list order is the order keys are added below. The keys sit on a grid of
                // 47-pixel-high rows whose tops are 52 apart (5, 57, 109, 161, 213, 265). Symbol
                // keys are 42 wide with a 47-pixel step from x = 5, and the wider 65-pixel
                // function keys sit in the right column at x = 381.
                List<KeyButton> keyButtons = new List<KeyButton>();
                // The close key is placed at 5 - _topSpaceHeight so that OffsetKeyButtonLocationY,
                // which adds _topSpaceHeight to every key, returns it to y = 5. For example, with
                // a top space of 30 it ends at y = 5 while the first key row ends at y = 35.
                // VKCode -3 is how PointInCloseButton, UpdateFontSize and
                // UpdateKeyButtonStateWhenMouseUp recognise this key.
                KeyButton closeKeyButton = new KeyButton()
                {
                    Location = new Point(416, 5 - _topSpaceHeight),
                    Size = new Size(30, 20),
                    NormalBackColor = Color.Black,
                    HoverBackColor = Color.FromArgb(0x33, 0x33, 0x33),
                    Font = _closeButtonFont,
                    Name = "closeKeyButton",
                    Text = "\uE10A",
                    VKCode = -3,
                    AutoChooseBorderColor = false,
                    BorderWidth = 2
                };
                // Its StateChanged handler is wired before the key is added, so state changes made
                // later by the hover and mouse-up logic reach it.
                closeKeyButton.StateChanged += CloseKeyButton_StateChanged;
                // AutoChooseBorderColor is turned off in the initializer, so the border color is
                // set here to the keyboard's background color.
                closeKeyButton.BorderColor = _softKeyboardColors.KeyboardBackColor;
                keyButtons.Add(closeKeyButton);
                // The arrow, Tab, Backspace, Space and Enter keys set CanRepeat. That keeps them
                // out of CanChangeMouseDownButtonStateToNormal and gives them _repeatButtonFont in
                // UpdateFontSize.
                KeyButton leftKeyButton = new KeyButton()
                {
                    Location = new Point(5, 5),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(0x1D, 0x1C, 0x21),
                    Name = "leftKeyButton",
                    Font = _repeatButtonFont,
                    Text = "\uE085",
                    CanRepeat = true,
                    VKCode = NativeConstants.VK_LEFT
                };
                keyButtons.Add(leftKeyButton);
                KeyButton rightKeyButton = new KeyButton()
                {
                    Location = new Point(75, 5),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(0x1D, 0x1C, 0x21),
                    Name = "rightKeyButton",
                    Font = _repeatButtonFont,
                    Text = "\uE086",
                    CanRepeat = true,
                    VKCode = NativeConstants.VK_RIGHT
                };
                keyButtons.Add(rightKeyButton);
                KeyButton tapKeyButton = new KeyButton()
                {
                    Location = new Point(145, 5),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(0x1D, 0x1C, 0x21),
                    Name = "tapKeyButton",
                    Font = _repeatButtonFont,
                    Text = "Tab",
                    CanRepeat = true,
                    VKCode = NativeConstants.VK_TAB
                };
                keyButtons.Add(tapKeyButton);
                // The width key is found elsewhere by its VKCode of -1. It starts Toggled with the
                // text "半角", which GetImeModeShoudBe maps to ImeMode.Alpha. Because of that code,
                // the push and normal predicates below never change its state.
                KeyButton widthKeyButton = new KeyButton()
                {
                    Location = new Point(381, 5),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(0x1D, 0x1C, 0x21),
                    Name = "widthKeyButton",
                    Text = "半角",
                    State = KeyButtonState.Toggled,
                    VKCode = -1
                };
                keyButtons.Add(widthKeyButton);

                // The 32 character keys get consecutive codes 300 to 331 in the order they are
                // added, eight per row across the four rows from y = 57 to y = 213. Each row ends
                // at x = 376, which leaves a 5-pixel gap before the right column at 381.
                KeyButton exclamationKeyButton = new KeyButton()
                {
                    Location = new Point(5, 57),
                    Size = new Size(42, 47),
                    Name = "exclamationKeyButton",
                    Text = "!",
                    VKCode = 300
                };
                keyButtons.Add(exclamationKeyButton);

                KeyButton SHUANGYINHAOKeyButton = new KeyButton()
                {
                    Location = new Point(52, 57),
                    Size = new Size(42, 47),
                    Name = "SHUANGYINHAOKeyButton",
                    Text = "\"",
                    VKCode = 301
                };
                keyButtons.Add(SHUANGYINHAOKeyButton);

                KeyButton JINGHAOKeyButton = new KeyButton()
                {
                    Location = new Point(99, 57),
                    Size = new Size(42, 47),
                    Name = "JINGHAOKeyButton",
                    Text = "#",
                    VKCode = 302
                };
                keyButtons.Add(JINGHAOKeyButton);

                KeyButton DOLLARKeyButton = new KeyButton()
                {
                    Location = new Point(146, 57),
                    Size = new Size(42, 47),
                    Name = "DOLLARKeyButton",
                    Text = "$",
                    VKCode = 303
                };
                keyButtons.Add(DOLLARKeyButton);

                KeyButton BAIFENHAOKeyButton = new KeyButton()
                {
                    Location = new Point(193, 57),
                    Size = new Size(42, 47),
                    Name = "BAIFENHAOKeyButton",
                    Text = "%",
                    VKCode = 304
                };
                keyButtons.Add(BAIFENHAOKeyButton);

                KeyButton fKeyButton = new KeyButton()
                {
                    Location = new Point(240, 57),
                    Size = new Size(42, 47),
                    Name = "fKeyButton",
                    Text = "&",
                    VKCode = 305
                };
                keyButtons.Add(fKeyButton);

                KeyButton DANYINHAOKeyButton = new KeyButton()
                {
                    Location = new Point(287, 57),
                    Size = new Size(42, 47),
                    Name = "DANYINHAOKeyButton",
                    Text = "'",
                    VKCode = 306
                };
                keyButtons.Add(DANYINHAOKeyButton);

                KeyButton SHANGYINHAOKeyButton = new KeyButton()
                {
                    Location = new Point(334, 57),
                    Size = new Size(42, 47),
                    Name = "SHANGYINHAOKeyButton",
                    Text = "`",
                    VKCode = 307
                };
                keyButtons.Add(SHANGYINHAOKeyButton);

                // Backspace closes the second row in the right column, with the same 65 × 47 size
                // as the function keys in the first row.
                KeyButton backspaceKeyButton = new KeyButton()
                {
                    Location = new Point(381, 57),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(0x1D, 0x1C, 0x21),
                    Name = "backspaceKeyButton",
                    Text = "\uE083",
                    Font = _repeatButtonFont,
                    CanRepeat = true,
                    VKCode = NativeConstants.VK_BACK
                };
                keyButtons.Add(backspaceKeyButton);

                // The third row holds paired brackets and the angle brackets, with codes 308 to
                // 315.
                KeyButton ZUOKUOHAOKeyButton = new KeyButton()
                {
                    Location = new Point(5, 109),
                    Size = new Size(42, 47),
                    Name = "ZUOKUOHAOKeyButton",
                    Text = "(",
                    VKCode = 308
                };
                keyButtons.Add(ZUOKUOHAOKeyButton);

                KeyButton YOUKUOHAOKeyButton = new KeyButton()
                {
                    Location = new Point(52, 109),
                    Size = new Size(42, 47),
                    Name = "YOUKUOHAOKeyButton",
                    Text = ")",
                    VKCode = 309
                };
                keyButtons.Add(YOUKUOHAOKeyButton);

                KeyButton ZUOZHONGKUOHAOKeyButton = new KeyButton()
                {
                    Location = new Point(99, 109),
                    Size = new Size(42, 47),
                    Name = "ZUOZHONGKUOHAOKeyButton",
                    Text = "「",
                    VKCode = 310
                };
                keyButtons.Add(ZUOZHONGKUOHAOKeyButton);

                KeyButton YOUZHONGKUOHAOKeyButton = new KeyButton()
                {
                    Location = new Point(146, 109),
                    Size = new Size(42, 47),
                    Name = "YOUZHONGKUOHAOKeyButton",
                    Text = "」",
                    VKCode = 311
                };
                keyButtons.Add(YOUZHONGKUOHAOKeyButton);

                KeyButton ZUODAKUOHAOKeyButton = new KeyButton()
                {
                    Location = new Point(193, 109),
                    Size = new Size(42, 47),
                    Name = "ZUODAKUOHAOKeyButton",
                    Text = "{",
                    VKCode = 312
                };
                keyButtons.Add(ZUODAKUOHAOKeyButton);

                KeyButton YOUDAKUOHAOKeyButton = new KeyButton()
                {
                    Location = new Point(240, 109),
                    Size = new Size(42, 47),
                    Name = "YOUDAKUOHAOKeyButton",
                    Text = "}",
                    VKCode = 313

                };
                keyButtons.Add(YOUDAKUOHAOKeyButton);

                KeyButton XIAOYUHAOKeyButton = new KeyButton()
                {
                    Location = new Point(287, 109),
                    Size = new Size(42, 47),
                    Name = "XIAOYUHAOKeyButton",
                    Text = "<",
                    VKCode = 314

                };
                keyButtons.Add(XIAOYUHAOKeyButton);

                KeyButton DAYUHAOKeyButton = new KeyButton()
                {
                    Location = new Point(334, 109),
                    Size = new Size(42, 47),
                    Name = "DAYUHAOKeyButton",
                    Text = ">",
                    VKCode = 315

                };
                keyButtons.Add(DAYUHAOKeyButton);

                // Space is 73 pixels tall (109 to 182) and Enter below it is also 73 (187 to 260).
                // With the 5-pixel gap, the two together fill the right column across rows three
                // to five.
                KeyButton spaceKeyButton = new KeyButton()
                {
                    Location = new Point(381, 109),
                    Size = new Size(65, 73),
                    NormalBackColor = Color.FromArgb(0x1D, 0x1C, 0x21),
                    Name = "spaceKeyButton",
                    Font = _spaceButtonFont,
                    Text = "⎵",
                    CanRepeat = true,
                    VKCode = NativeConstants.VK_SPACE
                };
                keyButtons.Add(spaceKeyButton);

                KeyButton JIAHAOKeyButton = new KeyButton()
                {
                    Location = new Point(5, 161),
                    Size = new Size(42, 47),
                    Name = "JIAHAOKeyButton",
                    Text = "+",
                    VKCode = 316

                };
                keyButtons.Add(JIAHAOKeyButton);

                KeyButton JIANHAOKeyButton = new KeyButton()
                {
                    Location = new Point(52, 161),
                    Size = new Size(42, 47),
                    Name = "JIANHAOKeyButton",
                    Text = "-",
                    VKCode = 317

                };
                keyButtons.Add(JIANHAOKeyButton);

                KeyButton CHUHAOKeyButton = new KeyButton()
                {
                    Location = new Point(99, 161),
                    Size = new Size(42, 47),
                    Name = "CHUHAOKeyButton",
                    Text = "/",
                    VKCode = 318

                };
                keyButtons.Add(CHUHAOKeyButton);

                KeyButton CHENGHAOKeyButton = new KeyButton()
                {
                    Location = new Point(146, 161),
                    Size = new Size(42, 47),
                    Name = "CHENGHAOKeyButton",
                    Text = "*",
                    VKCode = 319

                };
                keyButtons.Add(CHENGHAOKeyButton);

                KeyButton DENGYUHAOKeyButton = new KeyButton()
                {
                    Location = new Point(193, 161),
                    Size = new Size(42, 47),
                    Name = "DENGYUHAOKeyButton",
                    Text = "=",
                    VKCode = 320,
                };
                keyButtons.Add(DENGYUHAOKeyButton);

                KeyButton FEIYUNSUANFUKeyButton = new KeyButton()
                {
                    Location = new Point(240, 161),
                    Size = new Size(42, 47),
                    Name = "FEIYUNSUANFUKeyButton",
                    Text = "~",
                    VKCode = 321
                };
                keyButtons.Add(FEIYUNSUANFUKeyButton);

                KeyButton YIHUOYUNSUANFUKeyButton = new KeyButton()
                {
                    Location = new Point(287, 161),
                    Size = new Size(42, 47),
                    Name = "YIHUOYUNSUANFUKeyButton",
                    Text = "^",
                    VKCode = 322
                };
                keyButtons.Add(YIHUOYUNSUANFUKeyButton);

                KeyButton RMBKeyButton = new KeyButton()
                {
                    Location = new Point(334, 161),
                    Size = new Size(42, 47),
                    Name = "RMBKeyButton",
                    Text = "¥",
                    VKCode = 323
                };
                keyButtons.Add(RMBKeyButton);
                // Enter is placed at y = 187, directly under the 73-pixel Space key.
                KeyButton enterKeyButton = new KeyButton()
                {
                    Location = new Point(381, 187),
                    Size = new Size(65, 73),
                    NormalBackColor = Color.FromArgb(0x1D, 0x1C, 0x21),
                    Name = "enterKeyButton",
                    Font = _repeatButtonFont,
                    Text = "\uE092",
                    CanRepeat = true,
                    VKCode = NativeConstants.VK_RETURN
                };
                keyButtons.Add(enterKeyButton);

                KeyButton HUOYUNSUANFUKeyButton = new KeyButton()
                {
                    Location = new Point(5, 213),
                    Size = new Size(42, 47),
                    Name = "HUOYUNSUANFUKeyButton",
                    Text = "|",
                    VKCode = 324
                };
                keyButtons.Add(HUOYUNSUANFUKeyButton);

                KeyButton FENHAOKeyButton = new KeyButton()
                {
                    Location = new Point(52, 213),
                    Size = new Size(42, 47),
                    Name = "FENHAOKeyButton",
                    Text = ";",
                    VKCode = 325
                };
                keyButtons.Add(FENHAOKeyButton);

                KeyButton MAOHAOKeyButton = new KeyButton()
                {
                    Location = new Point(99, 213),
                    Size = new Size(42, 47),
                    Name = "MAOHAOKeyButton",
                    Text = ":",
                    VKCode = 326
                };
                keyButtons.Add(MAOHAOKeyButton);

                KeyButton ATKeyButton = new KeyButton()
                {
                    Location = new Point(146, 213),
                    Size = new Size(42, 47),
                    Name = "ATKeyButton",
                    Text = "@",
                    VKCode = 327
                };
                keyButtons.Add(ATKeyButton);

                KeyButton DOUHAOKeyButton = new KeyButton()
                {
                    Location = new Point(193, 213),
                    Size = new Size(42, 47),
                    Name = "DOUHAOKeyButton",
                    Text = ",",
                    VKCode = 328
                };
                keyButtons.Add(DOUHAOKeyButton);

                KeyButton JUHAOKeyButton = new KeyButton()
                {
                    Location = new Point(240, 213),
                    Size = new Size(42, 47),
                    Name = "JUHAOKeyButton",
                    Text = ".",
                    VKCode = 329
                };
                keyButtons.Add(JUHAOKeyButton);

                KeyButton WENHAOKeyButton = new KeyButton()
                {
                    Location = new Point(287, 213),
                    Size = new Size(42, 47),
                    Name = "WENHAOKeyButton",
                    Text = "?",
                    VKCode = 330
                };
                keyButtons.Add(WENHAOKeyButton);

                KeyButton XIAHUAXIANKeyButton = new KeyButton()
                {
                    Location = new Point(334, 213),
                    Size = new Size(42, 47),
                    Name = "XIAHUAXIANKeyButton",
                    Text = "_",
                    VKCode = 331
                };
                keyButtons.Add(XIAHUAXIANKeyButton);

                // The four layout-switch keys set no VKCode in their initializers. Their names are
                // Numeric, Symbol, Alphabet and Hiragana (from nameof), and the first three match
                // the layout names used as dictionary keys.
                KeyButton numericKeyButton = new KeyButton()
                {
                    Location = new Point(5, 265),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(0x1D, 0x1C, 0x21),
                    Name = "Numeric",
                    Text = "123",
                };
                keyButtons.Add(numericKeyButton);

                KeyButton symbolKeyButton = new KeyButton()
                {
                    Location = new Point(75, 265),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(0x1D, 0x1C, 0x21),
                    Name = "Symbol",
                    Text = "記号",
                };
                keyButtons.Add(symbolKeyButton);

                KeyButton alphabetKeyButton = new KeyButton()
                {
                    Location = new Point(145, 265),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(0x1D, 0x1C, 0x21),
                    Name = "Alphabet",
                    Text = "ABC",
                };
                keyButtons.Add(alphabetKeyButton);

                KeyButton syllabaryKeyButton = new KeyButton()
                {
                    Location = new Point(215, 265),
                    Size = new Size(65, 47),
                    NormalBackColor = Color.FromArgb(0x1D, 0x1C, 0x21),
                    Name = nameof(SoftKeyboardLayout.Hiragana),
                    Text = "あいう",
                };
                keyButtons.Add(syllabaryKeyButton);

                // Ownership is assigned before the vertical offset is applied, and before the list
                // is returned to the caller.
                SetKeyButtonOwner(keyButtons);
                // Records the default form size for this layout. The width is 446 + 5 = 451, the
                // right edge of the right column plus a margin. The height is 265 + 47 + 5 = 317
                // plus the top space, which matches the vertical offset applied next.
                _defaultSizeDictionary["Symbol"] =
                    new Size(451, 317 + _topSpaceHeight);
                // Shifts every key down by _topSpaceHeight, so the close key at 5 -
                // _topSpaceHeight ends at y = 5 and every other key moves below the top space.
                OffsetKeyButtonLocationY(keyButtons);
                return keyButtons;
            }
            /// <summary>
            /// Derives the IME mode from the caption currently shown on the width key of the active
            /// layout. For example, a caption of "カナ" gives ImeMode.Katakana.
            /// </summary>
            internal ImeMode GetImeModeShoudBe()
            {
                // The width key is looked up by its VKCode of -1. A layout without one yields
                // ImeMode.Off.
                var widthKeyButton = GetKeyButton(_currentKeyButtons, -1);
                if (widthKeyButton == null)
                {
                    return ImeMode.Off;
                }
                // The captions match those produced by GetCurrentLayoutWidthString, so each width
                // layout maps to one ImeMode. Any other text falls back to Off.
                switch (widthKeyButton.Text)
                {
                    case "半角":
                        return ImeMode.Alpha;
                    case "全角":
                        return ImeMode.AlphaFull;
                    case "かな":
                        return ImeMode.Hiragana;
                    case "カナ":
                        return ImeMode.Katakana;
                    case "ｶﾅ":
                        return ImeMode.KatakanaHalf;
                    default:
                        return ImeMode.Off;
                }
            }

            /// <summary>
            /// Makes the top-level ancestor of the window that has keyboard focus the owner of this
            /// form, through the GWL_HWNDPARENT slot. If no window has focus, or the handle cannot
            /// be wrapped, the owner is left unchanged.
            /// </summary>
            private void TraceMessage()
            {
                // A zero handle means no window currently has keyboard focus, so there is nothing
                // to attach to.
                var handle = KeyboardHelper.GetKeyboardFoucsHandle();
                if (handle == IntPtr.Zero)
                {
                    return;
                }
                var focusCtl = Control.FromHandle(handle);
                // When focus is in a drop-down editor frame, the owner is taken from the container
                // of that frame's inner owner instead. If that container is not a Control, the
                // original focus handle is kept.
                if (focusCtl is GrapeCity.Win.Views.ComboEditorView.DropDownEditorFrame)
                {
                    Control ctl = (focusCtl as GrapeCity.Win.Views.ComboEditorView.DropDownEditorFrame).InnerOwner.Container as Control;
                    if (ctl != null)
                        handle = ctl.Handle;
                }
                Win32Window win32Window = Win32Window.FromHandle(handle);
                if (win32Window == null)
                {
                    return;
                }
                // Ancestor is used rather than the focused window itself, because the owner of a
                // top-level form has to be a top-level window.
                Win32Window pWin = win32Window.Ancestor;
                UnsafeNativeMethods.SetWindowLong(this.Handle, NativeConstants.GWL_HWNDPARENT, pWin.Handle.ToInt32());
            }

            #region 更改button样式的方法

            /// <summary>
            /// Rebuilds the shared fonts at the current _sizeScale, then pushes them onto the keys
            /// of all five layouts. The dictionary must already hold lists under all five names, or
            /// the indexer throws.
            /// </summary>
            private void UpdateFontSize()
            {
                // CreateFont disposes the fonts the keys are still using, so the reassignment in
                // the calls below must follow it directly.
                CreateFont();
                UpdateFontSize(_keyButtonsDictionary["TwelveButtonsHiragana"]);
                UpdateFontSize(_keyButtonsDictionary["SyllabaryHiragana"]);
                UpdateFontSize(_keyButtonsDictionary["Alphabet"]);
                UpdateFontSize(_keyButtonsDictionary["Numeric"]);
                UpdateFontSize(_keyButtonsDictionary["Symbol"]);
            }

            /// <summary>
            /// Disposes the four shared fonts and recreates them scaled by _sizeScale. For example,
            /// a scale of 1.5 gives 30-point bold space, 21-point repeat, 15-point close and
            /// 16.5-point normal fonts. Keys keep pointing at the disposed fonts until
            /// UpdateFontSize(list) reassigns them.
            /// </summary>
            private void CreateFont()
            {
                _spaceButtonFont.Dispose();
                _repeatButtonFont.Dispose();
                _closeButtonFont.Dispose();
                _normalFont.Dispose();
                // The space, repeat and close fonts use a symbol font family sized in points. The
                // normal font uses the Font constructor that takes only a family name and size.
                _spaceButtonFont = new Font("Segoe UI Symbol", 20 * _sizeScale, FontStyle.Bold, GraphicsUnit.Point, 0);
                _repeatButtonFont = new Font("Segoe UI Symbol", 14 * _sizeScale, FontStyle.Regular, GraphicsUnit.Point, 0);
                _closeButtonFont = new Font("Segoe UI Symbol", 10 * _sizeScale, FontStyle.Regular, GraphicsUnit.Point, 0);
                _normalFont = new Font("Meiryo", 11 * _sizeScale);
            }

            /// <summary>
            /// Resizes the keys of each layout by pairing its current list with the list kept at
            /// default size under the same name in _defaultSizeKeyButtonsDictionary. Both
            /// dictionaries must contain all five names.
            /// </summary>
            private void UpdateKeyButtonSize()
            {
                List<KeyButton> keys = _keyButtonsDictionary["Symbol"];
                List<KeyButton> defaultSizeKeys = _defaultSizeKeyButtonsDictionary["Symbol"];
                UpdateKeyButtonSize(keys, defaultSizeKeys);

                keys = _keyButtonsDictionary["Alphabet"];
                defaultSizeKeys = _defaultSizeKeyButtonsDictionary["Alphabet"];
                UpdateKeyButtonSize(keys, defaultSizeKeys);

                keys = _keyButtonsDictionary["TwelveButtonsHiragana"];
                defaultSizeKeys = _defaultSizeKeyButtonsDictionary["TwelveButtonsHiragana"];
                UpdateKeyButtonSize(keys, defaultSizeKeys);

                keys = _keyButtonsDictionary["SyllabaryHiragana"];
                defaultSizeKeys = _defaultSizeKeyButtonsDictionary["SyllabaryHiragana"];
                UpdateKeyButtonSize(keys, defaultSizeKeys);

                keys = _keyButtonsDictionary["Numeric"];
                defaultSizeKeys = _defaultSizeKeyButtonsDictionary["Numeric"];
                UpdateKeyButtonSize(keys, defaultSizeKeys);
            }

            /// <summary>
            /// 当鼠标按下，更新Caps灯
            /// </summary>
            private void MakeCapsLockTrue()
            {
                // GetKeyState returns a short. Casting it to UInt16 and testing for nonzero counts
                // any set bit as on.
                var capsIsOn = (UInt16)UnsafeNativeMethods.GetKeyState(NativeConstants.VK_CAPITAL) != 0;
                if (!capsIsOn)
                {
                    // Caps Lock is only sent when it reads as off, so calling this again while it
                    // is on does not toggle it back.
                    KeyboardHelper.RaiseKeyboardEvent(NativeConstants.VK_CAPITAL, ImeMode.Alpha);
                }
            }

            /// <summary>
            /// 当鼠标按起，更新Caps灯
            /// </summary>
            private void MakeCapsLockFalse()
            {
                // Mirror of MakeCapsLockTrue: Caps Lock is sent only when it reads as on, which
                // leaves it off.
                var capsIsOn = (UInt16)UnsafeNativeMethods.GetKeyState(NativeConstants.VK_CAPITAL) != 0;
                if (capsIsOn)
                {
                    KeyboardHelper.RaiseKeyboardEvent(NativeConstants.VK_CAPITAL, ImeMode.Alpha);
                }
            }

            /// <summary>
            /// Draws only the keys of the active layout held in _currentKeyButtons, in list order.
            /// </summary>
            private void DrawButtons()
            {
                for (int i = 0; i < _currentKeyButtons.Count; i++)
                {
                    _currentKeyButtons[i].Draw();
                }
            }

            /// <summary>
            /// Prepares input before the keyboard is shown. The input language is switched to
            /// Japanese first, then the timer and the shift state are initialised.
            /// </summary>
            private void InitSettingsPreShowTouchKeyboard()
            {
                ChangeInputLanguageAsJapanese();
                InitTimer();
                InitShiftState();
            }

            /// <summary>
            /// A pushed key may be released to Normal only if it is a real key, meaning a nonzero
            /// code that is not the width key (-1) and not Shift. It must also not repeat, be
            /// toggled or be disabled. For example, Backspace (CanRepeat) and the width key keep
            /// their state, while "!" (code 300) is released.
            /// </summary>
            private bool CanChangeMouseDownButtonStateToNormal()
            {
                return _mouseDownButton != null
                    && _mouseDownButton.VKCode != 0
                    && !_mouseDownButton.CanRepeat
                    && _mouseDownButton.VKCode != -1
                    && _mouseDownButton.State != KeyButtonState.Toggled
                    && _mouseDownButton.State != KeyButtonState.Disable
                    && _mouseDownButton.VKCode != NativeConstants.VK_SHIFT;
            }


            /// <summary>
            /// Looser than the release test. Repeat, Shift and toggled keys may still be shown as
            /// pushed, but a missing key, code 0, a disabled key or the width key may not.
            /// </summary>
            private bool CanChangeMouseDownButtonStateToPushed()
            {
                return _mouseDownButton != null
                && _mouseDownButton.VKCode != 0
                && _mouseDownButton.State != KeyButtonState.Disable
                && _mouseDownButton.VKCode != -1;
            }

            /// <summary>
            /// Uses the key's floating-point bounds and the current cursor position converted to
            /// client coordinates. It expects _mouseDownButton to be set.
            /// </summary>
            private bool IsCursorInMouseDownButton()
            {
                RectangleF r = new RectangleF(_mouseDownButton.Location, _mouseDownButton.Size);
                return r.Contains(PointToClient(Cursor.Position));
            }
            #endregion


            #region internal methods

            /// <summary>
            /// 当前布局的字符串表示
            /// </summary>
            /// <returns>名字</returns>
            private string GetCurrentLayoutString()
            {
                // Maps the layout to the name used as a key in _keyButtonsDictionary and related
                // dictionaries. Half-width and full-width variants share one list. Any other
                // layout gives an empty name.
                switch (CurrentLayoutType)
                {
                    case SoftKeyboardLayout.AlphabetHalfWidth:
                    case SoftKeyboardLayout.AlphabetFullWidth:
                        return "Alphabet";
                    case SoftKeyboardLayout.NumericHalfWidth:
                    case SoftKeyboardLayout.NumericFullWidth:
                        return "Numeric";
                    case SoftKeyboardLayout.SymbolHalfWidth:
                    case SoftKeyboardLayout.SymbolFullWidth:
                        return "Symbol";
                    case SoftKeyboardLayout.KatakanaHalfWidth:
                    case SoftKeyboardLayout.KatakanaFullWidth:
                    case SoftKeyboardLayout.Hiragana:
                        // Hiragana and both katakana layouts share one list, chosen by
                        // KanaInputLayout: TwelveButtons selects the twelve-key list, and any
                        // other value selects the syllabary list.
                        if (KanaInputLayout == SoftKeyboardKanaInputLayout.TwelveButtons)
                        {
                            return "TwelveButtonsHiragana";
                        }
                        return "SyllabaryHiragana";
                    default: return "";
                }
            }

            /// <summary>
            /// 得到"半角"/"全角"/"かな"等
            /// </summary>
            private string GetCurrentLayoutWidthString()
            {
                // Gives the caption for the width key. Numeric, symbol and alphabet layouts use
                // only "半角" or "全角", while each kana layout has its own caption. These strings are
                // the ones GetImeModeShoudBe converts back to an ImeMode.
                switch (CurrentLayoutType)
                {
                    case SoftKeyboardLayout.NumericHalfWidth:
                    case SoftKeyboardLayout.SymbolHalfWidth:
                    case SoftKeyboardLayout.AlphabetHalfWidth:
                        return "半角";
                    case SoftKeyboardLayout.NumericFullWidth:
                    case SoftKeyboardLayout.SymbolFullWidth:
                    case SoftKeyboardLayout.AlphabetFullWidth:
                        return "全角";
                    case SoftKeyboardLayout.Hiragana: return "かな";
                    case SoftKeyboardLayout.KatakanaFullWidth: return "カナ";
                    case SoftKeyboardLayout.KatakanaHalfWidth: return "ｶﾅ";
                    default: return "";
                }
            }


            #endregion


            #region ISupportAnimation API

            /// <summary>
            /// 显示窗体
            /// </summary>
            void ISupportAnimation.Show()
            {
                // The interface show and close map onto the form's own Show and Hide overloads
                // with zero and AnimationMode.None.
                Show(0, AnimationMode.None, false);
            }

            /// <summary>
            /// 关闭窗体
            /// </summary>
            void ISupportAnimation.Close()
            {
                Hide(0, AnimationMode.None);
            }

            /// <summary>
            /// ShowDialog goes through the same path as Show, so this form is never shown modally
            /// through this interface.
            /// </summary>
            void ISupportAnimation.ShowDialog()
            {
                ((ISupportAnimation)this).Show();
            }

            #endregion

            /// <summary>
            /// Returns the pushed key to Normal only if it is not disabled or toggled, and only if
            /// the key's CanClearState accepts the given point.
            /// </summary>
            private void MakeMouseDownButtonNormal(Point point)
            {
                if (_mouseDownButton != null
                    && _mouseDownButton.State != KeyButtonState.Disable
                    && _mouseDownButton.State != KeyButtonState.Toggled
                    && _mouseDownButton.CanClearState(point))
                {
                    _mouseDownButton.State = KeyButtonState.Normal;
                }
            }

            /// <summary>
            /// A hit test on a key with VKCode -3, the code given to the close key. A point over no
            /// key returns false.
            /// </summary>
            private bool PointInCloseButton(Point point)
            {
                KeyButton keyButton = GetKeyButton(point);
                if (keyButton == null)
                {
                    return false;
                }
                return keyButton.VKCode == -3;
            }

            /// <summary>
            /// Moves the form by the distance the mouse has travelled in screen coordinates since
            /// the drag began. For example, with the form at (400, 300) at mouse down, and the
            /// mouse moving from (100, 100) to (130, 90), the form goes to (430, 290). The flag
            /// records that the user has placed the form.
            /// </summary>
            private void DragKeyboard(Point mouseClientLocation)
            {
                _locationChangedByUser = true;

                Point mouseScreenLocation = PointToScreen(mouseClientLocation);
                // Both points are in screen coordinates, so the offset stays correct even though
                // the form itself moves under the cursor.
                int xOffset = mouseScreenLocation.X - _mouseDownScreenLocation.X;
                int yOffset = mouseScreenLocation.Y - _mouseDownScreenLocation.Y;
                Point newLocation = new Point(_locationForDrag.X + xOffset,
                    _locationForDrag.Y + yOffset);
                Location = newLocation;
            }

            /// <summary>
            /// Assigns fonts by key role, and the order of the checks matters. Space also has
            /// CanRepeat set, so it is tested first to get the space font rather than the repeat
            /// font. Close comes next, then repeat keys and Shift. Every other key, including the
            /// width and layout keys, gets _normalFont.
            /// </summary>
            private void UpdateFontSize(List<KeyButton> buttons)
            {
                foreach (var button in buttons)
                {
                    if (button.VKCode == NativeConstants.VK_SPACE)
                    {
                        button.Font = _spaceButtonFont;
                    }
                    else if (button.VKCode == -3)
                    {
                        button.Font = _closeButtonFont;
                    }
                    else if (button.CanRepeat || button.VKCode == NativeConstants.VK_SHIFT)
                    {
                        button.Font = _repeatButtonFont;
                    }
                    else
                    { button.Font = _normalFont; }
                }
            }

            /// <summary>
            /// Adds _topSpaceHeight to each key's Y position in place, leaving X unchanged.
            /// Applying it twice to the same list would shift the keys twice.
            /// </summary>
            private void OffsetKeyButtonLocationY(List<KeyButton> buttons)
            {
                foreach (var item in buttons)
                {
                    item.Location = new PointF(item.Location.X, item.Location.Y + _topSpaceHeight);
                }
            }

            /// <summary>
            /// After mouse up, the close key is left in Hover, since the cursor is still over it,
            /// and any other key goes back to Normal. A null key is ignored.
            /// </summary>
            private void UpdateKeyButtonStateWhenMouseUp(KeyButton button)
            {
                if (button == null)
                {
                    return;
                }
                if (button.VKCode == -3/*Close*/)
                {
                    button.State = KeyButtonState.Hover;
                    return;
                }
                button.State = KeyButtonState.Normal;
            }

            /// <summary>
            /// Moves the hover highlight from the previously hovered key to the key now under the
            /// mouse, with null meaning no key. The old key is cleared before the new one is set,
            /// so the two updates never conflict when both keys are the same object.
            /// </summary>
            private void UpdateOldHoverKeyButton(KeyButton keyButton)
            {
                // Nothing changes while the mouse stays over the same key, or stays over no key.
                if (keyButton == _oldHoverKeyButton)
                {
                    return;
                }
                //1.先改变原先keyButton的状态
                if (_oldHoverKeyButton != null
                    && _oldHoverKeyButton.CanChangeStateToNormalWhenMouseLeave())
                {
                    // The old key returns to Normal only when it allows that on mouse leave.
                    _oldHoverKeyButton.State = KeyButtonState.Normal;
                }

                //2.再改变鼠标当前对应的keyButton的状态
                if (keyButton != null && keyButton.CanChangeStateToHoverWhenMouseEnter())
                {
                    // The key being entered takes the same state a mouse-up would give it, so the
                    // close key shows Hover and other keys show Normal.
                    UpdateKeyButtonStateWhenMouseUp(keyButton);
                }
                // Remembered for the next call, including null when the mouse is over no key.
                _oldHoverKeyButton = keyButton;
            }

        }
        #endregion
    }
}
