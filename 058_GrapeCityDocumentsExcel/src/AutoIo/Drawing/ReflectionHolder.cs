/*
 * Wraps one settable TextFormat2 reference, which owners expose as their Text property.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class ReflectionHolder
  {
    private TextFormat2 value;

    public TextFormat2 Value
    {
      get => this.value;
      set => this.value = value;
    }
  }
}
