/*
 * Projection kinds for drawing the chart: identical, orthogonal or perspective.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics
{
	public enum ProjectionType
	{
		Identical,
		Orthogonal,
		Perspective
	}
}
