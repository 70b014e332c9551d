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
	/// <summary>
	/// Light in scene
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Light.LightTypeConverter))]
	public sealed class Light : Item
	{
		#region TypeConverter
		[Browsable(false)]
		internal class LightTypeConverter : TxExpandableObjectConverter
		{
			/// <summary>
			/// Gets a collection of properties for the type of array specified by the value parameter.
			/// </summary>
			/// <param name="context"></param>
			/// <param name="value"></param>
			/// <param name="attributes"></param>
			/// <returns></returns>
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				PropertyDescriptorCollection res = base.GetProperties(context, value, attributes);
				// Ambient light has no position or direction, so two properties are hidden from
				// the property grid for that type.
				if (((Light)value).Type == LightType.Ambient)
				{
					return Rendering.InstanceDescriptorFactory.ExcludeProps(res, new[] { Rendering.ResourceStrings.GetString(31028), Rendering.ResourceStrings.GetString(31010) });
				}
				else
				{
					return res;
				}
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
					throw new ArgumentNullException(Rendering.ResourceStrings.GetString(31182));
				}
				// Any non-null light shows as an empty string in the designer, so the grid shows
				// no summary text.
				if (destinationType == typeof(String) && value != null)
					return "";
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value != null)
				{
					InstanceDescriptor idesc = Rendering.InstanceDescriptorFactory.GetInstanceDescriptorFromDefaultConstructor(value, typeof(Light));
					if (idesc != null)
						return idesc;
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
			/// <summary>
			/// Determines if conversion from specific type is supported by this converter.
			/// </summary>
			/// <param name="context">The ITypeDescriptorContext for this call.</param>
			/// <param name="sourceType"></param>
			/// <returns></returns>
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(String))
				{
					return true;
				}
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
				// Only one exact string yields a new default light; every other string falls to
				// the base converter.
				if ((value as string) == Rendering.ResourceStrings.GetString(31208))
					return new Light();
				return base.ConvertFrom(context, culture, value);
			}
		}
		#endregion

		GrapeCity.QuaveRen.Chart.Graphics.Point3d source;
		LightType type;
		float directionalRatio;

		/// <summary>
		/// Computed once per type: public instance properties without the non-serializable marker
		/// are what XML handles.
		/// </summary>
		static readonly PropertyInfo[] AllProperties = typeof(Light).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(pi => Attribute.GetCustomAttribute(pi, typeof(GraphXmlNonSerializableAttribute)) == null).ToArray();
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
			Light res = (Light)base.Clone();
			// Source is cloned and assigned through the setter so the copy owns its own point and
			// becomes its parent.
			res.Source = (GrapeCity.QuaveRen.Chart.Graphics.Point3d)source.Clone();
			return res;
		}

		#region IIGLight Members
		/// <summary>
		/// Always false: this object keeps no state that needs recalculation
		/// This method is not intended to be used by user code
		/// </summary>
		protected override bool IsDirty
		{
			get { return false; }
		}

		#endregion

		#region initialization
		/// <summary>
		/// Creates a new object with default values
		/// </summary>
		public Light()
			: this(new GrapeCity.QuaveRen.Chart.Graphics.Point3d(10f, 40f, 20f), LightType.Ambient, 0.5f)
		{
		}
		/// <summary>
		/// Creates a new object with specified  values
		/// </summary>
		/// <param name="type">Specifies type of light</param>
		/// <param name="source">Specifies source location coordinates</param>
		/// <param name="directionalRatio">Specifies a value of backlight relatively to head-on lighting</param>
		public Light(GrapeCity.QuaveRen.Chart.Graphics.Point3d source, LightType type, float directionalRatio)
		{
			Source = source;
			Type = type;
			DirectionalRatio = directionalRatio;
		}

		/// <summary>
		/// Deserializes object from XML.
		/// </summary>
		/// <param name="xml">XML string to parse</param>
		public Light(string xml)
			: this(xml, null)
		{
		}
		/// <summary>
		/// Deserializes object from XML.
		/// </summary>
		/// <param name="xml">XML string to parse</param>
		/// <param name="context">The context to use during deserialization</param>
		public Light(string xml, GraphXmlSerializationContext context)
			: this()
		{
			XmlDocument doc = new XmlDocument();
			// No resolver, so external entities and DTDs in the XML are not fetched.
			doc.XmlResolver = null;
			doc.Load(new StringReader(xml));
			// The defaults from this() stay for any property the XML omits. Only the document's
			// root element is read; a leading XML declaration is skipped.
			FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}
		#endregion

		/// <summary>
		/// Gets or sets the light type
		/// </summary>
		[Rendering.LocalizedDescription("Description_Light_Type")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(LightType), "Ambient")]
		public LightType Type
		{
			get { return type; }
			set
			{
				// Rejects casted integers outside the enum's defined members.
				if (!Enum.IsDefined(typeof(LightType), value))
					throw new InvalidEnumArgumentException(Rendering.ResourceStrings.GetString(31078), (int)value, typeof(LightType));
				if (type != value)
				{
					type = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the location of the source
		/// </summary>
		[Rendering.LocalizedDescription("Description_Light_Source")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(GrapeCity.QuaveRen.Chart.Graphics.Point3d), "10; 40; 20")]
		public GrapeCity.QuaveRen.Chart.Graphics.Point3d Source
		{
			get { return source; }
			set
			{ 
				source = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		/// <summary>
		/// Gets or sets the value of backlight relatively to head-on lighting [0;1]
		/// </summary>
		[Rendering.LocalizedDescription("Description_Light_DirectionalRatio")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(0.5f)]
		public float DirectionalRatio
		{
			get { return directionalRatio; }
			set
			{
				// Written as negated comparisons so NaN also fails; the range is 0 to 1 inclusive.
				if (!(value >= 0f) || !(value <= 1f))
					throw new ArgumentException(String.Format(Globalization.strings.LocalizedString331, value, Rendering.ResourceStrings.GetString(30988), 0f, 1f), Rendering.ResourceStrings.GetString(30988));
				// Equal values do not mark the owner dirty.
				if (directionalRatio != value)
				{
					directionalRatio = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Returns a value indicating whether this instance is equal to a specified object.
		/// </summary>
		/// <param name="obj">An <see cref="System.Object"/> to compare to this instance.</param>
		/// <returns><see langword="true"/> if obj is a Light with the same source, type and directional ratio; otherwise, <see langword="false"/>.</returns>
		public override bool Equals(object obj)
		{
			if (obj is Light)
			{
				Light toCompare = (Light)obj;
				if (!this.Source.Equals(toCompare.Source))
					return false;
				if (!this.Type.Equals(toCompare.Type))
					return false;
				if (!this.DirectionalRatio.Equals(toCompare.DirectionalRatio))
					return false;
				return true;
			}
			return base.Equals(obj);
		}
		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Uses the base hash although Equals compares the values.
			return base.GetHashCode();
		}
	}
}
