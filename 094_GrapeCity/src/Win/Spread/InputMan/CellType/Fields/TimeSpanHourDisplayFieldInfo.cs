/*
 * Describes the hours part of a time span display field. It stores a digit count, copies it onto a
 * TimeSpanHourDisplayField for editing or painting, and can create that field. Binary
 * serialization adds a version entry for this class after the base data.
 */
using System;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    [Serializable]
    public class TimeSpanHourDisplayFieldInfo : TimeSpanInputDisplayFieldInfo, ISerializable, FarPoint.Win.ISerializeSupport
    {
        private const int _saveVersion = 1;

        public TimeSpanHourDisplayFieldInfo()
            : base()
        {
        }

        public TimeSpanHourDisplayFieldInfo(int digits)
            : base()
        {
            // Assigns the inherited _digits field directly.
            _digits = digits;
        }

        /// <summary>
        /// Sets the Digits property of the TimeSpanHourDisplayField from this info.
        /// </summary>
        /// <param name="timeSpanFieldValue">The TimeSpanHourDisplayField that is being edited.</param>
        internal override void InitializeEditingControl(object timeSpanFieldValue)
        {
            base.InitializeEditingControl(timeSpanFieldValue);

            TimeSpanHourDisplayField fixedTimeDayField = timeSpanFieldValue as TimeSpanHourDisplayField;
            // The argument must be a TimeSpanHourDisplayField; any other type gives null from the
            // as-cast, and this line then throws.
            fixedTimeDayField.Digits = _digits;
        }

        internal override void InitializePaintHelper(object timeSpanFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(timeSpanFieldValue, forText, isGrayScale);

            TimeSpanHourDisplayField fixedTimeSpanDayField = timeSpanFieldValue as TimeSpanHourDisplayField;
            // Copies the same digit count onto the field used for painting.
            fixedTimeSpanDayField.Digits = _digits;
        }
        internal override DisplayField CreateEditingControlObject()
        {
            return new TimeSpanHourDisplayField();
        }

        protected TimeSpanHourDisplayFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Runs after the base constructor has restored its data. GetInt32 throws
            // SerializationException if the version entry is absent.
            int saveVersion = info.GetInt32("TimeSpanHourDisplayFieldInfo_saveVersion");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // This key must match the one read in the serialization constructor, or saved data
            // will not load.
            info.AddValue("TimeSpanHourDisplayFieldInfo_saveVersion", _saveVersion);
        }
    }
}
