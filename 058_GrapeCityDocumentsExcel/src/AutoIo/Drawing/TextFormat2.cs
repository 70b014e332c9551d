/*
 * Pairs a TextStyle with a TextDefaults. TextStyle in turn holds a TextFormat2 as Text, so the two
 * can nest.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class TextFormat2
  {
    private TextStyle style;
    private TextDefaults defaults;

    public TextStyle Style
    {
      get => this.style;
      set => this.style = value;
    }

    public TextDefaults Defaults
    {
      get => this.defaults;
      set => this.defaults = value;
    }
  }
}
