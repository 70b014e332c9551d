/*
 * Pairs each product in a response list with its related plant control and SMS records, using
 * lookups supplied by the caller. Each item is matched by its ItemCode against the PLU lookup. The
 * resulting product code then keys the additional, expiry and SMS lookups. Every input item yields
 * exactly one ProductMatch, in input order, with null parts where no record was found.
 */
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Syrelix.Lookups;
using System.Collections.Generic;
using System.Linq;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    public class ProductMatchService : IProductMatchService
	{
		public List<ProductMatch> CreateProductMatches(List<ProductResponse> products, ILookup<string, DbPcsProduct> pcsProductsLookupByPlu, ILookup<string, DbPcsProductAdditional> pcsProductAdditionalsLookupByProductCode,
			ILookup<string, DbPcsProductExpiry> pcsProductExpiriesLookupByProductCode, ILookup<string, DbSmsProduct> smsProductsLookupByProductCode)
		{
			List<ProductMatch> productMatches = new();

			foreach (ProductResponse product in products)
			{
				// FirstOrDefault takes the first match when several products share an ItemCode and
				// yields null when there is none.
				DbPcsProduct pcsProduct = pcsProductsLookupByPlu[product.ItemCode].FirstOrDefault();
				if (pcsProduct == null)
				{
					// With no product match, no further lookups are attempted and every other part
					// is null.
					productMatches.Add(new ProductMatch(product, null, null, null, null));
					continue;
				}

				DbPcsProductAdditional pcsProductAdditional = pcsProductAdditionalsLookupByProductCode[pcsProduct.fldProductCode].FirstOrDefault();
				// Every expiry row is kept, so this list may be empty but is never null.
				List<DbPcsProductExpiry> pcsProductExpiries = pcsProductExpiriesLookupByProductCode[pcsProduct.fldProductCode].ToList();
				DbSmsProduct smsProduct = smsProductsLookupByProductCode[pcsProduct.fldProductCode].FirstOrDefault();

				if (smsProduct == null)
				{
					productMatches.Add(new ProductMatch(product, pcsProduct, pcsProductAdditional, pcsProductExpiries, null));
					continue;
				}

				productMatches.Add(new ProductMatch(product, pcsProduct, pcsProductAdditional, pcsProductExpiries, smsProduct));
			}

			return productMatches;
		}
	}
}
