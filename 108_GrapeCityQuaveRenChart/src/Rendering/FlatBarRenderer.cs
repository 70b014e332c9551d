/*
 * Adds nothing to BarShapeBase except passing the variant flag as true.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    sealed class FlatBarRenderer : BarShapeBase
    {
        public FlatBarRenderer( SeriesLayer layer )
            : base( layer, true )
        {
        }
    }
}
