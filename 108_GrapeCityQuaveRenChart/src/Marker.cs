using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace GrapeCity.QuaveRen.Chart
{
	#region Marker
	/// <summary>
	/// Stores point marker parameters
	/// </summary>
	[TypeConverter(typeof(Marker.MarkerTypeConverter))]
	[Editor("GrapeCity.QuaveRen.Chart.Win.Editors.StyleEditor, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[Serializable]
	public sealed class Marker : MouseEnabledItem
	{
		/// <summary>
		/// Size and factor bounds; for example Size 500 is accepted and 501 throws.
		/// </summary>
		const float MinSizeValue = 0;
		const float MaxSizeValue = 500;
		const float MinFactorValue = 0;
		const float MaxFactorValue = 100;

		#region TypeConverter
		[Browsable(false)]
		internal sealed class MarkerTypeConverter : TxExpandableObjectConverter
		{
			/// <summary>
			/// Determines if conversion from a specific type is supported by this converter.
			/// </summary>
			/// <param name="context">The ITypeDescriptorContext for this call.</param>
			/// <param name="sourceType"></param>
			/// <returns></returns>
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string)) { return true; }
				return base.CanConvertFrom(context, sourceType);
			}

			/// <summary>
			/// Converting from specific type to object type
			/// </summary>
			/// <param name="context"></param>
			/// <param name="culture"></param>
			/// <param name="value"></param>
			/// <returns></returns>
			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value is string)
				{
					// Strings are looked up as named styles, so the designer text is a style name
					// rather than the property values.
					return Styling.StyleManager.GetValue(typeof(Marker), (string)value);
				}
				return base.ConvertFrom(context, culture, value);
			}

			/// <summary>
			/// Determines if converting to a specific type is supported by this converter.
			/// </summary>
			/// <param name="context">The ITypeDescriptorContext for this call.</param>
			/// <param name="destinationType"></param>
			/// <returns></returns>
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				{
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

			/// <summary>
			/// Converting to specific type
			/// </summary>
			/// <param name="context"></param>
			/// <param name="culture"></param>
			/// <param name="value"></param>
			/// <param name="destinationType"></param>
			/// <returns></returns>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == null)
				{
					throw new ArgumentNullException(Rendering.ResourceStrings.GetString(31137));
				}
				if (destinationType == typeof(String) && value != null)
					return Styling.StyleManager.GetName(value, null);
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value != null)
				{
					InstanceDescriptor idesc = Rendering.InstanceDescriptorFactory.GetInstanceDescriptorFromDefaultConstructor(value, typeof(Marker));
					if (idesc != null)
						return idesc;
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
		#endregion

		int size;
		MarkerStyle style;
		GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop;
		GrapeCity.QuaveRen.Chart.Graphics.Line line;
		LabelInfo label;
		[NonSerialized]
		Rendering.DataPointMarker res;
		[NonSerialized]
		int virtualPointIndex;

		static readonly PropertyInfo[] AllProperties = typeof(Marker).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(pi => Attribute.GetCustomAttribute(pi, typeof(GraphXmlNonSerializableAttribute)) == null).ToArray();
		internal override PropertyInfo[] GetXmlProperties(GraphXmlSerializationContext context)
		{
			return AllProperties;
		}

		/// <summary>
		/// Clone this object
		/// </summary>
		/// <returns>Cloned object</returns>
		public override object Clone()
		{
			Marker res = (Marker)base.Clone();
			// Child objects are deep-copied through the setters so the clone becomes their parent.
			// The cached render data and point index are reset, so the first BuildRenderSettings
			// on the clone rebuilds.
			res.Backdrop = (GrapeCity.QuaveRen.Chart.Graphics.Backdrop)backdrop.Clone();
			res.Line = (GrapeCity.QuaveRen.Chart.Graphics.Line)line.Clone();
			res.Label = (LabelInfo)label.Clone();
			res.res = null;
			res.virtualPointIndex = 0;
			return res;
		}

		#region initialization
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public Marker()
			: this(10, MarkerStyle.Triangle, new GrapeCity.QuaveRen.Chart.Graphics.Backdrop(), new GrapeCity.QuaveRen.Chart.Graphics.Line(), new LabelInfo())
		{
		}

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public Marker(GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode antiAliasMode)
			: this(5, MarkerStyle.Triangle, new GrapeCity.QuaveRen.Chart.Graphics.Backdrop(), new GrapeCity.QuaveRen.Chart.Graphics.Line(), new LabelInfo(), antiAliasMode)
		{
		}

		/// <summary>
		/// Initialised here because only one constructor sets it; the others keep 1.
		/// </summary>
		float labelDistanceFactor = 1;

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="size">Size of marker in pixels</param>
		/// <param name="style">Marker style</param>
		/// <param name="backdrop">Backdrop style</param>
		/// <param name="line">Border line object</param>
		/// <param name="label">Data point's label object</param>
		public Marker(int size, MarkerStyle style, GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop, GrapeCity.QuaveRen.Chart.Graphics.Line line, LabelInfo label)
		{
			Size = size;
			Style = style;
			Backdrop = backdrop;
			Line = line;
			Label = label;
		}

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="size">Size of marker in pixels</param>
		/// <param name="style">Marker style</param>
		/// <param name="backdrop">Backdrop style</param>
		/// <param name="line">Border line object</param>
		/// <param name="label">Data point's label object</param>
		/// <param name="labelDistanceFactor">Label distance</param>
		public Marker(int size, MarkerStyle style, GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop, GrapeCity.QuaveRen.Chart.Graphics.Line line, LabelInfo label, float labelDistanceFactor)
		{
			Size = size;
			Style = style;
			Backdrop = backdrop;
			Line = line;
			Label = label;
			LabelDistanceFactor = labelDistanceFactor;
		}

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="size">Size of marker in pixels</param>
		/// <param name="style">Marker style</param>
		/// <param name="backdrop">Backdrop style</param>
		/// <param name="line">Border line object</param>
		/// <param name="label">Data point's label object</param>
		/// <param name="antiAliasMode">Specifies how to apply antialiasing to the chart</param>
		public Marker(int size, MarkerStyle style, GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop, GrapeCity.QuaveRen.Chart.Graphics.Line line, LabelInfo label, GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode antiAliasMode)
			: base(antiAliasMode)
		{
			Size = size;
			Style = style;
			Backdrop = backdrop;
			Line = line;
			Label = label;
		}

		/// <summary>
		/// Deserializes object from XML.
		/// </summary>
		/// <param name="xml">XML string to parse</param>
		public Marker(string xml)
			: this(xml, null)
		{
		}
		/// <summary>
		/// Deserializes object from XML.
		/// </summary>
		/// <param name="xml">XML string to parse</param>
		/// <param name="context">The context to use during deserialization</param>
		public Marker(string xml, GraphXmlSerializationContext context)
			: this()
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(new StringReader(xml));
			FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}
		#endregion

		/// <summary>
		/// Gets or sets marker's bounding rectangle size in range [0;500]
		/// </summary>
		[Rendering.LocalizedDescription("Description_Marker_Size")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(10)]
		public int Size
		{
			get { return size; }
			set
			{
				// Size is compared against the float bounds; 0 and 500 are both allowed.
				if (value < MinSizeValue || value > MaxSizeValue)
					throw new ArgumentException(String.Format(Globalization.strings.LocalizedString331, value, Rendering.ResourceStrings.GetString(31122), MinSizeValue, MaxSizeValue), Rendering.ResourceStrings.GetString(31122));
				if (size != value)
				{
					size = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the style of the marker
		/// </summary>
		[Rendering.LocalizedDescription("Description_Marker_Style")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(MarkerStyle), "Triangle")]
		public MarkerStyle Style
		{
			get { return style; }
			set
			{
				if (!Enum.IsDefined(typeof(MarkerStyle), value))
					throw new InvalidEnumArgumentException(Rendering.ResourceStrings.GetString(31113), (int)value, typeof(MarkerStyle));
				if (style != value)
				{
					style = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}
		/// <summary>
		/// Gets or sets the backdrop of the marker.
		/// </summary>
		[Rendering.LocalizedDescription("Description_Marker_Backdrop")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(GrapeCity.QuaveRen.Chart.Graphics.Backdrop), "(Default)")]
		public GrapeCity.QuaveRen.Chart.Graphics.Backdrop Backdrop
		{
			get { return backdrop; }
			set
			{
				backdrop = value;
				((IGraphItem)value).AttachParent(this);
			}
		}
		/// <summary>
		/// Gets or sets shape border line in pixels
		/// </summary>
		[Rendering.LocalizedDescription("Description_Marker_Line")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(GrapeCity.QuaveRen.Chart.Graphics.Line), "(Default)")]
		public GrapeCity.QuaveRen.Chart.Graphics.Line Line
		{
			get { return line; }
			set 
			{
				line = value;
				((IGraphItem)value).AttachParent(this);
			}
		}
		/// <summary>
		/// Gets the label assosiated with the marker.
		/// </summary>
		[Rendering.LocalizedDescription("Description_Marker_Label")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(LabelInfo), "(Default)")]
		public LabelInfo Label
		{
			get { return label; }
			set
			{
				label = value;
				((IGraphItem)value).AttachParent(this);
			}
		}
		/// <summary>
		/// Gets or sets the distance factor of label from data point -- value in range [0;100]
		/// </summary>
		[Rendering.LocalizedDescription("Description_Marker_LabelDistanceFactor")]
		[DefaultValue(1f)]
		[RefreshProperties(RefreshProperties.All)]
		public float LabelDistanceFactor
		{
			get { return labelDistanceFactor; }
			set
			{
				if (value < MinFactorValue || value > MaxFactorValue)
					throw new ArgumentOutOfRangeException(String.Format(Globalization.strings.LocalizedString331, value, Rendering.ResourceStrings.GetString(31109), MinFactorValue, MaxFactorValue), Rendering.ResourceStrings.GetString(31109));
				if (labelDistanceFactor != value)
				{
					labelDistanceFactor = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		#region IIGMarker implementation
		/// <summary>
		/// Builds the rendering settings of the marker for the given point
		/// </summary>
		internal override Rendering.ElementBase BuildRenderSettings(int pointIndex)
		{
			if (((IGraphItem)this).IsDirty || res == null || (pointIndex != 0 && pointIndex != virtualPointIndex))
			{
				res = new Rendering.DataPointMarker();
				res.Size = size;
				// The cast relies on MarkerStyle and the rendering MarkerType sharing numeric
				// values.
				res.Shape = (Rendering.DataPointMarker.MarkerType)style;
				res.Fill = (Rendering.BackdropElement)backdrop.GetIIBackdrop(pointIndex);
				res.Outline = line;
				res.Label = (Rendering.ILabelSettings)label.BuildRenderSettings(pointIndex);
				res.Scale = LabelDistanceFactor;
				res.Enabled = true;
				if (((IMouseEnabled)this).NeedMouseHandling())
					res.holder = this;
				((IGraphItem)this).IsDirty = false;
				virtualPointIndex = pointIndex;
			}
			// The mouse id is set on every call, including cache hits.
			SetMouseId(res);
			return res;
		}
		#endregion

		/// <summary>
		/// Returns a value indicating whether this instance is equal to a specified object.
		/// </summary>
		/// <param name="obj">An <see cref="System.Object"/> to compare to this instance.</param>
		/// <returns><see langword="true"/> if obj is a Marker with the same settings; otherwise, <see langword="false"/>.</returns>
		public override bool Equals(object obj)
		{
			if (obj is Marker)
			{
				Marker toCompare = (Marker)obj;
				// Anti-alias settings count toward equality, though they are left out of the hash.
				if (!this.AASettingsEqual(toCompare))
					return false;
				if (!this.Size.Equals(toCompare.Size))
					return false;
				if (!this.LabelDistanceFactor.Equals(toCompare.LabelDistanceFactor))
					return false;
				if (this.Style.Equals(toCompare.Style) && this.Backdrop.Equals(toCompare.Backdrop) && this.Line.Equals(toCompare.Line) && this.Label.Equals(toCompare.Label))
					return true;
				return false;
			}
			return base.Equals(obj);
		}
		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return this.Size.GetHashCode() ^ this.Style.GetHashCode() ^ this.Backdrop.GetHashCode() ^ this.Line.GetHashCode() ^ this.Label.GetHashCode() ^ this.LabelDistanceFactor.GetHashCode();
		}
	}
	#endregion
}
