using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using FarPoint.Win;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Specifies the <see cref="TimeSpanLiteralField"/> object.
    /// </summary>
    [Serializable]
    public class TimeSpanLiteralFieldInfo : TimeSpanFieldInfo, ISerializable, ISerializeSupport
    {
        private const int _saveVersion = 1;
        /// <summary>
        /// Holds the single space default from DefaultValue(" "). Public paths reject null and
        /// empty strings.
        /// </summary>
        private string _text = " ";

        /// <summary>
        /// Create instance.
        /// </summary>
        public TimeSpanLiteralFieldInfo()
            : base()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="TimeSpanLiteralFieldInfo"/> class.
        /// </summary>
        /// <param name="literalText">The text of the <see cref="TimeSpanLiteralField"/> to set.</param>
        /// <exception cref="System.ArgumentNullException">
        /// value is null.
        /// </exception>
        public TimeSpanLiteralFieldInfo(string literalText)
        {
            // An empty string throws as well as null, so a literal always holds at least one
            // character.
            if (string.IsNullOrEmpty(literalText))
            {
                throw new ArgumentNullException("literalText");
            }

            _text = literalText;
        }

        /// <summary>
        /// Gets or sets the text of the <see cref="TimeSpanLiteralField"/>.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// value is null.
        /// </exception>
        [
        Browsable(true), DefaultValue(" "),
        SRDescription("Field.Text")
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
            TimeSpanLiteralField tsf = timeSpanLiteralFieldValue as TimeSpanLiteralField;
            // Uses a space when _text is empty. That can happen only after deserialization, which
            // skips the setter.
            tsf.Text = string.IsNullOrEmpty(_text) ? " " : _text;
        }

        internal override void InitializePaintHelper(object timeSpanLiteralFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(timeSpanLiteralFieldValue, forText, isGrayScale);
            TimeSpanLiteralField tsf = timeSpanLiteralFieldValue as TimeSpanLiteralField;
            tsf.Text = string.IsNullOrEmpty(_text) ? " " : _text;
        }

        internal override Field CreateEditingControlObject()
        {
            return new TimeSpanLiteralField();
        }
        #region serialization
        // Serialize members

        /// <summary>
        /// Create a <see cref="TimeSpanLiteralFieldInfo"/>.
        /// To serialize the object.
        /// </summary>
        /// <param name="info">serialized info.see SerializationInfo.</param>
        /// <param name="context">serialized context.see StreamingContext.</param>
        protected TimeSpanLiteralFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int ver = info.GetInt32("TimeSpanLiteralFieldInfo_saveVersion");
            // Restores the saved text as is, without the setter's validation.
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
            info.AddValue("TimeSpanLiteralFieldInfo_saveVersion", _saveVersion);
            info.AddValue("_text", _text);
        }

        /// <summary>
        /// Serialize the control to an XML tag via a XmlTextWriter.
        /// </summary>
        /// <param name="w">The XmlTextWriter.</param>
        /// <returns>If The control serialize successful return true,otherwise false.</returns>
        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            base.Serialize(w);
            SerializeHelper.Serialize(w, Text, "Text");
            return true;
        }
        #endregion serialization
    }
}
