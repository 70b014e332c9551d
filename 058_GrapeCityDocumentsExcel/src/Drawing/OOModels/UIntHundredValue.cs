/*
 * Holds a uint that starts at 100, matching its DefaultValue attribute. The int conversion casts
 * plainly, so -1 becomes 4294967295 when overflow is unchecked.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class UIntHundredValue
  {
    #region Fields
    private uint storedValue;
    #endregion

    #region Constructor
    public UIntHundredValue()
    {
      storedValue = 100;
    }
    #endregion

    #region Properties

    [DefaultValue(typeof(uint), "100")]
    public uint Value
    {
      get { return storedValue; }
      set { storedValue = value; }
    }

    public static implicit operator UIntHundredValue(int v)
    {
      return new UIntHundredValue { Value = (uint)v };
    }
    #endregion


  }
}
