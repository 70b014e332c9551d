/*
 * The base settings class for drop-down pickers, recording which appearance values were overridden
 * and pushing only those onto a DropDownPicker when editing starts. Color fields start as
 * Color.Empty and the font as null, both meaning "unset". The getters replace these markers with
 * defaults from DropDownPicker, ScrollFieldPicker or ScrollField, so reading a property cannot
 * tell whether it was set; the ShouldSerializeX methods can. Each ShouldSerializeX and ResetX pair
 * tests and restores one marker. ShouldSerializeSelf ORs all the tests, ResetSelf calls all the
 * resets, and InitializeEditingControl uses the same tests, so the picker keeps its own defaults
 * for anything left unset. DateTimeDropDownPickerInfo overrides the three virtual Self and
 * Initialize methods and calls these first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan;
using GrapeCity.Win.Views;
using SrTemp = GrapeCity.Win.SR;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// 指定したテキストプロパティを持つ CellType の DropDownPicker をカスタマイズするために使用するクラスです。
    /// </summary>

    [Serializable]
    [TypeConverter(typeof(CellTypeExpandableObjectConverter))]
    public class DropDownPickerInfo
    {
        /// <summary>
        /// Color.Empty is the "unset" marker for every color field below. The getters substitute a
        /// default for it, and the ShouldSerialize methods test the raw field against it.
        /// </summary>
        private Color _backColor = Color.Empty;
        private Color _selectedBackColor = Color.Empty;
        private Color _singleBorderColor = Color.Empty;

        /// <summary>
        /// BorderStyle has no marker and starts at the picker default, so explicitly assigning the
        /// default value looks the same as never setting it.
        /// </summary>
        private BorderStyle _borderStyle = DropDownPicker.DEFAULT_BORDERSTYLE;
        /// <summary>
        /// FlatStyle has no ShouldSerialize or Reset pair. It is checked inline in
        /// ShouldSerializeSelf and always copied to the picker.
        /// </summary>
        private FlatStyle _flatStyle = FlatStyle.Standard;
        /// <summary>
        /// Null means no font override; the getter then returns DropDownPicker.DEFAULT_FONT.
        /// </summary>
        private System.Drawing.Font _font;

        private Color _buttonBackColor = Color.Empty;
        private Color _buttonForeColor = Color.Empty;
        /// <summary>
        /// This field has no initializer, so it starts at the enum's zero value. Its
        /// ShouldSerialize and Reset methods treat SelectionRenderMode.Border as the default.
        /// </summary>
        private SelectionRenderMode _selectionRenderMode;
        private Color _selectedForeColor = Color.Empty;
        private Color _foreColor = Color.Empty;
        private Color _selectedBorderColor = Color.Empty;

        internal DropDownPickerInfo()
        {
        }

        /// <summary>
        /// DropDownPicker のコントロールの背景色を取得または設定します。
        /// </summary>
        [SRDescription("DropDownPicker.BackColor")]

        public virtual Color BackColor
        {
            get
            {
                // For example, before any assignment this returns
                // DropDownPicker.DEFAULT_BACKCOLOR. After BackColor is set to opaque white, it
                // returns white and ShouldSerializeBackColor becomes true.
                if (this._backColor == Color.Empty)
                    return DropDownPicker.DEFAULT_BACKCOLOR;
                else
                    return this._backColor;
            }
            set
            {
                // Only BackColor and SingleBorderColor reject partial transparency, for example
                // Color.FromArgb(200, Color.Blue). Color.Empty passes because assigning it clears
                // the override. The other color properties accept any value.
                if (!value.IsEmpty && value.A < 255)
                {
                    throw new ArgumentException(SrTemp.GetString("ArgumentException.ColorException", new object[] { "BackColor" }));
                }
                this._backColor = value;
            }
        }

        /// <summary>
        /// DropDownPicker のコントロールの境界線の色を取得または設定します。
        /// </summary>
        [SRDescription("DropDownPicker.SingleBorderColor")]
        public virtual Color SingleBorderColor
        {
            get
            {
                if (this._singleBorderColor == Color.Empty)
                    return DropDownPicker.DEFAULT_BORDERCOLOR;
                else
                    return this._singleBorderColor;
            }
            set
            {
                if (!value.IsEmpty && value.A < 255)
                {
                    throw new ArgumentException(SrTemp.GetString("ArgumentException.ColorException", new object[] { "SingleBorderColor" }));
                }
                this._singleBorderColor = value;
            }
        }

        /// <summary>
        /// DropDownPicker のコントロールの選択されたアイテムの背景色を表す色を取得または設定します。
        /// </summary>
        [SRDescription("DropDownPicker.SelectedBackColor")]
        public virtual Color SelectedBackColor
        {
            get
            {
                // The selected background default comes from ScrollFieldPicker, not
                // DropDownPicker.
                if (this._selectedBackColor == Color.Empty)
                {
                    return ScrollFieldPicker.DEFAULT_SELECTEDBACKCOLOR;
                }
                return this._selectedBackColor;
            }
            set
            {
                this._selectedBackColor = value;
            }
        }

        /// <summary>
        /// DropDownPicker のコントロールのフォントを取得または設定します。
        /// </summary>
        [SRDescription("DropDownPicker.Font")]
        public Font Font
        {
            get
            {
                // When no font has been assigned, the shared default font object is returned.
                return (this._font ?? DropDownPicker.DEFAULT_FONT);
            }
            set
            {
                this._font = value;
            }
        }

        /// <summary>
        /// DropDownPicker のコントロールの境界線のスタイルを取得または設定します。
        /// </summary>
        [SRDescription("DropDownPicker.BorderStyle")]
        public BorderStyle BorderStyle
        {
            get
            {
                return this._borderStyle;
            }
            set
            {
                this._borderStyle = value;
            }

        }

        /// <summary>
        /// コントロールのフラット スタイル外観を取得または設定します。
        /// </summary>
        [SRDescription("DropDownPicker.FlatStyle")]
        [DefaultValue(FlatStyle.Standard)]
        public virtual FlatStyle FlatStyle
        {
            get
            {
                return this._flatStyle;
            }
            set
            {
                this._flatStyle = value;
            }
        }

        /// <summary>
        /// DropDownPicker のスクロールバーのボタンの背景色を取得または設定します。
        /// </summary>
        [SRDescription("DropDownPicker.ButtonBackColor")]
        public virtual Color ButtonBackColor
        {
            get
            {
                if (this._buttonBackColor == Color.Empty)
                    return DropDownPicker.DEFAULT_BUTTONBACKCOLOR;
                else
                    return this._buttonBackColor;
            }
            set
            {
                this._buttonBackColor = value;
            }
        }

        /// <summary>
        /// DropDownPicker のスクロールバーのボタンの前景色を取得または設定します。
        /// </summary>
        [SRDescription("DropDownPicker.ButtonForeColor")]
        public virtual Color ButtonForeColor
        {
            get
            {
                if (this._buttonForeColor == Color.Empty)
                    return DropDownPicker.DEFAULT_BUTTONFORECOLOR;
                else
                    return this._buttonForeColor;
            }
            set
            {
                this._buttonForeColor = value;
            }
        }

        /// <summary>
        /// セルに値が選択されている場合、選択状態を表示する方法を取得または設定します。
        /// </summary>
        [SRDescription("DropDownPicker.SelectionRenderMode")]
        public virtual SelectionRenderMode SelectionRenderMode
        {
            get
            {
                return this._selectionRenderMode;
            }
            set
            {
                this._selectionRenderMode = value;
            }
        }

        /// <summary>
        /// DropDownPicker のコントロールの、DropDownList 内で選択されたアイテムの前景色を取得または設定します。
        /// </summary>
        [SRDescription("DropDownPicker.SelectedForeColor")]
        public virtual Color SelectedForeColor
        {
            get
            {
                if (this._selectedForeColor == Color.Empty)
                {
                    // The item foreground defaults, both this one and ForeColor below, come from
                    // ScrollField.
                    return ScrollField.DEFAULT_SELECTEDFORECOLOR;
                }
                return this._selectedForeColor;
            }
            set
            {
                this._selectedForeColor = value;
            }
        }

        /// <summary>
        /// DropDownPicker のコントロールの、DropDownList 内でのアイテムの前景色を取得または設定します。
        /// </summary>
        [SRDescription("DropDownPicker.ForeColor")]
        public virtual Color ForeColor
        {
            get
            {
                if (this._foreColor == Color.Empty)
                {
                    return ScrollField.DEFAULT_FORECOLOR;
                }
                return this._foreColor;
            }
            set
            {
                this._foreColor = value;
            }
        }

        /// <summary>
        /// 選択されたアイテムの境界線を取得または設定します。
        /// BorderStyle の値が FormatEditorにも適用されます。
        /// </summary>
        [SRDescription("DropDownPicker.SelectedBorderColor")]
        public virtual Color SelectedBorderColor
        {
            get
            {
                if (this._selectedBorderColor == Color.Empty)
                {
                    return ScrollFieldPicker.DEFAULT_SELECTEDBORDERCOLOR;
                }
                return this._selectedBorderColor;

            }
            set
            {
                this._selectedBorderColor = value;
            }
        }


        /// <summary>
        /// The raw field must be tested here, because the BackColor getter never exposes the Empty
        /// marker.
        /// </summary>
        internal bool ShouldSerializeBackColor()
        {
            return this._backColor != Color.Empty;
        }

        internal void ResetBackColor()
        {
            this._backColor = Color.Empty;
        }

        internal bool ShouldSerializeSingleBorderColor()
        {
            return this._singleBorderColor != Color.Empty;
        }

        internal void ResetSingleBorderColor()
        {
            this._singleBorderColor = Color.Empty;
        }

        internal bool ShouldSerializeSelectedBackColor()
        {
            return (this._selectedBackColor != Color.Empty);
        }

        internal void ResetSelectedBackColor()
        {
            this._selectedBackColor = Color.Empty;
        }

        internal bool ShouldSerializeFont()
        {
            return this._font != null;
        }

        internal void ResetFont()
        {
            this._font = null;
        }

        /// <summary>
        /// Because BorderStyle has no marker, this compares against
        /// DropDownPicker.DEFAULT_BORDERSTYLE, and the reset below restores that same constant.
        /// </summary>
        internal bool ShouldSerializeBorderStyle()
        {
            return (this._borderStyle != DropDownPicker.DEFAULT_BORDERSTYLE);
        }

        internal void ResetBorderStyle()
        {
            this._borderStyle = DropDownPicker.DEFAULT_BORDERSTYLE;
        }

        internal bool ShouldSerializeButtonBackColor()
        {
            return this._buttonBackColor != Color.Empty;
        }

        internal void ResetButtonBackColor()
        {
            this._buttonBackColor = Color.Empty;
        }

        internal bool ShouldSerializeButtonForeColor()
        {
            return this._buttonForeColor != Color.Empty;
        }

        internal void ResetButtonForeColor()
        {
            this._buttonForeColor = Color.Empty;
        }

        /// <summary>
        /// Border is the value treated as default: any other mode counts as an override to save and
        /// to copy onto the picker.
        /// </summary>
        internal bool ShouldSerializeSelectionRenderMode()
        {
            return (this._selectionRenderMode != SelectionRenderMode.Border);
        }

        internal void ResetSelectionRenderMode()
        {
            this._selectionRenderMode = SelectionRenderMode.Border;
        }

        internal bool ShouldSerializeSelectedForeColor()
        {
            return this._selectedForeColor != Color.Empty;
        }

        internal void ResetSelectedForeColor()
        {
            this._selectedForeColor = Color.Empty;
        }

        internal bool ShouldSerializeForeColor()
        {
            return this._foreColor != Color.Empty;
        }

        internal void ResetForeColor()
        {
            this._foreColor = Color.Empty;
        }

        internal bool ShouldSerializeSelectedBorderColor()
        {
            return this._selectedBorderColor != Color.Empty;
        }

        internal void ResetSelectedBorderColor()
        {
            this._selectedBorderColor = Color.Empty;
        }

        /// <summary>
        /// Returns true if any single property is overridden. Subclasses extend this by ORing the
        /// base result with their own checks.
        /// </summary>
        internal virtual bool ShouldSerializeSelf()
        {
            return
            this.ShouldSerializeBackColor() ||
            this.ShouldSerializeSingleBorderColor() ||
            this.ShouldSerializeSelectedBackColor() ||
            this.ShouldSerializeFont() ||
            this.ShouldSerializeBorderStyle() ||
            this.FlatStyle != FlatStyle.Standard ||
            this.ShouldSerializeButtonBackColor() ||
            this.ShouldSerializeButtonForeColor() ||
            this.ShouldSerializeSelectionRenderMode() ||
            this.ShouldSerializeSelectedForeColor() ||
            this.ShouldSerializeForeColor() ||
            this.ShouldSerializeSelectedBorderColor();
        }

        /// <summary>
        /// Each value returns to its unset marker or default, so afterwards ShouldSerializeSelf
        /// returns false for this class.
        /// </summary>
        internal virtual void ResetSelf()
        {
            this.ResetBackColor();
            this.ResetSingleBorderColor();
            this.ResetSelectedBackColor();
            this.ResetFont();
            this.ResetBorderStyle();
            this.FlatStyle = FlatStyle.Standard;
            this.ResetButtonBackColor();
            this.ResetButtonForeColor();
            this.ResetSelectionRenderMode();
            this.ResetSelectedForeColor();
            this.ResetForeColor();
            this.ResetSelectedBorderColor();
        }

        /// <summary>
        /// The argument must be a DropDownPicker. Otherwise dpick is null, and the first guarded
        /// assignment throws once any value is overridden.
        /// </summary>
        internal virtual void InitializeEditingControl(object dropDownPickerValue)
        {
            DropDownPicker dpick = dropDownPickerValue as DropDownPicker;
            // Each value is assigned only when overridden, so unset properties leave the picker's
            // current value untouched rather than writing a default.
            if (this.ShouldSerializeBackColor())
            {
                dpick.BackColor = this._backColor;
            }
            if (this.ShouldSerializeSingleBorderColor())
            {
                dpick.SingleBorderColor = this._singleBorderColor;
            }
            if (this.ShouldSerializeSelectedBackColor())
            {
                dpick.SelectedBackColor = this._selectedBackColor;
            }
            if (this.ShouldSerializeFont())
            {
                dpick.Font = this._font;
            }
            if (this.ShouldSerializeBorderStyle())
            {
                dpick.BorderStyle = this._borderStyle;
            }
            // FlatStyle is copied unconditionally, even when it is Standard.
            dpick.FlatStyle = this._flatStyle;
            if (this.ShouldSerializeButtonBackColor())
            {
                dpick.ButtonBackColor = this._buttonBackColor;
            }
            if (this.ShouldSerializeButtonForeColor())
            {
                dpick.ButtonForeColor = this._buttonForeColor;
            }
            if (this.ShouldSerializeSelectionRenderMode())
            {
                // When the stored mode is Border, nothing is assigned, so the picker keeps
                // whatever selection mode it already has.
                dpick.SelectionRenderMode = this._selectionRenderMode;
            }
            if (this.ShouldSerializeSelectedForeColor())
            {
                dpick.SelectedForeColor = this._selectedForeColor;
            }
            if (this.ShouldSerializeForeColor())
            {
                dpick.ForeColor = this._foreColor;
            }
            if (this.ShouldSerializeSelectedBorderColor())
            {
                dpick.SelectedBorderColor = this._selectedBorderColor;
            }

        }

        /// <summary>
        /// MemberwiseClone copies every field of the runtime type. A DateTimeDropDownPickerInfo
        /// clone therefore carries its tab texts and colors too, and the Font instance is shared
        /// between copies.
        /// </summary>
        internal object Clone()
        {
            return this.MemberwiseClone();
        }
    }


}
