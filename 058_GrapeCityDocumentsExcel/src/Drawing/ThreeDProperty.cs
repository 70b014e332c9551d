namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// 3-D format properties a node sets itself (bit flags).
    /// </summary>
    [System.Flags]
    internal enum ThreeDProperty
    {
        Visible = 1,
        Perspective = 2,
        PresetCamera = 4,
        RotationX = 8,
        RotationY = 16,
        RotationZ = 32,
        Z = 64,
        Depth = 128,
        AutoScale = 256,
        DepthPercent = 512,
        HeightPercent = 1024,
        RightAngleAxes = 2048,
    }
}
