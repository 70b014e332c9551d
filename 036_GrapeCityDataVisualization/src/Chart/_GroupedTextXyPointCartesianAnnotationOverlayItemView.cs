/*
 * Grouped text item tied to one point view. Its identity fingerprint combines a fixed prefix, the
 * point view's id and the owner view's id, so each point and owner pair gets a distinct identity.
 */
namespace GrapeCity.DataVisualization.Chart
{
  public class _GroupedTextXyPointCartesianAnnotationOverlayItemView : _GroupedTextXyCoordinatePointCartesianAnnotationOverlayItemView
  {
    protected readonly ICartesianPointView _pointView;

    public _GroupedTextXyPointCartesianAnnotationOverlayItemView(ICartesianAnnotationOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, ICartesianPointView pointView, ITextXyCoordinateValueCartesianAnnotationOverlayItemView hostItemView) : base(overlayView, overlayGroupView, hostItemView)
    {
      this._pointView = pointView;
    }

      protected override string _createIdentityContent()
      {
          return _Shared.GetStringFingerPrint(cz.j("", 61243) + this._pointView._id() + this._ownerView._id());
      }
  }
}
