using System;
using System.ComponentModel;

namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Specifies the value type of the calculation result.
  /// </summary>
  /// <remarks>
  /// This property has been deprecated. Use <see cref="T:GrapeCity.CalcEngine.ValueType"/> instead.
  /// </remarks>
  [Obsolete("This property has been deprecated. Use GrapeCity.CalcEngine.ValueType instead.")]
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum CellValueType : byte
  {
    /// <summary>
    /// The value is a number.
    /// </summary>
    Number = 4,
    /// <summary>
    /// Logical.
    /// </summary>
    Logical = 2,
    /// <summary>
    /// Error.
    /// </summary>
    Error = 1,
    /// <summary>
    /// Text.
    /// </summary>
    Text = 3,
    /// <summary>
    /// Date-time.
    /// </summary>
    DateTime = 5,
    /// <summary>
    /// Time.
    /// </summary>
    TimeSpan = 6,
    /// <summary>
    /// Empty value.
    /// </summary>
    Empty = 0,
    /// <summary>
    /// Each member has an explicit value, so the declaration order does not matter. Object is 15
    /// and Image is 8, which leaves 7 and 9 to 14 unused.
    /// </summary>
    Object = 15,
    /// <summary>
    /// Image is 8, not the next free value after TimeSpan = 6. Any new member needs an explicit
    /// value that avoids the ones already taken.
    /// </summary>
    Image = 8,
  }
}
