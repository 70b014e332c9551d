/*
 * Holds a non-negative star weight for one parameter of a target rect. The constructor and the
 * StarValue setter share ApplyNewValue, which rejects negative weights and reports whether the
 * stored weight changed. As a result, the setter raises Changed only on a real change.
 */
namespace GrapeCity.Documents.Layout
{
  internal class StarSizeConstraint : Constraint
  {
    #region fields

    private float _StarValue;

    #endregion

    #region ctor

    internal StarSizeConstraint(LayoutRect targetRect, TargetParam targetParam, float starValue)
      : base(targetRect, targetParam)
    {
      ApplyNewValue(starValue);
    }
    #endregion

    #region public

    public float StarValue
    {
      get
      {
        return this._StarValue;
      }
      set
      {
        if (this.ApplyNewValue(value))
        {
          this.RaiseChanged();
        }
      }
    }
    #endregion

    #region private
    private bool ApplyNewValue(float starValue)
    {
      // The weight starts at 0, so constructing with 0 skips validation and stores nothing.
      if (this._StarValue != starValue)
      {
        if (starValue < 0)
        {
          LayoutException.ThrowForRects(FaultReason.WrongParameterValue, this.TargetRect, this.TargetParam, null, AnchorParam.None);
        }

        this._StarValue = starValue;
        return true;
      }
      else
        return false;
    }

    #endregion
  }
}
