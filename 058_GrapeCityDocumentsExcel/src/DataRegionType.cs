/*
 * Data region kinds numbered 0 to 3; Merge is 0, which makes it the default.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum DataRegionType
  {
    Merge,
    Normal = 1,
    Repeat = 2,
    List = 3,
  }
}
