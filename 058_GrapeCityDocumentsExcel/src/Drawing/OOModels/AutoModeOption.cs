/*
 * Holds one ValueSourceType mode that starts as auto. The constructor sets auto itself because the
 * DefaultValue attribute only records the default for serializers and tools and assigns nothing.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class AutoModeOption
  {
    #region Fields
    private ValueSourceType mode;
    #endregion

    #region Constructor
    public AutoModeOption()
    {
      mode = ValueSourceType.auto;
    }
    #endregion

    #region Properties
    [DefaultValue(ValueSourceType.auto)]
    public ValueSourceType Mode
    {
      get { return mode; }
      set { mode = value; }
    }

    public static implicit operator AutoModeOption(ValueSourceType v)
    {
      return new AutoModeOption { Mode = v };
    }
    #endregion

  }
}
