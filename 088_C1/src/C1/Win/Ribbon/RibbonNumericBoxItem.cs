/*
 * Exposes a numeric spin box on the ribbon as a designer-visible item, handing almost every
 * property and event to a shared RibbonNumericBox2 (the SharedItem) or to a FormatContext element
 * (the XRibbonElement); the two Initialize overrides create them. Value is kept between Minimum
 * and Maximum: moving one limit past the other drags that limit along and clamps the stored value.
 * A null state is kept as AutoValue beside the stored ManualValue. Load and Save use one XML
 * element whose fallback values match each property's reset value, so a round trip restores the
 * same state. The Notify and Raise methods skip disposed items, call handlers through the On
 * methods, and for several events also report to the ribbon.
 */
namespace C1.Win.Ribbon
{
    using C1.Framework;
    using C1.Win.Accessibility;
    using C1.Win.Accessibility.Items;
    using C1.Win.Ribbon.Localization;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Automation.Provider;
    using System.Windows.Forms;
    using System.Xml;

    [DefaultEvent("ValueChanged")]
    internal class RibbonNumericBoxItem : ImageRibbonItem, ISupportUiaContainer, IRangeValueProvider
    {
        /// <summary>
        /// Passes null for both base arguments; the working objects are created later by
        /// InitializeItem and InitializeEvents.
        /// </summary>
        public RibbonNumericBoxItem() : base(null, null)
        {
        }

        internal override void InitializeItem()
        {
            // Creates the FormatContext element with this item as owner. The RibbonElement
            // property casts XRibbonElement back to that type, so anything else stored there would
            // make every RibbonElement access throw InvalidCastException.
            base.XRibbonElement = new FormatContext(this);
        }

        internal override void InitializeEvents()
        {
            // Builds the shared RibbonNumericBox2 around the element created in InitializeItem. It
            // therefore needs RibbonElement to be set already, and the NumericBox property reads
            // it back through SharedItem.
            base.SharedItem = new RibbonNumericBox2(this.RibbonElement);
        }

        /// <summary>
        /// Sets the default properties of this <see cref="RibbonNumericBoxItem"/> before it
        /// is initialized from serialized text data.
        /// </summary>
        /// <param name="collection">A <see cref="RibbonItemCollection2"/> that contains this <see cref="RibbonNumericBoxItem"/>.</param>
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection2 collection)
        {
            // Gives a freshly added item the localized default caption in place of an empty label.
            this.Label = Strings.MiscStrings.NumericBox;
        }

        internal override RibbonItemTypeCode GetTypeCode()
        {
            // Reports the NumericBox type code, which the ribbon uses to tell this item apart from
            // other item kinds.
            return RibbonItemTypeCode.NumericBox;
        }

        internal override string GetTextLabel()
        {
            // Uses the visible label as the item's textual name.
            return this.Label;
        }

        /// <summary>
        /// Loads a <see cref="RibbonNumericBoxItem"/> from a serialized XML node in a layout file.
        /// </summary>
        /// <param name="node">The <see cref="XmlNode"/> object that represents the markup 
        /// for this <see cref="RibbonNumericBoxItem"/>.</param>
        /// <param name="rc"><see cref="ISupportDeserialization"/> used to deserialize complex properties.</param>
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            ((RibbonItem2)this).ReadXmlAttributes(node);

            // Common item attributes have just been read. The four numeric attributes follow in
            // the order Minimum, Maximum, Value, Increment because the Value setter checks against
            // the limits. A missing attribute calls the matching Reset method, which restores the
            // value Save omits (0, 100, null, 1), so state from an earlier load does not survive.
            // Parsing uses the invariant culture to match Save; for example "2.5" reads back as
            // 2.5 on any machine culture.
            string s = XmlUtil.Read(node, "minimum", string.Empty);
            if (s.Length > 0)
                this.Minimum = decimal.Parse(s, CultureInfo.InvariantCulture);
            else
                this.ResetMinimum();

            s = XmlUtil.Read(node, "maximum", string.Empty);
            if (s.Length > 0)
                this.Maximum = decimal.Parse(s, CultureInfo.InvariantCulture);
            else
                this.ResetMaximum();

            // Reading value after both limits means a saved value of 150 with a saved maximum of
            // 200 passes the range check. With no value attribute the item becomes null, because
            // Save writes the value only when ValueIsNull is false.
            s = XmlUtil.Read(node, "value", string.Empty);
            if (s.Length > 0)
                this.Value = decimal.Parse(s, CultureInfo.InvariantCulture);
            else
                this.ResetValue();

            s = XmlUtil.Read(node, "increment", string.Empty);
            if (s.Length > 0)
                this.Increment = decimal.Parse(s, CultureInfo.InvariantCulture);
            else
                this.ResetIncrement();

