using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// How an input control's value spins: whether it spins at all, by how much, with the arrow
    /// keys and the mouse wheel, and whether it wraps past its ends. A change raises PropertyChanged.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class Spin : INotifyPropertyChanged
    {
        private bool _allowSpin = true;
        private int _increment = 1;
        private bool _spinOnKeys = true;
        private bool _spinOnWheel = true;
        private bool _wrap = true;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [DefaultValue(true)]
        public bool AllowSpin
        {
            get { return _allowSpin; }
            set { Set(ref _allowSpin, value, "AllowSpin"); }
        }

        /// <summary>The number of steps one spin moves the field by; not negative.</summary>
        [DefaultValue(1)]
        public int Increment
        {
            get { return _increment; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException(nameof(value));
                Set(ref _increment, value, "Increment");
            }
        }

        [DefaultValue(true)]
        public bool SpinOnKeys
        {
            get { return _spinOnKeys; }
            set { Set(ref _spinOnKeys, value, "SpinOnKeys"); }
        }

        [DefaultValue(true)]
        public bool SpinOnWheel
        {
            get { return _spinOnWheel; }
            set { Set(ref _spinOnWheel, value, "SpinOnWheel"); }
        }

        /// <summary>Whether spinning past the last value goes on from the first.</summary>
        [DefaultValue(true)]
        public bool Wrap
        {
            get { return _wrap; }
            set { Set(ref _wrap, value, "Wrap"); }
        }

        /// <summary>A copy with the same settings and no listeners.</summary>
        internal Spin Clone()
        {
            Spin clone = (Spin)MemberwiseClone();
            clone.PropertyChanged = null;
            return clone;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void Set<T>(ref T field, T value, string name)
        {
            if (!Equals(field, value))
            {
                field = value;
                OnPropertyChanged(name);
            }
        }
    }

    /// <summary>The spin of a number: the field at the caret (Loop), a fixed value (Value), or the digit at the caret (Digits).</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class NumberSpin : Spin
    {
        private NumberSpinMode _spinMode = NumberSpinMode.Loop;
        private decimal _incrementValue = 1m;

        [DefaultValue(NumberSpinMode.Loop)]
        public NumberSpinMode SpinMode
        {
            get { return _spinMode; }
            set { Set(ref _spinMode, value, "SpinMode"); }
        }

        /// <summary>What one spin adds or takes away in Value mode.</summary>
        public decimal IncrementValue
        {
            get { return _incrementValue; }
            set { Set(ref _incrementValue, value, "IncrementValue"); }
        }

        internal bool ShouldSerializeIncrementValue()
        {
            return _incrementValue != 1m;
        }

        internal void ResetIncrementValue()
        {
            IncrementValue = 1m;
        }
    }

    /// <summary>The spin of a date, time or time span: the field at the caret (Field), or a fixed time (Value).</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class DateSpin : Spin
    {
        private DateSpinMode _spinMode = DateSpinMode.Field;
        private TimeSpan _incrementValue = TimeSpan.FromDays(1);

        [DefaultValue(DateSpinMode.Field)]
        public DateSpinMode SpinMode
        {
            get { return _spinMode; }
            set { Set(ref _spinMode, value, "SpinMode"); }
        }

        /// <summary>What one spin adds or takes away in Value mode.</summary>
        public TimeSpan IncrementValue
        {
            get { return _incrementValue; }
            set { Set(ref _incrementValue, value, "IncrementValue"); }
        }

        internal bool ShouldSerializeIncrementValue()
        {
            return _incrementValue != TimeSpan.FromDays(1);
        }

        internal void ResetIncrementValue()
        {
            IncrementValue = TimeSpan.FromDays(1);
        }
    }
}
