/*
 * Holds a byte that starts at 2, with a member-wise Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ByteTwoValue
  {
    #region Fields

    private byte storedValue;

    #endregion

    #region Constructor

    public ByteTwoValue()
    {
      storedValue = 2;
    }

    #endregion

    #region Clone

    public ByteTwoValue Clone()
    {
      return (ByteTwoValue)MemberwiseClone();
    }

    #endregion

    #region Properties

    public byte Value
    {
      get { return storedValue; }
      set { storedValue = value; }
    }

    /// <summary>
    /// Narrows with a plain cast, so 258 becomes 2 and -2 becomes 254 when overflow is unchecked.
    /// </summary>
    public static implicit operator ByteTwoValue(int v)
    {
      return new ByteTwoValue { Value = (byte)v };
    }

    #endregion
  }
}
