// Contracts of the chart engine (device, colour mapper, measurements, per-point styles), moved out of
// BarCodes/_ar_.cs: they name the chart shapes and styles (Bar, Backdrop, Line, TextStyle, DataPointStyle,
// ChartPartArea) and come in with them. IPerPointStyleOverrides (DataPointStyle) stands in
// Items/IPerPointStyleOverrides.cs and comes in with the chart items.
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

	internal interface IChartDevice
	{
		/// <summary>
		/// Input region as a Bar. Together with OutputRegion, it defines the mapping done by
		/// TransformPoints.
		/// </summary>
		Bar InputRegion{ get; set; }

		/// <summary>
		/// Output region of Chart.
		/// </summary>
		System.Drawing.Rectangle OutputRegion{ get; set; }

		/// <summary>
		/// Rotation angle for X-axis.
		/// </summary>
		float RotationAngleX{ get; set; }

		/// <summary>
		/// Rotation angle for Y-axis.
		/// </summary>
		float RotationAngleY{ get; set; }

		/// <summary>
		/// Translate point to X-axis
		/// </summary>
		float DX{ get; set; }

		/// <summary>
		/// Translate point to Y-axis
		/// </summary>
		float DY{ get; set; }

		/// <summary>
		/// Gets or sets perspect ratio.
		/// </summary>
		float PerspectiveRatio{ get; set; }

		/// <summary>
		/// Gets or sets current state.
		/// </summary>
		object CurrentState{ get; set; }

		/// <summary>
		/// Sets plane to paint, after transfroming 3d plane to 2d plane.
		/// </summary>
		/// <param name="origin">
		/// Origin point of ortho plane.
		/// All of points will be calculated by origin point.
		/// </param>
		/// <param name="ortX">OrthoNormal X vector.</param>
		/// <param name="ortY">OrthoNormal Y vector.</param>
		/// <returns>True, if successful; otherwise False.</returns>
		bool SetPlane( Vector3d origin, Vector3d ortX, Vector3d ortY );

		/// <summary>
		/// Gets observer point, this value differs depending on the method to solve projection.
		/// The observer point will be used to solve the hidden surface problem.
		/// </summary>
		/// <returns>A point that observed the object.</returns>
		/// <remarks>
		/// Due to the computed point, 
		/// ie. Observer points will solve <seealso cref="IsVectorOrientedToObserver"/> and <seealso cref="IsPlaneOrientedToObserver"/> .
		/// </remarks>
		Vector3d GetObserverPoint();

		/// <summary>
		/// Determines if a normal vector faces the observing point.
		/// </summary>
		/// <param name="planeNormal">Normal vector of plane.</param>
		/// <returns>Returns true if a face of normal vector pointed on the observer.</returns>
		bool IsVectorOrientedToObserver( Vector3d planeNormal );

		/// <summary>
		/// Determines if a point on the plane faces the observing point.
		/// </summary>
		/// <param name="origin">A point on the plane.</param>
		/// <param name="planeNormal">Normal vector of plane.</param>
		/// <returns>Returns true if a face of normal vector originated at a point pointed on the observer.</returns>
		bool IsVectorOrientedToObserver( Vector3d origin, Vector3d planeNormal );

		/// <summary>
		/// Determines if two adjacent vectors face the observing point.
		/// </summary>
		/// <param name="o">Origin point of two adjacent vectors.</param>
		/// <param name="v1">The 1st adjacent vector to solve face.</param>
		/// <param name="v2">The 2nd adjacent vector to solve face.</param>
		/// <returns>Returns true if a vector pointed on the observer.</returns>
		/// <remarks>Vector orientation is le´→ handed.  O→V1 = X-axis, OV2 = Y-Axis.</remarks>
		bool IsPlaneOrientedToObserver( Vector3d o, Vector3d v1, Vector3d v2 );

		/// <summary>
		/// Transforms 3d points to 2D points using perspective projection.
		/// </summary>
		/// <param name="points">3d points to be transformed to 2d point.</param>
		/// <returns>Transformed 2d points.</returns>
		/// <remarks>"Planes" that are to be drawn will be defined by three 3d points.</remarks>
		System.Drawing.PointF[] TransformPoints( System.Drawing.PointF[] points );

		/// <summary>
		/// Projection's type, Parallel/Perspective/Orthographic.
		/// </summary>
		ProjectionType Projection { get; set; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	/// <summary>
	/// Maps chart styles to other colours. preserveColor asks to keep the original colours.
	/// </summary>
	internal interface IColorMapper
	{
		Backdrop Translate( Backdrop bk, bool preserveColor );
		Line Translate( Line li, bool preserveColor );
		TextStyle Translate( TextStyle ts, bool preserveColor );
		/// <summary>
		/// Clears the mappings built up by earlier Translate calls.
		/// </summary>
		void ResetMap();
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;
	using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

	internal interface IMeasurementsContext
	{
		/// <summary>
		/// Twips per device pixel, kept separately for X and Y because the two may differ.
		/// </summary>
		float TwipsPerPixelX { get; }
		float TwipsPerPixelY { get; }

		/// <summary>
		/// Records the area of a chart part for measurement.
		/// </summary>
		void AddMeasure( ChartPartArea partArea );

		/// <summary>
		/// Count an accumulated number of all parts by specified subset.
		/// </summary>
		/// <param name="parts">Subset for count.</param>
		/// <returns>Count of all parts.</returns>
		/// <remarks>
		/// For example. Chart1 has 3 paltes which has 2 parts, 3 axes, a legend and captions.
		/// the method will return 15 (2 + 3 + 1 + 4 + 5).
		/// </remarks>
		int GetCountPartsChart( ChartParts parts );
	}
}
