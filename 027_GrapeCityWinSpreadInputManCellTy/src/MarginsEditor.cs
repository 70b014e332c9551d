/*
 * Edits a four-sided margin held as the Padding `_value` and shows it through an All box and four
 * per-side number editors. Each editor's ValueChanged handler writes its side into `_value`, then
 * pushes `_value` back into the editors, directly or through UpdateValue, and raises ValueChanged
 * so a bound property can read the new margin. Value accepts and returns either Margins or
 * Padding. Its setter records the incoming type in `_currentType`, and the getter uses that type
 * to decide what to return. Conversion failures appear through errorProvider, and each editor's
 * Leave handler restores that editor's RestoredValue while its error text is set.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Drawing.Printing;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// マージンを編集するコントロールです。
    /// </summary>
    [ToolboxItem(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal partial class MarginsEditor : UserControl , IPropertyBindable
    {
        /// <summary>
        /// 管理対象の型情報を保持します。
        /// </summary>
        System.Type _currentType = typeof(System.Drawing.Printing.Margins);
        /// <summary>
        /// Working margin shared by every handler and by Value. Padding's All setter sets all four
        /// sides, and its getter reports -1 whenever the sides were set separately and no longer
        /// agree.
        /// </summary>
        System.Windows.Forms.Padding _value;
        /// <summary>
        /// Held only for RestoredValue and never shown in the editors; it is always stored as a
        /// Padding, whatever type it was given as.
        /// </summary>
        System.Windows.Forms.Padding _restoredPadding;

        /// <summary>
        /// コントロールのインスタンスを初期化します。
        /// </summary>
        public MarginsEditor()
        {
            // Must run first: it creates the controls and gives them fixed designer texts, which
            // the SR lookups below then replace with resource strings.
            InitializeComponent();

            this.grpMargin.Text = SR.GetString("MarginsEditor.grpMargin");
            this.lblMarginsTop.Text = SR.GetString("MarginsEditor.lblMarginsTop");
            this.lblMarginsRight.Text = SR.GetString("MarginsEditor.lblMarginsRight");
            this.lblMarginsLeft.Text = SR.GetString("MarginsEditor.lblMarginsLeft");
            this.lblMarginsAll.Text = SR.GetString("MarginsEditor.lblMarginsAll");
            this.lblMarginsBottom.Text = SR.GetString("MarginsEditor.lblMarginsBottom");
        }

        /// <summary>
        /// コントロールの表示テキストを取得または設定します。
        /// </summary>
        public override string Text
        {
            get 
            { 
                return this.grpMargin.Text;
            }
            set 
            { 
                this.grpMargin.Text = value; 
            }
        }

        /// <summary>
        /// 数値変更イベントを発生させます。
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (null != ValueChanged)
            {
                ValueChanged(this, e);
            }
        }

        /// <summary>
        /// Saves a copy of `_value` (Padding is a struct) so ValueChanged is raised only when the
        /// margin really changed. Example: with sides 5,5,5,5, entering 8 sets All to 8, every side
        /// becomes 8, and the four side editors are set to 8.
        /// </summary>
        private void numberAll_ValueChanged(object sender, EventArgs e)
        {
            Padding padding = _value;
            this.errorProvider.SetError(this.numAll, string.Empty);
            try
            {
                // A failed conversion is caught below, leaving `_value` as it was and putting the
                // message on numAll's error icon.
                int val = Convert.ToInt32(this.numAll.Value);
                if (_value.All != val)
                {
                    _value.All = val;
                    // A negative entry shows -1 in the All box and resets every side to 0, so the
                    // side editors all display 0.
                    if (_value.All < 0)
                    {
                        this.numAll.Value = -1;
                        this._value.Bottom=0;
                        this._value.Left = 0;
                        this._value.Right = 0;
                        this._value.Top = 0;
                    }
                    this.numTop.Value = _value.Top;
                    this.numBottom.Value = _value.Bottom;
                    this.numLeft.Value = _value.Left;
                    this.numRight.Value = _value.Right;
                }
            }
            catch (Exception ex)
            {
                this.errorProvider.SetError(this.numAll, ex.Message);
            }
            // Unlike the per-side handlers, this compares against the saved copy, so re-entering
            // the same All value raises no event.
            if (padding != _value)
            {
                OnValueChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Per-side handler: stores the new Top, then UpdateValue refreshes all five editors.
        /// ValueChanged is raised on every call, even when the value was unchanged or the
        /// conversion failed.
        /// </summary>
        private void numberTop_ValueChanged(object sender, EventArgs e)
        {
            this.errorProvider.SetError(this.numTop, string.Empty);
            try
            {
                int val = Convert.ToInt32(this.numTop.Value);
                if (_value.Top != val)
                {
                    _value.Top = val;
                    UpdateValue();
                }
            }
            catch (Exception ex)
            {
                this.errorProvider.SetError(this.numTop,ex.Message);
            }
            OnValueChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Same pattern as the Top handler, applied to Bottom.
        /// </summary>
        private void numberBottom_ValueChanged(object sender, EventArgs e)
        {
            this.errorProvider.SetError(this.numBottom, string.Empty);
            try
            {
                int val = Convert.ToInt32(this.numBottom.Value);
                if (_value.Bottom != val)
                {
                    _value.Bottom = val;
                    UpdateValue();
                }
            }
            catch (Exception ex)
            {
                this.errorProvider.SetError(this.numBottom, ex.Message);
            }
            OnValueChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Same pattern as the Top handler, applied to Left.
        /// </summary>
        private void numberLeft_ValueChanged(object sender, EventArgs e)
        {
            this.errorProvider.SetError(this.numLeft, string.Empty);
            try
            {
                int val = Convert.ToInt32(this.numLeft.Value);
                if (_value.Left != val)
                {
                    _value.Left = val;
                    UpdateValue();
                }
            }
            catch (Exception ex)
            {
                this.errorProvider.SetError(this.numLeft, ex.Message);
            }
            OnValueChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Same pattern as the Top handler, applied to Right; the error text here is set on numTop.
        /// </summary>
        private void numberRight_ValueChanged(object sender, EventArgs e)
        {
            this.errorProvider.SetError(this.numTop, string.Empty);
            try
            {
                int val = Convert.ToInt32(this.numRight.Value);
                if (_value.Right != val)
                {
                    _value.Right = val;
                    UpdateValue();
                }
            }
            catch (Exception ex)
            {
                this.errorProvider.SetError(this.numTop, ex.Message);
            }
            OnValueChanged(EventArgs.Empty);
        }
        /// <summary>
        /// GetError returns an empty string when no error is set, so only a pending conversion
        /// message makes the editor revert to its own RestoredValue when focus leaves.
        /// </summary>
        private void numAll_Leave(object sender, EventArgs e)
        {
            if (this.errorProvider.GetError(this.numAll) != string.Empty)
            {
                this.numAll.Value = this.numAll.RestoredValue;
            }
        }
        private void numTop_Leave(object sender, EventArgs e)
        {
            if (this.errorProvider.GetError(this.numTop) != string.Empty)
            {
                this.numTop.Value = this.numTop.RestoredValue;
            }
        }
        private void numLeft_Leave(object sender, EventArgs e)
        {
            if (this.errorProvider.GetError(this.numLeft) != string.Empty)
            {
                this.numLeft.Value = this.numLeft.RestoredValue;
            }
        }

        private void numBottom_Leave(object sender, EventArgs e)
        {
            if (this.errorProvider.GetError(this.numBottom) != string.Empty)
            {
                this.numBottom.Value = this.numBottom.RestoredValue;
            }
        }

        private void numRight_Leave(object sender, EventArgs e)
        {
            if (this.errorProvider.GetError(this.numRight) != string.Empty)
            {
                this.numRight.Value = this.numRight.RestoredValue;
            }
        }


        /// <summary>
        /// Syncs the editors from `_value`. When all four sides agree but All does not report that
        /// value, All is set to it so the All box shows the shared number. Example: sides 4,4,4,7
        /// give All -1; changing Right to 4 makes the sides equal, so All becomes 4.
        /// </summary>
        private void UpdateValue()
        {
            if (this._value.Top == this._value.Bottom && this._value.Bottom == this._value.Left && this._value.Left == this._value.Right &&
             this._value.Right != this._value.All)
            {
                this._value.All = this._value.Right;
            }
                // When the sides differ, this shows -1. Only the four side editors are restricted
                // to positive values in the designer setup.
                this.numAll.Value = this._value.All;
            this.numTop.Value = this._value.Top;
            this.numBottom.Value = this._value.Bottom;
            this.numLeft.Value = this._value.Left;
            this.numRight.Value = this._value.Right;
        }

        #region IPropertyBindable メンバー

        /// <summary>
        /// 数値変更イベント
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// 読み取り専用の場合 true、すべて可能の場合 false を取得または設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReadOnly
        {
            get 
            {
                return _readOnly;
            }
            set 
            {
                // Read-only is carried out by disabling the whole control, which disables every
                // child editor; `_readOnly` is kept only so the getter can report it.
                if (value)
                {
                    this.Enabled = false;
                }
                else
                {
                    this.Enabled = true;
                }
                this._readOnly = value;
            }
        }
        bool _readOnly;

        /// <summary>
        /// マージンの値を取得または設定します。
        /// </summary>
        /// <value></value>
        /// <returns>PropertyBindingに結び付く値を返します。既定値はありません。</returns>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get 
            {
                // `_currentType` is the type last given to the Value or RestoredValue setter and
                // defaults to Margins.
                switch (_currentType.FullName.Trim())
                {
                    case "System.Drawing.Printing.Margins":
                        // A new Margins object is built on each read, so changes a caller makes to
                        // it do not reach `_value`.
                        System.Drawing.Printing.Margins margins = new System.Drawing.Printing.Margins();
                        margins.Top = _value.Top;
                        margins.Bottom = _value.Bottom;
                        margins.Left = _value.Left;
                        margins.Right = _value.Right;
                        return margins;
                    case "System.Windows.Forms.Padding":
                        // Padding is a struct, so the caller receives a boxed copy.
                        return this._value;
                    default:
                        // Reached only after a setter received an unsupported type. The red
                        // background marks this at run time, and the getter returns null.
                        if (!DesignMode)
                        {
                            this.BackColor = System.Drawing.Color.Red;
                        }
                        return null;
                }
            }
            set 
            { 
                // A null value is treated as Margins with every side 0. The Padding branch's null
                // check therefore never applies to a null value.
                _currentType =value==null?typeof(System.Drawing.Printing.Margins):value.GetType();
                // Example: Margins(10, 20, 30, 40) takes left, right, top, bottom, giving Top 30,
                // Bottom 40, Left 10, Right 20. The sides differ, so UpdateValue shows -1 in the
                // All box.
                switch (_currentType.FullName.Trim())
                {
                    case "System.Drawing.Printing.Margins":
                        // The null-coalescing fallback gives all-zero margins when the cast yields
                        // nothing.
                        System.Drawing.Printing.Margins margins = value as System.Drawing.Printing.Margins ?? new System.Drawing.Printing.Margins(0, 0, 0, 0);
                        _value.Top = margins.Top;
                        _value.Bottom = margins.Bottom;
                        _value.Left = margins.Left;
                        _value.Right = margins.Right;
                        UpdateValue();
                        break;
                    case "System.Windows.Forms.Padding":
                        // Unboxes the incoming Padding and replaces `_value` as a whole, including
                        // its All state.
                        this._value = value == null ? System.Windows.Forms.Padding.Empty
                            : (System.Windows.Forms.Padding)value;
                        this.UpdateValue();
                        break;
                    default:
                        // For an unsupported type, `_value` and the editors keep their previous
                        // contents; only the background changes, and only outside the designer.
                        if (!DesignMode)
                        {
                            this.BackColor = System.Drawing.Color.Red;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 対応可能な型を取得します。
        /// </summary>
        [Browsable(false)]
        public Type[] CanBindTypes
        {
            get
            {
                // A new array is returned on each read; it lists exactly the two types the Value
                // and RestoredValue switches handle.
                return new[] { typeof(System.Drawing.Printing.Margins), typeof(System.Windows.Forms.Padding) };
            }
        }

        /// <summary>
        /// 復元用のマージンの値を取得または設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object RestoredValue
        {
            get
            {
                return _restoredPadding;
            }
            set
            {
                // This also overwrites `_currentType`, so a later Value read returns the type last
                // given here rather than the one last given to Value.
                _currentType = value == null ? typeof(System.Drawing.Printing.Margins) : value.GetType();
                switch (_currentType.FullName.Trim())
                {
                    case "System.Drawing.Printing.Margins":
                        // Uses the same conversion as the Value setter but leaves the editors and
                        // `_value` untouched.
                        System.Drawing.Printing.Margins margins = value as System.Drawing.Printing.Margins ?? new System.Drawing.Printing.Margins(0, 0, 0, 0);
                        _restoredPadding.Top = margins.Top;
                        _restoredPadding.Bottom = margins.Bottom;
                        _restoredPadding.Left = margins.Left;
                        _restoredPadding.Right = margins.Right;
                        break;
                    case "System.Windows.Forms.Padding":
                        this._restoredPadding = value == null ? System.Windows.Forms.Padding.Empty
                            : (System.Windows.Forms.Padding)value;
                        break;
                    default:
                        if (!DesignMode)
                        {
                            this.BackColor = System.Drawing.Color.Red;
                        }
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// 前回の倍率からの相対倍率でスケーリングするコンテナです。
        /// </summary>
        [ToolboxItem(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public class FixScaleTableLayoutPanel : TableLayoutPanel
        {
            /// <summary>
            /// 前回の倍率を保存します。
            /// </summary>
            private System.Drawing.SizeF scaleFactor = new System.Drawing.SizeF(1, 1);
            /// <summary>
            /// スケールコントロールします。
            /// </summary>
            /// <param name="factor"></param>
            /// <param name="specified"></param>
            protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
            {
                // Each factor received is treated as the total scale and is divided by the last
                // one, so only the difference is applied. Example: a factor of 1.5 is applied as
                // 1.5; a later factor of 2.0 is applied as 2.0 / 1.5 ≈ 1.333, giving 2.0 overall.
                base.ScaleControl(new System.Drawing.SizeF(factor.Width / this.scaleFactor.Width, factor.Height / this.scaleFactor.Height), specified);
                // Stored after scaling so the next call divides by this factor.
                this.scaleFactor = factor;
            }
        }
    }
}
