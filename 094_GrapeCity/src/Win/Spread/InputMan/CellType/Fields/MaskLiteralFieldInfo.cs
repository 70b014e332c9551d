/*
 * Represents a fixed literal segment of a mask by holding its text. The text must be non-null and
 * non-empty; ValidateText checks this in both the Text setter and the string constructor. The
 * Initialize overrides copy Text onto the MaskLiteralField made by CreateEditingControlObject,
 * after the base has applied the shared MaskFieldInfo settings. Serialization extends the base's
 * binary and XML output with the text.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;

#endregion

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskLiteralFieldInfo"]/*' />
    [Serializable]
    public class MaskLiteralFieldInfo : MaskFieldInfo, ISerializable, FarPoint.Win.ISerializeSupport
    {
        /// <summary>
        /// Defaults to a single space, matching the DefaultValue attribute; this value passes
        /// ValidateText.
        /// </summary>
        private string _text = " ";
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskLiteralFieldInfo"]/Property[@name="Text"]/*' />
        [Browsable(true)]
        [DefaultValue(" ")]
        public virtual string Text
        {
            get { return _text; }
            set
            {
                // Validated before assignment, so an invalid value throws and the old text stays.
                ValidateText(value);
                _text = value;
            }
        }
        /// <summary>
        /// Initializes a new instance of the MaskLiteralFieldInfo class using the default values.
        /// </summary>
        public MaskLiteralFieldInfo() { }
        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskLiteralFieldInfo"]/Constructor[@name="String"]/*' />
        public MaskLiteralFieldInfo(string literalText)
        {
            ValidateText(literalText);
            _text = literalText;
        }

        private void ValidateText(string text)
        {
            if (text == null)
            {
                // The parameter name reported is literalText even when the call comes from the
                // Text setter.
                throw new ArgumentNullException("literalText");
            }
            // A length is never negative, so this rejects only the empty string; whitespace such
            // as " " is allowed.
            if (text.Length <= 0)
            {
                throw new ArgumentException(SR.GetString("MaskLiteralField.LiteralText"));
            }
        }

        internal override Field CreateEditingControlObject()
        {
            return new MaskLiteralField();

        }

        internal override void InitializeEditingControl(object maskLiteralFieldObj)
        {
            base.InitializeEditingControl(maskLiteralFieldObj);
            MaskLiteralField mf = maskLiteralFieldObj as MaskLiteralField;
            // Reads through the virtual Text property, so a subclass overriding Text controls what
            // the field receives.
            mf.Text = this.Text;
        }

        internal override void InitializePaintHelper(object fieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(fieldValue, forText, isGrayScale);
            MaskLiteralField lf = fieldValue as MaskLiteralField;
            lf.Text = this.Text;
        }

        internal object Clone()
        {
            // Shallow copy: strings are immutable, so giving the clone new text does not change
            // the original, but both keep the same PropertyChanged subscribers.
            return MemberwiseClone();
        }

        #region 直列化
        private const Int32 _saveVersion = 1;

        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskLiteralFieldInfo"]/Constructor[@name="SerializationInfo_StreamingContext"]/*' />
        protected MaskLiteralFieldInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int saveVersion = info.GetInt32("MaskLiteralFieldInfo_saveVersion");
            // Read straight into the field, so stored text is not passed through ValidateText.
            this._text = (string)info.GetValue("_text", typeof(string));
        }

        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskLiteralFieldInfo"]/Method[@name="GetObjectData_SerializationInfo_StreamingContext"]/*' />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info,context);
            info.AddValue("MaskLiteralFieldInfo_saveVersion", _saveVersion);
            // Uses the field name as the key, matching what the protected constructor reads back.
            info.AddValue("_text", _text);
        }

        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskLiteralFieldInfo"]/Method[@name="Serialize_XmlTextWriter"]/*' />
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // Text is always written, even when it is the default single space.
            SerializeHelper.Serialize(w, this.Text, "Text");
            return true;
        }

        #endregion
    }
}
