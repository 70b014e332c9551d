/*
 * Header or footer text plus an attached picture.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IHeaderFooter
  {
    IGraphic Picture { get; }

    string Text { get; set; }
  }
}
