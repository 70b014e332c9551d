/*
 * Returns every point unchanged; one shared instance serves all callers.
 */
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
	internal class IdentityTransform : ITransform
	{
		public static IdentityTransform Instance = new IdentityTransform();
		public Point Translate(Point sourcePt)
		{
			return sourcePt;
		}
	}
}
