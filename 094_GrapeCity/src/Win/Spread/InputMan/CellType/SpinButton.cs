namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.ComponentModel;
    using Views = GrapeCity.Win.Views;

    /// <summary>
    /// The up/down side button of an input control. With IsDefaultBehavior on (the default), the
    /// control spins its value or field when it is pressed; SpinUp and SpinDown are raised either
    /// way, repeating while a half is held (after Delay, every Interval milliseconds).
    /// </summary>
    public sealed class SpinButton : SideButtonBase
    {
        private bool _isDefaultBehavior = true;

        [SRDescription("SpinButton.SpinUp")]
        public event EventHandler SpinUp;

        [SRDescription("SpinButton.SpinDown")]
        public event EventHandler SpinDown;

        public SpinButton()
        {
        }

        internal new Views.SpinButtonView InnerButton
        {
            get { return base.InnerButton as Views.SpinButtonView; }
        }

        internal override Views.ISideButton CreateInnerButton()
        {
            Views.SpinButtonView view = new Views.SpinButtonView();
            view.SpinUp += (sender, e) => this.SpinUp?.Invoke(this, e);
            view.SpinDown += (sender, e) => this.SpinDown?.Invoke(this, e);
            return view;
        }

        /// <summary>Whether pressing the button spins the owning control.</summary>
        [DefaultValue(true)]
        [SRDescription("SpinButton.IsDefaultBehavior")]
        public bool IsDefaultBehavior
        {
            get { return this._isDefaultBehavior; }
            set
            {
                if (this._isDefaultBehavior != value)
                {
                    this._isDefaultBehavior = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsDefaultBehavior)));
                }
            }
        }

        /// <summary>The wait in milliseconds before a held half repeats.</summary>
        [DefaultValue(Views.SpinButtonView.DEFAULT_DELAY)]
        [SRDescription("SpinButton.Delay")]
        public int Delay
        {
            get { return this.InnerButton != null ? this.InnerButton.Delay : Views.SpinButtonView.DEFAULT_DELAY; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(Delay), SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", nameof(Delay), value.ToString(), 0));
                }
                if (this.InnerButton != null && this.InnerButton.Delay != value)
                {
                    this.InnerButton.Delay = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Delay)));
                }
            }
        }

        /// <summary>The time in milliseconds between repeats of a held half.</summary>
        [DefaultValue(Views.SpinButtonView.DEFAULT_INTERVAL)]
        [SRDescription("SpinButton.Interval")]
        public int Interval
        {
            get { return this.InnerButton != null ? this.InnerButton.Interval : Views.SpinButtonView.DEFAULT_INTERVAL; }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException(nameof(Interval), SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", nameof(Interval), value.ToString(), 1));
                }
                if (this.InnerButton != null && this.InnerButton.Interval != value)
                {
                    this.InnerButton.Interval = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Interval)));
                }
            }
        }

        /// <summary>Always true: the spin button draws with the visual style's colours.</summary>
        [DefaultValue(true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool UseVisualStyleBackColor
        {
            get { return true; }
            set { }
        }
    }
}
