/*
 * Holds a byte plus a HasValue flag, so that a stored 0 can be told apart from no value at all.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class OptionalByte
  {
    #region Fields

    private byte storedValue;
    private bool hasValue = false;

    #endregion

    #region Clone

    public OptionalByte Clone()
    {
      return (OptionalByte)MemberwiseClone();
    }

    #endregion

    #region Properties

    public byte Value
    {
      get { return storedValue; }
      set
      {
        storedValue = value;
        this.hasValue = true;
      }
    }

    /// <summary>
    /// Starts false; the Value setter and the int conversion both set it to true. Setting it to
    /// false leaves the stored byte unchanged.
    /// </summary>
    public bool HasValue
    {
      get { return this.hasValue; }
      set { this.hasValue = value; }
    }

    public static implicit operator OptionalByte(int v)
    {
      return new OptionalByte { Value = (byte)v };
    }

    #endregion
  }
}
