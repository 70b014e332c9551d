/*
 * Wraps one Text string that is null until assigned. ShapeData keeps one of these in its Reference
 * property.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class RefText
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
