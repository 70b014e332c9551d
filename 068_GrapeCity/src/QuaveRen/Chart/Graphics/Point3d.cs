/*
 * Holds a chart point in three dimensions whose coordinates are each kept within ±1e20 by the
 * property setters. Every constructor and the string converter assign through X, Y and Z, so any
 * of them throws ArgumentException on a larger magnitude. A setter that changes a value marks the
 * item dirty through the IGraphItem interface. Points can also be loaded from an XML string via
 * FromXml, compared by coordinates, and turned into an OrientationKind vector for rendering. The
 * nested converter turns them into and out of "x;y;z" text, and can also produce an
 * InstanceDescriptor.
 */
using System.IO;
using System.Xml.Serialization;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
	[Serializable]
	[TypeConverter(typeof(Point3dConverter))]
	public sealed class Point3d : Item
	{
		/// <summary>
		/// Bound on the absolute value of every coordinate. The comparison is strict, so exactly
		/// 1e20 or -1e20 is accepted.
		/// </summary>
		private const float MAX_COORDINATE_VALUE = 1e20f;
		private float x;
		private float y;
		private float z;

		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(0f)]
		public float X
		{
			get
			{
				return x;
			}

			set
			{
				// Checked before the change test, so an out-of-range value throws even when the
				// field would not change, and the field keeps its old value.
				if (Math.Abs(value) > MAX_COORDINATE_VALUE)
				{
					throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, "Invalid MaxScrollValue - Value '{0}' is not valid for '{1}'. '{1}' should not be greater then {2}", value, "X", MAX_COORDINATE_VALUE), "X");
				}
				// Only a real change marks the item dirty; assigning the current value again
				// leaves the flag as it was.
				if (x != value)
				{
					x = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(0f)]
		public float Y
		{
			get
			{
				return y;
			}

			set
			{
				if (Math.Abs(value) > MAX_COORDINATE_VALUE)
				{
					throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, "Invalid MaxScrollValue - Value '{0}' is not valid for '{1}'. '{1}' should not be greater then {2}", value, "Y", MAX_COORDINATE_VALUE), "Y");
				}
				if (y != value)
				{
					y = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(500f)]
		public float Z
		{
			get
			{
				return z;
			}

			set
			{
				if (Math.Abs(value) > MAX_COORDINATE_VALUE)
				{
					throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, "Invalid MaxScrollValue - Value '{0}' is not valid for '{1}'. '{1}' should not be greater then {2}", value, "Z", MAX_COORDINATE_VALUE), "Z");
				}
				if (z != value)
				{
					z = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		protected override bool IsDirty
		{
			get
			{
				return false;
			}
		}

		public override object Clone()
		{
			return base.Clone();
		}

		/// <summary>
		/// Z starts at 500, matching the DefaultValue attribute on Z, while X and Y start at 0.
		/// </summary>
		public Point3d() : this(0, 0, 500) { }

		public Point3d(float x, float y, float z)
		{
			this.X = x;
			this.Y = y;
			this.Z = z;
		}

		public Point3d(string xml) : this(xml, null) { }

		/// <summary>
		/// Chains to the default constructor first, so any coordinate the XML does not set stays at
		/// (0, 0, 500). Without a context, a new FromXml context over the same document is created.
		/// </summary>
		public Point3d(string xml, GraphXmlSerializationContext context) : this()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(new StringReader(xml));
			this.FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}

		public override string ToString()
		{ 
			return string.Format("{0}; {1}; {2}", this.x, this.y, this.z);
		}

		public override bool Equals(object obj)
		{
			if (obj is Point3d)
			{
				var p = (Point3d)obj;
				// float.Equals is used rather than ==, so two points with NaN in the same
				// coordinate compare equal.
				if (this.X.Equals(p.X) && this.Y.Equals(p.Y) && this.Z.Equals(p.Z))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return base.Equals(obj);
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Copies the three coordinates into a new OrientationKind value; later changes to this
		/// point do not reach the vector.
		/// </summary>
		internal OrientationKind ToVector3()
		{
			return new OrientationKind(X, Y, Z);
		}

		[Browsable(false)]
		internal sealed class Point3dConverter : TxExpandableObjectConverter {
			/// <summary>
			/// Overrides the CanConvertFrom method of TypeConverter.
			/// The ITypeDescriptorContext interface provides the context for the
			/// conversion. Typically, this interface is used at design time to 
			/// provide information about the design-time container.
			/// </summary>
			public override bool CanConvertFrom(ITypeDescriptorContext context, 
				Type sourceType) 
			{
				if (sourceType == typeof(string)) 
				{
					return true;
				}
				return base.CanConvertFrom(context, sourceType);
			}

			// Overrides the ConvertFrom method of TypeConverter.
			public override object ConvertFrom(ITypeDescriptorContext context, 
				CultureInfo culture, object value) 
			{
				if (value as string != null) 
				{
					// Splits on ';' only, and each part is parsed by float.Parse in the given
					// culture. Fewer than three parts throws IndexOutOfRangeException, and parts
					// after the third are ignored.
					string[] v = ((string) value).Split(';');
					// Goes through the validating constructor, so "1;2;3" gives (1, 2, 3), while a
					// part above 1e20 throws ArgumentException.
					return new Point3d(float.Parse(v[0], culture), float.Parse(v[1], culture), float.Parse(v[2], culture));
				}
				return base.ConvertFrom(context, culture, value);
			}

			/// <summary>
			/// Overrides the CanConvertTo method of TypeConverter.
			/// The ITypeDescriptorContext interface provides the context for the
			/// conversion. Typically, this interface is used at design time to 
			/// provide information about the design-time container.
			/// </summary>
			public override bool CanConvertTo(ITypeDescriptorContext context, 
				Type destinationType) 
			{				
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) 
				{
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

			/// <summary>
			/// Overrides the ConvertTo method of TypeConverter.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, 
				CultureInfo culture, object value, Type destinationType) 
			{
				if (destinationType == null) 
				{
					throw new ArgumentNullException("destinationType");
				}
				if (destinationType == typeof(string)) 
				{
					if (value != null) 
					{
						Point3d temp = (Point3d) value;
						// Writes no spaces, unlike ToString. For example (1.5, 2, 500) with the
						// invariant culture gives "1.5;2;500", which ConvertFrom reads back.
						return temp.X.ToString(culture) + ";" + temp.Y.ToString(culture) + ";" + temp.Z.ToString(culture);
					}
				}
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) 
				{  
					if (value != null) 
					{
						// If the helper yields no descriptor, control falls through to the base
						// converter.
						InstanceDescriptor id = ConverterHelper.CreateInstanceDescriptor(value, typeof(Point3d));
						if (id != null) 
						{
							return id;
						}
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
