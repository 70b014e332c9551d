/*
 * Holds an sbyte that starts at 0. The int conversion casts plainly, so 130 wraps to -126 when
 * overflow is unchecked.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class SByteZeroValue
  {
    #region Fields
    private sbyte storedValue;
    #endregion

    #region Constructor
    public SByteZeroValue()
    {
      storedValue = 0;
    }
    #endregion

    #region Properties

    [DefaultValue(typeof(sbyte), "0")]
    public sbyte Value
    {
      get { return storedValue; }
      set { storedValue = value; }
    }

    public static implicit operator SByteZeroValue(int i)
    {
      return new SByteZeroValue { Value = (sbyte)i };
    }
    #endregion

  }
}
