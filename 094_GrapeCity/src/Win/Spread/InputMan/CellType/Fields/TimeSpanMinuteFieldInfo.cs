using System;

using FarPoint.Win;
using GrapeCity.Win.Views;
using System.Runtime.Serialization;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Specifies the <see cref="TimeSpanMinuteField"/> object.
    /// </summary>
    [Serializable]
    public class TimeSpanMinuteFieldInfo : TimeSpanInputFieldInfo, ISerializable, ISerializeSupport
    {
        private const int _saveVersion = 1;


        /// <summary>
        /// Create instance.
        /// </summary>
        public TimeSpanMinuteFieldInfo() : base()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="TimeSpanMinuteFieldInfo"/> class.
        /// </summary>
        /// <param name="digits">The digits of the field to set.</param>
        public TimeSpanMinuteFieldInfo(int digits)
        {
            // Bypasses the Digits setter. An out-of-range value is not caught here and reaches the
            // editing field unchecked.
            _digits = digits;
        }

        internal override void InitializeEditingControl(object timeSpanFieldValue)
        {
            base.InitializeEditingControl(timeSpanFieldValue);
            // The caller must pass a TimeSpanMinuteField. Any other type gives null and a
            // NullReferenceException on the next line.
            TimeSpanMinuteField tsf = timeSpanFieldValue as TimeSpanMinuteField;
            tsf.Digits = _digits;
        }

        internal override void InitializePaintHelper(object timeSpanFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(timeSpanFieldValue, forText, isGrayScale);
            TimeSpanMinuteField tsf = timeSpanFieldValue as TimeSpanMinuteField;
            tsf.Digits = _digits;
        }

        internal override Field CreateEditingControlObject()
        {
            return new TimeSpanMinuteField();
        }

        #region serialization
        // Serialize members

        /// <summary>
        /// Create a <see cref="TimeSpanMinuteFieldInfo"/>.
        /// To serialize the object.
        /// </summary>
        /// <param name="info">serialized info.see SerializationInfo.</param>
        /// <param name="context">serialized context.see StreamingContext.</param>
        protected TimeSpanMinuteFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The version is read but not acted on. A stream that lacks this key fails to
            // deserialize.
            int ver = info.GetInt32("TimeSpanMinuteFieldInfo_saveVersion");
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
            info.AddValue("TimeSpanMinuteFieldInfo_saveVersion", _saveVersion);
        }
        #endregion serialization

    }
}
