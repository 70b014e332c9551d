/*
 * Holds a ushort that starts at 100, matching its DefaultValue attribute; Clone copies
 * member-wise.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class UShortHundredValue
  {
    #region Fields

    private ushort storedValue;

    #endregion

    #region Constructor

    public UShortHundredValue()
    {
      storedValue = 100;
    }

    #endregion

    #region Clone

    public UShortHundredValue Clone()
    {
      return (UShortHundredValue)MemberwiseClone();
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
    /// Runs the constructor first, then the cast value replaces 100; 65636 wraps to 100 when
    /// overflow is unchecked.
    /// </summary>
    public static implicit operator UShortHundredValue(int i)
    {
      return new UShortHundredValue { Value = (ushort)i };
    }

    #endregion
  }
}
