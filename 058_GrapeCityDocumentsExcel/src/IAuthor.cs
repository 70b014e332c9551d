/*
 * Holds an author's name; a threaded comment's Author returns this type.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IAuthor
  {
    string Name { get; set; }
  }
}
