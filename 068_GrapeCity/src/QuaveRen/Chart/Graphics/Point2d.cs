using System.IO;
using System.Xml.Serialization;
using System.ComponentModel.Design.Serialization;
using System;
using System.Globalization;
using System.Xml;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
	/// <summary>
	/// A chart point that can be edited in the property grid. Its converter turns it into "x;y"
	/// text and into an instance descriptor for generated code.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Point2dConverter))]
	public sealed class Point2d : Item
	{
		private float x;
		private float y;

		[RefreshProperties(RefreshProperties.All)]
		public float X
		{
			get
			{
				return x;
			}

			set
			{
				// The dirty flag is set only on a real change, so assigning the current value
				// leaves it untouched.
				if (x != value)
				{
					x = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		public float Y
		{
			get
			{
				return y;
			}

			set
			{
				if (y != value)
				{
					y = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		/// <summary>
		/// This override always reports false for the point itself.
		/// </summary>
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

		public Point2d() : this(0, 0) { }

		public Point2d(float x, float y)
		{
			this.X = x;
			this.Y = y;
		}

		public Point2d(System.Drawing.PointF p)
		{
			this.X = p.X;
			this.Y = p.Y;
		}

		public Point2d(string xml) : this(xml, null) { }

		/// <summary>
		/// Starts from (0, 0) through this(), then loads the root element of the parsed XML. If no
		/// context is given, a new FromXml context over the same document is created.
		/// </summary>
		public Point2d(string xml, GraphXmlSerializationContext context) : this()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(new StringReader(xml));
			this.FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}

		public override string ToString()
		{ 
			return string.Format(
				"{0}; {1}", this.x, this.y);
		}

		public override bool Equals(object obj)
		{
			if (obj is Point2d)
			{
				Point2d p = (Point2d)obj;
				// float.Equals is used, so NaN coordinates compare equal to NaN here. Objects that
				// are not a Point2d fall back to base equality.
				if (this.X.Equals(p.X) && this.Y.Equals(p.Y))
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

		public static bool operator ==(Point2d p1, Point2d p2)
		{
			// The null check comes first so a null left operand never calls Equals. Two nulls are
			// equal, and null against a point is not.
			if (object.ReferenceEquals(p1, null))
			{
				return object.ReferenceEquals(p2, null);
			}
			return p1.Equals(p2);
		}

		public static bool operator !=(Point2d p1, Point2d p2)
		{
			return !(p1 == p2);
		}

		public override int GetHashCode()
		{
			return this.X.GetHashCode() ^ this.Y.GetHashCode();
		}

		/// <summary>
		/// A null point throws here on the X access.
		/// </summary>
		public static implicit operator System.Drawing.PointF(Point2d p)
		{
			return new System.Drawing.PointF(p.X, p.Y);
		}

		/// <summary>
		/// Each conversion from PointF allocates a new Point2d.
		/// </summary>
		public static implicit operator Point2d(System.Drawing.PointF p)
		{
			return new Point2d(p);
		}

		/// <summary>
		/// The distance from the origin; for example (3, 4) gives 5.
		/// </summary>
		public float Length
		{
			get
			{
				return (float)Math.Sqrt(X * X + Y * Y);
			}
		}

		[Browsable(false)]
		internal sealed class Point2dConverter : TxExpandableObjectConverter {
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
					// Expects "x;y" with numbers in the given culture; for example "1.5;2" gives
					// (1.5, 2). Fewer than two parts throws, and extra parts are ignored.
					// float.Parse skips surrounding spaces, so ToString's "x; y" form reads back
					// too.
					string[] v = ((string) value).Split(';');
					return new Point2d(float.Parse(v[0], culture), float.Parse(v[1], culture));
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
				// Only InstanceDescriptor is added here; whether string is accepted is left to the
				// base converter.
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
						Point2d temp = (Point2d) value;
						// Written without a space, in the same culture that ConvertFrom parses
						// with.
						return temp.X.ToString(culture) + ";" + temp.Y.ToString(culture);
					}
				}
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) 
				{  
					if (value != null) 
					{
						// If no descriptor can be built, the call falls through to the base
						// converter.
						InstanceDescriptor id = ConverterHelper.CreateInstanceDescriptor(value, typeof(Point2d));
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
