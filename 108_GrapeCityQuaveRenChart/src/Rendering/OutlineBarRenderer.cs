/*
 * Builds a BarShapeFactory with its variant flag passed as true.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    sealed class OutlineBarRenderer : BarShapeFactory
    {
        public OutlineBarRenderer( SeriesLayer layer )
            : base( layer, true )
        {
        }
	}
}
