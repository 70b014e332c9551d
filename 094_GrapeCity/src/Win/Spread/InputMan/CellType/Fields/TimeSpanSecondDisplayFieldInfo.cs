using System;


using FarPoint.Win;
using GrapeCity.Win.Views;
using System.Runtime.Serialization;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Specifies the <see cref="TimeSpanSecondDisplayField"/> object.
    /// </summary>
    [Serializable]
    public class TimeSpanSecondDisplayFieldInfo : TimeSpanInputDisplayFieldInfo, ISerializable, ISerializeSupport
    {
        private const int _saveVersion = 1;


        /// <summary>
        /// Create instance.
        /// </summary>
        public TimeSpanSecondDisplayFieldInfo()
            : base()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="TimeSpanSecondDisplayFieldInfo"/> class.
        /// </summary>
        /// <param name="digits">The digits of the field to set.</param>
        public TimeSpanSecondDisplayFieldInfo(int digits)
        {
            // Sets the field directly, skipping the MinimumDigits and MaximumDigits check in the
            // Digits setter.
            _digits = digits;
        }

        internal override void InitializeEditingControl(object timeSpanFieldValue)
        {
            base.InitializeEditingControl(timeSpanFieldValue);
            // The "as" cast returns null for any other type, and assigning Digits on null would
            // then throw.
            TimeSpanSecondDisplayField tsf = timeSpanFieldValue as TimeSpanSecondDisplayField;
            tsf.Digits = _digits;
        }

        internal override void InitializePaintHelper(object timeSpanFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(timeSpanFieldValue, forText, isGrayScale);
            TimeSpanSecondDisplayField tsf = timeSpanFieldValue as TimeSpanSecondDisplayField;
            tsf.Digits = _digits;
        }

        internal override DisplayField CreateEditingControlObject()
        {
            return new TimeSpanSecondDisplayField();
        }

        #region serialization
        // Serialize members

        /// <summary>
        /// Create a <see cref="TimeSpanSecondDisplayFieldInfo"/>.
        /// To serialize the object.
        /// </summary>
        /// <param name="info">serialized info.see SerializationInfo.</param>
        /// <param name="context">serialized context.see StreamingContext.</param>
        protected TimeSpanSecondDisplayFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Unused except to enforce that the key exists. GetInt32 throws on a missing entry.
            int ver = info.GetInt32("TimeSpanSecondDisplayFieldInfo_saveVersion");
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
            info.AddValue("TimeSpanSecondDisplayFieldInfo_saveVersion", _saveVersion);
        }
        #endregion serialization

    }
}
