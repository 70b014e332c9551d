/*
 * Wraps a DimensionMode unit that starts as factor, matching the DefaultValue attribute, which
 * only records it. Clone copies member-wise.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ScaleOptions
  {
    #region Fields

    private DimensionMode unit;

    #endregion

    #region Constructor

    public ScaleOptions()
    {
      unit = DimensionMode.factor;
    }

    #endregion

    #region Clone

    public ScaleOptions Clone()
    {
      return (ScaleOptions)MemberwiseClone();
    }

    #endregion

    #region Properties

    [DefaultValue(DimensionMode.factor)]
    public DimensionMode Unit
    {
      get { return unit; }
      set
      {
        unit = value;
      }
    }

    #endregion
  }
}
