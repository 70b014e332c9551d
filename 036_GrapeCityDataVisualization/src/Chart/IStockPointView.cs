/*
 * The view of one stock point. It exposes nullable high, low, open and close values, its stock
 * data model, its target element, an alternate flag and an outline rectangle.
 */
namespace GrapeCity.DataVisualization.Chart
{
  public interface IStockPointView : ICartesianPointView, IIdentityView, ITemplateProxy
  {
    IStockValuePointDataModel _getStockValuePointDataModel();

    SeriesTargetElement _getTargetElement();

    bool _isAlternate();

    double? high { get; }

    double? low { get; }

    double? open { get; }

    double? close { get; }
      IRectangle _getOutlineRectangle();
  }

}
