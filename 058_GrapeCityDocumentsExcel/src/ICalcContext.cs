/*
 * Position of a calculation: its worksheet plus row and column indexes.
 */
namespace GrapeCity.Documents.Excel
{
  public interface ICalcContext
  {
    IWorksheet Worksheet { get; }

    int Row { get; }

    int Column { get; }
  }
}
