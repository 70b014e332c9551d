/*
 * Holds the chart's lighting settings: a 3D source point, a light type and a directional ratio
 * limited to 0..1. The Type and DirectionalRatio setters validate their input and mark the light
 * dirty only when the value really changes. The Source setter attaches the point to this light as
 * a child. The nested converter edits a Light in the property grid: it uses a smaller property set
 * for Ambient lights, emits an InstanceDescriptor for designer code, and turns one string-table
 * value back into a default Light. Equals compares the three settings by value.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.InternalC;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Summary description for XLight.
	/// </summary>
	[TypeConverter(typeof(LightTypeConverter))]
	[Serializable]
	public sealed class Light : Item
	{
		#region Fields (3)

		private Point3d source;
		private LightType type;
		private float directionalRatio;

		#endregion Fields

		#region Constructors (2)

		/// <summary>
		/// Default constructor
		/// </summary>
		public Light() : this(new Point3d(10, 40, 20), LightType.Ambient, .5f)
		{
		}

		public Light(Point3d source, LightType type, float directionalRatio)
		{
			// Values go through the property setters, so an undefined type or a ratio outside 0..1
			// throws here too, and the source point is attached.
			Source = source;
			Type = type;
			DirectionalRatio = directionalRatio;
		}

		public Light(string xml) : this(xml, null)
		{

		}

		/// <summary>
		/// The default constructor runs first, so reading starts from source (10, 40, 20), Ambient
		/// and 0.5. Only the root element is read, and a null context is replaced by a read context
		/// built on the parsed document.
		/// </summary>
		public Light(string xml, GraphXmlSerializationContext context) : this()
		{
			var doc = new XmlDocument();
			doc.Load(new System.IO.StringReader(xml));
			FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}

		#endregion Constructors

		#region Methods (3)

		#region Public Methods (1)

		public override object Clone()
		{
			Light l = (Light)base.Clone();
			// The point is cloned so the copy does not share it, and the setter attaches the new
			// point to the copy.
			l.Source = (Point3d)source.Clone();
			return l;
		}

		#endregion Public Methods

		#region Protected Methods (1)

		protected override bool IsDirty => false;

		#endregion Protected Methods

		#endregion Methods

		#region Properties (3)

		// Public Properties (3) 

		/// <summary>
		/// Type of light, defines coloring of the chart
		/// </summary>
		[LocalizedDescription("Description_Light_Type"),
		DefaultValue(typeof(LightType), "Ambient"),
		RefreshProperties(RefreshProperties.All)]
		public LightType Type
		{
			get
			{
				return type;
			}
			set
			{
				// Values outside the enum, such as (LightType)99, are rejected before anything is
				// stored.
				if (!Enum.IsDefined(typeof(LightType), value))
					throw new InvalidEnumArgumentException(StringTable.GetString(35771), (int)value, typeof(LightType));
				// Assigning the current value sends no dirty notice.
				if (type != value)
				{
					type = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Source of the spatial light
		/// </summary>
		[LocalizedDescription("Description_Light_Source"),
		DefaultValue(typeof(Point3d), "10; 40; 20"),
		RefreshProperties(RefreshProperties.All)]
		public Point3d Source
		{
			get
			{
				return source;
			}
			set
			{
				// There is no equality check, so every assignment reattaches the point.
				source = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		/// <summary>
		/// Directional part of the spatial light
		/// </summary>
		[LocalizedDescription("Description_Light_DirectionalRatio"),
		DefaultValue(0.5f),
		RefreshProperties(RefreshProperties.All)]
		public float DirectionalRatio
		{
			get
			{
				return directionalRatio;
			}
			set
			{
				// The negated comparisons reject NaN as well as out-of-range values: 1.5 fails the
				// second test, NaN fails both, and 0 and 1 pass.
				if (!(value >= 0f) || !(value <= 1f))
					throw new ArgumentException(string.Format(strings.LocalizedText331, value, StringTable.GetString(35777), 0f, 1f), StringTable.GetString(35777));
				if (directionalRatio != value)
				{
					directionalRatio = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		#endregion Properties

		#region Nested Classes (1)

		[Browsable(false)]
		internal class LightTypeConverter : TxExpandableObjectConverter
		{
			#region Methods (5)

			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				var defaultPropertiesCollection = base.GetProperties(context, value, attributes);
				// For Ambient, the default descriptors are passed through the helper with two
				// names from the string table; other types get the full set. RefreshProperties.All
				// on Type makes the grid ask again when the type changes.
				if (((Light)value).Type == LightType.Ambient)
					return ConverterHelper.kng(defaultPropertiesCollection, StringTable.GetString(35792), StringTable.GetString(35801));
				return defaultPropertiesCollection;
			}

			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
					return true;
				return base.CanConvertTo(context, destinationType);
			}

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == (Type)null)
					throw new ArgumentNullException(StringTable.GetString(35816));
				// Any non-null value is shown as empty text.
				if (destinationType == typeof(string) && value != null)
					return "";
				if (destinationType == typeof(InstanceDescriptor) && value != null)
				{
					// When the helper returns null, base conversion is used.
					InstanceDescriptor id = ConverterHelper.knb(value, typeof(Light));
					if (id != null)
						return id;
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string))
					return true;
				return base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				// Only a string equal to this string-table entry yields a new default Light; any
				// other value goes to base conversion.
				if (value as string == StringTable.GetString(35832))
					return new Light();
				return base.ConvertFrom(context, culture, value);
			}

			#endregion Methods
		}

		#endregion Nested Classes

		public override bool Equals(object obj)
		{
			if (obj is Light o)
			{
				// Two lights are equal when source, type and directional ratio all match.
				return (Source.Equals(o.Source) && Type.Equals(o.Type) && DirectionalRatio.Equals(o.DirectionalRatio));
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
