/*
 * Date editor specialised for time of day: every value is a DateTime on GcTime.DEFAULT_DATE whose
 * time part carries the time. Setting now, defaulting and parsing simple text all build values
 * that way, and spin checks compare only TimeOfDay against the user minimum and maximum. Spinning
 * is overridden to clamp or wrap at those bounds before falling back to the base date stepping. It
 * restores the caret whenever it rewrote the value itself.
 */
namespace GrapeCity.Win.Views {
    using System;
    using GrapeCity.Win.Spread.InputMan.CellType;
    using GrapeCity.Win.Spread.InputMan.CellType.Fields;
    using GrapeCity.Win.Text;
    using GrapeCity.Win.Value.Date;
    internal class TimeEditor : DateEditor {
        /// <summary>
        /// Range spinning by value is clamped to: midnight on the default date up to that date plus
        /// GcTime.MAXIMUMVALUE. IsMaximumValue tests against the upper bound.
        /// </summary>
        private static readonly DateTime MINIMUM_SUPPORTED_VALUE = GcTime.DEFAULT_DATE + TimeSpan.Zero;
        private static readonly DateTime MAXIMUM_SUPPORTED_VALUE = GcTime.DEFAULT_DATE + GcTime.MAXIMUMVALUE;

        public override void SetNow() {
            // Read-only editors ignore the request.
            if (ReadOnly) return;
            TimeSpan fetchVal = DateTime.Now.TimeOfDay;
            DateTime newVal = GcTime.DEFAULT_DATE + fetchVal;
            // A value that fails validation goes to the failure handler instead of being assigned.
            if (ValidateValue(newVal, false) == OperationResult.Success) {
                this.Value = newVal;
            }
            else {
                UpdateValueWhenValidatedFailed(newVal, false);
            }
        }

        internal override void UseDefaultValue() {
            // Clamps the current time of day into the user range, e.g. min 09:00, max 17:00, now
            // 20:15: Max(09:00, 20:15) = 20:15, then Min(17:00, 20:15) = 17:00. If the minimum
            // exceeds the maximum, the maximum wins because Min is applied last.
            TimeSpan resultTime = TimeSpan.FromTicks(Math.Min(MaxValueByUser.TimeOfDay.Ticks, Math.Max(MinValueByUser.TimeOfDay.Ticks, DateTime.Now.TimeOfDay.Ticks)));
            DateTime result = GcTime.DEFAULT_DATE + resultTime;
            this.DateTimeEntitySet.DateTimeSet.UseDefaultValue(result);
        }

