/*
 * Adds an adorners flag pair to the data-point style methods.
 */
namespace GrapeCity.DataVisualization.Options {
  public interface IInternalSelectionStyleOption : IInternalDataPointStyleOption, IOption {
    bool _getAdorners();
    void _setAdorners(bool value);
  }
}
