/*
 * Holds one MarkerSymbol in an object; an implicit conversion wraps a bare MarkerSymbol into a new
 * holder, and Clone makes a member-wise copy.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class AnimationHolder
  {
    #region Fields

    private MarkerSymbol animation;

    #endregion

    #region Properties

    public MarkerSymbol Animation
    {
      get { return animation; }
      set { animation = value; }
    }

    public static implicit operator AnimationHolder(MarkerSymbol s)
    {
      return new AnimationHolder { Animation = s };
    }

    #endregion

    #region Clone

    public AnimationHolder Clone()
    {
      return (AnimationHolder)MemberwiseClone();
    }

    #endregion
  }
}
