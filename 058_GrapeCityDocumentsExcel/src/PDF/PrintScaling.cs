using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Core;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel.PDF
{
  /// <summary>
  /// Specifies options for pdf creation.
  /// </summary>
  internal enum PrintScaling
  {
    /// <summary>
    /// FitToPaper scales to the whole sheet of paper; FitToPrintableArea scales to the area inside
    /// the printer margins.
    /// </summary>
    FitToPaper,
    FitToPrintableArea
  }
}
