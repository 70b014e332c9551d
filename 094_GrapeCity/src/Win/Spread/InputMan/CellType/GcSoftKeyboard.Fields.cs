using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Core;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    // The soft keyboard's members its parts call and no part declares, written from their uses: the form's fields,
    // constructor, painting, layout and scale properties, its animation and ambience interfaces; a key's fields,
    // state event, drawing and state rules; the colours' fields, change event and automatic text colours; a key's
    // flick variants.
    internal partial class GcSoftKeyboard
    {
        /// <summary>A form the keyboard's drop-down shows and hides itself, animated or not.</summary>
        internal interface ISupportAnimation
        {
            void Show();
            void Close();
            void ShowDialog();
            void Show(int delay, AnimationMode mode, bool activeWindow);
            void Hide(int delay, AnimationMode mode);
        }

        /// <summary>What a key reads from its owner when it draws.</summary>
        internal interface IAmbience
        {
            bool ShowButtonBorder { get; }
        }

        internal partial class KeyboardForm
        {
            private SoftKeyboardColors _softKeyboardColors = new SoftKeyboardColors();

            private Font _normalFont;
            private Font _spaceButtonFont;
            private Font _repeatButtonFont;
            private Font _closeButtonFont;

            // Keyed by layout name: "TwelveButtonsHiragana", "SyllabaryHiragana", "Alphabet", "Numeric", "Symbol".
            private Dictionary<string, List<KeyButton>> _keyButtonsDictionary = new Dictionary<string, List<KeyButton>>();
            private Dictionary<string, List<KeyButton>> _defaultSizeKeyButtonsDictionary = new Dictionary<string, List<KeyButton>>();
            private Dictionary<string, Size> _defaultSizeDictionary = new Dictionary<string, Size>();
            private Dictionary<string, string> _widthButtonTextDictionary = new Dictionary<string, string>();
            private List<KeyButton> _currentKeyButtons = new List<KeyButton>();

            // The strip above the keys that holds the close key (20 high at y 5), as the layouts' comments count it.
            private int _topSpaceHeight = 30;
            private float _sizeScale = 1f;

            private KeyButton _mouseDownButton;
            private KeyButton _oldHoverKeyButton;
            private Control _ownerControl;
            private FlickForm _flickForm;

            private IntPtr _mouseHook;
            private IntPtr _keyboardHook;
            // Held so the hook procedures are not collected while the hooks are installed.
            private HookProc _mouseHockProc;
            private HookProc _keyboardHockProc;

            private readonly Timer _toggleTimer = new Timer();
            private readonly Timer _twelveButtonsHiriganaFlickTimer = new Timer();
            private readonly Timer _twelveButtonsHiriganaClickCountTimer = new Timer();
            private readonly Timer _repeatDelayTimer = new Timer();
            private readonly Timer _repeatIntervalTimer = new Timer();
            private readonly Timer _changeKeyButtonTimer = new Timer();
            private readonly Timer _shuangKuoHaoTimer = new Timer();
            private bool _timerBeenInit;

            private int _hiraganaClickCount;
            private int _shuangKuoHaoClickCount;
            private int _shiftClickCount;

            private bool _mouseDown;
            private bool _shiftDown;
            private bool _isDraging;
            private bool _locationChangedByUser;
            private bool _hideWhenDeactive;
            private bool _forceToInitImeStatus;
            private Point _mouseDownScreenLocation;
            private Point _locationForDrag;

            private SupportAnimationDropDown _supportAnimationDropDown;
            private bool _showButtonBorder;

            /// <summary>The drop-down that places, shows and hides this form (made on first use).</summary>
            internal SupportAnimationDropDown SupportAnimationDropDown
            {
                get
                {
                    if (_supportAnimationDropDown == null)
                    {
                        _supportAnimationDropDown = new SupportAnimationDropDown(this);
                    }
                    return _supportAnimationDropDown;
                }
            }

            /// <summary>The control the keyboard is shown for: its form's activation and its disposal are followed.</summary>
            internal Control OwnerControl
            {
                get { return _ownerControl; }
                set
                {
                    if (_ownerControl != value)
                    {
                        RemoveEvents();
                        _ownerControl = value;
                        AddEvents();
                    }
                }
            }

            /// <summary>Whether the keys draw their borders.</summary>
            public bool ShowButtonBorder
            {
                get { return _showButtonBorder; }
                set
                {
                    if (_showButtonBorder != value)
                    {
                        _showButtonBorder = value;
                        Invalidate();
                    }
                }
            }

            /// <summary>
            /// A borderless top-most form that never shows in the task bar. The five button sets are built twice: the
            /// shown ones and the unscaled copies UpdateKeyButtonSize scales from; each set's width key (-1) gives its
            /// first width text. The fonts start as copies of the form's font so CreateFont (which disposes the old
            /// ones) makes the scaled ones.
            /// </summary>
            public KeyboardForm()
            {
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.Manual;
                TopMost = true;
                DoubleBuffered = true;

                _normalFont = new Font(Font, Font.Style);
                _spaceButtonFont = new Font(Font, Font.Style);
                _repeatButtonFont = new Font(Font, Font.Style);
                _closeButtonFont = new Font(Font, Font.Style);
                CreateFont();

                _keyButtonsDictionary["TwelveButtonsHiragana"] = CreateTwelveButtonsHiraganaKeyboard();
                _keyButtonsDictionary["SyllabaryHiragana"] = CreateSyllabaryHiraganaKeyboard();
                _keyButtonsDictionary["Alphabet"] = CreateAlphabetKeyboard();
                _keyButtonsDictionary["Numeric"] = CreateNumericKeyboard();
                _keyButtonsDictionary["Symbol"] = CreateSymbolKeyboard();
                _defaultSizeKeyButtonsDictionary["TwelveButtonsHiragana"] = CreateTwelveButtonsHiraganaKeyboard();
                _defaultSizeKeyButtonsDictionary["SyllabaryHiragana"] = CreateSyllabaryHiraganaKeyboard();
                _defaultSizeKeyButtonsDictionary["Alphabet"] = CreateAlphabetKeyboard();
                _defaultSizeKeyButtonsDictionary["Numeric"] = CreateNumericKeyboard();
                _defaultSizeKeyButtonsDictionary["Symbol"] = CreateSymbolKeyboard();
                foreach (KeyValuePair<string, List<KeyButton>> layout in _keyButtonsDictionary)
                {
                    KeyButton widthKeyButton = GetKeyButton(layout.Value, -1);
                    _widthButtonTextDictionary[layout.Key] = widthKeyButton != null ? widthKeyButton.Text : string.Empty;
                }

                _softKeyboardColors.ColorChanged += SoftKeyboardColors_ColorChanged;
                UpdateColors();
                CurrentLayoutType = SoftKeyboardLayout.AlphabetHalfWidth;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                foreach (KeyButton keyButton in _currentKeyButtons)
                {
                    keyButton.Draw(e.Graphics);
                }
            }

            /// <summary>Makes Japanese the input language when it is installed (the kana keys type through its IME).</summary>
            private void ChangeInputLanguageAsJapanese()
            {
                foreach (InputLanguage language in InputLanguage.InstalledInputLanguages)
                {
                    if (language.Culture.TwoLetterISOLanguageName == "ja")
                    {
                        InputLanguage.CurrentInputLanguage = language;
                        return;
                    }
                }
            }

            /// <summary>A new showing starts with Shift up: not held, no clicks counted, its key at rest.</summary>
            private void InitShiftState()
            {
                _shiftDown = false;
                _shiftClickCount = 0;
                UpdateShiftButtonState(KeyButtonState.Normal);
            }

            private SoftKeyboardLayout _currentLayoutType = SoftKeyboardLayout.AlphabetHalfWidth;
            private SoftKeyboardKanaInputLayout _kanaInputLayout = SoftKeyboardKanaInputLayout.TwelveButtons;

            /// <summary>The layout shown; setting it shows its button set (GetCurrentLayoutString) with the width key
            /// labelled by the layout's width (GetCurrentLayoutWidthString).</summary>
            public SoftKeyboardLayout CurrentLayoutType
            {
                get { return _currentLayoutType; }
                set
                {
                    _currentLayoutType = value;
                    ShowCurrentLayout();
                }
            }

            /// <summary>Which kana buttons the kana layouts show; a change shows them at once while a kana layout is up.</summary>
            public SoftKeyboardKanaInputLayout KanaInputLayout
            {
                get { return _kanaInputLayout; }
                set
                {
                    if (_kanaInputLayout != value)
                    {
                        _kanaInputLayout = value;
                        if (CurrentLayoutTypeIsKana())
                        {
                            ShowCurrentLayout();
                        }
                    }
                }
            }

            /// <summary>The user's scale of the keyboard: fonts, keys and form grow with it.</summary>
            public float SizeScale
            {
                get { return _sizeScale; }
                set
                {
                    if (_sizeScale != value)
                    {
                        _sizeScale = value;
                        UpdateFontSize();
                        UpdateKeyButtonSize();
                        ShowCurrentLayout();
                    }
                }
            }

            /// <summary>The scale the keys' default pixel positions and sizes are multiplied by: SizeScale at the
            /// screen's DPI.</summary>
            internal float InternalSizeScale
            {
                get { return _sizeScale * DpiHelper.DeviceDpiX / 96f; }
            }

            private bool CurrentLayoutTypeIsKana()
            {
                return _currentLayoutType == SoftKeyboardLayout.Hiragana
                    || _currentLayoutType == SoftKeyboardLayout.KatakanaFullWidth
                    || _currentLayoutType == SoftKeyboardLayout.KatakanaHalfWidth;
            }

            private void ShowCurrentLayout()
            {
                string name = GetCurrentLayoutString();
                string widthText = GetCurrentLayoutWidthString();
                List<KeyButton> buttons = _keyButtonsDictionary[name];
                _widthButtonTextDictionary[name] = widthText;
                KeyButton widthKeyButton = GetKeyButton(buttons, -1);
                if (widthKeyButton != null)
                {
                    widthKeyButton.Text = widthText;
                }
                _currentKeyButtons = buttons;
                Size size = _defaultSizeDictionary[name];
                ClientSize = new Size((int)(size.Width * InternalSizeScale), (int)(size.Height * InternalSizeScale));
                Invalidate();
            }

            /// <summary>Hides the form at once, with no animation (as the drop-down's Hide does).</summary>
            internal void InnerHide()
            {
                Hide(0, AnimationMode.None);
                Visible = false;
            }

            // The twelve-button kana layout's change key (VKCode -2, 小ﾞﾟ) works only while there is a composition
            // to change; ChangeKeyButtonTimer_Tick decides, 100 ms after the timer is started.
            private void MakeChaneButtonEnable()
            {
                SetChangeButtonState(KeyButtonState.Normal);
            }

            private void MakeChaneButtonDisable()
            {
                SetChangeButtonState(KeyButtonState.Disable);
            }

            private void SetChangeButtonState(KeyButtonState state)
            {
                KeyButton changeButton = GetKeyButton(_keyButtonsDictionary["TwelveButtonsHiragana"], -2);
                if (changeButton != null)
                {
                    changeButton.State = state;
                }
            }

            private void UpdateChangeKeyButtonSate()
            {
                if (!_changeKeyButtonTimer.Enabled)
                {
                    _changeKeyButtonTimer.Start();
                }
            }

            /// <summary>Starts the change key's timer again even when it runs (a key that ends or changes the
            /// composition was typed).</summary>
            private void ForceStartChangeKeyButtonTimer()
            {
                _changeKeyButtonTimer.Stop();
                _changeKeyButtonTimer.Start();
            }

            /// <summary>Whether the last press on the keyboard came from a touch or pen device (set by the mouse hook).</summary>
            internal bool ByTouch { get; set; }

            /// <summary>The keyboard's colours (a new set raises ColorChanged, which repaints the keys).</summary>
            public Color BaseColor
            {
                get { return _softKeyboardColors.BaseColor; }
                set { _softKeyboardColors.BaseColor = value; }
            }

            public Color ToggledButtonBackColor
            {
                get { return _softKeyboardColors.ButtonToggledBackColor; }
                set { _softKeyboardColors.ButtonToggledBackColor = value; }
            }

            void ISupportAnimation.Show(int delay, AnimationMode mode, bool activeWindow)
            {
                Show(delay, mode, activeWindow);
            }

            void ISupportAnimation.Hide(int delay, AnimationMode mode)
            {
                Hide(delay, mode);
            }

            /// <summary>Shows the form, animated over <paramref name="delay"/> ms in <paramref name="mode"/>.</summary>
            internal void Show(int delay, AnimationMode mode, bool activeWindow)
            {
                AnimateWindow.Show(Handle, delay, mode, activeWindow);
            }

            /// <summary>Hides the form, animated over <paramref name="delay"/> ms in <paramref name="mode"/>.</summary>
            internal void Hide(int delay, AnimationMode mode)
            {
                AnimateWindow.Hide(Handle, delay, mode);
            }
        }

        internal partial class KeyButton
        {
            /// <summary>The font a key draws with while none is set.</summary>
            private static readonly Font DEFAULTFONT = SystemFonts.DefaultFont;

            private string _text;
            private string _name;
            private PointF _location;
            private SizeF _size;
            private int _borderWidth = 1;
            private bool _autoChooseBorderColor = true;
            private readonly FlickButtons _flickKeyButtons = new FlickButtons();

            private Color _normalTextColor;
            private Color _hoverTextColor;
            private Color _pushedColor;
            private Color _bufferTextColor;
            private Color _disableTextColor;
            private Color _toggledTextColor;
            private Color _normalBackColor;
            private Color _hoverBackColor;
            private Color _pushedBackColor;
            private Color _bufferBackColor;
            private Color _disableBackColor;
            private Color _toggledBackColor;
            private Color _borderColor;

            /// <summary>Only a key at rest takes the hover look when the mouse enters it.</summary>
            public bool CanChangeStateToHoverWhenMouseEnter()
            {
                return _state == KeyButtonState.Normal;
            }

            /// <summary>Only the hover look is cleared when the mouse leaves; pushed, toggled and disabled keys keep theirs.</summary>
            public bool CanChangeStateToNormalWhenMouseLeave()
            {
                return _state == KeyButtonState.Hover;
            }

            /// <summary>A pressed key goes back to Normal once the mouse (<paramref name="point"/>, client) is off it.</summary>
            public bool CanClearState(Point point)
            {
                return !new RectangleF(_location, _size).Contains(point);
            }

            /// <summary>Draws the key on its owner now (nothing while the owner has no window).</summary>
            public void Draw()
            {
                if (_owner == null || !_owner.IsHandleCreated || !_owner.Visible)
                {
                    return;
                }
                using (Graphics graphics = _owner.CreateGraphics())
                {
                    Draw(graphics);
                }
            }

            /// <summary>
            /// Fills the key with the back colour of its state and centres its text in the text colour of that state;
            /// the border (BorderWidth wide) is drawn only when the owner shows borders, in the state's text colour
            /// while AutoChooseBorderColor is on, else in BorderColor.
            /// </summary>
            public void Draw(Graphics graphics)
            {
                Color backColor;
                Color textColor;
                switch (_state)
                {
                    case KeyButtonState.Hover:
                        backColor = _hoverBackColor;
                        textColor = _hoverTextColor;
                        break;
                    case KeyButtonState.Pushed:
                        backColor = _pushedBackColor;
                        textColor = _pushedColor;
                        break;
                    case KeyButtonState.Toggled:
                        backColor = _toggledBackColor;
                        textColor = _toggledTextColor;
                        break;
                    case KeyButtonState.Disable:
                        backColor = _disableBackColor;
                        textColor = _disableTextColor;
                        break;
                    default:
                        backColor = _normalBackColor;
                        textColor = _normalTextColor;
                        break;
                }
                Rectangle bounds = Rectangle.Round(new RectangleF(_location, _size));
                using (SolidBrush brush = new SolidBrush(backColor))
                {
                    graphics.FillRectangle(brush, bounds);
                }
                if (!string.IsNullOrEmpty(_text))
                {
                    TextRenderer.DrawText(graphics, _text, Font, bounds, textColor,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
                }
                if (ShowButtonBorder && _borderWidth > 0)
                {
                    using (Pen pen = new Pen(_autoChooseBorderColor ? textColor : _borderColor, _borderWidth))
                    {
                        pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                        graphics.DrawRectangle(pen, bounds);
                    }
                }
            }

            /// <summary>Raised when State changes, before the key is drawn again.</summary>
            public event EventHandler StateChanged;

            protected virtual void OnStateChanged(EventArgs e)
            {
                if (StateChanged != null)
                {
                    StateChanged(this, e);
                }
            }
        }

        /// <summary>The variants a kana key offers when held (its flick form shows them over BackColor).</summary>
        internal class FlickButtons
        {
            private readonly List<KeyButton> _buttons = new List<KeyButton>();

            public List<KeyButton> Buttons
            {
                get { return _buttons; }
            }

            public int Count
            {
                get { return _buttons.Count; }
            }

            public Color BackColor { get; set; }
        }

        internal partial class SoftKeyboardColors
        {
            // While Windows runs in high contrast every colour is the system's one of its role.
            private static readonly Color HIGHCONTRAST_KEYBOARDBACKCOLOR = SystemColors.Window;
            private static readonly Color HIGHCONTRAST_FILCKFORMDBACKCOLOR = SystemColors.Window;
            private static readonly Color HIGHCONTRAST_BUTTONNORMALBACKCOLOR = SystemColors.Control;
            private static readonly Color HIGHCONTRAST_SPECIALBUTTONNORMALBACKCOLOR = SystemColors.Control;
            private static readonly Color HIGHCONTRAST_HIRAGANABUTTONNORMALBACKCOLOR = SystemColors.Control;
            private static readonly Color HIGHCONTRAST_CLOSEBUTTONNORMALBACKCOLOR = SystemColors.Control;
            private static readonly Color HIGHCONTRAST_BUTTONTOGGLEDBACKCOLOR = SystemColors.Highlight;
            private static readonly Color HIGHCONTRAST_BUTTONPUSHEDBACKCOLOR = SystemColors.Highlight;
            private static readonly Color HIGHCONTRAST_HIRAGANABUTTONBUFFERBACKCOLOR = SystemColors.Highlight;
            private static readonly Color HIGHCONTRAST_CLOSEBUTTONHOVERBACKCOLOR = SystemColors.Highlight;
            private static readonly Color HIGHCONTRAST_BUTTONDISABLEBACKCOLOR = SystemColors.Control;
            private static readonly Color HIGHCONTRAST_TEXTCOLOR = SystemColors.ControlText;
            private static readonly Color HIGHCONTRAST_HIGHLIGHTTEXTCOLOR = SystemColors.HighlightText;
            private static readonly Color HIGHCONTRAST_DISABLETEXTCOLOR = SystemColors.GrayText;

            private Color _baseColor;
            private Color _keyboardBackColor;
            private Color _filckFormBackColor;
            private Color _buttonNormalBackColor;
            private Color _buttonToggledBackColor;
            private Color _buttonPushedBackColor;
            private Color _buttonDisableBackColor;
            private Color _specialButtonNormalBackColor;
            private Color _hiraganaButtonNormalBackColor;
            private Color _hiraganaButtonBufferBackColor;
            private Color _closeButtonHoverBackColor;
            private Color _closeButtonNormalBackColor;
            private Color _normalTextColor;
            private Color _toggledTextColor;
            private Color _pushedTextColor;
            private Color _disableTextColor;
            private Color _specialButtonNormalTextColor;

            /// <summary>White text on a dark back colour (brightness under BackgroundIntensityThreshold), else black.</summary>
            private static Color GetAutoForeColor(Color backColor)
            {
                return backColor.GetBrightness() < BackgroundIntensityThreshold ? Color.White : Color.Black;
            }

            // The text colours of the close and hiragana keys follow their back colours.
            public Color CloseButtonNormalTextColor
            {
                get { return SystemInformation.HighContrast ? HIGHCONTRAST_TEXTCOLOR : GetAutoForeColor(CloseButtonNormalBackColor); }
            }

            public Color CloseButtonHoverTextColor
            {
                get { return SystemInformation.HighContrast ? HIGHCONTRAST_HIGHLIGHTTEXTCOLOR : GetAutoForeColor(CloseButtonHoverBackColor); }
            }

            public Color HiraganaButtonNormalTextColor
            {
                get { return SystemInformation.HighContrast ? HIGHCONTRAST_TEXTCOLOR : GetAutoForeColor(HiraganaButtonNormalBackColor); }
            }

            public Color HiraganaButtonBufferTextColor
            {
                get { return SystemInformation.HighContrast ? HIGHCONTRAST_HIGHLIGHTTEXTCOLOR : GetAutoForeColor(HiraganaButtonBufferBackColor); }
            }

            /// <summary>Raised when BaseColor or ButtonToggledBackColor changes.</summary>
            public event EventHandler ColorChanged;

            protected virtual void OnColorChanged(EventArgs e)
            {
                if (ColorChanged != null)
                {
                    ColorChanged(this, e);
                }
            }
        }
    }
}
