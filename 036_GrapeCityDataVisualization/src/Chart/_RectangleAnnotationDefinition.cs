/*
 * Declares the definition type for rectangle annotation overlays; its constructor only forwards
 * the plot definition and rectangle overlay option to the base overlay definition.
 */
using GrapeCity.DataVisualization.TypeScript;

using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
	public partial class _RectangleAnnotationDefinition : _BaseAnnotationOverlayDefinition<IRectangleOverlayOption>
	{
		public _RectangleAnnotationDefinition(IPlotDefinition plotDefinition, IRectangleOverlayOption option) : base(plotDefinition, option)
		{
		}
	}
}
