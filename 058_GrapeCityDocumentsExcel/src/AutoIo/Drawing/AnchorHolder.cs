namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  /// <summary>
  /// Wraps one Brush2 so each corner of AnchorQuad can be null or present independently.
  /// </summary>
  internal class AnchorHolder
  {
    private Brush2 _Anchor;
     
    public Brush2 Anchor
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
