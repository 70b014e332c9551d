/*
 * Wraps one string; TextStyle creates it on the first write to Content.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class TextContent
  {
    private string text;

    public string Text
    {
      get => this.text;
      set => this.text = value;
    }
  }
}
