using System;

using System.IO;
using System.Text;
using System.Xml;
using System.ComponentModel;
using System.Reflection;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Drawing;
using System.Xml.Serialization;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Util;
using GrapeCity.QuaveRen.Chart.Serialization;
using GrapeCity.QuaveRen.Chart.Types;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Geometry;
using GrapeCity.QuaveRen.Chart.Annotations;
using GrapeCity.QuaveRen.Chart.ChartMenu;
using GrapeCity.QuaveRen.Chart.Series;

namespace GrapeCity.QuaveRen.Chart
{
#pragma warning disable CS0612

	#region Projection class
	/// <summary>
	/// An object of the Projection class defines the projection of the chart.
	/// </summary>
	[
		TypeConverter(typeof(Converter))
	]
	[Serializable]
	public sealed class Projection : Item
	{

		#region Private Fields

		/// <summary>
		/// ProjectionDX and ProjectionDY must each lie between 0 and 3 inclusive.
		/// </summary>
		private const float MIN_DXDY_VALUE = 0f;
		private const float MAX_DXDY_VALUE = 3f;
		private const float DEFAULT_PERSPECTIVE_RATIO = 50f;

		private GrapeCity.QuaveRen.Chart.Graphics.ProjectionType projectionType;
		private float projectionDX;
		private float projectionDY;
		private float horizontalRotation;
		private float verticalRotation;

		#endregion

		#region Constructors
		/// <summary>
		/// Initializes an instance of Projection class.
		/// </summary>
		public Projection()
			: this( ProjectionType.Identical, 0.1f, 0.1f, 0f, 0f )
		{
		}

		/// <summary>
		/// Initializes an instance of Projection class.
		/// </summary>
		public Projection( ProjectionType projectionType,
						   float projectionDX, float projectionDY ) :
			this( projectionType, projectionDX, projectionDY, 0, 0 ){}

		/// <summary>
		/// Initializes an instance of Projection class.
		/// </summary>
		public Projection( ProjectionType projectionType,
						   float projectionDX, float projectionDY,
						   float horizontalRotation, float verticalRotation) :
			this( projectionType,
					projectionDX, projectionDY,
					horizontalRotation, verticalRotation,
					DEFAULT_PERSPECTIVE_RATIO ){}

		/// <summary>
		/// This initializer runs before any constructor body, but the six-argument constructor
		/// always overwrites it.
		/// </summary>
		private float perspectiveRatioPct = DEFAULT_PERSPECTIVE_RATIO;

		/// <summary>
		/// Initializes an instance of Projection class.
		/// </summary>
		public Projection( ProjectionType projectionType,
						   float projectionDX, float projectionDY,
						   float horizontalRotation, float verticalRotation, float perspectiveRatio ) 
		{
			// Values go through the setters, so an undefined enum value or an out-of-range DX or
			// DY throws during construction.
			this.ProjectionType = projectionType;

			this.ProjectionDX   = projectionDX;
			this.ProjectionDY   = projectionDY;

			this.HorizontalRotation = horizontalRotation;
			this.VerticalRotation   = verticalRotation;
			// The perspective ratio is stored without a range check.
			this.PerspectiveRatioPct   = perspectiveRatio;
		}

		/// <summary>
		/// Initializes an instance of Projection class from given xml string.
		/// </summary>
		/// <param name="xml">Xml representation.</param>
		public Projection( string xml ) : this( xml, null ) {}

