/*
 * Holds one Border per BorderIndex value in an array indexed by the enum's integer value. The
 * collection acts as a value: SetBorder and Clone build a new collection in which every enum slot
 * holds a clone, so the source is left untouched.
 */
using System;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator
{
  internal sealed class Borders : ICloneable
  {
    private readonly Border[] _borders;
    public Borders()
    {
      Array borderIndexes = Enum.GetValues(typeof(BorderIndex));
      // Enum.GetValues returns values in ascending order, so sizing by the last value plus one
      // makes each enum value a valid index.
      _borders = new Border[(int)borderIndexes.GetValue(borderIndexes.Length - 1) + 1];
      foreach (var borderIndex in borderIndexes)
      {
        _borders[(int)borderIndex] = new Border();
      }
    }
    public Borders SetBorder(BorderIndex index, Border border)
    {
      // The copy is made before the write so the caller's collection keeps its old border for this
      // side.
      var borders = new Borders(_borders);
      borders._borders[(int)index] = border;
      return borders;
    }
    public Border this[BorderIndex index]
    {
      get
      {
        return _borders[(int)index];
      }
    }
    private Borders(Border[] borders)
    {
      Array borderIndexes = Enum.GetValues(typeof(BorderIndex));
      _borders = new Border[(int)borderIndexes.GetValue(borderIndexes.Length - 1) + 1];
      foreach (var borderIndex in borderIndexes)
      {
        _borders[(int)borderIndex] = (Border)borders[(int)borderIndex].Clone();
      }
    }
    public object Clone()
    {
      return new Borders(_borders);
    }
  }
}
