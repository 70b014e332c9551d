using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using FarPoint.Win;
using GrapeCity.Win.Views;
using System.Xml;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Specifies the <see cref="TimeSpanInputField"/> object.
    /// </summary>
    [Serializable]
    public abstract class TimeSpanInputFieldInfo : TimeSpanFieldInfo, ISerializable, ISerializeSupport
    {
        /// <summary>
        /// Null means no value. The setter rejects negatives, so a non-null value is always 0 or
        /// greater.
        /// </summary>
        private int? _value = null;
        /// <summary>
        /// Null means the field's default is used. While null, the value is left out of XML and
        /// reset on the target.
        /// </summary>
        private char? _promptChar = null; //Don't Serialize with DefaultValue
        /// <summary>
        /// Null means "use the field's default step". Otherwise the value lies within the short
        /// range, -32768 to 32767.
        /// </summary>
        private int? _spinIncrement = null;
        private const int _saveVersion = 1;
        internal int _digits = 1;

        /// <summary>
        /// Create instance.
        /// </summary>
        public TimeSpanInputFieldInfo()
            : base()
        {
        }

        /// <summary>
        /// Gets or sets the maximum number of digits of the <see cref="TimeSpanInputField"/>.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// value is out of the range; <see cref="Digits"/> is between <see cref="GrapeCity.Win.Views.TimeSpanInputField.MinimumDigits"/>
        /// and <see cref="GrapeCity.Win.Views.TimeSpanInputField.MaximumDigits"/> constant. 
        /// </exception>
        [
        SRDescription("TimeSpanInputField.Digits"),
        DefaultValue(1)
        ]
        public int Digits
        {
            get { return _digits; }
            set
            {
                if (value < GrapeCity.Win.Views.TimeSpanInputField.MinimumDigits ||
                     value > GrapeCity.Win.Views.TimeSpanInputField.MaximumDigits)
                {
                    throw (new ArgumentOutOfRangeException
                                      ("Digits",
                                        SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument",
                                                          "Digits", value.ToString(),
                                                          GrapeCity.Win.Views.TimeSpanInputField.MinimumDigits,
                                                          GrapeCity.Win.Views.TimeSpanInputField.MaximumDigits)));
                }

                _digits = value;
                // Only Digits raises a change notification here. Value, PromptChar and
                // SpinIncrement change silently.
                NotifyPropertyChanged("Digits");
            }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="TimeSpanInputField"/>.
        /// </summary>
        /// <exception cref="System.ArgumentException">
        /// value is less than 0.
        /// </exception>
        [
        Browsable(false), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) 
        ]
        public int? Value
        {
            get { return _value; }
            set
            {
                // A null value compares false with 0, so null is accepted and clears the value.
                if (value < 0)
                {
                    throw (new ArgumentException(SR.GetString("InvalidArgument", "Value", value.ToString()), "value"));
                }

                try
                {
                    _value = value;
                }
                catch (ArgumentException)
                {
                    throw (new ArgumentException(SR.GetString("InvalidArgument", "Value", value.ToString()), "value"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the prompt character of the <see cref="TimeSpanInputField"/>.
        /// </summary>
        [
        SRDescription("TimeSpanInputField.PromptChar")        
        ]
        public char? PromptChar
        {
            get { return _promptChar; }
            set
            {
                // check empty char
                if (value == '\0')
                {
                    // set space char
                    value = ' ';
                }

                _promptChar = value;
            }
        }

        internal bool ShouldSerializePromptChar()
        {
            if (_promptChar.HasValue && _promptChar == '\0')
                return false;

            return _promptChar.HasValue;
        }

        internal void ResetPromptChar()
        {
            _promptChar = null;
        }

        /// <summary>
        /// Gets or sets the spin increment value.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// The specified value is greater than the maximum value or is smaller than the minimum value.
        /// </exception>
        [
        SRDescription("ISpinable.SpinIncrement")
        ]
        public int? SpinIncrement
        {
            get { return _spinIncrement; }
            set
            {
                // The int? is held within short bounds: 40000 throws, -32768 is accepted. Null
                // skips the check because the comparisons are false.
                if (value < short.MinValue || value > short.MaxValue)
                {
                    throw (new ArgumentOutOfRangeException("SpinIncrement",
                                                            SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument",
                                                                              "SpinIncrement", value.ToString(), short.MinValue, short.MaxValue)));
                }

                _spinIncrement = value;
            }
        }


        internal virtual bool ShouldSerializeSpinIncrement()
        {
            return _spinIncrement.HasValue;
        }

        internal virtual void ResetSpinIncrement()
        {
            _spinIncrement = null;
        }

        internal override void InitializeEditingControl(object timeSpanFieldValue)
        {
            base.InitializeEditingControl(timeSpanFieldValue);
            TimeSpanInputField tsf = timeSpanFieldValue as TimeSpanInputField;
            // Applies an explicit spin step, or resets the target, so state from an earlier use of
            // the same target does not linger.
            if (ShouldSerializeSpinIncrement())
                tsf.SpinIncrement = _spinIncrement.Value;
            else
                tsf.ResetSpinIncrement();

            if (ShouldSerializePromptChar())
                tsf.PromptChar = _promptChar.Value;
            else
                tsf.ResetPromptChar();

            // Value is not passed to the field here. Only spin, prompt and digits are applied.
            tsf.Digits = _digits;
        }

        internal override void InitializePaintHelper(object timeSpanFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(timeSpanFieldValue, forText, isGrayScale);
            TimeSpanInputField tsf = timeSpanFieldValue as TimeSpanInputField;

            if (ShouldSerializeSpinIncrement())
                tsf.SpinIncrement = _spinIncrement.Value;
            else
                tsf.ResetSpinIncrement();

            if (ShouldSerializePromptChar())
                tsf.PromptChar = _promptChar.Value;
            else
                tsf.ResetPromptChar();

            tsf.Digits = _digits;
        }

        #region serialization
        // Serialize members

        /// <summary>
        /// Create a <see cref="TimeSpanInputFieldInfo"/>.
        /// To serialize the object.
        /// </summary>
        /// <param name="info">serialized info.see SerializationInfo.</param>
        /// <param name="context">serialized context.see StreamingContext.</param>
        protected TimeSpanInputFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int ver = info.GetInt32("TimeSpanInputFieldInfo_saveVersion");

            // Reads each key directly and bypasses the setters' checks. The keys must match the
            // names used in GetObjectData.
            _digits = (int)info.GetValue("_digits", typeof(int));
            _promptChar = (char?)info.GetValue("_promptChar", typeof(char?));
            _spinIncrement = (int?)info.GetValue("_spinIncrement", typeof(int?));
            _value = (int?)info.GetValue("_value", typeof(int?));
        }

        /// <summary>
        /// Get the data of object.
        /// To support the serialization interface.
        /// </summary>
        /// <param name="info">serialized info.</param>
        /// <param name="context">serialized context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("TimeSpanInputFieldInfo_saveVersion", _saveVersion);

            info.AddValue("_digits", _digits);
            info.AddValue("_promptChar", _promptChar);
            info.AddValue("_spinIncrement", _spinIncrement);
            info.AddValue("_value", _value);
        }

        /// <summary>
        /// Serialize the control to an XML tag via a XmlTextWriter.
        /// </summary>
        /// <param name="w">The XmlTextWriter.</param>
        /// <returns>If The control serialize successful return true,otherwise false.</returns>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            SerializeHelper.Serialize(w, Digits, "Digits");

            if (ShouldSerializePromptChar())
                SerializeHelper.Serialize(w, PromptChar, "PromptChar");

            if (ShouldSerializeSpinIncrement())
                SerializeHelper.Serialize(w, SpinIncrement, "SpinIncrement");

            // Value is always written, including when it is null.
            SerializeHelper.Serialize(w, Value, "Value");
            return true;
        }
        #endregion serialization
    }
}
