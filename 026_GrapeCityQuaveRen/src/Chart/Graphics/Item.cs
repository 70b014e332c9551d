/*
 * Serializable chart values: Line holds a colour, weight and dash style, and Point2d holds two
 * float coordinates. Each setter compares the new value with the old one and, only on a change,
 * stores it and raises IsDirty through IGraphItem. Both types can be built from an XML string:
 * defaults are set first, then the root element goes to FromXml. Nested TypeConverters turn values
 * into and out of strings and InstanceDescriptors; Line strings go through StyleManager, while
 * Point2d uses an "X; Y" form.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel.Design.Serialization;
using GrapeCity.QuaveRen.Chart.Styling;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
	#region Line
	[
	Editor(typeof(StyleEditor), typeof(UITypeEditor)),
	TypeConverter(typeof(Converter))
	]
	[Serializable()]
	public sealed class Line : Item
	{
		/// <summary>
		/// Weight is an int but is compared against these float bounds, so valid weights run from 0
		/// to 20 inclusive.
		/// </summary>
		private const float MIN_WEIGHT_VALUE = 0f;
		private const float MAX_WEIGHT_VALUE = 20.0f;

		#region Fields

		private Color _color;
		private int _weight;
		private LineStyle _lineStyle;

		#endregion

		#region Properties

		[
		SRDescription("LineColor"),
		DefaultValue(typeof(Color), "Black"),
		RefreshProperties(RefreshProperties.All)
		]
		public Color Color
		{
			get { return _color; }
			set
			{
				// Empty colours are ignored and the field keeps its previous value, so a Line
				// built with Color.Empty keeps the default, empty Color.
				if (value.IsEmpty || value.ToString().Length == 0)
				{
					return;
				}
				if (_color != value)
				{
					_color = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		[
		SRDescription("LineWeight"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(1)
		]
		public int Weight
		{
			get { return _weight; }
			set
			{
				// Out-of-range weights throw instead of being clamped; for example, 25 raises an
				// ArgumentException that names the 0 to 20 range.
				if (value < MIN_WEIGHT_VALUE || value > MAX_WEIGHT_VALUE)
					throw new ArgumentException(SR.GetString("Exception_Argument_InvalidRange", value, "Weight", MIN_WEIGHT_VALUE, MAX_WEIGHT_VALUE), "Weight");

				if (_weight != value)
				{
					_weight = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		[
		DefaultValue(typeof(LineStyle), "Solid"),
		SRDescription("LineStyle"),
		RefreshProperties(RefreshProperties.All)
		]
		public LineStyle Style
		{
			get { return _lineStyle; }
			set
			{
				// Enum.IsDefined rejects undefined integers cast to LineStyle, which the type
				// system alone would accept.
				if (!Enum.IsDefined(typeof(LineStyle), value))
					throw new InvalidEnumArgumentException("Style", (int)value, typeof(LineStyle));

				if (_lineStyle != value)
				{
					_lineStyle = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		#endregion

		#region Design Methods

		/// <summary>
		/// This override always returns false; the setters record changes through the IGraphItem
		/// member instead.
		/// </summary>
		protected override bool IsDirty
		{
			get { return false; }
		}

		#endregion



		#region Constructors

		public Line()
			: this(Color.Black, 1, LineStyle.Solid)
		{
		}

		public Line(Color color)
			: this(color, 1, LineStyle.Solid)
		{
		}

		public Line(Color color, int weight)
			: this(color, weight, LineStyle.Solid)
		{
		}

		public Line(Color color, LineStyle style)
			: this(color, 1, style)
		{
		}

		/// <summary>
		/// Assigning through the property setters means constructor arguments get the same range
		/// and enum checks, and an invalid value throws.
		/// </summary>
		public Line(Color color, int weight, LineStyle style)
		{
			Color = color;
			Weight = weight;
			Style = style;
		}

		public Line(string xml)
			: this(xml, null)
		{
		}

		/// <summary>
		/// Starts from the defaults (black, 1, Solid) and then applies whatever the XML supplies.
		/// Only the document's root element is read.
		/// </summary>
		public Line(string xml, GraphXmlSerializationContext context)
			: this()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(new System.IO.StringReader(xml));
			// When no context is supplied, a new FromXml-direction context over this document is
			// created.
			FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}

		#endregion

		#region overrides

		public override bool Equals(object obj)
		{
			// Two lines are equal when colour, weight and style all match; objects that are not
			// Lines fall back to base equality.
			if (obj is Line)
			{
				Line l = (Line)obj;
				if (Color.Equals(l.Color) && Weight.Equals(l.Weight))
					return Style.Equals(l.Style);
				return false;
			}

			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			// XOR of the same three members that Equals compares keeps equal lines on equal hash
			// codes.
			return Color.GetHashCode() ^ Weight.GetHashCode() ^ Style.GetHashCode();
		}

		#endregion

		#region Converter

		[Browsable(false)]
		public class Converter : TxExpandableObjectConverter
		{
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				// Orders the expanded properties in the grid as Style, Color, Weight.
				return base.GetProperties(context, value, attributes).Sort(new string[] {
					"Style", "Color", "Weight"});
			}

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
					// A three-part string is read as colour name;weight;style, so "Red;2;Solid"
					// gives a red, 2-wide solid line. Any other string is looked up as a named
					// style in StyleManager.
					string[] memValues = ((string)value).Split(';');
					if (memValues.Length == 3)
					{
						return new Line(Color.FromName(memValues[0]), int.Parse(memValues[1], culture), (LineStyle)Enum.Parse(typeof(LineStyle), memValues[2]));
					}
					return StyleManager.GetValue(typeof(Line), (string)value);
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
					throw new ArgumentNullException("destinationType");
				}
				if (destinationType == typeof(string) && value != null)
				{
					// Conversion to a string names the value through StyleManager with no default
					// Line supplied.
					return StyleManager.GetName(value, null);
				}
				if (destinationType == typeof(InstanceDescriptor) && value != null)
				{
					// Gives code serialization a constructor call that recreates the value; when
					// none is found, the base converter handles it.
					InstanceDescriptor id = Util.GetBestConstructor(value, typeof(Line));
					if (id != null)
					{
						return id;
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
		#endregion 
		#region DefaultConverter

		/// <summary>
		/// Converter for series lines, whose default is a black, 1-wide line with LineStyle.None.
		/// </summary>
		public class SeriesLineConverter : Line.Converter
		{
			private static Line DefaultSeriesLine()
			{
				return new Line(Color.Black, 1, LineStyle.None);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value is string)
				{
					var v = (value as string).Trim();
					// An empty or "(Default)" string maps to the series default. Unlike
					// Line.Converter, any other string without exactly three parts throws instead
					// of being looked up as a style.
					if ((v.Length == 0) || (v == "(Default)"))
					{
						return DefaultSeriesLine();
					}
					// The split uses the untrimmed value, so the trim above only affects the
					// default check.
					string[] memValues = ((string)value).Split(';');
					if (memValues.Length != 3)
					{
						throw new ArgumentException("Invalid format. Should be \"Color; Weight; Style\"");
					}
					return new Line(Color.FromName(memValues[0]), int.Parse(memValues[1], culture), (LineStyle)Enum.Parse(typeof(LineStyle), memValues[2]));
				}
				return base.ConvertFrom(context, culture, value);
			}

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
				object value, Type destinationType)
			{
				if (destinationType == null)
				{
					throw new ArgumentNullException("destinationType");
				}
				if (destinationType == typeof(string) && value != null)
				{
					// Passes the series default as the second argument, where Line.Converter
					// passes null.
					return StyleManager.GetName(value, DefaultSeriesLine());
				}
				if (destinationType == typeof(InstanceDescriptor) && value != null)
				{
					InstanceDescriptor id = Util.GetBestConstructor(value, typeof(Line));
					if (id != null)
					{
						return id;
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
		#endregion 
	}
	#endregion

	#region Point2d
	[TypeConverter(typeof(Converter))]
  [Serializable()]
	public sealed class Point2d : Item
	{
		private float x;
		private float y;

		[RefreshProperties(RefreshProperties.All)]
		public float X
		{
			get { return x; }
			set
			{
				// The comparison is exact on floats, and only a changed value marks the point
				// dirty.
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
			get { return y; }
			set
			{
				if (y != value)
				{
					y = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		protected override bool IsDirty
		{
			get { return false; }
		}

		public override object Clone()
		{
			return base.Clone();
		}

		#region Constructors

		public Point2d()
			: this(0, 0)
		{
		}

		public Point2d(float x, float y)
		{
			this.X = x;
			this.Y = y;
		}

		public Point2d(PointF p)
		{
			this.X = p.X;
			this.Y = p.Y;
		}

		public Point2d(string xml)
			: this(xml, null)
		{
		}

		public Point2d(string xml, GraphXmlSerializationContext context)
			: this()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(new System.IO.StringReader(xml));
			FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}

		#endregion

		#region overrides

		public override string  ToString()
		{
			return String.Format("{{X={0}, Y={1}}}", this.x, this.y);
		}

		public override bool Equals(object obj)
		{
			if (obj is Point2d)
			{
				Point2d p = (Point2d)obj;
				if (X.Equals(p.X))
					return Y.Equals(p.Y);
				return false;
			}

			return base.Equals(obj);
		}

		public static bool operator ==(Point2d p1, Point2d p2)
		{
			// Casting to object avoids recursing into this operator. Two nulls are equal; a null
			// and a non-null are not.
			return (object)p1 == null ? (object)p2 == null : p1.Equals(p2);
		}

		public static bool operator !=(Point2d p1, Point2d p2)
		{
			return !(p1 == p2);
		}

		/// <summary>
		/// Combines X and Y, the members that Equals compares, so equal points share a
		/// hash code.
		/// </summary>
		public override int GetHashCode()
		{
			return X.GetHashCode() ^ Y.GetHashCode();
		}
		#endregion

		/// <summary>
		/// Each conversion copies the coordinates into a new value, so later edits to the PointF do
		/// not reach the Point2d.
		/// </summary>
		public static implicit operator PointF(Point2d p)
		{
			return new PointF(p.X, p.Y);
		}

		public static implicit operator Point2d(PointF p)
		{
			return new Point2d(p);
		}


		public float Length
		{
			// Distance from the origin; for example, (3, 4) gives 5.
			get { return (float)Math.Sqrt(X * X + Y * Y); }
		}

		[Browsable(false)]
		internal sealed class Converter : TxExpandableObjectConverter
		{

			/// <summary>
			/// Reads X and Y from the object being converted through WrapperBase.GetPropertyValue.
			/// The local p2d is only used inside the lambda handed to that call and is never
			/// dereferenced here.
			/// </summary>
			class Point2dWrapper : WrapperBase
			{
				private readonly object _wrapper;
				public Point2dWrapper(object wrapper)
				{
					_wrapper = wrapper;
				}
				public float X { get { Point2d p2d = null; return GetPropertyValue<Point2d, float>(_wrapper, _ => p2d.X); } }
				public float Y { get { Point2d p2d = null; return GetPropertyValue<Point2d, float>(_wrapper, _ => p2d.Y); } }
			}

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
					// Expects "X;Y" parsed with the given culture, so "1.5;2" gives (1.5, 2); any
					// parts after the second are ignored.
					string[] memValues = ((string)value).Split(';');
					return new Point2d(float.Parse(memValues[0], culture), float.Parse(memValues[1], culture));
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
					throw new ArgumentNullException("destinationType");
				}
				if (destinationType == typeof(string) && value != null)
				{
					Point2dWrapper p2d = new Point2dWrapper(value);
					// Writes "X; Y" with a space after the separator; float.Parse accepts that
					// leading space when ConvertFrom reads it back.
					return p2d.X.ToString(culture) + "; " + p2d.Y.ToString(culture);
				}
				if (destinationType == typeof(InstanceDescriptor) && value != null)
				{
					InstanceDescriptor id = Util.GetBestConstructor(value, typeof(Point2d));
					if (id != null)
					{
						return id;
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
	#endregion
}
