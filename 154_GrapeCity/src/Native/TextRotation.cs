namespace GrapeCity.Native
{
    /// <summary>The text rotation value that is no angle: vertical (stacked) text, as Alignment.VerticalText.</summary>
    internal enum TextRotation : byte
    {
        Vertical = 255,
    }
}
