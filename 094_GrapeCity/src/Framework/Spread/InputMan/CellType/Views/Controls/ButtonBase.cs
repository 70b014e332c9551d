using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    /// <summary>
    /// The common part of the element buttons: the state the mouse and the space key put the
    /// button in (hover, pushed, inactive), its mapping to the state the theme draws, the flat
    /// appearance, the background image, and a click on release.
    /// </summary>
    internal class ButtonBase : Control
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
        /// subclasses add (Checked); Inactive whenever the button is disabled.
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
                    Invalidate();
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

        private bool Repeats => Interval > 0;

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
            _repeatTimer?.Stop();
        }

        /// <summary>After the delay the timer switches to the interval and clicks while the button stays pushed under the mouse.</summary>
        private void OnRepeatTick(object sender, EventArgs e)
        {
            _repeatTimer.Interval = Math.Max(1, Interval);
            if (_mousePushed && _mouseOver && Enabled)
                OnClick(EventArgs.Empty);
            else if (!_mousePushed)
                StopRepeat();
        }

        /// <summary>Maps the button state to the state the theme draws; the last matching rule wins.</summary>
        protected virtual ComponentState ConvertToComponentState(ButtonState buttonState)
        {
            ComponentState state = ComponentState.Normal;
            if ((buttonState & ButtonState.Inactive) == ButtonState.Inactive)
                state = ComponentState.Disabled;
            if ((buttonState & ButtonState.Checked) == ButtonState.Checked)
                state = ComponentState.Pressed;
            if ((buttonState & ButtonState.Hover) == ButtonState.Hover)
                state = ComponentState.Hot;
            if ((buttonState & ButtonState.Pushed) == ButtonState.Pushed && (buttonState & ButtonState.Hover) == ButtonState.Hover)
                state = ComponentState.Pressed;
            return state;
        }

        internal virtual ButtonRender CreateRender(Theme theme)
        {
            ButtonRender render = new ButtonRender();
            render.Focused = Focused;
            render.ShowFocusRectangle = ShowFocusRect;
            render.Padding = Padding;
            render.Theme = theme;
            return render;
        }

        /// <summary>A focus rectangle is shown while the button has the focus.</summary>
        protected virtual bool ShowFocusRect => Focused;

        public FlatButtonAppearance FlatButtonAppearance => _flatButtonAppearance ?? (_flatButtonAppearance = new FlatButtonAppearance());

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
                OnClick(EventArgs.Empty);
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
                    OnClick(EventArgs.Empty);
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

        protected override AccessibleObject CreateAccessibleInstance()
        {
            return new ButtonBaseAccessibleObject(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _repeatTimer?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>The accessible object of a button; its default action clicks it.</summary>
        internal class ButtonBaseAccessibleObject : FrameworkControlAccessibleObject
        {
            public ButtonBaseAccessibleObject(ButtonBase owner) : base(owner)
            {
            }

            public override AccessibleRole Role => AccessibleRole.PushButton;

            public override string DefaultAction => "Press";

            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates state = base.State;
                    if ((((ButtonBase)Owner).ButtonState & ButtonState.Pushed) == ButtonState.Pushed)
                        state |= AccessibleStates.Pressed;
                    return state;
                }
            }

            public override void DoDefaultAction()
            {
                ButtonBase button = (ButtonBase)Owner;
                if (button.Enabled)
                    button.OnClick(EventArgs.Empty);
            }
        }
    }
}
