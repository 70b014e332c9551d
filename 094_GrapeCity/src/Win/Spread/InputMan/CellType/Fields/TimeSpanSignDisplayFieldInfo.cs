using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Threading;
using System.Xml;

using FarPoint.Win;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Specifies the <see cref="TimeSpanSignDisplayField"/> object.
    /// </summary>
    [Serializable]
    public class TimeSpanSignDisplayFieldInfo : TimeSpanDisplayFieldInfo, ISerializable, ISerializeSupport
    {
        private const int _saveVersion = 1;
        /// <summary>
        /// The empty default matches DefaultValue(""), so an empty pattern is left out of XML.
        /// </summary>
        private string _positivePattern = string.Empty;
        /// <summary>
        /// The default is taken from the creating thread's culture at construction time. It
        /// therefore has no fixed DefaultValue and is compared against the current culture when
        /// deciding whether to save.
        /// </summary>
        private string _negativePattern = Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign; //Don't Serialize with DefaultValue

        /// <summary>
        /// Create instance.
        /// </summary>
        public TimeSpanSignDisplayFieldInfo()
            : base()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="TimeSpanSignDisplayFieldInfo"/> class.
        /// </summary>
        /// <param name="positivePattern">The pattern string of a positive value to set.</param>
        /// <param name="negativePattern">The pattern string of a negative value to set.</param>
        public TimeSpanSignDisplayFieldInfo(string positivePattern, string negativePattern)
        {
            // Null is rejected but empty strings are allowed, since an empty pattern shows no
            // sign.
            if (positivePattern == null)
                throw new ArgumentNullException("positivePattern");

            if (negativePattern == null)
                throw new ArgumentNullException("negativePattern");

            _negativePattern = negativePattern;
            _positivePattern = positivePattern;
        }

        /// <summary>
        /// Gets or sets the pattern string of a negative value of the <see cref="TimeSpanSignDisplayField"/>.
        /// </summary>
        [
        SRDescription("TimeSpanSignDisplayField.NegativePattern"),
        ]
        public string NegativePattern
        {
            get
            {
                return _negativePattern;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                _negativePattern = value;
            }
        }

        /// <summary>
        /// Gets or sets the pattern string of a positive value of the <see cref="TimeSpanSignDisplayField"/>.
        /// </summary>
        [
        DefaultValue(""),
        SRDescription("TimeSpanSignDisplayField.PositivePattern")
        ]
        public string PositivePattern
        {
            get
            {
                return _positivePattern;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                _positivePattern = value;
            }
        }

        internal bool ShouldSerializeNegativePattern()
        {
            // This compares against the culture current at call time. If the thread culture has
            // changed since construction, a default-built pattern counts as custom and is saved.
            return NegativePattern != Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign;
        }

        internal void ResetNegativePattern()
        {
            NegativePattern = Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign;
        }

        internal bool ShouldSerializePositivePattern()
        {
            return !PositivePattern.Equals(string.Empty);
        }

        internal void ResetPositivePattern()
        {
            PositivePattern = string.Empty;
        }

        internal override void InitializeEditingControl(object timeSpanFieldValue)
        {
            base.InitializeEditingControl(timeSpanFieldValue);
            TimeSpanSignDisplayField tsf = timeSpanFieldValue as TimeSpanSignDisplayField;
            // A pattern equal to the current culture's sign resets the target, so the field
            // follows its own culture default rather than a copied string.
            if (ShouldSerializeNegativePattern())
                tsf.NegativePattern = _negativePattern;
            else
                tsf.ResetNegativePattern();

            // The positive pattern is always copied, because its empty default has no culture
            // dependence.
            tsf.PositivePattern = _positivePattern;
        }

        internal override void InitializePaintHelper(object timeSpanFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(timeSpanFieldValue, forText, isGrayScale);
            TimeSpanSignDisplayField tsf = timeSpanFieldValue as TimeSpanSignDisplayField;
            if (ShouldSerializeNegativePattern())
                tsf.NegativePattern = _negativePattern;
            else
                tsf.ResetNegativePattern();

            tsf.PositivePattern = _positivePattern;
        }

        internal override DisplayField CreateEditingControlObject()
        {
            return new TimeSpanSignDisplayField();
        }

        #region serialization
        // Serialize members

        /// <summary>
        /// Create a <see cref="TimeSpanSignDisplayFieldInfo"/>.
        /// To serialize the object.
        /// </summary>
        /// <param name="info">serialized info.see SerializationInfo.</param>
        /// <param name="context">serialized context.see StreamingContext.</param>
        protected TimeSpanSignDisplayFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int ver = info.GetInt32("TimeSpanSignDisplayFieldInfo_saveVersion");

            // Patterns are restored without null checks. A null restored here would make
            // ShouldSerializePositivePattern throw.
            _positivePattern = (string)info.GetValue("_positivePattern", typeof(string));
            _negativePattern = (string)info.GetValue("_negativePattern", typeof(string));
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
            info.AddValue("TimeSpanSignDisplayFieldInfo_saveVersion", _saveVersion);

            info.AddValue("_positivePattern", _positivePattern);
            info.AddValue("_negativePattern", _negativePattern);
        }

        /// <summary>
        /// Serialize the control to an XML tag via a XmlTextWriter.
        /// </summary>
        /// <param name="w">The XmlTextWriter.</param>
        /// <returns>If The control serialize successful return true,otherwise false.</returns>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            if (ShouldSerializePositivePattern())
                SerializeHelper.Serialize(w, PositivePattern, "PositivePattern");

            // The negative pattern is omitted when it equals the current culture's sign. On load,
            // the default then follows the culture of the loading thread.
            if (ShouldSerializeNegativePattern())
                SerializeHelper.Serialize(w, NegativePattern, "NegativePattern");
            return true;
        }
        #endregion serialization
    }
}
