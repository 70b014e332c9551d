using System;
using GrapeCity.QuaveRen.PageReportModel.Chart;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the 3D properties for 3D charts.
	/// </summary>
	[Serializable()]
	public sealed class ThreeDProperties
	{
		/// <summary>
		/// All 3D settings start at their type defaults: disabled, the first enum members, and null
		/// for the angles.
		/// </summary>
		private bool _enabled;
		private ThreeDPropertiesProjectionMode _projectionMode;
		/// <summary>
		/// Nullable angles: null means "not set", which differs from an explicit 0 (no rotation).
		/// </summary>
		private int? _rotation;
		private int? _inclination;
		private int? _perspective;
		private ThreeDPropertiesShading _shading;
		private int? _wallThickness;
		private ThreeDPropertiesDrawingStyle _drawingStyle;
		private bool _clustered;

		/// <summary>
		/// Gets or sets a value indicating whether the 3D properties for 3D charts are enabled.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return this._enabled;
			}
			set
			{
				this._enabled = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of projection to use when the 3D perspective is rendered.
		/// </summary>
		/// <remarks>
		/// The default is orthogonal.
		/// </remarks>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Projection mode value is not a member of the <see cref="GrapeCity.QuaveRen.PageReportModel.ThreeDPropertiesProjectionMode"/> enumeration.
		/// </exception>
		public ThreeDPropertiesProjectionMode ProjectionMode
		{
			get
			{
				return this._projectionMode;
			}
			set
			{
				ValidationUtils.ValidateEnum(value, typeof(ThreeDPropertiesProjectionMode));
				this._projectionMode = value;
			}
		}

		/// <summary>
		/// Gets or sets the degree of rotation applied to the 3D chart data region.
		/// </summary>
		/// <remarks>
		/// Range of values is from -90 to 90. Value of 0 renders no rotation. A negative value renders a counterclockwise rotation.
		/// </remarks>
		public int? Rotation
		{
			get
			{
				return this._rotation;
			}
			set
			{
				// Inclusive range -90 to 90; out-of-range values throw and the old value is kept.
				ValidationUtils.ValidateInteger(value, -90, 90);
				this._rotation = value;
			}
		}

		/// <summary>
		/// Gets or sets the degree of inclination applied to the 3D chart data region.
		/// </summary>
		/// <remarks>
		/// Range of values is -90 to 90. Value of 0 renders no inclination. A negative value renders an inward angle. A positive value renders an outward angle.
		/// </remarks>
		public int? Inclination
		{
			get
			{
				return this._inclination;
			}
			set
			{
				// The same inclusive -90 to 90 range as Rotation.
				ValidationUtils.ValidateInteger(value, -90, 90);
				this._inclination = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the perceived distance from the center of the under plane of a 3D chart to its viewer in chart data region.
		/// </summary>
		/// <remarks>
		/// Perspective is a number in the range 0 to 100.
		/// </remarks>
		public int? Perspective
		{
			get { return this._perspective; }
			set
			{
				// Only the single-argument integer check runs here; the 0 to 100 range in the
				// remarks is not passed as bounds.
				ValidationUtils.ValidateInteger(value);
				this._perspective = value;
			}
		}

		/// <summary>
		/// Gets or sets the level of shading applied to 3D charts.
		/// </summary>
		/// <remarks>
		/// Setting shade to bitmap has no effect. If no bitmap is specified, there is no shading for 3D charts.
		/// </remarks>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Shading value is not a member of the <see cref="GrapeCity.QuaveRen.PageReportModel.ThreeDPropertiesShading"/> enumeration.
		/// </exception>
		public ThreeDPropertiesShading Shading
		{
			get
			{
				return this._shading;
			}
			set
			{
				ValidationUtils.ValidateEnum(value, typeof(ThreeDPropertiesShading));
				this._shading = value;
			}
		}

		/// <summary>
		/// Gets or sets the relative thickness of walls in plot area.
		/// </summary>
		public int? WallThickness
		{
			get
			{
				return this._wallThickness;
			}
			set
			{
				// Checked the same way as Perspective, with no explicit bounds.
				ValidationUtils.ValidateInteger(value);
				this._wallThickness = value;
			}
		}

		/// <summary>
		/// Gets or sets the drawing style of plot area.
		/// </summary>
		/// <remarks>
		/// The default is <b>Stacked</b>.
		/// </remarks>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Drawing style value is not a member of the <see cref="GrapeCity.QuaveRen.PageReportModel.ThreeDPropertiesDrawingStyle"/> enumeration.
		/// </exception>
		public ThreeDPropertiesDrawingStyle DrawingStyle
		{
			get
			{
				return this._drawingStyle;
			}
			set
			{
				// Throws before assigning, so the drawing style is unchanged when the value is
				// rejected.
				ValidationUtils.ValidateEnum(value, typeof(ThreeDPropertiesDrawingStyle));
				this._drawingStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether several values in a series are plotted as if they are in one set.
		/// </summary>
		/// <remarks>
		/// This property applies to only bar, column and line charts, for window sizing chart data region.
		/// </remarks>
		public bool Clustered
		{
			get
			{
				return this._clustered;
			}
			set
			{
				this._clustered = value;
			}
		}
	}
}
