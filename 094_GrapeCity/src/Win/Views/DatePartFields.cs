/*
 * Defines the date and time part fields that a date input control puts together into its editable
 * text: year, month, day, 24-hour hour, AM/PM, 12-hour hour, minute and second. Each field owns
 * one segment that holds and edits its text. Once the field is attached to an owner,
 * CreateDateTimeEntity builds a matching entity from the owner's entity set. Option setters, such
 * as YearDigit, the month Pattern, MidnightAs24 or the designators, run through the
 * SegmentsActionExecutor when one exists, so segment and entity changes happen as one action;
 * without an executor only local state and the segment change. The month field also serves as a
 * drop-down source, listing numbers or month names and writing a chosen index back into its
 * segment.
 */
using GrapeCity.Win.Spread.InputMan;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Text;
using GrapeCity.Win.Value.Date;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;

namespace GrapeCity.Win.Views
{
    #region DateField

    /// <summary>
    /// Represents the year of the date field.
    /// </summary>
    [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerCategory("Code")]
    internal class DateYearField
        : DateInputField
    {
        #region フィールド

        /// <summary>
        /// Created once in the constructor and afterwards only re-limited by YearDigit, never
        /// replaced, so the segment reference handed out by Segment stays the same object for the
        /// field's lifetime.
        /// </summary>
        private readonly IntegerSegmentEx _segment;
        private YearDigitType _yearDigit;
        /// <summary>
        /// Starts from the Gregorian calendar's TwoDigitYearMax. The setter keeps it within
        /// 99..9999, and it is copied into the YearEntity on creation, on attach and on change.
        /// </summary>
        private int _twoDigitYearMax = CalendarHelper.GregorianCalendar.TwoDigitYearMax;
    
        #endregion // フィールド

        #region 初期化

        /// <summary>
        /// Defaults to a four-digit year.
        /// </summary>
        public DateYearField()
            : this(YearDigitType.FourDigitYear)
        {
        }

        public DateYearField(YearDigitType yearDigit)
        {
            _yearDigit = yearDigit;
            // FourDigitYear gets a 4-digit segment limited to 0..9999. Every other digit type
            // falls to the 2-digit segment limited to 0..99.
            if (yearDigit == YearDigitType.FourDigitYear)
            {
                _segment = new IntegerSegmentEx(4, 0, 9999);
            }
            else
            {
                _segment = new IntegerSegmentEx(2, 0, 99);
            }
        }

        #endregion //初期化

        #region イベントハンドラ

        #endregion // イベントハンドラ

        #region プロパティ

        internal override ISegment Segment
        {
            get
            { 
                return _segment; 
            }
        }

        public YearDigitType YearDigit
        {
            get
            {
                return _yearDigit;
            }
            set
            {
                // Only a real change does anything, including the relayout below. Setting the
                // current value again is a no-op.
                if (_yearDigit != value)
                {
                    if (SegmentsActionExecutor != null)
                    {
                        // Inside the executor, the digit change, the segment limits and the
                        // selection reset happen as one segment action.
                        SegmentsActionExecutor.ExecuteAction((segments, context) =>
                        {
                            _yearDigit = value;
                            // The entity is optional here. Before an owner exists, the value lives
                            // only in _yearDigit and reaches a later entity through
                            // CreateDateTimeEntity.
                            if (YearEntity != null)
                            {
                                YearEntity.YearDigit = value;
                            }
                            if (value == YearDigitType.FourDigitYear)
                            {
                                _segment.Limit(4, 0, 9999);
                                // Value is nullable. A null value maps to
                                // IntegerSegment.EmptyValue, so an empty field stays empty after
                                // the limit changes. A set value is pushed back into the segment
                                // so its text is rebuilt under the new limits; for example, 7 is
                                // re-fed after switching to the 0..99 limit.
                                _segment.Update(Value != null ? Value.Value : IntegerSegment.EmptyValue);
                            }
                            else 
                            {
                                _segment.Limit(2, 0, 99);
                                _segment.Update(Value != null ? Value.Value : IntegerSegment.EmptyValue);
                            }
                            ((Segments)segments).ResetDefaultSelection();
                        });
                    }
                    else
                    {
                        // Without an executor the same digit, entity and segment updates are made
                        // directly, but the default selection is not reset, because there is no
                        // segments collection at hand.
                        _yearDigit = value;
                        if (YearEntity != null)
                        {
                            YearEntity.YearDigit = value;
                        }
                        if (value == YearDigitType.FourDigitYear)
                        {
                            _segment.Limit(4, 0, 9999);
                            _segment.Update(Value != null ? Value.Value : IntegerSegment.EmptyValue);
                        }
                        else
                        {
                            _segment.Limit(2, 0, 99);
                            _segment.Update(Value != null ? Value.Value : IntegerSegment.EmptyValue);
                        }
                    }

                    // When ShowRecommendedValue is on, a changed option makes the owner re-measure
                    // its preferred size, lay out again and repaint.
                    if (ShowRecommendedValue)
                    {
                        Owner.NotifyPreferredSizeChanged();
                        Owner.PerformLayout();
                        Owner.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Null when no entity exists yet or when the current entity is of another type.
        /// </summary>
        internal YearEntity YearEntity
        {
            get { return DateTimeEntity as YearEntity; }
        }

        public int TwoDigitYearMax
        {
            get
            {
                return _twoDigitYearMax;
            }
            set
            {
                // The range check runs before the equality check, so an out-of-range value throws
                // even if nothing else would change. For example, 50 throws and 2029 is accepted.
                if (value < 99 || value > 9999)
                {
                    throw new ArgumentOutOfRangeException("TwoDigitYearMax", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "TwoDigitYearMax", value.ToString(), 99, 9999));
                }

                if (_twoDigitYearMax != value)
                {
                    _twoDigitYearMax = value;

                    // The entity is updated only when both an executor and an entity exist.
                    // Otherwise the new value waits in _twoDigitYearMax until CreateDateTimeEntity
                    // or OnOwnerAttach copies it over.
                    if (SegmentsActionExecutor != null && YearEntity != null)
                    {
                        SegmentsActionExecutor.ExecuteAction((segments, context) =>
                        {
                            YearEntity.TwoDigitYearMax = value;
                        });
                    }

                    if (ShowRecommendedValue)
                    {
                        Owner.NotifyPreferredSizeChanged();
                        Owner.PerformLayout();
                        Owner.Refresh();
                    }
                }
            }
        }

        #endregion // プロパティ

        #region メソッド

        /// <summary>
        /// Without an owner there is no entity set to build on, so null is returned. Otherwise the
        /// new YearEntity is seeded with the current YearDigit and TwoDigitYearMax, so options set
        /// before attaching are carried into it.
        /// </summary>
        internal override DateTimeEntity CreateDateTimeEntity()
        {
            if (Owner == null)
            {
                return null;
            }

            return new YearEntity(Owner.DateTimeEntitySet) { YearDigit = YearDigit, TwoDigitYearMax = TwoDigitYearMax };
        }

        protected override void OnOwnerAttach()
        {
            base.OnOwnerAttach();

            // After the base attach, any entity that exists receives the stored TwoDigitYearMax,
            // so it agrees with the value kept on the field.
            if (YearEntity != null)
            {
                YearEntity.TwoDigitYearMax = TwoDigitYearMax;
            }
        }

        #endregion // メソッド
    }

    /// <summary>
    /// Represents the month of the date field.
    /// </summary>
    [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerCategory("Code")]
    internal class DateMonthField
        : DateInputField , IInternalDropDown, Spread.InputMan.CellType.Fields.IDropDown
    {
        #region フィールド
        /// <summary>
        /// Key under which SelectedIndexChanged handlers are stored in the Events list; the event
        /// add/remove accessors and OnSelectedIndexChanged all use it.
        /// </summary>
        private static readonly object SelectedIndexChangeddKey = new object();

        /// <summary>
        /// Not readonly, because Pattern swaps between a KeyEnumSegment for names and an integer
        /// segment for numbers, and these are different segment types.
        /// </summary>
        private ISegment _segment;
        private bool _autoDropDown;
        /// <summary>
        /// Backing store for DropDownEnabled; it is only stored and read back here.
        /// </summary>
        private bool _dropDownEanbled;
    
        #endregion // フィールド

        #region 初期化

        public DateMonthField()
            : this(MonthPattern.Number)
        {
        }

        public DateMonthField(MonthPattern pattern)
        {
            // The field initializer of _pattern runs before this body, so this assignment is what
            // decides the pattern. It must come before CreateSegment, whose result depends on it.
            _pattern = pattern;
            _segment = this.CreateSegment(pattern);
        }

   
        #endregion // 初期化

        #region イベントハンドラ

        #endregion // イベントハンドラ

        #region プロパティ

        internal override ISegment Segment
        {
            get { return _segment; }
        }

        internal MonthEntity MonthEntity
        {
            get { return DateTimeEntity as MonthEntity; }
        }

        /// <summary>
        /// Read by DropDownItems and SelectedIndex to decide whether Segment is an IntegerSegmentEx
        /// or a KeyEnumSegment. It has to stay in step with _segment.
        /// </summary>
        private MonthPattern _pattern = MonthPattern.Number;

        public MonthPattern Pattern
        {
            get
            {
                return _pattern;
            }
            set
            {
                if (_pattern != value)
                {
                    if (SegmentsActionExecutor != null)
                    {
                        SegmentsActionExecutor.ExecuteAction((segments, context) =>
                        {

                            _pattern = value;
                            // A new segment is built for the new pattern rather than altering the
                            // old one, since name and number patterns use different segment
                            // classes.
                            var segment = this.CreateSegment(value);
                            // The child collection may be locked. It is unlocked only for the slot
                            // replacement at SegmentIndex and locked again afterwards, so its
                            // locked state is the same as before.
                            var isLocked = SegmentsActionExecutor.Segments.Children.IsLocked;
                            if (isLocked)
                            {
                                SegmentsActionExecutor.Segments.Children.Unlock();
                            }
                            SegmentsActionExecutor.Segments.Children[SegmentIndex] = segment;
                            if (isLocked)
                            {
                                SegmentsActionExecutor.Segments.Children.Lock();
                            }
                            // _segment is updated after the collection slot, so Segment and the
                            // collection refer to the same object once the action ends.
                            _segment = segment;
                            if (this.MonthEntity != null)
                            {
                                // The entity's ValueHolder is cleared before its Pattern changes
                                // and then set back to this field's ValueHolder, so the pattern
                                // switch happens while the entity is not bound to a holder.
                                this.MonthEntity.ValueHolder = null;
                                this.MonthEntity.Pattern = value;
                                this.MonthEntity.ValueHolder = this.ValueHolder;
                            }
                            ((Segments)segments).ResetDefaultSelection();
                        });
                    }
                    else
                    {
                        // Without an executor, only the local segment is replaced; no segments
                        // collection or entity is touched.
                        _pattern = value;
                        _segment = this.CreateSegment(value);
                    }

                    if (ShowRecommendedValue)
                    {
                        Owner.NotifyPreferredSizeChanged();
                        Owner.PerformLayout();
                        Owner.Refresh();
                    }
                }
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// Both name patterns produce a KeyEnumSegment of twelve month items. Number produces a
        /// 2-digit integer segment limited to 0..99. Any other enum value throws
        /// InvalidEnumArgumentException.
        /// </summary>
        private ISegment CreateSegment(MonthPattern pattern)
        {
            switch (pattern)
            {
                case MonthPattern.MonthName:
                    return new KeyEnumSegment(this.GetKeyEnumItems(pattern));
                case MonthPattern.AbbreviatedMonthName:
                    return new KeyEnumSegment(this.GetKeyEnumItems(pattern));
                case MonthPattern.Number:
                    return new GrapeCity.Win.Text.IntegerSegmentEx(2, 0, 99);
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException("pattern",(int)pattern, typeof(MonthPattern));
            }   
        }

        /// <summary>
        /// Builds the twelve month items from the calendar helper's culture names. Full or
        /// abbreviated names are picked by pattern; a Number pattern throws here.
        /// </summary>
        private KeyEnumSegment.KeyEnumItem[] GetKeyEnumItems(MonthPattern pattern)
        {
            List<KeyEnumSegment.KeyEnumItem> items = new List<KeyEnumSegment.KeyEnumItem>();

            string[] monthNames = null;
            if (pattern == MonthPattern.MonthName)
            {
                monthNames = CalendarHelper.DateTimeCultureInfo.MonthNames; 
            }
            else if (pattern == MonthPattern.AbbreviatedMonthName)
            {
                monthNames = CalendarHelper.DateTimeCultureInfo.AbbreviatedMonthNames;
            }
            else
            {
                throw new ArgumentOutOfRangeException("Pattern");
            }

            // Fewer than twelve names throw. Only the first twelve entries are used, so any extra
            // trailing entry is ignored.
            if (monthNames.Length < 12)
            {
                throw new ArgumentException("MonthNames");
            }

            // Each item gets the display name, the month value 1..12 and its accepted key strings.
            // For example, January is value 1 with "01" and "1". Months 10 to 12 get only their
            // two-digit form.
            items.Add(new KeyEnumSegment.KeyEnumItem(monthNames[0], 1, "01", "1"));
            items.Add(new KeyEnumSegment.KeyEnumItem(monthNames[1], 2, "02", "2"));
            items.Add(new KeyEnumSegment.KeyEnumItem(monthNames[2], 3, "03", "3"));
            items.Add(new KeyEnumSegment.KeyEnumItem(monthNames[3], 4, "04", "4"));
            items.Add(new KeyEnumSegment.KeyEnumItem(monthNames[4], 5, "05", "5"));
            items.Add(new KeyEnumSegment.KeyEnumItem(monthNames[5], 6, "06", "6"));
            items.Add(new KeyEnumSegment.KeyEnumItem(monthNames[6], 7, "07", "7"));
            items.Add(new KeyEnumSegment.KeyEnumItem(monthNames[7], 8, "08", "8"));
            items.Add(new KeyEnumSegment.KeyEnumItem(monthNames[8], 9, "09", "9"));
            items.Add(new KeyEnumSegment.KeyEnumItem(monthNames[9], 10, "10"));
            items.Add(new KeyEnumSegment.KeyEnumItem(monthNames[10], 11, "11"));
            items.Add(new KeyEnumSegment.KeyEnumItem(monthNames[11], 12, "12"));

            return (items.ToArray());
        }

        /// <summary>
        /// The entity receives the current Pattern, so it matches the segment type chosen here.
        /// </summary>
        internal override DateTimeEntity CreateDateTimeEntity()
        {
            if (Owner == null)
            {
                return null;
            }

            return new MonthEntity(Owner.DateTimeEntitySet, Pattern);
        }

        protected override void OnOwnerAttach()
        {
            base.OnOwnerAttach();
            if (Owner != null)
            {
                // The segment takes the owner's AutoConvert setting when the field is attached.
                _segment.AutoConvert = Owner.AutoConvert;
                // Subscribes to TextChanged so typing can update an open drop-down. OnOwnerDetach
                // removes the same handler before the base detach runs.
                Owner.TextChanged += new System.EventHandler(this.Owner_TextChanged);
            }
        }

        protected override void OnOwnerDetach()
        {
            if (Owner != null)
            {
                Owner.TextChanged -= new System.EventHandler(this.Owner_TextChanged);
            }
            base.OnOwnerDetach();
        }

        private void Owner_TextChanged(object sender, EventArgs e)
        {
            // Raises SelectedIndexChanged only while this field is the owner's current drop-down
            // field, so the open list follows text typed into the segment.
            if (Owner != null && Owner.FieldDropDownAssistant.CurrentDropDownField == this)
            {
                // Update SelectedIndex value
                OnSelectedIndexChanged(EventArgs.Empty);
            }
        }

        #endregion //メソッド

        #region IDropDown メンバ

        string[] IInternalDropDown.DropDownItems
        {
            get
            {
                List<string> items = new List<string>();
                // For Number, there is one entry per integer from MinValue to MaxValue,
                // zero-padded to MinimumLength. With the (2, 0, 99) segment the entries run "00",
                // "01" … "99". For name patterns, each KeyEnumItem's Text is used in item order.
                if (Pattern == MonthPattern.Number)
                {
                    IntegerSegmentEx segment = (IntegerSegmentEx)Segment;
                    int length = segment.MinimumLength;
                    for (int i = segment.MinValue; i <= segment.MaxValue; i++)
                    {
                        items.Add(i.ToString("D" + length.ToString()));
                    }
                }
                else
                {
                    KeyEnumSegment segment = (KeyEnumSegment)Segment;
                    KeyEnumSegment.KeyEnumItem[] segmentItems = segment.Items;
                    foreach (KeyEnumSegment.KeyEnumItem item in segmentItems)
                    {
                        items.Add(item.Text);
                    } 
                }
                return items.ToArray();
            }
        }

        int IInternalDropDown.SelectedIndex
        {
            get
            {
                // For Number, the index is the value's offset from MinValue, and out-of-range
                // values give -1. For example, value 7 with MinValue 0 gives index 7. Name
                // patterns return the KeyEnumSegment's own SelectedIndex.
                if (Pattern == MonthPattern.Number)
                {
                    IntegerSegmentEx segment = (IntegerSegmentEx)Segment;
                    int value = segment.Value;
                    if (value < segment.MinValue || value > segment.MaxValue)
                    {
                        return -1;
                    }
                    else
                    {
                        return value - segment.MinValue;
                    }
                }
                else
                {
                    KeyEnumSegment segment = (KeyEnumSegment)Segment;
                    return segment.SelectedIndex;
                }
            }
            set
            {
                // An index of -1 is ignored, as is any set made while no executor exists. Nothing
                // is cleared in either case.
                if (value != -1 && SegmentsActionExecutor != null)
                {
                    SegmentsActionExecutor.ExecuteAction((segments, operationContext) =>
                    {
                        if (Pattern == MonthPattern.Number)
                        {
                            IntegerSegmentEx segment = (IntegerSegmentEx)Segment;
                            // 終了位置保持のみ
                            var actual = Math.Min(segment.SelectionEnd, segment.Length);
                            // The index is turned back into text as MinValue plus index, padded to
                            // MinimumLength. For example, index 4 with MinValue 0 becomes "04".
                            var text = (value != -1) ? (segment.MinValue + value).ToString("D" + segment.MinimumLength.ToString()) : string.Empty;
                            segment.SetText(ref text);
                            segment.Select(actual, actual);
                        }
                        else
                        {
                            KeyEnumSegment segment = (KeyEnumSegment)Segment;
                            segment.SelectedIndex = value;
                        }

                        // When the collection is a DateSegments, the whole date is validated and
                        // updated after the change. Its result is OR-ed into the operation result
                        // rather than replacing it.
                        var dateSegments = segments as DateSegments;
                        if (dateSegments != null)
                        {
                            operationContext.OperationResult |= dateSegments.ValidateAndUpdate();
                        }
                    });
                }
            }
        }

        Font IInternalDropDown.Font
        {
            get
            {
                // The drop-down uses the same Font as the field itself.
                return Font;
            }
        }

        event EventHandler IInternalDropDown.SelectedIndexChanged
        {
            add
            {
                // Handlers live in the component's Events list under SelectedIndexChangeddKey, not
                // in a delegate field.
                Events.AddHandler(SelectedIndexChangeddKey, value);
            }
            remove
            {
                Events.RemoveHandler(SelectedIndexChangeddKey, value);
            }
        }

        /// <summary>
        /// Raises the SelectedIndexChanged event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            // The handler is read from the Events list at raise time, so handlers added or removed
            // up to that moment are honoured.
            EventHandler handler = (EventHandler)Events[SelectedIndexChangeddKey];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Only stored here; nothing in these classes reads it.
        /// </summary>
        public bool AutoDropDown
        {
            get
            {
                return _autoDropDown;
            }
            set
            {
                _autoDropDown = value;
            }
        }

        public bool DroppedDown
        {
            get
            {
                // True only when an owner exists, this field is the assistant's current drop-down
                // field and the assistant reports itself dropped down.
                return Owner != null && Owner.FieldDropDownAssistant.CurrentDropDownField == this && Owner.FieldDropDownAssistant.DroppedDown;
            }
            set
            {
                // Without an owner there is no drop-down assistant, so the set is ignored.
                if (Owner == null)
                {
                    return;
                }

                FieldDropDownAssistant assistant = Owner.FieldDropDownAssistant;
                // When this field already owns the drop-down, Show or Hide is called only if the
                // state actually differs.
                if (assistant.CurrentDropDownField == this)
                {
                    if (value)
                    {
                        if (!assistant.DroppedDown)
                        {
                            assistant.Show(this);
                        }
                    }
                    else
                    {
                        if (assistant.DroppedDown)
                        {
                            assistant.Hide();
                        }
                    }
                }
                else
                {
                    // When another field owns the drop-down, true calls Show for this field and
                    // takes it over, while false leaves the other field's list alone.
                    if (value)
                    {
                        assistant.Show(this);
                    }
                }
            }
        }

        public bool DropDownEnabled
        {
            get
            {
                return _dropDownEanbled;
            }
            set
            {
                _dropDownEanbled = value;
            }
        }

        #endregion IDropDown メンバ
    }

    /// <summary>
    /// Represents the day of the date field.
    /// </summary>
    [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerCategory("Code")]
    internal class DateDayField
        : DateInputField
    {
        #region フィールド

        /// <summary>
        /// Same 2-digit, 0..99 segment as the other numeric parts. It is created once and never
        /// replaced.
        /// </summary>
        private readonly IntegerSegmentEx _segment;
    
        #endregion // フィールド

        #region 初期化

        public DateDayField()
        {
            _segment = new IntegerSegmentEx(2, 0, 99);
        }

        #endregion //初期化

        #region イベントハンドラ

        #endregion // イベントハンドラ

        #region プロパティ

        internal override ISegment Segment
        {
            get
            {
                return _segment; 
            }
        }

        internal DayEntity DayEntity
        {
            get { return DateTimeEntity as DayEntity; }
        }

        #endregion // プロパティ

        #region メソッド

        /// <summary>
        /// Returns null without an owner. Otherwise it returns a DayEntity on the owner's entity
        /// set with no extra options.
        /// </summary>
        internal override DateTimeEntity CreateDateTimeEntity()
        {
            if (Owner == null)
            {
                return null;
            }

            return new DayEntity(Owner.DateTimeEntitySet);
        }

        #endregion // メソッド
    }

    /// <summary>
    /// Represents the hour(0-23 Hour Clock) of the date field.
    /// </summary>
    [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.Repaint)]
    [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerCategory("Code")]
    internal class DateHourField
        : DateInputField
    {
        #region フィールド

        private readonly IntegerSegmentEx _segment;
        /// <summary>
        /// Stored on the field so the value survives until an HourEntity exists to receive it.
        /// </summary>
        private Boolean _midnightAs24;
    
        #endregion // フィールド

        #region 初期化

        public DateHourField()
        {
            _segment = new IntegerSegmentEx(2, 0, 99);
        }

        #endregion // 初期化

        #region イベントハンドラ

        #endregion // イベントハンドラ

        #region プロパティ

        internal override ISegment Segment
        {
            get
            { 
                return _segment;
            }
        }

        public Boolean MidnightAs24
        {
            get
            {
                return _midnightAs24;
            }
            set
            {
                // Only a real change is stored, forwarded and relaid out.
                if (_midnightAs24 != value)
                {
                    _midnightAs24 = value;
                    
                    // The entity is updated only when both an executor and an entity exist.
                    // Otherwise CreateDateTimeEntity or OnOwnerAttach later copies the stored
                    // value.
                    if (SegmentsActionExecutor != null && HourEntity != null)
                    {
                        SegmentsActionExecutor.ExecuteAction((segments, context) =>
                        {
                            HourEntity.MidnightAs24 = value;
                        });
                    }

                    if (ShowRecommendedValue)
                    {
                        Owner.NotifyPreferredSizeChanged();
                        Owner.PerformLayout();
                        Owner.Refresh();
                    }
                }
            }
        }

        internal HourEntity HourEntity
        {
            get { return DateTimeEntity as HourEntity; }
        }

        #endregion // プロパティ

        #region メソッド

        internal override DateTimeEntity CreateDateTimeEntity()
        {
            if (Owner == null)
            {
                return null;
            }

            // The new HourEntity is seeded with the current MidnightAs24 setting.
            return new HourEntity(Owner.DateTimeEntitySet) { MidnightAs24 = MidnightAs24 };
        }

        protected override void OnOwnerAttach()
        {
            base.OnOwnerAttach();

            // After the base attach, any existing entity is brought in line with the stored
            // MidnightAs24.
            if (HourEntity != null)
            {
                HourEntity.MidnightAs24 = MidnightAs24;
            }
        }

        #endregion // メソッド
    }

    /// <summary>
    /// Represents the AM/PM designator of the date field.
    /// </summary>
    [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerCategory("Code")]
    internal class DateAmPmField
        : DateInputField
    {
        #region フィールド

        /// <summary>
        /// The same segment object is kept for the field's life. Pattern and designator changes
        /// replace only its Items.
        /// </summary>
        private readonly KeyEnumSegment _segment;
        private AmPmPattern _pattern;
        /// <summary>
        /// Null or empty means "use the current thread culture's designator", which the getter
        /// resolves at read time.
        /// </summary>
        private string _amDesignator;
        private string _pmDesignator;
    
        #endregion // フィールド

        #region 初期化

        public DateAmPmField()
            : this(AmPmPattern.AmPmDesignator, null, null)
        {
        }

        public DateAmPmField(AmPmPattern pattern)
            : this(pattern, null, null)
        {
        }

        /// <summary>
        /// The designators are stored before GetKeyEnumItems runs, because that method reads
        /// AMDesignator and PMDesignator.
        /// </summary>
        public DateAmPmField(AmPmPattern pattern, string amDesignator, string pmDesignator)
        {
            _amDesignator = amDesignator;
            _pmDesignator = pmDesignator;

            _pattern = pattern;
            _segment = new KeyEnumSegment(this.GetKeyEnumItems(pattern));
        }

        #endregion // 初期化

        #region イベントハンドラ

        #endregion // イベントハンドラ

        #region プロパティ
        internal override ISegment Segment
        {
            get
            {
                return _segment;
            }
        }

        public AmPmPattern Pattern
        {
            get
            {
                return _pattern;
            }
            set
            {
                // Only a real change rebuilds the items and triggers relayout.
                if (_pattern != value)
                {
                    if (SegmentsActionExecutor != null)
                    {
                        SegmentsActionExecutor.ExecuteAction((segments, context) =>
                        {
                            _pattern = value;
                            // The items are rebuilt from the new pattern, and the default
                            // selection is reset inside the same segment action.
                            _segment.Items = this.GetKeyEnumItems(value);
                            ((Segments)segments).ResetDefaultSelection();
                        });
                    }
                    else
                    {
                        _pattern = value;
                        _segment.Items = this.GetKeyEnumItems(value);
                    }

                    if (ShowRecommendedValue)
                    {
                        Owner.NotifyPreferredSizeChanged();
                        Owner.PerformLayout();
                        Owner.Refresh();
                    }
                }
            }
        }

        public string AMDesignator
        {
            get
            {
                // An unset or empty value falls back to the current thread culture, so the text
                // can differ between threads or after a culture change.
                if (string.IsNullOrEmpty(_amDesignator))
                {
                    return Thread.CurrentThread.CurrentCulture.DateTimeFormat.AMDesignator;
                }
                else
                {
                    return _amDesignator;
                }
            }
            set
            {
                // The comparison uses the raw field, not the culture fallback. Assigning the
                // culture's own text therefore still counts as a change and stores an explicit
                // value.
                if (value != _amDesignator)
                {
                    if (SegmentsActionExecutor != null)
                    {
                        SegmentsActionExecutor.ExecuteAction((segments, context) =>
                        {
                            _amDesignator = value;
                            // The items are rebuilt with the current Pattern so the new designator
                            // text shows immediately.
                            _segment.Items = this.GetKeyEnumItems(Pattern);
                            ((Segments)segments).ResetDefaultSelection();
                        });
                    }
                    else
                    {
                        _amDesignator = value;
                        _segment.Items = this.GetKeyEnumItems(Pattern);
                    }

                    if (ShowRecommendedValue)
                    {
                        Owner.NotifyPreferredSizeChanged();
                        Owner.PerformLayout();
                        Owner.Refresh();
                    }
                }
            }
        }

        public string PMDesignator
        {
            get
            {
                // Same culture fallback as AMDesignator, using the PM designator.
                if (string.IsNullOrEmpty(_pmDesignator))
                {
                    return Thread.CurrentThread.CurrentCulture.DateTimeFormat.PMDesignator;
                }
                else
                {
                    return _pmDesignator;
                }
            }
            set
            {
                // As with AMDesignator, the comparison is against the stored raw value, not the
                // resolved one.
                if (value != _pmDesignator)
                {
                    if (SegmentsActionExecutor != null)
                    {                                
                        SegmentsActionExecutor.ExecuteAction((segments, context) =>
                        {
                            _pmDesignator = value;
                            // The items are rebuilt so PM's display text follows the new
                            // designator.
                            _segment.Items = this.GetKeyEnumItems(Pattern);
                            ((Segments)segments).ResetDefaultSelection();
                        });
                    }
                    else
                    {
                        _pmDesignator = value;
                        _segment.Items = this.GetKeyEnumItems(Pattern);
                    }

                    if (ShowRecommendedValue)
                    {
                        Owner.NotifyPreferredSizeChanged();
                        Owner.PerformLayout();
                        Owner.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Null when no entity exists yet or when the entity is of another type.
        /// </summary>
        internal AmPmEntity AmPmEntity
        {
            get { return DateTimeEntity as AmPmEntity; }
        }

        #endregion // プロパティ

        #region メソッド

        private KeyEnumSegment.KeyEnumItem[] GetKeyEnumItems(AmPmPattern pattern)
        {
            // AmPmDesignator uses the full designator text; any other pattern uses only its first
            // character. For example, "PM" becomes "P".
            string amText = (pattern == AmPmPattern.AmPmDesignator) ? this.AMDesignator : this.AMDesignator[0].ToString();
            string pmText = (pattern == AmPmPattern.AmPmDesignator) ? this.PMDesignator : this.PMDesignator[0].ToString();

            // AM is value 0 and PM is value 1. Each gets a digit key and a letter key, "1"/"a" and
            // "2"/"p", as its accepted key strings.
            KeyEnumSegment.KeyEnumItem am = new KeyEnumSegment.KeyEnumItem(amText, 0, "1", "a");
            KeyEnumSegment.KeyEnumItem pm = new KeyEnumSegment.KeyEnumItem(pmText, 1, "2", "p");
            return (new KeyEnumSegment.KeyEnumItem[] { am, pm });
        }

        internal override DateTimeEntity CreateDateTimeEntity()
        {
            if (Owner == null)
            {
                return null;
            }
            // The entity is built with no options, since the designators and pattern live only in
            // the segment items.
            return new AmPmEntity(Owner.DateTimeEntitySet);
        }

        internal Boolean ShouldSerializeAMDesignator()
        {
            // Serialized only when explicitly set to a non-empty value; the culture fallback is
            // never written out.
            return (!string.IsNullOrEmpty(_amDesignator));
        }

        internal void ResetAMDesignator()
        {
            // Resetting goes through the setter, so the items are rebuilt with the culture
            // designator.
            this.AMDesignator = null;
        }

        internal Boolean ShouldSerializePMDesignator()
        {
            return (!string.IsNullOrEmpty(_pmDesignator));
        }

        internal void ResetPMDesignator()
        {
            // Resetting goes through the setter, so the items are rebuilt with the culture
            // designator.
            this.PMDesignator = null;
        }
        #endregion // メソッド
    }

    /// <summary>
    /// Represents the hour(1-12 Hour Clock) of the date field.
    /// </summary>
    [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.Repaint)]
    [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerCategory("Code")]
    internal class DateShortHourField
        : DateInputField
    {
        #region フィールド

        private readonly IntegerSegmentEx _segment;
        /// <summary>
        /// Starts as Hour0As12 and is copied into the ShortHourEntity on creation, on attach and on
        /// change.
        /// </summary>
        private Hour12Mode _hour12Mode = Hour12Mode.Hour0As12;
    
        #endregion // フィールド

        #region 初期化

        /// <summary>
        /// Initializes a new instance of the DateShortHourField class.
        /// </summary>
        public DateShortHourField()
        {
            _segment = new IntegerSegmentEx(2, 0, 99);
        }

        #endregion // 初期化

        #region イベントハンドラ

        #endregion // イベントハンドラ

        #region プロパティ

        internal override ISegment Segment
        {
            get
            { 
                return _segment; 
            }
        }

        public Hour12Mode Hour12Mode
        {
            get
            {
                return _hour12Mode;
            }
            set
            {
                // Only a real change is stored, forwarded and relaid out.
                if (_hour12Mode != value)
                {
                    _hour12Mode = value;

                    // The entity is updated only when both an executor and an entity exist.
                    // Otherwise the stored value is applied later by CreateDateTimeEntity or
                    // OnOwnerAttach.
                    if (SegmentsActionExecutor != null && ShortHourEntity != null)
                    {
                        SegmentsActionExecutor.ExecuteAction((segments, context) =>
                        {
                            ShortHourEntity.Hour12Mode = value;
                        });
                    }

                    if (ShowRecommendedValue)
                    {
                        Owner.NotifyPreferredSizeChanged();
                        Owner.PerformLayout();
                        Owner.Refresh();
                    }
                }
            }
        }

        internal ShortHourEntity ShortHourEntity
        {
            get { return DateTimeEntity as ShortHourEntity; }
        }

        #endregion // プロパティ

        #region メソッド

        internal override DateTimeEntity CreateDateTimeEntity()
        {
            if (Owner == null)
            {
                return null;
            }

            // The new ShortHourEntity is seeded with the current Hour12Mode.
            return new ShortHourEntity(Owner.DateTimeEntitySet) { Hour12Mode = Hour12Mode };
        }

        protected override void OnOwnerAttach()
        {
            base.OnOwnerAttach();

            // After the base attach, any existing entity is synchronized with the stored
            // Hour12Mode.
            if (ShortHourEntity != null)
            {
                ShortHourEntity.Hour12Mode = Hour12Mode;
            }
        }

        #endregion // メソッド
    }

    /// <summary>
    /// Represents the minute of the date field.
    /// </summary>
    [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerCategory("Code")]
    internal class DateMinuteField
        : DateInputField
    {
        #region フィールド

        /// <summary>
        /// The same 2-digit, 0..99 segment shape as the other numeric parts, created once.
        /// </summary>
        private readonly IntegerSegmentEx _segment;
    
        #endregion // フィールド

        #region 初期化

        public DateMinuteField()
        {
            _segment = new IntegerSegmentEx(2, 0, 99);
        }

        #endregion //初期化

        #region イベントハンドラ

        #endregion // イベントハンドラ

        #region プロパティ

        internal override ISegment Segment
        {
            get
            {
                return _segment; 
            }
        }

        internal MinuteEntity MinuteEntity
        {
            get { return DateTimeEntity as MinuteEntity; }
        }

        #endregion // プロパティ

        #region メソッド

        /// <summary>
        /// Returns null without an owner. Otherwise it returns a plain MinuteEntity on the owner's
        /// entity set.
        /// </summary>
        internal override DateTimeEntity CreateDateTimeEntity()
        {
            if (Owner == null)
            {
                return null;
            }

            return new MinuteEntity(Owner.DateTimeEntitySet);
        }

        #endregion // メソッド
    }

    /// <summary>
    /// Represents the second of the date field.
    /// </summary>
    [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerCategory("Code")]
    internal class DateSecondField
        : DateInputField
    {
        #region フィールド

        /// <summary>
        /// The same 2-digit, 0..99 segment shape as the other numeric parts, created once.
        /// </summary>
        private readonly IntegerSegmentEx _segment;
    
        #endregion // フィールド

        #region 初期化

        public DateSecondField()
        {
            _segment = new IntegerSegmentEx(2, 0, 99);
        }

        #endregion //初期化

        #region イベントハンドラ

        #endregion // イベントハンドラ

        #region プロパティ

        internal override ISegment Segment
        {
            get 
            {
                return _segment; 
            }
        }

        internal SecondEntity SecondEntity
        {
            get { return DateTimeEntity as SecondEntity; }
        }

        #endregion // プロパティ

        #region メソッド
        /// <summary>
        /// Returns null without an owner. Otherwise it returns a plain SecondEntity on the owner's
        /// entity set.
        /// </summary>
        internal override DateTimeEntity CreateDateTimeEntity()
        {
            if (Owner == null)
            {
                return null;
            }

            return new SecondEntity(Owner.DateTimeEntitySet);
        }
        #endregion // メソッド
    }

    #endregion // DateField
}
