/*
 * Wraps a SizeTarget that starts as area, matching its DefaultValue attribute; the implicit
 * conversion replaces that start value with the given one.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class FillAreaOption
  {
    #region Fields
    private SizeTarget area;

    #endregion

    #region Constructor
    public FillAreaOption()
    {
      area = SizeTarget.area;
    }
    #endregion

    #region Properties

    [DefaultValue(SizeTarget.area)]
    public SizeTarget Area
    {
      get { return area; }
      set { area = value; }
    }

    public static implicit operator FillAreaOption(SizeTarget v)
    {
      return new FillAreaOption { Area = v };
    }
    #endregion
  }
}
