namespace GrapeCity.QuaveRen
{
  using System;

  /// <summary>
  /// Describes the actions during a layout.
  /// </summary>
  [Flags]
  public enum LayoutAction
  {
    /// <summary>
    /// Print all detail records in the section.
    /// </summary>
    PrintSection = 0x1,

    /// <summary>
    /// Moves report printing to a new layout.
    /// </summary>
    MoveLayout = 0x2,

    /// <summary>
    /// Stops printing on the detail section and moves to the next record.
    /// </summary>
    NextRecord = 0x4,
  }
}