        internal override void PerformSpinByField(ISpinable spinableField, int increment, bool isUp) {
            if (spinableField == null || increment == 0) return;

            // The bound-aware logic needs a complete, non-null value in segment mode; anything
            // else goes to the base.
            if (Segments.IsSimpleMode || InputStatus != GrapeCity.Win.Spread.InputMan.CellType.InputStatus.Full || Value == null) {
                base.PerformSpinByField(spinableField, increment, isUp);
                return;
            }

            bool canSpinByField = true;
            DateInputField dateInputField = spinableField as DateInputField;
            if (dateInputField != null) {
                // Climb the carry chain while the current entity can carry out and its parent can
                // carry in, reaching the highest entity a spin here can ripple into.
                DateTimeEntity currentEntity = dateInputField.DateTimeEntity;
                while (currentEntity != null && currentEntity.CarryEntity != null) {
                    if (currentEntity.EditDateTimeElement.CanCarryOut == false || currentEntity.CarryEntity.EditDateTimeElement.CanCarryIn == false)
                        break;
                    currentEntity = currentEntity.CarryEntity;
                }
                if (currentEntity == null) canSpinByField = false;
                // Spin here only when that top entity is an AM/PM or hour entity that carries both
                // ways; otherwise the base spins. Fields that are not a DateInputField keep
                // canSpinByField true.
                if (!((currentEntity is AmPmEntity) &&
                      currentEntity.EditDateTimeElement.CanCarryIn &&
                      currentEntity.EditDateTimeElement.CanCarryOut)) {
                    if (!((currentEntity is HourEntity) &&
                          currentEntity.EditDateTimeElement.CanCarryIn &&
                          currentEntity.EditDateTimeElement.CanCarryOut)) {
                        canSpinByField = false;
                    }
                }
            }
            if (canSpinByField == false) {
                base.PerformSpinByField(spinableField, increment, isUp);
                return;
            }

            CharPosition changeBackSeleciton = Segments.SelectionEnd;
            TimeSpan maxValueByTicks = MaxValueByUser.TimeOfDay;
            TimeSpan minValueByTicks = MinValueByUser.TimeOfDay;
            TimeSpan val = Value.Value.TimeOfDay;
            int val2 = isUp ? (+increment) : (-increment);
            bool doneBySpin = false;

            // Step size for the spun field, e.g. increment 1 on an AM/PM field gives 12 hours;
            // unrecognised fields give zero, so val3 equals val.
            TimeSpan strideValue = GetIncrementValueByField(spinableField, val2);
            TimeSpan val3 = val + strideValue;
            bool wrapped1 = Spin.Wrap;
            // Upward: at or past the maximum with Wrap on goes to the minimum, below the minimum
            // snaps to it, and a step overshooting the maximum clamps to it. E.g. max 18:00, value
            // 17:30, hour +1 gives 18:30, so the value becomes the maximum. Any other case steps
            // through the base.
            if (val2 > 0) {  //spin up
                if ((val >= maxValueByTicks || DateTimeEntitySet.IsMaxValue) && wrapped1) {
                    DateTimeEntitySet.Value = MinValueByUser;
                    doneBySpin = true;
                }
                else if (val < minValueByTicks) {
                    DateTimeEntitySet.Value = MinValueByUser;
                    doneBySpin = true;
                }
                else if (val3 > maxValueByTicks) {
                    DateTimeEntitySet.Value = MaxValueByUser;
                    doneBySpin = true;
                }
            }
            else { //spin down
                // Downward mirrors upward, except that a value above the maximum is pulled to it
                // before wrapping or minimum clamping is considered.
                if (val > maxValueByTicks) {
                    DateTimeEntitySet.Value = MaxValueByUser;
                    doneBySpin = true;
                }
                else if ((val <= minValueByTicks || DateTimeEntitySet.IsMinValue) && wrapped1) {
                    DateTimeEntitySet.Value = MaxValueByUser;
                    doneBySpin = true;
                }
                else if (val3 < minValueByTicks) {
                    DateTimeEntitySet.Value = MinValueByUser;
                    doneBySpin = true;
                }
            }
            if (doneBySpin) {
                // The rewrite can change segment text, so the caret goes to the current selection
                // end of the same segment, or to the overall selection end when no segment was
                // selected (index -1).
                if (changeBackSeleciton.SegmentIndex != -1) {
                    changeBackSeleciton = new CharPosition(changeBackSeleciton.SegmentIndex, Segments.Children[changeBackSeleciton.SegmentIndex].SelectionEnd);
                }
                else {
                    changeBackSeleciton = Segments.SelectionEnd;
                }

                Segments.Select(changeBackSeleciton, changeBackSeleciton);

                return;
            }

            base.PerformSpinByField(spinableField, increment, isUp);
        }

        private TimeSpan GetIncrementValueByField(ISpinable spinableField, int increment) {
            // Hour and short-hour fields step by hours, AM/PM by 12 hours, and minute and second
            // fields by their own unit; any other field yields TimeSpan.Zero.
            TimeSpan result = TimeSpan.Zero;

            if (spinableField is DateHourField) {
                result = TimeSpan.FromHours(increment);
            }
            else if (spinableField is DateShortHourField) {
                result = TimeSpan.FromHours(increment);
            }
            else if (spinableField is DateAmPmField) {
                result = TimeSpan.FromHours(increment * 12);
            }
            else if (spinableField is DateMinuteField) {
                result = TimeSpan.FromMinutes(increment);
            }
            else if (spinableField is DateSecondField) {
                result = TimeSpan.FromSeconds(increment);
            }

            return result;
        }

