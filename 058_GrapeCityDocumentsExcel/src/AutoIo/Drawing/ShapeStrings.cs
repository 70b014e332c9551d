/*
 * Ten independent string slots, First through Tenth, with plain get and set; ShapeHyperlink
 * derives from this class and adds Target and Arrow. Slots start null, and nothing enforces an
 * order of filling, so a caller may set Tenth while First is still null. The class attaches no
 * meaning to any slot beyond its position.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class ShapeStrings
  {
    private string first;
    private string second;
    private string third;
    private string fourth;
    private string fifth;
    private string sixth;
    private string seventh;
    private string eighth;
    private string ninth;
    private string tenth;

    public string First
    {
      get => this.first;
      set => this.first = value;
    }

    public string Second
    {
      get => this.second;
      set => this.second = value;
    }

    public string Third
    {
      get => this.third;
      set => this.third = value;
    }

    public string Fourth
    {
      get => this.fourth;
      set => this.fourth = value;
    }

    public string Fifth
    {
      get => this.fifth;
      set => this.fifth = value;
    }

    public string Sixth
    {
      get => this.sixth;
      set => this.sixth = value;
    }

    public string Seventh
    {
      get => this.seventh;
      set => this.seventh = value;
    }

    public string Eighth
    {
      get => this.eighth;
      set => this.eighth = value;
    }

    public string Ninth
    {
      get => this.ninth;
      set => this.ninth = value;
    }

    public string Tenth
    {
      get => this.tenth;
      set => this.tenth = value;
    }
  }
}
