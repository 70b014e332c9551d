using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Garronor.Lookups;
using Valtatia.PcsServicePlugins.Syrelix.ProductTemplates;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

/// <summary>
/// Builds new SMS products from a match and a template, and updates matched ones (SmsProductService).
/// </summary>
public interface ISmsProductService
{
    DbSmsProduct CreateSmsProduct(ProductMatch match, SmsProductTemplate template);

    void UpdateSmsProduct(ProductMatch match, SmsProductTemplate template, DbSmsProduct smsProduct);
}
