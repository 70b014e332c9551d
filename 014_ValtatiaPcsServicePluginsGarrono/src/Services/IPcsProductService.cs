/*
 * Contract for creating and updating PCS product records from a ProductMatch and a
 * PcsProductTemplate: the main product, its additional record and its list of expiries. Only
 * creating the main product takes a SqlConnection. The update methods take the existing objects
 * and return nothing.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Garronor.Lookups;
using Valtatia.PcsServicePlugins.Syrelix.ProductTemplates;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

public interface IPcsProductService
{
    DbPcsProduct CreatePcsProduct(ProductMatch match, PcsProductTemplate template, SqlConnection sqlConnection);
    DbPcsProductAdditional CreatePcsProductAdditional(ProductMatch match, PcsProductTemplate template);
    List<DbPcsProductExpiry> CreatePcsExpiries(ProductMatch match, PcsProductTemplate template);
    void UpdatePcsProduct(ProductMatch match, PcsProductTemplate template, DbPcsProduct pcsProduct);
    void UpdatePcsProductAdditional(ProductMatch match, PcsProductTemplate template, DbPcsProductAdditional pcsProductAdditional);
    void UpdatePcsExpiries(ProductMatch match, PcsProductTemplate template, List<DbPcsProductExpiry> expiries);
}
