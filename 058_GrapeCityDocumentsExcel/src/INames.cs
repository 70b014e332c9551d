/*
 * Named references: add by name and target, check existence, look up by name or index, clear, and
 * JSON round-tripping.
 */
namespace GrapeCity.Documents.Excel
{
  public interface INames
  {
    int Count { get; }
    IName Add(string name, string refersTo);
    bool Contains(string name);
    IName this[string name] { get; }
    IName this[int index] { get; }
    void Clear();
    void FromJson(string json);
    string ToJson();
  }
}
