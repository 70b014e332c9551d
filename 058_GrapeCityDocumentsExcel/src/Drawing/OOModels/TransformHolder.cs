/*
 * Holds a single ChartOptions3 transform; Clone gives the copy transform.Clone() instead of the
 * shared reference, and a null transform stays null.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class TransformHolder
  {
    #region Fields

    private ChartOptions3 transform;

    #endregion

    #region Clone

    public TransformHolder Clone()
    {
      var result = (TransformHolder)MemberwiseClone();
      if (transform != null)
        result.transform = transform.Clone();
      return result;
    }

    #endregion

    #region Properties

    public ChartOptions3 Transform
    {
      get { return transform; }
      set { transform = value; }
    }

    #endregion
  }
}
