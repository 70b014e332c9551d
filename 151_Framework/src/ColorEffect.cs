/*
 * Holds one colour for an effect; the parameterless constructor sets Color.Empty.
 */
#nullable enable

using System.Drawing;

internal sealed class ColorEffect : EffectBase
{
  private Color _color;

  public ColorEffect()
    : this(Color.Empty)
  {
  }

  public ColorEffect(Color color) => this._color = color;

  public Color Color
  {
    get => this._color;
    set => this._color = value;
  }

  /// <summary>
  /// Returns a typed memberwise copy.
  /// </summary>
  public new ColorEffect Clone() => (ColorEffect) this.DeepwiseClone();
}
