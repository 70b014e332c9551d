/*
 * Wraps an ErrorBarDirection2 that starts as both, the value its DefaultValue attribute records.
 * The implicit conversion replaces it with the given value, and Clone copies member-wise.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ResizeModeOption
  {
    #region Fields

    private ErrorBarDirection2 mode;

    #endregion

    #region Constructor

    public ResizeModeOption()
    {
      mode = ErrorBarDirection2.both;
    }

    #endregion

    #region Clone

    public ResizeModeOption Clone()
    {
      return (ResizeModeOption)MemberwiseClone();
    }

    #endregion

    #region Properties

    [DefaultValue(ErrorBarDirection2.both)]
    public ErrorBarDirection2 Mode
    {
      get { return mode; }
      set { mode = value; }
    }

    public static implicit operator ResizeModeOption(ErrorBarDirection2 v)
    {
      return new ResizeModeOption { Mode = v };
    }

    #endregion
  }
}
