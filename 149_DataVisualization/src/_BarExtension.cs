/*
 * Gives each layout view at most one lazily created _BarExtension, cached in the view's
 * _barExtension field, and keeps a cluster count across the bar plots that view holds. A trellis
 * cell layout is scanned through its own plot views, and a default layout through the plot views
 * of every coordinate system view. Any other layout kind leaves the count at zero.
 */
using System.Collections.Generic;
using DataVisualization.core;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization
{
internal class _BarExtension {

  readonly _LayoutView ___ownerView;
  double ___clusterCount;

  public _BarExtension(_LayoutView ownerView)
      {
      ___ownerView = ownerView;
      }

  /// <summary>
  /// A null view yields null; later calls for the same view return the cached instance.
  /// </summary>
  public static _BarExtension _barExtension(_LayoutView ownerView){
    {
      if (ownerView == null) {
        return null;
      }
      _BarExtension result = ownerView._barExtension;
      if (result == null) {
        ownerView._barExtension = result = new _BarExtension(ownerView);
       
      }
      return result;
    }
  }

  public double _clusterCount()
        {
      return ___clusterCount;
  }

  public void _resetClusterCount()
        {
   ___clusterCount = 0;

   if (___ownerView is _TrellisCellLayoutView) {

    IList<_PlotView> plotViews = ___ownerView._plotViews();
    foreach(var plotView in plotViews)
        {
    if (plotView is _BarPlotView barPlotView) {
    // The running total is handed to each bar plot view, which returns the next total, so the
    // order of the plots affects what each one receives.
    ___clusterCount = barPlotView._resetClusterCount(___clusterCount);
    }
   }
   }else {

   if (___ownerView is _DefaultLayoutView) {
    {
    IList<_CoordinateSystemView> coordinateSystemViews = ___ownerView._coordinateSystemViews();
    foreach(var coordView in coordinateSystemViews)
        {
    {
    IList<_PlotView> coordPlotViews = coordView._plotViews();
    foreach(var plotView in coordPlotViews)
        {
    if (plotView is _BarPlotView barPlotView) {
        ___clusterCount = barPlotView._resetClusterCount(___clusterCount);
      }
    }
    }
    }
    }
   }
   }
    }
  }
}
