/*
 * Icon set identified by IconSetType, with counted, indexed icons.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IIconSet
  {
    int Count { get; }

    IconSetType ID { get; }

    IIcon this[int Index] { get; }
  }
}
