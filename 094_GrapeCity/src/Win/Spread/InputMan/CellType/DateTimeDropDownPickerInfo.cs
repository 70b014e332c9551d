/*
 * Holds date/time settings for a drop-down picker on top of the general picker settings it
 * inherits, and copies them onto a live picker when editing starts. Unset colors are kept as
 * Color.Empty and unset tab texts as null. The getters replace these markers with the
 * ScrollDateTimePicker defaults. The private ShouldSerialize and Reset pairs test and restore the
 * same markers. ShouldSerializeSelf, ResetSelf and InitializeEditingControl each extend the base
 * version and call it first, then handle the four local values and ShowPickers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.Win.Spread.InputMan;
using SrDateTimeDropDown = GrapeCity.Win.Spread.InputMan.CellType.DateTimeDropDownPicker.ScrollDateTimePicker;
using SrTemp = GrapeCity.Win.SR;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// DateTimeDropDownPickerInfo クラスは、テキストプロパティを持つ DateTimeCellType の DropDownPicker をカスタマイズするために使用します。
    /// </summary>

    [Serializable]
    [TypeConverter(typeof(CellTypeExpandableObjectConverter))]
    public class DateTimeDropDownPickerInfo : DropDownPickerInfo
    {
        /// <summary>
        /// Color.Empty here means no override; the getter then falls back to the picker default,
        /// and ShouldSerializeTabForeColor reports false.
        /// </summary>
        private Color _tabForeColor;
        private Color _headerBackColor;
        /// <summary>
        /// Unlike the other fields this has no marker value; it counts as overridden whenever it
        /// differs from PickerDisplayOptions.Both.
        /// </summary>
        private PickerDisplayOptions _showPickers;
        /// <summary>
        /// Null means no override. Any other string, including an empty one, is stored and returned
        /// unchanged, because only null triggers the default.
        /// </summary>
        private string _dateTabText;
        private string _timeTabText;

        internal DateTimeDropDownPickerInfo()
        {
        }

        /// <summary>
        /// DateDropDown のモードを指定する、およびそれを取得または設定する値を取得または設定します。
        /// </summary>

        [SRDescription("DropDownPicker.ShowPickers")]
        [DefaultValue(PickerDisplayOptions.Both)]
        public PickerDisplayOptions ShowPickers
        {
            get
            {
                return this._showPickers;
            }
            set
            {
                this._showPickers = value;
            }
        }

        /// <summary>
        /// タブの前景色を取得または設定します。
        /// </summary>
        [SRDescription("DropDownPicker.TabForeColor")]
        public Color TabForeColor
        {
            get
            {
                // The raw field is tested here, so callers read the picker default instead of
                // Color.Empty until a color is assigned.
                if (Color.Empty == this._tabForeColor)
                {
                    return SrDateTimeDropDown.DEFAULT_TABFORECOLOR;
                }
                return this._tabForeColor;
            }
            set
            {
                this._tabForeColor = value;
            }
        }

        /// <summary>
        /// ヘッダーの背景色を取得または設定します。
        /// </summary>
        [SRDescription("DropDownPicker.HeaderBackColor")]
        public Color HeaderBackColor
        {
            get
            {
                if (Color.Empty == this._headerBackColor)
                {
                    return SrDateTimeDropDown.DEFAULT_HEADERBACKCOLOR;
                }
                return this._headerBackColor;
            }
            set
            {
                // Colors with partial transparency are rejected, while Color.Empty passes because
                // it resets to the default. For example, Color.FromArgb(128, Color.Red) throws,
                // and an opaque red with alpha 255 is stored. TabForeColor has no such check.
                if (!value.IsEmpty && value.A < 255)
                {
                    throw new ArgumentException(SrTemp.GetString("ArgumentException.ColorException", new object[] { "HeaderBackColor" }));
                }
                this._headerBackColor = value;
            }
        }

        /// <summary>
        /// Date タブに表示されるテキストを取得または設定します。
        /// </summary>
        [SRDescription("DropDownPicker.DateTabText")]
        public string DateTabText
        {
            get
            {
                if (this._dateTabText == null)
                {
                    return SrDateTimeDropDown.DEFAULT_DATETABTEXT;
                }
                else
                {
                    return this._dateTabText;
                }
            }
            set
            {
                this._dateTabText = value;
            }
        }
        /// <summary>
        /// Time タブに表示されるテキストを取得または設定します。
        /// </summary>
        [SRDescription("DropDownPicker.TimeTabText")]
        public string TimeTabText
        {
            get
            {
                if (this._timeTabText == null)
                {
                    return SrDateTimeDropDown.DEFAULT_TIMETABTEXT;
                }
                else
                {
                    return this._timeTabText;
                }
            }
            set
            {
                this._timeTabText = value;
            }
        }

        /// <summary>
        /// These private ShouldSerializeX and ResetX methods follow the .NET designer naming
        /// convention, which finds them by reflection. They decide whether the property is
        /// persisted and whether Reset is offered in the property grid.
        /// </summary>
        private bool ShouldSerializeTabForeColor()
        {
            return this._tabForeColor != Color.Empty;
        }

        private void ResetTabForeColor()
        {
            this._tabForeColor = Color.Empty;
        }

        private bool ShouldSerializeHeaderBackColor()
        {
            return this._headerBackColor != Color.Empty;
        }

        private void ResetHeaderBackColor()
        {
            this._headerBackColor = Color.Empty;
        }

        private bool ShouldSerializeDateTabText()
        {
            return this._dateTabText != null;
        }

        private void ResetDateTabText()
        {
            this._dateTabText = null;
        }

        private bool ShouldSerializeTimeTabText()
        {
            return this._timeTabText != null;
        }

        private void ResetTimeTabText()
        {
            this._timeTabText = null;
        }

        /// <summary>
        /// Returns true when the base has any override or when any date/time value here differs
        /// from its unset state.
        /// </summary>
        internal override bool ShouldSerializeSelf()
        {
            return
                    base.ShouldSerializeSelf() ||
                    this.ShowPickers != PickerDisplayOptions.Both ||
                    this.ShouldSerializeTabForeColor() ||
                    this.ShouldSerializeHeaderBackColor() ||
                    this.ShouldSerializeDateTabText() ||
                    this.ShouldSerializeTimeTabText();
        }

        /// <summary>
        /// The base is reset first, then each local value is returned to its unset marker, and
        /// ShowPickers goes back to Both.
        /// </summary>
        internal override void ResetSelf()
        {
            base.ResetSelf();

            this.ShowPickers = PickerDisplayOptions.Both;
            this.ResetTabForeColor();
            this.ResetHeaderBackColor();
            this.ResetDateTabText();
            this.ResetTimeTabText();
        }

        /// <summary>
        /// The base copies the general picker settings first, so the date/time values below are
        /// applied after them.
        /// </summary>
        internal override void InitializeEditingControl(object dropDownPickerValue)
        {
            base.InitializeEditingControl(dropDownPickerValue);

            // The argument must be a DateTimeDropDownPicker. Otherwise dpick is null and the next
            // assignment throws a NullReferenceException.
            DateTimeDropDownPicker dpick = dropDownPickerValue as DateTimeDropDownPicker;

            // ShowPickers is always assigned, while the values below are copied only when
            // overridden, so the picker keeps its own defaults for the rest.
            dpick.ShowPickers = this._showPickers;
            if (this.ShouldSerializeTabForeColor())
            {
                dpick.TabForeColor = this._tabForeColor;
            }
            if (this.ShouldSerializeHeaderBackColor())
            {
                dpick.HeaderBackColor = this._headerBackColor;
            }
            if (this.ShouldSerializeDateTabText())
            {
                dpick.DateTabText = this._dateTabText;
            }
            if (this.ShouldSerializeTimeTabText())
            {
                dpick.TimeTabText = this._timeTabText;
            }
        }
    }

}
