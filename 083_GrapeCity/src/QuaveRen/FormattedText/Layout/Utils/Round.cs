namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
  using System;
  using System.Drawing;

  /// <summary>
  /// Approximate comparisons of layout values.
  /// </summary>
  internal static class Round
  {
    /// <summary>
    /// Tolerance just under one layout unit. Differences up to 0.999 count as equal, so 10 and 10.9
    /// compare equal, while 10 and 11 differ.
    /// </summary>
    static readonly float threshold = 0.999f;

    /// <summary>
    /// Compares the left operand with the right operand and returns true if op2 is greater than op1
    /// </summary>
    /// <param name="op1">Left operand</param>
    /// <param name="op2">Right operand</param>
    /// <returns></returns>
    internal static bool ApproxLess(float op1, float op2)
    {
      // True only when op2 exceeds op1 by more than the tolerance. For example, ApproxLess(10,
      // 10.5) is false.
      return op2 - op1 > threshold;
    }

    /// <summary>
    /// Compares the left operand with the right operand and returns true if op2 is greater than op1 or op1 equals op2
    /// </summary>
    /// <param name="op1">Left operand</param>
    /// <param name="op2">Right operand</param>
    /// <returns></returns>
    internal static bool ApproxLessOrEquals(float op1, float op2)
    {
      // Accepts op1 up to 0.999 above op2, so ApproxLessOrEquals(10.9, 10) is true.
      return op2 - op1 >= -threshold;
    }

    /// <summary>
    /// Returns true if op1 equals op2
    /// </summary>
    /// <param name="op1">Left operand</param>
    /// <param name="op2">Right operand</param>
    /// <returns></returns>
    internal static bool ApproxEquals(float op1, float op2)
    {
      return  Math.Abs(op2 - op1) <= threshold;
    }

    /// <summary>
    /// Returns true if op1 is greater than op2
    /// </summary>
    /// <param name="op1">Left operand</param>
    /// <param name="op2">Right operand</param>
    /// <returns></returns>
    internal static bool ApproxGreater(float op1, float op2)
    {
      // Mirror of ApproxLess with the operands swapped. It needs a margin greater than 0.999.
      return op1 - op2 > threshold;
    }

    /// <summary>
    /// Compares the left operand with the right operand and returns true if op1 is greater than op2 or op1 equals op2
    /// </summary>
    /// <param name="op1">Left operand</param>
    /// <param name="op2">Right operand</param>
    /// <returns></returns>
    internal static bool ApproxGreaterOrEquals(float op1, float op2)
    {
      // Accepts op1 up to 0.999 below op2, so ApproxGreaterOrEquals(10, 10.9) is true.
      return op1 - op2 >= -threshold;
    }

    /// <summary>
    /// Compares two sizes and returns true if they are approximately equal
    /// </summary>
    /// <param name="op1"></param>
    /// <param name="op2"></param>
    /// <returns></returns>
    internal static bool ApproxEquals(SizeF op1, SizeF op2)
    {
      // Both dimensions must be within the tolerance independently.
      return ApproxEquals(op1.Width, op2.Width) && ApproxEquals(op1.Height, op2.Height);
    }
  }
}
