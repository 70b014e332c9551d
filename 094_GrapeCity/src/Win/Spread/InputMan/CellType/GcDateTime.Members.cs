using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Collections.Generic;
using GrapeCity.Win.Views;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System.Text;
using GrapeCity.Win.Text;

#region InputMan
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using CalendarView = GrapeCity.Win.Views.CalendarView;
    using DateField = GrapeCity.Win.Spread.InputMan.CellType.Fields.DateField;
    using DateDisplayField = GrapeCity.Win.Spread.InputMan.CellType.Fields.DateDisplayField;
    /// <summary>
    /// Represents a GrapeCity DateTime control.
    /// </summary>
    public partial class GcDateTime : FieldsEditorControl
    {
        private static readonly object EventValueChanged = new object();
        /// <summary>
        /// Occurs when value has been changed by user or method.
        /// </summary>
        [SRCategory("Category.PropertyChanged")]
        [SRDescription("GcDateTime.ValueChanged")]
        public event EventHandler ValueChanged
        {
            add { Events.AddHandler(EventValueChanged, value); }
            remove { Events.RemoveHandler(EventValueChanged, value); }
        }

        /// <summary>
        /// Raises the <see cref="ValueChanged"/> event.
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e)
        {
            // No ValueChanged is raised while the control is initializing, so values applied
            // during setup do not reach subscribers.
            if (Initializing)
                return;

            EventHandler handler = (EventHandler)Events[EventValueChanged];
            if (handler != null)
                handler(this, e);
        }

        private static readonly object EventNumberChanged = new object();
        /// <summary>
        /// Occurs when number has been changed by user or method.
        /// </summary>
        [SRCategory("Category.PropertyChanged")]
        [SRDescription("GcDateTime.NumberChanged")]
        public event EventHandler NumberChanged
        {
            add { Events.AddHandler(EventNumberChanged, value); }
            remove { Events.RemoveHandler(EventNumberChanged, value); }
        }

        /// <summary>
        /// Raises the <see cref="NumberChanged"/> event.
        /// </summary>
        protected virtual void OnNumberChanged(EventArgs e)
        {
            // NumberChanged is suppressed during initialization, in the same way as ValueChanged.
            if (Initializing)
                return;

            EventHandler handler = (EventHandler)Events[EventNumberChanged];
            if (handler != null)
                handler(this, e);
        }

        private static readonly object DropDownOpeningEventKey = new object();
        /// <summary>
        /// Occurs before the drop-down menu is displayed.
        /// </summary>
        [SRCategory("Category.Action")]
        [SRDescription("GcDateTime.DropDownOpening")]
        public event EventHandler<DropDownOpeningEventArgs> DropDownOpening
        {
            add { Events.AddHandler(DropDownOpeningEventKey, value); }
            remove { Events.RemoveHandler(DropDownOpeningEventKey, value); }
        }

        /// <summary>
        /// Raises the <see cref="DropDownOpening"/> event.
        /// </summary>
        /// <param name="e">A <see cref="DropDownOpeningEventArgs"/>.</param>
        protected virtual void OnDropDownOpening(DropDownOpeningEventArgs e)
        {
            EventHandler<DropDownOpeningEventArgs> eh =
                Events[DropDownOpeningEventKey] as EventHandler<DropDownOpeningEventArgs>;
            if (eh != null)
                eh(this, e);
        }

        private static readonly object DropDownOpenedEventKey = new object();
        /// <summary>
        /// Occurs after the drop-down is displayed.
        /// </summary>
        [SRCategory("Category.Action")]
        [SRDescription("GcDateTime.DropDownOpened")]
        public event EventHandler DropDownOpened
        {
            add { Events.AddHandler(DropDownOpenedEventKey, value); }
            remove { Events.RemoveHandler(DropDownOpenedEventKey, value); }
        }

        /// <summary>
        /// Raises the <see cref="DropDownOpened"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/>.</param>
        protected virtual void OnDropDownOpened(EventArgs e)
        {
            EventHandler eh = Events[DropDownOpenedEventKey] as EventHandler;
            if (eh != null)
                eh(this, e);
        }

        private static readonly object DropDownClosingEventKey = new object();
        /// <summary>
        /// Occurs before the drop-down menu is closed.
        /// </summary>
        [SRCategory("Category.Action")]
        [SRDescription("GcDateTime.DropDownClosing")]
        public event EventHandler<DropDownClosingEventArgs> DropDownClosing
        {
            add { Events.AddHandler(DropDownClosingEventKey, value); }
            remove { Events.RemoveHandler(DropDownClosingEventKey, value); }
        }

        /// <summary>
        /// Raises the <see cref="DropDownClosing"/> event.
        /// </summary>
        /// <param name="e">A <see cref="DropDownClosingEventArgs"/>.</param>
        protected virtual void OnDropDownClosing(DropDownClosingEventArgs e)
        {
            EventHandler<DropDownClosingEventArgs> eh =
                Events[DropDownClosingEventKey] as EventHandler<DropDownClosingEventArgs>;
            if (eh != null)
                eh(this, e);
        }

        private static readonly object DropDownClosedEventKey = new object();
        /// <summary>
        /// Occurs after the drop-down is closed.
        /// </summary>
        [SRCategory("Category.Action")]
        [SRDescription("GcDateTime.DropDownClosed")]
        public event EventHandler DropDownClosed
        {
            add { Events.AddHandler(DropDownClosedEventKey, value); }
            remove { Events.RemoveHandler(DropDownClosedEventKey, value); }
        }

        /// <summary>
        /// Raises the <see cref="DropDownClosed"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/>.</param>
        protected virtual void OnDropDownClosed(EventArgs e)
        {
            EventHandler eh = Events[DropDownClosedEventKey] as EventHandler;
            if (eh != null)
                eh(this, e);
        }

        /// <summary>
        /// Provides access to the DateView instance for internal development purposes only.
        /// </summary>
        /// <remarks>
        /// This property shouldn't be used to avoid breaking compatibility with future versions.
        /// </remarks>
        internal DateView DateView
        {
            // The view is built once, on first access, through the overridable CreateDateView. Its
            // four drop-down events are forwarded to this control's events of the same name.
            get
            {
                if (_dateView == null)
                {
                    _dateView = CreateDateView();
                    _dateView.DropDownOpening += _dateView_DropDownOpening;
                    _dateView.DropDownOpened += _dateView_DropDownOpened;
                    _dateView.DropDownClosing += _dateView_DropDownClosing;
                    _dateView.DropDownClosed += _dateView_DropDownClosed;
                }
                return _dateView;
            }
        }

        /// <summary>
        /// Provides access to the DateEditor instance for internal development purposes only.
        /// </summary>
        /// <remarks>
        /// This property shouldn't be used to avoid breaking compatibility with future versions.
        /// </remarks>
        internal DateEditor InnerEditor
        {
            // Every editor-backed property goes through this path, so the first access of any of
            // them creates the DateView.
            get { return DateView.DateEditor; }
        }

        internal override ITextEditor TextEditor
        {
            get { return DateView.DateEditor; }
        }

        /// <summary>
        /// Gets the fields collection.
        /// </summary>
        [SRCategory("Category.Field")]
        [SRDescription("GcDateTime.Fields")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcDateTimeFieldsEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
        [MergableProperty(false)]
        public DateTimeFieldCollection Fields
        {
            get { return _fields; }
        }

        /// <summary>
        /// Gets the display fields collection.
        /// </summary>
        [SRCategory("Category.Field")]
        [SRDescription("GcDateTime.DisplayFields")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcDateTimeDisplayFieldsEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
        [MergableProperty(false)]
        public DateTimeDisplayFieldCollection DisplayFields
        {
            get { return _displayFields; }
        }

        /// <summary>
        /// Gets a <see cref="DateAlternateText"/> that defines the alternate text for the empty fields.
        /// </summary>
        [SRCategory("Category.Field")]
        [SRDescription("GcDateTime.AlternateText")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DateAlternateText AlternateText
        {
            get { return _dateAlternateText; }
        }

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        [SRCategory("Category.Appearance")]
        [SRDescription("GcDateTime.Text")]
        [Browsable(false)]
        [Bindable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                // Any failure in the base setter is rethrown as an ArgumentException naming Text
                // and the rejected value, and the original exception is discarded.
                try
                {
                    base.Text = value;
                }
                catch
                {
                    throw new ArgumentException(SR.GetString("InvalidArgument", "Text", value), "value");
                }
            }
        }

        /// <summary>
        /// Gets the side buttons that are displayed.
        /// </summary>
        [SRCategory("Category.Button")]
        [SRDescription("GcDateTime.SideButtons")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SideButtonCollection SideButtons
        {
            get { return DateView.SideButtons; }
        }

        /// <summary>
        /// Gets the drop-down calendar.
        /// </summary>
        [SRCategory("Category.Calendar")]
        [SRDescription("GcDateTime.DropDownCalendar")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DropDownCalendar DropDownCalendar
        {
            get { return DateView.DropDownCalendar; }
        }

        /// <summary>
        /// Gets the preferred height for the <see cref="GcDateTime" />.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [SRCategory("Category.Layout")]
        [SRDescription("EditBase.PreferredHeight")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PreferredHeight
        {
            get { return base.PreferredSize.Height; }
        }

        /// <summary>
        /// Provides property-based access to the drop-down picker.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [SRCategory("Category.DateTimePicker")]
        [SRDescription("GcDateTime.DropDownPicker")]
        public new DateTimeDropDownPicker DropDownPicker
        {
            get { return (DateTimeDropDownPicker)DateView.DropDownPicker; }
        }

        /// <summary>
        /// Gets or sets a date and time value.
        /// </summary>
        [SRCategory("Category.Value")]
        [SRDescription("GcDateTime.Value")]
        [Bindable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(NullableDateTimeConverter))]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
        public DateTime? Value
        {
            get { return InnerEditor.Value; }
            set
            {
                // With MaxMinBehavior.Keep, out-of-range values go straight to the editor; every
                // other behavior throws here. A null value compares false on both sides, so null
                // is never rejected.
                if (MaxMinBehavior != MaxMinBehavior.Keep &&
                        (value > MaxDate || value < MinDate))
                {
                    throw new ArgumentOutOfRangeException("value", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "value", value, MinDate, MaxDate));
                }
                InnerEditor.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the recommended value.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcDateTime.RecommendedValue")]
        [TypeConverter(typeof(NullableDateTimeConverter))]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
        public DateTime? RecommendedValue
        {
            get { return InnerEditor.RecommendedValue; }
            set { InnerEditor.RecommendedValue = value; }
        }

        /// <summary>
        /// Gets or sets the numeric representation of the value of the control.
        /// </summary>
        [SRCategory("Category.Value")]
        [SRDescription("GcDateTime.Number")]
        [Bindable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public long Number
        {
            get { return InnerEditor.Number; }
            set { InnerEditor.Number = value; }
        }

        internal virtual string SimpleModeFormat { get { return String.Empty; } }

        /// <summary>
        /// Gets or sets how the Enter or Return key behaves while editing.
        /// </summary>
        [DefaultValue(CrLfMode.NoControl)]
        [SRCategory("Category.Behavior")]
        [SRDescription("EditBase.AcceptsCrLf")]
        public CrLfMode AcceptsCrLf
        {
            get { return InnerEditor.AcceptsCrLf; }
            set
            {
                if (!Enum.IsDefined(typeof(CrLfMode), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(CrLfMode));
                }
                InnerEditor.AcceptsCrLf = value;
            }
        }

        /// <summary>
        /// Gets or sets the validation mode.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcDateTime.ValidateMode")]
        [DefaultValue(ValidateModeEx.ValidateEx)]
        public ValidateModeEx ValidateMode
        {
            get { return InnerEditor.ValidateMode; }
            set
            {
                // Setting the same mode again is a no-op and does not reach the inner editor.
                if (value == ValidateMode)
                    return;

                InnerEditor.ValidateMode = value;
            }
        }

        /// <summary>
        /// Gets or sets how to edit fields.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcDateTime.FieldsEditMode")]
        [DefaultValue(FieldsEditMode.LeftSide)]
        public FieldsEditMode FieldsEditMode
        {
            get { return InnerEditor.FieldsEditMode; }
            set
            {
                // Setting the same mode again is a no-op and does not reach the inner editor.
                if (value == FieldsEditMode)
                    return;

                InnerEditor.FieldsEditMode = value;
            }
        }

        /// <summary>
        /// Gets date field that is active.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcDateTime.ActiveField")]
        [Browsable(false)]
        public DateField ActiveField
        {
            get
            {
                // Maps the editor's internal field back to its wrapper through the shared index.
                // This relies on Fields and InnerEditor.Fields keeping the same order.
                GrapeCity.Win.Views.Field @field = InnerEditor.ActiveField;
                if (@field != null)
                {
                    int fieldIndex = InnerEditor.Fields.IndexOf(@field);
                    if (fieldIndex != -1)
                        return Fields[fieldIndex];
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the default active field.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcDateTime.DefaultActiveField")]
        [TypeConverter(typeof(Design.GcDateTimeDefaultActiveFieldTypeConverter))]
        [DefaultValue(null)]
        public DateField DefaultActiveField
        {
            get
            {
                GrapeCity.Win.Views.Field @field = InnerEditor.DefaultActiveField;
                if (@field != null)
                {
                    int fieldIndex = InnerEditor.Fields.IndexOf(@field);
                    if (fieldIndex != -1)
                        return Fields[fieldIndex];
                }
                return null;
            }
            set
            {
                // Only input fields can be the default active field. Outside initialization the
                // field must already belong to this control; null clears the setting.
                if (value is GrapeCity.Win.Spread.InputMan.CellType.Fields.DateInputField)
                {
                    // The membership check is skipped while initializing, because a deserialized
                    // default can be assigned before the fields are added.
                    if (!Initializing && !InnerEditor.Fields.Contains(value.FieldImp))
                        throw new ArgumentException(SR.GetString("FieldsEditor.DefaultActiveField"));
                    InnerEditor.DefaultActiveField = value.FieldImp;
                }
                else if (value == null)
                {
                    InnerEditor.DefaultActiveField = null;
                }
                else
                {
                    throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", "DateInputField"));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a recommend value should be displayed in drop-down calendar.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcDateTime.ShowRecommendedValue")]
        [DefaultValue(false)]
        public bool ShowRecommendedValue
        {
            get { return InnerEditor.ShowRecommendedValue; }
            set { InnerEditor.ShowRecommendedValue = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drop-down the control is displayed.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcDateTime.DroppedDown")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DroppedDown
        {
            get { return DateView.DroppedDown; }
            set { DateView.DroppedDown = value; }
        }

        /// <summary>
        /// Gets the drop-down.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcDateTime.DropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DateTimeDropDown DropDown
        {
            get { return DateView.DropDown; }
        }

        /// <summary>
        /// Gets information about up/down controls.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcDateTime.Spin")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DateSpin Spin
        {
            get { return InnerEditor.InnerSpin; }
        }

        /// <summary>
        /// Gets a value indicating whether text in the edit zone is invalid.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcDateTime.IsInvalidText")]
        [Browsable(false)]
        public bool IsInvalidText
        {
            get { return InnerEditor.IsInvalidText; }
        }

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
                // The control font is copied to the calendar and picker only when they have no
                // font set on their own, so an explicit drop-down font is kept.
                if (_dateView.HasDropDownCalendar && !_dateView.DropDownCalendar.ShouldSerializeFont())
                {
                    CalendarView calendarView = _dateView.DropDownCalendar.GetCalendarView();
                    if (calendarView != null)
                        calendarView.Font = value;
                }
                if (_dateView.HasDropDownPicker && !_dateView.DropDownPicker.ShouldSerializeFont())
                {
                    // If the picker's child views are not ready, the method returns without
                    // setting the picker font; the calendar branch above has already run.
                    if (_dateView.DropDownPicker.IsChildViewsNotReady())
                        return;
                    Framework.Spread.InputMan.CellType.Views.Controls.Control rootView = _dateView.DropDownPicker.GetRootView();
                    if (rootView != null)
                        rootView.Font = value;
                }
            }
        }

        /// <summary>
        /// Displays version information.
        /// </summary>
        public void AboutBox()
        {
            SplashForm form = new SplashForm();
            form.ShowDialog();
        }

        /// <summary>
        /// Moves the cursor to the field before the current.
        /// </summary>
        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void PreviousField()
        {
            InnerEditor.PreviousField();
        }

        /// <summary>
        /// Moves the cursor to the field after the current.
        /// </summary>
        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void NextField()
        {
            InnerEditor.NextField();
        }

        /// <summary>
        /// Moves the cursor to the field before the current or the previous control if the current is the first field.
        /// </summary>
        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void PreviousFieldThenControl()
        {
            InnerEditor.PreviousFieldThenControl();
        }

        /// <summary>
        /// Moves the cursor to the field after the current or next control if the current in the last field.
        /// </summary>
        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void NextFieldThenControl()
        {
            InnerEditor.NextFieldThenControl();
        }

        /// <summary>
        /// Sets the Value to the current date and time.
        /// </summary>
        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetNow()
        {
            // In read-only mode both SetNow and ApplyRecommendedValue do nothing and do not throw.
            if (ReadOnly)
                return;

            InnerEditor.SetNow();
        }

        /// <summary>
        /// Sets the value to the recommended value.
        /// </summary>
        [ShortcutAction]
        public void ApplyRecommendedValue()
        {
            if (ReadOnly)
                return;
            InnerEditor.ApplyRecommendedValue();
        }

        /// <summary>
        /// Drop-down the control.
        /// </summary>
        public void Drop()
        {
            DateView.PerformDropDown();
        }

        /// <summary>
        /// Switches the drop-down of the control.
        /// </summary>
        /// <remarks>
        /// <para>If the control has not dropped yet, drop down the control, if already dropped, close the drop-down.</para>
        /// </remarks>
        [ShortcutAction("DropDown/CloseUp")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SwitchDropDown()
        {
            DroppedDown = !DroppedDown;
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            DateView.ProcessControlEnterEvent();
            // The value is backed up on entry, presumably as the restore point for a cancelled
            // edit; OnTextChanged backs it up with false instead of true.
            InnerEditor.BackupValue(true);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

            DateView.ProcessControlLeaveEvent();
        }

        private void InnerEditor_NumberChanged(object sender, EventArgs e)
        {
            OnNumberChanged(e);
        }

        private void InnerEditor_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged(e);
        }

        void OnFieldsCollectionChanging(object sender, CollectionChangeEventArgs e)
        {
            InnerEditor.OnFieldsCollectionChanging(sender, e);
        }

        void OnFieldsCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            InnerEditor.OnFieldsCollectionChanged(sender, e);
            // Changing the fields alters what the editor can represent, so the current value is
            // pushed through the editor again.
            InnerEditor.UpdateValueForInterfaceChanged(Value, false);
        }      

        void _dateView_DropDownClosed(object sender, EventArgs e)
        {
            OnDropDownClosed(e);
        }

        void _dateView_DropDownClosing(object sender, DropDownClosingEventArgs e)
        {
            OnDropDownClosing(e);
        }

        void _dateView_DropDownOpened(object sender, EventArgs e)
        {
            OnDropDownOpened(e);
        }

        void _dateView_DropDownOpening(object sender, DropDownOpeningEventArgs e)
        {
            OnDropDownOpening(e);
        }

        internal bool ShouldSerializeRecommendedValue()
        {
            return InnerEditor.ShouldSerializeRecommendedValue();
        }

        internal void ResetRecommendedValue()
        {
            InnerEditor.ResetRecommendedValue();
        }

        private bool ShouldSerializeAlternateText()
        {
            return this.AlternateText.ShouldSerializeNull() ||
                        this.AlternateText.ShouldSerializeDisplayNull() ||
                        this.AlternateText.ShouldSerializeEmptyEra() ||
                        this.AlternateText.ShouldSerializeDisplayEmptyEra();
        }

        internal bool ShouldSerializeSpin()
        {
            // Serialize when any spin setting differs from its default. The defaults are
            // AllowSpin, SpinOnKeys, Wrap and SpinOnWheel all true, Increment 1, and SpinMode
            // ActiveField.
            return !this.Spin.AllowSpin ||
                   this.Spin.Increment != 1 ||
                   !this.Spin.SpinOnKeys ||
                   !this.Spin.Wrap ||
                   this.Spin.SpinMode != DateSpinMode.ActiveField ||
                   !this.Spin.SpinOnWheel ||
                   this.Spin.ShouldSerializeIncrementValue();
        }

        internal bool ShouldSerializeDropDown()
        {
            return this.DropDown.ShouldSerializeSelf();
        }

        internal void ResetDropDown()
        {
            this.DropDown.ResetSelf();
        }

        internal bool ShouldSerializeDropDownCalendar()
        {
            return this.DropDownCalendar.ShouldSerializeSelf();
        }

        internal void ResetDropDownCalendar()
        {
            this.DropDownCalendar.ResetSelf();
        }

        internal virtual bool ShouldSerializeDropDownPicker()
        {
            return this.DropDownPicker.ShouldSerializeSelf();
        }

        internal virtual void ResetDropDownPicker()
        {
            this.DropDownPicker.ResetSelf();
        }

        internal bool ShouldSerializeSideButtons()
        {
            return SideButtons.Count > 0;
        }

        internal bool ShouldSerializeFields()
        {
            // A null collection counts as worth serializing, which keeps the check from throwing
            // before initialization has run.
            return _fields == null || _fields.Count > 0;
        }

        internal bool ShouldSerializeDisplayFields()
        {
            return _displayFields == null || _displayFields.Count > 0;
        }

        internal override Framework.Spread.InputMan.CellType.Views.IElement CreateTopLevelElement()
        {
            return DateView;
        }

        private bool IsAnyFieldDropped()
        {
            bool dropped = false;
            for (int i = 0; i < Fields.Count; i++)
            {
                IDropDown dropDown = Fields[i] as IDropDown;
                if (dropDown != null && dropDown.DroppedDown)
                {
                    dropped = true;
                    break;
                }
            }
            return dropped;
        }

        internal override bool ProcessEnterKeyForIsInputKeyMethod()
        {
            bool processed;
            // While the control or any field's drop-down is open, Enter and Escape are kept as
            // input keys so that they commit or close the drop-down instead of moving on to the
            // form.
            if (DroppedDown || IsAnyFieldDropped())
                processed = true; // inputs by Enter key.
            else
                processed = base.ProcessEnterKeyForIsInputKeyMethod();
            return processed;
        }

        internal override bool ProcessEscapeKeyForIsInputKeyMethod()
        {
            bool processed;
            if (DroppedDown || IsAnyFieldDropped())
                processed = true;
            else
                processed = base.ProcessEscapeKeyForIsInputKeyMethod();
            return processed;
        }

        /// <summary>
        /// Perform the spin up action.
        /// </summary>
        /// <param name="increment">A number of value that you want to specify.</param>
        public void DoSpinUp(TimeSpan increment)
        {
            InnerEditor.DoSpinUp(increment);
        }

        /// <summary>
        /// Perform the spin down action.
        /// </summary>
        /// <param name="increment">A number of value(s) that you want to specify.</param>
        public void DoSpinDown(TimeSpan increment)
        {
            InnerEditor.DoSpinDown(increment);
        }

        /// <summary>
        /// Gets an array of fields that appear in the default field.
        /// </summary>
        /// <returns>
        /// An array of DateField.
        /// </returns>
        protected internal virtual DateField[] GetDefaultFields()
        {
            // The default layout is year, month and day, then hours, minutes and seconds in
            // 24-hour form, for example 2024/03/05 14:07:09.
            return DateFieldsBuilder.BuildFields("yyyy/MM/dd HH:mm:ss");
        }

        /// <summary>
        /// Gets an array of DisplayFields that appear in the default field.
        /// </summary>
        /// <returns>
        /// An array of DateDisplayFields.
        /// </returns>
        protected internal virtual DateDisplayField[] GetDefaultDisplayFields()
        {
            return null;
        }

        /// <summary>
        /// Gets the default side button types.
        /// </summary>
        /// <returns>Returns the list that contains the default side button types.</returns>
        protected internal virtual List<Type> GetDefaultSideButtonTypes()
        {
            List<Type> types = new List<Type>();
            types.Add(typeof(DropDownButton));
            return types;
        }

        /// <summary>
        /// Initialize the side buttons.
        /// </summary>
        /// <param name="defaultSideButtons">The default side buttons.</param>
        protected internal virtual void InitializeDefaultSideButtons(SideButtonBase[] defaultSideButtons)
        {
        }

        /// <summary>
        /// Gets the default shortcut.
        /// </summary>
        /// <returns>An array that contains the action list.</returns>
        protected internal override Dictionary<Keys, string> GetDefaultShortcuts()
        {
            Dictionary<Keys, string> dic = new Dictionary<Keys, string>();
            dic.Add(Keys.F2, "ShortcutClear");
            dic.Add(Keys.F5, "SetNow");
            dic.Add(Keys.Control | Keys.Enter, "ApplyRecommendedValue");
            return dic;
        }

        /// <summary>
        /// This default is one tick-second below DateTime.MaxValue's fractional part;
        /// ShouldSerializeMaxDate compares against it, not against DateTime.MaxValue.
        /// </summary>
        internal static DateTime DEFAULT_MAXDATE = new DateTime(9999, 12, 31, 23, 59, 59);

        /// <summary>
        /// Gets or sets the maximum date for this context.
        /// </summary>
        [SRCategory("Category.Value")]
        [SRDescription("Common.MaxValue")]
        [Bindable(false)]
        [TypeConverter(typeof(Design.DateTimeConverter))]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
        public DateTime MaxDate
        {
            get { return InnerEditor.MaxValueByUser; }
            set
            {
                // A new maximum below MinDate is rejected, so to move both bounds past each other,
                // set them in the order that keeps Min at or below Max at every step. The
                // DateTime.MaxValue test can never be true.
                if (value < MinDate || value > DateTime.MaxValue)
                {
                    throw new ArgumentOutOfRangeException("MaxDate", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MaxDate", value, MinDate, DateTime.MaxValue));
                }
                if (value != InnerEditor.MaxValueByUser)
                {
                    InnerEditor.MaxValueByUser = value;
                    // Only a real change re-runs the current value against the new bound, which
                    // may adjust it depending on MaxMinBehavior.
                    InnerEditor.UpdateValueForInterfaceChanged(Value, false);
                }
            }
        }

        internal bool ShouldSerializeMaxDate()
        {
            return MaxDate != DEFAULT_MAXDATE;
        }

        internal void ResetMaxDate()
        {
            MaxDate = DEFAULT_MAXDATE;
        }

        /// <summary>
        /// Gets or sets the minimum date for this context.
        /// </summary>
        [SRCategory("Category.Value")]
        [SRDescription("Common.MinValue")]
        [Bindable(false)]
        [TypeConverter(typeof(Design.DateTimeConverter))]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
        public DateTime MinDate
        {
            get { return InnerEditor.MinValueByUser; }
            set
            {
                // The mirror of MaxDate's rule: a minimum above MaxDate throws, and the
                // DateTime.MinValue test can never be true.
                if (value > MaxDate || value < DateTime.MinValue)
                {
                    throw new ArgumentOutOfRangeException("MinDate", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MinDate", value, DateTime.MinValue, MaxDate));
                }
                if (value != InnerEditor.MinValueByUser)
                {
                    InnerEditor.MinValueByUser = value;
                    InnerEditor.UpdateValueForInterfaceChanged(Value, false);
                }
            }
        }

        internal bool ShouldSerializeMinDate()
        {
            return MinDate != DateTime.MinValue;
        }

        internal void ResetMinDate()
        {
            MinDate = DateTime.MinValue;
        }

        /// <summary>
        /// Gets or sets the direction for the value adjustment.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("Common.MaxMinBehavior")]
        [DefaultValue(MaxMinBehavior.AdjustToMaxMin)]
        public MaxMinBehavior MaxMinBehavior
        {
            get { return InnerEditor.MaxMinBehavior; }
            set
            {
                if (!Enum.IsDefined(typeof(MaxMinBehavior), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(MaxMinBehavior));
                }
                InnerEditor.MaxMinBehavior = value;
            }
        }

        #region override

        protected override void OnTextChanged(EventArgs e)
        {
            // The value is backed up before the base call raises TextChanged, so handlers already
            // see the updated backup.
            InnerEditor.BackupValue(false);
            base.OnTextChanged(e);
        }

        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            DateTime? value = Value;
            // On a failed validation the editor first updates the value. Focus is kept, through
            // e.Cancel, only under MaxMinBehavior.CancelInput; the base Validating event still
            // fires in every case.
            OperationResult result = InnerEditor.ValidateValue(value, true);
            if (result != OperationResult.Success)
            {
                InnerEditor.UpdateValueWhenValidatedFailed(value, false);
                if (MaxMinBehavior == MaxMinBehavior.CancelInput)
                {
                    e.Cancel = true;
                }
            }
            base.OnValidating(e);
        }

        internal override void OnDeviceTypeCauseDropDownPropertyChanged()
        {
            // The device that opened the drop-down changes the calendar's layout, so the calendar
            // drop-down lays out again once its view exists.
            if (DropDown.DropDownType == DateDropDownType.Calendar)
            {
                CalendarView cv = DateView.DropDownCalendar.GetCalendarView();
                if (cv != null)
                    cv.PerformLayout();
            }
        }

        #endregion
    }
}
#endregion
