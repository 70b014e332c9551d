/*
 * Copies a Thickness into a WinForms Padding, side by side.
 */
using C1.Framework;
using System.Windows.Forms;

#nullable disable

internal static class ThicknessExtensions
{
  public static Padding ToPadding(this Thickness thickness) => new Padding(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
}
