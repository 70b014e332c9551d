/*
 * Holds six boolean text switches: wrapped, rotated, vertical, compressed, locked and
 * shrink-to-fit. All start false, and since every field is a bool, MemberwiseClone in Clone yields
 * a copy fully apart from the source.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class TextFlags
  {
    /// <summary>
    /// No flag excludes another; Wrapped and ShrinkToFit, for example, can both be true at once.
    /// </summary>
    private bool wrapped;
    private bool rotated;
    private bool vertical;
    private bool compressed;
    private bool locked;
    private bool shrinkToFit;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.TextFlags Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.TextFlags) this.MemberwiseClone();

    public bool Wrapped
    {
      get => wrapped;
      set => wrapped = value;
    }

    public bool Rotated
    {
      get => rotated;
      set => rotated = value;
    }

    public bool Vertical
    {
      get => vertical;
      set => vertical = value;
    }

    public bool Compressed
    {
      get => compressed;
      set => compressed = value;
    }

    public bool Locked
    {
      get => locked;
      set => locked = value;
    }

    public bool ShrinkToFit
    {
      get => shrinkToFit;
      set => shrinkToFit = value;
    }
  }
}
