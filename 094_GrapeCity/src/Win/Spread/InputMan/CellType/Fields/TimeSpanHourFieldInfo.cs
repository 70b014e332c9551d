using System;

using FarPoint.Win;
using GrapeCity.Win.Views;
using System.Runtime.Serialization;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Specifies the <see cref="TimeSpanHourField"/> object.
    /// </summary>
    [Serializable]
    public class TimeSpanHourFieldInfo : TimeSpanInputFieldInfo, ISerializable, ISerializeSupport
    {
        /// <summary>
        /// Written into the save stream as this class's version key. The deserializing constructor
        /// reads it back, so both sides must keep the same key name.
        /// </summary>
        private const int _saveVersion = 1;

        /// <summary>
        /// Create instance.
        /// </summary>
        public TimeSpanHourFieldInfo() : base()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="TimeSpanHourFieldInfo"/> class.
        /// </summary>
        /// <param name="digits">The digits of the field to set.</param>
        public TimeSpanHourFieldInfo(int digits)
        {
            // Writes the field directly and skips the Digits setter, so this constructor does no
            // range check against MinimumDigits and MaximumDigits.
            _digits = digits;
        }

        internal override void InitializeEditingControl(object timeSpanFieldValue)
        {
            // Base runs first so that prompt, spin and digit settings are applied before this
            // class sets its own values.
            base.InitializeEditingControl(timeSpanFieldValue);
            // An "as" cast yields null when the object is not a TimeSpanHourField, and the next
            // line would then throw NullReferenceException.
            TimeSpanHourField tsf = timeSpanFieldValue as TimeSpanHourField;
            tsf.Digits = _digits;
        }

        internal override void InitializePaintHelper(object timeSpanFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(timeSpanFieldValue, forText, isGrayScale);
            TimeSpanHourField tsf = timeSpanFieldValue as TimeSpanHourField;
            tsf.Digits = _digits;
        }

        /// <summary>
        /// Each call returns a fresh TimeSpanHourField, which the Initialize methods then
        /// configure.
        /// </summary>
        internal override Field CreateEditingControlObject()
        {
            return new TimeSpanHourField();
        }

        #region serialization
        // Serialize members
        /// <summary>
        /// Create a <see cref="TimeSpanHourFieldInfo"/>.
        /// To serialize the object.
        /// </summary>
        /// <param name="info">serialized info.see SerializationInfo.</param>
        /// <param name="context">serialized context.see StreamingContext.</param>
        protected TimeSpanHourFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The version is read but not used. The key must still be present in the stream,
            // because GetInt32 throws when it is missing.
            int ver = info.GetInt32("TimeSpanHourFieldInfo_saveVersion");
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
            info.AddValue("TimeSpanHourFieldInfo_saveVersion", _saveVersion);
        }
        #endregion serialization

    }
}
