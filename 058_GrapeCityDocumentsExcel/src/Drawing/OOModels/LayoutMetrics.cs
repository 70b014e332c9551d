/*
 * Holds a scale, an offset, an optional side alignment, a name and a description; Clone is a plain
 * MemberwiseClone.
 */
using System;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class LayoutMetrics
  {
    /// <summary>
    /// Scale and offset start at -1, not 0, so a clone of an instance whose values were never set
    /// also holds -1.
    /// </summary>
    private double scale = -1;
    private long offset = -1;
    /// <summary>
    /// Because the field is nullable, having no alignment is a state distinct from every
    /// SideAlignment value.
    /// </summary>
    private Nullable<global::GrapeCity.Documents.Excel.Drawing.OOModels.SideAlignment> alignment;
    private string name;
    private string description;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.LayoutMetrics Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.LayoutMetrics) this.MemberwiseClone();

    public double Scale
    {
      get => scale;
      set => scale = value;
    }

    public long Offset
    {
      get => offset;
      set => offset = value;
    }

    public Nullable<global::GrapeCity.Documents.Excel.Drawing.OOModels.SideAlignment> Alignment
    {
      get => alignment;
      set => alignment = value;
    }

    public string Name
    {
      get => name;
      set => name = value;
    }

    public string Description
    {
      get => description;
      set => description = value;
    }
  }
}
