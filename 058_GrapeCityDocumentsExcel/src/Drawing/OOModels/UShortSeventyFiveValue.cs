/*
 * Holds a ushort that starts at 75, matching the DefaultValue attribute. The int conversion casts
 * plainly, so 65611 wraps to 75 when overflow is unchecked.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class UShortSeventyFiveValue
  {
    #region Fields
    private ushort storedValue;
    #endregion

    #region Constructor
    public UShortSeventyFiveValue()
    {
      storedValue = 75;
    }
    #endregion

    #region Properties

    [DefaultValue(typeof(ushort), "75")]
    public ushort Value
    {
      get { return storedValue; }
      set { storedValue = value; }
    }

    public static implicit operator UShortSeventyFiveValue(int v)
    {
      return new UShortSeventyFiveValue { Value = (ushort)v };
    }
    #endregion
  }
}
