namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    /// <summary>
    /// Base of the licence of product T: LicenseValidator holds the licence's data and checks.
    /// </summary>
    internal abstract class LicenseBase<T>
        where T : GrapeCity.Common.Product, new()
    {
    }
}
