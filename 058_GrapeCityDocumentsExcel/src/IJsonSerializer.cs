/*
 * Converts objects to JSON strings and JSON back to untyped objects.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IJsonSerializer
  {
    string Serialize(object value);

    object Deserialize(string json);
  }
}
