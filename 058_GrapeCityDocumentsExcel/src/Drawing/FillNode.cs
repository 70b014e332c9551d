namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Fill properties a node sets itself (bit flags).
    /// </summary>
    [System.Flags]
    public enum FillNode
    {
        GradientAngle = 1,
        GradientDegree = 2,
        GradientStops = 4,
        GradientStyle = 8,
        GradientVariant = 16,
        Pattern = 32,
        PresetGradientType = 64,
        RotateWithObject = 128,
        TextureAlignment = 256,
        TextureHorizontalScale = 512,
        TextureOffsetX = 1024,
        TextureOffsetY = 2048,
        TextureVerticalScale = 4096,
        Transparency = 8192,
        Type = 16384,
        Visible = 32768,
        PresetTexture = 65536,
        PathShapeType = 131072,
        Color = 262144,
        PatternColor = 524288,
    }
}
