/*
 * Wraps a GroupingType as a reference object that starts at standard and converts implicitly from
 * the enum.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

using System.ComponentModel;
#nullable disable
internal class ModeHolder
{
  private GroupingType mode;

  public ModeHolder() => this.mode = GroupingType.standard;

  /// <summary>
  /// Matches the value the constructor sets, so the attribute and a fresh instance agree on
  /// standard.
  /// </summary>
  [DefaultValue(GroupingType.standard)]
  public GroupingType Mode
  {
    get => this.mode;
    set => this.mode = value;
  }

  public static implicit operator ModeHolder(GroupingType s) => new ModeHolder() { Mode = s };
}
