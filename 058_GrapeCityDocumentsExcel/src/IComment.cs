/*
 * A cell note: its text, read-only author, anchor cell, visibility, backing shape, moves to the
 * next or previous note, deletion, and JSON round-tripping.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IComment
  {
    string Text { get; set;}

    string Author { get; }

    IRange AnchorCell { get; }

    void Delete();

    IComment Next();

    IComment Previous();

    bool Visible { get; set; }

    GrapeCity.Documents.Excel.Drawing.IShape Shape { get; }

    void FromJson(string json);

    string ToJson();
  }
}
