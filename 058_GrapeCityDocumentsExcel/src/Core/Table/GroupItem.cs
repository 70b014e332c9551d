/*
 * Holds one piece of text, read and replaced through a property.
 */
namespace GrapeCity.Documents.Excel.Core.Table
{
  internal class GroupItem
  {
    private string text;

    public string Text
    {
      get => this.text;
      set => this.text = value;
    }
  }
}
