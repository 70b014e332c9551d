/*
 * Ties one parameter of a target rect to a contour at a given position. All checks run once in the
 * constructor and both fields are readonly. Unlike the other constraints, this one has no setters
 * and calls no RaiseChanged.
 */
namespace GrapeCity.Documents.Layout
{
  using System;

  internal class ContourConstraint : Constraint
  {
    #region fields

    private readonly Contour _Contour;
    private readonly ContourPosition _ContourPosition;

    #endregion

    #region ctor

    internal ContourConstraint(LayoutRect targetRect, TargetParam targetParam, Contour contour, ContourPosition contourPosition)
      : base(targetRect, targetParam)
    {
      if (contour == null) throw new ArgumentNullException("contour");
      // The contour is normalized in place before ContainsTarget is asked about the target rect
      // and before the contour is stored.
      contour.Normalize();

      // The checks run in order: an Undefined position is rejected first, then a contour from
      // another host, then a contour that contains the target rect itself.
      if (contourPosition == ContourPosition.Undefined)
        LayoutException.ThrowForRects(FaultReason.ContourPositionUndefined, targetRect, targetParam, null, AnchorParam.None);

      if (contour.View.Host != targetRect.View.Host)
        LayoutException.ThrowForRects(FaultReason.ContourBelongsToDifferentHost, targetRect, targetParam, null, AnchorParam.None);

      if (contour.ContainsTarget(targetRect))
        LayoutException.ThrowForRects(FaultReason.ContourInConstraintForItsOwnerRect, targetRect, targetParam, null, AnchorParam.None);

      this._Contour = contour;
      this._ContourPosition = contourPosition;
    }
    #endregion

    #region public

    public Contour Contour
    {
      get
      {
        return this._Contour;
      }
    }

    public ContourPosition ContourPosition
    {
      get
      {
        return this._ContourPosition;
      }
    }
    #endregion
  }
}
