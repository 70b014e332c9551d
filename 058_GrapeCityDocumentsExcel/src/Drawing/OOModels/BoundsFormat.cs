/*
 * Groups the optional pieces of a bounds setting: an amount, a bounds mode, two doubles and an
 * extension list. Every field may be null.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class BoundsFormat
{
  private AmountValue amount;
  private BoundsModeValue boundsMode;
  private DoubleValue appearance;
  private DoubleValue shape;
  private ExtensionList effects;

  /// <summary>
  /// Deep copy. MemberwiseClone first copies all references, then each non-null member is replaced
  /// by its own Clone, so editing the copy's Amount or BoundsMode does not change the original. A
  /// member that is null stays null in the copy.
  /// </summary>
  public BoundsFormat Clone()
  {
    BoundsFormat copy = (BoundsFormat) this.MemberwiseClone();
    if (this.amount != null)
      copy.amount = this.amount.Clone();
    if (this.boundsMode != null)
      copy.boundsMode = this.boundsMode.Clone();
    if (this.appearance != null)
      copy.appearance = this.appearance.Clone();
    if (this.shape != null)
      copy.shape = this.shape.Clone();
    if (this.effects != null)
      copy.effects = this.effects.Clone();
    return copy;
  }

  public AmountValue Amount
  {
    get => this.amount;
    set => this.amount = value;
  }

  public BoundsModeValue BoundsMode
  {
    get => this.boundsMode;
    set => this.boundsMode = value;
  }

  public DoubleValue Appearance
  {
    get => this.appearance;
    set => this.appearance = value;
  }

  public DoubleValue Shape
  {
    get => this.shape;
    set => this.shape = value;
  }

  public ExtensionList Effects
  {
    get => this.effects;
    set => this.effects = value;
  }
}
