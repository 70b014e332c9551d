/*
 * Holds a TrendlineType2 value plus a HasValue flag that starts false and turns true when Value is
 * assigned.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class OptionalValue
  {
    #region Fields

    private TrendlineType2 storedValue;
    private bool hasValue = false;

    #endregion

    #region Clone

    public OptionalValue Clone()
    {
      return (OptionalValue)MemberwiseClone();
    }

    #endregion

    #region Properties

    public TrendlineType2 Value
    {
      get { return storedValue; }
      set
      {
        storedValue = value;
        this.hasValue = true;
      }
    }

    public bool HasValue
    {
      get { return this.hasValue; }
      set { this.hasValue = value; }
    }

    /// <summary>
    /// Goes through the Value setter, so a converted value always reports HasValue as true.
    /// </summary>
    public static implicit operator OptionalValue(TrendlineType2 v)
    {
      return new OptionalValue { Value = v };
    }

    #endregion
  }
}
