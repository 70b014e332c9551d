/*
 * Holds one TextAlignment2 value, read and written through Inner.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class Wrapper
  {
    #region Fields

    private TextAlignment2 inner;

    #endregion

    #region Properties

    public TextAlignment2 Inner
    {
      get { return this.inner; }
      set { this.inner = value; }
    }

    #endregion
  }
}
