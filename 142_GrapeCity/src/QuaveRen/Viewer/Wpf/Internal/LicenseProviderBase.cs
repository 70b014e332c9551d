namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    /// <summary>
    /// Binds the generic provider to the QuaveRen product.
    /// </summary>
    internal abstract class LicenseProviderBase : LicenseProviderBase2<QuaveRenProduct>
    {
    }
}
