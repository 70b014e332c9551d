using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.Styling;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// The <b>PlaneItem</b> class implements XY plane  (type of a surface).
	/// </summary>
#pragma warning disable CA1710,CA1711 // Identifiers should have correct suffix
	[Serializable]
#pragma warning restore CA1710,CA1711 // Identifiers should have correct suffix
	[Editor("GrapeCity.QuaveRen.Chart.Win.Editors.StyleEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[TypeConverter(typeof(PlaneItemConverter))]
	public sealed class PlaneItem : MouseEnabledItem
	{
		#region Fields

		/// <summary>
		/// Width is a percentage, so the setter accepts only 0 to 100 inclusive.
		/// </summary>
		private const float MIN_WIDTH_VALUE = 0;
		private const float MAX_WIDTH_VALUE = 100;

		private Backdrop backdrop;
		private bool visible;
		private float width;

		/// <summary>
		/// The cached render element and the depth it was built for are not serialized and are
		/// rebuilt on demand.
		/// </summary>
		[NonSerialized] private AxisSpanAnnotation _visualItem;
		[NonSerialized] private int _lastZ;

		#endregion

		#region Constructors

		public override object Clone()
		{
			var planeItem = (PlaneItem)base.Clone();
			// The backdrop is cloned and reassigned through the property so the copy owns its own
			// backdrop attached to the copy, not one shared with the source.
			planeItem.Backdrop = (Backdrop)Backdrop.Clone();
			// Clearing the cache forces the clone to build its own render element instead of
			// reusing the source's.
			planeItem._visualItem = null;
			planeItem._lastZ = 0;
			return planeItem;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlaneItem"/>  class.
		/// </summary>
		public PlaneItem() : this(new Backdrop(), true, 0F)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlaneItem"/> class using specified <paramref name="antiAliasMode"/> antialiasing mode.
		/// </summary>
		/// <param name="antiAliasMode"><see cref="AntiAliasMode"/> value.</param>
		public PlaneItem(AntiAliasMode antiAliasMode) : this(new Backdrop(), true, 0F, antiAliasMode)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlaneItem"/> class that has specified <paramref name="backdrop"/>.
		/// </summary>
		/// <param name="backdrop">Backdrop object which represents the back area of the plane.</param>
		public PlaneItem(Backdrop backdrop) : this(backdrop, true, 0F)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlaneItem"/> class that has specified <paramref name="backdrop"/> and <paramref name="antiAliasMode"/> antialiasing mode.
		/// </summary>
		/// <param name="backdrop">Backdrop object which represents the back area of the plane.</param>
		/// <param name="antiAliasMode"><see cref="AntiAliasMode"/> value.</param>
		public PlaneItem(Backdrop backdrop, AntiAliasMode antiAliasMode) : this(backdrop, true, 0F, antiAliasMode)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlaneItem"/> class that has specified <paramref name="backdrop"/> and <paramref name="width"/> relative width in percents.
		/// </summary>
		/// <param name="backdrop">Backdrop object which represents the back area of the plane.</param>
		/// <param name="width">The width parameter in percents specifies the depth of representation in the 3D form.</param>
		public PlaneItem(Backdrop backdrop, float width) : this(backdrop, true, width)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlaneItem"/> class that has specified <paramref name="backdrop"/> and <paramref name="width"/> relative width in percents using specified <paramref name="antiAliasMode"/> antialiasing mode.
		/// </summary>
		/// <param name="backdrop">Backdrop object which represents the back area of the plane.</param>
		/// <param name="width">The width parameter in percents specifies the depth of representation in the 3D form.</param>
		/// <param name="antiAliasMode"><see cref="AntiAliasMode"/> value.</param>
		public PlaneItem(Backdrop backdrop, float width, AntiAliasMode antiAliasMode) : this(backdrop, true, width, antiAliasMode)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlaneItem"/> class that has specified <paramref name="backdrop"/>, <paramref name="visible"/> visibility and <paramref name="width"/> relative width in percents.
		/// </summary>
		/// <param name="backdrop">Backdrop object which represents the back area of the plane.</param>
		/// <param name="visible">Indicates whether the object is visible or not.</param>
		/// <param name="width">The width parameter in percents specifies the depth of representation in the 3D form.</param>
		public PlaneItem(Backdrop backdrop, bool visible, float width)
		{
			// Assigning through the properties validates Width, attaches the backdrop and marks
			// the item dirty; a null backdrop throws here.
			Backdrop = backdrop;
			Visible = visible;
			Width = width;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlaneItem"/> class that has specified <paramref name="backdrop"/>, <paramref name="visible"/> visibility and <paramref name="width"/> relative width in percents using specified <paramref name="antiAliasMode"/> antialiasing mode.
		/// </summary>
		/// <param name="backdrop">Backdrop object which represents the back area of the plane.</param>
		/// <param name="visible">Indicates whether the object is visible or not.</param>
		/// <param name="width">The width parameter in percents specifies the depth of representation in the 3D form.</param>
		/// <param name="antiAliasMode"><see cref="AntiAliasMode"/> value.</param>
		public PlaneItem(Backdrop backdrop, bool visible, float width, AntiAliasMode antiAliasMode) : base(antiAliasMode)
		{
			Backdrop = backdrop;
			Visible = visible;
			Width = width;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlaneItem"/> class that has specified <paramref name="antiAliasMode"/> antialiasing mode, <paramref name="backdrop"/>, <paramref name="visible"/> visibility, <paramref name="width"/> relative width in percents and <paramref name="contextMenu"/> contextual menu object.
		/// </summary>
		/// <param name="antiAliasMode"><see cref="AntiAliasMode"/> value.</param>
		/// <param name="backdrop">Backdrop object which represents the back area of the plane.</param>
		/// <param name="visible">Indicates whether the object is visible or not.</param>
		/// <param name="width">The width parameter in percents specifies the depth of representation in the 3D form.</param>
		/// <param name="contextMenu">Indicates the contextual menu object.</param>
		public PlaneItem(AntiAliasMode antiAliasMode, Backdrop backdrop, bool visible, float width, object contextMenu)
			: base(antiAliasMode)
		{
			// Like the other constructors, this one goes through the properties, so Width is
			// range-checked and the backdrop is given this item as parent.
			Backdrop = backdrop;
			Visible = visible;
			Width = width;
			ContextMenu = contextMenu;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlaneItem"/> class using the specified <paramref name="xml"/> string.
		/// </summary>
		/// <param name="xml">String that represents the values for each property in a single object represented in XML format.</param>
		public PlaneItem(string xml) : this(xml, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlaneItem"/> class using the specified <paramref name="xml"/> string and <paramref name="context"/>.
		/// </summary>
		/// <param name="xml">String that represents the values for each property in a single object represented in XML format.</param>
		/// <param name="context">Information about graph XML serialization.</param>
		public PlaneItem(string xml, GraphXmlSerializationContext context) : this()
		{
			var xmlDoc = new XmlDocument { XmlResolver = null };
			xmlDoc.Load(new System.IO.StringReader(xml));

			// When no context is given, one for reading from this document is created so FromXml
			// always has a context.
			FromXml(xmlDoc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, xmlDoc, true, false));
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the width of the PlaneItem object represented as a percent of the overall value.
		/// </summary>
		[LocalizedDescription("Description_Wall_Width")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(0f)]
		public float Width
		{
			get => width;
			set
			{
				// Out-of-range values throw before anything changes; equal values leave the item
				// clean.
				if (value < MIN_WIDTH_VALUE || value > MAX_WIDTH_VALUE)
				{
					throw new ArgumentException(string.Format(Globalization.strings.LocalizedText331, value, nameof(Width), MIN_WIDTH_VALUE, MAX_WIDTH_VALUE), nameof(Width));
				}

				if (width != value)
				{
					width = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		/// <summary>
		/// The <b>Backdrop</b> represents the backdrop of the <see cref="PlaneItem"/> object.
		/// </summary>
		[LocalizedDescription("Description_Wall_Backdrop")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Backdrop), "(Default)")]
		public Backdrop Backdrop
		{
			get => backdrop;
			set
			{
				// The new backdrop gets this item as its parent; the item is not marked dirty
				// here.
				backdrop = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="PlaneItem"/> object is visible or not.
		/// </summary>
		[LocalizedDescription("Description_Wall_Visible")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(true)]
		public bool Visible
		{
			get => visible;
			set
			{
				// Marks dirty even when the value is unchanged, forcing the next BuildRenderItem
				// to rebuild.
				visible = value;
				((IGraphItem)this).IsDirty = true;
			}
		}

		/// <summary>
		/// Gets visual element of <see cref="PlaneItem"/> object.
		/// </summary>
		/// <param name="zFactor">Forward direction value of the chart.</param>
		/// <param name="depthFactor">Depth direction value of the chart.</param>
		/// <param name="chartSeriesZDepth">Depth factor by Z axis.</param>
		internal AxisSpanAnnotation BuildRenderItem(AxisBase2 zFactor, AxisBase2 depthFactor, int chartSeriesZDepth)
		{
			// Rebuilds when dirty, on first use, or when a nonzero depth differs from the last
			// one; a depth of 0 reuses the cached element whatever depth built it.
			if (((IGraphItem)this).IsDirty || _visualItem == null || (chartSeriesZDepth != 0 && chartSeriesZDepth != _lastZ))
			{
				_visualItem = new AxisSpanAnnotation(zFactor, depthFactor);
				_visualItem.IsVisible = Visible;
				_visualItem.Backdrop = (BackdropElement)this.Backdrop.Draw(chartSeriesZDepth);
				_visualItem.Spacing = Width;
				if (((IMouseEnabled)this).NeedMouseHandling())
				{
					((MouseAwareElement)_visualItem).MouseHandler = this;
				}
				((IGraphItem)this).IsDirty = false;
				// Recorded only on rebuild so the next call can tell whether depth changed.
				_lastZ = chartSeriesZDepth;
				HookCustomDrawing(_visualItem);
			}
			// Applied on every call, so anti-alias changes reach the cached element without a
			// rebuild.
			ApplyAntiAliasMode(_visualItem);
			return _visualItem;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Determines if PlaneItem objects are equal.
		/// </summary>
		/// <param name="obj">PlaneItem object.</param>
		/// <returns>True if PlaneItem objects are equal.</returns>
		public override bool Equals(object obj)
		{
			if (obj is PlaneItem other)
			{
				return AASettingsEqual(other) &&
				       Backdrop.Equals(other.Backdrop) &&
				       Visible.Equals(other.Visible) &&
				       Width.Equals(other.Width) &&
				       ContextMenu == other.ContextMenu;
			}
			// Non-PlaneItem objects fall back to the base comparison.
			return base.Equals(obj);
		}
		/// <inheritdoc />
		public override int GetHashCode() => Backdrop.GetHashCode() ^ Visible.GetHashCode() ^ Width.GetHashCode();

		/// <summary>
		/// A plane is drawn through BuildRenderItem, so the base 3D tool entry points throw.
		/// </summary>
		internal override ElementBase Draw(int zDepth) => throw new InvalidOperationException(SR.Exception_CantCallMouseHandlingProperty);

		internal override ElementBase DrawCore(int zDepth) => throw new InvalidOperationException(SR.Exception_CantCallBackdropEffectsProperty);

		#endregion

		#region Nested classes

		[Browsable(false)]
		internal class PlaneItemConverter : TxExpandableObjectConverter
		{
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) =>
				base.GetProperties(context, value, attributes).Sort(new[] { nameof(Width), nameof(Backdrop) , nameof(Visible) });

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string))
				{
					return true;
				}
				return base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value is string)
				{
					// Text names a style, and the StyleManager resolves it to a PlaneItem.
					return StyleManager.GetValue(typeof(PlaneItem), (string)value);
				}
				return base.ConvertFrom(context, culture, value);
			}

			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == null)
				{
					throw new ArgumentNullException(nameof(destinationType));
				}
				// The string form is the style name, pairing with ConvertFrom.
				if (destinationType == typeof(string) && value != null) { return StyleManager.GetName(value, null); }
				if (destinationType == typeof(InstanceDescriptor) && value != null)
				{
					// Falls through to the base converter when no instance descriptor can be
					// built.
					InstanceDescriptor instanceDescriptor = ConverterHelper.CreateInstanceDescriptor(value, typeof(PlaneItem));
					if (instanceDescriptor != null)
					{
						return instanceDescriptor;
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
		#endregion
	}
}
