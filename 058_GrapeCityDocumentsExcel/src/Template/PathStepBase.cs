namespace GrapeCity.Documents.Excel.Template
{
  /// <summary>One step of a path between template cells: a direction or a template node.</summary>
  internal abstract class PathStepBase
  {
  }
}
