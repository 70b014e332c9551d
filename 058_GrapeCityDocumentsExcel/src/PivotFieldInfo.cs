/*
 * Describes one pivot field slot: either a bound field paired with its data item, or a slot built
 * from a pivot table and an orientation with neither of those set. OrderComparer sorts such slots
 * by their position on the axis.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  internal class PivotFieldInfo
  {
    private static readonly IComparer<PivotFieldInfo> orderComparer = new PivotFieldInfo.FieldOrderComparer();
    private readonly PivotFieldOrientation orientation;
    private readonly PivotTable2 cacheField;
    private PivotField2 field;

    public PivotFieldInfo(PivotField2 field, DataFieldModel item)
    {
      this.Field = field;
      this.Item = item;
    }

    public PivotFieldInfo(PivotTable2 cacheField, PivotFieldOrientation orientation)
    {
      this.cacheField = cacheField;
      this.orientation = orientation;
    }

    public PivotFieldOrientation Orientation => this.orientation;

    public PivotTable2 CacheField => this.cacheField;

    /// <summary>
    /// True when both Field and Item are null, as after the second constructor.
    /// </summary>
    public bool IsUnbound => this.Field == null && this.Item == null;

    public PivotField2 Field
    {
      get => this.field;
      private set => this.field = value;
    }

    public DataFieldModel Item { get; private set; }

    public static IComparer<PivotFieldInfo> OrderComparer => PivotFieldInfo.orderComparer;

    private class FieldOrderComparer : IComparer<PivotFieldInfo>
    {
      public int Compare(PivotFieldInfo x, PivotFieldInfo y)
      {
        // A bound field uses its ItemPosition. Otherwise, the position is the index of the -2
        // entry in the axis list chosen by the orientation.
        int num1 = x.Field != null ? x.Field.ItemPosition : (x.Orientation == PivotFieldOrientation.ColumnField ? x.CacheField.RowAxisFields.IndexOf(-2) : x.CacheField.ColAxisFields.IndexOf(-2));
        int num2 = y.Field != null ? y.Field.ItemPosition : (y.Orientation == PivotFieldOrientation.ColumnField ? y.CacheField.RowAxisFields.IndexOf(-2) : y.CacheField.ColAxisFields.IndexOf(-2));
        // The difference orders slots by ascending position.
        return num1 - num2;
      }
    }
  }
}
