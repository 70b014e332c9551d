using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles;

/// <summary>
/// The settings group behind CellStyleData2.Drawing (ValueSet), Images (RuleSets), Hyperlink
/// (Label) and Comment (Note). Clone copies the RuleSets items; ValueSet is shared.
/// </summary>
internal class StyleDefinition2 : ICopyable<StyleDefinition2>
{
  private StyleValueSet valueSet;

  private IReadOnlyList<StyleDefinition> ruleSets;

  private string label;

  private string note;

  public StyleValueSet ValueSet
  {
    get => this.valueSet;
    set => this.valueSet = value;
  }

  public IReadOnlyList<StyleDefinition> RuleSets
  {
    get => this.ruleSets;
    set => this.ruleSets = value;
  }

  public string Label
  {
    get => this.label;
    set => this.label = value;
  }

  public string Note
  {
    get => this.note;
    set => this.note = value;
  }

  public StyleDefinition2 Clone()
  {
    StyleDefinition2 clone = (StyleDefinition2) this.MemberwiseClone();
    clone.RuleSets = this.RuleSets == null ? (IReadOnlyList<StyleDefinition>) null : (IReadOnlyList<StyleDefinition>) this.RuleSets.Select<StyleDefinition, StyleDefinition>((Func<StyleDefinition, StyleDefinition>) (item => item?.Clone())).ToList<StyleDefinition>();
    return clone;
  }

  public override bool Equals(object obj)
  {
    return obj is StyleDefinition2 other && EqualityComparer<StyleValueSet>.Default.Equals(this.ValueSet, other.ValueSet) && SequenceComparison.SequenceEqual<StyleDefinition>(this.RuleSets, other.RuleSets) && this.Label == other.Label && this.Note == other.Note;
  }

  public override int GetHashCode()
  {
    unchecked
    {
      int hash = 1411473350 * -1521134295 + EqualityComparer<StyleValueSet>.Default.GetHashCode(this.ValueSet);
      hash = hash * -1521134295 + EqualityComparer<IReadOnlyList<StyleDefinition>>.Default.GetHashCode(this.RuleSets);
      hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Label);
      hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Note);
      return hash;
    }
  }
}
