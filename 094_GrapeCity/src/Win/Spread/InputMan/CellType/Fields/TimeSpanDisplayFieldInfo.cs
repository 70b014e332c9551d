/*
 * Abstract base for time span display field infos that saves the shared appearance settings.
 * Binary serialization writes a version entry and BackColor, Font, ForeColor, Margin, Name and
 * Padding under fixed keys, and the serialization constructor reads those same keys back. XML
 * serialization writes the same six properties, but skips Font and ForeColor when their
 * ShouldSerialize methods return false.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    [Serializable]
    public abstract class TimeSpanDisplayFieldInfo : DisplayFieldInfo, ISerializable, FarPoint.Win.ISerializeSupport
    {
        private const int _saveVersion = 1;

        public TimeSpanDisplayFieldInfo()
        {
        }

        protected TimeSpanDisplayFieldInfo(SerializationInfo info, StreamingContext context)
        {
            // GetInt32 and GetValue throw SerializationException when a key is missing, so data
            // lacking any of these entries cannot be loaded.
            int saveVersion = info.GetInt32("TimeSpanDisplayFieldInfo_saveVersion");

            BackColor = (Color)info.GetValue("BackColor", typeof(Color));
            Font = (Font)info.GetValue("Font", typeof(Font));
            ForeColor = (Color)info.GetValue("ForeColor", typeof(Color));
            Margin = (Padding)info.GetValue("Margin", typeof(Padding));
            Name = (string)info.GetValue("Name", typeof(string));
            Padding = (Padding)info.GetValue("Padding", typeof(Padding));
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("TimeSpanDisplayFieldInfo_saveVersion", _saveVersion);

            // These keys must stay identical to those read in the protected constructor.
            info.AddValue("BackColor", BackColor);
            info.AddValue("Font", Font);
            info.AddValue("ForeColor", ForeColor);
            info.AddValue("Margin", Margin);
            info.AddValue("Name", Name);
            info.AddValue("Padding", Padding);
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
