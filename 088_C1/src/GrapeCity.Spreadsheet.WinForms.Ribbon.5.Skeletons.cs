internal sealed partial class IPopupLocator<TProduct>: IProductLicensing<
TProduct
>
where TProduct : IProductModel, new()
{
  /// <summary>
  /// This class implements IProductLicensing&lt;TProduct&gt; and keeps a second instance of the
  /// same interface in this field.
  /// </summary>
  private IProductLicensing<
  TProduct
  > innerHost;
}

internal partial class GenericLicenseProvider<TProduct>: System.ComponentModel.LicenseProvider
where TProduct : IProductModel, new()
{
  private static GenericLicenseProvider<TProduct>.LicenseCache cachedProvider;
}
