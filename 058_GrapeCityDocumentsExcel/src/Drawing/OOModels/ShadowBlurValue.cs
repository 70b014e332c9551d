/*
 * Holds a ushort that starts at 150, matching its DefaultValue attribute.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ShadowBlurValue
  {
    #region Fields
    private ushort storedValue;
    #endregion

    #region Constructor
    public ShadowBlurValue()
    {
      storedValue = 150;
    }
    #endregion

    #region Properties

    [DefaultValue(typeof(ushort), "150")]
    public ushort Value
    {
      get { return storedValue; }
      set { storedValue = value; }
    }

    /// <summary>
    /// A plain cast, so 70000 wraps to 4464 and -1 to 65535 when overflow is unchecked.
    /// </summary>
    public static implicit operator ShadowBlurValue(int i)
    {
      return new ShadowBlurValue { Value = (ushort)i };
    }
    #endregion

  }
}
