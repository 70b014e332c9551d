using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using C1.Win.Ribbon.Localization;
using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using System.Windows.Automation.Provider;

namespace C1.Win.Ribbon
{
    #region RibbonNumericBox
    /// <summary>
    /// Represents a spin button control in the RibbonGroup.
    /// </summary>
    [DefaultEvent("ValueChanged")]
    internal class RibbonNumericBox : RibbonIconItem, ISupportUiaContainer, IRangeValueProvider
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonNumericBox"/> class.
        /// </summary>
        public RibbonNumericBox()
            : base(null, null)
        {
        }
        #endregion

        #region Implementation
        internal override void CreateRibbonElement()
        {
            // CreateSharedData reads xRibbonNumericBox, so this element must exist before the
            // shared data is created.
            XRibbonElement = new XRibbonNumericBox(this);
        }
        internal override void CreateSharedData()
        {
            // The shared data keeps the element it was built from; every public property below
            // reads and writes through it.
            SharedItem = new XRibbonNumericBoxData(xRibbonNumericBox);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonNumericBox"/> class.
        /// </summary>
        /// <param name="collection">Item collection</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            Label = Strings.MiscStrings.NumericBox;
        }
        internal override RibbonItemTypeCode GetTypeCode()
        {
            return RibbonItemTypeCode.NumericBox;
        }
        internal override string GetDefaultToolTipTitle()
        {
            return Label;
        }
        #region serialization
        /// <summary>
        /// Loads item's state from the <see cref="XmlNode"/>.
        /// </summary>
        /// <param name="node">XmlNode to load from.</param>
        /// <param name="rc">Deserialization context.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            // Bounds are read before Value because the Value setter throws when outside
            // Minimum..Maximum; reading Value first could reject a saved value that fits the saved
            // range.
            LoadBaseProperties(node);
            // Numbers are stored in the invariant culture so files move between locales. A
            // malformed attribute makes decimal.Parse throw and stops the load.
            string minimum = XmlUtil.Read(node, "minimum", string.Empty);
            // A missing attribute resets to the default (0) instead of keeping the current bound.
            // The Minimum setter also lifts Maximum and Value when needed. For example, a saved
            // minimum of 150 first raises Maximum from 100 to 150.
            if (minimum.Length > 0)
                Minimum = decimal.Parse(minimum, System.Globalization.CultureInfo.InvariantCulture);
            else
                ResetMinimum();
            // A missing attribute resets Maximum to 100. If the saved minimum was above 100, this
            // reset lowers Minimum back to 100 as well.
            string maximum = XmlUtil.Read(node, "maximum", string.Empty);
            if (maximum.Length > 0)
                Maximum = Decimal.Parse(maximum, System.Globalization.CultureInfo.InvariantCulture);
            else
                ResetMaximum();
            // A missing "value" attribute means the value was null when saved, so it is restored
            // as null rather than as a number.
            string value = XmlUtil.Read(node, "value", string.Empty);
            if (value.Length > 0)
                Value = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            else
                ResetValue();
            // A missing attribute restores the default step of 1.
            string increment = XmlUtil.Read(node, "increment", string.Empty);
            if (increment.Length > 0)
                Increment = decimal.Parse(increment, System.Globalization.CultureInfo.InvariantCulture);
            else
                ResetIncrement();
            Label = XmlUtil.Read(node, "label", string.Empty);
            LabelWidth = XmlUtil.Read(node, "labelWidth", -1);
            KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
            CueBanner = XmlUtil.Read(node, "cueBanner", string.Empty);
            GapBeforeTextArea = XmlUtil.Read(node, "gapBeforeTextArea", 0);
            TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 60);
            ReadOnly = XmlUtil.Read(node, "readOnly", false);
            // Enum.Parse is case-sensitive here and throws on an unknown name. Only non-Left
            // alignments are ever written, so an absent attribute means Left.
            string HAlign = XmlUtil.Read(node, "textAlign", string.Empty);
            if (HAlign.Length > 0)
                TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), HAlign);
            else
                TextAlign = HorizontalAlignment.Left;
            Format = XmlUtil.Read(node, "format", string.Empty);
            DecimalPlaces = XmlUtil.Read(node, "decimalPlaces", -1);
            CurrencySymbol = XmlUtil.Read(node, "currencySymbol", string.Empty);
            PositivePattern = XmlUtil.Read(node, "positivePattern", -1);
            NegativePattern = XmlUtil.Read(node, "negativePattern", -1);
            SpinButtonPressDelay = XmlUtil.Read(node, "spinButtonPressDelay", 500);
            SpinButtonPressInterval = XmlUtil.Read(node, "spinButtonPressInterval", 150);
            // Accessibility settings are read last, after all other item settings.
            ReadAccessibility(node);
        }
        /// <summary>
        /// Saves item's state to <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">XmlWriter to save the state to.</param>
        /// <remarks>
        /// Node name should be item type name or any other unique name.
        /// Node should contain item's identifier. Item identifier is name
        /// under which the item should be stored in the items collection.
        /// </remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            // Attribute defaults written here must match the fallbacks used in Load; an attribute
            // equal to its default is left out and read back as that fallback.
            writer.WriteStartElement("numericBox");
            SaveBaseProperties(writer);
            // Each of these four is written only when it differs from its reset value: Minimum 0,
            // Maximum 100, a non-null Value, and Increment 1.
            if (ShouldSerializeMinimum())
                writer.WriteAttributeString("minimum", Minimum.ToString(CultureInfo.InvariantCulture));
            if (ShouldSerializeMaximum())
                writer.WriteAttributeString("maximum", Maximum.ToString(CultureInfo.InvariantCulture));
            if (ShouldSerializeValue())
                writer.WriteAttributeString("value", Value.ToString(CultureInfo.InvariantCulture));
            if (ShouldSerializeIncrement())
                writer.WriteAttributeString("increment", Increment.ToString(CultureInfo.InvariantCulture));
            XmlUtil.Write(writer, "label", Label, string.Empty);
            XmlUtil.Write(writer, "labelWidth", LabelWidth, -1);
            XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
            XmlUtil.Write(writer, "cueBanner", CueBanner, string.Empty);
            XmlUtil.Write(writer, "gapBeforeTextArea", GapBeforeTextArea, 0);
            XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, 60);
            XmlUtil.Write(writer, "readOnly", ReadOnly, false);
            // Left is the default and is not written; Load treats a missing attribute as Left.
            if (TextAlign != HorizontalAlignment.Left)
                writer.WriteAttributeString("textAlign", TextAlign.ToString());
            XmlUtil.Write(writer, "format", Format, string.Empty);
            XmlUtil.Write(writer, "decimalPlaces", DecimalPlaces, -1);
            XmlUtil.Write(writer, "currencySymbol", CurrencySymbol, string.Empty);
            XmlUtil.Write(writer, "positivePattern", PositivePattern, -1);
            XmlUtil.Write(writer, "negativePattern", NegativePattern, -1);
            XmlUtil.Write(writer, "spinButtonPressDelay", SpinButtonPressDelay, 500);
            XmlUtil.Write(writer, "spinButtonPressInterval", SpinButtonPressInterval, 150);
            WriteAccessibility(writer);
            writer.WriteEndElement();
        }
        #endregion serialization

        #endregion Implementation

        #region Private Properties
        internal XRibbonNumericBox xRibbonNumericBox
        {
            // This cast assumes CreateRibbonElement has set XRibbonElement to an
            // XRibbonNumericBox.
            get { return (XRibbonNumericBox)XRibbonElement; }
        }
        #endregion Private Properties

        #region Public Properties
        /// <summary>
        /// Gets or sets tri-state value indicating whether the item can be added to Quick Access Toolbar.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool CanBeAddedToQat
        {
            get
            {
                return base.CanBeAddedToQat;
            }
            set
            {
                base.CanBeAddedToQat = value;
            }
        }

        #region Appearance

        /// <summary>
        /// Gets or sets the label used to identify this <see cref="RibbonNumericBox"/>.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonNumericBox.Label", "Gets or sets the label used to identify this RibbonNumericBox.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Label
        {
            get { return _numericBox.Label; }
            set { _numericBox.Label = value; }
        }
        /// <summary>
        /// The width of the text label. Set to -1 to let the label
        /// calculate width automatically.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonNumericBox.LabelWidth", "The width of the text label. Set to -1 to let the label calculate width automatically.")]
        [DefaultValue(-1)]
        [Localizable(true)]
        public int LabelWidth
        {
            get { return _numericBox.LabelWidth; }
            set { _numericBox.LabelWidth = value; }
        }
        /// <summary>
        /// Gets or sets the KeyTip providing keyboard access to a <see cref="RibbonNumericBox"/>.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonNumericBox.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonNumericBox.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string KeyTip
        {
            get { return _numericBox.KeyTip; }
            set { _numericBox.KeyTip = value; }
        }
        /// <summary>
        /// Gets or sets the gap between the label and text area when
        /// this <see cref="RibbonNumericBox"/> appears on a <see cref="RibbonGroup"/>
        /// with <see cref="RibbonGroup.LayoutMode"/> set to <see cref="RibbonGroupLayoutMode.ThreeRows"/> or
        /// <see cref="RibbonGroupLayoutMode.FourRows"/>.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonNumericBox.GapBeforeTextArea", "Gets or sets the gap between the label and text area when this RibbonNumericBox appears on a RibbonGroup.")]
        [DefaultValue(0)]
        [Localizable(true)]
        public int GapBeforeTextArea
        {
            get { return _numericBox.GapBeforeTextArea; }
            set { _numericBox.GapBeforeTextArea = value; }
        }
        /// <summary>
        /// Gets or sets the width of <see cref="RibbonNumericBox"/>'s text area.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonNumericBox.TextAreaWidth", "Gets or sets the width of RibbonNumericBox's text area.")]
        [DefaultValue(60)]
        [Localizable(true)]
        public int TextAreaWidth
        {
            get { return _numericBox.TextAreaWidth; }
            set { _numericBox.TextAreaWidth = value; }
        }
        /// <summary>
        /// Textual cue, or tip, to prompt the user for information.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonNumericBox.CueBanner", "Textual cue, or tip, to prompt the user for information.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string CueBanner
        {
            get { return _numericBox.CueBanner; }
            set { _numericBox.CueBanner = value; }
        }
        /// <summary>
        /// Gets or sets how text is aligned in the <see cref="RibbonNumericBox"/>.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonNumericBox.TextAlign", "Gets or sets how text is aligned in the RibbonNumericBox.")]
        [DefaultValue(HorizontalAlignment.Left)]
        [Localizable(true)]
        public HorizontalAlignment TextAlign
        {
            get { return _numericBox.TextAlign; }
            set { _numericBox.TextAlign = value; }
        }
        /// <summary>
        /// Gets or sets the text associated with this control. If value is null, text is set to string.Empty
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Localizable(false)]
        public string Text
        {
            get
            {
                return xRibbonNumericBox.Text;
            }
            set
            {
                // A null text is treated as empty, so Text is never null.
                if(value == null) value = string.Empty;
                if(Text != value)
                {
                    // The current null state and value are captured before the text is applied, so
                    // the change can be detected afterwards.
                    XRibbonNumericBox xri = xRibbonNumericBox;
                    bool wasNull = _numericBox.ValueIsNull;
                    decimal val = _numericBox.Value;
                    // TextChanged is allowed only while the new text is pushed through UpdateData.
                    // The flags are cleared right after, so later edits do not raise it by this
                    // path.
                    xri.ShouldFireTextChanged = true;
                    xri.Text = value;
                    xri.UpdateData();
                    xri.ShouldFireTextChanged = false;
                    xri.TextIsChanging = false;
                    
                    // The parsed text is compared with the value captured earlier. Value or
                    // ValueIsNull changes only when the null state differs, or both are numbers
                    // and they differ, so retyping the same number raises no ValueChanged.
                    bool rcXriWasNull = xri.TextValueIsNull;
                    decimal xriValue = xri.TextValue;
                    // A parsed number outside Minimum..Maximum makes the Value setter throw here,
                    // after the text has already been applied.
                    if (wasNull != rcXriWasNull || (!wasNull && val != xriValue))
                    {
                        if (rcXriWasNull)
                            ValueIsNull = true;
                        else
                            Value = xriValue;
                    }
                }
            }
        }
        #endregion Appearance

        internal void SetText(XRibbonNumericBox element)
        {
            // TextChanged is raised only after the shared data has taken the element's text, so
            // handlers see the new text.
            _numericBox.SetText(element);
            OnTextChanged();
        }

        #region Data
        /// <summary>
        /// The current Decimal value in the component.
        /// </summary>
        [C1Category("Data")]
        [C1Description("RibbonNumericBox.Value", "The current Decimal value in the component.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Bindable(true)]
        public decimal Value
        {
            get { return _numericBox.Value; }
            set
            {
                // An out-of-range value throws and leaves the value unchanged. For example, with
                // range 0..100, setting 150 throws.
                if (value < Minimum) ThrowHelper.ThrowArgumentOutOfRangeException("RibbonNumericBox.Value", value, Minimum);
                if (value > Maximum) ThrowHelper.ThrowArgumentOutOfRangeException("RibbonNumericBox.Value", value, Maximum);
                // A null value always counts as a change, even if the stored number equals the new
                // one.
                if (_numericBox.ValueIsNull || _numericBox.Value != value)
                    SetValue(false, value);
                else
                    if (_numericBox.IsEditing)
                    OnChangeCanceled();
            }
        }

        /// <summary>
        /// This method skips the range check done by the Value setter. Callers must pass a value
        /// already within Minimum..Maximum. ValueChanged is always raised, even if nothing changed.
        /// </summary>
        internal void SetValue(bool isNull, decimal value)
        {
            if (isNull)
                _numericBox.ValueIsNull = true;
            else
                _numericBox.Value = value;
            OnValueChanged();
        }
        /// <summary>
        /// Determines whether the <see cref="Value"/> property should be serialized.
        /// </summary>
        /// <returns>Returns <c>true</c> if <see cref="Value"/> property should be serialized.</returns>
        protected bool ShouldSerializeValue()
        {
            // A null value is not serialized; Load restores it as null when the attribute is
            // missing.
            return !ValueIsNull;
        }

        /// <summary>
        /// Resets <see cref="Value"/> property.
        /// </summary>
        protected void ResetValue()
        {
            ValueIsNull = true;
        }
        /// <summary>
        /// Indicates whether the current value is null.
        /// </summary>
        [C1Category("Data")]
        [C1Description("RibbonNumericBox.ValueIsNull", "Indicates whether the current value is null.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        public bool ValueIsNull
        {
            get { return _numericBox.ValueIsNull; }
            set
            {
                // The event is raised only on an actual null-state change. Setting false keeps
                // whatever number was stored.
                if (_numericBox.ValueIsNull != value)
                {
                    _numericBox.ValueIsNull = value;
                    OnValueChanged();
                }
            }

        }

       #endregion Data

        #region Behavior

        /// <summary>
        /// The minimum value accepted by the component.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonNumericBox.Minimum", "The minimum value accepted by the component.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public decimal Minimum
        {
            get
            {
                return _numericBox.Minimum;
            }
            set
            {
                // Setting the same minimum does nothing, so no ValueChanged is raised.
                if (_numericBox.Minimum != value)
                {
                    _numericBox.Minimum = value;
                    // Maximum is raised to keep Minimum <= Maximum. This goes straight to the
                    // shared data, so the Maximum setter's own adjustments do not run.
                    if (Maximum < value)
                        _numericBox.Maximum = value;
                    // The comparison uses the stored number even when the value is null, so a
                    // hidden number is clamped too. For example, with a stored 5, setting Minimum
                    // to 10 makes it 10.
                    if (Value < value)
                    {
                        // A null value is clamped quietly through the shared data with no
                        // ValueChanged. A non-null value goes through SetValue and raises
                        // ValueChanged.
                        if (ValueIsNull)
                            _numericBox.SetValue(value);
                        else
                            SetValue(false, value);
                    }
                }
            }
        }
        /// <summary>
        /// Determines whether the <see cref="Minimum"/> property should be serialized.
        /// </summary>
        /// <returns>Returns <c>true</c> if <see cref="Minimum"/> property should be serialized.</returns>
        protected bool ShouldSerializeMinimum()
        {
            // This must stay equal to the value set by ResetMinimum, or the serialization checks
            // would disagree.
            return Minimum != decimal.Zero;
        }

        /// <summary>
        /// Resets <see cref="Minimum"/> property.
        /// </summary>
        protected void ResetMinimum()
        {
            Minimum = decimal.Zero;
        }

        /// <summary>
        /// The maximum value accepted by the component.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonNumericBox.Maximum", "The maximum value accepted by the component.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public decimal Maximum
        {
            get
            {
                return _numericBox.Maximum;
            }
            set
            {
                // This mirrors the Minimum setter: Minimum is lowered to keep Minimum <= Maximum,
                // and a number above the new maximum is pulled down to it. The event is raised
                // only when the value is not null.
                if (_numericBox.Maximum != value)
                {
                    _numericBox.Maximum = value;
                    if (Minimum > value)
                        _numericBox.Minimum = value;
                    if (Value > value)
                    {
                        if (ValueIsNull)
                            _numericBox.SetValue(value);
                        else
                            SetValue(false, value);
                    }
                }
            }
        }
        /// <summary>
        /// Determines whether the <see cref="Maximum"/> property should be serialized.
        /// </summary>
        /// <returns>Returns <c>true</c> if <see cref="Maximum"/> property should be serialized.</returns>
        protected bool ShouldSerializeMaximum()
        {
            // This must stay equal to the value set by ResetMaximum (100), which is also Load's
            // fallback.
            return Maximum != 100;
        }

        /// <summary>
        /// Resets <see cref="Maximum"/> property.
        /// </summary>
        protected void ResetMaximum()
        {
            Maximum = 100;
        }

        /// <summary>
        /// The amount by which the <see cref="Value"/> property changes when the
        /// users presses the up and down keys.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonNumericBox.Increment", "The amount by which the Value property changes when the users presses the up and down keys.")]
        public decimal Increment
        {
            // No range or sign check is made here; the value is stored exactly as given.
            get { return _numericBox.Increment; }
            set { _numericBox.Increment = value; }
        }
        /// <summary>
        /// Determines whether the <see cref="Increment"/> property should be serialized.
        /// </summary>
        /// <returns>Returns <c>true</c> if <see cref="Increment"/> property should be serialized.</returns>
        protected bool ShouldSerializeIncrement()
        {
            // This must stay equal to the value set by ResetIncrement and used as Load's fallback.
            return Increment != 1;
        }

        /// <summary>
        /// Resets <see cref="Increment"/> property.
        /// </summary>
        protected void ResetIncrement()
        {
            Increment = 1;
        }
        #endregion Behavior

        #region Format
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NumberFormatInfo NumberFormat
        {
            get
            {
                return xRibbonNumericBox.NumberFormat;
            }
        }

        /// <summary>
        /// The format of the value dispalyed in the <see cref="RibbonNumericBox"/>.
        /// </summary>
        [C1Category("Format")]
        [C1Description("RibbonNumericBox.Format", "The format of the value dispalyed in the RibbonNumericBox.")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [Localizable(true)]
        public string Format
        {
            get
            {
                return _numericBox.Format;
            }
            set
            {
                // A null format is stored as empty, which StandardFormat reports as General.
                if(value == null) value = string.Empty;
                if(Format != value)
                {
                    _numericBox.Format = value;
                    OnFormatChanged();
                }
            }
        }
        [C1Category("Format")]
        [C1Description("RibbonNumericBox.StandardFormat", "Sets the standard numeric format.")]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonNumberFormat StandardFormat
        {
            get
            {
                // Up to two trailing digits after the specifier letter are stripped, so a
                // precision suffix does not hide a standard format. "N2" becomes "N" (Number) and
                // "E10" becomes "E" (Scientific). "N123" keeps length 4 and is reported as Custom.
                string format = Format;
                int len = format.Length;
                if(len == 3 && format[2] >= '0' && format[2] <= '9')
                {
                    format = format.Substring(0, 2);
                    len = 2;
                }
                // This check looks only at digits, not the letter, so "22" becomes "2", which
                // matches no case and ends as Custom.
                if(len == 2 && format[1] >= '0' && format[1] <= '9')
                {
                    format = format.Substring(0, 1);
                    len = 1;
                }
                if(len < 2)
                {
                    // The letter test ignores case; an empty format counts as General.
                    if(len == 0 || format == "g" || format == "G") return RibbonNumberFormat.General;
                    if(format == "c" || format == "C") return RibbonNumberFormat.Currency;
                    if(format == "d" || format == "D") return RibbonNumberFormat.Decimal;
                    if(format == "e" || format == "E") return RibbonNumberFormat.Scientific;
                    if(format == "f" || format == "F") return RibbonNumberFormat.FixedPoint;
                    if(format == "n" || format == "N") return RibbonNumberFormat.Number;
                    if(format == "p" || format == "P") return RibbonNumberFormat.Percent;
                    if(format == "X" || format == "x") return RibbonNumberFormat.Hexadecimal;
                }
                return RibbonNumberFormat.Custom;
            }
            set
            {
                // The format is rewritten only when the standard kind changes. Setting Number
                // while Format is "N2" keeps "N2" and its precision.
                if(value != StandardFormat)
                {
                    // The element is deactivated before Format is replaced, so an edit in progress
                    // does not work against the old format.
                    xRibbonNumericBox.Deactivate();
                    // Custom has no branch, so setting Custom leaves Format as it is. Each
                    // standard format is written without a precision digit, so a precision held in
                    // Format (such as the 2 in "N2") is lost on change.
                    if(value == RibbonNumberFormat.Currency) Format = "c";
                    else if(value == RibbonNumberFormat.Decimal) Format = "d";
                    else if(value == RibbonNumberFormat.Scientific) Format = "e";
                    else if(value == RibbonNumberFormat.FixedPoint) Format = "f";
                    else if(value == RibbonNumberFormat.General) Format = string.Empty;
                    else if(value == RibbonNumberFormat.Number) Format = "n";
                    else if(value == RibbonNumberFormat.Percent) Format = "p";
                    else if(value == RibbonNumberFormat.Hexadecimal) Format = "X";
                }
            }
        }
        /// <summary>
        /// Determines whether the <see cref="StandardFormat"/> property should be serialized.
        /// </summary>
        /// <returns>Returns <c>true</c> if <see cref="StandardFormat"/> property should be serialized.</returns>
        protected bool ShouldSerializeStandardFormat()
        {
            // This property is derived from Format, so saving it too would duplicate state.
            return false; // serialized as Format
        }
        /// <summary>
        /// The number of decimal places to display in the <see cref="RibbonNumericBox"/>.
        /// </summary>
        [C1Category("Format")]
        [C1Description("RibbonNumericBox.DecimalPlaces", "The number of decimal places to display in the RibbonNumericBox.")]
        [DefaultValue(-1)]
        [Localizable(true)]
        public int DecimalPlaces
        {
            get { return _numericBox.DecimalPlaces; }
            set
            {
                // All negative inputs collapse to -1, the only "not set" value. This matches the
                // default used for serialization. Values above 29 are clamped to 29.
                if(value < 0) value = -1;
                if(value > 29) value = 29;
                if(DecimalPlaces != value)
                {
                    _numericBox.DecimalPlaces = value;
                    OnFormatChanged();
                }
            }
        }
        /// <summary>
        /// The string to use as the currency symbol.
        /// </summary>
        [C1Category("Format")]
        [C1Description("RibbonNumericBox.CurrencySymbol", "The string to use as the currency symbol.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string CurrencySymbol
        {
            get
            {
                return _numericBox.CurrencySymbol;
            }
            set
            {
                if(value == null) value = string.Empty;
                if(CurrencySymbol != value)
                {
                    _numericBox.CurrencySymbol = value;
                    OnFormatChanged();
                }
            }
        }
        /// <summary>
        /// The format pattern for positive values. The meaning depends on the <see cref="StandardFormat"/>.
        /// </summary>
        [C1Category("Format")]
        [C1Description("RibbonNumericBox.PositivePattern", "The format pattern for positive values. The meaning depends on the StandardFormat.")]
        [TypeConverter(typeof(PositivePatternConverter))]
        [DefaultValue(-1)]
        [Localizable(true)]
        public int PositivePattern
        {
            get { return _numericBox.PositivePattern; }
            set
            {
                // Any negative input is stored as -1, the "not set" value and the serialization
                // default. Positive numbers have no upper limit here.
                if(value < 0) value = -1;
                if(PositivePattern != value)
                {
                    _numericBox.PositivePattern = value;
                    OnFormatChanged();
                }
            }
        }
        /// <summary>
        /// The format pattern for negative values. The meaning depends on the <see cref="StandardFormat"/>.
        /// </summary>
        [C1Category("Format")]
        [C1Description("RibbonNumericBox.NegativePattern", "The format pattern for negative values. The meaning depends on the StandardFormat.")]
        [TypeConverter(typeof(NegativePatternConverter))]
        [DefaultValue(-1)]
        [Localizable(true)]
        public int NegativePattern
        {
            get { return _numericBox.NegativePattern; }
            set
            {
                // Any negative input is stored as -1, the same as PositivePattern.
                if(value < 0) value = -1;
                if(NegativePattern != value)
                {
                    _numericBox.NegativePattern = value;
                    OnFormatChanged();
                }
            }
        }
        #endregion Format

        #region Spin Buttons
        /// <summary>
        /// The interval before the spin buttons start firing click events, in milliseconds.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonNumericBox.SpinButtonPressDelay", "The interval before the spin buttons start firing click events, in milliseconds.")]
        [DefaultValue(500)]
        public int SpinButtonPressDelay
        {
            get { return _numericBox.SpinButtonPressDelay; }
            set
            {
                // A negative delay is clamped to 0. Unlike the format setters, this raises no
                // event and is stored even when unchanged.
                if(value < 0) value = 0;
                _numericBox.SpinButtonPressDelay = value;
            }
        }
        /// <summary>
        /// The interval between clicks when the spin buttons are kept pressed, in milliseconds.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonNumericBox.SpinButtonPressInterval", "The interval between clicks when the spin buttons are kept pressed, in milliseconds.")]
        [DefaultValue(150)]
        public int SpinButtonPressInterval
        {
            get { return _numericBox.SpinButtonPressInterval; }
            set
            {
                // A negative interval is clamped to 0, the same as SpinButtonPressDelay.
                if(value < 0) value = 0;
                _numericBox.SpinButtonPressInterval = value;
            }
        }
        #endregion Spin Buttons
        /// <summary>
        /// Indicates whether the contents of the component can be changed.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonNumericBox.ReadOnly", "Indicates whether the contents of the component can be changed.")]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return _numericBox.ReadOnly; }
            set { _numericBox.ReadOnly = value; }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContextMenuStrip ContextMenuStrip
        {
            get { return _numericBox.ContextMenuStrip; }
            set { _numericBox.ContextMenuStrip = value; }
        }

        /// <summary>
        /// Represents the <see cref="T:System.Windows.Forms.TextBox"/> control that allows to edit the contents of the <see cref="RibbonNumericBox"/>. This is the primarily editor control of the <see cref="RibbonNumericBox"/>.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TextBox TextBox
        {
            get { return xRibbonNumericBox.TextBox; }
        }


        #region Unsupported properties
        /// <summary>
        /// Gets or sets image associated with this item.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image LargeImage
        {
            // This item never shows a large image; assignments are ignored.
            get { return null; }
            set { }
        }

        /// <summary>
        /// Gets or sets whether RibbonItem text should appear above or below the image associated with this item.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override TextImageRelation TextImageRelation
        {
            get
            {
                return TextImageRelation.Automatic;
            }
            // This item has a fixed layout; assignments are ignored.
            set { }
        }
        #endregion
        #endregion Public Properties

        #region Public Events
        #region Focus

        /// <summary>
        /// Occurs when the <see cref="RibbonNumericBox"/> receives focus.
        /// </summary>
        [C1Category("Focus")]
        [C1Description("RibbonNumericBox.GotFocus", "Occurs when the RibbonNumericBox receives focus.")]
        public event EventHandler GotFocus
        {
            // Adding a handler requires the shared data to exist. Removing checks for null, so
            // unsubscribing still works when the shared data is gone.
            add { _numericBox.GotFocus += value; }
            remove { if(_numericBox != null) _numericBox.GotFocus -= value; }
        }
        /// <summary>
        /// Raises the <see cref="GotFocus"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnGotFocus(EventArgs e)
        {
            // Handlers are stored on the shared data, but sender is this item.
            EventHandler eh = _numericBox.GotFocusHandler;
            if(eh != null) eh(this, e);
        }

        internal void FireOnGotFocus()
        {
            // Events are suppressed after disposal. This applies to every Fire and On method
            // below.
            if(!IsDisposed)
            {
                OnGotFocus(EventArgs.Empty);
                // Local handlers run before the ribbon-wide event.
                FireRibbonEvent(RibbonEventType.GotFocus);
            }
        }
        /// <summary>
        /// Occurs when the <see cref="RibbonNumericBox"/> loses focus.
        /// </summary>
        [C1Category("Focus")]
        [C1Description("RibbonNumericBox.LostFocus", "Occurs when the RibbonNumericBox loses focus.")]
        public event EventHandler LostFocus
        {
            add { _numericBox.LostFocus += value; }
            remove { if(_numericBox != null) _numericBox.LostFocus -= value; }
        }
        /// <summary>
        /// Raises the <see cref="LostFocus"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnLostFocus(EventArgs e)
        {
            EventHandler eh = _numericBox.LostFocusHandler;
            if(eh != null) eh(this, e);
        }
        internal void FireOnLostFocus()
        {
            if(!IsDisposed)
            {
                OnLostFocus(EventArgs.Empty);
                FireRibbonEvent(RibbonEventType.LostFocus);
            }
        }
        #endregion 

        #region Key
        /// <summary>
        /// Occurs when a key is first pressed.
        /// </summary>
        [C1Category("Key")]
        [C1Description("RibbonNumericBox.KeyDown", "Occurs when a key is first pressed.")]
        public event KeyEventHandler KeyDown
        {
            add { _numericBox.KeyDownEvent += value; }
            remove { if(_numericBox != null) _numericBox.KeyDownEvent -= value; }
        }
        /// <summary>
        /// Raises the <see cref="KeyDown"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnKeyDown(KeyEventArgs e)
        {
            KeyEventHandler eh = _numericBox.KeyDownHandler;
            if(eh != null) eh(this, e);
        }

        internal void FireOnKeyDown(KeyEventArgs e)
        {
            if(!IsDisposed) OnKeyDown(e);
        }
        /// <summary>
        /// Occurs when the user presses and releases a key.
        /// </summary>
        [C1Category("Key")]
        [C1Description("RibbonNumericBox.KeyPress", "Occurs when the user presses and releases a key.")]
        public event KeyPressEventHandler KeyPress
        {
            add { _numericBox.KeyPressEvent += value; }
            remove { if(_numericBox != null) _numericBox.KeyPressEvent -= value; }
        }
        /// <summary>
        /// Raises the <see cref="KeyPress"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnKeyPress(KeyPressEventArgs e)
        {
            KeyPressEventHandler eh = _numericBox.KeyPressHandler;
            if(eh != null) eh(this, e);
        }

        internal void FireOnKeyPress(KeyPressEventArgs e)
        {
            if(!IsDisposed) OnKeyPress(e);
        }
        /// <summary>
        /// Occurs when a key is released.
        /// </summary>
        [C1Category("Key")]
        [C1Description("RibbonNumericBox.KeyUp", "Occurs when a key is released.")]
        public event KeyEventHandler KeyUp
        {
            add { _numericBox.KeyUpEvent += value; }
            remove { if(_numericBox != null) _numericBox.KeyUpEvent -= value; }
        }
        /// <summary>
        /// Raises the <see cref="KeyUp"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnKeyUp(KeyEventArgs e)
        {
            KeyEventHandler eh = _numericBox.KeyUpHandler;
            if(eh != null) eh(this, e);
        }
        internal void FireOnKeyUp(KeyEventArgs e)
        {
            if(!IsDisposed) OnKeyUp(e);
        }
        #endregion

        #region Change Event

        /// <summary>
        /// Event raised when the text is changed.
        /// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("RibbonNumericBox.TextChanged", "Event raised when the text is changed.")]
        public event EventHandler TextChanged
        {
            add { _numericBox.TextChanged += value; }
            remove { if(_numericBox != null) _numericBox.TextChanged -= value; }
        }
        /// <summary>
        /// Raises the <see cref="TextChanged"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnTextChanged(EventArgs e)
        {
            EventHandler eh = _numericBox.TextChangedHandler;
            if(eh != null) eh(this, e);
        }
        internal void OnTextChanged()
        {
            if(!IsDisposed)
            {
                OnTextChanged(EventArgs.Empty);
                FireRibbonEvent(RibbonEventType.TextChanged);
            }
        }
        /// <summary>
        /// Occurs when the user commits changes to the <see cref="RibbonNumericBox"/>.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonNumericBox.ChangeCommitted", "Occurs when the user commits changes to the RibbonNumericBox.")]
        public event EventHandler ChangeCommitted
        {
            add { _numericBox.ChangeCommittedEvent += value; }
            remove { if(_numericBox != null) _numericBox.ChangeCommittedEvent -= value; }
        }
        /// <summary>
        /// Raises the <see cref="ChangeCommitted"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnChangeCommitted(EventArgs e)
        {
            EventHandler eh = _numericBox.ChangeCommittedHandler;
            if(eh != null) eh(this, e);
        }
        internal void OnChangeCommitted()
        {
            if(!IsDisposed)
            {
                OnChangeCommitted(EventArgs.Empty);
                FireRibbonEvent(RibbonEventType.ChangeCommitted);
            }
        }
        /// <summary>
        /// Occurs when the user cancels changes to the <see cref="RibbonNumericBox"/>.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonNumericBox.ChangeCanceled", "Occurs when the user cancels changes to the RibbonNumericBox.")]
        public event EventHandler ChangeCanceled
        {
            add { _numericBox.ChangeCanceledEvent += value; }
            remove { if(_numericBox != null) _numericBox.ChangeCanceledEvent -= value; }
        }
        /// <summary>
        /// Raises the <see cref="ChangeCanceled"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnChangeCanceled(EventArgs e)
        {
            EventHandler eh = _numericBox.ChangeCanceledHandler;
            if(eh != null) eh(this, e);
        }
        internal void OnChangeCanceled()
        {
            if(!IsDisposed)
            {
                OnChangeCanceled(EventArgs.Empty);
                FireRibbonEvent(RibbonEventType.ChangeCanceled);
            }
        }
        /// <summary>
        /// Fires when the <see cref="Value"/> property changes.
        /// </summary>
        [C1Category("Action")]
        [C1Description("RibbonNumericBox.ValueChanged", "Fires when the Value property changes.")]
        public event EventHandler ValueChanged
        {
            add { _numericBox.ValueChangedEvent += value; }
            remove { if(_numericBox != null) _numericBox.ValueChangedEvent -= value; }
        }
        /// <summary>
        /// Raises the <see cref="ValueChanged"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            EventHandler eh = _numericBox.ValueChangedHandler;
            if(eh != null) eh(this, e);
        }
        internal void OnValueChanged()
        {
            if(!IsDisposed)
            {
                OnValueChanged(EventArgs.Empty);
                FireRibbonEvent(RibbonEventType.ValueChanged);
            }
        }
        #endregion

        #region Format Event
        /// <summary>
        /// Fires when the <see cref="NumberFormat"/> property is recreated.
        /// </summary>
        [C1Category("Format")]
        [C1Description("RibbonNumericBox.PrepareNumberFormat", "Fires when the NumberFormat property is recreated.")]
        public event EventHandler<PrepareNumberFormatEventArgs> PrepareNumberFormat
        {
            add { _numericBox.PrepareNumberFormatEvent += value; }
            remove { if(_numericBox != null) _numericBox.PrepareNumberFormatEvent -= value; }
        }
        /// <summary>
        /// Raises the <see cref="PrepareNumberFormat"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnPrepareNumberFormat(PrepareNumberFormatEventArgs e)
        {
            EventHandler<PrepareNumberFormatEventArgs> eh = _numericBox.PrepareNumberFormatHandler;
            if(eh != null) eh(this, e);
        }
        internal void OnPrepareNumberFormat()
        {
            // NumberFormat is passed in so handlers can change it before it is used.
            if(!IsDisposed) OnPrepareNumberFormat(new PrepareNumberFormatEventArgs(NumberFormat));
        }

        /// <summary>
        /// Fires when the <see cref="Format"/> property changes.
        /// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("RibbonNumericBox.FormatChanged", "Fires when the Format property changes.")]
        public event EventHandler FormatChanged
        {
            add { _numericBox.FormatChanged += value; }
            remove { if(_numericBox != null) _numericBox.FormatChanged -= value; }
        }
        /// <summary>
        /// Raises the <see cref="FormatChanged"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnFormatChanged(EventArgs e)
        {
            EventHandler eh = _numericBox.FormatChangedHandler;
            if(eh != null) eh(this, e);
        }
        internal void OnFormatChanged()
        {
            // Unlike the other change events, FormatChanged raises no ribbon-wide event.
            if(!IsDisposed) OnFormatChanged(EventArgs.Empty);
        }
        #endregion

        #region Spin Buttons Event

        /// <summary>
        /// Fires when the up/down buttons are clicked, before their built-in processing.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonNumericBox.SpinButtonClick", "Fires when the up/down buttons are clicked, before their built-in processing.")]
        public event EventHandler<SpinButtonClickEventArgs> SpinButtonClick
        {
            add { _numericBox.SpinButtonClickEvent += value; }
            remove { if(_numericBox != null) _numericBox.SpinButtonClickEvent -= value; }
        }
        /// <summary>
        /// Raises the <see cref="SpinButtonClick"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnSpinButtonClick(SpinButtonClickEventArgs e)
        {
            EventHandler<SpinButtonClickEventArgs> eh = _numericBox.SpinButtonClickHandler;
            if(eh != null) eh(this, e);
        }
        internal void FireOnSpinButtonClick(SpinButtonClickEventArgs e)
        {
            if(!IsDisposed) OnSpinButtonClick(e);
        }

        /// <summary>
        /// Performs the action of the up spin button.
        /// </summary>
        public void UpButton()
        {
            // Stepping runs only when the element may receive keyboard events; otherwise the call
            // does nothing.
            if (RibbonUtil.CanIssueKeyboardEvents(XRibbonElement))
                xRibbonNumericBox.StepUp();
        }

        /// <summary>
        /// Performs the action of the down spin button.
        /// </summary>
        public void DownButton()
        {
            // Same guard as UpButton.
            if (RibbonUtil.CanIssueKeyboardEvents(XRibbonElement))
                xRibbonNumericBox.StepDown();
        }
        #endregion

        #endregion

        private XRibbonNumericBoxData _numericBox
        {
            // The cast assumes CreateSharedData created an XRibbonNumericBoxData. Property access
            // before that fails.
            get { return (XRibbonNumericBoxData)SharedItem; }
        }

        bool IRangeValueProvider.IsReadOnly => ReadOnly;

        /// <summary>
        /// The decimal is converted to double for UI Automation, so very large or very precise
        /// values may lose digits.
        /// </summary>
        double IRangeValueProvider.Value => Convert.ToDouble(Value);

        /// <summary>
        /// NaN, infinities and doubles beyond the decimal range make Convert.ToDecimal throw.
        /// In-range numbers outside Minimum..Maximum throw in the Value setter.
        /// </summary>
        void IRangeValueProvider.SetValue(double val) => Value = Convert.ToDecimal(val);

        double IRangeValueProvider.Maximum => Convert.ToDouble(Maximum);

        double IRangeValueProvider.Minimum => Convert.ToDouble(Minimum);

        /// <summary>
        /// Both change sizes are fixed at 1 and do not follow Increment.
        /// </summary>
        double IRangeValueProvider.LargeChange => 1d;

        double IRangeValueProvider.SmallChange => 1d;

        /// <summary>
        /// A new list of three child elements is built on each call: the label, the up spin button
        /// and the down spin button.
        /// </summary>
        IEnumerable<UiaItem> ISupportUiaContainer.InnerItems => new List<UiaItem>
        {
            new UiaText(_uiaContainerItem, xRibbonNumericBox.AccessibleInnerLabel, "Label", null),
            new UiaButton(_uiaContainerItem, xRibbonNumericBox.AccessibleInnerSpin1, xRibbonNumericBox.AccessibleInnerSpin1, "Increase value", null),
            new UiaButton(_uiaContainerItem, xRibbonNumericBox.AccessibleInnerSpin2, xRibbonNumericBox.AccessibleInnerSpin2, "Decrease value", null)
        };
    }

    #endregion RibbonNumericBox
}
