/*
 * Keeps a width-to-height ratio for one target rect. Both the constructor and the AspectRatio
 * setter pass through ApplyNewValue, which accepts only ratios from 0.00001 to 100000 and reports
 * whether the value changed. The setter raises Changed only in that case.
 */
namespace GrapeCity.Documents.Layout
{
  internal class AspectRatioConstraint : Constraint
  {
    #region fields

    private float _AspectRatio;

    #endregion

    #region ctor

    internal AspectRatioConstraint(LayoutRect targetRect, float aspectRatio)
      : base(targetRect, TargetParam.AspectRatio)
    {
      ApplyNewValue(aspectRatio);
    }
    #endregion

    #region public

    public float AspectRatio
    {
      get
      {
        return this._AspectRatio;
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
    private bool ApplyNewValue(float aspectRatio)
    {
      if (this._AspectRatio != aspectRatio)
      {
        // The field starts at 0, so the first valid ratio always counts as a change. A ratio of 0
        // or 200000 is rejected as WrongParameterValue.
        if (aspectRatio < 1e-05f || aspectRatio > 100000)
        {
          LayoutException.ThrowForRects(FaultReason.WrongParameterValue, this.TargetRect, TargetParam.AspectRatio, null, AnchorParam.None);
        }

        this._AspectRatio = aspectRatio;
        return true;
      }
      else
        return false;
    }

    #endregion
  }
}
