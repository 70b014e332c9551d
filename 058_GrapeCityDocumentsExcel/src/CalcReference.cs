/*
 * Wraps an engine reference so a custom function can receive it as an argument or return it as a
 * result. GetRanges turns each area into a worksheet IRange, and GetValues reads the referenced
 * values.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
  public class CalcReference
  {
    private readonly CalcReferenceBase reference;

    internal CalcReferenceBase Inner => this.reference;

    public int RangeCount => this.reference.AreaCount;

    public bool IsExternalReference => ((object) this.reference.GetArea(0) as ReferenceRange).Reference.SheetIndex > 0;

    public bool Is3DReference => (object) this.reference is MultiAreaReference;

    public IEnumerable<IRange> GetRanges()
    {
      for (int i = 0; i < this.reference.AreaCount; ++i)
      {
        ReferenceRange area = (ReferenceRange) (object) this.reference.GetArea(i);
        // An area with a positive sheet index counts as external and stops enumeration with an
        // exception; any earlier areas have already been yielded.
        if (area.Reference.SheetIndex > 0)
          throw new InvalidOperationException(ResourceStrings.ExceptionFormulaCanNotGetRange2);
        Worksheet2 sheet = (Worksheet2) ((Worksheet3) (object) area.Sheet3.Owner).Loader;
        yield return (IRange) sheet.Range[area.FirstRow, area.FirstColumn, area.RowCount, area.ColumnCount];
      }
    }

    public object GetValues() => this.reference.GetObject();

    internal CalcReference(CalcReferenceBase reference) => this.reference = reference;
  }
}
