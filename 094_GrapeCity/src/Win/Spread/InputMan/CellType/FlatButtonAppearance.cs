using GrapeCity.Win;
using System;
using System.Drawing;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The flat look of an input control's side buttons (border and back colours by state); every
    /// effective change raises PropertyChanged with the property's name, which the button views copy
    /// onto the framework button they draw with.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public sealed class FlatButtonAppearance
    {
        private const int DefaultBorderSize = 1;
        private Color _borderColor = Color.Empty;
        private int _borderSize = DefaultBorderSize;
        private Color _checkedBackColor = Color.Empty;
        private Color _mouseDownBackColor = Color.Empty;
        private Color _mouseOverBackColor = Color.Empty;

        public FlatButtonAppearance()
        { }

        [field: NonSerialized]
        internal event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        private void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        /// <summary>
        /// Keep this attribute in step with the field initializer so the designer treats the
        /// default width of 1 as unchanged.
        /// </summary>
        [DefaultValue(DefaultBorderSize)]
        public int BorderSize
        {
            get { return _borderSize; }
            set
            {
                // Only negative widths are rejected; zero is accepted as a border size.
                if (value < 0 || value > int.MaxValue)
                {
                    string paramName = nameof(BorderSize);
                    // The message receives the property name, the rejected value and the lower
                    // bound of 0.
                    string message = SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", nameof(BorderSize), value.ToString(), 0);
                    throw new ArgumentOutOfRangeException(paramName, message);
                }

                // PropertyChanged fires only on a real change, so assigning the current width
                // again notifies no one.
                if (this.BorderSize != value)
                {
                    _borderSize = value;
                    OnPropertyChanged(nameof(BorderSize));
                }
            }
        }

        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                // Color equality also compares known-colour identity, so only the named
                // Transparent throws; an ARGB colour with zero alpha passes.
                if (value.Equals(Color.Transparent))
                {
                    throw new NotSupportedException(SR.GetString("ButtonFlatAppearanceInvalidBorderColor"));
                }

                if (_borderColor != value)
                {
                    _borderColor = value;
                    OnPropertyChanged(nameof(BorderColor));
                }
            }
        }

        /// <summary>
        /// Color.Empty means "not set", so the designer persists the colour only after one has been
        /// assigned.
        /// </summary>
        internal bool ShouldSerializeBorderColor()
        {
            return this.BorderColor != Color.Empty;
        }

        /// <summary>
        /// This goes through the setter, so listeners hear of the reset, but only if a colour was
        /// set.
        /// </summary>
        internal void ResetBorderColor()
        {
            this.BorderColor = Color.Empty;
        }

        public Color CheckedBackColor
        {
            get
            {
                return _checkedBackColor;
            }
            set
            {
                if (_checkedBackColor != value)
                {
                    _checkedBackColor = value;
                    OnPropertyChanged(nameof(CheckedBackColor));
                }
            }
        }

        internal bool ShouldSerializeCheckedBackColor()
        {
            return this.CheckedBackColor != Color.Empty;
        }

        internal void ResetCheckedBackColor()
        {
            this.CheckedBackColor = Color.Empty;
        }


        public Color MouseDownBackColor
        {
            get
            {
                return _mouseDownBackColor;
            }
            set
            {
                if (_mouseDownBackColor != value)
                {
                    _mouseDownBackColor = value;
                    OnPropertyChanged(nameof(MouseDownBackColor));
                }
            }
        }

        internal bool ShouldSerializeMouseDownBackColor()
        {
            return this.MouseDownBackColor != Color.Empty;
        }

        internal void ResetMouseDownBackColor()
        {
            this.MouseDownBackColor = Color.Empty;
        }


        public Color MouseOverBackColor
        {
            get
            {
                return _mouseOverBackColor;
            }
            set
            {
                if (_mouseOverBackColor != value)
                {
                    _mouseOverBackColor = value;
                    OnPropertyChanged(nameof(MouseOverBackColor));
                }
            }
        }

        internal bool ShouldSerializeMouseOverBackColor()
        {
            return this.MouseOverBackColor != Color.Empty;
        }

        internal void ResetMouseOverBackColor()
        {
            this.MouseOverBackColor = Color.Empty;
        }
    }
}
