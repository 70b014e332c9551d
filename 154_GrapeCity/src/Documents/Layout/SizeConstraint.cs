/*
 * Fixes a width or height parameter of a target rect in one of three forms. The first is an
 * absolute Value. The second is a Value and Multiplier relative to another rect's Width or Height.
 * The third is a Value and Multiplier relative to the span between two anchor points. Value and
 * Multiplier go through ApplyNewValue and ApplyNewMultiplier, which validate against the form and
 * report whether anything changed; the setters raise Changed only then. The form is read back from
 * AnchorParam and _AnchorPoint1, so both must be set before validation runs.
 */
namespace GrapeCity.Documents.Layout
{
  using System;

  internal class SizeConstraint : Constraint
  {
    #region fields

    private readonly AnchorPoint _AnchorPoint1;
    private readonly AnchorPoint _AnchorPoint2;
    private float _Value;
    private float _Multiplier;

    #endregion fields

    #region ctor

    /// <summary>
    /// Absolute form: Multiplier is not set here and stays 0.
    /// </summary>
    internal SizeConstraint(LayoutRect targetRect, TargetParam targetParam, float value)
      : base(targetRect, targetParam)
    {
      ApplyNewValue(value);
    }

    internal SizeConstraint(LayoutRect targetRect, TargetParam targetParam,
                          LayoutRect anchorRect, AnchorParam anchorParam, float value, float multiplier)
      : base(targetRect, targetParam, anchorRect, anchorParam)
    {
      // Only the anchor rect's Width or Height can drive a size.
      if (anchorParam != AnchorParam.Width && anchorParam != AnchorParam.Height)
        LayoutException.ThrowForRects(FaultReason.IncompatibleParameters, targetRect, targetParam, anchorRect, anchorParam);

      ApplyNewValue(value);
      ApplyNewMultiplier(multiplier);
    }

    internal SizeConstraint(LayoutRect targetRect, TargetParam targetParam,
                            AnchorPoint anchorPoint1, AnchorPoint anchorPoint2, float value, float multiplier)
      : base(targetRect, targetParam)
    {
      if (anchorPoint1 == null) throw new ArgumentNullException("anchorPoint1");
      if (anchorPoint2 == null) throw new ArgumentNullException("anchorPoint2");

      LayoutRect anchorRect1 = anchorPoint1.Rect;
      LayoutRect anchorRect2 = anchorPoint2.Rect;
      if (anchorRect1 == targetRect || anchorRect2 == targetRect)
        LayoutException.ThrowForRects(FaultReason.AnchorPointInConstraintForItsOwnerRect, targetRect, targetParam, null, AnchorParam.None);

      if (anchorRect1.View.Host != targetRect.View.Host || anchorRect2.View.Host != targetRect.View.Host)
        LayoutException.ThrowForRects(FaultReason.AnchorPointBelongsToDifferentHost, targetRect, targetParam, null, AnchorParam.None);

      // Only the first point's rect is stored as the anchor rect, and GetDependentRect exposes the
      // second one.
      this.StoreAnchorRect(anchorRect1);
      // Both points are assigned before ApplyNewValue so that its form check sees _AnchorPoint1
      // and allows a negative value.
      this._AnchorPoint1 = anchorPoint1;
      this._AnchorPoint2 = anchorPoint2;

      ApplyNewValue(value);
      ApplyNewMultiplier(multiplier);
    }
    #endregion ctor

    #region public

    public AnchorPoint AnchorPoint1
    {
      get { return this._AnchorPoint1; }
    }

    internal override AnchorPoint GetAnchorPoint1()
    {
      return this._AnchorPoint1;
    }

    public AnchorPoint AnchorPoint2
    {
      get { return this._AnchorPoint2; }
    }

    internal override LayoutRect GetDependentRect()
    {
      // Returns null when there are no anchor points (the first two forms) or when both points lie
      // on the same rect. The null test on _AnchorPoint1 also keeps _AnchorPoint2.Rect from being
      // read when no points are set.
      return this._AnchorPoint1 == null || this._AnchorPoint1.Rect == this._AnchorPoint2.Rect ? null : this._AnchorPoint2.Rect;
    }

    public float Value
    {
      get
      {
        return this._Value;
      }
      set
      {
        if (this.ApplyNewValue(value))
        {
          this.RaiseChanged();
        }
      }
    }

    public float Multiplier
    {
      get
      {
        return this._Multiplier;
      }
      set
      {
        if (this.ApplyNewMultiplier(value))
        {
          this.RaiseChanged();
        }
      }
    }
    #endregion public

    #region private

    private bool ApplyNewValue(float value)
    {
      if (this._Value != value)
      {
        // A negative Value is rejected only in the absolute form. For example, -5 passes when
        // AnchorParam is Width or when anchor points are set.
        if (value < 0 && this.AnchorParam == AnchorParam.None && this._AnchorPoint1 == null)
        {
          LayoutException.ThrowForRects(FaultReason.WrongParameterValue, this.TargetRect, this.TargetParam, null, AnchorParam.None);
        }

        this._Value = value;
        return true;
      }
      else
        return false;
    }

    private bool ApplyNewMultiplier(float multiplier)
    {
      // The field starts at 0, so passing 0 to a constructor stores nothing. Otherwise, negatives
      // are rejected as WrongParameterValue, and then any multiplier in the absolute form is
      // rejected as IncompatibleParameters.
      if (this._Multiplier != multiplier)
      {
        if (multiplier < 0)
        {
          LayoutException.ThrowForRects(FaultReason.WrongParameterValue, this.TargetRect, this.TargetParam, null, AnchorParam.None);
        }

        if (this.AnchorParam == AnchorParam.None && this._AnchorPoint1 == null)
        {
          LayoutException.ThrowForRects(FaultReason.IncompatibleParameters, TargetRect, this.TargetParam, null, AnchorParam.None);
        }

        this._Multiplier = multiplier;
        return true;
      }
      else
        return false;
    }
    #endregion private
  }
}
