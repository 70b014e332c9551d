/*
 * Named reference: its name, RefersTo and its R1C1 form, a comment, Delete, and JSON
 * round-tripping.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IName
  {
    string Name { get; set;}

    string RefersTo { get; set;}
    string RefersToR1C1 { get; set;}

    string Comment { set; get; }

    void Delete();
    void FromJson(string json);
    string ToJson();
  }
}
