using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using FarPoint.Win;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public partial class ItemTemplateInfo: ISerializable, IDeserializationCallback, ISerializeSupport
    {
        #region Constants
        /// <summary>
        /// Default AutoItemHeight value
        /// </summary>
        internal const bool DEFAULT_AUTO_ITEM_HEIGHT = true;
        /// <summary>
        /// Default GradientEffect value
        /// </summary>
        internal const GradientEffect DEFAULT_GRADIENT_EFFECT = null;
        /// <summary>
        /// Default Image value
        /// </summary>
        internal const object DEFAULT_IMAGE = null;
        /// <summary>
        /// Default Indent value
        /// </summary>
        internal const int DEFAULT_INDENT = 0;
        /// <summary> 
        /// Auto item height property key 
        /// </summary>
        internal const string AUTO_ITEM_HEIGHT = "AutoItemHeight";
        /// <summary>
        /// BackColor property key
        /// </summary>
        internal const string BACK_COLOR = "BackColor";
        /// <summary>
        /// ForeColor property key
        /// </summary>
        internal const string FORE_COLOR = "ForeColor";
        /// <summary>
        /// Font property key
        /// </summary>
        internal const string FONT = "Font";
        /// <summary>
        /// GradientEffect property key
        /// </summary>
        internal const string GRADIENT_EFFECT = "GradientEffect";
        /// <summary>
        /// Height property key
        /// </summary>
        internal const string HEIGHT = "Height";
        /// <summary>
        /// Image property key
        /// </summary>
        internal const string IMAGE = "Image";
        /// <summary>
        /// Indent property key
        /// </summary>
        internal const string INDENT = "Indent";
        /// <summary>
        /// The default back color of template item
        /// </summary>
        internal static readonly Color DEFAULT_BACK_COLOR = Color.Transparent;
        /// <summary>
        /// The default font color of template item
        /// </summary>
        internal static readonly Color DEFAULT_FORE_COLOR = SystemColors.ControlText;
        /// <summary>
        /// The default font of template item
        /// </summary>
        internal static readonly Font DEFAULT_FONT = Control.DefaultFont;
        /// <summary>
        /// The default height of template item
        /// </summary>
        internal static int DEFAULT_HEIGHT = DpiHelper.ScaleY(16);
        /// <summary>
        /// The top padding of template item
        /// </summary>
        internal const int TOP_PADDING = 1;
        /// <summary>
        /// The bottom padding of template item
        /// </summary>
        internal const int BOTTOM_PADDING = 1;

        /// <summary>The automatic item height: one line of the (inherited) font plus TOP_PADDING and BOTTOM_PADDING.</summary>
        private int CalculateAutoItemHeight()
        {
            using (var fontHeight = new GrapeCity.Win.Views.MeasuredFontHeightCache(Font))
            {
                return fontHeight.FontHeightInPixel + TOP_PADDING + BOTTOM_PADDING;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Create object with default property values
        /// </summary>
        public ItemTemplateInfo()
        {
        }

        /// <summary>
        /// Create object by passing properties
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="image"></param>
        /// <param name="backColor"></param>
        /// <param name="foreColor"></param>
        /// <param name="height"></param>
        /// <param name="font"></param>
        /// <param name="gradientEffect"></param>
        public ItemTemplateInfo(int indent, object image, Color backColor, Color foreColor, int height, Font font, GradientEffect gradientEffect)
        {
            // Each value is stored through the indexer, so every key is present afterwards, even
            // when the value equals the default. ShouldSerializeFont, ShouldSerializeForeColor and
            // ShouldSerializeHeight therefore report true for an instance built this way, except
            // when a null font is passed.
            this[INDENT] = indent;
            this[IMAGE] = image;
            this[BACK_COLOR] = backColor;
            this[FORE_COLOR] = foreColor;
            this[HEIGHT] = height;
            this[FONT] = font;
            this[GRADIENT_EFFECT] = gradientEffect;
        }
        #endregion

        #region Fields

        /// <summary>
        /// The parent item collection
        /// </summary>
        private ItemTemplateCollectionInfo _parent;
        #endregion

        /// <summary>
        /// The dictionary is not written by the serializer. GetObjectData flattens it into "objs",
        /// and the deserialization callback rebuilds it from there.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, object> _properties = new Dictionary<string, object>();

        #region Properties

        /// <summary>
        /// Get or set the parent item collection
        /// </summary>
        internal ItemTemplateCollectionInfo Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Get or set a value indicating whether auto calc item height.
        /// </summary>
        [
        SRDescription("ItemTemplate.AutoItemHeight"),
        DefaultValue(true),
        ]
        public bool AutoItemHeight
        {
            get
            {
                // A missing key means "not set" and yields the default. A stored null also reads
                // as not set, because GetPropertyValue tests for null.
                return GetPropertyValue<bool>(AUTO_ITEM_HEIGHT, DEFAULT_AUTO_ITEM_HEIGHT);
            }
            set
            {
                SetPropertyValue<bool>(AUTO_ITEM_HEIGHT, value);
            }
        }

        /// <summary>
        /// Get or set background color of template item.
        /// </summary>
        [
        SRDescription("ItemTemplate.BackColor"),
        DefaultValue(typeof(Color), "Transparent"),
        ]
        public Color BackColor
        {
            get
            {
                return GetPropertyValue<Color>(BACK_COLOR, DEFAULT_BACK_COLOR);
            }
            set
            {
                SetPropertyValue<Color>(BACK_COLOR, value);
            }
        }

        /// <summary>
        /// Get or set fore color of template item.
        /// </summary>
        [
        SRDescription("ItemTemplate.ForeColor"),
        ]
        public Color ForeColor
        {
            get
            {
                // Unlike the other properties, ForeColor has no DefaultValue attribute.
                // ShouldSerializeForeColor and ResetForeColor drive the designer instead, so a
                // stored value always counts as set, even when it equals the default.
                Color color = DEFAULT_FORE_COLOR;
                if (this[FORE_COLOR] != null)
                {
                    color = (Color)this[FORE_COLOR];
                }
                return color;
            }
            set
            {
                SetPropertyValue<Color>(FORE_COLOR, value);
            }
        }

        /// <summary>
        /// Get or set font of template item.
        /// </summary>
        [
        SRDescription("ItemTemplate.Font"),
        ]
        public Font Font
        {
            get
            {
                // The DEFAULT_FONT instance is returned as it is, so every unset template shares
                // that one instance.
                Font font = DEFAULT_FONT;
                if (this[FONT] != null)
                {
                    font = (Font)this[FONT];
                }
                return font;
            }
            set
            {
                SetPropertyValue<Font>(FONT, value);
            }
        }

        /// <summary>
        /// Indicates whether Font has been set.
        /// </summary>
        protected bool ShouldSerializeFont()
        {
            return this[FONT] != null;
        }

        /// <summary>
        /// Reset Font to default.
        /// </summary>
        public void ResetFont()
        {
            this[FONT] = null;
        }

        /// <summary>
        /// Indicates whether ForeColor has been set.
        /// </summary>
        protected bool ShouldSerializeForeColor()
        {
            return this[FORE_COLOR] != null;
        }

        /// <summary>
        /// Reset ForeColor to default.
        /// </summary>
        public void ResetForeColor()
        {
            this[FORE_COLOR] = null;
        }

        /// <summary>
        /// Indicates whether Height has been set.
        /// </summary>
        protected bool ShouldSerializeHeight()
        {
            return this[HEIGHT] != null;
        }

        /// <summary>
        /// Reset Height to default.
        /// </summary>
        public void ResetHeight()
        {
            this[HEIGHT] = null;
        }

        /// <summary>
        /// Get or set gradient effect of template item.
        /// </summary>
        [
        SRDescription("ItemTemplate.GradientEffect"),
        DefaultValue(null),
        ]
        public GradientEffect GradientEffect
        {
            get
            {
                return GetPropertyValue<GradientEffect>(GRADIENT_EFFECT, DEFAULT_GRADIENT_EFFECT);
            }
            set
            {
                // Reading the current value first means setting null when nothing is stored does
                // not add a key.
                GradientEffect gradientEffect = GradientEffect;
                if (gradientEffect != value)
                {
                    SetPropertyValue<GradientEffect>(GRADIENT_EFFECT, value);
                }
            }
        }

        /// <summary>
        /// Get or set height of template item.
        /// </summary>
        [
        SRDescription("ItemTemplate.Height"),
        ]
        public int Height
        {
            get
            {
                int height = DEFAULT_HEIGHT;
                // When AutoItemHeight is true, a stored Height is ignored on read. It is still
                // kept and serialized, because ShouldSerializeHeight only checks whether the key
                // exists.
                if (AutoItemHeight)
                {
                    // With AutoItemHeight on, this getter returns CalculateAutoItemHeight(), not
                    // the stored Height.
                    height = CalculateAutoItemHeight();
                }
                else
                {
                    height = GetPropertyValue<int>(HEIGHT, DEFAULT_HEIGHT);
                }
                return height;
            }
            set
            {
                // Zero is accepted, so the lowest valid height is 0.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(HEIGHT, SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", HEIGHT, value.ToString(), 0));
                }

                SetPropertyValue<int>(HEIGHT, value);
            }
        }

        /// <summary>
        /// Get or set image of template item.
        /// </summary>
        [
        SRDescription("ItemTemplate.Image"),
        DefaultValue(null),
        Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ImageObjectEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter(typeof(ImageObjectTypeConverter)),
        ImageListMemberInfo("ImageList")
        ]
        public object Image
        {
            get
            {
                return GetPropertyValue<object>(IMAGE, DEFAULT_IMAGE);
            }
            set
            {
                SetPropertyValue<object>(IMAGE, value);
            }
        }

        /// <summary>
        /// Get or set indent of template item.
        /// </summary>
        [
        SRDescription("ItemTemplate.Indent"),
        DefaultValue(0),
        ]
        public int Indent
        {
            get
            {
                return GetPropertyValue<int>(INDENT, DEFAULT_INDENT);
            }
            set
            {
                // Negative indents are rejected before anything is stored, so a failed set leaves
                // the previous value in place.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(INDENT, SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", INDENT, value.ToString(), 0));
                }
                SetPropertyValue<int>(INDENT, value);
            }
        }

        /// <summary>
        /// Gets the value associated with the specified name, or the default value when it is not set.
        /// </summary>
        private T GetPropertyValue<T>(string propertyName, T defaultValue)
        {
            if (this[propertyName] != null)
            {
                // The stored object is unboxed straight to T. A value stored under this key with a
                // different type throws InvalidCastException here.
                return (T)this[propertyName];
            }
            return defaultValue;
        }

        private void SetPropertyValue<T>(string propertyName, T value)
        {
            // Because of Equals, setting a value equal to the stored one is a no-op. Setting a
            // value equal to the default when nothing is stored still adds the key, which marks
            // the property as set.
            if (this[propertyName] == null || (this[propertyName] != null && !object.Equals((T)this[propertyName], value)))
            {
                this[propertyName] = value;
            }
        }

        /// <summary>
        /// Initialize the <see cref="ItemTemplate"/> from this <see cref="ItemTemplateInfo"/>.
        /// </summary>
        /// <param name="item"></param>
        internal void InitializeEditingControl(ItemTemplate item)
        {
            // Font, ForeColor and Height are copied only when explicitly set; otherwise the target
            // is reset. This keeps an unset value on the target's own default rather than pinning
            // this class's default onto it.
            if (ShouldSerializeFont())
            {
                item.Font = this.Font;
            }
            else
            {
                item.ResetFont();
            }
            if (ShouldSerializeForeColor())
            {
                item.ForeColor = this.ForeColor;
            }
            else
            {
                item.ResetForeColor();
            }
            if (ShouldSerializeHeight())
            {
                // This goes through the Height getter. When AutoItemHeight is on, the target
                // receives the calculated height, not the stored one.
                item.Height = this.Height;
            }
            else
            {
                item.ResetHeight();
            }
            // AutoItemHeight is assigned after Height. This leaves the target's final auto-height
            // flag matching this template.
            item.AutoItemHeight = this.AutoItemHeight;
            item.BackColor = this.BackColor;
            item.GradientEffect = GradientEffect;
            item.Image = this.Image;
            item.Indent = this.Indent;
        }
        #endregion

        /// <summary>
        /// Gets or sets the value associated with the specified name.
        /// </summary>
        /// <value>The value associated with the specified name. If the specified name is not found, attempting to get it returns <c>null</c>.</value>
        internal object this[string propertyName]
        {
            get
            {
                object value;
                if (_properties.TryGetValue(propertyName, out value))
                {
                    return value;
                }
                return null;
            }
            set
            {
                // This is a reference comparison of boxed objects. Two boxes of equal value types
                // always differ, so value types are always written; SetPropertyValue is what
                // filters equal values.
                if (value != this[propertyName])
                {
                    // Assigning null adds or keeps the key with a null value. Reads treat that the
                    // same as absent, which is how Reset* clears a property.
                    if (!_properties.ContainsKey(propertyName))
                    {
                        _properties.Add(propertyName, value);
                    }
                    else
                    {
                        _properties[propertyName] = value;
                    }
                }
            }
        }
        #region ISerializable members
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemTemplateInfo"/> class with serialized data.
        /// </summary>
        /// <param name="info"> The <see cref="SerializationInfo"/> object that holds all the data needed to deserialize the object. </param>
        /// <param name="context"> The source from which the object is deserialized. </param>
        protected ItemTemplateInfo(SerializationInfo info, StreamingContext context)
        {
            // The version is read but not used yet. It is still read so a version value must be
            // present in the stream.
            int saveVersion = info.GetInt32("ItemTemplateInfo_saveVersion");
            _parent = (ItemTemplateCollectionInfo)info.GetValue("_parent", typeof(ItemTemplateCollectionInfo));
            this._properties = new Dictionary<string, object>();
            // The properties are only parked here. Nested objects may not be fully deserialized
            // until the whole graph is done, so the dictionary is filled in OnDeserialization.
            loadedObjs = (Object[])info.GetValue("objs", typeof(Object[]));
        }

        private Object[] loadedObjs;

        /// <summary>
        /// Called when deserialization has been completed.
        /// </summary>
        /// <param name="sender"> The object that initiated the callback. </param>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (loadedObjs != null)
            {
                foreach (Object loadedObj in loadedObjs)
                {
                    // Each entry is a two-element array of key and value, as written by
                    // GetObjectData. A duplicate key would make Add throw.
                    string key = (loadedObj as Object[])[0].ToString();
                    object val = (loadedObj as Object[])[1];
                    _properties.Add(key, val);
                }
                // Clearing the parked array means a second callback does not add the same keys
                // again.
                loadedObjs = null;
            }
        }

        // Constants
        private const int _saveVersion = 1;

        /// <summary>
        /// Implements 
        ///		<see cref="System.Runtime.Serialization.ISerializable"/> 
        ///		to populate a <see cref="System.Runtime.Serialization.SerializationInfo"/> 
        ///		with the data needed to serialize the <see cref="ItemTemplateInfo"/>.
        /// </summary>
        /// <param name="info"> The <see cref="System.Runtime.Serialization.SerializationInfo"/> object that is filled with the needed data.</param>
        /// <param name="context"> The destination for this serialization. </param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ItemTemplateInfo_saveVersion", _saveVersion);
            // The parent collection is written too, so serializing a template pulls its owning
            // collection into the graph.
            info.AddValue("_parent", _parent);

            #region Serialize the _properties variable
            Object[] itemProps = new object[_properties.Count];
            int index = 0;
            foreach (KeyValuePair<string, object> item in _properties)
            {
                Object key = item.Key;
                Object val = item.Value;
                Object[] keyData = new Object[2];
                keyData[0] = key;
                keyData[1] = val;
                itemProps[index] = keyData;
                index++;
            }
            info.AddValue("objs", itemProps);
            #endregion
        }

        internal object Clone()
        {
            // This is a shallow copy. The new dictionary separates the keys from the original, but
            // values such as Font, Image and GradientEffect are shared, and _parent still points
            // at the original's collection.
            ItemTemplateInfo clone = (ItemTemplateInfo)this.MemberwiseClone();
            clone._properties = new Dictionary<string, object>(_properties);
            return clone;
        }
        #endregion

        /// <summary>
        /// Serialize ItemTemplateInfo.<br/>
        /// Writes each property value with SerializeHelper.<br/>
        /// </summary>
        /// <param name="w">XmlWrite</param>
        /// <returns>true:success false:failure</returns>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            // AutoItemHeight, BackColor, GradientEffect, Image and Indent are always written.
            // Font, ForeColor and Height are written only when explicitly set, so an unset one
            // falls back to its default when read.
            SerializeHelper.Serialize(w, AutoItemHeight, AUTO_ITEM_HEIGHT);
            SerializeHelper.Serialize(w, BackColor, BACK_COLOR);
            if (ShouldSerializeFont())
            {
                SerializeHelper.Serialize(w, Font, FONT);
            }
            if (ShouldSerializeForeColor())
            {
                SerializeHelper.Serialize(w, ForeColor, FORE_COLOR);
            }
            SerializeHelper.Serialize(w, GradientEffect, GRADIENT_EFFECT);
            if (ShouldSerializeHeight())
            {
                // Height is written through its getter. With AutoItemHeight on, the calculated
                // height is stored instead of the set value.
                SerializeHelper.Serialize(w, Height, HEIGHT);
            }
            SerializeHelper.Serialize(w, Image, IMAGE);
            SerializeHelper.Serialize(w, Indent, INDENT);
            return true;
        }

        /// <summary>
        /// Deserialize ItemTemplateInfo.<br/>
        /// Reads nothing and always succeeds.<br/>
        /// </summary>
        /// <param name="r">XmlReader</param>
        /// <returns>true:success false:failure</returns>
        public bool Deserialize(XmlNodeReader r)
        {
            // Nothing is read back here, so XML written by Serialize does not restore any property
            // through this method.
            return true;
        }
    }
}
