using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Xml;

using FarPoint.Win;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Specifies the <see cref="TimeSpanLiteralDisplayField"/> object.
    /// </summary>
    [Serializable]
    public class TimeSpanLiteralDisplayFieldInfo : TimeSpanDisplayFieldInfo, ISerializable, ISerializeSupport
    {
        private const int _saveVersion = 1;
        /// <summary>
        /// Defaults to a single space, matching DefaultValue(" "). The setter and constructor
        /// refuse null or empty text.
        /// </summary>
        private string _text = " ";

        /// <summary>
        /// Create instance.
        /// </summary>
        public TimeSpanLiteralDisplayFieldInfo()
            : base()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="TimeSpanLiteralDisplayFieldInfo"/> class.
        /// </summary>
        /// <param name="literalText">The text of the <see cref="TimeSpanLiteralDisplayField"/> to set.</param>
        /// <exception cref="System.ArgumentNullException">
        /// value is null.
        /// </exception>
        public TimeSpanLiteralDisplayFieldInfo(string literalText)
        {
            // Empty text is rejected too, even though the exception type is ArgumentNullException.
            if (string.IsNullOrEmpty(literalText))
            {
                throw new ArgumentNullException("literalText");
            }

            _text = literalText;
        }

        /// <summary>
        /// Gets or sets the text of the <see cref="TimeSpanLiteralDisplayField"/>.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// value is null.
        /// </exception>
        [
        Browsable(true), DefaultValue(" "),
        SRDescription("DisplayField.Text")
        ]
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }

                _text = value;
            }
        }


        internal override void InitializeEditingControl(object timeSpanLiteralFieldValue)
        {
            base.InitializeEditingControl(timeSpanLiteralFieldValue);
            TimeSpanLiteralDisplayField tsf = timeSpanLiteralFieldValue as TimeSpanLiteralDisplayField;
            // Falls back to a space if _text is empty. Deserialization can restore null or empty
            // text because it bypasses the setter.
            tsf.Text = string.IsNullOrEmpty(_text) ? " " : _text;
        }

        internal override void InitializePaintHelper(object timeSpanLiteralFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(timeSpanLiteralFieldValue, forText, isGrayScale);
            TimeSpanLiteralDisplayField tsf = timeSpanLiteralFieldValue as TimeSpanLiteralDisplayField;
            tsf.Text = string.IsNullOrEmpty(_text) ? " " : _text;
        }

        internal override DisplayField CreateEditingControlObject()
        {
            return new TimeSpanLiteralDisplayField();
        }

        #region serialization
        // Serialize members

        /// <summary>
        /// Create a <see cref="TimeSpanLiteralDisplayFieldInfo"/>.
        /// To serialize the object.
        /// </summary>
        /// <param name="info">serialized info.see SerializationInfo.</param>
        /// <param name="context">serialized context.see StreamingContext.</param>
        protected TimeSpanLiteralDisplayFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int ver = info.GetInt32("TimeSpanLiteralDisplayFieldInfo_saveVersion");
            // Assigned directly without the null or empty check that the setter applies.
            _text = (string)info.GetValue("_text", typeof(string));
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
            info.AddValue("TimeSpanLiteralDisplayFieldInfo_saveVersion", _saveVersion);
            info.AddValue("_text", _text);
        }

        /// <summary>
        /// Serialize the control to an XML tag via a XmlTextWriter.
        /// </summary>
        /// <param name="w">The XmlTextWriter.</param>
        /// <returns>If The control serialize successful return true,otherwise false.</returns>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // Text is always written, even when it equals the default space.
            SerializeHelper.Serialize(w, Text, "Text");
            return true;
        }
        #endregion serialization
    }
}
