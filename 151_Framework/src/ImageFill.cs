/*
 * Image fill holding an optional image, null when none is set.
 */
#nullable enable

using System.Drawing;

internal sealed class ImageFill : ImageFillBase
{
  private Image? _image;

  public Image? Image
  {
    get => this._image;
    set => this._image = value;
  }
}
