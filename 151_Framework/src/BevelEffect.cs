/*
 * Holds a bevel's style, light and shadow colours and thickness as settable values, with
 * constructor overloads that fill in any missing ones with system button colours and a thickness
 * of 1.0.
 */
#nullable enable

using System.Drawing;

internal sealed class BevelEffect : EffectBase
{
  private BevelStyle _bevelStyle;
  private Color _lightColor;
  private Color _shadowColor;
  private double _thickness;

  /// <summary>
  /// Chains to the full constructor with SystemColors.ButtonHighlight as light,
  /// SystemColors.ControlDark as shadow and thickness 1.0.
  /// </summary>
  public BevelEffect(BevelStyle style)
    : this(style, SystemColors.ButtonHighlight, SystemColors.ControlDark, 1.0)
  {
  }

  public BevelEffect(BevelStyle style, double thickness)
    : this(style, SystemColors.ButtonHighlight, SystemColors.ControlDark, thickness)
  {
  }

  public BevelEffect(BevelStyle style, Color lightColor, Color shadowColor)
    : this(style, lightColor, shadowColor, 1.0)
  {
  }

  public BevelEffect(BevelStyle style, Color lightColor, Color shadowColor, double thickness)
  {
    this._bevelStyle = style;
    this._lightColor = lightColor;
    this._shadowColor = shadowColor;
    this._thickness = thickness;
  }

  public BevelStyle Style
  {
    get => this._bevelStyle;
    set => this._bevelStyle = value;
  }

  public Color LightColor
  {
    get => this._lightColor;
    set => this._lightColor = value;
  }

  public Color ShadowColor
  {
    get => this._shadowColor;
    set => this._shadowColor = value;
  }

  public double Thickness
  {
    get => this._thickness;
    set => this._thickness = value;
  }

  /// <summary>
  /// Hides EffectBase.Clone to return the typed copy; since DeepwiseClone is not overridden here,
  /// this is a memberwise copy of the four fields.
  /// </summary>
  public new BevelEffect Clone() => (BevelEffect) this.DeepwiseClone();
}
