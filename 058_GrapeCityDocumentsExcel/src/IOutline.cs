/*
 * Outline settings: SummaryRow and SummaryColumn, ShowLevels with both levels defaulting to zero,
 * and the row and column group trees.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  public interface IOutline
  {
    SummaryColumn SummaryColumn { get; set; }

    SummaryRow SummaryRow { get; set; }

    void ShowLevels(int rowLevels = 0, int columnLevels = 0);

    List<IGroupInfo> RowGroupInfo { get; }

    List<IGroupInfo> ColumnGroupInfo { get; }
  }
}
