/*
 * Wraps one Text string that is null until assigned. OptionItem keeps one of these in its Value
 * property.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class OptionValue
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
