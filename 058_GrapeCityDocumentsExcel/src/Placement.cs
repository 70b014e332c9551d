namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// How a drawing object moves and sizes with the cells under it.
  /// </summary>
  public enum Placement
  {
    MoveAndSize,
    Move,
    FreeFloating,
  }
}
