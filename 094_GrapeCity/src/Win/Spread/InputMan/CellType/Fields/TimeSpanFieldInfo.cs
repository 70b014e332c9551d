/*
 * Abstract base for time span input field infos that saves the shared appearance settings plus
 * Text, and raises PropertyChanged on behalf of subclasses. Binary serialization writes a version
 * entry, the six appearance properties and Text under fixed keys, and the serialization
 * constructor restores them under the same keys. The XML Serialize method writes only the
 * appearance properties, and leaves Font and ForeColor out when their ShouldSerialize methods
 * return false.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    [Serializable]
    public abstract class TimeSpanFieldInfo : FieldInfo, ISerializable, FarPoint.Win.ISerializeSupport, INotifyPropertyChanged
    {
        private const int _saveVersion = 1;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given property name; nothing happens when no handler is
        /// attached.
        /// </summary>
        internal void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public TimeSpanFieldInfo()
        {
        }

        protected TimeSpanFieldInfo(SerializationInfo info, StreamingContext context)
        {
            // Read before the properties; a missing key here or in the lines below throws
            // SerializationException.
            int saveVersion = info.GetInt32("TimeSpanFieldInfo_saveVersion");

            BackColor = (Color)info.GetValue("BackColor", typeof(Color));
            Font = (Font)info.GetValue("Font", typeof(Font));
            ForeColor = (Color)info.GetValue("ForeColor", typeof(Color));
            Margin = (Padding)info.GetValue("Margin", typeof(Padding));
            Name = (string)info.GetValue("Name", typeof(string));
            Padding = (Padding)info.GetValue("Padding", typeof(Padding));

            // Text is restored last, after the appearance properties.
            Text = (string)info.GetValue("Text", typeof(string));
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("TimeSpanFieldInfo_saveVersion", _saveVersion);

            info.AddValue("BackColor", BackColor);
            info.AddValue("Font", Font);
            info.AddValue("ForeColor", ForeColor);
            info.AddValue("Margin", Margin);
            info.AddValue("Name", Name);
            info.AddValue("Padding", Padding);

            // Text appears only in the binary data; the XML Serialize method below does not write
            // it.
            info.AddValue("Text", Text);
        }

        public virtual bool Serialize(XmlTextWriter w)
        {
            // BackColor, Margin, Name and Padding are always written; Font and ForeColor are
            // written only when their ShouldSerialize methods return true.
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

        public virtual bool Deserialize(XmlNodeReader r)
        {
            return true;
        }

    }
}
