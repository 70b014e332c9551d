namespace GrapeCity.QuaveRen.Viewer.Win
{
    /// <summary>
    /// The print dialog the viewer shows, read by name from the reporting configuration's
    /// PrintDialogStyle setting.
    /// </summary>
    internal enum PrintDialogStyle
    {
        Advanced,
        Standard,
        XpStyle
    }
}
