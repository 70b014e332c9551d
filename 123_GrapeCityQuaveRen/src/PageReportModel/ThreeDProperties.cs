using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the 3D settings of a chart.
	/// </summary>
	[System.Serializable]
	public sealed class ThreeDProperties
	{
		#region Public constructors

		#endregion

		/// <summary>
		/// Gets or sets a Boolean indicating whether the 3D effect is enabled.
		/// </summary>
		public bool Enabled { get { return _enabled; } set { _enabled = value; } }

		/// <summary>
		/// Gets or sets a constant specifying the projection mode of the 3D effect.
		/// </summary>
		public ThreeDPropertiesProjectionMode ProjectionMode
		{
			get { return _projectionMode; }
			set
			{
				ArgumentValidator.ValidateEnum( value, typeof( ThreeDPropertiesProjectionMode ) );
				_projectionMode = value;
			}
		}

		/// <summary>
		/// Gets or sets an expression for an integer value indicating the angle (in degrees) of rotation about the z-axis.
		/// </summary>
		public int? Rotation
		{
			get { return _rotation; }
			set
			{
				// Rotation and Inclination both take null or a value from -90 to 90.
				ArgumentValidator.ValidateInteger( value, -90, 90 );
				_rotation = value;
			}
		}

		/// <summary>
		/// Gets or sets an expression for an integer value indicating the angle (in degrees) of inclination of the base of the plot above 
		/// the x,y plane (e.g. an inclination angle of zero would result in a flat chart; an angle of 90 would make the chart stand 
		/// straight up).
		/// </summary>
		public int? Inclination
		{
			get { return _inclination; }
			set
			{
				ArgumentValidator.ValidateInteger( value, -90, 90 );
				_inclination = value;
			}
		}

		/// <summary>
		/// Gets or sets an expression for an integer value representing the Chart's distance from the user to the three-dimensional object. The 
		/// perspective value is interpreted as percentage. Values less than 100 are treated as 100, while values greater than 200 are treated 
		/// as 200.
		/// </summary>
		public int? Perspective
		{
			get { return _perspective; }
			set
			{
				// No range is enforced here, so values outside 100..200 are stored as given.
				ArgumentValidator.ValidateInteger( value );
				_perspective = value;
			}
		}

		/// <summary>
		/// Gets or sets an expression for the type of shading to use when 3D mode is enabled. 
		/// </summary>
		public ThreeDPropertiesShading Shading
		{
			get { return _shading; }
			set
			{
				ArgumentValidator.ValidateEnum( value, typeof( ThreeDPropertiesShading ) );
				_shading = value;
			}
		}

		/// <summary>
		/// Gets or sets the thickness of the walls of the chart measured from the outer edge of the chart to the inside of the chart.
		/// </summary>
		public int? WallThickness
		{
			get { return _wallThickness; }
			set
			{
				ArgumentValidator.ValidateInteger( value );
				_wallThickness = value;
			}
		}

		/// <summary>
		/// Gets or sets a constant specifying the drawing style used to render curves, bars, and areas.
		/// </summary>
		public ThreeDPropertiesDrawingStyle DrawingStyle
		{
			get { return _drawingStyle; }
			set
			{
				ArgumentValidator.ValidateEnum( value, typeof( ThreeDPropertiesDrawingStyle ) );
				_drawingStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets a Boolean indicating whether the columns/bars within each cluster are to be placed in front/on top of each other, 
		/// or one behind/below the other.
		/// </summary>
		public bool Clustered { get { return _clustered; } set { _clustered = value; } }

		#region Fields
		private bool _enabled;
		private ThreeDPropertiesProjectionMode _projectionMode;
		private int? _rotation;
		private int? _inclination;
		private int? _perspective;
		private ThreeDPropertiesShading _shading;
		private int? _wallThickness;
		private ThreeDPropertiesDrawingStyle _drawingStyle;
		private bool _clustered;
		#endregion
	}
}
