using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	/// <summary>
	/// Represents settings for three-dimensional properties of a chart.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class ThreeDPropertiesImpl : IThreeDProperties
	{
		/// <summary>
		/// Read-only wrapper; every property reads the model on each call, so later edits to the
		/// model show through.
		/// </summary>
		private readonly PageReportModel.ThreeDProperties _properties;

		/// <summary>
		/// Initializes a new instance of the <see cref="ThreeDPropertiesImpl"/> class.
		/// </summary>
		/// <param name="properties">The <see cref="PageReportModel.ThreeDProperties"/> object.</param>
		public ThreeDPropertiesImpl(PageReportModel.ThreeDProperties properties)
		{
			// The model is required because every property dereferences it without a null check.
			if (properties == null)
				throw new ArgumentNullException(nameof(properties));

			// Holds a reference, not a copy, so this view changes whenever the model changes.
			_properties = properties;
		}

		/// <summary>
		/// Indicates whether three-dimensional appearance is enabled.
		/// </summary>
		public bool Enabled => _properties.Enabled;
		/// <summary>
		/// Gets the projection mode.
		/// </summary>
		public ThreeDPropertiesProjectionMode ProjectionMode => (ThreeDPropertiesProjectionMode)(byte)_properties.ProjectionMode;
		/// <summary>
		/// Gets the rotation, in degrees.
		/// </summary>
		public int? Rotation => _properties.Rotation;
		/// <summary>
		/// Gets the inclination, in degrees.
		/// </summary>
		public int? Inclination => _properties.Inclination;
		/// <summary>
		/// Gets the three-dimensional perspective.
		/// </summary>
		public int? Perspective => _properties.Perspective;
		/// <summary>
		/// Gets the shading mode.
		/// </summary>
		public ThreeDPropertiesShading Shading => (ThreeDPropertiesShading)(byte)_properties.Shading;
		/// <summary>
		/// Gets the wall thickness.
		/// </summary>
		public int? WallThickness => _properties.WallThickness;
		/// <summary>
		/// Gets the rendering style for a three-dimensional chart.
		/// </summary>
		public ThreeDPropertiesDrawingStyle DrawingStyle => (ThreeDPropertiesDrawingStyle)(byte)_properties.DrawingStyle;
		/// <summary>
		/// Indicates whether the series are clustered.
		/// </summary>
		public bool Clustered => _properties.Clustered;
	}
}
