using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Represents a backdrop item.
	/// </summary>
    [TypeConverter(typeof(BackdropItem.Converter))]
	[Serializable]
	public sealed class BackdropItem : Backdrop, IMouseEnabled, IMouseHandler
	{
		/// <summary>
		/// The menu is not serialized, so a binary round trip drops it and the restored item
		/// compares unequal to one that had a menu.
		/// </summary>
		[NonSerialized]
		private ContextMenuStrip contextMenu = null;

		#region Constructors
		/// <summary>
		/// Initializes a new instance of <see cref="BackdropItem"/> by setting default color and antialiasing values.
		/// </summary>
		public BackdropItem() : base() { }
		/// <summary>
		/// Initializes a new instance of <see cref="BackdropItem"/> by setting color to Empty and antialiasing to None.
		/// </summary>
		/// <param name="antiAliasMode">Specifies the antialiasing representation mode when rending noteds used in backdrop.</param>
		public BackdropItem(AntiAliasMode antiAliasMode) : base(antiAliasMode) { }
		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class based on the specified color.
		/// </summary>
		/// <param name="color">The value used as the background color of chart.</param>
		public BackdropItem(Color color) : base(color) { }
		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class based on the specified color and antialiasing values.
		/// </summary>
		/// <param name="color">The value used as the background color of chart.</param>
		/// <param name="antiAliasMode">Specifies the antialiasing representation mode when rending noteds used in backdrop.</param>
		public BackdropItem(Color color, AntiAliasMode antiAliasMode) : base(color, antiAliasMode) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class based on the specified color alpha.
		/// </summary>
		/// <param name="color">The value used as the background color of chart.</param>
		/// <param name="alpha">A value from 0 to 255 to determine the alpha blending for the specified backdrop Color.</param>
		public BackdropItem(Color color, byte alpha) : base(color, alpha) { }
		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class based on the specified color alpha and antialiasing.
		/// </summary>
		/// <param name="color">The value used as the background color of chart.</param>
		/// <param name="alpha">A value from 0 to 255 to determine the alpha blending for the specified backdrop Color.</param>
		/// <param name="antiAliasMode">Specifies the antialiasing representation mode when rending noteds used in backdrop.</param>
		public BackdropItem(Color color, byte alpha, AntiAliasMode antiAliasMode) : base(color, alpha, antiAliasMode) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class based on the specified starting color and ending color.
		/// </summary>
		/// <param name="gradient">A <see cref="GradientType"/> value that specifies the direction of a gradient.</param>
		/// <param name="color">The color that is used when painting the backdrop.</param>
		/// <param name="color2">The ending color for the gradient used when painting the backdrop.</param>
		public BackdropItem(GradientType gradient, Color color, Color color2) : base(gradient, color, color2) { }
		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class based on the specified starting color, ending color and antialiasing.
		/// </summary>
		/// <param name="gradient">A <see cref="GradientType"/> value that specifies the direction of a gradient.</param>
		/// <param name="color">The color that is used when painting the backdrop.</param>
		/// <param name="color2">The ending color for the gradient used when painting the backdrop.</param>
		/// <param name="antiAliasMode">Specifies the antialiasing representation mode when rending noteds used in backdrop.</param>
		public BackdropItem(GradientType gradient, Color color, Color color2, AntiAliasMode antiAliasMode) : base(gradient, color, color2, antiAliasMode) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class based on the specified starting color and ending color.
		/// </summary>
		/// <param name="pattern">A <see cref="HatchStyle"/> value that specifies the direction of a gradient.</param>
		/// <param name="color">The starting color for the gradient used when painting the backdrop.</param>
		/// <param name="color2">The ending color for the gradient used when painting the backdrop.</param>
		public BackdropItem(HatchStyle pattern, Color color, Color color2) : base(pattern, color, color2) { }
		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class based on the specified starting color, ending color and antialiasing.
		/// </summary>
		/// <param name="pattern">A <see cref="HatchStyle"/> value that specifies the direction of a gradient.</param>
		/// <param name="color">The starting color for the gradient used when painting the backdrop.</param>
		/// <param name="color2">The ending color for the gradient used when painting the backdrop.</param>
		/// <param name="antiAliasMode">Specifies the antialiasing representation mode when rending noteds used in backdrop.</param>
		public BackdropItem(HatchStyle pattern, Color color, Color color2, AntiAliasMode antiAliasMode) : base(pattern, color, color2, antiAliasMode) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class by setting the picture and picture's alignment.
		/// </summary>
		/// <param name="picture">The <see cref="Image"/> that is placed in the backdrop.</param>
		/// <param name="pictureAlignment">The alignment of the picture within the backdrop.</param>
		public BackdropItem(Image picture, PicturePutStyle pictureAlignment) : base(picture, pictureAlignment) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class by setting the picture, picture's alignment and antialiasing.
		/// </summary>
		/// <param name="picture">The <see cref="Image"/> that is placed in the backdrop.</param>
		/// <param name="pictureAlignment">The alignment of the picture within the backdrop.</param>
		/// <param name="antiAliasMode">Specifies the antialiasing representation mode when rending noteds used in backdrop.</param>
		public BackdropItem(Image picture, PicturePutStyle pictureAlignment, AntiAliasMode antiAliasMode) : base(picture, pictureAlignment, antiAliasMode) { }

		#region BackdropStyle-specific constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class by setting all of its properties.
		/// </summary>
		/// <param name="style">The <see cref="BackdropStyle"/> that defines the type of backdrop painting</param>
		/// <param name="color">The background color of chart if <see cref="BackdropStyle"/> is simple, or the starting color for the gradient used when painting the backdrop otherwise.</param>
		/// <param name="color2">The ending color for the gradient used when painting the backdrop in case of picture or gradient style.</param>
		/// <param name="gradient">A <see cref="GradientType"/> value that specifies the direction of a gradient.</param>
		/// <param name="pattern">A <see cref="HatchStyle"/> value that specifies the direction of a gradient.</param>
		/// <param name="picture">The <see cref="Image"/> that is placed in the backdrop.</param>
		/// <param name="pictureAlignment">The alignment of <see cref="Picture"/> within the backdrop's rectangle.</param>
		public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, Image picture, PicturePutStyle pictureAlignment) : base(style, color, color2, gradient, pattern, picture, pictureAlignment) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class by setting all of its properties.
		/// </summary>
		/// <param name="style">The <see cref="BackdropStyle"/> that defines the type of backdrop painting</param>
		/// <param name="color">The background color of chart if <see cref="BackdropStyle"/> is simple, or the starting color for the gradient used when painting the backdrop otherwise.</param>
		/// <param name="color2">The ending color for the gradient used when painting the backdrop in case of picture or gradient style.</param>
		/// <param name="gradient">A <see cref="GradientType"/> value that specifies the direction of a gradient.</param>
		/// <param name="pattern">A <see cref="HatchStyle"/> value that specifies the direction of a gradient.</param>
		/// <param name="picture">The <see cref="Image"/> that is placed in the backdrop.</param>
		/// <param name="pictureAlignment">The alignment of <see cref="Picture"/> within the backdrop's rectangle.</param>
		/// <param name="antiAliasMode">Specifies the antialiasing representation mode when rending noteds used in backdrop.</param>
		public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, Image picture, PicturePutStyle pictureAlignment, AntiAliasMode antiAliasMode) : base(style, color, color2, gradient, pattern, picture, pictureAlignment, antiAliasMode) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class by setting all of its properties.
		/// </summary>
		/// <param name="style">The <see cref="BackdropStyle"/> that defines the type of backdrop painting</param>
		/// <param name="color">The background color of chart if <see cref="BackdropStyle"/> is simple, or the starting color for the gradient used when painting the backdrop otherwise.</param>
		/// <param name="color2">The ending color for the gradient used when painting the backdrop in case of picture or gradient style.</param>
		/// <param name="gradient">A <see cref="GradientType"/> value that specifies the direction of a gradient.</param>
		/// <param name="pattern">A <see cref="HatchStyle"/> value that specifies the direction of a gradient.</param>
		/// <param name="picture">The <see cref="Image"/> that is placed in the backdrop.</param>
		/// <param name="pictureAlignment">The alignment of <see cref="Picture"/> within the backdrop's rectangle.</param>
		/// <param name="alpha">A value from 0 to 255 to determine the alpha blending for the specified backdrop Color.</param>
		public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, Image picture, PicturePutStyle pictureAlignment, byte alpha) : base(style, color, color2, gradient, pattern, picture, pictureAlignment, alpha) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class by setting all of its properties.
		/// </summary>
		/// <param name="style">The <see cref="BackdropStyle"/> that defines the type of backdrop painting</param>
		/// <param name="color">The background color of chart if <see cref="BackdropStyle"/> is simple, or the starting color for the gradient used when painting the backdrop otherwise.</param>
		/// <param name="color2">The ending color for the gradient used when painting the backdrop in case of picture or gradient style.</param>
		/// <param name="gradient">A <see cref="GradientType"/> value that specifies the direction of a gradient.</param>
		/// <param name="pattern">A <see cref="HatchStyle"/> value that specifies the direction of a gradient.</param>
		/// <param name="picture">The <see cref="Image"/> that is placed in the backdrop.</param>
		/// <param name="pictureAlignment">The alignment of <see cref="Picture"/> within the backdrop's rectangle.</param>
		/// <param name="alpha">A value from 0 to 255 to determine the alpha blending for the specified backdrop Color.</param>
		/// <param name="antiAliasMode">Specifies the antialiasing representation mode when rending noteds used in backdrop.</param>
		public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, Image picture, PicturePutStyle pictureAlignment, byte alpha, AntiAliasMode antiAliasMode) : base(style, color, color2, gradient, pattern, picture, pictureAlignment, alpha, antiAliasMode) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class by setting all of its properties.
		/// </summary>
		/// <param name="style">The <see cref="BackdropStyle"/> that defines the type of backdrop painting</param>
		/// <param name="color">The background color of chart if <see cref="BackdropStyle"/> is simple, or the starting color for the gradient used when painting the backdrop otherwise.</param>
		/// <param name="color2">The ending color for the gradient used when painting the backdrop in case of picture or gradient style.</param>
		/// <param name="gradient">A <see cref="GradientType"/> value that specifies the direction of a gradient.</param>
		/// <param name="pattern">A <see cref="HatchStyle"/> value that specifies the direction of a gradient.</param>
		/// <param name="picture">The <see cref="Image"/> that is placed in the backdrop.</param>
		/// <param name="pictureAlignment">The alignment of <see cref="Picture"/> within the backdrop's rectangle.</param>
		/// <param name="alpha">A value from 0 to 255 to determine the alpha blending for the specified backdrop Color.</param>
		/// <param name="antiAliasMode">Specifies the antialiasing representation mode when rending noteds used in backdrop.</param>
		/// <param name="contextMenu">The shortcut menu of the backdrop.</param>
		public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, Image picture, PicturePutStyle pictureAlignment, byte alpha, AntiAliasMode antiAliasMode, ContextMenuStrip contextMenu)
			: base(style, color, color2, gradient, pattern, picture, pictureAlignment, alpha, antiAliasMode)
		{
			// The menu is held by reference and not copied. Equality, the right-click display and
			// mouse-handling detection all use this same instance.
			this.contextMenu = contextMenu;
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class based on the content of the serialization string.
		/// </summary>
		/// <param name="xml">A serialization string containing the definition of an object.</param>
		public BackdropItem(string xml) : this(xml, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BackdropItem"/> class by parsing XmlElement.
		/// </summary>
		/// <param name="xml">A string containing the XML data to parse.</param>
		/// <param name="context">INTERNAL USE ONLY! Represents the XML serialization context.</param>
		public BackdropItem(string xml, GraphXmlSerializationContext context) : this()
		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			// Only the root element of the document is parsed; a leading declaration or comment
			// is skipped. Malformed XML throws from Load before any field is changed.
			doc.Load(new StringReader(xml));
			// When no context is passed, a fresh FromXml context is built around this document.
			// Values from the XML overwrite the defaults already set by the parameterless
			// constructor.
			FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}
		#endregion

		#region Events

		#region IMouseEnabled members
		#region Events
		/// <summary>
		/// Occurs when the mouse pointer is over this object and moves the mouse.
		/// </summary>
		public event GraphMouseEventHandler MouseMove;

		/// <summary>
		/// Occurs when the mouse pointer is over this object and mouse button is pressed.
		/// </summary>
		public event GraphMouseEventHandler MouseDown;

		/// <summary>
		/// Occurs when the mouse enters this object.
		/// </summary>
		public event GraphMouseEventHandler MouseEnter;

		/// <summary>
		/// Occurs when the mouse hovers this object.
		/// </summary>
		public event GraphMouseEventHandler MouseHover;

		/// <summary>
		/// Occurs when the mouse leaves this object.
		/// </summary>
		public event GraphMouseEventHandler MouseLeave;

		/// <summary>
		/// Occurs when the mouse pointer is over this object and mouse button is stops to be pressed.
		/// </summary>
		public event GraphMouseEventHandler MouseUp;

		/// <summary>
		/// Occurs when the mouse pointer is over this object and mouse wheel is moved.
		/// </summary>
		public event GraphMouseEventHandler MouseWheel;
		#endregion

		bool IMouseEnabled.NeedMouseHandling()
		{
			// Mouse handling is needed as soon as a context menu is set or any mouse event has a
			// subscriber. Adding a new event to this class without adding it here would leave its
			// handlers unused, because ToCoreObject would not register this item as the mouse
			// handler.
			return this.contextMenu != null || MouseDown != null || MouseEnter != null || MouseHover != null || MouseLeave != null || MouseMove != null || MouseUp != null || MouseWheel != null || MouseHandlingUtil.IsMouseHandlingRequired(this);
		}

		public void OnMouseMove(GraphMouseEventArgs e)
		{
			if (MouseMove != null)
				MouseMove(this, e);
		}

		public void OnMouseDown(GraphMouseEventArgs e)
		{
			// A MouseDown subscriber takes over completely. When one is attached, a right click no
			// longer opens any menu, neither the assigned one nor the default.
			if (MouseDown != null)
				MouseDown(this, e);
			else if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				ContextMenuStrip sc = ContextMenu;
				// When no menu is assigned, a default menu is built only if the event comes from a
				// SharpGraph control. On any other control a right click with no menu and no
				// subscriber does nothing.
				if (sc == null && e.Control is SharpGraph)
					sc = GetDefaultContextMenu((SharpGraph)e.Control);
				if (sc != null)
					sc.Show(e.Control, e.X, e.Y);
			}
		}

		public void OnMouseEnter(GraphMouseEventArgs e)
		{
			if (MouseEnter != null)
				MouseEnter(this, e);
		}

		public void OnMouseHover(GraphMouseEventArgs e)
		{
			if (MouseHover != null)
				MouseHover(this, e);
		}

		public void OnMouseLeave(GraphMouseEventArgs e)
		{
			if (MouseLeave != null)
				MouseLeave(this, e);
		}

		public void OnMouseUp(GraphMouseEventArgs e)
		{
			if (MouseUp != null)
				MouseUp(this, e);
		}

		public void OnMouseWheel(GraphMouseEventArgs e)
		{
			if (MouseWheel != null)
				MouseWheel(this, e);
		}
		#endregion
		#endregion

		/// <summary>
		/// INTERNAL USE ONLY!
		/// </summary>
		internal override Core.Objects.CoreObject ToCoreObject(int generation)
		{
			Core.Objects.Backdrop result = (Core.Objects.Backdrop)base.ToCoreObject(generation);
			// An existing ControlMouseHandler on the core object is kept. This item only sets
			// itself as the handler when the slot is still empty and it actually needs mouse
			// input.
			if (result.ControlMouseHandler == null && ((IMouseEnabled)this).NeedMouseHandling())
				result.ControlMouseHandler = this;
			// Antialiasing settings are applied after the handler is set, on the same core object
			// that is returned.
			ApplyAASettingsToCoreObject(result);
			return result;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the shortcut menu for the <see cref="BackdropItem"/>.
		/// </summary>
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.All)]
		public ContextMenuStrip ContextMenu
		{
			get { return contextMenu; }
			// Setting a menu alone is enough to make NeedMouseHandling return true, even when no
			// mouse events have subscribers.
			set { contextMenu = value; }
		}
		#endregion

		#region MouseHandling utils
		private ContextMenuStrip GetDefaultContextMenu(SharpGraph control)
		{
			return MouseHandlingUtil.GetDefaultContextMenu(control, this);
		}
		#endregion

		
		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>
		/// 	<see langword="true"/> if the specified object  is equal to the current object; otherwise, <see langword="false"/>.
		/// </returns>
		public override bool Equals(object obj)
		{
			// A null argument or one that is not a BackdropItem falls back to the base comparison.
			// The context menu only takes part when both sides are BackdropItem instances.
			BackdropItem b = obj as BackdropItem;
			if (b == null) return base.Equals(obj);
			// Menus are compared by reference, so two backdrops that match in every setting but
			// hold different ContextMenuStrip instances are not equal. Equality also depends on
			// the menu, but the hash does not, so two equal items still get matching hashes as
			// long as the base hash ignores the menu.
			return base.Equals(obj) && this.contextMenu == b.contextMenu;
		}		

        internal sealed class Converter : Backdrop.Converter
        {
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                // A string is treated as a style name and looked up in the style manager for
                // BackdropItem. Any other value goes to the Backdrop converter.
                if (value is string)
                    return Styling.StyleManager.GetValue(typeof(BackdropItem), (string)value);
                return base.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == null)
                    throw new ArgumentNullException(nameof(destinationType));
                // A null value is never given a style name. It goes on to the base converter.
                if (destinationType == typeof(string) && value != null)
                    return Styling.StyleManager.GetName(value, null);
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value != null)
                {
                    // If no constructor matches, the request falls back to the base converter.
                    System.ComponentModel.Design.Serialization.InstanceDescriptor result = Util.GetBestConstructor(value, typeof(BackdropItem));
                    if (result != null)
                        return result;
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
	}

	/// <summary>
	/// Represents the border of axes and legend.
	/// </summary>
    [TypeConverter(typeof(Border.Converter))]
	[Editor(typeof(Styling.StyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[Serializable]
	public sealed class Border : Item
	{
		private const float MIN_SHADOWWEIGHT_VALUE = 0f;
		private const float MAX_SHADOWWEIGHT_VALUE = 20f;

		private GrapeCity.QuaveRen.Chart.Graphics.Line line;
		private int shadowWeight;
		private Color shadowColor;

		#region ICloneable Members
		/// <summary>
		/// Implements the <see cref="M:ICloneable.Clone"/> method (exposes a copy of this object).
		/// </summary>
		/// <returns>
		/// A copy of the current object.
		/// </returns>
		public override object Clone()
		{
			// The line is cloned so that the copy and the original do not share one Line instance.
			// The core-object cache is reset so that the copy builds its own core border on first
			// use instead of reusing the original's.
			Border copy = (Border)base.Clone();
			copy.Line = (GrapeCity.QuaveRen.Chart.Graphics.Line)this.line.Clone();
			copy.coreObj = null;
			copy.curGeneration = 0;
			return copy;
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Creates an instance of <see cref="Border"/> class.
		/// </summary>
		public Border()
			: this(new GrapeCity.QuaveRen.Chart.Graphics.Line(), 0)
		{
		}

		/// <summary>
		/// Creates an instance of <see cref="Border"/> class.
		/// </summary>
		/// <param name="line">The border's line.</param>
		public Border(Graphics.Line line)
			: this(line, 0)
		{
		}

		/// <summary>
		/// Creates an instance of <see cref="Border"/> class.
		/// </summary>
		/// <param name="line">The border's line.</param>
		/// <param name="shadowWeight">The width of the border's shadow.</param>
		public Border(Graphics.Line line, int shadowWeight)
			: this(line, shadowWeight, Color.Gray)
		{
		}

		/// <summary>
		/// Creates an instance of <see cref="Border"/> class.
		/// </summary>
		/// <param name="line">The border's line.</param>
		/// <param name="shadowWeight">The width of the border's shadow.</param>
		/// <param name="shadowColor">The border's shadow color.</param>
		public Border(Graphics.Line line, int shadowWeight, Color shadowColor)
		{
			this.Line = line;
			this.ShadowWeight = shadowWeight;
			// The constructor writes the field directly, bypassing the setter's empty-colour
			// check, so Color.Empty passed here is stored as given.
			this.shadowColor = shadowColor;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Border"/> class based on the content of the serialization string.
		/// </summary>
		/// <param name="xml">A serialization string containing the definition of an object.</param>
		public Border(string xml) : this(xml, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Border"/> class by parsing XmlElement.
		/// </summary>
		/// <param name="xml">A string containing the XML data to parse.</param>
		/// <param name="context">INTERNAL USE ONLY! Represents the XML serialization context.</param>
		public Border(string xml, GraphXmlSerializationContext context)
			: this()
		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			// The same first-child rule as in BackdropItem applies. Parsing runs after this() has
			// set the default line, a zero shadow weight and a gray shadow.
			doc.Load(new StringReader(xml));
			FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the border's line.
		/// </summary>
		/// <value>Specifies the border's line.</value>
		[RefreshProperties(RefreshProperties.All)]
		[SRDescription("Border_Line")]
		[DefaultValue(typeof(GrapeCity.QuaveRen.Chart.Graphics.Line), "(Default)")]
		public GrapeCity.QuaveRen.Chart.Graphics.Line Line
		{
			get { return line; }
			set
			{
				GrapeCity.QuaveRen.Chart.Graphics.Line v = value;
				// A null line is replaced with a new default Line, so the getter never returns
				// null. Equals, GetHashCode and Clone rely on this.
				if (v == null)
					v = new GrapeCity.QuaveRen.Chart.Graphics.Line();
				// Line instances are compared here with the != operator, and a change notification
				// fires only when the line differs.
				if (line != v)
				{
					line = v;
					NotifyOnAnyPropertyChange(v);
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of the border's shadow.
		/// </summary>
		/// <value>The width of the border's shadow.</value>
		[RefreshProperties(RefreshProperties.All)]
		[SRDescription("Border_ShadowWeight")]
		[DefaultValue(0)]
		public int ShadowWeight
		{
			get { return shadowWeight; }
			set
			{
				// The valid range is 0 to 20 inclusive. Values outside it throw, and the field
				// keeps its old value. The constructors go through this setter, so they also
				// reject an out-of-range weight.
				if (value < MIN_SHADOWWEIGHT_VALUE || value > MAX_SHADOWWEIGHT_VALUE)
					throw new ArgumentException(SR.GetString("Exception_Argument_InvalidRange", new object[] { value, "ShadowWeight", MIN_SHADOWWEIGHT_VALUE, MAX_SHADOWWEIGHT_VALUE }), "ShadowWeight");
				if (shadowWeight != value)
				{
					shadowWeight = value;
					// Notification fires only on an actual change, so setting the same value again
					// does not mark the item dirty.
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the border's shadow color.
		/// </summary>
		/// <value>The border's shadow color.</value>
		[RefreshProperties(RefreshProperties.All)]
		[SRDescription("Border_ShadowColor")]
		[DefaultValue(typeof(System.Drawing.Color), "Gray")]
		public Color ShadowColor
		{
			get { return shadowColor; }
			set
			{
				// An empty colour is ignored without raising an error, so the shadow colour can
				// never be set to Color.Empty and keeps its previous value.
				if (value.IsEmpty || value.ToString().Length == 0)
					return;
				if (shadowColor != value)
				{
					shadowColor = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}
		#endregion

		#region Private members
		[NonSerialized]
		private Core.Objects.Border coreObj = null;
		[NonSerialized]
		private int curGeneration = 0;

		internal Core.Objects.Border getCoreBorder(int generation)
		{
	
			// The cached core border is rebuilt when the item is dirty, when nothing has been
			// cached yet, or when a nonzero generation differs from the one it was built for. A
			// generation of 0 never forces a rebuild by itself, so callers that pass 0 reuse
			// whatever was cached last.
			if ((this as IGraphItem).IsDirty ||
				coreObj == null ||
				((generation != 0) && (generation != curGeneration)))
			{
				coreObj = new Core.Objects.Border();
				// The core border receives the same Line instance, not a copy, so later edits to
				// the line's own settings reach the core border without a rebuild only if the line
				// marks this item dirty.
				coreObj.Line = line;
				coreObj.ShadowWeight = shadowWeight;
				coreObj.ShadowColor = ShadowColor;
				(this as IGraphItem).IsDirty = false;
				curGeneration = generation;
			}
			return coreObj;
		}
		#endregion

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>
		/// 	<see langword="true"/> if the specified object  is equal to the current object; otherwise, <see langword="false"/>.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (obj is Border)
			{
				Border b = (Border)obj;
				if (Line.Equals(b.Line))
					if (ShadowWeight.Equals(b.ShadowWeight))
						return ShadowColor.Equals(b.ShadowColor);
				return false;
			}
			else
				return base.Equals(obj);
		}

		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// </summary>
		public override int GetHashCode()
		{
			return Line.GetHashCode() ^ ShadowWeight.GetHashCode() ^ ShadowColor.GetHashCode();
		}

		/// <summary>
		/// A type converter to convert <see cref="Border"/> objects to other representation.
		/// </summary>
		[Browsable(false)]
		public class Converter : TxExpandableObjectConverter
		{
			/// <summary>
			/// Gets a collection of properties for this object.
			/// </summary>
			/// <param name="attributes">An array of attributes that describe the properties.</param>
			/// <returns>
			/// A collection of properties for this object.
			/// </returns>
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				PropertyDescriptorCollection pdc = base.GetProperties(context, value, attributes);
				// Sorting fixes the property-grid order to Line, then ShadowWeight, then
				// ShadowColor. Names missing from this list are placed after these three.
				pdc = pdc.Sort(new string[] { "Line", "ShadowWeight", "ShadowColor" });
				
				return pdc;
			}
			/// <summary>
			/// Determines whether this converter can convert an object to the specified type.
			/// </summary>
			/// <param name="sourceType">A <see cref="Type"/> that represents the type you want to convert from.</param>
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string))
					return true;
				return base.CanConvertFrom(context, sourceType);
			}

			/// <summary>
			/// Converts an string to a <see cref="Border"/> object.
			/// </summary>
			/// <param name="value">The string to convert.</param>
			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value is string)
					return Styling.StyleManager.GetValue(typeof(Border), (string)value);
				return base.ConvertFrom(context, culture, value);
			}

			/// <summary>
			/// Determines whether this converter can convert the object to the specified type.
			/// </summary>
			/// <param name="destinationType">A <see cref="Type"/> that represents the type you want to convert to.</param>
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				// Designer code generation needs an InstanceDescriptor, so that conversion is
				// always reported as possible.
				if (destinationType == typeof(InstanceDescriptor))
					return true;
				return base.CanConvertTo(context, destinationType);
			}

			/// <summary>
			/// Converts <see cref="Border"/> objects to other representations.
			/// </summary>
			/// <param name="value">The <see cref="Border"/> to convert.</param>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == null)
					throw new ArgumentNullException(nameof(destinationType));
				if (destinationType == typeof(string) && value != null)
					return Styling.StyleManager.GetName(value, null);
				if (destinationType == typeof(InstanceDescriptor) && value != null)
				{
					// When no suitable constructor is found, the request falls through to the base
					// converter rather than failing here.
					InstanceDescriptor result = Util.GetBestConstructor(value, typeof(Border));
					if (result != null)
						return result;
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