		/// <summary>
		/// Initializes an instance of Projection class from given xml string.
		/// </summary>
		/// <param name="xml">Xml representation.</param>
		public Projection(string xml,
						  GraphXmlSerializationContext context) : this()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load( new System.IO.StringReader( xml ) );
			FromXml( doc.DocumentElement, (context == null) ? (new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false)) : context);
		}

		#endregion

		#region Protected Properties

		/// <summary>
		/// Always returning false means this item never reports itself as dirty; changes are
		/// reported through NotifyOnAnyPropertyChange instead.
		/// </summary>
		protected override bool IsDirty
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Stores the type of projection.
		/// </summary>
		[
		DefaultValue(typeof(GrapeCity.QuaveRen.Chart.Graphics.ProjectionType), "Identical"),
		XmlAttribute("Type"),
		RefreshProperties(RefreshProperties.All),
		SRDescription("Projection_Type")
		]
		public GrapeCity.QuaveRen.Chart.Graphics.ProjectionType ProjectionType
		{
			get
			{
				return projectionType;
			}
			set
			{
				// An integer cast to the enum that is not a named member is rejected here.
				if ( !Enum.IsDefined( typeof( GrapeCity.QuaveRen.Chart.Graphics.ProjectionType ), value ) )
					throw new System.ComponentModel.InvalidEnumArgumentException( "ProjectionType", (int)value, typeof( GrapeCity.QuaveRen.Chart.Graphics.ProjectionType ) );
				// Listeners are notified only when the value actually changes.
				if ( this.projectionType != value )
				{
					this.projectionType = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		/// <summary>
		/// Stores dx param.
		/// </summary>
		[
		RefreshProperties(RefreshProperties.All),
		DefaultValue( 0.1f ),
		XmlAttribute("DX"),
		SRDescription("Projection_DX")
		]
		public float ProjectionDX
		{
			get
			{
				return projectionDX;
			}
			set
			{
				if( value < MIN_DXDY_VALUE || value > MAX_DXDY_VALUE )
				{
					throw new ArgumentException( SR.GetString( "Exception_Argument_InvalidRange", value, "ProjectionDX", MIN_DXDY_VALUE, MAX_DXDY_VALUE ), "ProjectionDX" );
				}
				if ( this.projectionDX != value )
				{
					this.projectionDX = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		/// <summary>
		/// Stores dy param.
		/// </summary>
		[
		RefreshProperties(RefreshProperties.All),
		DefaultValue( 0.1f ),
		XmlAttribute("DY"),
		SRDescription("Projection_DY")
		]
		public float ProjectionDY
		{
			get
			{
				return projectionDY;
			}
			set
			{
				if( value < MIN_DXDY_VALUE || value > MAX_DXDY_VALUE )
				{
					throw new ArgumentException( SR.GetString( "Exception_Argument_InvalidRange", value, "ProjectionDY", MIN_DXDY_VALUE, MAX_DXDY_VALUE ), "ProjectionDY" );
				}
				if ( this.projectionDY != value )
				{
					this.projectionDY = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		/// <summary>
		/// Specifies the horizontal rotation angle.
		/// </summary>
		[
		SRDescription("Projection_HorizontalRotation"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue( 0.0f )
		]
		public float HorizontalRotation
		{
			get
			{
				return horizontalRotation;
			}
			set
			{
				// Rotations are stored unclamped and notify even when the value is unchanged.
				// Callers limit angles through the Constrain methods.
				horizontalRotation = value;
				NotifyOnAnyPropertyChange( value );
			}
		}

		/// <summary>
		/// Specifies the vertical rotation angle.
		/// </summary>
		[
		RefreshProperties(RefreshProperties.All),
		DefaultValue( 0.0f ),
		SRDescription("Projection_VerticalRotation")
		]
		public float VerticalRotation
		{
			get
			{
				return verticalRotation;
			}
			set
			{
				verticalRotation = value;
				NotifyOnAnyPropertyChange( value );
			}
		}

		/// <summary>
		/// Specifies the perspective factor as a percentage.
		/// </summary>
		[DefaultValue(DEFAULT_PERSPECTIVE_RATIO)]
		[RefreshProperties( RefreshProperties.All )]
		public float PerspectiveRatioPct
		{
			get
			{
				return this.perspectiveRatioPct;
			}
			set
			{
				this.perspectiveRatioPct = value;
				NotifyOnAnyPropertyChange( value );
			}
		}

		#endregion

		#region Private Properties

		private float MinVerticalRotation
		{
			get
			{
				// For orthogonal projection the lower limit is lowered by atan(DY) in degrees. For
				// example, DY = 1 gives -90 - 45 = -135, so the range is -135 to 45.
				if( projectionType == ProjectionType.Orthogonal )
				{
					return -90f - (float)( Math.Atan( ProjectionDY )/Math.PI*180.0 );
				}
				return -90f;
			}
		}

		private float MaxVerticalRotation
		{
			get
			{
				// The allowed range is always 180 degrees wide, starting at the minimum.
				return MinVerticalRotation + 180f;
			}
		}

		private float MinHorizontalRotation
		{
			get
			{
				// The same rule as the vertical limit, using DX. For example, the default DX of
				// 0.1 gives about -95.71, so the range is about -95.71 to 84.29.
				if( projectionType == ProjectionType.Orthogonal )
				{
					return -90f - (float)( Math.Atan( ProjectionDX )/Math.PI*180.0 );
				}
				return -90f;
			}
		}

		private float MaxHorizontalRotation
		{
			get
			{
				return MinHorizontalRotation + 180f;
			}
		}

		#endregion

		#region Private Methods

		/// <param name="a">The angle of rotation around the X-axis, in radians.</param>
		/// <param name="b">The angle of rotation around the Y-axis, in radians.</param>
		internal static bool IsProjectionValid( double a, double b, double dx, double dy )
		{
			// True when this expression is not negative. With a = b = 0 it equals 1, valid for any
			// dx and dy. With b = 90 degrees it becomes -dx, valid only when dx is 0.
			return -dx*Math.Sin( b ) - dy*Math.Sin( a )*Math.Cos( b ) + Math.Cos( a )*Math.Cos( b ) >= 0;
		}

		internal float ConstrainHorizontalRotation( float angle )
		{
			// The angle is clamped into the current range. With the default orthogonal DX of 0.1,
			// an angle of 120 becomes about 84.29.
			return (float)Math.Max( Math.Min( angle, MaxHorizontalRotation ), MinHorizontalRotation );
		}

		internal float ConstrainVerticalRotation( float angle )
		{
			return (float)Math.Max( Math.Min( angle, MaxVerticalRotation ), MinVerticalRotation );
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public override object Clone()
		{
			// All fields are value types, so the base copy is enough.
			return base.Clone();
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <returns>
		/// true if the current object is equal to the other parameter; otherwise, false.
		/// </returns>
		/// <param name="obj">An object to compare with this object.</param>
		public override bool Equals(object obj)
		{
            if (obj is Projection)
            {
                Projection p = (Projection)obj;
                return this.ProjectionType.Equals(p.ProjectionType) &&
                       this.ProjectionDX.Equals(p.ProjectionDX) &&
                       this.ProjectionDY.Equals(p.ProjectionDY) &&
                       this.VerticalRotation.Equals(p.VerticalRotation) &&
                       this.HorizontalRotation.Equals(p.HorizontalRotation) &&
                       this.PerspectiveRatioPct.Equals(p.PerspectiveRatioPct);
            }
            else
            {
                return base.Equals(obj);
            }
		}
		#endregion

		#region Converter class

		/// <summary>
		/// TypeConverter used for Projection class.
		/// </summary>
		[
		Browsable( false )
		]
		internal class Converter : TxExpandableObjectConverter
		{
			/// <summary>
			/// Gets a collection of properties for the type of array specified by the value parameter using the specified
			/// context and attributes.
			/// </summary>
			/// <returns>
			/// A System.ComponentModel.PropertyDescriptorCollection with the properties that are exposed for this data type,
			/// or null if there are no properties.
			/// </returns>
			/// <param name="value">An System.Object that specifies the type of array for which to get properties.</param>
			/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that specifies the context to use as
			/// the scope for retrieving the properties. This parameter or properties of this parameter can be null.</param>
			public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] attributes )
			{
				PropertyDescriptorCollection pdc = base.GetProperties( context, value, attributes );

				// Property-grid rows follow the type: Identical hides every parameter, Orthogonal
				// hides only the perspective ratio, and Perspective hides DX and DY.
				if( ((Projection)value).ProjectionType == ProjectionType.Identical )
				{
					pdc = Util.excludeProperties( pdc, new string[] { "ProjectionDX", "ProjectionDY", "HorizontalRotation", "VerticalRotation", "PerspectiveRatioPct" } );
				}
				if( ((Projection)value).ProjectionType == ProjectionType.Orthogonal )
				{
					pdc = Util.excludeProperties( pdc, new string[] { "PerspectiveRatioPct" } );
				}
				if( ((Projection)value).ProjectionType == ProjectionType.Perspective )
				{
					pdc = Util.excludeProperties( pdc, new string[] { "ProjectionDX", "ProjectionDY" } );
				}
				return pdc.Sort( new string[] { "ProjectionType", "ProjectionDX", "ProjectionDY", "HorizontalRotation", "VerticalRotation", "PerspectiveRatioPct" } );
			}

			/// <summary>
			/// Returns whether this converter can convert the object to the specified type, using the specified context.
			/// </summary>
			/// <returns>
			/// <b>true</b> if this converter can perform the conversion; otherwise, <b>false</b>.
			/// </returns>
			/// <param name="context">An ITypeDescriptorContext that specifies the context to use as the scope for
			/// retrieving the properties. This parameter or properties of this parameter can be null.</param>
			/// <param name="destinationType">A Type that represents the type to which you want to convert this converter.</param>
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if ( destinationType == typeof(InstanceDescriptor) )
				{
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

			/// <summary>
            /// Converts the given value object to the specified type, using the specified context and culture information.
			/// </summary>
            /// <param name="context">An ITypeDescriptorContext that contains the context information.
			/// This parameter or properties of this parameter can be null.</param>
            /// <param name="culture">A CultureInfo used to hold the current culture information.</param>
            /// <param name="value">An object that represents the value to convert.</param>
            /// <param name="destinationType">A Type that represents the type you wish to convert the value to.</param>
            /// <returns>An Object that represents the converted value.</returns>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
											 object value, Type destinationType)
			{
				if ( destinationType == null )
				{
					throw new ArgumentNullException("destinationType");
				}
				if( destinationType == typeof(string) && value != null )
				{
					// Every non-null value is shown as an empty string in the grid.
					return "";
				}
				else if( destinationType == typeof(InstanceDescriptor) && value != null)
				{
					InstanceDescriptor descriptor = Util.GetBestConstructor( value, typeof(Projection) );
					if( descriptor != null )
					{
						return descriptor;
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			/// <summary>
            /// Returns whether this converter can convert an object of the given type to the type of this converter,
            /// using the specified context.
			/// </summary>
            /// <param name="context">An ITypeDescriptorContext that contains the context information.
			/// This parameter or properties of this parameter can be null.</param>
			/// <param name="sourceType">A Type that represents the type you wish to convert from.</param>
            /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if ( sourceType == typeof(string) )
				{
					return true;
				}
				return base.CanConvertFrom(context, sourceType);
			}

			/// <summary>
            /// Converts the given value object to the specified type,
            /// using the specified context and culture information.
			/// </summary>
            /// <param name="context">An ITypeDescriptorContext that contains the context information.
			/// This parameter or properties of this parameter can be null.</param>
            /// <param name="culture">A CultureInfo used to hold the current culture information.</param>
			/// <param name="value">An Object that represents the value to convert.</param>
            /// <returns>An Object that represents the converted value.</returns>
			public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
			{
				// Only the exact text "(Default)" becomes a fresh default projection; any other
				// string goes to the base converter.
				if ( (value as string) == "(Default)" )
				{
					return new Projection();
				}
				return base.ConvertFrom( context, culture, value );
			}
		}
		#endregion
	}
	#endregion
}
