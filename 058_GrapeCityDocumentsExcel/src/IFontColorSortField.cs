/*
 * Read-only sort field ordered by font color.
 */
using System.Drawing;

namespace GrapeCity.Documents.Excel
{
  public interface IFontColorSortField : ISortField
  {
    SortOrder Order { get; }

    Color Color { get; }
  }
}
