using System;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;
using System.ComponentModel;
using System.Drawing;
using System.Xml;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Sets the background of the chart using a backdrop.
    /// </summary>
    /// <example>
    /// The following Visual Basic example demonstrates the use of several properties and methods of the BackdropItem class for a Chart control named Chart1:
    /// <code lang="VB">
    ///Dim t As QuaveRen.Chart.TextLabel = Chart1.Titles.Add
    ///t.Text = "BackdropItem Example"
    ///With Chart1.Backdrop
    ///    .Style = QuaveRen.Chart.BackdropStyle.Gradient ' Set the style.
    ///    .Gradient = QuaveRen.Chart.GradientType.Diagonal1 ' Set the gradient specific to a BackdropStyle.
    ///    .Color = Color.LightGray 'Set the color
    ///    .Color2 = Color.LightBlue 'Set the color2
    ///
    ///    .AntiAlias = AntiAliasMode.Graphics 'The backdrop is to be antialiased.
    ///
    ///    .ContextMenu = MyContextMenu
    ///    AddHandler .MouseMove, AddressOf MyOnMouseMove
    ///End With
    /// </code>
    /// The following C# example demonstrates the use of several properties and methods of the BackdropItem class for a Chart control named Chart1:
    /// <code lang="CS">
    ///QuaveRen.Chart.TextLabel t = Chart1.Titles.Add();
    ///t.Text = "BackdropItem Example";
    ///Chart1.Backdrop.Style = QuaveRen.Chart.BackdropStyle.Gradient; // Set the style.
    ///Chart1.Backdrop.Gradient = QuaveRen.Chart.GradientType.Diagonal1;
    ///Chart1.Backdrop.Color = Color.LightGray;
    ///Chart1.Backdrop.Color2 = Color.LightBlue;
    ///
    ///Chart1.Backdrop.AntiAlias = AntiAliasMode.Graphics; // The backdrop is to be antialiased.
    ///
    ///Chart1.Backdrop.ContextMenu = MyContextMenu;
    ///Chart1.Backdrop.MouseMove += new QuaveRen.Chart.GraphMouseEventHandler(this.MyOnMouseMove);
    /// </code>
    /// </example>
    [Serializable]
    [TypeConverter(typeof(BackdropItem.BackdropItemConverter))]
    public sealed class BackdropItem : Backdrop, IMouseEnabled, IMouseHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using default parameter values.
        /// </summary>
        public BackdropItem()
        {
        }
        #region ctors
        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using an AntiAliasMode parameter.
        /// </summary>
        /// <param name="antiAliasMode">Specifies how antialiasing is used to draw the backdrop. See <see cref="AntiAliasMode"/>.</param>
        public BackdropItem(AntiAliasMode antiAliasMode)
            : base(antiAliasMode)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using a Color parameter.
        /// </summary>
        /// <param name="color">Color of the backdrop.</param>
        public BackdropItem(Color color)
            : base(color)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using Color and AntiAliasMode parameters.
        /// </summary>
        /// <param name="color">Color of the backdrop.</param>
        /// <param name="antiAliasMode">Specifies how antialiasing is used to draw the backdrop. See <see cref="AntiAliasMode"/>.</param>
        public BackdropItem(Color color, AntiAliasMode antiAliasMode)
            : base(color, antiAliasMode)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using Color and Alpha parameters.
        /// </summary>
        /// <param name="color">Color of the backdrop.</param>
        /// <param name="alpha">Alpha of the backdrop.</param>
        public BackdropItem(Color color, byte alpha)
            : base(color, alpha)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using Color, Alpha, and AntiAliasMode parameters.
        /// </summary>
        /// <param name="color">Color of the backdrop.</param>
        /// <param name="alpha">Alpha of the backdrop.</param>
        /// <param name="antiAliasMode">Specifies how antialiasing is used to draw the backdrop. See <see cref="AntiAliasMode"/>.</param>
        public BackdropItem(Color color, byte alpha, AntiAliasMode antiAliasMode)
            : base(color, alpha, antiAliasMode)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using Gradient, Color, and Color2 parameters.
        /// </summary>
        /// <param name="gradient">GradientType of the backdrop.</param>
        /// <param name="color">Color of the backdrop.</param>
        /// <param name="color2">Second color of the backdrop (bottom/right).</param>
        public BackdropItem(GradientType gradient, Color color, Color color2)
            : base(gradient, color, color2)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using Gradient, Color, Color2, and AntiAliasMode parameters.
        /// </summary>
        /// <param name="gradient">GradientType of the backdrop.</param>
        /// <param name="color">Color of the backdrop.</param>
        /// <param name="color2">Second color of the backdrop (bottom/right).</param>
        /// <param name="antiAliasMode">Specifies how antialiasing is used to draw the backdrop. See <see cref="AntiAliasMode"/>.</param>
        public BackdropItem(GradientType gradient, Color color, Color color2, AntiAliasMode antiAliasMode)
            : base(gradient, color, color2, antiAliasMode)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using Pattern, Color, and Color2 parameters.
        /// </summary>
        /// <param name="pattern">HatchStyle of the backdrop.</param>
        /// <param name="color">Color of the backdrop.</param>
        /// <param name="color2">Second color of the backdrop (bottom/right).</param>
        public BackdropItem(System.Drawing.Drawing2D.HatchStyle pattern, Color color, Color color2)
            : base(pattern, color, color2)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using Pattern, Color, Color2, and AntiAliasMode parameters.
        /// </summary>
        /// <param name="pattern">HatchStyle of the backdrop.</param>
        /// <param name="color">Color of the backdrop.</param>
        /// <param name="color2">Second color of the backdrop (bottom/right).</param>
        /// <param name="antiAliasMode">Specifies how antialiasing is used to draw the backdrop. See <see cref="AntiAliasMode"/>.</param>
        public BackdropItem(System.Drawing.Drawing2D.HatchStyle pattern, Color color, Color color2, AntiAliasMode antiAliasMode)
            : base(pattern, color, color2, antiAliasMode)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using Picture and PictureAlignment parameters.
        /// </summary>
        /// <param name="picture">Image of the backdrop.</param>
        /// <param name="pictureAlignment">How the picture is positioned in the element.</param>
        public BackdropItem(System.Drawing.Image picture, PicturePutStyle pictureAlignment)
            : base(picture, pictureAlignment)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using Picture, PictureAlignment, and AntiAliasMode parameters.
        /// </summary>
        /// <param name="picture">Image of the backdrop.</param>
        /// <param name="pictureAlignment">How the picture is positioned in the element.</param>
        /// <param name="antiAliasMode">Specifies how antialiasing is used to draw the backdrop. See <see cref="AntiAliasMode"/>.</param>
        public BackdropItem(System.Drawing.Image picture, PicturePutStyle pictureAlignment, AntiAliasMode antiAliasMode)
            : base(picture, pictureAlignment, antiAliasMode)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using Style, Color, Color2, Gradient, Pattern, Picture, and PictureAlignment parameters.
        /// </summary>
        /// <param name="style">BackdropStyle of the backdrop.</param>
        /// <param name="color">Color of the backdrop.</param>
        /// <param name="color2">Second color of the backdrop (bottom/right).</param>
        /// <param name="gradient">GradientType of the backdrop.</param>
        /// <param name="pattern">HatchStyle of the backdrop.</param>
        /// <param name="picture">Image of the backdrop.</param>
        /// <param name="pictureAlignment">How the picture is positioned in the element.</param>
        public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient, System.Drawing.Drawing2D.HatchStyle pattern, System.Drawing.Image picture, PicturePutStyle pictureAlignment)
            : base(style, color, color2, gradient, pattern, picture, pictureAlignment)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using Style, Color, Color2, Gradient, Pattern, Picture, PictureAlignment, and AntiAliasMode parameters.
        /// </summary>
        /// <param name="style">BackdropStyle of the backdrop.</param>
        /// <param name="color">Color of the backdrop.</param>
        /// <param name="color2">Second color of the backdrop (bottom/right).</param>
        /// <param name="gradient">GradientType of the backdrop.</param>
        /// <param name="pattern">HatchStyle of the backdrop.</param>
        /// <param name="picture">Image of the backdrop.</param>
        /// <param name="pictureAlignment">How the picture is positioned in the element.</param>
        /// <param name="antiAliasMode">Specifies how antialiasing is used to draw the backdrop. See <see cref="AntiAliasMode"/>.</param>
        public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient, System.Drawing.Drawing2D.HatchStyle pattern, System.Drawing.Image picture, PicturePutStyle pictureAlignment, AntiAliasMode antiAliasMode)
            : base(style, color, color2, gradient, pattern, picture, pictureAlignment, antiAliasMode)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using Style, Color, Color2, Gradient, Pattern, Picture, PictureAlignment, and Alpha parameters.
        /// </summary>
        /// <param name="style">BackdropStyle of the backdrop.</param>
        /// <param name="color">Color of the backdrop.</param>
        /// <param name="color2">Second color of the backdrop (bottom/right).</param>
        /// <param name="gradient">GradientType of the backdrop.</param>
        /// <param name="pattern">HatchStyle of the backdrop.</param>
        /// <param name="picture">Image of the backdrop.</param>
        /// <param name="pictureAlignment">How the picture is positioned in the element.</param>
        /// <param name="alpha">Alpha of the backdrop.</param>
        public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient, System.Drawing.Drawing2D.HatchStyle pattern, System.Drawing.Image picture, PicturePutStyle pictureAlignment, byte alpha)
            : base(style, color, color2, gradient, pattern, picture, pictureAlignment, alpha)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using Style, Color, Color2, Gradient, Pattern, Picture, PictureAlignment, Alpha, and AntiAliasMode parameters.
        /// </summary>
        /// <param name="style">BackdropStyle of the backdrop.</param>
        /// <param name="color">Color of the backdrop.</param>
        /// <param name="color2">Second color of the backdrop (bottom/right).</param>
        /// <param name="gradient">GradientType of the backdrop.</param>
        /// <param name="pattern">HatchStyle of the backdrop.</param>
        /// <param name="picture">Image of the backdrop.</param>
        /// <param name="pictureAlignment">How the picture is positioned in the element.</param>
        /// <param name="alpha">Alpha of the backdrop.</param>
        /// <param name="antiAliasMode">Specifies how antialiasing is used to draw the backdrop. See <see cref="AntiAliasMode"/>.</param>
        public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient, System.Drawing.Drawing2D.HatchStyle pattern, System.Drawing.Image picture, PicturePutStyle pictureAlignment, byte alpha, AntiAliasMode antiAliasMode)
            : base(style, color, color2, gradient, pattern, picture, pictureAlignment, alpha, antiAliasMode)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class using Style, Color, Color2, Gradient, Pattern, Picture, PictureAlignment, Alpha, AntiAliasMode, and ContextMenu parameters.
        /// </summary>
        /// <param name="style">BackdropStyle of the backdrop.</param>
        /// <param name="color">Color of the backdrop.</param>
        /// <param name="color2">Second color of the backdrop (bottom/right).</param>
        /// <param name="gradient">GradientType of the backdrop.</param>
        /// <param name="pattern">HatchStyle of the backdrop.</param>
        /// <param name="picture">Image of the backdrop.</param>
        /// <param name="pictureAlignment">How the picture is positioned in the element.</param>
        /// <param name="alpha">Alpha of the backdrop.</param>
        /// <param name="antiAliasMode">Specifies how antialiasing is used to draw the backdrop. See <see cref="AntiAliasMode"/>.</param>
        /// <param name="contextMenu">ContextMenu of the backdrop.</param>
        public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient, System.Drawing.Drawing2D.HatchStyle pattern, System.Drawing.Image picture, PicturePutStyle pictureAlignment, byte alpha, AntiAliasMode antiAliasMode, object contextMenu)
            : base(style, color, color2, gradient, pattern, picture, pictureAlignment, alpha, antiAliasMode)
        {
            // The menu is stored as given, with no type check; any object, or null, is accepted.
            _contextMenu = contextMenu;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class from an xml string.
        /// </summary>
        /// <remarks>
        /// Use the <see cref="ToXml()"/> method to create an xml string.
        /// </remarks>
        /// <param name="xml">xml string containing the backdrop data.</param>
        public BackdropItem(string xml) : this(xml, null)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackdropItem"/> class from an xml string and an <see cref="GraphXmlSerializationContext"/>.
        /// </summary>
        /// <remarks>
        /// Use the <see cref="ToXml(GraphXmlSerializationContext)"/> method to create an xml string.
        /// </remarks>
        /// <param name="xml">xml string containing the backdrop data.</param>
        /// <param name="context">GraphXmlSerializationContext of the backdrop.</param>
        public BackdropItem(string xml, GraphXmlSerializationContext context)
            : this()
        {

            // The string must hold well-formed XML; Load throws on malformed input, and a null
            // string fails inside the reader before anything is applied to this instance.
            XmlDocument xd = new XmlDocument();
            // The resolver is cleared so loading never fetches external DTDs or entities named in
            // the XML; the data must be self-contained.
            xd.XmlResolver = null;
            xd.Load(new System.IO.StringReader(xml));

            // When no context is passed, a read-direction context is built over the document just
            // loaded, so references inside the XML resolve against it. Only the root element is
            // read; a declaration or comment node ahead of it is skipped.
            this.FromXml(xd.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, xd, true, false));

        }
        #endregion

        #region Element properties & events

        /// <summary>
        /// The context menu is left out of binary serialization; a deserialized copy has a null
        /// menu and needs it reassigned. It also affects Equals and whether mouse handling is
        /// requested.
        /// </summary>
        [NonSerialized]
        private object _contextMenu;
        /// <summary>
        /// Gets or sets the ContextMenu object associated with the element.
        /// </summary>
        [DefaultValue(null)]
        [RefreshProperties(RefreshProperties.All)]
        public object ContextMenu
        {
            get
            {
                // Typed as object so this class does not depend on a particular UI framework's
                // menu type.
                return _contextMenu;
            }
            set
            {
                // Setting a non-null value on its own is enough to make the item request mouse
                // handling the next time the chart element is exposed.
                _contextMenu = value;
            }
        }
        #region Mouse events

        /// <summary>
        /// Each mouse event keeps its own delegate field so that the mouse-handling check can tell
        /// whether anyone is subscribed.
        /// </summary>
        private GraphMouseEventHandler _mouseMove;

        /// <summary>
        /// Appears when the cursor moves over the dependent chart element.
        /// </summary>
        public event GraphMouseEventHandler MouseMove
        {
            // Delegate combination is not synchronized here, so subscribing from several threads
            // at once can lose a handler.
            add { _mouseMove += value; }
            remove { _mouseMove -= value; }
        }

        private GraphMouseEventHandler _mouseDown;

        /// <summary>
        /// Appears when the left mouse button is pressed down over the chart.
        /// </summary>
        public event GraphMouseEventHandler MouseDown
        {
            add { _mouseDown += value; }
            remove { _mouseDown -= value; }
        }

        private GraphMouseEventHandler _mouseEnter;

        /// <summary>
        /// Appears when the cursor passes over the element's bounding box.
        /// </summary>
        public event GraphMouseEventHandler MouseEnter
        {
            add { _mouseEnter += value; }
            remove { _mouseEnter -= value; }
        }

        private GraphMouseEventHandler _mouseHover;

        /// <summary>
        /// Appears when the mouse pointer hovers over the chart.
        /// </summary>
        public event GraphMouseEventHandler MouseHover
        {
            add { _mouseHover += value; }
            remove { _mouseHover -= value; }
        }

        private GraphMouseEventHandler _mouseLeave;

        /// <summary>
        /// Appears when the mouse pointer has left the chart.
        /// </summary>
        public event GraphMouseEventHandler MouseLeave
        {
            add { _mouseLeave += value; }
            remove { _mouseLeave -= value; }
        }

        private GraphMouseEventHandler _mouseUp;

        /// <summary>
        /// Appears when the left mouse button is released over the chart.
        /// </summary>
        public event GraphMouseEventHandler MouseUp
        {
            add { _mouseUp += value; }
            remove { _mouseUp -= value; }
        }

        private GraphMouseEventHandler _mouseWheel;

        /// <summary>
        /// Appears when the mouse wheel is rolled while the chart has focus.
        /// </summary>
        public event GraphMouseEventHandler MouseWheel
        {
            add { _mouseWheel += value; }
            remove { _mouseWheel -= value; }
        }
        #endregion

        #endregion
        #region IMouseHandler Members

        bool IMouseEnabled.NeedMouseHandling()
        {
            // Any one of these makes the item need mouse routing: a context menu, a subscriber to
            // any of the seven mouse events, or hit testing requested for this item. Adding an
            // event here without adding its field to this check would leave its handlers never
            // called unless another condition also holds.
            return ContextMenu != null ||
                _mouseEnter != null || _mouseLeave != null || _mouseMove != null || _mouseDown != null || _mouseUp != null || _mouseWheel != null || _mouseHover != null
                || HitTestHelper.ShouldHitTest(this);
        }

        /// <summary>
        /// Raising with no subscribers does nothing. The delegate field is read twice, so a handler
        /// removed on another thread between the check and the call can leave it null.
        /// </summary>
        public void OnMouseMove(GraphMouseEventArgs e)
        {
            if (_mouseMove != null)
                _mouseMove(this, e);
        }

        public void OnMouseDown(GraphMouseEventArgs e)
        {
            if (_mouseDown != null)
                _mouseDown(this, e);
        }

        public void OnMouseEnter(GraphMouseEventArgs e)
        {
            if (_mouseEnter != null)
                _mouseEnter(this, e);
        }

        public void OnMouseHover(GraphMouseEventArgs e)
        {
            if (_mouseHover != null)
                _mouseHover(this, e);
        }

        public void OnMouseLeave(GraphMouseEventArgs e)
        {
            if (_mouseLeave != null)
                _mouseLeave(this, e);
        }

        public void OnMouseUp(GraphMouseEventArgs e)
        {
            if (_mouseUp != null)
                _mouseUp(this, e);
        }

        public void OnMouseWheel(GraphMouseEventArgs e)
        {
            if (_mouseWheel != null)
                _mouseWheel(this, e);
        }

        #endregion
        internal override ElementBase DrawCore(int actionLevel)
        {
            // The cast assumes the base class always exposes a BackdropElement, and the next line
            // assumes that element is also a MouseAwareElement; either cast throws
            // InvalidCastException otherwise.
            var baseElement = (BackdropElement)base.DrawCore(actionLevel);
            var handler = ((MouseAwareElement)baseElement).MouseHandler;

            // An existing handler is kept, so a handler attached by the base class or an earlier
            // pass is never replaced. This item is attached only when it has a context menu, a
            // subscriber or hit testing to serve, which keeps plain backdrops out of mouse
            // processing.
            if (handler == null && ((IMouseEnabled)this).NeedMouseHandling())
                ((MouseAwareElement)baseElement).MouseHandler = this;

            // Antialiasing is applied after the handler is attached and before the element is
            // returned, so the caller receives an element with both settings in place.
            ApplyAntiAliasMode(baseElement);

            return baseElement;
        }

        /// <summary>
        /// Returns whether or not the BackdropItem object is equal to an object.
        /// </summary>
        /// <remarks>
        /// <note type="note">This method is for internal use and is not intended to be used in code.</note>
        /// </remarks>
        /// <param name="obj">The object to compare this BackdropItem with.</param>
        /// <returns><see langword="true"/> if <see cref="System.Object.Equals(object)">base.Equals(object)</see> returns <see langword="true" /> and BackdropItems are the same, otherwise <see langword="false"/>.</returns>
        public override bool Equals(object obj)
        {
            // Comparison with anything that is not a BackdropItem, including null, falls back
            // entirely to the base rule.
            var self = obj as BackdropItem;
            if (self == null)
                return base.Equals(obj);

            // Both the base state and the context menu must match. The menu is compared by
            // reference, so two items holding equal but distinct menu objects are not equal.
            if (!base.Equals(obj))
                return false;

            // Equals is overridden without GetHashCode here, so equal items are not guaranteed
            // equal hash codes from this class.
            return _contextMenu == self._contextMenu;
        }

        #region Inner classes

        /// <summary>
        /// Designer conversion: strings map to named styles through the style manager, and code
        /// generation uses an instance descriptor.
        /// </summary>
        internal sealed class BackdropItemConverter : Backdrop.Converter
        {

            /// <summary>
            /// Converts from an object to a <see cref="BackdropItem"/>.
            /// </summary>
            /// <remarks>
            /// <note type="note">This method is for internal use and is not intended to be used in code.</note>
            /// </remarks>
            /// <param name="context">ITypeDescriptorContext.</param>
            /// <param name="culture">CultureInfo.</param>
            /// <param name="value">Object.</param>
            /// <returns>BackdropItem object.</returns>
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                // Text is treated as a style name and resolved by the style manager rather than
                // parsed as property values.
                if (value is string)
                    return Styling.StyleManager.GetValue(typeof(BackdropItem), (string)value);
                return base.ConvertFrom(context, culture, value);
            }

            /// <summary>
            /// Converts a <see cref="BackdropItem"/> object to a specified type.
            /// </summary>
            /// <remarks>
            /// <note type="note">This method is for internal use and is not intended to be used in code.</note>
            /// </remarks>
            /// <param name="context">ITypeDescriptorContext.</param>
            /// <param name="culture">CultureInfo.</param>
            /// <param name="value">BackdropItem object.</param>
            /// <param name="destinationType">Type.</param>
            /// <returns>Converted object.</returns>
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                // Checked first, because every branch below compares against the destination type.
                if (destinationType == null)
                    throw new ArgumentNullException(StringTable.GetString(34065));
                if (destinationType == typeof(string))
                {
                    object o = value;
                    // A null value skips the named-style lookup and falls through to the base
                    // converter.
                    if (o != null)
                    {
                        // Returns the style name known to the style manager for this value, which
                        // lets the designer show it as text that ConvertFrom can read back.
                        return Styling.StyleManager.GetName(value, null);
                    }
                }
                // Used when the designer serializes the backdrop into code; a null value is left
                // to the base converter.
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) &&
                    value != null)
                {
                    System.ComponentModel.Design.Serialization.InstanceDescriptor _ret = ConverterHelper.CreateInstanceDescriptor(value, typeof(BackdropItem));
                    // When no descriptor can be built, conversion continues to the base converter
                    // instead of returning null.
                    if (_ret != null)
                        return _ret;
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
        #endregion
    }
}
