/*
 * Text annotation overlay view for coordinate values. It replaces the base shape factory with a
 * text factory that can attach a new item to an existing host. When the definition has a group
 * name and some text overlay on the same plot, with that group name, already holds a text item at
 * an equal coordinate, the new item becomes a grouped item of that host. Otherwise a standalone
 * text item is created. Layout draws only the standalone-type text items, inside one render
 * transform.
 */
namespace GrapeCity.DataVisualization.Chart
{
  public class _TextCoordinateCartesianAnnotationOverlayView : _CoordinateValueCartesianAnnotationOverlayView, ITextCoordinateCartesianAnnotationOverlayView, ICartesianAnnotationOverlayView, IAnnotationOverlayView, IOverlayView, IView, IQueryInterface, IIdentityView, IViewModel, IModel, ICartesianOverlayView
  {
    public _TextCoordinateCartesianAnnotationOverlayView(ICartesianPlotView ownerView, ITextAnnotationOverlayDefinition definition) : base(ownerView, (IAnnotationOverlayDefinition) definition)
    {
    }

    public ITextAnnotationOverlayDefinition _textAnnotationOverlayDefinition()
    {
      return this._definition as ITextAnnotationOverlayDefinition;
    }

    /// <summary>
    /// Same bind-if-created step as the base class, but it uses _createTextItemView instead of the
    /// shape factory.
    /// </summary>
    protected override IXyCoordinateValueCartesianAnnotationOverlayItemView _createOverlayItemView(ICoordinateValue coordinateValue, ICartesianOverlayGroupView overlayGroupView)
    {
      IXyCoordinateValueCartesianAnnotationOverlayItemView iXyCoordinateValueCartesianAnnotationOverlayItemView = this._createTextItemView(this, overlayGroupView, coordinateValue);
      if (iXyCoordinateValueCartesianAnnotationOverlayItemView != null)
      {
        iXyCoordinateValueCartesianAnnotationOverlayItemView._bindCoordinateValue(coordinateValue);
      }
      return iXyCoordinateValueCartesianAnnotationOverlayItemView;
    }

    /// <summary>
    /// A linear scan over every overlay view of the plot and then its items. The first matching
    /// item wins, so overlay order decides which host is used. Returns null when nothing matches.
    /// </summary>
    private ITextXyCoordinateValueCartesianAnnotationOverlayItemView _findHostItemView(IPlotView plotView, ICoordinateValue coordinateValue, string groupName)
    {
      using (System.Collections.Generic.List<IOverlayView>.Enumerator enumerator1 = plotView._getOverlayViews().GetEnumerator())
      {
        while (enumerator1.MoveNext())
        {
          IOverlayView current1 = enumerator1.Current;
          // Only text coordinate overlays qualify, and their group name must equal the requested
          // one by ordinary string equality.
          if (current1 is IAnnotationOverlayView && current1 is ICartesianAnnotationOverlayView && (current1 is ITextCoordinateCartesianAnnotationOverlayView && ((current1 as ITextCoordinateCartesianAnnotationOverlayView)._textAnnotationOverlayDefinition()._textGroupOverlayOption().groupName == groupName)))
          {
            using (System.Collections.Generic.List<IAnnotationOverlayItemView>.Enumerator enumerator2 = (current1 as ITextCoordinateCartesianAnnotationOverlayView)._getAnnotationOverlayItemViews().GetEnumerator())
            {
              while (enumerator2.MoveNext())
              {
                IAnnotationOverlayItemView current2 = enumerator2.Current;
                // Only items of type _TextXyCoordinatePointAnnotationOverlayItemView can be hosts.
                // Coordinates are compared with the shared coordinate value equality comparer.
                if (current2 is _TextXyCoordinatePointAnnotationOverlayItemView && _CoordinateValueEqualityComparer._coordinateValueEqualityComparer._equalsWith(coordinateValue, (current2 as _TextXyCoordinatePointAnnotationOverlayItemView)._coordinateValue()))
                  return current2 as _TextXyCoordinatePointAnnotationOverlayItemView;
              }
            }
          }
        }
      }
      return (ITextXyCoordinateValueCartesianAnnotationOverlayItemView) null;
    }

    private IXyCoordinateValueCartesianAnnotationOverlayItemView _createTextItemView(ITextCoordinateCartesianAnnotationOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, ICoordinateValue coordinateValue)
    {
      string groupName = overlayView._textAnnotationOverlayDefinition()._textGroupOverlayOption().groupName;
      // A null group name skips the host lookup entirely.
      if (groupName != null)
      {
        ITextXyCoordinateValueCartesianAnnotationOverlayItemView hostItemView = this._findHostItemView(overlayView._getCartesianPlotView(), coordinateValue, groupName);
        if (hostItemView != null)
          return (IXyCoordinateValueCartesianAnnotationOverlayItemView) new _GroupedTextXyCoordinateValueCartesianAnnotationOverlayItemView(overlayView, overlayGroupView, hostItemView);
      }
      // Reached when there is no group name or no host was found. The group name, possibly null,
      // is passed to the standalone item.
      return (IXyCoordinateValueCartesianAnnotationOverlayItemView) new _TextXyCoordinateValueAnnotationOverlayItemView(overlayView, overlayGroupView, groupName);
    }

    protected override void _layoutContent(IRender render, IRenderContext context)
    {
      // Every item's layout happens between beginTransform and restoreTransform, so the transform
      // state after this method matches the state before it.
      render.beginTransform();
      using (System.Collections.Generic.List<IAnnotationOverlayItemView>.Enumerator enumerator = this._getAnnotationOverlayItemViews().GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          IAnnotationOverlayItemView current = enumerator.Current;
          // Items of other types, such as grouped items, are skipped here.
          if (current is _TextXyCoordinatePointAnnotationOverlayItemView)
            (current as _TextXyCoordinatePointAnnotationOverlayItemView)._layout(render, context);
        }
      }
      render.restoreTransform();
    }
  }
}
