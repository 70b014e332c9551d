/*
 * Places one edge or center parameter of a target rect at an offset from an anchor. The anchor is
 * either another rect's edge or center, or an AnchorPoint on a different rect of the same host.
 * Two constraints can be linked through Opposite. In that case only one of them holds a real
 * Offset and the other stores NaN, and GetEffectiveOffset derives the missing value from the
 * partner, negating it according to RotationAngle. Setting Offset on a linked constraint clears
 * the partner and asks the partner's target rect to re-evaluate.
 */
namespace GrapeCity.Documents.Layout
{
  using System;

  internal class PositionConstraint : Constraint
  {
    #region fields
    private PositionConstraint _Opposite;
    private readonly AnchorPoint _AnchorPoint;
    private float _Offset;

    /// <summary>
    /// Read only by GetEffectiveOffset. There, 0, 90 and 270 select sign rules, and any other value
    /// leaves the borrowed offset as it is.
    /// </summary>
    internal int RotationAngle;

    #endregion

    #region ctor

    internal PositionConstraint(LayoutRect targetRect, TargetParam targetParam,
                                LayoutRect anchorRect, AnchorParam anchorParam, float offset)
      : base(targetRect, targetParam, anchorRect, anchorParam)
    {
      if (anchorParam != AnchorParam.Left &&
          anchorParam != AnchorParam.Right &&
          anchorParam != AnchorParam.Top &&
          anchorParam != AnchorParam.Bottom &&
          anchorParam != AnchorParam.HorizontalCenter &&
          anchorParam != AnchorParam.VerticalCenter)
        LayoutException.ThrowForRects(FaultReason.IncompatibleParameters, targetRect, targetParam, anchorRect, anchorParam);

      this._Offset = offset;
    }

    internal PositionConstraint(LayoutRect targetRect, TargetParam targetParam, AnchorPoint anchorPoint, float offset)
      : base(targetRect, targetParam)
    {
      if (anchorPoint == null) throw new ArgumentNullException("anchorPoint");

      LayoutRect rc = anchorPoint.Rect;
      if (rc == targetRect)
        LayoutException.ThrowForRects(FaultReason.AnchorPointInConstraintForItsOwnerRect, targetRect, targetParam, null, AnchorParam.None);

      if (rc.View.Host != targetRect.View.Host)
        LayoutException.ThrowForRects(FaultReason.AnchorPointBelongsToDifferentHost, targetRect, targetParam, null, AnchorParam.None);

      // The anchor point's rect is recorded as this constraint's anchor rect, and the point itself
      // is kept for GetAnchorPoint1.
      this.StoreAnchorRect(rc);
      this._AnchorPoint = anchorPoint;
      this._Offset = offset;
    }
    #endregion

    #region public
    public AnchorPoint AnchorPoint
    {
      get { return this._AnchorPoint; }
    }

    internal override AnchorPoint GetAnchorPoint1()
    {
      return this._AnchorPoint;
    }

    public PositionConstraint Opposite
    {
      get { return this._Opposite; }
      internal set { this._Opposite = value; }
    }
    internal override PositionConstraint GetOpposite()
    {
      return this._Opposite;
    }

    public float Offset
    {
      get
      {
        return this._Offset;
      }
      set
      {
        // Unlinked: a new value is stored and announced.
        if (this._Opposite == null)
        {
          if (this._Offset != value)
          {
            this._Offset = value;
            this.RaiseChanged();
          }
        }
        else
        {
          // Linked: NaN is ignored here because NaN marks the side that borrows its value from the
          // opposite constraint.
          if (!Single.IsNaN(value))
          {
            if (Single.IsNaN(this._Offset) || this._Offset != value)
            {
              this._Offset = value;

              // Only one side of the pair may own a value, so the partner is reset to NaN and its
              // rect is re-evaluated before this constraint reports the change.
              this._Opposite._Offset = Single.NaN;
              this._Opposite.TargetRect.ReEvaluate();

              this.RaiseChanged();
            }
          }
        }
      }
    }
    #endregion

    #region internal
    internal float GetEffectiveOffset()
    {
      float offset = this._Offset;
      // Example: with a partner offset of 10 and RotationAngle 0, the result is -10. At 90, a Left
      // or Right target gets -10 while Top or Bottom keeps 10. At 270 the rule is reversed, and at
      // 180 the result stays 10.
      if (this._Opposite != null && Single.IsNaN(offset))
      {
        offset = this._Opposite._Offset;
        switch (this.RotationAngle)
        {
          case 0:
            offset = -offset;
            break;
          case 90:
            switch (this.TargetParam)
            {
              case TargetParam.Left:
              case TargetParam.Right:
                offset = -offset;
                break;
            }
            break;
          case 270:
            switch (this.TargetParam)
            {
              case TargetParam.Top:
              case TargetParam.Bottom:
                offset = -offset;
                break;
            }
            break;
        }
      }
      return offset;
    }
    #endregion
  }
}
