using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The cell type's serializable mirror of a column header (ListHeader): the settings set on
    /// it, handed to the editing control's header by InitializeEditingControl. An unset setting
    /// reads as ListHeader's built-in default and stays unset in the editing control.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ListHeaderInfoConvert))]
    public class ListHeaderInfo : ISerializable
    {
        private static readonly string[] NAMES =
        {
            "ContentAlignment", "ImageTextSpace", "TextAttachAlignment", "Ellipsis", "AllowResize", "BackColor",
            "ForeColor", "Clickable", "GradientEffect", "Image", "Text", "TextEffect", "SortIndicatorAlignment"
        };

        private Dictionary<string, object> _properties = new Dictionary<string, object>();

        public ListHeaderInfo()
        {
        }

        public ContentAlignment ContentAlignment
        {
            get { return Get("ContentAlignment", ContentAlignment.MiddleLeft); }
            set { this["ContentAlignment"] = value; }
        }

        public int ImageTextSpace
        {
            get { return Get("ImageTextSpace", 0); }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("ImageTextSpace",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "ImageTextSpace", value, 0));
                this["ImageTextSpace"] = Math.Min(value, 32767);
            }
        }

        public AttachAlignment TextAttachAlignment
        {
            get { return Get("TextAttachAlignment", AttachAlignment.Right); }
            set { this["TextAttachAlignment"] = value; }
        }

        public bool Ellipsis
        {
            get { return Get("Ellipsis", true); }
            set { this["Ellipsis"] = value; }
        }

        public bool AllowResize
        {
            get { return Get("AllowResize", true); }
            set { this["AllowResize"] = value; }
        }

        public Color BackColor
        {
            get { return Get("BackColor", SystemColors.Control); }
            set { this["BackColor"] = value.IsEmpty ? SystemColors.Control : value; }
        }

        public Color ForeColor
        {
            get { return Get("ForeColor", SystemColors.ControlText); }
            set { this["ForeColor"] = value.IsEmpty ? SystemColors.ControlText : value; }
        }

        public bool Clickable
        {
            get { return Get("Clickable", false); }
            set { this["Clickable"] = value; }
        }

        [DefaultValue(null)]
        public GradientEffect GradientEffect
        {
            get { return this["GradientEffect"] as GradientEffect; }
            set { this["GradientEffect"] = value; }
        }

        public object Image
        {
            get { return this["Image"]; }
            set { this["Image"] = value; }
        }

        public string Text
        {
            get { return Get("Text", "Column"); }
            set { this["Text"] = value; }
        }

        public TextEffect TextEffect
        {
            get { return Get("TextEffect", TextEffect.Flat); }
            set { this["TextEffect"] = value; }
        }

        public LeftRightAlignment SortIndicatorAlignment
        {
            get { return Get("SortIndicatorAlignment", LeftRightAlignment.Right); }
            set { this["SortIndicatorAlignment"] = value; }
        }

        private object this[string name]
        {
            get
            {
                object value;
                return _properties.TryGetValue(name, out value) ? value : null;
            }
            set { _properties[name] = value; }
        }

        private T Get<T>(string name, T defaultValue)
        {
            object value = this[name];
            return value == null ? defaultValue : (T)value;
        }

        // Only the settings set on the header are saved; the others go on inheriting from the default column's header.
        internal bool ShouldSerializeContentAlignment() { return this["ContentAlignment"] != null; }
        internal bool ShouldSerializeImageTextSpace() { return this["ImageTextSpace"] != null; }
        internal bool ShouldSerializeTextAttachAlignment() { return this["TextAttachAlignment"] != null; }
        internal bool ShouldSerializeEllipsis() { return this["Ellipsis"] != null; }
        internal bool ShouldSerializeAllowResize() { return this["AllowResize"] != null; }
        internal bool ShouldSerializeBackColor() { return this["BackColor"] != null; }
        internal bool ShouldSerializeForeColor() { return this["ForeColor"] != null; }
        internal bool ShouldSerializeClickable() { return this["Clickable"] != null; }
        internal bool ShouldSerializeImage() { return this["Image"] != null; }
        internal bool ShouldSerializeText() { return this["Text"] != null; }
        internal bool ShouldSerializeTextEffect() { return this["TextEffect"] != null; }
        internal bool ShouldSerializeSortIndicatorAlignment() { return this["SortIndicatorAlignment"] != null; }

        internal bool ShouldSerializeSelf()
        {
            foreach (object value in _properties.Values)
            {
                if (value != null)
                    return true;
            }
            return false;
        }

        internal ListHeaderInfo Clone()
        {
            ListHeaderInfo clone = new ListHeaderInfo();
            foreach (KeyValuePair<string, object> p in _properties)
            {
                GradientEffect effect = p.Value as GradientEffect;
                clone._properties[p.Key] = effect != null ? effect.Clone() : p.Value;
            }
            return clone;
        }

        /// <summary>Sets the header's settings to these; the ones not set here are reset there.</summary>
        internal void InitializeEditingControl(ListHeader header)
        {
            foreach (string name in NAMES)
            {
                object value = this[name];
                GradientEffect effect = value as GradientEffect;
                if (effect != null)
                {
                    header.GradientEffect = (GradientEffect)effect.Clone();
                }
                else if (name == "GradientEffect")
                {
                    header.GradientEffect = null;
                }
                else
                {
                    header[name] = value;
                }
            }
        }

        protected ListHeaderInfo(SerializationInfo info, StreamingContext context)
        {
            int saveVersion = info.GetInt32("ListHeaderInfo_saveVersion");
            object[] objs = (object[])info.GetValue("objs", typeof(object[]));
            foreach (object[] pair in objs)
            {
                _properties[(string)pair[0]] = pair[1];
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ListHeaderInfo_saveVersion", 1);
            List<object> objs = new List<object>();
            foreach (KeyValuePair<string, object> p in _properties)
            {
                if (p.Value != null)
                    objs.Add(new object[] { p.Key, p.Value });
            }
            info.AddValue("objs", objs.ToArray());
        }
    }
}
