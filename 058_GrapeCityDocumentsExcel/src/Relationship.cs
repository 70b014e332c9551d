/*
 * Holds one relationship entry's Id, Type and Target strings; any that are unset stay null.
 */
namespace GrapeCity.Documents.Excel
{
  internal class Relationship
  {
    public string Id;
    public string Type;
    public string Target;
  }
}
