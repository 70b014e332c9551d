/*
 * Groups four AnchorHolder slots, CornerA to CornerD, into one object. Each slot is a plain
 * reference that starts null and is read or set on its own, with nothing that links the four.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class AnchorQuad
  {
    /// <summary>
    /// A corner can be missing in two ways: its holder is null, or the holder is present but its
    /// Anchor is null.
    /// </summary>
    private AnchorHolder _CornerA;
    private AnchorHolder _CornerB;
    private AnchorHolder _CornerC;
    private AnchorHolder _CornerD;

    public AnchorHolder CornerA
    {
      get
      {
        return _CornerA;
      }
      set
      {
        _CornerA = value;
      }
    }
    public AnchorHolder CornerB
    {
      get
      {
        return _CornerB;
      }
      set
      {
        _CornerB = value;
      }
    }
    public AnchorHolder CornerC
    {
      get
      {
        return _CornerC;
      }
      set
      {
        _CornerC = value;
      }
    }
    public AnchorHolder CornerD
    {
      get
      {
        return _CornerD;
      }
      set
      {
        _CornerD = value;
      }
    }
  }

}
