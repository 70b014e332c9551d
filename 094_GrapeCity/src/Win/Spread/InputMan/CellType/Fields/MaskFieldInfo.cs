/*
 * Abstract base for the info objects of mask field segments, adding binary and XML serialization
 * of the shared appearance settings and a PropertyChanged event. GetObjectData and the protected
 * deserialization constructor write and read BackColor, Font, ForeColor, Margin, Padding and Name
 * under fixed keys. Subclasses chain to both before handling their own data. Subclasses call
 * Serialize first and then append their own XML elements.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

#endregion

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskFieldInfo"]/*' />
    [Serializable]
    public abstract class MaskFieldInfo : FieldInfo, ISerializable, FarPoint.Win.ISerializeSupport, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the MaskFieldInfo class using the default values.
        /// </summary>
        public MaskFieldInfo() { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        internal virtual bool CanFocus { get { return true; } }

        #region Save version 1
        private const Int32 _saveVersion = 1;

        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskFieldInfo"]/Constructor[@name="SerializationInfo_StreamingContext"]/*' />
        protected MaskFieldInfo(SerializationInfo info, StreamingContext context)
        {
            int saveVersion = info.GetInt32("MaskFieldInfo_saveVersion");
            // Assigned through the FieldInfo properties rather than fields, so any logic in those
            // setters also runs during deserialization.
            this.BackColor = (Color)info.GetValue("BackColor", typeof(Color));
            this.Font = (Font)info.GetValue("Font", typeof(Font));
            this.ForeColor = (Color)info.GetValue("ForeColor", typeof(Color));
            this.Margin = (Padding)info.GetValue("Margin", typeof(Padding));
            this.Padding = (Padding)info.GetValue("Padding", typeof(Padding));
            this.Name = (string)info.GetValue("Name", typeof(string));
        }

        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskFieldInfo"]/Method[@name="GetObjectData_SerializationInfo_StreamingContext"]/*' />
        public virtual void GetObjectData(SerializationInfo info,StreamingContext context)
        {
            // These keys must match those read in the protected constructor; subclasses call this
            // first and then add their own keys.
            info.AddValue("MaskFieldInfo_saveVersion", _saveVersion);
            info.AddValue("BackColor", BackColor);
            info.AddValue("Font", Font);
            info.AddValue("ForeColor", ForeColor);
            info.AddValue("Margin", Margin);
            info.AddValue("Padding", Padding);
            info.AddValue("Name", Name);
        }

        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskFieldInfo"]/Method[@name="Serialize_XmlTextWriter"]/*' />
        public virtual bool Serialize(System.Xml.XmlTextWriter w)
        {
            // BackColor, Margin, Name and Padding are written every time, while Font and ForeColor
            // are written only when their ShouldSerialize tests report a non-default value.
            SerializeHelper.Serialize(w, BackColor, "BackColor");
            if (ShouldSerializeFont())
                SerializeHelper.Serialize(w, Font, "Font");
            if (ShouldSerializeForeColor())
                SerializeHelper.Serialize(w, ForeColor, "ForeColor");
            SerializeHelper.Serialize(w, Margin, "Margin");
            SerializeHelper.Serialize(w, Name, "Name");
            SerializeHelper.Serialize(w, Padding, "Padding");
            return true;
        }

        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskFieldInfo"]/Method[@name="Deserialize_XmlNodeReader"]/*' />
        public virtual bool Deserialize(System.Xml.XmlNodeReader r)
        {
            return true;
        }

        #endregion

        #region INotifyPropertyChanged

        /// <include file='documentation.xml' path='/ClassDoc/Class[@name="MaskFieldInfo"]/Event[@name="PropertyChanged"]/*' />
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        internal void NotifyPropertyChanged(string info)
        {
            // Checked for null first because raising an event with no subscribers would throw
            // NullReferenceException; the argument is the property name, such as "Items" from
            // MaskEnumerationFieldInfo.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
            }
        }

        #endregion
    }
}
