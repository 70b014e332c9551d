using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using System.Runtime.InteropServices;
using GrapeCity.Win.Core;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// キーボードを表示するコンポーネントを表します。
    /// </summary>
    /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/Color/*'/>
    [ToolboxItem(true),
     ToolboxBitmap(typeof(GcSoftKeyboard), "GcSoftKeyboard.png"),
     ProvideProperty("KeyboardShowingMode", typeof(Control)),
     ProvideProperty("DefaultKeyboardLayout", typeof(Control)),
     SRDescription("ToolboxItemDescription.GcSoftKeyboard")
    ]
    [Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.InputManComponentDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
    internal partial class GcSoftKeyboard : Component, IExtenderProvider
    {
        #region Property
        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/BaseColor/*'/>
        [SRCategory("Category.Appearance"),
        SRDescription("GcSoftKeyboard.BaseColor")]
        public Color BaseColor
        {
            get { return _keyboard.BaseColor; }
            set { _keyboard.BaseColor = value; }
        }

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/ToggledButtonBackColor/*'/>
        [SRCategory("Category.Appearance"),
         SRDescription("GcSoftKeyboard.ToggledButtonBackColor")]
        public Color ToggledButtonBackColor
        {
            get { return _keyboard.ToggledButtonBackColor; }
            set { _keyboard.ToggledButtonBackColor = value; }
        }

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/OpeningAnimation/*'/>
        [DefaultValue(DropDownAnimation.None), SRCategory("Category.Behavior"), SRDescription("GcSoftKeyboard.OpeningAnimation")]
        public DropDownAnimation OpeningAnimation
        {
            get { return _keyboard.SupportAnimationDropDown.OpeningAnimation; }
            set { _keyboard.SupportAnimationDropDown.OpeningAnimation = value; }
        }
        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/ClosingAnimation/*'/>
        [DefaultValue(DropDownAnimation.None),
         SRCategory("Category.Behavior"),
         SRDescription("GcSoftKeyboard.ClosingAnimation")
        ]
        public DropDownAnimation ClosingAnimation
        {
            get { return _keyboard.SupportAnimationDropDown.ClosingAnimation; }
            set { _keyboard.SupportAnimationDropDown.ClosingAnimation = value; }
        }

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/Direction/*'/>
        [DefaultValue(DropDownDirection.Default),
         SRCategory("Category.Behavior"),
         SRDescription("GcSoftKeyboard.DropDownDirection")
        ]
        public DropDownDirection DropDownDirection
        {
            get { return _keyboard.SupportAnimationDropDown.DropDownDirection; }
            set { _keyboard.SupportAnimationDropDown.DropDownDirection = value; }
        }

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/PopupPosition/*'/>
        [DefaultValue(SoftKeyboardPopupPosition.BottomCenter),
         SRCategory("Category.Behavior"),
         SRDescription("GcSoftKeyboard.PopupPosition")
        ]
        public SoftKeyboardPopupPosition PopupPosition
        {
            get { return _keyboard.SupportAnimationDropDown.PopupPosition; }
            set { _keyboard.SupportAnimationDropDown.PopupPosition = value; }
        }

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/KeyboardPositioningMode/*'/>
        [DefaultValue(SoftKeyboardPositioningMode.Popup),
        SRCategory("Category.Behavior"),
        SRDescription("GcSoftKeyboard.SoftKeyboardPositioningMode")]
        public SoftKeyboardPositioningMode KeyboardPositioningMode
        {
            get { return _keyboard.SupportAnimationDropDown.ShowMode; }
            set
            {
                _keyboard.SupportAnimationDropDown.ShowMode = value;
            }
        }

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/KeyboardLayout/*'/>
        [DefaultValue(SoftKeyboardLayout.AlphabetHalfWidth),
         SRCategory("Category.Appearance"),
         SRDescription("GcSoftKeyboard.SoftKeyboardLayout")
        ]
        public SoftKeyboardLayout KeyboardLayout
        {
            get { return _keyboard.CurrentLayoutType; }
            set
            {
                if (!Enum.IsDefined(typeof(SoftKeyboardLayout), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(SoftKeyboardLayout));
                }
                _keyboard.CurrentLayoutType = value;
            }
        }

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/KanaInputLayout/*'/>
        [DefaultValue(SoftKeyboardKanaInputLayout.TwelveButtons),
         SRCategory("Category.Appearance"),
         SRDescription("GcSoftKeyboard.KanaInputLayout")]
        public SoftKeyboardKanaInputLayout KanaInputLayout
        {
            get { return _keyboard.KanaInputLayout; }
            set
            {
                if (!Enum.IsDefined(typeof(SoftKeyboardKanaInputLayout), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(SoftKeyboardKanaInputLayout));
                }
                _keyboard.KanaInputLayout = value;
            }
        }

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/Scale/*'/>
        [DefaultValue(1f),
        SRCategory("Category.Appearance"),
        SRDescription("GcSoftKeyboard.Scale")]
        public float Scale
        {
            get { return _keyboard.SizeScale; }
            set { _keyboard.SizeScale = value; }
        }

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/Opacity/*'/>
        [DefaultValue(1d),
         SRCategory("Category.Appearance"),
         SRDescription("GcSoftKeyboard.Opacity")]
        public double Opacity
        {
            get { return _keyboard.Opacity; }
            set { _keyboard.Opacity = value; }
        }

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/ShowButtonBorder/*'/>
        [DefaultValue(false),
         SRCategory("Category.Appearance"),
         SRDescription("GcSoftKeyboard.ShowButtonBorder")]
        public bool ShowButtonBorder
        {
            get { return _keyboard.ShowButtonBorder; }
            set
            {
                _keyboard.ShowButtonBorder = value;
            }
        }

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/IsShowing/*'/>
        [System.ComponentModel.Browsable(false)]
        public bool IsShowing
        {
            get
            {
                if (_keyboard == null)
                {
                    return false;
                }
                if (!_keyboard.IsHandleCreated)
                {
                    return false;
                }
                return _keyboard.Visible;
            }
        }
        #endregion

        #region Fields
        private KeyboardForm _keyboard = new KeyboardForm();
        Dictionary<Control, SoftKeyboardShowingMode> _modes = new Dictionary<Control, SoftKeyboardShowingMode>();
        Dictionary<Control, SoftKeyboardLayout?> _layouts = new Dictionary<Control, SoftKeyboardLayout?>();
        #endregion
        #region 初始化和释放
        /// <summary>
        /// 初始化 <see cref="GcSoftKeyboard"/> 类的新实例。
        /// </summary>
        public GcSoftKeyboard()
        {
        }

        /// <summary>
        /// 释放由 <see cref="GcSoftKeyboard"/> 类占用的资源。
        /// </summary>
        /// <param name="disposing">
        /// true 为释放托管和非托管的资源；false 则只释放非托管资源。
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (_modes != null)
            {
                foreach (KeyValuePair<Control, SoftKeyboardShowingMode> item in _modes)
                {
                    item.Key.GotFocus -= ControlGotFocus;
                    item.Key.LostFocus -= ControlLostFocus;
                }
            }
            if (disposing && _keyboard != null)
            {
                _keyboard.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 实现IExtenderProvider

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/CanExtend/*'/>
        public bool CanExtend(object extendee)
        {
            bool canExtend = false;
            if (extendee is System.Windows.Forms.Control)
            {
                if (extendee is GcTextBox || extendee is GcMask || extendee is GcComboBox || extendee is GcMaskedComboBox || extendee is GcCharMask ||
                    extendee is GcDateTime || extendee is TextBox || extendee is GcRichTextBox || extendee is MaskedTextBox || extendee is RichTextBox ||
                    extendee is ComboBox || extendee is DataGridView || extendee is ListView || extendee is TreeView ||
                    extendee is GcNumber || extendee is GcTimeSpan || extendee is DateTimePicker || extendee is NumericUpDown)
                {
                    canExtend = true;
                }
            }
            return canExtend;
        }

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/KeyboardShowingMode/*'/>
        [SRCategory("Category.Behavior"), SRDescription("GcSoftKeyboard.KeyboardShowingMode")]
        public SoftKeyboardShowingMode GetKeyboardShowingMode(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (_modes.ContainsKey(control))
            {
                return _modes[control];
            }
            else
            {
                return SoftKeyboardShowingMode.Manual;
            }
        }

        public void SetKeyboardShowingMode(Control control, SoftKeyboardShowingMode showSoftKeyboardMode)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            _modes[control] = showSoftKeyboardMode;
            // 在手动模式和自动模式下给指定Control注册LostFocus事件，结束更新。
            // GotFocus事件只在自动情况下进行注册。
            if (showSoftKeyboardMode == SoftKeyboardShowingMode.Automatic)
            {
                control.GotFocus += ControlGotFocus;
            }
            else
            {
                control.GotFocus -= ControlGotFocus;
            }
            control.LostFocus -= ControlLostFocus;
            control.LostFocus += ControlLostFocus;
        }

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/KeyboardLayout/*'/>
        [SRCategory("Category.Behavior"), SRDescription("GcSoftKeyboard.DefaultKeyboardLayout")]
        public SoftKeyboardLayout? GetDefaultKeyboardLayout(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (_layouts.ContainsKey(control))
            {
                if (_layouts[control] != null)
                {
                    return _layouts[control];
                }
            }
            _layouts[control] = null;
            return null;
        }

        public void SetDefaultKeyboardLayout(Control control, SoftKeyboardLayout? layoutType)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            _layouts[control] = layoutType;
        }

        private void ControlLostFocus(object sender, EventArgs e)
        {
            Control focusTarget = KeyboardHelper.GetKeyboardFoucsControl();

            if (IsControlAutoShowSoftKeyboard(focusTarget))
            {
                if (KeyboardPositioningMode == SoftKeyboardPositioningMode.DropDown)
                {
                    HideWithoutAnimation();
                }
                return;
            }
            if (IsControlInternallyLostFocus(sender, focusTarget))
            {
                return;
            }
            Hide();
        }

        private bool IsControlInternallyLostFocus(object lostFocusControl, Control gotFocusControl)
        {
            GcTextBox gcTextBox = lostFocusControl as GcTextBox;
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


        private void HideWithoutAnimation()
        {
            _keyboard.Hide(0, AnimationMode.None);
        }

        private bool IsControlAutoShowSoftKeyboard(Control focusTarget)
        {
            if (focusTarget == null || _modes == null)
            {
                return false;
            }
            if (!_modes.ContainsKey(focusTarget) || (_modes.ContainsKey(focusTarget) && GetKeyboardShowingMode(focusTarget) == SoftKeyboardShowingMode.Manual))
            {
                return false;
            }
            return true;
        }

        private void ControlGotFocus(object sender, EventArgs e)
        {
            InitKeyboardLayoutType(sender as Control);
            _keyboard.ProcessControlGotFocus();
            if (_keyboard.Visible && KeyboardPositioningMode == SoftKeyboardPositioningMode.Popup)
            {
                return;
            }
            InnerShow(sender as Control);
        }

        private bool ShouldSerializeKeyboardShowingMode(Control control)
        {
            SoftKeyboardShowingMode mode;
            //默认值是Manual，所以这里只需要判断不为Manual的情况
            return _modes.TryGetValue(control, out mode) && mode != SoftKeyboardShowingMode.Manual;
        }

        private void ResetKeyboardShowingMode(Control control)
        {
            _modes[control] = SoftKeyboardShowingMode.Manual;
        }

        private bool ShouldSerializeDefaultKeyboardLayout(Control control)
        {
            SoftKeyboardLayout? layout;
            return _layouts.TryGetValue(control, out layout) && layout != null;
        }

        private void ResetDefaultKeyboardLayout(Control control)
        {
            if (_layouts.ContainsKey(control))
            {
                _layouts.Remove(control);
            }
        }
        private bool ShouldSerializeBaseColor()
        {
            return BaseColor != SoftKeyboardColors.DEFAULT_BASECOLOR;
        }

        private void ResetBaseColor()
        {
            BaseColor = SoftKeyboardColors.DEFAULT_BASECOLOR;
        }

        private bool ShouldSerializeToggledButtonBackColor()
        {
            return ToggledButtonBackColor != SoftKeyboardColors.DEFAULT_BUTTONTOGGLEDBACKCOLOR;
        }

        private void ResetToggledButtonBackColor()
        {
            ToggledButtonBackColor = SoftKeyboardColors.DEFAULT_BUTTONTOGGLEDBACKCOLOR;
        }
        #endregion
        #region 公开方法
        public void AboutBox()
        {
            SplashForm splash = new SplashForm();
            splash.ShowDialog();
        }

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/Show/*'/>
        public void Show(Control ownerControl)
        {
            _keyboard.InnerHide(); //保证在启动下一个键盘窗口的时候，之前隐藏窗口之前所启动的委托仍然被执行
            ShowCore(ownerControl);
        }

        public void Show(Control control, bool setFocus)
        {
            if (setFocus)
            {
                control.Select();
            }
            Show(control);
        }

        /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/Hide/*'/>
        public void Hide()
        {
#if DEBUG
            Debug.WriteLine("Call SoftKeyboard Hide");
#endif
            _keyboard.SupportAnimationDropDown.Hide();
        }

        internal void InnerShow(Control ownerControl)
        {
            _keyboard.InnerHide();
            ShowCore(ownerControl);
        }

        private void ShowCore(Control ownerControl)
        {
            MultiTouch.Common.TouchKeyboardHelper.Close();
            _keyboard.OwnerControl = ownerControl;
            InitKeyboardLayoutType(ownerControl);
            _keyboard.SupportAnimationDropDown.Show(ownerControl, false);
        }

        private void InitKeyboardLayoutType(Control ownerControl)
        {
            if (ownerControl == null)
            {
                return;
            }
            if (_layouts.ContainsKey(ownerControl))
            {
                if (_layouts[ownerControl] != null)
                {
                    _keyboard.CurrentLayoutType = (SoftKeyboardLayout)_layouts[ownerControl];
                }
            }
        }
        #endregion
        #region 内部类
        /// <summary>
        /// Provides animated drop-down support for a <see cref="Form"/>.
        /// </summary>
        internal partial class SupportAnimationDropDown
        {
            private Form _dropDownForm;
            /// <summary>
            /// 初始化类的新实例。
            /// </summary>
            public SupportAnimationDropDown(Form form)
            {
                _dropDownForm = form;
            }
            /// <summary>
            /// 获取或设置下拉菜单项。 
            /// </summary>    
            public Form DropDownForm
            {
                get { return _dropDownForm; }
                set { _dropDownForm = value; }
            }

            private DropDownAnimation _openingAnimation;
            private DropDownAnimation _closeingAnimation;
            private DropDownDirection _dropDownDirection = DropDownDirection.Default;

            /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/OpeningAnimation/*'/>
            [DefaultValue(DropDownAnimation.None)]
            public DropDownAnimation OpeningAnimation
            {
                get { return _openingAnimation; }
                set
                {
                    if (!Enum.IsDefined(typeof(DropDownAnimation), value))
                    {
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(DropDownAnimation));
                    }
                    if (_openingAnimation != value)
                    {
                        _openingAnimation = value;
                    }
                }
            }
            /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/ClosingAnimation/*'/>
            [DefaultValue(DropDownAnimation.None)]
            public DropDownAnimation ClosingAnimation
            {
                get { return _closeingAnimation; }
                set
                {
                    if (!Enum.IsDefined(typeof(DropDownAnimation), value))
                    {
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(DropDownAnimation));
                    }
                    if (_closeingAnimation != value)
                    {
                        _closeingAnimation = value;
                    }
                }
            }

            #region 下拉菜单，直接下拉(DirectDropDown)还是弹出模式(PopupForm)
            [DefaultValue(DropDownDirection.Default)]
            public DropDownDirection DropDownDirection
            {
                get { return _dropDownDirection; }
                set
                {
                    if (!Enum.IsDefined(typeof(DropDownDirection), value))
                    {
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(DropDownDirection));
                    }
                    if (_dropDownDirection != value)
                    {
                        _dropDownDirection = value;
                    }
                }
            }

            private SoftKeyboardPopupPosition _popupPosition = SoftKeyboardPopupPosition.BottomCenter;
            [DefaultValue(SoftKeyboardPopupPosition.BottomCenter)]
            public SoftKeyboardPopupPosition PopupPosition
            {
                get { return _popupPosition; }
                set
                {
                    if (!Enum.IsDefined(typeof(SoftKeyboardPopupPosition), value))
                    {
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(SoftKeyboardPopupPosition));
                    }
                    if (_popupPosition != value)
                    {
                        _popupPosition = value;
                    }
                }
            }

            private SoftKeyboardPositioningMode _showMode = SoftKeyboardPositioningMode.Popup;
            [DefaultValue(SoftKeyboardPositioningMode.Popup)]
            public SoftKeyboardPositioningMode ShowMode
            {
                get { return _showMode; }
                set
                {
                    if (!Enum.IsDefined(typeof(SoftKeyboardPositioningMode), value))
                    {
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(SoftKeyboardPositioningMode));
                    }
                    if (_showMode != value)
                    {
                        _showMode = value;
                    }
                }
            }

            private SoftKeyboardPositioningMode _lastPositioningMode = SoftKeyboardPositioningMode.Popup;
            public SoftKeyboardPositioningMode LastPositioningMode
            {
                get { return _lastPositioningMode; }
                set { _lastPositioningMode = value; }
            }

            private int _animateOpenDelayTime = 200;
            [DefaultValue(200)]
            public int AnimateOpenDelayTime
            {
                get { return _animateOpenDelayTime; }
                set { _animateOpenDelayTime = value; }
            }

            private int _animateCloseDelayTime = 200;
            [DefaultValue(200)]
            public int AnimateCloseDelayTime
            {
                get { return _animateCloseDelayTime; }
                set { _animateCloseDelayTime = value; }
            }

            private DropDownDirection _finallyDropDownDirection = DropDownDirection.Default;
            protected internal virtual DropDownDirection FinallyDropDownDirection
            {
                get { return _finallyDropDownDirection; }
                set
                {
                    if (!Enum.IsDefined(typeof(DropDownDirection), value))
                    {
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(DropDownDirection));
                    }
                    if (_finallyDropDownDirection != value)
                    {
                        _finallyDropDownDirection = value;
                        ConvertDropDownDirection();
                    }
                }
            }

            private SoftKeyboardDropDownDirection _finallySoftKeyboardDropDownDirection;
            private DropDownAlignment _dropDownAlignment;

            #endregion
            #region Show and Hide

            /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/Show/*'/>
            public void Show(Control ownerControl)
            {
                Show(ownerControl, false);
            }

            /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/Show/*'/>
            public void Show(Control ownerControl, bool activeWindow)
            {
                if (DropDownForm == null)
                {
                    return;
                }
                UpdatePosition(ownerControl);
                ISupportAnimation supportAnimation = DropDownForm as ISupportAnimation;
                if (supportAnimation != null)
                {
                    supportAnimation.Show(AnimateOpenDelayTime, ConvertDropDownOpenAnimation(), activeWindow);
                }
                else
                {
                    AnimateWindow.Show(DropDownForm.Handle, AnimateOpenDelayTime, ConvertDropDownOpenAnimation(), activeWindow);
                }
            }

            public void Hide()
            {
                if (DropDownForm == null)
                {
                    return;
                }
                ISupportAnimation animation = DropDownForm as ISupportAnimation;
                if (animation != null)
                {
                    animation.Hide(AnimateCloseDelayTime, ConvertDropDownCloseAnimation());
                }
                else
                {
                    AnimateWindow.Hide(DropDownForm.Handle, AnimateCloseDelayTime, ConvertDropDownCloseAnimation());
                }
                DropDownForm.Visible = false;
            }

            /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/UpdatePosition/*'/>
            internal void UpdatePosition(Control ownerControl)
            {
                if (DropDownForm == null)
                {
                    return;
                }
                if (ShowMode == SoftKeyboardPositioningMode.DropDown)
                {
                    DropDownFromControl(ownerControl);
                }
                else
                {
                    PopupFormScreen();
                }
            }
            //对方向（左右上下）属性进行统一转换  
            private void ConvertDropDownDirection()
            {
                switch (FinallyDropDownDirection)
                {
                    case DropDownDirection.AboveLeft:
                        _finallySoftKeyboardDropDownDirection = SoftKeyboardDropDownDirection.Up;
                        _dropDownAlignment = DropDownAlignment.Near;
                        break;
                    case DropDownDirection.AboveRight:
                        _finallySoftKeyboardDropDownDirection = SoftKeyboardDropDownDirection.Up;
                        _dropDownAlignment = DropDownAlignment.Far;
                        break;
                    case DropDownDirection.BelowLeft:
                    case DropDownDirection.Default:
                        _finallySoftKeyboardDropDownDirection = SoftKeyboardDropDownDirection.Down;
                        _dropDownAlignment = DropDownAlignment.Near;
                        break;
                    case DropDownDirection.BelowRight:
                        _finallySoftKeyboardDropDownDirection = SoftKeyboardDropDownDirection.Down;
                        _dropDownAlignment = DropDownAlignment.Far;
                        break;
                    case DropDownDirection.Left:
                        _finallySoftKeyboardDropDownDirection = SoftKeyboardDropDownDirection.Left;
                        _dropDownAlignment = DropDownAlignment.Near;
                        break;
                    case DropDownDirection.Right:
                        _finallySoftKeyboardDropDownDirection = SoftKeyboardDropDownDirection.Right;
                        _dropDownAlignment = DropDownAlignment.Near;
                        break;
                    default:
                        break;
                }
            }

            private void ConvertPopupPosition()
            {
                switch (PopupPosition)
                {
                    case SoftKeyboardPopupPosition.BottomCenter:
                        _finallySoftKeyboardDropDownDirection = SoftKeyboardDropDownDirection.Up;
                        _dropDownAlignment = DropDownAlignment.Near;
                        break;
                    case SoftKeyboardPopupPosition.BottomLeft:
                        _finallySoftKeyboardDropDownDirection = SoftKeyboardDropDownDirection.Up;
                        _dropDownAlignment = DropDownAlignment.Near;
                        break;
                    case SoftKeyboardPopupPosition.BottomRight:
                        _finallySoftKeyboardDropDownDirection = SoftKeyboardDropDownDirection.Up;
                        _dropDownAlignment = DropDownAlignment.Near;
                        break;
                    case SoftKeyboardPopupPosition.MiddleLeft:
                        _finallySoftKeyboardDropDownDirection = SoftKeyboardDropDownDirection.Right;
                        _dropDownAlignment = DropDownAlignment.Near;
                        break;
                    case SoftKeyboardPopupPosition.MiddleRight:
                        _finallySoftKeyboardDropDownDirection = SoftKeyboardDropDownDirection.Left;
                        _dropDownAlignment = DropDownAlignment.Near;
                        break;
                    case SoftKeyboardPopupPosition.TopCenter:
                        _finallySoftKeyboardDropDownDirection = SoftKeyboardDropDownDirection.Down;
                        _dropDownAlignment = DropDownAlignment.Near;
                        break;
                    case SoftKeyboardPopupPosition.TopLeft:
                        _finallySoftKeyboardDropDownDirection = SoftKeyboardDropDownDirection.Down;
                        _dropDownAlignment = DropDownAlignment.Near;
                        break;
                    case SoftKeyboardPopupPosition.TopRight:
                        _finallySoftKeyboardDropDownDirection = SoftKeyboardDropDownDirection.Down;
                        _dropDownAlignment = DropDownAlignment.Near;
                        break;
                    default:
                        break;
                }
            }

            /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/SoftKeyboardDropDown-DropDownFromControl/*'/>
            private void DropDownFromControl(Control ownerControl)
            {
                if (ownerControl == null || ownerControl.IsDisposed)
                {
                    return;
                }
                _lastPositioningMode = SoftKeyboardPositioningMode.DropDown;
                switch (this.DropDownDirection)
                {
                    case DropDownDirection.AboveLeft:
                        DropDownFromControlAboveLeft(ownerControl);
                        break;
                    case DropDownDirection.AboveRight:
                        DropDownFromControlAboveRight(ownerControl);
                        break;
                    case DropDownDirection.BelowLeft:
                    case DropDownDirection.Default:
                        DropDownFromControlBelowLeft(ownerControl);
                        break;
                    case DropDownDirection.BelowRight:
                        DropDownFromControlBelowRight(ownerControl);
                        break;
                    case DropDownDirection.Left:
                        DropDownFromControlLeft(ownerControl);
                        break;
                    case DropDownDirection.Right:
                        DropDownFromControlRight(ownerControl);
                        break;
                    default:
                        break;
                }
            }

            /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/SoftKeyboardDropDown-DropDownFromControl/*'/>
            private void DropDownFromControlAboveLeft(Control ownerControl)
            {
                FinallyDropDownDirection = DropDownDirection.AboveLeft;
                Rectangle rect = Rectangle.Empty;
                UnsafeNativeMethods.GetWindowRect(new HandleRef(ownerControl, ownerControl.Handle), ref rect);
                Point position = rect.Location;
                Rectangle screen = GetScreenContainsPoint(position).Bounds;

                Size size = DropDownForm.Size;
                int x = position.X;
                int y = position.Y - size.Height;
                if (y < screen.Top)
                {
                    if (position.Y + ownerControl.Height + size.Height < screen.Bottom)
                    {
                        FinallyDropDownDirection = DropDownDirection.BelowLeft;
                        y = position.Y + ownerControl.Height;
                    }
                    else
                    {
                        // 放在屏幕上方
                        y = screen.Top;
                    }
                }

                AdjustLocationX(ref x, screen, size);

                DropDownForm.Location = new Point(x, y);
            }

            /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/SoftKeyboardDropDown-DropDownFromControl/*'/>
            private void DropDownFromControlAboveRight(Control ownerControl)
            {
                FinallyDropDownDirection = DropDownDirection.AboveRight;
                Rectangle rect = Rectangle.Empty;
                UnsafeNativeMethods.GetWindowRect(new HandleRef(ownerControl, ownerControl.Handle), ref rect);
                Point position = new Point(rect.Right, rect.Top);
                Rectangle screen = GetScreenContainsPoint(position).Bounds;

                Size size = DropDownForm.Size;
                int x = position.X - size.Width;
                int y = position.Y - size.Height;
                if (y < screen.Top)
                {
                    if (position.Y + ownerControl.Height + size.Height < screen.Bottom)
                    {
                        FinallyDropDownDirection = DropDownDirection.BelowRight;
                        y = position.Y + ownerControl.Height;
                    }
                    else
                    {
                        // 放在屏幕上方
                        y = screen.Top;
                    }
                }

                AdjustLocationX(ref x, screen, size);

                DropDownForm.Location = new Point(x, y);
            }

            /// <include file='Designer/GcSoftKeyboard.xml' path='doc/GcSoftKeyboard/SoftKeyboardDropDown-DropDownFromControl/*'/>
            private void DropDownFromControlBelowLeft(Control ownerControl)
            {
                FinallyDropDownDirection = DropDownDirection.BelowLeft;
                Rectangle rect = Rectangle.Empty;
                UnsafeNativeMethods.GetWindowRect(new HandleRef(ownerControl, ownerControl.Handle), ref rect);
                Point position = new Point(rect.Left, rect.Bottom);
                Rectangle screen = GetScreenContainsPoint(position).Bounds;

                Size size = DropDownForm.Size;
                int x = position.X;
                int y = position.Y;
                if (y + size.Height > screen.Bottom)
                {
                    if (position.Y - ownerControl.Height - size.Height > screen.Top)
                    {
                        FinallyDropDownDirection = DropDownDirection.AboveLeft;
                        y = position.Y - ownerControl.Height - size.Height;
                    }
                    else
                    {
                        // 放在屏幕下方
                        y = screen.Bottom - size.Height;
                    }
                }

                AdjustLocationX(ref x, screen, size);

                DropDownForm.Location = new Point(x, y);
            }
            #endregion
        }
        #endregion
    }
}
