/*
 * Outline column settings: which column, image, checkbox and indicator visibility, maximum level,
 * images, and expand and collapse indicators, plus check and collapse state for each row and a
 * Refresh.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  public interface IOutlineColumn
  {
    int ColumnIndex { get; set; }
    bool ShowImage { get; set; }
    bool ShowCheckBox { get; set; }
    bool ShowIndicator { get; set; }
    int MaxLevel { get; set; }
    IList<ImageSource> Images { get; }
    ImageSource ExpandIndicator { get; set; }
    ImageSource CollapseIndicator { get; set; }

    void SetCheckStatus(int row, bool checkStatus);
    bool GetCheckStatus(int row);
    void SetCollapsed(int row, bool collapsed);
    bool GetCollapsed(int row);
    void Refresh();
  }
}
