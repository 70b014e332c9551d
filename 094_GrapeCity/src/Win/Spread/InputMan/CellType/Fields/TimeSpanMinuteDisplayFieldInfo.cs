using System;


using FarPoint.Win;
using GrapeCity.Win.Views;
using System.Runtime.Serialization;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Specifies the <see cref="TimeSpanMinuteDisplayField"/> object.
    /// </summary>
    [Serializable]
    public class TimeSpanMinuteDisplayFieldInfo : TimeSpanInputDisplayFieldInfo, ISerializable, ISerializeSupport
    {
        private const int _saveVersion = 1;


        /// <summary>
        /// Create instance.
        /// </summary>
        public TimeSpanMinuteDisplayFieldInfo()
            : base()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="TimeSpanMinuteDisplayFieldInfo"/> class.
        /// </summary>
        /// <param name="digits">The digits of the field to set.</param>
        public TimeSpanMinuteDisplayFieldInfo(int digits)
        {
            // Sets the field directly, so the Digits range check does not run for this
            // constructor.
            _digits = digits;
        }

        internal override void InitializeEditingControl(object timeSpanFieldValue)
        {
            base.InitializeEditingControl(timeSpanFieldValue);
            // The "as" cast gives null for any other type, which would make the next line throw.
            TimeSpanMinuteDisplayField tsf = timeSpanFieldValue as TimeSpanMinuteDisplayField;
            tsf.Digits = _digits;
        }

        internal override void InitializePaintHelper(object timeSpanFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(timeSpanFieldValue, forText, isGrayScale);
            TimeSpanMinuteDisplayField tsf = timeSpanFieldValue as TimeSpanMinuteDisplayField;
            tsf.Digits = _digits;
        }

        internal override DisplayField CreateEditingControlObject()
        {
            return new TimeSpanMinuteDisplayField();
        }

        #region serialization
        // Serialize members

        /// <summary>
        /// Create a <see cref="TimeSpanMinuteDisplayFieldInfo"/>.
        /// To serialize the object.
        /// </summary>
        /// <param name="info">serialized info.see SerializationInfo.</param>
        /// <param name="context">serialized context.see StreamingContext.</param>
        protected TimeSpanMinuteDisplayFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Read only to require the key to be present. GetInt32 throws if it is missing.
            int ver = info.GetInt32("TimeSpanMinuteDisplayFieldInfo_saveVersion");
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
            info.AddValue("TimeSpanMinuteDisplayFieldInfo_saveVersion", _saveVersion);
        }
        #endregion serialization

    }
}
