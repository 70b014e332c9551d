using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles;

/// <summary>
/// The settings group behind CellStyleData2.NumberFormat (Style) and Rotation (Thickness). Both
/// are immutable values, so a memberwise copy is already a full deep copy.
/// </summary>
internal class BorderDefinition : ICopyable<BorderDefinition>
{
  private string style;

  private double? thickness;

  public string Style
  {
    get => this.style;
    set => this.style = value;
  }

  public double? Thickness
  {
    get => this.thickness;
    set => this.thickness = value;
  }

  public BorderDefinition Clone()
  {
    return (BorderDefinition) this.MemberwiseClone();
  }

  public override bool Equals(object obj)
  {
    if (!(obj is BorderDefinition other) || this.Style != other.Style)
      return false;
    double? thickness1 = this.Thickness;
    double? thickness2 = other.Thickness;
    return thickness1.GetValueOrDefault() == thickness2.GetValueOrDefault() & thickness1.HasValue == thickness2.HasValue;
  }

  public override int GetHashCode()
  {
    unchecked
    {
      int hash = -1140427370 * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Style);
      hash = hash * -1521134295 + this.Thickness.GetHashCode();
      return hash;
    }
  }
}
