/*
 * Holds a ushort that starts at 100, matching its DefaultValue attribute; Clone copies
 * member-wise.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class UShortPercentValue
  {
    #region Fields

    private ushort storedValue;

    #endregion

    #region Constructor

    public UShortPercentValue()
    {
      storedValue = 100;
    }

    #endregion

    #region Clone

    public UShortPercentValue Clone()
    {
      return (UShortPercentValue)MemberwiseClone();
    }

    #endregion

    #region Properties

    [DefaultValue(typeof(ushort), "100")]
    public ushort Value
    {
      get { return storedValue; }
      set { storedValue = value; }
    }

    /// <summary>
    /// A plain cast: 150 stays 150, while 65537 wraps to 1 when overflow is unchecked.
    /// </summary>
    public static implicit operator UShortPercentValue(int i)
    {
      return new UShortPercentValue { Value = (ushort)i };
    }

    #endregion
  }
}
