using System;
using System.Windows.Forms;
using ComponentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState;
using FlatButtonAppearance = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.FlatButtonAppearance;

namespace GrapeCity.Framework.Views.Controls
{
    /// <summary>The state of a button part: pushed, checked, under the mouse and so on; several combine.</summary>
    [Flags]
    internal enum ButtonState
    {
        Normal = 0,
        Inactive = 0x0100,
        Pushed = 0x0200,
        Checked = 0x0400,
        /// <summary>The mouse is over the control that holds the button (a scroll bar over its arrows).</summary>
        Over = 0x0800,
        /// <summary>The mouse is over the button itself.</summary>
        Hover = 0x1000,
        Intermediate = 0x2000,
    }

    /// <summary>
    /// The base of the element buttons (caption, symbol, arrow and check buttons): it follows the
    /// mouse and the space key into a ButtonState, clicks on release over the button, and maps
    /// its state to the state the theme draws. Written from its subclasses and the theme factories.
    /// </summary>
    internal class ButtonBase : ControlBase
    {
        private ButtonState _buttonState;
        private bool _mouseOver;
        private bool _mousePushed;
        private bool _keyPushed;
        private FlatButtonAppearance _flatButtonAppearance;
        private Timer _repeatTimer;

        public ButtonBase()
        {
            SetStyle(ControlStyles.StandardClick, false);
        }

        /// <summary>
        /// The state of the button: Hover under the mouse, Pushed while pressed, and what the
        /// subclasses add (Checked, Over); Inactive whenever the button is disabled.
        /// </summary>
        public virtual ButtonState ButtonState
        {
            get { return Enabled ? _buttonState & ~ButtonState.Inactive : _buttonState | ButtonState.Inactive; }
            set
            {
                value &= ~ButtonState.Inactive;
                if (_buttonState != value)
                {
                    _buttonState = value;
                    Refresh();
                }
            }
        }

        private void SetFlag(ButtonState flag, bool on)
        {
            ButtonState = on ? _buttonState | flag : _buttonState & ~flag;
        }

        /// <summary>The wait in milliseconds before a held button starts repeating its click.</summary>
        public int Delay { get; set; }

        /// <summary>The time in milliseconds between the repeated clicks of a held button; 0 clicks once on release.</summary>
        public int Interval { get; set; }

        private bool Repeats
        {
            get { return Interval > 0; }
        }

        private void StartRepeat()
        {
            if (_repeatTimer == null)
            {
                _repeatTimer = new Timer();
                _repeatTimer.Tick += OnRepeatTick;
            }
            _repeatTimer.Interval = Math.Max(1, Delay > 0 ? Delay : Interval);
            _repeatTimer.Start();
        }

        private void StopRepeat()
        {
            if (_repeatTimer != null)
            {
                _repeatTimer.Stop();
            }
        }

        /// <summary>After the delay the timer switches to the interval and clicks while the button stays pushed under the mouse.</summary>
        private void OnRepeatTick(object sender, EventArgs e)
        {
            _repeatTimer.Interval = Math.Max(1, Interval);
            if (_mousePushed && _mouseOver && Enabled)
            {
                OnClick(EventArgs.Empty);
            }
            else if (!_mousePushed)
            {
                StopRepeat();
            }
        }

        /// <summary>Maps the button state to the state the theme draws; the last matching rule wins.</summary>
        protected virtual ComponentState ConvertToComponentState(ButtonState buttonState)
        {
            ComponentState state = ComponentState.Normal;
            if ((buttonState & ButtonState.Inactive) == ButtonState.Inactive)
            {
                state = ComponentState.Disabled;
            }
            if ((buttonState & ButtonState.Checked) == ButtonState.Checked)
            {
                state = ComponentState.Pressed;
            }
            if ((buttonState & ButtonState.Hover) == ButtonState.Hover)
            {
                state = ComponentState.Hot;
            }
            if ((buttonState & ButtonState.Pushed) == ButtonState.Pushed && (buttonState & ButtonState.Hover) == ButtonState.Hover)
            {
                state = ComponentState.Pressed;
            }
            return state;
        }

        /// <summary>The colours and border of the flat look; the standard theme factory reads the explicitly set ones.</summary>
        public FlatButtonAppearance FlatButtonAppearance
        {
            get { return _flatButtonAppearance ?? (_flatButtonAppearance = new FlatButtonAppearance()); }
        }

        protected override void OnMouseIn(EventArgs e)
        {
            _mouseOver = true;
            SetFlag(ButtonState.Hover, true);
            SetFlag(ButtonState.Pushed, _mousePushed);
            base.OnMouseIn(e);
        }

        protected override void OnMouseOut(EventArgs e)
        {
            _mouseOver = false;
            SetFlag(ButtonState.Hover, _mousePushed && Capture);
            SetFlag(ButtonState.Pushed, _keyPushed);
            base.OnMouseOut(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && Enabled)
            {
                _mousePushed = true;
                Capture = true;
                SetFlag(ButtonState.Pushed, true);
                if (Repeats)
                {
                    OnClick(EventArgs.Empty);
                    StartRepeat();
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>Releasing the left button over the button clicks it.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            bool click = _mousePushed && e.Button == MouseButtons.Left && Contains(e.Location) && !Repeats;
            StopRepeat();
            if (_mousePushed)
            {
                _mousePushed = false;
                Capture = false;
                SetFlag(ButtonState.Pushed, _keyPushed);
            }
            base.OnMouseUp(e);
            if (click && Enabled)
            {
                OnClick(EventArgs.Empty);
            }
        }

        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            if (_mousePushed && !Capture)
            {
                _mousePushed = false;
                SetFlag(ButtonState.Pushed, _keyPushed);
                SetFlag(ButtonState.Hover, _mouseOver);
            }
            base.OnMouseCaptureChanged(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && Enabled && !_keyPushed)
            {
                _keyPushed = true;
                SetFlag(ButtonState.Pushed, true);
            }
            base.OnKeyDown(e);
        }

        /// <summary>Releasing the space key clicks the button.</summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && _keyPushed)
            {
                _keyPushed = false;
                SetFlag(ButtonState.Pushed, _mousePushed && _mouseOver);
                if (Enabled)
                {
                    OnClick(EventArgs.Empty);
                }
            }
            base.OnKeyUp(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (_keyPushed)
            {
                _keyPushed = false;
                SetFlag(ButtonState.Pushed, _mousePushed && _mouseOver);
            }
            base.OnLostFocus(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            _mousePushed = _keyPushed = false;
            SetFlag(ButtonState.Pushed, false);
            base.OnEnabledChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _repeatTimer != null)
            {
                _repeatTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
