using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
    /// <summary>
	/// Projection type
	/// </summary>
	internal enum ProjectionType
	{
		/// <summary>
		/// No projection
		/// </summary>
		Identical,
		/// <summary>
		/// OrthoProjection
		/// </summary>
		Orthogonal,
		/// <summary>
		/// Perspective projection
		/// </summary>
		Perspective
	}

	/// <summary>
	/// Anti Alias mode
	/// </summary>
	internal enum AntiAliasMode
	{
		/// <summary>
		/// No mode
		/// </summary>
		None,
		/// <summary>
		/// SmoothingMode
		/// </summary>
		SmoothingMode,
		/// <summary>
		/// TextRenderingHint
		/// </summary>
		TextRenderingHint,
		/// <summary>
		/// Aliased can be used for pie layout
		/// </summary>
		Aliased
	}

	/// <summary>
	/// Device contract for chart rendering: projection and lighting settings, plane setup and shape
	/// drawing, from the 3D input region to screen output.
	/// </summary>
	internal interface IChartDevice
	{
		/// <summary>
		/// Screen coordinates of drawing rect
		/// </summary>
		Rectangle OutputRegion { get; set; }
		
		/// <summary>
		/// Drawing rectangle in 3d world
		/// </summary>
		Bar InputRegion { get; set; }
		
		/// <summary>
		/// The angle of rotation around OY axis
		/// </summary>
		float RotationAngleX { get; set; }
		
		/// <summary>
		/// The angle of rotation around OX axis
		/// </summary>
		float RotationAngleY { get; set; }
		
		/// <summary>
		/// The parallel translation effect of orthogonal projection
		/// around OX axis
		/// </summary>
		float DX { get; set; }
		
		/// <summary>
		/// The parallel translation effect of orthogonal projection
		/// around OY axis
		/// </summary>
		float DY { get; set; }
		
		/// <summary>
		/// The major tranpslation effect of perspective projection
		/// </summary>
		float PerspectiveRatio { get; set; }

		/// <summary>
		/// The ratio of environment light
		/// </summary>
		float DirectionalLightRatio { get; set; }

		/// <summary>
		/// The current directional light source spatial position for lighting render
		/// </summary>
		Vector3d LightSource { get; set; }
        
		/// <summary>
		/// Current directional light source normalized direction for lighting render
		/// </summary>
		Vector3d NormalizedLightSource { get; }
		
		/// <summary>
		/// indicating whether the directional light sorce is infinite
		/// </summary>
		bool InfiniteLightSource { get; set; }
		
		/// <summary>
		/// Current projection emode
		/// </summary>
		ProjectionType Projection { get; set; }

		/// <summary>
		/// Procedure to recalculate transformation matrices
		/// should be called after set of transformation properties and before
		/// using plane transformation functions
		/// </summary>
		/// <returns></returns>
		bool SetPlane(Vector3d origin, Vector3d ortX, Vector3d ortY);
		
		/// <summary>
		/// Use this method for drawing shapes
		/// </summary>
		/// <param name="aShape"></param>
		void Draw(Shape aShape);

		/// <summary>
		/// Use this method for drawing objects which implement ICollection interface
		/// supports Shape and ICollection contents
		/// </summary>
		/// <param name="aCollection"></param>
		void Draw(ICollection aCollection);

		/// <summary>
		/// Use this method if you're drawing curves to make a list of plane focal for this line which
		/// is nearest to observer
		/// </summary>
		/// <returns></returns>
		Vector3d GetObserverPoint();

		/// <summary>
		/// Use this method if you're drawing curves to check if all of the plane focal for this line 
		/// are oriented in the same direction as observer
		/// </summary>
		/// <param name="aPlaneNormal">

		/// The any vector, which is perpendicular to plane
		/// </param>
		/// <returns></returns>
		bool IsVectorOrientedToObserver(Vector3d aPlaneNormal);

		/// <summary>
		/// Use this method if you're drawing curves to check if all of the plane focal for this line 
		/// are oriented in the same direction as observer
		/// </summary>
		/// <param name="origin">

		/// point coordinates of any point on the plane
		/// </param>

		/// <param name="normal">

		/// Plane normal coordinates
		/// </param>

		/// <returns></returns>
		bool IsVectorOrientedToObserver(Vector3d origin, Vector3d normal);

		/// <summary>
		/// Use this method if you're drawing curves to check
		/// which point on curve should be drawn first
		/// </summary>
		/// <param name="origin">

		///  point coordinates of any point on the plane
		/// </param>
		/// <param name="v1">

		/// One linear independent vector of plane
		/// </param>
		/// <param name="v2">

		/// Other linear independent vector of plane
		/// </param>
		/// <returns></returns>
		bool IsPlaneOrientedToObserver(Vector3d origin, Vector3d v1, Vector3d v2);
	
		/// <summary>
		/// Projection math 3d world to output region
		/// </summary>
		/// <param name="points"></param>
		/// <returns></returns>
		PointF[] TransformPoints(PointF[] points);

		/// <summary>
		/// Hit-testing handler for the whole input region.
		/// </summary>
		IMouseHandler CreateMouseHandler();

		IMouseHandler CreateMouseHandler(Bar bar);

		MeasureTextInfo MeasureText(Text text);

		MeasureTextInfoEx MeasureTextEx(string text, PointF anchorPoint, TextStyle textStyle);

		/// <summary>
		/// Opaque snapshot of device state; only a value read from the same device should be
		/// assigned back.
		/// </summary>
		object CurrentState
		{
			get;
			set;
		}
	}
}
