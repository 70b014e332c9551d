namespace GrapeCity.Documents.Excel.Template
{
  /// <summary>
  /// The level a template paging node stands for.
  /// </summary>
  internal enum NodeKind
  {
    Workbook,
    Worksheet,
    PageDetailParent,
    PageDetail,
  }
}
