/*
 * Wraps a single Text string that is null until assigned. ShapeData and ShapeInfo both use this
 * type.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class LabelText2
  {
    private string _Text;

    public string Text
    {
      get
      {
        return _Text;
      }
      set
      {
        _Text = value;
      }
    }
  }
}
