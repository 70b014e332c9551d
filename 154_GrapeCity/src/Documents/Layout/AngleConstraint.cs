/*
 * Keeps one rotation angle for a target rect, stored in degrees and limited to the four right
 * angles. The constructor and the RelativeAngle setter both go through ApplyNewValue, which
 * normalizes and checks the angle and reports whether it changed. Only the setter calls
 * RaiseChanged, and only after a real change.
 */
namespace GrapeCity.Documents.Layout
{
  internal class AngleConstraint : Constraint
  {
    #region fields

    private int _Angle;

    #endregion

    #region ctor

    internal AngleConstraint(LayoutRect targetRect, LayoutRect anchorRect, int angle)
      : base(targetRect, TargetParam.Angle, anchorRect, AnchorParam.None)
    {
      ApplyNewValue(angle);
    }
    #endregion

    #region public

    public int RelativeAngle
    {
      get
      {
        return this._Angle;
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
    private bool ApplyNewValue(int angle)
    {
      // The C# remainder keeps the sign, so -90 % 360 is -90 and the next step lifts it to 270,
      // while 450 becomes 90.
      angle %= 360;
      if (angle < 0)
        angle += 360;
      // _Angle starts at 0, so a constructor angle of 0 or 360 stores nothing and returns false.
      if (this._Angle != angle)
      {
        switch (angle)
        {
          case 0:
          case 90:
          case 270:
          case 180:
            break;

          default:
            LayoutException.ThrowForRects(FaultReason.StepForRotationAngleIs90Degrees, this.TargetRect, TargetParam.Angle, this.AnchorRect, AnchorParam.None);
            break;
        }

        this._Angle = angle;
        return true;
      }
      else
        return false;
    }

    #endregion
  }
}
