using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>
    /// Public wrapper whose properties all forward to the inner RibbonNumericBoxItem in LegacyName,
    /// so the inner item holds the state.
    /// </summary>
    public sealed class RibbonNumericBox : RibbonIconItem
    {
        public RibbonNumericBox()
        {
            RibbonNumericBoxItem gcNumber = new RibbonNumericBoxItem();
            // Tag points back to this wrapper so code holding only the inner item can reach the
            // public control.
            gcNumber.Tag = this;
            LegacyName = gcNumber;
        }

        internal RibbonNumericBox(string name)
            : this()
        {
            Name = name;
        }

        internal override void OnCommandNameSet()
        {
            base.OnCommandNameSet();
            RibbonNumericBoxItem gcNumber = LegacyName;
            // Value changes raise the command through OnNativeClick only while a command name is
            // set; OnCommandNameCleared removes this handler.
            gcNumber.ValueChanged += new EventHandler(OnNativeClick);

        }

        internal override void OnCommandNameCleared()
        {
            base.OnCommandNameCleared();
            RibbonNumericBoxItem gcNumber = LegacyName;
            // A new delegate for the same instance and method compares equal, so this removes the
            // handler added when the name was set.
            gcNumber.ValueChanged -= new EventHandler(OnNativeClick);
        }

        [DefaultValue("")]
        [Localizable(true)]
        public string Text
        {
            get { return LegacyName.Text; }
            set { LegacyName.Text = value; }
        }

        [DefaultValue("")]
        [Localizable(true)]
        public string KeyTip
        {
            get { return LegacyName.KeyTip; }
            set { LegacyName.KeyTip = value; }
        }

        [DefaultValue("")]
        [Localizable(true)]
        public string Label
        {
            get { return LegacyName.Label; }
            set { LegacyName.Label = value; }
        }

        [DefaultValue(-1)]
        public int LabelWidth
        {
            get { return LegacyName.LabelWidth; }
            set { LegacyName.LabelWidth = value; }
        }

        public decimal Value
        {
            get { return LegacyName.Value; }
            set { LegacyName.Value = value; }
        }

        public decimal Minimum
        {
            get { return LegacyName.Minimum; }
            set { LegacyName.Minimum = value; }
        }

        public decimal Maximum
        {
            get { return LegacyName.Maximum; }
            set { LegacyName.Maximum = value; }
        }

        public decimal Increment
        {
            get { return LegacyName.Increment; }
            set { LegacyName.Increment = value; }
        }

        [DefaultValue(-1)]
        public int DecimalPlaces
        {
            get { return LegacyName.DecimalPlaces; }
            set { LegacyName.DecimalPlaces = value; }
        }

        public bool ValueIsNull
        {
            get { return LegacyName.ValueIsNull; }
            set { LegacyName.ValueIsNull = value; }
        }

        public bool ReadOnly
        {
            get { return LegacyName.ReadOnly; }
            set { LegacyName.ReadOnly = value; }
        }

        [DefaultValue("")]
        [Localizable(true)]
        public string CurrencySymbol
        {
            get { return LegacyName.CurrencySymbol; }
            set { LegacyName.CurrencySymbol = value; }
        }

        [DefaultValue("")]
        [Localizable(true)]
        public string CueBanner
        {
            get { return LegacyName.CueBanner; }
            set { LegacyName.CueBanner = value; }
        }

        internal RibbonNumericBoxItem LegacyName
        {
            get { return m_gcNumberValue; }
            private set { m_gcNumberValue = value; }
        }

        /// <summary>
        /// The numeric box itself serves as the icon item.
        /// </summary>
        internal override ImageRibbonItem NativeIcon
        {
            get { return LegacyName; }
        }

        internal override object ResolvedParameter
        {
            // The command gets null for an empty box and the boxed decimal otherwise, so an empty
            // box and 0 stay distinct.
            get { return LegacyName.ValueIsNull ? null : (object)LegacyName.Value; }
        }

        private RibbonNumericBoxItem m_gcNumberValue;
    }
}
