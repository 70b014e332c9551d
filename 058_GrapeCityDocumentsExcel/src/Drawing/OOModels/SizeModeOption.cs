/*
 * Wraps an ErrorBarAmountType that starts as fixedVal, the value the DefaultValue attribute
 * records. The implicit conversion replaces it with the given value, and Clone copies member-wise.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class SizeModeOption
  {
    #region Fields

    private ErrorBarAmountType mode;

    #endregion

    #region Constructor

    public SizeModeOption()
    {
      mode = ErrorBarAmountType.fixedVal;
    }

    #endregion

    #region Clone

    public SizeModeOption Clone()
    {
      return (SizeModeOption)MemberwiseClone();
    }

    #endregion

    #region Properties

    [DefaultValue(ErrorBarAmountType.fixedVal)]
    public ErrorBarAmountType Mode
    {
      get { return mode; }
      set { mode = value; }
    }

    public static implicit operator SizeModeOption(ErrorBarAmountType v)
    {
      return new SizeModeOption { Mode = v };
    }

    #endregion
  }
}
