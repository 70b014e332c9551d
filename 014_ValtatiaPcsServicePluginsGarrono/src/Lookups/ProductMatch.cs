using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using Valtatia.PcsServicePlugins.Garronor.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;

namespace Valtatia.PcsServicePlugins.Garronor.Lookups;

/// <summary>
/// One Garronor product with the PCS and SMS records matched to it (any of them may be null); saved
/// the way the SyreLix plug-in's ProductMatch saves its matches.
/// </summary>
public class ProductMatch
{
    public ProductMatch(ProductResponseProduct garronorProduct, DbPcsProduct pcsProduct, DbPcsProductAdditional pcsProductAdditional, List<DbPcsProductExpiry> pcsExpiries, DbSmsProduct smsProduct)
    {
        GarronorProduct = garronorProduct;
        PcsProduct = pcsProduct;
        PcsProductAdditional = pcsProductAdditional;
        PcsExpiries = pcsExpiries;
        SmsProduct = smsProduct;
    }

    public ProductResponseProduct GarronorProduct { get; }
    public DbPcsProduct PcsProduct { get; set; }
    public DbPcsProductAdditional PcsProductAdditional { get; set; }
    public DbSmsProduct SmsProduct { get; set; }
    public List<DbPcsProductExpiry> PcsExpiries { get; set; }

    public static Task<Result> SavePcsSmsProductsAsync(List<ProductMatch> productMatches, IPluginDatabaseService pluginDatabaseService) =>
        Syrelix.Lookups.ProductMatch.SavePcsSmsProductsAsync(productMatches.Select(m => new Syrelix.Lookups.ProductMatch(null, m.PcsProduct, m.PcsProductAdditional, m.PcsExpiries, m.SmsProduct)).ToList(), pluginDatabaseService);
}
