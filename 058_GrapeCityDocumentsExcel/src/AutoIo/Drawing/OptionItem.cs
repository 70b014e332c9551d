/*
 * Describes one option: a Name string, an OptionValue and an OptionDetail, each of the last two
 * wrapping one Text string. All three are stored as given and start null.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class OptionItem
  {
    private string _Name;
    private OptionValue _Value;
    private OptionDetail _Detail;

    public string Name
    {
      get
      {
        return _Name;
      }
      set
      {
        _Name = value;
      }
    }
    public OptionValue Value
    {
      get
      {
        return _Value;
      }
      set
      {
        _Value= value;
      }
    }
    public OptionDetail Detail
    {
      get
      {
        return _Detail;
      }
      set
      {
        _Detail = value;
      }
    }
  }

}
