/*
 * Fill of one colour, set at construction and changeable later.
 */
#nullable enable

using System.Drawing;

internal sealed class SolidFill : Fill
{
  private Color _color;

  public SolidFill(Color c) => this._color = c;

  public Color Color
  {
    get => this._color;
    set => this._color = value;
  }
}
