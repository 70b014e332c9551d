/*
 * Keeps a C1Icon reference that is set once in the constructor and cannot be reassigned.
 */
using C1.Framework;

#nullable disable

internal class IconHolder
{
  private readonly C1Icon icon;

  public IconHolder(C1Icon icon) => this.icon = icon;

  public C1Icon Icon => this.icon;
}
