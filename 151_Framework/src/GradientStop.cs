/*
 * Pairs a colour with an offset along a gradient; LinearGradientFill's constructor creates these
 * with offsets from 0 to 1.
 */
#nullable enable

using System.Drawing;

internal sealed class GradientStop
{
  private double _offset;
  private Color _color;

  public GradientStop(double offset, Color color)
  {
    this._offset = offset;
    this._color = color;
  }

  public double Offset
  {
    get => this._offset;
    set => this._offset = value;
  }

  public Color Color
  {
    get => this._color;
    set => this._color = value;
  }
}
