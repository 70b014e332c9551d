/*
 * Groups two alternate-text settings for a combo box cell: one used as the display-mode null text
 * and one used as the edit-mode null text. Both are created eagerly in the constructor. The
 * settings are pushed onto a TextBoxAlternateText object in two ways: fully for painting, and with
 * the display entry reset for editing. The class also round-trips through binary serialization
 * using a version key, and writes XML containing only the entries that differ from their defaults.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.Xml;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    
    [TypeConverter(typeof(CellTypeExpandableObjectConverter))]
    [Serializable]
    public class ComboBoxAlternateTextInfo : ISerializable, FarPoint.Win.ISerializeSupport
    {
        /// <summary>
        /// The constructor creates both fields, so the getters return them without null checks;
        /// Clone still guards against a null field.
        /// </summary>
        private AlternateTextInfo _displayNull;
        private AlternateTextInfo _null;
        /// <summary>
        /// Matches the version number that GetObjectData writes under the same key.
        /// </summary>
        private const int _saveVersion = 1;

        internal ComboBoxAlternateTextInfo()
        {
            this._displayNull = new AlternateTextInfo();
            this._null = new AlternateTextInfo();
        }

        /// <summary>
        /// Content visibility makes the designer serialize the members of the returned object in
        /// place, which fits a get-only property whose instance is never replaced.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), SRDescription("TextBoxAlternateText.DisplayNull")]
        public AlternateTextInfo DisplayNull
        {
            get
            {
                return this._displayNull;
            }
        }

        [SRDescription("TextBoxAlternateText.Null"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AlternateTextInfo Null
        {
            get
            {
                return this._null;
            }
        }

        /// <summary>
        /// True when either the text or the fore color is non-default; Serialize relies on this to
        /// leave out entries that would only restore defaults.
        /// </summary>
        internal bool ShouldSerializeNull()
        {
            return (this.Null.ShouldSerializeText() || this.Null.ShouldSerializeForeColor());
        }

        internal bool ShouldSerializeDisplayNull()
        {
            return (this.DisplayNull.ShouldSerializeText() || this.DisplayNull.ShouldSerializeForeColor());
        }

        /// <summary>
        /// The target must be a TextBoxAlternateText. Its DisplayNull is reset to defaults rather
        /// than copied, so only the Null settings reach the editing control.
        /// </summary>
        internal virtual void InitializeEditingControl(object textBoxAlternateTextValue)
        {
            TextBoxAlternateText text = textBoxAlternateTextValue as TextBoxAlternateText;
            text.DisplayNull.ResetForeColor();
            text.DisplayNull.ResetText();
            this.Null.InitializeEditingControl(text.Null);
        }

        /// <summary>
        /// Unlike editing, painting copies both entries, and each one receives the same grayscale
        /// flag.
        /// </summary>
        internal virtual void InitializePaintHelper(object textBoxAlternateTextValue, bool isGrayScale)
        {
            TextBoxAlternateText text = textBoxAlternateTextValue as TextBoxAlternateText;
            this.DisplayNull.InitializePaintHelper(text.DisplayNull, isGrayScale);
            this.Null.InitializePaintHelper(text.Null, isGrayScale);
        }

        /// <summary>
        /// The copy's default instances are replaced by clones of this object's entries. If a field
        /// is null, the new default instance stays in place.
        /// </summary>
        internal object Clone()
        {
            ComboBoxAlternateTextInfo tinfo = new ComboBoxAlternateTextInfo();
            if (this._null != null)
            {
                tinfo._null = this._null.Clone();
            }
            if (this._displayNull != null)
            {
                tinfo._displayNull = this._displayNull.Clone();
            }
            return tinfo;
        }

        /// <summary>
        /// The key names must match those written by GetObjectData; a renamed key would make
        /// GetValue throw when the data is read back.
        /// </summary>
        protected ComboBoxAlternateTextInfo(SerializationInfo info, StreamingContext context)
        {
            int num = info.GetInt32("ComboBoxAlternateTextInfo_saveVersion");
            this._displayNull = (AlternateTextInfo)info.GetValue("_displayNull", typeof(AlternateTextInfo));
            this._null = (AlternateTextInfo)info.GetValue("_null", typeof(AlternateTextInfo));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ComboBoxAlternateTextInfo_saveVersion", 1);
            info.AddValue("_displayNull", this._displayNull);
            info.AddValue("_null", this._null);
        }

        /// <summary>
        /// DisplayNull is written before Null, and each only when non-default. Both default gives
        /// no elements, and the method still returns true.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            if (this.ShouldSerializeDisplayNull())
            {
                SerializeHelper.Serialize(w, this.DisplayNull, "DisplayNull");
            }
            if (this.ShouldSerializeNull())
            {
                SerializeHelper.Serialize(w, this.Null, "Null");
            }
            return true;
        }

        public bool Deserialize(XmlNodeReader r)
        {
            return true;
        }
    }
}
