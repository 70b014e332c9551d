/*
 * Defines a needle annotation overlay whose option is a needle overlay option. It builds a view
 * only for the line-coordinate needle type, and only on a Cartesian plot view that is not a text
 * Cartesian plot view. It also supplies the needle legend builder.
 */
namespace GrapeCity.DataVisualization.Chart {
   using GrapeCity.DataVisualization.Options;
   public class _NeedleAnnotationOverlayDefinition : _LineAnnotationDefinition
   {
      public _NeedleAnnotationOverlayDefinition(IPlotDefinition plotDefinition, INeedleOverlayOption option) : base(plotDefinition, option) { }
      public INeedleOverlayOption _needleOverlayOption()
      {
        return _option as INeedleOverlayOption;
      }

      public override IOverlayView _buildOverlayView(IPlotView plotView)
      {
        if (_needleOverlayOption().type == NeedleOverlayType.LineCoordinate)
        {
          if (!(plotView is ITextCartesianPlotView) && plotView is ICartesianPlotView)
          {
            return new _NeedleCartesianLineCoordinateAnnotationOverlayView((plotView as ICartesianPlotView), this);
          }            
        }
        // Any other needle type, or any other kind of plot view, gives no overlay view.
        return null;
      }

      public override IOverlayLegendItemsBuilder _getLegendItemsBuilder()
      {
        return new _NeedleAnnotationOverlayLegendItemsBuilder();
      }
   }
}
