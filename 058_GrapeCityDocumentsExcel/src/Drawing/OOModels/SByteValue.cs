/*
 * Holds an sbyte that starts at 0, matching its DefaultValue attribute; Clone copies member-wise.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class SByteValue
  {
    #region Fields

    private sbyte storedValue;

    #endregion

    #region Constructor

    public SByteValue()
    {
      storedValue = 0;
    }

    #endregion

    #region Clone

    public SByteValue Clone()
    {
      return (SByteValue)MemberwiseClone();
    }

    #endregion

    #region Properties

    [DefaultValue(typeof(sbyte), "0")]
    public sbyte Value
    {
      get { return storedValue; }
      set { storedValue = value; }
    }

    /// <summary>
    /// The double is cast to sbyte, which truncates toward zero, so 2.7 becomes 2 and -2.7 becomes
    /// -2. Outside -128 to 127 an unchecked cast gives an unspecified result.
    /// </summary>
    public static implicit operator SByteValue(double sb)
    {
      return new SByteValue { Value = (sbyte)sb };
    }

    #endregion
  }
}
