/*
 * Holds a ushort that starts at 0, the value its DefaultValue attribute records. The int
 * conversion casts plainly, so -1 becomes 65535 when overflow is unchecked.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class UShortNoneValue
  {
    #region Fields
    private ushort storedValue;
    #endregion

    #region Constructor
    public UShortNoneValue()
    {
      storedValue = 0;
    }
    #endregion

    #region Properties

    [DefaultValue(typeof(ushort), "0")]
    public ushort Value
    {
      get { return storedValue; }
      set { storedValue = value; }
    }

    public static implicit operator UShortNoneValue(int i)
    {
      return new UShortNoneValue { Value = (ushort)i };
    }
    #endregion

  }
}
