namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Relation between labels and axis.
  /// </summary>
  public enum LabelsPlacement
  {
    /// <summary>
    /// Left.
    /// </summary>
    Left = 0,
    /// <summary>
    /// Right.
    /// </summary>
    Right
  }
}
