namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  /// <summary>
  /// Wraps one IntegerValue so each corner of AnchorQuad can be null or present independently.
  /// </summary>
  internal class AnchorHolder
  {
    private IntegerValue _Anchor;
     
    public IntegerValue Anchor
    {
      get
      {
        return _Anchor;
      }
      set
      {
        _Anchor = value;
      }
    }
  }

}
