namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Docking interface.
  /// </summary>
  internal interface IDockable
  {
    /// <summary>
    /// Get the area docking type.
    /// </summary>
    DockType Docking { get; }
    /// <summary>
    /// Get the <see cref="ChartArea"/> related to this instance.
    /// </summary>
    ChartArea DockArea { get; }
  }
}
