/*
 * Wraps one AxisDirection value, with an implicit conversion that builds a holder and a
 * member-wise Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class SymbolHolder
  {
    #region Fields

    private AxisDirection symbol;

    #endregion

    #region Properties

    public AxisDirection Symbol
    {
      get { return symbol; }
      set { symbol = value; }
    }

    public static implicit operator SymbolHolder(AxisDirection v)
    {
      return new SymbolHolder { Symbol = v };
    }

    #endregion

    #region Clone

    public SymbolHolder Clone()
    {
      return (SymbolHolder)MemberwiseClone();
    }
    #endregion

  }
}
