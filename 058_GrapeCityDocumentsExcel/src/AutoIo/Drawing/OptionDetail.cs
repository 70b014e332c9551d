/*
 * Wraps one Text string that is null until assigned. OptionItem keeps one of these in its Detail
 * property.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class OptionDetail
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
