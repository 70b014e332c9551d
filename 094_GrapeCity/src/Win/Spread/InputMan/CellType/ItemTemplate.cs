/*
 * Holds the display settings of one list item (indent, image, colors, font, height, gradient
 * effect) in a string-keyed dictionary, where a missing or null entry means "use the default".
 * Typed properties read through GetPropertyValue, which falls back to a default, and write through
 * SetPropertyValue, which skips values equal to the stored one. Both go through the string
 * indexer, which stores the value and raises ObjectChanged for each change it accepts. Font and
 * ForeColor fall back first to the owning collection's Owner, reached through Parent, and then to
 * the static defaults. Height is computed from the font unless AutoItemHeight is turned off.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Win.Views.MVC;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using Drawing = System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using ImageList = System.Windows.Forms.ImageList;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    public partial class ItemTemplate : INotifyObject
    {

        /// <summary>
        /// Specifies  whether ComboList height adjust automatically.
        /// </summary>
        internal const bool DEFAULT_AUTO_ITEM_HEIGHT = true;

        /// <summary>
        /// Specifies no gradient effect.
        /// </summary>
        internal const GradientEffect DEFAULT_GRADIENT_EFFECT = null;

        /// <summary>
        /// Specifies no image.
        /// </summary>
        internal const Object DEFAULT_IMAGE = null;

        /// <summary>
        /// Specifies default indent.
        /// </summary>
        internal const int DEFAULT_INDENT = 0;

        /// <summary>
        /// Keys into _properties; the same strings name the property in ObjectChanged events and in
        /// the range exceptions thrown by Height and Indent.
        /// </summary>
        internal const string AUTO_ITEM_HEIGHT = "AutoItemHeight";
        internal const string BACK_COLOR = "BackColor";
        internal const string FORE_COLOR = "ForeColor";
        internal const string FONT = "Font";
        internal const string GRADIENT_EFFECT = "GradientEffect";
        internal const string HEIGHT = "Height";
        internal const string IMAGE = "Image";
        internal const string INDENT = "Indent";

        /// <summary>
        /// Extra pixels above and below the font line when the height is automatic.
        /// </summary>
        internal const int TOP_PADDING = 1;
        internal const int BOTTOM_PADDING = 1;

        /// <summary>The automatic item height: one line of the (inherited) font plus TOP_PADDING and BOTTOM_PADDING.</summary>
        private int CalculateAutoItemHeight()
        {
            // Font here is the inherited font, so a template with no font of its own measures the
            // owner's font, or Control.DefaultFont when there is no owner. Example: a 13-pixel
            // font line gives 13 + 1 + 1 = 15.
            using (var fontHeight = new GrapeCity.Win.Views.MeasuredFontHeightCache(Font))
            {
                return fontHeight.FontHeightInPixel + TOP_PADDING + BOTTOM_PADDING;
            }
        }

        internal static readonly Color DEFAULT_BACK_COLOR = Color.Transparent;
        internal static readonly Color DEFAULT_FORE_COLOR = SystemColors.ControlText;
        internal static readonly Font DEFAULT_FONT = Control.DefaultFont;
        /// <summary>
        /// Fixed height used when AutoItemHeight is false and no Height has been stored; it is
        /// scaled by DpiHelper.ScaleY from 16 once, when the class is initialized.
        /// </summary>
        internal static int DEFAULT_HEIGHT = DpiHelper.ScaleY(16);

        private ItemTemplateCollection _parent;
        private ObjectChangedEventHandler _objectChanged;
        /// <summary>
        /// Holds only the values set explicitly; a key that is missing and a key mapped to null
        /// both read back as null through the indexer.
        /// </summary>
        private Dictionary<string, object> _properties = new Dictionary<string, object>();

        /// <summary>
        /// Specifies default Constructor.
        /// </summary>
        public ItemTemplate()
        {
        }

        public ItemTemplate(
            int indent,
            Object image,
            Color backColor,
            Color foreColor,
            int height,
            Font font,
            GradientEffect gradientEffect)
        {
            // Values go straight into the property store through the indexer, not through the
            // typed setters. A height passed here only shows through Height after AutoItemHeight
            // is set to false, because AutoItemHeight defaults to true.
            this[INDENT] = indent;
            this[IMAGE] = image;
            this[BACK_COLOR] = backColor;
            this[FORE_COLOR] = foreColor;
            this[HEIGHT] = height;
            this[FONT] = font;
            this[GRADIENT_EFFECT] = gradientEffect;
        }

        internal ImageList ImageList
        {
            get
            {
                // Only works while the template belongs to a collection whose Owner is set; if
                // Parent or Owner is null, this throws NullReferenceException.
                return this.Parent.Owner.ImageList;
            }
        }

        internal ItemTemplateCollection Parent
        {
            get { return _parent; }
            set
            {
                // Set and cleared only by ItemTemplateCollection, which uses it as the membership
                // marker that stops a template from being added to two collections.
                _parent = value;
            }
        }

        [
        SRDescription("ItemTemplate.AutoItemHeight")
        , DefaultValue(DEFAULT_AUTO_ITEM_HEIGHT)
        ]
        public bool AutoItemHeight
        {
            get
            {
                return GetPropertyValue<bool>(AUTO_ITEM_HEIGHT, DEFAULT_AUTO_ITEM_HEIGHT);
            }
            set
            {
                SetPropertyValue<bool>(AUTO_ITEM_HEIGHT, value);
            }
        }


        [
        SRDescription("ItemTemplate.BackColor")
        ,DefaultValue(typeof(Color),"Transparent")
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


        [
        SRDescription("ItemTemplate.ForeColor")
        ]
        public Color ForeColor
        {
            get
            {
                // Order of lookup: a value stored on this template, then the owner's ForeColor,
                // then SystemColors.ControlText when there is no owner. ResetForeColor clears the
                // stored value so that inheritance applies again.
                Color foreColor = DEFAULT_FORE_COLOR;
                if (this[FORE_COLOR] != null)
                {
                    foreColor = (Color)this[FORE_COLOR];
                }
                else if (this[FORE_COLOR] == null && Parent != null && Parent.Owner != null)
                {
                    foreColor = Parent.Owner.ForeColor;
                }
                return foreColor;
            }
            set
            {
               SetPropertyValue<Color>(FORE_COLOR, value);
            }
        }

        [
        SRDescription("ItemTemplate.Font")
        ]
        public Font Font
        {
            get
            {
                // Same lookup as ForeColor: the stored font, then the owner's font, then
                // Control.DefaultFont.
                Font font = DEFAULT_FONT;
                if (this[FONT] != null)
                {
                    font = (Font)this[FONT];

                }
                else if (this[FONT] == null && Parent != null && Parent.Owner != null)
                {
                    font = Parent.Owner.Font;
                }

                return font;
            }
            set
            {
                SetPropertyValue<Font>(FONT, value);
            }
        }
        /// <summary>
        /// ShouldSerialize and Reset methods follow the designer naming convention; Font, ForeColor
        /// and Height have no fixed default because they are inherited or computed, so they are
        /// serialized only when a value is stored.
        /// </summary>
        protected bool ShouldSerializeFont()
        {
            return this[FONT] != null;
        }
        public void ResetFont()
        {
            // Storing null goes through the indexer, so it raises ObjectChanged and makes the
            // getter fall back to the inherited value.
            this[FONT] = null;
        }
        protected bool ShouldSerializeForeColor()
        {
            return this[FORE_COLOR] != null;
        }
        public void ResetForeColor()
        {
            this[FORE_COLOR] = null;
        }
        protected bool ShouldSerializeHeight()
        {
            return this[HEIGHT] != null;
        }
        public void ResetHeight()
        {
            this[HEIGHT] = null;
        }

        [
        SRDescription("ItemTemplate.GradientEffect")
        , DefaultValue(DEFAULT_GRADIENT_EFFECT)
        ]
        public GradientEffect GradientEffect
        {
            get
            {
                return GetPropertyValue<GradientEffect>(GRADIENT_EFFECT, DEFAULT_GRADIENT_EFFECT);
            }
            set
            {
                // Reference comparison: setting the same effect object again neither re-subscribes
                // nor raises a change.
                var old = this.GradientEffect;
                if((object)old != (object)value)
                {
                    // Handlers are moved from the old effect to the new one, so an edit made
                    // inside the effect object is reported as a GradientEffect change on this
                    // template, and a replaced effect stops reporting.
                    if(old != null)
                    {
                        old.StartColorChanged -= this.GradientEffect_Changed;
                        old.EndColorChanged -= this.GradientEffect_Changed;
                        old.GradientDirectionChanged -= this.GradientEffect_Changed;
                        old.GradientStyleChanged -= this.GradientEffect_Changed;
                    }
                    SetPropertyValue<GradientEffect>(GRADIENT_EFFECT, value);
                    if(value != null)
                    {
                        value.StartColorChanged += this.GradientEffect_Changed;
                        value.EndColorChanged += this.GradientEffect_Changed;
                        value.GradientDirectionChanged += this.GradientEffect_Changed;
                        value.GradientStyleChanged += this.GradientEffect_Changed;
                    }
                }

            }
        }

        private void GradientEffect_Changed(object sender, EventArgs e)
        {
            // The redraw flag is true here, the same value IsNeedRedraw gives for every stored
            // property.
            this.OnObjectChanged( new ObjectChangedEventArgs(GRADIENT_EFFECT, true));
        }

        [
        SRDescription("ItemTemplate.Height")
        ]
        public int Height
        {
            get
            {
                int height = DEFAULT_HEIGHT;
                // When AutoItemHeight is true, any stored Height is ignored and the height follows
                // the font; the stored value is kept and applies again once AutoItemHeight is
                // false.
                if (AutoItemHeight)
                {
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

                // Zero is accepted; only negative heights throw.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(HEIGHT, SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", HEIGHT, value.ToString(), 0));
                }
                SetPropertyValue<int>(HEIGHT, value);
            }
        }


        [
        SRDescription("ItemTemplate.Image"),
        DefaultValue(DEFAULT_IMAGE),
        EditorAttribute("GrapeCity.Win.Spread.InputMan.CellType.Design.ImageObjectEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor)),
        Design.ImageListMemberInfo("ImageList"),
        TypeConverter(typeof(Design.ImageObjectTypeConverter))
        ]
        public Object Image
        {
            get
            {
                Object image = GetPropertyValue<Object>(IMAGE, DEFAULT_IMAGE);

                return image;
            }
            set
            {
                SetPropertyValue<Object>(IMAGE, value);
            }
        }

        /// <summary>
        /// Gets or sets the left indent of an item.
        /// </summary>
        /// <value>
        /// An integer, specifying the left indent of an item. <br/>
        /// Defaults to <see cref="ItemTemplate.DEFAULT_INDENT"/>
        /// </value>
        [
        SRDescription("ItemTemplate.Indent")
        ,DefaultValue(DEFAULT_INDENT)
        ]
        public int Indent
        {
            get
            {
                int indent = GetPropertyValue<int>(INDENT, DEFAULT_INDENT);
                return indent;
            }
            set
            {
                // Zero is the smallest accepted indent; negative values throw before anything is
                // stored.
                if(value < 0)
                {
                    throw new ArgumentOutOfRangeException( INDENT, GrapeCity.Win.SR.GetString(
                        "ArgumentOutOfRangeException.InvalidLowBoundArgument", INDENT, value.ToString(), 0) );
                }
                SetPropertyValue<int>(INDENT, value);
            }
        }

        private T GetPropertyValue<T>(string propertyName, T defaultValue)
        {
            // For a value type such as int, a stored null cannot be cast, so the null check also
            // stands in for "not set".
            if (this[propertyName] != null )
            {
                return (T)this[propertyName];
            }
            return defaultValue;
        }
        private void SetPropertyValue<T>(string propertyName, T value)
        {
            // Writes when nothing is stored yet, or when the stored value differs by
            // object.Equals, so assigning the current value raises no ObjectChanged. Example:
            // Indent = 2 twice stores once and notifies once.
            if ( this[propertyName] == null ||
                ( this[propertyName] != null && !object.Equals((T)this[propertyName], value) ) )
            {
                this[propertyName] = value;
            }
        }

        event ObjectChangedEventHandler INotifyObject.ObjectChanged
        {
            add
            {
                // Null handlers are ignored instead of being combined into the delegate.
                if (value != null)
                {
                    _objectChanged += value;
                }
            }
            remove
            {
                if (value != null)
                {
                    _objectChanged -= value;
                }
            }
        }

        private void OnObjectChanged(ObjectChangedEventArgs e)
        {
            if (this._objectChanged != null)
            {
                this._objectChanged(this, e);
            }
        }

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
                // On a change, the key is added or overwritten and ObjectChanged reports the
                // property name together with the redraw flag from IsNeedRedraw.
                if (value != this[propertyName])
                {
                    if (!_properties.ContainsKey(propertyName))
                    {
                        _properties.Add(propertyName, value);
                    }
                    else
                    {
                        _properties[propertyName] = value;
                    }
                    OnObjectChanged(new ObjectChangedEventArgs(propertyName, IsNeedRedraw(propertyName)));
                }
            }
        }

        /// <summary>
        /// Every property currently asks for a redraw.
        /// </summary>
        private bool IsNeedRedraw(string propertyName)
        {
            return true;
        }
    }
}
