/*
 * Wraps a LayoutTarget that starts as outer, matching the DefaultValue attribute, which only
 * records it; Clone copies member-wise.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class LabelPlacementOptions
  {
    #region Fields

    private LayoutTarget placement;

    #endregion

    #region Constructor

    public LabelPlacementOptions()
    {
      placement = LayoutTarget.outer;
    }

    #endregion

    #region Clone

    public LabelPlacementOptions Clone()
    {
      return (LabelPlacementOptions)MemberwiseClone();
    }

    #endregion

    #region Properties

    [DefaultValue(LayoutTarget.outer)]
    public LayoutTarget Placement
    {
      get { return placement; }
      set { placement = value; }
    }

    #endregion
  }
}
