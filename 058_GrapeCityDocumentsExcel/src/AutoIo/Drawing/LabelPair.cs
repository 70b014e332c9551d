/*
 * Holds two independent strings, First and Second, each null until set. NamedItem keeps one of
 * these in its Pair property.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class LabelPair
  {
    private string _First;
    private string _Second;
    public string First
    {
      get
      {
        return _First;
      }
      set
      {
        _First = value;
      }
    }
    public string Second
    {
      get
      {
        return _Second;
      }
      set
      {
        _Second = value;
      }
    }
  }
}
