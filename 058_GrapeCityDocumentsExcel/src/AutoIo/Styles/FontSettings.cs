/*
 * Holds an optional font name and an optional BrushPattern decoration; both start null, and each
 * setter stores its value unchanged.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class FontSettings
  {
    private string name;
    private BrushPattern? decoration;

    public string Name
    {
      get
      {
        return this.name;
      }
      set
      {
        this.name = value;
      }
    }

    public BrushPattern? Decoration
    {
      get
      {
        return this.decoration;
      }
      set
      {
        this.decoration = value;
      }
    }
  }
}
