/*
 * Builds a lookup of active products keyed by integration system product ID, with one product per
 * ID. Products with a blank ID are left out, and each shared ID is reported as one warning before
 * its extra products are dropped.
 */
using Valtatia.PcsServicePlugins.MiteRo.BusinessCentral;

using Valtatia.PcsService.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualBasic;
using FluentResults;
using System.Text;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    public class  ProductService: IProductService
    {

        // When several products share the same integration system product ID,
        // only the one with the lowest product ID remains.
    
       
        public async Task<Result<Dictionary<string, DbSmsProduct>>> LoadProductsDictionary(System.Data.SqlClient.SqlConnection scSmsConnection)
        {

            List<ISuccess> successes = new List<ISuccess>();


            var lstActualProducts = await DbSmsProduct.GetActiveProductsAsync(scSmsConnection);


            var dicProducts = lstActualProducts.Where(x => !String.IsNullOrWhiteSpace(x.IntegrationSystemProductID))
                                                .GroupBy(x => x.IntegrationSystemProductID)
                                                .Where(x => x.Count() > 1)
                                                .ToDictionary(x => x.Key, y => y.ToList());

            var lstMinProducts = new List<DbSmsProduct>();


            foreach (var key in dicProducts)
            {
                // Strict less-than keeps the earlier product when ProductIDs tie.
                var minProduct = key.Value.Aggregate((min, current) => current.ProductID < min.ProductID ? current : min);

                // This is logged before the removal, so the warning also lists the product that is
                // kept.
                BuildDuplicateLogEntry(key.Key, key.Value, successes);

                // Example: ID "A" on ProductIDs 5 and 9 keeps 5, and 9 is queued for removal from
                // the full list.
                key.Value.Remove(minProduct);

                lstMinProducts.AddRange(key.Value);

            }

            foreach (var product in lstMinProducts)
            {

                lstActualProducts.Remove(product);
            }

            var rsResults = lstActualProducts.Where(x => !String.IsNullOrWhiteSpace(x.IntegrationSystemProductID)).ToDictionary(p => p.IntegrationSystemProductID);

            return Result.Ok(rsResults).WithSuccesses(successes);
        }



        /// <summary>
        /// Adds one warning naming the shared ID, followed by one line per product with its PLU
        /// code, description and ID.
        /// </summary>
        public void BuildDuplicateLogEntry(string strIntegrationSystemID, List<DbSmsProduct> lstProducts, List<ISuccess> lstSuccesses)
        {



            StringBuilder sbStringBuilder = new StringBuilder();

            foreach (DbSmsProduct product in lstProducts)
            {

                sbStringBuilder.AppendLine($"Product Code: {product.ProductPLUCode} Name {product.ProductDescription} BC primary key {product.IntegrationSystemProductID}");

            }
            lstSuccesses.Add(new Warning($"WARNING: Multiple products found for {strIntegrationSystemID}{Environment.NewLine}{sbStringBuilder.ToString()}"));

        }
    }
}
