using System;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// The worksheet a workbook event (new sheet, activate, deactivate, before delete) is about.
  /// </summary>
  public class SheetEventArgs : EventArgs
  {
    public SheetEventArgs(IWorksheet sheet) => this.Sheet = sheet;

    public IWorksheet Sheet { get; }
  }
}
