/*
 * Holds a byte that starts at 10, the value its DefaultValue attribute names. The int conversion
 * casts without a range check, so 266 wraps to 10 in an unchecked build.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ByteTenValue
  {
    #region Fields
    private byte storedValue;
    #endregion

    #region Constructor
    public ByteTenValue()
    {
      storedValue = 10;
    }
    #endregion

    #region Properties

    [DefaultValue(typeof(byte), "10")]
    public byte Value
    {
      get { return storedValue; }
      set { storedValue = value; }
    }

    public static implicit operator ByteTenValue(int i)
    {
      return new ByteTenValue { Value = (byte)i };
    }
    #endregion

  }
}
