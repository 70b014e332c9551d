using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Xml;

using FarPoint.Win;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Specifies the <see cref="TimeSpanInputDisplayField"/> object.
    /// </summary>
    [Serializable]
    public abstract class TimeSpanInputDisplayFieldInfo : TimeSpanDisplayFieldInfo, ISerializable, ISerializeSupport
    {
        private const int _saveVersion = 1;
        /// <summary>
        /// Null means "use the field's own default". In that case the value is omitted from XML and
        /// ResetPromptChar is applied to the target field.
        /// </summary>
        private char? _promptChar = null; //Don't Serialize with DefaultValue
        /// <summary>
        /// Defaults to 1, matching DefaultValue(1) on Digits.
        /// </summary>
        internal int _digits = 1;

        /// <summary>
        /// Create instance.
        /// </summary>
        public TimeSpanInputDisplayFieldInfo()
            : base()
        {
        }

        /// <summary>
        /// Gets or sets the maximum number of digits of the <see cref="TimeSpanInputDisplayField"/>.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// value is out of the range; <see cref="Digits"/> is between <see cref="GrapeCity.Win.Views.TimeSpanInputField.MinimumDigits"/>
        /// and <see cref="GrapeCity.Win.Views.TimeSpanInputField.MaximumDigits"/> constant. 
        /// </exception>
        [
        SRDescription("TimeSpanInputDisplayField.Digits"),
        DefaultValue(1)
        ]
        public int Digits
        {
            get { return _digits; }
            set
            {
                // Both bounds are inclusive, so a value equal to MinimumDigits or MaximumDigits is
                // accepted.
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
            }
        }

        /// <summary>
        /// Gets or sets the prompt character of the <see cref="TimeSpanInputDisplayField"/>.
        /// </summary>
        [
        SRDescription("TimeSpanInputDisplayField.PromptChar")                       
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
            // Treats a stored '\0' like null. Through the setter this cannot happen, but
            // deserialization assigns the field directly and could bring one in.
            if (_promptChar.HasValue && _promptChar == '\0')
                return false;

            return _promptChar.HasValue;
        }

        internal void ResetPromptChar()
        {
            _promptChar = null;
        }

        internal override void InitializeEditingControl(object timeSpanFieldValue)
        {
            base.InitializeEditingControl(timeSpanFieldValue);
            TimeSpanInputDisplayField tsf = timeSpanFieldValue as TimeSpanInputDisplayField;

            // Applies an explicit prompt char when one is set. Otherwise the target is reset, so a
            // value left over from an earlier use of the same object does not carry over.
            if (ShouldSerializePromptChar())
                tsf.PromptChar = _promptChar.Value;
            else
                tsf.ResetPromptChar();

            // Digits is applied last, after the prompt character.
            tsf.Digits = _digits;
        }

        internal override void InitializePaintHelper(object timeSpanFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(timeSpanFieldValue, forText, isGrayScale);
            TimeSpanInputDisplayField tsf = timeSpanFieldValue as TimeSpanInputDisplayField;

            if (ShouldSerializePromptChar())
                tsf.PromptChar = _promptChar.Value;
            else
                tsf.ResetPromptChar();

            tsf.Digits = _digits;
        }

        #region serialization
        // Serialize members

        /// <summary>
        /// Create a <see cref="TimeSpanInputDisplayFieldInfo"/>.
        /// To serialize the object.
        /// </summary>
        /// <param name="info">serialized info.see SerializationInfo.</param>
        /// <param name="context">serialized context.see StreamingContext.</param>
        protected TimeSpanInputDisplayFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int ver = info.GetInt32("TimeSpanInputDisplayFieldInfo_saveVersion");

            // Deserialization skips the Digits range check and reads whatever value was saved.
            _digits = (int)info.GetValue("_digits", typeof(int));
            // Reads the field directly, bypassing the setter's '\0'-to-space mapping.
            _promptChar = (char?)info.GetValue("_promptChar", typeof(char?));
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
            info.AddValue("TimeSpanInputDisplayFieldInfo_saveVersion", _saveVersion);

            info.AddValue("_digits", _digits);
            info.AddValue("_promptChar", _promptChar);
        }

        /// <summary>
        /// Serialize the control to an XML tag via a XmlTextWriter.
        /// </summary>
        /// <param name="w">The XmlTextWriter.</param>
        /// <returns>If The control serialize successful return true,otherwise false.</returns>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // Digits is always written, even at its default of 1. PromptChar is written only when
            // set.
            SerializeHelper.Serialize(w, Digits, "Digits");


            if (ShouldSerializePromptChar())
                SerializeHelper.Serialize(w, PromptChar, "PromptChar");
            return true;
        }
        #endregion serialization

    }
}
