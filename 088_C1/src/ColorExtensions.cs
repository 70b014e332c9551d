using System.Drawing;

internal static class ColorExtensions
{
    /// <summary>
    /// Determines whether the specified System.Drawing.Color is transparent.
    /// </summary>
    /// <param name="color">The specified color.</param>
    public static bool IsTransparent(this Color color)
    {
        // Empty is excluded because an empty colour also has alpha zero.
        return color.A == 0 && !color.IsEmpty;
    }

    /// <summary>
    /// Determines whether the specified System.Drawing.Color is empty or transparent.
    /// </summary>
    /// <param name="color">The specified color.</param>
    public static bool IsEmptyOrTransparent(this Color color)
    {
        // True for both the empty colour and any fully transparent colour.
        return color.IsEmpty || color.IsTransparent();
    }

    /// <summary>
    /// The empty colour for a fully transparent one (a control's BackColor can't be transparent); any other colour as it is.
    /// </summary>
    public static Color EmptyIfTransparent(this Color color)
    {
        return color.IsTransparent() ? Color.Empty : color;
    }
}
