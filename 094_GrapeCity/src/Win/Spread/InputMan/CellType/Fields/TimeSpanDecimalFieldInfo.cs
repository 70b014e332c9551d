/*
 * Describes the decimal part of a time span input field. It stores a digit count, copies it onto a
 * TimeSpanDecimalField for editing or painting, and can create that field. Binary serialization
 * adds a version entry for this class after the base data.
 */
using System;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    [Serializable]
    public class TimeSpanDecimalFieldInfo : TimeSpanInputFieldInfo, ISerializable, FarPoint.Win.ISerializeSupport
    {
        private const int _saveVersion = 1;

        public TimeSpanDecimalFieldInfo()
            : base()
        {
        }

        public TimeSpanDecimalFieldInfo(int digits)
            : base()
        {
            // Assigns the inherited _digits field directly.
            _digits = digits;
        }

        /// <summary>
        /// Sets the Digits property of the TimeSpanDecimalField from this info.
        /// </summary>
        /// <param name="timeSpanFieldValue">The TimeSpanDecimalField that is being edited.</param>
        internal override void InitializeEditingControl(object timeSpanFieldValue)
        {
            base.InitializeEditingControl(timeSpanFieldValue);

            TimeSpanDecimalField fixedTimeDayField = timeSpanFieldValue as TimeSpanDecimalField;
            // The argument must be a TimeSpanDecimalField; any other type gives null from the
            // as-cast, and this line then throws.
            fixedTimeDayField.Digits = _digits;
        }

        internal override void InitializePaintHelper(object timeSpanFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(timeSpanFieldValue, forText, isGrayScale);

            TimeSpanDecimalField fixedTimeSpanDayField = timeSpanFieldValue as TimeSpanDecimalField;
            // Copies the same digit count onto the field used for painting.
            fixedTimeSpanDayField.Digits = _digits;
        }

        internal override Field CreateEditingControlObject()
        {
            return new TimeSpanDecimalField();
        }

        protected TimeSpanDecimalFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Runs after the base constructor has restored its data. GetInt32 throws
            // SerializationException if the version entry is missing.
            int saveVersion = info.GetInt32("TimeSpanDecimalFieldInfo_saveVersion");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // This key must match the one read in the serialization constructor.
            info.AddValue("TimeSpanDecimalFieldInfo_saveVersion", _saveVersion);
        }
    }
}
