namespace GrapeCity.Documents.Excel.Drawing
{
  /// <summary>
  /// The kind of a drawing object on a sheet.
  /// </summary>
  public enum ShapeType
  {
    Unknown,
    AutoShape,
    Picture,
    Chart,
    Group,
    FormControl,
    Comment,
    CommentThreaded,
    Slicer,
  }
}
