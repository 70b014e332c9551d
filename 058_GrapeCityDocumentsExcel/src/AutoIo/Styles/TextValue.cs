/*
 * Wraps one string Text, which is null until set and is stored and returned unchanged.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class TextValue
  {
    private string text;

    public string Text
    {
      get
      {
        return this.text;
      }
      set
      {
        this.text = value;
      }
    }
  }
}
