/*
 * Describes the days part of a time span display field. It stores a digit count, copies it onto a
 * TimeSpanDayDisplayField for editing or painting, and can create that field. Binary serialization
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
    public class TimeSpanDayDisplayFieldInfo : TimeSpanInputDisplayFieldInfo, ISerializable, FarPoint.Win.ISerializeSupport
    {
        private const int _saveVersion = 1;

        public TimeSpanDayDisplayFieldInfo()
            : base()
        {
        }

        /// <summary>
        /// Assigns the inherited _digits field directly.
        /// </summary>
        public TimeSpanDayDisplayFieldInfo(int digits)
            : base()
        {
            _digits = digits;
        }

        /// <summary>
        /// Sets the Digits property of the TimeSpanDayDisplayField from this info.
        /// </summary>
        /// <param name="timeSpanFieldValue">The TimeSpanDayDisplayField that is being edited.</param>
        internal override void InitializeEditingControl(object timeSpanFieldValue)
        {
            base.InitializeEditingControl(timeSpanFieldValue);

            TimeSpanDayDisplayField fixedTimeDayField = timeSpanFieldValue as TimeSpanDayDisplayField;
            // The argument must be a TimeSpanDayDisplayField; any other type gives null from the
            // as-cast, and this line then throws.
            fixedTimeDayField.Digits = _digits;
        }

        internal override void InitializePaintHelper(object timeSpanFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(timeSpanFieldValue, forText, isGrayScale);

            TimeSpanDayDisplayField fixedTimeSpanDayField = timeSpanFieldValue as TimeSpanDayDisplayField;
            // Copies the same digit count onto the field used for painting.
            fixedTimeSpanDayField.Digits = _digits;
        }
        internal override DisplayField CreateEditingControlObject()
        {
            return new TimeSpanDayDisplayField();
        }

        /// <summary>
        /// Runs after the base constructor has restored its data. GetInt32 throws
        /// SerializationException if the version entry is absent.
        /// </summary>
        protected TimeSpanDayDisplayFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int saveVersion = info.GetInt32("TimeSpanDayDisplayFieldInfo_saveVersion");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // This key must match the one read in the serialization constructor, or saved data
            // will not load.
            info.AddValue("TimeSpanDayDisplayFieldInfo_saveVersion", _saveVersion);
        }
    }
}
