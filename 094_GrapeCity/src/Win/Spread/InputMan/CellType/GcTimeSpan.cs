namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Security.Authentication;
    using System.Windows.Forms;
    using GrapeCity.Win.Spread.InputMan.CellType.Fields;
    using GrapeCity.Win.Views;
    using GrapeCity.Win.Core;
    using TimeSpanFieldCollection = GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanFieldCollection;
    using TimeSpanField = GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanField;
    using TimeSpanDisplayField = GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanDisplayField;

    /// <summary>
    /// The time span input: signed days, hours, minutes, seconds and fractions in fields, shown in
    /// display fields when not edited. The value is a TimeSpan, or null while the fields are empty,
    /// kept within MinValue..MaxValue as MaxMinBehavior says.
    /// </summary>
    [ToolboxItem(false)]
    [DefaultProperty("Value")]
    [DefaultEvent("ValueChanged")]
    [DefaultBindingProperty("Value")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GcTimeSpan : FieldsEditorControl
    {
        private static readonly object EventValueChanged = new object();

        private TimeSpanView _timeSpanView;
        private TimeSpanFieldCollection _fields;
        private Fields.TimeSpanDisplayFieldCollection _displayFields;
        private TimeSpanAlternateText _alternateText;

        /// <summary>Built only by this assembly (the editing control of the cell type).</summary>
        internal GcTimeSpan()
        {
            if (!CodeAccessAuthorization.IsAuthorizationAssembly(Assembly.GetCallingAssembly()))
            {
                throw new AuthenticationException();
            }
        }

        internal GcTimeSpan(object dummy1, object dummy2)
            : base(null)
        {
            if (!CodeAccessAuthorization.IsAuthorizationAssembly(Assembly.GetCallingAssembly()))
            {
                throw new AuthenticationException();
            }
        }

        [SRCategory("Category.Action")]
        [SRDescription("GcTimeSpan.ValueChanged")]
        public event EventHandler ValueChanged
        {
            add { this.Events.AddHandler(EventValueChanged, value); }
            remove { this.Events.RemoveHandler(EventValueChanged, value); }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            (this.Events[EventValueChanged] as EventHandler)?.Invoke(this, e);
        }

        internal override void InitializeComponents()
        {
            base.InitializeComponents();
            // The wrappers work on the inner editor's own collections; reading InnerEditor builds the view.
            this._fields = new TimeSpanFieldCollection(this.InnerEditor.Fields as GrapeCity.Win.Views.TimeSpanFieldCollection);
            this._displayFields = new Fields.TimeSpanDisplayFieldCollection(this.InnerEditor.DisplayFields);
            this.InnerEditor.ValueChanged += this.InnerEditor_ValueChanged;
            this._alternateText = new TimeSpanAlternateText(this.InnerEditor);
        }

        internal override void InitializeAdorning()
        {
            base.InitializeAdorning();
            CustomizeDefaultHelper.AddWidget(this, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._timeSpanView != null)
                {
                    this.InnerEditor.ValueChanged -= this.InnerEditor_ValueChanged;
                    this._timeSpanView.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        internal TimeSpanView TimeSpanView
        {
            get { return this._timeSpanView ?? (this._timeSpanView = new TimeSpanView()); }
        }

        internal TimeSpanEditor InnerEditor
        {
            get { return this.TimeSpanView.Editor; }
        }

        internal override ITextEditor TextEditor
        {
            get { return this.TimeSpanView.Editor; }
        }

        internal override GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement CreateTopLevelElement()
        {
            return this.TimeSpanView;
        }

        [SRCategory("Category.Field")]
        [SRDescription("GcTimeSpan.Fields")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [MergableProperty(false)]
        public TimeSpanFieldCollection Fields
        {
            get { return this._fields; }
        }

        [SRCategory("Category.Field")]
        [SRDescription("GcTimeSpan.DisplayFields")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [MergableProperty(false)]
        public Fields.TimeSpanDisplayFieldCollection DisplayFields
        {
            get { return this._displayFields; }
        }

        [SRCategory("Category.Field")]
        [SRDescription("GcTimeSpan.AlternateText")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TimeSpanAlternateText AlternateText
        {
            get { return this._alternateText; }
        }

        [SRCategory("Category.Button")]
        [SRDescription("GcTimeSpan.SideButtons")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SideButtonCollection SideButtons
        {
            get { return this.TimeSpanView.SideButtons; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PreferredHeight
        {
            get { return this.PreferredSize.Height; }
        }

        [SRCategory("Category.Appearance")]
        [SRDescription("GcTimeSpan.NegativeColor")]
        [DefaultValue(typeof(Color), "Red")]
        public Color NegativeColor
        {
            get { return this.InnerEditor.NegativeColor; }
            set { this.InnerEditor.NegativeColor = value; }
        }

        [SRCategory("Category.Appearance")]
        [SRDescription("GcTimeSpan.UseNegativeColor")]
        [DefaultValue(true)]
        public bool UseNegativeColor
        {
            get { return this.InnerEditor.UseNegativeColor; }
            set { this.InnerEditor.UseNegativeColor = value; }
        }

        [Browsable(false)]
        [Bindable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                try
                {
                    if (value != this.Text || string.IsNullOrEmpty(value))
                    {
                        this.TextEditor.Text = value;
                    }
                }
                catch
                {
                    throw new ArgumentException(SR.GetString("InvalidArgument", "Text", value), "value", null);
                }
            }
        }

        /// <summary>The value, or null; a value outside MinValue..MaxValue is refused unless MaxMinBehavior is Keep.</summary>
        [SRCategory("Category.Value")]
        [SRDescription("GcTimeSpan.Value")]
        [Bindable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public TimeSpan? Value
        {
            get { return this.InnerEditor.Value; }
            set
            {
                if (value.HasValue && this.MaxMinBehavior != MaxMinBehavior.Keep
                    && (value.Value > this.MaxValue || value.Value < this.MinValue))
                {
                    throw new ArgumentOutOfRangeException("value", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "value", value, this.MinValue, this.MaxValue));
                }
                this.InnerEditor.Value = value;
            }
        }

        [SRCategory("Category.Value")]
        [SRDescription("GcTimeSpan.ValueSign")]
        [DefaultValue(typeof(ValueSignControl), "NoControl")]
        public ValueSignControl ValueSign
        {
            get { return this.InnerEditor.ValueSign; }
            set
            {
                if (!Enum.IsDefined(typeof(ValueSignControl), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(ValueSignControl));
                }
                this.InnerEditor.ValueSign = value;
            }
        }

        [SRCategory("Category.Value")]
        [SRDescription("Common.MaxValue")]
        [Bindable(false)]
        public TimeSpan MaxValue
        {
            get { return this.InnerEditor.MaxValueByUser; }
            set
            {
                if (value < this.InnerEditor.MinValueByUser || value > TimeSpanEditor.MAXIMUMVALUE)
                {
                    throw new ArgumentOutOfRangeException("MaxValue", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MaxValue", value, this.MinValue, TimeSpanEditor.MAXIMUMVALUE));
                }
                if (value != this.InnerEditor.MaxValueByUser)
                {
                    this.InnerEditor.MaxValueByUser = value;
                    this.InnerEditor.UpdateValueForInterfaceChanged(this.Value, false);
                }
            }
        }

        internal bool ShouldSerializeMaxValue()
        {
            return this.MaxValue != TimeSpanEditor.MAXIMUMVALUE;
        }

        internal void ResetMaxValue()
        {
            this.MaxValue = TimeSpanEditor.MAXIMUMVALUE;
        }

        [SRCategory("Category.Value")]
        [SRDescription("Common.MinValue")]
        [Bindable(false)]
        public TimeSpan MinValue
        {
            get { return this.InnerEditor.MinValueByUser; }
            set
            {
                if (value > this.InnerEditor.MaxValueByUser || value < TimeSpanEditor.MINIMUMVALUE)
                {
                    throw new ArgumentOutOfRangeException("MinValue", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MinValue", value, TimeSpanEditor.MINIMUMVALUE, this.MaxValue));
                }
                if (value != this.InnerEditor.MinValueByUser)
                {
                    this.InnerEditor.MinValueByUser = value;
                    this.InnerEditor.UpdateValueForInterfaceChanged(this.Value, false);
                }
            }
        }

        internal bool ShouldSerializeMinValue()
        {
            return this.MinValue != TimeSpanEditor.MINIMUMVALUE;
        }

        internal void ResetMinValue()
        {
            this.MinValue = TimeSpanEditor.MINIMUMVALUE;
        }

        [SRCategory("Category.Behavior")]
        [SRDescription("Common.MaxMinBehavior")]
        [DefaultValue(MaxMinBehavior.AdjustToMaxMin)]
        public MaxMinBehavior MaxMinBehavior
        {
            get { return this.InnerEditor.MaxMinBehavior; }
            set
            {
                if (!Enum.IsDefined(typeof(MaxMinBehavior), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(MaxMinBehavior));
                }
                this.InnerEditor.MaxMinBehavior = value;
            }
        }

        /// <summary>The field the caret is in, or null.</summary>
        [Browsable(false)]
        public TimeSpanField ActiveField
        {
            get
            {
                GrapeCity.Win.Views.Field activeField = this.InnerEditor.ActiveField;
                if (activeField != null)
                {
                    foreach (TimeSpanField item in this.Fields)
                    {
                        if (item.FieldImp == activeField)
                        {
                            return item;
                        }
                    }
                }
                return null;
            }
        }

        [SRCategory("Category.Behavior")]
        [SRDescription("GcTimeSpan.Spin")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DateSpin Spin
        {
            get { return this.InnerEditor.InnerSpin; }
        }

        [SRCategory("Category.Behavior")]
        [SRDescription("GcTimeSpan.ShowRecommendedValue")]
        [DefaultValue(false)]
        public bool ShowRecommendedValue
        {
            get { return this.InnerEditor.ShowRecommendedValue; }
            set { this.InnerEditor.ShowRecommendedValue = value; }
        }

        [SRCategory("Category.Behavior")]
        [SRDescription("GcTimeSpan.RecommendedValue")]
        public TimeSpan RecommendedValue
        {
            get { return this.InnerEditor.RecommendedValue; }
            set { this.InnerEditor.RecommendedValue = value; }
        }

        internal bool ShouldSerializeRecommendedValue()
        {
            return this.RecommendedValue != TimeSpan.Zero;
        }

        internal void ResetRecommendedValue()
        {
            this.RecommendedValue = TimeSpan.Zero;
        }

        /// <summary>
        /// Gets or sets the default active field (an input field of this control; null for none), as GcDateTime's.
        /// </summary>
        [TypeConverter(typeof(Design.GcTimeSpanDefaultActiveFieldTypeConverter))]
        [DefaultValue(null)]
        public TimeSpanField DefaultActiveField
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
                if (value is GrapeCity.Win.Spread.InputMan.CellType.Fields.TimeSpanInputField)
                {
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
                    throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", "TimeSpanInputField"));
                }
            }
        }

        /// <summary>Moves the cursor to the field before the current, or to the previous control from the first field.</summary>
        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void PreviousFieldThenControl()
        {
            InnerEditor.PreviousFieldThenControl();
        }

        /// <summary>Moves the cursor to the field after the current, or to the next control from the last field.</summary>
        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void NextFieldThenControl()
        {
            InnerEditor.NextFieldThenControl();
        }

        public void DoSpinUp(TimeSpan increment)
        {
            this.InnerEditor.DoSpinUp(increment);
        }

        public void DoSpinDown(TimeSpan increment)
        {
            this.InnerEditor.DoSpinDown(increment);
        }

        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetZero()
        {
            if (this.ReadOnly)
            {
                return;
            }
            this.InnerEditor.SetZero();
        }

        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SwitchSign()
        {
            this.InnerEditor.SwitchSign();
        }

        [ShortcutAction]
        public void ApplyRecommendedValue()
        {
            if (this.ReadOnly)
            {
                return;
            }
            this.InnerEditor.ApplyRecommendedValue();
        }

        private void InnerEditor_ValueChanged(object sender, EventArgs e)
        {
            this.OnValueChanged(e);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            this.InnerEditor.BackupValue(true);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            this.InnerEditor.BackupValue(false);
            base.OnTextChanged(e);
        }

        /// <summary>A value outside the range is put back (or the focus kept, with CancelInput) before leaving.</summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            TimeSpan? value = this.Value;
            GrapeCity.Win.Text.OperationResult result = this.InnerEditor.ValidateValue(value, true);
            if (result != GrapeCity.Win.Text.OperationResult.Success)
            {
                this.InnerEditor.UpdateValueWhenValidatedFailed(value, false);
                if (this.MaxMinBehavior == MaxMinBehavior.CancelInput)
                {
                    e.Cancel = true;
                }
            }
            base.OnValidating(e);
        }

        internal bool ShouldSerializeAlternateText()
        {
            return this.AlternateText.ShouldSerializeNull()
                || this.AlternateText.ShouldSerializeDisplayNull()
                || this.AlternateText.ShouldSerializeZero()
                || this.AlternateText.ShouldSerializeDisplayZero();
        }

        internal bool ShouldSerializeSideButtons()
        {
            return this.SideButtons.Count > 0;
        }

        internal bool ShouldSerializeFields()
        {
            return this._fields != null && this._fields.Count > 0;
        }

        internal bool ShouldSerializeDisplayFields()
        {
            return this._displayFields == null || this._displayFields.Count > 0;
        }

        /// <summary>The default fields: days, hours, minutes and seconds with the sign in front.</summary>
        protected internal virtual TimeSpanField[] GetDefaultFields()
        {
            return TimeSpanFieldsBuilder.BuildFields("d.hh:mm:ss", 0, '.', "", "", "-", "");
        }

        protected internal virtual TimeSpanDisplayField[] GetDefaultDisplayFields()
        {
            return null;
        }

        protected internal virtual List<Type> GetDefaultSideButtonTypes()
        {
            return null;
        }

        protected internal virtual void InitializeDefaultSideButtons(SideButtonBase[] defaultSideButtons)
        {
        }

        protected internal override Dictionary<Keys, string> GetDefaultShortcuts()
        {
            Dictionary<Keys, string> list = new Dictionary<Keys, string>();
            list.Add(Keys.F2, "SetZero");
            list.Add(Keys.Subtract, "SwitchSign");
            list.Add(Keys.OemMinus, "SwitchSign");
            list.Add(Keys.Control | Keys.Enter, "ApplyRecommendedValue");
            return list;
        }
    }
}
