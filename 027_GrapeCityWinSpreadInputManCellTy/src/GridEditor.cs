/*
 * Edits a calendar's grid lines: the preview calendar's Lines object holds the working state, and
 * each of the seven line buttons toggles one line of it using the current pen, which is the style
 * from the list box and the color from the color box. The Value setter loads a Grid into the
 * preview and calls UpdateEditorState to reset the pen and sync the buttons and the vertical-flag
 * combo box. After that, the change handlers edit the preview and raise ValueChanged. The
 * _isChangedByUser flag is cleared around programmatic control writes so their change events do
 * not feed back into the preview, and on focus the current value is copied into RestoredValue as a
 * snapshot.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.IO;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// グリッド線を編集するエディタです。
    /// </summary>
    internal partial class GridEditor : UserControl, IPropertyBindable
    {
        #region Property: Canbindtype
        /// <summary>
        /// プロパティバインドをサポートするタイプを取得します。
        /// </summary>
        [Browsable(false)]
        public Type[] CanBindTypes
        {
            // A new one-element array is built on each call, so changing a returned array has no
            // effect on later calls.
            get { return new[] { typeof(Grid) }; }
        }

        /// <summary>
        /// リストア対象の値
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object RestoredValue
        {
            // Returns the snapshot grid itself, not a copy, so changing the returned object
            // changes the stored snapshot.
            get
            {
                return _storedGrid;
            }

            set
            {
                // value must be a non-null Grid: the cast throws for any other type, and a null
                // value fails on the next line.
                Grid _lastValue = (Grid)value;
                // Each Line is rebuilt from its style and color, and _storedGrid keeps its own
                // object, so it is never replaced by the passed grid.
                _storedGrid.Top = new Line(_lastValue.Top.Style, _lastValue.Top.Color);
                _storedGrid.Bottom = new Line(_lastValue.Bottom.Style, _lastValue.Bottom.Color);
                _storedGrid.Right = new Line(_lastValue.Right.Style, _lastValue.Right.Color);
                _storedGrid.Left = new Line(_lastValue.Left.Style, _lastValue.Left.Color);
                _storedGrid.Horizontal = new Line(_lastValue.Horizontal.Style, _lastValue.Horizontal.Color);
                _storedGrid.Vertical = new Line(_lastValue.Vertical.Style, _lastValue.Vertical.Color);
                _storedGrid.Separator = new Line(_lastValue.Separator.Style, _lastValue.Separator.Color);
                _storedGrid.VerticalFlag = _lastValue.VerticalFlag;
            }
        }
        #endregion

        #region Private Methods

        #region Method:UpdateEditorState
        /// <summary>
        /// エディタの状態を更新します。
        /// </summary>
        private void UpdateEditorState()
        {
            // Cleared first so that the control writes below, which can raise change events,
            // return early in their handlers instead of changing the preview or raising this
            // editor's ValueChanged.
            this._isChangedByUser = false;
            // The pen is reset to Single in GrayText each time a value is loaded, so the first
            // button click after Value is set draws with that pen.
            this._lineStyle = LineStyle.Single;
            this._lineColor = SystemColors.GrayText;
            this.colorComboBox.Value = this._lineColor;
            this.lineStyleListBox.LineColor = this._lineColor;
            this.lineStyleListBox.SelectedItem = this._lineStyle;

            //縦揃え
            cmbVerticalFlag.SelectedItem = calendarPreview.Lines.VerticalFlag.ToString();

            // A button is checked when its line has any style other than None. For example, Top =
            // None leaves lineButtonTop unchecked, and Top = Single in red checks it.
            this.lineButtonTop.CheckState =
                (calendarPreview.Lines.Top.Style == LineStyle.None) ? CheckState.Unchecked : CheckState.Checked;
            this.lineButtonBottom.CheckState =
                (calendarPreview.Lines.Bottom.Style == LineStyle.None) ? CheckState.Unchecked : CheckState.Checked;
            this.lineButtonRight.CheckState =
                (calendarPreview.Lines.Right.Style == LineStyle.None) ? CheckState.Unchecked : CheckState.Checked;
            this.lineButtonLeft.CheckState =
                (calendarPreview.Lines.Left.Style == LineStyle.None) ? CheckState.Unchecked : CheckState.Checked;
            this.lineButtonHorizontal.CheckState =
                (calendarPreview.Lines.Horizontal.Style == LineStyle.None) ? CheckState.Unchecked : CheckState.Checked;
            this.lineButtonVertical.CheckState =
                (calendarPreview.Lines.Vertical.Style == LineStyle.None) ? CheckState.Unchecked : CheckState.Checked;
            this.lineButtonSeparator.CheckState =
                (calendarPreview.Lines.Separator.Style == LineStyle.None) ? CheckState.Unchecked : CheckState.Checked;
            // Until this runs, every handler ignores user edits, so it has to stay the last step.
            this._isChangedByUser = true;
        }
        #endregion

        #region Method: OnValueChanged
        /// <summary>
        /// 編集中に入力ボックスの値が変わると発生します。
        /// </summary>
        /// <param name="e">イベントの情報を含む <see cref="EventArgs" />。</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            // Each caller raises this only after the preview has been updated, so a subscriber
            // reading Value sees the new lines.
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, e);
            }
        }
        #endregion

        #region Event : lineStyleListBox_SelectedIndexChanged
        /// <summary>
        /// 線種リストの選択が変わると呼び出されます。
        /// </summary>
        /// <param name="sender"> イベントが発生したコンポーネント。</param>
        /// <param name="e">イベントのデータを格納している <see cref="EventArgs" />。</param>
        private void lineStyleListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips selection changes made by UpdateEditorState, so loading a value does not
            // change the pen.
            if (!this._isChangedByUser) return;

            // An index of -1 means nothing is selected. In that case Single is reselected instead
            // of recording an empty selection.
            if (this.lineStyleListBox.SelectedIndex >= 0)
            {
                this._lineStyle = (LineStyle)this.lineStyleListBox.SelectedItem;
            }
            else
            {
                this.lineStyleListBox.SelectedItem = LineStyle.Single;
            }
        }

        #endregion

        #region Event : _colorComboBox_ValueChanged
        /// <summary>
        /// 編集中に入力ボックスの値が変わると発生します。
        /// </summary>
        /// <param name="sender"> イベントが発生したコンポーネント。</param>
        /// <param name="e">イベントの情報を含む <see cref="EventArgs" />。</param>
        private void colorComboBox_ValueChanged(object sender, EventArgs e)
        {
            // Skips the reset to GrayText done by UpdateEditorState.
            if (!this._isChangedByUser) return;
            // Only edits that the color box flags as Modified are applied. Because Modified is
            // reset afterwards, a later ValueChanged without a new edit is ignored.
            if (this.colorComboBox.Modified)
            {
                try
                {
                    // The error is cleared before the read so that a successful read leaves no
                    // stale message. If Value is not a Color, the cast throws, the message is
                    // shown and _lineColor keeps its previous color.
                    this.errorProvider1.SetError(this.colorComboBox, string.Empty);
                    this._lineColor = (Color)this.colorComboBox.Value;
                    // Only the pen and the list's sample color change here. Lines already drawn
                    // keep their colors until their buttons are clicked again.
                    this.lineStyleListBox.LineColor = this._lineColor;
                    this.colorComboBox.Modified = false;
                }
                catch (Exception ex)
                {
                    this.errorProvider1.SetError(this.colorComboBox, ex.Message);
                }
            }
        }
        #endregion

        #region Event : linebutton_CheckedChanged

        /// <summary>
        /// 編集中に入力ボックスの値が変わると発生します。
        /// </summary>
        /// <param name="sender"> イベントが発生したコンポーネント。</param>
        /// <param name="e">イベントの情報を含む <see cref="EventArgs" />。</param>
        private void lineButtonTop_CheckedChanged(object sender, EventArgs e)
        {
            // The button has already toggled itself when this fires, and the code below replaces
            // that state with its own decision.
            if (!this._isChangedByUser) return;
            // Cleared so that the CheckState write below, which raises CheckedChanged again,
            // returns at the guard instead of toggling the line a second time.
            this._isChangedByUser = false;

            // Clicking a line that already uses the current pen removes it; any other click draws
            // the line with the pen. With the pen Single/GrayText, Top = Single/GrayText becomes
            // None and unchecked. Top = None or Single/Red becomes Single/GrayText and checked, so
            // clicking a checked button with a new color recolors the line rather than removing
            // it.
            if ((this._lineStyle == this.calendarPreview.Lines.Top.Style) &&
                (this._lineColor == this.calendarPreview.Lines.Top.Color))
            {
                this.lineButtonTop.CheckState = CheckState.Unchecked;
                this.calendarPreview.Lines.Top =
                    new Line(LineStyle.None, Color.Empty);
            }
            else
            {
                this.lineButtonTop.CheckState = CheckState.Checked;
                this.calendarPreview.Lines.Top =
                    new Line(this._lineStyle, this._lineColor);
            }
            this._isChangedByUser = true;
            // Raised on both branches, whether the line was removed or drawn.
            this.OnValueChanged(e);
        }

        /// <summary>
        /// 編集中に入力ボックスの値が変わると発生します。
        /// </summary>
        /// <param name="sender"> イベントが発生したコンポーネント。</param>
        /// <param name="e">イベントの情報を含む <see cref="EventArgs" />。</param>
        private void lineButtonHorizontal_CheckedChanged(object sender, EventArgs e)
        {
            // Applies the same toggle rule as lineButtonTop_CheckedChanged to the Horizontal line.
            if (!this._isChangedByUser) return;
            this._isChangedByUser = false;
            if ((this._lineStyle == this.calendarPreview.Lines.Horizontal.Style) &&
                (this._lineColor == this.calendarPreview.Lines.Horizontal.Color))
            {
                this.lineButtonHorizontal.CheckState = CheckState.Unchecked;
                this.calendarPreview.Lines.Horizontal =
                    new Line(LineStyle.None, Color.Empty);
            }
            else
            {
                this.lineButtonHorizontal.CheckState = CheckState.Checked;
                this.calendarPreview.Lines.Horizontal =
                    new Line(this._lineStyle, this._lineColor);
            }
            this._isChangedByUser = true;
            this.OnValueChanged(e);
        }

        /// <summary>
        /// 編集中に入力ボックスの値が変わると発生します。
        /// </summary>
        /// <param name="sender"> イベントが発生したコンポーネント。</param>
        /// <param name="e">イベントの情報を含む <see cref="EventArgs" />。</param>
        private void lineButtonBottom_CheckedChanged(object sender, EventArgs e)
        {
            // Applies the same toggle rule as lineButtonTop_CheckedChanged to the Bottom line.
            if (!this._isChangedByUser) return;
            this._isChangedByUser = false;

            if ((this._lineStyle == this.calendarPreview.Lines.Bottom.Style) &&
                (this._lineColor == this.calendarPreview.Lines.Bottom.Color))
            {
                this.lineButtonBottom.CheckState = CheckState.Unchecked;
                this.calendarPreview.Lines.Bottom =
                    new Line(LineStyle.None, Color.Empty);
            }
            else
            {
                this.lineButtonBottom.CheckState = CheckState.Checked;
                this.calendarPreview.Lines.Bottom =
                    new Line(this._lineStyle, this._lineColor);
            }
            this._isChangedByUser = true;
            this.OnValueChanged(e);
        }

        /// <summary>
        /// 編集中に入力ボックスの値が変わると発生します。
        /// </summary>
        /// <param name="sender"> イベントが発生したコンポーネント。</param>
        /// <param name="e">イベントの情報を含む <see cref="EventArgs" />。</param>
        private void lineButtonLeft_CheckedChanged(object sender, EventArgs e)
        {
            // Applies the same toggle rule as lineButtonTop_CheckedChanged to the Left line.
            if (!this._isChangedByUser) return;

            this._isChangedByUser = false;
            if ((this._lineStyle == this.calendarPreview.Lines.Left.Style) &&
                (this._lineColor == this.calendarPreview.Lines.Left.Color))
            {
                this.lineButtonLeft.CheckState = CheckState.Unchecked;
                this.calendarPreview.Lines.Left =
                    new Line(LineStyle.None, Color.Empty);
            }
            else
            {
                this.lineButtonLeft.CheckState = CheckState.Checked;
                this.calendarPreview.Lines.Left =
                    new Line(this._lineStyle, this._lineColor);
            }
            this._isChangedByUser = true;
            this.OnValueChanged(e);
        }

        /// <summary>
        /// 編集中に入力ボックスの値が変わると発生します。
        /// </summary>
        /// <param name="sender"> イベントが発生したコンポーネント。</param>
        /// <param name="e">イベントの情報を含む <see cref="EventArgs" />。</param>
        private void lineButtonVertical_CheckedChanged(object sender, EventArgs e)
        {
            // Applies the same toggle rule as lineButtonTop_CheckedChanged to the Vertical line.
            if (!this._isChangedByUser) return;

            this._isChangedByUser = false;
            if ((this._lineStyle == this.calendarPreview.Lines.Vertical.Style) &&
                (this._lineColor == this.calendarPreview.Lines.Vertical.Color))
            {
                this.lineButtonVertical.CheckState = CheckState.Unchecked;
                this.calendarPreview.Lines.Vertical =
                    new Line(LineStyle.None, Color.Empty);
            }
            else
            {
                this.lineButtonVertical.CheckState = CheckState.Checked;
                this.calendarPreview.Lines.Vertical =
                    new Line(this._lineStyle, this._lineColor);
            }
            this._isChangedByUser = true;
            this.OnValueChanged(e);
        }

        /// <summary>
        /// 編集中に入力ボックスの値が変わると発生します。
        /// </summary>
        /// <param name="sender"> イベントが発生したコンポーネント。</param>
        /// <param name="e">イベントの情報を含む <see cref="EventArgs" />。</param>
        private void lineButtonRight_CheckedChanged(object sender, EventArgs e)
        {
            // Applies the same toggle rule as lineButtonTop_CheckedChanged to the Right line.
            if (!this._isChangedByUser) return;

            this._isChangedByUser = false;
            if ((this._lineStyle == this.calendarPreview.Lines.Right.Style) &&
                (this._lineColor == this.calendarPreview.Lines.Right.Color))
            {
                this.lineButtonRight.CheckState = CheckState.Unchecked;
                this.calendarPreview.Lines.Right =
                    new Line(LineStyle.None, Color.Empty);
            }
            else
            {
                this.lineButtonRight.CheckState = CheckState.Checked;
                this.calendarPreview.Lines.Right =
                    new Line(this._lineStyle, this._lineColor);
            }
            this._isChangedByUser = true;
            this.OnValueChanged(e);
        }

        /// <summary>
        /// 編集中に入力ボックスの値が変わると発生します。
        /// </summary>
        /// <param name="sender"> イベントが発生したコンポーネント。</param>
        /// <param name="e">イベントの情報を含む <see cref="EventArgs" />。</param>
        private void lineButtonSeparator_CheckedChanged(object sender, EventArgs e)
        {
            // Applies the same toggle rule as lineButtonTop_CheckedChanged to the Separator line,
            // which uses the Center glyph like the Horizontal button.
            if (!this._isChangedByUser) return;
            this._isChangedByUser = false;
            if ((this._lineStyle == this.calendarPreview.Lines.Separator.Style) &&
                (this._lineColor == this.calendarPreview.Lines.Separator.Color))
            {
                this.lineButtonSeparator.CheckState = CheckState.Unchecked;
                this.calendarPreview.Lines.Separator =
                    new Line(LineStyle.None, Color.Empty);
            }
            else
            {
                this.lineButtonSeparator.CheckState = CheckState.Checked;
                this.calendarPreview.Lines.Separator =
                    new Line(this._lineStyle, this._lineColor);
            }
            this._isChangedByUser = true;
            this.OnValueChanged(e);
        }
        #endregion

        #region 縦揃え

        /// <summary>
        /// 編集中に入力ボックスの値が変わると発生します。
        /// </summary>
        /// <param name="sender"> イベントが発生したコンポーネント。</param>
        /// <param name="e">イベントの情報を含む <see cref="EventArgs" />。</param>
        private void cmbVerticalFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Unlike the line buttons, this handler writes to no control, so the guard is only
            // checked and never cleared.
            if (!_isChangedByUser) return;
            // The combo box items are the VerticalFlags names added in the constructor, so parsing
            // the selected name gives back the matching enum value.
            calendarPreview.Lines.VerticalFlag = (VerticalFlags)Enum.Parse(typeof(VerticalFlags), cmbVerticalFlag.SelectedItem.ToString());
            OnValueChanged(e);
        }
        #endregion

        #endregion

        #region EventHandler

        #region Event: OnEnter
        /// <summary>
        /// <see cref="Control.Enter" /> を発生させます。
        /// </summary>
        /// <param name="e">イベントのデータを格納している <see cref="EventArgs" />。</param>
        protected override void OnEnter(EventArgs e)
        {
            // After the base Enter handling, the grid as it stands on entry is saved as the
            // snapshot.
            base.OnEnter(e);

            // The Value getter first copies the preview lines into _value, and the RestoredValue
            // setter then copies them into _storedGrid. The line buttons later assign new Line
            // values to the preview, which leaves the snapshot unchanged.
            this.RestoredValue = this.Value;
        }
        #endregion

        #region Event: colorComboBox_ErrorDisappered
        /// <summary>
        /// 在 <see cref="IDataValidation.ErrorDisappeared" /> 被触发时方法将被调用。
        /// </summary>
        /// <param name="sender"> The object that raised the event.</param>
        /// <param name="e"> An <see cref="EventArgs" /> containing the event data.</param>
        private void colorComboBox_ErrorDisappered(object sender, EventArgs e)
        {
            // Clears the indicator once the color box reports that its error has gone.
            this.errorProvider1.SetError(this.colorComboBox, "");
        }
        #endregion

        #region Event: colorComboBox_ErrorRaised
        /// <summary>
        /// 在 <see cref="IDataValidation.ErrorRaised" /> 被触发时方法将被调用。
        /// </summary>
        /// <param name="sender"> The object that raised the event.</param>
        /// <param name="e"> An <see cref="ErrorEventArgs" /> containing the event data.</param>
        private void colorComboBox_ErrorRaised(object sender, ErrorEventArgs e)
        {
            // Shows the message of the exception carried by the event next to the color box.
            this.errorProvider1.SetError(this.colorComboBox, e.GetException().Message);
        }
        #endregion

        #region Event: colorComboBox_Leave
        /// <summary>
        /// 当控件失去焦点时方法将被调用.
        /// </summary>
        /// <param name="sender"> The object that raised the event.</param>
        /// <param name="e"> An <see cref="EventArgs" /> containing the event data.</param>
        private void colorComboBox_Leave(object sender, EventArgs e)
        {
            // GetError returns an empty string when no error is set, so this branch runs only
            // while an error is showing.
            if (this.errorProvider1.GetError(this.colorComboBox) != string.Empty)
            {
                // Leaving with an invalid entry reverts the box to the color box's own
                // RestoredValue and clears the message, so focus does not leave with an error
                // displayed.
                this.colorComboBox.Value = this.colorComboBox.RestoredValue;
                this.errorProvider1.SetError(this.colorComboBox, string.Empty);
            }
        }
        #endregion

        #endregion
    }
}