        protected override DateTime? GetValueFromSimpleText(string text) {
            TimeSpan d;
            // Simple text is read as a time span and placed on the default date, e.g. "1:30" gives
            // DEFAULT_DATE plus 1 h 30 min; unparsable text yields null.
            if (TimeSpan.TryParse(text, out d)) {
                DateTime value = GcTime.DEFAULT_DATE + d;
                return value;
            }
            return null;
        }

        protected override void ProcessSpinByValue(System.TimeSpan increment, bool isUp) {
            CharPosition changeBackSeleciton = CharPosition.Empty;
            bool spinDone = false;
            // Wrapping applies only outside ValidateEx mode, with a value present, a non-zero step
            // and Wrap on. Stepping up from at or above the user maximum jumps to the minimum,
            // stepping down from at or below the minimum jumps to the maximum, and other steps use
            // the base.
            if (ValidateMode != GrapeCity.Win.Spread.InputMan.CellType.ValidateModeEx.ValidateEx) {
                if (this.Value.HasValue && increment != TimeSpan.Zero && Spin.Wrap) {
                    TimeSpan val2 = isUp ? (+increment) : (-increment);
                    if (val2 > TimeSpan.Zero) {
                        if (this.Value >= MaxValueByUser) {
                            changeBackSeleciton = this.Segments.SelectionEnd;
                            DateTimeEntitySet.Value = MinValueByUser;
                        }
                        else {
                            base.ProcessSpinByValue(increment, isUp);
                        }
                    }
                    else if (this.Value <= MinValueByUser) {
                        changeBackSeleciton = this.Segments.SelectionEnd;
                        DateTimeEntitySet.Value = MaxValueByUser;
                    }
                    else {
                        base.ProcessSpinByValue(increment, isUp);
                    }
                    spinDone = true;
                }
            }
            if (!spinDone) {
                base.ProcessSpinByValue(increment, isUp);
            }

            // Outside ValidateEx mode, the stepped value is pulled back into the supported range
            // so it cannot leave the default date's time range; the selection is restored whenever
            // a bound was applied.
            if (ValidateMode != GrapeCity.Win.Spread.InputMan.CellType.ValidateModeEx.ValidateEx) {
                if (this.Value.HasValue) {
                    if (this.Value.Value < MINIMUM_SUPPORTED_VALUE
                        || this.Value.Value > MAXIMUM_SUPPORTED_VALUE) {
                        changeBackSeleciton = this.Segments.SelectionEnd;
                        if (this.Value.Value < MINIMUM_SUPPORTED_VALUE) {
                            DateTimeEntitySet.Value = MINIMUM_SUPPORTED_VALUE;
                        }
                        if (this.Value.Value > MAXIMUM_SUPPORTED_VALUE) {
                            DateTimeEntitySet.Value = MAXIMUM_SUPPORTED_VALUE;
                        }
                    }
                }
            }

            // Empty means nothing here rewrote the value, so the caret left by the base step is
            // kept.
            if (changeBackSeleciton.IsEmpty == false) {

                if (changeBackSeleciton.SegmentIndex != -1) {
                    changeBackSeleciton = new CharPosition(changeBackSeleciton.SegmentIndex, Segments.Children[changeBackSeleciton.SegmentIndex].SelectionEnd);
                }
                else {
                    changeBackSeleciton = Segments.SelectionEnd;
                }

                Segments.Select(changeBackSeleciton, changeBackSeleciton);
            }
        }

        internal override bool IsMaximumValue(DateTime? value) {
            // Null is never the maximum; only an exact match with MAXIMUM_SUPPORTED_VALUE counts,
            // not the user maximum.
            if (value == null) return false;
            return value == MAXIMUM_SUPPORTED_VALUE;
        }
    }
}
