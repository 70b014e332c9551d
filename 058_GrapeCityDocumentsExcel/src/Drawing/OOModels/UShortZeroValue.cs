/*
 * Holds a ushort that starts at 0, matching its DefaultValue attribute; Clone copies member-wise.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class UShortZeroValue
  {
    #region Fields

    private ushort storedValue;

    #endregion

    #region Constructor

    public UShortZeroValue()
    {
      storedValue = 0;
    }

    #endregion

    #region Clone

    public UShortZeroValue Clone()
    {
      return (UShortZeroValue)MemberwiseClone();
    }

    #endregion

    #region Properties

    [DefaultValue(typeof(ushort), "0")]
    public ushort Value
    {
      get { return storedValue; }
      set { storedValue = value; }
    }

    /// <summary>
    /// The double is truncated toward zero, so 99.9 becomes 99; values outside 0 to 65535 give an
    /// unspecified result when overflow is unchecked.
    /// </summary>
    public static implicit operator UShortZeroValue(double i)
    {
      return new UShortZeroValue { Value = (ushort)i };
    }

    #endregion
  }
}
