/*
 * Wraps a numeric entry box for the spreadsheet ribbon. The constructor creates the inner item and
 * tags it with this wrapper, and each public property reads or writes through to that item.
 * Assigning a command name wires the item's ValueChanged event to the inherited OnNativeClick
 * handler, and clearing the name unwires it, so value edits reach that handler only while a name
 * is set. ResolvedParameter turns the current value into the command argument, or null when the
 * box is marked empty.
 */
using System;
using C1.Win.Ribbon;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>
    /// Public wrapper whose properties all forward to the inner RibbonNumericBoxItem in NativeNumericBox,
    /// so the inner item holds the state.
    /// </summary>
    public sealed class RibbonNumericBox : RibbonIconItem
    {
        public RibbonNumericBox()
        {
            RibbonNumericBoxItem gcNumber = new RibbonNumericBoxItem();
            // Tag points back from the inner item to this wrapper, so code holding only the inner
            // item can reach the wrapper.
            gcNumber.Tag = this;
            NativeNumericBox = gcNumber;
        }

        /// <summary>
        /// Chains to the public constructor first, so the inner item exists before Name is
        /// assigned.
        /// </summary>
        internal RibbonNumericBox(string name)
            : this()
        {
            Name = name;
        }

        internal override void OnCommandNameSet()
        {
            base.OnCommandNameSet();
            RibbonNumericBoxItem gcNumber = NativeNumericBox;
            // Because the handler is attached here and not in the constructor, value changes raise
            // nothing until a command name is set. Two sets without a clear in between would
            // attach the handler twice.
            gcNumber.ValueChanged += new EventHandler(OnNativeClick);

        }

        internal override void OnCommandNameCleared()
        {
            base.OnCommandNameCleared();
            RibbonNumericBoxItem gcNumber = NativeNumericBox;
            // A freshly created delegate still removes the earlier one, because delegates compare
            // equal by target and method.
            gcNumber.ValueChanged -= new EventHandler(OnNativeClick);
        }

        [DefaultValue("")]
        [Localizable(true)]
        public string Text
        {
            get { return NativeNumericBox.Text; }
            set { NativeNumericBox.Text = value; }
        }

        [DefaultValue("")]
        [Localizable(true)]
        public string KeyTip
        {
            get { return NativeNumericBox.KeyTip; }
            set { NativeNumericBox.KeyTip = value; }
        }

        [DefaultValue("")]
        [Localizable(true)]
        public string Label
        {
            get { return NativeNumericBox.Label; }
            set { NativeNumericBox.Label = value; }
        }

        [DefaultValue(-1)]
        public int LabelWidth
        {
            get { return NativeNumericBox.LabelWidth; }
            set { NativeNumericBox.LabelWidth = value; }
        }

        public decimal Value
        {
            get { return NativeNumericBox.Value; }
            set { NativeNumericBox.Value = value; }
        }

        public decimal Minimum
        {
            get { return NativeNumericBox.Minimum; }
            set { NativeNumericBox.Minimum = value; }
        }

        public decimal Maximum
        {
            get { return NativeNumericBox.Maximum; }
            set { NativeNumericBox.Maximum = value; }
        }

        public decimal Increment
        {
            get { return NativeNumericBox.Increment; }
            set { NativeNumericBox.Increment = value; }
        }

        [DefaultValue(-1)]
        public int DecimalPlaces
        {
            get { return NativeNumericBox.DecimalPlaces; }
            set { NativeNumericBox.DecimalPlaces = value; }
        }

        /// <summary>
        /// ResolvedParameter checks this flag before Value, so while it is true the command
        /// receives null whatever Value holds.
        /// </summary>
        public bool ValueIsNull
        {
            get { return NativeNumericBox.ValueIsNull; }
            set { NativeNumericBox.ValueIsNull = value; }
        }

        public bool ReadOnly
        {
            get { return NativeNumericBox.ReadOnly; }
            set { NativeNumericBox.ReadOnly = value; }
        }

        [DefaultValue("")]
        [Localizable(true)]
        public string CurrencySymbol
        {
            get { return NativeNumericBox.CurrencySymbol; }
            set { NativeNumericBox.CurrencySymbol = value; }
        }

        [DefaultValue("")]
        [Localizable(true)]
        public string CueBanner
        {
            get { return NativeNumericBox.CueBanner; }
            set { NativeNumericBox.CueBanner = value; }
        }

        internal RibbonNumericBoxItem NativeNumericBox
        {
            get { return m_gcNumberValue; }
            private set { m_gcNumberValue = value; }
        }

        /// <summary>
        /// The numeric item also acts as the icon host, so icon settings made through the base
        /// class land on this same item.
        /// </summary>
        internal override C1.Win.Ribbon.ImageRibbonItem NativeIcon
        {
            get { return NativeNumericBox; }
        }

        internal override object ResolvedParameter
        {
            // The decimal is boxed. For example, Value 2.5 with ValueIsNull false yields
            // (object)2.5m, and ValueIsNull true yields null.
            get { return NativeNumericBox.ValueIsNull ? null : (object)NativeNumericBox.Value; }
        }

        /// <summary>
        /// Backing field for NativeNumericBox, assigned only by the constructor.
        /// </summary>
        private RibbonNumericBoxItem m_gcNumberValue;
    }
}
