/*
 * Holds a byte that starts at 5, matching its DefaultValue attribute, which by itself assigns
 * nothing; Clone copies member-wise.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ByteFiveValue
  {
    #region Fields

    private byte storedValue;

    #endregion

    #region Constructor

    public ByteFiveValue()
    {
      storedValue = 5;
    }

    #endregion

    #region Clone

    public ByteFiveValue Clone()
    {
      return (ByteFiveValue)MemberwiseClone();
    }

    #endregion

    #region Properties

    [DefaultValue(typeof(byte), "5")]
    public byte Value
    {
      get { return storedValue; }
      set { storedValue = value; }
    }

    /// <summary>
    /// The int is narrowed with a plain cast, so in an unchecked build values outside 0 to 255
    /// wrap: 300 becomes 44 and -1 becomes 255.
    /// </summary>
    public static implicit operator ByteFiveValue(int i)
    {
      return new ByteFiveValue { Value = (byte)i };
    }

    #endregion
  }
}
