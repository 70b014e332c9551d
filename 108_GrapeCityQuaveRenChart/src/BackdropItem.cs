using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Drawing;
using GrapeCity.QuaveRen.Chart.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.Styling;
using Color = System.Drawing.Color;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Backdrop with supporting the mouse events handling.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(BackdropItemConverter))]
    public sealed class BackdropItem : Backdrop, IMouseEnabled, IMouseHandler
    {
        /// <summary>
        /// Context menu of the item.
        /// </summary>
        [NonSerialized]
        private object _ContextMenu;

        /// <summary>
        /// Creates a new instance of the <see cref="BackdropItem" /> class.
        /// </summary>
        public BackdropItem()
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with given antialiasing mode.
        /// </summary>
        public BackdropItem(AntiAliasMode antiAliasMode)
            : base(antiAliasMode)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with given solid color.
        /// </summary>
        public BackdropItem(Color color)
            : base(color)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with given solid color and antialiasing mode.
        /// </summary>
        public BackdropItem(Color color, AntiAliasMode antiAliasMode)
            : base(color, antiAliasMode)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with given solid color and alpha.
        /// </summary>
        public BackdropItem(Color color, byte alpha)
            : base(color, alpha)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with given solid color, alpha and antialiasing mode.
        /// </summary>
        public BackdropItem(Color color, byte alpha, AntiAliasMode antiAliasMode)
            : base(color, alpha, antiAliasMode)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with given gradient.
        /// </summary>
        public BackdropItem(GradientType gradient, Color color, Color color2)
            : base(gradient, color, color2)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with given gradient and antialiasing mode.
        /// </summary>
        public BackdropItem(GradientType gradient, Color color, Color color2, AntiAliasMode antiAliasMode)
            : base(gradient, color, color2, antiAliasMode)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with given hatch pattern.
        /// </summary>
        public BackdropItem(HatchStyle pattern, Color color, Color color2)
            : base(pattern, color, color2)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with given hatch pattern and antialiasing mode.
        /// </summary>
        public BackdropItem(HatchStyle pattern, Color color, Color color2, AntiAliasMode antiAliasMode)
            : base(pattern, color, color2, antiAliasMode)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with given picture.
        /// </summary>
        public BackdropItem(Image picture, PicturePutStyle pictureAlignment)
            : base(picture, pictureAlignment)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with given picture and antialiasing mode.
        /// </summary>
        public BackdropItem(Image picture, PicturePutStyle pictureAlignment, AntiAliasMode antiAliasMode)
            : base(picture, pictureAlignment, antiAliasMode)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with all parameters defined.
        /// </summary>
        public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient,
            HatchStyle pattern, Image picture, PicturePutStyle pictureAlignment)
            : base(style, color, color2, gradient, pattern, picture, pictureAlignment)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with all parameters defined.
        /// </summary>
        public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient,
            HatchStyle pattern, Image picture, PicturePutStyle pictureAlignment,
            AntiAliasMode antiAliasMode)
            : base(style, color, color2, gradient, pattern, picture, pictureAlignment, antiAliasMode)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with all parameters defined.
        /// </summary>
        public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern,
            Image picture, PicturePutStyle pictureAlignment, byte alpha)
            : base(style, color, color2, gradient, pattern, picture, pictureAlignment, alpha)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with all parameters defined.
        /// </summary>
        public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern,
            Image picture, PicturePutStyle pictureAlignment, byte alpha, AntiAliasMode antiAliasMode)
            : base(style, color, color2, gradient, pattern, picture, pictureAlignment, alpha, antiAliasMode)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BackdropItem"/> with all parameters defined.
        /// </summary>
        public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern,
            Image picture, PicturePutStyle pictureAlignment, byte alpha, AntiAliasMode antiAliasMode,
            object contextMenu)
            : base(style, color, color2, gradient, pattern, picture, pictureAlignment, alpha, antiAliasMode)
        {
            // Only this constructor stores a context menu; every other constructor leaves it null,
            // and it is marked non-serialized, so a deserialized copy also comes back without one.
            _ContextMenu = contextMenu;
        }

        /// <summary>
        /// Loads an item from an XML string.
        /// </summary>
        public BackdropItem(string xml)
            : this(xml, null)
        {
        }

        /// <summary>
        /// Loads an item from an XML string.
        /// </summary>
        public BackdropItem(string xml, GraphXmlSerializationContext context)
            : this()
        {
            var xdoc = new XmlDocument();
            // The resolver is cleared so that loading the string never fetches external entities
            // or DTDs named inside it.
            xdoc.XmlResolver = null;
            xdoc.Load(new StringReader(xml));
            // Only the root element of the document is read; a declaration or comment before it
            // is skipped. Without a caller context, a
            // fresh FromXml context is built around this document.
            FromXml(xdoc.DocumentElement, context ?? new GraphXmlSerializationContext(
                GraphXmlSerializationContext.DirectionType.FromXml, xdoc, true, false));
        }

        /// <summary>
        /// Occurs when the mouse pointer is moved over an <see cref="IMouseEnabled"/>-Elements element.
        /// </summary>
        public event GraphMouseEventHandler MouseMove;

        /// <summary>
        /// Occurs when the mouse pointer is over an <see cref="IMouseEnabled"/>-Elements element and a mouse button is key hold.
        /// </summary>
        public event GraphMouseEventHandler MouseDown;

        /// <summary>
        /// Occurs when the mouse pointer enters a <see cref="IMouseEnabled"/>-Element.
        /// </summary>
        public event GraphMouseEventHandler MouseEnter;

        /// <summary>
        /// Occurs when the mouse pointer hovers over a <see cref="IMouseEnabled"/>-Element.
        /// </summary>
        public event GraphMouseEventHandler MouseHover;

        /// <summary>
        /// Occurs when the mouse pointer leaves a <see cref="IMouseEnabled"/>-Element.
        /// </summary>
        public event GraphMouseEventHandler MouseLeave;

        /// <summary>
        /// Occurs when the mouse pointer is over a <see cref="IMouseEnabled"/>-Element and a mouse key is release.
        /// </summary>
        public event GraphMouseEventHandler MouseUp;

        /// <summary>
        /// Occurs when the current element has the mouse focus and the mouse wheel is rotated.
        /// </summary>
        public event GraphMouseEventHandler MouseWheel;

        bool IMouseEnabled.NeedMouseHandling()
        {
            // Handling is needed whenever a context menu is set, any mouse event has a subscriber,
            // or the hit-test helper reports the item as customizable. With none of these, the
            // element gets no mouse handler and receives no events.
            return _ContextMenu != null || MouseDown != null || MouseEnter != null || MouseHover != null
                || MouseLeave != null || MouseMove != null || MouseUp != null || MouseWheel != null
                || ItemHitTestHelper.IsCustomizable(this);
        }

        /// <summary>
        /// Raises the <see cref="MouseMove"/> event.
        /// </summary>
        /// <param name="e">Mouse event data.</param>
        public void OnMouseMove(GraphMouseEventArgs e)
        {
            // The delegate is copied to a local first, so a handler removed on another thread
            // between the null check and the call cannot make the call throw. The same pattern is
            // used in every raiser below.
            GraphMouseEventHandler handler = MouseMove;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="MouseDown"/> event.
        /// </summary>
        /// <param name="e">Mouse event data.</param>
        public void OnMouseDown(GraphMouseEventArgs e)
        {
            GraphMouseEventHandler handler = MouseDown;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="MouseEnter"/> event.
        /// </summary>
        /// <param name="e">Mouse event data.</param>
        public void OnMouseEnter(GraphMouseEventArgs e)
        {
            GraphMouseEventHandler handler = MouseEnter;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="MouseHover"/> event.
        /// </summary>
        /// <param name="e">Mouse event data.</param>
        public void OnMouseHover(GraphMouseEventArgs e)
        {
            GraphMouseEventHandler handler = MouseHover;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="MouseLeave"/> event.
        /// </summary>
        /// <param name="e">Mouse event data.</param>
        public void OnMouseLeave(GraphMouseEventArgs e)
        {
            GraphMouseEventHandler handler = MouseLeave;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="MouseUp"/> event.
        /// </summary>
        /// <param name="e">Mouse event data.</param>
        public void OnMouseUp(GraphMouseEventArgs e)
        {
            GraphMouseEventHandler handler = MouseUp;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="MouseWheel"/> event.
        /// </summary>
        /// <param name="e">Mouse event data.</param>
        public void OnMouseWheel(GraphMouseEventArgs e)
        {
            GraphMouseEventHandler handler = MouseWheel;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        internal override ElementBase CreateMouseItem(int hashCode)
        {
            // The base creates the element, and the cast assumes it is always a BackdropElement.
            var result = (BackdropElement)base.CreateMouseItem(hashCode);
            // A handler already placed by the base is kept. This item is attached only when the
            // slot is empty and there is something to handle.
            if (((HandlerHost)result).MouseHandler == null && ((IMouseEnabled)this).NeedMouseHandling())
            {
                ((HandlerHost)result).MouseHandler = this;
            }

            // The element is initialized after the handler is decided, so initialization sees the
            // final handler.
            InitializeElement(result);
            return result;
        }

        /// <summary>
        /// Gets an object of the context menu.
        /// </summary>
        [DefaultValue(null)]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        public object ContextMenu
        {
            get
            {
                return _ContextMenu;
            }
            set
            {
                _ContextMenu = value;
            }
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current object.
        /// </summary>
        public override bool Equals(object obj)
        {
            var another = obj as BackdropItem;
            if (another == null)
            {
                // For anything that is not a BackdropItem, including null, the base comparison
                // decides alone.
                return base.Equals(obj);
            }
            else
            {
                // The context menu is compared by reference. Two items with equal fill but
                // different menu objects are unequal, while GetHashCode is not overridden here and
                // comes from the base.
                return base.Equals(obj) && _ContextMenu == another._ContextMenu;
            }
        }

        internal sealed class BackdropItemConverter : Converter
        {
            public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context,
                System.Globalization.CultureInfo culture, object value)
            {
                if (value is string)
                {
                    // Text is resolved as a named style, not parsed, so only names known to the
                    // style manager convert.
                    return StyleManager.GetValue(typeof(BackdropItem), (string)value);
                }
                else
                {
                    return base.ConvertFrom(context, culture, value);
                }
            }

            public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context,
                System.Globalization.CultureInfo culture,
                object value, Type destinationType)
            {
                if (destinationType == null)
                {
                    // A null destination type is rejected before any dispatch.
                    throw new ArgumentNullException(ResourceStrings.GetString(29611));
                }

                if (destinationType == typeof(string) && value != null)
                {
                    // Text output is the style name; a null value falls through to the base
                    // converter.
                    return StyleManager.GetName(value, null);
                }
                else if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) &&
                    value != null)
                {
                    // When the factory cannot build a descriptor, the base converter gets a chance
                    // rather than returning null.
                    var d = InstanceDescriptorFactory.Create(value, typeof(BackdropItem));
                    if (d != null)
                    {
                        return d;
                    }
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
