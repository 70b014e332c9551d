using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines
{
	/// <summary>
	/// Provides moving and fixed snap points for snapping.
	/// </summary>
	internal interface ISnapPointProvider
	{
		/// <summary>
		/// Points on the dragged items that can snap, picked according to which hit-test points are
		/// being dragged.
		/// </summary>
		IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints);
		/// <summary>
		/// Keep in mind that this method is usually called multiple times during the moving process, but should return the same results.
		/// </summary>
		IEnumerable<SnapPoint> GetFixedPoints();

		/// <summary>
		/// Single reference point of the drag for the given hit-test points.
		/// </summary>
		PointF GetMovingPoint(HitTestPoints hitTestPoints);
	}

	/// <summary>
	/// Extends the ISnapPointProvider interface by returning the section index (provider).
	/// </summary>
	internal interface ISnapPointProviderExtended : ISnapPointProvider
	{
		/// <summary>
		/// Lets snapping tell apart points that belong to different sections.
		/// </summary>
		int GetSectionIndex();
	}
}
