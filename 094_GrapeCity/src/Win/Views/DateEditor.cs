/*
 * Implements a date editor for a spreadsheet cell with two input styles: segmented fields, or a
 * single free-text entry when the field collection is empty. The nullable value lives in one
 * shared DateTimeEntitySet, and most changes run as lambdas inside
 * SegmentsActionExecutor.ExecuteAction. The executor's before and after hooks compare the value
 * and raise ValueChanged and then NumberChanged. Spinning, recommended-value entry, segment
 * validation and property changes all go through ValidateValue and then
 * UpdateValueWhenValidatedFailed or RestoreValueTo. Those methods clamp, clear or restore the
 * value against MinValueByUser and MaxValueByUser, according to MaxMinBehavior. The
 * AttributeTextChangedByValue flag is set while text is written from a value, so the text-changed
 * handler does not parse that text back into the value.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Text;
using GrapeCity.Win.Value.Date;
using System.ComponentModel;
using System.Drawing.Design;

namespace GrapeCity.Win.Views
{
    internal class DateEditor : FieldsEditor
    {

        public DateEditor()
        {
            // The panel and its alternate-text manager are created together because the manager is
            // bound to this panel instance. The collection subscription made here is removed again
            // in Dispose.
            _displayPanel = new DateDisplayFieldPanel(this);
            _displayAlternateTextManager = new DateDisplayAlternateTextManager(this, _displayPanel);
            this._displayPanel.DisplayFields.CollectionChanged += this.DisplayFields_CollectionChanged;
        }

        protected override void Dispose(bool disposing)
        {
            // The handler is detached before the panel is disposed, so a disposed panel never
            // calls back into this editor.
            if (disposing && _displayPanel != null)
            {
                this._displayPanel.DisplayFields.CollectionChanged -= this.DisplayFields_CollectionChanged;
                _displayPanel.Dispose();
            }

            base.Dispose(disposing);
        }

        public event EventHandler ValueChanged;

        public event EventHandler NumberChanged;

        #region Properties

        /// <summary>
        /// Created on first access, so every caller shares one instance, including the executor
        /// built in CreateSegmentsActionExecutor.
        /// </summary>
        internal DateTimeEntitySet DateTimeEntitySet
        {
            get
            {
                if (_dateTimeEntitySet == null)
                    _dateTimeEntitySet = new DateTimeEntitySet();
                return _dateTimeEntitySet;
            }
        }

        public override DisplayPanel DisplayPanel
        {
            get
            {
                return _displayPanel;
            }
        }

        internal DateDisplayFieldPanel DisplayFieldsPanel
        {
            get { return _displayPanel; }
        }

        public DateDisplayFieldCollection DisplayFields
        {
            // The cast yields null if the panel's collection is some other collection type.
            get { return DisplayFieldsPanel.DisplayFields as DateDisplayFieldCollection; }
        }

        public override DisplayAlternateTextManager DisplayAlternateTextManager
        {
            get { return _displayAlternateTextManager; }
        }

        public DateTime? Value
        {
            get { return DateTimeEntitySet.Value; }
            set
            {
                // The whole update runs as one executor action, so the before and after hooks can
                // detect the change and raise ValueChanged and NumberChanged once.
                SegmentsActionExecutor.ExecuteAction((segments, context) =>
                {
                    // With no fields the editor works in simple text mode, so the value must also
                    // be written out as text, using the container's SimpleModeFormat.
                    if (Fields.Count <= 0)
                    {
                        if (value.HasValue)
                        {
                            string text = CalendarHelper.GetDateTimeString(value.Value, (this.Container as Spread.InputMan.CellType.GcDateTime).SimpleModeFormat);
                            segments.SetText(ref text);
                            // Marks this text as coming from the value, so
                            // SegmentsActionExecutor_TextChanged does not parse it back into the
                            // value.
                            Attributes[AttributeTextChangedByValue] = true;
                        }
                        else
                        {
                            segments.Clear();
                        }
                    }

                    // Clearing the value while no recommended value is set puts the entity set
                    // back on its default, so later input does not start from a stale default.
                    if (!value.HasValue && !_recommendedValueSetting.HasValue)
                    {
                        UseDefaultValue();
                    }

                    DateTimeEntitySet.Value = value;
                    (segments as Segments).ResetDefaultSelection();
                }, true, true);
                // Cleared outside the action, so the flag stays set for every text-changed
                // callback the action triggers.
                Attributes[AttributeTextChangedByValue] = false;
            }
        }

        /// <summary>
        /// Sets the value directly, without SegmentsActionExecutor, so the before and after hooks
        /// that raise ValueChanged are not run by this method. In simple mode it formats with the
        /// default GetDateTimeString overload, not the container's SimpleModeFormat.
        /// </summary>
        internal void SetValueFast(DateTime? value)
        {
            if (Fields.Count <= 0)
            {
                if (value.HasValue)
                {
                    string text = CalendarHelper.GetDateTimeString(value.Value);
                    this.Segments.SetText(ref text);
                    Attributes[AttributeTextChangedByValue] = true;
                }
                else
                {
                    this.Segments.Clear();
                }
            }
            // The flag set above is not reset here; it stays set until another path such as the
            // Value setter or OnFieldsCollectionChanged clears it.
            DateTimeEntitySet.Value = value;

            // Because the executor is bypassed, literal display and both alternate-text checks are
            // refreshed by hand to match the new value.
            new ShowLiteralsAction(ShowLiterals).Execute(this.Segments, null);
            AlternateTextManager.CheckConditionToShowAlternateText();
            DisplayAlternateTextManager.CheckConditionToShowAlternateText();

            // The display holder is shown only when it has content, so an empty one never covers
            // the editor.
            if (DisplayAlternateTextManager.AlternateTextHolder.IsEmpty)
            {
                DisplayAlternateTextManager.AlternateTextHolder.Hide();
            }
            else
            {
                DisplayAlternateTextManager.AlternateTextHolder.Show();
            }
        }

        public DateTime? RecommendedValue
        {
            get { return _recommendedValueSetting; }
            set
            {
                // When the stored setting is null the body always runs, so assigning null again
                // still resets to the default and repaints.
                if (!_recommendedValueSetting.HasValue || _recommendedValueSetting != value)
                {
                    _recommendedValueSetting = value;
                    // A non-null value becomes the entity set's DefaultValue. A null value falls
                    // back to UseDefaultValue, as in ResetRecommendedValue.
                    SegmentsActionExecutor.ExecuteAction((segments, context) =>
                    {
                        if (value.HasValue)
                        {
                            DateTimeEntitySet.DefaultValue = value.Value;
                        }
                        else
                        {
                            UseDefaultValue();
                        }
                    }, false, true, false);
                    // A relayout and repaint is needed only when the recommended text is actually
                    // visible.
                    if (ShowRecommendedValue)
                    {
                        PerformLayout();
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Encodes the value as a 14-digit number in the fixed order year, month, day, hour,
        /// minute, second, as given by DateTimeLongFormat. A null value reads as 0.
        /// </summary>
        public long Number
        {
            get
            {
                if (Value.HasValue)
                {
                    return long.Parse(Value.Value.ToString(DateTimeLongFormat, System.Globalization.CultureInfo.CurrentCulture));
                }

                return 0;
            }
            set
            {
                DateTime dateTime;
                try
                {
                    // Zero is the one encoding of "no value", so it clears the editor instead of
                    // being parsed.
                    if (value == 0)
                    {
                        this.Value = null;
                    }
                    else
                    {
                        // Short numbers are zero-padded on the left to 14 digits. For example,
                        // 1011 becomes 00000000001011; its year, month and day digits are all
                        // zero, so ParseExact fails and the FormatException is rethrown as an
                        // ArgumentException.
                        string strFormatText = value.ToString().PadLeft(DateTimeLongFormat.Length, '0');
                        dateTime = DateTime.ParseExact(strFormatText, DateTimeLongFormat, System.Globalization.CultureInfo.CurrentCulture);
                        // The parsed value takes the Kind the entity set currently uses, so
                        // assigning a Number does not change the value's DateTimeKind.
                        this.Value = DateTime.SpecifyKind(dateTime, DateTimeEntitySet.CurrentValueKind);
                    }
                }
                catch (FormatException ex)
                {
                    throw new ArgumentException(ex.Message, ex);
                }
            }
        }

        public bool IsInvalidText
        {
            // True when some input exists but does not form a complete date, for example when only
            // some fields are filled. An empty editor is not counted as invalid.
            get { return (!this.Value.HasValue) && this.InputStatus != InputStatus.Empty; }
        }

        public bool ShowRecommendedValue
        {
            get { return _showRecommendedValue; }
            set
            {
                if (_showRecommendedValue != value)
                {
                    _showRecommendedValue = value;
                    PerformLayout();
                    Refresh();
                }
            }
        }

        internal virtual bool CanShowRecommendedValue
        {
            get
            {
                // Unfixed mode never shows recommended text, even when ShowRecommendedValue is on.
                if (FieldsEditMode == FieldsEditMode.Unfixed)
                {
                    return false;
                }
                // Simple text mode, which has no fields, has no per-field recommended text to
                // show.
                return ShowRecommendedValue && Fields.Count > 0;
            }
        }

        internal string RecommendedText
        {
            get
            {
                // Date input fields contribute their recommended text, while every other field
                // contributes its current text, so literals and separators stay in place.
                StringBuilder builder = new StringBuilder();
                foreach (Field @field in Fields)
                {
                    //only show recommended value for date input field
                    if (@field is DateInputField dateField)
                    {
                        builder.Append(dateField.RecommendedText);
                    }
                    else
                    {
                        //others just use its own text
                        builder.Append(@field.Text);
                    }
                }
                return builder.ToString();
            }
        }

        public FieldsEditMode FieldsEditMode
        {
            get { return _fieldsEditMode; }
            set
            {
                if (_fieldsEditMode != value)
                {
                    // Switching modes reconfigures the segments, so the current value is captured
                    // first and written back after the new settings apply.
                    SegmentsActionExecutor.ExecuteAction((segments, context) =>
                    {
                        DateTime? dateTime = DateTimeEntitySet.Value;
                        _fieldsEditMode = value;
                        if (segments is DateSegments dateSegments)
                        {
                            // LeftSide and RightSide both keep a fixed length and differ only in
                            // entry direction. Unfixed enters from the right with a variable
                            // length.
                            switch (value)
                            {
                                case FieldsEditMode.LeftSide:
                                    dateSegments.RightToLeft = false;
                                    dateSegments.FixLength = true;
                                    break;
                                case FieldsEditMode.RightSide:
                                    dateSegments.RightToLeft = true;
                                    dateSegments.FixLength = true;
                                    break;
                                case FieldsEditMode.Unfixed:
                                    dateSegments.RightToLeft = true;
                                    dateSegments.FixLength = false;
                                    break;
                                default:
                                    // An undefined enum value throws from inside the action, after
                                    // _fieldsEditMode has already been assigned.
                                    throw new InvalidEnumArgumentException("value", (int)value, typeof(FieldsEditMode));
                            }
                            dateSegments.ResetDefaultSelection();
                        }
                        if (dateTime.HasValue)
                        {
                            DateTimeEntitySet.Value = dateTime;
                        }
                        // The new mode can change whether min/max validation is enabled, so the
                        // value is rechecked against the user bounds.
                        UpdateValueForInterfaceChanged(this.Value, true);
                    }, false, true, false);
                    // The viewport is refreshed after the action completes, so it sees the
                    // reconfigured segments.
                    UpdateViewport();
                }
            }
        }

        public ValidateModeEx ValidateMode
        {
            get { return DateTimeEntitySet.ValidateMode; }
            set
            {
                // A new ValidateMode can turn min/max validation on or off, so the current value
                // is rechecked inside the same action.
                SegmentsActionExecutor.ExecuteAction((segments, context) =>
                {
                    DateTimeEntitySet.ValidateMode = value;
                    UpdateValueForInterfaceChanged(this.Value, true);
                }, false, true, false);
            }
        }

        internal override Spin Spin
        {
            get
            {
                if (_spin == null)
                {
                    _spin = new DateSpin();
                }
                return _spin;
            }
        }

        internal DateSpin InnerSpin
        {
            get { return Spin as DateSpin; }
        }

        #endregion

        /// <summary>
        /// Supplies the date-specific field collection to the base editor.
        /// </summary>
        protected override FieldCollection CreateFields()
        {
            return new DateFieldCollection(this);
        }

        protected override SegmentsActionExecutor CreateSegmentsActionExecutor()
        {
            // The executor edits DateSegments. The entity set is added to SnapabeleObjects so the
            // executor handles it together with the segments, and delete-left keys are routed to
            // DateDeleteLeftAction.
            SegmentsActionExecutor executor = new SegmentsActionExecutor(new DateSegments());
            executor.SnapabeleObjects.Add(DateTimeEntitySet);
            executor.ActionDirectory[SegmentActionDirectory.DeleteLeftAction] = typeof(DateDeleteLeftAction);
            return executor;
        }

        /// <summary>
        /// The current time is checked first. If it is outside the user range, MaxMinBehavior
        /// decides the result (clamp, clear, restore or nothing) instead of assigning it directly.
        /// </summary>
        public virtual void SetNow()
        {
            DateTime? now = DateTime.Now;
            var result = ValidateValue(now, false);
            if (result == OperationResult.Success)
            {
                this.Value = DateTime.Now;
            }
            else
            {
                UpdateValueWhenValidatedFailed(now, false);
            }
        }

        public override void Clear()
        {
            // Clearing runs inside one action, so the value change is reported once and the
            // alternate text is rechecked against the now-empty segments.
            this.SegmentsActionExecutor.ExecuteAction((segments, context) =>
            {
                segments.Clear();
                // As in the Value setter, the default is restored only when no recommended value
                // is in effect, so a recommended value keeps its default.
                if (!_recommendedValueSetting.HasValue)
                {
                    UseDefaultValue();
                }
                DateTimeEntitySet.Value = null;
                this.AlternateTextManager.CheckConditionToShowAlternateText();
            }, true, true);
        }

        public void ApplyRecommendedValue()
        {
            if (CanShowRecommendedValue)
            {
                // This attribute flag is held true for the whole action and reset right after it.
                Attributes[Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = true;
                OperationContext operationContext = SegmentsActionExecutor.ExecuteAction((segments, context) =>
                {
                    // Any alternate text is hidden first, so SetText writes into the real
                    // segments.
                    IAlternateTextHolder segmentsAsHolder = segments as IAlternateTextHolder;
                    if (segmentsAsHolder != null && segmentsAsHolder.IsShowAlternateText)
                    {
                        segmentsAsHolder.HideAlternateText();
                    }
                    string recommendedText = this.RecommendedText;
                    // A failed text write marks the action as failed. Validation still runs on
                    // whatever value resulted.
                    var result = segments.SetText(ref recommendedText);
                    if (result != OperationResult.Success)
                    {
                        context.OperationResult = OperationResult.Fail;
                    }
                    DateTime? oldValue = this.Value;
                    result = ValidateValue(oldValue, false);
                    if (result != OperationResult.Success)
                    {
                        // Under CancelInput an out-of-range result also adds Fail, which blocks
                        // the key-exit below. Other behaviors record only the bound result, so the
                        // exit can still happen.
                        if (MaxMinBehavior == MaxMinBehavior.CancelInput)
                        {
                            context.OperationResult |= OperationResult.Fail | result;
                        }
                        else
                        {
                            context.OperationResult |= result;
                        }
                        UpdateValueWhenValidatedFailed(oldValue, true);
                    }
                    // The caret goes to the last position, so any next keystroke follows the
                    // applied text.
                    CharPosition lastPosition = NavigateUtility.GetLastPosition(segments, true, false);
                    segments.Select(lastPosition, lastPosition);
                }, true, true);
                Attributes[Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = false;
                // The editor exits on its own only when nothing failed and CanExitOnLastChar
                // allows it, as if the last character had been typed.
                if ((operationContext.OperationResult & OperationResult.Fail) != OperationResult.Fail && CanExitOnLastChar)
                {
                    OnKeyExit(new KeyExitEventArgs(ExitKeys.CharInput));
                }
            }
        }

        public void DoSpinUp(TimeSpan increment)
        {
            // Spinning requires at least one segment and a writable editor. OnSpinUp is raised in
            // either case.
            if (Segments.Children.Count > 0 && !ReadOnly)
            {
                Attributes[Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = true;
                // The spin runs as an executor action, so value-change events fire once for the
                // whole spin.
                SegmentsActionExecutor.ExecuteAction((segments, context) =>
                {
                    ProcessSpinByValue(increment, true);
                }, false, true, true);
                Attributes[Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = false;
            }
            OnSpinUp(EventArgs.Empty);
        }

        public void DoSpinDown(TimeSpan increment)
        {
            // Mirrors DoSpinUp but spins downward. OnSpinDown is raised even when the guard skips
            // the spin.
            if (Segments.Children.Count > 0 && !ReadOnly)
            {
                Attributes[Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = true;
                SegmentsActionExecutor.ExecuteAction((segments, context) =>
                {
                    ProcessSpinByValue(increment, false);
                }, false, true, true);
                Attributes[Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = false;
            }
            OnSpinDown(EventArgs.Empty);
        }

        protected override void ProcessSpin(bool isUp)
        {
            // Value mode adds the spin's IncrementValue to the whole date. Other modes spin the
            // field under the caret.
            if (InnerSpin.SpinMode == DateSpinMode.Value)
            {
                ProcessSpinByValue(InnerSpin.IncrementValue, isUp);
            }
            else
            {
                ProcessSpinByField(isUp);
            }
        }

        /// <summary>
        /// Outside ValidateEx the entity set spins freely, wrapping by the spin setting. Under
        /// ValidateEx the user range, clamped by GetMinMaxRangeLimit, decides wrapping, jumping and
        /// clamping, and an inverted range skips that logic completely.
        /// </summary>
        protected virtual void ProcessSpinByValue(TimeSpan increment, bool isUp)
        {
            // Nothing to spin without segments, and a zero increment would leave the value
            // unchanged.
            if (Segments.Children.Count <= 0)
            {
                return;
            }
            if (increment == TimeSpan.Zero)
            {
                return;
            }
            CharPosition lastPosition;
            // In simple mode the segments must expose IAlternateTextHolder so alternate text can
            // be hidden before the value changes; otherwise the spin is abandoned.
            if (Segments.IsSimpleMode)
            {
                IAlternateTextHolder segmentsAsHolder = Segments as IAlternateTextHolder;
                if (segmentsAsHolder == null)
                {
                    return;
                }
                segmentsAsHolder.HideAlternateText();
            }
            // The caret position before the spin is kept so it can be restored within the same
            // segment afterwards.
            lastPosition = Segments.SelectionEnd;

            if (ValidateMode != ValidateModeEx.ValidateEx)
            {
                DateTimeEntitySet.PerformValueSpin(isUp ? increment : -increment, InnerSpin.Wrap);
            }
            else
            {
                DateTime maxValue;
                DateTime minValue;
                var limitResult = GetMinMaxRangeLimit(out minValue, out maxValue);
                bool canSpin = true;
                var fullIncrement = isUp ? increment : -increment;
                if (limitResult && canSpin)
                {
                    if (Value.HasValue)
                    {
                        if (fullIncrement.Ticks > 0)
                        {
                            // Spinning up from exactly the upper bound wraps to the lower bound
                            // when Wrap is on, and otherwise stops. Spinning up from outside the
                            // range jumps to the lower bound.
                            if (Value.Value == maxValue)
                            {
                                if (Spin.Wrap)
                                {
                                    DateTimeEntitySet.Value = minValue;
                                }
                                else
                                {
                                    canSpin = false;
                                }
                            }
                            else if (Value.Value > maxValue || Value.Value < minValue)
                            {
                                DateTimeEntitySet.Value = minValue;
                            }
                            else
                            {
                                DateTimeEntitySet.PerformValueSpin(isUp ? increment : -increment, InnerSpin.Wrap);
                            }
                        }
                        else
                        {
                            // Mirror of the up case. Spinning down from exactly the lower bound
                            // wraps to the upper bound or stops, and a value outside the range
                            // jumps to the upper bound.
                            if (Value.Value == minValue)
                            {
                                if (Spin.Wrap)
                                {
                                    DateTimeEntitySet.Value = maxValue;
                                }
                                else
                                {
                                    canSpin = false;
                                }
                            }
                            else if (Value.Value < minValue || Value.Value > maxValue)
                            {
                                DateTimeEntitySet.Value = maxValue;
                            }
                            else
                            {
                                DateTimeEntitySet.PerformValueSpin(isUp ? increment : -increment, InnerSpin.Wrap);
                            }
                        }
                    }
                    else
                    {
                        // With no input, the first spin up starts at the lower bound and the first
                        // spin down starts at the upper bound.
                        if (InputStatus == InputStatus.Empty)
                        {
                            if (fullIncrement.Ticks > 0)
                            {
                                DateTimeEntitySet.Value = minValue;
                            }
                            else if (fullIncrement.Ticks < 0)
                            {
                                DateTimeEntitySet.Value = maxValue;
                            }
                        }
                        else if (InputStatus == InputStatus.Part)
                        {
                            // With partial input the spin is applied first, then any out-of-range
                            // result is clamped straight to the nearer user bound. canSpin is
                            // cleared so the final clamp is skipped.
                            DateTimeEntitySet.PerformValueSpin(isUp ? increment : -increment, InnerSpin.Wrap);
                            if (ValidateValue(Value, false) != OperationResult.Success)
                            {
                                var adjustValue = AdjustValueToMaxMin(Value);
                                RestoreValueTo(adjustValue, Value, true);
                            }
                            canSpin = false;
                        }
                    }
                }

                // Final clamp after a normal spin. For example, with an upper bound of 10:00 and a
                // one-hour spin up from 09:30 (no wrap at the entity level), the result of 10:30
                // becomes 10:00.
                if (limitResult && canSpin)
                {
                    if (Value.HasValue)
                    {
                        if (Value.Value > maxValue)
                        {
                            DateTimeEntitySet.Value = maxValue;
                        }
                        else if (Value.Value < minValue)
                        {
                            DateTimeEntitySet.Value = minValue;
                        }
                    }
                }
            }

            // The caret stays in its original segment, at that segment's new selection end. Index
            // -1 means no segment was recorded, so the overall selection end is used.
            if (lastPosition.SegmentIndex != -1)
            {
                lastPosition = new CharPosition(lastPosition.SegmentIndex, Segments.Children[lastPosition.SegmentIndex].SelectionEnd);
            }
            else
            {
                lastPosition = Segments.SelectionEnd;
            }

            Segments.Select(lastPosition, lastPosition);
        }

        /// <summary>
        /// Like ProcessSpinByValue, but it spins a single field. Under ValidateEx it also works out
        /// whether an overflow would carry through to an era or year entity, which decides whether
        /// the bound is treated as a wrap point.
        /// </summary>
        internal override void PerformSpinByField(ISpinable spinableField, int increment, bool isUp)
        {
            // A missing field or a zero increment ends the method with no change and no caret
            // update.
            if (spinableField == null || increment == 0)
            {
                return;
            }
            CharPosition lastPosition;
            if (Segments.IsSimpleMode)
            {
                IAlternateTextHolder segmentsAsHolder = Segments as IAlternateTextHolder;
                if (segmentsAsHolder == null)
                {
                    return;
                }
                segmentsAsHolder.HideAlternateText();
            }
            lastPosition = Segments.SelectionEnd;

            if (ValidateMode != ValidateModeEx.ValidateEx)
            {
                spinableField.Spin(isUp ? increment : -increment, Spin.Wrap);
            }
            else
            {
                DateTime maxValue;
                DateTime minValue;
                var limitResult = GetMinMaxRangeLimit(out minValue, out maxValue);
                bool canSpin = true;

                DateInputField dateField = spinableField as DateInputField;
                bool canCascade = true;
                if (dateField!=null)
                {
                    //calculate destination entity
                    var entity = dateField.DateTimeEntity;
                    // Follows the carry chain upward while each link can carry out and the next
                    // can carry in. It stops at the first blocked link or at the top entity.
                    while (entity != null)
                    {
                        if (entity.CarryEntity != null)
                        {
                            if (!entity.EditDateTimeElement.CanCarryOut ||
                                !entity.CarryEntity.EditDateTimeElement.CanCarryIn)
                            {
                                //not cascade
                                break;
                            }

                            entity = entity.CarryEntity;
                            continue;
                        }
                        //current entity is the destination
                        break;
                    }

                    // A null starting entity disables cascading.
                    if (entity == null)
                    {
                        canCascade = false;
                    }

                    // Cascading counts only when the chain ends at an era or year entity that can
                    // both carry in and carry out. Any other destination disables it.
                    if (!(entity is EraEntity) || !entity.EditDateTimeElement.CanCarryIn || !entity.EditDateTimeElement.CanCarryOut)
                    {
                        if (!(entity is YearEntity) || !entity.EditDateTimeElement.CanCarryIn || !entity.EditDateTimeElement.CanCarryOut)
                        {
                            canCascade = false;
                        }
                    }
                }

                bool needWarp = false;

                var fullIncrement = isUp?increment:-increment;
                if (limitResult && canSpin)
                {
                    if (Value.HasValue)
                    {
                        if (fullIncrement > 0)
                        {
                            // At the upper bound with cascading, Wrap jumps to the lower bound
                            // unless the entity set reports IsMaxValue; in that case the field
                            // spin itself is left to wrap.
                            if (Value.Value == maxValue && canCascade)
                            {
                                if (Spin.Wrap)
                                {
                                    if (!DateTimeEntitySet.IsMaxValue)
                                    {
                                        DateTimeEntitySet.Value = minValue;
                                    }
                                    else
                                    {
                                        spinableField.Spin(isUp ? increment : -increment, Spin.Wrap);
                                    }
                                }
                                else
                                {
                                    canSpin = false;
                                }
                            }
                            else if (Value.Value == maxValue)
                            {
                                spinableField.Spin(isUp ? increment : -increment, Spin.Wrap);
                                needWarp = Value.Value >= maxValue;
                            }
                            else if (Value.Value > maxValue || Value.Value < minValue)
                            {
                                DateTimeEntitySet.Value = minValue;
                            }
                            else
                            {
                                spinableField.Spin(isUp ? increment : -increment, Spin.Wrap);
                            }
                        }
                        else
                        {
                            // Mirror of the upward case, using the lower bound and IsMinValue.
                            if (Value.Value == minValue && canCascade)
                            {
                                if (Spin.Wrap)
                                {
                                    if (!DateTimeEntitySet.IsMinValue)
                                    {
                                        DateTimeEntitySet.Value = maxValue;
                                    }
                                    else
                                    {
                                        spinableField.Spin(isUp ? increment : -increment, Spin.Wrap);
                                    }
                                }
                                else
                                {
                                    canSpin = false;
                                }
                            }
                            else if (Value.Value == minValue)
                            {
                                spinableField.Spin(isUp ? increment : -increment, Spin.Wrap);
                                needWarp = Value.Value <= minValue;
                            }
                            else if (Value.Value < minValue || Value.Value > maxValue)
                            {
                                DateTimeEntitySet.Value = maxValue;
                            }
                            else
                            {
                                spinableField.Spin(isUp ? increment : -increment, Spin.Wrap);
                            }
                        }
                    }
                    else
                    {
                        // As in value spinning, an empty editor starts from the lower bound when
                        // spinning up and from the upper bound when spinning down.
                        if (InputStatus == InputStatus.Empty)
                        {
                            if (fullIncrement > 0)
                            {
                                DateTimeEntitySet.Value = minValue;
                            }
                            else if (fullIncrement < 0)
                            {
                                DateTimeEntitySet.Value = maxValue;
                            }
                        }
                        else if (InputStatus == InputStatus.Part)
                        {
                            //avoid adjust the part value before other part value are updated.
                            spinableField.Spin(isUp ? increment : -increment, Spin.Wrap);
                            if (ValidateValue(Value, false) != OperationResult.Success)
                            {
                                var adjustValue = AdjustValueToMaxMin(Value);
                                RestoreValueTo(adjustValue, Value, true);
                            }
                            canSpin = false;
                        }
                    }
                }

                // Final clamp. needWarp together with Wrap sends an overflow to the opposite
                // bound; otherwise it pins to the bound that was crossed.
                if (limitResult && canSpin)
                {
                    if (Value.HasValue)
                    {
                        if (Value.Value > maxValue)
                        {
                            if (needWarp && Spin.Wrap)
                            {
                                DateTimeEntitySet.Value = minValue;
                            }
                            else
                            {
                                DateTimeEntitySet.Value = maxValue;
                            }
                        }
                        else if (Value.Value < minValue)
                        {
                            if (needWarp && Spin.Wrap)
                            {
                                DateTimeEntitySet.Value = maxValue;
                            }
                            else
                            {
                                DateTimeEntitySet.Value = minValue;
                            }
                        }
                    }
                }
            }

            // Restores the caret to the same segment, as in ProcessSpinByValue.
            if (lastPosition.SegmentIndex != -1)
            {
                lastPosition = new CharPosition(lastPosition.SegmentIndex, Segments.Children[lastPosition.SegmentIndex].SelectionEnd);
            }
            else
            {
                lastPosition = Segments.SelectionEnd;
            }
            Segments.Select(lastPosition, lastPosition);
        }

        protected override void SegmentsActionExecutor_BeforeExecuteAction(object sender, OperationEventArgs e)
        {
            base.SegmentsActionExecutor_BeforeExecuteAction(sender, e);
            // Snapshot taken before every executor action, compared in the after and text-changed
            // hooks.
            _oldValue = this.Value;
        }

        protected override void SegmentsActionExecutor_AfterExecuteAction(object sender, OperationEventArgs e)
        {
            base.SegmentsActionExecutor_AfterExecuteAction(sender, e);
            DateTime? newValue = this.Value;
            // The nullable comparison also treats a change between null and a date as a change.
            // The snapshot is updated first, so a nested notification does not report the same
            // change twice.
            if (!(_oldValue == newValue))
            {
                _oldValue = this.Value;
                OnValueChanged(EventArgs.Empty);
                OnNumberChanged(EventArgs.Empty);
            }
        }

        protected override void SegmentsActionExecutor_TextChanged(object sender, EventArgs e)
        {
            // In simple mode, text the user typed is parsed into the value. Text written from a
            // value is skipped, so it does not re-parse and lose precision or Kind.
            if (Fields.Count <= 0 && !Attributes[AttributeTextChangedByValue])
            {
                var value = GetValueFromSimpleText(((DateSegments)Segments).SimpleText);
                DateTimeEntitySet.Value = value;
            }
            base.SegmentsActionExecutor_TextChanged(sender, e);

            DateTime? newValue = this.Value;
            // Text changes can change the value outside the before/after pair, so the same
            // comparison and events are repeated here.
            if (!(_oldValue == newValue))
            {
                _oldValue = this.Value;
                OnValueChanged(EventArgs.Empty);
                OnNumberChanged(EventArgs.Empty);
            }
        }

        private void DisplayFields_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // The display panel is hidden when empty. When it has fields it is shown only while
            // not editing, so it does not cover the edit surface.
            if (DisplayFieldsPanel.IsEmpty)
            {
                DisplayFieldsPanel.Hide();
            }
            else
            {
                if (!this.IsEditing)
                {
                    DisplayFieldsPanel.Show();
                }
            }
        }

        internal override void OnFieldsCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Keeps the current value across a change of the field layout. Switching to simple
            // mode writes it out as formatted text, and an empty era reassigns it so the new
            // fields pick it up.
            DateTime? oldValue = this.Value;
            if (oldValue.HasValue)
            {
                if (Fields.Count <= 0)
                {
                    string text = CalendarHelper.GetDateTimeString(oldValue.Value, (this.Container as Spread.InputMan.CellType.GcDateTime).SimpleModeFormat);
                    Segments.SetText(ref text);
                    Attributes[AttributeTextChangedByValue] = true;
                }
                else if (DateTimeEntitySet.IsEmptyEra)
                {
                    DateTimeEntitySet.Value = oldValue;
                    Attributes[AttributeTextChangedByValue] = true;
                }
            }

            // The base handler runs while the flag is set, so the text written above is not parsed
            // back. The flag is cleared only afterwards.
            base.OnFieldsCollectionChanged(sender, e);
            Attributes[AttributeTextChangedByValue] = false;
        }

        protected virtual void OnNumberChanged(EventArgs e)
        {
            if (this.NumberChanged != null)
            {
                this.NumberChanged(this, e);
            }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, e);
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            // The display panel gets the font change before the base editor handles it.
            _displayPanel.OnParentFontChanged(e);
            base.OnFontChanged(e);
        }

        /// <summary>
        /// Follows the designer's ShouldSerialize/Reset pattern: the value is serialized only when
        /// the entity set is not on its default.
        /// </summary>
        internal bool ShouldSerializeRecommendedValue()
        {
            return !DateTimeEntitySet.DateTimeSet.IsUseDefaultValue;
        }

        internal void ResetRecommendedValue()
        {
            // Clears the stored setting before restoring the default, so the RecommendedValue
            // getter returns null afterwards.
            _recommendedValueSetting = null;
            UseDefaultValue();
            if (ShowRecommendedValue)
            {
                this.PerformLayout();
                this.Refresh();
            }
        }

        internal virtual void UseDefaultValue()
        {
            DateTimeEntitySet.DateTimeSet.UseDefaultValue();
        }

        /// <summary>
        /// The user's upper bound. It is used as-is by ValidateValue, while spinning also limits it
        /// by the entity set's MaxValue.
        /// </summary>
        public DateTime MaxValueByUser
        {
            get
            {
                return _maxValueByUser;
            }
            set
            {
                if (_maxValueByUser != value)
                {
                    _maxValueByUser = value;
                }
            }
        }

        /// <summary>
        /// The user's lower bound, starting at DateTime.MinValue. The same clamping applies when
        /// spinning.
        /// </summary>
        public DateTime MinValueByUser
        {
            get
            {
                return _minValueByUser;
            }
            set
            {
                if (_minValueByUser != value)
                {
                    _minValueByUser = value;
                }
            }
        }

        /// <summary>
        /// Narrows the user bounds to what the entity set can hold and gives them the set's current
        /// Kind. For example, a user minimum below the set's MinValue becomes that MinValue. It
        /// returns false when the narrowed range is inverted.
        /// </summary>
        private bool GetMinMaxRangeLimit(out DateTime minValue, out DateTime maxValue)
        {
            minValue = MinValueByUser < DateTimeEntitySet.MinValue ? DateTimeEntitySet.MinValue : MinValueByUser;
            maxValue = MaxValueByUser > DateTimeEntitySet.MaxValue ? DateTimeEntitySet.MaxValue : MaxValueByUser;
            minValue = DateTime.SpecifyKind(minValue, DateTimeEntitySet.CurrentValueKind);
            maxValue = DateTime.SpecifyKind(maxValue, DateTimeEntitySet.CurrentValueKind);
            if (minValue > maxValue)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Changing the behavior re-validates the current value through the Value setter, because
        /// updateValueBySegments is false.
        /// </summary>
        public MaxMinBehavior MaxMinBehavior
        {
            get { return _maxMinBehavior; }
            set
            {
                if (_maxMinBehavior != value)
                {
                    _maxMinBehavior = value;
                    UpdateValueForInterfaceChanged(this.Value, false);
                }
            }
        }

        /// <summary>
        /// Last in-range value saved by BackupValue. MaxMinBehavior.Restore returns to it, and it
        /// is cleared whenever validation is enabled after an interface change.
        /// </summary>
        internal DateTime? CachedValue
        {
            get { return _cachedValue; }
            set { _cachedValue = value; }
        }

        /// <summary>
        /// Segment-level validation is routed to OnSegmentsValidateValue only when the segments are
        /// DateSegments.
        /// </summary>
        protected override void WireEvents()
        {
            base.WireEvents();
            if (Segments is DateSegments dateSegments)
            {
                dateSegments.ValidateValue += OnSegmentsValidateValue;
            }
        }

        protected override void UnwireEvents()
        {
            base.UnwireEvents();
            if (Segments is DateSegments dateSegments)
            {
                dateSegments.ValidateValue -= OnSegmentsValidateValue;
            }
        }

        /// <summary>
        /// Runs when the segments ask for validation. An out-of-range value is first corrected by
        /// MaxMinBehavior, then the result is reported back. Under CancelInput Fail is added so the
        /// segments reject the input.
        /// </summary>
        private void OnSegmentsValidateValue(object sender, BuildInValidateValueEventArgs e)
        {
            DateTime? oldValue = this.Value;
            OperationResult result = ValidateValue(oldValue, false);
            if (result != OperationResult.Success)
            {
                UpdateValueWhenValidatedFailed(oldValue, true);
                if (MaxMinBehavior == MaxMinBehavior.CancelInput)
                {
                    e.ValidateResult = OperationResult.Fail | result;
                }
                else
                {
                    e.ValidateResult = result;
                }
            }
        }

        internal void BackupValue(bool backupNull)
        {
            // Only in-range values are cached, so Restore never returns to an out-of-range date.
            // Null replaces the cache only when backupNull asks for it.
            if (Value == null)
            {
                if (backupNull)
                {
                    CachedValue = null;
                }
            }
            else
            {
                if (Value.Value <= MaxValueByUser && Value.Value >= MinValueByUser)
                {
                    CachedValue = Value;
                }
            }
        }

        /// <summary>
        /// Checks are made in order. Keep always passes, a disabled check passes unless
        /// ignoreIsMaxMinValidationEnabled is set, and null passes. Otherwise the user bounds are
        /// compared, so a value one tick below MinValueByUser returns LessThanLowerBound.
        /// </summary>
        internal OperationResult ValidateValue(DateTime? value, bool ignoreIsMaxMinValidationEnabled)
        {
            if (MaxMinBehavior == MaxMinBehavior.Keep)
            {
                return OperationResult.Success;
            }

            if (!ignoreIsMaxMinValidationEnabled && !GetIsMaxMinValidationEnabled())
            {
                return OperationResult.Success;
            }
            if (!value.HasValue)
            {
                return OperationResult.Success;
            }
            if (value < MinValueByUser)
            {
                return OperationResult.LessThanLowerBound;
            }
            if (value > MaxValueByUser)
            {
                return OperationResult.GreaterThanUpperBound;
            }
            return OperationResult.Success;
        }

        private bool GetIsMaxMinValidationEnabled()
        {
            // Without a GcDateTime container only the ValidateMode check applies.
            Spread.InputMan.CellType.GcDateTime container = Container as Spread.InputMan.CellType.GcDateTime;
            if (container != null)
            {
                // When the container has no serialized minimum date, the value DateTime.MaxValue
                // turns validation off.
                if (!container.ShouldSerializeMinDate())
                {
                    if (IsMaximumValue(Value))
                    {
                        return false;
                    }
                }

                // Simple mode (no fields) and Unfixed mode never validate against the bounds.
                if (container.Fields == null || container.Fields.Count == 0)
                {
                    return false;
                }

                if (container.FieldsEditMode == FieldsEditMode.Unfixed)
                {
                    return false;
                }
            }

            if (ValidateMode != ValidateModeEx.ValidateEx)
            {
                return false;
            }

            return true;
        }

        internal void UpdateValueWhenValidatedFailed(DateTime? oldValue, bool updateValueBySegments)
        {
            // AdjustToMaxMin pins the value to the bound it crossed, Clear empties it, and Restore
            // returns to CachedValue. Any other behavior leaves the value unchanged here.
            switch (MaxMinBehavior)
            {
                case MaxMinBehavior.AdjustToMaxMin:
                    if (oldValue < MinValueByUser)
                    {
                        RestoreValueTo(MinValueByUser, oldValue, updateValueBySegments);
                    }
                    else if (oldValue > MaxValueByUser)
                    {
                        RestoreValueTo(MaxValueByUser, oldValue, updateValueBySegments);
                    }
                    break;

                case MaxMinBehavior.Clear:
                    RestoreValueTo(null, oldValue, updateValueBySegments);
                    break;

                case MaxMinBehavior.Restore:
                    RestoreValueTo(CachedValue, oldValue, updateValueBySegments);
                    break;
            }
        }

        private void RestoreValueTo(DateTime? newValue, DateTime? oldValue, bool updateValueBySegments)
        {
            // The replacement takes the old value's Kind. SpecifyKind keeps the ticks and changes
            // only the Kind.
            newValue = UpdateValueDateTimeKind(newValue, oldValue);
            // With updateValueBySegments the caller is already inside an executor action, so the
            // entity set and simple text are written directly. Otherwise the Value setter runs its
            // own action.
            if (updateValueBySegments)
            {
                if (Fields.Count <= 0)
                {
                    if (newValue.HasValue)
                    {
                        string text = CalendarHelper.GetDateTimeString(newValue.Value, (this.Container as Spread.InputMan.CellType.GcDateTime).SimpleModeFormat);
                        Segments.SetText(ref text);
                    }
                    else
                    {
                        Segments.Clear();
                    }
                }

                DateTimeEntitySet.Value = newValue;
            }
            else
            {
                this.Value = newValue;
            }

            if (Segments is Segments segments)
            {
                segments.ResetDefaultSelection();
            }
        }

        internal void UpdateValueForInterfaceChanged(DateTime? newValue, bool updateValueBySegments)
        {
            // ignoreIsMaxMinValidationEnabled is true, so the value is clamped even when ordinary
            // validation is off; only the Keep behavior is exempt.
            if (ValidateValue(newValue, true) != OperationResult.Success)
            {
                newValue = AdjustValueToMaxMin(newValue);
                RestoreValueTo(newValue, this.Value, updateValueBySegments);
            }

            // With validation enabled, the cache and undo history are dropped, since they may hold
            // values from before the change.
            if (GetIsMaxMinValidationEnabled())
            {
                CachedValue = null;
                ClearUndo();
            }
        }

        private DateTime? AdjustValueToMaxMin(DateTime? value)
        {
            // Null passes through unchanged. For example, with bounds 08:00 to 18:00, 07:00
            // becomes 08:00, 19:00 becomes 18:00 and 12:00 stays.
            if (!value.HasValue)
            {
                return value;
            }

            if (value < MinValueByUser)
            {
                return MinValueByUser;
            }
            else if (value > MaxValueByUser)
            {
                return MaxValueByUser;
            }
            return value;
        }

        private static DateTime? UpdateValueDateTimeKind(DateTime? newValue, DateTime? oldValue)
        {
            // The Kind is copied only when both values exist; otherwise newValue is returned as
            // given.
            if (newValue.HasValue && oldValue.HasValue)
            {
                newValue = DateTime.SpecifyKind(newValue.Value, oldValue.Value.Kind);
            }
            return newValue;
        }

        protected override bool IsValueOutOfRange()
        {
            // With fields the stored value is checked. In simple mode the current text is parsed,
            // and unparsable text is not counted as out of range.
            if (Fields.Count > 0)
            {
                return ValidateValue(Value, true) != OperationResult.Success;
            }
            else
            {
                var value = GetValueFromSimpleText(((DateSegments)Segments).SimpleText);
                return value.HasValue && ValidateValue(value.Value, true) != OperationResult.Success;
            }
        }

        /// <summary>
        /// Used by GetIsMaxMinValidationEnabled to skip validation for DateTime.MaxValue. Null is
        /// never treated as the maximum.
        /// </summary>
        internal virtual bool IsMaximumValue(DateTime? value)
        {
            if (!value.HasValue)
            {
                return false;
            }
            return value.Value == DateTime.MaxValue;
        }

        protected virtual DateTime? GetValueFromSimpleText(string text)
        {
            DateTime result; ;
            // DateTime.TryParse uses the current culture. Text it cannot read gives null instead
            // of an exception.
            if (DateTime.TryParse(text, out result))
            {
                return result;
            }

            return null;
        }

        protected override bool IsHolderDroppedDown()
        {
            // A dropped-down GcDateTime container counts as dropped down before the base check is
            // asked.
            Spread.InputMan.CellType.GcDateTime container = this.Container as Spread.InputMan.CellType.GcDateTime;
            if (container != null && container.DroppedDown)
            {
                return true;
            }

            return base.IsHolderDroppedDown();
        }

        internal override bool ShouldTabNavigationSkipZeroLengthFields()
        {
            // Unfixed mode never skips zero-length fields during tab navigation.
            if (FieldsEditMode == FieldsEditMode.Unfixed)
            {
                return false;
            }
            return base.ShouldTabNavigationSkipZeroLengthFields();
        }

        /// <summary>
        /// Set while text is produced from a value, so SegmentsActionExecutor_TextChanged skips
        /// parsing it.
        /// </summary>
        internal const Framework.Spread.InputMan.CellType.FlagSet.Flags AttributeTextChangedByValue = Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag21;
        private DateTimeEntitySet _dateTimeEntitySet;
        private DateDisplayFieldPanel _displayPanel;
        private DisplayAlternateTextManager _displayAlternateTextManager;
        /// <summary>
        /// Fourteen characters wide. Number pads its input to this length before parsing.
        /// </summary>
        private static readonly string DateTimeLongFormat = "yyyyMMddHHmmss";
        /// <summary>
        /// Value before the current executor action, used to detect changes for ValueChanged and
        /// NumberChanged.
        /// </summary>
        private DateTime? _oldValue;
        /// <summary>
        /// Null means no recommended value, and the entity set then uses its own default.
        /// </summary>
        private DateTime? _recommendedValueSetting;
        private bool _showRecommendedValue;
        private FieldsEditMode _fieldsEditMode;
        private DateSpin _spin;
        /// <summary>
        /// The user's upper bound starts at the container's default maximum date. The lower bound
        /// starts at DateTime.MinValue.
        /// </summary>
        private DateTime _maxValueByUser = Spread.InputMan.CellType.GcDateTime.DEFAULT_MAXDATE;
        private DateTime _minValueByUser = DateTime.MinValue;
        private MaxMinBehavior _maxMinBehavior;
        private DateTime? _cachedValue;
    }

}
