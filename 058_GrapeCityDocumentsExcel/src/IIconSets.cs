/*
 * Icon sets, counted and looked up by IconSetType.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IIconSets
  {
    int Count { get; }

    IIconSet this[IconSetType Index] { get; }
  }
}
