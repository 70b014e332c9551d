using System.Drawing;

namespace Ns.Common;

/// <summary>The product's palette: the light blues that its screens mark rows and titles with.</summary>
public static class ColorCommon
{
    public static readonly Color secondaryColor250 = Color.FromArgb(225, 230, 242);
    public static readonly Color secondaryColor300 = Color.FromArgb(200, 212, 235);
}
