/*
 * Wraps a DataLabelPosition2 value, with an implicit conversion that builds a holder and a
 * member-wise Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class MarkerRef
  {
    #region Fields

    private DataLabelPosition2 marker;

    #endregion

    #region Properties

    public DataLabelPosition2 Marker
    {
      get { return marker; }
      set { marker = value; }
    }

    public static implicit operator MarkerRef(DataLabelPosition2 s)
    {
      return new MarkerRef { Marker = s };
    }

    #endregion

    #region Clone

    public MarkerRef Clone()
    {
      return (MarkerRef)MemberwiseClone();
    }

    #endregion
  }
}
