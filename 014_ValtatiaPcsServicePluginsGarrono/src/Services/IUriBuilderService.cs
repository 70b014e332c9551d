using System;
using Valtatia.PcsServicePlugins.Garronor.Config;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

/// <summary>
/// The addresses of the SyreLix endpoints (UriBuilderService).
/// </summary>
public interface IUriBuilderService
{
    Uri GetCustomersUri(CustomerConfig customerConfig);

    Uri GetProductsUri(ProductConfig productsConfig);

    Uri GetOrdersUri(DownloadOrderConfig orderConfig);

    Uri GetPackedOrdersUri(UploadOrderConfig orderConfig);

    Uri GetLockOrderUri(LockOrderConfig orderConfig, int orderId);
}
