/*
 * Looks up ranges by reference string or by row and column offsets.
 */
namespace GrapeCity.Documents.Excel
{
  public interface ICellCollection
  {
    IRange this[string reference] { get; }

    IRange this[int rowOffset, int columnOffset] { get; }
  }
}
