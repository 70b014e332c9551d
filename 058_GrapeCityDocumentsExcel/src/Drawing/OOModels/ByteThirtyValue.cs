/*
 * Holds a byte that starts at 30, matching its DefaultValue attribute; Clone copies member-wise.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ByteThirtyValue
  {
    #region Fields

    private byte storedValue;

    #endregion

    #region Constructor

    public ByteThirtyValue()
    {
      storedValue = 30;
    }

    #endregion

    #region Clone

    public ByteThirtyValue Clone()
    {
      return (ByteThirtyValue)MemberwiseClone();
    }

    #endregion

    #region Properties

    [DefaultValue(typeof(byte), "30")]
    public byte Value
    {
      get { return storedValue; }
      set { storedValue = value; }
    }

    /// <summary>
    /// The constructor first stores 30 and the initializer then overwrites it; a plain cast means
    /// 286 wraps to 30 in an unchecked build.
    /// </summary>
    public static implicit operator ByteThirtyValue(int b)
    {
      return new ByteThirtyValue { Value = (byte)b };
    }

    #endregion
  }
}
