/*
 * Data bar border color and border type.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IDataBarBorder
  {
    IFormatColor Color { get; }

    DataBarBorderType Type { get; set; }
  }
}