            // Each plain attribute is read with the same fallback that Save passes when writing
            // it, for example -1 for labelWidth and 60 for textAreaWidth, so omitted attributes
            // come back as their defaults.
            this.Label = XmlUtil.Read(node, "label", string.Empty);
            this.LabelWidth = XmlUtil.Read(node, "labelWidth", -1);
            this.KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
            this.CueBanner = XmlUtil.Read(node, "cueBanner", string.Empty);
            this.GapBeforeTextArea = XmlUtil.Read(node, "gapBeforeTextArea", 0);
            this.TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 60);
            this.ReadOnly = XmlUtil.Read(node, "readOnly", false);
            
            // textAlign holds an enum member name written by ToString in Save, and Enum.Parse maps
            // it back. An absent attribute means Left, the only value Save leaves out.
            s = XmlUtil.Read(node, "textAlign", string.Empty);
            if (s.Length > 0)
                this.TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), s);
            else
                this.TextAlign = HorizontalAlignment.Left;

            // Format settings go through their property setters, so the clamping in DecimalPlaces,
            // PositivePattern and NegativePattern applies to loaded values too, and each real
            // change raises FormatChanged.
            this.Format = XmlUtil.Read(node, "format", string.Empty);
            this.DecimalPlaces = XmlUtil.Read(node, "decimalPlaces", -1);
            this.CurrencySymbol = XmlUtil.Read(node, "currencySymbol", string.Empty);
            this.PositivePattern = XmlUtil.Read(node, "positivePattern", -1);
            this.NegativePattern = XmlUtil.Read(node, "negativePattern", -1);
            // Spin timing falls back to 500 and 150 milliseconds, the same values Save omits;
            // negative loaded values are raised to 0 by the setters.
            this.SpinButtonPressDelay = XmlUtil.Read(node, "spinButtonPressDelay", 500);
            this.SpinButtonPressInterval = XmlUtil.Read(node, "spinButtonPressInterval", 150);

            // Reads the remaining attributes through this type's ReadXmlAttributes after all
            // numeric box settings have been applied.
            this.ReadXmlAttributes(node);
        }

        /// <summary>
        /// Saves a <see cref="RibbonNumericBoxItem"/> to an XmlWriter object during serialization.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> object that is saving serialization data.</param>
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            // Writes one numericBox element. Its attributes are the common item attributes, then
            // only the settings that differ from their defaults, then the remaining attributes,
            // mirroring the order Load reads them.
            writer.WriteStartElement("numericBox");
            ((RibbonItem2)this).WriteXmlAttributes(writer);

            // The ShouldSerialize methods decide which numeric attributes appear: minimum when not
            // 0, maximum when not 100, value when not null, increment when not 1. This matches the
            // Reset calls Load makes when an attribute is absent.
            if (ShouldSerializeMinimum())
                writer.WriteAttributeString("minimum", this.Minimum.ToString(CultureInfo.InvariantCulture));

            if (ShouldSerializeMaximum())
                writer.WriteAttributeString("maximum", this.Maximum.ToString(CultureInfo.InvariantCulture));

            if (ShouldSerializeValue())
                writer.WriteAttributeString("value", this.Value.ToString(CultureInfo.InvariantCulture));

            if (ShouldSerializeIncrement())
                writer.WriteAttributeString("increment", this.Increment.ToString(CultureInfo.InvariantCulture));

            // Each call passes the same default that Load falls back to for that attribute, which
            // keeps saving and loading in step.
            XmlUtil.Write(writer, "label", this.Label, string.Empty);
            XmlUtil.Write(writer, "labelWidth", this.LabelWidth, -1);
            XmlUtil.Write(writer, "keyTip", this.KeyTip, string.Empty);
            XmlUtil.Write(writer, "cueBanner", this.CueBanner, string.Empty);
            XmlUtil.Write(writer, "gapBeforeTextArea", this.GapBeforeTextArea, 0);
            XmlUtil.Write(writer, "textAreaWidth", this.TextAreaWidth, 60);
            XmlUtil.Write(writer, "readOnly", this.ReadOnly, false);

            // TextAlign is written by enum name and only when it is not Left, the value Load
            // assumes when the attribute is missing.
            if (this.TextAlign != HorizontalAlignment.Left)
                writer.WriteAttributeString("textAlign", this.TextAlign.ToString());

            XmlUtil.Write(writer, "format", this.Format, string.Empty);
            XmlUtil.Write(writer, "decimalPlaces", this.DecimalPlaces, -1);
            XmlUtil.Write(writer, "currencySymbol", this.CurrencySymbol, string.Empty);
            XmlUtil.Write(writer, "positivePattern", this.PositivePattern, -1);
            XmlUtil.Write(writer, "negativePattern", this.NegativePattern, -1);
            XmlUtil.Write(writer, "spinButtonPressDelay", this.SpinButtonPressDelay, 500);
            XmlUtil.Write(writer, "spinButtonPressInterval", this.SpinButtonPressInterval, 150);

            this.WriteXmlAttributes(writer);
            // Closes the element opened at the start; the attributes above must all be written
            // before this call.
            writer.WriteEndElement();
        }

        internal FormatContext RibbonElement
        {
            // Typed view of the element created in InitializeItem; accessing it before that method
            // runs yields null.
            get { return (FormatContext)base.XRibbonElement; }
        }

        /// <summary>
        /// Indicates whether this item can be added to the Quick Access Toolbar using right-click context menu.
        /// This property is False by default.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool CanBeAddedToQat
        {
            // Get and set pass straight to the base implementation; the override only attaches the
            // Advanced editor-browsable attribute.
            get { return base.CanBeAddedToQat; }
            set { base.CanBeAddedToQat = value; }
        }
        /// <summary>
        /// Gets or sets the label used to identify this RibbonNumericBox.
        /// </summary>
        [C1Category("Appearance"), C1Description("RibbonNumericBox.Label", "Gets or sets the label used to identify this RibbonNumericBox.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Label
        {
            // Label, KeyTip and the layout properties below keep no local state; each reads and
            // writes a member of the shared NumericBox.
            get { return this.NumericBox.Label; }
            set { this.NumericBox.Label = value; }
        }
        /// <summary>
        /// The width of the text label. Set to -1 to let the label calculate width automatically.
        /// </summary>
        [C1Category("Appearance"), C1Description("RibbonNumericBox.LabelWidth", "The width of the text label. Set to -1 to let the label calculate width automatically.")]
        [DefaultValue(-1)]
        [Localizable(true)]
        public int LabelWidth
        {
            // Stored in NumericBox.ImageIndex; -1 is the default used by Load, Save and
            // DefaultValue.
            get { return this.NumericBox.ImageIndex; }
            set { this.NumericBox.ImageIndex = value; }
        }
        /// <summary>
        /// Gets or sets the KeyTip providing keyboard access to a  RibbonNumericBox.
        /// </summary>
        [C1Category("Behavior"), C1Description("RibbonNumericBox.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonNumericBox.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string KeyTip
        {
            get { return this.NumericBox.KeyTip; }
            set { this.NumericBox.KeyTip = value; }
        }
        /// <summary>
        /// Gets or sets the gap between the label and text area when this RibbonNumericBox appears on a RibbonGroup.
        /// </summary>
        [C1Category("Appearance"), C1Description("RibbonNumericBox.GapBeforeTextArea", "Gets or sets the gap between the label and text area when this RibbonNumericBox appears on a RibbonGroup.")]
        [DefaultValue(0)]
        [Localizable(true)]
        public int GapBeforeTextArea
        {
            // Stored in NumericBox.GapBeforeTextArea, with 0 as the default in Load and Save.
            get { return this.NumericBox.GapBeforeTextArea; }
            set { this.NumericBox.GapBeforeTextArea = value; }
        }
        /// <summary>
        /// Gets or sets the width of RibbonNumericBox's text area.
        /// </summary>
        [C1Category("Appearance"), C1Description("RibbonNumericBox.TextAreaWidth", "Gets or sets the width of RibbonNumericBox's text area.")]
        [DefaultValue(60)]
        [Localizable(true)]
        public int TextAreaWidth
        {
            // Stored in NumericBox.IsParentEnabled, with 60 as the default in Load and Save.
            get { return this.NumericBox.IsParentEnabled; }
            set { this.NumericBox.IsParentEnabled = value; }
        }
        /// <summary>
        /// Textual cue, or tip, to prompt the user for information.
        /// </summary>
        [C1Category("Appearance"), C1Description("RibbonNumericBox.CueBanner", "Textual cue, or tip, to prompt the user for information.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string CueBanner
        {
            // Stored in NumericBox.IsEffectivelyVisible, with an empty string as the default.
            get { return NumericBox.IsEffectivelyVisible; }
            set { NumericBox.IsEffectivelyVisible = value; }
        }
        /// <summary>
        /// Gets or sets how text is aligned in the RibbonNumericBox.
        /// </summary>
        [C1Category("Appearance"), C1Description("RibbonNumericBox.TextAlign", "Gets or sets how text is aligned in the RibbonNumericBox.")]
        [DefaultValue(HorizontalAlignment.Left)]
        [Localizable(true)]
        public HorizontalAlignment TextAlign
        {
            // Stored in NumericBox.IsLocked; Left is the default, and Save writes it by name only
            // when it differs.
            get { return NumericBox.IsLocked; }
            set { NumericBox.IsLocked = value; }
        }

        /// <summary>
        /// Hidden from the designer and not serialized; Value and Format carry the persisted state,
        /// and Text is derived from the element.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Localizable(false)]
        public string Text
        {
            // Reading returns the element's current text. Writing pushes the text through the
            // element's edit and commit path and then brings Value or ValueIsNull in line with
            // what the element parsed.
            get { return this.RibbonElement.Text; }
            set 
            { 
                // Null is treated as an empty string, so a null and an empty assignment compare
                // alike in the check below.
                if (value == null)
                    value = String.Empty;

                if (this.Text != value)
                {
                    FormatContext element = this.RibbonElement;
                    // The previous null state and stored value are captured before the element is
                    // touched, so the comparison after the commit can tell whether the text
                    // actually changed the value.
                    bool wasNull = this.NumericBox.AutoValue;
                    Decimal oldValue = this.NumericBox.ManualValue;
                    // IsHoverLocked is set around the text assignment and commit, and then
                    // ValueEdited is cleared, so the element does not treat the assigned text as a
                    // pending user edit.
                    element.IsHoverLocked = true;
                    element.Text = value;
                    element.CommitEdit();
                    element.IsHoverLocked = false;
                    element.ValueEdited = false;
                    // Reads back what the element made of the committed text: whether it is empty
                    // and which decimal it holds.
                    bool nullBackup = element.IsEmpty;
                    Decimal valueBackup = element.Value;
                    // Acts only when the null state flipped, or the value stayed non-null but
                    // changed. Example: value 5 with text set to "7" gives 7, which differs, so
                    // Value becomes 7 and ValueChanged fires. Setting text that parses to 5 again
                    // changes nothing, and null before and after also changes nothing.
                    if (wasNull != nullBackup || (!wasNull && oldValue != valueBackup))
                    {
                        // An empty result makes the item null through ValueIsNull, which raises
                        // ValueChanged. Otherwise the parsed number goes through the Value setter,
                        // so it is checked against Minimum and Maximum like any other assignment.
                        if (nullBackup)
                        {
                            this.ValueIsNull = true;
                            return;
                        }
                        this.Value = valueBackup;
                    }
                }
            }
        }

        internal void BindElement(FormatContext xElement)
        {
            // Copies text from the given element into the shared numeric box, then raises
            // TextChanged for this item and the ribbon.
            this.NumericBox.SyncText(xElement);
            this.NotifyTextChanged();
        }

        /// <summary>
        /// The current Decimal value in the component.
        /// </summary>
        [C1Category("Data"), C1Description("RibbonNumericBox.Value", "The current Decimal value in the component.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Bindable(true)]
        public decimal Value
        {
            // Returns ManualValue even while ValueIsNull is true, so a null item still reports its
            // last stored value, for example the value the limit setters clamp silently.
            get { return this.NumericBox.ManualValue; }
            set 
            {
                // The value and the limit are passed to DisplayHelpers when the value falls
                // outside Minimum or Maximum, before anything is stored.
                if (value < this.Minimum)
                    DisplayHelpers.ThrowIfLessThanMinimumDecimal("RibbonNumericBox.Value", value, this.Minimum);

                if (value > this.Maximum)
                    DisplayHelpers.ThrowIfGreaterThanMaximumDecimal("RibbonNumericBox.Value", value, this.Maximum);

                // A null item always receives the value, even if it equals the stored one, so
                // assigning 0 to a null item with ManualValue 0 still makes it non-null and fires
                // ValueChanged. An equal non-null value only commits pending edits; when
                // CommitPendingEdits returns true, IsAvailable raises ChangeCanceled.
                if (this.NumericBox.AutoValue || this.NumericBox.ManualValue != value)
                    this.ApplyValue(false, value);
                else if (this.NumericBox.CommitPendingEdits())
                    this.IsAvailable();
            }
        }

        /// <summary>
        /// Shared write path for the value and null state; it does no range or equality checks, so
        /// callers do those first.
        /// </summary>
        internal void ApplyValue(bool toNull, decimal value)
        {
            // toNull sets AutoValue and leaves ManualValue as it was, which is why the Value
            // getter still returns the old number.
            if (toNull)
                this.NumericBox.AutoValue = true;
            else
                this.NumericBox.ManualValue = value;

            // ValueChanged is raised on every call, whether or not the stored state differed.
            this.NotifyValueChanged();
        }

        /// <exclude/>
        protected bool ShouldSerializeValue()
        {
            // Designer serialization helper: the value is persisted only when set, and its absence
            // means null, which ResetValue restores.
            return !this.ValueIsNull;
        }

        /// <exclude/>
        protected void ResetValue()
        {
            // Reset makes the item null instead of zeroing it, in line with DefaultValue(true) on
            // ValueIsNull.
            this.ValueIsNull = true;
        }

        /// <summary>
        /// Indicates whether the current value is null.
        /// </summary>
        [C1Category("Data"), C1Description("RibbonNumericBox.ValueIsNull", "Indicates whether the current value is null.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        public bool ValueIsNull
        {
            get { return NumericBox.AutoValue; }
            set 
            {
                // ValueChanged fires only on a real flip of AutoValue; setting the current state
                // again does nothing.
                if (this.NumericBox.AutoValue != value)
                {
                    this.NumericBox.AutoValue = value;
                    this.NotifyValueChanged();
                }
            }
        }

        /// <summary>
        /// The minimum value accepted by the component.
        /// </summary>
        [C1Category("Behavior"), C1Description("RibbonNumericBox.Minimum", "The minimum value accepted by the component.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public decimal Minimum
        {
            // Backed by NumericBox.MinimumValue. Setting an equal value does nothing, so no events
            // fire.
            get { return this.NumericBox.MinimumValue; }
            set 
            {
                if (this.NumericBox.MinimumValue != value)
                {
                    // Stores the new minimum first, then repairs Maximum and the value so that
                    // Minimum ≤ Maximum and the stored value is not below Minimum.
                    this.NumericBox.MinimumValue = value;

                    // Maximum is raised through the backing field, not its property, so the
                    // Maximum setter's own adjustments do not run. Example: with limits 0 and 100,
                    // setting Minimum to 150 leaves both limits at 150.
                    if (this.Maximum < value)
                        this.NumericBox.MaximumValue = value;

                    // The stored value is compared even when the item is null, because Value
                    // returns ManualValue. Example: value 5 with Minimum set to 10 becomes 10.
                    if (this.Value < value)
                    {
                        // A null item has its hidden value moved silently, so it stays null and
                        // raises no event. A non-null item goes through ApplyValue and raises
                        // ValueChanged.
                        if (this.NumericBox.AutoValue)
                        {
                            this.NumericBox.SetManualValueSilently(value);
                        }
                        else
                        {
                            this.ApplyValue(false, value);
                        }
                    }
                }
            }
        }

        /// <exclude/>
        protected bool ShouldSerializeMinimum()
        {
            // Minimum is persisted only when it differs from 0, the value ResetMinimum and Load's
            // fallback restore.
            return this.Minimum != 0m;
        }

        /// <exclude/>
        protected void ResetMinimum()
        {
            this.Minimum = 0m;
        }

        /// <summary>
        /// The maximum value accepted by the component.
        /// </summary>
        [C1Category("Behavior"), C1Description("RibbonNumericBox.Maximum", "The maximum value accepted by the component.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public decimal Maximum
        {
            // Mirror of Minimum: backed by NumericBox.MaximumValue, no action for an equal value,
            // and the other limit and the value are dragged down when needed.
            get { return this.NumericBox.MaximumValue; }
            set 
            {
                if (this.NumericBox.MaximumValue != value)
                {
                    this.NumericBox.MaximumValue = value;

                    // Lowers the minimum through the backing field. Example: limits 50 and 100
                    // with Maximum set to 20 gives both limits 20.
                    if (this.Minimum > value)
                        this.NumericBox.MinimumValue = value;

                    // Clamps the stored value down to the new maximum: silently for a null item,
                    // through ApplyValue with ValueChanged otherwise. Example: value 80 with
                    // Maximum set to 60 becomes 60.
                    if (this.Value > value)
                    {
                        if (this.NumericBox.AutoValue)
                        {
                            this.NumericBox.SetManualValueSilently(value);
                        }
                        else
                        {
                            this.ApplyValue(false, value);
                        }
                    }
                }
            }
        }

        /// <exclude/>
        protected bool ShouldSerializeMaximum()
        {
            // Maximum is persisted only when it differs from 100, matching ResetMaximum and Load's
            // fallback.
            return this.Maximum != 100m;
        }

        /// <exclude/>
        protected void ResetMaximum()
        {
            this.Maximum = 100m;
        }

        /// <summary>
        /// The amount by which the Value property changes when the users presses the up and down keys.
        /// </summary>
        [C1Category("Behavior"), C1Description("RibbonNumericBox.Increment", "The amount by which the Value property changes when the users presses the up and down keys.")]
        public decimal Increment
        {
            get { return this.NumericBox.Increment; }
            // Stored on the shared box without validation, so zero or negative steps are accepted
            // as given.
            set { this.NumericBox.Increment = value; }
        }

        /// <exclude/>
        protected bool ShouldSerializeIncrement()
        {
            // Increment is persisted only when it differs from 1, matching ResetIncrement and
            // Load's fallback.
            return this.Increment != 1m;
        }

        /// <exclude/>
        protected void ResetIncrement()
        {
            this.Increment = 1m;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NumberFormatInfo NumberFormat
        {
            // Read-only pass-through to the element's NumberFormatInfo; this same object is handed
            // to PrepareNumberFormat handlers.
            get { return this.RibbonElement.NumberFormat; }
        }

        /// <summary>
        /// The format of the value dispalyed in the RibbonNumericBox.
        /// </summary>
        [C1Category("Format"), C1Description("RibbonNumericBox.Format", "The format of the value dispalyed in the RibbonNumericBox.")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [Localizable(true)]
        public string Format
        {
            // Backed by NumericBox.ValueFormat. An empty string is the default, and StandardFormat
            // reads it as General.
            get { return this.NumericBox.ValueFormat; }
            set 
            { 
                // Null becomes empty so that null and empty compare as equal and FormatChanged
                // does not fire between them.
                if (value == null)
                    value = string.Empty;

                if (this.Format != value)
                {
                    this.NumericBox.ValueFormat = value;
                    this.NotifyFormatChanged();
                }
            }
        }

        /// <summary>
        /// Sets the standard numeric format.
        /// </summary>
        [C1Category("Format"), C1Description("RibbonNumericBox.StandardFormat", "Sets the standard numeric format.")]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonNumberFormat StandardFormat
        {
            get 
            {
                // Classifies Format as one of the standard .NET numeric format letters, ignoring
                // any precision digits, and reports every other string as Custom.
                string format = this.Format;
                int len = format.Length;

                // Remove precision
                if (len == 3 && format[2] >= '0' && format[2] <= '9')
                {
                    format = format.Substring(0, 2);
                    len = 2;
                }
                if (len == 2 && format[1] >= '0' && format[1] <= '9')
                {
                    format = format.Substring(0, 1);
                    len = 1;
                }

                // Only an empty string or a single letter can match a standard format. Example:
                // "0.00" keeps length 4 and falls through to Custom, and "12" strips to "1", which
                // matches no letter and is also Custom.
                if (len < 2)
                {
                    if (len == 0 || format == "g" || format == "G")
                        return RibbonNumberFormat.General;
                    if (format == "c" || format == "C")
                        return RibbonNumberFormat.Currency;
                    if (format == "d" || format == "D")
                        return RibbonNumberFormat.Decimal;
                    if (format == "e" || format == "E")
                        return RibbonNumberFormat.Scientific;
                    if (format == "f" || format == "F")
                        return RibbonNumberFormat.FixedPoint;
                    if (format == "n" || format == "N")
                        return RibbonNumberFormat.Number;
                    if (format == "p" || format == "P")
                        return RibbonNumberFormat.Percent;
                    if (format == "X" || format == "x")
                        return RibbonNumberFormat.Hexadecimal;
                }

                return RibbonNumberFormat.Custom;  
            }
            set 
            {
                // Acts only when the kind differs from the current one, and resets the element's
                // currency patterns before the new format string is applied.
                if (value != this.StandardFormat)
                {
                    // Prepare to apply a new format
                    this.RibbonElement.ResetCurrencyPatterns();

                    // Each kind maps to its bare letter, lowercase except Hexadecimal's "X", and
                    // General maps to an empty string. The assignment goes through Format, so
                    // FormatChanged fires. Precision is dropped: "N2" switched to FixedPoint
                    // becomes "f". Custom matches no branch, so Format stays as it was after the
                    // currency patterns have been reset.
                    if (value == RibbonNumberFormat.Currency)
                        this.Format = "c";
                    else if (value == RibbonNumberFormat.Decimal)
                        this.Format = "d";
                    else if (value == RibbonNumberFormat.Scientific)
                        this.Format = "e";
                    else if (value == RibbonNumberFormat.FixedPoint)
                        this.Format = "f";
                    else if (value == RibbonNumberFormat.General)
                        this.Format = string.Empty;
                    else if (value == RibbonNumberFormat.Number)
                        this.Format = "n";
                    else if (value == RibbonNumberFormat.Percent)
                        this.Format = "p";
                    else if (value == RibbonNumberFormat.Hexadecimal)
                        this.Format = "X";
                }
            }
        }

        /// <exclude/>
        protected bool ShouldSerializeStandardFormat()
        {
            // Never persisted on its own, because Format already holds the string this property is
            // derived from.
            return false;
        }

        /// <summary>
        /// The number of decimal places to display in the RibbonNumericBox.
        /// </summary>
        [C1Category("Format"), C1Description("RibbonNumericBox.DecimalPlaces", "The number of decimal places to display in the RibbonNumericBox.")]
        [DefaultValue(-1)]
        [Localizable(true)]
        public int DecimalPlaces
        {
            // Stored in NumericBox.MaxLength; -1 is the default in Load and Save.
            get { return this.NumericBox.MaxLength; }
            set 
            {
                // Clamps the input to -1 through 29 before comparing. Example: -5 is stored as -1
                // and 40 as 29. FormatChanged fires only when the clamped value differs from the
                // stored one.
                if (value < 0)
                    value = -1;
                if (value > 29)
                    value = 29;

                if (this.DecimalPlaces != value)
                {
                    this.NumericBox.MaxLength = value;
                    this.NotifyFormatChanged();
                }
            }
        }

        /// <summary>
        /// The string to use as the currency symbol.
        /// </summary>
        [C1Category("Format"), C1Description("RibbonNumericBox.CurrencySymbol", "The string to use as the currency symbol.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string CurrencySymbol
        {
            // Stored in NumericBox.Suffix; null is turned into an empty string before the
            // comparison, so FormatChanged fires only on a real change.
            get { return this.NumericBox.Suffix; }
            set 
            {
                if (value == null)
                    value = string.Empty;

                if (this.CurrencySymbol != value)
                {
                    this.NumericBox.Suffix = value;
                    this.NotifyFormatChanged();
                }
            }
        }

        /// <summary>
        /// The format pattern for positive values. The meaning depends on the StandardFormat.
        /// </summary>
        [C1Category("Format"), C1Description("RibbonNumericBox.PositivePattern", "The format pattern for positive values. The meaning depends on the StandardFormat.")]
        [TypeConverter(typeof(PositivePatternConverter))]
        [DefaultValue(-1)]
        [Localizable(true)]
        public int PositivePattern
        {
            // Stored in NumericBox.SmallChange; any negative input collapses to -1, the default,
            // and FormatChanged fires only on a change.
            get { return this.NumericBox.SmallChange; }
            set 
            {
                if (value < 0)
                    value = -1;

                if (this.PositivePattern != value)
                {
                    this.NumericBox.SmallChange = value;
                    this.NotifyFormatChanged();
                }
            }
        }

        /// <summary>
        /// The format pattern for negative values. The meaning depends on the StandardFormat.
        /// </summary>
        [C1Category("Format"), C1Description("RibbonNumericBox.NegativePattern", "The format pattern for negative values. The meaning depends on the StandardFormat.")]
        [TypeConverter(typeof(NegativePatternConverter))]
        [DefaultValue(-1)]
        [Localizable(true)]
        public int NegativePattern
        {
            // Stored in NumericBox.LargeChange, with the same collapse of negative inputs to -1 as
            // PositivePattern.
            get { return this.NumericBox.LargeChange; }
            set 
            {
                if (value < 0)
                    value = -1;

                if (this.NegativePattern != value)
                {
                    this.NumericBox.LargeChange = value;
                    this.NotifyFormatChanged();
                }
            }
        }

        /// <summary>
        /// The interval before the spin buttons start firing click events, in milliseconds.
        /// </summary>
        [C1Category("Behavior"), C1Description("RibbonNumericBox.SpinButtonPressDelay", "The interval before the spin buttons start firing click events, in milliseconds.")]
        [DefaultValue(500)]
        public int SpinButtonPressDelay
        {
            // Stored in NumericBox.RepeatDelay; negative input is raised to 0. No change event is
            // raised and there is no equality check.
            get { return this.NumericBox.RepeatDelay; }
            set 
            {
                if (value < 0)
                    value = 0;

                this.NumericBox.RepeatDelay = value;
            }
        }

        /// <summary>
        /// The interval between clicks when the spin buttons are kept pressed, in milliseconds.
        /// </summary>
        [C1Category("Behavior"), C1Description("RibbonNumericBox.SpinButtonPressInterval", "The interval between clicks when the spin buttons are kept pressed, in milliseconds.")]
        [DefaultValue(150)]
        public int SpinButtonPressInterval
        {
            // Stored in NumericBox.RepeatInterval, clamped at 0 like the delay.
            get { return this.NumericBox.RepeatInterval; }
            set 
            {
                if (value < 0)
                    value = 0;

                this.NumericBox.RepeatInterval = value;
            }
        }

        /// <summary>
        /// Indicates whether the contents of the component can be changed.
        /// </summary>
        [C1Category("Behavior"), C1Description("RibbonNumericBox.ReadOnly", "Indicates whether the contents of the component can be changed.")]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            // Stored in NumericBox.Tracking; UI Automation's IsReadOnly reports this same value.
            get { return this.NumericBox.Tracking; }
            set { this.NumericBox.Tracking = value; }
        }

        /// <summary>
        /// Gets or sets the shortcut menu associated with the RibbonNumericBox.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContextMenuStrip ContextMenuStrip
        {
            // Stored in NumericBox.Icons; hidden from the designer and not serialized.
            get { return this.NumericBox.Icons; }
            set { this.NumericBox.Icons = value; }
        }

        /// <summary>
        /// Returns the inner "Text Box" control (a part of RibbonNumericBox) used by this RibbonNumericBox.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TextBox TextBox
        {
            // Returns the element's EditTextBox, so callers reach the live edit control instead of
            // a copy.
            get { return this.RibbonElement.EditTextBox; }
        }

        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image LargeImage
        {
            // Image properties do not apply to this item: the getter always returns null and
            // assignments are ignored.
            get { return null; }
            set {}
        }

        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override TextImageRelation TextImageRelation
        {
            // Always reports Automatic and ignores assignments; like LargeImage, it is hidden from
            // the designer.
            get { return TextImageRelation.Automatic; }
            set {}
        }

        /// <summary>
        /// Occurs when the RibbonNumericBox receives focus.
        /// </summary>
        [C1Category("Focus"), C1Description("RibbonNumericBox.GotFocus", "Occurs when the RibbonNumericBox receives focus.")]
        public event EventHandler GotFocus
        {
            // Each public event below keeps its handlers on a NumericBox event (here
            // MouseEntered). Adding assumes NumericBox exists, while removing checks for null so
            // unsubscribing still works after SharedItem is cleared.
            add { NumericBox.MouseEntered += value; }
            remove
            {
                if (NumericBox != null)
                    NumericBox.MouseEntered -= value;
            }
        }
        /// <summary>
        /// Raises the <see cref="GotFocus"/> event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnGotFocus(EventArgs e)
        {
            // Handlers are fetched from NumericBox and invoked with this item as sender, so
            // subscribers see the item and not the shared box.
            NumericBox.GetFocusGainedHandler()?.Invoke(this, e);
        }
        /// <summary>
        /// Entry point for focus gain: it does nothing once the item is disposed, raises GotFocus
        /// first, and then reports the event to the ribbon.
        /// </summary>
        internal void RaiseMouseEnter()
        {
            if (!IsDisposed)
            {
                this.OnGotFocus(EventArgs.Empty);
                this.NotifyRibbonEvent(RibbonEventType.GotFocus);
            }
        }

        /// <summary>
        /// Occurs when the RibbonNumericBox loses focus.
        /// </summary>
        [C1Category("Focus"), C1Description("RibbonNumericBox.LostFocus", "Occurs when the RibbonNumericBox loses focus.")]
        public event EventHandler LostFocus
        {
            add { NumericBox.MouseLeft += value; }
            remove
            {
                if (NumericBox != null)
                    NumericBox.MouseLeft -= value;
            }
        }
        /// <summary>
        /// Raises the <see cref="LostFocus"/> event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnLostFocus(EventArgs e)
        {
            NumericBox.GetFocusLostHandler()?.Invoke(this, e);
        }
        /// <summary>
        /// Counterpart of RaiseMouseEnter for focus loss: LostFocus is raised first, then the
        /// ribbon is notified, and nothing happens after disposal.
        /// </summary>
        internal void RaiseMouseLeave()
        {
            if (!IsDisposed)
            {
                this.OnLostFocus(EventArgs.Empty);
                this.NotifyRibbonEvent(RibbonEventType.LostFocus);
            }
        }

        /// <summary>
        /// Occurs when a key is first pressed.
        /// </summary>
        [C1Category("Key"), C1Description("RibbonNumericBox.KeyDown", "Occurs when a key is first pressed.")]
        public event KeyEventHandler KeyDown
        {
            add { NumericBox.KeyDownOccurred += value; }
            remove
            {
                if (NumericBox != null)
                    NumericBox.KeyDownOccurred -= value;
            }
        }
        /// <summary>
        /// Raises the <see cref="KeyDown"/> event.
        /// </summary>
        /// <param name="e">A KeyEventArgs that contains the event data.</param>
        protected virtual void OnKeyDown(KeyEventArgs e)
        {
            NumericBox.GetKeyDownHandler()?.Invoke(this, e);
        }
        /// <summary>
        /// Key notifications only raise the item event after a disposal check; unlike focus, text
        /// and value notifications they send nothing to the ribbon.
        /// </summary>
        internal void NotifyKeyDown(KeyEventArgs args)
        {
            if (!IsDisposed)
                this.OnKeyDown(args);
        }

        /// <summary>
        /// Occurs when the user presses and releases a key.
        /// </summary>
        [C1Category("Key"), C1Description("RibbonNumericBox.KeyPress", "Occurs when the user presses and releases a key.")]
        public event KeyPressEventHandler KeyPress
        {
            add { NumericBox.KeyPressOccurred += value; }
            remove
            {
                if (NumericBox != null)
                    NumericBox.KeyPressOccurred -= value;
            }
        }
        /// <summary>
        /// Raises the <see cref="KeyPress"/> event.
        /// </summary>
        /// <param name="e">A KeyPressEventArgs that contains the event data.</param>
        protected virtual void OnKeyPress(KeyPressEventArgs e)
        {
            NumericBox.GetKeyPressHandler()?.Invoke(this, e);
        }
        internal void NotifyKeyPress(KeyPressEventArgs args)
        {
            if (!IsDisposed)
                this.OnKeyPress(args);
        }

        /// <summary>
        /// Occurs when a key is released.
        /// </summary>
        [C1Category("Key"), C1Description("RibbonNumericBox.KeyUp", "Occurs when a key is released.")]
        public event KeyEventHandler KeyUp
        {
            add { NumericBox.KeyUpOccurred += value; }
            remove
            {
                if (NumericBox != null)
                    NumericBox.KeyUpOccurred -= value;
            }
        }
        /// <summary>
        /// Raises the <see cref="KeyUp"/> event.
        /// </summary>
        /// <param name="e">A KeyEventArgs that contains the event data.</param>
        protected virtual void OnKeyUp(KeyEventArgs e)
        {
            NumericBox.GetKeyUpHandler()?.Invoke(this, e);
        }
        internal void NotifyKeyUp(KeyEventArgs args)
        {
            if (!IsDisposed)
                this.OnKeyUp(args);
        }

        /// <summary>
        /// Event raised when the text is changed.
        /// </summary>
        [C1Category("PropertyChanged", "Property Changed"), C1Description("RibbonNumericBox.TextChanged", "Event raised when the text is changed.")]
        public event EventHandler TextChanged
        {
            // TextChanged subscriptions are kept on NumericBox.ToolTipText.
            add { NumericBox.ToolTipText += value; }
            remove
            {
                if (NumericBox != null)
                    NumericBox.ToolTipText -= value;
            }
        }
        /// <summary>
        /// Raises the <see cref="TextChanged"/> event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnTextChanged(EventArgs e)
        {
            NumericBox.GetTextChangedHandler()?.Invoke(this, e);
        }
        /// <summary>
        /// Used by BindElement; it raises TextChanged for the item and then the ribbon's
        /// TextChanged event.
        /// </summary>
        internal void NotifyTextChanged()
        {
            if (!IsDisposed)
            {
                this.OnTextChanged(EventArgs.Empty);
                this.NotifyRibbonEvent(RibbonEventType.TextChanged);
            }
        }

        /// <summary>
        /// Occurs when the user commits changes to the RibbonNumericBox.
        /// </summary>
        [C1Category("Behavior"), C1Description("RibbonNumericBox.ChangeCommitted", "Occurs when the user commits changes to the RibbonNumericBox.")]
        public event EventHandler ChangeCommitted
        {
            add { NumericBox.ShowCaption += value; }
            remove
            {
                if (NumericBox != null)
                    NumericBox.ShowCaption -= value;
            }
        }
        /// <summary>
        /// Raises the <see cref="ChangeCommitted"/> event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnChangeCommitted(EventArgs e)
        {
            NumericBox.GetChangeCommittedHandler()?.Invoke(this, e);
        }
        /// <summary>
        /// Raises ChangeCommitted and then the ribbon notification, skipping both once disposed.
        /// </summary>
        internal void NotifyChangeCommitted()
        {
            if (!this.IsDisposed)
            {
                this.OnChangeCommitted(EventArgs.Empty);
                this.NotifyRibbonEvent(RibbonEventType.ChangeCommitted);
            }
        }

        /// <summary>
        /// Occurs when the user cancels changes to the RibbonNumericBox.
        /// </summary>
        [C1Category("Behavior"), C1Description("RibbonNumericBox.ChangeCanceled", "Occurs when the user cancels changes to the RibbonNumericBox.")]
        public event EventHandler ChangeCanceled
        {
            add { NumericBox.ShowImage += value; }
            remove
            {
                if (NumericBox != null)
                    NumericBox.ShowImage -= value;
            }
        }
        /// <summary>
        /// Raises the <see cref="ChangeCanceled"/> event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnChangeCanceled(EventArgs e)
        {
            NumericBox.GetChangeCanceledHandler()?.Invoke(this, e);
        }
        /// <summary>
        /// Raises ChangeCanceled and its ribbon notification. The Value setter calls it when an
        /// equal value is assigned and CommitPendingEdits returns true.
        /// </summary>
        internal void IsAvailable()
        {
            if (!this.IsDisposed)
            {
                this.OnChangeCanceled(EventArgs.Empty);
                this.NotifyRibbonEvent(RibbonEventType.ChangeCanceled);
            }
        }

        /// <summary>
        /// Fires when the Value property changes.
        /// </summary>
        [C1Category("Action"), C1Description("RibbonNumericBox.ValueChanged", "Fires when the Value property changes.")]
        public event EventHandler ValueChanged
        {
            // ValueChanged subscriptions are kept on NumericBox.ImageRelation; this is the class's
            // designer default event.
            add { NumericBox.ImageRelation += value; }
            remove
            {
                if (NumericBox != null)
                    NumericBox.ImageRelation -= value;
            }
        }
        /// <summary>
        /// Raises the <see cref="ValueChanged"/> event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            NumericBox.GetValueChangedHandler()?.Invoke(this, e);
        }
        /// <summary>
        /// Called by ApplyValue and the ValueIsNull setter; it raises ValueChanged and then the
        /// ribbon's ValueChanged event.
        /// </summary>
        internal void NotifyValueChanged()
        {
            if (!IsDisposed)
            {
                this.OnValueChanged(EventArgs.Empty);
                this.NotifyRibbonEvent(RibbonEventType.ValueChanged);
            }
        }

        /// <summary>
        /// Fires when the NumberFormat property is recreated.
        /// </summary>
        [C1Category("Format"), C1Description("RibbonNumericBox.PrepareNumberFormat", "Fires when the NumberFormat property is recreated.")]
        public event EventHandler<PrepareNumberFormatEventArgs> PrepareNumberFormat
        {
            add { NumericBox.GroupSizing += value; }
            remove
            {
                if (NumericBox != null)
                    NumericBox.GroupSizing -= value;
            }
        }
        /// <summary>
        /// Raises the <see cref="PrepareNumberFormat"/> event.
        /// </summary>
        /// <param name="e">A PrepareNumberFormatEventArgs that contains the event data.</param>
        protected virtual void OnPrepareNumberFormat(PrepareNumberFormatEventArgs e)
        {
            NumericBox.GetPrepareNumberFormatHandler()?.Invoke(this, e);
        }
        /// <summary>
        /// Wraps the element's current NumberFormatInfo in the event arguments, so handlers work on
        /// the live object.
        /// </summary>
        internal void NotifyPrepareNumberFormat()
        {
            if (!IsDisposed)
                this.OnPrepareNumberFormat(new PrepareNumberFormatEventArgs(this.NumberFormat));
        }

        /// <summary>
        /// Fires when the Format property changes.
        /// </summary>
        [C1Category("PropertyChanged", "Property Changed"), C1Description("RibbonNumericBox.FormatChanged", "Fires when the Format property changes.")]
        public event EventHandler FormatChanged
        {
            add { NumericBox.Tag += value; }
            remove
            {
                if (NumericBox != null)
                    NumericBox.Tag -= value;
            }
        }
        /// <summary>
        /// Raises the <see cref="FormatChanged"/> event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnFormatChanged(EventArgs e)
        {
            NumericBox.GetFormatChangedHandler()?.Invoke(this, e);
        }
        /// <summary>
        /// Called by the Format and format-detail setters only after a real change; no ribbon event
        /// is raised.
        /// </summary>
        internal void NotifyFormatChanged()
        {
            if (!IsDisposed)
                this.OnFormatChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Fires when the up/down buttons are clicked, before their built-in processing.
        /// </summary>
        [C1Category("Behavior"), C1Description("RibbonNumericBox.SpinButtonClick", "Fires when the up/down buttons are clicked, before their built-in processing.")]
        public event EventHandler<SpinButtonClickEventArgs> SpinButtonClick
        {
            add { NumericBox.Index += value; }
            remove
            {
                if (NumericBox != null)
                    NumericBox.Index -= value;
            }
        }
        /// <summary>
        /// Raises the <see cref="SpinButtonClick"/> event.
        /// </summary>
        /// <param name="e">A SpinButtonClickEventArgs that contains the event data.</param>
        protected virtual void OnSpinButtonClick(SpinButtonClickEventArgs e)
        {
            NumericBox.GetSpinButtonClickHandler()?.Invoke(this, e);
        }
        /// <summary>
        /// Forwards the caller's arguments unchanged, so any changes handlers make to them are
        /// visible to the caller afterwards.
        /// </summary>
        internal void NotifySpinButtonClick(SpinButtonClickEventArgs args)
        {
            if (!IsDisposed)
                this.OnSpinButtonClick(args);
        }

        /// <summary>
        /// Fires the up-spinner of the <see cref="RibbonNumericBoxItem"/>.
        /// </summary>
        public void UpButton()
        {
            // Spins only when the element counts as effectively enabled; otherwise the call does
            // nothing.
            if (RibbonHelpers.IsEffectivelyEnabled(base.XRibbonElement))
                this.RibbonElement.SpinUp();
        }

        /// <summary>
        /// Fires the down-spinner of the <see cref="RibbonNumericBoxItem"/>.
        /// </summary>
        public void DownButton()
        {
            // Same enabled check as UpButton, then spins the element down.
            if (RibbonHelpers.IsEffectivelyEnabled(base.XRibbonElement))
                this.RibbonElement.SpinDown();
        }

        private RibbonNumericBox2 NumericBox
        {
            // Typed view of the shared box created in InitializeEvents. It is null before that
            // runs, which the event remove accessors check for.
            get { return (RibbonNumericBox2)base.SharedItem; }
        }

         #region ISupportUia

        /// <summary>
        /// UI Automation range data comes from the public properties: read-only state from
        /// ReadOnly, and value and limits converted between decimal and double.
        /// </summary>
        bool IRangeValueProvider.IsReadOnly
        {
            get { return ReadOnly; }
        }

        double IRangeValueProvider.Value
        {
            get { return Convert.ToDouble(Value); }
        }

        void IRangeValueProvider.SetValue(double value)
        {
            // Convert.ToDecimal throws OverflowException for doubles outside the decimal range,
            // including NaN and infinities. Values within range still pass through the Value
            // setter's limit checks and events.
            Value = Convert.ToDecimal(value);
        }

        double IRangeValueProvider.Maximum
        {
            get { return Convert.ToDouble(Maximum); }
        }

        double IRangeValueProvider.Minimum
        {
            get { return Convert.ToDouble(Minimum); }
        }

        double IRangeValueProvider.LargeChange
        {
            // Both automation step sizes always report 1, whatever Increment holds.
            get { return 1; }
        }

        double IRangeValueProvider.SmallChange
        {
            get { return 1; }
        }

        IEnumerable<UiaItem> ISupportUiaContainer.InnerItems
        {
            get 
            {
                // Builds a new list on each call with three automation children under this item's
                // accessibility container: the label text and the increase and decrease buttons,
                // taken from the element's current parts.
                return new List<UiaItem>()
                {
                    new UiaText((C1.Win.Accessibility.UiaItemContainer)base.AccessibilityItem, RibbonElement.LabelElement, "Label", null),
                    new UiaButton((C1.Win.Accessibility.UiaItemContainer)base.AccessibilityItem, RibbonElement.UpButton, RibbonElement.UpButton, "Increase value", null),
                    new UiaButton((C1.Win.Accessibility.UiaItemContainer)base.AccessibilityItem, RibbonElement.DownButton, RibbonElement.DownButton, "Decrease value", null)
                };
            }
        }
#endregion
    }
}
