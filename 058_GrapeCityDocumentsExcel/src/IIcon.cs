/*
 * Icon identified by its index within its parent icon set.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IIcon
  {
    int Index { get; }

    IIconSet Parent { get; }
  }
}
