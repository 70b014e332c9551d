using System;

using FarPoint.Win;
using GrapeCity.Win.Views;
using System.Runtime.Serialization;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Specifies the <see cref="TimeSpanSecondField"/> object.
    /// </summary>
    [Serializable]
    public class TimeSpanSecondFieldInfo : TimeSpanInputFieldInfo, ISerializable, ISerializeSupport
    {
        private const int _saveVersion = 1;


        /// <summary>
        /// Create instance.
        /// </summary>
        public TimeSpanSecondFieldInfo()
            : base()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="TimeSpanSecondFieldInfo"/> class.
        /// </summary>
        /// <param name="digits">The digits of the field to set.</param>
        public TimeSpanSecondFieldInfo(int digits)
        {
            // Bypasses the Digits setter, so the range is not validated for this constructor.
            _digits = digits;
        }

        internal override void InitializeEditingControl(object timeSpanFieldValue)
        {
            base.InitializeEditingControl(timeSpanFieldValue);
            // This requires a TimeSpanSecondField. Otherwise tsf is null and the next line throws.
            TimeSpanSecondField tsf = timeSpanFieldValue as TimeSpanSecondField;
            tsf.Digits = _digits;
        }

        internal override void InitializePaintHelper(object timeSpanFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(timeSpanFieldValue, forText, isGrayScale);
            TimeSpanSecondField tsf = timeSpanFieldValue as TimeSpanSecondField;
            tsf.Digits = _digits;
        }

        internal override Field CreateEditingControlObject()
        {
            return new TimeSpanSecondField();
        }

        #region serialization
        // Serialize members

        /// <summary>
        /// Create a <see cref="TimeSpanSecondFieldInfo"/>.
        /// To serialize the object.
        /// </summary>
        /// <param name="info">serialized info.see SerializationInfo.</param>
        /// <param name="context">serialized context.see StreamingContext.</param>
        protected TimeSpanSecondFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The version is read only to require its presence in the stream.
            int ver = info.GetInt32("TimeSpanSecondFieldInfo_saveVersion");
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
            info.AddValue("TimeSpanSecondFieldInfo_saveVersion", _saveVersion);
        }
        #endregion serialization

    }
}
