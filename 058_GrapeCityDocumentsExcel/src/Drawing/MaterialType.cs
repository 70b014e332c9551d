namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Preset materials of a shape's 3-D surface.
    /// </summary>
    public enum MaterialType
    {
        MaterialMatte,
        MaterialPlastic,
        MaterialMetal,
        MaterialWireFrame,
        MaterialMatte2,
        MaterialPlastic2,
        MaterialMetal2,
        MaterialWarmMatte,
        MaterialTranslucentPowder,
        MaterialPowder,
        MaterialDarkEdge,
        MaterialSoftEdge,
        MaterialClear,
        MaterialFlat,
        MaterialSoftMetal,
    }
}
