/*
 * Holds the MaxiCode mode, which defaults to Mode4. It uses a one-field string form, "Mode=X",
 * written by ToString and read by the string constructor. Equality and hashing are derived from
 * that string.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Barcode
{
    /// Specifies the mode of the MaxiCode symbol.
    public class MaxiCodeOptions : BarCodeOptionsBase
    {
        private MaxiCodeMode _mode = MaxiCodeMode.Mode4;

        public MaxiCodeOptions()
        {
        }

        /// Setting string.
        public MaxiCodeOptions(string str) : this()
        {
            if (String.IsNullOrEmpty(str))
                return;
            // The prefix match ignores case, but Enum.Parse on the remainder is case-sensitive.
            // Length > 5 skips a bare "Mode=" that has no value.
            if (str.Length > 5 && str.StartsWith("Mode=", StringComparison.OrdinalIgnoreCase))
                _mode = (MaxiCodeMode)Enum.Parse(typeof(MaxiCodeMode), str.Substring(5));
        }

        /// <summary>
        /// Two objects are equal when their ToString output matches. All Mode4 instances therefore
        /// compare equal, since each yields "".
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj != null && obj.ToString() == ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            if (Mode != MaxiCodeMode.Mode4)
                return String.Concat("Mode=", Mode.ToString());
            return "";
        }

        /// Gets/sets the mode of the MaxiCode symbol.
        /// -2:Mode2
        /// -3:Mode3
        /// -4:Mode4
        /// -5:Mode5
        /// -6:Mode6
        [DefaultValue(MaxiCodeMode.Mode4)]
        public MaxiCodeMode Mode
        {
            get { return _mode; }
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                    NotifyChangeValue();
                }
            }
        }

        public override object Clone()
        {
            var barOptsNew = new MaxiCodeOptions();
            barOptsNew.Mode = Mode;
            return barOptsNew;
        }

        /// <summary>
        /// Mode is set through the property, which notifies if the value changed. The call that
        /// follows then raises a notification again unconditionally.
        /// </summary>
        public override void AssignFrom(BarCodeOptionsBase source)
        {
            var opt = source as MaxiCodeOptions;
            if (opt == null)
                return;
            Mode = opt.Mode;
            NotifyChangeValue();
        }
    }
}
