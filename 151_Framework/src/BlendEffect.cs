/*
 * Stores a blend mode and an intensity that starts at 1.0 when only the mode is given.
 */
#nullable enable

internal sealed class BlendEffect : EffectBase
{
  private BlendType _mode;
  private double _intensity = 1.0;

  public BlendEffect(BlendType mode) => this._mode = mode;

  public BlendType BlendMode
  {
    get => this._mode;
    set => this._mode = value;
  }

  public double Intensity
  {
    get => this._intensity;
    set => this._intensity = value;
  }

  /// <summary>
  /// Returns a typed memberwise copy made through EffectBase.DeepwiseClone.
  /// </summary>
  public new BlendEffect Clone() => (BlendEffect) this.DeepwiseClone();
}
