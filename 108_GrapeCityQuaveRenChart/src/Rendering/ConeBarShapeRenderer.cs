/*
 * Reuses BarShapeRenderer's shape building, with the variant flag passed as true.
 */
using Axh = GrapeCity.QuaveRen.Chart.Core.Objects.BarStyle;


namespace GrapeCity.QuaveRen.Chart.Rendering
{
    sealed class ConeBarShapeRenderer : BarShapeRenderer
    {
        public ConeBarShapeRenderer( SeriesLayer layer )
            : base( layer, true )
        {
        }
    }
}
