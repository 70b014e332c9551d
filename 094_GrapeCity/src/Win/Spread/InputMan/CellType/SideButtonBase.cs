/*
 * A `Component` that wraps a side-button view created lazily through the virtual
 * `CreateInnerButton`. The view's Paint, Click, MouseDown and MouseUp events are re-raised as this
 * object's own events, with this object as the sender. Most public properties read from or write
 * to the view and raise `PropertyChanged` only when the value actually changes. The background
 * color is decided by `BackColor`, `_backColorCatch`, `_enableVisualStyleBackground` and
 * `_useVisualStyleBackColor` together, and the internal ShouldSerialize/Reset pairs give the
 * designer its defaults. Disposing removes the button from its owning `SideButtonCollection`.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using CellTypeViews = GrapeCity.Framework.Spread.InputMan.CellType;
    using Views = GrapeCity.Win.Views;
    using GrapeCity.Win.Views;

    /// <summary>
    /// サイドボタンの基本クラスを表現します。
    /// </summary>
    [TypeConverter(typeof(SideButtonConverter))]
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [DefaultEvent("Click")]
    [Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.SideButtonBaseDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
    public class SideButtonBase : Component, System.ComponentModel.INotifyPropertyChanged, INamedObject
    {
        /// <summary>
        /// 描画時に使用するイベントハンドラを指定します。
        /// </summary>
        [SRDescription("SideButtonBase.Paint")]
        public event PaintEventHandler Paint;
        /// <summary>
        /// Starts empty, and the `Name` setter rejects null, so this field is never null.
        /// </summary>
        private string _name = string.Empty;
        /// <summary>
        /// The `BackColor` setter skips its update only when both the new value and this field are
        /// empty. In every other case it stores the new value, so this field ends up holding the
        /// last color assigned, or Empty if none has been. For example, setting Red stores Red, and
        /// setting Empty afterwards stores Empty.
        /// </summary>
        private System.Drawing.Color _backColorCatch = System.Drawing.Color.Empty;
        private bool _useVisualStyleBackColor = true;
        /// <summary>
        /// An empty value means no fore color has been set; `ForeColor` then reports Empty.
        /// </summary>
        private System.Drawing.Color _foreColor = System.Drawing.Color.Empty;

        /// <summary>
        /// The collection holding this button. `Dispose(true)` uses it to remove the button from
        /// that collection.
        /// </summary>
        [System.NonSerialized]
        internal SideButtonCollection Owner;

        /// <summary>
        /// クリック時に使用するイベントハンドラを指定します。
        /// </summary>
        [SRDescription("SideButtonBase.Click")]
        public event System.EventHandler Click;

        /// <summary>
        /// Click イベントを発生させます。
        /// </summary>
        /// <param name="sender">オブジェクト。</param>
        /// <param name="e">System.EventArgs。</param>
        protected virtual void OnClick(object sender, System.EventArgs e)
        {
            // 透過させる。
            if (this.Click != null)
            {
                // The sender is passed through from the caller; the internal view handlers pass
                // this object rather than the view.
                this.Click(sender, e);
            }
        }

        /// <summary>
        /// マウスダウン時に使用するイベントハンドラを指定します。
        /// </summary>
        [SRDescription("SideButtonBase.MouseDown")]
        public event MouseEventHandler MouseDown;

        /// <summary>
        /// MouseDown イベントを発生させます。
        /// </summary>
        /// <param name="sender">オブジェクト。</param>
        /// <param name="e">System.Windows.Forms.MouseEventArgs。</param>
        protected virtual void OnMouseDown(object sender, MouseEventArgs e)
        {
            // 透過させる。
            if (this.MouseDown != null)
            {
                this.MouseDown(sender, e);
            }
        }

        /// <summary>
        /// マウスアップ時に使用するイベントハンドラを指定します。
        /// </summary>
        [SRDescription("SideButtonBase.MouseUp")]
        public event MouseEventHandler MouseUp;

        /// <summary>
        /// MouseUp イベントを発生させます。
        /// </summary>
        /// <param name="sender">オブジェクト。</param>
        /// <param name="e">System.Windows.Forms.MouseEventArgs。</param>
        protected virtual void OnMouseUp(object sender, MouseEventArgs e)
        {
            // 透過させる。
            if (this.MouseUp != null)
            {
                this.MouseUp(sender, e);
            }
        }

        /// <summary>
        /// Being internal, this constructor lets only types in this library derive from the class,
        /// as `DropDownButton` does.
        /// </summary>
        internal SideButtonBase()
        {
            // this class can't create object out of library.
        }

        #region implement destructor & dispose

        /// <summary>
        /// デストラクタ。
        /// </summary>
        ~SideButtonBase()
        {
            // Runs only if the view was ever created, and detaches the four handlers attached in
            // `InnerButton`.
            if (_innerButtonView != null)
            {
                _innerButtonView.Paint -= this.InnerButtonView_Paint;
                _innerButtonView.Click -= this._innerButtonView_Click;
                _innerButtonView.MouseDown -= this._innerButtonView_MouseDown;
                _innerButtonView.MouseUp -= this._innerButtonView_MouseUp;
            }
        }

        /// <summary>
        /// オブジェクトが使用しているリソースを開放します。
        /// </summary>
        /// <param name="disposing">マネージドリソースとアンマネージドリソースの両方を破棄する場合は true。アンマネージドリソースだけを破棄する場合は false。</param>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose of a button that belongs to a collection removes it from
            // that collection, before the base component dispose runs.
            if (disposing && this.Owner != null)
            {
                this.Owner.Remove(this);
            }

            base.Dispose(disposing);
        }
        #endregion

        #region inner button

        [System.NonSerialized]
        private Views.ISideButton _innerButtonView = null;
        internal Views.ISideButton InnerButton
        {
            get
            {
                // The view is created on first access. If `CreateInnerButton` returns null, as the
                // base version does, the field stays null and the factory is called again on every
                // later access.
                if (_innerButtonView == null)
                {
                    _innerButtonView = this.CreateInnerButton();
                    if (_innerButtonView != null)
                    {
                        _innerButtonView.Paint += this.InnerButtonView_Paint;
                        _innerButtonView.Click += this._innerButtonView_Click;
                        _innerButtonView.MouseDown += this._innerButtonView_MouseDown;
                        _innerButtonView.MouseUp += this._innerButtonView_MouseUp;
                        // `_innerButtonView` is already assigned at this point, so this getter
                        // call does not recurse. It sets the initial width to the system vertical
                        // scroll bar width, the same default that `ShouldSerializeButtonWidth` and
                        // `ResetButtonWidth` use.
                        InnerButton.ButtonWidth = SystemInformation.VerticalScrollBarWidth;
                    }
                }

                return _innerButtonView;
            }
        }

        private void _innerButtonView_MouseUp(object sender, MouseEventArgs e)
        {
            this.OnMouseUp(this, e);
        }

        private void _innerButtonView_MouseDown(object sender, MouseEventArgs e)
        {
            this.OnMouseDown(this, e);
        }

        private void _innerButtonView_Click(object sender, System.EventArgs e)
        {
            this.OnClick(this, e);
        }
        #endregion

        #region Public Property

        /// <summary>
        /// 呼び出し側のコンテナを取得します。
        /// </summary>
        [SRDescription("SideButtonBase.Parent")]
        [Browsable(false)]
        public Control Parent
        {
            get
            {
                // Reads the field instead of `InnerButton`, so asking for `Parent` never creates
                // the view. It returns null before the view exists or when the view's container is
                // not a `Control`.
                if (_innerButtonView != null)
                {
                    return _innerButtonView.Container as Control;
                }

                return null;
            }
        }

        /// <summary>
        /// ボタンの位置を設定します。
        /// </summary>
        [DefaultValue(typeof(ButtonPosition), "RightInside")]
        [SRDescription("SideButtonBase.Position")]
        public ButtonPosition Position
        {
            get
            {
                // Without a view, the getter reports `RightInside`, matching the `DefaultValue`
                // attribute, and the setter does nothing.
                return this.InnerButton != null ?
                    this.InnerButton.Position :
                    ButtonPosition.RightInside;
            }

            set
            {
                if (this.InnerButton != null && this.Position != value)
                {
                    this.InnerButton.Position = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Position"));
                }
            }
        }

        /// <summary>
        /// 表示する条件を設定します。
        /// </summary>
        [DefaultValue(typeof(ButtonVisibility), "ShowAlways")]
        [SRDescription("SideButtonBase.Visible")]
        public ButtonVisibility Visible
        {
            get
            {
                // Without a view, the getter reports `ShowAlways`, matching the `DefaultValue`
                // attribute, and the setter does nothing.
                return this.InnerButton != null ?
                    this.InnerButton.Visibility :
                    ButtonVisibility.ShowAlways;
            }

            set
            {
                if (this.InnerButton != null && this.Visible != value)
                {
                    this.InnerButton.Visibility = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Visible"));
                }
            }
        }

        /// <summary>
        /// ボタンの横幅を設定します。
        /// </summary>
        [SRDescription("SideButtonBase.ButtonWidth")]
        public int ButtonWidth
        {
            get
            {
                return this.InnerButton != null ?
                    this.InnerButton.ButtonWidth :
                    0;
            }

            set
            {
                // Clamps the width to 0..`short.MaxValue` before comparing; for example, -5
                // becomes 0 and 40000 becomes 32767.
                if (value < 0)
                {
                    value = 0;
                }
                else if (value > short.MaxValue)
                {
                    value = short.MaxValue;
                }

                // A width equal to the current one, after clamping, raises no `PropertyChanged`.
                if (this.InnerButton != null && this.ButtonWidth != value)
                {
                    this.InnerButton.ButtonWidth = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("ButtonWidth"));
                }
            }
        }

        internal bool ShouldSerializeButtonWidth()
        {
            // The width is serialized only when it differs from the system vertical scroll bar
            // width that the view received on creation.
            return !(this.ButtonWidth == SystemInformation.VerticalScrollBarWidth);
        }

        internal void ResetButtonWidth()
        {
            this.ButtonWidth = SystemInformation.VerticalScrollBarWidth;
        }

        /// <summary>
        /// 有効状態を設定します。
        /// </summary>
        [DefaultValue(true)]
        [SRDescription("SideButtonBase.Enabled")]
        public bool Enabled
        {
            get
            {
                // Unlike `Position` and `Visible`, this getter and setter use the view without a
                // null check.
                return this.InnerButton.Enabled;
            }

            set
            {
                if (this.Enabled != value)
                {
                    this.InnerButton.Enabled = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Enabled"));
                }
            }
        }

        /// <summary>
        /// ボタンのサイズを取得します。
        /// </summary>
        [Browsable(false)]
        public virtual System.Drawing.Size Size
        {
            get
            {
                // A negative view height is reported as 0. The width is passed through unchanged.
                var height = this.InnerButton.ButtonHeight;

                return new System.Drawing.Size(
                    this.InnerButton.ButtonWidth,
                    height < 0 ? 0 : height);
            }
        }

        /// <summary>
        /// コントロールの保持する任意のデータを設定します。
        /// </summary>
        [DefaultValue(null)]
        [TypeConverter(typeof(StringConverter))]
        [SRDescription("SideButtonBase.Tag")]
        public object Tag
        {
            get
            {
                // Stored only on this object, never on the view, and changing it raises no
                // `PropertyChanged`.
                return this._tag;
            }

            set
            {
                this._tag = value;
            }
        }
        #endregion

        #region Internal/Private Method

        [System.NonSerialized]
        private object _tag = null;
        private const int INFLATE_VALUE = 1;

        /// <summary>
        /// The base factory returns null. Subclasses override it to supply the view, which
        /// `InnerButton` creates and wires only once.
        /// </summary>
        internal virtual Views.ISideButton CreateInnerButton()
        {
            return null;
        }

        private void InnerButtonView_Paint(object sender, CellTypeViews.Drawing.PaintEventArgs e)
        {
            // Turns the framework paint arguments into WinForms `PaintEventArgs`, using the
            // context's GDI+ `Graphics` and the same clip rectangle.
            OnPaint(new PaintEventArgs(e.Context.GdiplusGraphics, e.ClipRectangle));
        }

        /// <summary>
        /// Paint イベントを発生させます。
        /// </summary>
        /// <param name="pe">System.Windows.Forms.PaintEventArgs。</param>
        private void OnPaint(PaintEventArgs pe)
        {
            if (this.Paint != null)
            {
                this.Paint(this, pe);
            }
        }

        /// <summary>
        /// プロパティ変更時に使用するイベントハンドラを指定します。
        /// </summary>
        [SRDescription("SideButtonBase.PropertyChanged")]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnPropertyChanged イベントを発生させます。
        /// </summary>
        /// <param name="e">PropertyChangedEventArgs。</param>
        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // 透過させる。
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Design 時に利用する名前を設定します。
        /// </summary>
        [DefaultValue("")]
        [Browsable(false)]
        [SRDescription("SideButtonBase.Name")]
        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                // Null throws `ArgumentNullException`; an empty string is accepted.
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }

                if (this._name != value)
                {
                    this._name = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Name"));
                }
            }
        }
        #endregion

        /// <summary>
        /// サイドボタンの背景色を設定します。
        /// </summary>
        [SRDescription("SideButton.BackColor")]
        public virtual System.Drawing.Color BackColor
        {
            get
            {
                return this.InnerButton.BackColor;
            }

            set
            {
                // Assigning the current color returns at once, with no change to the visual-style
                // state, no refresh and no notification.
                if (value == this.BackColor)
                {
                    return;
                }

                // In design mode, the change goes through the property descriptor so that the
                // designer records the new `UseVisualStyleBackColor` value, and only a non-empty
                // color does this. At run time, every new color, even Empty, switches the
                // visual-style back color off directly.
                if (this.DesignMode)
                {
                    if (value != System.Drawing.Color.Empty)
                    {
                        var descriptor = TypeDescriptor.GetProperties(this)["UseVisualStyleBackColor"];
                        if (descriptor != null)
                        {
                            descriptor.SetValue(this, false);
                        }
                    }
                }
                else
                {
                    this.InternalSetUseVisualStyleBackColor(false);
                }

                // For example, assigning Red at run time sets `_enableVisualStyleBackground` to
                // true and `_useVisualStyleBackColor` to false, gives the view Red, and stores Red
                // in `_backColorCatch`.
                this.InnerButton.BackColor = value;

                if (value.IsEmpty == false || _backColorCatch.IsEmpty == false)
                {
                    _backColorCatch = value;
                }

                this.RefreshInnerButton();
                this.OnPropertyChanged(new PropertyChangedEventArgs("BackColor"));
            }
        }

        /// <summary>
        /// BackColor プロパティの１つ以上の値が既定値でないかどうかを示す値を返します。
        /// </summary>
        /// <returns>BackColor プロパティの１つ以上の値が既定値でない場合は true。それ以外の場合は false。</returns>
        internal bool ShouldSerializeBackColor()
        {
            // Reads the view's current color, so whether it is serialized depends only on that
            // color differing from `SystemColors.Control`.
            return this.BackColor != System.Drawing.SystemColors.Control;
        }

        /// <summary>
        /// BackColor プロパティを既定値にリセットします。
        /// </summary>
        internal void ResetBackColor()
        {
            // Assigns Empty through the `BackColor` setter, so at run time the reset also switches
            // the visual-style back color off and raises `PropertyChanged`.
            this.BackColor = System.Drawing.Color.Empty;
        }

        /// <summary>
        /// コントロールに適用される現在の視覚効果スタイルの背景色を使用するかどうかを決める値を設定します。
        /// </summary>
        [SRDescription("SideButtonBase.UseVisualStyleBackColor")]
        public virtual bool UseVisualStyleBackColor
        {
            get
            {
                // While no explicit choice is recorded, the getter reports false if a back color
                // has been stored or the view's color differs from `SystemColors.Control`. For
                // example, after `ResetUseVisualStyleBackColor` with Red stored, it returns false
                // even though the field holds true.
                if (!this._enableVisualStyleBackground)
                {
                    if (!_backColorCatch.IsEmpty
                        || this.BackColor != System.Drawing.SystemColors.Control)
                    {
                        return false;
                    }
                }

                return _useVisualStyleBackColor;
            }

            set
            {
                // The old and new values are both read through the getter, because its result is
                // derived. The notification therefore fires only if the value a caller sees
                // actually changed.
                bool oldValue = this.UseVisualStyleBackColor;
                this.InternalSetUseVisualStyleBackColor(value);

                if (oldValue != this.UseVisualStyleBackColor)
                {
                    this.OnPropertyChanged(new PropertyChangedEventArgs("UseVisualStyleBackColor"));
                }
            }
        }

        private void InternalSetUseVisualStyleBackColor(bool useVisualStyleBackColor)
        {
            // Recording an explicit choice makes the getter return the stored field from then on,
            // and makes `ShouldSerializeUseVisualStyleBackColor` return true.
            this._enableVisualStyleBackground = true;

            if (_useVisualStyleBackColor != useVisualStyleBackColor)
            {
                _useVisualStyleBackColor = useVisualStyleBackColor;
            }

            // The view is refreshed even when the value did not change.
            this.RefreshInnerButton();
        }

        /// <summary>
        /// Assumes that the view is a framework `ButtonBase`; the view redraws itself through its
        /// `Refresh`.
        /// </summary>
        internal virtual void RefreshInnerButton()
        {
            (this.InnerButton as GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonBase).Refresh();
        }

        /// <summary>
        /// UseVisualStyleBackColor の値が既定値でないかどうかを示す値を返します。
        /// </summary>
        /// <returns>UseVisualStyleBackColor の値が既定値でない場合は true。それ以外の場合は false。</returns>
        internal bool ShouldSerializeUseVisualStyleBackColor()
        {
            // The value is serialized only after an explicit choice, whether made through the
            // setter or through a run-time `BackColor` change.
            return _enableVisualStyleBackground;
        }

        /// <summary>
        /// UseVisualStyleBackColor を既定値にリセットします。
        /// </summary>
        internal void ResetUseVisualStyleBackColor()
        {
            // Clears the explicit choice and restores true. A color that is still stored can make
            // the getter report false again.
            this._enableVisualStyleBackground = false;
            _useVisualStyleBackColor = true;
            this.RefreshInnerButton();
        }

        [System.NonSerialized]
        private bool _enableVisualStyleBackground = false;
        private ShouldSideButtonViewUseVisualStyleBackColorDelegate _shouldSideButtonViewUseVisualStyleBackColorDelegate;

        internal ShouldSideButtonViewUseVisualStyleBackColorDelegate ShouldSideButtonViewUseVisualStyleBackColorDelegate
        {
            get
            {
                // The delegate is built once and cached, and each call re-evaluates the current
                // state.
                if (this._shouldSideButtonViewUseVisualStyleBackColorDelegate == null)
                {
                    this._shouldSideButtonViewUseVisualStyleBackColorDelegate = () =>
                    {
                        // When the container is an `EditBase`, its flat style decides first:
                        // System gives true, and Standard gives false while visual-style rendering
                        // is off. Any other container, or any other style, falls back to the
                        // virtual `UseVisualStyleBackColor`.
                        var editCell = this.InnerButton.Container as EditBase;
                        if (editCell != null)
                        {
                            if (editCell.FlatStyle == FlatStyleEx.System)
                            {
                                return true;
                            }
                            else if (editCell.FlatStyle == FlatStyleEx.Standard
                                && IMApplication.RenderWithVisualStyles == false)
                            {
                                return false;
                            }
                        }

                        return this.UseVisualStyleBackColor;
                    };
                }

                return this._shouldSideButtonViewUseVisualStyleBackColorDelegate;
            }
        }

        /// <summary>
        /// フラット スタイルのフラット ボタンの外観に関連する詳細プロパティを取得します。
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [SRDescription("SideButtonBase.FlatAppearance")]
        public FlatButtonAppearance FlatAppearance
        {
            get
            {
                // Subscribes once, on first access, to the view's appearance object and re-raises
                // its changes as a "FlatAppearance" `PropertyChanged`. The getter still returns
                // the view's current object each time.
                if (_flatAppearance == null)
                {
                    this._flatAppearance = this.InnerButton.FlatAppearance;
                    this._flatAppearance.PropertyChanged += this.OnFlatAppearance_PropertyChanged;
                }

                return this.InnerButton.FlatAppearance;
            }
        }

        private void OnFlatAppearance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs("FlatAppearance"));
        }

        [System.NonSerialized]
        private FlatButtonAppearance _flatAppearance = null;

        /// <summary>
        /// サイドボタンの前景色を取得または設定します。
        /// </summary>
        [SRDescription("SideButton.ForeColor")]
        public System.Drawing.Color ForeColor
        {
            get
            {
                // Reports Empty when the view does not exist or no fore color has been set.
                if (this.InnerButton == null
                    || _foreColor.IsEmpty)
                {
                    return System.Drawing.Color.Empty;
                }

                return _foreColor;
            }

            set
            {
                // Does nothing without a view. Otherwise it keeps the color locally and pushes it
                // to the view, so `ForeColor` always reports the last value assigned.
                if (this.InnerButton != null
                    && _foreColor != value)
                {
                    _foreColor = value;
                    this.InnerButton.ForeColor = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("ForeColor"));
                }
            }
        }

        /// <summary>
        /// Foreolor プロパティの１つ以上の値が既定値でないかどうかを示す値を返します。
        /// </summary>
        /// <returns>Foreolor プロパティの１つ以上の値が既定値でない場合は、true。それ以外の場合は false。</returns>
        internal bool ShouldSerializeForeColor()
        {
            // The fore color is serialized only when one has been set, since the getter returns
            // Empty otherwise.
            return this.ForeColor != System.Drawing.Color.Empty;
        }

        /// <summary>
        /// ForeColor プロパティを既定値にリセットします。
        /// </summary>
        internal void ResetForeColor()
        {
            // Goes through the setter, so the reset reaches the view and raises `PropertyChanged`
            // if a color was set.
            this.ForeColor = System.Drawing.Color.Empty;
        }
    }
}
